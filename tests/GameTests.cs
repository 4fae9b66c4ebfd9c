/*
 * Builds levels in the editor with the Scene helpers, loads them in the game scene and checks the
 * track: tile shapes, moving pieces, row streaming, the collision grid, themes and filters, and
 * the result panel. Most tests use Play, which puts ground on rows 0 to 59, lets the test add its
 * cells, saves the level and loads the game from it, returning the TileGenerator whose
 * levelVisuals hold the built tiles and enemies. A "ball lane row" command places the ball, which
 * fires triggers and streams rows in, and "wait" advances time, so each asserted state depends on
 * the commands before it. MainValues.gameEvents.col is read as a byte grid indexed [0, x, row],
 * and its values are compared without naming what they stand for.
 */
using System.Linq;
using GlobalValues;
using UnityEngine;
using Xunit;

public class GameTests
{
    static TileGenerator Play(System.Action<Editor1> fill)
    {
        string path = Scene.Level(e =>
        {
            // Ground for rows 0 to 59 goes in before the test's own cells.
            Scene.Ground(e, 0, 59);
            fill(e);
        });
        Scene.Load(Scenes.Game, path);
        return Scene.Get<TileGenerator>();
    }

    [Fact]
    public void GroundShapesFollowTheirNeighbours()
    {
        var track = Play(e =>
        {
            for (int lane = 0; lane < 5; lane++)
            {
                // Rows 19 to 21 are emptied on all five lanes except lane 0 at row 20, which keeps
                // ground with no ground beside it.
                for (int row = 19; row <= 21; row++) Scene.Cell(e, lane, row, lane == 0 && row == 20 ? 1 : 0);
            }
        });
        // levelVisuals is indexed one above the editor lane, so editor lane 0 is index 1; that
        // lone cell gets the DownUpLeftRight tile, while a cell inside plain ground at row 10
        // keeps Base.
        Assert.Equal("DownUpLeftRight(Clone)", track.levelVisuals[1, 20].Tile.name);
        Assert.Equal("Base(Clone)", track.levelVisuals[3, 10].Tile.name);
    }

    [Fact]
    public void PiecesMoveIntoPlaceAsTheBallNears()
    {
        Play(e =>
        {
            for (int lane = 0; lane < 5; lane++) Scene.Cell(e, lane, 20, lane == 2 || lane == 3 ? 5 : 0);
            Scene.Cell(e, 0, 22, 18);
            Scene.Cell(e, 4, 24, 28);
            Scene.Cell(e, 1, 26, 29);
            // Args is set on the cell after Cell has written it, giving this piece the value "3".
            e.levelData[1, 26].Args = "3";
            Scene.Cell(e, 3, 28, 26);
            Scene.Cell(e, 2, 24, 1, 1);
            for (int lane = 2; lane < 5; lane++) Scene.Cell(e, lane, 18, 7);
        });
        var slider = Scene.Get<Sliding>();
        // Move components are taken in Engine.Objects order; movers[0] is the one expected to
        // start at z 23 and movers[1] the one starting at x -3.
        var movers = Engine.Objects.Select(o => o.GetComponent<Move>()).Where(m => m != null).ToArray();
        var road = Scene.Get<RoadUp>();
        var extender = Scene.Get<ExtendTile>();
        var spike = Scene.Get<Animation>();
        // With the ball still at the start, every piece is checked in its starting pose.
        Scene.Type("wait 0.05");
        Assert.Equal("Ground", spike.GetComponent<ObjDefinitions>().enemySe.shadow[0].sharedMaterial.name);
        Assert.Equal(("Spike_Rise", 0f), (spike.animator.state, spike.animator.normalizedTime));
        Assert.Equal(0f, slider.transform.position.x);
        Assert.Equal(new Vector3(-2, 0, 23), movers[0].anim.position);
        Assert.Equal(-3f, movers[1].anim.position.x);
        Assert.Equal(-1f, road.anim.localPosition.y);
        Assert.Equal(0f, extender.extension.localScale.z);
        // A leaning run of lanes 2 to 4 leans around its middle lane.
        Assert.Equal(1f, Scene.Get<Leaning>().transform.position.x);

        // At row 16 the slider is partway, strictly between 0.1 and 1.9, so it moves gradually as
        // the ball nears rather than jumping.
        Scene.Type("ball 2 16");
        Assert.InRange(slider.transform.position.x, 0.1f, 1.9f);
        // By row 26 every piece has reached its final pose: movers[0] comes back from z 23 to 22
        // and movers[1] from x -3 to 1.
        Scene.Type("ball 2 26");
        Assert.Equal(2f, slider.transform.position.x);
        Assert.Equal(new Vector3(-2, 0, 22), movers[0].anim.position);
        Assert.Equal(new Vector3(1, 0, 28), movers[1].anim.position);
        Assert.Equal(0f, road.anim.localPosition.y);
        Assert.Equal(3f, extender.extension.localScale.z);
        Assert.Equal(1f, spike.animator.normalizedTime);
    }

