/*
 * Object pool asset keyed by prefab instance ID. Instantiate pre-creates inactive copies of a
 * prefab. Create hands out the first stored copy, activated, or makes a fresh copy when none
 * remain. Return deactivates an object and stores it under its prefab. A prefab must be registered
 * through Instantiate before Create or Return, otherwise the dictionary lookup throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TilesHop
{
    [CreateAssetMenu(fileName = "Pool", menuName = "Tools/Pool")]
    public class Pool : ScriptableObject
    {
        private Dictionary<int, List<GameObject>> items = new Dictionary<int, List<GameObject>>();

        public void Instantiate(GameObject prefab, int count)
        {
            // Registering the same prefab again replaces its list.
            items[prefab.GetInstanceID()] = new List<GameObject>(count);
            var list = items[prefab.GetInstanceID()];

            for (int i = 0; i < count; i++)
            {
                var go = Instantiate(prefab);
                go.SetActive(false);

                list.Add(go);
            }
        }

        public T Create<T>(GameObject original)
        {
            var list = items[original.GetInstanceID()];

            if(list.Count == 0)
            {
                // Fresh copies come back active and are untracked until returned, so the pool can
                // grow past its initial count.
                return Instantiate(original).GetComponent<T>();
            }

            var go = list[0];
            list.RemoveAt(0);

            go.SetActive(true);

            return go.GetComponent<T>();
        }

        public GameObject Create(GameObject original)
        {
            var list = items[original.GetInstanceID()];

            if (list.Count == 0)
            {
                return Instantiate(original);
            }

            var go = list[0];
            list.RemoveAt(0);

            go.SetActive(true);

            return go;
        }

        public void Return(GameObject original, GameObject go)
        {
            go.SetActive(false);
            items[original.GetInstanceID()].Add(go);
        }

    }

    [System.Serializable]
    public class PoolItem
    {
        public GameObject Prefab;
        public int Count;
    }
}
