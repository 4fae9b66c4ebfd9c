/*
 * Exercises the level editor by typing commands into the loaded scene and then checking Editor1's
 * levelData, themes, filters and levelSettings, static MainValues fields and named scene objects.
 * Commands are method calls on the scene's managers, clicks given as a lane and a row, waits, and
 * axis input. Every test starts from Load, which opens the editor scene and returns its Editor1. A
 * click acts with the tool picked by the last selection call, so SelectDelete erases whatever kind
 * was selected just before it, and the order of commands decides the outcome. The theme window and
 * turret panel set editor.cantInteract, and saving or deleting clears it again.
 */
using System.Linq;
using GlobalValues;
using UnityEngine;
using Xunit;

public class EditorTests
{
    /// <summary>
    /// Opens a fresh editor scene; the returned editor's levelData is indexed [lane, row], the same
    /// two numbers a click command takes.
    /// </summary>
    static Editor1 Load()
    {
        Scene.Load(Scenes.Editor);
        return Scene.Get<Editor1>();
    }

    [Fact]
    public void PaintAndEraseGround()
    {
        var editor = Load();
        // Each painted cell gets its own Piece1 object, so two clicks on two cells give two of
        // them.
        Scene.Type("call EditorSelectionMenu.SelectGround 1", "click 1 5", "click 2 5");
        Assert.Equal(1, editor.levelData[1, 5].ID);
        Assert.Equal(2, Scene.Named("Piece1").Length);

        // Ground under an item stays; bare ground goes, and can be painted again.
        Scene.Type("call EditorSelectionMenu.SelectItem 100", "click 2 5", "call EditorSelectionMenu.SelectGround 1", "call EditorSelectionMenu.SelectDelete", "click 1 5", "click 2 5");
        // Delete armed right after SelectGround erases ground: the bare cell at lane 1 drops to ID
        // 0 and its piece goes, while lane 2, holding item 100, keeps ID 1.
        Assert.Equal(0, editor.levelData[1, 5].ID);
        Assert.Equal(1, editor.levelData[2, 5].ID);
        Assert.Single(Scene.Named("Piece1"));
        Scene.Type("call EditorSelectionMenu.SelectGround 1", "click 1 5");
        Assert.Equal(2, Scene.Named("Piece1").Length);
    }

    [Fact]
    public void EnemiesStandOnGroundAndEachToolErasesItsOwnKind()
    {
        var editor = Load();
        // With no ground under the cell, the enemy click is refused and enemyID stays 0.
        Scene.Type("call EditorSelectionMenu.SelectEnemy 1", "click 1 5");
        Assert.Equal(0, editor.levelData[1, 5].enemyID);

        // Once ground is painted first, the same enemy click takes the cell, and the newest Piece1
        // sits at x = lane 1, z = row 5.
        Scene.Type("call EditorSelectionMenu.SelectGround 1", "click 1 5", "call EditorSelectionMenu.SelectEnemy 1", "click 1 5");
        Assert.Equal(1, editor.levelData[1, 5].enemyID);
        Assert.Equal(new Vector3(1, 0, 5), Scene.Named("Piece1").Last().transform.position);

        // Delete armed by an item selection leaves the enemy in place; only delete armed by an
        // enemy selection removes it.
        Scene.Type("call EditorSelectionMenu.SelectItem 100", "call EditorSelectionMenu.SelectDelete", "click 1 5");
        Assert.Equal(1, editor.levelData[1, 5].enemyID);
        Scene.Type("call EditorSelectionMenu.SelectEnemy 1", "call EditorSelectionMenu.SelectDelete", "click 1 5");
        Assert.Equal(0, editor.levelData[1, 5].enemyID);
    }

