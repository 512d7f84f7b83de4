// Stand-in for Unity's input manager (UnityEngine.InputLegacyModule). There is no device: the host feeds the mouse with
// MoveMouse and PressMouseButton between frames, and the next frame played sees it, as Unity's input does.
namespace UnityEngine
{
    public static class Input
    {
        static Vector3 mouseDelta;
        static int moveFrame = -1;
        static int pressFrame = -1;
        static int pressedButton;

        public static Vector3 mousePosition { get; private set; }
        public static bool touchSupported { get; set; }

        public static void MoveMouse(Vector3 position)
        {
            mouseDelta = position - mousePosition;
            mousePosition = position;
            moveFrame = Time.frameCount + 1;
        }

        public static void PressMouseButton(int button)
        {
            pressedButton = button;
            pressFrame = Time.frameCount + 1;
        }

        /// <summary>
        /// "Mouse X" and "Mouse Y": how far the mouse moved this frame.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if (moveFrame != Time.frameCount)
            {
                return 0;
            }
            return axisName == "Mouse X" ? mouseDelta.x : axisName == "Mouse Y" ? mouseDelta.y : 0;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return pressFrame == Time.frameCount && pressedButton == button;
        }
    }
}
