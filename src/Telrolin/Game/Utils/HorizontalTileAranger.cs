/*
 * Lays out the active children that have a SpriteRenderer in a row along local X, placing each by
 * its sprite's half-width. It reruns on every Inspector change.
 */
using UnityEngine;

namespace Telrolin.Game.Utils
{
    public class HorizontalTileAranger : MonoBehaviour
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
                float valueX = Offest;

                for (int i = 0; i < transform.childCount; i++)
                {
                    if (transform.GetChild(i).gameObject.activeInHierarchy)
                    {
                        SpriteRenderer renderer = transform.GetChild(i).GetComponent<SpriteRenderer>();

                        if (renderer)
                        {
                            // Example with Offest 0, Spacing 1 and half-widths of 2: child 0 sits
                            // at 3 and leaves the total at 5, and child 1 sits at 5+2+1+1=9 and
                            // leaves 11. The extra Spacing tests the child index, so it still
                            // applies when child 0 was skipped.
                            valueX += renderer.bounds.extents.x + Spacing;
                            if (i != 0)
                            {
                                valueX += Spacing;
                            }
                            transform.GetChild(i).localPosition = new Vector3(valueX, 0, 0);

                            valueX += renderer.bounds.extents.x;
                        }
                    }
                }
            }
        }
    }
}
