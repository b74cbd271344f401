/*
 * Draws a bar visualizer from an audio spectrum. Awake spawns a centred row of column objects, and
 * each frame Update reads the AudioSource spectrum and rescales every column's height. The height
 * ceiling CurHeight rises at HeightSpeed per second while IsPerfect is true and falls otherwise,
 * clamped between MaxHeightMin and MaxHeightMax, so the bars can grow taller only while IsPerfect
 * holds.
 */
using UnityEngine;
using NaughtyAttributes;

namespace TilesHop
{
    public class EqualizerScript : MonoBehaviour
    {
        public float CurHeight = 2f;
        public float UpdateSentivity = 10;
        public float MinHeight;
        public float marginPercentage = 0.9f;
        public float BaseSize = 25;

        /// <summary>
        /// GetSpectrumData needs a power-of-two sample count within this range. Only the first
        /// ColumnCount bins are read.
        /// </summary>
        [Range(64, 8192)]
        [Space(15)]
        public int VisualizerSimples = 64;

        public float HeightSpeed = 5;
        public float MaxHeightMin = 2;
        public float MaxHeightMax = 30;

        [Space(15)]
        public int ColumnCount;
        public Transform ColumnParent;
        public Transform ColumnPrefab;

        [BoxGroup("Perfect Settings")] public bool IsPerfect;

        [Space(15)]
        public AudioSource AudioSource;

        private Transform[] visualizerObjects;

        private float stepX;
        private float scaleX;

        private float[] samplesData;

        private void Awake()
        {
            // Columns split BaseSize evenly and are centred on the parent. For example, BaseSize
            // 25 with 25 columns gives a step of 1, a width of 0.9 and x positions from -12.5 to
            // 11.5.
            stepX = BaseSize / ColumnCount;
            scaleX = stepX * marginPercentage;

            visualizerObjects = new Transform[ColumnCount];

            for (var i = 0; i < ColumnCount; i++)
            {
                var go = Instantiate(ColumnPrefab, ColumnParent);
                visualizerObjects[i] = go;

                go.localPosition = new Vector3(i * stepX - BaseSize / 2, 0, 0);
                go.localScale = new Vector3(scaleX, MinHeight, scaleX);
            }

            samplesData = new float[VisualizerSimples];
        }

        void Update()
        {
            if (AudioSource == null) return;

            CurHeight += (IsPerfect ? 1 : -1) * HeightSpeed * Time.deltaTime;

            if (CurHeight < MaxHeightMin) CurHeight = MaxHeightMin;
            if (CurHeight > MaxHeightMax) CurHeight = MaxHeightMax;


            AudioSource.GetSpectrumData(samplesData, 0, FFTWindow.Rectangular);

            // Subtracting the lowest visible bin makes the quietest column rest at MinHeight.
            float minScale = float.MaxValue;
            for (int i = 0; i < ColumnCount; i++)
            {
                if (samplesData[i] < minScale)
                    minScale = samplesData[i];
            }

            for (int i = 0; i < ColumnCount; i++)
            {
                // Mathf.Lerp clamps t to the range 0 to 1, so with the default sensitivity of 10
                // (t = 5) columns jump straight to the target. For example, with MinHeight 0.1 and
                // CurHeight 2, a bin 0.1 above the minimum gives 0.1 + 0.1 * 1.9 * 5 = 1.05.
                float newScaleY = MinHeight + (samplesData[i] - minScale) * (CurHeight - MinHeight) * 5;
                var itemScale = visualizerObjects[i].localScale;

                itemScale.y = Mathf.Clamp(Mathf.Lerp(itemScale.y, newScaleY, UpdateSentivity * 0.5f), MinHeight, CurHeight);

                visualizerObjects[i].localScale = itemScale;
            }
        }
    }
}
