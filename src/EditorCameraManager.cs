using UnityEngine;
using UnityEngine.UI;
using SimpleFileBrowser;

public class EditorCameraManager : MonoBehaviour
{
    public Editor1 editor;
    public ThemeManager tm;
    public Button Up;
    public float speed = 5f;
    int shownTheme;

    // Start is called before the first frame update
    void Start()
    {
        // Restores the depth saved by SavePos, so the editor reopens where it was left.
        Vector3 rPos = transform.position;
        rPos.z = GlobalValues.MainValues.lastEditorPos;
        transform.position = rPos;
        tm.ChangeTheme(0, false);

    }
    public void SavePos()
    {
        GlobalValues.MainValues.lastEditorPos = transform.position.z;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = transform.position;
        // Depth moves with the vertical axis, scaled by speed times 10, and is clamped to the
        // range 0 to 8181.
        pos.z = Mathf.Clamp(pos.z + Input.GetAxis("Vertical") * Time.deltaTime * speed * 10f, 0, 8181);
        // If no theme marker lies behind the camera, ThemeID 1 is used. Because markerTile starts
        // at -2, markers at tile -1 or later can match.
        int themeID = 1;
        int i = 0;
        int markerTile = -2;
        while (i < editor.themes.Length)
        {
            // Picks the marker with the largest Tile below the camera depth plus 0.5, so a marker
            // at tile 10 takes effect from depth 9.5.
            if (editor.themes[i].Tile < pos.z + 0.5f && editor.themes[i].Tile > markerTile)
            {
                markerTile = editor.themes[i].Tile;
                themeID = editor.themes[i].ThemeID;
            }
            i++;
        }
        transform.position = pos;
        // The theme is switched only when the chosen ID changes. shownTheme starts at 0, matching
        // the theme set in Start.
        if (shownTheme != themeID)
        {
            tm.ChangeTheme(themeID, false);
            shownTheme = themeID;
        }
    }
}
