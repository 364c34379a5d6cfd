/*
 * Base class for input controls that turns keyboard input and single-finger touch into four
 * abstract callbacks: start, stop, movement delta and position. Each frame, Update maps the space
 * key to start and stop and the Horizontal and Vertical axes to small deltas. It then follows one
 * touch through its began, moved and ended or canceled phases, keeping the previous position so
 * each delta covers one frame. Frames with more than one touch produce no touch callbacks. The run
 * hooks are empty overrides.
 */
using UnityEngine;

namespace ObroVik
{
    public abstract class UserControl : TTBehaviour
    {
        #region Touch State With User Input
        /// <summary>
        /// lastPosition is the touch position from the previous frame and currentPosition is the
        /// current one. Both are in screen pixels.
        /// </summary>
        private Vector3 lastPosition;
        private Vector3 currentPosition;
        #endregion

        #region Touch API Interface
        protected abstract void TouchStart();

        protected abstract void TouchMoveDist(float x, float y);

        protected abstract void TouchMovePos(float x, float y);

        protected abstract void TouchStop();

        #endregion

        #region Input Management
        protected void Update()
        {
            // Keyboard and touch are checked independently, so both can fire callbacks in the same
            // frame.
            if (Input.GetKeyDown(KeyCode.Space))
                TouchStart();
            if (Input.GetKeyUp(KeyCode.Space))
                TouchStop();
            // Axis values are divided by 10, so an axis value of 1 becomes a delta of 0.1 per
            // frame. When both axes are active they arrive as two separate calls.
            if (Input.GetAxis("Horizontal") != 0)
                TouchMoveDist(Input.GetAxis("Horizontal") / 10, 0);
            if (Input.GetAxis("Vertical") != 0)
                TouchMoveDist(0, Input.GetAxis("Vertical") / 10);
            if (Input.touchCount == 1)
            {
                var touch = Input.GetTouch(0);
                // Began resets both positions, so the first Moved delta is measured from where
                // this finger landed and not from an earlier touch.
                if (touch.phase == TouchPhase.Began)
                {
                    lastPosition = touch.position;
                    currentPosition = touch.position;
                    TouchStart();
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    currentPosition = touch.position;
                    var dx = currentPosition.x - lastPosition.x;
                    var dy = currentPosition.y - lastPosition.y;
                    // lastPosition moves to the current position so the next delta covers just one
                    // frame. Moving from 100 to 130 gives dx = 30.
                    lastPosition = currentPosition;
                    TouchMoveDist(dx, dy);
                    TouchMovePos(currentPosition.x, currentPosition.y);
                }
                else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    // Ended and Canceled both stop. The end position is stored but no final delta
                    // is sent, and a Stationary phase matches no branch.
                    currentPosition = touch.position;
                    TouchStop();
                }
            }
        }

        #endregion

        private void FixedUpdate()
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
