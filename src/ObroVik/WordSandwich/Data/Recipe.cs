using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObroVik.WordSandwich.Data {
    /// <summary>
    /// The recipe a level unlocks. Category picks the level's button art, background and music.
    /// </summary>
    [Serializable]
    public class Recipe {
        public string Name;
        public string Category;
        public List<string> Ingredients;
        public List<string> Method;

        /// <summary>
        /// The text the recipe display and the recipe share show: the ingredients as a list, then
        /// the numbered steps.
        /// </summary>
        public string GenerateBody() {
            var ingredients = Ingredients.Select(element => "- " + element);
            var steps = Method.Select((element, index) => (index + 1) + ". " + element);
            return "Ingredients:\n" + string.Join("\n", ingredients) + "\n\nMethod:\n" + string.Join("\n", steps);
        }
    }

    [Serializable]
    public class RecipeImage {
        public string RecipeName;
        public Sprite Sprite;
    }
}
