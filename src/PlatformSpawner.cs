/*
 * Lays out the track along Z one beat at a time. Each beat gets a platform in a random lane,
 * except special beats taken from the main track points: these get a circle placed between their
 * neighbours, and one random special beat becomes a star instead. Prepare must run before spawning
 * so the special set and star beat are set, and Pool and GameSettings must already be in
 * InstanceBox when Awake runs. Spawned objects are kept by beat so RemoveTile can give them back,
 * and progress markers are added at quarter points.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Common;
using TMPro;

namespace TilesHop
{
    public class PlatformSpawner : MonoBehaviour
    {
        public Transform PlatformsParent;
        [Space(15)]
        public Vector3 PlatformShift = new Vector3(0, 0.008f, 0.01f);

        [Space(15)]
        public GameObject PlatformPrefab;
        public GameObject CirclePrefab;
        public GameObject StarPrefab;

        public bool IsSimpleLine;

        [Space(15)]
        public Transform TrackPointParent;
        public GameObject TrackPointPrefab;

        private float platformSize;
        private float platformStep;
        private float amplitude;

        private int starBeat;

        /// <summary>
        /// Holds the spawned platform, circle or star for each beat. Add throws on a repeated beat,
        /// so a beat can be spawned only once until it is removed.
        /// </summary>
        private Dictionary<int, Transform> platforms = new Dictionary<int, Transform>();
        private readonly List<int> specials = new List<int>();

        private void Awake()
        {
            Pool pool = InstanceBox.Get<Pool>();
            // Creates ten inactive copies of each pooled prefab up front. The star prefab is not
            // pooled.
            pool.Instantiate(PlatformPrefab, 10);
            pool.Instantiate(CirclePrefab, 10);

            GameSettings settings = InstanceBox.Get<GameSettings>();

            platformSize = settings.PlatformSize;
            platformStep = settings.AppearPlatformStep;
            amplitude = settings.MaxXAmplitude / 2;
        }

        public void AddTileSimple(int beat)
        {
            AddTile(beat);
        }

        /// <summary>
        /// Beats are tested modulo beatCount, so the special pattern repeats past the track end:
        /// beat 109 of 100 is checked as 9. A special beat gets no platform here but still gets the
        /// progress-marker check.
        /// </summary>
        public void AddTile(int beat, int beatCount)
        {
            if (!specials.Contains(beat % beatCount))
            {
                AddTile(beat);
            }

            TryAddTrackPoint(beat, beatCount);
        }

        public void TryAddCircle(int beat, int beatCount)
        {
            if (specials.Contains(beat % beatCount))
            {
                AddCircle(beat);
            }
        }

        /// <summary>
        /// Negative or unknown beats are ignored. The star is destroyed rather than pooled because
        /// it was made with Instantiate. Other objects return under the prefab picked by the same
        /// special test used when spawning, so each goes back to the right list.
        /// </summary>
        public void RemoveTile(int beat, int beatCount)
        {
            if (beat < 0) return;

            if (!platforms.ContainsKey(beat))
            {
                return;
            }

            if(beat == starBeat)
            {
                Destroy(platforms[beat].gameObject);
                return;
            }

            GameObject prefab = specials.Contains(beat % beatCount) ? CirclePrefab : PlatformPrefab;

            InstanceBox.Get<Pool>().Return(prefab, platforms[beat].gameObject);

            if (platforms.ContainsKey(beat))
            {
                platforms.Remove(beat);
            }
        }

        /// <summary>
        /// Each entry is a start beat and a length, and the beats strictly inside the span become
        /// special. For example, {8: 4} marks 9, 10 and 11, and a length of 1 marks none.
        /// </summary>
        public void Prepare(Dictionary<int, int> mainTrackPoints)
        {
            specials.Clear();

            foreach (var item in mainTrackPoints)
            {
                var first = item.Key + 1;
                var last = item.Key + item.Value;

                for (int i = first; i < last; i++)
                {
                    specials.Add(i);
                }
            }

            if (specials.Count == 0)
            {
                starBeat = -1;
            }
            else
            {
                starBeat = specials[Random.Range(0, specials.Count)];
            }

            // One special beat is the star, so the rest count as balls. The count is clamped at
            // zero when there are no special beats.
            InstanceBox.Get<DataGameSession>().SpecialBallCount = Mathf.Max(0, specials.Count - 1);
        }

        private void AddCircle(int beat)
        {
            // A circle sits midway between its neighbors; inside a longer span the next neighbor is
            // not placed yet, so the circle lines up with the previous one. Without the previous
            // neighbor nothing is spawned.
            if (!platforms.ContainsKey(beat - 1))
            {
                return;
            }

            var circle = beat == starBeat ? Instantiate(StarPrefab).transform : InstanceBox.Get<Pool>().Create<Transform>(CirclePrefab);
            platforms.Add(beat, circle);

            var previous = platforms[beat - 1];
            var next = platforms.ContainsKey(beat + 1) ? platforms[beat + 1] : previous;

            float x = (previous.position.x + next.position.x) / 2f;
            // Halfway along the jump curve, so the circle hangs at mid-jump height.
            float y = InstanceBox.Get<GameSettings>().JumpCurve.Evaluate(0.5f);

            circle.parent = PlatformsParent;
            circle.position = new Vector3(x, y, GetZ(beat));
        }

        private void AddTile(int beat)
        {
            // Five evenly spaced lanes across the full width, e.g. 3.1 / 4 = 0.775 apart, running
            // from -1.55 to 1.55.
            platformStep = (amplitude * 2) / 4;

            // Random.Range with int arguments excludes the upper bound, so the lane index runs
            // from 0 to 4.
            float posX = -amplitude + Random.Range(0, 5) * platformStep;

            // The first beats (below 4) are centred so the run starts in a straight line.
            if(beat < 4)
            {
                posX = 0;
            }

            if(IsSimpleLine)
            {
                posX = 0;
            }

            Transform platform = InstanceBox.Get<Pool>().Create<Transform>(PlatformPrefab);
            platforms.Add(beat, platform);

            platform.parent = PlatformsParent;
            platform.position = new Vector3(posX, 0, GetZ(beat)) + PlatformShift;

            // The platform starts at zero scale and grows to full size over a quarter second with
            // DOTween.
            platform.localScale = Vector3.zero;
            platform.DOScale(Vector3.one, 0.25f);
        }

        /// <summary>
        /// Beat 1 sits at z = 0; with PlatformSize 3, beat 5 sits at z = 12.
        /// </summary>
        private float GetZ(int beat)
        {
            return (beat - 1) * platformSize;
        }

        private void TryAddTrackPoint(int beat, int beatCount)
        {
            // Integer quarter of the track. With 100 beats, markers go on beats 25, 50, 75 and
            // 100; with 10 beats, on 2, 4, 6 and 10, because 10 / 4 is 2.
            int step = beatCount / 4;
            string text;
            if(beat == step)
            {
                text = "25%";
            }
            else if (beat == step * 2)
            {
                text = "50%";
            }
            else if (beat == step * 3)
            {
                text = "75%";
            }
            else if (beat == beatCount)
            {
                text = "100%";
            }
            else
            {
                return;
            }

            GameObject trackPoint = Instantiate(TrackPointPrefab);
            trackPoint.transform.parent = TrackPointParent;
            // Keeps the prefab's X and Y and moves the marker only along Z, to the beat's
            // position.
            trackPoint.transform.position = trackPoint.transform.position.ChangeZ(GetZ(beat));

            TrackPointScript script = trackPoint.GetComponent<TrackPointScript>();

            script.Text.text = text;
        }

    }
}
