// The SDK-facing parts: advert names, advert and rewarded-video outcomes, the shop's billing results,
// game-level data (platform choice, bundled-file fallbacks, the editor download), zip, store and share data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ObroVik.PSDKSupport;
using ObroVik.ScriptableData;
using ObroVik.WordSandwich.Data;
using RSG;
using TabTale.Plugins.PSDK;
using UnityEngine;
using Xunit;

public class SdkTests : GameTest
{
    /// <summary>The wrapper the game creates, once the SDK has reported ready.</summary>
    static PSDKWrapper ReadyPsdk()
    {
        // Creating the wrapper alone is not enough: 0.2 seconds of engine time let the SDK report
        // ready, and the assert stops the test here if it does not, before any caller relies on
        // the wrapper.
        var psdk = PSDKWrapper.CreateInstance();
        EngineHost.Run(0.2f);
        Assert.True(psdk.IsReady);
        return psdk;
    }

    /// <summary>A native callback the stand-in never sends by itself (a failed show, an unwatched video).</summary>
    static void RaiseNative(string sdkEvent, params object[] args) =>
        ((Delegate)typeof(PsdkEventSystem).GetField(sdkEvent, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PsdkEventSystem.Instance)).DynamicInvoke(args);

    /// <summary>
    /// CurState exists only on the concrete Promise&lt;bool&gt;, so this cast throws
    /// InvalidCastException if a display returns another IPromise&lt;bool&gt; implementation.
    /// </summary>
    static PromiseState State(IPromise<bool> promise) => ((Promise<bool>)promise).CurState;

    [Fact]
    public void AdvertTypes_MapToLocationsBothWaysAndRefuseUnknownNames()
    {
        var types = new[] { AdvertType.ChartBoost, AdvertType.Interstitial, AdvertType.MoreApps, AdvertType.PostLevel, AdvertType.BackToMainMenu };
        Assert.Equal(new[] { "sessionStart", "sceneTransitions", "moreApps", "postLevel", "backToMainMenu" }, types.Select(t => t.GetLocationString()));
        Assert.Equal(types, types.Select(t => t.GetLocationString().GetAdvertType()));
        // Lookups have no fallback in either direction: an unlisted name and AdvertType.None both
        // throw NotImplementedException rather than returning a default.
        Assert.Throws<NotImplementedException>(() => "banner".GetAdvertType());
        Assert.Throws<NotImplementedException>(() => AdvertType.None.GetLocationString());
    }

    [Fact]
    public void Wrapper_DestroyedBeforeTheSdkAnswersHearsNone()
    {
        var psdk = PSDKWrapper.CreateInstance();
        // Destroy is deferred by the engine, so the following Frame is what actually removes the
        // wrapper. Only then does the half second of engine time run, which is longer than the 0.2
        // seconds ReadyPsdk needs.
        UnityEngine.Object.Destroy(psdk.gameObject);
        EngineHost.Frame();
        EngineHost.Run(0.5f);
        // Neither log line may appear, so a wrapper destroyed early must not handle the SDK's
        // resume or ready callbacks.
        Assert.DoesNotContain("PSDK::First Resume", Log);
        Assert.DoesNotContain("PSDK::Ready Event", Log);
    }

    [Fact]
    public void AdvertDisplay_ClosedFailedAndNotReady()
    {
        var psdk = ReadyPsdk();
        var display = psdk.AdvertDisplay;
        var closed = new List<AdvertType>();
        display.AdvertClosed += (s, e) => closed.Add(display.Showing);
        int requested = 0;
        display.AdvertRequested += (s, e) => requested++;

        // The show sets Showing and the native location at once, but the promise stays pending
        // until the 1.2 seconds of engine time let the ad close.
        var shown = display.ShowPostLevel();
        Assert.Equal(AdvertType.PostLevel, display.Showing);
        Assert.Equal("postLevel", PsdkHost.ShowingAd);
        Assert.Equal(PromiseState.Pending, State(shown));
        EngineHost.Run(1.2f);
        Assert.Equal(PromiseState.Resolved, State(shown));
        Assert.Equal(AdvertType.None, display.Showing);
        Assert.Equal(1, EventCount("ad_show"));
        // The ChartBoost show runs to completion, yet the ad_show count stays at 1, so this
        // location adds no ad_show event.
        display.ShowChartBoost();
        EngineHost.Run(1.2f);
        Assert.Equal(1, EventCount("ad_show"));

        var failed = display.ShowInterstitial();
        // The native failure carries the location string and an error code. It resolves the
        // promise and clears Showing immediately, with no engine time, and adds no ad_show event.
        RaiseNative("onShownFailedEvent", "sceneTransitions", 7L);
        Assert.Equal(PromiseState.Resolved, State(failed));
        Assert.Equal(AdvertType.None, display.Showing);
        Assert.Equal(1, EventCount("ad_show"));
        // AdvertRequested fired for all three shows, the failed interstitial included, so 3 here
        // means one per Show call.
        Assert.Equal(3, requested);
        EngineHost.Run(1.2f);

        PsdkHost.RaiseResume(AppLifeCycleResumeState.ALCRS_RESTART_APP);
        EngineHost.Frame();
        EngineHost.Frame();
        Assert.False(psdk.IsReady);
        // When the SDK is not ready, the show resolves at once without calling the native side.
        // That is why ShowingAd stays null and AdvertRequested is not raised, so the count stays
        // at 3.
        var notReady = display.ShowMoreApps();
        Assert.Equal(PromiseState.Resolved, State(notReady));
        Assert.Null(PsdkHost.ShowingAd);
        Assert.Equal(3, requested);
        Assert.Equal(AdvertType.None, display.Showing);
    }

