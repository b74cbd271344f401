/*
 * Asset holding the track list. GetByIndex scans it in order for the track whose Index field
 * matches, which need not be its list position, and returns null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TilesHop
{
    [CreateAssetMenu(fileName = "ContentPack", menuName = "Data/ContentPack")]
    public class ContentPack : ScriptableObject
    {
        public List<TrackData> Tracks;

        public TrackData GetByIndex(int trackIndex)
        {
            foreach (var item in Tracks)
            {
                if (item.Index == trackIndex)
                    return item;
            }

            return null;
        }
    }
}
