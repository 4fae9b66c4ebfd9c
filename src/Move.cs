using UnityEngine;

/// <summary>
/// A custom mover piece (IDs 18 to 27): anim comes from pos + startPos into pos as the ball nears
/// its row. A slider (26, 27) comes in from just outside the track's edge on its side instead.
/// </summary>
public class Move : MonoBehaviour
{
    public Transform anim;
    public Vector3 pos;
    public Vector3 startPos;
    public bool slider;

    private Vector3 from;

    void Start()
    {
        from = pos + startPos;
        if (slider)
        {
            from.x = startPos.x < 0 ? -3f : 3f;
        }
        Update();
    }

    void Update()
    {
        anim.position = Vector3.Lerp(from, pos, GlobalValues.Methods.MoveProgress(pos.z));
    }
}