    [Fact]
    public void RewardedVideo_ViewedFailedAndNotReady()
    {
        var psdk = ReadyPsdk();
        var video = psdk.RVDisplay;
        var heard = new List<string>();
        video.Showing += (s, e) => heard.Add("showing");
        video.Viewed += (s, e) => heard.Add("viewed");
        video.Failed += (s, e) => heard.Add("failed");
        video.Closed += (s, e) => heard.Add("closed");

        var watched = video.RequestVideo();
        Assert.Equal("rewardedAd", PsdkHost.ShowingAd);
        EngineHost.Run(1.2f);
        Assert.Equal(PromiseState.Resolved, State(watched));
        // A watched video raises showing, viewed and closed in that order, and the promise
        // resolves only after engine time has passed.
        Assert.Equal(new[] { "showing", "viewed", "closed" }, heard);

        heard.Clear();
        video.RequestVideo();
        // A false result from the native close replaces viewed with failed. Showing and closed
        // still bracket it, all raised synchronously.
        RaiseNative("onRewardedAdDidClosedWithResultEvent", false);
        Assert.Equal(new[] { "showing", "failed", "closed" }, heard);
        EngineHost.Run(1.2f);

        PsdkHost.RaiseResume(AppLifeCycleResumeState.ALCRS_RESTART_APP);
        EngineHost.Frame();
        EngineHost.Frame();
        heard.Clear();
        Assert.False(video.IsReady);
        // A request made while not ready resolves immediately. It still raises the full showing,
        // failed, closed sequence, so listeners see the same shape as a real failure.
        Assert.Equal(PromiseState.Resolved, State(video.RequestVideo()));
        Assert.Equal(new[] { "showing", "failed", "closed" }, heard);
        Assert.Null(PsdkHost.ShowingAd);
    }

