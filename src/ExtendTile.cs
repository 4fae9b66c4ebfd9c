using UnityEngine;

/// <summary>
/// A tile extender (ID 29): its args give a length in rows, to which the extension grows out along
/// the track as the ball nears its row.
/// </summary>
public class ExtendTile : MonoBehaviour
{
    public Transform extension;

    private float length;
    private int row;

    public void SetUp(string args, int x, int z)
    {
        length = float.Parse(args, GlobalValues.MainValues.GetCI());
        row = z;
        Update();
    }

    void Update()
    {
        extension.localScale = new Vector3(1f, 1f, length * GlobalValues.Methods.MoveProgress(row));
    }
}
