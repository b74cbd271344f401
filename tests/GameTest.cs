using System;
using System.IO;
using System.Linq;
using Common;
using TilesHop;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's StartScene with an empty persistent data folder, captures what
/// it prints, and drives it with the example's commands.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Output = new StringWriter();
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "beathop-" + Guid.NewGuid());
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Directory.CreateDirectory(Folder);
        Application.persistentDataPath = Folder;
        SessionInstance.Instance.SelectedTrack = -1;
        Console.SetOut(Output);
    }

    public void Dispose()
    {
        Engine.Unload();
        Console.SetOut(console);
        Directory.Delete(Folder, true);
        Assert.DoesNotContain("Exception", Output.ToString());
    }

    protected static void Run(params string[] lines)
    {
        foreach (var line in lines) Program.Run(line);
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    protected static string Text(string name) { return Find(name).GetComponent<TextMeshProUGUI>().text; }

    protected static T Get<T>() { return Engine.SceneObjects.Select(go => go.GetComponent<T>()).First(c => c != null); }

    protected DataSave Saves { get { return DataSaver.Instance.Load<DataSave>("/game_data_v3"); } }

    /// <summary>Answers the consent dialog and opens the menu.</summary>
    protected static void ToMenu()
    {
        Program.Start();
        if (Find("button_agree") != null) Run("click button_agree");
        Run("wait 0.1");
    }

    /// <summary>Plays the n-th opened row's track from the menu, up to the first beat.</summary>
    protected static SoundEngine StartTrack(int row)
    {
        Run("click ButtonPlay " + row, "wait 1.2", "tap 540");
        var sound = Get<SoundEngine>();
        while (sound.BeatCounter < 1) Engine.Frame();
        return sound;
    }

    /// <summary>Runs frames until the given beat, dragging the ball each frame over what lies
    /// at the next beat (tile, ball or star), offX from its middle.</summary>
    protected static void PlayUntil(int beat, float offX = 0)
    {
        var sound = Get<SoundEngine>();
        var settings = InstanceBox.Get<GameSettings>();
        while (sound.BeatCounter < beat && sound.IsPlaying)
        {
            float z = sound.BeatCounter * settings.PlatformSize;
            var next = Engine.SceneObjects.FirstOrDefault(go => go.activeInHierarchy && Math.Abs(go.transform.position.z - z) < 0.5f
                && (go.GetComponent<CollectableScript>() != null || go.GetComponent<DataTile>()?.Type == ZoneType.PERFECT));
            if (next != null) Engine.Drag(540 + (next.transform.position.x + offX) * 540 / (settings.MaxXAmplitude));
            Engine.Frame();
        }
    }
}
