/*
 * Serializable data holders for level selection: button sprites for each food category,
 * backgrounds for each category, and the GameData asset. Each background shows with one random
 * extra decoration. GameData lists the recipe images, recipes and levels. GameData.Instance loads
 * the asset from Resources at "Data/GameData" on first use and caches it in a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroVik.Core.Utilities;
using UnityEngine;

namespace ObroVik.WordSandwich.Data {
    [Serializable]
    public class FoodCategoryButton {
        public FoodCategoryButton() {
            Category = "Category Name";
        }
        public string Category;
        public Sprite BackgroundLocked;
        public Sprite BackgroundUnlocked;
        public Sprite BackgroundCompleted;
        public Sprite PlayLocked;
        public Sprite PlayUnlocked;
        public Sprite RecipeLocked;
        public Sprite RecipeUnlocked;
    }

    [Serializable]
    public class FoodCategoryBackground {
        public FoodCategoryBackground() {
            Category = "Category Name";
            Background = null;
            ExtraRoots = new List<GameObject>();
        }
        public string Category;
        public GameObject Background;
        public List<GameObject> ExtraRoots;
        public void Show() {
            Background.SetActive(true);
            if (ExtraRoots.Count > 0) {
                // Only one randomly chosen extra root is shown. Hide turns all of them off, which
                // clears the previous choice.
                ExtraRoots.GetRandom().SetActive(true);
            }
        }
        public void Hide() {
            Background.SetActive(false);
            foreach (var item in ExtraRoots) {
                item.SetActive(false);
            }
        }
    }
    [Serializable]
    public class GameData : ScriptableObject {
        public List<RecipeImage> ImageList;
        public List<Recipe> RecipeList;
        public List<Level> LevelList;
        static GameData _instance;

        public static GameData Instance {
            get { return GetInstance(); }
        }

        public Recipe GetRecipe(string name) {
            // Returns null when no recipe has this name; with duplicate names the first one wins.
            return RecipeList.FirstOrDefault(element => element.Name == name);
        }
        public Sprite GetImage(string name) {
            var result = ImageList.FirstOrDefault(element => element.RecipeName == name);
            // An unknown name gives a null sprite instead of an exception.
            return result != null ? result.Sprite : null;
        }
        static GameData GetInstance() {
            // Unity's overloaded != treats a destroyed asset as null, so it is reloaded then. A
            // failed load stays null and is tried again on the next call.
            return _instance != null ? _instance :_instance = Resources.Load<GameData>("Data/GameData");
        }
    }
}
