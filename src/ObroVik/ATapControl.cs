using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ObroVik
{
    /// <summary>
    /// Tap-based control. Pressing space or a touch beginning counts as a tap. Stop and move input
    /// is ignored here.
    /// </summary>
    public abstract class ATapControl : UserControl
    {


        /// <summary>
        /// just another control mechanism, to separate between all possible
        /// control acts a player may use various taps-like gestures to
        /// manipulate his own character/avatar
        /// 
        /// so for example if tapping wiil make the player shrink, use:
        /// 
        ///         TapToShrink
        /// </summary>
        public enum Control
        {
            TapToShrink,
            TapToExpand,
            DoubleTap,
            DragHorizontal,
            DragVertical,
        }

        /// <summary>
        /// Set per instance, for example in the inspector. Nothing in this class reads it.
        /// </summary>
        public Control control;
        
       

        /// <summary>
        /// Called by TouchStart on every tap.
        /// </summary>
        protected abstract void OnTap();

        protected override void TouchStart()
        {
            OnTap();
            
            Debug.Log("Tap");
        }

        protected override void TouchStop()
        {
            
        }

        protected override void TouchMoveDist(float x, float y)
        {
            
        }

        protected override void TouchMovePos(float x, float y)
        {
            
        }

        public override void OnRunEnter()
        {
            
        }
        
        public override void OnRunExit()
        {
            
        }

        public override void OnRunStartSwitchLevel()
        {
            
        }
    }
}
