/*
 * Keeps a scene-wide instance that shows the background for a food category after first hiding
 * every entry in Map.
 */
using System.Collections.Generic;
using System.Linq;
using ObroVik.WordSandwich.Data;
using UnityEngine;

namespace ObroVik.WordSandwich.Components
{
    public class LevelBackgroundManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so if several instances wake, the last one wins.
        /// </summary>
        public static LevelBackgroundManager Instance { get; private set; }
        public static bool Exists { get { return Instance != null; } }

        public List<FoodCategoryBackground> Map;

        public void TriggerCategoryBackground(string category)
        {
            foreach (var background in Map)
            {
                background.Hide();
            }

            Map.FindElement(category).Show();
        }

        public void Awake()
        {
            Instance = this;
        }

    }

    public static class LevelBackgroundManagerExtensions
    {
        /// <summary>
        /// Returns the first entry whose Category matches. With no match it logs a warning and
        /// falls back to the first "Default" entry, or null if there is none.
        /// </summary>
        public static FoodCategoryBackground FindElement(this List<FoodCategoryBackground> list, string category)
        {
            var found = list.FirstOrDefault(element => element.Category == category);
            if (found != null) return found;

            UnityEngine.Debug.LogWarningFormat("Missing Background::{0}", category);
            return list.FirstOrDefault(element => element.Category == "Default");
        }
    }

}
