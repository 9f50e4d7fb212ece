using System.IO;
using System.Linq;
using cakeslice;
using UnityEngine;
using UnityEngine.UI;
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
        Run(lines);
    }

    static void Run(params string[] lines)
    {
        foreach (var line in lines) Program.Run(line);
    }

    /// <summary>
    /// The rooms in the order they were added. From the top-down camera a room at x, z lies at
    /// pixel 400 + 30x, 300 + 30z; its hall controller covers its centre.
    /// </summary>
    static Room[] Rooms() => Object.FindObjectsOfType<Room>();

    static Controller[] Controllers(Room room) =>
        room.transform.Cast<Transform>().Select(t => t.GetComponent<Controller>()).Where(c => c != null).ToArray();

    static bool EditorShown(Room room) => !room.GetComponent<Outline>().eraseRenderer;

    /// <summary>
    /// Two rooms, the first dragged from the origin to x = 4.
    /// </summary>
    static readonly string[] TwoRooms = { "click Add Room", "click Add Room", "down 421 300", "drag 541 300", "up 541 300" };

    [Fact]
    public void AddRoomGivesARoomWithItsControllersHidden()
    {
        Play("click Add Room", "wait 1");

        var room = Assert.Single(BuildManager.selectables);
        var controllers = room.transform.Cast<Transform>().Select(t => t.GetComponent<Controller>()).ToList();
        Assert.Single(controllers.OfType<HallController>());
        Assert.Single(controllers.OfType<RotateController>());
        Assert.Equal(2, controllers.Count);
        Assert.False(EditorShown(room));
        Assert.All(controllers, c => Assert.False(c.GetComponent<Renderer>().enabled));
    }

    [Fact]
    public void ClickingARoomSelectsItAlone()
    {
        Play(TwoRooms.Append("down 421 300").Append("up 421 300").ToArray());
        var (moved, clicked) = (Rooms()[0], Rooms()[1]);

        Assert.True(EditorShown(clicked));
        Assert.All(Controllers(clicked), c => Assert.True(c.GetComponent<Renderer>().enabled));
        Assert.False(EditorShown(moved));
        Assert.All(Controllers(moved), c => Assert.False(c.GetComponent<Renderer>().enabled));
        var button = Assert.Single(BuildManager.instance.actionPanel.Cast<Transform>());
        Assert.Equal("Destroy", button.GetComponentInChildren<Text>().text);
        var preview = BuildManager.instance.selectViewCamera;
        Assert.Same(clicked.transform, preview.parent);
        Assert.Equal(Vector3.zero, preview.localPosition);
        float turned = preview.localRotation.eulerAngles.y;
        Run("wait 10");
        Assert.Equal(turned + 6, preview.localRotation.eulerAngles.y, 2);
    }

    [Fact]
    public void ABoxSelectsTheRoomsWhoseCentresItHolds()
    {
        Play(TwoRooms.Concat(new[] { "down 350 250", "drag 450 350", "up 450 350" }).ToArray());
        var (first, second) = (Rooms()[0], Rooms()[1]);
        Assert.Equal(new[] { second }, BuildManager.selection);
        Assert.True(EditorShown(second));
        Assert.False(EditorShown(first));

        // A new box replaces the selection; a press over the action panel starts none.
        Run("down 480 250", "drag 560 350", "up 560 350", "down 760 250", "drag 300 100", "up 300 100");
        Assert.Equal(new[] { first }, BuildManager.selection);
        Assert.True(EditorShown(first));
        Assert.False(EditorShown(second));
    }

    [Fact]
    public void DraggingMovesInStepsAndMovesTheSelectionTogether()
    {
        Play("click Add Room", "set Drag Increment 0.5", "down 421 300", "drag 442 300", "up 442 300");
        var room = Rooms()[0];
        Assert.Equal(new Vector3(0.5f, 0, 0), room.transform.position);

        Run("set Drag Increment abc");
        Assert.Equal(0.5f, BuildManager.instance.dragIncrement);

        Run("click Add Room", "set Drag Increment 0", "down 300 200", "drag 500 400", "up 500 400",
            "down 436 300", "drag 466 330", "up 466 330");
        Assert.Equal(2, BuildManager.selection.Count);
        Assert.Equal(new Vector3(1, 0, 1), Rooms()[1].transform.position);
        Assert.Equal(new Vector3(1.5f, 0, 1), room.transform.position);
    }

    [Fact]
    public void FreeViewPicksAndDragsThroughTheFreeLookCamera()
    {
        Play("click Add Room", "set Free View on");
        var cameras = Object.FindObjectsOfType<CameraManager>()[0];
        Assert.Same(cameras.freelookCamera, Camera.main);
        Assert.False(cameras.topdownCamera.gameObject.activeSelf);

        // Up on a screen that looks down at 45 degrees is up and forward alike.
        Run("down 421 300", "drag 421 330", "up 421 330");
        Assert.True(Vector3.Distance(new Vector3(0, 0.7071f, 0.7071f), Rooms()[0].transform.position) < 1e-3f);

        Run("set Free View off");
        Assert.Same(cameras.topdownCamera, Camera.main);
    }

    [Fact]
    public void PauseStopsTimeAndBuildUIHidesAddRoom()
    {
        Play("click Add Room", "down 421 300", "up 421 300", "key Escape");
        var ui = Object.FindObjectsOfType<UIManager>()[0];
        var preview = BuildManager.instance.selectViewCamera;
        float turned = preview.localRotation.eulerAngles.y;
        Run("wait 5");
        Assert.Equal(0, Time.timeScale);
        Assert.True(ui.pauseMenu.gameObject.activeSelf);
        Assert.Equal(turned, preview.localRotation.eulerAngles.y);

        Run("key Escape");
        Assert.Equal(1, Time.timeScale);
        Run("click Pause");
        Assert.Equal(0, Time.timeScale);
        Run("click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(ui.pauseMenu.gameObject.activeSelf);

        Run("set Build UI off", "click Add Room");
        Assert.Single(Rooms());
        Run("set Build UI on", "click Add Room");
        Assert.Equal(2, Rooms().Length);
    }

    [Fact]
    public void ExitQuitsAndReadsNoMore()
    {
        BuildManager.snapping = true;
        System.Console.SetIn(new StringReader("click Exit\nclick Pause\nclick Exit\nclick Add Room\n"));
        Program.Main();
        Assert.True(Application.quitRequested);
        Assert.Empty(Rooms());
    }

    [Fact]
    public void ControllersLightUpUnderTheMouse()
    {
        Play("click Add Room", "down 421 300", "up 421 300", "move 400 300");
        var hall = Controllers(Rooms()[0]).OfType<HallController>().Single();
        Assert.Equal(hall.highlightColor, hall.GetComponent<Renderer>().material.color);
        Run("move 421 300");
        Assert.Equal(hall.normalColor, hall.GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void ARoomSnapsToItsNeighbourInLineAndLetsGo()
    {
        // The first room goes to (3, 0, 5); the second is grabbed 0.7 in front of its centre.
        Play("click Add Room", "click Add Room", "down 421 300", "drag 511 450", "up 511 450", "down 400 321", "drag 481 321");
        var (other, room) = (Rooms()[0], Rooms()[1]);
        Assert.Equal(other.transform.position.x, room.transform.position.x);
        Run("drag 499 321");
        Assert.Equal(other.transform.position.x, room.transform.position.x);
        Run("drag 508 321");
        Assert.Equal(3.6f, room.transform.position.x, 3);

        Run("drag 481 321", "set Snapping off");
        Assert.False(room.snapped);
        Run("drag 496 321");
        Assert.Equal(3.2f, room.transform.position.x, 3);

        // Snapped again and boxed with its neighbour, it is grabbed 0.8 right of its centre: a
        // pull of 0.3 keeps the snap.
        Run("set Snapping on", "drag 481 321", "up 481 321", "down 440 260", "drag 540 500", "up 540 500", "down 514 300", "drag 523 300");
        Assert.Equal(3, room.transform.position.x, 3);
    }

    [Fact]
    public void AHallJoinsTwoHallControllersAndFollowsTheRooms()
    {
        // The hall controller, grabbed 0.27 right of its centre, is dragged over in steps that
        // keep it under the mouse as it snaps, until its centre would lie on the target's.
        Play(TwoRooms.Concat(new[] { "down 408 300", "drag 498 300", "drag 503 300", "drag 509 300", "drag 528 300" }).ToArray());
        var (to, from) = (Rooms()[0], Rooms()[1]);
        var controller = Controllers(from).OfType<HallController>().Single();
        Assert.Equal(controller.snappedColor, controller.GetComponent<Renderer>().material.color);

        Run("up 528 300");
        var hall = Assert.Single(Object.FindObjectsOfType<Hallway>());
        Assert.Equal(new[] { hall }, from.halls);
        Assert.Equal(new[] { hall }, to.halls);
        Assert.Same(from, hall.from);
        Assert.Same(to, hall.to);
        Assert.Equal(4, hall.transform.localScale.z, 3);
        Assert.Equal(new Vector3(0, 1.3f, 0), controller.transform.position);

        // Let go at its place or elsewhere, a new hall is thrown away.
        Run("down 400 300", "up 400 300");
        Assert.Single(Object.FindObjectsOfType<Hallway>());
        Run("down 400 300", "drag 450 250", "up 450 250");
        Assert.Single(Object.FindObjectsOfType<Hallway>());
        Assert.Equal(new Vector3(0, 1.3f, 0), controller.transform.position);

        Run("down 541 300", "drag 541 360", "up 541 360");
        Assert.Equal(new Vector3(4, 0, 2), to.transform.position);
        Assert.Equal(System.MathF.Sqrt(20), hall.transform.localScale.z, 3);
    }

    [Fact]
    public void TheRotateControllerTurnsTheRoomInSteps()
    {
        // The rotate controller, 2.15 in front of the room, dragged to a heading of 47 degrees.
        Play("click Add Room", "down 400 364", "drag 448 344");
        var room = Rooms()[0];
        Assert.Equal(40, room.transform.rotation.eulerAngles.y, 2);
        Run("up 448 344");
        var rotate = Controllers(room).OfType<RotateController>().Single();
        Assert.Equal(room.transform.rotation * new Vector3(0, 1.3f, 2.15f), rotate.transform.position);

        Run("set Rotate Increment 0", "set Rotate Increment abc", "down 441 349", "drag 448 344");
        Assert.InRange(room.transform.rotation.eulerAngles.y, 47, 48);
    }

    [Fact]
    public void DestroyRemovesTheRoomItsControllersAndItsHalls()
    {
        Play(TwoRooms.Concat(new[] { "down 400 300", "drag 520 300", "up 520 300", "down 421 300", "up 421 300", "click Destroy" }).ToArray());
        var other = Assert.Single(Rooms());
        Assert.Same(other, Assert.Single(BuildManager.selectables));
        Assert.Empty(other.halls);
        Assert.Empty(Object.FindObjectsOfType<Hallway>());
        // The other room and its two controllers; the dummy is gone too.
        Assert.Equal(3, Object.FindObjectsOfType<MeshRenderer>().Length);
        Assert.True(BuildManager.instance.selectViewCamera);

        Run("down 541 300", "up 541 300");
        Assert.True(EditorShown(other));
    }
}
