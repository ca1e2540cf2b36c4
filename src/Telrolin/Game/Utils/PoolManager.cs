/*
 * Pre-instantiates prefabs in Start and hands the instances out in rotation through Instantinate.
 * All instances sit in one flat array; _firstItem gives where each Items entry's block starts, and
 * _handedOut counts the calls made per entry. Instances wait at PoolItemHidePosition with their
 * PoolObject components off until they are handed out, so Instantinate needs Start to have run
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telrolin.Game.Utils
{
    public class PoolManager : SingletonInstance<PoolManager>
    {
        public PoolItem[] Items;
        GameObject[] _items;
        int[] _firstItem;
        int[] _handedOut;
        public Vector3 PoolItemHidePosition;

        private void Start()
        {
            PreparePool();
        }

        private void PreparePool()
        {
            List<GameObject> items = new List<GameObject>();
            _firstItem = new int[Items.Length];
            for (int i = 0; i < Items.Length; i++)
            {
                _firstItem[i] = items.Count;
                // Entries with IsCreated true, which is the default, get no instances, but they
                // still record a start index so that later entries' blocks line up.
                if (!Items[i].IsCreated)
                {
                    for (int j = 0; j < Items[i].Count; j++)
                    {
                        GameObject item = Instantiate(Items[i].Prefab);
                        item.transform.position = PoolItemHidePosition;
                        items.Add(item);
                        // Every pooled prefab must carry a PoolObject, or this call throws.
                        item.GetComponent<PoolObject>().DisableComponents();
                    }
                }
            }

            _items = items.ToArray();
            _handedOut = new int[Items.Length];
        }

        /// <summary>
        /// Both Instantinate overloads hand out the instances made for Items[index] in turn, with
        /// their components on; an entry that was not pooled gives null.
        /// </summary>
        public GameObject Instantinate(int index, Vector3 position)
        {
            GameObject item = Instantinate(index);
            if (item)
            {
                item.transform.position = position;
            }
            return item;
        }

        public GameObject Instantinate(int index)
        {
            if (Items[index].IsCreated || Items[index].Count == 0)
            {
                return null;
            }
            // % binds tighter than +, and the post-increment advances the counter. For a block
            // starting at 5 with Count 3, calls return slots 5, 6, 7 and then 5 again, whether or
            // not that instance is still in use.
            GameObject item = _items[_firstItem[index] + _handedOut[index]++ % Items[index].Count];
            item.GetComponent<PoolObject>().EnableComponents();
            return item;
        }
    }

    [System.Serializable]
    public class PoolItem
    {
        public GameObject Prefab;
        [Range(0, 100)]
        public int Count;
        public bool IsCreated = true;
    }
}
