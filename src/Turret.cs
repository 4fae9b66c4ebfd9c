/*
 * Places and runs a laser turret on the level grid. SetUp parses the argument string, then starts
 * two coroutines. Prepare scans cells in the facing direction, marking the beam's cells and
 * stopping at a blocker or at an opposite-facing turret to pair with. EnableAnim raises the head
 * when the ball comes near and makes the turret ready. Plate events reach Trigger, which calls
 * SetState. SetState forwards a paired turret's state to its partner, or shows a fixed 30-unit
 * beam for a lone turret, and writes the covered cells into gameEvents.col. DynamicUpdate shifts
 * the turret's grid cell by an offset and re-pairs or frees the partner.
 */
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Laser turret driven by pressure plates of one group. A turret facing an opposite-facing turret
/// links to it as front. The far end of the pair shows the beam, and cells in row 0 of
/// gameEvents.col are set while the beam is on.
/// </summary>
public class Turret : MonoBehaviour
{
    public float distance = 30f;

    public Transform laser;
    public Transform turretHead;

    public Turret front;

    public AudioSource sound;

    public bool popHead;

    public bool active;

    public bool ready;

    private bool obstructed;

    public bool inverse;

    /// <summary>
    /// One flag per cell the beam covers. The index matches gameEvents.col, which is levelVisuals'
    /// first index plus 2.
    /// </summary>
    private bool[] effector = new bool[11];

    private Coroutine anim;

    private TileGenerator tileGenerator;

    private GameEvents gameEvents;

    private int x;
    private int z;

    private int group;

    private float offSet;

    // Start is called before the first frame update
    void Start()
    {
        gameEvents = GlobalValues.MainValues.gameEvents;
        // Subscribes to the static plate event. OnDestroy unsubscribes so a destroyed turret is
        // not called again.
        ButtonPlate.events += Trigger;
    }

    void OnDestroy()
    {
        ButtonPlate.events -= Trigger;
    }

    
    /// <summary>
    /// Waits until ball z + offSet reaches the turret, then runs the head easing for 1.2 s. After
    /// 0.08 s the turret turns ready, applies its state and sets its own cell in col to 5.
    /// </summary>
    private IEnumerator EnableAnim()
    {
        DropEasing easing = new DropEasing(0.5f, 25f, 9f, 0.08f);

        float timer = 0f;

        while (GlobalValues.MainValues.ball.position.z + offSet < transform.position.z) yield return null;

        while (timer < 1.2f)
        {
            if (timer > 0.08f && !ready)
            {
                ready = true;
                SetState(active, false);
                gameEvents.col[0, x + 3, z] = 5;
            }

            timer += Time.deltaTime;

            // The easing result is inverted around 0.3. Where the easing gives 0 the head sits at
            // z 0.3, and where it gives 0.3 the head sits at 0.
            turretHead.transform.localPosition = new Vector3(0f, 0f, easing.GetAnimationEasing(0f, 0.3f, timer) * -1f + 0.3f);
            yield return null;
        }

        turretHead.transform.localPosition = new Vector3(0f, 0f, 0f);

    }

    /// <summary>
    /// x and z are offsets added to the stored cell. The old col cell is cleared and the beam's
    /// cells are switched off quietly (discrete) before the move. The new cell is marked 5 only at
    /// the very end.
    /// </summary>
    public IEnumerator DynamicUpdate(bool falling, int x, int z)
    {
        gameEvents.col[0, this.x + 3, this.z] = 0;
        SetState(false, false, true);
        this.x += x;
        this.z += z;

        if (falling)
        {
            // The new cell's Enemy slot is cleared for a falling turret. A falling turret returns
            // early below, so its col cell stays 0.
            tileGenerator.levelVisuals[this.x + 1, this.z].Enemy = null;
        }

        if (front != null)
        {
            // If both turrets are in the same dynamic group, they moved together. The pair stays
            // linked, and an active beam is only re-applied quietly.
            if (GetComponentInParent<ManagerDynamicGroups>() == front.GetComponentInParent<ManagerDynamicGroups>())
            {
                if (falling) yield break;

                if (active)
                {
                    SetState(active, false, true);
                }
            }
            else
            {
                // If the groups differ, the pair breaks. The partner forgets this turret, rescans
                // and re-applies its own state before this turret rescans.
                front.front = null;

                yield return StartCoroutine(front.Prepare(false));
                front.SetState(front.active, false);

                if (falling) yield break;

                StartCoroutine(Prepare(true));

                Vector3 lastPos = Vector3.zero;
                // Waits until the position is the same on two consecutive frames, so the new beam
                // length is measured after the move.
                while (lastPos != transform.position)
                {
                    lastPos = transform.position;
                    yield return null;
                }

                // discrete is true only when no new partner was found, which keeps the sound off.
                // Finding a partner lets the far end play it.
                SetState(active, false, front == null);
            }
        }
        else
        {
            if (falling) yield break;

            laser.gameObject.SetActive(false);
            StartCoroutine(Prepare(true));

            if (front != null)
            {
                Vector3 lastPos = Vector3.zero;
                while (lastPos != transform.position)
                {
                    lastPos = transform.position;
                    yield return null;
                }
            }
            yield return null;
            SetState(active, false, front == null);
        }

        yield return null;

        gameEvents.col[0, this.x + 3, this.z] = 5;
    }

