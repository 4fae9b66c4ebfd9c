using UnityEngine;

/// <summary>
/// What TileGenerator reads off an enemy prefab: where it is removed behind the ball, and its
/// shadow renderers with the material slot of each that takes the ground's material.
/// </summary>
public class ObjDefinitions : MonoBehaviour
{
    [System.Serializable]
    public class EnemySettings
    {
        public float deletePos = -4f;
        public Renderer[] shadow = new Renderer[0];
        public int[] materialIndex = new int[0];
    }

    public EnemySettings enemySe = new EnemySettings();
}
