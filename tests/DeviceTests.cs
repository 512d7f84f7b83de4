/*
 * Tests device tracking, the world camera's screen-to-world mapping and the handle data of
 * animation effectors, all in the one shared engine world. Devices() gives every test the same
 * DeviceManager, so state left by one test, such as a connected controller or the mouse being in
 * use, can carry into the next. Each device test makes a change to the screen, a controller or the
 * mouse, plays a frame, and only then asserts. The camera and effector tests need no frames: they
 * set transforms and read the results at once.
 */
using System.Collections.Generic;
using BeastBreaker.Animation;
using Rewired;
using UnityEngine;
using Xunit;

namespace BeastBreaker.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// Compares two float pairs item by item within 0.01, for use as the comparer in
        /// Assert.Equal where trigonometry leaves rounding error.
        /// </summary>
        static readonly System.Func<(float, float), (float, float), bool> Near = (a, b) => Mathf.Abs(a.Item1 - b.Item1) < 0.01f && Mathf.Abs(a.Item2 - b.Item2) < 0.01f;

        static DeviceManager Devices()
        {
            ReInput.isReady = true;
            // A manager is created only when none is registered, and DontDestroyOnLoad keeps it
            // through scene loads, so later tests reuse this one instance.
            if (DeviceManager.I == null)
            {
                var go = new GameObject("Devices");
                Object.DontDestroyOnLoad(go);
                go.AddComponent<DeviceManager>();
            }
            // One frame is played before returning, so a freshly added manager has had a frame to
            // run before the test reads it.
            Frames.Play();
            return DeviceManager.I;
        }

        [Fact]
        public void DeviceManagerTracksOrientationControllerAndMouse()
        {
            var devices = Devices();
            var heard = new List<string>();
            // Each handler records the name of its event, so the final list checks both the order
            // of the events and how many of each were raised.
            System.Action orientation = () => heard.Add("orientation"), controller = () => heard.Add("controller"), mouse = () => heard.Add("mouse");
            DeviceManager.onChangeOrientation += orientation;
            DeviceManager.onChangeController += controller;
            DeviceManager.onChangeMouse += mouse;

            // 1080 by 1920 is taller than wide, so it reads as portrait. Switching back to 1920 by
            // 1080 is only checked after the next frame, together with the pad press.
            Screen.SetResolution(1080, 1920, true);
            Frames.Play();
            Assert.True(devices.isPortrait);
            Screen.SetResolution(1920, 1080, true);
            var pad = new Controller(ControllerType.Joystick, "Pad");
            ReInput.controllers.Connect(pad);
            pad.PressButton();
            Frames.Play();
            Assert.True(devices.isLandscape);
            Assert.Same(pad, devices.activeController);
            Assert.True(devices.isUsingGamepad && devices.isGamepadConnected);
            // With a gamepad in use the screen is expected never to sleep. The next test expects
            // the system setting while the keyboard is active.
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
            // A 5-pixel mouse move switches input to the mouse and shows the cursor. The pad press
            // after it switches input back and hides the cursor again.
            Input.MoveMouse(Input.mousePosition + new Vector3(5, 5, 0));
            Frames.Play();
            Assert.True(devices.isUsingMouse && Cursor.visible);
            pad.PressButton();
            Frames.Play();
            Assert.False(devices.isUsingMouse || Cursor.visible);

            // A second manager is expected to be destroyed within the frame. Unity's overloaded ==
            // makes a destroyed component compare equal to null.
            var second = new GameObject("Second").AddComponent<DeviceManager>();
            Frames.Play();
            Assert.True(second == null);
            Assert.Same(devices, DeviceManager.I);
            // The handlers are removed before the disconnect, so the disconnect's events stay out
            // of the list.
            DeviceManager.onChangeOrientation -= orientation;
            DeviceManager.onChangeController -= controller;
            DeviceManager.onChangeMouse -= mouse;
            pad.Disconnect();
            Frames.Play();
            // Two orientation changes (to portrait, then landscape), one controller change, and
            // two mouse changes (to the mouse, then back to the pad).
            Assert.Equal(new[] { "orientation", "orientation", "controller", "mouse", "mouse" }, heard);
        }

        [Fact]
        public void DisconnectedControllerIsDroppedAndOnlyAGamepadLeavesTheMouse()
        {
            var devices = Devices();
            var keyboard = new Controller(ControllerType.Keyboard, "Keys");
            var pad = new Controller(ControllerType.Joystick, "Pad");
            ReInput.controllers.Connect(keyboard);
            ReInput.controllers.Connect(pad);
            Input.MoveMouse(Input.mousePosition + new Vector3(5, 0, 0));
            keyboard.PressButton();
            Frames.Play();
            Assert.True(devices.hasKeyboard);
            Assert.Same(keyboard, devices.activeController);
            Assert.True(devices.isUsingMouse);
            // With the keyboard active, the sleep timeout is left at the system setting.
            Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);

            // The pad is pressed and disconnected before the same frame. The active controller
            // then ends as null rather than the keyboard, a single log line is expected, and the
            // mouse stays in use because no gamepad remains connected.
            pad.PressButton();
            pad.Disconnect();
            var logs = Frames.Logs(() => Frames.Play());
            Assert.Null(devices.activeController);
            Assert.Equal(new[] { "Log Controller disconnected." }, logs);
            Assert.True(devices.isUsingMouse);
            Assert.False(devices.isGamepadConnected);
        }

        [Fact]
        public void WorldCameraMapsTheScreenToItsWorldPlane()
        {
            Screen.SetResolution(1920, 1080, true);
            var go = new GameObject("Camera");
            go.transform.position = new Vector3(1, 2, -10);
            var worldCamera = go.AddComponent<WorldCamera>();
            worldCamera.camera = go.AddComponent<Camera>();

            worldCamera.position = new Vector2(3, 4);
            Assert.True(go.transform.position == new Vector3(3, 4, -10));
            Assert.Same(worldCamera, WorldCamera.I);
            Assert.True(WorldCamera.I.GetWorldPos(new Vector2(960, 540)) == new Vector3(3, 4, 0));
            // The camera sits 10 units from the z = 0 plane. The expected half height of
            // 10·tan(30°) ≈ 5.77 corresponds to a 60-degree vertical view, and the 1920 by 1080
            // screen widens it by 16/9 at the top-right corner.
            float half = 10 * Mathf.Tan(30 * Mathf.Deg2Rad);
            Assert.True(worldCamera.GetWorldPos(new Vector2(1920, 1080)) == new Vector3(3 + half * 16 / 9f, 4 + half, 0));
            worldCamera.camera.orthographic = true;
            // In orthographic mode the expected half height is 5. The bottom-left corner therefore
            // maps to x = 3 − 5·16/9 and y = 4 − 5 = −1.
            Assert.True(worldCamera.GetWorldPos(Vector2.zero) == new Vector3(3 - 5 * 16 / 9f, -1, 0));
        }

        [Fact]
        public void EffectorHandlesFollowTheWorldTransform()
        {
            var rig = new GameObject("Rig").transform;
            rig.position = new Vector3(10, 0, 0);
            rig.eulerAngles = new Vector3(0, 0, 90);
            rig.localScale = new Vector3(2, 3, 1);
            var effector = new GameObject("Effector").AddComponent<AnimationEffector>();
            effector.transform.SetParent(rig, false);
            // The local x of 100 is scaled by the rig's 2 to give 200, rotated 90° onto +y, and
            // offset by the rig's (10, 0, 0), giving (10, 200, 0).
            effector.transform.localPosition = new Vector3(100, 0, 0);
            effector.transform.localRotation = Quaternion.Euler(0, 0, 30);
            effector.initialRotation = 15;

            var data = effector.GetHandleData();

            // The rotation handle is expected 1200 units from the translation handle at 135°,
            // which is the rig's 90° plus the local 30° plus the initial rotation of 15°. cos 135°
            // is −sin 45°, hence the (−diagonal, +diagonal) offset.
            float diagonal = 1200 * Mathf.Sin(45 * Mathf.Deg2Rad);
            Assert.True(data.translationHandlePosition == new Vector3(10, 200, 0));
            Assert.Equal((10 - diagonal, 200 + diagonal), (data.rotationHandlePosition.x, data.rotationHandlePosition.y), Near);
            Assert.Equal((400f, 400f, 2f), (data.translationHandleRadius, data.rotationHandleRadius, data.scale));

            var bezier = new GameObject("Bezier").AddComponent<BezierEffector>();
            bezier.transform.SetParent(rig, false);
            bezier.handle1 = new GameObject("Handle").transform;
            bezier.handle1.SetParent(bezier.transform, false);
            // The local y of 50 is scaled by the rig's y scale of 3 to give 150, rotated 90° onto
            // −x, and offset by 10, giving (−140, 0, 0).
            bezier.handle1.localPosition = new Vector3(0, 50, 0);
            var curve = bezier.GetHandleData();
            Assert.True(curve.anchorPosition == new Vector3(10, 0, 0));
            Assert.True(curve.handle1Position == new Vector3(-140, 0, 0));
            // handle2 is never assigned and is expected to report Vector3.zero.
            Assert.True(curve.handle2Position == Vector3.zero);
            Assert.Equal((400f, 200f), (curve.anchorRadius, curve.handleRadius));
        }
    }
}
