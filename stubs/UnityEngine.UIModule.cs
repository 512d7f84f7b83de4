// Stand-in for Unity's UI module (UnityEngine.UIModule): the canvas and the screen-point test of a UI rectangle.
namespace UnityEngine
{
    /// <summary>
    /// A screen-space canvas: its RectTransform is placed by the host at the screen's centre with the screen's size.
    /// </summary>
    public class Canvas : Behaviour
    {
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Whether a screen point lies inside the rectangle, for a screen-space canvas (no camera).
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector3 local = rect.InverseTransformPoint(screenPoint);
            return Mathf.Abs(local.x) <= rect.sizeDelta.x / 2 && Mathf.Abs(local.y) <= rect.sizeDelta.y / 2;
        }
    }
}
