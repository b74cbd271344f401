/*
 * Plays the end-of-run summary as a timed chain of four rows: level completion, perfect line,
 * collected star and found balls. Each row appears AppearTime after the previous row finishes.
 * When a row earns its bonus, the bonus is added to DataGameSession.Score half an AppearTime
 * later, SignalAddScore is sent so the HUD refreshes, and only then is the next row scheduled.
 * Enabling the panel starts the chain.
 */
using UnityEngine;
using DG.Tweening;
using Common;
using Homebrew;

namespace TilesHop
{
    public class UIFinishPanel : MonoBehaviour
    {

        public ItemStatistic LevelStat;
        public ItemStatistic PerfectLine;
        public ItemStatistic CollectedStar;
        public ItemStatistic FoundBalls;

        public float AppearTime = 0.8f;

        private DataGameSession session;
        private GameSettings settings;

        private void OnEnable()
        {
            ShowFinishInfo();
        }

        public void ShowFinishInfo()
        {
            session = InstanceBox.Get<DataGameSession>();
            settings = InstanceBox.Get<GameSettings>();

            // With AppearTime 0.8, the first row appears at 0.8 s. If it earns a star, the bonus
            // lands at 1.2 s and the next row appears at 2.0 s.
            this.StartTimer(AppearTime, ShowLevelStat);
        }

        private void ShowLevelStat()
        {
            // Divides as floats, then truncates: 199 of 200 beats gives 99.5, then 99, which earns
            // no star. Only a full 100 does.
            int value = (int)((float)session.CompleteBeatCount / session.BeatCount * 100);

            if (ShowPercentStat(LevelStat, value))
            {
                this.StartTimer(AppearTime / 2f, () =>
                {
                    // The score is changed before the signal is sent, because the HUD reads it
                    // from the session when the signal arrives.
                    session.Score += settings.StarScore;
                    ProcessingSignals.Default.Send(new SignalAddScore());
                    LevelStat.TextScore.text = "+" + settings.StarScore;
                    LevelStat.StarActive.SetActive(true);

                    this.StartTimer(AppearTime, ShowPerfectLineStat);
                });
            }
            else
            {
                this.StartTimer(AppearTime, ShowPerfectLineStat);
            }
        }

        private void ShowPerfectLineStat()
        {
            int value = (int)((float)session.PerfectBeatCount / session.BeatCount * 100);

            if (ShowPercentStat(PerfectLine, value))
            {
                this.StartTimer(AppearTime / 2f, () =>
                {
                    session.Score += settings.StarScore;
                    ProcessingSignals.Default.Send(new SignalAddScore());
                    PerfectLine.TextScore.text = "+" + settings.StarScore;
                    PerfectLine.StarActive.SetActive(true);

                    this.StartTimer(AppearTime, ShowCollectedStarStat);
                });
            }
            else
            {
                this.StartTimer(AppearTime, ShowCollectedStarStat);
            }
        }

        private void ShowCollectedStarStat()
        {
            CollectedStar.TextScore.text = string.Empty;
            CollectedStar.Star.SetActive(true);

            CollectedStar.gameObject.SetActive(true);

            // This row has no percentage. It earns the star bonus only if the star was collected
            // during the run.
            if (session.IsStarCollected)
            {
                this.StartTimer(AppearTime / 2f, () =>
                {
                    session.Score += settings.StarScore;
                    ProcessingSignals.Default.Send(new SignalAddScore());
                    CollectedStar.TextScore.text = "+" + settings.StarScore;
                    CollectedStar.StarActive.SetActive(true);

                    this.StartTimer(AppearTime, ShowCollectedBallsStat);
                });
            }
            else
            {
                this.StartTimer(AppearTime, ShowCollectedBallsStat);
            }
        }

        private void ShowCollectedBallsStat()
        {
            FoundBalls.TextScore.text = string.Empty;
            FoundBalls.gameObject.SetActive(true);
            FoundBalls.TextMain.text = session.CollectedBallCount.ToString();

            // Last row, so no further timer is started. The bonus is BallScore per ball: 3 balls
            // at 1000 each add 3000.
            if (session.CollectedBallCount > 0)
            {
                this.StartTimer(AppearTime / 2f, () =>
                {
                    session.Score += settings.BallScore * session.CollectedBallCount;
                    ProcessingSignals.Default.Send(new SignalAddScore());
                    FoundBalls.TextScore.text = "+ " + session.CollectedBallCount * settings.BallScore;
                });
            }
        }

        /// <summary>
        /// Caps the value at 100 and shows it with a percent sign beside the plain star. Returns
        /// whether the row earns its star, which needs exactly 100 after the cap.
        /// </summary>
        private bool ShowPercentStat(ItemStatistic item, int value)
        {
            if (value > 100)
                value = 100;

            item.TextScore.text = string.Empty;
            item.TextMain.text = value + "%";
            item.Star.SetActive(true);

            item.gameObject.SetActive(true);

            return value == 100;
        }

    }
}
