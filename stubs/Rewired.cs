// Stand-in for Rewired, the input-device library (a device layer, not served by NuGet). No device is read: the host
// connects controllers, presses their buttons between frames and disconnects them. A connected controller is given to
// player 0, and the last controller pressed is that player's last active one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom
    }

    public class Controller
    {
        internal int pressFrame = -1;

        public ControllerType type { get; }
        public string hardwareName { get; }
        public Guid hardwareTypeGuid { get; }
        public bool isConnected { get; private set; } = true;

        public Controller(ControllerType type, string hardwareName)
        {
            this.type = type;
            this.hardwareName = hardwareName;
            hardwareTypeGuid = Guid.NewGuid();
        }

        /// <summary>
        /// The host's part: a button of this controller goes down, seen on the next frame played.
        /// </summary>
        public void PressButton()
        {
            pressFrame = Time.frameCount + 1;
            ReInput.players.GetPlayer(0).controllers.lastActive = this;
        }

        public void Disconnect()
        {
            isConnected = false;
        }
    }

    public class Player
    {
        public ControllerHelper controllers { get; } = new ControllerHelper();

        public bool GetAnyButtonDown()
        {
            foreach (var controller in controllers.Controllers)
            {
                if (controller.isConnected && controller.pressFrame == Time.frameCount)
                {
                    return true;
                }
            }
            return false;
        }

        public class ControllerHelper
        {
            internal Controller lastActive;
            readonly List<Controller> assigned = new List<Controller>();

            public IEnumerable<Controller> Controllers => assigned;

            public Controller GetLastActiveController()
            {
                return lastActive;
            }

            internal void AddController(Controller controller)
            {
                assigned.Add(controller);
            }
        }
    }

    public static class ReInput
    {
        /// <summary>
        /// Whether Rewired's input manager is running: the host starts it.
        /// </summary>
        public static bool isReady { get; set; }

        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();

        public class PlayerHelper
        {
            readonly Dictionary<int, Player> players = new Dictionary<int, Player>();

            public Player GetPlayer(int playerId)
            {
                if (!players.TryGetValue(playerId, out var player))
                {
                    players[playerId] = player = new Player();
                }
                return player;
            }
        }

        public class ControllerHelper
        {
            readonly List<Controller> connected = new List<Controller>();

            public Controller Mouse => Find(ControllerType.Mouse);
            public Controller Keyboard => Find(ControllerType.Keyboard);

            /// <summary>
            /// The host's part: a device is plugged in and given to player 0.
            /// </summary>
            public void Connect(Controller controller)
            {
                connected.Add(controller);
                players.GetPlayer(0).controllers.AddController(controller);
            }

            Controller Find(ControllerType type)
            {
                return connected.Find(c => c.type == type && c.isConnected);
            }
        }
    }
}
