/*
 * Builds each scene as a tree of GameObjects for the engine to call when it loads that scene.
 * Register maps the scene numbers to the three builders. Each builder clears the shared prefab
 * holder, creates a camera and the scene's managers, and assigns their references directly. It
 * then makes the prefabs those managers copy from. Prefab and Shape put prefabs under one inactive
 * "Assets" root that is created on first use in each build, while Make and Hidden place ordinary
 * objects, optionally under a parent and hidden.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of loading a scene: each scene is built in code as its scene file would hold it,
/// with the references and settings an inspector would give, and prefabs as blank placeholder
/// objects under an inactive holder (no art).
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These values must follow the order of Program's names array, since Program.Start passes the
    /// index of the typed scene name ("title", "game", "editor") to Engine.LoadScene.
    /// </summary>
    public const int Title = 0, Game = 1, Editor = 2;

    /// <summary>
    /// The inactive root that holds the current scene's prefabs; it is null until the first Prefab
    /// call of a build, and each builder sets it back to null first so its prefabs get a new root.
    /// </summary>
    static Transform assets;

    /// <summary>
    /// Program.Start calls this before Engine.LoadScene, so the builders are known by the time a
    /// scene is loaded.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(Title, BuildTitle);
        Engine.RegisterScene(Game, BuildGame);
        Engine.RegisterScene(Editor, BuildEditor);
    }

    /// <summary>
    /// The parent is set with worldPositionStays false and the position is then applied as a local
    /// one, so the given position is relative to the parent, or to the world origin when there is
    /// none.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent, false);
        o.transform.localPosition = position;
        return o;
    }

    /// <summary>
    /// Returns the added component rather than the object, so callers reach the object through its
    /// gameObject or transform.
    /// </summary>
    static T Make<T>(string name, Transform parent = null) where T : Component => Make(name, parent).AddComponent<T>();

    /// <summary>A prefab: kept under the inactive holder, so only its copies take part.</summary>
    static GameObject Prefab(string name)
    {
        // Because the root is inactive, its children are not active in the hierarchy, and
        // Program's Active list starts only from active roots, so "call" cannot reach a prefab's
        // components and "show" without a name skips them.
        if (assets == null)
        {
            assets = Make("Assets").transform;
            assets.gameObject.SetActive(false);
        }
        return Make(name, assets);
    }

    /// <summary>
    /// Without a parent the shape becomes a prefab under the holder; with one it is an ordinary
    /// child, as for the road, extension and arrow parts.
    /// </summary>
    static GameObject Shape(string name, Material material, Transform parent = null)
    {
        var o = parent == null ? Prefab(name) : Make(name, parent);
        o.AddComponent<MeshRenderer>().sharedMaterial = material;
        return o;
    }

    /// <summary>
    /// Hidden children are left out of an unnamed "show", which stops at objects that are not
    /// activeSelf, but appear marked "(inactive)" when shown by name.
    /// </summary>
    static GameObject Hidden(string name, Transform parent)
    {
        var o = Make(name, parent);
        o.SetActive(false);
        return o;
    }

    static InputField Field(string name, Transform parent) => Make<InputField>(name, parent);

    /// <summary>
    /// The images come back in the order of the names, which BuildEditor relies on when it hands
    /// out indicators 0 to 5.
    /// </summary>
    static Image[] Images(Transform parent, params string[] names) => names.Select(n => Make<Image>(n, parent)).ToArray();

    /// <summary>The theme colours: a colour for each of the four track materials.</summary>
    static ThemeManager Themes(Material[] materials)
    {
        var tm = Make<ThemeManager>("ThemeManager");
        tm.materials = materials;
        tm.filterMaterial = new Material("ColorFilter");
        // Each theme's four colours line up by index with the four materials from TrackMaterials:
        // Ground, Fragile, Mover, AutoMover.
        tm.themes = new[]
        {
            new ThemeManager.Theme { name = "Day", colors = new[] { new Color(0.9f, 0.9f, 0.9f), new Color(0.9f, 0.6f, 0.3f), new Color(0.3f, 0.6f, 0.9f), new Color(0.3f, 0.9f, 0.6f) } },
            new ThemeManager.Theme { name = "Dusk", colors = new[] { new Color(0.8f, 0.5f, 0.4f), new Color(0.9f, 0.3f, 0.2f), new Color(0.4f, 0.3f, 0.8f), new Color(0.2f, 0.7f, 0.5f) } },
            new ThemeManager.Theme { name = "Night", colors = new[] { new Color(0.2f, 0.2f, 0.3f), new Color(0.5f, 0.2f, 0.2f), new Color(0.2f, 0.2f, 0.6f), new Color(0.1f, 0.5f, 0.4f) } }
        };
        return tm;
    }

    /// <summary>
    /// Each call makes new Material objects, so every scene has its own; the order sets which
    /// material is at index 0 (ground) and 3 (AutoMover) for the builders.
    /// </summary>
    static Material[] TrackMaterials() => new[] { new Material("Ground"), new Material("Fragile"), new Material("Mover"), new Material("AutoMover") };

    static void BuildTitle()
    {
        // The holder from a previously built scene is dropped so this scene's prefabs get their
        // own root.
        assets = null;
        var camera = Make<Camera>("Main Camera");
        camera.transform.localPosition = new Vector3(0, 1, -10);

        var title = Make<TitleManager>("Title");
        title.distanceMultiplier = 0.7f;
        title.titleMaterial = new Material("Title");
        title.fade = new Gradient();
        title.fade.SetKeys(new[] { new GradientColorKey(Color.black, 0), new GradientColorKey(Color.white, 1) }, new[] { new GradientAlphaKey(0, 0), new GradientAlphaKey(1, 1) });
        title.fallOff = AnimationCurve.Linear(0, 10, 1, 0);
        title.letter = "TRACK".Select((c, i) =>
        {
            // The letter is created with a RectTransform up front, so the cast to RectTransform
            // holds.
            var letter = (RectTransform)new GameObject(c.ToString(), typeof(RectTransform), typeof(Text)).transform;
            letter.SetParent(title.transform, false);
            letter.GetComponent<Text>().text = c.ToString();
            // With i from 0 to 4 the letters T, R, A, C, K sit at x -200, -100, 0, 100 and 200,
            // centred on 0, all at y 300.
            letter.anchoredPosition = new Vector2(i * 100 - 200, 300);
            return letter;
        }).ToArray();

        var lean = Make<LeanControl>("Menu");
        lean.objStartMotion = 1f;
        lean.overrides = new PoseOverride[0];
        // The three menu entries are children of Menu at y 0, -1.5 and -3.
        lean.objs = new[] { "Play", "Editor", "Quit" }.Select((n, i) => Make(n, lean.transform, new Vector3(0, -i * 1.5f, 0)).transform).ToArray();

        // Off the camera's axis, so its turn to the camera shows.
        Make("Ball", null, new Vector3(-3, 0, 0)).AddComponent<LockView>().view = camera.transform;

        var hover = Make<UIHoverEvent>("PlayButton");
        hover.hovered = new UIHoverEvent.Hovered();
        // The listener is the hidden Highlight child's SetActive, so a hover value of true shows
        // the highlight and false hides it again.
        hover.hovered.AddListener(Hidden("Highlight", hover.transform).SetActive);
    }

    static void BuildGame()
    {
        assets = null;
        var materials = TrackMaterials();
        var ball = Make("Ball");
        var camera = Make<Camera>("Main Camera");
        camera.transform.localPosition = new Vector3(0, 6, -6);

        var events = Make<GameEvents>("GameEvents");
        events.ball = ball.transform;
        // Both fields refer to the same transform, so the level's progress point is the ball
        // itself.
        events.levelProgress = ball.transform;
        events.curves = Enumerable.Range(0, 5).Select(i => AnimationCurve.Linear(0, 0, 1, 1)).ToArray();

        var generator = Make<TileGenerator>("Track");
        var decompiler = Make<LevelDecompiler>("LevelDecompiler");
        var triggers = Make<TriggerEvents>("TriggerEvents");
        triggers.themeManager = Themes(materials);
        Make<FilterManager>("FilterManager").effectMaterial = new Material("ScreenEffect");

        generator.ld = decompiler;
        generator.materials = materials;
        generator.activeMaterial = new Material("FragileActive");
        generator.reference = Prefab("Reference");
        generator.ends = new[] { Prefab("End") };
        // One tile set with ID 1 and 17 shapes: indices 0 to 14 take their names from tileType,
        // index 15 is "Unused" and index 16 is "CustomMover", all sharing the ground material.
        generator.tiles = new[]
        {
            new TileSet
            {
                ID = 1,
                tile = Enumerable.Range(0, 17).Select(i => Shape(i < 15 ? ((tileType)i).ToString() : i == 16 ? "CustomMover" : "Unused", materials[0])).ToArray()
            }
        };

        var roadUp = Prefab("RoadUp").AddComponent<RoadUp>();
        roadUp.anim = Shape("Road", materials[0], roadUp.transform).transform;
        var extender = Prefab("Extender").AddComponent<ExtendTile>();
        extender.extension = Shape("Extension", materials[0], extender.transform).transform;
        // The order here is RoadUp then Extender; each prefab carries its moving part as a child
        // shape.
        generator.groundObjs = new[] { roadUp.gameObject, extender.gameObject };

        var arrow = Prefab("MoverArrow").AddComponent<MoverVisual>();
        // The arrow's renderer shares the AutoMover material instance, the fourth one ThemeManager
        // receives.
        arrow.renderers = new Renderer[] { Shape("Arrow", materials[3], arrow.transform).GetComponent<MeshRenderer>() };

        var turret = Prefab("Turret").AddComponent<Turret>();
        turret.laser = Make("Laser", turret.transform).transform;
        turret.turretHead = Make("Head", turret.transform).transform;
        turret.sound = turret.gameObject.AddComponent<AudioSource>();
        var turretMove = turret.gameObject.AddComponent<DynamicMove>();
        // Each DynamicMove gets only the field that matches its type: type 1 with the turret here,
        // type 0 with the laser block below.
        turretMove.type = 1;
        turretMove.turret = turret;

        var plate = Prefab("Plate").AddComponent<ButtonPlate>();

        var laser = Prefab("LaserBlock").AddComponent<LaserBlock>();
        // Beams are children of the laser block; the six lettered beams start active and the three
        // side and front lasers start hidden.
        GameObject Beam(string name) => Make(name, laser.transform);
        laser.laserA = Beam("LaserA"); laser.laserB = Beam("LaserB"); laser.laserC = Beam("LaserC");
        laser.laserD = Beam("LaserD"); laser.laserE = Beam("LaserE"); laser.laserF = Beam("LaserF");
        laser.laserLeft = Hidden("LaserLeft", laser.transform);
        laser.laserRight = Hidden("LaserRight", laser.transform);
        laser.laserFront = Hidden("LaserFront", laser.transform);
        var laserMove = laser.gameObject.AddComponent<DynamicMove>();
        laserMove.type = 0;
        laserMove.laser = laser;

        var gate = Prefab("Gate").AddComponent<DoorGate>();
        gate.LaserIndicator = Hidden("Indicator", gate.transform);
        // Five entries in this order: mover arrow, turret, plate, laser block and gate.
        generator.main = new[] { arrow.gameObject, turret.gameObject, plate.gameObject, laser.gameObject, gate.gameObject };

        // Enemy IDs start at 1: entry i is ID i + 1. Gems are 100 and crowns 102.
        generator.objs = Enumerable.Range(1, 102).Select(id => new EnemySet { ID = id, mod = new Modifiers(), instance = Enemy(id, materials[0]) }).ToArray();

        var ui = Make<UIController>("UI");
        ui.finalPercentage = Make<Text>("Percentage", ui.transform);
        ui.maxGems = Make<Text>("MaxGems", ui.transform);
        ui.gemsAmount = Make<Text>("Gems", ui.transform);
        ui.levelName = Make<Text>("LevelName", ui.transform);
        ui.levelAuthor = Make<Text>("LevelAuthor", ui.transform);
        ui.finalProgress = Make<Slider>("Progress", ui.transform);
        ui.crownIndicators = new[] { "CrownSlots1", "CrownSlots2", "CrownSlots3" }.Select(n => Make(n, ui.transform)).ToArray();
        // CrownSlots1 holds one Crown1, CrownSlots2 holds Crown1 and Crown2, CrownSlots3 holds all
        // three; crown1[k] sits under slot group k + 1 and every crown starts hidden.
        ui.crown1 = new[] { Hidden("Crown1", ui.crownIndicators[0].transform), Hidden("Crown1", ui.crownIndicators[1].transform), Hidden("Crown1", ui.crownIndicators[2].transform) };
        ui.crown2 = new[] { Hidden("Crown2", ui.crownIndicators[1].transform), Hidden("Crown2", ui.crownIndicators[2].transform) };
        ui.crown3 = Hidden("Crown3", ui.crownIndicators[2].transform);
        ui.gemsIndicators = Make("GemSlots", ui.transform);
        ui.anim = ui.gameObject.AddComponent<Animator>();

        decompiler.tileGenerator = generator;
        decompiler.triggerEvents = triggers;
        decompiler.uiController = ui;
    }

    /// <summary>The enemy prefabs: 1 an animated spike with a shadow, 2 a jump pad, 100 a gem, 102 a crown.</summary>
    static GameObject Enemy(int id, Material ground)
    {
        string name = id == 1 ? "Spike" : id == 2 ? "JumpPad" : id == 100 ? "Gem" : id == 102 ? "Crown" : null;
        // Only IDs 1, 2, 100 and 102 build a prefab; every other ID from 1 to 102 leaves its
        // EnemySet with a null instance.
        if (name == null) return null;
        var enemy = Prefab(name);
        var definitions = enemy.AddComponent<ObjDefinitions>();
        if (id == 1)
        {
            // This is the project's Animation component, which stops the animator in Start and
            // then sets the Spike_Rise state's normalized time from the level progress in Update.
            var animation = enemy.AddComponent<Animation>();
            animation.animator = enemy.AddComponent<Animator>();
            animation.state = "Spike_Rise";
            definitions.enemySe.shadow = new Renderer[] { Shape("Shadow", new Material("Shadow"), enemy.transform).GetComponent<MeshRenderer>() };
            definitions.enemySe.materialIndex = new[] { 0 };
        }
        if (id == 2)
        {
            var pad = enemy.AddComponent<JumpPad>();
            pad.enabled = false;
            // The pad curve rises from 0 to 1 at time 0.5 and falls back to 0 at 1.
            pad.jumpAnimation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            pad.part1 = Make("PadDown", enemy.transform);
            // PadDown starts visible and PadUp hidden.
            pad.part2 = Hidden("PadUp", enemy.transform);
        }
        return enemy;
    }

    static void BuildEditor()
    {
        // As in the other builders, the old holder is dropped before any prefab is made.
        assets = null;
        var materials = TrackMaterials();
        var editor = Make<Editor1>("Editor");
        editor.themes = new[] { new ThemeCapsule() };
        var tm = Themes(materials);

        // The camera looks straight down on the five lanes (world x 0 to 4, rows along z).
        var camera = Make<Camera>("Main Camera");
        camera.orthographicSize = 8f;
        // x = 2 is the middle of lanes 0 to 4; Program's "click lane row" projects world point
        // (lane, 0, row) through this main camera to find the screen position to press.
        camera.transform.localPosition = new Vector3(2, 10, 0);
        camera.transform.localRotation = Quaternion.Euler(90, 0, 0);
        var cameraManager = camera.gameObject.AddComponent<EditorCameraManager>();
        cameraManager.editor = editor;
        cameraManager.tm = tm;
        cameraManager.Up = Make<Button>("Up");

        var grid = Make<GridAlign>("Grid");
        grid.mainCamera = camera.transform;
        // The grid moves its own transform, following the camera's.
        grid.grid = grid.transform;

        var ui = Make("Canvas").transform;
        var menu = Make<EditorSelectionMenu>("Palette", ui);
        menu.editor = editor;
        // Each list gets its own capsule and shape prefabs, so an ID in two lists, such as 1 in
        // ground and enemy, yields two prefabs both named Piece1.
        menu.groundOptions = Options(materials[0], new[] { 1, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29 });
        menu.enemyOptions = Options(materials[0], new[] { 1, 2, 64, 65, 66, 67, 104, 105, 106, 107, 108, 109, 110, 111 });
        menu.itemOptions = Options(materials[0], new[] { 100, 102 });

        var themeSettings = Make<EditorThemeSettings>("ThemeSettings", ui);
        themeSettings.editorCore = editor;
        themeSettings.themeWindow = Hidden("ThemeWindow", themeSettings.transform);
        themeSettings.deleteButton = Make("Delete", themeSettings.themeWindow.transform);
        themeSettings.themeID = Field("ThemeID", themeSettings.themeWindow.transform);
        themeSettings.designList = Make("Designs", themeSettings.themeWindow.transform).transform;
        var designButton = Prefab("DesignButton").AddComponent<DesignSelectorButtonManager>();
        designButton.editorCore = editor;
        designButton.optionName = Make<Text>("Name", designButton.transform);
        themeSettings.designButton = designButton;
        // The allowedThemes values run from 0 to 2; Themes builds three entries, Day, Dusk and
        // Night, in that order.
        themeSettings.designs = new[]
        {
            new DesignSettings { options = new[] { new DesignCapsule { capsuleName = "Plain borders", DesignID = 0, allowedThemes = new[] { 0, 1, 2 } }, new DesignCapsule { capsuleName = "Neon borders", DesignID = 1, allowedThemes = new[] { 2 } } } },
            new DesignSettings { options = new[] { new DesignCapsule { capsuleName = "Clear sky", DesignID = 0, allowedThemes = new[] { 0, 1, 2 } }, new DesignCapsule { capsuleName = "Clouds", DesignID = 1, allowedThemes = new[] { 0, 1 } }, new DesignCapsule { capsuleName = "Stars", DesignID = 2, allowedThemes = new[] { 2 } } } }
        };

        var filterSettings = Make<EditorFilterSettings>("FilterSettings", ui);
        filterSettings.editorCore = editor;
        filterSettings.effectWindow = Hidden("EffectWindow", filterSettings.transform);
        // The design editor and the filter settings refer to each other, and it lives on the
        // effect window, so it starts inactive with that window.
        filterSettings.designEditor = filterSettings.effectWindow.AddComponent<LevelDesignEditor>();
        filterSettings.designEditor.filterSettings = filterSettings;
        filterSettings.deleteButton = Make("Delete", filterSettings.effectWindow.transform);
        // The filter settings receive the same ThemeWindow object that the theme settings own, not
        // a copy.
        filterSettings.themeWindow = themeSettings.themeWindow;
        var indicators = Images(filterSettings.effectWindow.transform, "GrayScale", "Chromatic", "Negative", "ScanLines", "Glitch", "HueShift");
        filterSettings.grayScaleIndicator = indicators[0];
        filterSettings.chromaticIndicator = indicators[1];
        filterSettings.negativeIndicator = indicators[2];
        filterSettings.linesIndicator = indicators[3];
        filterSettings.glitchIndicator = indicators[4];
        filterSettings.hueShiftIndicator = indicators[5];

        var settings = Make<LevelSettingsManager>("LevelSettings", ui);
        settings.editor = editor;
        settings.ets = themeSettings;
        settings.mainWindow = Hidden("SettingsWindow", settings.transform);
        settings.levelName = Field("LevelName", settings.mainWindow.transform);
        settings.levelSpeed = Field("LevelSpeed", settings.mainWindow.transform);
        settings.speedSlider = Make<Slider>("SpeedSlider", settings.mainWindow.transform);
        // The speed slider runs from 6 to 12.5.
        settings.speedSlider.minValue = 6f;
        settings.speedSlider.maxValue = 12.5f;
        settings.portalCheckmark = Make("PortalCheckmark", settings.mainWindow.transform);

        var objects = Make<CustomObjManager>("CustomObjects", ui);
        objects.panel = Hidden("ArgumentsPanel", objects.transform);
        // For types 1 to 3, CustomObjManager.EditObjData writes the object's argument string into
        // this field and shows the panel; type 0 goes to the turret editor below instead.
        objects.argsField = Field("Arguments", objects.panel.transform);
        var turretEditor = Make<TurretEditor>("TurretEditor", ui);
        turretEditor.panel = Hidden("TurretPanel", turretEditor.transform);
        turretEditor.inverseQM = Make("InverseCheckmark", turretEditor.panel.transform);
        turretEditor.activeQM = Make("ActiveCheckmark", turretEditor.panel.transform);
        turretEditor.groupEditor = Field("Group", turretEditor.panel.transform);
        turretEditor.offsetEditor = Field("Range", turretEditor.panel.transform);
        objects.turretEditor = turretEditor;

        var decompiler = Make<LevelDecompiler>("LevelDecompiler");
        decompiler.editor = editor;
        // This manager gets no references from the builder.
        Make<EditorCustomObjectManager>("CustomObjectManager");

        // The editor's references are set only after every window and manager they point to has
        // been built.
        editor.slots = menu;
        editor.themeEditor = themeSettings;
        editor.filterEditor = filterSettings;
        editor.ld = decompiler;
        editor.settings = settings;
        editor.objManager = objects;
        editor.themeIndicator = Prefab("ThemeMarker").transform;
        editor.filterIndicator = Prefab("FilterMarker").transform;
        // The editor's markers are prefabs, so they stay under the inactive holder.
        editor.startPosIndicator = Prefab("StartMarker");
        // The settings window's portal toggle: the editor's UsePortal and the window's SetSettings show the same checkmark.
        editor.checkMark = settings.portalCheckmark;
    }

    /// <summary>One capsule with an entry for each ID; 64 to 67 and 29 carry the arguments their SetUp parses.</summary>
    static EditorSelectionMenu.ButtonCapsule Options(Material material, int[] ids) => new EditorSelectionMenu.ButtonCapsule
    {
        capsules = new[]
        {
            new EditorSelectionMenu.ButtonCapsule.Capsules
            {
                name = "All",
                selections = ids.Select(id => new EditorSelectionMenu.ButtonCapsule.Capsules.Selection
                {
                    ID = id,
                    args = id == 64 ? "nt_0_5" : id == 65 || id == 67 ? "0_t" : id == 66 ? "0_ta/0_ta/0_ta" : id == 29 ? "3" : "n",
                    visual = Shape("Piece" + id, material).transform
                }).ToArray()
            }
        }
    };
}
