using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
[System.Serializable]
public class DesignSettings
{
    public DesignCapsule[] options;
}

[System.Serializable]
public class DesignCapsule 
{
    public string capsuleName;
    public byte DesignID;
    public int[] allowedThemes;
}

public class LevelSettingsManager : MonoBehaviour
{
    public Editor1 editor;
    public EditorThemeSettings ets;

    [Space]
    public GameObject mainWindow;

    public InputField levelName;
    public InputField levelSpeed;

    public Slider speedSlider;
    public GameObject portalCheckmark;
    public void SetSettings()
    {
        ///Sets settings value to settings tab gameobjects
        levelName.text = editor.levelSettings[1];///Sets Level name

        levelSpeed.text = editor.levelSettings[4];///Sets level speed
        // The speed is stored as text with a "." decimal point, as the level file holds it, so it
        // is parsed back for the slider. Text that is not a number throws here.
        speedSlider.value = float.Parse(editor.levelSettings[4], GlobalValues.MainValues.GetCI());
        portalCheckmark.SetActive(editor.levelSettings[8] == "true");///Sets "Enter Portal mode" checkmark
    }
    public void ShowWindow(bool enable)
    {
        mainWindow.SetActive(enable);
    }
    public void SetName(string name)
    {
        editor.levelSettings[1] = name;///Sets data value
    }
    public void SetLevelSpeed(string speed)
    {
        //if the value of the string is out of range[6,12.5] it will set it to the neares value and update the slider and values
        // Text that is not a number keeps the stored speed.
        float value = float.TryParse(speed, NumberStyles.Float, GlobalValues.MainValues.GetCI(), out float typed) ? typed : float.Parse(editor.levelSettings[4], GlobalValues.MainValues.GetCI());
        // Input outside 6 to 12.5 is pulled to the nearest limit. For example "20" becomes 12.5
        // and shows as "12.500".
        value = Mathf.Clamp(value, 6, 12.5f);///Sets the speed on the limits
        levelSpeed.text = value.ToString("0.000", GlobalValues.MainValues.GetCI());
        // The slider gets the same three-decimal value as the text field and the stored setting,
        // so all three agree.
        speedSlider.value = float.Parse(value.ToString("0.000", GlobalValues.MainValues.GetCI()), GlobalValues.MainValues.GetCI());
        editor.levelSettings[4] = value.ToString("0.000", GlobalValues.MainValues.GetCI()); ///Sets data value
    }
    public void SetLevelSpeed(float speed)
    {
        // Stores and shows the slider value with three decimals. For example 7.25 becomes "7.250".
        levelSpeed.text = speed.ToString("0.000", GlobalValues.MainValues.GetCI());
        editor.levelSettings[4] = speed.ToString("0.000", GlobalValues.MainValues.GetCI()); ///Sets data value
    }
    public void SetPassword(string password)
    {
        editor.levelSettings[3] = password; ///Sets data value
    }

    public void LoadGame() {
        // Test-play flags are set before scene 1 loads, so that scene can read them when it
        // starts.
        GlobalValues.MainValues.editor = true;
        GlobalValues.MainValues.startPos = 0;
        SceneManager.LoadScene(1);
    }

    public void SetTheme()
    {
        ets.EditTheme(-1);
    }

    void Update()
    {
        
    }
}
