using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine's part, reading the player's input one command a line from
/// standard input and running the frames, until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Load();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null) Run(line);
    }

    /// <summary>
    /// Runs one command; a wrong line is reported and skipped.
    /// </summary>
    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "down" or "drag" or "up" or "move" when words.Length == 3
                && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y):
                Input.SetMouse(new Vector3(x, y, 0), words[0] is "down" or "drag");
                Engine.Step();
                return;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Input.PressKey(key);
                Engine.Step();
                return;
            case "wait" when words.Length == 2 && int.TryParse(words[1], out int frames):
                for (int i = 0; i < frames; i++) Engine.Step();
                return;
            case "click":
                // Only a button that is shown can be clicked.
                var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.GetComponentInChildren<Text>().text == string.Join(" ", words[1..]));
                if (button == null) break;
                button.onClick.Invoke();
                Engine.Step();
                return;
            case "set" when words.Length > 2
                && Scene.settings.TryGetValue(string.Join(" ", words[1..^1]), out var setting) && setting.control.activeInHierarchy:
                try
                {
                    setting.changed(words[^1]);
                }
                catch (FormatException)
                {
                    break;
                }
                Engine.Step();
                return;
            case "show" when words.Length == 1:
                Console.Write(Show());
                return;
        }
        Console.WriteLine("skipped, not a command or not shown now: " + line);
    }

    /// <summary>
    /// What the cameras would show.
    /// </summary>
    static string Show()
    {
        var text = new StringBuilder();
        var ui = UnityEngine.Object.FindObjectsOfType<UIManager>()[0];
        text.AppendLine("camera: " + Camera.main.gameObject.name + (Time.timeScale == 0 ? ", paused" : ", not paused")
            + (ui.BuildUI.gameObject.activeSelf ? ", build UI shown" : ", build UI hidden"));
        var rooms = UnityEngine.Object.FindObjectsOfType<Room>();
        for (int i = 0; i < rooms.Length; i++)
        {
            var room = rooms[i];
            bool editor = !room.GetComponent<cakeslice.Outline>().eraseRenderer;
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "room {0} at {1}, yaw {2:F1}, editor {3}, {4}",
                i + 1, room.transform.position, room.transform.rotation.eulerAngles.y, editor ? "shown" : "hidden",
                BuildManager.selection.Contains(room) ? "selected" : "not selected"));
            if (!editor) continue;
            foreach (Transform child in room.transform)
            {
                var controller = child.GetComponent<Controller>();
                if (controller == null) continue;
                var color = child.GetComponent<Renderer>().material.color;
                text.AppendLine("  " + controller.GetType().Name + " at " + child.position + ", " + (color.Equals(controller.highlightColor) ? "highlighted"
                    : color.Equals(controller.snappedColor) ? "snapped" : "normal"));
            }
        }
        foreach (var hall in UnityEngine.Object.FindObjectsOfType<Hallway>())
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "hall {0}, length {1:F2}",
                hall.from ? "from " + hall.from.transform.position + " to " + hall.to.transform.position : "being drawn",
                hall.transform.localScale.z));
        text.AppendLine("action panel: " + string.Join(", ", BuildManager.instance.actionPanel.Cast<Transform>()
            .Select(b => b.GetComponentInChildren<Text>().text)));
        var preview = BuildManager.instance.selectViewCamera;
        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "preview camera at {0}, turned {1:F1}",
            preview.position, preview.localRotation.eulerAngles.y));
        return text.ToString();
    }
}
