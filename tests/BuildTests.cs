/*
 * Checks that the editor grid follows the camera: a camera moved to z 12.4 leaves the grid at z
 * 12.5.
 */
using UnityEngine;
using Xunit;

public class BuildTests
{
    [Fact]
    public void GridKeepsToTheEditorCamera()
    {
        Scene.Load(Scenes.Editor);
        Camera.main.transform.position = new Vector3(2, 10, 12.4f);
        Scene.Type("wait 0.05");
        Assert.Equal(12.5f, Scene.Get<GridAlign>().grid.position.z);
    }
}
