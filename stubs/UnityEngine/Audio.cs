// Stand-in for Unity's audio: clips made from samples, sources whose play position advances
// with the frames, a magnitude spectrum of the samples at the play position, and a mixer with
// named groups and exposed parameters. Nothing is heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public enum FFTWindow { Rectangular }

    public class AudioClip : Object
    {
        private float[] data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public AudioDataLoadState loadState { get; private set; }
        public float length { get { return (float)samples / frequency; } }

        /// <summary>
        /// stream is ignored: the samples are always held in an array in memory.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name, samples = lengthSamples, channels = channels, frequency = frequency,
                data = new float[lengthSamples * channels]
            };
        }

        public bool SetData(float[] values, int offsetSamples)
        {
            Array.Copy(values, 0, data, offsetSamples * channels, Math.Min(values.Length, data.Length - offsetSamples * channels));
            return true;
        }

        public bool LoadAudioData()
        {
            loadState = AudioDataLoadState.Loaded;
            return true;
        }

        internal float Sample(int index, int channel)
        {
            int i = index * channels + channel;
            return index >= 0 && i < data.Length ? data[i] : 0;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        public float pitch = 1;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (isPlaying) time = 0;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying) return;
            time += deltaTime * pitch;
            if (time < clip.length) return;
            if (loop) time -= clip.length;
            else Stop();
        }

        /// <summary>Fills samples with the magnitude spectrum (0 to half the sample rate) of the
        /// clip's samples from the play position on.</summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            if (clip == null)
            {
                Array.Clear(samples);
                return;
            }
            // The window argument is ignored and the length of samples is not checked, whereas
            // Unity requires a power of two from 64 to 8192.
            int n = samples.Length * 2;
            int start = (int)(time * clip.frequency);
            for (int k = 0; k < samples.Length; k++)
            {
                double re = 0, im = 0;
                for (int i = 0; i < n; i++)
                {
                    double angle = 2 * Math.PI * k * i / n;
                    float value = clip.Sample(start + i, channel);
                    re += value * Math.Cos(angle);
                    im -= value * Math.Sin(angle);
                }
                samples[k] = (float)(Math.Sqrt(re * re + im * im) * 2 / n);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixer : Object
    {
        private readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        private readonly Dictionary<string, float> parameters;

        /// <summary>A mixer with the named groups and the exposed parameters at their values.</summary>
        public AudioMixer(string[] groupNames, Dictionary<string, float> exposed)
        {
            foreach (var groupName in groupNames) groups.Add(new AudioMixerGroup { name = groupName, audioMixer = this });
            parameters = new Dictionary<string, float>(exposed);
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.Where(g => g.name.Contains(subPath)).ToArray();
        }

        public bool SetFloat(string name, float value)
        {
            if (!parameters.ContainsKey(name)) return false;
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }
    }
}