    [Fact]
    public void AtMostThreeCrowns()
    {
        var editor = Load();
        // Row 3 gets ground on lanes 0 to 3 and then item 102 on each; the fourth placement at
        // lane 3 is refused, leaving three Piece102 objects.
        Scene.Type("call EditorSelectionMenu.SelectGround 1", "click 0 3", "click 1 3", "click 2 3", "click 3 3", "call EditorSelectionMenu.SelectItem 102", "click 0 3", "click 1 3", "click 2 3", "click 3 3");
        // Items are stored in the cell's enemyID field, so a refused item leaves it at 0.
        Assert.Equal(0, editor.levelData[3, 3].enemyID);
        Assert.Equal(3, Scene.Named("Piece102").Length);

        // Erasing one makes room again.
        Scene.Type("call EditorSelectionMenu.SelectDelete", "click 0 3", "call EditorSelectionMenu.SelectItem 102", "click 3 3");
        Assert.Equal(102, editor.levelData[3, 3].enemyID);
    }

    [Fact]
    public void ThemeMarkersTakeAnIdAndDesignStyles()
    {
        var editor = Load();
        var window = Scene.Named("ThemeWindow").Single();
        // Editor1.Select 1 arms the theme-marker tool; the click at row 4 adds nothing, so themes
        // still holds only the base entry it had on load.
        Scene.Type("call Editor1.Select 1", "click 2 4");
        Assert.Single(editor.themes);

        // The click at row 8 adds themes[1] and opens the settings window for it, where SetThemeID
        // writes into that new entry.
        Scene.Type("click 2 8", "call EditorThemeSettings.SetThemeID 2");
        Assert.True(window.activeSelf && editor.cantInteract);
        Assert.Equal(2, editor.themes[1].ThemeID);
        // The design buttons list the options for the marker's theme, in scene order.
        var buttons = Scene.Named("DesignButton").Select(o => o.GetComponent<DesignSelectorButtonManager>()).ToArray();
        Assert.Equal(new[] { "Plain borders", "Neon borders", "Clear sky", "Stars" }, buttons.Select(b => b.optionName.text));
        // Selecting a design button adds a type/style pair to the marker's levelDesign; the button
        // picked here is expected to add type 0 with style 1.
        Scene.Type("call DesignSelectorButtonManager#2.Select");
        Assert.Contains(editor.themes[1].levelDesign, d => d.type == 0 && d.style == 1);

        // Clicking the row of an existing marker reopens its window instead of adding a second
        // marker, so the count stays at 2.
        Scene.Type("call EditorThemeSettings.Close", "click 2 8");
        Assert.Equal(2, editor.themes.Length);
        Assert.True(window.activeSelf);
        // The themes left after a delete keep their settings, as a level file gave them.
        editor.themes[0].borderlessMovers = true;
        // Delete works on the marker whose window is open, removes its ThemeMarker object and
        // frees editor input.
        Scene.Type("call EditorThemeSettings.Delete");
        Assert.Single(editor.themes);
        Assert.True(editor.themes[0].borderlessMovers);
        Assert.Empty(Scene.Named("ThemeMarker"));
        Assert.False(editor.cantInteract);

        // The base theme opens from the settings window and cannot be deleted.
        Scene.Type("call LevelSettingsManager.SetTheme", "call EditorThemeSettings.SetThemeID 1", "call EditorThemeSettings.Delete");
        // Delete on the base theme leaves it in place; the SetThemeID call before it still changed
        // its ID to 1.
        Assert.Single(editor.themes);
        Assert.Equal(1, editor.themes[0].ThemeID);
    }

