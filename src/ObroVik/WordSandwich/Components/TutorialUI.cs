using System.Collections.Generic;
using System.Linq;
using LanmeZa;
using ObroVik.Data;
using ObroVik.WordSandwich.Data;
using UnityEngine;
using UnityEngine.UI;
using WordSandwich.Utilities;

namespace ObroVik.WordSandwich.Components
{
    /// <summary>
    /// Tutorial for the first level: the first puzzle opens a popup on spelling and leaves only the
    /// centre word's letters tappable, with the hint button off; the second puzzle opens a popup on
    /// hints. Each popup is shown once, remembered in player prefs when it is closed. Must sit on an
    /// active object so Instance is set in Awake.
    /// </summary>
    public class TutorialUI : MonoBehaviour
    {
        const string FirstPopupKey = "TutorialFirstPopup";
        const string SecondPopupKey = "TutorialSecondPopup";

        public static TutorialUI Instance { get; private set; }

        public GameObject FirstPopup;
        public GameObject SecondPopup;

        void Awake()
        {
            Instance = this;
        }

        static bool IsTutorialPuzzle(GameLevel level, int puzzleIndex, string key)
        {
            return level.Id == 0 && level.PuzzleIndex == puzzleIndex && PlayerPrefs.GetInt(key, 0) == 0;
        }

        /// <summary>
        /// The hint button is introduced by the second popup, so it stays off on the first puzzle
        /// until that popup has been seen.
        /// </summary>
        public static void UpdateButtonState(GameLevel level)
        {
            if (level.Id == 0 && level.PuzzleIndex == 0 && PlayerPrefs.GetInt(SecondPopupKey, 0) == 0)
            {
                PuzzleManager.Instance.HintAnimation.transform.parent.GetComponent<Button>().interactable = false;
            }
        }

        /// <summary>
        /// Picks one board letter per letter of the centre word; every other letter is made
        /// untappable for this puzzle.
        /// </summary>
        public static void AttemptHighlight(GameLevel level, List<GameObject> letters)
        {
            if (!IsTutorialPuzzle(level, 0, FirstPopupKey))
            {
                return;
            }
            var others = letters.Select(element => element.GetComponent<LetterButton>()).ToList();
            foreach (char letter in level.CurrentPuzzle.CenterWord)
            {
                others.Remove(others.FirstOrDefault(element => element.CheckLetter(letter)));
            }
            foreach (var button in others)
            {
                button.GetComponent<Button>().interactable = false;
            }
        }

        public static bool AttemptFirstPopup(GameLevel level)
        {
            if (!IsTutorialPuzzle(level, 0, FirstPopupKey))
            {
                return false;
            }
            Instance.Open(Instance.FirstPopup);
            return true;
        }

        public static bool AttemptSecondPopup(GameLevel level)
        {
            if (!IsTutorialPuzzle(level, 1, SecondPopupKey))
            {
                return false;
            }
            Instance.Open(Instance.SecondPopup);
            return true;
        }

        /// <summary>
        /// Also the first popup's close button; the window stack calls it after popping.
        /// </summary>
        public void HideFirstTutorial()
        {
            Close(FirstPopup, FirstPopupKey);
        }

        /// <summary>
        /// Also the second popup's close button; the window stack calls it after popping.
        /// </summary>
        public void CloseSecondPopup()
        {
            Close(SecondPopup, SecondPopupKey);
        }

        void Open(GameObject popup)
        {
            Debug.Log("Tutorial::Showing::" + popup.name);
            popup.SetActive(true);
            if (!WindowStack.Contains(popup))
            {
                WindowStack.Add(popup);
            }
        }

        /// <summary>
        /// PuzzleManager leaves the hint animations off while a popup shows; closing it starts them
        /// if the run is still going.
        /// </summary>
        void Close(GameObject popup, string key)
        {
            if (WindowStack.Contains(popup))
            {
                WindowStack.Pop(popup);
            }
            popup.SetActive(false);
            PlayerPrefs.SetInt(key, 1);
            var manager = PuzzleManager.Instance;
            if (TTHudManager.state == MenuState.InRun && manager.GetComponent<Assets.Scripts.Gameplay.HintAnimationProcess>() == null)
            {
                manager.InitializeAnimations();
            }
        }
    }
}
