/*
 * Tests screen positions for input: whether a point lies inside the screen, and whether an enabled
 * UI graphic's rectangle covers it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vo
{
    public static class VoInput
    {
        public static bool IsOnScreen(Vector2 position)
        {
            // The bounds are half-open: x = 0 is on screen, while x = Screen.width is off it.
            return position.x >= 0 && position.y >= 0 && position.x < Screen.width && position.y < Screen.height;
        }

        /// <summary>
        /// Whether an active UI graphic lies under the screen position.
        /// </summary>
        public static bool IsOverlappingCanvas(Vector2 position)
        {
            // Each call searches the loaded Graphics again and skips disabled ones.
            foreach (var graphic in Object.FindObjectsOfType<Graphic>())
            {
                if (graphic.enabled && graphic.transform is RectTransform rect && RectTransformUtility.RectangleContainsScreenPoint(rect, position))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
