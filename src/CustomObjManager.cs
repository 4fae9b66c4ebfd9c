using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens the editor of a placed custom object: type 0, the turret, in its TurretEditor; types 1 to
/// 3, the button plate, laser block and door gate, in a panel whose field holds the argument string
/// in the form their SetUp parses.
/// </summary>
public class CustomObjManager : MonoBehaviour
{
    public TurretEditor turretEditor;
    public GameObject panel;
    public InputField argsField;

    private Editor1 editor;
    private int x, y;

    public void EditObjData(int type, Editor1 editor, string args, int x, int y, Transform obj)
    {
        if (type == 0)
        {
            turretEditor.LoadData(editor, args, x, y, obj);
            return;
        }

        this.editor = editor;
        this.x = x;
        this.y = y;
        argsField.text = args;
        panel.SetActive(true);
    }

    public void SetArgs(string args)
    {
        argsField.text = args;
    }

    /// <summary>
    /// Stores the field's arguments, as TurretEditor.SaveData does, and unlocks the editor.
    /// </summary>
    public void SaveData()
    {
        editor.levelData[x, y].enemyArgs = argsField.text;
        editor.cantInteract = false;
        panel.SetActive(false);
    }
}
