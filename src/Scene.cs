using cakeslice;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the Unity scene and its prefabs hold, with blank placeholder art, and fills
/// each public field as the scene does. UI rectangles are in screen pixels (800 x 600).
/// </summary>
public static class Scene
{
    /// <summary>
    /// The scene's toggles and input fields by label: the control, and what a new value calls.
    /// </summary>
    public static readonly Dictionary<string, (GameObject control, Action<string> changed)> settings =
        new Dictionary<string, (GameObject, Action<string>)>();

    /// <summary>
    /// Destroys the previous scene, builds this one and runs its first frame.
    /// </summary>
    public static void Load()
    {
        Engine.Load();
        settings.Clear();

        // Prefabs. A room is 2 x 1 x 2; its controllers float above it and in front of it.
        var room = Engine.Prefab(new GameObject("Room"));
        room.AddComponent<Room>();
        room.AddComponent<Outline>();
        room.AddComponent<MeshFilter>().mesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(2, 1, 2)) };
        room.AddComponent<BoxCollider>().size = new Vector3(2, 1, 2);
        room.AddComponent<MeshRenderer>();

        var hall = Engine.Prefab(new GameObject("Hall"));
        hall.AddComponent<Hallway>();
        var hallCollider = hall.AddComponent<BoxCollider>();
        hallCollider.center = new Vector3(0, 0, 0.5f);
        hallCollider.size = new Vector3(0.4f, 0.4f, 1);
        hall.AddComponent<MeshRenderer>();
        Resources.Add("Hall", hall);
        Resources.Add("Hall Controller", Controller<HallController>("Hall Controller"));
        Resources.Add("Rotate Controller", Controller<RotateController>("Rotate Controller"));
        var dummy = Engine.Prefab(new GameObject("Dummy Controller"));
        dummy.AddComponent<MeshRenderer>();
        Resources.Add("Dummy Controller", dummy);

        var cameras = new GameObject("Camera Manager").AddComponent<CameraManager>();
        cameras.topdownCamera = Camera("Top Down Camera", new Vector3(0, 20, 0), 90);
        cameras.freelookCamera = Camera("Free Look Camera", new Vector3(0, 14, -14), 45);
        new GameObject("EventSystem").AddComponent<EventSystem>();

        var build = new GameObject("Build Manager").AddComponent<BuildManager>();
        build.selectionBox = Rect("Selection Box", null, 0, 0, 0, 0);
        build.selectionBox.gameObject.SetActive(false);
        build.actionPanel = Rect("Action Panel", null, 760, 300, 80, 600);
        build.ItemActionButton = Engine.Prefab(Button("Item Action Button", null).gameObject);
        var preview = new GameObject("Preview Camera");
        preview.AddComponent<Rotation>().enabled = false;
        build.selectViewCamera = preview.transform;

        var ui = new GameObject("UI Manager").AddComponent<UIManager>();
        ui.pauseMenu = Rect("Pause Menu", null, 400, 300, 200, 150);
        ui.BuildUI = Rect("Build UI", null, 100, 50, 200, 100);
        var game = new GameObject("Game Manager").AddComponent<GameManager>();
        var topBar = Rect("Top Bar", null, 150, 580, 300, 40);

        Button("Pause", topBar).onClick.AddListener(ui.pauseControl);
        Button("Resume", ui.pauseMenu).onClick.AddListener(ui.unpause);
        Button("Exit", ui.pauseMenu).onClick.AddListener(game.ExitGame);
        var addRoom = Button("Add Room", ui.BuildUI);
        var item = addRoom.gameObject.AddComponent<ItemButton>();
        item.prefab = room;
        addRoom.onClick.AddListener(item.CreateItem);
        Setting("Snapping", ui.BuildUI, Toggle(BuildManager.toggleSnapping));
        Setting("Drag Increment", ui.BuildUI, build.setDragIncrement);
        Setting("Rotate Increment", ui.BuildUI, build.setRotateIncrement);
        Setting("Free View", topBar, Toggle(cameras.setFreeView));
        Setting("Build UI", topBar, Toggle(ui.toggleBuildUI));

        Engine.Step();
    }

    static GameObject Controller<T>(string name) where T : Controller, new()
    {
        var controller = Engine.Prefab(new GameObject(name));
        controller.AddComponent<T>();
        var collider = controller.AddComponent<CapsuleCollider>();
        collider.isTrigger = true;
        collider.radius = 0.3f;
        collider.height = 0.6f;
        controller.AddComponent<MeshRenderer>();
        return controller;
    }

    /// <summary>
    /// Orthographic, 20 units high, pitched down by the given angle.
    /// </summary>
    static Camera Camera(string name, Vector3 position, float pitch)
    {
        var camera = new GameObject(name);
        camera.transform.position = position;
        camera.transform.rotation = Quaternion.Euler(pitch, 0, 0);
        var component = camera.AddComponent<Camera>();
        component.orthographicSize = 10;
        return component;
    }

    static RectTransform Rect(string name, Transform parent, float x, float y, float width, float height)
    {
        var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        rect.SetParent(parent);
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    static Button Button(string label, Transform parent)
    {
        var button = Rect(label, parent, 0, 0, 0, 0).gameObject.AddComponent<Button>();
        Rect("Text", button.transform, 0, 0, 0, 0).gameObject.AddComponent<Text>().text = label;
        return button;
    }

    static void Setting(string label, Transform parent, Action<string> changed)
    {
        settings[label] = (Rect(label, parent, 0, 0, 0, 0).gameObject, changed);
    }

    static Action<string> Toggle(Action<bool> changed) =>
        value => changed(value == "on" ? true : value == "off" ? false : throw new FormatException("on or off"));
}
