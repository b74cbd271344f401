/*
 * Asset holding the running stats of one play session, shared through InstanceBox so the spawner,
 * HUD and finish panel read and write the same values. Clear resets it for a new run.
 */
using UnityEngine;

namespace TilesHop
{
    [CreateAssetMenu(fileName = "DataGameSession", menuName = "Data/DataGameSession")]

    public class DataGameSession : ScriptableObject
    {
        public long Score;
        public int Multiplier;


        public int BeatCount;
        public int CompleteBeatCount;
        public int PerfectBeatCount;

        public int SpecialBallCount;
        public int CollectedBallCount;

        public bool IsStarCollected;


        public void Clear()
        {
            Score = 0;
            // Multiplier resets to 1 rather than 0, the same neutral value the HUD shows at game
            // over.
            Multiplier = 1;

            BeatCount = 0;
            CompleteBeatCount = 0;
            PerfectBeatCount = 0;

            SpecialBallCount = 0;
            CollectedBallCount = 0;
            IsStarCollected = false;
        }
    }
}
