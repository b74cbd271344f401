using UnityEngine;
using Homebrew;
using Common;

namespace TilesHop
{
    /// <summary>
    /// On the ball and star prefabs: the hero passing through the trigger collects it.
    /// </summary>
    public class CollectableScript : MonoBehaviour
    {
        public CollectableType Type;

        private void OnTriggerEnter(Collider other)
        {
            var session = InstanceBox.Get<DataGameSession>();
            if (Type == CollectableType.STAR)
            {
                session.IsStarCollected = true;
            }
            else
            {
                session.CollectedBallCount++;
            }

            ProcessingSignals.Default.Send(new SignalCollectable() { Type = Type });
            // Hidden rather than destroyed, so a pooled ball comes back when it is reused.
            gameObject.SetActive(false);
        }
    }
}
