using UnityEngine;

public class JumpPad : MonoBehaviour
{
    public AnimationCurve jumpAnimation;

    public GameObject part1;
    public GameObject part2;

    float progress;

    //Called by the player from the outside to trigger the effect
    public void Trigger()
    {
        // Enabling the component starts the Update animation from the curve's start.
        progress = 0;
        enabled = true;
    }

    private void Update()
    {
        // Progress runs at twice real time, so one unit of curve time lasts half a second.
        progress += Time.deltaTime * 2;

        Vector3 p = part1.transform.localPosition;
        p.z = jumpAnimation.Evaluate(progress);

        // part1 shows only while the curve is exactly zero, and part2 shows at every other value.
        part1.SetActive(p.z == 0);
        part2.SetActive(!(p.z == 0));

        part1.transform.localPosition = p;
        part2.transform.localPosition = p;
    }
}
