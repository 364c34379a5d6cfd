using LanmeZa;
using ObroVik.PSDKSupport;

namespace ObroVik.WordSandwich.Utilities {
    /// <summary>
    /// What owning NoAds turns off: the banner, for good, and the shop's NoAds button.
    /// </summary>
    public static class DisableAds {
        public static void Perform() {
            PSDKWrapper.Instance.BannerSpace.Cancel();
            PuzzleManager.Instance.HudManager.Shop.NoAdsButton.interactable = false;
        }
    }
}
