using ObroVik.PSDKSupport;
using ObroVik.ScriptableData;

namespace ObroVik.WordSandwich.Utilities {
    /// <summary>
    /// The AllRecipes store item: owning it unlocks every recipe. Initialize runs once the PSDK is
    /// ready.
    /// </summary>
    public static class RecipeUnlock {
        public const string ItemName = "AllRecipes";
        public static StoreItem Item { get; private set; }

        public static void Initialize() {
            Item = StoreData.Instance.FindItemByName(ItemName);
        }

        /// <summary>
        /// Asks the PSDK biller; false while the shop has no biller.
        /// </summary>
        public static bool HasBeenPurchased() {
            var shop = PSDKWrapper.Instance.Shop;
            return shop.Active && shop.CheckPurchased(Item);
        }

        /// <summary>
        /// Unlocks the recipe of every level button and turns off the shop's recipe and no-ads
        /// buttons, which the purchase covers.
        /// </summary>
        public static void UnlockRecipes() {
            foreach (var button in TTHudManager.LevelList) {
                button.UnlockRecipe();
            }
            TTHudManager.DisableRecipeUnlockAndNoAds();
        }
    }
}
