/*
 * Moves each listed Transform to the world position of its paired ArrangePosition. This happens
 * once in Start when ArrangeOnStart is set, or whenever ArrangeItems is called, and rotation and
 * scale are left unchanged.
 */
using UnityEngine;

namespace Telrolin.Game.Utils
{
    public class InSceneArranger : MonoBehaviour
    {
        public ArrangeTuple[] IteemsToArrange;
        public bool ArrangeOnStart;

        private void Start()
        {
            if(ArrangeOnStart) {
                ArrangeItems();
            }
        }

        public void ArrangeItems()
        {
            for(int i = 0 ; i < IteemsToArrange.Length ; i ++)
            {
                IteemsToArrange[i].GameObject.position = IteemsToArrange[i].ArrangePosition.position;
            }
        }
    }

    [System.Serializable]
    public class ArrangeTuple
    {
        public Transform GameObject;
        public Transform ArrangePosition;
    }
}