    private IEnumerator DisableAnim()
    {
        DropEasing easing = new DropEasing(0.5f, 7f, 5f, 0.2f);

        float timer = 0f;

        while (timer < 1.2f)
        {
            timer += Time.deltaTime;

            turretHead.transform.localPosition = new Vector3(0f, 0f, easing.GetAnimationEasing(0f, 0.3f, timer));
            yield return null;
        }

        turretHead.transform.localPosition = new Vector3(0f, 0f, 0f);

    }

    private void Trigger(int groupID, bool state)
    {
        if(groupID != group)
        {
            return;
        }

        active = state;

        SetState(active, false);
    }

    public void SetState(bool state, bool linked = false, bool discrete = false)
    {
        // Until EnableAnim sets ready, or while something other than a partner blocks the path,
        // the beam stays hidden and col is left untouched.
        if(obstructed || !ready)
        {
            laser.gameObject.SetActive(false);
            return;
        }

        if(front != null)
        {
            distance = Vector3.Distance(transform.position, front.transform.position);
        }
        
        laser.localScale = new Vector3(1f, 1f, distance);

        // Switching off quietly clears the covered cells first, even when the call is then
        // forwarded to a partner.
        if (!state & discrete)
        {
            for (byte i = 0; i < effector.Length; i++)
            {
                if (effector[i])
                gameEvents.col[0, i, z] = state ? (byte)6 : (byte)0;
            }
        }

        if (front == null | linked )
        {
            if (linked)
            {
                // At the receiving end of a link, the beam needs both this turret's own active
                // flag and the forwarded state. Both plate groups must be on.
                state = active && state;
            }
            else
            {
                // A lone turret always draws 30 units, replacing the distance-based scale set
                // above.
                laser.localScale = new Vector3(1f, 1f, 30f);
            }

            laser.gameObject.SetActive(state);

            if (state && !discrete)
            {
                sound.Play();
            }

            for (byte i = 0; i < effector.Length; i++)
            {
                if (effector[i])
                    gameEvents.col[0, i, z] = state ? (byte)6 : (byte)0;
            }

            
        }
        else
        {
            laser.gameObject.SetActive(false);

            // Forwards only once both ends have finished the ready step of EnableAnim.
            if (front.ready && ready)
            {
                front.SetState(state, true, discrete);
            }
        }
        
    }

    public IEnumerator Prepare(bool moved = false)
    {
        // Yields once, so the scan reads levelVisuals as it stands on the next frame.
        yield return null;

        // Cleared on each scan so cells from an earlier position are dropped.
        effector = new bool[11];
        obstructed = false;

        // The turret's own levelVisuals index is this.x + 1. Inverse turrets scan toward higher x
        // and others toward lower x, starting at the neighbouring cell.
        int x = this.x + 1 + (inverse ? 1 : -1);

        while (true)
        {
            if (tileGenerator.levelVisuals[x, z].Enemy != null)
            {
                Turret t = tileGenerator.levelVisuals[x, z].Enemy.GetComponent<Turret>();
                if (t != null)
                {
                    // An opposite-facing turret becomes the partner. A turret facing the same way,
                    // or any other enemy, blocks the beam.
                    if (t.inverse == !inverse)
                    {
                        this.front = t;

                        distance = Vector3.Distance(transform.position, front.transform.position);

                        // The partner rescans only if it does not already point back here. Its
                        // rescan then finds this turret already linked, so the two do not keep
                        // re-preparing each other.
                        if (front.front != this) yield return StartCoroutine(front.Prepare());

                        break;
                    }
                    else
                    {
                        obstructed = true;
                        break;
                    }
                }
                else
                {
                    obstructed = true;
                    break;
                }
            }

            // Marks the scanned cell in col indexing (levelVisuals index + 2). A partner or
            // blocker cell is never marked, because the loop breaks before reaching this line.
            effector[x + 2] = true;

            // Reaching an edge also marks the two cells beyond it. For example, x = 0 marks
            // effector 0, 1 and 2.
            if (x <= 0)
            {
                effector[0] = true;
                effector[1] = true;

                break;
            }
            else if (x >= 6)
            {
                effector[9] = true;
                effector[10] = true;
                break;
            }
            else if (x < -30 || x > 30)
            {
                Debug.Log("Loop search limit reached!");
                break;
            }

            x += inverse ? 1 : -1;
        }

        if(front != null)
        {
            distance = Vector3.Distance(transform.position, front.transform.position);
        }
        
        laser.localScale = new Vector3(1f, 1f, distance);
    }

    public void SetUp(string args, int x, int z, TileGenerator tg)
    {
        //"rt_3_0.3"
        tileGenerator = tg;

        this.x = x;
        this.z = z;

        if(args.Length < 4 || !args.Contains("_"))
        {
            Debug.LogError("Enough arguments for Turret, Argument: " + args);
        }

        // Going by the example above: a first character 'i' mirrors the turret, a second character
        // 't' starts it active, then come the group number and the ball offset for EnableAnim. So
        // "rt_3_0.3" is an active, non-mirrored turret in group 3 that rises once the ball is
        // within 0.3 units of it.
        string[] arg = args.Split('_');

        group = int.Parse(arg[1]);

        inverse = arg[0][0].Equals('i');
        if (inverse) transform.localScale = new Vector3(-1f, 1f, 1f);

        active = arg[0][1].Equals('t');

        CultureInfo ci = (CultureInfo)CultureInfo.CurrentCulture.Clone();
        ci.NumberFormat.NumberDecimalSeparator = ".";

        offSet = float.Parse(arg[2], ci);

        // Both coroutines run side by side. The scan completes a frame later while the head waits
        // for the ball.
        StartCoroutine(Prepare());

        anim = StartCoroutine(EnableAnim());
    }
}
