/*
 * Every frame, sets the grid's z to the camera's rounded z plus 0.5.
 */
using UnityEngine;

public class GridAlign : MonoBehaviour
{
    public Transform mainCamera;
    public Transform grid;
 
    void Update()
    {
        Vector3 o = grid.position;
        o.z = Mathf.Round(mainCamera.position.z) + 0.5f;
        grid.position = o;
    }
}
