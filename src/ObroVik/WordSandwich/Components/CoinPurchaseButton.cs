/*
 * Drives a store button that sells a coin pack. Initialize looks up the item in StoreData under a
 * name chosen by whether ads are disabled, then asks the shop for a local price. With a valid
 * price it fills in the cost and the coin amount; otherwise it disables the button and shows the
 * invalid-operation text. RequestPurchase plays a click sound, logs analytics for the same item
 * and raises PurchaseRequested; the purchase itself is not made here.
 */
using System;
using TabTale.Plugins.PSDK;
using ObroVik.Core;
using ObroVik.Core.Extensions;
using ObroVik.Core.Utilities;
using ObroVik.PSDKSupport;
using ObroVik.ScriptableData;
using UnityEngine;
using UnityEngine.UI;

namespace ObroVik.WordSandwich.Components {
    public class CoinPurchaseButton : MonoBehaviour {
        public string ItemName;
        public Text CoinDisplay;
        public Text CostDisplay;
        public Text InvalidOperationDisplay;
        public GameObject NoAds;
        public string NoAdsItemSuffix = "NoAds";
        public event EventHandler PurchaseRequested;
        public PSDKWrapper PSDK {
            get { return Singleton<PSDKWrapper>.Instance; }
        }
        public StoreData PurchaseData {
            get { return StoreData.Instance; }
        }
        public Button Button {
            // Fetched with GetComponent on every access rather than cached.
            get { return GetComponent<Button>(); }
        }
        public string ItemNoAdsName {
            get { return ItemName + NoAdsItemSuffix; }
        }
        public string QualifiedName {
            // With ads disabled the plain ItemName is used; otherwise the suffixed name is used,
            // so "Pack" becomes "PackNoAds".
            get { return PSDK.Shop.AdsDisabled ? ItemName : ItemNoAdsName; }
        }
        public void RequestPurchase() {
            TTHudManager.PlaySoundEffect("general_button");
            var item = PurchaseData.FindItemByName(QualifiedName);
            PSDK.Analytics.LogItemPurchaseRequested(item);
            PSDK.Analytics.LogStoreItemClicked(item.GetURL());
            this.Raise(PurchaseRequested);
        }
        public CoinPurchaseButton Initialize() {
            var item = PurchaseData.FindItemByName(QualifiedName);
            var price = PSDK.Shop.GetLocalPrice(item);
            if (price.Valid) {
                EnableButton(item, price);
            } else {
                EnableElements(false);
            }
            return this;
        }
        void EnableButton(StoreItem item, Price price) {
            PsdkUtils.NativeLog("Coin Purchase Button::Enabling::" + QualifiedName);
            EnableElements(true);
            CostDisplay.text = price.Coin;
            // The NoAds badge shows only while ads are still enabled, which matches the suffixed
            // item that QualifiedName picks in that case.
            NoAds.SetActive(!PSDK.Shop.AdsDisabled);
            // The item's "Value" entry is parsed as the coin count, and a non-numeric entry throws
            // here. The format groups digits, so 12500 shows as "12,500". Zero formats to an empty
            // string.
            var coins = int.Parse(item.Data.Find("Value"));
            CoinDisplay.text = string.Format("{0:#,###,###}", coins);
        }
        void EnableElements(bool value) {
            PsdkUtils.NativeLog("Coin Purchase::" + QualifiedName + "Enable::" + value);
            Button.interactable = value;
            CoinDisplay.gameObject.SetActive(value);
            CostDisplay.gameObject.SetActive(value);
            // The invalid-operation text is always set to the opposite of the button and its two
            // labels.
            InvalidOperationDisplay.gameObject.SetActive(!value);
        }
    }
}
