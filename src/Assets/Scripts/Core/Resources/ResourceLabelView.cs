/*
 * Shows a Resource's amount in a text label through a format string with {value}, {max} and
 * {remaining} placeholders, redrawing when the resource reports a change in amount or max.
 * SetResource swaps the subscription from the old resource to the new one. Enabling and disabling
 * the component adds and removes it unless autoActivate is on, in which case the subscription
 * survives deactivation so a later gain can switch the GameObject back on. The label can also be
 * tinted by comparing the amount with the resource's start amount.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vo;

namespace BeastBreaker.Resources
{
    public class ResourceLabelView : ResourceView
    {
        public TMP_Text label;

        [Tooltip("{value} = current value\n" +
                 "{max} = max value\n" +
                 "{remaining} = max-value")]
        public string format = "{value}/{max}";

        public AnimationType animationType;

        [Tooltip("Turn this on to have this GameObject automatically enable/disable if the value is >0")]
        public bool autoActivate = false;

        public bool changeColor = false;

        [ShowIfBool(nameof(changeColor))]
        public Color defaultColor;

        [ShowIfBool(nameof(changeColor))]
        public Color aboveStartAmntColor;

        [ShowIfBool(nameof(changeColor))]
        public Color belowStartAmntColor;

        private void Reset()
        {
            label = GetComponent<TMP_Text>();
        }

        private void OnEnable()
        {
            // With autoActivate, UpdateDisplay may deactivate this GameObject; staying subscribed
            // while inactive is what lets it reappear.
            if (!autoActivate)
            {
                StartListening();
            }
            UpdateDisplay();
        }

        private void OnDisable()
        {
            if (!autoActivate)
            {
                StopListening();
            }
        }

        private void OnDestroy()
        {
            StopListening();
        }

        private void StartListening()
        {
            if (resource == null)
                return;
            resource.onChangeAmount += OnChangeAmount;
            resource.onChangeMax += OnChangeMax;
        }

        private void StopListening()
        {
            if (resource == null)
                return;
            resource.onChangeAmount -= OnChangeAmount;
            resource.onChangeMax -= OnChangeMax;
        }

        private void OnChangeMax(int oldMax, int newMax)
        {
            UpdateDisplay();
        }

        private void OnChangeAmount(ResourceChangeRecord record)
        {
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            if (resource == null)
            {
                return;
            }
            
            if (autoActivate)
            {
                // An amount of 0 hides the whole GameObject, which triggers OnDisable.
                gameObject.SetActive(resource.amount > 0);
            }

            // Example: format "{value}/{max}" with amount 3 and max 10 gives "3/10"; {remaining}
            // would give 7, or ∞ when the resource has no max.
            var s = format;
            s = s.Replace("{value}", resource.amount.ToString());
            s = s.Replace("{max}", resource.max.ToString());
            s = s.Replace("{remaining}", resource.hasMax ? (resource.max - resource.amount).ToString() : "∞");
            label.text = s;

            if (changeColor)
            {
                // Colors compare against startAmount, not max; an equal amount restores
                // defaultColor.
                if (resource.amount > resource.startAmount)
                {
                    label.color = aboveStartAmntColor;
                }
                else if (resource.amount < resource.startAmount)
                {
                    label.color = belowStartAmntColor;
                }
                else
                {
                    label.color = defaultColor;
                }
            }

            if (animationType != AnimationType.None)
            {
                // Any animation type other than None only logs this warning, on every redraw.
                Debug.LogWarning($"ResourceLabelView animation type {animationType} not implemented!", this);
            }
        }

        public override void SetResource(Resource resource)
        {
            if (this.resource != null)
            {
                StopListening();
            }

            this.resource = resource;
            // In autoActivate mode this subscribes even while inactive, since OnEnable never
            // subscribes in that mode.
            if (autoActivate || isActiveAndEnabled)
            {
                StartListening();
            }
            UpdateDisplay();
        }

        public override void ClearResource()
        {
            // The label keeps its last text; only DisplayUnknown overwrites it.
            StopListening();
            resource = null;
        }

        public override void DisplayUnknown()
        {
            ClearResource();
            label.text = "?";
        }

        public enum AnimationType
        {
            None,
            Speed,
            Lerp
        }
    }
}
