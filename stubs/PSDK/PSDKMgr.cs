// Stand-in for the ad, billing and analytics SDK manager and its services: settings from StreamingAssets/psdk.json, ads close by themselves, billing unpaid.
#pragma warning disable 0649 // the catalogue items are filled by Newtonsoft.Json
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TabTale;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public class PSDKMgr
    {
        static PSDKMgr instance;
        public static PSDKMgr Instance { get { return instance ?? (instance = new PSDKMgr()); } }
        internal static void Forget() { instance = null; }

        PsdkServiceMgr serviceMgr;
        IPsdkGameLevelData gameLevelData;
        Billing billing;
        readonly Ads ads = new Ads();
        readonly Services services = new Services();

        /// <summary>Reads psdk.json (unless configJson is given); the SDK then reports a cold start and ready.</summary>
        public bool Setup(string language = null, string configJson = null)
        {
            string json = configJson ?? File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "psdk.json"));
            serviceMgr = Application.platform == RuntimePlatform.Android ? new AndroidPsdkServiceMgr(json) : new PsdkServiceMgr(json);
            billing = new Billing(JObject.Parse(json)["billing"]?["items"]?.ToObject<List<Billing.Item>>() ?? new List<Billing.Item>());
            PsdkEventSystem.Later(0, e => e.Resume(AppLifeCycleResumeState.ALCRS_RESTART_APP));
            PsdkEventSystem.Later(0, e => e.Ready());
            return true;
        }

        public void AppIsReady()
        {
            PsdkHost.AppIsReadyCalls++;
            PsdkUtils.NativeLog("PSDK::AppIsReady");
        }

        /// <summary>The game's PsdkGameLevelDataService over the stand-in manager, set up on first use.</summary>
        public IPsdkGameLevelData GetGameLevelDataService()
        {
            if (gameLevelData == null)
            {
                gameLevelData = new PsdkGameLevelDataService(serviceMgr);
                gameLevelData.SetupGameLevelData();
            }
            return gameLevelData;
        }

        public IPsdkCrashTool GetCrashMonitoringToolService() { return services; }
        public IPsdkRateUs GetRateUs() { return services; }
        public IPsdkAnalytics GetAnalyticsService() { return services; }
        public IPsdkShare GetShare() { return services; }
        public IPsdkLocationManagerService GetLocationManagerService() { return ads; }
        public IPsdkBanners GetBannersService() { return ads; }
        public IPsdkRewardedAds GetRewardedAdsService() { return ads; }
        public IPsdkBilling GetBilling() { return billing; }

        class Services : IPsdkCrashTool, IPsdkRateUs, IPsdkAnalytics, IPsdkShare
        {
            public void AddBreadCrumb(string crumb) { PsdkUtils.NativeLog("PSDK::CrashTool::BreadCrumb::" + crumb); }
            public void Show() { PsdkUtils.NativeLog("PSDK::RateUs::Show"); }

            public void ShareWithImage(string subject, string body, string url, string headline)
            {
                PsdkUtils.NativeLog(string.Format("PSDK::Share::{0}|{1}|{2}|{3}", subject, body, url, headline));
            }

            public void LogEvent(string eventName, IDictionary<string, string> eventParams, bool timed)
            {
                PsdkHost.Record(eventName, eventParams);
                PsdkUtils.NativeLog("PSDK::Analytics::LogEvent::" + eventName + (timed ? " (timed) " : " ") + string.Join(", ", eventParams.Select(p => p.Key + "=" + p.Value)));
            }
        }

        /// <summary>Locations and rewarded videos are always ready; each shown ad closes about a second later.</summary>
        class Ads : IPsdkLocationManagerService, IPsdkBanners, IPsdkRewardedAds
        {
            long lastId;

            public void ReportLocation(string location) { PsdkUtils.NativeLog("PSDK::Location::Report::" + location); }
            public bool IsLocationReady(string location) { return true; }

            public long Show(string location)
            {
                long id = ++lastId;
                PsdkHost.ShowingAd = location;
                PsdkEventSystem.Later(1, e => { PsdkHost.ShowingAd = null; e.Closed(location, id); });
                return id;
            }

            bool IPsdkBanners.Show() { return PsdkHost.BannerVisible = true; }
            public bool Hide() { PsdkHost.BannerVisible = false; return true; }

            public bool IsAdReady() { return true; }

            public bool ShowAd()
            {
                PsdkHost.ShowingAd = "rewardedAd";
                PsdkEventSystem.Later(1, e => { PsdkHost.ShowingAd = null; e.RewardedClosed(true); });
                return true;
            }
        }

        /// <summary>Nothing is paid: purchases end cancelled (failed for an unknown id) unless a test marked the item owned.</summary>
        class Billing : IPsdkBilling
        {
            public class Item { public string id, currency; public decimal price; public bool noAds; }

            readonly List<Item> catalogue;
            bool purchasing, restoring;

            public Billing(List<Item> catalogue) { this.catalogue = catalogue; }

            Item Find(string itemId) { return catalogue.FirstOrDefault(i => i.id == itemId); }

            static PurchaseIAPResult Result(string itemId, PurchaseIAPResultCode code)
            {
                return new PurchaseIAPResult { purchasedItem = new InAppPurchasableItem { id = itemId }, result = code };
            }

            public void InitBilling() { PsdkEventSystem.Later(0, e => e.BillingInit(BillerErrors.BE_ERROR_OK)); }
            public bool IsPurchaseInProgress() { return purchasing; }
            public bool IsRestoreInProgress() { return restoring; }
            public bool IsPurchased(string itemId) { return PsdkHost.owned.Contains(itemId); }
            public bool IsNoAdsItem(string itemId) { return Find(itemId)?.noAds == true; }
            public string GetISOCurrencySymbol(string itemId) { return Find(itemId)?.currency; }
            public decimal GetPriceInLocalCurrency(string itemId) { return Find(itemId)?.price ?? 0; }

            public string GetLocalizedPriceString(string itemId)
            {
                Item item = Find(itemId);
                return item == null ? null : item.price.ToString("0.00", CultureInfo.InvariantCulture) + " " + item.currency;
            }

            public void PurchaseItem(string itemId)
            {
                purchasing = true;
                var code = IsPurchased(itemId) ? PurchaseIAPResultCode.Success : Find(itemId) == null ? PurchaseIAPResultCode.Failed : PurchaseIAPResultCode.Cancelled;
                PsdkUtils.NativeLog("PSDK::Billing::Purchase::" + itemId + "::" + code);
                PsdkEventSystem.Later(0.5f, e => { purchasing = false; e.Purchased(Result(itemId, code)); });
            }

            /// <summary>Each owned item is announced as a purchase, then the restore succeeds.</summary>
            public void RestorePurchases()
            {
                restoring = true;
                PsdkEventSystem.Later(0.5f, e =>
                {
                    foreach (string id in PsdkHost.owned.ToList())
                        e.Purchased(Result(id, PurchaseIAPResultCode.Success));
                    restoring = false;
                    e.Restored(true);
                });
            }
        }
    }

    /// <summary>Stand-in service manager: the psdk.json text and its store setting.</summary>
    public class PsdkServiceMgr : IPsdkServiceManager
    {
        public string ConfigJson { get; private set; }
        readonly string store;

        public PsdkServiceMgr(string configJson)
        {
            ConfigJson = configJson;
            store = (string)JObject.Parse(configJson)["global"]?["store"] ?? "google";
        }

        public string GetStore() { return store; }
        public IPsdkServiceManager GetImplementation() { return this; }
    }

    /// <summary>There is no Java VM here: calls on the object it hands out throw.</summary>
    public class AndroidPsdkServiceMgr : PsdkServiceMgr
    {
        public AndroidPsdkServiceMgr(string configJson) : base(configJson) { }

        public AndroidJavaObject GetUnityJavaObject() { return new AndroidJavaObject("PsdkServiceMgr"); }
    }
}
