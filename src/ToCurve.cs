/*
 * Evaluates a tunable curve on x clamped to 0..1. a sets the exponent through e^a, b splits the
 * input at a pivot, and the pinched c blends a rational curve with one of two power curves on
 * either side of that pivot.
 */
using UnityEngine;

public class ToCurve : MonoBehaviour
{
    public static float TorCurve(float x, float a = 0f, float b = 0.5f, float c = 0f)
    {
        float pinch(float value)
        {
            // Squares c but keeps it negative below 0.5: 0.3 becomes -0.09 and 0.7 becomes 0.49.
            // Values under 0.5, including 0 (giving t = v), take the y blend below.
            if (value < 0.5f) return -value * value;
            return value * value;
        }

        c = pinch(c);
        x = Mathf.Clamp(x, 0f, 1f);
        float g = Mathf.Exp(a);
        float i = 1f / g;
        float j = Mathf.Clamp(b, 0f, 1f);
        float r = c;
        // s keeps the denominators from reaching zero when x equals j or sits at an end of the
        // range.
        float s = 1e-05f;
        float t = 0f;
        float v = 0f;
        float y = 0f;
        float z = 0f;

        if (x < j)
        {
            v = (j * x) / (x + g * (j - x) + s);
            y = j - Mathf.Pow(1f / (j + s), (i - 1f)) * Mathf.Pow(Mathf.Abs(x - j), i);
            z = Mathf.Pow(1f / (j + s), (g - 1f)) * Mathf.Pow(x, g);
        }
        else
        {
            v = ((1f - j) * (x - 1f)) / (1f - x - g * (j - x) + s) + 1f;
            y = Mathf.Pow(1f / (1f - j + s), i - 1f) * Mathf.Pow(Mathf.Abs(x - j), i) + j;
            z = 1f - Mathf.Pow(1f / (1f - j + s), g - 1f) * Mathf.Pow(1f - x, g);
        }


        if (r <= 0f)
        {
            t = -r * y + (1f + r) * v;
        }
        else
        {
            t = r * z + (1f - r) * v;
        }

        if (float.IsNaN(t)) return 0f;
        return t;
    }
}
