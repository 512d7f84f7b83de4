/*
 * Stores an anchor and two optional handle transforms for a curve effector and reports them in
 * world space. GetHandleData scales both radii by the smaller of the x and y lossy scales, and
 * OnDrawGizmos draws clear spheres 5% larger than the anchor and each assigned handle.
 */
using UnityEngine;
using Vo;

namespace BeastBreaker.Animation
{
    /// <summary>
    /// Simple little component for storing configuration for curve (in spine sense) effectors.
    /// </summary>
    [SelectionBase]
    public class BezierEffector : VoBehaviour
    {
        //Configuration
        public Transform handle1;
        public Transform handle2;

        public float   anchorRadius  = 200;
        public Color   anchorColor   = Color.white;
        public float   handleRadius  = 100;
        public Color   handleColor   = Color.white;
        public bool    keepHandlesAligned = true;

        public void OnDrawGizmos()
        {
            var data = GetHandleData();

            Gizmos.color = Color.clear;
            
            // The anchor sphere is drawn every time; each handle sphere only when that handle is
            // assigned.
            Gizmos.DrawSphere(data.anchorPosition, data.anchorRadius * 1.05f);

            if (handle1 != null)
            {
                Gizmos.DrawSphere(data.handle1Position, data.handleRadius * 1.05f);
            }

            if (handle2 != null)
            {
                Gizmos.DrawSphere(data.handle2Position, data.handleRadius * 1.05f);
            }
        }

        public BezierEffectorData GetHandleData()
        {
            // With lossy scale (3, 1.5, 1) the scale is 1.5, so the default anchor radius of 200
            // becomes 300 and the handle radius of 100 becomes 150.
            var scale    = Mathf.Min(transform.lossyScale.x, transform.lossyScale.y);
            var anchorWP = new Vector3(transform.position.x, transform.position.y, transform.position.z);

            // An unassigned handle is reported as the world origin, so the position alone cannot
            // tell it apart from a handle placed at the origin.
            var handle1WP = handle1 == null ? Vector3.zero : new Vector3(handle1.position.x, handle1.position.y, handle1.position.z);
            var handle2WP = handle2 == null ? Vector3.zero : new Vector3(handle2.position.x, handle2.position.y, handle2.position.z);

            return new BezierEffectorData()
            {
                anchorPosition = anchorWP,
                anchorRadius = anchorRadius * scale,
                handle1Position = handle1WP,
                handle2Position = handle2WP,
                handleRadius = handleRadius * scale,
                scale = scale,
            };
        }
    }

}
