using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanmeZa;

namespace ObroVik.WordSandwich.Data {
    /// <summary>
    /// Splits the board's letter buttons (in PuzzleLetters order) into those the centre word needs
    /// and the rest. A letter the word holds twice keeps two buttons; further buttons with it are
    /// Incorrect. Owned buttons are kept first, then those in the word, then those on the board.
    /// </summary>
    public class LetterHolderLists {
        public List<LetterHolderDesc> Correct = new List<LetterHolderDesc>();
        public List<LetterHolderDesc> Incorrect = new List<LetterHolderDesc>();

        public LetterHolderLists(string center_word, List<GameObject> holders) {
            var needed = center_word;
            var list = holders.Select((holder, index) => new LetterHolderDesc(index, holder))
                              .Where(element => element.Letter[0] != GameLevel.EmptyChar)
                              .OrderBy(element => element.State == LetterButton.LetterState.Owned ? 0 : element.State == LetterButton.LetterState.InWord ? 1 : 2);
            foreach (var item in list) {
                var position = needed.IndexOf(item.Letter[0]);
                if (position < 0) {
                    Incorrect.Add(item);
                    continue;
                }
                needed = needed.Remove(position, 1);
                Correct.Add(item);
            }
        }
    }
}
