/*
 * Animates a title. Each letter jitters around its starting anchored position using Perlin noise,
 * while a splash coroutine fades the title material's color along a gradient. The same coroutine
 * raises the jitter strength by a fall-off curve. Start records the positions, and Unity runs
 * Start before the first Update, so originalPos is filled before UpdatePosition reads it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Hellmade.Sound;

public class TitleManager : MonoBehaviour
{
    public float distanceMultiplier = 1f;
    public float strength = 1f;
    public float speed = 1f;

    public AnimationCurve fallOff;

    public Gradient fade;

    public Material titleMaterial;

    public bool restart = false;

    public RectTransform[] letter;

    private Vector2[] originalPos;

    // Start is called before the first frame update
    void Start()
    {
        titleMaterial.SetColor("_Color", fade.Evaluate(0f));
        SetInitialPos();
        StartCoroutine(Splash());
    }

    IEnumerator Splash()
    {
        yield return new WaitForSeconds(1f);
        // After a one-second wait, strength is set to 7.5 plus fallOff at the current time. This
        // replaces the inspector value, and after the loop strength stays at 7.5 plus fallOff(1).
        float final = 7.5f;
        strength = final;
        strength += fallOff.Evaluate(0f);
        float timer = 0f;
        while(timer <= 1f)
        {
            strength = final + fallOff.Evaluate(timer);
            titleMaterial.SetColor("_Color", fade.Evaluate(timer));
            // The splash ends once the end of the curve and the gradient is shown.
            if (timer >= 1f) yield break;
            // With speed 1 the fade lasts about one second, and speed 2 halves it.
            timer = Mathf.Min(1f, timer + Time.deltaTime * speed);
            yield return null;
        }
    }

    void SetInitialPos()
    {
        originalPos = new Vector2[letter.Length];

        for(int i = 0; i < letter.Length; i++)
        {
            originalPos[i] = letter[i].anchoredPosition;
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdatePosition();
    }

    void UpdatePosition()
    {
        for(int i = 0; i < letter.Length; i++)
        {
            // The noise is roughly 0..1. It is mapped to -1..1 and scaled by strength. The x and y
            // offsets swap the noise arguments so the two axes move differently, and i *
            // distanceMultiplier gives each letter its own noise row.
            letter[i].anchoredPosition = new Vector2(originalPos[i].x + (Mathf.PerlinNoise(i * distanceMultiplier, Time.time) * 2 - 1) * strength, originalPos[i].y + (Mathf.PerlinNoise(Time.time, i * distanceMultiplier) * 2 - 1) * strength);
        }
    }
}
