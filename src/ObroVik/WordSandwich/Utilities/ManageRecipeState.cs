using ObroVik.WordSandwich.Data;
using UnityEngine;

namespace ObroVik.WordSandwich.Utilities {
    /// <summary>
    /// Each recipe's lock state, kept in PlayerPrefs under "Recipe_" and its name.
    /// </summary>
    public static class ManageRecipeState {
        /// <summary>
        /// Saves a recipe seen for the first time as locked; a saved state is left alone.
        /// </summary>
        public static void Initialize(Recipe recipe) {
            if (!PlayerPrefs.HasKey(Key(recipe))) {
                PlayerPrefs.SetInt(Key(recipe), (int)RecipeState.Locked);
            }
        }
        public static RecipeState Load(Recipe recipe) {
            return (RecipeState)PlayerPrefs.GetInt(Key(recipe), (int)RecipeState.Locked);
        }
        public static void Unlock(Recipe recipe) {
            PlayerPrefs.SetInt(Key(recipe), (int)RecipeState.Unlocked);
        }
        static string Key(Recipe recipe) {
            return "Recipe_" + recipe.Name;
        }
    }
}
