using System;
using Assets.Scripts.Gameplay;
using LanmeZa;
using ObroVik.Core;
using ObroVik.PSDKSupport;
using ObroVik.ScriptableData;
using ObroVik.WordSandwich.Utilities;
using UnityEngine;
using UnityEngine.UI;
using WordSandwich.Utilities;

namespace ObroVik.WordSandwich.Components
{
    /// <summary>
    /// The shop window: coin packs, the no-ads item and the all-recipes unlock. Purchases go through
    /// the PSDK shop; only the outcome of a purchase started here pays coins or shows a message, so
    /// items announced by a restore are left to the restore handlers.
    /// </summary>
    public class ShopDisplay : MonoBehaviour
    {
        public Button UnlockRecipeButton;
        public Text UnlockRecipeCostDisplay;
        /// <summary>
        /// The Button of the NoAdsShopButton.
        /// </summary>
        public Button NoAdsButton;

        CoinPurchaseButton[] coinButtons;
        PSDKShop registeredShop;
        StoreItem pendingItem;

        public PSDKWrapper PSDK
        {
            get { return Singleton<PSDKWrapper>.Instance; }
        }

        public StoreData PurchaseData
        {
            get { return StoreData.Instance; }
        }

        void Awake()
        {
            coinButtons = GetComponentsInChildren<CoinPurchaseButton>(true);
            foreach (var button in coinButtons)
            {
                button.PurchaseRequested += HandleCoinPurchaseRequested;
            }
        }

        void OnDestroy()
        {
            RegisterShop(null);
        }

        #region Display

        public void Show()
        {
            ShowFrom("locked_recipe");
        }

        public void ShowFrom(string source)
        {
            Debug.Log("Shop Display::Showing::" + source);
            if (WindowStack.Contains(gameObject))
            {
                return;
            }
            gameObject.SetActive(true);
            WindowStack.Add(gameObject);
            if (!PSDK.CheckReady())
            {
                return;
            }
            InitializeButtons();
            PSDK.Analytics.LogStoreOpened(source);
            PSDK.Analytics.LogShopImpression();
        }

        /// <summary>
        /// Safe to call while hidden; the window stack calls it after popping the window.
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
        /// The menu's add-coins button.
        /// </summary>
        public void ShopButtonClicked()
        {
            TTHudManager.PlaySoundEffect("general_button");
            if (PSDK.CheckReady())
            {
                PSDK.Analytics.LogShopClicked();
            }
            ShowFrom("add_coins_button");
        }

        void InitializeButtons()
        {
            foreach (var button in coinButtons)
            {
                button.Initialize();
            }
            NoAdsButton.GetComponent<NoAdsShopButton>().Initialize();

            var price = PSDK.Shop.GetLocalPrice(PurchaseData.FindItemByName("AllRecipes"));
            UnlockRecipeCostDisplay.text = price.Coin;
            UnlockRecipeButton.interactable = price.Valid && !RecipeUnlock.HasBeenPurchased();
        }

        #endregion Display

        #region Purchases

        public void RequestNoAds()
        {
            BuyItem("NoAds");
        }

        public void RequestAllRecipes()
        {
            BuyItem("AllRecipes");
        }

        void HandleCoinPurchaseRequested(object sender, EventArgs args)
        {
            var button = (CoinPurchaseButton)sender;
            Purchase(PurchaseData.FindItemByName(button.QualifiedName));
        }

        void BuyItem(string itemName)
        {
            TTHudManager.PlaySoundEffect("general_button");
            if (!PSDK.CheckReady())
            {
                return;
            }
            var item = PurchaseData.FindItemByName(itemName);
            PSDK.Analytics.LogItemPurchaseRequested(item);
            PSDK.Analytics.LogStoreItemClicked(item.GetURL());
            Purchase(item);
        }

        /// <summary>
        /// The store message opens before the biller is called, so an answer given during the call
        /// already finds it open.
        /// </summary>
        void Purchase(StoreItem item)
        {
            if (TTHudManager.ShowNoConnectionPopup() || !PSDK.CheckReady())
            {
                return;
            }
            RegisterShop(PSDK.Shop);
            pendingItem = item;
            MessagePanel.Show("Accessing Store...", false);
            PSDK.Shop.Purchase(item);
        }

        /// <summary>
        /// The PSDK builds a new shop after a restart, so handlers follow the current one.
        /// </summary>
        void RegisterShop(PSDKShop shop)
        {
            if (registeredShop == shop)
            {
                return;
            }
            if (registeredShop != null)
            {
                registeredShop.PurchaseSucceeded -= HandlePurchaseSucceeded;
                registeredShop.PurchaseFailed -= HandlePurchaseFailed;
                registeredShop.PurchaseCancelled -= HandlePurchaseCancelled;
                registeredShop.PurchaseCompleted -= HandlePurchaseCompleted;
                registeredShop.NoAdsPurchased -= HandleNoAdsPurchased;
            }
            registeredShop = shop;
            if (shop != null)
            {
                shop.PurchaseSucceeded += HandlePurchaseSucceeded;
                shop.PurchaseFailed += HandlePurchaseFailed;
                shop.PurchaseCancelled += HandlePurchaseCancelled;
                shop.PurchaseCompleted += HandlePurchaseCompleted;
                shop.NoAdsPurchased += HandleNoAdsPurchased;
            }
        }

        void HandlePurchaseSucceeded(object sender, PurchaseArgs args)
        {
            if (pendingItem == null || args.Target == null)
            {
                return;
            }
            var item = args.Target;
            Debug.Log("Shop Display::Purchase Succeeded::" + item.Name);
            // Only coin packs carry a "Value"; it is the number of coins they grant.
            if (item.Data.Has("Value"))
            {
                PuzzleManager.Instance.AddCoins(int.Parse(item.Data.Find("Value")));
            }
            PSDK.Analytics.LogItemPurchaseFinalized(item);
            ShowResult("Purchase successful!");
        }

        void HandlePurchaseFailed(object sender, PurchaseArgs args)
        {
            if (pendingItem != null)
            {
                ShowResult("Purchase failed");
            }
        }

        void HandlePurchaseCancelled(object sender, PurchaseArgs args)
        {
            if (pendingItem != null)
            {
                ShowResult("Purchase cancelled");
            }
        }

        void HandleNoAdsPurchased(object sender, EventArgs args)
        {
            DisableAds.Perform();
        }

        /// <summary>
        /// Raised last for every result, after the no-ads flag is stored, so the buttons are
        /// refreshed with the final state.
        /// </summary>
        void HandlePurchaseCompleted(object sender, PurchaseArgs args)
        {
            pendingItem = null;
            if (gameObject.activeSelf)
            {
                InitializeButtons();
            }
        }

        static void ShowResult(string text)
        {
            if (MessagePanel.IsOpen)
            {
                MessagePanel.UpdateText(text, true);
            }
            else
            {
                MessagePanel.Show(text, true);
            }
        }

        #endregion Purchases
    }
}
