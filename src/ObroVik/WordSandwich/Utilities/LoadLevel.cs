using ObroVik.WordSandwich.Data;
using UnityEngine;

namespace ObroVik.WordSandwich.Utilities {
    public static class LoadLevel {
        public static int PuzzleIndex(int level_id) {
            return PlayerPrefs.GetInt(GenerateStringKey.PuzzleIndex(level_id), 0);
        }
        /// <summary>
        /// A level never saved is locked, except the first one, which starts unlocked.
        /// </summary>
        public static LevelStateType State(int level_id) {
            var initial = level_id == 0 ? LevelStateType.Unlocked : LevelStateType.Locked;
            return (LevelStateType)PlayerPrefs.GetInt(GenerateStringKey.State(level_id), (int)initial);
        }
        /// <summary>
        /// True once the gold countdown of the current puzzle has started (GameLevel.Invalidate).
        /// </summary>
        public static bool GoldSpent(int level_id) {
            return PlayerPrefs.GetInt(GenerateStringKey.GoldSpent(level_id), 0) == 1;
        }
    }
}