    [Fact]
    public void FilterMarkersOpenTheirPanel()
    {
        var editor = Load();
        // Editor1.Select 3 arms the filter-marker tool; the click adds a filter and opens its
        // panel, where the Negative indicator starts red (1, 0.4, 0.4).
        Scene.Type("call Editor1.Select 3", "click 2 10");
        Assert.Single(editor.filters);
        Assert.Equal(new Color(1, 0.4f, 0.4f), Scene.Named("Negative").Single().GetComponent<UnityEngine.UI.Image>().color);

        // Closed with no effect, the marker goes.
        Scene.Type("call EditorFilterSettings.Close");
        Assert.Empty(editor.filters);

        // Effects typed in the panel, as the level file writes them, turn their indicators green.
        Scene.Type("click 2 10", "call LevelDesignEditor.SetEffect \"20,0/1,0,0,0.5/0,0,1,1\"", "call LevelDesignEditor.SetEffect \"30,2/0.2/0.8\"");
        Assert.Equal(new Color(0.4f, 1, 0.4f), Scene.Named("GrayScale").Single().GetComponent<UnityEngine.UI.Image>().color);
        // Reopening the same marker rebuilds its indicators from the stored effects, so Negative
        // is green as well.
        Scene.Type("call EditorFilterSettings.Close", "click 2 10");
        Assert.Single(editor.filters);
        Assert.Equal(new Color(0.4f, 1, 0.4f), Scene.Named("Negative").Single().GetComponent<UnityEngine.UI.Image>().color);
        // The save runs under a comma-decimal culture, yet the file must end with the filter's
        // line: row 10 and the two effect strings, tab-separated, unchanged from how they were
        // typed with "." decimals.
        Scene.TypeWithCommaDecimals("call Editor1.SaveLevel 0");
        Assert.EndsWith("1\n10\t20,0/1,0,0,0.5/0,0,1,1\t30,2/0.2/0.8\n", System.IO.File.ReadAllText(MainValues.levelPath));
        // Delete removes the open filter and clears cantInteract.
        Scene.Type("call EditorFilterSettings.Delete");
        Assert.Empty(editor.filters);
        Assert.False(editor.cantInteract);
    }

    [Fact]
    public void StartMarkerIsSetMovedAndCleared()
    {
        Load();
        // Editor1.Select 2 arms the start-marker tool; a click at row 2 does not set a start, so
        // startPos stays 0.
        Scene.Type("call Editor1.Select 2", "click 2 2");
        Assert.Equal(0, MainValues.startPos);
        Scene.Type("click 2 10", "click 1 12");
        Assert.Equal(10, MainValues.startPos);
        Assert.Equal(12f, Scene.Named("StartMarker").Single().transform.position.z);
        // A click on the row where the marker stands removes it and resets startPos to 0.
        Scene.Type("click 2 12");
        Assert.Equal(0, MainValues.startPos);
        Assert.Empty(Scene.Named("StartMarker"));
    }

    [Fact]
    public void TurretEditorOpensOnASecondClickWithinASecond()
    {
        var editor = Load();
        // The waits of 1.1 s keep these clicks apart, so the last click, 1.1 s after the one that
        // placed turret 64, does not open the panel.
        Scene.Type("call EditorSelectionMenu.SelectGround 1", "click 2 3", "wait 1.1", "call EditorSelectionMenu.SelectEnemy 64", "click 2 3", "wait 1.1", "click 2 3");
        var panel = Scene.Named("TurretPanel").Single();
        Assert.False(panel.activeSelf);

        // This click comes within a second of the previous one, which is what opens the turret
        // panel.
        Scene.Type("click 2 3");
        Assert.True(panel.activeSelf && editor.cantInteract);
        // A new turret shows a range of 5.
        Assert.Equal("5", Scene.Named("Range").Single().GetComponent<UnityEngine.UI.InputField>().text);
        // Range 45 is shown as 30 in the field, so the setter caps the range at 30.
        Scene.Type("call TurretEditor.SetGroup -4", "call TurretEditor.SetTriggerRange 45", "call TurretEditor.ToogleInverseState", "call TurretEditor.ToogleActiveState");
        Assert.Equal("30", Scene.Named("Range").Single().GetComponent<UnityEngine.UI.InputField>().text);
        // Range 12.5 typed under a comma-decimal culture is saved as "12.5"; group -4 is saved as
        // 0, and the two toggles set the leading letters of the argument string.
        Scene.TypeWithCommaDecimals("call TurretEditor.SetTriggerRange 12.5", "call TurretEditor.SaveData");
        Assert.Equal("if_0_12.5", editor.levelData[2, 3].enemyArgs);
        Assert.False(panel.activeSelf || editor.cantInteract);
    }

    [Fact]
    public void LaserBlockArgumentsAreSaved()
    {
        var editor = Load();
        // Placing enemy 66 and clicking its cell again at once opens the Arguments panel,
        // prefilled with three slash-separated default parts.
        Scene.Type("call EditorSelectionMenu.SelectGround 1", "click 2 3", "call EditorSelectionMenu.SelectEnemy 66", "click 2 3", "click 2 3");
        Assert.Equal("0_ta/0_ta/0_ta", Scene.Named("Arguments").Single().GetComponent<UnityEngine.UI.InputField>().text);
        // SaveData copies the typed string into enemyArgs unchanged and closes the panel.
        Scene.Type("call CustomObjManager.SetArgs 1_ta/2_fa/0_tb", "call CustomObjManager.SaveData");
        Assert.Equal("1_ta/2_fa/0_tb", editor.levelData[2, 3].enemyArgs);
        Assert.False(Scene.Named("ArgumentsPanel").Single().activeSelf || editor.cantInteract);
    }

