using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LanmeZa
{
    /// <summary>
    /// A row of letter holders: the notepad word or one blackboard line. A letter assigned to a
    /// holder becomes its child, so a holder's letter is found with GetComponentInChildren.
    /// </summary>
    public class LettersHolder : MonoBehaviour
    {
        public List<GameObject> letterHolders;
        public int activeHolders;

        /// <summary>
        /// Shows the first count holders, all with the golden or the normal sprite, and hides the
        /// rest.
        /// </summary>
        public void ActivateHolders(int count, bool golden)
        {
            activeHolders = count;
            for (int index = 0; index < letterHolders.Count; index++)
            {
                GameObject holderObject = letterHolders[index];
                holderObject.SetActive(index < count);
                OptionLetterHolder holder = holderObject.GetComponent<OptionLetterHolder>();
                Image image = holderObject.GetComponent<Image>();
                if (image != null)
                {
                    image.sprite = golden ? holder.GoldenSprite : holder.NormalSprite;
                }
            }
        }

        /// <summary>
        /// The first holder a letter gets is its default (blackboard) holder; later assignments
        /// put it in the word, where it counts as InWord unless it is an owned (bought) letter.
        /// </summary>
        public void AssignLetter(GameObject letter, int index = -1)
        {
            LetterButton button = letter.GetComponent<LetterButton>();
            OptionLetterHolder holder = index == -1 ? FindNextFreeHolder() : GetLetterHolder(index);
            if (button.holder != null && button.holder != button.defaultHolder)
            {
                button.holder.isUsed = false;
                button.holder.button = null;
            }
            holder.isUsed = true;
            holder.button = button;
            button.holder = holder;
            letter.transform.SetParent(holder.transform);
            if (button.defaultHolder == null)
            {
                button.defaultHolder = holder;
            }
            else if (button.state != LetterButton.LetterState.Owned)
            {
                button.state = LetterButton.LetterState.InWord;
            }
        }

        public bool HasRoom()
        {
            return FindNextFreeHolder() != null;
        }

        /// <summary>
        /// Null when every active holder is used.
        /// </summary>
        public OptionLetterHolder FindNextFreeHolder()
        {
            for (int index = 0; index < activeHolders; index++)
            {
                OptionLetterHolder holder = GetLetterHolder(index);
                if (!holder.isUsed)
                {
                    return holder;
                }
            }
            return null;
        }

        /// <summary>
        /// Indexes wrap around the row, so the second blackboard line takes board indexes 8 and up
        /// on its own holders 0 and up.
        /// </summary>
        public OptionLetterHolder GetLetterHolder(int index)
        {
            return letterHolders[index % letterHolders.Count].GetComponent<OptionLetterHolder>();
        }

        /// <summary>
        /// True when every active holder holds the word's letter at its position.
        /// </summary>
        public bool CheckWord(string word)
        {
            if (word.Length != activeHolders)
            {
                return false;
            }
            for (int index = 0; index < activeHolders; index++)
            {
                if (!GetLetterHolder(index).CheckLetter(word[index]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
