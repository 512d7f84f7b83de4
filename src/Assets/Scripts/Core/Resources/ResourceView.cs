using System;
using UnityEngine;

namespace BeastBreaker.Resources
{
    /// <summary>
    /// Object capable of displaying a single resource.
    /// </summary>
    public abstract class ResourceView : MonoBehaviour
    {
        public Action onResourceChange;
        
        
        /// <summary>
        /// When called, makes the knowledge of the resource visible.
        /// </summary>
        public virtual void Flash()
        {
        }

        /// <summary>
        /// Called when you want to set the view to a specific resource
        /// </summary>
        /// <param name="resource"></param>
        public abstract void SetResource(Resource resource);

        /// <summary>
        /// Called when you want to set the view to null, to unassociate it from
        /// it's current resource.
        /// </summary>
        public abstract void ClearResource();

        /// <summary>
        /// Called when you want to display that the resource is unknown
        /// </summary>
        public virtual void DisplayUnknown()
        {
            Debug.LogWarning("DisplayUnknown() is unimplemented.");
        }

        private Resource _resource;
        
        /// <summary>
        /// Returns the current resource in this view.
        /// </summary>
        public Resource resource
        {
            get => _resource;
            protected set
            {
                _resource = value;
                onResourceChange?.Invoke();
            }
        }
    }
}
