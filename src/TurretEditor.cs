/*
 * An editor panel for a turret's arguments. LoadData parses args of the form
 * "<i|n><t|f>_<group>_<offset>", mirrors the object on x when inverse, fills the inputs and opens
 * the panel. The toggle and setter methods then edit the fields. SaveData writes them back to the
 * level cell in the same format and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretEditor : MonoBehaviour
{
    public GameObject panel, inverseQM, activeQM;
    public InputField groupEditor, offsetEditor;

    private Editor1 editor;
    private int x = -13, y = -13;
    private Transform obj;
    private float offSet;
    private int group;
    private bool inverse;
    private bool active;


    public void LoadData(Editor1 editor, string args, int x, int y, Transform obj)
    {
        this.x = x;
        this.y = y;
        this.editor = editor;
        this.obj = obj;

        string[] s = args.Split('_');
        group = int.Parse(s[1]);
        inverse = s[0][0].Equals('i');
        this.obj.localScale = new Vector3(inverse ? -1 : 1, 1, 1);
        active = s[0][1].Equals('t');
        // The offset is parsed and saved with the same GetCI culture, so its decimal separator
        // survives the round trip.
        offSet = float.Parse(s[2], GlobalValues.MainValues.GetCI());

        offsetEditor.text = s[2];
        groupEditor.text = s[1];
        inverseQM.SetActive(inverse);
        activeQM.SetActive(active);

        panel.SetActive(true);
    }

    public void ToogleActiveState()
    {
        active = !active;
        activeQM.SetActive(active);
    }

    public void ToogleInverseState()
    {
        inverse = !inverse;
        this.obj.localScale = new Vector3(inverse ? -1 : 1, 1, 1);
        inverseQM.SetActive(inverse);
    }

    public void SetGroup(string arg)
    {
        // Negative groups become 0; text that is not a number keeps the group.
        group = int.TryParse(arg, out int value) ? Mathf.Max(value, 0) : group;
        groupEditor.text = "" + group;
    }

    public void SetTriggerRange(string arg)
    {
        // Values are clamped to 0–30, so 45 becomes 30 and -2 becomes 0, and the box then shows
        // the clamped value.
        offSet = Mathf.Clamp(float.Parse(arg, GlobalValues.MainValues.GetCI()), 0f, 30f);
        offsetEditor.text = offSet.ToString(GlobalValues.MainValues.GetCI());
    }

    public void SaveData()
    {
        editor.levelData[x, y].enemyArgs = string.Format("{0}{1}_{2}_{3}", inverse ? "i" : "n", active ? "t" : "f", group, offSet.ToString(GlobalValues.MainValues.GetCI()));
        // Clears the editor's cantInteract flag as the panel closes.
        editor.cantInteract = false;
        panel.SetActive(false);
    }
}
