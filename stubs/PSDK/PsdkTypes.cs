// Stand-in for the ad, billing and analytics SDK: its service interfaces, enums and result types (members the game calls).
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public interface IPsdkService { void psdkStartedEvent(); }
    public interface IPsdkAndroidService { }
    public interface IPsdkAudience { }

    public interface IPsdkServiceManager
    {
        string ConfigJson { get; }
        string GetStore();
        IPsdkServiceManager GetImplementation();
    }

    public interface IPsdkGameLevelData : IPsdkService
    {
        bool SetupGameLevelData();
        string GetDataFileContent(string file, string ext);
    }

    public interface IPsdkCrashTool { void AddBreadCrumb(string crumb); }
    public interface IPsdkRateUs { void Show(); }
    public interface IPsdkShare { void ShareWithImage(string subject, string body, string url, string headline); }
    public interface IPsdkAnalytics { void LogEvent(string eventName, IDictionary<string, string> eventParams, bool timed); }

    public interface IPsdkLocationManagerService
    {
        void ReportLocation(string location);
        bool IsLocationReady(string location);
        long Show(string location);
    }

    public interface IPsdkBanners
    {
        bool Show();
        bool Hide();
    }

    public interface IPsdkRewardedAds
    {
        bool IsAdReady();
        bool ShowAd();
    }

    public interface IPsdkBilling
    {
        void InitBilling();
        bool IsPurchaseInProgress();
        bool IsRestoreInProgress();
        bool IsPurchased(string itemId);
        bool IsNoAdsItem(string itemId);
        string GetISOCurrencySymbol(string itemId);
        string GetLocalizedPriceString(string itemId);
        decimal GetPriceInLocalCurrency(string itemId);
        void PurchaseItem(string itemId);
        void RestorePurchases();
    }

    public enum PSDKAudienceMode { CHILDREN }

    public enum AppLifeCycleResumeState { ALCRS_NEW_SESSION, ALCRS_RESUME, ALCRS_RESTART_APP }
}

namespace TabTale
{
    public enum BillerErrors { BE_ERROR_OK }

    public enum PurchaseIAPResultCode { Success, Cancelled, Failed }

    public struct InAppPurchasableItem { public string id; }

    public class PurchaseIAPResult
    {
        public InAppPurchasableItem purchasedItem;
        public PurchaseIAPResultCode result;
    }
}
