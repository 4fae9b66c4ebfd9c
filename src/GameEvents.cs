using UnityEngine;

/// <summary>
/// The game scene's hazard grid and the references the track's scripts read. The grid is indexed
/// [0, lane + 3, row]: 5 for a blocking cell, 6 under a beam, 0 for clear.
/// </summary>
public class GameEvents : MonoBehaviour
{
    public Transform ball;
    public Transform levelProgress;
    public AnimationCurve[] curves;

    public byte[,,] col = new byte[1, 11, 8192];

    // Awake runs before any Start, so every Start finds these in place.
    void Awake()
    {
        GlobalValues.MainValues.gameEvents = this;
        GlobalValues.MainValues.ball = ball;
        GlobalValues.MainValues.levelProgress = levelProgress;
        GlobalValues.MainValues.curves = curves;
    }
}