    [Fact]
    public void RowsStreamInAndGoBehindAndRestartRebuilds()
    {
        var track = Play(e => { });
        // Row 30 has no tile at load, so rows are built only as the ball approaches.
        Assert.Null(track.levelVisuals[1, 30].Tile);
        // With the ball at row 40, tiles exist from row 37 to 43 and not at 36 or 44, a window of
        // 40 - 3 to 40 + 3.
        Scene.Type("ball 2 40", "wait 0.5");
        Assert.NotNull(track.levelVisuals[1, 43].Tile);
        Assert.Null(track.levelVisuals[1, 44].Tile);
        Assert.True(track.levelVisuals[1, 36].Tile == null && track.levelVisuals[1, 37].Tile != null);

        // Restart with the ball back at row 0 rebuilds the first rows, drops row 40 and leaves a
        // single End object.
        Scene.Type("ball 2 0", "call TileGenerator.Restart");
        Assert.NotNull(track.levelVisuals[1, 10].Tile);
        Assert.Null(track.levelVisuals[1, 40].Tile);
        Assert.Single(Scene.Named("End"));
    }

    [Fact]
    public void AutoMoverCarriesItsLaserBlockGateAndGridCells()
    {
        var track = Play(e =>
        {
            for (int lane = 0; lane < 5; lane++)
            {
                Scene.Cell(e, lane, 20, lane < 2 ? 15 : 0);
                Scene.Cell(e, lane, 21, lane < 2 ? 15 : 0);
            }
            Scene.Cell(e, 0, 20, 15, 110);
            Scene.Cell(e, 1, 20, 15, 66, "0_ta/0_ta/0_ta");
            Scene.Cell(e, 0, 21, 15, 67, "0_t");
            Scene.Cell(e, 2, 10, 1, 65, "1_f");
        });
        // The col x index is the editor lane plus 3, so the block on lane 1 marks x 4 and the gate
        // on lane 0 marks its side at x 2.
        byte[,,] grid = MainValues.gameEvents.col;
        var block = track.levelVisuals[2, 20].Enemy;
        var gate = track.levelVisuals[1, 21].Enemy.GetComponent<DoorGate>();
        Scene.Type("wait 0.1");
        Assert.Equal(5, grid[0, 4, 20]);
        Assert.Equal(5, grid[0, 2, 21]);

        // At row 10 nothing has shifted yet; by row 15 the mover has carried its cells one lane
        // over.
        Scene.Type("ball 2 10", "wait 0.5");
        Assert.Equal(5, grid[0, 4, 20]);
        Scene.Type("ball 2 15", "wait 0.5");
        // The block's world x, the grid value moving from x 4 to x 5 on row 20, and its
        // levelVisuals slot moving from index 2 to 3 all follow the same one-lane shift.
        Assert.Equal(0f, block.transform.position.x);
        Assert.Equal(0, grid[0, 4, 20]);
        Assert.Equal(5, grid[0, 5, 20]);
        Assert.Same(block, track.levelVisuals[3, 20].Enemy);
        Assert.Null(track.levelVisuals[2, 20].Enemy);
        Assert.Equal(0, grid[0, 2, 21]);
        Assert.Equal(5, grid[0, 5, 21]);
        // The plate of group 1 passed on row 10 leaves this group 0 gate on.
        Assert.Equal(5, grid[0, 4, 21]);
        Assert.True(gate.LaserIndicator.activeSelf);
    }

