/*
 * Abstract base for a debug tool: a subclass gives a name and whether it toggles, and may override
 * Execute and Update, which do nothing by default.
 */
using UnityEngine;
using Vo;

namespace BeastBreaker.DebugTools
{
    public abstract class DebugTool
    {
        protected DebugToolViewController viewController;
        public abstract string name { get; }
        public abstract bool isToggle { get; }
        
        protected DebugTool(DebugToolViewController viewController)
        {
            this.viewController = viewController;
        }
        
        public virtual void Execute()
        {
            
        }
        
        public virtual void Update()
        {
            
        }

        /// <summary>
        /// True only on the frame the left mouse button goes down while both VoInput pointer checks
        /// pass.
        /// </summary>
        public bool IsMouseClicked()
        {
            return VoInput.IsOnScreen(Input.mousePosition)
                   && !VoInput.IsOverlappingCanvas(Input.mousePosition)
                   && Input.GetMouseButtonDown(0);
        }
    }
}
