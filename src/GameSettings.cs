/*
 * Tuning asset fetched through InstanceBox. In this code PlatformSpawner reads the move and
 * platform values, and UIFinishPanel reads the score values.
 */
using UnityEngine;
using NaughtyAttributes;

namespace TilesHop
{
    [CreateAssetMenu(fileName = "GameSettings", menuName = "Data/GameSettings")]
    public class GameSettings : ScriptableObject
    {
        /// <summary>
        /// PlatformSpawner evaluates this at 0.5 to set the height of circles midway along the
        /// jump.
        /// </summary>
        [BoxGroup("Move")] public AnimationCurve JumpCurve;
        /// <summary>
        /// PlatformSpawner halves this and spreads platforms from minus half to plus half of it.
        /// </summary>
        [BoxGroup("Move")] public float MaxXAmplitude = 3.1f;

        /// <summary>
        /// Distance along Z between consecutive beats: beat n sits at (n - 1) * PlatformSize.
        /// </summary>
        [BoxGroup("Platforms")] public float PlatformSize = 3f;
        [BoxGroup("Platforms")] public float PlatformAmplitude = 2.5f;
        [BoxGroup("Platforms")] public float AppearPlatformStep = 0.3f;

        [BoxGroup("Perfect Line Settings")] public float PerfectFadeInSpeed = 1;
        [BoxGroup("Perfect Line Settings")] public float PerfectFadeOutSpeed = -0.5f;
        [BoxGroup("Perfect Line Settings")] public int MultiplierStep = 5;
        [BoxGroup("Perfect Line Settings")] public float PerfectLineMaxVolume = 0.9f;

        [BoxGroup("Perfect Line Lowpass Settings")] public float PerfectLowpassMin = 400;
        [BoxGroup("Perfect Line Lowpass Settings")] public float PerfectLowpassMax = 22000;
        [BoxGroup("Perfect Line Lowpass Settings")] public float PerfectLowpassInSpeed = 4000;
        [BoxGroup("Perfect Line Lowpass Settings")] public float PerfectLowpassOutSpeed = -5000;

        /// <summary>
        /// Bonus the finish panel adds for each of its three stars: full completion, full perfect
        /// line and a collected star.
        /// </summary>
        [BoxGroup("Sсore Settings")] public int StarScore = 5000;
        /// <summary>
        /// The finish panel multiplies this by the number of collected balls, so 3 balls at 1000
        /// each add 3000.
        /// </summary>
        [BoxGroup("Sсore Settings")] public int BallScore = 1000;

        [BoxGroup("Other")] public string PathSaves = "/game_data_v3";
        [BoxGroup("Other")] public int TargetFrameRate = 120;
        [BoxGroup("Other")] public float VolumeBell = 0.7f;

        [BoxGroup("AdMob Common")] public bool IsAdMobDebug = true;
        [BoxGroup("AdMob Common")] public string AdMobInterstitialIdTest = "ca-app-pub-3940256099942544/1033173712";
        [BoxGroup("AdMob Common")] public string AdMobRewardedIdTest = "ca-app-pub-3940256099942544/5224354917";

        [BoxGroup("AdMob Android")] public string AdMobAndroidAppId = "ca-app-pub-0000000000000000~0000000000";
        [BoxGroup("AdMob Android")] public string AdMobAndroidInterstitialId = "ca-app-pub-0000000000000000/0000000001";
        [BoxGroup("AdMob Android")] public string AdMobAndroidRewardedId = "ca-app-pub-0000000000000000/0000000002";

        [BoxGroup("AdMob iOS")] public string AdMobIOSAppId = "ca-app-pub-0000000000000000~0000000000";
        [BoxGroup("AdMob iOS")] public string AdMobIOSInterstitialId = "ca-app-pub-0000000000000000/0000000001";
        [BoxGroup("AdMob iOS")] public string AdMobIOSRewardedId = "ca-app-pub-0000000000000000/0000000002";

    }
}
