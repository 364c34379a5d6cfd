using LanmeZa;
using ObroVik.WordSandwich.Data;

namespace ObroVik.WordSandwich.Utilities {
    /// <summary>
    /// Fills and opens the solved dialog for the puzzle just solved: both words it makes, and the
    /// reward. The dialog closes with the hide mask that PuzzleManager puts on the window stack.
    /// </summary>
    public static class UpdateSolvedDisplay {
        public static void Perform(PuzzleManager manager, PuzzleType winType, int reward) {
            var puzzle = manager.Puzzle;
            manager.combo1word1Text.text = puzzle.LeftWord;
            manager.combo1wordText.text = puzzle.CenterWord;
            manager.combo2WordText.text = puzzle.CenterWord;
            manager.combo2Word2Text.text = puzzle.RightWord;
            // A replayed (completed) level pays nothing, so no reward is shown.
            var format = winType == PuzzleType.Gold ? "Golden word! +{0}" : "+{0}";
            manager.WinText.text = reward > 0 ? string.Format(format, reward) : "Solved!";
            manager.puzzleRewardCoinsImage.SetActive(reward > 0);
            manager.puzzleSolvedDialog.SetActive(true);
        }
    }
}
