/*
 * Loads one GameLevel per entry of the GameData asset in Resources when Awake runs, and restores
 * the player's solved count from TTPlayerPrefs. Unlocking depends only on that count: each level
 * decides through CanBeUnlocked whether the current TotalSolved qualifies. SetLevel makes a level
 * current, stores its id and switches the HUD from the menu background to the game background. The
 * run-lifecycle overrides are empty, so this manager does nothing when the game flow changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroVik;
using ObroVik.WordSandwich.Components;
using ObroVik.WordSandwich.Data;
using UnityEngine;

namespace LanmeZa
{
    public class TTLevelManager : TTBehaviour
    {
        public TTHudManager Hud;
        public GameLevel CurrentLevel;
        public int TotalSolved { get; private set; }
        public List<GameLevel> Levels { get; private set; }

        public int CompletedLevelCount
        {
            // The whole list is scanned again on every read, so the value is never cached.
            get { return Levels.Count(element => element.State == LevelStateType.Completed); }
        }

        public override void Awake()
        {
            base.Awake();
            // Levels stays null until Awake runs, so nothing may use the level members before it.
            // A first launch starts the count at 0.
            TotalSolved = TTPlayerPrefs.GetInt("TotalSolved", 0);            
            Levels = GenerateLevels();
        }

        public void AddDailyBonus()
        {
            Debug.Log("Level Manager::Adding Daily Bonus");
            PlaySound("bling_for_daily_bonus");

            var popup = GetComponent<PuzzleManager>().dailyBonusDialog;
            // The popup is popped from the window stack only when it is on it. It is hidden either
            // way.
            if (WordSandwich.Utilities.WindowStack.Contains(popup))
            {
                WordSandwich.Utilities.WindowStack.Pop(popup);
                
            }
            popup.SetActive(false);
            EarnCurrency(dataHolder.currentGeneralData.dailyBonusCoins);
            TTHudManager.ActivateLogoAnimation(true);
            PSDK.Analytics.LogDailyBonusReceived(TTHudManager.CoinBalance);
        }

        public static List<GameLevel> GenerateLevels()
        {
            List<GameLevel> output = new List<GameLevel>();
            GameData data = Resources.Load<GameData>("Data/GameData");
            for (var index = 0; index < data.LevelList.Count; index++)
            {
                Level level = data.LevelList[index];
                // Each GameLevel is built with its position in LevelList, so the order of entries
                // in the asset matters.
                output.Add(new GameLevel(index, level));
            }

            return output;
        }

        public void SetLevel(GameLevel level)
        {
            PlayerPrefs.SetInt("LevelId", level.Id);
            CurrentLevel = level;
            Hud.menuBG.SetActive(false);
            Hud.gameBG.SetActive(true);

            if (LevelBackgroundManager.Exists)
                LevelBackgroundManager.Instance.TriggerCategoryBackground(level.Recipe.Category);
        }

        public void UpdateTotalSolved()
        {
            // A replayed level that is already Completed adds nothing. Call this before the level
            // is marked completed, or the solve is never counted.
            if (CurrentLevel.State == LevelStateType.Completed) return;
            TotalSolved++;
            TTPlayerPrefs.SetInt("TotalSolved", TotalSolved);
        }

        public bool CheckCanUnlockLevels()
        {
            return Levels.Any(element => element.CanBeUnlocked(TotalSolved));
        }

        public GameLevel UnlockLevel()
        {
            // First throws InvalidOperationException when no level qualifies, so check
            // CheckCanUnlockLevels beforehand. Only the first qualifying level is unlocked.
            return Levels.First(element => element.CanBeUnlocked(TotalSolved)).Unlock();
        }

        public void UnlockAll()
        {
            // This applies the same CanBeUnlocked filter with a large fixed count in place of
            // TotalSolved. TotalSolved itself is left unchanged.
            var levelsToUnlock = Levels.Where(element => element.CanBeUnlocked(9999999));
            foreach (var level in levelsToUnlock)
            {
                level.Unlock();
            }
        }

        public char GetLetterAtIndex(int index)
        {
            // The index must lie within CenterWord, or the string indexer throws
            // IndexOutOfRangeException.
            return CurrentLevel.CurrentPuzzle.CenterWord[index];
        }

        //Game Flow

        public override void OnRunEnter()
        {
        }

        public override void OnRunStart()
        {
        }

        public override void OnRunEnd()
        {
        }

        public override void OnRunExit()
        {
        }

        public override void OnRunPause()
        {
        }

        public override void OnRunResume()
        {
        }

        public override void OnRunContinue()
        {
        }

        public override void OnRunLose()
        {
        }

        public override void OnRunStartSwitchLevel()
        {
        }

        public override void OnRunEndSwitchLevel()
        {
        }
    }
}
