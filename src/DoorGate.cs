/*
 * A laser gate that subscribes to ButtonPlate events and reacts only to its own group. It writes
 * its state into the shared collision grid gameEvents.col, as 5 when active and 0 when not, and
 * shows or hides the indicator. SetUp parses args such as "3_t" and, one frame later, marks the
 * cells two and four columns right of x as 5. DynamicUpdate clears those cells, shifts the
 * position and repeats that deferred setup.
 */
using UnityEngine;

public class DoorGate : MonoBehaviour
{
    public GameObject LaserIndicator;

    private int x, z;
    private int group;
    public bool active;

    void Start()
    {
        ButtonPlate.events += Trigger;
    }

    private void OnDestroy()
    {
        ButtonPlate.events -= Trigger;
    }

    public void Trigger(int groupID, bool state)
    {
        if (groupID == group)
        {
            active = state;
            SetState(state);
        }
    }

    private void SetState(bool state)
    {
        // The gate's own cell is column x+3, between the two side cells set in Prepare.
        GlobalValues.MainValues.gameEvents.col[0, x + 3, z] = state ? (byte)5 : (byte)0;
        LaserIndicator.SetActive(state);
    }

    public void DynamicUpdate(bool falling, int x, int z)
    {
        GlobalValues.MainValues.gameEvents.col[0, this.x + 2, this.z] = 0;
        GlobalValues.MainValues.gameEvents.col[0, this.x + 4, this.z] = 0;
        SetState(false);
        this.x += x;
        this.z += z;
        StartCoroutine(Prepare());
    }


    System.Collections.IEnumerator Prepare()
    {
        yield return null;

        GlobalValues.MainValues.gameEvents.col[0, this.x + 2, this.z] = 5;
        GlobalValues.MainValues.gameEvents.col[0, this.x + 4, this.z] = 5;

        SetState(active);

    }

    public void SetUp(string args, int x, int z, TileGenerator tg)
    {
        this.x = x;
        this.z = z;

        string[] s = args.Split('_');
        this.group = int.Parse(s[0]);
        this.active = s[1].Equals("t");

        StartCoroutine(Prepare());
    }
}
