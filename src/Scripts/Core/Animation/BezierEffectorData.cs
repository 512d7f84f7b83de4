using UnityEngine;

namespace BeastBreaker.Animation
{
    /// <summary>
    /// World positions and radii of a BezierEffector's anchor and handles.
    /// </summary>
    public struct BezierEffectorData
    {
        public Vector3 anchorPosition;
        public float anchorRadius;
        public Vector3 handle1Position;
        public Vector3 handle2Position;
        public float handleRadius;
        public float scale;
    }
}
