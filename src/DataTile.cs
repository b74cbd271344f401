using UnityEngine;

namespace TilesHop
{
    public enum ZoneType
    {
        NORMAL,
        PERFECT
    }

    /// <summary>
    /// On each zone child of a tile; the zone's parent holds the TileScript.
    /// </summary>
    public class DataTile : MonoBehaviour
    {
        public ZoneType Type;
    }
}
