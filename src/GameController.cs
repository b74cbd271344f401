/*
 * Runs one play session. It loads the selected track through SoundEngine and moves the hero
 * forward at the engine's speed. On every beat the engine raises, it keeps a rolling window of
 * tiles and circles around the hero and starts a jump. A landing is checked by a raycast, which
 * updates perfect state, multiplier and score. Beats listed in the track's main theme map start a
 * longer jump that skips the following checks. Missing a tile ends the run: the music stops, game
 * over is broadcast and the best score and stars for the track are stored.
 */
using DG.Tweening;
using Homebrew;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace TilesHop
{

    [RequireComponent(typeof(SoundEngine))]
    [RequireComponent(typeof(PlatformSpawner))]
    public class GameController : MonoBehaviour, IReceive<SignalCollectable>, IReceive<SignalStartGame>
    {
        public int TrackIndex;
        public GameObject HeroHitFX;
        public GameObject HeroPickUpFX;
        public TextMeshProUGUI TextTrackTitle;

        /// <summary>
        /// Maps a beat number within the track to how many beats the long jump on that beat lasts.
        /// PrepareTrack fills it from SoundEngine.MainThemeMap, and a repeated beat number there
        /// makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<int, int> mainTrackPoints = new Dictionary<int, int>();
        private DataGameSession session;
        private GameSettings settings;
        private SoundEngine soundEngine;
        private PlatformSpawner spawner;
        private ColorController colorController;
        private Transform heroTransform;
        private Transform heroJumpObject;
        /// <summary>
        /// Beats still covered by the current long jump; while it is above zero, OnBit skips the
        /// landing check. After ordinary jumps it keeps dropping below zero, which the &gt; 0 test
        /// ignores.
        /// </summary>
        private int reverseBit;
        private bool isDeath;
        /// <summary>
        /// Latched true once the music has been seen playing. From then on the hero keeps
        /// advancing, and only death stops it.
        /// </summary>
        private bool isWasPlaying;        
        /// <summary>
        /// Count of consecutive perfect landings, reset by any non-perfect landing.
        /// </summary>
        private int multiplierScoreCounter;
        private DataSave saves;

        private void Awake()
        {
            session = Common.InstanceBox.Get<DataGameSession>();
            session.Clear();
            settings = Common.InstanceBox.Get<GameSettings>();
            // A non-negative index stored by the menu overrides the inspector value.
            if (SessionInstance.Instance.SelectedTrack >= 0)
            {
                TrackIndex = SessionInstance.Instance.SelectedTrack;
            }
            saves = Common.DataSaver.Instance.Load<DataSave>(settings.PathSaves); 
            soundEngine = GetComponent<SoundEngine>();
            spawner = GetComponent<PlatformSpawner>();
            colorController = GetComponent<ColorController>();
            heroTransform = GameObject.FindWithTag("Hero").transform;
            heroJumpObject = heroTransform.GetChild(0);
            // PrepareTrack must run before any tile is placed, because it loads the track that
            // sets BeatCount and hands the jump map to the spawner.
            PrepareTrack();
            // Tiles for beats 1 to 5 and circles for beats 2 to 5 match the window that OnBit
            // keeps up later, which adds the tile five beats ahead and the circle four beats
            // ahead.
            spawner.AddTile(1, soundEngine.BeatCount);
            spawner.AddTile(2, soundEngine.BeatCount);
            spawner.AddTile(3, soundEngine.BeatCount);
            spawner.AddTile(4, soundEngine.BeatCount);
            spawner.AddTile(5, soundEngine.BeatCount);
            spawner.TryAddCircle(2, soundEngine.BeatCount);
            spawner.TryAddCircle(3, soundEngine.BeatCount);
            spawner.TryAddCircle(4, soundEngine.BeatCount);
            spawner.TryAddCircle(5, soundEngine.BeatCount);
        }

        private void Start()
        {
            soundEngine.OnBit += OnBit;
        }

        private void OnEnable()
        {
            ProcessingSignals.Default.Add(this);
        }

        private void OnDisable()
        {
            ProcessingSignals.Default.Remove(this);
            // Saves are written here on disable, in addition to SaveResult at death.
            Common.DataSaver.Instance.Save(settings.PathSaves, saves);
        }

        private void Update()
        {
            if (soundEngine.IsPlaying)
            {
                isWasPlaying = true;
            }
            if (isDeath)
            {
                return;
            }
            if (!isWasPlaying)
            {
                return;
            }
            // Speed already includes pitch, so the hero speeds up with each loop of the track.
            var deltaZ = soundEngine.Speed * Time.deltaTime;
            heroTransform.Translate(0, 0, deltaZ);
        }

        private void OnBit()
        {
            // Slides the window: the tile five beats behind is removed and new pieces are added
            // ahead, even after death.
            spawner.RemoveTile(soundEngine.BeatCounter - 5, soundEngine.BeatCount);
            spawner.AddTile(soundEngine.BeatCounter + 5, soundEngine.BeatCount);
            spawner.TryAddCircle(soundEngine.BeatCounter + 4, soundEngine.BeatCount);
            if (isDeath)
            {
                return;
            }
            session.CompleteBeatCount = soundEngine.BeatCounter;
            // During a long jump, each covered beat counts as perfect and no landing is checked.
            if (reverseBit > 0)
            {
                reverseBit--;
                session.PerfectBeatCount++;
                return;
            }
            // The first beat is never checked. A true result means death, which ends handling
            // here; otherwise the hero jumps again.
            if (soundEngine.BeatCounter > 1 && CheckPlatform())
            {
                return;
            }
            var isBonus = false;
            // Gives the position within the track that is looked up in the long-jump map.
            var iterationBitCount = soundEngine.BeatCounter % soundEngine.BeatCount;
            if (mainTrackPoints.ContainsKey(iterationBitCount))
            {
                reverseBit = mainTrackPoints[iterationBitCount];
                isBonus = true;
            }
            // Example: with SPB 0.5 and Duration 2 a jump lasts 1 second. A map entry of 3 makes
            // it last 3 seconds, and reverseBit then drops to 2, so the next two beats take the
            // skip branch above.
            var jumpTime = soundEngine.SPB * soundEngine.Duration;
            var extendedTime = isBonus ? reverseBit * jumpTime : jumpTime;
            reverseBit--;
            StartCoroutine(LocalJump(extendedTime));
        }

        /// <summary>
        /// Drives only the child's local height, sampling settings.JumpCurve at the elapsed
        /// fraction 0..1, so the parent's forward motion is untouched. At the end the child's whole
        /// local position is reset to zero.
        /// </summary>
        private IEnumerator LocalJump(float time)
        {
            var timer = 0f;
            while (timer < time)
            {
                var localPos = heroJumpObject.localPosition;
                localPos.y = settings.JumpCurve.Evaluate(timer / time);
                heroJumpObject.localPosition = localPos;
                timer += Time.deltaTime;
                yield return 0;
            }
            heroJumpObject.localPosition = Vector3.zero;
        }

        private bool CheckPlatform()
        {
            // Casts 5 units downward from one unit above the jumping child and looks at every
            // DataTile it hits. The last tile hit supplies tileScript, and any PERFECT zone among
            // the hits makes the landing perfect.
            var downPos = heroJumpObject.position + Vector3.up;
            var hits = Physics.RaycastAll(downPos, Vector3.down, 5);
            var isPerfect = false;
            var haveTile = false;
            TileScript tileScript = null;
            foreach (var hit in hits)
            {
                var tileData = hit.transform.GetComponent<DataTile>();
                if (tileData != null)
                {
                    haveTile = true;
                    tileScript = tileData.transform.parent.GetComponent<TileScript>();
                    if (tileData.Type == ZoneType.PERFECT)
                    {
                        isPerfect = true;
                    }
                }
            }
            // Perfect state drives both the music layer in SoundEngine and the material colors in
            // ColorController.
            soundEngine.IsPerfectLine = isPerfect;
            colorController.IsPerfect = isPerfect;
            var prevMulti = session.Multiplier;
            if (isPerfect)
            {
                // Perfect beats count toward the star only during the first pass through the
                // track.
                if (soundEngine.LoopCounter == 0)
                {
                    session.PerfectBeatCount++;
                }
                if (tileScript != null)
                {
                    tileScript.OnPerfect();
                }
                multiplierScoreCounter++;
                // Example: with a step of 5, ten perfect landings in a row give 2. Fewer than five
                // give a quotient below 1, so the multiplier stays at 1.
                var multi = multiplierScoreCounter / settings.MultiplierStep;
                session.Multiplier = multi > 1 ? multi : 1;
            }
            else
            {
                multiplierScoreCounter = 0;
                session.Multiplier = 1;
            }
            if (tileScript != null)
            {
                tileScript.OnTap();
                // Passes the tile's z minus 0.5, and SyncWithPos subtracts another 0.5.
                SyncWithPos(tileScript.transform.position.z - 0.5f);
            }
            // Having no tile under the hero means death.
            isDeath = !haveTile;
            if (isDeath)
            {
                Debug.Log("Death");
                soundEngine.Stop();
                ProcessingSignals.Default.Send(new SignalGame { State = GameState.GAMEOVER });
                GoogleAds.Instance.ShowInterstitial();
                // The jumping child drops to world y -5 over two SPB, and the result is saved at
                // once.
                heroJumpObject.DOMoveY(-5, soundEngine.SPB * 2);
                SaveResult();
                return true;
            }
            else
            {
                // The effect is turned off and then on again so it restarts on each landing.
                HeroHitFX.SetActive(false);
                HeroHitFX.SetActive(true);

                // Example: a multiplier of 2 adds 20. The signal also reports whether this landing
                // changed the multiplier.
                var score = session.Multiplier * 10;
                session.Score += score;
                ProcessingSignals.Default.Send(new SignalAddScore { Score = score, IsChangedMultiplier = (prevMulti != session.Multiplier) });
            }
            return false;
        }

        private void SyncWithPos(float z)
        {
            // The target ends up at the tile's z minus 1 in total. If the hero is farther from it
            // than one frame's travel, it is nudged 40% of that travel toward the target; smaller
            // gaps are left alone.
            var platformZ = z - 0.5f;
            var delta = platformZ - heroTransform.position.z;
            var speed = soundEngine.Speed * Time.deltaTime;
            if (Mathf.Abs(delta) > speed)
            {
                if (delta > 0)
                {
                    heroTransform.Translate(0, 0, speed * 0.4f);
                }
                else
                {
                    heroTransform.Translate(0, 0, -speed * 0.4f);
                }
            }
        }

        private void SaveResult()
        {
            int stars = 0;
            // 1st star
            if (session.CompleteBeatCount >= session.BeatCount)
            {
                stars += 1;
            }
            // 2nd star
            if (session.PerfectBeatCount >= session.BeatCount)
            {
                stars += 1;
            }
            // 3rd star
            if (session.IsStarCollected)
            {
                stars += 1;
            }
            // The final score adds StarScore per star and BallScore per collected ball. Example:
            // 500 points, 2 stars at 100 and 3 balls at 10 give 730.
            var score = session.Score;
            score += stars * settings.StarScore;
            score += session.CollectedBallCount * settings.BallScore;
            // Best score and best star count are kept separately, so the stored pair can come from
            // different runs.
            var itemSave = saves.GetSave(TrackIndex);
            if (score > itemSave.Score)
            {
                itemSave.Score = score;
            }
            if (stars > itemSave.StarsCount)
            {
                itemSave.StarsCount = stars;
            }
            Common.DataSaver.Instance.Save(settings.PathSaves, saves);
        }

        private void PrepareTrack()
        {
            soundEngine.Load(TrackIndex);
            var trackData = Common.InstanceBox.Get<ContentPack>().GetByIndex(TrackIndex);
            TextTrackTitle.text = trackData.Name;
            mainTrackPoints.Clear();
            foreach (var musicMap in soundEngine.MainThemeMap)
            {
                mainTrackPoints.Add(musicMap.BitNumber, musicMap.BitDuration);
            }
            spawner.Prepare(mainTrackPoints);
            // One less than the engine's beat count; both beat-based star checks in SaveResult
            // compare against this.
            session.BeatCount = soundEngine.BeatCount - 1;
        }

        public void HandleSignal(SignalCollectable arg)
        {
            HeroPickUpFX.SetActive(false);
            HeroPickUpFX.SetActive(true);
        }

        public void HandleSignal(SignalStartGame arg)
        {
            // Music starts with no delay, and the first beat is raised on the engine's first
            // Update while playing.
            soundEngine.Play(0);
        }
    }
}
