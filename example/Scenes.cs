// The start's scenes: each is built in code as the Unity scene would hold it, with the game's real
// components, their inspector fields and button wiring, and blank named placeholders for art and sound.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using LanmeZa;
using ObroVik;
using ObroVik.PSDKSupport;
using ObroVik.WordSandwich.Components;
using ObroVik.WordSandwich.Data;
using RenvoBex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Holds the scene builders and the small helpers they share for making objects, labels, buttons,
/// images and placeholder assets.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Gives each builder an index and a name. Program picks the scene by name through
    /// EngineHost.SceneIndex, with "game" as its default.
    /// </summary>
    public static void RegisterAll()
    {
        EngineHost.RegisterScene(0, "game", BuildGame);
        EngineHost.RegisterScene(1, "psdk-test", BuildPsdkTest);
        // The GLD demo needs no helper: it is one root object carrying DemoPsdkGldScript.
        EngineHost.RegisterScene(2, "gld-demo", () => new GameObject("GldDemo").AddComponent<DemoPsdkGldScript>());
        EngineHost.RegisterScene(3, "tween-demo", BuildTweenDemo);
    }

    #region Building blocks
    /// <summary>
    /// A null parent makes a root object. Activation is set after parenting. An object created
    /// inactive can still be found by Commands.Find, which walks hidden objects too, but show skips
    /// it and click ignores its buttons.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        var label = Obj(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// A null onClick leaves the button without a listener. Callers use this when the handler's
    /// component is added afterwards, as with the shop packs, or when no handler is wired at all,
    /// as with SolveButton.
    /// </summary>
    static Button Btn(string name, GameObject parent, UnityAction onClick, bool active = true)
    {
        var button = Obj(name, parent, active).AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    static GameObject Img(string name, GameObject parent, bool active = true)
    {
        var go = Obj(name, parent, active);
        // The sprite is a placeholder named after the object, and show prints that name between
        // angle brackets.
        go.AddComponent<Image>().sprite = Placeholder<Sprite>(name);
        return go;
    }

    /// <summary>
    /// Adds a RectTransform sized width by height, e.g. 400 by 20 for the solved bar.
    /// </summary>
    static RectTransform Rect(GameObject go, float width, float height)
    {
        var rt = go.AddComponent<RectTransform>();
        rt.sizeDelta = new Vector2(width, height);
        return rt;
    }

    /// <summary>
    /// A bare instance carrying only the name, used for art, sound and animation assets; T needs a
    /// parameterless constructor.
    /// </summary>
    static T Placeholder<T>(string name) where T : Object, new()
    {
        return new T { name = name };
    }

    /// <summary>An animation object: an Animator with one clip of the given length, as the art would bring.</summary>
    static GameObject Anim(string name, GameObject parent, float length = 0.2f, bool active = false)
    {
        // Animation objects start inactive unless asked otherwise; HintAnimationProcess, for one,
        // switches the hint animation on itself.
        var go = Obj(name, parent, active);
        var clip = Placeholder<AnimationClip>(name);
        clip.length = length;
        var controller = Placeholder<RuntimeAnimatorController>(name);
        // The single clip sits in the controller's clip list with the given length: 0.2 by
        // default, 1 for the logo and 0.5 for the gold animation.
        controller.animationClips = new[] { clip };
        go.AddComponent<Animator>().runtimeAnimatorController = controller;
        // Because the SpriteRenderer sits beside an Animator, show leaves out this object's
        // position line.
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    static ScriptableClipList Clips(string id)
    {
        // One sound entry: the id plus a single placeholder clip of the same name.
        return new ScriptableClipList { id = id, clips = new List<AudioClip> { Placeholder<AudioClip>(id) } };
    }
    #endregion

    /// <summary>
    /// Three food categories. Each gets a music track, a level button style, a background and a
    /// props root below.
    /// </summary>
    static readonly string[] Categories = { "Lunch", "Breakfast", "Dessert" };
    /// <summary>
    /// Each id becomes a one-clip list in soundsData.sounds.
    /// </summary>
    static readonly string[] SoundIds = {
        "general_button", "tap_lock_world", "clock_tick_tock", "type", "success_right_answer", "wrong_word",
        "erase_a_letter", "coins", "big_celebration_recipte_unlocked", "recepie_unlock", "clue", "reveal_word",
        "page_flip", "bigger_confetti_sucess_for_golden_word_completion", "bling_for_daily_bonus" };

    static void BuildGame()
    {
        #region TTGameManager and its data assets
        // All the game's managers share this one root object.
        var manager = Obj("TTGameManager", null);
        // This one flow asset is handed both to TTGameFlow and, below, to TTDataHolder.
        var flowData = ScriptableObject.CreateInstance<ScriptableFlow>();
        // A run has no start sequence of its own: entering it starts play (OnRunStart shows the banner).
        flowData.skipStartSequence = true;
        manager.AddComponent<TTGameFlow>().flowData = flowData;
        manager.AddComponent<TTScoreManager>();
        var data = manager.AddComponent<TTDataHolder>();
        data.hudData = ScriptableObject.CreateInstance<ScriptableHud>();
        data.flowData = flowData;
        data.achivementsData = ScriptableObject.CreateInstance<ScriptableAchivements>();
        data.statisticsData = ScriptableObject.CreateInstance<ScriptableStatistics>();
        data.generalData = ScriptableObject.CreateInstance<ScriptableGeneralData>();
        // generalData and currentGeneralData are two separate instances.
        data.currentGeneralData = ScriptableObject.CreateInstance<ScriptableGeneralData>();
        data.soundsData = ScriptableObject.CreateInstance<ScriptableSounds>();
        data.soundsData.menuMusic = Placeholder<AudioClip>("Menu");
        data.soundsData.sounds = SoundIds.Select(Clips).ToList();
        // Four tracks: Menu first, then one for each category in Categories order.
        data.soundsData.Tracks = new[] { "Menu" }.Concat(Categories).Select(Clips).ToList();
        var currency = ScriptableObject.CreateInstance<ScriptableCurrency>();
        // Coins is the only currency.
        currency.Currencies.Add(new ScriptableCurrencyType { name = "Coins" });
        manager.AddComponent<TTCurrencyManager>().scriptableCurrency = currency;
        manager.AddComponent<TTAudioManager>();
        // levels and puzzle stay in locals because the HUD, dialogs and level buttons below wire
        // into them.
        var levels = manager.AddComponent<TTLevelManager>();
        var puzzle = manager.AddComponent<PuzzleManager>();
        manager.AddComponent<PlayerState>();
        manager.AddComponent<TTStatisticsManager>();
        manager.AddComponent<TTDebugManager>();
        manager.AddComponent<SomeTapControl>();
        #endregion

        #region HUD
        // The HUD root; the game scene's panels, dialogs and windows hang under it, while the
        // background managers are separate roots.
        var hudObject = Obj("HUD", null);
        var hud = hudObject.AddComponent<TTHudManager>();
        hudObject.AddComponent<HandleBackRequest>();
        // Links the level manager to the HUD, and the HUD to the puzzle manager.
        levels.Hud = hud;
        hud.puzzleManager = puzzle;
        // Bought letters are tinted green (0.2, 0.6, 0.2); normal letters stay white.
        hud.BoughtLetterColor = new Color(0.2f, 0.6f, 0.2f, 1);
        hud.NormalLetterColor = Color.white;
        hud.menuBG = Img("MenuBG", hudObject);
        // The menu background starts shown and the game background hidden.
        hud.gameBG = Img("GameBG", hudObject, false);
        hud.TouchBlock = Obj("TouchBlock", hudObject);
        // The logo animation is the one Anim object built active, with a one-second clip.
        hud.LogoAnimation = Anim("LogoAnimation", hudObject, 1f, true);

        // The main menu.
        var menu = hud.menuHud = Obj("MenuHud", hudObject);
        hud.menuCurrencyText = Label("Coins", menu);
        hud.totalSolvedText = Label("TotalSolved", menu);
        hud.solvedBar = Rect(Obj("SolvedBar", menu), 400, 20);
        hud.playButtonsPanel = Obj("Levels", menu);
        Rect(hud.playButtonsPanel, 600, 1200);
        hud.mainPanel = Obj("MainPanel", menu);
        Btn("MoreAppsButton", hud.mainPanel, hud.MoreAppsClicked);
        Btn("SettingsButton", hud.mainPanel, hud.SettingsButtonClicked);
        Btn("NoAdsButton", hud.mainPanel, hud.NoAdsRequested);

        // The run.
        var game = hud.gameHud = Obj("GameHud", hudObject);
        // Both HUDs have a Coins label, at HUD/MenuHud/Coins and HUD/GameHud/Coins.
        hud.gameCurrencyText = Label("Coins", game);
        Btn("HomeButton", game, hud.HomeButtonClicked);
        Btn("SettingsButton", game, hud.SettingsButtonClicked);
        Btn("ShareButton", game, hud.ShareButtonClicked);
        puzzle.worldNameText = Label("WorldName", game);
        puzzle.worldProgressText = Label("WorldProgress", game);
        puzzle.topBarRectTransform = Rect(Obj("ProgressBar", game), 500, 20);
        puzzle.word1Text = Label("LeftWord", game);
        puzzle.word2Text = Label("RightWord", game);
        puzzle.space1 = Obj("Space1", game);
        puzzle.space2 = Obj("Space2", game);
        // HintAnimation is a child of the hint button because HintAnimationProcess reads the
        // Button on the animation's parent to decide whether a nudge may show.
        var hintButton = Btn("HintButton", game, puzzle.BuyLetterButtonClicked);
        puzzle.HintAnimation = Anim("HintAnimation", hintButton.gameObject);
        // The one-time hint starts hidden; HintAnimationProcess shows it on the first nudge while
        // the stored player preference is unset.
        puzzle.OneTimeHint = Label("OneTimeHint", game, "Stuck? Get a hint!", false).gameObject;
        puzzle.DustAnimation = Anim("DustAnimation", game);
        puzzle.PageAnimation = Anim("PageAnimation", game);
        puzzle.CoinAnimation = Anim("CoinAnimation", game);
        // SolveButton gets no listener here.
        hud.solveButton = Btn("SolveButton", game, null);
        hud.addCoinsButton = Btn("AddCoinsButton", game, hud.DebugEarnButtonClicked);
        var timer = Obj("GoldTimer", game, false);
        // The gold timer starts hidden with its Time label inside; the gold animation has a
        // half-second clip.
        puzzle.goldenWordUI = new GoldenWordData { Timer = timer, TimeDisplay = Label("Time", timer), Animation = Anim("GoldAnimation", game, 0.5f) };
        // The notepad has seven animated holders; each blackboard line has LineSize plain ones.
        puzzle.word = Holders("Notepad", game, 7, true);
        puzzle.optionLine1 = Holders("Blackboard1", game, ObroVik.WordSandwich.Utilities.GeneratePuzzleLetters.LineSize, false);
        puzzle.optionLine2 = Holders("Blackboard2", game, ObroVik.WordSandwich.Utilities.GeneratePuzzleLetters.LineSize, false);
        // One hidden Letter template under the HUD serves both letter prefab fields.
        puzzle.letterPrefab = LetterTemplate(hudObject, puzzle);
        puzzle.smallLetterPrefab = puzzle.letterPrefab;

        // Dialogs over the run; the mask behind them closes the top one.
        puzzle.hideGameMask = Btn("HideGameMask", hudObject, puzzle.HideGameMaskedClicked, false).gameObject;
        var buy = puzzle.buyLetterDialog = Obj("HintDialog", hudObject, false);
        puzzle.buyLetterButton = Btn("BuyLetterButton", buy, puzzle.BuyLetterWithCoins).gameObject;
        // Each cost label sits inside its buy button, e.g. BuyLetterButton/Cost and
        // ClearLettersButton/Cost, so a path can tell them apart.
        puzzle.letterCoinCostText = Label("Cost", puzzle.buyLetterButton);
        puzzle.buyWordButton = Btn("ClearLettersButton", buy, puzzle.BuyWord).gameObject;
        puzzle.wordCoinCostText = Label("Cost", puzzle.buyWordButton);
        puzzle.buyLetterRvButton = Btn("VideoLetterButton", buy, hud.WatchRVForLetterButtonClicked).gameObject;
        // The no-coins notes are built shown, inside a dialog that starts hidden.
        puzzle.buyLetterNoCoinsText = Label("NoCoinsLetter", buy, "Not enough coins").gameObject;
        puzzle.buyWordNoCoinsText = Label("NoCoinsWord", buy, "Not enough coins").gameObject;
        Btn("CloseButton", buy, puzzle.HideGameMaskedClicked);
        var solved = puzzle.puzzleSolvedDialog = Obj("SolvedDialog", hudObject, false);
        puzzle.WinText = Label("WinText", solved);
        puzzle.combo1word1Text = Label("Combo1Left", solved);
        puzzle.combo1wordText = Label("Combo1Centre", solved);
        puzzle.combo2WordText = Label("Combo2Centre", solved);
        puzzle.combo2Word2Text = Label("Combo2Right", solved);
        puzzle.puzzleRewardCoinsImage = Img("RewardCoins", solved);
        // Three dialogs each have a ContinueButton. "click ContinueButton" alone takes the first
        // match, active ones first, so use a path such as SolvedDialog/ContinueButton to pick one.
        Btn("ContinueButton", solved, puzzle.HideGameMaskedClicked);
        var unlocked = puzzle.levelUnlockedDialog = Obj("LevelUnlockedDialog", hudObject, false);
        puzzle.unlockedWorldNameText = Label("LevelName", unlocked);
        Btn("ContinueButton", unlocked, puzzle.HideGameMaskedClicked);
        var complete = puzzle.levelCompleteDialog = Obj("LevelCompleteDialog", hudObject, false);
        puzzle.completedWorldNameText = Label("LevelName", complete);
        Btn("ContinueButton", complete, puzzle.HideGameMaskedClicked);
        puzzle.goldenWordUI.goldenWordDialog = Obj("GoldenWordDialog", hudObject, false);
        Label("Text", puzzle.goldenWordUI.goldenWordDialog, "Golden word! Spell it in time for a bonus.");
        Btn("StartButton", puzzle.goldenWordUI.goldenWordDialog, puzzle.HideGameMaskedClicked);
        var bonus = puzzle.dailyBonusDialog = Obj("DailyBonusDialog", hudObject, false);
        Label("Text", bonus, "Daily bonus!");
        // Collecting the daily bonus calls the level manager directly.
        Btn("CollectButton", bonus, levels.AddDailyBonus);

        // Settings.
        // Open while the scene wakes, so the HUD finds its buttons; HideOnStart closes it.
        var settings = hud.settingsDialog = Obj("SettingsDialog", hudObject);
        settings.AddComponent<HideOnStart>();
        // The settings mask, this dialog's CloseButton and both HUDs' SettingsButtons all call
        // SettingsButtonClicked.
        hud.settingsMask = Btn("SettingsMask", hudObject, hud.SettingsButtonClicked, false).gameObject;
        hud.soundToggle = Obj("SoundToggle", settings);
        // The toggles are kept on the HUD as plain objects; their Toggle components report changes
        // to the HUD's sound and music handlers.
        hud.soundToggle.AddComponent<Toggle>().onValueChanged.AddListener(hud.SoundToggleChanged);
        hud.musicToggle = Obj("MusicToggle", settings);
        hud.musicToggle.AddComponent<Toggle>().onValueChanged.AddListener(hud.MusicToggleChanged);
        // On and off images for both sound and music are all built shown.
        hud.SoundOn = Img("SoundOn", settings);
        hud.SoundOff = Img("SoundOff", settings);
        hud.MusicOn = Img("MusicOn", settings);
        hud.MusicOff = Img("MusicOff", settings);
        Btn("RateUsButton", settings, hud.RateUsButtonClicked);
        Btn("NoAdsButton", settings, hud.NoAdsRequested);
        Btn("RestorePurchases", settings, hud.RestorePurchasesButtonClicked);
        // Both the Google and the iOS more-apps buttons exist, and both call the same handler.
        hud.googleSettingsButton2 = Btn("MoreAppsButton", settings, hud.MoreAppsClicked).gameObject;
        hud.iosSettingsButtons2 = Btn("IosMoreAppsButton", settings, hud.MoreAppsClicked).gameObject;
        hud.googleShareImage = Img("GoogleShare", settings);
        hud.iosShareImage = Img("IosShare", settings);
        Btn("CloseButton", settings, hud.SettingsButtonClicked);

        var noConnection = hud.NoConnectionPanel = Obj("NoConnectionPanel", hudObject, false);
        Label("Text", noConnection, "No connection");
        // Closing hides the panel and pops it from WindowStack only if it is there, so a panel
        // that was never pushed is just hidden.
        Btn("CloseButton", noConnection, () => {
            noConnection.SetActive(false);
            if (WordSandwich.Utilities.WindowStack.Contains(noConnection)) WordSandwich.Utilities.WindowStack.Pop(noConnection);
        });

        // Debug.
        var debugData = Obj("DebugData", hudObject).AddComponent<DebugData>();
        var debug = hud.debugDialog = debugData.panel = Obj("DebugPanel", hudObject, false);
        debugData.openPanelButton = Btn("DebugOpenButton", hudObject, debugData.OpenPanel);
        Btn("CloseButton", debug, debugData.ClosePanel);
        Btn("EarnButton", debug, hud.DebugEarnButtonClicked);
        Btn("PayButton", debug, hud.DebugPayButtonClicked);
        Btn("ScoreButton", debug, hud.DebugGiveScoreButtonClicked);
        Btn("LoseButton", debug, hud.DebugLoseGameClicked);
        Btn("WinButton", debug, hud.DebugWinGameClicked);
        Btn("SolvedButton", debug, hud.DebugButtonClicked);
        Btn("RestartButton", debug, hud.RestartTestButtonClicked);
        // The version label reads from a VersionData asset, with base text "v" and version "1".
        var version = Label("Version", hudObject).gameObject.AddComponent<VersionDataText>();
        version.baseText = "v";
        version.versionData = ScriptableObject.CreateInstance<VersionData>();
        version.versionData.version = "1";

        // Windows runs after hud.menuHud and puzzle are set up, because it puts the shop button
        // into the menu HUD and sets puzzle.recipeDisplay.
        Windows(hudObject, hud, puzzle);
        // The level button template is built hidden under the HUD root.
        hud.levelButtonPrefab = LevelButtonTemplate(hudObject);
        #endregion

        #region Scene dressing
        var levelButtons = Obj("LevelButtonManager", null).AddComponent<LevelButtonManager>();
        // One button style for each category: background sprites are named per category, while the
        // play and recipe sprites are shared by all three.
        levelButtons.Map = Categories.Select(category => new FoodCategoryButton {
            Category = category,
            BackgroundLocked = Placeholder<Sprite>(category + "Locked"), BackgroundUnlocked = Placeholder<Sprite>(category + "Unlocked"),
            BackgroundCompleted = Placeholder<Sprite>(category + "Completed"), PlayLocked = Placeholder<Sprite>("PlayLocked"),
            PlayUnlocked = Placeholder<Sprite>("PlayUnlocked"), RecipeLocked = Placeholder<Sprite>("RecipeLocked"),
            RecipeUnlocked = Placeholder<Sprite>("RecipeUnlocked") }).ToList();
        var backgrounds = Obj("LevelBackgroundManager", null);
        // Each category gets a hidden background image and a hidden props root under
        // LevelBackgroundManager.
        backgrounds.AddComponent<LevelBackgroundManager>().Map = Categories.Select(category => new FoodCategoryBackground {
            Category = category, Background = Img(category + "Background", backgrounds, false),
            ExtraRoots = new List<GameObject> { Obj(category + "Props", backgrounds, false) } }).ToList();

        var background = Obj("Background", null).AddComponent<Background>();
        background.positionLeft = Obj("Left", background.gameObject);
        // The left and right anchors sit 14 units to either side; up and down sit 30 units above
        // and below.
        background.positionLeft.transform.position = new Vector3(-14, 0, 0);
        background.positionRight = Obj("Right", background.gameObject);
        background.positionRight.transform.position = new Vector3(14, 0, 0);
        background.positionUp = Obj("Up", background.gameObject);
        background.positionUp.transform.position = new Vector3(0, 30, 0);
        background.positionDown = Obj("Down", background.gameObject);
        background.positionDown.transform.position = new Vector3(0, -30, 0);
        // A straight curve from 0 to 1 for the wipe.
        background.wipeCurve = AnimationCurve.Linear(0, 0, 1, 1);
        // Range(1, 6) yields six hidden backdrops, Backdrop1 to Backdrop6.
        background.backgroundPrefabs = Enumerable.Range(1, 6).Select(i => Obj("Backdrop" + i, background.gameObject, false)).ToList();

        // The menu-only banner starts shown; the run-only and pause-only banners start hidden.
        Obj("MenuOnly", null).AddComponent<HideInRun>().target = Img("MenuOnlyBanner", hudObject);
        Obj("RunOnly", null).AddComponent<HideInMenu>().target = Img("RunOnlyBanner", hudObject, false);
        Obj("PauseOnly", null).AddComponent<HideInPause>().target = Img("PauseOnlyBanner", hudObject, false);
        var globe = Obj("Globe", null);
        // The spinner and the globe it turns are separate root objects.
        Obj("GlobeSpinner", null).AddComponent<RotateInMenu>().target = globe;
        var wall = Obj("Wall", null).AddComponent<WallSimpleRotate>();
        // A 10-degree turn on z, with a delayRange of 1.
        wall.rotationAngle = new Vector3(0, 0, 10);
        wall.delayRange = 1;
        #endregion
    }

    /// <summary>A line of letter holders; the notepad's holders each carry one letter animator per letter A-Z.</summary>
    static LettersHolder Holders(string name, GameObject parent, int count, bool animated)
    {
        // Holders become children named Holder0, Holder1 and so on, added to letterHolders in that
        // order.
        var line = Obj(name, parent).AddComponent<LettersHolder>();
        line.letterHolders = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            var holder = Obj("Holder" + i, line.gameObject).AddComponent<OptionLetterHolder>();
            // Each holder gets normal and golden placeholder sprites, an Image, and a hidden
            // Erased image.
            holder.NormalSprite = Placeholder<Sprite>("Holder");
            holder.GoldenSprite = Placeholder<Sprite>("GoldenHolder");
            holder.gameObject.AddComponent<Image>();
            holder.Erased = Img("Erased", holder.gameObject, false).GetComponent<Image>();
            if (animated)
            {
                // c + "Animation" gives AAnimation through ZAnimation: 26 hidden animations per
                // holder, so the seven notepad holders carry 182.
                for (char c = 'A'; c <= 'Z'; c++)
                {
                    Anim(c + "Animation", holder.gameObject);
                }
            }
            line.letterHolders.Add(holder.gameObject);
        }
        return line;
    }

    static GameObject LetterTemplate(GameObject parent, PuzzleManager puzzle)
    {
        var letter = Obj("Letter", parent, false);
        // The template's Button calls LetterClicked on its own LetterButton, which points back at
        // the puzzle manager.
        var button = letter.AddComponent<LetterButton>();
        button.puzzle = puzzle;
        button.text = Label("Text", letter);
        button.optionText = Label("OptionText", letter);
        letter.AddComponent<Button>().onClick.AddListener(button.LetterClicked);
        return letter;
    }

    static GameObject LevelButtonTemplate(GameObject parent)
    {
        var template = Obj("LevelButton", parent, false);
        // The level button template is sized 500 by 150.
        Rect(template, 500, 150);
        var level = template.AddComponent<LevelButton>();
        level.NameDisplay = Label("Name", template);
        level.ProgressDisplay = Label("Progress", template);
        level.BackgroundLocked = Img("BackgroundLocked", template);
        level.BackgroundUnlocked = Img("BackgroundUnlocked", template);
        level.BackgroundCompleted = Img("BackgroundCompleted", template);
        level.PlayLocked = Img("PlayLocked", template);
        level.PlayUnlocked = Img("PlayUnlocked", template);
        // Clicking the card itself calls StartLevel with true, through a listener stored together
        // with its argument.
        template.AddComponent<Button>().onClick.AddPersistentListener<bool>(level.StartLevel, true);
        // The locked and unlocked recipe buttons both call ShowRecipe, and each gets an Image.
        level.RecipeLocked = Btn("RecipeLocked", template, level.ShowRecipe).gameObject;
        level.RecipeLocked.AddComponent<Image>();
        level.RecipeUnlocked = Btn("RecipeUnlocked", template, level.ShowRecipe).gameObject;
        level.RecipeUnlocked.AddComponent<Image>();
        // A hidden recipe animation with a one-second clip.
        level.RecipeAnimation = Anim("RecipeAnimation", template, 1f);
        return template;
    }

    /// <summary>The windows over everything: shop, recipe display, tutorial popups, message panel.</summary>
    static void Windows(GameObject hudObject, TTHudManager hud, PuzzleManager puzzle)
    {
        var shopObject = Obj("Shop", hudObject, false);
        var shop = shopObject.AddComponent<ShopDisplay>();
        foreach (var pack in new[] { "Coins1", "Coins2", "Coins3" })
        {
            // Each pack button gets its listener only after CoinPurchaseButton exists, since
            // RequestPurchase belongs to that component.
            var packButton = Btn(pack, shopObject, null);
            var coins = packButton.gameObject.AddComponent<CoinPurchaseButton>();
            coins.ItemName = pack;
            coins.CoinDisplay = Label("Coins", packButton.gameObject);
            coins.CostDisplay = Label("Price", packButton.gameObject);
            // The Unavailable label starts hidden; the no-ads badge is shown.
            coins.InvalidOperationDisplay = Label("Unavailable", packButton.gameObject, "Unavailable", false);
            coins.NoAds = Img("NoAdsBadge", packButton.gameObject);
            packButton.onClick.AddListener(coins.RequestPurchase);
        }
        shop.NoAdsButton = Btn("NoAdsButton", shopObject, shop.RequestNoAds);
        // NoAdsShopButton shares the object of the shop's no-ads button, whose click goes to the
        // shop's RequestNoAds.
        var noAds = shop.NoAdsButton.gameObject.AddComponent<NoAdsShopButton>();
        noAds.CostDisplay = Label("Price", shop.NoAdsButton.gameObject);
        noAds.InvalidOperationDisplay = Label("Unavailable", shop.NoAdsButton.gameObject, "Unavailable", false);
        shop.UnlockRecipeButton = Btn("AllRecipesButton", shopObject, shop.RequestAllRecipes);
        shop.UnlockRecipeCostDisplay = Label("Price", shop.UnlockRecipeButton.gameObject);
        Btn("CloseButton", shopObject, shop.Hide);
        // The shop opener lives in the menu HUD, while the shop itself hangs hidden under the HUD
        // root.
        Btn("ShopButton", hud.menuHud, shop.ShopButtonClicked);

        var recipeObject = Obj("RecipeDisplay", hudObject, false);
        // The recipe display is its own window and also the puzzle manager's recipeDisplay.
        var recipe = puzzle.recipeDisplay = recipeObject.AddComponent<RecipeDisplay>();
        recipe.NameDisplay = Label("Name", recipeObject);
        recipe.BodyDisplay = Label("Body", recipeObject);
        recipe.ImageDisplay = Img("Image", recipeObject).GetComponent<Image>();
        Btn("ShareButton", recipeObject, recipe.ShareButtonClicked);
        Btn("CloseButton", recipeObject, recipe.CloseButtonClicked);

        // The tutorial root is shown with its two popups hidden; each popup's OkButton calls a
        // different handler.
        var tutorial = Obj("Tutorial", hudObject).AddComponent<TutorialUI>();
        tutorial.FirstPopup = Obj("TutorialPopup1", tutorial.gameObject, false);
        Label("Text", tutorial.FirstPopup, "Tap letters to spell the word that ends the left word and starts the right one.");
        Btn("OkButton", tutorial.FirstPopup, tutorial.HideFirstTutorial);
        tutorial.SecondPopup = Obj("TutorialPopup2", tutorial.gameObject, false);
        Label("Text", tutorial.SecondPopup, "Stuck? Tap the hint button.");
        Btn("OkButton", tutorial.SecondPopup, tutorial.CloseSecondPopup);

        var messages = Obj("Messages", hudObject).AddComponent<MessagePanel>();
        // The message panel starts hidden, with its text and close button inside.
        messages.Panel = Obj("MessagePanel", messages.gameObject, false);
        messages.MessageText = Label("Text", messages.Panel);
        messages.CloseButton = Btn("CloseButton", messages.Panel, messages.CloseButtonClicked).gameObject;
    }

    static void BuildPsdkTest()
    {
        // The PSDK test scene: one root carrying PSDKTest, with three buttons wired to its
        // requests.
        var test = Obj("PSDKTest", null).AddComponent<PSDKTest>();
        Btn("MoreAppsButton", test.gameObject, test.RequestMoreApps);
        Btn("RateUsButton", test.gameObject, test.RequestRating);
        Btn("SceneSwitchButton", test.gameObject, test.RequestSceneSwitch);
    }

    static void BuildTweenDemo()
    {
        // The tween demo: a sprite object named Sphere1, with TestingRigidbodyCS on a separate
        // root.
        Obj("Sphere1", null).AddComponent<SpriteRenderer>();
        Obj("Tweens", null).AddComponent<TestingRigidbodyCS>();
    }
}
