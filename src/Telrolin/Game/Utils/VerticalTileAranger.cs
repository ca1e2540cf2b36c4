/*
 * Stacks the active children that have a SpriteRenderer upward along local Y from Offest, spacing
 * them by their sprites' half-heights, and reruns on every Inspector change.
 */
using UnityEngine;

namespace Telrolin.Game.Utils
{
    public class VerticalTileAranger : MonoBehaviour
    {
        public float Offest;
        public float Spacing;

        private void OnValidate()
        {
            ArangeTiles();
        }

        public void ArangeTiles()
        {
            if (transform.childCount > 0)
            {
                float valueY = Offest;

                for (int i = 0; i < transform.childCount; i++)
                {
                    if (transform.GetChild(i).gameObject.activeInHierarchy)
                    {
                        SpriteRenderer renderer = transform.GetChild(i).GetComponent<SpriteRenderer>();

                        if (renderer)
                        {
                            // Each sprite's centre lands at the running total plus its half-height
                            // plus Spacing, plus one more Spacing for any child index above 0.
                            // With Offest 1, Spacing 0.5 and half-heights of 1: child 0 sits at
                            // 2.5 and leaves 3.5, and child 1 sits at 5.5.
                            valueY += renderer.bounds.extents.y + Spacing;
                            if (i != 0)
                            {
                                valueY += Spacing;
                            }
                            transform.GetChild(i).localPosition = new Vector3(0, valueY, 0);

                            valueY += renderer.bounds.extents.y;
                        }
                    }
                }
            }
        }
    }
}
