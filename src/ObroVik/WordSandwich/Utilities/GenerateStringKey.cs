/*
 * Builds the PlayerPrefs key names that LoadLevel, SaveLevel and RewardedHints read and write;
 * each public method hands a fixed suffix to one private formatter, so every key of a level shares
 * the "Level_<id>_" prefix.
 */
namespace ObroVik.WordSandwich.Utilities {
    /// <summary>
    /// PlayerPrefs keys of a level's saved state, by level id: "Level_0_PuzzleIndex".
    /// </summary>
    public static class GenerateStringKey {
        public static string State(int level_id) {
            return Perform(level_id, "State");
        }
        public static string PuzzleIndex(int level_id) {
            return Perform(level_id, "PuzzleIndex");
        }
        public static string PuzzleLetters(int level_id) {
            return Perform(level_id, "PuzzleLetters");
        }
        public static string BoughtLetters(int level_id) {
            return Perform(level_id, "BoughtLetters");
        }
        public static string GoldSpent(int level_id) {
            return Perform(level_id, "GoldSpent");
        }
        public static string RewardedHints(int level_id) {
            return Perform(level_id, "RewardedHints");
        }
        /// <summary>
        /// The separator between id and name keeps ids apart: level 1 gives "Level_1_State" and
        /// level 10 gives "Level_10_State". Changing the format or a suffix leaves values saved
        /// under the old keys unread, since PlayerPrefs matches the exact string.
        /// </summary>
        static string Perform(int level_id, string name) {
            return string.Format("Level_{0}_{1}", level_id, name);
        }
    }
}
