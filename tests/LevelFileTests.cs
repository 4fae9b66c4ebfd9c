/*
 * Checks how levels are saved to and read from files. SavedLevel builds a level with typed editor
 * commands, saves it and returns its path. The tests read that file as raw bytes and lines, reopen
 * it in the editor or game scene, and check that each placed piece and setting comes back. Every
 * test starts with Scene.Load, which resets the shared MainValues and points persistentDataPath at
 * a new empty folder, so no file from one test is seen by another.
 */
using System.IO;
using System.Linq;
using GlobalValues;
using UnityEngine;
using Xunit;

public class LevelFileTests
{
    /// <summary>A level: ground on rows 0 to 3, a turret, a gem, a theme marker, a filter with two effects, the portal on.</summary>
    static string SavedLevel()
    {
        // The editor opens on an empty level folder, so the save below becomes level0.
        Scene.Load(Scenes.Editor);
        Scene.Type("call EditorSelectionMenu.SelectGround 1");
        // Five lanes times four rows gives 20 ground cells, which is the 20 Piece1 objects and the
        // length 20 the other tests expect.
        for (int lane = 0; lane < 5; lane++)
        {
            for (int row = 0; row < 4; row++) Scene.Type("click " + lane + " " + row);
        }
        // The turret goes to lane 1, row 2, and the gem to lane 3, row 3. The theme marker is
        // placed on row 8 and the filter marker on row 10.
        Scene.Type("call EditorSelectionMenu.SelectEnemy 64", "click 1 2", "wait 1.1", "call EditorSelectionMenu.SelectItem 100", "click 3 3",
            "call Editor1.Select 1", "click 2 8", "call EditorThemeSettings.SetThemeID 2", "call EditorThemeSettings.Close",
            "call Editor1.Select 3", "click 2 10");
        var editor = Scene.Get<Editor1>();
        // OpenInTheEditor reads these exact numbers back as the strings "30,0/1,0,0,0.5/0,0,1,1"
        // and "18,2/0.2/0.9".
        editor.filters[0].SetGrayScale(30, new Color(1, 0, 0, 0.5f), new Color(0, 0, 1, 1));
        editor.filters[0].SetNegative(18, 0.2f, 0.9f);
        // In these tests the SaveLevel argument picks what follows the save: 0 stays in the
        // editor, 1 plays the level and 2 ends on the title.
        Scene.Type("call EditorFilterSettings.Close", "call LevelSettingsManager.SetName Canyon", "call Editor1.UsePortal", "call Editor1.SaveLevel 0");
        return MainValues.levelPath;
    }

    [Fact]
    public void SaveWritesTheNextFreeLevelFile()
    {
        string path = SavedLevel();
        Assert.Equal(Application.persistentDataPath + "/Levels/level0", path);
        byte[] bytes = File.ReadAllBytes(path);
        Assert.Equal(MainValues.levelIdentifier, bytes.Take(7));
        string[] lines = File.ReadAllLines(path);
        // The header: name, length at least 20, one gem, no crowns, the portal.
        // The identifier and the header's size share the first line.
        Assert.Equal(new[] { "Canyon", "20", "1", "0", "true" }, new[] { lines[2], lines[6], lines[7], lines[8], lines[9] });
        // The turret's cell holds enemy ID 64 with the args "nt_0_5", which the placement gave it;
        // no test line types them.
        Assert.Contains("64\tnt_0_5", lines[15]);

        // Saving again keeps the file; a new level takes the next one.
        Scene.Type("call Editor1.SaveLevel 0");
        Assert.Equal(path, MainValues.levelPath);
        // Setting "null" marks that no level is open, so the next save makes a new file instead of
        // rewriting this one.
        MainValues.levelPath = "null";
        // Engine.LoadScene skips Scene.Load, so the folder still holds level0 and the next free
        // name is level1.
        Engine.LoadScene(Scenes.Editor);
        Scene.Type("wait 0.05", "call Editor1.SaveLevel 2");
        Assert.EndsWith("/Levels/level1", MainValues.levelPath);
        Assert.NotNull(Scene.Get<TitleManager>());
    }

