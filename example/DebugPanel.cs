/*
 * Builds the debug tool UI in code and hands back its DebugToolViewController: a canvas with a
 * column of tool buttons, a value popup and a choice popup. UiObject makes each RectTransform
 * under its parent, and Wire fills by reflection the private fields that the scene's serialized
 * data would hold. The canvas stays inactive until every field is wired, so its components start
 * with their references already set.
 */
using System.Reflection;
using BeastBreaker.DebugTools;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Example
{
    /// <summary>
    /// The debug tool panel as the game's scene holds it: a screen canvas with the tool buttons' prefab and parent, and
    /// the value and choice popups, each field wired as the prefab's serialized data would be.
    /// </summary>
    public static class DebugPanel
    {
        public static DebugToolViewController Build()
        {
            var canvas = UiObject("DebugCanvas", null, new Vector2(Screen.width / 2f, Screen.height / 2f), new Vector2(Screen.width, Screen.height));
            canvas.gameObject.SetActive(false);
            canvas.gameObject.AddComponent<Canvas>();
            var controller = canvas.gameObject.AddComponent<DebugToolViewController>();

            // Positions are offsets from the parent's anchor: the tool column sits 860 left of the
            // canvas centre and is 200 wide and 1080 tall.
            var buttonParent = UiObject("Tools", canvas, new Vector2(-860, 0), new Vector2(200, 1080));
            // This button goes to the controller as buttonPrefab, with Tools as its buttonParent;
            // its Name text and its ToggleOn image, 80 right of centre, are wired into the view.
            var toolView = UiObject("ToolButton", buttonParent, Vector2.zero, new Vector2(180, 60));
            toolView.gameObject.AddComponent<Image>();
            var view = toolView.gameObject.AddComponent<DebugToolView>();
            Wire(view, "nameLabel", UiObject("Name", toolView, Vector2.zero, new Vector2(180, 60)).gameObject.AddComponent<Text>());
            Wire(view, "toggleOnGraphic", UiObject("ToggleOn", toolView, new Vector2(80, 0), new Vector2(20, 20)).gameObject.AddComponent<Image>());
            Wire(controller, "buttonPrefab", view);
            Wire(controller, "buttonParent", buttonParent);

            var valuePopup = UiObject("ValuePopup", canvas, Vector2.zero, new Vector2(Screen.width, Screen.height)).gameObject.AddComponent<DebugToolValuePopup>();
            var valueWindow = UiObject("Window", valuePopup.transform, Vector2.zero, new Vector2(300, 120));
            valueWindow.gameObject.AddComponent<Image>();
            var input = UiObject("Input", valueWindow, new Vector2(0, 20), new Vector2(260, 40)).gameObject.AddComponent<InputField>();
            var ok = UiObject("Ok", valueWindow, new Vector2(0, -30), new Vector2(100, 40)).gameObject.AddComponent<Button>();
            // The input's end of edit and the OK button both lead to the popup, as listeners kept
            // in the prefab would.
            input.onEndEdit.AddListener(valuePopup.OnInputEndEdit);
            ok.onClick.AddListener(valuePopup.OnButtonCick);
            Wire(valuePopup, "input", input);
            Wire(valuePopup, "window", valueWindow);
            Wire(controller, "valuePopup", valuePopup);

            var choicePopup = UiObject("ChoicePopup", canvas, Vector2.zero, new Vector2(Screen.width, Screen.height)).gameObject.AddComponent<DebugToolChoicePopup>();
            var choiceWindow = UiObject("Window", choicePopup.transform, Vector2.zero, new Vector2(300, 300));
            choiceWindow.gameObject.AddComponent<Image>();
            var choiceButton = UiObject("Choice", choiceWindow, Vector2.zero, new Vector2(260, 40)).gameObject.AddComponent<Button>();
            choiceButton.gameObject.AddComponent<Image>();
            UiObject("Label", choiceButton.transform, Vector2.zero, new Vector2(260, 40)).gameObject.AddComponent<Text>();
            // The choice window is both the popup's window and its buttonParent, and the Choice
            // button with its Label text is its buttonPrefab.
            Wire(choicePopup, "buttonParent", choiceWindow);
            Wire(choicePopup, "window", choiceWindow);
            Wire(choicePopup, "buttonPrefab", choiceButton);
            Wire(controller, "choicePopup", choicePopup);

            canvas.gameObject.SetActive(true);
            return controller;
        }

        static RectTransform UiObject(string name, Transform parent, Vector2 position, Vector2 size)
        {
            // The cast holds because a GameObject made with a RectTransform has it as its
            // transform; false keeps local values, so position and size count from the parent, and
            // a null parent leaves a root.
            var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rect.SetParent(parent, false);
            rect.anchoredPosition = position;
            rect.sizeDelta = size;
            return rect;
        }

        static void Wire(object target, string field, object value)
        {
            // The field must be declared on the target's own type, as a non-public instance field
            // with exactly this name; otherwise GetField gives null and the call throws
            // NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
