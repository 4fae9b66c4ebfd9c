using UnityEngine;

/// <summary>
/// A slider row (IDs 5, 6): the holder is built pushed to the track's edge and slides steps lanes
/// back into the lanes the level gives, along +x, or -x from the right edge, as the ball nears its
/// row.
/// </summary>
public class Sliding : MonoBehaviour
{
    public byte steps;
    public bool fromRight;

    private Vector3 start;

    void Start()
    {
        start = transform.position;
    }

    void Update()
    {
        transform.position = start + new Vector3((fromRight ? -steps : steps) * GlobalValues.Methods.MoveProgress(start.z), 0f, 0f);
    }
}