    [Fact]
    public void PlayFromTheStartMarker()
    {
        Scene.Load(Scenes.Editor);
        var editor = Scene.Get<Editor1>();
        // Rows 0 to 59 give 60 rows of ground, so the End object is expected at z 60.
        Scene.Ground(editor, 0, 59);
        Scene.Type("call Editor1.Select 2", "click 2 12", "call Editor1.SaveLevel 1", "wait 0.05");
        var generator = Scene.Get<TileGenerator>();
        Assert.True(MainValues.editor);
        // With levelLength reset to 30 by Scene.Load, the asserts expect tiles on rows 10 to 39
        // only: thirty rows from startPos.
        Assert.Equal(10, MainValues.startPos);
        Assert.Null(generator.levelVisuals[1, 9].Tile);
        Assert.NotNull(generator.levelVisuals[1, 39].Tile);
        Assert.Null(generator.levelVisuals[1, 40].Tile);
        Assert.Equal(new Vector3(0, 0, 60), Scene.Named("End").Single().transform.position);
    }

    [Fact]
    public void OpenInTheEditor()
    {
        string path = SavedLevel();
        Scene.Load(Scenes.Editor, path);
        var editor = Scene.Get<Editor1>();
        Assert.Equal(20, Scene.Named("Piece1").Length);
        Assert.Single(Scene.Named("Piece64"));
        Assert.Equal("nt_0_5", editor.levelData[1, 2].enemyArgs);
        // The placed theme is at index 1, with the ID 2 it was given.
        Assert.Equal(2, editor.themes.Length);
        Assert.Equal(2, editor.themes[1].ThemeID);
        Assert.Single(Scene.Named("ThemeMarker"));

        FilterCapsule filter = Assert.Single(editor.filters);
        Assert.True(filter.useGrayScale && filter.useNegative && !filter.useChromatic);
        Assert.Equal("30,0/1,0,0,0.5/0,0,1,1", filter.GetGrayScale());
        Assert.Equal("18,2/0.2/0.9", filter.GetNegative());
        Assert.Single(Scene.Named("FilterMarker"));

        Assert.True(editor.checkMark.activeSelf);
        Assert.Equal("Canyon", Scene.Named("LevelName").Single().GetComponent<UnityEngine.UI.InputField>().text);

        // The gem counted on opening: 29 more fit, the 31st does not.
        foreach (string tool in new[] { "SelectGround 1", "SelectItem 100" })
        {
            Scene.Type("call EditorSelectionMenu." + tool);
            // Seven rows times five lanes is 35 item clicks per tool, more than the 29 that fit,
            // so the gem count stops at 30.
            for (int row = 4; row <= 10; row++)
            {
                for (int lane = 0; lane < 5; lane++) Scene.Type("click " + lane + " " + row);
            }
        }
        Assert.Equal(30, Scene.Named("Piece100").Length);
    }

    [Fact]
    public void OpenInTheGame()
    {
        string path = SavedLevel();
        Scene.Load(Scenes.Game, path);
        var generator = Scene.Get<TileGenerator>();
        Assert.Equal("Turret(Clone)", generator.levelVisuals[2, 2].Enemy.name);
        // Scene.Load reset the length to 30 and the speed to 8, so 20 and 7 can only come from the
        // file.
        Assert.Equal(20f, MainValues.levelLength);
        Assert.Equal(7f, MainValues.levelSpeed);
        var ui = Scene.Get<UIController>();
        Assert.Equal("Canyon", ui.levelName.text);
        Assert.Equal(1, ui.gemsMax);
        Assert.Equal(0, ui.crownMax);
    }

    [Fact]
    public void AFileWithoutTheIdentifierIsNoLevel()
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "1\nname\n");
        // The console is restored in finally, so it comes back even if the load throws.
        var console = System.Console.Out;
        var output = new StringWriter();
        System.Console.SetOut(output);
        try { Scene.Load(Scenes.Game, path); }
        finally { System.Console.SetOut(console); }
        Assert.Contains("Not a level file", output.ToString());
        // No End object means that no level was built from the file.
        Assert.Empty(Scene.Named("End"));
    }
}
