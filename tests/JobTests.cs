using System.Linq;
using cakeslice;
using UnityEngine;
using Xunit;

// The engine's state is static, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the game played through the scene and the start's commands.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Loads the scene afresh and runs the commands as typed.
    /// </summary>
    static void Play(params string[] lines)
    {
        // Snapping is static, so it would carry over from the test before.
        BuildManager.snapping = true;
        Scene.Load();
        foreach (var line in lines) Program.Run(line);
    }

    [Fact]
    public void AddRoomGivesARoomWithItsControllersHidden()
    {
        Play("click Add Room", "wait 1");

        var room = Assert.Single(BuildManager.selectables);
        var controllers = room.transform.Cast<Transform>().Select(t => t.GetComponent<Controller>()).ToList();
        Assert.Single(controllers.OfType<HallController>());
        Assert.Single(controllers.OfType<RotateController>());
        Assert.Equal(2, controllers.Count);
        Assert.True(room.GetComponent<Outline>().eraseRenderer);
        Assert.All(controllers, c => Assert.False(c.GetComponent<Renderer>().enabled));
    }
}
