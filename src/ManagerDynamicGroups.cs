using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pivot of a fragile or mover group (IDs 9 to 17), holding its ground pieces. A fragile group,
/// when the ball reaches it, takes activeMaterial and falls with what stands on it. A moverAuto
/// group moves (autoX, autoY) cells once the ball is within moveReactionDistance of it; a mover
/// group makes such a move when the player asks, through Trigger. The group's cells in
/// tileGenerator.levelVisuals move with it, its turrets and laser blocks follow through their
/// DynamicMove and its gates through their DynamicUpdate.
/// </summary>
public class ManagerDynamicGroups : MonoBehaviour
{
    public enum GroupType { fragile, mover, moverAuto }

    public TileGenerator tileGenerator;
    public LevelDecompiler levelDecompiler;
    public Material activeMaterial;
    public GroupType groupType;
    public int autoX;
    public int autoY;
    public MoverVisual moverActivator;
    public float moveTime = 0.25f;
    public float fallSpeed = 10f;

    private bool triggered;

    void Update()
    {
        if (triggered)
        {
            return;
        }

        float ball = GlobalValues.MainValues.ball.position.z;
        if (groupType == GroupType.fragile && ball >= transform.position.z - 0.5f)
        {
            triggered = true;
            StartCoroutine(Fall());
        }
        else if (groupType == GroupType.moverAuto && ball >= transform.position.z - GlobalValues.MainValues.moveReactionDistance)
        {
            Trigger(autoX, autoY);
        }
    }

    /// <summary>
    /// Moves the group x lanes and z rows.
    /// </summary>
    public void Trigger(int x, int z)
    {
        triggered = true;

        // Every cell is lifted out before any is set down, so cells of the group that overlap
        // after the move are not lost.
        List<int[]> cells = new List<int[]>();
        List<TileGenerator.Storage> storage = new List<TileGenerator.Storage>();
        foreach (Transform piece in transform)
        {
            int cx = Mathf.RoundToInt(piece.position.x) + 3;
            int cz = Mathf.RoundToInt(piece.position.z);
            cells.Add(new int[] { cx + x, cz + z });
            storage.Add(tileGenerator.levelVisuals[cx, cz]);
            tileGenerator.levelVisuals[cx, cz] = new TileGenerator.Storage();
        }
        for (int i = 0; i < cells.Count; i++)
        {
            tileGenerator.levelVisuals[cells[i][0], cells[i][1]] = storage[i];
        }

        MovePieces(false, x, z);
        StartCoroutine(Slide(new Vector3(x, 0f, z)));
    }

    /// <summary>
    /// The group's turrets and laser blocks follow it through their DynamicMove, its gates through
    /// their DynamicUpdate.
    /// </summary>
    void MovePieces(bool falling, int x, int z)
    {
        foreach (DynamicMove d in GetComponentsInChildren<DynamicMove>())
        {
            d.Trigger(falling, x, z);
        }
        foreach (DoorGate gate in GetComponentsInChildren<DoorGate>())
        {
            gate.DynamicUpdate(falling, x, z);
        }
    }

    IEnumerator Slide(Vector3 offset)
    {
        Vector3 start = transform.position;
        float timer = 0f;
        while (timer < moveTime)
        {
            timer += Time.deltaTime;
            transform.position = Vector3.Lerp(start, start + offset, timer / moveTime);
            yield return null;
        }
    }

    IEnumerator Fall()
    {
        foreach (Transform piece in transform)
        {
            piece.GetComponent<MeshRenderer>().material = activeMaterial;
        }
        MovePieces(true, 0, 0);

        float speed = 0f;
        while (transform.position.y > -20f)
        {
            speed += fallSpeed * Time.deltaTime;
            transform.position -= new Vector3(0f, speed * Time.deltaTime, 0f);
            yield return null;
        }
    }
}
