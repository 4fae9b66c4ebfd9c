/*
 * Animates a set of transforms from scattered start poses into their original local poses. Start
 * records each object's rest position and rotation, draws random start offsets, replaces some with
 * PoseOverride entries, and sets the clock to startTimeStep. Each frame UpdateAnim advances the
 * clock and eases every object from startPoint plus its offset toward its rest pose. Per-object
 * delays from objOffset make lower indices arrive first. The Tests flags replay the animation,
 * reshuffle the start pose, or capture it from the scene.
 */
using UnityEngine;

public class LeanControl : MonoBehaviour
{
    public Transform[] objs;

    public Vector3 startPoint = Vector3.zero;
    public float startTimeStep = -1;
    public float objOffset = 0.1f;

    public Vector3 randomRange = Vector3.one;
    public Vector3 randomRotationRange = Vector3.one;

    [Header("Anim Properties")]
    public float objStartMotion = 0;
    [Space]
    public PoseOverride[] overrides;

    Vector3[] startState;
    Vector3[] startRotationState;

    Vector3[] randomStartPos;
    Vector3[] randomStartRot;

    float timeStep = 0;

    [Header("Tests")]
    public bool reset;
    public bool repose;
    public bool recordPose;

    void Start()
    {
        startState = new Vector3[objs.Length];
        startRotationState = new Vector3[objs.Length];
        randomStartPos = new Vector3[objs.Length];
        randomStartRot = new Vector3[objs.Length];
        for (int i = 0; i < objs.Length; i++)
        {
            startState[i] = objs[i].localPosition;
            startRotationState[i] = objs[i].localEulerAngles;
        }
        RandomizePose();
        ApplyOverrides();
        // The first play starts from startTimeStep, as a reset does.
        timeStep = startTimeStep;
    }

    void ApplyOverrides()
    {
        for (int i = 0; i < overrides.Length; i++)
        {
            // Runs after RandomizePose so overrides win. Each index must be within objs.
            randomStartPos[overrides[i].index] = overrides[i].startPos;
            randomStartRot[overrides[i].index] = overrides[i].startRotation;
        }
    }

    void RandomizePose()
    {
        for (int i = 0; i < randomStartPos.Length; i++)
        {
            randomStartPos[i].x = Random.Range(-randomRange.x, randomRange.x);
            randomStartPos[i].y = Random.Range(-randomRange.y, randomRange.y);
            randomStartPos[i].z = Random.Range(-randomRange.z, randomRange.z);

            randomStartRot[i].x = Random.Range(-randomRotationRange.x, randomRotationRange.x);
            randomStartRot[i].y = Random.Range(-randomRotationRange.y, randomRotationRange.y);
            randomStartRot[i].z = Random.Range(-randomRotationRange.z, randomRotationRange.z);
        }
    }

    void Update()
    {
        if (reset)
        {
            reset = false;
            timeStep = startTimeStep;
        }

        if (repose)
        {
            repose = false;
            RandomizePose();
            ApplyOverrides();
        }

        if (recordPose)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                // The start offset is added to startPoint, so it is kept relative to it.
                randomStartPos[i] = objs[i].localPosition - startPoint;
                // Divided by 180 because UpdateAnim multiplies stored rotations by 180. recordPose
                // stays set, so capture repeats every frame and the animation pauses until the
                // flag is cleared.
                randomStartRot[i] = objs[i].localEulerAngles / 180;
            }
        } else
            UpdateAnim();
    }

    void UpdateAnim()
    {
        timeStep += Time.deltaTime;

        for (int i = 0; i < objs.Length; i++)
        {
            // Each curve input is timeStep plus this object's head start, mapped from [1 -
            // objStartMotion, 1] onto 0..1 and clamped. Example: with objStartMotion 1, three
            // objects, objOffset 0.1 and timeStep 0.5, object 0 reads 0.7 and object 2 reads 0.5.
            objs[i].localPosition = //Layers the next two bits of code together.
                    //Positional Lerp from start Y position
                    Vector3.Lerp(startPoint, startState[i], ToCurve.TorCurve(Mathf.InverseLerp(1 - objStartMotion, 1f, timeStep + objOffset * (objs.Length - i - 1)), 0.8f, 0.5f, 0f)) +
                    //Lerp as random start offset
                    new Vector3(
                        Mathf.Lerp(randomStartPos[i].x, 0, ToCurve.TorCurve(Mathf.InverseLerp(1 - objStartMotion, 1f, timeStep + objOffset * (objs.Length - i - 1)), -0.6f, 1f, -0.9f)), 
                        Mathf.Lerp(randomStartPos[i].y, 0, ToCurve.TorCurve(Mathf.InverseLerp(1 - objStartMotion, 1f, timeStep + objOffset * (objs.Length - i - 1)), -0.6f, -0.9f, 0f)), 
                        Mathf.Lerp(randomStartPos[i].z, 0, ToCurve.TorCurve(Mathf.InverseLerp(1 - objStartMotion, 1f, timeStep + objOffset * (objs.Length - i - 1)), -0.6f, -0.9f, 0f))
                    );

            // Rotation ends its range at 0.9, so rotations settle slightly before positions.
            objs[i].localEulerAngles = Vector3.Lerp(randomStartRot[i] * 180, startRotationState[i], ToCurve.TorCurve(Mathf.InverseLerp(1 - objStartMotion, 0.9f, timeStep + objOffset * (objs.Length - i - 1)), -0.6f, -0.9f, 0f));
        }
    }
}

/// <summary>
/// Fixed start pose for the object at index. startPos is relative to startPoint, and startRotation
/// is in units of 180 degrees.
/// </summary>
[System.Serializable]
public class PoseOverride
{
    public int index;
    public Vector3 startPos = Vector3.zero;
    public Vector3 startRotation = Vector3.zero;
}
