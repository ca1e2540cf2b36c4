using System.Collections.Generic;
using UnityEngine;

namespace Telrolin.Game.Utils
{
    public class PoolManager : SingletonInstance<PoolManager>
    {
        public PoolItem[] Items;
        GameObject[] _items;
        public Vector3 PoolItemHidePosition;

        private void Start()
        {
            PreparePool();
        }

        /// <summary>
        /// Builds all pooled instances at Start, parked at PoolItemHidePosition with components
        /// off. Entries with IsCreated set, the default, are skipped.
        /// </summary>
        private void PreparePool()
        {
            List<GameObject> items = new List<GameObject>();
            for (int i = 0; i < Items.Length; i++)
            {
                if (!Items[i].IsCreated)
                {
                    for (int j = 0; j < Items[i].Count; j++)
                    {
                        GameObject item = Instantiate(Items[i].Prefab);
                        item.transform.position = PoolItemHidePosition;
                        items.Add(item);
                        // Every pooled prefab must carry a PoolObject, or this throws.
                        item.GetComponent<PoolObject>().DisableComponents();
                    }
                }
            }

            _items = items.ToArray();
        }

        /// <summary>
        /// Both Instantinate overloads return null for every index.
        /// </summary>
        public GameObject Instantinate(int index, Vector3 position)
        {
            return null;
        }

        public GameObject Instantinate(int index)
        {
            return null;
        }
    }

    [System.Serializable]
    public class PoolItem
    {
        public GameObject Prefab;
        [Range(0, 100)]
        public int Count;
        /// <summary>
        /// Defaults to true, so an entry is pooled only once this is cleared in the inspector.
        /// </summary>
        public bool IsCreated = true;
    }
}
