/*
 * View references for one finish-panel row: the main value text, the bonus text, and the plain and
 * earned star objects that UIFinishPanel toggles.
 */
using UnityEngine;
using TMPro;

namespace TilesHop
{
    public class ItemStatistic : MonoBehaviour
    {
        public TextMeshProUGUI TextMain;
        public TextMeshProUGUI TextScore;

        public GameObject Star;
        public GameObject StarActive;
    }
}
