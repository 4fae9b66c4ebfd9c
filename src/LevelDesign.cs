/*
 * Defines two serializable records for level data. FilterCapsule holds six screen effects that
 * start at its Tile. Each Set method scales start and end values to integers and stores the end
 * point as an offset from Tile, and the matching Get method reverses the scaling into a text
 * record. LevelDesign pairs a type with a style and offers a factory and a copy.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each effect has a use flag, an end offset, and integer start (s) and end (e) values; the Get
/// methods read only these values and do not check the use flags.
/// </summary>
[Serializable]
public class FilterCapsule
{
    public Transform indicator;
    public int Tile;
    public bool useGrayScale;
    public bool useChromatic;
    public bool useNegative;
    public bool useLines;
    public bool useArtifacts;
    public bool useHueShift;

    /// <summary>
    /// Member-wise copy: value fields are duplicated, but indicator is a reference, so the copy and
    /// the original point to the same Transform.
    /// </summary>
    public FilterCapsule Copy()
    {
        FilterCapsule filterCapsule = new FilterCapsule();
        filterCapsule.indicator = this.indicator;
        filterCapsule.Tile = this.Tile;
        filterCapsule.useGrayScale = this.useGrayScale;
        filterCapsule.useChromatic = this.useChromatic;
        filterCapsule.useNegative = this.useNegative;
        filterCapsule.useLines = this.useLines;
        filterCapsule.useArtifacts = this.useArtifacts;
        filterCapsule.useHueShift = this.useHueShift;
        filterCapsule.endGrayScale = this.endGrayScale;
        filterCapsule.endChromatic = this.endChromatic;
        filterCapsule.endNegative = this.endNegative;
        filterCapsule.endLines = this.endLines;
        filterCapsule.endArtifacts = this.endArtifacts;
        filterCapsule.endHueShift = this.endHueShift;
        filterCapsule.sGrayScaleColor = this.sGrayScaleColor;
        filterCapsule.sGrayScaleSaturation = this.sGrayScaleSaturation;
        filterCapsule.sGrayScaleIntensity = this.sGrayScaleIntensity;
        filterCapsule.sChromaticAberrationXOffset = this.sChromaticAberrationXOffset;
        filterCapsule.sChromaticAberrationYOffset = this.sChromaticAberrationYOffset;
        filterCapsule.sNegativeIntensity = this.sNegativeIntensity;
        filterCapsule.sScanLinesIntensity = this.sScanLinesIntensity;
        filterCapsule.sArtifactsIntensity = this.sArtifactsIntensity;
        filterCapsule.sHueShift = this.sHueShift;
        filterCapsule.eGrayScaleColor = this.eGrayScaleColor;
        filterCapsule.eGrayScaleSaturation = this.eGrayScaleSaturation;
        filterCapsule.eGrayScaleIntensity = this.eGrayScaleIntensity;
        filterCapsule.eChromaticAberrationXOffset = this.eChromaticAberrationXOffset;
        filterCapsule.eChromaticAberrationYOffset = this.eChromaticAberrationYOffset;
        filterCapsule.eNegativeIntensity = this.eNegativeIntensity;
        filterCapsule.eScanLinesIntensity = this.eScanLinesIntensity;
        filterCapsule.eArtifactsIntensity = this.eArtifactsIntensity;
        filterCapsule.eHueShift = this.eHueShift;
        return filterCapsule;
    }

    // FilterDesigns

    public void SetGrayScale(float end, Color startValue, Color endValue)
    {
        useGrayScale = true;
        float hue, saturation, brightness;
        // The end is kept relative to Tile, so moving the capsule's Tile later shifts the end with
        // it; with Tile 10 and end 14, endGrayScale is 4 and GetGrayScale writes 14.
        endGrayScale = end - Tile;

        // Only hue and saturation are kept, as whole degrees and percent; brightness is dropped
        // and alpha becomes the intensity, so (0.5, 0, 0, 0.5) stores hue 0, saturation 100 and
        // intensity 50.
        Color.RGBToHSV(startValue, out hue, out saturation, out brightness);
        sGrayScaleColor = Mathf.RoundToInt(hue * 360);
        sGrayScaleSaturation = Mathf.RoundToInt(saturation * 100);
        sGrayScaleIntensity = Mathf.RoundToInt(startValue.a * 100);

        Color.RGBToHSV(endValue, out hue, out saturation, out brightness);
        eGrayScaleColor = Mathf.RoundToInt(hue * 360);
        eGrayScaleSaturation = Mathf.RoundToInt(saturation * 100);
        eGrayScaleIntensity = Mathf.RoundToInt(endValue.a * 100);
    }

    public string GetGrayScale()
    {
        // A cloned current culture with "." as decimal separator writes a value like 0.5 as 0.5
        // rather than 0,5, which would clash with the commas that split the fields.
        CultureInfo cultureInfo = (CultureInfo)CultureInfo.CurrentCulture.Clone();
        cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
        // Colours are rebuilt at full brightness, so the dark red stored above comes back as (1,
        // 0, 0).
        Color startColor = Color.HSVToRGB(sGrayScaleColor / 360f, sGrayScaleSaturation / 100f, 1f);
        Color endColor = Color.HSVToRGB(eGrayScaleColor / 360f, eGrayScaleSaturation / 100f, 1f);
        // Record layout is the end tile, then effect code 0, then start r,g,b,intensity and end
        // r,g,b,intensity split by slashes, as in "14,0/1,0,0,0.5/…".
        return string.Format("{0},0/{1},{2},{3},{4}/{5},{6},{7},{8}",
            endGrayScale + Tile,
            startColor.r.ToString(cultureInfo),
            startColor.g.ToString(cultureInfo),
            startColor.b.ToString(cultureInfo),
            (sGrayScaleIntensity / 100f).ToString(cultureInfo),
            endColor.r.ToString(cultureInfo),
            endColor.g.ToString(cultureInfo),
            endColor.b.ToString(cultureInfo),
            (eGrayScaleIntensity / 100f).ToString(cultureInfo));
    }

    public void SetChromaticAberration(float end, Vector2 startValue, Vector2 endValue)
    {
        useChromatic = true;
        endChromatic = end - Tile;
        // Offsets are kept in ten-thousandths, so 0.00123 is stored as 12 and written back as
        // 0.0012 under effect code 1.
        sChromaticAberrationXOffset = Mathf.RoundToInt(startValue.x * 10000);
        sChromaticAberrationYOffset = Mathf.RoundToInt(startValue.y * 10000);
        eChromaticAberrationXOffset = Mathf.RoundToInt(endValue.x * 10000);
        eChromaticAberrationYOffset = Mathf.RoundToInt(endValue.y * 10000);
    }

    public string GetChromaticAberration()
    {
        CultureInfo cultureInfo = (CultureInfo)CultureInfo.CurrentCulture.Clone();
        cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
        return string.Format("{0},1/{1},{2}/{3},{4}",
            endChromatic + Tile,
            (sChromaticAberrationXOffset / 10000f).ToString(cultureInfo),
            (sChromaticAberrationYOffset / 10000f).ToString(cultureInfo),
            (eChromaticAberrationXOffset / 10000f).ToString(cultureInfo),
            (eChromaticAberrationYOffset / 10000f).ToString(cultureInfo));
    }

    public void SetNegative(float end, float startValue, float endValue)
    {
        useNegative = true;
        endNegative = end - Tile;
        // Intensity is kept in hundredths: 0.25 becomes 25 and GetNegative writes it back as 0.25
        // under code 2.
        sNegativeIntensity = Mathf.RoundToInt(startValue * 100);
        eNegativeIntensity = Mathf.RoundToInt(endValue * 100);
    }

    public string GetNegative()
    {
        CultureInfo cultureInfo = (CultureInfo)CultureInfo.CurrentCulture.Clone();
        cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
        return string.Format("{0},2/{1}/{2}", endNegative + Tile,(sNegativeIntensity / 100f).ToString(cultureInfo),(eNegativeIntensity/100f).ToString(cultureInfo));
    }

    public void SetGlitch(float end, float startValue, float endValue)
    {
        useArtifacts = true;
        endArtifacts = end - Tile;
        // Glitch intensity keeps only tenths: 0.37 rounds to 4 and GetGlitch writes 0.4 under code
        // 3; the field's default of 35 is written as 3.5 when this is never called.
        sArtifactsIntensity = Mathf.RoundToInt(startValue * 10);
        eArtifactsIntensity= Mathf.RoundToInt(endValue * 10);
    }

    public string GetGlitch()
    {
        CultureInfo cultureInfo = (CultureInfo)CultureInfo.CurrentCulture.Clone();
        cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
        return string.Format("{0},3/{1}/{2}", endArtifacts + Tile,(sArtifactsIntensity / 10f).ToString(cultureInfo),(eArtifactsIntensity / 10f).ToString(cultureInfo));
    }

    public void SetScanLines(float end, float startValue, float endValue)
    {
        useLines = true;
        endLines = end - Tile;
        // Also in hundredths, written back by GetScanLines under code 4.
        sScanLinesIntensity = Mathf.RoundToInt(startValue * 100);
        eScanLinesIntensity = Mathf.RoundToInt(endValue * 100);
    }

    public string GetScanLines()
    {
        CultureInfo cultureInfo = (CultureInfo)CultureInfo.CurrentCulture.Clone();
        cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
        return string.Format("{0},4/{1}/{2}", endLines + Tile, (sScanLinesIntensity / 100f).ToString(cultureInfo), (eScanLinesIntensity / 100f).ToString(cultureInfo));
    }

    public void SetHueShifting(float end, float startValue, float endValue)
    {
        useHueShift = true;
        endHueShift = end - Tile;
        // The shift is kept in whole degrees of a 0..1 turn: 0.25 becomes 90 and is written back
        // as 0.25 under code 5.
        sHueShift = Mathf.RoundToInt(startValue * 360);
        eHueShift = Mathf.RoundToInt(endValue * 360);
    }

    public string GetHueShifting()
    {
        CultureInfo cultureInfo = (CultureInfo)CultureInfo.CurrentCulture.Clone();
        cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
        return string.Format("{0},5/{1}/{2}", endHueShift + Tile, (sHueShift / 360f).ToString(cultureInfo), (eHueShift / 360f).ToString(cultureInfo));
    }

    /// <summary>
    /// End points as offsets from Tile, filled by the Set methods; each Get method adds Tile back
    /// before writing.
    /// </summary>
    public float endGrayScale;
    public float endChromatic;
    public float endNegative;
    public float endLines;
    public float endArtifacts;
    public float endHueShift;

    //Filter Values
    public int sGrayScaleColor;
    public int sGrayScaleSaturation;
    public int sGrayScaleIntensity = 0;

    public int sChromaticAberrationXOffset;
    public int sChromaticAberrationYOffset;

    public int sNegativeIntensity;
    public int sScanLinesIntensity;
    public int sArtifactsIntensity = 35;
    public int sHueShift;

    //Filter Ending Values
    public int eGrayScaleColor;
    public int eGrayScaleSaturation;
    public int eGrayScaleIntensity;

    public int eChromaticAberrationXOffset;
    public int eChromaticAberrationYOffset;

    public int eNegativeIntensity;
    public int eScanLinesIntensity;
    public int eArtifactsIntensity;
    public int eHueShift;
}

/// <summary>
/// A design entry whose type and style are copied as given by New and Copy, with no range checks on
/// either.
/// </summary>
[Serializable]
public class LevelDesign
{
    public short type;
    public byte style;

    public static LevelDesign New(short type, byte style)
    {
        LevelDesign lCapsule = new LevelDesign();
        lCapsule.type = type;
        lCapsule.style = style;
        return lCapsule;
    }
    public LevelDesign Copy()
    {
        LevelDesign lCapsule = new LevelDesign();
        lCapsule.type = this.type;
        lCapsule.style = this.style;
        return lCapsule;
    }
}
