/*
 * Serializable data holders: tile sets with their prefabs, color and spawn transforms; enemy
 * prefabs with a collision ID and placement modifiers; a capsule of argument strings with IDs; and
 * offsets for position, rotation, scale and animation. Scale defaults to one and the others to
 * zero.
 */
using System;
using UnityEngine;

[Serializable]
public class TileSet
{
    public GameObject[] tile;
    public Color tileColor;

    public int ID;
    public Transform generateTransform;
    public Transform colisionSpawn;
}

[Serializable]
public class EnemySet
{
    public GameObject instance;
    public Modifiers mod;

    public int ID;
    public int collisionID;
}

[Serializable]
public class dataCapsule
{
    public string Args = "Nan";
    public string enemyArgs = "Nan";
    public int ID;
    public int enemyID;
}

[Serializable]
public class Modifiers
{
    public Vector3 positionOffset = Vector3.zero;
    public Vector3 rotationModifier = Vector3.zero;
    public Vector3 scaleModifier = Vector3.one;
    public float animationOffset = 0f;
}
