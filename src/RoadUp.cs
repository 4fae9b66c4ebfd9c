using UnityEngine;

/// <summary>
/// A road-up (ID 28): anim rises from depth below the track into place by row pos.
/// </summary>
public class RoadUp : MonoBehaviour
{
    public Transform anim;
    public int pos;
    public float depth = 1f;

    void Update()
    {
        anim.localPosition = new Vector3(0f, -depth * (1f - GlobalValues.Methods.MoveProgress(pos)), 0f);
    }
}
