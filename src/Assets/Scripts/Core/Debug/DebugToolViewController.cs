/*
 * Builds one button view per debug tool and routes their clicks and toggles, keeping at most one
 * toggle tool active and updating it every frame. Initialize clones the hidden button template and
 * subscribes to each view's events, which OnDestroy removes again. Tools can also open the value
 * or choice popup near the mouse and wait on the returned promise.
 */
using System.Collections.Generic;
using RSG;
using UnityEngine;
using UnityEngine.Assertions;
using Vo;

namespace BeastBreaker.DebugTools
{
    public class DebugToolViewController : MonoBehaviour
    {
        [SerializeField]
        DebugToolView buttonPrefab = default;

        [SerializeField]
        RectTransform buttonParent = default;

        [SerializeField]
        DebugToolValuePopup valuePopup = default;
        
        [SerializeField]
        DebugToolChoicePopup choicePopup = default;
        
        Canvas canvas;
        readonly List<DebugToolView> toolViews = new List<DebugToolView>();

        DebugTool activeTool;

        void Awake()
        {
            canvas = GetComponent<Canvas>();

            // The template stays inactive; Initialize activates each clone instead.
            buttonPrefab.gameObject.SetActive(false);
            valuePopup.Hide();
            choicePopup.Hide();
        }

        void OnDestroy()
        {
            foreach (var v in toolViews)
            {
                v.onClicked -= OnToolViewClicked;
                v.onToggled -= OnToolViewToggled;
            }
        }

        void Update()
        {
            // Only a toggle tool set in OnToolViewClicked is ticked; null means none.
            activeTool?.Update();
        }

        public void Initialize(IEnumerable<DebugTool> tools)
        {
            foreach (var tool in tools)
            {
                var view = Instantiate(buttonPrefab, buttonParent, false);
                view.Initialize(tool);
                view.gameObject.SetActive(true);

                view.onClicked += OnToolViewClicked;
                view.onToggled += OnToolViewToggled;

                toolViews.Add(view);
            }
        }
        
        public Promise<int> ShowValuePopup()
        {
            // Mouse position becomes an offset from the screen centre in fractions, then is scaled
            // to canvas size: mouse (1440, 810) on a 1920x1080 screen gives (0.25, 0.25), and with
            // an 800x600 canvas the popup is placed at (200, 150).
            var percent    = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height) -
                             new Vector2(0.5f, 0.5f);
            Vector2 rtSize = (canvas.transform as RectTransform).sizeDelta;
            return valuePopup.Show(Vector2.Scale(percent, rtSize));
        }
        
        public Promise<int> ShowChoicePopup(string[] choices)
        {
            var percent = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height) - new Vector2(0.5f, 0.5f);
            Vector2 rtSize = (canvas.transform as RectTransform).sizeDelta;
            return choicePopup.Show(Vector2.Scale(percent, rtSize), choices);
        }

        private void OnToolViewClicked(DebugToolView toolView)
        {
            toolView.tool.Execute();

            // Non-toggle tools only run Execute once and never become active.
            if (toolView.tool.isToggle)
            {
                activeTool = toolView.tool;
            }
        }

        private void OnToolViewToggled(DebugToolView toolView, bool isOn)
        {
            if (isOn)
            {
                // Turning one toggle on turns every other view off, and drops activeTool if it
                // belonged to one of them.
                foreach (var v in toolViews)
                {
                    if (v != toolView)
                    {
                        v.SetIsOn(false, false);
                        if (v.tool == activeTool)
                        {
                            activeTool = null;
                        }
                    }
                }
            }
            else if (toolView.tool == activeTool)
            {
                activeTool = null;
            }
        }
    }
}
