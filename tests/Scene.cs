using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GlobalValues;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads a scene through the start, as example/ builds it, and types its input lines.
/// </summary>
static class Scene
{
    public static void Load(int scene, string level = null)
    {
        MainValues.levelPath = "null";
        MainValues.startPos = 0;
        MainValues.levelLength = 30;
        MainValues.lastEditorPos = 0;
        MainValues.loose = false;
        MainValues.win = false;
        MainValues.editor = false;
        MainValues.levelSpeed = 8f;
        Engine.SetAxis("Vertical", 0);
        Engine.SetMouse(Vector3.zero, false, false);
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "runner-tests", Guid.NewGuid().ToString("N"));
        Program.Start(scene, level);
    }

    /// <summary>Runs the lines and returns what they print, Debug.Log included.</summary>
    public static string Type(params string[] lines)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string line in lines) output.Write(Program.Execute(line));
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>Types the lines under a culture that writes decimals with a comma.</summary>
    public static string TypeWithCommaDecimals(params string[] lines)
    {
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            return Type(lines);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    public static T Get<T>() where T : Component => Engine.Find<T>();

    /// <summary>The scene's objects of that name, prefabs left out.</summary>
    public static GameObject[] Named(string name) => Engine.Objects.Where(o => (o.name == name || o.name == name + "(Clone)") && !IsPrefab(o.transform)).ToArray();

    static bool IsPrefab(Transform t) => t.parent == null ? t.name == "Assets" : IsPrefab(t.parent);

    /// <summary>Saves a level from the editor scene, its cells set by fill, and returns the file.</summary>
    public static string Level(Action<Editor1> fill)
    {
        Load(Scenes.Editor);
        var editor = Get<Editor1>();
        fill(editor);
        editor.SaveLevel(0);
        return MainValues.levelPath;
    }

    public static void Cell(Editor1 editor, int lane, int row, int id, int enemy = 0, string args = "n")
    {
        editor.levelData[lane, row].ID = id;
        editor.levelData[lane, row].enemyID = enemy;
        editor.levelData[lane, row].enemyArgs = args;
    }

    /// <summary>Plain ground (ID 1) on every lane of the rows.</summary>
    public static void Ground(Editor1 editor, int from, int to)
    {
        for (int row = from; row <= to; row++)
        {
            for (int lane = 0; lane < 5; lane++) Cell(editor, lane, row, 1);
        }
    }
}
