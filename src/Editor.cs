/*
 * Runs a grid level editor: five columns by 8192 rows of cells, each mirrored in a scene-object
 * table (nodes) and a saved data table (levelData), plus lists of theme and filter markers placed
 * on rows. Update turns mouse input into placement or deletion according to the selected mode in
 * canBuild, and SetTile(int,...) spawns the visual from the palette and, for interactive
 * placement, writes the id into levelData. SetData installs a loaded level and rebuilds visuals,
 * themes and filters from it, while SaveLevel writes header counts and hands the tables to the
 * level compiler. Gems and crowns are counted as they are placed, and placement stops at the caps
 * of 30 gems and 3 crowns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using GlobalValues;

public class Editor1 : MonoBehaviour
{
    /// <summary>
    /// Scene-side state of one cell: item holds the enemy or item visual, placement the ground
    /// visual, and interactionType records which layer item came from (1 enemy, 2 item) so deletion
    /// only removes the matching kind.
    /// </summary>
    [System.Serializable]
    public class Object
    {
        public Transform item;
        public Transform placement;
        public string[] arguments;
        public int interactionType = -1;

        public string[] argumentsP;
        public int interactionTypeP = -1;
    }

    [Header("Interaction")]
    public int placementIndex = 0;
    /// <summary>
    /// Edit mode: 0 none, 1 ground, 2 enemy, 3 item, 4 theme, 5 start position, 6 filter.
    /// </summary>
    public byte canBuild = 0;
    public string placementArgs = "n";
    public bool cantInteract;
    [Header("Ref Options")]
    public EditorSelectionMenu slots;
    public EditorThemeSettings themeEditor;
    public EditorFilterSettings filterEditor;
    public LevelDecompiler ld;
    public LevelSettingsManager settings;
    public CustomObjManager objManager;
    public Transform themeIndicator;
    public Transform filterIndicator;
    public GameObject startPosIndicator;
    public GameObject checkMark;

    //Themeing
    public ThemeCapsule[] themes = new ThemeCapsule[1];
    public FilterCapsule[] filters = new FilterCapsule[0];

    /// <summary>
    /// Indexes written by this class: 5 last used row, 6 gem count, 7 crown count, 8 portal flag as
    /// the text "true" or "false".
    /// </summary>
    public string[] levelSettings = new string[]
    {
        "RSR380-1b",
        "",
        "<color=#00FF00>Editor Tester</color>",
        "null",
        "7",
        "36",
        "0",
        "0",
        "false",
        "",
        ""
    };

    private int crowns;
    private int gems;
    private Camera mainCamera;
    private Object[,] nodes;
    private Coroutine customCheck;

    /// <summary>
    /// Allocates both 5 by 8192 tables only when nodes is still unset, so an earlier Initialize
    /// from SetData is not overwritten here.
    /// </summary>
    void Start()
    {
        checkMark.SetActive(levelSettings[8] == "true");
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        // Theme 0 acts as the base theme at Tile -1; later themes sit on rows, and LoadThemes
        // skips index 0 for that reason.
        if (themes.Length == 0)
        {
            themes = new ThemeCapsule[] { new ThemeCapsule() };
        }
        if (themes.Length <= 1 && themes[0].ThemeID == 0)
        {
            themes = new ThemeCapsule[1];
            themes[0] = new ThemeCapsule();
            themes[0].Tile = -1;
        }
        else if (themes.Length <= 1)
        {
            themes[0].Tile = -1;
        }
        mainCamera = Camera.main;
        if (nodes == null)
        {

            nodes = new Object[5, 8192];
            levelData = new dataCapsule[5, 8192];
            for (int i = 0; i < nodes.GetLength(0); i++)
            {
                for (int j = 0; j < nodes.GetLength(1); j++)
                {
                    nodes[i, j] = new Object();
                    levelData[i, j] = new dataCapsule();
                }
            }
        }
        // The stored start position is two less than its row, so a stored 8 restores the marker on
        // row 10.
        if (MainValues.startPos > 0)
        {
            SetLevelStartPos(Mathf.RoundToInt(MainValues.startPos) + 2);
        }
    }

    public void Interactable(bool value)
    {
        cantInteract = !value;
    }

    public dataCapsule[,] levelData;
    /// <summary>
    /// load selects the action: 1 and 3 pass true to CompileData, 3 also sets the preview flag, and
    /// 2 returns to scene 0 after compiling.
    /// </summary>
    public void SaveLevel(int load)
    {
        // Row count is the highest row with a ground id plus one, never below 20; a ground tile
        // only on row 49 gives 50, and enemy ids do not extend it.
        int maxLevel = 20;
        for (int i = 0; i < 8192; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if (levelData[j, i].ID != 0 && i + 1 > maxLevel)
                {
                    maxLevel = i + 1;
                }
            }
        }
        levelSettings[5] = maxLevel.ToString();
        levelSettings[6] = gems.ToString();
        levelSettings[7] = crowns.ToString();
        ld.SetHeader(levelSettings);
        MainValues.preview = load == 3;
        ld.CompileData(levelData, themes, filters, maxLevel, load == 1 || load == 3 );
        if (load == 2)
        {
            SceneManager.LoadScene(0);
        }
    }

    public void SetStartPos(string value)
    {
        // Text that is not a number, such as a cleared field, sets no start position (0).
        float.TryParse(value, System.Globalization.NumberStyles.Float, MainValues.GetCI(), out MainValues.startPos);
    }

    /// <summary>
    /// Returns a new array one longer with newTheme last; the input array is left as it was.
    /// </summary>
    public static ThemeCapsule[] AddTheme(ThemeCapsule[] themes, ThemeCapsule newTheme)
    {
        ThemeCapsule[] s = new ThemeCapsule[themes.Length + 1];
        for (int i = 0; i < themes.Length; i++)
        {
            s[i] = themes[i];
        }
        s[themes.Length] = newTheme;
        return s;
    }

    /// <summary>
    /// Called only after levelData and levelSettings are replaced, so fresh nodes are created
    /// before visuals, theme markers and filter markers are rebuilt from the new data.
    /// </summary>
    private void Initialize()
    {
        nodes = new Object[5, 8192];
        for (int i = 0; i < nodes.GetLength(0); i++)
        {
            for (int j = 0; j < nodes.GetLength(1); j++)
            {
                nodes[i, j] = new Object();
            }
        }
        LoadLevel();
        LoadThemes();
        LoadFilters();
    }

    /// <summary>
    /// Copies the loaded table into a full 5 by 8192 table; rows at or past the source's last row
    /// index get empty capsules, so a shorter level is padded out.
    /// </summary>
    public void SetData(dataCapsule[,] a, string[] settings)
    {
        levelData = new dataCapsule[5, 8192];
        for (int i = 0; i < 8192; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if (i < a.GetLength(1) - 1)
                {
                    levelData[j, i] = a[j, i];
                }
                else
                {
                    levelData[j, i] = new dataCapsule();
                }
            }
        }
        levelSettings = settings;
        this.settings.SetSettings();
        Initialize();
    }

    /// <summary>
    /// Rebuilds visuals with writecontent false, because levelData already holds these ids; each
    /// cell's enemy id is tried against both the enemy and item palettes.
    /// </summary>
    private void LoadLevel()
    {
        for (int i = 0; i < levelData.GetLength(1) - 1; i++)
        {
            for (int j = 0; j < levelData.GetLength(0); j++)
            {
                SetTile(levelData[j, i].ID, levelData[j, i].Args, j, i, 1);
                SetTile(levelData[j, i].enemyID, levelData[j, i].enemyArgs, j, i, 2);
                SetTile(levelData[j, i].enemyID, levelData[j, i].enemyArgs, j, i, 3);
            }
        }
    }

    private void LoadThemes()
    {
        for (int i = 1; i < themes.Length; i++)
        {
            themes[i].indicator = Instantiate(themeIndicator, new Vector3(2, 0.05f, themes[i].Tile), Quaternion.Euler(90, 0, 0), transform);
        }
    }

    private void LoadFilters()
    {
        for (int i = 0; i < filters.Length; i++)
        {
            filters[i].indicator = Instantiate(filterIndicator, new Vector3(2, 0.05f, filters[i].Tile), Quaternion.Euler(90, 0, 0), transform);
        }
    }

    /// <summary>
    /// editorType picks the palette: 1 ground, 2 enemy, 3 item, 4 theme. A palette entry is matched
    /// by id, the first match is used, and unknown ids place nothing.
    /// </summary>
    private void SetTile(int id, string args, int x, int y, byte editorType, bool writecontent = false)
    {
        if (id == 0)
        {
            return;
        }

        EditorSelectionMenu.ButtonCapsule.Capsules[] c = slots.enemyOptions.capsules;
        if (editorType == 1)
        {
            c = slots.groundOptions.capsules;
        }
        else if (editorType == 2)
        {
            c = slots.enemyOptions.capsules;
        }
        else if (editorType == 3)
        {
            c = slots.itemOptions.capsules;
        }
        else if (editorType == 4)//Don't look for themes as they have no visuals
        {
            SetTheme(y);
            return;
        }
        for (int i = 0; i < c.Length; i++)
        {
            for (int j = 0; j < c[i].selections.Length; j++)
            {
                if (c[i].selections[j].ID == id && c[i].selections[j] != null)
                {
                    if (editorType == 2 || editorType == 3)
                    {
                        // Crowns (id 102) cap at 3 and gems (id 100) at 30; past the cap the
                        // cell's enemy id is cleared and nothing is spawned, so over-cap entries
                        // in loaded data are dropped from levelData too.
                        if (id == 102)
                        {
                            if (crowns < 3)
                            {
                                crowns++;
                            }
                            else
                            {
                                levelData[x, y].enemyID = 0;
                                return;
                            }
                        }
                        if (id == 100)
                        {
                            if (gems < 30)
                            {
                                gems++;
                            }
                            else
                            {
                                levelData[x, y].enemyID = 0;
                                return;
                            }
                        }
                        // Enemies and items get the entry's offset, extra rotation and scale;
                        // ground pieces below use only the visual's own rotation.
                        nodes[x, y].item = Instantiate(c[i].selections[j].visual, new Vector3(x, 0f, y) + c[i].selections[j].mod.positionOffset, Quaternion.Euler(c[i].selections[j].mod.rotationModifier + c[i].selections[j].visual.eulerAngles), transform);
                        nodes[x, y].item.localScale = c[i].selections[j].mod.scaleModifier;
                        // Stores 1 for enemies and 2 for items, matching the checks in the delete
                        // branch.
                        nodes[x, y].interactionType = editorType - 1;
                        if (writecontent)
                        {
                            levelData[x, y].enemyID = id;
                            levelData[x, y].enemyArgs = args;
                        }
                    }
                    else if (editorType == 1)
                    {
                        nodes[x, y].placement = Instantiate(c[i].selections[j].visual, new Vector3(x, 0f, y), Quaternion.Euler(c[i].selections[j].visual.eulerAngles), transform);
                        if (writecontent)
                        {
                            levelData[x, y].ID = id;
                            levelData[x, y].Args = args;
                        }
                    }
                    return;

                }
            }
        }
    }

    /// <summary>
    /// type 1 selects 4 (theme), 2 selects 5 (start position), 3 selects 6 (filter); placementIndex
    /// 1 keeps the editor in placing mode.
    /// </summary>
    public void Select(int type)
    {
        placementIndex = 1;
        canBuild = (byte)(3 + type);
    }

    public void UsePortal()
    {
        if (levelSettings[8] == "true")
        {
            levelSettings[8] = "false";
        }
        else
        {
            levelSettings[8] = "true";
        }
        Debug.Log("Portal Setting is now: " + levelSettings[8]);
        checkMark.SetActive(levelSettings[8] == "true");
    }

    /// <summary>
    /// Rows below 6 take no theme. Clicking a row that already has one reopens its editor;
    /// otherwise a marker is created at column 2 and the theme appended. Either way input is
    /// blocked until the theme editor releases it.
    /// </summary>
    private void SetTheme(int y)
    {
        if (y < 6)
        {
            return;
        }
        foreach (ThemeCapsule a in themes)
        {
            if (a.Tile == y)
            {
                cantInteract = true;
                themeEditor.EditTheme(y);
                return;
            }
        }
        ThemeCapsule theme = new ThemeCapsule();
        theme.Tile = y;
        theme.indicator = Instantiate(themeIndicator, new Vector3(2, 0.05f, y), Quaternion.Euler(90, 0, 0), transform);
        themes = AddTheme(themes, theme);
        cantInteract = true;
        themeEditor.EditTheme(y);
        return;
    }
    /// <summary>
    /// Same flow as SetTheme, with markers drawn slightly higher (0.075) so they sit above theme
    /// markers on the same row.
    /// </summary>
    private void SetFilter(int y)
    {
        if (y < 6)
        {
            return;
        }
        foreach (FilterCapsule a in filters)
        {
            if (a.Tile == y)
            {
                cantInteract = true;
                filterEditor.EditFilter(y);
                return;
            }
        }
        FilterCapsule filter = new FilterCapsule();
        filter.Tile = y;
        filter.indicator = Instantiate(filterIndicator, new Vector3(2, 0.075f, y), Quaternion.Euler(90, 0, 0), transform);
        filters = Methods.Append(filters, filter);
        cantInteract = true;
        filterEditor.EditFilter(y);
        return;
    }
    private GameObject startPosView;
    /// <summary>
    /// Rows below 3 are ignored. Clicking the row that already holds the marker removes it and
    /// resets the start to 0; any other row moves or creates the marker and stores the row minus 2.
    /// </summary>
    private void SetLevelStartPos(int y)
    {
        if (y < 3)
        {
            return;
        }

        if (startPosView != null)
        {
            if (y - 2 == MainValues.startPos)
            {
                Destroy(startPosView);
                MainValues.startPos = 0;
                return;
            }
            startPosView.transform.position = new Vector3(2, 0.05f, y);
        }
        else
        {
            startPosView = Instantiate(startPosIndicator, new Vector3(2, 0.05f, y), Quaternion.Euler(90, 0, 0), transform);
        }
        MainValues.startPos = y - 2;
    }

    private int CustomCheckX = -30, CustomCheckY = -30;
    /// <summary>
    /// Modes below 5 act every frame while the button is held, so tiles can be painted by dragging;
    /// theme, start and filter modes act once per press, so a held button does not toggle them
    /// repeatedly.
    /// </summary>
    private void Update()
    {//Place
        if (Input.GetMouseButton(0) && !cantInteract && canBuild < 5)
        {
            SetTile();
        }
        else if (Input.GetMouseButtonDown(0) && !cantInteract && canBuild >= 5)
        {
            SetTile();
        }
    }

    private void SetTile()
    {
        if (canBuild == 0)
        {
            return;
        }
        // The grid lies on the world X-Z plane with one unit per cell, so rounding the hit point's
        // x and z gives the column and row; x 3.4, z 11.6 maps to cell (3, 12).
        Vector3 mousePos = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));
        int mouseXI = Mathf.RoundToInt(mousePos.x);
        int mouseYI = Mathf.RoundToInt(mousePos.z);
        if (mouseXI < 0 || mouseXI > 4 || mouseYI < 0 || mouseYI > nodes.GetLength(1) - 1)
        {//Basic Bounds
            return;
        }
        if (placementIndex > 0)
        {// Placing

            // Enemies and items need a ground piece and an empty item slot; ground needs an empty
            // cell.
            if (nodes[mouseXI, mouseYI].placement == null && canBuild == 1)
            {//Place Base
                SetTile(placementIndex, placementArgs, mouseXI, mouseYI, 1, true);
            }
            if (nodes[mouseXI, mouseYI].item == null && canBuild == 2 && nodes[mouseXI, mouseYI].placement != null)
            {//Place Enemy
                SetTile(placementIndex, placementArgs, mouseXI, mouseYI, 2, true);
            }
            if (nodes[mouseXI, mouseYI].item == null && canBuild == 3 && nodes[mouseXI, mouseYI].placement != null)
            {//Place Item
                SetTile(placementIndex, placementArgs, mouseXI, mouseYI, 3, true);
            }
            if (canBuild == 4)
            {//Place Theme
                SetTheme(mouseYI);
            }
            else if (canBuild == 5)
            {//Place Start Position
                SetLevelStartPos(mouseYI);
            }
            else if (canBuild == 6)
            {//Place Filter
                SetFilter(mouseYI);
            }
            // After any placing click on a cell with ground, a short watch starts for a follow-up
            // click that opens the object's settings; it is only restarted when the cell changes
            // or the previous watch has ended, so dragging over one cell does not reset it.
            if (nodes[mouseXI, mouseYI].placement != null)
            {
                if (CustomCheckX != mouseXI || CustomCheckY != mouseYI || customCheck == null)
                {
                    if (customCheck != null)
                    {
                        StopCoroutine(customCheck);
                    }
                    customCheck = StartCoroutine(CheckCustomEnemy(mouseXI, mouseYI, levelData[mouseXI, mouseYI]));
                    CustomCheckX = mouseXI;
                    CustomCheckY = mouseYI;
                }
            }
        }
        else
        {// Deleting
            if (canBuild == 1)
            {
                // Ground can only be removed once the cell's enemy or item is gone, so no item
                // visual is left without its base.
                if (nodes[mouseXI, mouseYI].placement != null && nodes[mouseXI, mouseYI].item == null)
                {//Delete Base
                    levelData[mouseXI, mouseYI].ID = 0;
                    Destroy(nodes[mouseXI, mouseYI].placement.gameObject);
                }
            }
            else if (canBuild == 2)
            {
                if (nodes[mouseXI, mouseYI].item != null && nodes[mouseXI, mouseYI].placement != null && nodes[mouseXI, mouseYI].interactionType == 1)
                {//Delete Enemy
                    levelData[mouseXI, mouseYI].enemyID = 0;
                    Destroy(nodes[mouseXI, mouseYI].item.gameObject);
                }
            }
            else if (canBuild == 3)
            {
                if (nodes[mouseXI, mouseYI].item != null && nodes[mouseXI, mouseYI].placement != null)
                {//Delete Item
                    // Gem and crown counters drop here so the caps in SetTile free up again.
                    if (nodes[mouseXI, mouseYI].interactionType == 2)
                    {
                        if (levelData[mouseXI, mouseYI].enemyID == 100)
                        {
                            gems--;
                        }
                        if (levelData[mouseXI, mouseYI].enemyID == 102)
                        {
                            crowns--;
                        }
                        levelData[mouseXI, mouseYI].enemyID = 0;
                        Destroy(nodes[mouseXI, mouseYI].item.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits one frame so the click that placed the object is not taken as the second click, then
    /// for about one second watches for a press. A press on another cell ends the watch; a press on
    /// the same cell opens the settings editor for enemy ids 64 to 67, using editor index 0 to 3.
    /// </summary>
    private IEnumerator CheckCustomEnemy(int mouseXI, int mouseYI, dataCapsule data)
    {
        float countdown = 1;
        yield return null;
        while (countdown > 0)
        {
            if (Input.GetMouseButtonDown(0))
            {// Check if customizable object has been clicked
                Vector3 mousePos = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));
                int mouseXIC = Mathf.RoundToInt(mousePos.x);
                int mouseYIC = Mathf.RoundToInt(mousePos.z);
                if (mouseXIC == mouseXI && mouseYIC == mouseYI)
                {// Open edit menu of selected object
                    // A cell with no enemy ends the watch unless its ground id is 68, in which
                    // case the watch keeps running.
                    if (data.enemyID == 0)
                    {
                        if (data.ID != 68)
                        {
                            customCheck = null;
                            yield break;
                        }
                    }
                    else
                    {
                        // Input stays blocked while the settings editor is open; ids outside 64 to
                        // 67 unblock it straight away.
                        cantInteract = true;
                        switch (data.enemyID)
                        {
                            case 64:
                                objManager.EditObjData(0, this, data.enemyArgs, mouseXI, mouseYI, nodes[mouseXIC, mouseYIC].item);
                                break;
                            case 65:
                                objManager.EditObjData(1, this, data.enemyArgs, mouseXI, mouseYI, nodes[mouseXIC, mouseYIC].item);
                                break;
                            case 66:
                                objManager.EditObjData(2, this, data.enemyArgs, mouseXI, mouseYI, null);
                                break;
                            case 67:
                                objManager.EditObjData(3, this, data.enemyArgs, mouseXI, mouseYI, null);
                                break;
                            default:
                                cantInteract = false;
                                customCheck = null;
                                yield break;
                        }
                    }
                }
                else
                {
                    customCheck = null;
                    yield break;
                }
            }
            countdown -= Time.deltaTime;
            yield return null;
        }
        customCheck = null;
    }

    /// <summary>
    /// Builds an array one shorter: entries after the removed one shift down one place, and its
    /// marker is destroyed. If no entry's Tile equals y, the last entry is the one dropped. Expects
    /// themes to hold at least one entry.
    /// </summary>
    public void ClearThemeInteraction(int y)
    {
        int needadjust = 0;
        ThemeCapsule[] _themes = new ThemeCapsule[themes.Length - 1];
        for (int i = 0; i < themes.Length; i++)
        {
            if (i == themes.Length - 1 && needadjust == 0)
            {
                Destroy(themes[i].indicator.gameObject);
                break;
            }
            _themes[i - needadjust] = themes[i].Copy();
            if (themes[i].Tile == y)
            {
                needadjust = 1;
                Destroy(themes[i].indicator.gameObject);
            }
        }
        themes = new ThemeCapsule[_themes.Length];
        for (int i = 0; i < themes.Length; i++)
        {
            themes[i] = _themes[i].Copy();
        }
    }
    /// <summary>
    /// Same removal as ClearThemeInteraction, applied to the filter list.
    /// </summary>
    public void ClearFilterInteraction(int y)
    {
        int needadjust = 0;
        FilterCapsule[] _filters = new FilterCapsule[filters.Length - 1];
        for (int i = 0; i < filters.Length; i++)
        {
            if (i == filters.Length - 1 && needadjust == 0)
            {
                Destroy(filters[i].indicator.gameObject);
                break;
            }
            _filters[i - needadjust] = filters[i].Copy();
            if (filters[i].Tile == y)
            {
                needadjust = 1;
                Destroy(filters[i].indicator.gameObject);
            }
        }
        filters = new FilterCapsule[_filters.Length];
        for (int i = 0; i < filters.Length; i++)
        {
            filters[i] = _filters[i].Copy();
        }
    }
}
[System.Serializable]
public class ThemeCapsule
{
    public Transform indicator;
    public int Tile;
    public byte ThemeID;
    public bool useFilter;
    public bool borderlessMovers;
    public Color filterColor;

    public LevelDesign[] levelDesign = new LevelDesign[] { LevelDesign.New(0, 0) };

    /// <summary>
    /// Clears every style slot to 0, then writes each design's style at the slot given by its type;
    /// when two designs share a type, the later one wins.
    /// </summary>
    public void SetDesignSettings()
    {
        for (int i = 0; i < GlobalValues.MainValues.levelStyle.Length; i++)
        {
            GlobalValues.MainValues.levelStyle[i] = 0;
        }
        foreach (LevelDesign a in levelDesign)
        {
            GlobalValues.MainValues.levelStyle[a.type] = a.style;
        }
    }

    /// <summary>
    /// Field-by-field copy; the indicator transform and the levelDesign array are shared with the
    /// original, not duplicated.
    /// </summary>
    public ThemeCapsule Copy()
    {
        return new ThemeCapsule()
        {
            indicator = indicator,
            Tile = Tile,
            ThemeID = ThemeID,
            levelDesign = levelDesign,
            useFilter = useFilter,
            borderlessMovers = borderlessMovers,
            filterColor = filterColor
        };
    }
}
