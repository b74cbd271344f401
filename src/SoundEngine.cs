/*
 * Plays the track and turns its timeline into game beats. Load reads a track from the content pack
 * and fills three audio sources: the main theme, a perfect layer and a one-shot for collectables.
 * It then derives beat length, beat count and hero speed, and sends SignalTrackLoaded once the
 * clips are loaded. While the theme plays, Update wraps it at TrackLength with rising pitch and
 * raises OnBit once per Duration beats. It also fades the perfect layer in or out by volume, or by
 * a mixer lowpass when the track has no layer clip.
 */
using DG.Tweening;
using Homebrew;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace TilesHop
{
    public class SoundEngine : MonoBehaviour, IReceive<SignalCollectable>
    {
        public delegate void ActionBit();
        /// <summary>
        /// Raised once per step of Duration music beats; GameController subscribes to it to drive
        /// tiles and jumps.
        /// </summary>
        public ActionBit OnBit;
        /// <summary>
        /// Music beats per game beat. It scales both the step in CalculateBits and Speed.
        /// </summary>
        public int Duration = 2;
        public float Pitch = 1f;
        [Space(15)]
        public List<EqualizerScript> Equalizers;
        public List<TrackPoint> MainThemeMap;

        /// <summary>
        /// Time base for jumps, shortened as pitch rises: absoluteSPB times (2 - pitch).
        /// </summary>
        public float SPB { get; private set; }
        /// <summary>
        /// Hero speed in world units per second, including pitch.
        /// </summary>
        public float Speed { get; private set; }
        public float AbsoluteSpeed { get; private set; }
        public float TrackLength { get; private set; }
        /// <summary>
        /// Whole music beats up to TrackLength.
        /// </summary>
        public int BeatCount { get; private set; }
        /// <summary>
        /// Game beats raised since Load; it is not reset when the track loops.
        /// </summary>
        public int BeatCounter { get; private set; }
        public bool IsPlaying
        {
            get
            {
                if (mainTheme == null)
                {
                    return false;
                }
                return mainTheme.isPlaying;
            }
        }
        public float FullTrackTime { get; private set; }
        public float TrackDelta { get; private set; }
        public bool IsPerfectLine
        {
            get
            {
                return isPerfect;
            }
            set
            {
                isPerfect = value;
                foreach (var equalizer in Equalizers)
                {
                    equalizer.IsPerfect = isPerfect;
                }
            }
        }
        /// <summary>
        /// Number of times the track has wrapped.
        /// </summary>
        public int LoopCounter { get; private set; }

        private bool isPerfect;
        private GameSettings settings;
        private AudioSource mainTheme;
        private AudioSource perfectLine;
        private AudioSource circlesOneShoot;
        private AudioMixerGroup mixerGroup;
        private TrackData trackData;
        private bool lastIsPlaying;
        /// <summary>
        /// Used to spot the jump back in time after a wrap.
        /// </summary>
        private float lastTrackTime;
        private int prevBeatCount;
        private float absoluteSPB;

        private void Awake()
        {
            var mixer = Resources.Load("AudioMixer") as AudioMixer;
            // The first mixer group named Pitch Group; every source is routed there when created.
            mixerGroup = mixer.FindMatchingGroups("Pitch Group")[0];
            mainTheme = CreateAudioSource("Audio_MainTheme");
            foreach (var equalizer in Equalizers)
            {
                equalizer.AudioSource = mainTheme;
            }
            perfectLine = CreateAudioSource("Audio_Perfect");
            circlesOneShoot = CreateAudioSource("Audio_Circles");
            // The collectable sound is taken out of the pitch group, so pitch values set on that
            // group's mixer do not reach it.
            circlesOneShoot.outputAudioMixerGroup = null;
            // The perfect layer starts silent, and only PerfectLineByVolume raises it.
            perfectLine.volume = 0f;
        }

        private void OnEnable()
        {
            ProcessingSignals.Default.Add(this);
        }

        private void OnDisable()
        {
            ProcessingSignals.Default.Remove(this);
        }

        private void Update()
        {
            // On the frame playback starts, the perfect layer is aligned to the main theme's time.
            if (!lastIsPlaying && mainTheme.isPlaying)
            {
                perfectLine.time = mainTheme.time;
            }
            lastIsPlaying = mainTheme.isPlaying;
            if (!mainTheme.isPlaying)
            {
                return;
            }
            CheckEndTrack();
            CalculateBits();
            PerfectLine();
        }

        public void Load(int trackIndex)
        {
            settings = Common.InstanceBox.Get<GameSettings>();

            trackData = Common.InstanceBox.Get<ContentPack>().GetByIndex(trackIndex);
            Prepare();
            mainTheme.clip = trackData.MainThemClip;
            mainTheme.clip.LoadAudioData();
            perfectLine.clip = trackData.PerfectLineClip;
            if (perfectLine.clip != null)
            {
                perfectLine.clip.LoadAudioData();
            }
            circlesOneShoot.clip = trackData.CirclesOneShoot;
            circlesOneShoot.clip.LoadAudioData();
            circlesOneShoot.volume = settings.VolumeBell;
            // Seconds per beat; example: 120 BPM gives 0.5. The float literal keeps the int BPM from
            // dividing as integers.
            absoluteSPB = 1f / trackData.BPM * 60;
            BeatCounter = 0;
            TrackLength = mainTheme.clip.length;
            // Example: a 60-second clip at 120 BPM holds 120 beats; minus 4 leaves 116, and
            // TrackLength becomes 58 seconds. Cutting it short keeps the wrap in CheckEndTrack
            // ahead of the end of the non-looping clip.
            BeatCount = (int)(TrackLength / absoluteSPB) - 4;
            TrackLength = BeatCount * absoluteSPB;
            // SetPitch needs absoluteSPB and settings, both of which are set above.
            SetPitch(Pitch);
            StartCoroutine(CheckLoadingState());
        }

        private IEnumerator CheckLoadingState()
        {
            var isLoading = true;
            // Polls each frame until the main clip and, if present, the perfect clip report
            // Loaded, then waits one more second before the loaded signal.
            while (isLoading)
            {
                var loadedMain = (mainTheme.clip.loadState == AudioDataLoadState.Loaded);
                var loadedPerfect = (perfectLine.clip == null || perfectLine.clip.loadState == AudioDataLoadState.Loaded);
                isLoading = !(loadedMain && loadedPerfect);
                yield return 0;
            }
            yield return new WaitForSeconds(1);
            Debug.Log("loaded");
            ProcessingSignals.Default.Send(new SignalTrackLoaded());
        }

        public void SetPitch(float pitch)
        {
            mainTheme.pitch = pitch;
            perfectLine.pitch = pitch;
            // Example at 0.5 seconds per beat and pitch 1.1: SPB becomes 0.45, Speed grows by a
            // tenth, and the mixer PitchValue gets 1/1.1, about 0.91.
            SPB = absoluteSPB + absoluteSPB * (1 - pitch);
            // At pitch 1 the hero covers one PlatformSize per game beat: size 2, 0.5 seconds per
            // beat and Duration 2 give 2 units per second, one beat per second.
            Speed = (settings.PlatformSize / absoluteSPB) / Duration * pitch;
            AbsoluteSpeed = (settings.PlatformSize / absoluteSPB) / Duration;
            mixerGroup.audioMixer.SetFloat("PitchValue", 1 / pitch);
        }

        public void Play(float delay)
        {
            // Resetting the step count makes the first playing Update raise a beat at once.
            prevBeatCount = 0;
            Common.Tools.StartTimer(this, delay, () =>
            {
                mainTheme.Play();
                perfectLine.Play();
            });
        }

        public void Stop()
        {
            // Stopping slides the theme's pitch to 0.5 over a second and fades the perfect layer
            // over 0.4 seconds, and each source stops when its tween completes.
            mainTheme.DOPitch(0.5f, 1).OnComplete(() =>
            {
                mainTheme.Stop();
            });
            perfectLine.DOFade(0, 0.4f).OnComplete(() =>
            {
                perfectLine.Stop();
            });
        }

        private void Prepare()
        {
            // Parses comma-separated number-dash-duration pairs: for example 16-2,32-4 gives beats
            // 16 and 32 lasting 2 and 4. An empty string leaves the map empty, and a pair without
            // a dash makes the index or int.Parse throw.
            MainThemeMap = new List<TrackPoint>();
            if (trackData.MainThemeMapString.Length == 0)
            {
                return;
            }
            var pairs = trackData.MainThemeMapString.Split(',');
            foreach (var pair in pairs)
            {
                var parts = pair.Split('-');
                MainThemeMap.Add(new TrackPoint
                {
                    BitNumber = int.Parse(parts[0]),
                    BitDuration = int.Parse(parts[1])
                });
            }
        }

        private void CheckEndTrack()
        {
            if (mainTheme.time >= TrackLength)
            {
                // The overshoot past TrackLength is kept, so no time is lost. The perfect layer
                // follows, and each loop raises pitch by 0.1.
                mainTheme.time = mainTheme.time - TrackLength;
                perfectLine.time = mainTheme.time;
                LoopCounter++;
                Pitch += 0.1f;
                SetPitch(Pitch);
            }
            var prev = FullTrackTime;
            // Total time across all loops, which keeps growing through a wrap. TrackDelta is its
            // change since the previous playing frame.
            FullTrackTime = mainTheme.time + LoopCounter * TrackLength;
            TrackDelta = FullTrackTime - prev;
        }

        private void CalculateBits()
        {
            // Game beats are one-based steps of absoluteSPB times Duration. With 0.5 seconds and
            // Duration 2 the step turns at 1, 2 and 3 seconds, and time 0 already counts as step
            // 1.
            var currentBeatCount = (int)(mainTheme.time / (absoluteSPB * Duration)) + 1;
            if (lastTrackTime > mainTheme.time) // for end track
            {
                // After a wrap the step restarts at 1, which is above 0, so the first beat of the
                // new loop fires on that frame.
                prevBeatCount = 0;
            }
            lastTrackTime = mainTheme.time;
            if (currentBeatCount > prevBeatCount)
            {
                // Only one beat is raised per frame, even if several steps passed.
                prevBeatCount = currentBeatCount;
                BeatCounter++;
                if (OnBit != null)
                {
                    OnBit();
                }
            }
        }

        private void PerfectLine()
        {
            if(trackData.PerfectLineClip != null)
            {
                PerfectLineByVolume();
            }
            else
            {
                PerfectLineByLowpass();
            }
        }

        private void PerfectLineByVolume()
        {
            // The rate configured for the current state is applied per second, and the volume is
            // clamped to 0..PerfectLineMaxVolume.
            var speed = IsPerfectLine ? settings.PerfectFadeInSpeed : settings.PerfectFadeOutSpeed;
            var vol = perfectLine.volume + Time.deltaTime * speed;
            perfectLine.volume = Mathf.Clamp(vol, 0f, settings.PerfectLineMaxVolume);
        }

        private void PerfectLineByLowpass()
        {
            float freq;
            // If the mixer does not expose LowpassFreq, GetFloat fails and nothing changes.
            if (!mixerGroup.audioMixer.GetFloat("LowpassFreq", out freq))
            {
                return;
            }
            float speed = IsPerfectLine ? settings.PerfectLowpassInSpeed : settings.PerfectLowpassOutSpeed;
            freq += Time.deltaTime * speed;
            freq = Mathf.Clamp(freq, settings.PerfectLowpassMin, settings.PerfectLowpassMax);
            mixerGroup.audioMixer.SetFloat("LowpassFreq", freq);
        }

        private AudioSource CreateAudioSource(string name)
        {
            // Each source lives on its own child of this object. None plays on awake or loops,
            // since looping is handled by CheckEndTrack.
            var go = new GameObject(name);
            go.transform.parent = transform;
            var audioSource = go.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;
            audioSource.loop = false;
            audioSource.outputAudioMixerGroup = mixerGroup;
            return audioSource;
        }

        public void HandleSignal(SignalCollectable arg)
        {
            circlesOneShoot.Play();
        }
    }
}
