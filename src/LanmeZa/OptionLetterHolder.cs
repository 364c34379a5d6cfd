/*
 * Holds one option letter slot with its letter button, golden and normal sprites, and an optional
 * erased marker.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanmeZa
{
    public class OptionLetterHolder : MonoBehaviour
    {
        public bool isUsed = false;
        public LetterButton button;
        public Sprite GoldenSprite;
        public Sprite NormalSprite;
        public Image Erased;

        public bool CheckLetter(char letter)
        {
            // With no button assigned, or one that Unity has destroyed, every letter check fails.
            return (!button) ? false : button.CheckLetter(letter);
        }

        public void UpdateErased(bool value)
        {
            // The erased marker is optional; without it the call does nothing.
            if (Erased != null)
            {
                Erased.gameObject.SetActive(value);
            }
        }
    }
}
