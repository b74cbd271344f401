using System.IO;
using System.Linq;
using Common;
using TilesHop;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One test a job of the game, through the example's scenes.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void StartAsksForConsentThenOpensTheMenu()
    {
        Program.Start();
        Assert.Equal(120, Application.targetFrameRate);
        Assert.NotNull(Find("DialogGDPR"));
        Run("click button_agree");
        Assert.Equal("True", File.ReadAllText(Path.Combine(Folder, "gdpr_consent")));
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);

        Output.GetStringBuilder().Clear();
        Program.Start();
        Assert.Null(Find("DialogGDPR"));
        Assert.Contains("Ads: rewarded video loaded", Output.ToString());
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MenuListsTheTracksFromTheSaves()
    {
        DataSaver.Instance.Save("/game_data_v3", new DataSave { Items = new[] { new ItemSave { Index = 0, Score = 700, StarsCount = 1 }, new ItemSave { Index = 1, Score = 50, StarsCount = 0 } }.ToList() });
        ToMenu();
        Assert.Equal("750", Text("TextTotalScore"));
        Assert.Equal("1", Text("TextStarsCount"));
        var rows = Engine.SceneObjects.Select(go => go.GetComponent<MenuItemScript>()).Where(r => r != null).ToList();
        Assert.Equal(new[] { "Sunrise Hop", "Night Drive", "Star Gate", "Bonus Beat" }, rows.Select(r => r.TextName.text));
        Assert.Equal("700", rows[0].TextScore.text);
        Assert.Equal(new[] { true, false, false }, rows[0].Stars.Select(s => s.activeSelf));
        Assert.True(rows[1].LayoutOpenedTrack.activeSelf);
        Assert.Equal("1 / 2", rows[2].TextRequire.text);
        Assert.True(rows[2].LayoutLockedTrack.activeSelf && !rows[2].LayoutOpenedTrack.activeSelf);
        Assert.True(rows[3].LayoutAdsLockedTrack.activeSelf && !rows[3].LayoutOpenedTrack.activeSelf);
    }

    [Fact]
    public void ConsentFromTheMenuHidesAndBringsBackTheMenu()
    {
        ToMenu();
        Run("click ButtonGDPR");
        Assert.Null(Find("Menu"));
        Run("click button_no");
        Assert.Equal("False", File.ReadAllText(Path.Combine(Folder, "gdpr_consent")));
        Assert.NotNull(Find("Menu"));
        Assert.Null(Find("DialogGDPR"));
    }

    [Fact]
    public void PrivacyPolicyOpensItsAddress()
    {
        ToMenu();
        Run("click ButtonPP");
        Assert.Contains("OpenURL: https://studio.example/privacy/app.html", Output.ToString());
    }

    [Fact]
    public void WatchingAnAdOpensTheTrackAndSavesAtOnce()
    {
        ToMenu();
        Run("click ButtonWatchAds");
        Assert.True(Saves.GetSave(3).IsAdsOpened);
        Assert.Null(Find("ButtonWatchAds"));
        Assert.Equal(3, Engine.SceneObjects.Count(go => go.activeInHierarchy && go.name == "ButtonPlay"));
        Run("click ButtonGDPR");
        Assert.Null(Find("Menu"));
    }

    [Fact]
    public void PlayingATrackLaysTilesAndMovesTheBall()
    {
        ToMenu();
        Run("click ButtonPlay 0");
        Assert.Equal("Sunrise Hop", Text("TextTrackTitle"));
        Assert.Equal(5, Engine.SceneObjects.Count(go => go.activeInHierarchy && go.name == "Tile(Clone)"));
        Run("tap 540", "wait 0.9");
        var sound = Get<SoundEngine>();
        Assert.False(sound.IsPlaying);
        Assert.NotNull(Find("LoadingScreen"));
        Run("wait 0.3");
        Assert.Null(Find("LoadingScreen"));
        Run("wait 0.5");
        Assert.NotEqual(0, Find("InputLine").transform.position.x);
        Run("tap 540");
        PlayUntil(14);
        var hero = Find("Hero").transform;
        Assert.InRange(hero.position.z, 36, 40);
        Assert.Equal(6, hero.position.z - Find("Main Camera").transform.position.z, 1);
        Assert.Equal(0, Find("InputLine").transform.position.x, 3);
        Assert.InRange(Engine.SceneObjects.Count(go => go.activeInHierarchy && go.name == "Tile(Clone)"), 8, 11);
        Assert.Contains(Engine.SceneObjects, go => go.name == "TrackPoint" && go.GetComponent<TMPro.TextMeshProUGUI>().text == "25%");
        Run("drag 0");
        Assert.Equal(-InstanceBox.Get<GameSettings>().MaxXAmplitude, hero.position.x, 3);
    }

    [Fact]
    public void PerfectLandingsRaiseTheMultiplierAndPlainOnesResetIt()
    {
        ToMenu();
        StartTrack(0);
        PlayUntil(8);
        var session = InstanceBox.Get<DataGameSession>();
        Assert.Equal(7, session.PerfectBeatCount);
        Assert.Equal("70", Text("TextScore"));
        PlayUntil(17);
        Assert.Equal("x2", Text("TextMultiplier"));
        Assert.True(Get<EqualizerScript>().CurHeight > 2);
        Color.RGBToHSV(Get<ColorController>().Materials[0].CurrentColor, out _, out float s, out _);
        Assert.Equal(1, s, 2);
        Assert.Equal(0.9f, Find("Audio_Perfect").GetComponent<AudioSource>().volume, 2);
        PlayUntil(19, 0.4f);
        Assert.Equal("x1", Text("TextMultiplier"));
        Assert.Equal(session.Score.ToString(), Text("TextScore"));
    }

    [Fact]
    public void BonusSpansHoldBallsAndOneStarToCollect()
    {
        ToMenu();
        StartTrack(0);
        PlayUntil(25);
        var session = InstanceBox.Get<DataGameSession>();
        Assert.Equal(4, session.SpecialBallCount);
        Assert.Equal(4, session.CollectedBallCount);
        Assert.True(session.IsStarCollected);
        Assert.Equal("4", Text("TextBallsCounter"));
        Assert.NotNull(Find("ActiveStar"));
        Assert.NotNull(Find("HeroPickUpFX"));
        Assert.Contains("loaded", Output.ToString());
    }

    [Fact]
    public void TheTrackLoopsFasterAtItsEnd()
    {
        ToMenu();
        var sound = StartTrack(1);
        Assert.Equal(29, sound.BeatCount);
        float speed = sound.Speed;
        PlayUntil(31);
        Assert.Equal(1, sound.LoopCounter);
        Assert.Equal(28, InstanceBox.Get<DataGameSession>().PerfectBeatCount);
        Assert.Equal(1.1f, Find("Audio_MainTheme").GetComponent<AudioSource>().pitch, 3);
        Assert.Equal(speed * 1.1f, sound.Speed, 3);
        Assert.True(sound.IsPlaying);
    }

    [Fact]
    public void MissingATileEndsTheRunAndSavesTheBest()
    {
        ToMenu();
        StartTrack(0);
        PlayUntil(6);
        Run("drag 0", "wait 2");
        Assert.Contains("Death", Output.ToString());
        Assert.Contains("Ads: interstitial shown", Output.ToString());
        Assert.False(Get<SoundEngine>().IsPlaying);
        Assert.Equal(50, Saves.GetSave(0).Score);
        Run("wait 5");
        Assert.Equal("16%", Text("Level"));
        Assert.Equal("11%", Text("Perfect"));
        Assert.Equal("0", Text("Balls"));
        Run("click ButtonRestart");
        Assert.Equal("Sunrise Hop", Text("TextTrackTitle"));
        Assert.Null(Find("FinishPanel"));
        Run("wait 1.2", "tap 540", "drag 0", "wait 1", "click ButtonMenu", "wait 0.1");
        Assert.Equal("50", Text("TextTotalScore"));
    }

    [Fact]
    public void SpaceWritesAScreenshot()
    {
        ToMenu();
        Run("click ButtonPlay 0", "key space");
        Assert.Single(Directory.GetFiles(Folder, "Screen_*.png"));
    }
}
