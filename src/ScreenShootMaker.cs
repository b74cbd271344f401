/*
 * Pressing Space saves a PNG screenshot to the persistent data folder, named from Prefix and the
 * current game time.
 */
using UnityEngine;

namespace TilesHop
{
    public class ScreenShootMaker : MonoBehaviour
    {
        public string Prefix = "Screen_";
        public int Counter = 1;

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.Space))
            {
                ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/" + Prefix + Time.time + ".png");
                Counter++;
            }
        }
    }

}
