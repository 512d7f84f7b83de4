/*
 * Tracks the screen orientation, the player's last active Rewired controller and whether mouse or
 * gamepad input mode is current, and raises a static Action event whenever one of these changes.
 * The first instance to awaken becomes I. Start and Update both call PollChanges, which checks
 * orientation every time, but checks the controller, mouse mode and sleep timeout only once
 * Rewired is ready. Because the events are static, listeners can subscribe before any instance
 * exists.
 */
using UnityEngine;
using Rewired;
using System.Linq;
using System;

namespace BeastBreaker
{
    public class DeviceManager : MonoBehaviour
    {
        /// <summary>
        /// None is the default value of orientation, so the first poll always differs from it and
        /// raises onChangeOrientation once.
        /// </summary>
        public enum DeviceOrientation
        {
            None = 0,
            Portrait = 1,
            Landscape = 2
        }

        public static DeviceManager I { get; private set; }

        public static Action onChangeOrientation;
        public DeviceOrientation orientation { get; private set; }
        public bool isLandscape { get { return orientation == DeviceOrientation.Landscape; } }
        public bool isPortrait { get { return orientation == DeviceOrientation.Portrait; } }

        public static Action onChangeController;
        public Controller activeController { get; private set; }
        public bool hasTouch { get { return Input.touchSupported; } }

        public bool hasMouse { get { return ReInput.controllers.Mouse != null; } }
        public bool hasKeyboard { get { return ReInput.controllers.Keyboard != null; } }
        public bool isUsingGamepad { get { return IsValidGamepad(activeController); } }
        /// <summary>
        /// Looks at every controller of player 0, not just the last active one, so this stays true
        /// while a pad is plugged in even when the mouse is in use.
        /// </summary>
        public bool isGamepadConnected { get { return ReInput.players.GetPlayer(0).controllers.Controllers.Any((Controller c) => { return IsValidGamepad(c); }); } }
        public static Action onChangeMouse;
        /// <summary>
        /// Starts false, so the first nonzero mouse movement switches to mouse mode and shows the
        /// cursor.
        /// </summary>
        public bool isUsingMouse { get; private set; }

        public bool isTablet { get; private set; }

        void Awake()
        {
            // A later DeviceManager destroys its whole GameObject, so the first one awakened stays
            // the singleton.
            if (I != null)
            {
                Destroy(gameObject);
                return;
            }
            I = this;
        }

        void Start()
        {
            PollChanges();
        }

        void Update()
        {
            PollChanges();
        }

        void PollChanges()
        {
            PollOrientation();
            if (ReInput.isReady)
            {
                Player p = ReInput.players.GetPlayer(0);
                Controller c = p.controllers.GetLastActiveController();
                bool isConnected = c != null ? c.isConnected : false;
                // A last-active controller that has disconnected counts as null, so unplugging it
                // registers as a change.
                if (c != null && !isConnected)
                {
                    c = null;
                }
                // Compares references, so the event fires only when the active controller
                // switches, e.g. from keyboard to a pad, or from a pad to null.
                if (c != activeController)
                {
                    Debug.Log(c != null ? string.Format("New active controller: {0} [{1}]", c.hardwareName, c.hardwareTypeGuid) : "Controller disconnected.");
                    activeController = c;
                    onChangeController?.Invoke();
                }

                // Mouse mode starts on any movement of the legacy Mouse X or Mouse Y axes. It ends
                // only when a connected joystick is the active controller and player 0 reports a
                // button down, so keyboard presses never leave mouse mode.
                if (!isUsingMouse)
                {
                    float x = Input.GetAxis("Mouse X");
                    float y = Input.GetAxis("Mouse Y");
                    if (x != 0 || y != 0)
                    {
                        isUsingMouse = true;
                        Cursor.visible = true;

                        onChangeMouse?.Invoke();
                    }
                }
                else
                {
                    if (isUsingGamepad && p.GetAnyButtonDown())
                    {
                        isUsingMouse = false;
                        Cursor.visible = false;

                        onChangeMouse?.Invoke();
                    }
                }

                // Set every poll: the screen never sleeps while a joystick is active and goes back
                // to the system setting otherwise.
                Screen.sleepTimeout = isUsingGamepad ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
            }
        }

        void PollOrientation()
        {
            // A square screen counts as Landscape; 1080x1920 gives Portrait and 1920x1080 gives
            // Landscape.
            DeviceOrientation newOrientation = Screen.width < Screen.height ? DeviceOrientation.Portrait : DeviceOrientation.Landscape;
            if (newOrientation != orientation)
            {
                orientation = newOrientation;
                onChangeOrientation?.Invoke();
            }
        }

        /// <summary>
        /// Only a connected controller of Rewired type Joystick passes; null, disconnected,
        /// keyboard, mouse and custom controllers return false.
        /// </summary>
        bool IsValidGamepad(Controller controller)
        {
            if (controller == null)
            {
                return false;
            }
            else if (!controller.isConnected)
            {
                return false;
            }
            else if (controller.type != ControllerType.Joystick)
            {
                return false;
            }
            return true;
        }
    }
}
