/*
 * Sets up the shop button for the "NoAds" store item. Initialize looks the item up in StoreData
 * and asks the PSDK shop for its local price. With a valid price it shows the cost; otherwise it
 * shows the invalid-operation text instead. It then blocks taps if the price is invalid or the
 * item is already owned. It returns the component so a caller can chain further calls.
 */
using TabTale.Plugins.PSDK;
using ObroVik.Core;
using ObroVik.PSDKSupport;
using ObroVik.ScriptableData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Gameplay
{
    public class NoAdsShopButton : MonoBehaviour
    {
        public Text CostDisplay;
        public Text InvalidOperationDisplay;
        public string ItemName { get { return "NoAds"; } }
        public PSDKWrapper PSDK => Singleton<PSDKWrapper>.Instance;
        public StoreData PurchaseData => StoreData.Instance;
        /// <summary>
        /// GetComponent runs on every access, so this GameObject must carry a Button.
        /// </summary>
        public Button Button => GetComponent<Button>();

        public NoAdsShopButton Initialize()
        {
            // initialization of currency
            var storeItem = PurchaseData.FindItemByName(ItemName);
            var price = PSDK.Shop.GetLocalPrice(storeItem);
            if (price.Valid)
            {
                EnableButton(storeItem,price);
            }
            else
            {
                EnableElements(false);
            }

            var AllRecipes = StoreData.Instance.FindItemByName("AllRecipes");
            var NoAds = StoreData.Instance.FindItemByName("NoAds");
            // Owning either "NoAds" or "AllRecipes" counts as purchased, so either one disables
            // the button.
            var isPurchased = PSDK.Shop.CheckPurchased(NoAds) || PSDK.Shop.CheckPurchased(AllRecipes);
            // Runs after the price step: the button takes taps only with a valid price and no
            // purchase.
            Button.interactable = price.Valid && !isPurchased;
            return this;
        }

        void EnableButton(StoreItem item,Price price)
        {
            PsdkUtils.NativeLog("NoAds Button::Enabling::"+ItemName);
            EnableElements(true);
            // Only the coin value is shown, with no currency text added.
            CostDisplay.text = string.Format("{0}",price.Coin);
        }

        void EnableElements(bool value)
        {
            PsdkUtils.NativeLog("NoAds::Enable::" + value);
            // Initialize sets it again once the purchase is checked.
            Button.interactable = value;
            CostDisplay.gameObject.SetActive(value);
            // The two displays are always opposite, so exactly one of them is visible.
            InvalidOperationDisplay.gameObject.SetActive(!value);
        }
    }
}
