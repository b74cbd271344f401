/*
 * Registers the listed assets in InstanceBox on Awake and clears the registry when this object is
 * destroyed. Components that call InstanceBox.Get in their own Awake depend on this Awake running
 * first.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace TilesHop
{
    public class StarterScene : MonoBehaviour
    {
        public List<ScriptableObject> InitObjects;

        private void Awake()
        {
            foreach (var item in InitObjects)
            {
                InstanceBox.Add(item);
            }
        }

        private void OnDestroy()
        {
            InstanceBox.Clear();
        }
    }

}
