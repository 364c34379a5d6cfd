using ObroVik.WordSandwich.Data;

namespace ObroVik.WordSandwich.Utilities {
    public static class GoldenWord {
        /// <summary>
        /// True for a gold puzzle whose countdown has not started yet (GameLevel.Invalidate), so a
        /// gold puzzle left during its countdown comes back as a normal one.
        /// </summary>
        public static bool CheckValid(GameLevel level) {
            return level.CurrentPuzzle.Type == PuzzleType.Gold && !LoadLevel.GoldSpent(level.Id);
        }
    }
}
