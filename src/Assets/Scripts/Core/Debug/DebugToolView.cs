/*
 * UI entry for one DebugTool that shows its name and, for toggle tools, an on graphic. A pointer
 * click flips a toggle first, then raises onClicked for plain tools or when the toggle has just
 * turned on.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vo;

namespace BeastBreaker.DebugTools
{
    public class DebugToolView : Selectable, IPointerClickHandler
    {
        [SerializeField]
        Text nameLabel = default;

        public DebugTool tool { get; private set; }

        public event Action<DebugToolView, bool> onToggled;
        public event Action<DebugToolView> onClicked;

        [SerializeField]
        Graphic toggleOnGraphic = default;

        private bool isOn;

        public void Initialize(DebugTool tool)
        {
            this.tool = tool;
            toggleOnGraphic.enabled = false;
            nameLabel.text = tool.name;
        }

        /// <summary>
        /// Passing false updates the state and graphic without firing onToggled.
        /// </summary>
        public void SetIsOn(bool isOn, bool raiseEvent = true)
        {
            this.isOn            = isOn;
            toggleOnGraphic.enabled = isOn;

            if (raiseEvent)
            {
                onToggled?.Invoke(this, isOn);
            }
        }

        public void OnClicked()
        {
            if (tool.isToggle)
            {
                SetIsOn(!isOn);
            }

            // Turning a toggle off raises only onToggled, never onClicked.
            if (!tool.isToggle || isOn)
            {
                onClicked?.Invoke(this);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClicked();
        }
    }
}
