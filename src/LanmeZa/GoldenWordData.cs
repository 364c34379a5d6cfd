using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanmeZa
{
    /// <summary>
    /// The golden word's UI: the dialog announcing it, the countdown display and its animation.
    /// </summary>
    [Serializable]
    public class GoldenWordData
    {
        public GameObject goldenWordDialog;
        public GameObject Animation;
        public GameObject Timer;
        public Text TimeDisplay;

        public void ActivateTimer(bool active)
        {
            Timer.SetActive(active);
        }

        public void SetTime(string time)
        {
            TimeDisplay.text = time;
        }

        /// <summary>
        /// Runs before the next puzzle is laid out; a countdown still running shows its timer
        /// again on its next step.
        /// </summary>
        public void DeactivateEntities()
        {
            goldenWordDialog.SetActive(false);
            Timer.SetActive(false);
            if (Animation != null)
            {
                Animation.SetActive(false);
            }
        }
    }
}
