using System.Linq;
using ObroVik.WordSandwich.Data;

namespace ObroVik.WordSandwich.Utilities {
    /// <summary>
    /// The board of the current puzzle: the centre word's letters and random filler letters,
    /// shuffled. PuzzleManager puts indexes 0-7 on the first option line and 8-15 on the second,
    /// so the board holds 16 letters and a centre word may have at most 16.
    /// </summary>
    public static class GeneratePuzzleLetters {
        public const int LineSize = 8;
        public const int BoardSize = LineSize * 2;
        const string Filler = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public static string Perform(GameLevel level) {
            var letters = level.CurrentPuzzle.CenterWord.ToList();
            while (letters.Count < BoardSize) {
                letters.Add(Filler[UnityEngine.Random.Range(0, Filler.Length)]);
            }
            return new string(letters.OrderBy(element => UnityEngine.Random.value).ToArray());
        }
    }
}