    [Fact]
    public void Shop_PurchaseResultsNoAdsAndRestore()
    {
        var shop = ReadyPsdk().Shop;
        var heard = new List<string>();
        shop.PurchaseSucceeded += (s, e) => heard.Add("succeeded " + e.Target?.Name);
        shop.PurchaseCancelled += (s, e) => heard.Add("cancelled " + e.Target?.Name);
        shop.PurchaseFailed += (s, e) => heard.Add("failed " + e.Target?.Name);
        shop.PurchaseCompleted += (s, e) => heard.Add("completed");
        shop.NoAdsPurchased += (s, e) => heard.Add("no ads");
        shop.RestoreCompleted += (s, e) => heard.Add("restore completed");
        shop.RestoreSucceeded += (s, e) => heard.Add("restored");
        var store = StoreData.Instance;

        // PurchaseInProgress stays true until 0.7 seconds of engine time finish the transaction.
        // This product was never marked owned, so it ends as cancelled.
        shop.Purchase(store.FindItemByName("Coins2NoAds"));
        Assert.True(shop.PurchaseInProgress);
        EngineHost.Run(0.7f);
        Assert.False(shop.PurchaseInProgress);
        // A product the store data does not list fails with a null Target. The handler therefore
        // records "failed " with an empty name, and completed follows every outcome.
        shop.Purchase(new StoreItem { Name = "Ghost", GoogleURL = "com.wordgame.ghost" });
        EngineHost.Run(0.7f);
        Assert.Equal(new[] { "cancelled Coins2NoAds", "completed", "failed ", "completed" }, heard);

        heard.Clear();
        // Marking the product owned before buying makes the purchase succeed. Coins3 is not the
        // no-ads product, so AdsDisabled stays false.
        PsdkHost.MarkOwned("com.wordgame.coins3");
        shop.Purchase(store.FindItemByName("Coins3"));
        EngineHost.Run(0.7f);
        Assert.Equal(new[] { "succeeded Coins3", "completed" }, heard);
        Assert.False(shop.AdsDisabled);

        heard.Clear();
        // AdsDisabled reads ownership directly, so it turns true as soon as the product is marked
        // owned. The "nads" preference stays 0 until the purchase itself succeeds.
        PsdkHost.MarkOwned("com.wordgame.noads");
        Assert.True(shop.AdsDisabled);
        Assert.Equal(0, PlayerPrefs.GetInt("nads"));
        shop.Purchase(store.FindItemByName("NoAds"));
        EngineHost.Run(0.7f);
        // For the no-ads product, NoAdsPurchased fires between succeeded and completed, and the
        // preference is set to 1.
        Assert.Equal(new[] { "succeeded NoAds", "no ads", "completed" }, heard);
        Assert.Equal(1, PlayerPrefs.GetInt("nads"));

        heard.Clear();
        shop.Restore();
        EngineHost.Run(0.7f);
        // Restore replays each owned product in turn as a success, each with its own completed
        // event. RestoreCompleted and then RestoreSucceeded close the sequence.
        Assert.Equal(new[] { "succeeded Coins3", "completed", "succeeded NoAds", "no ads", "completed", "restore completed", "restored" }, heard);
    }

