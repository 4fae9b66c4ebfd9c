using UnityEngine;

/// <summary>
/// The filter's design editor: the effect panel's text field puts one effect on the filter being
/// edited.
/// </summary>
public class LevelDesignEditor : MonoBehaviour
{
    public EditorFilterSettings filterSettings;

    /// <summary>
    /// effect is written as the level file holds it: "end,effect/start values/end values", for
    /// example "30,2/0.2/0.8".
    /// </summary>
    public void SetEffect(string effect)
    {
        FilterCapsule filter = filterSettings.editingFilter;
        LevelDecompiler.SetEffect(filter, effect.Split('/'));
        filterSettings.EditFilter(filter.Tile);
    }
}
