/*
 * Checks the title scene's animations through typed waits and calls. Each test loads the title
 * scene fresh, then steps time with "wait" and reads values from the scene's components. These are
 * the letter wobble strength and fade, the staggered menu poses, the ball turning toward the
 * camera, and a hover highlight.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void LettersWobbleAndTheTitleFadesIn()
    {
        Scene.Load(Scenes.Title);
        var title = Scene.Get<TitleManager>();
        Vector2 start = new Vector2(-200, 300);
        // At load, the strength is 1 and the material's color is the start of the fade curve.
        Assert.Equal(1f, title.strength);
        Assert.Equal(title.fade.Evaluate(0f), title.titleMaterial.GetColor("_Color"));

        Scene.Type("wait 1.1");
        // After a second the strength follows the fall-off (10 at its start) above 7.5.
        Assert.InRange(title.strength, 15f, 17.5f);
        Scene.Type("wait 1.5");
        // After 2.6 seconds in total, the strength has settled at 7.5 and the fade has reached
        // white.
        Assert.Equal(7.5f, title.strength);
        Assert.Equal(Color.white, title.titleMaterial.GetColor("_Color"));
        Vector2 moved = title.letter[0].anchoredPosition;
        // The first letter has moved away from its start, but by no more than the 7.5 strength on
        // either axis.
        Assert.True(moved != start && Mathf.Abs(moved.x - start.x) <= 7.5f && Mathf.Abs(moved.y - start.y) <= 7.5f);
    }

    [Fact]
    public void MenuObjectsComeIntoTheirPoseInTurnAndReplay()
    {
        Scene.Load(Scenes.Title);
        var lean = Scene.Get<LeanControl>();
        // With both random ranges at zero, every pose target is fixed, so the distances below can
        // be compared.
        lean.randomRange = Vector3.zero;
        lean.randomRotationRange = Vector3.zero;
        Scene.Type("call LeanControl.repose true", "call LeanControl.reset true", "wait 1.3");
        // Staggered along the array: the second object is further into its move than the third.
        float second = Vector3.Distance(lean.objs[1].localPosition, new Vector3(0, -1.5f, 0)) / 1.5f;
        float third = Vector3.Distance(lean.objs[2].localPosition, new Vector3(0, -3, 0)) / 3f;
        Assert.True(second < third && third < 1f);

        Scene.Type("wait 1");
        // After 2.3 seconds in total, the second object has arrived at its pose.
        Assert.Equal(new Vector3(0, -1.5f, 0), lean.objs[1].localPosition);

        Scene.Type("call LeanControl.reset true", "wait 0.1");
        Assert.NotEqual(new Vector3(0, -1.5f, 0), lean.objs[1].localPosition);

        Scene.Type("call LeanControl.recordPose true");
        Vector3 held = lean.objs[1].localPosition;
        Scene.Type("wait 0.5");
        // After recordPose, the object holds its position while time passes.
        Assert.Equal(held, lean.objs[1].localPosition);
    }

    [Fact]
    public void BallTurnsToTheCameraByYawOnly()
    {
        Scene.Load(Scenes.Title);
        var view = Scene.Get<LockView>();
        view.view.position = new Vector3(10, 5, 0);
        Scene.Type("wait 0.05");
        Vector3 angles = view.transform.eulerAngles;
        // The camera sits 5 units above the ball, yet pitch and roll stay at 0. The camera lies
        // along +x, which the test expects as a yaw of 270 degrees.
        Assert.Equal(0f, angles.x, 3);
        Assert.Equal(0f, angles.z, 3);
        Assert.Equal(270f, angles.y, 2);
    }

    [Fact]
    public void HoverReachesItsEvent()
    {
        Scene.Load(Scenes.Title);
        var highlight = Scene.Named("Highlight").Single();
        Scene.Type("call UIHoverEvent.OnPointerEnter");
        Assert.True(highlight.activeSelf);
        Scene.Type("call UIHoverEvent.OnPointerExit");
        Assert.False(highlight.activeSelf);
    }
}
