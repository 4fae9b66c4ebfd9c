/*
 * Each frame, turns this object toward the view transform, keeps only its yaw, and flips it by a
 * half turn.
 */
using UnityEngine;

public class LockView : MonoBehaviour
{
    public Transform view;
    void Update()
    {
        Vector3 rot = Vector3.zero;
        transform.LookAt(view);
        // Subtracting 180 flips the yaw by a half turn. The x and z angles stay zero because rot
        // starts at Vector3.zero.
        rot.y = transform.localEulerAngles.y-180f;
        transform.localEulerAngles = rot;
    }
}