    [Fact]
    public void ObstructedTurretShowsItsBeamOnceItsGroupMovesClear()
    {
        var track = Play(e =>
        {
            Scene.Cell(e, 0, 20, 1, 1);
            Scene.Cell(e, 1, 20, 15, 64, "nf_1_30");
            Scene.Cell(e, 2, 20, 15, 109);
            Scene.Cell(e, 2, 23, 1, 65, "1_t");
        });
        var turret = track.levelVisuals[2, 20].Enemy.GetComponent<Turret>();
        // Once the ball passes row 15, the mover has carried the turret's cell forward from row 20
        // to z 21.
        Scene.Type("ball 2 15", "wait 0.5");
        Assert.Equal(21f, turret.transform.position.z);
        // The plate at row 23 carries the turret's group 1, so the beam shows once the turret has
        // moved clear, and the cell at x 3 on its new row 21 reads 6.
        Scene.Type("ball 2 23");
        Assert.True(turret.laser.gameObject.activeSelf);
        Assert.Equal(6, MainValues.gameEvents.col[0, 3, 21]);
    }

    [Fact]
    public void FragileGroupFallsWithItsTurret()
    {
        var track = Play(e =>
        {
            for (int lane = 0; lane < 5; lane++) Scene.Cell(e, lane, 20, lane < 3 ? 9 : 0);
            Scene.Cell(e, 1, 20, 9, 64, "nt_0_30");
        });
        Scene.Type("wait 0.2");
        // The turret stands on lane 1, col x 4, and marks that cell with 5 while its ground is
        // intact.
        Assert.Equal(5, MainValues.gameEvents.col[0, 4, 20]);
        var turret = track.levelVisuals[2, 20].Enemy;
        Assert.NotNull(turret);

        // Half a second after the ball reaches row 20, the fragile ground has turned active and
        // the turret has fallen with it, clearing its grid cell and its levelVisuals slot.
        Scene.Type("ball 2 20", "wait 0.5");
        Assert.True(turret.transform.position.y < -0.5f);
        Assert.Equal("FragileActive", track.levelVisuals[2, 20].Tile.GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal(0, MainValues.gameEvents.col[0, 4, 20]);
        Assert.Null(track.levelVisuals[2, 20].Enemy);
    }

    [Fact]
    public void LaserBlockOnTheLastRowTakesItsCell()
    {
        Scene.Load(Scenes.Editor);
        var editor = Scene.Get<Editor1>();
        // Only rows 8180 to 8191 get ground, with the block placed on row 8191.
        Scene.Ground(editor, 8180, 8191);
        Scene.Cell(editor, 0, 8191, 1, 66, "0_ta/0_ta/0_ta");
        // startPos is set directly so the saved level starts at row 8180.
        MainValues.startPos = 8180;
        // After SaveLevel 1 and a short wait, the block on lane 0 (col x 3) must have marked its
        // cell on row 8191.
        Scene.Type("call Editor1.SaveLevel 1", "wait 0.1");
        Assert.Equal(5, MainValues.gameEvents.col[0, 3, 8191]);
    }

    [Fact]
    public void JumpPadJumpsWhenTriggered()
    {
        Play(e => Scene.Cell(e, 2, 15, 1, 2));
        var pad = Scene.Get<JumpPad>();
        // At rest, part1 shows and part2 is hidden.
        Scene.Type("wait 0.2");
        Assert.True(pad.part1.activeSelf && !pad.part2.activeSelf);
        // Trigger swaps the parts and moves part2 beyond z 0.5; half a second later the pad is
        // back at rest.
        Scene.Type("call JumpPad.Trigger", "wait 0.2");
        Assert.True(!pad.part1.activeSelf && pad.part2.activeSelf);
        Assert.True(pad.part2.transform.localPosition.z > 0.5f);
        Scene.Type("wait 0.5");
        Assert.True(pad.part1.activeSelf && !pad.part2.activeSelf);
    }

    [Fact]
    public void ThemesAndFiltersFireInOrderAndAgainAfterRestart()
    {
        Play(e =>
        {
            // The first entry is the base theme; the others are placed at rows 10 and 20, and the
            // filter at row 15.
            e.themes = new[]
            {
                new ThemeCapsule { Tile = -1 },
                new ThemeCapsule { Tile = 10, ThemeID = 1 },
                new ThemeCapsule { Tile = 20, ThemeID = 2, useFilter = true, filterColor = new Color(1, 0, 0), levelDesign = new[] { LevelDesign.New(1, 2) } }
            };
            var filter = new FilterCapsule { Tile = 15 };
            filter.SetNegative(25, 1, 0);
            e.filters = new[] { filter };
        });
        var themes = Scene.Get<ThemeManager>();
        Material ground = themes.materials[0], effect = Scene.Get<FilterManager>().effectMaterial;
        Scene.Type("wait 0.6");
        // Colors are compared by their printed strings, so float differences finer than the
        // printed precision do not fail the check.
        Assert.Equal(themes.themes[0].colors[0].ToString(), ground.color.ToString());

        // At row 12 theme 1 applies, but the filter at row 15 has not fired yet.
        Scene.Type("ball 2 12", "wait 0.6");
        Assert.Equal(themes.themes[1].colors[0].ToString(), ground.color.ToString());
        Assert.Equal(0f, effect.GetFloat("_Negative"));

        // Right at row 20 the filter's negative is already 0.5, while the ground still shows theme
        // 1 until time passes.
        Scene.Type("ball 2 20");
        Assert.Equal(0.5f, effect.GetFloat("_Negative"));
        Assert.Equal(themes.themes[1].colors[0].ToString(), ground.color.ToString());
        Scene.Type("ball 2 21", "wait 0.6");
        Assert.Equal(themes.themes[2].colors[0].ToString(), ground.color.ToString());
        Assert.Equal(new Color(1, 0, 0), themes.filterMaterial.color);
        // levelStyle[1] reads 2 once the theme holding LevelDesign.New(1, 2) applies.
        Assert.Equal(2, MainValues.levelStyle[1]);

        // After a restart the base theme clears the filter colour, and the effect waits for its marker.
        Scene.Type("ball 2 0", "call TriggerEvents.Restart", "wait 0.6");
        Assert.Equal(themes.themes[0].colors[0].ToString(), ground.color.ToString());
        Assert.Equal(Color.clear, themes.filterMaterial.color);
        Assert.Equal(0f, effect.GetFloat("_Negative"));
        Scene.Type("ball 2 12", "wait 0.6");
        Assert.Equal(themes.themes[1].colors[0].ToString(), ground.color.ToString());
        Assert.Equal(0f, effect.GetFloat("_Negative"));
        Scene.Type("ball 2 20");
        Assert.Equal(0.5f, effect.GetFloat("_Negative"));
    }

    [Fact]
    public void PlateSwitchesTheTurretLasersAndGateOfItsGroup()
    {
        // Turret, row-25 blocks and the row-26 gate carry group 1 in their arguments, which the
        // plate at row 10 switches; the gate at row 28 carries group 2.
        var track = Play(e =>
        {
            Scene.Cell(e, 2, 10, 1, 65, "1_t");
            Scene.Cell(e, 0, 20, 1, 64, "if_1_30");
            Scene.Cell(e, 0, 25, 1, 66, "0_ta/1_fa/0_ta");
            Scene.Cell(e, 4, 25, 1, 66, "1_fa/0_ta/0_ta");
            Scene.Cell(e, 2, 26, 1, 67, "1_f");
            Scene.Cell(e, 2, 28, 1, 67, "2_f");
            Scene.Cell(e, 0, 15, 1, 66, "0_ta/0_ta/0_ta");
            Scene.Cell(e, 2, 15, 1, 66, "0_ta/0_ta/0_ta");
            Scene.Cell(e, 4, 15, 1, 66, "0_tb/0_ta/0_ta");
        });
        byte[,,] grid = MainValues.gameEvents.col;
        var turret = track.levelVisuals[1, 20].Enemy.GetComponent<Turret>();
        var gate = track.levelVisuals[3, 26].Enemy.GetComponent<DoorGate>();
        var other = track.levelVisuals[3, 28].Enemy.GetComponent<DoorGate>();
        Scene.Type("wait 0.3");
        // Before the plate fires, the turret's cell at x 3 reads 5 and its beam is off, and the
        // group 1 gate marks its sides x 4 and x 6 but not its middle x 5.
        Assert.Equal(5, grid[0, 3, 20]);
        Assert.Equal(0, grid[0, 5, 20]);
        Assert.False(turret.laser.gameObject.activeSelf);
        Assert.Equal(0, grid[0, 5, 25]);
        Assert.Equal(new byte[] { 5, 0, 5 }, new[] { grid[0, 4, 26], grid[0, 5, 26], grid[0, 6, 26] });
        // Of three blocks in a row, the pair whose facing sides differ in look leaves the other pair's beam on.
        Assert.Equal(new byte[] { 5, 6, 5, 0, 5 }, new[] { grid[0, 3, 15], grid[0, 4, 15], grid[0, 5, 15], grid[0, 6, 15], grid[0, 7, 15] });
        Assert.True(track.levelVisuals[3, 15].Enemy.GetComponent<LaserBlock>().laserLeft.activeSelf);

        // Passing the plate at row 10 fills the turret's beam across x 4 to 7, joins the row-25
        // blocks across x 4 to 6, and fills the group 1 gate's middle, while the group 2 gate
        // stays 0 with its indicator off.
        Scene.Type("ball 2 10");
        Assert.True(turret.laser.gameObject.activeSelf);
        Assert.Equal(new byte[] { 6, 6, 6, 6 }, new[] { grid[0, 4, 20], grid[0, 5, 20], grid[0, 6, 20], grid[0, 7, 20] });
        Assert.Equal(new byte[] { 5, 6, 6, 6, 5 }, new[] { grid[0, 3, 25], grid[0, 4, 25], grid[0, 5, 25], grid[0, 6, 25], grid[0, 7, 25] });
        Assert.Equal(5, grid[0, 5, 26]);
        Assert.True(gate.LaserIndicator.activeSelf);
        Assert.Equal(0, grid[0, 5, 28]);
        Assert.False(other.LaserIndicator.activeSelf);
    }

    [Fact]
    public void ResultPanelStartWinAndLose()
    {
        Scene.Load(Scenes.Game);
        var ui = Scene.Get<UIController>();
        // Totals are set directly so Finish has maximums to show against.
        ui.gemsMax = 5;
        ui.crownMax = 3;
        // StartPlay plays UI_Start and disables the controller.
        Scene.Type("call UIController.StartPlay", "wait 0.3");
        Assert.Equal("UI_Start", ui.anim.state);
        Assert.False(ui.enabled);

        // Finish takes crowns, gems and percent in that order: 3 crowns show the third indicator
        // and crown3, and 4 gems print next to gemsMax 5.
        Scene.Type("call UIController.Finish 3 4 100", "wait 5");
        Assert.Equal(("UI_Win", 1f), (ui.anim.state, ui.anim.normalizedTime));
        Assert.Equal(("100%", "4", "5"), (ui.finalPercentage.text, ui.gemsAmount.text, ui.maxGems.text));
        Assert.True(ui.crownIndicators[2].activeSelf && ui.crown3.activeSelf);

        // A result of 40% plays UI_Lose, and the progress bar takes 40 / 100 = 0.4; with 1 crown
        // only the crown1 set shows.
        Scene.Type("call UIController.Finish 1 2 40", "wait 3");
        Assert.Equal("UI_Lose", ui.anim.state);
        Assert.Equal(("40%", "2", 0.4f), (ui.finalPercentage.text, ui.gemsAmount.text, ui.finalProgress.value));
        Assert.True(ui.crown1.All(c => c.activeSelf) && !ui.crown2[0].activeSelf && !ui.crown3.activeSelf);
    }
}
