/*
 * Drives an Animator from the Resource the sibling ResourceView currently shows, copying the
 * amount into the Amount integer and firing Gain or Lose on each change. Subscriptions follow the
 * view's resource and are dropped while disabled.
 */
using UnityEngine;

namespace BeastBreaker.Resources
{
    [RequireComponent(typeof(ResourceView))]
    public class ResourceViewAnimator : MonoBehaviour
    {
        public ResourceView resourceView { get; private set; }

        public Animator animator;

        public Resource resource { get; private set; }

        private void Awake()
        {
            resourceView = GetComponent<ResourceView>();
        }

        private void OnEnable()
        {
            resourceView.onResourceChange += OnResourceChange;
            StartListening();
        }

        void OnDisable()
        {
            resourceView.onResourceChange -= OnResourceChange;
            StopListening();
        }

        /// <summary>
        /// Unsubscribing from the old resource before subscribing to the new one keeps no handler
        /// on a resource the view no longer shows.
        /// </summary>
        private void OnResourceChange()
        {
            StopListening();
            StartListening();
        }

        private void StartListening()
        {
            if (resourceView.resource == null)
            {
                return;
            }

            // Kept here so StopListening unsubscribes from this same resource even after the view
            // has moved on.
            resource = resourceView.resource;
            resource.onChangeAmount += OnChangeAmount;
            animator.SetInteger("Amount", resource.amount);
        }

        private void StopListening()
        {
            if (resource == null)
            {
                return;
            }

            resource.onChangeAmount -= OnChangeAmount;
            resource = null;
        }

        private void OnChangeAmount(ResourceChangeRecord record)
        {
            animator.SetInteger("Amount", record.resultAmount);
            // A change with equal start and result amounts updates Amount but fires no trigger.
            if (record.resultAmount > record.startAmount)
            {
                animator.SetTrigger("Gain");
            }
            else if (record.resultAmount < record.startAmount)
            {
                animator.SetTrigger("Lose");
            }
        }
    }
}
