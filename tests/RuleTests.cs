using System.Collections.Generic;
using System.Linq;
using Common;
using TilesHop;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void SavesAreLookedUpByIndexAndTotalled()
    {
        var saves = new DataSave { Items = new List<ItemSave> { new ItemSave { Index = 4, Score = 30, StarsCount = 2 } } };
        Assert.Same(saves.Items[0], saves.GetSave(4));
        var created = saves.GetSave(7);
        Assert.Equal(7, created.Index);
        Assert.Same(created, saves.GetSave(7));
        created.Score = 12;
        created.StarsCount = 1;
        Assert.Equal(42, saves.TotalScore);
        Assert.Equal(3, saves.StarsCount);
    }

    [Fact]
    public void TracksAreLookedUpByTheirIndexNotTheirPlace()
    {
        var pack = ScriptableObject.CreateInstance<ContentPack>();
        pack.Tracks = new List<TrackData> { new TrackData { Index = 5 }, new TrackData { Index = 2 } };
        Assert.Same(pack.Tracks[1], pack.GetByIndex(2));
        Assert.Null(pack.GetByIndex(0));
    }

    [Fact]
    public void MenuRowsOpenByAdOrByEnoughStars()
    {
        ToMenu();
        var row = Get<MenuItemScript>();
        row.UpdateState(new TrackData { Index = 9, Name = "A", StarsCondition = 2 }, new ItemSave { Score = 5 }, 2);
        Assert.True(row.LayoutOpenedTrack.activeSelf && !row.LayoutLockedTrack.activeSelf);
        row.UpdateState(new TrackData { Index = 9, Name = "A", StarsCondition = 99, IsAdsTrack = true }, new ItemSave { IsAdsOpened = true }, 0);
        Assert.True(row.LayoutOpenedTrack.activeSelf && !row.LayoutAdsLockedTrack.activeSelf && !row.LayoutLockedTrack.activeSelf);
    }

    [Fact]
    public void TheBeatMapIsReadAndTheTrackTrimmedToWholeBeats()
    {
        ToMenu();
        Run("click ButtonPlay 0");
        var sound = Get<SoundEngine>();
        Assert.Equal(new[] { (8, 4), (20, 3) }, sound.MainThemeMap.Select(p => (p.BitNumber, p.BitDuration)));
        Assert.Equal(0.5f, sound.SPB, 4);
        Assert.Equal(44, sound.BeatCount);
        Assert.Equal(22, sound.TrackLength, 3);
        Assert.Equal(43, InstanceBox.Get<DataGameSession>().BeatCount);
        Assert.Equal(4, InstanceBox.Get<DataGameSession>().SpecialBallCount);
    }

    [Fact]
    public void WithoutAPerfectClipThePerfectLineOpensTheLowpass()
    {
        ToMenu();
        var sound = StartTrack(1);
        Assert.Empty(sound.MainThemeMap);
        var mixer = (AudioMixer)Resources.Load("AudioMixer");
        PlayUntil(4, 0.4f);
        mixer.GetFloat("LowpassFreq", out float closed);
        Assert.True(closed < 22000);
        PlayUntil(7);
        mixer.GetFloat("LowpassFreq", out float opened);
        Assert.True(opened > closed);
    }

    [Fact]
    public void BestScoreAndBestStarsAreKeptApart()
    {
        DataSaver.Instance.Save("/game_data_v3", new DataSave { Items = new List<ItemSave> { new ItemSave { Index = 0, Score = 1000000 } } });
        ToMenu();
        StartTrack(0);
        PlayUntil(25);
        Run("drag 0", "wait 1");
        var save = Saves.GetSave(0);
        Assert.Equal(1000000, save.Score);
        Assert.Equal(1, save.StarsCount);
    }

    [Fact]
    public void TheFinishPanelGivesABonusOnlyForAFull100Percent()
    {
        ToMenu();
        Run("click ButtonPlay 0");
        var session = InstanceBox.Get<DataGameSession>();
        session.BeatCount = 10;
        session.CompleteBeatCount = 12;
        session.PerfectBeatCount = 9;
        session.CollectedBallCount = 2;
        Find("UIController").GetComponent<UIController>().FinishPanel.SetActive(true);
        Run("wait 6");
        Assert.Equal("100%", Text("Level"));
        Assert.Equal("+5000", Text("LevelBonus"));
        Assert.Equal("90%", Text("Perfect"));
        Assert.Null(Find("PerfectStarActive"));
        Assert.Equal("+ 2000", Text("BallsBonus"));
        Assert.Equal(7000, session.Score);
        Assert.Equal("7000", Text("TextScore"));
    }
}
