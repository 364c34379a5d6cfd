// One test per thing a player does in each scene, each played from the start the example builds.
using System.Linq;
using LanmeZa;
using ObroVik;
using ObroVik.ScriptableData;
using ObroVik.WordSandwich.Data;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests : GameTest
{
    /// <summary>
    /// Counts notepad letters in the Owned state, which is how letters given by a hint (bought or
    /// from a video) appear, as opposed to letters the player tapped in (InWord).
    /// </summary>
    static int Owned() => Letters("Notepad").Count(l => l.state == LetterButton.LetterState.Owned);

    /// <summary>
    /// Steps single frames while the SDK host reports an ad on screen, capped at 100 frames so an
    /// ad that never closes leaves the test to fail on its next assertion rather than hang.
    /// </summary>
    static void RunUntilAdCloses()
    {
        for (int i = 0; i < 100 && PsdkHost.ShowingAd != null; i++)
            EngineHost.Frame();
    }

    [Fact]
    public void MenuShowsLevelsCoinsAndResumesSavedLevel()
    {
        // Without collecting, the daily bonus stays open and the coins still read 0, so the menu
        // is checked in its untouched first-launch state.
        StartGame(collectBonus: false);
        var names = Commands.Find<Transform>("MenuHud/Levels").GetComponentsInChildren<LevelButton>().Select(b => b.name);
        Assert.Equal(new[] { "Club Sandwich", "Pancakes", "Apple Pie" }, names);
        // Each level button shows solved over total puzzles; TotalSolved below adds up all levels,
        // hence 0/30 for three levels.
        Assert.Equal("0/10", Text("Levels/Club Sandwich/Progress"));
        Assert.True(Shown("Levels/Club Sandwich/BackgroundUnlocked") && Shown("Levels/Club Sandwich/PlayUnlocked"));
        Assert.True(Shown("Levels/Pancakes/BackgroundLocked") && Shown("Levels/Pancakes/PlayLocked"));
        Assert.Equal("LunchUnlocked", Commands.Find<Image>("Levels/Club Sandwich/BackgroundUnlocked").sprite.name);
        Assert.True(Shown("Levels/Apple Pie/RecipeLocked") && !Shown("Levels/Apple Pie/RecipeUnlocked"));
        Assert.Equal("0", Text("MenuHud/Coins"));
        Assert.Equal("0/30", Text("MenuHud/TotalSolved"));
        Assert.Contains("Audio Manager::Playing Music::Menu", Log);

        // Collecting first closes the bonus dialog so the level button can be clicked; Restart
        // then reuses the same data folder without a bonus.
        Click("DailyBonusDialog/CollectButton");
        Open("Club Sandwich");
        Restart();
        // The saved level is resumed straight into the run, skipping the menu, and the SDK's
        // app-ready call is counted once because ResetStatics cleared the earlier process's count.
        Assert.True(Shown("GameHud") && !Shown("MenuHud"));
        Assert.Equal("SUN", Text("GameHud/LeftWord"));
        Assert.Equal(1, PsdkHost.AppIsReadyCalls);
    }

    [Fact]
    public void OpenUnlockedLevelEntersRunLockedOnlySounds()
    {
        StartGame();
        // Pancakes is still locked, so the click only plays the lock sound and the menu stays up.
        Open("Pancakes");
        Assert.Contains("Playing Sound::tap_lock_world", Log);
        Assert.True(Shown("MenuHud") && !Shown("GameHud"));

        Open("Club Sandwich");
        Assert.True(Shown("GameHud") && !Shown("MenuHud"));
        Assert.Equal("SUN", Text("GameHud/LeftWord"));
        Assert.Equal("POT", Text("GameHud/RightWord"));
        // The blackboard is two rows totalling 16 letters, among which every letter of the answer
        // FLOWER must appear.
        var board = Letters("Blackboard1").Concat(Letters("Blackboard2")).Select(l => l.optionText.text).ToList();
        Assert.Equal(16, board.Count);
        Assert.All("FLOWER", c => Assert.Contains(c.ToString(), board));
    }

    [Fact]
    public void SpellWrongThenRightPaysAndMovesOn()
    {
        StartGame();
        Open("Club Sandwich");
        // No TutorialSeen call here, so the first tutorial popup covers the first puzzle and must
        // be dismissed before any letter taps.
        Assert.True(Shown("Tutorial/TutorialPopup1"));
        Click("TutorialPopup1/OkButton");

        // One letter lands in the notepad; Unspell sends it back, and all 16 board letters show
        // their text again.
        Spell("F");
        Assert.Equal("F", Letters("Notepad").Single().text.text);
        Unspell();
        Assert.Empty(Letters("Notepad"));
        Assert.Equal(16, Letters("Blackboard1").Concat(Letters("Blackboard2")).Count(l => l.optionText.gameObject.activeSelf));

        // A full-length wrong order plays the wrong_word sound and shows no solved dialog, so the
        // letters must be returned before the right spelling.
        Spell("FLOWRE");
        Assert.Contains("Playing Sound::wrong_word", Log);
        Assert.False(Shown("SolvedDialog"));
        Unspell();

        Spell("FLOWER");
        Assert.True(Shown("SolvedDialog"));
        // The dialog shows both compounds the answer makes: SUN+FLOWER and FLOWER+POT. Coins go
        // from the 25 daily bonus to 35 with the +10 reward.
        Assert.Equal("+10", Text("SolvedDialog/WinText"));
        Assert.Equal(new[] { "SUN", "FLOWER", "FLOWER", "POT" }, new[] { "Combo1Left", "Combo1Centre", "Combo2Centre", "Combo2Right" }.Select(n => Text("SolvedDialog/" + n)));
        Assert.Equal(35, Coins);

        // Continuing shows exactly one interstitial and advances to the second puzzle (RAIN),
        // where the second tutorial popup appears.
        Continue("SolvedDialog");
        Assert.False(Shown("SolvedDialog"));
        Assert.Equal(1, EventCount("ad_show"));
        Assert.Equal("RAIN", Text("GameHud/LeftWord"));
        Assert.Equal("1/10", Text("GameHud/WorldProgress"));
        Assert.Equal(50, Commands.Find<RectTransform>("GameHud/ProgressBar").sizeDelta.x, 1);
        Assert.True(Shown("Tutorial/TutorialPopup2"));
    }

    [Fact]
    public void UnlockCompleteAndLoopALevel()
    {
        // Seven solved and the level on its ninth puzzle (index 8) put the player one solve from
        // the Pancakes unlock and two from completing Club Sandwich.
        TutorialSeen();
        PlayerPrefs.SetInt("TotalSolved", 7);
        PlayerPrefs.SetInt("Level_0_PuzzleIndex", 8);
        StartGame();
        Open("Club Sandwich");
        Spell("SHELL");
        Continue("SolvedDialog");
        // SHELL is the eighth total solve, which reaches Pancakes' unlock threshold, so the unlock
        // dialog follows the solved dialog.
        Assert.True(Shown("LevelUnlockedDialog"));
        Assert.Equal("Pancakes", Text("LevelUnlockedDialog/LevelName"));
        Continue("LevelUnlockedDialog");

        // CAKE is the tenth and last puzzle, so its solve brings the level-complete dialog and
        // then the recipe display.
        Spell("CAKE");
        Continue("SolvedDialog");
        Assert.True(Shown("LevelCompleteDialog"));
        Assert.Equal("Club Sandwich", Text("LevelCompleteDialog/LevelName"));
        Continue("LevelCompleteDialog");
        Assert.True(Shown("RecipeDisplay"));
        Assert.Equal("Club Sandwich", Text("RecipeDisplay/Name"));
        Click("RecipeDisplay/CloseButton");

        Click("GameHud/HomeButton");
        // Back on the menu the recipe-unlock animation plays on the level button for a while
        // before giving way to the unlocked recipe image.
        EngineHost.Run(1.5f);
        Assert.True(Shown("Levels/Club Sandwich/RecipeAnimation"));
        EngineHost.Run(1.5f);
        Assert.True(Shown("Levels/Club Sandwich/RecipeUnlocked") && !Shown("Levels/Club Sandwich/RecipeAnimation"));
        Assert.True(Shown("Levels/Club Sandwich/BackgroundCompleted"));
        Assert.Equal("10/10", Text("Levels/Club Sandwich/Progress"));
        Assert.True(Shown("Levels/Pancakes/BackgroundUnlocked"));
        // Two solves on top of the seven stored give 9 of 30.
        Assert.Equal("9/30", Text("MenuHud/TotalSolved"));

        int coins = Coins;
        // A completed level restarts at its first puzzle (SUN); solving it again says Solved! and
        // pays nothing.
        Open("Club Sandwich");
        Assert.Equal("SUN", Text("GameHud/LeftWord"));
        Spell("FLOWER");
        Assert.Equal("Solved!", Text("SolvedDialog/WinText"));
        Assert.Equal(coins, Coins);
    }

    [Fact]
    public void GoldPuzzleCountsDownPausesForAdsAndPaysBonus()
    {
        TutorialSeen();
        // Index 3 puts ROOM next; its solve leads into the golden-word puzzle (SNOW).
        PlayerPrefs.SetInt("Level_0_PuzzleIndex", 3);
        StartGame();
        Open("Club Sandwich");
        Spell("ROOM");
        Continue("SolvedDialog");
        Assert.True(Shown("GoldenWordDialog"));
        Click("GoldenWordDialog/StartButton");
        EngineHost.Run(2.5f);
        Assert.Equal("SNOW", Text("GameHud/LeftWord"));
        Assert.True(Shown("GameHud/GoldTimer"));
        // The timer text reads 57 after the 2.5 seconds run since Start was tapped.
        Assert.Equal("57", Text("GoldTimer/Time"));

        var timer = PuzzleManager.Instance.GoldTimer;
        float before = timer.TimeLeft;
        Click("GameHud/HintButton");
        // A video hint during the gold countdown: the rewarded ad must not eat into the timer, so
        // the time left may drop by under 0.2 seconds across it.
        Click("HintDialog/VideoLetterButton");
        Assert.Equal("rewardedAd", PsdkHost.ShowingAd);
        RunUntilAdCloses();
        Assert.True(before - timer.TimeLeft < 0.2f, "the timer ran during the ad: " + before + " -> " + timer.TimeLeft);

        Spell("MAN");
        // The gold bonus pays 50 on top of the earlier 10: 25 + 10 + 50 = 85.
        Assert.Equal("Golden word! +50", Text("SolvedDialog/WinText"));
        Assert.Equal(85, Coins);
    }

    [Fact]
    public void HintsCostCoinsVideosAndClearTheBoard()
    {
        TutorialSeen();
        // Index 2 is the BALL puzzle; spelling LLAB fills the word wrongly, which starts the hint
        // button's animation and shows the one-time hint.
        PlayerPrefs.SetInt("Level_0_PuzzleIndex", 2);
        StartGame();
        Open("Club Sandwich");
        Spell("LLAB");
        Assert.True(Shown("HintButton/HintAnimation") && Shown("GameHud/OneTimeHint"));
        Unspell();

        Click("GameHud/HintButton");
        Assert.True(Shown("HintDialog"));
        Assert.Equal("10", Text("BuyLetterButton/Cost"));
        Assert.Equal("80", Text("ClearLettersButton/Cost"));
        // Buying one letter costs 10, so 25 becomes 15 and one notepad letter is owned.
        Click("HintDialog/BuyLetterButton");
        EngineHost.Run(0.5f);
        Assert.Equal(15, Coins);
        Assert.Equal(1, Owned());

        Click("GameHud/HintButton");
        // The next letter costs 20, more than the 15 held, so the buy opens the shop and takes no
        // coins.
        Assert.Equal("20", Text("BuyLetterButton/Cost"));
        Click("HintDialog/BuyLetterButton");
        Assert.True(Shown("HUD/Shop"));
        Assert.Equal(15, Coins);
        Click("Shop/CloseButton");
        Click("HintDialog/CloseButton");

        // The add-coins button adds 200: 15 + 200 - 80 for the clear gives 135.
        Click("GameHud/AddCoinsButton");
        Click("GameHud/HintButton");
        Click("HintDialog/ClearLettersButton");
        Assert.Equal(135, Coins);
        // Clearing leaves only the three answer letters not yet owned active on the board, after
        // which the clear button is disabled for this puzzle.
        Assert.Equal(3, Letters("Blackboard1").Concat(Letters("Blackboard2")).Count(l => l.gameObject.activeSelf));
        Click("GameHud/HintButton");
        Assert.False(Enabled("HintDialog/ClearLettersButton"));
        // The video hint still gives a letter after the clear, making two owned.
        Click("HintDialog/VideoLetterButton");
        RunUntilAdCloses();
        EngineHost.Run(0.5f);
        Assert.Equal(2, Owned());
    }

    [Fact]
    public void ShopPricesUnpaidPurchaseLockedRecipeAndOwnedItems()
    {
        StartGame();
        // StoreData.Instance is shared state, so the NoAds store id is put back in the finally
        // block even when an assertion inside fails.
        var noAds = StoreData.Instance.FindItemByName("NoAds");
        string listed = noAds.GoogleURL;
        noAds.GoogleURL = "com.wordgame.unlisted";
        try
        {
            Click("MenuHud/ShopButton");
            // An item whose store id has no listed product leaves its shop button disabled.
            Assert.False(Enabled("Shop/NoAdsButton"));
            Click("Shop/CloseButton");
        }
        finally
        {
            noAds.GoogleURL = listed;
        }

        Click("MenuHud/ShopButton");
        Assert.True(Shown("HUD/Shop"));
        Assert.Equal("1.99 USD", Text("Shop/Coins1/Price"));
        Assert.Equal("500", Text("Shop/Coins1/Coins"));
        // The NoAds badge on the first coin pack shows while NoAds is not owned.
        Assert.True(Shown("Coins1/NoAdsBadge"));
        Assert.Equal("2.99 USD", Text("Shop/NoAdsButton/Price"));
        Assert.Equal("4.99 USD", Text("Shop/AllRecipesButton/Price"));

        // Coins2 is not marked owned in the SDK host, so the purchase reports cancelled after the
        // store message.
        Click("Shop/Coins2");
        Assert.Equal("Accessing Store...", Text("MessagePanel/Text"));
        EngineHost.Run(1);
        Assert.Equal("Purchase cancelled", Text("MessagePanel/Text"));
        Click("MessagePanel/CloseButton");

        // Marking NoAds owned too means the Coins1 purchase succeeds (25 + 500 = 525), the pack's
        // price switches to 0.99 USD and its NoAds badge hides.
        PsdkHost.MarkOwned("com.wordgame.noads");
        PsdkHost.MarkOwned("com.wordgame.coins1");
        Click("Shop/Coins1");
        EngineHost.Run(1);
        Assert.Equal("Purchase successful!", Text("MessagePanel/Text"));
        Assert.Equal(525, Coins);
        Assert.Equal("0.99 USD", Text("Shop/Coins1/Price"));
        Assert.False(Shown("Coins1/NoAdsBadge"));
        Click("MessagePanel/CloseButton");
        Click("Shop/CloseButton");

        // Tapping a locked recipe opens the shop and logs one recipe pack click event.
        Click("Levels/Pancakes/RecipeLocked");
        Assert.True(Shown("HUD/Shop"));
        Assert.Equal(1, EventCount("recipe_iap_pack_click"));
        Click("Shop/CloseButton");

        // Restoring with all-recipes and NoAds owned unlocks Apple Pie's recipe and saves nads as
        // 1, and both shop buttons turn disabled.
        PsdkHost.MarkOwned("com.wordgame.allrecipes");
        Click("MainPanel/SettingsButton");
        Click("SettingsDialog/RestorePurchases");
        EngineHost.Run(1);
        Assert.Equal("Purchases restored!", Text("MessagePanel/Text"));
        Assert.True(Shown("Levels/Apple Pie/RecipeUnlocked"));
        Assert.Equal(1, PlayerPrefs.GetInt("nads"));
        Click("MessagePanel/CloseButton");
        Click("SettingsDialog/CloseButton");
        Click("MenuHud/ShopButton");
        Assert.False(Enabled("Shop/NoAdsButton"));
        Assert.False(Enabled("Shop/AllRecipesButton"));
    }

    [Fact]
    public void SettingsTogglesRateShareMoreAppsAndOffline()
    {
        // The stored recipe state lets Club Sandwich's recipe be opened from the menu later in
        // this test.
        PlayerPrefs.SetInt("Recipe_Club Sandwich", (int)RecipeState.Unlocked);
        StartGame();
        Click("MainPanel/SettingsButton");
        Assert.True(Shown("HUD/SettingsDialog"));
        Commands.Toggle("SoundToggle");
        Assert.True(Shown("SoundOff") && !Shown("SoundOn"));
        Commands.Toggle("MusicToggle");
        Assert.True(Shown("MusicOff") && !Shown("MusicOn"));
        // Turning music off logs one music_silence event and stops the menu track.
        Assert.Equal(1, EventCount("music_silence"));
        Assert.Contains("Audio Manager::Stopping Music::Menu", Log);
        Click("SettingsDialog/RateUsButton");
        Assert.Contains("PSDK::RateUs::Show", Log);
        Click("SettingsDialog/MoreAppsButton");
        Assert.Equal("moreApps", PsdkHost.ShowingAd);
        EngineHost.Run(1.5f);
        Click("SettingsDialog/CloseButton");

        // Offline, the main panel's more-apps button hides after a frame, and Rate Us opens the
        // no-connection panel on each try, not only the first.
        Commands.Run("net off");
        EngineHost.Frame();
        Assert.False(Shown("MainPanel/MoreAppsButton"));
        Click("MainPanel/SettingsButton");
        Click("SettingsDialog/RateUsButton");
        Assert.True(Shown("NoConnectionPanel"));
        Click("NoConnectionPanel/CloseButton");
        Click("SettingsDialog/RateUsButton");
        Assert.True(Shown("NoConnectionPanel"));
        Click("NoConnectionPanel/CloseButton");
        Click("SettingsDialog/CloseButton");
        Commands.Run("net on");
        EngineHost.Frame();
        Assert.True(Shown("MainPanel/MoreAppsButton"));

        Click("Levels/Club Sandwich/RecipeUnlocked");
        Assert.Equal("Club Sandwich", Text("RecipeDisplay/Name"));
        Assert.StartsWith("Ingredients:", Text("RecipeDisplay/Body"));
        Click("RecipeDisplay/ShareButton");
        // Sharing passes the recipe title to the SDK share call and logs one recipe_share event.
        Assert.Contains("PSDK::Share::My Club Sandwich recipe|", Log);
        Assert.Equal(1, EventCount("recipe_share"));

        // Both toggles stay off after a restart, so the sound settings are saved.
        Restart();
        Assert.False(Commands.Find<Toggle>("SoundToggle").isOn);
        Assert.False(Commands.Find<Toggle>("MusicToggle").isOn);
    }

    [Fact]
    public void BackClosesWindowsLeavesRunAndQuitsOnAndroid()
    {
        // On Android the back key walks out through every layer and finally quits from the menu.
        Application.platform = RuntimePlatform.Android;
        StartGame(collectBonus: false);
        // Backing out of the daily bonus still pays it: coins read 25.
        Back();
        Assert.False(Shown("DailyBonusDialog"));
        Assert.Equal(25, Coins);

        Open("Club Sandwich");
        Back();
        Assert.False(Shown("TutorialPopup1"));
        Assert.True(Shown("GameHud"));
        Back();
        Assert.True(Shown("MenuHud") && !Shown("GameHud"));
        Assert.False(EngineHost.QuitRequested);
        // The 1.5 seconds let the back-to-menu ad close; only then does back on the menu request
        // quit.
        EngineHost.Run(1.5f);
        Back();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void DailyBonusOnceADayAfterTheAd()
    {
        StartGame(collectBonus: false);
        Assert.True(Shown("DailyBonusDialog"));
        Click("DailyBonusDialog/CollectButton");
        Assert.False(Shown("DailyBonusDialog"));
        Assert.Equal(25, Coins);
        // The daily_bonus_received event's coin_balance field holds "20".
        Assert.Equal("20", PsdkHost.Events.Single(e => e.name == "daily_bonus_received").fields["coin_balance"]);

        // Restart runs the same day in the same data folder, so the bonus is not offered again and
        // the coins stay at 25.
        Restart();
        Assert.False(Shown("DailyBonusDialog"));
        Assert.Equal(25, Coins);
    }

    [Fact]
    public void AdsBannersAndSdkLifeCycle()
    {
        // Pancakes is stored as unlocked so it can be opened below without playing up to its
        // unlock.
        PlayerPrefs.SetInt("Level_1_State", (int)LevelStateType.Unlocked);
        Scenes.RegisterAll();
        EngineHost.LoadScene(EngineHost.SceneIndex("game"));
        // Half a second in, the session-start ad is showing and the daily bonus waits behind it
        // until the ad closes.
        EngineHost.Run(0.5f);
        Assert.Equal("sessionStart", PsdkHost.ShowingAd);
        Assert.False(Shown("DailyBonusDialog"));
        EngineHost.Run(1);
        Assert.Null(PsdkHost.ShowingAd);
        Assert.False(PsdkHost.BannerVisible);
        Click("DailyBonusDialog/CollectButton");

        Open("Club Sandwich");
        Assert.False(PsdkHost.BannerVisible);
        Click("GameHud/HomeButton");
        // Leaving a run shows the back-to-main-menu ad.
        Assert.Equal("backToMainMenu", PsdkHost.ShowingAd);
        EngineHost.Run(1.5f);
        Assert.False(PsdkHost.BannerVisible);

        Open("Pancakes");
        // The banner is hidden on the menu and in Club Sandwich but visible in Pancakes.
        Assert.True(PsdkHost.BannerVisible);
        int ready = PsdkHost.AppIsReadyCalls;
        // Resume and new-session each trigger one more app-ready call.
        Commands.Run("sdk resume");
        Commands.Run("sdk new-session");
        Assert.Equal(ready + 2, PsdkHost.AppIsReadyCalls);
        Commands.Run("sdk music-pause");
        Assert.Contains("Audio Manager::Pausing Music::Breakfast", Log);
        Commands.Run("sdk music-play");
        Assert.Contains("Audio Manager::Resuming Music::Breakfast", Log);

        int wakes = LogCount("HUD Manager::Waking Up");
        // An SDK restart reloads the scene: the HUD wakes once more and the run resumes on
        // Pancakes' PAN puzzle.
        Commands.Run("sdk restart");
        EngineHost.Run(2);
        Assert.Equal(wakes + 1, LogCount("HUD Manager::Waking Up"));
        Assert.Equal("PAN", Text("GameHud/LeftWord"));
        int closes = LogCount("PSDK::Display::Closed");
        Click("GameHud/HomeButton");
        EngineHost.Run(1.5f);
        // One home-button ad logs exactly one display-closed line.
        Assert.Equal(closes + 1, LogCount("PSDK::Display::Closed"));
    }

    [Fact]
    public void DebugPanelStopsTimeAndPaysOut()
    {
        TutorialSeen();
        StartGame();
        Assert.Equal("v1.0.1", Text("HUD/Version"));
        Click("DebugOpenButton");
        Assert.True(Shown("DebugPanel") && !Shown("DebugOpenButton"));
        // The debug panel freezes time: timeScale is 0 and a second of frames leaves Time.time
        // unchanged.
        Assert.Equal(0, Time.timeScale);
        float time = Time.time;
        EngineHost.Run(1);
        Assert.Equal(time, Time.time);
        Click("DebugPanel/EarnButton");
        // Earn adds 200 to the 25 bonus; Pay then takes 100.
        Assert.Equal(225, Coins);
        Click("DebugPanel/PayButton");
        Assert.Equal(125, Coins);
        Click("DebugPanel/CloseButton");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("DebugOpenButton") && !Shown("DebugPanel"));

        // The reloaded scene resumes the level; its next video hint counts once, with no second
        // count from the old HUD.
        Open("Club Sandwich");
        Click("GameHud/HintButton");
        Click("HintDialog/VideoLetterButton");
        RunUntilAdCloses();
        Click("DebugOpenButton");
        Click("DebugPanel/RestartButton");
        EngineHost.Run(2);
        Click("GameHud/HintButton");
        Click("HintDialog/VideoLetterButton");
        RunUntilAdCloses();
        // Each of the two video hints, one before and one after the debug restart, adds 1 to the
        // stored count, giving 2.
        Assert.Equal(2, PlayerPrefs.GetInt("Level_0_RewardedHints"));
    }

    [Fact]
    public void RunFlowComponentsFollowTheRun()
    {
        StartGame();
        // On the menu only the menu banner is shown, the globe turns and the wall is tilted; the
        // space key logs a Tap line.
        Assert.True(Shown("MenuOnlyBanner") && !Shown("RunOnlyBanner") && !Shown("PauseOnlyBanner"));
        Assert.False(Shown("HUD/SettingsDialog"));
        float globe = Commands.Find<Transform>("Globe").localEulerAngles.y;
        EngineHost.Run(1);
        Assert.NotEqual(globe, Commands.Find<Transform>("Globe").localEulerAngles.y);
        Assert.NotEqual(0, Commands.Find<Transform>("Wall").localEulerAngles.z);
        EngineHost.PressKey(KeyCode.Space);
        EngineHost.Run(0.1f);
        Assert.Contains("\nTap", Log);

        Open("Club Sandwich");
        Assert.True(Shown("RunOnlyBanner") && !Shown("MenuOnlyBanner") && !Shown("Globe"));
        Assert.True(Shown("LunchBackground") && !Shown("BreakfastBackground"));
        // The background's child count is taken before the debug win so it can be checked to stay
        // the same through the level switch and the return home.
        int backdrops = Commands.Find<Transform>("Background").childCount;
        Click("DebugOpenButton");
        Click("DebugPanel/WinButton");
        Click("DebugPanel/CloseButton");
        EngineHost.Run(1.5f);
        Assert.Contains("Flow: END SWITCH LEVEL", Log);
        Assert.Equal(backdrops, Commands.Find<Transform>("Background").childCount);
        Click("GameHud/HomeButton");
        EngineHost.Run(1.5f);
        Assert.Equal(backdrops, Commands.Find<Transform>("Background").childCount);
    }

    [Fact]
    public void PsdkTestSceneShowsItsAdsAndRating()
    {
        Scenes.RegisterAll();
        EngineHost.LoadScene(EngineHost.SceneIndex("psdk-test"));
        EngineHost.Run(0.3f);
        Assert.Equal("sessionStart", PsdkHost.ShowingAd);
        Assert.Equal(1, PsdkHost.AppIsReadyCalls);
        EngineHost.Run(1.5f);
        Click("PSDKTest/MoreAppsButton");
        Assert.Equal("moreApps", PsdkHost.ShowingAd);
        EngineHost.Run(1.5f);
        Click("PSDKTest/RateUsButton");
        Assert.Contains("PSDK::RateUs::Show", Log);
        Click("PSDKTest/SceneSwitchButton");
        Assert.Equal("sceneTransitions", PsdkHost.ShowingAd);
    }

    [Fact]
    public void GldDemoSceneReadsDownloadedData()
    {
        // psdk.json names 127.0.0.1:8765; when another server holds that port the bundled file is the answer.
        Server server = null;
        // If port 8765 is taken, the listener throws and server stays null; using with null
        // disposes nothing, and the assertion then expects the bundled file, which starts with the
        // XML header.
        try { server = new Server(8765).WithBundle("google", "demo", "info.plist", Plist("from the test server")); }
        catch (System.Net.HttpListenerException) { }
        using (server)
        {
            Scenes.RegisterAll();
            EngineHost.LoadScene(EngineHost.SceneIndex("gld-demo"));
        }
        Assert.Contains("GLD File Contents:\n" + (server == null ? "<?xml" : Plist("from the test server")), Log);
    }

    [Fact]
    public void TweenDemoTurnsAndMovesTheSphere()
    {
        Scenes.RegisterAll();
        EngineHost.LoadScene(EngineHost.SceneIndex("tween-demo"));
        // By 1.1 seconds the sphere has turned to 270 degrees about z.
        EngineHost.Run(1.1f);
        var sphere = Commands.Find<Transform>("Sphere1");
        Assert.Equal(270, sphere.localEulerAngles.z, 1);
        EngineHost.Run(0.5f);
        // Half a second later it has moved with x equal to 2/7 of z, and z lies between 2 and 5.
        Assert.InRange(sphere.localPosition.z, 2, 5);
        Assert.Equal(sphere.localPosition.z * 2 / 7, sphere.localPosition.x, 2);
    }

    [Fact]
    public void LibraryCalls()
    {
        var rewards = ScriptableObject.CreateInstance<ScriptableRewards>();
        rewards.items = new() { new ScriptableReward { value = 1, chance = 0 }, new ScriptableReward { value = 2, chance = 5 } };
        // A reward with chance 0 is never picked, so all 20 draws give the value 2.
        Assert.All(Enumerable.Range(0, 20), _ => Assert.Equal(2, rewards.SelectReward().value));

        var timer = new ObroVik.Core.Utilities.GameTimer();
        PlayerPrefs.SetInt("GameTime", 100);
        timer.Initialize();
        // Three seconds of running add 3 to the stored 100 seconds of GameTime, and TotalMinutes
        // reads 1.
        EngineHost.Run(3);
        timer.Update();
        Assert.Equal(103, PlayerPrefs.GetInt("GameTime"));
        Assert.Equal(1, timer.TotalMinutes);

        var level = new LevelConfig { id = "a", unlockCost = 3, puzzles = new() { new PuzzleConfig { word = "SUN", space1 = true } } };
        var copy = new LevelConfig();
        copy.CopyFrom(level);
        // CopyFrom shares the same puzzles list instead of building a new one.
        Assert.Same(level.puzzles, copy.puzzles);
        Assert.Equal(3, copy.unlockCost);
        var puzzle = new PuzzleConfig();
        puzzle.CopyFrom(level.puzzles[0]);
        // space1 set on the puzzle gives WordSpacing.First.
        Assert.Equal(WordSpacing.First, puzzle.GetWordSpace());

        var audience = new UnityPsdkAudience();
        Assert.True(audience.Setup());
        Assert.Equal(PSDKAudienceMode.CHILDREN, audience.GetAudienceMode());
    }
}
