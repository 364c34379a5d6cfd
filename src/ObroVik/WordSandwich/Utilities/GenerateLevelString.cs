using ObroVik.WordSandwich.Data;

namespace ObroVik.WordSandwich.Utilities {
    public static class GenerateLevelString {
        /// <summary>
        /// Puzzles solved in the level: a completed level shows all of them, "10/10".
        /// </summary>
        public static string TotalSolved(GameLevel level) {
            return Progress(level, level.State == LevelStateType.Completed ? level.TotalPuzzles : level.PuzzleIndex);
        }
        public static string Progress(GameLevel level, int puzzle_index) {
            return string.Format("{0}/{1}", puzzle_index, level.TotalPuzzles);
        }
    }
}
