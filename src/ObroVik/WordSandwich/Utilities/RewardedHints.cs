using ObroVik.WordSandwich.Data;
using UnityEngine;

namespace ObroVik.WordSandwich.Utilities {
    /// <summary>
    /// How many letters a level's current puzzle has had for rewarded videos, kept in PlayerPrefs.
    /// </summary>
    public static class RewardedHints {
        public static int Get(GameLevel level) {
            return PlayerPrefs.GetInt(GenerateStringKey.RewardedHints(level.Id), 0);
        }
        public static void Increment(GameLevel level) {
            PlayerPrefs.SetInt(GenerateStringKey.RewardedHints(level.Id), Get(level) + 1);
        }
        public static void Reset(GameLevel level) {
            PlayerPrefs.SetInt(GenerateStringKey.RewardedHints(level.Id), 0);
        }
    }
}
