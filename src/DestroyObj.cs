/*
 * Destroys its object once its z is no more than deletePos past progressPos's z, unless the game
 * is lost or won.
 */
using UnityEngine;

public class DestroyObj : MonoBehaviour
{
    public Transform progressPos;
    public float deletePos;

    private void Update()
    {
        if(transform.position.z - progressPos.position.z <= deletePos && !GlobalValues.MainValues.loose && !GlobalValues.MainValues.win)
        {
            Destroy(gameObject);
        }
    }
}
