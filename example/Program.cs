using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: loads the title, game or editor scene and feeds it the player's input, one command a
/// line. Tests drive the scenes through the same commands.
/// </summary>
public static class Program
{
    static readonly string[] names = { "title", "game", "editor" };

    public static int Main(string[] args)
    {
        int scene = args.Length > 0 ? Array.IndexOf(names, args[0]) : -1;
        if (scene < 0)
        {
            Console.WriteLine("usage: dotnet run --project example -- title|game|editor [LEVEL_FILE]");
            return 1;
        }
        Start(scene, args.Length > 1 ? args[1] : null);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Execute(line));
        }
        return 0;
    }

    /// <summary>Registers the scenes, sets the level file when one is given, and loads the scene.</summary>
    public static void Start(int scene, string levelFile = null)
    {
        Scenes.Register();
        if (levelFile != null)
        {
            GlobalValues.MainValues.levelPath = Path(levelFile);
        }
        Engine.LoadScene(scene);
        Engine.Step(1f / 60f);
    }

    static string Path(string file) => System.IO.Path.GetFullPath(file);

    /// <summary>Runs one input line and returns what it prints. A word in double quotes keeps its spaces; "" is an empty text.</summary>
    public static string Execute(string line)
    {
        Match[] words = Regex.Matches(line, "\"([^\"]*)\"|\\S+").ToArray();
        string[] word = words.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        bool[] quoted = words.Select(m => m.Groups[1].Success).ToArray();
        if (word.Length == 0 || word[0].StartsWith("#")) return "";
        try
        {
            switch (word[0])
            {
                case "click":
                    Click(int.Parse(word[1]), int.Parse(word[2]));
                    return "";
                case "axis":
                    Engine.SetAxis(word[1], Number(word[2]));
                    return "";
                case "call":
                    return Call(word[1], word.Skip(2).ToArray(), quoted.Skip(2).ToArray());
                case "ball":
                    GlobalValues.MainValues.ball.position = new Vector3(int.Parse(word[1]) - 2, 0, Number(word[2]));
                    Engine.Step(1f / 60f);
                    return "";
                case "wait":
                    Engine.Run(Number(word[1]));
                    return "";
                case "show":
                    return Show(word.Length > 1 ? string.Join(" ", word.Skip(1)) : null);
            }
            return "unknown command: " + word[0] + "\n";
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is MissingMemberException || e is NullReferenceException)
        {
            return "cannot run '" + line + "': " + e.Message + "\n";
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>A left-button press over the cell, then its release, a frame each.</summary>
    static void Click(int lane, int row)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(lane, 0, row));
        Engine.SetMouse(screen, true, true);
        Engine.Step(1f / 60f);
        Engine.SetMouse(screen, false, false);
        Engine.Step(1f / 60f);
    }

    /// <summary>
    /// What a button, field or slider does: calls the public method TYPE.METHOD on the first
    /// component of that type on an active object of the scene (TYPE#N: the Nth, in the order
    /// that show lists them), or sets that public field. A quoted argument goes to a text
    /// parameter, an unquoted number to a number parameter where the method has both forms.
    /// An object argument left out, such as an event's data, is null.
    /// </summary>
    static string Call(string target, string[] args, bool[] quoted)
    {
        int dot = target.LastIndexOf('.'), hash = target.IndexOf('#');
        string typeName = target.Substring(0, hash < 0 ? dot : hash), member = target.Substring(dot + 1);
        int n = hash < 0 ? 1 : int.Parse(target.Substring(hash + 1, dot - hash - 1));
        Type type = new[] { typeof(Editor1).Assembly, typeof(GameObject).Assembly }
            .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t))
            ?? throw new MissingMemberException("no component type " + typeName);
        Component component = Active().SelectMany(o => o.GetComponents<Component>()).Where(type.IsInstanceOfType).ElementAtOrDefault(n - 1)
            ?? throw new MissingMemberException("no active " + typeName + " #" + n + " in the scene");
        FieldInfo field = type.GetField(member);
        if (field != null)
        {
            field.SetValue(component, Convert(args[0], field.FieldType));
            Engine.Step(1f / 60f);
            return "";
        }
        MethodInfo method = type.GetMethods().Where(m => m.Name == member && m.GetParameters().Count(p => !p.IsOptional && (p.ParameterType.IsValueType || p.ParameterType == typeof(string))) <= args.Length && m.GetParameters().Length >= args.Length)
            .OrderBy(m => m.GetParameters().Take(args.Length).Where((p, i) => (p.ParameterType == typeof(string)) != (quoted[i] || !IsNumber(args[i]))).Count()).FirstOrDefault()
            ?? throw new MissingMemberException("no method " + target + " taking " + args.Length + " arguments");
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
        try
        {
            method.Invoke(component, values);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogError(e.InnerException);
        }
        Engine.Step(1f / 60f);
        return "";
    }

    static bool IsNumber(string s) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _);

    /// <summary>The active objects in the order that show lists them: each root, then its active children.</summary>
    static IEnumerable<GameObject> Active() => Engine.Objects.Where(o => o.activeInHierarchy && o.transform.parent == null).SelectMany(o => Tree(o.transform));

    static IEnumerable<GameObject> Tree(Transform t) => new[] { t.gameObject }.Concat(t.Cast<Transform>().Where(c => c.gameObject.activeSelf).SelectMany(Tree));

    static object Convert(string value, Type type) => type.IsEnum ? Enum.Parse(type, value) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

    /// <summary>Each active object, or each one named NAME with its children: position, rotation and scale, texts, values and colours.</summary>
    static string Show(string name)
    {
        var text = new StringBuilder();
        foreach (GameObject o in Engine.Objects)
        {
            if (name == null ? o.activeInHierarchy && o.transform.parent == null : o.name == name || o.name == name + "(Clone)")
            {
                Describe(o.transform, 0, name != null, text);
            }
        }
        return text.ToString();
    }

    static void Describe(Transform t, int depth, bool all, StringBuilder text)
    {
        GameObject o = t.gameObject;
        if (!all && !o.activeSelf) return;
        text.Append(' ', depth * 2).Append(o.name).Append(' ').Append(t.position);
        if (t.rotation != Quaternion.identity) text.Append(" rotation ").Append(t.eulerAngles);
        if (t.localScale != Vector3.one) text.Append(" scale ").Append(t.localScale);
        if (!o.activeSelf) text.Append(" (inactive)");
        if (t is RectTransform rect) text.Append(" anchored ").Append(rect.anchoredPosition);
        foreach (Component c in o.GetComponents<Component>())
        {
            switch (c)
            {
                case Text label: text.Append(" text \"").Append(label.text).Append('"'); break;
                case InputField field: text.Append(" field \"").Append(field.text).Append('"'); break;
                case Slider slider: text.Append(" slider ").Append(slider.value.ToString("0.###", CultureInfo.InvariantCulture)); break;
                case Image image: text.Append(" image ").Append(image.color); break;
                case Animator animator: text.Append(" animator ").Append(animator.state).Append(' ').Append(animator.normalizedTime.ToString("0.###", CultureInfo.InvariantCulture)); break;
                case Renderer renderer:
                    foreach (Material m in renderer.sharedMaterials) Describe(m, text);
                    break;
            }
        }
        foreach (Component c in o.GetComponents<Component>())
        {
            foreach (FieldInfo f in c.GetType().GetFields())
            {
                if (f.GetValue(c) is Material m) Describe(m, text);
                if (f.GetValue(c) is Material[] list) foreach (Material each in list) Describe(each, text);
            }
        }
        text.Append('\n');
        foreach (Transform child in t)
        {
            Describe(child, depth + 1, all, text);
        }
    }

    static void Describe(Material m, StringBuilder text)
    {
        if (m == null) return;
        text.Append(" material ").Append(m.name);
        foreach (var p in m.colors) text.Append(' ').Append(p.Key).Append('=').Append(p.Value);
        foreach (var p in m.floats) text.Append(' ').Append(p.Key).Append('=').Append(p.Value.ToString("0.###", CultureInfo.InvariantCulture));
    }
}
