using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using GlobalValues;

/// <summary>
/// Saves the editor's level to its file and hands a level file to the scene that opens it. The
/// file begins with MainValues.levelIdentifier, then holds lines of text, their fields split by
/// tabs: the header's size and lines; the length and a line a row, five cells of ID, Args, enemyID
/// and enemyArgs; the themes' count and a line each (Tile, ThemeID, useFilter, borderlessMovers,
/// filterColor, then "type,style" a design); the filters' count and a line each (Tile, then the
/// Get* string of each effect in use).
/// </summary>
public class LevelDecompiler : MonoBehaviour
{
    [Header("Game scene")]
    public TileGenerator tileGenerator;
    public TriggerEvents triggerEvents;
    public UIController uiController;
    [Header("Editor scene")]
    public Editor1 editor;

    private string[] header;

    public void SetHeader(string[] header)
    {
        this.header = header;
    }

    /// <summary>
    /// Writes rows 0 to length - 1. The first save of a level takes the next free levelN. With load
    /// set, the level is played from the start marker.
    /// </summary>
    public void CompileData(dataCapsule[,] data, ThemeCapsule[] themes, FilterCapsule[] filters, int length, bool load)
    {
        CultureInfo ci = MainValues.GetCI();
        StringBuilder text = new StringBuilder();
        text.Append(header.Length).Append('\n');
        foreach (string line in header)
        {
            text.Append(line).Append('\n');
        }

        text.Append(length).Append('\n');
        for (int z = 0; z < length; z++)
        {
            for (int x = 0; x < 5; x++)
            {
                dataCapsule d = data[x, z];
                text.Append(x > 0 ? "\t" : "").Append(d.ID).Append('\t').Append(d.Args).Append('\t').Append(d.enemyID).Append('\t').Append(d.enemyArgs);
            }
            text.Append('\n');
        }

        text.Append(themes.Length).Append('\n');
        foreach (ThemeCapsule t in themes)
        {
            Color c = t.filterColor;
            text.Append(t.Tile).Append('\t').Append(t.ThemeID).Append('\t').Append(t.useFilter).Append('\t').Append(t.borderlessMovers).Append('\t');
            text.Append(c.r.ToString(ci)).Append(',').Append(c.g.ToString(ci)).Append(',').Append(c.b.ToString(ci)).Append(',').Append(c.a.ToString(ci));
            foreach (LevelDesign design in t.levelDesign)
            {
                text.Append('\t').Append(design.type).Append(',').Append(design.style);
            }
            text.Append('\n');
        }

        text.Append(filters.Length).Append('\n');
        foreach (FilterCapsule f in filters)
        {
            text.Append(f.Tile);
            if (f.useGrayScale) text.Append('\t').Append(f.GetGrayScale());
            if (f.useChromatic) text.Append('\t').Append(f.GetChromaticAberration());
            if (f.useNegative) text.Append('\t').Append(f.GetNegative());
            if (f.useArtifacts) text.Append('\t').Append(f.GetGlitch());
            if (f.useLines) text.Append('\t').Append(f.GetScanLines());
            if (f.useHueShift) text.Append('\t').Append(f.GetHueShifting());
            text.Append('\n');
        }

        if (MainValues.levelPath == "null")
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Levels");
            MainValues.levelPath = Methods.NextAvaliableFile();
        }
        using (FileStream file = File.Create(MainValues.levelPath))
        {
            file.Write(MainValues.levelIdentifier);
            file.Write(Encoding.UTF8.GetBytes(text.ToString()));
        }

