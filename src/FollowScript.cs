/*
 * Keeps this object moving along FollowDirection in step with FollowObject. Start records the
 * offset from the target's projection onto that axis, and Update reapplies it each frame, so with
 * the default Z axis only the target's Z motion is followed.
 */
using UnityEngine;

namespace TilesHop
{
    public class FollowScript : MonoBehaviour
    {
        public Transform FollowObject;
        public Vector3 FollowDirection = new Vector3(0, 0, 1);

        private Vector3 dif;

        private void Start()
        {
            dif = transform.position - Vector3.Project(FollowObject.position, FollowDirection);
        }

        private void Update()
        {
            transform.position = Vector3.Project(FollowObject.position, FollowDirection) + dif;
        }
    }

}
