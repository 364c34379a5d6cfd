using System;
using System.Collections.Generic;

namespace ObroVik.WordSandwich.Data {
    /// <summary>
    /// One level as stored in GameData. Cost is the total of solved puzzles that unlocks it.
    /// </summary>
    [Serializable]
    public class Level {
        public string Recipe;
        public int Cost;
        public List<Puzzle> PuzzlePack;
    }

    /// <summary>
    /// LeftWord + CenterWord and CenterWord + RightWord are both words: SUN FLOWER POT. The words
    /// are written in the case the letter buttons show.
    /// </summary>
    [Serializable]
    public class Puzzle {
        public string LeftWord;
        public string CenterWord;
        public string RightWord;
        public PuzzleType Type;

        public char GetLetterAt(int index) {
            return CenterWord[index];
        }

        /// <summary>
        /// Names the puzzle in analytics: "SUN_FLOWER_POT".
        /// </summary>
        public string GetWordCombination() {
            return string.Join("_", LeftWord, CenterWord, RightWord);
        }
    }
}
