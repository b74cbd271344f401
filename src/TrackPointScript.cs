/*
 * Holds the label PlatformSpawner fills with a progress percentage on spawned track markers.
 */
using UnityEngine;
using TMPro;

namespace TilesHop
{
    public class TrackPointScript : MonoBehaviour
    {
        public TextMeshProUGUI Text;
    }
}
