/*
 * Menu entry for one track. UpdateState shows exactly one of three layouts (opened, star-locked or
 * ad-locked), chosen from the track data, its save entry and the player's total stars. The buttons
 * send signals carrying the track index for other code to act on.
 */
using UnityEngine;
using Homebrew;
using TMPro;

namespace TilesHop
{
    public class MenuItemScript : MonoBehaviour
    {
        public int TrackIndex;

        [Header("Base")]
        public TextMeshProUGUI TextName; 

        [Header("Opened Track")]
        public GameObject LayoutOpenedTrack;
        public GameObject[] Stars;
        public TextMeshProUGUI TextScore;

        [Header("Locked Track")]
        public GameObject LayoutLockedTrack;
        public TextMeshProUGUI TextRequire;

        [Header("Ads Locked Track")]
        public GameObject LayoutAdsLockedTrack;

        /// <summary>
        /// Ad tracks ignore StarsCondition and open only once save.IsAdsOpened is set. Other tracks
        /// stay locked while the player has fewer stars than required: 3 against 10 shows "3 / 10",
        /// while 10 against 10 opens the track.
        /// </summary>
        public void UpdateState(TrackData data, ItemSave save, int starsCount)
        {
            TrackIndex = data.Index;
            TextName.text = data.Name;

            // Clearing all three layouts first keeps only the chosen one visible when an item is
            // refreshed.
            DisableOtherLayouts();

            if(data.IsAdsTrack)
            {
                if (!save.IsAdsOpened)
                {
                    LayoutAdsLockedTrack.SetActive(true);
                }
                else
                {
                    ShowOpenedTrack(save);
                }
            }
            else if (data.StarsCondition > starsCount)
            {
                LayoutLockedTrack.SetActive(true);
                TextRequire.text = starsCount + " / " + data.StarsCondition;
            }
            else
            {
                ShowOpenedTrack(save);
            }
        }

        public void OnClickPlay()
        {
            ProcessingSignals.Default.Send(new SignalOnTrackClicked() { TrackIndex = TrackIndex});
        }

        public void OnClickWatchAds()
        {
            ProcessingSignals.Default.Send(new SignalShowRewardedVideo() { TrackIndex = TrackIndex });
        }

        private void DisableOtherLayouts()
        {
            LayoutLockedTrack.SetActive(false);
            LayoutOpenedTrack.SetActive(false);
            LayoutAdsLockedTrack.SetActive(false);
        }

        private void ShowOpenedTrack(ItemSave save)
        {
            LayoutOpenedTrack.SetActive(true);

            // Activates the first save.StarsCount stars, so StarsCount must not exceed
            // Stars.Length.
            for (int i = 0; i < save.StarsCount; i++)
            {
                Stars[i].SetActive(true);
            }

            TextScore.text = save.Score.ToString();
        }

    }
}
