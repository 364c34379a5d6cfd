/*
 * Drives one level's entry in a level-select list. Initialize binds it to a GameLevel, applies the
 * sprites of the level's recipe category pack, and sets the background, play and recipe toggles
 * from the level state and the stored recipe state. After that, the level's Unlocked, Completed
 * and PuzzleIndexChanged events keep the toggles and progress text current, while StartLevel and
 * ShowRecipe respond to taps. The run lifecycle overrides are empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using ObroVik.Core.Extensions;
using ObroVik.WordSandwich.Components;
using ObroVik.WordSandwich.Data;
using ObroVik.WordSandwich.Utilities;

namespace LanmeZa
{
    public class LevelButton : ObroVik.TTBehaviour
    {
        /// <summary>
        /// Raised by ShowRecipe when the recipe toggle is not showing as unlocked, so a listener
        /// can react to a tap on a locked recipe.
        /// </summary>
        public event EventHandler LockedRecipeRequested;

        public GameLevel LevelRef { get; private set; }

        /// <summary>
        /// Reads the stored state on every access, so it can differ from what the recipe toggles
        /// show until ActivateRecipeButton runs.
        /// </summary>
        public bool IsRecipeUnlocked { get { return ManageRecipeState.Load(LevelRef.Recipe) == RecipeState.Unlocked; } }

        public Text NameDisplay;
        public Text ProgressDisplay;

        public GameObject BackgroundLocked;
        public GameObject BackgroundUnlocked;
        public GameObject BackgroundCompleted;

        public GameObject PlayLocked;
        public GameObject PlayUnlocked;

        public GameObject RecipeLocked;
        public GameObject RecipeUnlocked;
        public GameObject RecipeAnimation;

        /// <summary>
        /// Must run before UnlockRecipe, StartLevel, ShowRecipe or IsRecipeUnlocked, which all
        /// dereference LevelRef.
        /// </summary>
        public void Initialize(GameLevel level)
        {
            LevelRef = level;
            // These subscriptions let later level changes update this button, and each call to
            // Initialize adds another set of them.
            LevelRef.Unlocked += HandleLevelUnlocked;
            LevelRef.Completed += HandleLevelCompleted;
            LevelRef.PuzzleIndexChanged += HandleIndexChange;

            NameDisplay.text = level.Name;
            ProgressDisplay.text = GenerateLevelString.TotalSolved(level);

            this.name = level.Name;

            // Sprites are assigned before the toggles are activated, so whichever object becomes
            // visible already shows the category's artwork.
            UpdateButtonImages(level.Recipe);
            ActivateBackground(level.State);
            ActivatePlayButton(level.State);
            ActivateRecipeButton(ManageRecipeState.Load(level.Recipe));
        }

        public void UnlockRecipe()
        {
            ManageRecipeState.Unlock(LevelRef.Recipe);
            ActivateRecipeButton(RecipeState.Unlocked);
        }

        public void StartLevel(bool play_sound = true)
        {
            // A locked level still plays its lock sound before returning, so the tap gets feedback
            // without starting a run.
            bool locked = LevelRef.State == LevelStateType.Locked;
            if (play_sound)
            {
                PlaySound(locked ? "tap_lock_world" : "general_button");
            }

            if (locked) return;

            // SetLevel comes before EnterRun so the level is already chosen when the run is
            // entered.
            levelsManager.SetLevel(LevelRef);
            gameFlow.EnterRun();
            audioManager.PlayMusic(LevelRef.Recipe.Category);
        }

        public void ShowRecipe()
        {
            // Checks the visible toggle rather than the stored state, so the result matches what
            // the player sees.
            if (RecipeUnlocked.activeSelf)
            {
                PuzzleManager.Instance.recipeDisplay.Show(LevelRef.Recipe, LevelRef.RecipeImage);
                PSDK.Analytics.LogRecipeOpened(LevelRef.Recipe.Name);
            }
            else
            {
                this.Raise(LockedRecipeRequested, null);
            }
        }

        private void HandleLevelUnlocked(object sender, EventArgs args)
        {
            ProgressDisplay.text = GenerateLevelString.TotalSolved(LevelRef); ;
            ActivateBackground(LevelStateType.Unlocked);
            ActivatePlayButton(LevelStateType.Unlocked);
        }

        private void HandleLevelCompleted(object sender, EventArgs args)
        {
            ActivateBackground(LevelStateType.Completed);
            ActivatePlayButton(LevelStateType.Completed);

            // The toggle is switched and the unlock is persisted, so the view and the stored state
            // agree.
            ActivateRecipeButton(RecipeState.Unlocked);
            ManageRecipeState.Unlock(LevelRef.Recipe);
        }

        private void HandleIndexChange(object sender, EventArgs args)
        {
            ProgressDisplay.text = GenerateLevelString.TotalSolved(LevelRef);
        }

        private void ActivateRecipeButton(RecipeState state)
        {
            // A state other than Locked or Unlocked leaves both recipe toggles hidden.
            RecipeLocked.SetActive(state == RecipeState.Locked);
            RecipeUnlocked.SetActive(state == RecipeState.Unlocked);
        }

        private void ActivatePlayButton(LevelStateType state)
        {
            PlayLocked.SetActive(state == LevelStateType.Locked);
            // Completed levels share the unlocked play button, and only Locked shows the locked
            // one.
            PlayUnlocked.SetActive(state != LevelStateType.Locked);
        }

        private void ActivateBackground(LevelStateType state)
        {
            // Exactly one background is active for each of the three states.
            BackgroundLocked.SetActive(state == LevelStateType.Locked);
            BackgroundUnlocked.SetActive(state == LevelStateType.Unlocked);
            BackgroundCompleted.SetActive(state == LevelStateType.Completed);
        }

        private void UpdateButtonImages(Recipe recipe)
        {
            // GetComponent returns null when an object has no Image, so every toggle object needs
            // one.
            FoodCategoryButton pack = LevelButtonManager.Instance.GetPack(recipe.Category);

            BackgroundLocked.GetComponent<UnityEngine.UI.Image>().sprite = pack.BackgroundLocked;
            BackgroundUnlocked.GetComponent<UnityEngine.UI.Image>().sprite = pack.BackgroundUnlocked;
            BackgroundCompleted.GetComponent<UnityEngine.UI.Image>().sprite = pack.BackgroundCompleted;

            PlayLocked.GetComponent<UnityEngine.UI.Image>().sprite = pack.PlayLocked;
            PlayUnlocked.GetComponent<UnityEngine.UI.Image>().sprite = pack.PlayUnlocked;

            RecipeLocked.GetComponent<UnityEngine.UI.Image>().sprite = pack.RecipeLocked;
            RecipeUnlocked.GetComponent<UnityEngine.UI.Image>().sprite = pack.RecipeUnlocked;
        }

        public override void OnRunEnter() { }
        public override void OnRunExit() { }
        public override void OnRunStart() { }

        public override void OnRunEnd() { }
        public override void OnRunPause() { }
        public override void OnRunResume() { }
        public override void OnRunContinue() { }
        public override void OnRunLose() { }

        public override void OnRunStartSwitchLevel() { }
        public override void OnRunEndSwitchLevel() { }
    }
}
