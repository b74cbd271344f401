// The engine's part: makes the assets, prefabs and the three scenes in code, as the Unity
// editor would have saved them. No game logic of its own.
using System;
using System.Collections.Generic;
using Common;
using TMPro;
using TilesHop;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Samples per second for every generated tone, so a 24-second track clip holds 24 × 8000 =
    /// 192000 samples.
    /// </summary>
    private const int SampleRate = 8000;
    /// <summary>
    /// Set on the first call, so any later SetUp returns before making or registering anything
    /// again.
    /// </summary>
    private static bool isSetUp;
    /// <summary>
    /// The four shared ScriptableObjects: settings, content, session data and pool. Each scene's
    /// StarterScene gets a new list holding them, not this list.
    /// </summary>
    private static List<ScriptableObject> assets;
    /// <summary>
    /// Filled by MakePrefabs and read later by the scene builders, which attach these prefabs to
    /// controllers and spawners.
    /// </summary>
    private static GameObject tilePrefab, ballPrefab, starPrefab, trackPointPrefab, columnPrefab, menuItemPrefab, menuBottomPrefab;

    /// <summary>Makes the assets and prefabs and registers the scenes, once a process.</summary>
    public static void SetUp()
    {
        if (isSetUp) return;
        isSetUp = true;

        var settings = ScriptableObject.CreateInstance<GameSettings>();
        // A single arc: 0 at the start of a jump, 1 halfway, back to 0 at the end.
        settings.JumpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        var content = ScriptableObject.CreateInstance<ContentPack>();
        // Arguments in order are index, name, BPM, clip seconds, map string, stars required,
        // ad-locked and has perfect clip. For example, Night Drive has an empty map and gets no
        // perfect-line clip.
        content.Tracks = new List<TrackData>
        {
            Track(0, "Sunrise Hop", 120, 24, "8-4,20-3", 0, false, true),
            Track(1, "Night Drive", 100, 20, "", 0, false, false),
            Track(2, "Star Gate", 128, 30, "10-2", 2, false, true),
            Track(3, "Bonus Beat", 110, 40, "6-3", 0, true, true),
        };
        assets = new List<ScriptableObject> { settings, content, ScriptableObject.CreateInstance<DataGameSession>(), ScriptableObject.CreateInstance<Pool>() };
        // The mixer goes in as a named resource rather than into assets. PitchValue starts at 1
        // and LowpassFreq at 22000.
        Engine.AddResource("AudioMixer", new AudioMixer(new[] { "Master", "Pitch Group" },
            new Dictionary<string, float> { { "PitchValue", 1 }, { "LowpassFreq", 22000 } }));

        // Prefabs are built before the scenes are registered, because every scene builder reads
        // the prefab fields.
        MakePrefabs();
        Engine.AddScene("StartScene", StartScene);
        Engine.AddScene("MenuScene", MenuScene);
        Engine.AddScene("GameScene", GameScene);
    }

    private static TrackData Track(int index, string name, int bpm, float seconds, string map, int stars, bool isAds, bool hasPerfectClip)
    {
        // Each track gets a 440 Hz main clip for its full length and a 0.3 s bell at 1320 Hz. It
        // also gets an 880 Hz perfect-line clip of the same length, or null when hasPerfectClip is
        // false.
        return new TrackData
        {
            Index = index, Name = name, BPM = bpm, MainThemeMapString = map, StarsCondition = stars, IsAdsTrack = isAds,
            MainThemClip = Tone(name, seconds, 440),
            PerfectLineClip = hasPerfectClip ? Tone(name + " perfect", seconds, 880) : null,
            CirclesOneShoot = Tone(name + " bell", 0.3f, 1320),
        };
    }

    /// <summary>A placeholder clip: a plain tone of fixed pitch.</summary>
    private static AudioClip Tone(string name, float seconds, float hz)
    {
        // Truncates to whole samples, so the 0.3 s bell gives 0.3 × 8000 = 2400 samples.
        int count = (int)(seconds * SampleRate);
        var data = new float[count];
        // A sine at half amplitude. At 440 Hz one cycle spans 8000 / 440 ≈ 18.2 samples.
        for (int i = 0; i < count; i++) data[i] = 0.5f * (float)Math.Sin(2 * Math.PI * hz * i / SampleRate);
        var clip = AudioClip.Create(name, count, 1, SampleRate, false);
        clip.SetData(data, 0);
        return clip;
    }

    private static void MakePrefabs()
    {
        tilePrefab = Make("Tile");
        var tile = tilePrefab.AddComponent<TileScript>();
        // The effect starts inactive under the tile prefab.
        tile.FX_OnPerfectHit = Make("FX_OnPerfectHit", tilePrefab.transform, false);
        // Zone parents itself to tilePrefab, so both zone calls must come after tilePrefab is
        // assigned. Both zones sit at the tile's origin: the normal zone is 1.2 wide and the
        // perfect zone 0.3 wide.
        Zone("Zone", ZoneType.NORMAL, 1.2f);
        Zone("PerfectZone", ZoneType.PERFECT, 0.3f);

        ballPrefab = Collectable("Ball", CollectableType.BALL);
        starPrefab = Collectable("Star", CollectableType.STAR);

        trackPointPrefab = Make("TrackPoint");
        // The label is a child object whose text starts empty.
        trackPointPrefab.AddComponent<TrackPointScript>().Text = Text("TrackPoint", "", trackPointPrefab.transform);
        columnPrefab = Make("Column");

        menuItemPrefab = Make("MenuItem");
        var item = menuItemPrefab.AddComponent<MenuItemScript>();
        item.TextName = Text("TextName", "", menuItemPrefab.transform);
        item.LayoutOpenedTrack = Make("LayoutOpenedTrack", menuItemPrefab.transform);
        // Three separate star objects, all inactive, under the opened-track layout.
        item.Stars = new[] { Star(item.LayoutOpenedTrack), Star(item.LayoutOpenedTrack), Star(item.LayoutOpenedTrack) };
        item.TextScore = Text("TextScore", "", item.LayoutOpenedTrack.transform);
        // The play button lives in the opened layout and calls this prefab item's OnClickPlay.
        Button("ButtonPlay", "Play", item.LayoutOpenedTrack.transform, item.OnClickPlay);
        item.LayoutLockedTrack = Make("LayoutLockedTrack", menuItemPrefab.transform);
        item.TextRequire = Text("TextRequire", "", item.LayoutLockedTrack.transform);
        item.LayoutAdsLockedTrack = Make("LayoutAdsLockedTrack", menuItemPrefab.transform);
        Button("ButtonWatchAds", "Watch ad to open", item.LayoutAdsLockedTrack.transform, item.OnClickWatchAds);

        menuBottomPrefab = Make("MenuBottom");
        Button("ButtonGDPR", "Privacy settings", menuBottomPrefab.transform, null);
        Button("ButtonPP", "Privacy policy", menuBottomPrefab.transform, null);

        // Each object is handed to Engine.MakePrefab only after all of its children and components
        // are attached.
        foreach (var prefab in new[] { tilePrefab, ballPrefab, starPrefab, trackPointPrefab, columnPrefab, menuItemPrefab, menuBottomPrefab })
            Engine.MakePrefab(prefab);
    }

    private static void Zone(string name, ZoneType type, float width)
    {
        var zone = Make(name, tilePrefab.transform);
        zone.AddComponent<DataTile>().Type = type;
        // The collider is width wide across x, 0.2 high and 2.5 deep.
        zone.AddComponent<BoxCollider>().size = new Vector3(width, 0.2f, 2.5f);
    }

    /// <summary>The trigger is tall, so the hero meets it anywhere along a long jump.</summary>
    private static GameObject Collectable(string name, CollectableType type)
    {
        var go = Make(name);
        go.AddComponent<CollectableScript>().Type = type;
        var trigger = go.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        // The trigger is 0.8 wide and 0.6 deep; the Rigidbody is carried by HeroBall in GameScene.
        trigger.size = new Vector3(0.8f, 3, 0.6f);
        return go;
    }

    private static void StartScene()
    {
        // Every scene builder starts with a StarterScene object that carries the shared assets.
        Starter();
        var controller = Make("StartSceneController").AddComponent<StartSceneController>();
        // The loading text has no parent and sits at the scene root.
        controller.LoadingScreen = Text("LoadingScreen", "Loading...", null).gameObject;
        controller.DialogGDPR = Dialog();
        // Dialog adds its children as text, agree, no. So child 1 is the agree button and sends
        // true, and child 2 is the no button and sends false. Reordering Dialog's children would
        // swap the answers.
        controller.DialogGDPR.transform.GetChild(1).GetComponent<Button>().onClick.AddPersistentListener(() => controller.OnClickResultGDPR(true));
        controller.DialogGDPR.transform.GetChild(2).GetComponent<Button>().onClick.AddPersistentListener(() => controller.OnClickResultGDPR(false));
    }

    private static void MenuScene()
    {
        Starter();
        var menu = Make("MenuController").AddComponent<MenuController>();
        menu.MenuGO = Make("Menu");
        menu.TextTotalScore = Text("TextTotalScore", "", menu.MenuGO.transform);
        menu.TextStarsCount = Text("TextStarsCount", "", menu.MenuGO.transform);
        // Built with a RectTransform component so the cast of its transform succeeds. It is then
        // placed under Menu.
        menu.TrackListView = (RectTransform)new GameObject("TrackList", typeof(RectTransform)).transform;
        menu.TrackListView.parent = menu.MenuGO.transform;
        menu.MenuItemPrefab = menuItemPrefab;
        // The controller gets the bottom-menu prefab itself, not an instance of it.
        menu.MenuBottom = menuBottomPrefab;
        // This dialog gets no listeners on its buttons here, unlike the one in StartScene.
        menu.DialogGDPR = Dialog();
    }

    private static void GameScene()
    {
        Starter();
        var hero = Make("Hero");
        // The Hero tag is set on the parent. The child HeroBall carries the 0.5 cube collider and
        // the Rigidbody.
        hero.tag = "Hero";
        var ball = Make("HeroBall", hero.transform);
        ball.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        ball.AddComponent<Rigidbody>();

        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        // The camera starts 5 above and 6 behind the origin, and FollowScript tracks the hero's
        // transform.
        camera.transform.position = new Vector3(0, 5, -6);
        camera.AddComponent<Camera>();
        camera.AddComponent<FollowScript>().FollowObject = hero.transform;

        var ui = Make("UI");
        var controllerObject = Make("GameController");
        var sound = controllerObject.AddComponent<SoundEngine>();
        sound.Duration = 1;
        // Two equalizers face each other at x = -4 and x = 4, both 20 ahead on z.
        sound.Equalizers = new List<EqualizerScript> { Equalizer("EqualizerLeft", -4), Equalizer("EqualizerRight", 4) };
        var spawner = controllerObject.AddComponent<PlatformSpawner>();
        spawner.PlatformsParent = Make("Platforms").transform;
        spawner.TrackPointParent = Make("TrackPoints").transform;
        spawner.PlatformPrefab = tilePrefab;
        spawner.CirclePrefab = ballPrefab;
        spawner.StarPrefab = starPrefab;
        spawner.TrackPointPrefab = trackPointPrefab;
        // Two materials, Tiles and Sky, have their _Color property driven from a blue and a pink
        // start color.
        controllerObject.AddComponent<ColorController>().Materials = new List<ColorizeMaterial>
        {
            new ColorizeMaterial { Material = new Material { name = "Tiles" }, ColorProperty = "_Color", StartColor = new Color(0.2f, 0.6f, 1) },
            new ColorizeMaterial { Material = new Material { name = "Sky" }, ColorProperty = "_Color", StartColor = new Color(1, 0.4f, 0.7f) },
        };
        var game = controllerObject.AddComponent<GameController>();
        // Both effects start inactive as children of HeroBall, so they move with the ball.
        game.HeroHitFX = Make("HeroHitFX", ball.transform, false);
        game.HeroPickUpFX = Make("HeroPickUpFX", ball.transform, false);
        game.TextTrackTitle = Text("TextTrackTitle", "", ui.transform);

        var uiController = Make("UIController", ui.transform).AddComponent<UIController>();
        uiController.ScorePanel = Make("ScorePanel", ui.transform).AddComponent<UIScorePanel>();
        uiController.ScorePanel.TextScore = Text("TextScore", "0", uiController.ScorePanel.transform);
        uiController.ScorePanel.TextMultiplier = Text("TextMultiplier", "x1", uiController.ScorePanel.transform);
        // The star marker starts hidden; the score starts at 0 and the multiplier at x1.
        uiController.ScorePanel.ActiveStar = Text("ActiveStar", "★", uiController.ScorePanel.transform, false).gameObject;
        uiController.CollectablePanel = Make("CollectablePanel", ui.transform);
        uiController.TextBallsCounter = Text("TextBallsCounter", "0", uiController.CollectablePanel.transform);
        uiController.FadeScreen = Make("FadeScreen", ui.transform, false);
        uiController.LoadingScreen = Text("LoadingScreen", "Loading...", ui.transform).gameObject;
        // The finish panel starts inactive, and each statistic row under it starts inactive too.
        uiController.FinishPanel = Make("FinishPanel", ui.transform, false);
        var finish = uiController.FinishPanel.AddComponent<UIFinishPanel>();
        finish.LevelStat = Statistic(finish.transform, "Level", "");
        finish.PerfectLine = Statistic(finish.transform, "Perfect", "");
        // Only the Star row gets main text ("Star"); the others start with an empty main text.
        finish.CollectedStar = Statistic(finish.transform, "Star", "Star");
        finish.FoundBalls = Statistic(finish.transform, "Balls", "");
        // Restart and Menu are labeled buttons inside the finish panel and call the UI controller.
        Button("ButtonRestart", "Restart", uiController.FinishPanel.transform, uiController.OnClickRestart);
        Button("ButtonMenu", "Menu", uiController.FinishPanel.transform, uiController.OnClickMenu);

        Make("InputController", ui.transform).AddComponent<InputController>().InputLine = Make("InputLine", ui.transform).AddComponent<Image>();
        Make("ScreenShootMaker").AddComponent<ScreenShootMaker>();
    }

    private static void Starter()
    {
        // A copy of assets, so no scene's list can change the shared one.
        Make("StarterScene").AddComponent<StarterScene>().InitObjects = new List<ScriptableObject>(assets);
    }

    private static GameObject Dialog()
    {
        var dialog = Make("DialogGDPR");
        // Children are added as text, agree, no; StartScene picks the buttons by these indices.
        Text("TextGDPR", "We show ads. May we use your data to make them personal?", dialog.transform);
        Button("button_agree", "Agree", dialog.transform, null);
        Button("button_no", "No", dialog.transform, null);
        return dialog;
    }

    private static EqualizerScript Equalizer(string name, float x)
    {
        var go = Make(name);
        go.transform.position = new Vector3(x, 0, 20);
        var equalizer = go.AddComponent<EqualizerScript>();
        // The equalizer builds 32 columns from the column prefab under its own transform, with a
        // minimum height of 0.1.
        equalizer.ColumnCount = 32;
        equalizer.MinHeight = 0.1f;
        equalizer.ColumnParent = go.transform;
        equalizer.ColumnPrefab = columnPrefab.transform;
        return equalizer;
    }

    private static ItemStatistic Statistic(Transform panel, string name, string main)
    {
        // The row and both of its star markers start inactive; the bonus text starts empty.
        var row = Make(name + "Stat", panel, false);
        var statistic = row.AddComponent<ItemStatistic>();
        statistic.TextMain = Text(name, main, row.transform);
        statistic.TextScore = Text(name + "Bonus", "", row.transform);
        statistic.Star = Text(name + "Star", "☆", row.transform, false).gameObject;
        statistic.StarActive = Text(name + "StarActive", "★", row.transform, false).gameObject;
        return statistic;
    }

    private static GameObject Star(GameObject layout)
    {
        // Every call makes a new inactive star object, so each menu item gets three distinct ones.
        return Text("Star", "★", layout.transform, false).gameObject;
    }

    private static Button Button(string name, string words, Transform parent, UnityAction onClick)
    {
        // The button shares its object with its label. In Program, "click NAME" therefore finds it
        // by this name, and "look" prints its label.
        var button = Text(name, words, parent).gameObject.AddComponent<Button>();
        // A null action adds no listener, so the button does nothing when clicked.
        if (onClick != null) button.onClick.AddPersistentListener(onClick);
        return button;
    }

    private static TextMeshProUGUI Text(string name, string words, Transform parent, bool active = true)
    {
        var text = Make(name, parent, active).AddComponent<TextMeshProUGUI>();
        text.text = words;
        return text;
    }

    private static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before SetActive, so an object made inactive is inactive from the
        // start.
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }
}
