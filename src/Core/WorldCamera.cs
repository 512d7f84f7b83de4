/*
 * Scene singleton for the world camera that moves it in 2D and converts screen points into world
 * space.
 */
using Vo;
using UnityEngine;

namespace BeastBreaker
{
    public class WorldCamera : VoSingleton<WorldCamera>
    {
        [Header("Pointers")]
        public new Camera camera;
        public VoShake shaker;

        /// <summary>
        /// Distance from the camera to the z = 0 plane when it sits at negative z, used as the
        /// depth for screen conversion.
        /// </summary>
        public float cameraDist => -transform.position.z;
        public Vector2 position
        {
            get => transform.position;
            // Keeps z, so the depth GetWorldPos relies on does not change.
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public Vector3 GetWorldPos(Vector2 screenPos)
        {
            return camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, cameraDist));
        }
    }
}
