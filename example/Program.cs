/*
 * Plays a scripted session of the game's core scripts: it builds the scene's objects, binds a gold
 * resource to its label and bar, gives the debug panel two tools, then plays frames and feeds
 * clicks, typed text, mouse and gamepad input, printing what the views show after each step. Input
 * fed between frames is seen on the next frame played. Later steps rest on earlier ones: tool
 * views are clicked by index, and the final scene change checks that GlobalGameData keeps its data
 * while the old scene's objects go.
 */
using System;
using BeastBreaker.DebugTools;
using BeastBreaker.Resources;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BeastBreaker.Example
{
    /// <summary>
    /// The host: does what Unity and the game's scenes would do for BeastBreaker's core scripts. It builds the scene's
    /// objects, hands the debug panel the game's tools, plays frames and feeds input as a player would, and prints what
    /// the project's code logs and what its views show.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Every frame played is this long, so 60 frames make one second.
        /// </summary>
        const float Frame = 1 / 60f;

        public static void Main()
        {
            ReInput.isReady = true;
            ReInput.controllers.Connect(new Controller(ControllerType.Mouse, "Mouse"));
            ReInput.controllers.Connect(new Controller(ControllerType.Keyboard, "Keyboard"));
            var devices = new GameObject("DeviceManager").AddComponent<DeviceManager>();

            var cameraObject = new GameObject("WorldCamera");
            cameraObject.transform.position = new Vector3(0, 0, -10);
            var worldCamera = cameraObject.AddComponent<WorldCamera>();
            worldCamera.camera = cameraObject.AddComponent<Camera>();

            var gold = new Resource(3, 10);
            var label = new GameObject("GoldLabel").AddComponent<ResourceLabelView>();
            label.label = label.gameObject.AddComponent<TMPro.TMP_Text>();
            var bar = new GameObject("GoldBar").AddComponent<ResourceBarView>();
            bar.percentBar = (RectTransform)new GameObject("Fill", typeof(RectTransform)).transform;
            bar.percentBar.SetParent(bar.transform, false);
            bar.colorTargets = new[] { bar.percentBar.gameObject.AddComponent<Image>() };
            var colors = new Gradient();
            // Yellow at time 0 to white at 1, with alpha 1 at both ends; gains and losses share
            // this 0.5-second animation.
            colors.SetKeys(new[] { new GradientColorKey(new Color(1, 1, 0), 0), new GradientColorKey(Color.white, 1) },
                           new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
            bar.gainAnimation = new ResourceBarView.ChangeAnimation { colorCurve = colors, duration = 0.5f };
            bar.loseAnimation = bar.gainAnimation;
            bar.label = label;
            bar.SetResource(gold);

            var panel = DebugPanel.Build();
            // The tools' order here is the order in which their views are clicked by index below:
            // 0 is Gain gold and 1 is World click.
            panel.Initialize(new DebugTool[] { new GainGoldTool(panel, gold), new WorldClickTool(panel) });
            var toolViews = panel.gameObject.GetComponentsInChildren<DebugToolView>(false);

            // The Battle scene is registered with a builder that makes its BattleDirector, which
            // receives the transition's data.
            SceneManager.AddScene("Battle", () => new GameObject("BattleDirector").AddComponent<BattleDirector>());
            GlobalGameData.I.NewGame();

            Play(1);
            Console.WriteLine($"Gold shows \"{label.label.text}\", its bar {bar.percentBar.anchorMax.x:F2}; renown {GlobalGameData.I.avatarData.renownLevel}; {devices.orientation}");

            Console.WriteLine("> click the \"Gain gold\" tool and type 4");
            toolViews[0].OnPointerClick(new PointerEventData());
            var input = panel.gameObject.GetComponentInChildren<InputField>();
            // Setting InputField.text raises no event, so onEndEdit is invoked by hand, as a
            // player ending the edit would, passing "4".
            input.text = "4";
            input.onEndEdit.Invoke(input.text);
            Play(1);
            Console.WriteLine($"Gold shows \"{label.label.text}\", its bar {bar.percentBar.anchorMax.x:F2} in colour {bar.colorTargets[0].color}");
            // 30 frames of 1/60 s make 0.5 s, the length of the gain animation.
            Play(30);
            Console.WriteLine($"Half a second on, its bar {bar.percentBar.anchorMax.x:F2} in colour {bar.colorTargets[0].color}");

            Console.WriteLine("> move the mouse, turn the \"World click\" tool on and click the world");
            // The move is stored with its delta and seen on the next frame, which is played before
            // DeviceManager is asked whether the mouse is in use.
            Input.MoveMouse(new Vector2(1440, 810));
            Play(1);
            Console.WriteLine($"Using the mouse: {devices.isUsingMouse}, cursor visible: {Cursor.visible}");
            toolViews[1].OnPointerClick(new PointerEventData());
            // The press counts only on the frame after it, so the frame played next is the one in
            // which the World click tool, now on, can see it.
            Input.PressMouseButton(0);
            Play(1);

            Console.WriteLine("> connect a gamepad and press a button");
            var gamepad = new Controller(ControllerType.Joystick, "Gamepad");
            // Connecting gives the gamepad to player 0; PressButton makes it that player's last
            // active controller, with its button down on the next frame.
            ReInput.controllers.Connect(gamepad);
            gamepad.PressButton();
            Play(1);
            Console.WriteLine($"Using the gamepad: {devices.isUsingGamepad}, cursor visible: {Cursor.visible}, sleep timeout {Screen.sleepTimeout}");

            Console.WriteLine("> go to the Battle scene with data");
            // BattleDirector reads this data back by type: first the string, then the int.
            SceneTransitioner.I.TransitionToScene(SceneTransitioner.SceneID.Battle, new SceneData("Ambush", 3));
            Play(2);
            // label == null uses Unity's comparison, which is true once the object has been
            // destroyed, here along with the old scene.
            Console.WriteLine($"Gold label gone with the old scene: {label == null}; renown still {GlobalGameData.I.avatarData.renownLevel}");
        }

        static void Play(int frames)
        {
            // Each step advances the player loop by the fixed Frame.
            for (int i = 0; i < frames; i++)
            {
                PlayerLoop.Step(Frame);
            }
        }

        /// <summary>
        /// Asks for a number and gains it on the resource.
        /// </summary>
        class GainGoldTool : DebugTool
        {
            readonly Resource gold;

            public GainGoldTool(DebugToolViewController viewController, Resource gold) : base(viewController)
            {
                this.gold = gold;
            }

            public override string name => "Gain gold";
            public override bool isToggle => false;

            public override void Execute()
            {
                // ShowValuePopup gives a promise of the typed amount; gold gains it once the popup
                // resolves, and Gain's result is dropped.
                viewController.ShowValuePopup().Then(amount => { _ = gold.Gain(amount); });
            }
        }

        /// <summary>
        /// While on, reports where in the world the player clicks.
        /// </summary>
        class WorldClickTool : DebugTool
        {
            public WorldClickTool(DebugToolViewController viewController) : base(viewController)
            {
            }

            public override string name => "World click";
            public override bool isToggle => true;

            public override void Update()
            {
                if (IsMouseClicked())
                {
                    // The click's screen position is turned into a world position by the
                    // WorldCamera made in Main.
                    Debug.Log($"World click at {WorldCamera.I.GetWorldPos(Input.mousePosition)}");
                }
            }
        }

        /// <summary>
        /// The Battle scene's component that takes the transition's data.
        /// </summary>
        class BattleDirector : MonoBehaviour, ISceneDataReceiver
        {
            public void OnReceivedData(SceneData sceneData)
            {
                Debug.Log($"Battle begins: {sceneData.GetData<string>()} with {sceneData.GetData<int>()} beasts");
            }
        }
    }
}
