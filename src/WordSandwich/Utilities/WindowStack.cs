/*
 * Keeps one shared ordered list of open window objects. Add rejects duplicates, and Pop removes a
 * given window from any position. PopAndClose removes the window, then compares it with each known
 * dialog and runs the matching close action on the puzzle manager, HUD or tutorial UI.
 * PopAndCloseLast applies this to the most recently added window and throws when the stack is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanmeZa;
using ObroVik.WordSandwich.Components;
using UnityEngine;

namespace WordSandwich.Utilities
{
    public static class WindowStack
    {
        /// <summary>
        /// This list is static, so every caller shares it; insertion order makes the last element
        /// the top of the stack.
        /// </summary>
        static List<GameObject> _items = new List<GameObject>();
		
        public static int Count { get { return _items.Count; } }
		
        public static bool Contains(GameObject window)
        {
            return _items.Contains(window);
        }
		
        public static void Add(GameObject window)
        {
            Debug.LogFormat("Window Stack::Adding::{0}", window.name);
            if (_items.Contains(window))
            {
                throw new ArgumentException("Window already exists on stack::" + window.name);
            }
            _items.Add(window);
        }
		
        public static GameObject PopAndCloseLast()
        {
            Debug.LogFormat("Window Stack::Pop And Close Last");
            if (Count == 0)
            {
                throw new ArgumentException("Attempting to pop an empty window stack");
            }
            return PopAndClose(_items.Last());
        }
		
        public static GameObject Pop(GameObject window)
        {
            Debug.LogFormat("Window Stack::Popping::{0}", window.name);
            var found = _items.FirstOrDefault(element => element == window);
            // A window not on the stack raises an exception naming it instead of being skipped.
            if (found == null)
            {
                throw new NullReferenceException("Window does not exist on stack for popping::" + window.name);
            }
            _items.Remove(window);
            return found;
        }
		
        public static GameObject PopAndClose(GameObject window)
        {
            var popped = Pop(window);
            Debug.LogFormat("Window Stack::Closing::{0}", window.name);
			
            var manager = PuzzleManager.Instance;
            var hud = manager.HudManager;
            var mask = manager.hideGameMask;
			
            // These are separate checks, not else-if, so a window equal to several known objects
            // gets each of their close actions, in this order.
            if (window == mask)
            {
                manager.HideGameMaskedClicked();
            }

            if (window == hud.settingsDialog)
            {
                hud.SettingsButtonClicked();
            }

            if (window == hud.RecipeDisplay.gameObject)
            {
                hud.RecipeDisplay.Hide();
            }

            if (window == hud.Shop.gameObject)
            {
                hud.Shop.Hide();
            }

            // Closing the daily bonus dialog also grants the bonus through the level manager.
            if (window == manager.dailyBonusDialog)
            {
                manager.LevelManager.AddDailyBonus();
            }

            if (window == TutorialUI.Instance.SecondPopup)
            {
                TutorialUI.Instance.CloseSecondPopup();
            }

            if (window == TutorialUI.Instance.FirstPopup)
            {
                TutorialUI.Instance.HideFirstTutorial();
            }
			
            return popped;
        }
		
    }
}
