/*
 * Forwards a move to the laser (type 0) or the turret (type 1), running its DynamicUpdate as a
 * coroutine on this object; other types do nothing.
 */
using UnityEngine;

public class DynamicMove : MonoBehaviour
{
    public LaserBlock laser;
    public Turret turret;
    public byte type;

    public void Trigger(bool falling, int x, int z)
    {
        switch (type)
        {
            case 0:
                StartCoroutine(laser.DynamicUpdate(falling, x, z));
                break;
            case 1:
                StartCoroutine(turret.DynamicUpdate(falling, x, z));
                break;
            default:
                break;

        }
    }  
}
