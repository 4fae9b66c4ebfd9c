/*
 * Runs the filter-editing window for one tile. EditFilter opens it, picks the filter whose Tile
 * matches the given value and paints six indicators from its flags. Close and Delete hide the
 * window and clear editorCore.cantInteract. editingCapsule and editingFilter carry that choice
 * from EditFilter to Close and Delete.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SimpleFileBrowser;

public class EditorFilterSettings : MonoBehaviour
{
    public Editor1 editorCore;
    public LevelDesignEditor designEditor;
    public GameObject effectWindow;
    public GameObject deleteButton;
    public GameObject themeWindow;
    public FilterCapsule editingFilter;
    /// <summary>
    /// Tile of the filter being edited, -1 until EditFilter runs; Delete passes it to
    /// ClearFilterInteraction.
    /// </summary>
    private int editingCapsule = -1;

    [Header("GrayScale")]
    public Image grayScaleIndicator;
    [Header("Chromatic Aberration")]
    public Image chromaticIndicator;
    [Header("Negative")]
    public Image negativeIndicator;
    [Header("Scan Lines")]
    public Image linesIndicator;
    [Header("Mpeg Artifacts")]
    public Image glitchIndicator;
    [Header("Hue Shift")]
    public Image hueShiftIndicator;

    public void EditFilter(int y)
    {
        effectWindow.SetActive(true);
        editingCapsule = y;
        // Every filter is checked, so with two filters on one tile the later one becomes
        // editingFilter; with no match the previous editingFilter stays and Load is not called.
        for (int i = 0; i < editorCore.filters.Length; i++)
        {
            if(editorCore.filters[i].Tile == editingCapsule)
            {
                editingFilter = editorCore.filters[i];
                Load();
            }
        }
    }

    public void Close()
    {
        editorCore.cantInteract = false;
        // A filter counts as empty only when all six use flags are false, and closing then removes
        // it through Delete, so an empty filter does not stay after Close.
        if (!editingFilter.useArtifacts && !editingFilter.useChromatic && !editingFilter.useGrayScale && !editingFilter.useHueShift && !editingFilter.useLines && !editingFilter.useNegative)
        {
            Delete();
        }
        effectWindow.SetActive(false);
    }

    public void Delete()
    {
        editorCore.cantInteract = false;
        editorCore.ClearFilterInteraction(editingCapsule);
        effectWindow.SetActive(false);
    }

    /// <summary>
    /// Each indicator turns light green (0.4, 1, 0.4) when its effect is on and light red (1, 0.4,
    /// 0.4) when off; the colours are set only here, so they show the flags as of the last
    /// EditFilter.
    /// </summary>
    void Load()
    {
        if (editingFilter.useGrayScale){
            grayScaleIndicator.color = new Color(0.4f, 1.0f, 0.4f);
        }
        else{
            grayScaleIndicator.color = new Color(1.0f, 0.4f, 0.4f);
        }
        if (editingFilter.useChromatic){
            chromaticIndicator.color = new Color(0.4f, 1.0f, 0.4f);
        }
        else{
            chromaticIndicator.color = new Color(1.0f, 0.4f, 0.4f);
        }
        if (editingFilter.useNegative){
            negativeIndicator.color = new Color(0.4f, 1.0f, 0.4f);
        }
        else{
            negativeIndicator.color = new Color(1.0f, 0.4f, 0.4f);
        }
        if (editingFilter.useLines){
            linesIndicator.color = new Color(0.4f, 1.0f, 0.4f);
        }
        else{
            linesIndicator.color = new Color(1.0f, 0.4f, 0.4f);
        }
        if (editingFilter.useArtifacts){
            glitchIndicator.color = new Color(0.4f, 1.0f, 0.4f);
        }
        else{
            glitchIndicator.color = new Color(1.0f, 0.4f, 0.4f);
        }
        if (editingFilter.useHueShift){
            hueShiftIndicator.color = new Color(0.4f, 1.0f, 0.4f);
        }
        else{
            hueShiftIndicator.color = new Color(1.0f, 0.4f, 0.4f);
        }
    }

}
