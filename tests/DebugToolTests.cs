using System.Collections.Generic;
using BeastBreaker.DebugTools;
using BeastBreaker.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace BeastBreaker.Tests
{
    public class DebugToolTests
    {
        /// <summary>
        /// Counts Execute and Update calls and records IsMouseClicked once per update, so each test
        /// can read exactly what the panel invoked and in which frame.
        /// </summary>
        class Tool : DebugTool
        {
            readonly string toolName;
            readonly bool toggle;
            public int executed;
            public int updates;
            public List<bool> clicks = new List<bool>();

            public Tool(DebugToolViewController viewController, string name, bool toggle) : base(viewController)
            {
                toolName = name;
                this.toggle = toggle;
            }

            public override string name => toolName;
            public override bool isToggle => toggle;
            public override void Execute() => executed++;

            public override void Update()
            {
                updates++;
                clicks.Add(IsMouseClicked());
            }
        }

        static void Click(DebugToolView view) => view.OnPointerClick(new PointerEventData());

        [Fact]
        public void PanelRunsPlainToolsAndKeepsOneToggleToolActive()
        {
            var panel = DebugPanel.Build();
            Tool plain = new Tool(panel, "Plain", false), first = new Tool(panel, "First", true), second = new Tool(panel, "Second", true);
            panel.Initialize(new[] { plain, first, second });
            var views = panel.gameObject.GetComponentsInChildren<DebugToolView>(true);

            // The first view found, inactive ones included, is itself inactive and shares a parent
            // with the tool views. The three tools fill views 1 to 3 in the order they were given.
            Assert.False(views[0].gameObject.activeSelf);
            Assert.Equal(new DebugTool[] { plain, first, second }, new[] { views[1].tool, views[2].tool, views[3].tool });
            Assert.Equal("Second", views[3].GetComponentInChildren<Text>().text);
            Assert.Same(views[0].transform.parent, views[3].transform.parent);
            // The second Image under a view, inactive ones included, is read as the toggle's on
            // indicator.
            Graphic ToggleOn(DebugToolView view) => view.gameObject.GetComponentsInChildren<Image>(true)[1];

            Click(views[1]);
            Assert.Equal(1, plain.executed);
            // Turning on first gives it one update per frame, so two frames give two updates.
            Click(views[2]);
            Assert.True(ToggleOn(views[2]).enabled);
            Frames.Play(2);
            Assert.Equal(2, first.updates);
            // Turning on second switches first off: first stays at 2 updates while second gets 1.
            Click(views[3]);
            Assert.False(ToggleOn(views[2]).enabled);
            Frames.Play();
            Assert.Equal(2, first.updates);
            Assert.Equal(1, second.updates);
            // A second click switches second off, so it gets no update in the next frame, and
            // Execute has still run only once.
            Click(views[3]);
            Assert.False(ToggleOn(views[3]).enabled);
            Frames.Play();
            Assert.Equal(1, second.updates);
            Assert.Equal(1, second.executed);
            Assert.False(ToggleOn(views[1]).enabled);
        }

        [Fact]
        public void MouseClickCountsOnlyOnScreenAndOffTheCanvas()
        {
            var panel = DebugPanel.Build();
            var tool = new Tool(panel, "Clicks", true);
            panel.Initialize(new[] { tool });
            // Switches on the only tool, so its Update, and with it IsMouseClicked, runs every
            // frame.
            Click(panel.gameObject.GetComponentsInChildren<DebugToolView>(false)[0]);

            // Each press is read in the frame after it, so each Play gives one result. Only the
            // first point counts. The point at x = -5 lies left of the screen and is rejected, and
            // so is the point at x = 100. The extra frame without a press adds the final false.
            foreach (var position in new[] { new Vector2(960, 540), new Vector2(100, 540), new Vector2(-5, 540) })
            {
                Input.MoveMouse(position);
                Input.PressMouseButton(0);
                Frames.Play();
            }
            Frames.Play();
            Assert.Equal(new[] { true, false, false, false }, tool.clicks);
        }

        [Fact]
        public void ValuePopupResolvesAParsedNumber()
        {
            var panel = DebugPanel.Build();
            var popup = panel.gameObject.GetComponentsInChildren<DebugToolValuePopup>(true)[0];
            var input = popup.gameObject.GetComponentsInChildren<InputField>(true)[0];
            int? value = null;
            bool rejected = false;

            // The popup is placed at the mouse's offset from the screen centre: (1440, 810) −
            // (960, 540) = (480, 270).
            Input.MoveMouse(new Vector2(1440, 810));
            panel.ShowValuePopup().Then(v => value = v);
            Assert.True(popup.gameObject.activeSelf && input.isFocused);
            Assert.Equal(new Vector2(480, 270), ((RectTransform)input.transform.parent).anchoredPosition);
            popup.OnButtonCick();
            // A text that does not parse logs one error and leaves the popup open and the value
            // unset.
            var errors = Frames.Logs(() => input.onEndEdit.Invoke("abc"));
            Assert.Equal(new[] { "Error Failed to parse string \"abc\"!" }, errors);
            Assert.True(popup.gameObject.activeSelf);
            Assert.Null(value);
            input.text = "12";
            // The button reads the field's current text, "12".
            popup.gameObject.GetComponentInChildren<Button>().onClick.Invoke();
            Assert.Equal(12, value);
            Assert.False(popup.gameObject.activeSelf);

            // The second request reopens the same popup from within the first resolution, so it is
            // still open after "1", and "2" then yields 1 + 2 = 3.
            panel.ShowValuePopup().Then(first => panel.ShowValuePopup().Then(second => value = first + second));
            popup.OnInputEndEdit("1");
            Assert.True(popup.gameObject.activeSelf);
            popup.OnInputEndEdit("2");
            Assert.Equal(3, value);

            // Hiding a popup that is still pending rejects its promise.
            panel.ShowValuePopup().Catch(e => rejected = true);
            popup.Hide();
            Assert.True(rejected);
        }

        [Fact]
        public void ChoicePopupResolvesTheChosenIndex()
        {
            var panel = DebugPanel.Build();
            var popup = panel.gameObject.GetComponentsInChildren<DebugToolChoicePopup>(true)[0];
            int? choice = null;
            bool rejected = false;

            Input.MoveMouse(new Vector2(480, 270));
            panel.ShowChoicePopup(new[] { "Small", "Medium", "Large" }).Then(i => choice = i);
            // Only active buttons are collected, one for each choice, in the order given. (480,
            // 270) − (960, 540) places their parent at (−480, −270).
            var buttons = popup.gameObject.GetComponentsInChildren<Button>(false);
            Assert.Equal(new Vector2(-480, -270), ((RectTransform)buttons[0].transform.parent).anchoredPosition);
            Assert.Equal(new[] { "Small", "Medium", "Large" }, System.Array.ConvertAll(buttons, b => b.GetComponentInChildren<Text>().text));
            buttons[1].onClick.Invoke();
            Assert.Equal(1, choice);
            Assert.False(popup.gameObject.activeSelf);
            Frames.Play();
            // The choice buttons are destroyed once the next frame is played.
            Assert.All(buttons, b => Assert.True(b == null));

            panel.ShowChoicePopup(new[] { "Yes" }).Catch(e => rejected = true);
            popup.Hide();
            Assert.True(rejected);
        }
    }
}
