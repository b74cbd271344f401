/*
 * Per-track configuration: name, tempo, audio clips and map string, plus Index and the unlock
 * rules that MenuItemScript checks. Index is the key for ContentPack and DataSave lookups.
 */
using UnityEngine;

namespace TilesHop
{
    [System.Serializable]
    public class TrackData
    {
        public string Name;
        public int BPM;
        public int Index;

        public int StarsCondition;
        public bool IsAdsTrack;

        public AudioClip MainThemClip;
        public string MainThemeMapString;

        public AudioClip PerfectLineClip;

        public AudioClip CirclesOneShoot;
    }

    public class TrackPoint
    {
        public int BitNumber;
        public int BitDuration;
    }
}
