/*
 * Draws editor gizmo lines in LineColor between the Start and End transforms of each VectorTuple.
 * Tuples that are null or lack either end are skipped, and nothing is drawn while the array is
 * unset.
 */
using UnityEngine;

namespace Telrolin.Game.Utils
{
    public class GizmoLineDrawer : MonoBehaviour
    {
        public VectorTuple[] Points;
        public Color LineColor;

        private void OnDrawGizmos()
        {
            if (Points == null)
                return;

            for (int i = 0; i < Points.Length; i++)
            {
                if (Points[i] != null && Points[i].Start && Points[i].End)
                {
                    Gizmos.color = LineColor;
                    Gizmos.DrawLine(Points[i].Start.position, Points[i].End.position);
                }
            }
        }
    }
    
    [System.Serializable]
    public class VectorTuple
    {
        public Transform Start;
        public Transform End;
    }
}
