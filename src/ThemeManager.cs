using System.Collections;
using UnityEngine;

/// <summary>
/// Puts a theme's colours on the scene's materials: colour i of the theme goes to material i.
/// The editor's preview changes at once; a change in play fades over fadeTime.
/// </summary>
public class ThemeManager : MonoBehaviour
{
    [System.Serializable]
    public class Theme
    {
        public string name;
        public Color[] colors;
    }

    public Theme[] themes;
    public Material[] materials;
    public Material filterMaterial;
    public float fadeTime = 0.5f;

    private Coroutine fading;

    public void ChangeTheme(int themeID, bool fade)
    {
        if (fading != null)
        {
            StopCoroutine(fading);
        }

        if (fade)
        {
            fading = StartCoroutine(Fade(themes[themeID]));
            return;
        }

        for (int i = 0; i < materials.Length; i++)
        {
            materials[i].color = themes[themeID].colors[i];
        }
    }

    IEnumerator Fade(Theme theme)
    {
        Color[] from = new Color[materials.Length];
        for (int i = 0; i < materials.Length; i++)
        {
            from[i] = materials[i].color;
        }

        float timer = 0f;
        while (timer < fadeTime)
        {
            timer += Time.deltaTime;
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i].color = Color.Lerp(from[i], theme.colors[i], timer / fadeTime);
            }
            yield return null;
        }
    }

    /// <summary>
    /// The change at a theme marker in play: its theme, its design settings and, when useFilter is
    /// set, its filter colour; a theme without a filter clears the colour.
    /// </summary>
    public void CompleteChange(ThemeCapsule theme)
    {
        ChangeTheme(theme.ThemeID, true);
        theme.SetDesignSettings();
        if (theme.useFilter)
        {
            filterMaterial.color = theme.filterColor;
        }
        else
        {
            filterMaterial.color = Color.clear;
        }
    }
}
