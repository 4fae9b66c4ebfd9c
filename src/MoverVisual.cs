using UnityEngine;

/// <summary>
/// The arrow on an auto mover group, showing the way it moves.
/// </summary>
public class MoverVisual : MonoBehaviour
{
    public Renderer[] renderers;

    public void SetMaterial(Material material)
    {
        foreach (Renderer r in renderers)
        {
            r.material = material;
        }
    }
}
