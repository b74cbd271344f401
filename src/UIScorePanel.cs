/*
 * Shows the score and multiplier as plain text; the multiplier gets an x in front, so 3 reads x3.
 */
using UnityEngine;
using TMPro;

namespace TilesHop
{
    public class UIScorePanel : MonoBehaviour
    {
        public TextMeshProUGUI TextScore;
        public TextMeshProUGUI TextMultiplier;
        public GameObject ActiveStar;

        public void UpdateScore(long score)
        {
            TextScore.text = score.ToString();
        }

        public void UpdateMultiplier(int multiplier)
        {
            TextMultiplier.text = "x" + multiplier;
        }
    }
}
