// The start: does the engine's part on the stand-ins of stubs/. Builds the scenes, starts in
// StartScene and reads one command a line from standard input:
//   wait S | tap X | drag X | click NAME [N] | key space | look
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null) Run(line);
        Engine.Unload();
    }

    public static void Start()
    {
        Scenes.SetUp();
        Engine.LoadScene("StartScene");
        Engine.Frame();
    }

    /// <summary>Runs one command; input is followed by one frame, so the game sees it.</summary>
    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        Console.WriteLine("> " + line.Trim());
        switch (words[0])
        {
            case "wait":
                int frames = (int)Math.Round(float.Parse(words[1]) * (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
                for (int i = 0; i < frames; i++) Engine.Frame();
                return;
            case "tap":
                Engine.PointerDown(float.Parse(words[1]));
                Engine.PointerUp(float.Parse(words[1]));
                break;
            case "drag":
                Engine.BeginDrag(float.Parse(words[1]));
                Engine.Drag(float.Parse(words[1]));
                break;
            case "click":
                var button = Engine.SceneObjects.Where(go => go.activeInHierarchy && go.name == words[1])
                    .Select(go => go.GetComponent<Button>()).Where(b => b != null)
                    .ElementAtOrDefault(words.Length > 2 ? int.Parse(words[2]) : 0);
                if (button == null)
                {
                    Console.WriteLine("no such button");
                    return;
                }
                button.onClick.Invoke();
                break;
            case "key":
                Engine.PressKey(Enum.Parse<KeyCode>(words[1], true));
                break;
            case "look":
                foreach (var go in Engine.SceneObjects.Where(go => go.activeInHierarchy))
                {
                    var text = go.GetComponent<TextMeshProUGUI>();
                    if (text != null) Console.WriteLine(go.name + ": " + text.text);
                    if (go.GetComponent<Collider>() != null) Console.WriteLine(go.name + " " + go.transform.position);
                }
                return;
            default:
                Console.WriteLine("commands: wait S | tap X | drag X | click NAME [N] | key space | look");
                return;
        }
        Engine.Frame();
    }
}
