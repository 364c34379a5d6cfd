/*
 * Economy tuning numbers kept in one asset, with formulas that turn them and a level's state into
 * hint prices and coin rewards. CopyFrom replaces every public field from another asset, and
 * SetField sets one field by name; both work through reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using ObroVik.WordSandwich.Data;
using UnityEngine;

namespace ObroVik
{
    [CreateAssetMenu(fileName = "General/GeneralParams", menuName = "FlipSide/General Data", order = 1)]
    public class ScriptableGeneralData : ScriptableObject
    {
        [Header("Play Manager Stuff")]
        public int puzzleCoinReward = 10;
        public int levelCompleteCoinReward = 50;
        public int rvCoinReward = 50;
        public int hintCoinBaseCost = 10;
        public int hintCoinIncrementalCost = 10;
        public int maxHintCoinCost = 30;
        
        public int goldenWordTime = 60;
        public int goldenWordBonus = 40;
        
        public int dailyBonusCoins = 25;
        
        public int RVHintLimit = 3;
        public int puzzlesBeforeRateus = 20;

        public int clearBlackboardLettersCost = 80;
        public int clearBlackboardLettersCount = 8;

        public int CalculateWordCost(GameLevel level)
        {
            // Word hint cost grows with the hidden letters up to the cap: with the defaults, 2
            // hidden letters cost 20 and 5 cost 30.
            return System.Math.Min(level.HiddenLettersCount * hintCoinBaseCost, maxHintCoinCost);
        }
        
        public int CalculateLetterCost(GameLevel level)
        {
            // Each revealed letter raises the price: with the defaults, 2 revealed letters make
            // the next one cost 10 + 2*10 = 30.
            return hintCoinBaseCost + level.RevealedLettersCount * hintCoinIncrementalCost;
        }
        
        public int CalculatePuzzleReward(PuzzleType win_type, LevelStateType level_state)
        {
            // Unlocked levels pay 10, plus 40 for a gold puzzle, with the defaults; any other
            // level state pays 0.
            return level_state == LevelStateType.Unlocked ? puzzleCoinReward + GetGoldBonus(win_type) : 0; 
        }

        public int GetGoldBonus(PuzzleType type)
        {
            return type == PuzzleType.Gold ? goldenWordBonus : 0;
        }
            
        public void CopyFrom(ScriptableGeneralData otherData)
        {
            // copy the fields from the external asset to the in-code asset
            foreach (FieldInfo fieldInfo in this.GetType().GetFields())
            {
                fieldInfo.SetValue(this, fieldInfo.GetValue(otherData));
            }
        }        
        
        public void SetField(string name, object value)
        {
            foreach (FieldInfo fieldInfo in this.GetType().GetFields())
            {
                // Unknown names are ignored, and a value of the wrong type makes SetValue throw.
                if (fieldInfo.Name == name)
                    fieldInfo.SetValue(this, value);
            }
        }
    }
}
