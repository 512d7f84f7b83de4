/*
 * Configures an animation effector's handles: a translation handle at the object's position and a
 * rotation handle at a set length along its facing. GetHandleData works both out in world space,
 * scaled by the smaller of the x and y lossy scales, and OnDrawGizmos draws clear spheres 5%
 * larger than each enabled handle.
 */
using UnityEngine;
using Vo;

namespace BeastBreaker.Animation
{
    [SelectionBase]
    public class AnimationEffector : VoBehaviour
    {
        //Configuration
        public bool canBeTranslated = true;
        public float translationHandleRadius = 200;
        public bool canBeRotated = true;
        public float rotationHandleRadius = 200;
        public float rotationHandleLength = 600;
        public Color color = Color.white;
        public float initialRotation;

        public void OnDrawGizmos()
        {
            var data = GetHandleData();

            Gizmos.color = Color.clear;

            if (canBeRotated)
            {
                Gizmos.DrawSphere(data.rotationHandlePosition, data.rotationHandleRadius * 1.05f);
            }

            if (canBeTranslated)
            {
                Gizmos.DrawSphere(data.translationHandlePosition, data.translationHandleRadius * 1.05f);
            }
        }

        public AnimationEffectorHandleData GetHandleData()
        {
            // With lossy scale (2, 0.5, 1) the scale is 0.5, so the default 200 radii become 100
            // and the 600 length becomes 300.
            var scale    = Mathf.Min(transform.lossyScale.x, transform.lossyScale.y);
            var anchorWP = new Vector3(transform.position.x, transform.position.y, transform.position.z);

            var rotationHandleWP = new Vector3(rotationHandleLength * scale, 0, 0);
            // With z rotation 90, initialRotation 0, scale 1 and length 600, (600, 0, 0) turns
            // into (0, 600, 0), so the handle sits 600 units above the anchor.
            rotationHandleWP = Quaternion.AngleAxis(transform.eulerAngles.z + initialRotation, Vector3.forward) * rotationHandleWP;   //Rotate to face same direction as us
            rotationHandleWP += anchorWP;

            return new AnimationEffectorHandleData()
            {
                translationHandlePosition = anchorWP,
                translationHandleRadius   = translationHandleRadius * scale,
                rotationHandlePosition    = rotationHandleWP,
                rotationHandleRadius      = rotationHandleRadius * scale,
                scale                     = scale,
            };
        }
    }
}
