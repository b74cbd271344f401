/*
 * Tile feedback. OnTap dips the tile with a single quarter-second DOTween jump back to its own
 * position. OnPerfect shows the perfect-hit effect, and OnDisable hides it again so it is off when
 * the object is reused.
 */
using UnityEngine;
using DG.Tweening;

namespace TilesHop
{
    public class TileScript : MonoBehaviour
    {
        public GameObject FX_OnPerfectHit;

        public void OnTap()
        {
            transform.DOJump(transform.position, -0.5f, 1, 0.25f);
        }

        public void OnPerfect()
        {
            if (FX_OnPerfectHit == null) return;
            FX_OnPerfectHit.SetActive(true);
        }

        private void OnDisable()
        {
            if (FX_OnPerfectHit != null)
                FX_OnPerfectHit.SetActive(false);
        }
    }
}
