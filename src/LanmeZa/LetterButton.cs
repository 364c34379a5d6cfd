using UnityEngine;
using UnityEngine.UI;

namespace LanmeZa
{
    /// <summary>
    /// One letter of the puzzle. On the blackboard its optionText shows; in the notepad word its
    /// text shows. Tapping it sends it to the word or back to its blackboard holder.
    /// </summary>
    public class LetterButton : MonoBehaviour
    {
        public enum LetterState
        {
            Default,
            InWord,
            Owned
        }

        public LetterState state = LetterState.Default;
        public PuzzleManager puzzle;
        public OptionLetterHolder holder;
        public OptionLetterHolder defaultHolder;
        public Text text;
        public Text optionText;
        public bool Moving;

        char letter;

        public void SetLetter(char letter)
        {
            this.letter = letter;
            text.text = letter.ToString();
            optionText.text = letter.ToString();
            text.gameObject.SetActive(false);
            optionText.gameObject.SetActive(true);
        }

        public char GetLetter()
        {
            return letter;
        }

        /// <summary>
        /// Case does not matter, so saved and generated letters match the centre word either way.
        /// </summary>
        public bool CheckLetter(char letter)
        {
            return char.ToUpperInvariant(this.letter) == char.ToUpperInvariant(letter);
        }

        /// <summary>
        /// Returns the letter to its blackboard holder, freeing the word holder it was in.
        /// </summary>
        public void SetHolderDefault()
        {
            if (holder != null && holder != defaultHolder)
            {
                holder.isUsed = false;
                holder.button = null;
            }
            holder = defaultHolder;
            transform.SetParent(defaultHolder.transform);
            state = LetterState.Default;
            text.gameObject.SetActive(false);
            optionText.gameObject.SetActive(true);
            defaultHolder.UpdateErased(false);
        }

        /// <summary>
        /// Frees both holders before the letter is destroyed.
        /// </summary>
        public void Clear()
        {
            if (holder != null)
            {
                holder.isUsed = false;
                holder.button = null;
            }
            if (defaultHolder != null)
            {
                defaultHolder.isUsed = false;
                defaultHolder.button = null;
                defaultHolder.UpdateErased(false);
            }
            holder = null;
            defaultHolder = null;
        }

        /// <summary>
        /// The letter's Button. A bought letter stays in the word.
        /// </summary>
        public void LetterClicked()
        {
            switch (state)
            {
                case LetterState.Default:
                    puzzle.AddButtonToWord(gameObject);
                    break;
                case LetterState.InWord:
                    puzzle.RemoveFromWord(gameObject);
                    break;
            }
        }
    }
}
