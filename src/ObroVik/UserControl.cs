using UnityEngine;

namespace ObroVik
{
    /// <summary>
    /// Turns keyboard and single-finger touch input into touch callbacks. Several callbacks can
    /// fire in the same frame.
    /// </summary>
    public abstract class UserControl : TTBehaviour
    {
        #region Touch State With User Input
        /// <summary>
        /// lp is the touch position from the previous frame and cp is the current one. Both are in
        /// screen pixels.
        /// </summary>
        private Vector3 lp;
        private Vector3 cp;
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
            if (Input.GetKeyDown(KeyCode.Space))
                TouchStart();
            if (Input.GetKeyUp(KeyCode.Space))
                TouchStop();
            // Keyboard axes are divided by 10, so a full axis value of 1 gives a move of 0.1 per
            // frame.
            if (Input.GetAxis("Horizontal") != 0)
                TouchMoveDist(Input.GetAxis("Horizontal") / 10, 0);
            if (Input.GetAxis("Vertical") != 0)
                TouchMoveDist(0, Input.GetAxis("Vertical") / 10);
            // Only one-finger touches are handled. Two or more fingers are ignored entirely.
            if (Input.touchCount == 1)
            {
                var t = Input.GetTouch(0);
                if (t.phase == TouchPhase.Began)
                {
                    lp = t.position;
                    cp = t.position;
                    TouchStart();
                }
                else if (t.phase == TouchPhase.Moved)
                {
                    cp = t.position;
                    var v = cp.x - lp.x;
                    var h = cp.y - lp.y;
                    // lp moves to the current position so the next delta covers just one frame.
                    // Moving from 100 to 130 gives v = 30.
                    lp = cp;
                    TouchMoveDist(v, h);
                    TouchMovePos(cp.x, cp.y);
                }
                else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    cp = t.position;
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