    [Fact]
    public void LevelSettingsWindow()
    {
        var editor = Load();
        // Speed "20" is stored as "12.500" and moves the slider to 12.5, so speed is capped at
        // 12.5 and written with three decimals; UsePortal sets levelSettings[8] and shows the
        // check mark.
        Scene.Type("call LevelSettingsManager.ShowWindow true", "call LevelSettingsManager.SetName Canyon", "call LevelSettingsManager.SetLevelSpeed \"20\"", "call LevelSettingsManager.SetPassword 1234", "call Editor1.UsePortal");
        Assert.Equal("Canyon", editor.levelSettings[1]);
        Assert.Equal("12.500", editor.levelSettings[4]);
        Assert.Equal(12.5f, Scene.Get<LevelSettingsManager>().speedSlider.value);
        Assert.Equal("1234", editor.levelSettings[3]);
        Assert.Equal("true", editor.levelSettings[8]);
        Assert.True(editor.checkMark.activeSelf);

        // Speed 3.2 is raised to "6.000", so 6 is the lowest speed kept.
        Scene.Type("call LevelSettingsManager.SetLevelSpeed \"3.2\"");
        Assert.Equal("6.000", editor.levelSettings[4]);
        // The level file holds the speed with a "." decimal point, whatever the culture.
        Scene.TypeWithCommaDecimals("call LevelSettingsManager.SetLevelSpeed 7.25");
        Assert.Equal("7.250", editor.levelSettings[4]);

        // LoadGame leaves MainValues.editor true and brings up a scene with a TileGenerator.
        Scene.Type("call LevelSettingsManager.LoadGame");
        Assert.True(MainValues.editor);
        Assert.NotNull(Scene.Get<TileGenerator>());
    }

    [Fact]
    public void CameraScrollsAndPreviewsTheThemeBehindIt()
    {
        var editor = Load();
        // The first ThemeManager material is the ground, and its color shows which theme is
        // applied.
        var ground = Scene.Get<ThemeManager>().materials[0];
        // The edited marker's theme is not left on screen where the base theme applies.
        Scene.Type("call Editor1.Select 1", "click 2 8", "call EditorThemeSettings.SetThemeID 2", "call EditorThemeSettings.Close");
        Assert.Equal(Scene.Get<ThemeManager>().themes[0].colors[0], ground.color);
        // The base theme is set to 1 and then back to 0, so the base is theme 0 again while the
        // marker at row 8 holds theme 2.
        Scene.Type("call LevelSettingsManager.SetTheme", "call EditorThemeSettings.SetThemeID 1", "call EditorThemeSettings.Close", "call LevelSettingsManager.SetTheme", "call EditorThemeSettings.SetThemeID 0", "call EditorThemeSettings.Close");
        // Holding Vertical scrolls the camera forward; 0.1 s in, it has not reached the marker's
        // theme, so the base colors remain.
        Scene.Type("axis Vertical 1", "wait 0.1");
        Assert.Equal(Scene.Get<ThemeManager>().themes[0].colors[0], ground.color);

        // After 0.3 s in all, the camera is between z 14 and 16, past the marker, and the ground
        // previews theme 2.
        Scene.Type("wait 0.2");
        Assert.InRange(Camera.main.transform.position.z, 14f, 16f);
        Assert.Equal(Scene.Get<ThemeManager>().themes[2].colors[0], ground.color);

        // Scrolling back stops at z 0 rather than going below it, and the base theme's colors
        // return.
        Scene.Type("axis Vertical -1", "wait 1");
        Assert.Equal(0f, Camera.main.transform.position.z);
        Assert.Equal(Scene.Get<ThemeManager>().themes[0].colors[0], ground.color);
    }
}
