using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The theme window for one theme marker, or for the base theme (-1). It sets the capsule's
/// ThemeID, lists the design styles that ThemeID allows as DesignSelectorButtonManager buttons,
/// and closes or deletes the marker. EditorCameraManager shows the theme of the marker behind it.
/// </summary>
public class EditorThemeSettings : MonoBehaviour
{
    public Editor1 editorCore;
    public GameObject themeWindow;
    public GameObject deleteButton;
    public InputField themeID;
    public DesignSelectorButtonManager designButton;
    public Transform designList;
    /// <summary>
    /// One entry a design type, listing the styles of that type.
    /// </summary>
    public DesignSettings[] designs;

    private int editingCapsule;
    private int editingTile;

    public void EditTheme(int y)
    {
        for (int i = 0; i < editorCore.themes.Length; i++)
        {
            if (editorCore.themes[i].Tile == y)
            {
                editingCapsule = i;
            }
        }
        editingTile = y;
        themeWindow.SetActive(true);
        deleteButton.SetActive(y != -1);
        Show();
    }

    public void SetThemeID(string id)
    {
        editorCore.themes[editingCapsule].ThemeID = byte.Parse(id);
        Show();
    }

    private void Show()
    {
        byte theme = editorCore.themes[editingCapsule].ThemeID;
        themeID.text = theme.ToString();

        foreach (Transform button in designList)
        {
            Destroy(button.gameObject);
        }
        for (short i = 0; i < designs.Length; i++)
        {
            foreach (DesignCapsule option in designs[i].options)
            {
                if (System.Array.IndexOf(option.allowedThemes, (int)theme) >= 0)
                {
                    Instantiate(designButton, designList).SetInfo(i, option.DesignID, editingCapsule, option.capsuleName);
                }
            }
        }
    }

    public void Close()
    {
        editorCore.cantInteract = false;
        themeWindow.SetActive(false);
    }

    /// <summary>
    /// The base theme stays.
    /// </summary>
    public void Delete()
    {
        if (editingTile != -1)
        {
            editorCore.ClearThemeInteraction(editingTile);
        }
        Close();
    }
}
