/*
 * Fires level filter and theme changes as the ball moves forward in z. SetValues stores both
 * lists, finds the largest position in each, and applies every event the ball has already passed.
 * After that, Update checks each frame whether the ball is past the next pending position. Each
 * UpdateFilter or UpdateTheme pass applies the entries at the pending position, then advances the
 * cursor to the smallest position above it. Restart rewinds both cursors and replays events up to
 * the ball's current z. ballPos must be set by Start or SetValues before Update runs.
 */
using UnityEngine;

public class TriggerEvents : MonoBehaviour
{
    public ThemeManager themeManager;
    private FilterInfo[] filters;
    private ThemeCapsule[] themes;

    private Transform ballPos;

    // Start is called before the first frame update
    private void Start()
    {
        ballPos = GlobalValues.MainValues.ball;
    }

    // Update is called once per frame
    //Unity Method
    private void Update()
    {
        if (nextFilterPos < ballPos.position.z && !noFilters)
        {
            UpdateFilter();
        }

        if (nextThemePos < ballPos.position.z && !noThemes)
        {
            UpdateTheme();
        }
    }

    /// <summary>
    /// Because no entry can equal int.MinValue, the first pass applies nothing and only moves the
    /// cursor to the lowest position.
    /// </summary>
    private int nextFilterPos = int.MinValue; //Unreachable Value
    private int nextThemePos = int.MinValue; //Unreachable Value

    private int endFilterPos = 0;
    private int endThemePos = 0;

    private bool noThemes = false;
    private bool noFilters = false;

    private void GetEndValues()
    {
        foreach (FilterInfo i in filters)
        {
            if (i.pos > endFilterPos) endFilterPos = i.pos;
        }

        foreach (ThemeCapsule i in themes)
        {
            if (i.Tile > endThemePos) endThemePos = i.Tile;
        }
    }

    public void SetValues(FilterInfo[] filters, ThemeCapsule[] themes)
    {
        this.filters = filters;
        this.themes = themes;

        ballPos = GlobalValues.MainValues.ball;

        GetEndValues();

        StablishEvens();
    }

    public void Restart()
    {
        nextFilterPos = int.MinValue;
        nextThemePos = int.MinValue;
        noFilters = false;
        noThemes = false;

        StablishEvens();
    }

    private void StablishEvens()
    {
        // Catches up until the cursor passes the ball or the list is done. With filters at 5, 10
        // and 40 and the ball at z 12, the filters at 5 and 10 are applied at once and the cursor
        // stops at 40.
        while (nextFilterPos < ballPos.position.z)
        {
            if (noFilters) break;
            UpdateFilter();
        }

        while (nextThemePos < ballPos.position.z)
        {
            if (noThemes) break;
            UpdateTheme();
        }
    }

    private void UpdateFilter()
    {
        if(filters == null)
        {
            noFilters = true;
            return;
        }
        // An empty array sets the flag, but the loop still runs. It does nothing, and the cursor
        // is reset to 0.
        if(filters.Length < 1) noFilters = true;

        int transition = 0;
        int i = 0;
        int cap = int.MaxValue;

        for (; i < filters.Length; i++)
        {
            if (nextFilterPos == filters[i].pos)
            {
                SetFilter(filters[i].pos, filters[i].data);
            }

            // Reaching the largest position ends the list. Entries at that position are still
            // applied in this same pass, and the cursor falls back to 0 because nothing is higher.
            if (nextFilterPos == endFilterPos) { noFilters = true; }

            if(filters[i].pos > nextFilterPos && filters[i].pos < cap)
            {
                cap = filters[i].pos;
                transition = filters[i].pos;
            }
        }
        nextFilterPos = transition;
    }

    private void UpdateTheme()
    {
        if (themes == null)
        {
            noThemes = true;
            return;
        }
        if (themes.Length < 1) noThemes = true;

        int transition = 0;
        int i = 0;
        int cap = int.MaxValue;

        for (; i < themes.Length; i++)
        {
            if (nextThemePos == themes[i].Tile)
            {
                // Uses the inspector-assigned themeManager.
                themeManager.CompleteChange(themes[i]);
            }

            if (nextThemePos == endThemePos) { noThemes = true; }

            if (themes[i].Tile > nextThemePos && themes[i].Tile < cap)
            {
                cap = themes[i].Tile;
                transition = themes[i].Tile;
            }
        }
        nextThemePos = transition;
    }

    //FilterEvent
    private void SetFilter(float triggerPos, string[] args)
    {
        // The filter goes through the static FilterManager instance. Without one it is only logged
        // and skipped.
        if (FilterManager.filterManager != null)
            FilterManager.filterManager.SetEffect(triggerPos, args);
        else
            Debug.LogError("There is no FilterManager yet");
    }
}
