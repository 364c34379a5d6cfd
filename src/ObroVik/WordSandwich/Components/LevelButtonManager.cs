using System.Collections.Generic;
using System.Linq;
using ObroVik.WordSandwich.Data;
using UnityEngine;

namespace ObroVik.WordSandwich.Components
{
    // have options that can change what sprites these buttons can load
    public class LevelButtonManager : MonoBehaviour
    {
        /// <summary>
        /// Looked up by Category; one entry should use "Default" so unknown categories still
        /// resolve to a button.
        /// </summary>
        public List<FoodCategoryButton> Map;

        // a singleton the other elements can reference
        public static LevelButtonManager Instance { get; private set; }
        // if no singleton exists ignore this call, to avoid errors when testing
        public static bool Exists => Instance != null;

        public FoodCategoryButton GetPack(string category)
        {
            return Map.FindElement(category);
        }

        public void Awake()
        {
            // Last Awake wins; a second manager in the scene replaces the first as Instance.
            Instance = this;
        }
    }

    public static class LevelButtonManagerExtensions
    {
        public static FoodCategoryButton FindElement(this List<FoodCategoryButton> list, string category)
        {
            // First match wins, so duplicate categories shadow later entries.
            var button = list.FirstOrDefault(element => element.Category == category);
            if (button != null)
                return button;
            Debug.LogWarningFormat("Missing Button Pack::{0}", category);
            // Returns null when neither the category nor "Default" is present.
            return list.FirstOrDefault(element => element.Category == "Default");
        }
    }
}
