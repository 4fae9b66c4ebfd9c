using UnityEngine;

/// <summary>
/// Held by EditorFilterSettings; nothing calls a member of it, so it has none.
/// </summary>
public class LevelDesignEditor : MonoBehaviour
{
}
