// Stand-in for the ad and consent service: no ad network is reached. It answers at once and
// prints a line saying what it did; the consent answer is kept in a file in the persistent
// data folder.
using System;
using System.IO;
using UnityEngine;

public class GoogleAds
{
    private static GoogleAds instance;
    private bool isRewardedVideoLoaded;

    public static GoogleAds Instance { get { return instance ?? (instance = new GoogleAds()); } }

    private static string ConsentPath { get { return Path.Combine(Application.persistentDataPath, "gdpr_consent"); } }

    /// <summary>Calls back true (show the consent dialog) until an answer was recorded.</summary>
    public void CheckGDPR(Action<bool> callback, float timeout)
    {
        bool show = !File.Exists(ConsentPath);
        Console.WriteLine("Ads: consent " + (show ? "needed, dialog shown" : "already given"));
        callback(show);
    }

    public void OnClickGDPRResult(bool isAccept)
    {
        File.WriteAllText(ConsentPath, isAccept.ToString());
        Console.WriteLine("Ads: consent answer recorded: " + isAccept);
    }

    public void RequestRewardBasedVideo()
    {
        isRewardedVideoLoaded = true;
        Console.WriteLine("Ads: rewarded video loaded");
    }

    /// <summary>Shows the loaded video and gives the reward; with none loaded, gives nothing.</summary>
    public void ShowRewardedBasedVideo(Action onReward)
    {
        if (!isRewardedVideoLoaded)
        {
            Console.WriteLine("Ads: no rewarded video loaded");
            return;
        }
        isRewardedVideoLoaded = false;
        Console.WriteLine("Ads: rewarded video shown");
        onReward();
    }

    public void ShowInterstitial()
    {
        Console.WriteLine("Ads: interstitial shown");
    }
}
