using LanmeZa;
using ObroVik.Core;
using ObroVik.Data;
using ObroVik.PSDKSupport;
using ObroVik.ScriptableData;
using ObroVik.WordSandwich.Data;
using UnityEngine;
using UnityEngine.UI;
using WordSandwich.Utilities;

namespace ObroVik.WordSandwich.Components
{
    /// <summary>
    /// Window showing one recipe: its name, body text and image, with a share button.
    /// </summary>
    public class RecipeDisplay : MonoBehaviour
    {
        public Text NameDisplay;
        public Text BodyDisplay;
        public Image ImageDisplay;

        Recipe recipe;

        public PSDKWrapper PSDK
        {
            get { return Singleton<PSDKWrapper>.Instance; }
        }

        public void Show(Recipe recipe, Sprite image)
        {
            Debug.Log("Recipe Display::Showing::" + recipe.Name);
            this.recipe = recipe;
            NameDisplay.text = recipe.Name;
            BodyDisplay.text = recipe.GenerateBody();
            ImageDisplay.sprite = image;
            gameObject.SetActive(true);
            if (!WindowStack.Contains(gameObject))
            {
                WindowStack.Add(gameObject);
            }
        }

        /// <summary>
        /// Safe to call while hidden; PuzzleManager calls it whenever a dialog closes.
        /// </summary>
        public void Hide()
        {
            if (WindowStack.Contains(gameObject))
            {
                WindowStack.Pop(gameObject);
            }
            gameObject.SetActive(false);
        }

        /// <summary>
        /// In a run the display is the last step of the level-complete dialogs, so closing it goes
        /// through the puzzle manager, which hides it and ends the run; in the menu it only hides.
        /// </summary>
        public void CloseButtonClicked()
        {
            if (TTHudManager.state == MenuState.InRun)
            {
                PuzzleManager.Instance.HideGameMaskedClicked();
            }
            else
            {
                TTHudManager.PlaySoundEffect("general_button");
                Hide();
            }
        }

        public void ShareButtonClicked()
        {
            if (TTHudManager.ShowNoConnectionPopup())
            {
                return;
            }
            Debug.Log("Recipe Display::Clicked::Share::" + recipe.Name);
            ShareCaption caption = ShareData.Load().GenerateRecipeCaption(recipe);
            if (!PSDK.CheckReady())
            {
                return;
            }
            PSDK.Share.Screenshot(caption);
            PSDK.Analytics.LogRecipeShare(recipe.Name);
        }
    }
}
