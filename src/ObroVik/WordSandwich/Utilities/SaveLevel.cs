using ObroVik.WordSandwich.Data;
using UnityEngine;

namespace ObroVik.WordSandwich.Utilities {
    /// <summary>
    /// Writes a level's state to PlayerPrefs and hands the level back, so the caller can raise its
    /// events with the level as sender.
    /// </summary>
    public static class SaveLevel {
        public static GameLevel State(GameLevel level) {
            PlayerPrefs.SetInt(GenerateStringKey.State(level.Id), (int)level.State);
            return level;
        }
        /// <summary>
        /// A new puzzle index also gives the new puzzle its gold chance back.
        /// </summary>
        public static GameLevel PuzzleIndex(GameLevel level) {
            PlayerPrefs.SetInt(GenerateStringKey.PuzzleIndex(level.Id), level.PuzzleIndex);
            return GoldSpent(level, false);
        }
        public static GameLevel PuzzleLetters(GameLevel level, string letters) {
            PlayerPrefs.SetString(GenerateStringKey.PuzzleLetters(level.Id), letters);
            return level;
        }
        public static GameLevel BoughtLetters(GameLevel level, string letters) {
            PlayerPrefs.SetString(GenerateStringKey.BoughtLetters(level.Id), letters);
            return level;
        }
        public static GameLevel GoldSpent(GameLevel level, bool spent) {
            PlayerPrefs.SetInt(GenerateStringKey.GoldSpent(level.Id), spent ? 1 : 0);
            return level;
        }
    }
}
