/*
 * Turns pointer presses and drags into the hero's sideways position, and starts the game on the
 * first touch after the track has loaded. Nothing reacts until SignalTrackLoaded sets isLoaded.
 * After that, the first press or drag sends SignalStartGame once. The guide line image fades out
 * while a finger is down, fades back with a short shake on release, and is hidden on game over.
 */
using DG.Tweening;
using Homebrew;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TilesHop
{
    public class InputController : MonoBehaviour, IDragHandler, IBeginDragHandler, IPointerDownHandler, IPointerUpHandler, IReceive<SignalTrackLoaded>, IReceive<SignalGame>
    {
        public Image InputLine;

        private bool isLoaded;
        private Transform hero;
        /// <summary>
        /// Half the camera width in pixels, captured once in Awake.
        /// </summary>
        private int cameraHalfWidth;
        /// <summary>
        /// World x per pixel of offset from the screen centre, scaled from
        /// GameSettings.MaxXAmplitude.
        /// </summary>
        private float densityScale;
        /// <summary>
        /// Set once, so this component sends SignalStartGame at most one time.
        /// </summary>
        private bool isFirstTap;
        private Sequence shake;

        private void Awake()
        {
            hero = GameObject.FindWithTag("Hero").transform;
            cameraHalfWidth = (Camera.main.pixelWidth / 2);
            var gameSetting = Common.InstanceBox.Get<GameSettings>();
            densityScale = gameSetting.MaxXAmplitude / cameraHalfWidth;
        }

        private void OnEnable()
        {
            ProcessingSignals.Default.Add(this);
        }

        private void OnDisable()
        {
            ProcessingSignals.Default.Remove(this);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A press both starts the game, if it has not started yet, and moves the hero.
            CheckStartGame();
            ChangeX(eventData);
            InputLine.DOFade(0, 0.5f);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            InputLine.DOFade(0.75f, 0.5f);
            ShakeInputLine();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            CheckStartGame();
            ChangeX(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            CheckStartGame();
            ChangeX(eventData);
        }

        private void CheckStartGame()
        {
            if (!isLoaded)
            {
                return;
            }
            if (isFirstTap)
            {
                return;
            }
            isFirstTap = true;
            ProcessingSignals.Default.Send(new SignalStartGame());
        }

        private void ChangeX(PointerEventData eventData)
        {
            if (!isLoaded)
            {
                return;
            }
            // Example: on a 1080-pixel-wide camera the half width is 540, so a touch at x 810 lies
            // 270 pixels right of centre and becomes 270 times densityScale. The screen centre
            // maps to 0.
            var posX = (eventData.position.x - cameraHalfWidth) * densityScale;
            hero.position = Common.Tools.ChangeX(hero.position, posX);
        }

        private void ShakeInputLine()
        {
            // A shake still running is finished first, so the line is back home before it is read.
            shake?.Kill(true);
            // The shake runs on world x: left by 20, across to right by 20, then back home. The
            // steps take 0.375, 0.75 and 0.375 seconds, linear, 1.5 seconds in all.
            var prevPos = InputLine.transform.position.x;
            var animTime = 0.75f;
            shake = DOTween.Sequence()
                .Append(InputLine.transform.DOMoveX(prevPos - 20, animTime / 2).SetEase(Ease.Linear))
                .Append(InputLine.transform.DOMoveX(prevPos + 20, animTime).SetEase(Ease.Linear))
                .Append(InputLine.transform.DOMoveX(prevPos, animTime / 2).SetEase(Ease.Linear))
                .Play();
        }

        public void HandleSignal(SignalTrackLoaded arg)
        {
            isLoaded = true;
            // The first shake comes half a second after the track has loaded, handed to
            // Common.Tools.StartTimer.
            Common.Tools.StartTimer(this, 0.5f, ShakeInputLine);
        }

        public void HandleSignal(SignalGame arg)
        {
            if (arg.State == GameState.GAMEOVER)
            {
                // Hides the guide line for good once the run is over.
                InputLine.gameObject.SetActive(false);
            }
        }
    }
}
