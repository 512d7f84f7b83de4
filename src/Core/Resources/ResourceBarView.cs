/*
 * Shows a capped Resource as a horizontal bar whose fill is the right anchor of percentBar. While
 * enabled it subscribes to the resource's gain and lose events. Each change starts a coroutine
 * that moves the fill and recolours colorTargets over time, and a newer animation stops the one
 * before it. SetResource and ClearResource swap the subscription and pass the resource on to the
 * optional label.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Resources
{
    public class ResourceBarView : ResourceView
    {
        [Tooltip("PercentBar is controlled by AnchorMax.x")]
        public RectTransform percentBar;
        public ResourceLabelView label;
        public ChangeAnimation gainAnimation;
        public ChangeAnimation loseAnimation;
        public ChangeAnimation flashAnimation;
        public Image[] colorTargets;
        /// <summary>
        /// Incremented each time an animation starts; a running coroutine that sees a different
        /// value knows it has been superseded.
        /// </summary>
        int animId = 0;

        [Serializable]
        public class ChangeAnimation
        {
            public Gradient colorCurve;
            public float duration = 1f;
            public AnimationCurve movementCurve = AnimationCurve.EaseInOut(0,0,1,1);
        }

        public float percent
        {
            get => percentBar.anchorMax.x;
            // Clamped to 0..1, so an amount past max fills the bar without overflowing it.
            set => percentBar.anchorMax = new Vector2(Mathf.Clamp01(value), percentBar.anchorMax.y);
        }

        private void OnEnable()
        {
            StartListening();
            UpdateInstant();
        }

        private void OnDisable()
        {
            StopListening();
        }

        private void StartListening()
        {
            if (resource == null)
            {
                return;
            }
            resource.onGain += OnGainResource;
            resource.onLose += OnLoseResource;
        }

        private void StopListening()
        {
            if (resource == null)
            {
                return;
            }
            resource.onGain -= OnGainResource;
            resource.onLose -= OnLoseResource;
        }

        private void OnGainResource(ResourceChangeRecord record)
        {
            // Coroutines cannot be started on an inactive GameObject, so a hidden bar snaps
            // straight to the new value.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(AnimateChangeCo(percent, resource.percent, gainAnimation));
            }
            else
            {
                percent = resource.percent;
            }
        }

        private void OnLoseResource(ResourceChangeRecord record)
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(AnimateChangeCo(percent, resource.percent, loseAnimation));
            }
            else
            {
                percent = resource.percent;
            }
        }

        private void UpdateInstant()
        {
            if (resource == null)
            {
                return;
            }
            percent = resource.percent;
        }

        private IEnumerator AnimateChangeCo(float startPercent, float endPercent, ChangeAnimation anim, Action onComplete = null)
        {
            // The captured id lets the loop check after each frame whether a newer animation has
            // started. If one has, this loop stops before writing over it.
            animId++;
            int id = animId;


            float time = 0;
            while (time < anim.duration)
            {
                time += Time.deltaTime;
                // Clamped so the last frame lands exactly on the end value. Example: duration 1
                // with 0.25 s frames gives t = 0.25, 0.5, 0.75, 1. Time.deltaTime is scaled, so a
                // time scale of 0 holds the animation still.
                float t = Mathf.Clamp01(time / anim.duration);

                float moveT = anim.movementCurve.Evaluate(t);
                percent = Vo.VoHelp.FreeLerp(startPercent, endPercent, moveT);

                var color = anim.colorCurve.Evaluate(t);
                foreach (var target in colorTargets)
                {
                    target.color = color;
                }

                yield return null;

                if (id != animId)
                {
                    onComplete?.Invoke();
                    yield break;
                }
            }

            onComplete?.Invoke();
        }

        public override void Flash()
        {
            // Start and end are the same, so only the colours animate. It still bumps animId,
            // which stops any change animation in progress.
            StartCoroutine(AnimateChangeCo(percent, percent, flashAnimation));
        }

        public override void SetResource(Resource resource)
        {
            // The error is only logged; the resource is still set and displayed.
            if (!resource.hasMax)
            {
                Debug.LogError($"ResourceBarView can only display resources with max values!", this);
            }

            if (this.resource != null)
            {
                StopListening();
            }

            this.resource = resource;
            // While inactive, no subscription is made here, because OnEnable subscribes once the
            // view is enabled.
            if (isActiveAndEnabled)
            {
                StartListening();
            }
            UpdateInstant();

            label?.SetResource(resource);
        }

        public override void ClearResource()
        {
            label?.ClearResource();
            // Unsubscribes before the field is cleared, because StopListening needs the resource
            // to remove its handlers.
            StopListening();
            this.resource = null;
        }
    }
}
