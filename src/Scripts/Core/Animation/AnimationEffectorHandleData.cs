using UnityEngine;

namespace BeastBreaker.Animation
{
    /// <summary>
    /// World positions and radii of an AnimationEffector's handles.
    /// </summary>
    public struct AnimationEffectorHandleData
    {
        public Vector3 translationHandlePosition;
        public float translationHandleRadius;
        public Vector3 rotationHandlePosition;
        public float rotationHandleRadius;
        public float scale;
    }
}
