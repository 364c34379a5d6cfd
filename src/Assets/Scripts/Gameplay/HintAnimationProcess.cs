using LanmeZa;
using ObroVik;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Gameplay
{
    /// <summary>
    /// Nudges the player towards the hint button during one puzzle: its animation starts after a
    /// stretch without letter moves and whenever PuzzleManager asks for it; the first nudge ever
    /// also shows the one-time hint suggestion. Added per puzzle by PuzzleManager and removed by
    /// Dispose, or when the run is left.
    /// </summary>
    public class HintAnimationProcess : MonoBehaviour
    {
        const float IdleSeconds = 20f;
        const string OneTimeHintKey = "OneTimeHint";

        PuzzleManager manager;
        float idleTime;
        int movedCount;

        public void Initialize(PuzzleManager manager)
        {
            this.manager = manager;
            movedCount = manager.MovedLetterCount;
            manager.HintAnimation.SetActive(false);
            TTGameFlow.OnRunExit += Dispose;
        }

        void Update()
        {
            // A letter moved is activity, which restarts the idle countdown.
            if (movedCount != manager.MovedLetterCount)
            {
                movedCount = manager.MovedLetterCount;
                idleTime = 0;
                return;
            }
            if (manager.HintAnimation.activeSelf)
            {
                return;
            }
            idleTime += Time.deltaTime;
            if (idleTime >= IdleSeconds)
            {
                ShowAnimation();
            }
        }

        /// <summary>
        /// Nothing shows while the hint button is off (a solved word, or the tutorial's first
        /// puzzle).
        /// </summary>
        public void ShowAnimation()
        {
            idleTime = 0;
            if (!manager.HintAnimation.transform.parent.GetComponent<Button>().interactable)
            {
                return;
            }
            Debug.Log("Hint Animation::Showing");
            manager.HintAnimation.SetActive(true);
            manager.AnimateRvButton();
            AttemptOneTimeHint();
        }

        /// <summary>
        /// The hint menu was opened: the nudges are hidden and the idle countdown starts over.
        /// </summary>
        public void DisableGetHelp()
        {
            idleTime = 0;
            manager.HintAnimation.SetActive(false);
            manager.OneTimeHint.SetActive(false);
        }

        public void Dispose()
        {
            manager.HintAnimation.SetActive(false);
            Destroy(this);
        }

        void OnDestroy()
        {
            TTGameFlow.OnRunExit -= Dispose;
        }

        void AttemptOneTimeHint()
        {
            if (PlayerPrefs.GetInt(OneTimeHintKey, 0) != 0)
            {
                return;
            }
            PlayerPrefs.SetInt(OneTimeHintKey, 1);
            manager.OneTimeHint.SetActive(true);
            if (manager.PSDK.CheckReady())
            {
                manager.PSDK.Analytics.Log_hint_button_suggestion_impression(manager.Puzzle.GetWordCombination());
            }
        }
    }
}
