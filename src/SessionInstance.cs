/*
 * Lazily created single instance held in a static field, so values such as SelectedTrack stay set
 * across scene loads while the app runs.
 */
using UnityEngine;

namespace TilesHop
{
    public class SessionInstance
    {
        private static SessionInstance instance;

        public static SessionInstance Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new SessionInstance();
                }

                return instance;
            }
        }

        public int SelectedTrack = -1;
    }
}