        if (load)
        {
            // As LevelSettingsManager.LoadGame, but startPos stays, so play begins at the marker.
            MainValues.editor = true;
            SceneManager.LoadScene(1);
        }
    }

    /// <summary>
    /// Reads the file at MainValues.levelPath, when there is one, and hands it to this scene.
    /// </summary>
    void Start()
    {
        if (!File.Exists(MainValues.levelPath))
        {
            return;
        }

        byte[] bytes = File.ReadAllBytes(MainValues.levelPath);
        int n = MainValues.levelIdentifier.Length;
        for (int i = 0; i < n; i++)
        {
            if (i >= bytes.Length || bytes[i] != MainValues.levelIdentifier[i])
            {
                Debug.LogError("Not a level file: " + MainValues.levelPath);
                return;
            }
        }

        string[] lines = Encoding.UTF8.GetString(bytes, n, bytes.Length - n).Split('\n');
        int l = 0;

        string[] levelHeader = new string[int.Parse(lines[l++])];
        for (int i = 0; i < levelHeader.Length; i++)
        {
            levelHeader[i] = lines[l++];
        }

        // One row more than the length: TileGenerator and Editor1.SetData leave the last row unused.
        int length = int.Parse(lines[l++]);
        dataCapsule[,] data = new dataCapsule[5, length + 1];
        for (int z = 0; z <= length; z++)
        {
            string[] cells = z < length ? lines[l++].Split('\t') : null;
            for (int x = 0; x < 5; x++)
            {
                data[x, z] = new dataCapsule();
                if (cells != null)
                {
                    data[x, z].ID = int.Parse(cells[x * 4]);
                    data[x, z].Args = cells[x * 4 + 1];
                    data[x, z].enemyID = int.Parse(cells[x * 4 + 2]);
                    data[x, z].enemyArgs = cells[x * 4 + 3];
                }
            }
        }

        ThemeCapsule[] themes = new ThemeCapsule[int.Parse(lines[l++])];
        for (int i = 0; i < themes.Length; i++)
        {
            string[] p = lines[l++].Split('\t');
            float[] c = Values(p[4]);
            LevelDesign[] designs = new LevelDesign[p.Length - 5];
            for (int k = 0; k < designs.Length; k++)
            {
                string[] d = p[k + 5].Split(',');
                designs[k] = LevelDesign.New(short.Parse(d[0]), byte.Parse(d[1]));
            }
            themes[i] = new ThemeCapsule
            {
                Tile = int.Parse(p[0]),
                ThemeID = byte.Parse(p[1]),
                useFilter = bool.Parse(p[2]),
                borderlessMovers = bool.Parse(p[3]),
                filterColor = new Color(c[0], c[1], c[2], c[3]),
                levelDesign = designs
            };
        }

        string[][] filters = new string[int.Parse(lines[l++])][];
        for (int i = 0; i < filters.Length; i++)
        {
            filters[i] = lines[l++].Split('\t');
        }

        if (editor != null)
        {
            OpenInEditor(levelHeader, data, themes, filters);
        }
        else
        {
            OpenInGame(levelHeader, data, length, themes, filters);
        }
    }

    private void OpenInGame(string[] levelHeader, dataCapsule[,] data, int length, ThemeCapsule[] themes, string[][] filters)
    {
        MainValues.levelLength = length;
        MainValues.levelSpeed = float.Parse(levelHeader[4], MainValues.GetCI());
        tileGenerator.SetValues(data, length);

        List<FilterInfo> effects = new List<FilterInfo>();
        foreach (string[] f in filters)
        {
            for (int k = 1; k < f.Length; k++)
            {
                effects.Add(new FilterInfo(int.Parse(f[0]), f[k].Split('/')));
            }
        }
        triggerEvents.SetValues(effects.ToArray(), themes);

        uiController.SetLevelInfo(levelHeader[1], levelHeader[2]);
        uiController.gemsMax = byte.Parse(levelHeader[6]);
        uiController.crownMax = byte.Parse(levelHeader[7]);
    }

    private void OpenInEditor(string[] levelHeader, dataCapsule[,] data, ThemeCapsule[] themes, string[][] filters)
    {
        editor.themes = themes;
        editor.filters = new FilterCapsule[filters.Length];
        for (int i = 0; i < filters.Length; i++)
        {
            // Tile comes first: the Set methods store each end relative to it.
            FilterCapsule capsule = new FilterCapsule();
            capsule.Tile = int.Parse(filters[i][0]);
            for (int k = 1; k < filters[i].Length; k++)
            {
                SetEffect(capsule, filters[i][k].Split('/'));
            }
            editor.filters[i] = capsule;
        }
        editor.SetData(data, levelHeader);
    }

    /// <summary>
    /// A comma-separated list of numbers, as the file writes them.
    /// </summary>
    public static float[] Values(string list)
    {
        string[] s = list.Split(',');
        float[] values = new float[s.Length];
        for (int i = 0; i < s.Length; i++)
        {
            values[i] = float.Parse(s[i], MainValues.GetCI());
        }
        return values;
    }

    /// <summary>
    /// Rebuilds one effect from its Get* string, split at '/': "end,effect", the start values and
    /// the end values.
    /// </summary>
    public static void SetEffect(FilterCapsule capsule, string[] effect)
    {
        string[] head = effect[0].Split(',');
        float end = float.Parse(head[0], MainValues.GetCI());
        float[] s = Values(effect[1]);
        float[] e = Values(effect[2]);
        switch (head[1])
        {
            case "0":
                capsule.SetGrayScale(end, new Color(s[0], s[1], s[2], s[3]), new Color(e[0], e[1], e[2], e[3]));
                break;
            case "1":
                capsule.SetChromaticAberration(end, new Vector2(s[0], s[1]), new Vector2(e[0], e[1]));
                break;
            case "2":
                capsule.SetNegative(end, s[0], e[0]);
                break;
            case "3":
                capsule.SetGlitch(end, s[0], e[0]);
                break;
            case "4":
                capsule.SetScanLines(end, s[0], e[0]);
                break;
            case "5":
                capsule.SetHueShifting(end, s[0], e[0]);
                break;
        }
    }
}
