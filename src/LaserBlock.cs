/*
 * Runs a block that fires laser beams left, right and forward at the nearest block of the same
 * kind on the tile grid, and writes the cells each beam crosses into the shared gameEvents.col
 * grid. SetUp reads the settings for each side and starts Prepare, which scans levelVisuals for
 * neighbours, flags the empty cells between them, and lights or clears the beams. ButtonPlate
 * events switch sides through the SetState methods. DynamicUpdate detaches a block that moves,
 * waits for it to settle, then runs Prepare again on it and its former neighbours.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserBlock : MonoBehaviour
{
    /// <summary>
    /// A, B and C show for the left, right and front sides when that side is not alt; D, E and F
    /// show when it is.
    /// </summary>
    public GameObject laserA;
    public GameObject laserB;
    public GameObject laserC;

    public GameObject laserD;
    public GameObject laserE;
    public GameObject laserF;
    
    public GameObject laserLeft;
    public GameObject laserRight;
    public GameObject laserFront;

    /// <summary>
    /// Nearest blocks found by Prepare. back is set either by the block behind when it finds this
    /// one as its front, or by this block's own rearward scan.
    /// </summary>
    public LaserBlock front;
    public LaserBlock left;
    public LaserBlock right;
    public LaserBlock back;

    /// <summary>
    /// A side beam lights only if this flag equals the neighbour's facing alt flag. SetUp sets it
    /// true for any second flag character other than 'a'.
    /// </summary>
    public bool altLeft;
    public bool altRight;
    public bool altFront;

    public bool activeLeft;
    public bool activeRight;
    public bool activeFront;

    /// <summary>
    /// Compared with the group IDs raised by ButtonPlate.events. Sides sharing an ID all switch
    /// together.
    /// </summary>
    public int groupLeft;
    public int groupRight;
    public int groupFront;

    /// <summary>
    /// These flag the empty cells between this block and its neighbour: by levelVisuals column for
    /// the x arrays, and by rows ahead for yEffector (index 0 is the row just in front). These are
    /// the gameEvents.col cells written when a beam turns on or off.
    /// </summary>
    bool[] xEffector = new bool[7];
    bool[] xnEffector = new bool[7];
    bool[] yEffector = new bool[3];

    /// <summary>
    /// The block sits at levelVisuals[x + 1, z] and at column x + 3 of gameEvents.col, so
    /// levelVisuals column c maps to col column c + 2.
    /// </summary>
    int x;
    int z;

    TileGenerator tileGenerator;

    private void Start()
    {
        // ButtonPlate.events is static, so the matching unsubscribe in OnDestroy keeps destroyed
        // blocks from being called.
        ButtonPlate.events += Trigger;
    }

    private void OnDestroy()
    {
        ButtonPlate.events -= Trigger;
    }

    private void Trigger(int groupID, bool state)
    {
        // Each side is checked on its own, so one event can switch several sides.
        if (groupID == groupLeft)
        {
            activeLeft = state;
            SetStateLeft(activeLeft);
        }
        if (groupID == groupRight)
        {
            activeRight = state;
            SetStateRight(activeRight);
        }
        if (groupID == groupFront)
        {
            activeFront = state;
            SetStateFront(activeFront);
        }
    }

    public void SetStateLeft(bool state)
    {
        if (!state)
        {
            laserLeft.SetActive(false);
            //Damaging behind itself.
            for (int i = 0; i < xEffector.Length; i++)
            {
                if (xEffector[i])
                    GlobalValues.MainValues.gameEvents.col[0, i + 2, z] = 0;
            }
        }

        // Turning a side off also hides the neighbour's facing laser, so the shared beam
        // disappears whichever of the two was showing it.
        if (left != null)
        {
            if (!state)
            {
                left.laserRight.SetActive(state);
            }
            else
            {

                // The beam to the left is drawn by the neighbour's laserRight, stretched to the
                // distance between the blocks. Requiring both facing lasers to be off keeps the
                // beam from being shown twice.
                if (left.activeRight && !left.laserRight.active && !laserLeft.active && altLeft == left.altRight)
                { 
                    left.laserRight.SetActive(true);
                    left.laserRight.transform.localScale = new Vector3(1, 1, Vector3.Distance(transform.position, left.transform.position));
                    for (int i = 0; i < xEffector.Length; i++)
                    {
                        if (xEffector[i])
                            GlobalValues.MainValues.gameEvents.col[0, i + 2, z] = 6;
                    }
                }
            }
        }
    }

    public void SetStateRight(bool state)
    {
        if (!state)
        {
            laserRight.SetActive(false);
            //Damaging behind itself.
            for (int i = 0; i < xnEffector.Length; i++)
            {
                if (xnEffector[i])
                    GlobalValues.MainValues.gameEvents.col[0, i + 2, z] = 0;
            }
        }

        if (right != null)
        {
            if (!state)
            {
                right.laserLeft.SetActive(state);
            }
            else
            {
                if (right.activeLeft && !right.laserLeft.active && !laserRight.active && altRight == right.altLeft)
                {
                    right.laserLeft.SetActive(true);
                    right.laserLeft.transform.localScale = new Vector3(1, 1, Vector3.Distance(transform.position, right.transform.position));
                    for (int i = 0; i < xnEffector.Length; i++)
                    {
                        if (xnEffector[i])
                            GlobalValues.MainValues.gameEvents.col[0, i + 2, z] = 6;
                    }
                }
            }
        }
    }

    public void SetStateFront(bool state)
    {
        if (front != null)
        {
            // Unlike the side beams, the front beam is always drawn by this block's own
            // laserFront. Without a front neighbour nothing happens in either state.
            laserFront.SetActive(state);
            laserFront.transform.localScale = new Vector3(1, 1, Vector3.Distance(transform.position, front.transform.position));
            // Example: with z = 5 and yEffector {true, true, false}, rows 4 and 3 of col column x
            // + 3 are written.
            for (int i = 0; i < yEffector.Length; i++)
            {
                if (yEffector[i])
                {
                    if (state)
                        GlobalValues.MainValues.gameEvents.col[0, x + 3, z - (i + 1)] = 6;
                    else
                        GlobalValues.MainValues.gameEvents.col[0, x + 3, z - (i + 1)] = 0;
                }
            }
        }
    }

    public IEnumerator Prepare(bool update = false)
    {
        // Yields one frame first, so levelVisuals is read as it stands on the next frame rather
        // than when Prepare was started.
        yield return null;
        //Finding left to right neighbours.
        xEffector = new bool[7];

        // Walks left from the cell beside the block, over at most four cells, and stops at the
        // first occupied cell; only a LaserBlock there becomes left. Cells passed over are
        // flagged, the occupied one is not. Example: x = 4 with a block at column 2 flags columns
        // 4 and 3, then sets left.
        for (int xAxis = x, chain = 0; xAxis >= 0 && chain < 4; xAxis--)
        {
            chain++;
            if (tileGenerator.levelVisuals[xAxis, z].Enemy != null)
            {
                if (tileGenerator.levelVisuals[xAxis, z].Enemy.GetComponent<LaserBlock>() != null)
                {
                    left = tileGenerator.levelVisuals[xAxis, z].Enemy.GetComponent<LaserBlock>();

                    // The neighbour is prepared again and awaited first. Passing false keeps it
                    // from recursing back into this block.
                    if (update)
                    {
                        yield return StartCoroutine(left.Prepare(false));
                    }
                    break;
                }
                else
                {
                    break;
                }
            }
            xEffector[xAxis] = true;
        }

        xnEffector = new bool[7];

        // Mirrors the left scan, starting at the cell right of the block and stopping at column 6.
        for (int xAxis = x + 2, chain = 0; xAxis <= 6 && chain < 4; xAxis++)
        {
            chain++;
            if (tileGenerator.levelVisuals[xAxis, z].Enemy != null)
            {
                if (tileGenerator.levelVisuals[xAxis, z].Enemy.GetComponent<LaserBlock>() != null)
                {
                    right = tileGenerator.levelVisuals[xAxis, z].Enemy.GetComponent<LaserBlock>();

                    if (update)
                    {
                        yield return StartCoroutine(right.Prepare(false));
                    }
                    break;
                }
                else
                    break;
            }
            xnEffector[xAxis] = true;
        }

        yEffector = new bool[3];

        // Scans rows ahead (decreasing z) in the block's column x + 1. Four rows are searched, but
        // only the first three empty ones are flagged.
        for (int yAxis = z - 1, chain = 0; yAxis >= 0 && chain < 4; yAxis--)
        {
            chain++;
            if (tileGenerator.levelVisuals[x + 1, yAxis].Enemy != null)
            {
                if (tileGenerator.levelVisuals[x + 1, yAxis].Enemy.GetComponent<LaserBlock>() != null)
                {
                    front = tileGenerator.levelVisuals[x + 1, yAxis].Enemy.GetComponent<LaserBlock>();
                    // Linking back lets the front block turn this block's front beam off when it
                    // moves, in DynamicUpdate.
                    front.back = this;
                }
                break;
            }
            if (z - yAxis - 1 < 3)
                yEffector[z - yAxis - 1] = true;
        }
        // Looks behind for a block that could have this one as its front, and prepares it again so
        // it relinks.
        for (int yAxis = z + 1, chain = 0; yAxis < tileGenerator.levelVisuals.GetLength(1) && chain < 4; yAxis++)
        {
            chain++;
            if (tileGenerator.levelVisuals[x + 1, yAxis].Enemy != null)
            {
                if (tileGenerator.levelVisuals[x + 1, yAxis].Enemy.GetComponent<LaserBlock>() != null)
                {
                    back = tileGenerator.levelVisuals[x + 1, yAxis].Enemy.GetComponent<LaserBlock>();

                    StartCoroutine(back.Prepare());
                }
                break;
            }
        }

        // A beam only lights when this side and the neighbour's facing side agree. Otherwise the
        // neighbour's facing side is switched off.
        if (activeLeft && left != null)
        {
            left.laserRight.transform.localScale = new Vector3(1, 1, Vector3.Distance(transform.position, left.transform.position));
            if (left.activeRight && !left.laserRight.active && !laserLeft.active && altLeft == left.altRight)
            {
                left.laserRight.SetActive(true);
                for (int i = 0; i < xEffector.Length; i++)
                {
                    if (xEffector[i])
                        GlobalValues.MainValues.gameEvents.col[0, i + 2, z] = 6;
                }
            } else if (altLeft != left.altRight || !left.activeRight)
            {
                // On the neighbour this hides its laserRight and clears its flagged cells. If its
                // right link is set, it also hides that block's laserLeft.
                left.SetStateRight(false);
            }
        }

        if (activeRight && right != null)
        {
            right.laserLeft.transform.localScale = new Vector3(1, 1, Vector3.Distance(transform.position, right.transform.position));
            if (right.activeLeft && !right.laserLeft.active && !laserRight.active && altRight == right.altLeft)
            {
                right.laserLeft.SetActive(true);
                for (int i = 0; i < xnEffector.Length; i++)
                {
                    if (xnEffector[i])
                        GlobalValues.MainValues.gameEvents.col[0, i + 2, z] = 6;
                }
            }
            else if (altRight != right.altLeft || !right.activeLeft)
            {
                right.SetStateLeft(false);
            }
        }

        // The front beam needs no agreement from the front block: activeFront and a found front
        // alone decide it.
        if (activeFront && front != null)
        {
            laserFront.SetActive(true);
            laserFront.transform.localScale = new Vector3(1, 1, Vector3.Distance(transform.position, front.transform.position));
            for (int i = 0; i < yEffector.Length; i++)
            {
                if (yEffector[i])
                    GlobalValues.MainValues.gameEvents.col[0, x + 3, z - (i + 1)] = 6;
            }
        }
        else
        {
            if (front != null)
                SetStateFront(false);
        }

        // DynamicUpdate clears this mark before the block moves.
        GlobalValues.MainValues.gameEvents.col[0, x + 3, z] = 5;
    }

    public IEnumerator DynamicUpdate(bool falling, int x, int z)
    {
        // Clearing runs before x and z are shifted, because this write and the SetState calls use
        // the old coordinates to find the cells to zero.
        GlobalValues.MainValues.gameEvents.col[0, this.x + 3, this.z] = 0;
        SetStateLeft(false);
        SetStateRight(false);
        SetStateFront(false);
        // The parameters are offsets added to the stored position, not a new position.
        this.x += x;
        this.z += z;

        //This is to prevent recursive updates.
        if (!falling)
        {
            //Update neighbours.
            if (left != null)
            {
                left.SetStateRight(false);
                left.right = null;
            }
            if (right != null)
            {
                right.SetStateLeft(false);
                right.left = null;
            }
            if (back != null)
            {
                back.SetStateFront(false);
                back.front = null;
            }
            //Wait until falling is done.
            Vector3 lastPos = Vector3.zero;
            // lastPos starts at zero, so the loop waits at least one frame unless the block sits
            // at the origin. It exits on the first frame the position did not change.
            while (lastPos != transform.position)
            {
                lastPos = transform.position;
                yield return null;
            }
            //Update neighbours.
            //After done falling do update again.
            if (left != null)
            {
                // These coroutines run on this component, so they stop if it is disabled or
                // destroyed. Because Prepare yields a frame first, the links cleared below are
                // already null when the scans run.
                StartCoroutine(left.Prepare(false));
            }
            if (right != null)
            {
                StartCoroutine(right.Prepare(false));
            }
            if (front != null)
            {
                StartCoroutine(front.Prepare(false));
            }
            if (back != null)
            {
                StartCoroutine(back.Prepare(false));
            }

            left = null;
            right = null;
            front = null;
            back = null;

            // update is true so that newly found side neighbours are prepared again and can relink
            // to this block.
            StartCoroutine(Prepare(true));
            yield return null;
        }
    }

    public void SetUp(string args, int x, int z, TileGenerator tg)
    {
        this.x = x;
        this.z = z;
        tileGenerator = tg;

        // args holds three "group_flags" parts separated by '/', for left, right and front. A
        // first flag 't' means active, and a second flag 'a' means not alt. Example:
        // "2_ta/3_fb/0_tx" gives left group 2 active and not alt, right group 3 inactive and alt,
        // front group 0 active and alt. Every part needs a '_', and each set of flags needs two
        // characters.
        string[] p = args.Split('/');
        groupLeft = int.Parse(p[0].Split('_')[0]);
        groupRight = int.Parse(p[1].Split('_')[0]);
        groupFront = int.Parse(p[2].Split('_')[0]);

        string[] c = new string[p.Length];
        for (int i = 0; i < p.Length; i++)
        {
            c[i] = p[i].Split('_')[1];
        }

        activeLeft = c[0][0].Equals('t');
        altLeft = !c[0][1].Equals('a');

        activeRight = c[1][0].Equals('t');
        altRight = !c[1][1].Equals('a');

        activeFront = c[2][0].Equals('t');
        altFront = !c[2][1].Equals('a');

        //Setting up visuals.

        laserA.SetActive(!altLeft);
        laserB.SetActive(!altRight);
        laserC.SetActive(!altFront);
        laserD.SetActive(altLeft);
        laserE.SetActive(altRight);
        laserF.SetActive(altFront);

        // Left and right neighbours found here are not prepared again, since update is false.
        StartCoroutine(Prepare());
    }
}
