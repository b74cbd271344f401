/*
 * Drives the in-game HUD from signals. It subscribes to ProcessingSignals while enabled and reacts
 * to game-state, score, collectable and track-loaded signals. Score, multiplier and ball count are
 * read from the shared DataGameSession, not from the signals. The loading screen stays up from
 * Awake until SignalTrackLoaded arrives, and game over hides the collectable panel and shows the
 * fade and finish panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Homebrew;
using UnityEngine.SceneManagement;
using Common;

namespace TilesHop
{
    public class UIController : MonoBehaviour, IReceive<SignalGame>, IReceive<SignalAddScore>, IReceive<SignalCollectable>, IReceive<SignalTrackLoaded>
    {

        public GameObject FadeScreen;
        public GameObject CollectablePanel;
        public TextMeshProUGUI TextBallsCounter;

        public GameObject FinishPanel;
        public GameObject LoadingScreen;

        public UIScorePanel ScorePanel;

        private void Awake()
        {
            LoadingScreen.SetActive(true);

            FinishPanel.SetActive(false);
            FadeScreen.SetActive(false);
        }

        /// <summary>
        /// Subscribing in OnEnable and unsubscribing in OnDisable means a disabled or destroyed
        /// controller receives no signals.
        /// </summary>
        private void OnEnable()
        {
            ProcessingSignals.Default.Add(this);
        }

        private void OnDisable()
        {
            ProcessingSignals.Default.Remove(this);
        }

        /// <summary>
        /// Reloads the current scene by name to replay the track.
        /// </summary>
        public void OnClickRestart()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public void OnClickMenu()
        {
            SceneManager.LoadScene("MenuScene");
        }

        public void HandleSignal(SignalGame arg)
        {
            // Only GAMEOVER is handled; other states leave the UI as it is.
            if (arg.State == GameState.GAMEOVER)
            {
                FadeScreen.SetActive(true);
                CollectablePanel.SetActive(false);

                FinishPanel.SetActive(true);

                ScorePanel.UpdateMultiplier(1);
            }
        }

        public void HandleSignal(SignalAddScore arg)
        {
            DataGameSession session = InstanceBox.Get<DataGameSession>();

            ScorePanel.UpdateScore(session.Score);

            // The score text is refreshed on every signal, but the multiplier only when the signal
            // marks it as changed.
            if(arg.IsChangedMultiplier)
            {
                ScorePanel.UpdateMultiplier(session.Multiplier);
            }
        }

        public void HandleSignal(SignalCollectable arg)
        {
            TextBallsCounter.text = InstanceBox.Get<DataGameSession>().CollectedBallCount.ToString();

            // Every collectable refreshes the ball counter, and a star also lights the score
            // panel's star.
            if(arg.Type == CollectableType.STAR)
            {
                ScorePanel.ActiveStar.SetActive(true);
            }
        }

        public void HandleSignal(SignalTrackLoaded arg)
        {
            LoadingScreen.SetActive(false);
        }
    }

}
