/*
 * Declares the value types sent through ProcessingSignals between parts of the game: the game-over
 * state, score changes, collected items, track loaded, game start, and menu clicks that carry a
 * track index to play or unlock.
 */
namespace TilesHop
{
    public enum GameState
    {
        GAMEOVER
    }

    public enum CollectableType
    {
        BALL,
        STAR
    }

    public struct SignalGame
    {
        public GameState State;
    }

    /// <summary>
    /// Marks a score change; receivers read the total from DataGameSession.
    /// </summary>
    public struct SignalAddScore
    {
        public int Score;
        public bool IsChangedMultiplier;
    }

    public struct SignalCollectable
    {
        public CollectableType Type;
    }

    public struct SignalTrackLoaded
    {
    }

    public struct SignalStartGame
    {
    }

    public struct SignalOnTrackClicked
    {
        public int TrackIndex;
    }

    public struct SignalShowRewardedVideo
    {
        public int TrackIndex;
    }
}
