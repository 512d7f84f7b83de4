/*
 * Describes a Resource's amount in a sentence, choosing the zero, singular or plural template by
 * amount and filling in {value}, {max} and {remaining}. It subscribes to the resource's amount and
 * max events only while enabled. SetResource moves the subscription from the old resource to the
 * new one and redraws each time.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vo;

namespace BeastBreaker.Resources
{
    public class ResourceTextView : ResourceView
    {
        public TMP_Text label;

        [TextArea]
        [Tooltip("{value} = current value\n" +
                 "{max} = max value\n" +
                 "{remaining} = max-value")]
        public string multipleText = "<b>{value}</b> objects";
        
        [TextArea]
        [Tooltip("{value} = current value\n" +
                 "{max} = max value\n" +
                 "{remaining} = max-value")]
        public string singularText = "<b>{value}</b> object";
        
        [TextArea]
        [Tooltip("{value} = current value\n" +
                 "{max} = max value\n" +
                 "{remaining} = max-value")]
        public string zeroText = "No objects!";
        
        private void Reset()
        {
            // Editor reset picks up a TMP_Text on the same GameObject as the label.
            label = GetComponent<TMP_Text>();
        }

        private void OnEnable()
        {
            StartListening();
            UpdateDisplay();
        }

        private void OnDisable()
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
            // Nothing is drawn until a resource is assigned; the label keeps its text.
            if (resource == null)
            {
                return;
            }

            string s;
            // Only exactly 0 and 1 have their own templates; every other amount, negatives
            // included, uses multipleText.
            if (resource.amount == 0)
            {
                s = zeroText;
            }
            else if (resource.amount == 1)
            {
                s = singularText;
            }
            else
            {
                s = multipleText;
            }

            // Example: amount 1 with the default singularText yields "<b>1</b> object";
            // {remaining} becomes ∞ if the resource has no max.
            s = s.Replace("{value}", resource.amount.ToString());
            s = s.Replace("{max}", resource.max.ToString());
            s = s.Replace("{remaining}", resource.hasMax ? (resource.max - resource.amount).ToString() : "∞");
            label.text = s;
        }

        public override void SetResource(Resource resource)
        {
            if (this.resource != null)
            {
                StopListening();
            }

            this.resource = resource;
            // When inactive, OnEnable subscribes later, so subscribing here too would register the
            // handlers twice.
            if (isActiveAndEnabled)
            {
                StartListening();
            }
            UpdateDisplay();
        }

        public override void ClearResource()
        {
            StopListening();
            resource = null;
        }

        public override void DisplayUnknown()
        {
            // ClearResource unsubscribes first, so later changes to the old resource cannot
            // overwrite the "?".
            ClearResource();
            label.text = "?";
        }
    }
}