    [Fact]
    public void GameLevelData_PicksItsPlatformAndFallsBackToBundledFiles()
    {
        ExceptionsExpected = true; // the Android path logs the missing Java VM
        const string config = "{\"global\": {\"store\": \"google\"}}";
        string Impl() => new PsdkGameLevelDataService(new AndroidPsdkServiceMgr(config)).GetImplementation().GetType().Name;
        // The implementation is chosen from Application.platform. Both editor platforms get the
        // editor version and iPhone gets its own.
        Assert.Equal("UnityEditorPsdkGameLevelData", Impl());
        Application.platform = RuntimePlatform.OSXEditor;
        Assert.Equal("UnityEditorPsdkGameLevelData", Impl());
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Equal("IphonePsdkGameLevelData", Impl());
        Application.platform = RuntimePlatform.LinuxPlayer;
        // Assert.Throws matches the exact type, so an unsupported platform must throw the base
        // Exception and not a subclass.
        Assert.Throws<Exception>(() => Impl());

        Application.platform = RuntimePlatform.Android;
        var gld = new PsdkGameLevelDataService(new AndroidPsdkServiceMgr(config));
        Assert.Equal("AndroidPsdkGameLevelData", gld.GetImplementation().GetType().Name);
        // The Android implementation reads bundled files from streaming assets. The reported
        // source says no download took place.
        Assert.Equal(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "info.plist")), gld.GetDataFileContent("info"));
        Assert.Equal("StreamingAssets/info.plist (no download)", gld.GetData("info")["source"]);
        // A missing bundled file returns null rather than throwing. The NotSupportedException it
        // hits is only logged, which is why ExceptionsExpected is set.
        Assert.Null(gld.GetDataFileContent("no-such-file"));
        Assert.Contains("Exception: System.NotSupportedException", Log);

        string versioned = Path.Combine(Application.streamingAssetsPath, "1.0", "fallback-test.plist");
        string stored = Path.Combine(Application.streamingAssetsPath, "google", "1.0", "fallback-test.plist");
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(stored));
            Directory.CreateDirectory(Path.GetDirectoryName(versioned));
            File.WriteAllText(versioned, Plist("version folder"));
            // With only the 1.0 folder present, the file is read from there. Once a copy exists
            // under google/1.0, the store folder wins.
            Assert.Equal(Plist("version folder"), gld.GetDataFileContent("fallback-test"));
            File.WriteAllText(stored, Plist("store folder"));
            Assert.Equal(Plist("store folder"), gld.GetDataFileContent("fallback-test"));
        }
        finally
        {
            File.Delete(versioned);
            File.Delete(stored);
            // The loop deletes deepest first (google/1.0 before google) and only folders left
            // empty. Folders that already held bundled content are kept.
            foreach (string folder in new[] { "google/1.0", "google", "1.0" }.Select(f => Path.Combine(Application.streamingAssetsPath, f)))
                if (!Directory.EnumerateFileSystemEntries(folder).Any()) Directory.Delete(folder);
        }
    }

    [Fact]
    public void GameLevelData_EditorDownloadsUnzipsKeepsAndFallsBack()
    {
        using var server = new Server().WithBundle("google", "9", "levels.plist", Plist("downloaded"));
        // A domain without its scheme gets http:// put in front.
        PSDKMgr.Instance.Setup(null, "{\"global\": {\"store\": \"google\"}, \"gameLevelData\": {\"domain\": \"" + server.Root.Substring(7) + "\"}}");
        var gld = PSDKMgr.Instance.GetGameLevelDataService();
        Assert.Equal(Plist("downloaded"), gld.GetDataFileContent("levels", "plist"));
        // The downloaded bundle for version 9 is unzipped into a gld_9 folder under DataDir.
        Assert.True(File.Exists(Path.Combine(DataDir, "gld_9", "levels.plist")));

        server.Files.Remove("/bundle.zip");
        // With the zip gone but the version still 9, the kept gld_9 copy is served again.
        Assert.Equal(Plist("downloaded"), gld.GetDataFileContent("levels", "plist"));

        server.WithBundle("google", "10", "levels.plist", Plist("newer"));
        server.Files.Remove("/bundle.zip");
        // Once the server announces version 10 with no zip, the result is null: the older gld_9
        // copy is not used for a newer version.
        Assert.Null(gld.GetDataFileContent("levels", "plist"));

        server.Files.Clear();
        // With the server empty, the lookup falls back to the bundled streaming-assets file.
        Assert.Equal(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "info.plist")), gld.GetDataFileContent("info", "plist"));
    }

    [Fact]
    public void ZipUtil_RoundTripReplacesExistingFiles()
    {
        string a = Path.Combine(DataDir, "a.txt"), b = Path.Combine(DataDir, "b.txt"), zip = Path.Combine(DataDir, "ab.zip"), output = Path.Combine(DataDir, "out");
        File.WriteAllText(a, "first");
        File.WriteAllText(b, "second");
        ZipUtil.Zip(zip, a, b);
        ZipUtil.Unzip(zip, output);
        File.WriteAllText(Path.Combine(output, "a.txt"), "changed");
        // Unzipping again over the same folder overwrites the edited a.txt with the archived text.
        ZipUtil.Unzip(zip, output);
        Assert.Equal("first", File.ReadAllText(Path.Combine(output, "a.txt")));
        Assert.Equal("second", File.ReadAllText(Path.Combine(output, "b.txt")));
    }

    [Fact]
    public void StoreAndShareData_LookupsPerPlatformAndUnsupportedOnes()
    {
        var store = StoreData.Instance;
        Assert.Equal("1500", store.FindItemByName("Coins2").Data.Find("Value"));
        Assert.False(store.FindItemByName("NoAds").Data.Has("Value"));
        // An unknown item name returns null and logs a warning naming the item, rather than
        // throwing.
        Assert.Null(store.FindItemByName("Gems"));
        Assert.Contains("Warning: Store Item Missing::Gems", Log);
        var share = ShareData.Load();
        var pancakes = GameData.Instance.GetRecipe("Pancakes");
        Assert.Equal(share.GoogleURL, share.GenerateRecipeCaption(pancakes).URL);
        Assert.Equal("I unlocked the Pancakes recipe!", share.GenerateRecipeCaption(pancakes).Headline);
        Assert.Equal("My Pancakes recipe", share.GenerateRecipeCaption(pancakes).Subject);

        Application.platform = RuntimePlatform.Android;
        // The same product id resolves on both Android and iPhone. On Linux, FindItemByName still
        // works, but GetURL, FindItemById and the puzzle caption each throw
        // NotImplementedException.
        Assert.Equal("Coins3NoAds", store.FindItemById("com.wordgame.coins3.noads").Name);
        Assert.Equal(share.GoogleURL, share.GeneratePuzzleCaption().URL);
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Equal("Coins3NoAds", store.FindItemById("com.wordgame.coins3.noads").Name);
        Assert.Equal(share.AppleURL, share.GetApplicationURL());
        Application.platform = RuntimePlatform.LinuxPlayer;
        Assert.Throws<NotImplementedException>(() => store.FindItemByName("Coins1").GetURL());
        Assert.Throws<NotImplementedException>(() => store.FindItemById("com.wordgame.coins1"));
        Assert.Throws<NotImplementedException>(() => share.GeneratePuzzleCaption());
    }
}
