using UnityEngine;

/// <summary>
/// The easing of a drop: after delay seconds the value falls from `from` to `to` and bounces back,
/// each bounce bounciness times as high, dying out at the rate of damping, frequency giving how
/// fast it swings.
/// </summary>
public class DropEasing
{
    private float bounciness;
    private float damping;
    private float frequency;
    private float delay;

    public DropEasing(float bounciness, float damping, float frequency, float delay)
    {
        this.bounciness = bounciness;
        this.damping = damping;
        this.frequency = frequency;
        this.delay = delay;
    }

    public float GetAnimationEasing(float from, float to, float time)
    {
        float t = time - delay;
        if (t <= 0f)
        {
            return from;
        }

        float swing = Mathf.Abs(Mathf.Cos(frequency * t)) * Mathf.Exp(-damping * t);
        // After the first fall the value only comes back up as far as the bounce carries it.
        if (frequency * t > Mathf.PI / 2f)
        {
            swing *= bounciness;
        }
        return to + (from - to) * swing;
    }
}
