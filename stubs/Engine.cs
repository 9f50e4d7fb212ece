// Stand-in for Unity's player loop and the engine services the scripts call: Input, Time, Debug,
// Application and Resources. Engine is host-side: the start loads the scene and runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// The scene's objects, in the order they were made; prefabs are kept out.
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroying = new List<GameObject>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static GameObject hover, pressed;

        /// Destroys every object of the previous scene and clears the engine's state.
        public static void Load()
        {
            while (objects.Count > 0)
            {
                destroying.AddRange(objects);
                DestroyNow();
            }
            touching.Clear();
            Physics.ignored.Clear();
            Resources.prefabs.Clear();
            hover = pressed = null;
            Input.SetMouse(Vector3.zero, false);
            Input.EndFrame();
            Application.quitRequested = false;
        }

        /// Keeps the object inactive and out of play, to be copied by Instantiate.
        public static GameObject Prefab(GameObject o)
        {
            o.prefab = true;
            foreach (var part in Tree(o)) objects.Remove(part);
            return o;
        }

        /// Runs one frame.
        public static void Step()
        {
            for (bool more = true; more;)
            {
                more = false;
                foreach (var b in Object.FindObjectsOfType<Behaviour>().Where(b => !b.started).ToList())
                {
                    if (!b.enabled || !b.gameObject.activeInHierarchy) continue;
                    b.started = more = true;
                    b.Send("Start");
                }
            }

            var colliders = Object.FindObjectsOfType<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && !Physics.ignored.Contains((a, b)) && a.Overlaps(b)) now.Add((a, b));
                }
            foreach (var (a, b) in now.Where(pair => !touching.Contains(pair)).ToList())
            {
                Send(a.gameObject, "OnTriggerEnter", b);
                Send(b.gameObject, "OnTriggerEnter", a);
            }
            touching = now;

            var camera = Camera.main;
            var picked = camera ? Physics.Pick(camera.ScreenPointToRay(Input.mousePosition)) : null;
            var over = picked ? picked.gameObject : null;
            if (over != hover)
            {
                if (hover) Send(hover, "OnMouseExit");
                if (over) Send(over, "OnMouseEnter");
                hover = over;
            }
            if (Input.GetMouseButtonDown(0))
            {
                pressed = over;
                if (pressed) Send(pressed, "OnMouseDown");
            }
            else if (Input.GetMouseButton(0) && pressed) Send(pressed, "OnMouseDrag");
            if (Input.GetMouseButtonUp(0) && pressed) Send(pressed, "OnMouseUp");

            foreach (var b in Object.FindObjectsOfType<Behaviour>().Where(b => b.started).ToList())
                if (b.enabled && b.gameObject.activeInHierarchy) b.Send("Update");

            DestroyNow();
            Input.EndFrame();
        }

        static void DestroyNow()
        {
            while (destroying.Count > 0)
            {
                var o = destroying[0];
                destroying.RemoveAt(0);
                Destroy(o);
            }
        }

        /// OnDisable and OnDestroy, then the children still attached.
        static void Destroy(GameObject o)
        {
            if (o.destroyed) return;
            if (o.activeInHierarchy) Send(o, "OnDisable");
            Send(o, "OnDestroy");
            foreach (Transform child in o.transform) Destroy(child.gameObject);
            o.destroyed = o.transform.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
            o.transform.parent?.children.Remove(o.transform);
            objects.Remove(o);
        }

        internal static GameObject Copy(GameObject original, Transform parent, Vector3? position = null, Quaternion? rotation = null)
        {
            var copy = CopyTree(original, parent);
            copy.active = true;
            copy.name = original.name + "(Clone)";
            if (position != null)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            foreach (var o in Tree(copy).Where(o => o.activeInHierarchy).ToList()) Send(o, "OnEnable");
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent)
        {
            var copy = (GameObject)original.Clone();
            copy.prefab = false;
            copy.components = new List<Component>();
            copy.transform = (Transform)original.transform.Clone();
            copy.transform.gameObject = copy;
            copy.transform.transform = copy.transform;
            copy.transform.children = new List<Transform>();
            copy.transform.SetParent(parent, false);
            objects.Add(copy);
            foreach (var component in original.components)
            {
                var c = (Component)component.Clone();
                c.gameObject = copy;
                c.transform = copy.transform;
                c.Copied();
                copy.components.Add(c);
            }
            foreach (var child in original.transform.children) CopyTree(child.gameObject, copy.transform);
            return copy;
        }

        /// The object and all below it.
        internal static IEnumerable<GameObject> Tree(GameObject o) =>
            new[] { o }.Concat(o.transform.children.SelectMany(c => Tree(c.gameObject)));

        internal static void Send(GameObject o, string message, params object[] args)
        {
            foreach (var c in o.components.ToList()) c.Send(message, args);
        }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        static bool held, down, up;
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        /// Host side: the pointer in screen pixels and the left button for the next frame.
        public static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            down = pressed && !held;
            up = held && !pressed;
            held = pressed;
        }

        /// Host side: a key pressed in the next frame.
        public static void PressKey(KeyCode key) => keys.Add(key);

        internal static void EndFrame()
        {
            down = up = false;
            keys.Clear();
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// Each frame lasts a fixed 0.02 s of game time.
        public static float deltaTime => 0.02f * timeScale;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        /// Host side: set by Quit, read by the start to end.
        public static bool quitRequested { get; internal set; }
        public static void Quit() => quitRequested = true;
    }

    public static class Resources
    {
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        public static Object Load(string path) => prefabs.TryGetValue(path, out var prefab) ? prefab : null;

        /// Host side: files a prefab under a name.
        public static void Add(string path, GameObject prefab) => prefabs[path] = Engine.Prefab(prefab);
    }
}
