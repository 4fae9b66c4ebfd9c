using UnityEngine;

/// <summary>
/// A pressure plate. SetUp reads "<group>_<t|f>", as DoorGate.SetUp does. When the ball reaches
/// its cell it raises events once, with its group and that state; the turrets, laser blocks and
/// gates of the group listen.
/// </summary>
public class ButtonPlate : MonoBehaviour
{
    public static System.Action<int, bool> events;

    private int group;
    private bool state;
    private bool pressed;

    public void SetUp(string args)
    {
        string[] s = args.Split('_');
        group = int.Parse(s[0]);
        state = s[1].Equals("t");
    }

    void Update()
    {
        Vector3 ball = GlobalValues.MainValues.ball.position;
        // The ball is on the plate's lane and within half a row of it.
        if (pressed || Mathf.RoundToInt(ball.x) != Mathf.RoundToInt(transform.position.x) || Mathf.Abs(ball.z - transform.position.z) > 0.5f)
        {
            return;
        }

        pressed = true;
        if (events != null)
        {
            events(group, state);
        }
    }
}
