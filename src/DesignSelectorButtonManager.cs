/*
 * Lets a UI option button set the style of one level design inside one editor theme. SetInfo must
 * run first to store the design, style and theme index and show the label. Select then writes that
 * style to every entry of that type in the theme's design list.
 */
using UnityEngine;
using UnityEngine.UI;

public class DesignSelectorButtonManager : MonoBehaviour
{
    public Editor1 editorCore;
    public Text optionName;

    private short design;
    private byte style;
    private int themeCapsule;

    public void Select()
    {
        bool found = false;
        for(int i = 0; i < editorCore.themes[themeCapsule].levelDesign.Length; i++)
        {
            if (editorCore.themes[themeCapsule].levelDesign[i].type == design)
            {
                found = true;
                editorCore.themes[themeCapsule].levelDesign[i].style = style;
            }
        }

        Debug.Log(string.Format("found: {0}", found));
        if (!found)
        {
            // Only when no entry matched is a new design appended, so one call adds at most one
            // entry.
            editorCore.themes[themeCapsule].levelDesign = GlobalValues.Methods.Append(editorCore.themes[themeCapsule].levelDesign, LevelDesign.New(design, style));
        }
    }


    public void SetInfo(short design , byte style, int themeCapsule, string name)
    {
        this.design = design;
        this.style = style;
        this.themeCapsule = themeCapsule;
        optionName.text = name;
    }
}
