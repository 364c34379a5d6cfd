/*
 * Runs the menu and in-game HUD of a word-puzzle game as a scene singleton. Awake stores the
 * instance in a static field, reads sound settings and finds child displays. Start builds one
 * level button per level that has a recipe, then either resumes a saved level or plays menu music.
 * Once the PSDK reports ready, WaitForPSDK subscribes handlers for adverts, rewarded videos,
 * music, session and shop events, and OnDestroy removes them again, using flags that record which
 * groups were added. The run lifecycle overrides switch between the menu and game HUDs and keep
 * the static menu state. Restarts go through a flag that a coroutine polls before it reloads scene
 * 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using LanmeZa;

using ObroVik.Data;
using ObroVik.PSDKSupport;
using ObroVik.ScriptableData;
using ObroVik.WordSandwich.Components;
using ObroVik.WordSandwich.Data;
using ObroVik.WordSandwich.Utilities;

using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ObroVik {
   public class TTHudManager : TTBehaviour {
      /// <summary>
      /// Set in Awake and read by every static member below, so those members need an Awake to have
      /// run first.
      /// </summary>
      private static TTHudManager _instance;

      /// <summary>
      /// Makes WaitForPSDK add the shop subscriptions at most once, and tells OnDestroy whether
      /// there are shop handlers to remove.
      /// </summary>
      private bool isShopRegistered;
      /// <summary>
      /// Re-runs the recipe unlock check after any successful purchase, so purchased recipes unlock
      /// without waiting for a restore or a restart.
      /// </summary>
      private void Shop_PurchaseSucceeded(object sender, PurchaseArgs e) {
         CheckRecipeUnlock();
      }
      void Shop_RestoreRequested(object sender, EventArgs e) {
         MessagePanel.Show("Accessing Store...", false);
      }

      /// <summary>
      /// MusicToggleChanged and SoundToggleChanged play the button sound only while this is true.
      /// Awake keeps it false while it sets the toggles, so those settings make no click.
      /// </summary>
      public bool AllowToggleSounds { get; private set; }

      public GameObject ParticlesPrefab;

      public GameObject menuHud;
      public GameObject gameHud;
      public GameObject settingsDialog;
      public GameObject debugDialog;
      public GameObject mainPanel;

      public GameObject menuBG;
      public GameObject gameBG;

      public GameObject soundToggle;
      public GameObject musicToggle;

      public Text menuCurrencyText;
      public Text gameCurrencyText;

      public GameObject settingsMask;

      public PuzzleManager puzzleManager;

      public Text totalSolvedText;
      public RectTransform solvedBar;

      public GameObject iosShareImage;
      public GameObject googleShareImage;

      public GameObject googleSettingsButton2;
      public GameObject iosSettingsButtons2;

      public GameObject levelButtonPrefab;
      public GameObject playButtonsPanel;
      public NetworkCheck NetworkCheck { get; private set; }

      public ShopDisplay Shop { get; private set; }
      public RecipeDisplay RecipeDisplay { get; private set; }

      public GameObject MoreAppsButton { get; private set; }

      public Button solveButton;
      public Button addCoinsButton;

      #region Menus
      /// <summary>
      /// Static, so code without a reference to the HUD can read it. The run callbacks and
      /// MainToGame methods below move it between Main, InRun, GameOver and MainToGame.
      /// </summary>
      public static MenuState state { get; private set; }
      public static bool IsMenuMain {
          get { return state == MenuState.Main; }
      }
      public static bool IsMenuGameover {
          get { return state == MenuState.GameOver; }
      }
      #endregion

      public Color BoughtLetterColor;
      public Color NormalLetterColor;

      #region Logic
      /// <summary>
      /// Filled in Start in the order of levelsManager.Levels. Levels without a named recipe get no
      /// entry, so a lookup by LevelRef.Id can return null for them.
      /// </summary>
      public static List<LevelButton> LevelList {
         get;
         private set;
      }
      #endregion

      #region Sound
      public GameObject TouchBlock;
      public GameObject SoundOn;
      public GameObject SoundOff;
      public GameObject MusicOn;
      public GameObject MusicOff;
      public TTAudioManager AudioManager {
         get { return audioManager; }
      }

      /// <summary>
      /// Static shortcut that plays a sound through the live instance.
      /// </summary>
      public static void PlaySoundEffect(string sound_id) {
         _instance.PlaySound(sound_id);
      }
      #endregion

      public GameObject LogoAnimation;

      private bool isNewSession;
      public GameObject NoConnectionPanel;
      public bool AllowConnectionPopupInEditor;


      /// <summary>
      /// Returns true only when it has shown the panel, and callers treat true as a reason to
      /// abandon their action. Without an assigned panel it returns false. Any network status other
      /// than Connected counts as offline, and the shown panel is pushed onto WindowStack.
      /// </summary>
      public static bool ShowNoConnectionPopup() {
         GameObject panel = _instance.NoConnectionPanel;
         if(panel == null) {
            return false;
         }
         if(_instance.NetworkCheck.Status == NetworkStatus.Connected) {
            return false;
         }
         panel.SetActive(true);
         global::WordSandwich.Utilities.WindowStack.Add(panel);
         return true;
      }

      public static void ActivateLogoAnimation(bool activate) {
         if (_instance.LogoAnimation == null) {
            return;
         }
         _instance.LogoAnimation.SetActive(activate);
      }

      /// <summary>
      /// Only makes the two shop buttons non-interactive. Shop must already have been found in
      /// Awake.
      /// </summary>
      public static void DisableRecipeUnlockAndNoAds() {
         _instance.Shop.UnlockRecipeButton.interactable = false;
         _instance.Shop.NoAdsButton.interactable = false;
      }

      /// <summary>
      /// Read in OnRunExit. ShowPendingRecipeAnimation animates that level's button and then sets
      /// this back to null.
      /// </summary>
      public static GameLevel PendingRecipeUnlock = null;

      /// <summary>
      /// Records what a requested rewarded video is for, and the Viewed and Failed handlers read
      /// it. The click handlers set it before the readiness check, so it changes even when no video
      /// ends up requested.
      /// </summary>
      private RVType rvReason;

      /// <summary>
      /// Reset to zero in OnRunEnter and compared with flowData.allowedRevives in OnRunLose.
      /// </summary>
      private int usedRevivesInRun;

      #region Currency and Score
      public static int CoinBalance {
         get { return _instance.HowMuchCurrnecy(); }
      }

      /// <summary>
      /// Set from UseCurrency. The HUD subscribes to currency updates only when this is true.
      /// </summary>
      private bool showCurrency;

      private float mainBottomY;
      private float scorePanelX;
      #endregion

      public override void Awake() {
         Debug.Log("HUD Manager::Waking Up");
         base.Awake();

        // Awake's order matters: the sound flag goes false first, then the instance and state are
        // set before any helper can reach them, then the child lookups, and only then the
        // initializers that use them.
        AllowToggleSounds = false;

        _instance = this;

		   state = MenuState.Main;
         restartRequested = false;

         soundToggle.GetComponent<Toggle>().isOn = TTUserSettings.SfxOn;

         Shop = GetComponentInChildren<ShopDisplay>(true);
         RecipeDisplay = GetComponentInChildren<RecipeDisplay>(true);
         // Throws if mainPanel has no Button named MoreAppsButton, because FirstOrDefault returns
         // null before .gameObject is read. Inactive buttons are searched as well.
         MoreAppsButton = mainPanel.GetComponentsInChildren<Button>(true).Where(element => element.name == "MoreAppsButton").FirstOrDefault().gameObject;

         // Lives on its own new GameObject. Update reads its Status every frame, and
         // ShowNoConnectionPopup reads it before each online action.
         NetworkCheck = new GameObject("Network-Check").AddComponent<NetworkCheck>().Initialize();

         // Stays active until WaitForPSDK or HandleResumeRequested deactivates it.
         TouchBlock.SetActive(true);
         PSDKWrapper.CreateInstance();
         SetSettingToggles();
         InitializeCurrencyAndScore();
         InitializeButtonsPerPlatform();
         InitializeOneTimeHint();

         // Runs for the life of the HUD and polls restartRequested once per frame.
         StartCoroutine(HandleRestartRequested());

         AllowToggleSounds = true;

         // A non-null value tells OnDestroy that at least the Ready handler was attached.
         subscribedPSDK = PSDK;
         PSDK.Ready += new EventHandler(PSDK_Ready);
      }

      void PSDK_Ready(object sender, EventArgs e) {
         Debug.LogWarning("=========last resume state: " + PSDK.lastResumeState);
         // The ShowChartBoost advert is shown here only when the PSDK reports that the last resume
         // began a new session.
         if(PSDK.lastResumeState == AppLifeCycleResumeState.ALCRS_NEW_SESSION) {
            PSDK.AdvertDisplay.ShowChartBoost();
         }
      }

      public void Start() {
         Debug.Log("Start::HUD Manager");
         // Fills both currency texts before any currency event has arrived.
         OnCurrencyUpdated();

         menuHud.SetActive(true);
         gameHud.SetActive(false);

         // Captures the bar's full width once. UpdateMainTotalSolved scales sizeDelta.x against
         // this value, so the bar must be laid out at full width when Start runs.
         _solvedBarMax = solvedBar.rect.width;

         LevelList = new List<LevelButton>();
         foreach(var level in levelsManager.Levels) {
            if (level.Recipe == null || string.IsNullOrEmpty(level.Recipe.Name)) {
               Debug.LogWarningFormat("Warning::level exists but missing recipe! [{0}]", level.Id);
               continue;
            }

            // Recipe state is initialized only for levels that get a button.
            ManageRecipeState.Initialize(level.Recipe);
            GameObject levelButton = (GameObject)GameObject.Instantiate(levelButtonPrefab, Vector3.zero, Quaternion.identity);
            levelButton.SetActive(true);
            // SetParent keeps the world transform by default, so the local scale is reset to one
            // after parenting to keep the prefab's size inside the panel.
            levelButton.transform.SetParent(playButtonsPanel.transform);
            levelButton.transform.localScale = Vector3.one;

            var levelButtonComponent = levelButton.GetComponent<LevelButton>();
            levelButtonComponent.Initialize(level);
            // A click on a locked recipe opens the shop, and a newly unlocked level scrolls the
            // panel to its button.
            levelButtonComponent.LockedRecipeRequested += new EventHandler(HandleLockedRecipeClicked);
            levelButtonComponent.LevelRef.Unlocked += new EventHandler(HandleLevelUnlocked);

            LevelList.Add(levelButton.GetComponent<LevelButton>());
         }

         UpdateMainTotalSolved();

         StartCoroutine(WaitForPSDK());
         StartCoroutine(EndInitialization());
      }

      public void Update() {
         MoreAppsButton.SetActive(NetworkCheck.Status == NetworkStatus.Connected);
      }

      /// <summary>
      /// Scrolls the play panel so the unlocked button comes into view. For example, a button at y
      /// = -600 gives an offset of 600 - 456 = 144, so the panel is anchored at y 144, while any
      /// button within 456 of the top gives 0. A level without a button makes level_button null,
      /// and the next line then throws.
      /// </summary>
      void HandleLevelUnlocked(object sender, EventArgs args) {
         GameLevel level_ref = (GameLevel)sender;
         LevelButton level_button = LevelList.FirstOrDefault(element => element.LevelRef.Id == level_ref.Id);
         RectTransform level_rt = level_button.GetComponent<RectTransform>();

         Vector2 level_pos = level_rt.anchoredPosition;
         float offset = Mathf.Abs(level_pos.y);
         offset = offset < 456 ? 0 : offset - 456;

         RectTransform play_rt = playButtonsPanel.GetComponent<RectTransform>();
         play_rt.anchoredPosition = new Vector3(0, offset, 0);
      }

      void HandleLockedRecipeClicked(object sender, EventArgs args) {
         Shop.Show();
         PSDK.Analytics.LogRecipePackClick("recipe_menu_locked_recipe_click");
      }

      void InitializeOneTimeHint() {
         // Creates the key with 0 only on first launch and keeps any value already stored.
         if (!PlayerPrefs.HasKey("OneTimeHint")) {
            PlayerPrefs.SetInt("OneTimeHint", 0);
         }
      }

      IEnumerator EndInitialization() {
         PsdkUtils.NativeLog("HUD Manager::Ending Initialization");
         // Waits one frame before a saved level is started, so the level buttons created in Start
         // have had their first frame.
         yield return null;

         bool in_level = false;
         if(PlayerPrefs.HasKey("LevelId")) {
            int level_id = PlayerPrefs.GetInt("LevelId");
            // A stored -1 means no level is in progress. Any other id restarts that level, and
            // First throws if no button has that id.
            if (level_id != -1) {
               LevelList.First(element => element.LevelRef.Id == level_id).StartLevel(false);
               in_level = true;
            }
         }

         if (!in_level) {
            audioManager.PlayMusic("Menu");
         }

         PsdkUtils.NativeLog("HUD Manager::Sending AppIsReady");
         // Sent only after the saved-level decision, so the app reports ready with the right
         // screen chosen.
         Core.Singleton<PSDKWrapper>.Instance.Manager.AppIsReady();
      }

      private float _solvedBarMax;
      public void UpdateMainTotalSolved() {
         // Assumes ten solvable items per level. For example, 20 levels give a total of 200, and
         // 50 solved fill 0.25 of _solvedBarMax. With no levels the division is 0/0 and the ratio
         // is NaN.
         int i_total = levelsManager.Levels.Count * 10;
         int i_solved = levelsManager.TotalSolved;
         totalSolvedText.text = string.Format("{0}/{1}", i_solved, i_total);
         float fillRatio = (float)i_solved / i_total;
         Vector2 solved_size = solvedBar.sizeDelta;
         solved_size[0] = fillRatio * _solvedBarMax;
         solvedBar.sizeDelta = solved_size;
      }

      IEnumerator WaitForPSDK() {
         PsdkUtils.NativeLog("HUD Manager::Waiting for PSDK Ready");
         // Polls once per frame, then yields one more frame before subscribing.
         while(!PSDK.IsReady) {
            yield return null;
         }

         yield return null;
         PsdkUtils.NativeLog("HUD Manager::Handling PSDK Ready");
         RecipeUnlock.Initialize();

         PSDK.UpdateMusicStateRequested += new EventHandler<SwitchEventArgs>(HandleMusicStateChangeRequest);
         PSDK.RVDisplay.Viewed += new EventHandler(HandleRewardedVideoWatched);
         PSDK.RVDisplay.Failed += new EventHandler(HandleRewardedVideoFailed);
         PSDK.NewSessionRequested += new EventHandler(HandleNewSessionRequested);
         PSDK.ResumeRequested += new EventHandler(HandleResumeRequested);
         PSDK.RestartRequested += HandleRestartEvent;

         PSDK.AdvertDisplay.InterstitialRequested += PauseGoldTimer;
         PSDK.AdvertDisplay.InterstitialClosed += ResumeGoldTimer;
         PSDK.AdvertDisplay.ChartBoostRequested += PauseGoldTimer;
         PSDK.AdvertDisplay.ChartBoostClosed += ResumeGoldTimer;
         PSDK.AdvertDisplay.AdvertClosed += HandleAdvertClosed;
         // Set once the handlers above exist, so OnDestroy knows to remove this whole group.
         psdkHandlersAdded = true;
         PSDK.AdvertDisplay.ShowChartBoost();

         // Registers the two predicates below with BannerSpace before showing it. They return true
         // in the main menu and during a run of the level with Id 0.
         PSDK.BannerSpace.AddCancel(CancelInMainMenu);
         PSDK.BannerSpace.AddCancel(CancelInFirstWorld);
         PSDK.BannerSpace.Show();

         TouchBlock.SetActive(false);

         // If the shop is null here, no shop handlers are added and isShopRegistered stays false.
         if (PSDK.Shop != null && !isShopRegistered) {
            isShopRegistered = true;
            PSDK.Shop.RestoreSucceeded += new EventHandler(RestoreSuccess);
            PSDK.Shop.RestoreFailed += new EventHandler(Shop_RestoreFailed);
            PSDK.Shop.RestoreRequested += new EventHandler(Shop_RestoreRequested);
            PSDK.Shop.PurchaseSucceeded += new EventHandler<PurchaseArgs>(Shop_PurchaseSucceeded);
         }

         // Applies purchases that already exist as soon as the PSDK is ready.
         CheckNoAds();
         CheckRecipeUnlock();
      }

      void HandleRestartEvent(object sender, EventArgs args) {
         // Only sets the flag. The HandleRestartRequested coroutine notices it on its next frame
         // and reloads the scene outside this PSDK callback.
         restartRequested = true;
      }

      void PauseGoldTimer(object sender, EventArgs args) {
         // Interstitial and ShowChartBoost adverts pause the gold timer when requested, and
         // ResumeGoldTimer restarts it when they close.
         puzzleManager.GoldTimer.Pause(true);
      }

      void ResumeGoldTimer(object sender, EventArgs args) {
         puzzleManager.GoldTimer.Pause(false);
      }

      void HandleAdvertClosed(object sender, AdvertArgs args) {
         // Each advert close gives the daily bonus dialog a chance to open.
         AttemptDailyBonus();
      }

      private void AttemptDailyBonus() {
         // The dialog opens only when CheckDailyBonusAvailable allows it. It is pushed onto
         // WindowStack, and the logo animation is hidden behind it.
         if (!CheckDailyBonusAvailable.Perform()) {
            return;
         }
         puzzleManager.dailyBonusDialog.SetActive(true);
         global::WordSandwich.Utilities.WindowStack.Add(puzzleManager.dailyBonusDialog);
         ActivateLogoAnimation(false);
      }

      void HandleMusicStateChangeRequest(object sender, SwitchEventArgs args) {
         PsdkUtils.NativeLog("HUD Manager::Music State::" + args.State);
         switch (args.State) {
            case SwitchState.Off:
               audioManager.PauseMusic();
               break;
            case SwitchState.On:
               audioManager.ResumeMusic();
               break;
            default:
               // Any state other than On or Off throws.
               throw new NotImplementedException("unknown music state requested");
         }
      }

      private void CheckNoAds() {
         if (PSDK.Shop.AdsDisabled) {
            WordSandwich.Utilities.DisableAds.Perform();
         }
      }

      bool CancelInFirstWorld() {
         if (state != MenuState.InRun) {
            return false;
         }
         // Only during a run, and only for the level whose Id is 0.
         return puzzleManager.Level.Id == 0;
      }

      bool CancelInMainMenu() {
         return IsMenuMain;
      }

      void InitializeDebugButtons() {
         // Shows the solve button only in debug builds.
         solveButton.gameObject.SetActive(Debug.isDebugBuild);
      }

      void InitializeCurrencyAndScore() {
         showCurrency = UseCurrency();
         if(showCurrency) {
            // The subscription is removed again by both restart paths before the scene reloads.
            TTCurrencyManager.OnCurrencyUpdated += new Action(OnCurrencyUpdated);
         }
      }

      Button _restorePurachasesButton;
      void InitializeButtonsPerPlatform() {
         var buttons = settingsDialog.GetComponentsInChildren<Button>();
         _restorePurachasesButton = buttons.FirstOrDefault(element => element.name == "RestorePurchases");
         _restorePurachasesButton.gameObject.SetActive(Application.platform != RuntimePlatform.Android);
         // Every platform other than iPhone, the editor included, gets the Google share image and
         // settings buttons.
         bool ios = Application.platform == RuntimePlatform.IPhonePlayer;
         iosShareImage.SetActive(ios);
         googleShareImage.SetActive(!ios);

         googleSettingsButton2.SetActive(!ios);
         iosSettingsButtons2.SetActive(ios);
      }

      /// <summary>
      /// Sets each toggle and its on and off icons from the stored settings, with exactly one icon
      /// of each pair active.
      /// </summary>
      void SetSettingToggles() {
         bool sound = TTUserSettings.SfxOn;
         soundToggle.GetComponent<Toggle>().isOn = sound;
         SoundOn.SetActive(sound);
         SoundOff.SetActive(!sound);

         bool music = TTUserSettings.MusicOn;
         musicToggle.GetComponent<Toggle>().isOn = music;
         MusicOn.SetActive(music);
         MusicOff.SetActive(!music);
      }

      public override void OnRunEnter() {
         PsdkUtils.NativeLog("HUD ManagerRun Enter");
         menuHud.SetActive(false);
         gameHud.SetActive(true);
         // Starts scoring and resets the revive count as the game HUD replaces the menu.
         scoreManager.StartGame();
         usedRevivesInRun = 0;
		   state = MenuState.InRun;
      }

      public override void OnRunStart() {
      }

      public override void OnRunExit() {
         PsdkUtils.NativeLog("HUD Manager::Run Exit");
		   // GameOver is replaced by Main within this method, so code outside it only sees Main
		   // once the exit is done.
		   state = MenuState.GameOver;
         gameHud.SetActive(false);
         scoreManager.EndGame();
         audioManager.PlayMusic("Menu");
         state = MenuState.Main;
         menuHud.SetActive(true);
         // UpdateMainTotalSolved, called below, rewrites this text in solved/total form.
         totalSolvedText.text = levelsManager.TotalSolved.ToString();
         menuBG.SetActive(true);
         UpdateMainTotalSolved();
         PSDK.BannerSpace.Hide();

         // The recipe animation runs only when a recipe unlock is pending.
         if (PendingRecipeUnlock == null) {
            return;
         }
         PsdkUtils.NativeLog("HUD Manager::Pending Recipe::" + PendingRecipeUnlock.Recipe.Name);
         StartCoroutine(ShowPendingRecipeAnimation());
      }

      IEnumerator ShowPendingRecipeAnimation() {
         // Waits while the PSDK is ready and an advert is showing. If the PSDK is not ready, it
         // does not wait at all.
         while (PSDK.CheckReady() && PSDK.AdvertDisplay.Showing != AdvertType.None) {
            yield return null;
         }

         PsdkUtils.NativeLog("HUD Manager::Animating Recipe::" + PendingRecipeUnlock.Recipe.Name);
         LevelButton level_button = LevelList.FirstOrDefault(element => element.LevelRef.Id == PendingRecipeUnlock.Id);
         // Plays the first clip of the button's animator for its full length, then swaps back to
         // the static unlocked image. Buttons without an animation skip straight to clearing the
         // pending unlock.
         if (level_button.RecipeAnimation != null) {
            level_button.RecipeUnlocked.SetActive(false);
            level_button.RecipeAnimation.SetActive(true);
            AnimationClip animation = level_button.RecipeAnimation.GetComponent<Animator>().runtimeAnimatorController.animationClips[0];
            yield return new WaitForSeconds(animation.length);
            level_button.RecipeUnlocked.SetActive(true);
            level_button.RecipeAnimation.SetActive(false);
         }

         PendingRecipeUnlock = null;
      }

      public override void OnRunEnd() {
      }

      public override void OnRunPause() {
      }

      public override void OnRunResume() {
      }

      public override void OnRunContinue() {
      }

      public override void OnRunLose() {
         scoreManager.EndGame();
         // A revive is granted while fewer than flowData.allowedRevives have been used and the
         // score passes IsAboveReviveThreshold. In that case the counter rises and the run is not
         // exited, and otherwise the run ends.
         if (usedRevivesInRun < flowData.allowedRevives && scoreManager.IsAboveReviveThreshold(10, 0.5f)) {
            usedRevivesInRun++;
         }
         else {
            gameFlow.ExitRun();
         }
      }

      public override void OnRunStartSwitchLevel() {
      }

      public override void OnRunEndSwitchLevel() {
      }

      #region Currency and Score
      public void OnCurrencyUpdated() {
         // Both texts show the same balance from HowMuchCurrnecy.
         menuCurrencyText.text = HowMuchCurrnecy().ToString();
         gameCurrencyText.text = HowMuchCurrnecy().ToString();
      }
      #endregion

      #region UI callbacks
      public void PlayButtonClicked() {
         Debug.Log("Clicked::Play Button");
         // Starts a run only from the main menu state.
         if (IsMenuMain) {
            gameFlow.EnterRun();
         }
      }

      public void HomeButtonClicked() {
         Debug.Log("HUD Manager::Clicked::Back");
         PlaySound("general_button");
         SwitchToMainMenu();
      }

      public void SwitchToMainMenu() {
         // The back-to-menu advert needs a ready PSDK, but the duration log below reads the
         // current puzzle, so a level must be loaded. The timer is stopped before ExitRun fires
         // the run exit callbacks.
         if (PSDK.CheckReady()) {
            PSDK.AdvertDisplay.ShowBackToMainMenu();
         }
         PSDK.Analytics.LogLevelDuration(puzzleManager.Level.CurrentPuzzle.Type);
         puzzleManager.GoldTimer.Stop();
         menuBG.SetActive(true);
         gameFlow.ExitRun();
      }

      public void DebugButtonClicked() {
         // Debug handlers: this one writes a fixed TotalSolved value, and the ones below force a
         // loss, a level switch, or currency and score changes.
         TTPlayerPrefs.SetInt("TotalSolved", 555);
      }

      public void DebugLoseGameClicked() {
         gameFlow.LoseRun();
      }

      public void DebugWinGameClicked() {
         gameFlow.StartSwitchLevel();
      }

      public void DebugEarnButtonClicked() {
         EarnCurrency(200);
      }

      public void DebugPayButtonClicked() {
         PayCurrency(100);
      }

      public void DebugGiveScoreButtonClicked() {
         GiveScore(1);
      }

      public void WatchRVForLetterButtonClicked() {
         if (ShowNoConnectionPopup()) {
            return;
         }
         // The connection check comes first, then the reason is recorded, and the video is
         // requested only when the PSDK is ready.
         rvReason = RVType.RevealLetter;
         if (!PSDK.CheckReady()) {
            return;
         }
         // The word combination is taken before the request, and both analytics events log it.
         string word = puzzleManager.Level.CurrentPuzzle.GetWordCombination();
         PSDK.RVDisplay.RequestVideo();
         PSDK.Analytics.LogHintLetterRVClick(word);
         PSDK.Analytics.LogHintMenuClick("letter_rv", word);
      }

      public void WatchRVForCoinsButtonClicked() {
         if (ShowNoConnectionPopup()) {
            return;
         }
         rvReason = RVType.ExtraCoins;
         if (!PSDK.CheckReady()) {
            return;
         }
         PSDK.RVDisplay.RequestVideo();
      }

      void HandleRewardedVideoWatched(object sender, EventArgs args) {
         PsdkUtils.NativeLog("HUD Manager::Rewarded Video Watched::" + rvReason);
         // The reward depends only on rvReason as it stood when the video was last requested.
         if (rvReason == RVType.RevealLetter) {
            puzzleManager.BuyLetterWithRV();
         }

         if (rvReason == RVType.ExtraCoins) {
            EarnCurrency(hudData.gameoverRvCoinReward);
         }
      }

      void HandleRewardedVideoFailed(object sender, EventArgs args) {
         PsdkUtils.NativeLog("HUD Manager::Rewarded Video Failed::" + rvReason);
         // Only letter purchases are rolled back. A failed coin video changes nothing.
         if (rvReason == RVType.RevealLetter) {
            puzzleManager.CancelLetterPurchase();
         }
      }

      void HandleResumeRequested(object sender, EventArgs args) {
         PsdkUtils.NativeLog("Hud Manager::Resume Requested");
         TouchBlock.SetActive(false);
      }

      void HandleNewSessionRequested(object sender, EventArgs args) {
         PsdkUtils.NativeLog("Hud Manager::New Session Requested");
         isNewSession = true;
      }

      public void RestartTestButtonClicked() {
         PsdkUtils.NativeLog("Hud Manager::Restart Requested");
         // Same teardown as HandleRestartRequested, but it loads scene 0 at once instead of
         // waiting a frame.
         initializedReferences = false;
         TTCurrencyManager.OnCurrencyUpdated -= OnCurrencyUpdated;
         SceneManager.LoadScene(0);
      }

      /// <summary>
      /// Set by the PSDK restart event and polled by HandleRestartRequested.
      /// </summary>
      private bool restartRequested;
      /// <summary>
      /// Set once WaitForPSDK has added its handlers, and checked by OnDestroy before it removes
      /// that group.
      /// </summary>
      private bool psdkHandlersAdded;
      private PSDKWrapper subscribedPSDK;

      /// <summary>
      /// The PSDK wrapper and its services outlive the scene, so a reloaded scene's HUD must not
      /// leave its handlers on them. At quit the wrapper may be destroyed first, and reading PSDK
      /// would then make a new one.
      /// </summary>
      public override void OnDestroy() {
         base.OnDestroy();
         if (subscribedPSDK == null) {
            return;
         }
         PSDK.Ready -= PSDK_Ready;
         if (!psdkHandlersAdded) {
            return;
         }
         PSDK.UpdateMusicStateRequested -= HandleMusicStateChangeRequest;
         PSDK.RVDisplay.Viewed -= HandleRewardedVideoWatched;
         PSDK.RVDisplay.Failed -= HandleRewardedVideoFailed;
         PSDK.NewSessionRequested -= HandleNewSessionRequested;
         PSDK.ResumeRequested -= HandleResumeRequested;
         PSDK.RestartRequested -= HandleRestartEvent;
         PSDK.AdvertDisplay.InterstitialRequested -= PauseGoldTimer;
         PSDK.AdvertDisplay.InterstitialClosed -= ResumeGoldTimer;
         PSDK.AdvertDisplay.ChartBoostRequested -= PauseGoldTimer;
         PSDK.AdvertDisplay.ChartBoostClosed -= ResumeGoldTimer;
         PSDK.AdvertDisplay.AdvertClosed -= HandleAdvertClosed;
         PSDK.BannerSpace.RemoveCancel(CancelInMainMenu);
         PSDK.BannerSpace.RemoveCancel(CancelInFirstWorld);
         if (isShopRegistered) {
            PSDK.Shop.RestoreSucceeded -= RestoreSuccess;
            PSDK.Shop.RestoreFailed -= Shop_RestoreFailed;
            PSDK.Shop.RestoreRequested -= Shop_RestoreRequested;
            PSDK.Shop.PurchaseSucceeded -= Shop_PurchaseSucceeded;
         }
      }

      IEnumerator HandleRestartRequested() {
         while (!restartRequested) {
            yield return null;
         }
         PsdkUtils.NativeLog("Hud Manager::Restarting");
         initializedReferences = false;
         TTCurrencyManager.OnCurrencyUpdated -= OnCurrencyUpdated;
         // Waits one frame after the teardown before it loads scene 0.
         yield return null;
         SceneManager.LoadScene(0);
      }

      public void RestartButtonClicked() {
         // Starts a new run directly, with no check of the menu state.
         gameFlow.EnterRun();
      }

      public void ShareButtonClicked() {
         if (ShowNoConnectionPopup()) {
            return;
         }
         PsdkUtils.NativeLog("HUD Manager::Clicked::Share");
         // The share caption is built before the readiness check, and the screenshot is taken and
         // logged only when the PSDK is ready.
         ShareData share = ShareData.Load();
         ShareCaption caption = share.GeneratePuzzleCaption();
         if (!PSDK.CheckReady()) {
            return;
         }
         PSDK.Share.Screenshot(caption);
         PSDK.Analytics.LogLevelShare(puzzleManager.Puzzle.GetWordCombination());
      }

      public void MoreAppsClicked() {
         if (ShowNoConnectionPopup()) {
            return;
         }
         Debug.Log("HUD Manager::Clicked::More Apps");
         PlaySound("general_button");
         if (PSDK.CheckReady()) {
            PSDK.AdvertDisplay.ShowMoreApps();
         }
      }

      public void NoAdsRequested() {
         // Forwards to the shop only when there is a connection.
         if (!ShowNoConnectionPopup()) {
            Shop.RequestNoAds();
         }
      }

      public void RestorePurchasesButtonClicked() {
         if (ShowNoConnectionPopup()) {
            return;
         }
         PsdkUtils.NativeLog("HUD Manager::Clicked::Restore Purchases");
         PlaySound("general_button");
         if (!PSDK.CheckReady()) {
            return;
         }
         PSDK.Shop.Restore();
      }

      public void RateUsButtonClicked() {
         if (ShowNoConnectionPopup()) {
            return;
         }
         PsdkUtils.NativeLog("HUD Manager::Clicked::Rate Us");
         PlaySound("general_button");
         if (PSDK.CheckReady()) {
            PSDK.RateApp.Show();
         }
      }

      bool settingsDialogOpen = false;
      public void SettingsButtonClicked() {
         Debug.Log("HUD Manager::Clicked::Settings");
         PlaySound("general_button");

         // Each press flips the dialog. From closed, it pushes the dialog onto WindowStack, sets
         // the notepad alpha to 0, shows the dialog and mask, marks it open and hides the logo.
         // The next press pops the dialog if it is still stacked, restores alpha 1 and reverses
         // the rest. The gold timer is flipped from its own Paused value, not from
         // settingsDialogOpen.
         if (!settingsDialogOpen) {
            global::WordSandwich.Utilities.WindowStack.Add(settingsDialog);
         }
         else if(global::WordSandwich.Utilities.WindowStack.Contains(settingsDialog)){
            global::WordSandwich.Utilities.WindowStack.Pop(settingsDialog);
         }

          puzzleManager.GoldTimer.Pause(!puzzleManager.GoldTimer.Paused);
          puzzleManager.SetNotepadAnimatorAlpha(settingsDialogOpen ? 1 : 0);

          settingsDialog.SetActive(!settingsDialogOpen);
         settingsMask.SetActive(!settingsDialogOpen);
         settingsDialogOpen = !settingsDialogOpen;
         ActivateLogoAnimation(!settingsDialogOpen);
      }

      public void MusicToggleChanged(bool isChecked) {
         TTUserSettings.MusicOn = isChecked;
         Debug.Log("Sound turned " + (isChecked ? "on" : "off"));
         if (AllowToggleSounds) {
            PlaySound("general_button");
         }

         SetSettingToggles();
         // PlayMusic runs when music is switched on, or when the PSDK is not ready, and stops the
         // music itself when it is off. Only a switch-off with a ready PSDK is logged.
         if (!PSDK.CheckReady() || isChecked) {
            // In a run, the music category comes from the current level's recipe.
            var level_cat = IsInMenu() ? "Menu" : puzzleManager.Level.Recipe.Category;
            audioManager.PlayMusic(level_cat);
            return;
         }

         PSDK.Analytics.LogMusicSilence();
         audioManager.StopMusic();
      }

      public void SoundToggleChanged(bool isChecked) {
         TTUserSettings.SfxOn = isChecked;
         Debug.Log("Sound turned " + (isChecked ? "on" : "off"));
         if (AllowToggleSounds) {
            PlaySound("general_button");
         }

         SetSettingToggles();
      }
      #endregion

      void RestoreSuccess(object sender, EventArgs args) {
         // Greys out the restore button when it is visible, then applies the restored purchases.
         if(_restorePurachasesButton != null && _restorePurachasesButton.gameObject.activeInHierarchy) {
            _restorePurachasesButton.interactable = false;
         }

         CheckRecipeUnlock();
         CheckNoAds();
         // Reuses an open message panel, such as the one opened by Shop_RestoreRequested, instead
         // of opening a second one.
         if (MessagePanel.IsOpen) {
            MessagePanel.UpdateText("Purchases restored!", true);
         }
         else {
            MessagePanel.Show("Purchases restored!", true);
         }
      }

      private void CheckRecipeUnlock () {
         // Unlocks recipes only when the unlock purchase exists.
         if (!RecipeUnlock.HasBeenPurchased()) {
            return;
         }
         RecipeUnlock.UnlockRecipes();
      }

      void Shop_RestoreFailed(object sender, System.EventArgs e) {
         if (MessagePanel.IsOpen) {
            MessagePanel.UpdateText("Restored failed", true);
        }
        else {
            MessagePanel.Show("Restored failed", true);
        }
      }

      /// <summary>
      /// Restores normal time and marks the menu as moving into the game. MainToGameStep2 then sets
      /// InRun and enters the run.
      /// </summary>
      void MainToGame() {
          Time.timeScale = 1f;
          state = MenuState.MainToGame;
      }

      void MainToGameStep2() {
		   state = MenuState.InRun;
         gameFlow.EnterRun();
      }
   }
}
