using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the camera's screen effects. An effect comes as the level file gives it: "end,effect",
/// the start values and the end values. As the ball goes from the trigger position to end, the
/// effect's properties on effectMaterial move from the start values to the end ones. Effects: 0
/// gray scale (r, g, b, intensity), 1 chromatic aberration (x, y), 2 negative, 3 glitch, 4 scan
/// lines, 5 hue shift. A new effect of a kind takes over from the one before.
/// </summary>
public class FilterManager : MonoBehaviour
{
    public static FilterManager filterManager;

    public Material effectMaterial;

    private static readonly string[][] properties = new string[][]
    {
        new[] { "_GrayScaleR", "_GrayScaleG", "_GrayScaleB", "_GrayScaleIntensity" },
        new[] { "_ChromaticX", "_ChromaticY" },
        new[] { "_Negative" },
        new[] { "_Glitch" },
        new[] { "_ScanLines" },
        new[] { "_HueShift" }
    };

    private class Effect
    {
        public int type;
        public float start;
        public float end;
        public float[] from;
        public float[] to;
    }

    private List<Effect> effects = new List<Effect>();

    void Awake()
    {
        filterManager = this;
    }

    public void SetEffect(float triggerPos, string[] args)
    {
        string[] head = args[0].Split(',');
        Effect effect = new Effect
        {
            type = int.Parse(head[1]),
            start = triggerPos,
            end = float.Parse(head[0], GlobalValues.MainValues.GetCI()),
            from = LevelDecompiler.Values(args[1]),
            to = LevelDecompiler.Values(args[2])
        };
        for (int i = effects.Count - 1; i >= 0; i--)
        {
            if (effects[i].type == effect.type)
            {
                effects.RemoveAt(i);
            }
        }
        effects.Add(effect);
        Apply(effect);
    }

    /// <summary>
    /// An effect whose trigger position is ahead of the ball, as after a restart, is dropped and
    /// its properties set back to 0 until the ball passes its marker again.
    /// </summary>
    void Update()
    {
        for (int i = effects.Count - 1; i >= 0; i--)
        {
            if (effects[i].start > GlobalValues.MainValues.ball.position.z)
            {
                foreach (string property in properties[effects[i].type])
                {
                    effectMaterial.SetFloat(property, 0f);
                }
                effects.RemoveAt(i);
            }
            else
            {
                Apply(effects[i]);
            }
        }
    }

    private void Apply(Effect effect)
    {
        float t = Mathf.InverseLerp(effect.start, effect.end, GlobalValues.MainValues.ball.position.z);
        for (int i = 0; i < properties[effect.type].Length; i++)
        {
            effectMaterial.SetFloat(properties[effect.type][i], Mathf.Lerp(effect.from[i], effect.to[i], t));
        }
    }
}
