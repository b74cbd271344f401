/*
 * Cycles the hue of a list of materials every frame and moves their saturation up or down
 * depending on whether the hero is on a perfect zone. Each ColorizeMaterial keeps its own
 * CurrentColor. Update converts that color to HSV, shifts it, clamps it and writes it back to the
 * material's color property. Awake and OnDisable reset every entry to its StartColor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TilesHop
{
    public class ColorController : MonoBehaviour
    {
        public List<ColorizeMaterial> Materials;
        public bool IsPerfect;
        /// <summary>
        /// Hue added per second, in HSV units where one full cycle is 1.
        /// </summary>
        public float ColorSpeed = 10;
        /// <summary>
        /// Lowest saturation reached while the hero is not perfect.
        /// </summary>
        public float MinS = 0.75f;
        public float SSpeed = 1;
        // Use this for initialization
        private void Awake()
        {
            foreach (var material in Materials)
            {
                material.InitColor();
            }
        }

        // Update is called once per frame
        private void Update()
        {
            foreach (var material in Materials)
            {
                float h, s, v;
                Color.RGBToHSV(material.CurrentColor, out h, out s, out v);
                h += ColorSpeed * Time.deltaTime;
                // Hue wraps by snapping to the other end rather than by taking a remainder, so any
                // overshoot is dropped: 0.98 plus 0.05 becomes 0, not 0.03.
                if (h < 0)
                {
                    h = 1;
                }
                if (h > 1)
                {
                    h = 0;
                }
                // Saturation climbs toward 1 on perfect and sinks toward MinS otherwise, at SSpeed
                // per second. The value component v is kept unchanged.
                s += (IsPerfect ? 1 : -1) * SSpeed * Time.deltaTime;
                if (s < MinS)
                {
                    s = MinS;
                }
                if (s > 1)
                {
                    s = 1;
                }
                material.CurrentColor = Color.HSVToRGB(h, s, v);
                material.UpdateColor();
            }
        }

        private void OnDisable()
        {
            foreach (var material in Materials)
            {
                material.InitColor();
            }
        }
    }

    [System.Serializable]
    public class ColorizeMaterial
    {
        public Material Material;
        public string ColorProperty;
        public Color StartColor;
        public Color CurrentColor;

        public void InitColor()
        {
            Material.SetColor(ColorProperty, StartColor);
            CurrentColor = StartColor;
        }

        public void UpdateColor()
        {
            Material.SetColor(ColorProperty, CurrentColor);
        }
    }
}
