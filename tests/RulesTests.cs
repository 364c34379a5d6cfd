// The game's own rules that play rests on: levels, costs and rewards, currency, score, the window stack,
// the run flow, the back key and the rewarded-hint limit.
using System;
using System.Collections.Generic;
using System.Linq;
using LanmeZa;
using ObroVik;
using ObroVik.WordSandwich.Data;
using UnityEngine;
using WordSandwich.Utilities;
using Xunit;

/// <summary>
/// Unit-level checks on the data and manager types, plus a few played scenes where a rule only
/// shows in play.
/// </summary>
public class RulesTests : GameTest
{
    /// <summary>
    /// The level list from GameData; index 0 is Club Sandwich and index 1 is Pancakes.
    /// </summary>
    static List<Level> Levels => GameData.Instance.LevelList;

    [Fact]
    public void GameLevel_UnlocksOnlyALockedLevelThatReachedItsCost()
    {
        // The first level can never be unlocked, even with 100 solved.
        Assert.False(new GameLevel(0, Levels[0]).CanBeUnlocked(100));
        var pancakes = new GameLevel(1, Levels[1]);
        Assert.Equal(LevelStateType.Locked, pancakes.State);
        Assert.False(pancakes.CanBeUnlocked(7));
        // Pancakes needs 8 solved puzzles: 7 is not enough.
        Assert.True(pancakes.CanBeUnlocked(8));
        int raised = 0;
        pancakes.Unlocked += (s, e) => raised++;
        // Unlock returns the level itself, raises Unlocked once and saves the state under
        // Level_1_State.
        Assert.Same(pancakes, pancakes.Unlock());
        Assert.Equal(1, raised);
        Assert.Equal((int)LevelStateType.Unlocked, PlayerPrefs.GetInt("Level_1_State"));
        Assert.False(pancakes.CanBeUnlocked(100));
        // A second unlock throws instead of raising the event again, and a new GameLevel reads the
        // saved Unlocked state.
        Assert.Throws<NotImplementedException>(() => pancakes.Unlock());
        Assert.Equal(LevelStateType.Unlocked, new GameLevel(1, Levels[1]).State);
    }

    [Fact]
    public void GameLevel_IncrementMovesCompletesOnceThenLoops()
    {
        PlayerPrefs.SetInt("Level_0_PuzzleIndex", 8);
        var level = new GameLevel(0, Levels[0]);
        int completed = 0, changed = 0;
        level.Completed += (s, e) => completed++;
        level.PuzzleIndexChanged += (s, e) => changed++;
        level.Invalidate();
        // From index 8 the move to 9 resets the gold spent and the bought letters; "----" has one
        // place per letter of CAKE, and the 16 board letters hold all of CAKE.
        Assert.Equal(PuzzleIncrementResult.Move_To_Next, level.IncrementPuzzleIndex());
        Assert.Equal(9, PlayerPrefs.GetInt("Level_0_PuzzleIndex"));
        Assert.Equal(0, PlayerPrefs.GetInt("Level_0_GoldSpent"));
        Assert.Equal("----", level.BoughtLetters);
        Assert.Equal(16, level.PuzzleLetters.Length);
        Assert.All("CAKE", c => Assert.Contains(c, level.PuzzleLetters));

        // Moving past the last puzzle (index 9) completes the level and wraps to 0.
        Assert.Equal(PuzzleIncrementResult.Move_To_Next_Level, level.IncrementPuzzleIndex());
        Assert.Equal(LevelStateType.Completed, level.State);
        Assert.Equal(0, level.PuzzleIndex);
        Assert.Equal(1, completed);
        for (int i = 1; i < 10; i++)
        {
            // Nine more moves reach index 9 again; the next is a Loop, and Completed is not raised
            // a second time.
            Assert.Equal(PuzzleIncrementResult.Move_To_Next, level.IncrementPuzzleIndex());
        }
        Assert.Equal(PuzzleIncrementResult.Loop, level.IncrementPuzzleIndex());
        Assert.Equal(1, completed);
        // PuzzleIndexChanged fired on every move: 1 + 1 + 9 + 1 = 12.
        Assert.Equal(12, changed);
    }

    [Fact]
    public void GameLevel_RevealedLettersSetHintCostsAndEliminationIsSaved()
    {
        var data = ScriptableObject.CreateInstance<ScriptableGeneralData>();
        // In BoughtLetters a dash is a hidden place, so "b-e--" has 2 revealed and 3 hidden.
        PlayerPrefs.SetString("Level_0_BoughtLetters", "b-e--");
        PlayerPrefs.SetString("Level_0_PuzzleLetters", "FLOWERABCDEFGHIJ");
        var level = new GameLevel(0, Levels[0]);
        Assert.Equal(2, level.RevealedLettersCount);
        Assert.Equal(3, level.HiddenLettersCount);
        // With 2 revealed the next letter costs 30, and the whole word 30.
        Assert.Equal(30, data.CalculateLetterCost(level));
        Assert.Equal(30, data.CalculateWordCost(level));
        Assert.False(level.HasEliminatedLetters);
        // Revealing place 3 writes that answer letter, W from FLOWER, into the string; the letter
        // cost rises to 40 and the word cost drops to 20.
        level.SetRevealed(3);
        Assert.Equal("b-eW-", PlayerPrefs.GetString("Level_0_BoughtLetters"));
        Assert.Equal(40, data.CalculateLetterCost(level));
        Assert.Equal(20, data.CalculateWordCost(level));

        PlayerPrefs.SetString("Level_0_BoughtLetters", "------");
        // A dash in PuzzleLetters marks a board letter removed by the clear hint; with none
        // revealed the letter costs 10, and the removals set HasEliminatedLetters.
        PlayerPrefs.SetString("Level_0_PuzzleLetters", "FLOWER-BCD-FGHIJ");
        level = new GameLevel(0, Levels[0]);
        Assert.Equal(10, data.CalculateLetterCost(level));
        Assert.Equal(30, data.CalculateWordCost(level));
        Assert.True(level.HasEliminatedLetters);
    }

    [Fact]
    public void GameLevel_ClearingLettersRemovesWrongOnesAndReturnsMisplacedOnes()
    {
        TutorialSeen();
        PlayerPrefs.SetInt("Level_0_PuzzleIndex", 2);
        StartGame();
        Open("Club Sandwich");
        // A letter outside B, A and L is tapped into the first place first, so Spell skips that
        // filled place and the "?" is never looked up on the board.
        var wrong = Letters("Blackboard1").Concat(Letters("Blackboard2")).First(l => !"BAL".Contains(l.optionText.text));
        Click(Commands.PathOf(wrong.gameObject));
        Spell("?AB");
        Click("GameHud/AddCoinsButton");
        Click("GameHud/HintButton");
        Click("HintDialog/ClearLettersButton");
        EngineHost.Run(0.5f);
        // Clearing keeps A, which is already in its right place, sends the misplaced B back, and
        // removes the wrong letter from the board for good.
        Assert.Equal(new[] { "A" }, Letters("Notepad").Select(l => l.text.text));
        Assert.False(wrong.gameObject.activeSelf);
        Assert.Equal(new[] { "B", "L", "L" }, Letters("Blackboard1").Concat(Letters("Blackboard2"))
            .Where(l => l.gameObject.activeSelf).Select(l => l.optionText.text).OrderBy(t => t));
        // 12 dashes: every board letter except the four of BALL is removed.
        Assert.Equal(12, PlayerPrefs.GetString("Level_0_PuzzleLetters").Count(c => c == '-'));
        Spell("BALL");
        Assert.True(Shown("SolvedDialog"));
    }

    [Fact]
    public void GeneralData_RewardsAndFieldCopies()
    {
        var data = ScriptableObject.CreateInstance<ScriptableGeneralData>();
        // Normal pays 10 and gold 50 on an unlocked level; gold on a completed level and normal on
        // a locked level pay 0.
        Assert.Equal(10, data.CalculatePuzzleReward(PuzzleType.Normal, LevelStateType.Unlocked));
        Assert.Equal(50, data.CalculatePuzzleReward(PuzzleType.Gold, LevelStateType.Unlocked));
        Assert.Equal(0, data.CalculatePuzzleReward(PuzzleType.Gold, LevelStateType.Completed));
        Assert.Equal(0, data.CalculatePuzzleReward(PuzzleType.Normal, LevelStateType.Locked));

        data.SetField("goldenWordBonus", 7);
        // An unknown field name is ignored, while a value of the wrong type for a known field
        // throws.
        data.SetField("noSuchField", 1);
        Assert.Equal(7, data.GetGoldBonus(PuzzleType.Gold));
        Assert.Equal(0, data.GetGoldBonus(PuzzleType.Normal));
        Assert.Throws<ArgumentException>(() => data.SetField("RVHintLimit", "three"));
        var copy = ScriptableObject.CreateInstance<ScriptableGeneralData>();
        copy.CopyFrom(data);
        // The copy pays 17 for gold: the normal 10 plus the copied bonus of 7.
        Assert.Equal(17, copy.CalculatePuzzleReward(PuzzleType.Gold, LevelStateType.Unlocked));
    }

    static TTCurrencyManager Bank(params (string name, int init)[] currencies)
    {
        var go = new GameObject("Bank");
        // The object is inactive while the component is added so its Unity start-up calls run only
        // on SetActive(true), after the currencies are in place.
        go.SetActive(false);
        var bank = go.AddComponent<TTCurrencyManager>();
        bank.scriptableCurrency = ScriptableObject.CreateInstance<ScriptableCurrency>();
        bank.scriptableCurrency.Currencies.AddRange(currencies.Select(c => new ScriptableCurrencyType { name = c.name, initValue = c.init }));
        go.SetActive(true);
        return bank;
    }

    [Fact]
    public void Currency_EarnPayAffordAndUnknownNames()
    {
        // A stored value wins over the initial one: Gems reads 7, while Coins, never stored,
        // starts at 5.
        PlayerPrefs.SetInt("Gems", 7);
        var bank = Bank(("Coins", 5), ("Gems", 0));
        int updates = 0;
        TTCurrencyManager.OnCurrencyUpdated += () => updates++;
        // With no name, calls act on the first currency, Coins.
        Assert.True(bank.UseCurrency());
        Assert.Equal(5, bank.HowMuch());
        Assert.Equal(7, bank.HowMuch("Gems"));
        // An unknown currency reads -1 and can neither be earned nor afforded, even for 0.
        Assert.Equal(-1, bank.HowMuch("Stars"));
        Assert.False(bank.Earn("Stars", 1));
        Assert.False(bank.CanAfford("Stars", 0));
        // A failed payment changes nothing; paying exactly the balance leaves 0 and stores it.
        Assert.False(bank.Pay(6));
        Assert.True(bank.CanAfford(5) && !bank.CanAfford(6));
        Assert.True(bank.Pay(5));
        Assert.Equal(0, bank.HowMuch());
        Assert.True(bank.Earn("Gems", 3));
        Assert.Equal(10, PlayerPrefs.GetInt("Gems"));
        Assert.Equal(0, PlayerPrefs.GetInt("Coins", -1));
        // Only the successful Pay and Earn raised the update event, giving 2.
        Assert.Equal(2, updates);

        var empty = Bank();
        // With no currencies at all, every call fails and the balance reads -1.
        Assert.False(empty.UseCurrency());
        Assert.False(empty.Earn(1));
        Assert.Equal(-1, empty.HowMuch());
    }

    [Fact]
    public void Score_BestAccumulatedPerLevelAndReviveThreshold()
    {
        PlayerPrefs.SetInt("Level1_BestScore", 3);
        PlayerPrefs.SetInt("Level2_AccumulatedScore", 40);
        var score = new GameObject("Score").AddComponent<TTScoreManager>();
        int updates = 0;
        TTScoreManager.OnScoreUpdated += () => updates++;
        // One frame loads the stored best score for level 1.
        EngineHost.Frame();
        Assert.Equal(3, score.BestScore);
        // The first 2 stays below the best of 3; the next 2 brings the accumulated score to 4,
        // which becomes the new best.
        score.GiveScore(2);
        Assert.Equal(3, PlayerPrefs.GetInt("Level1_BestScore"));
        Assert.Equal(2, PlayerPrefs.GetInt("Level1_AccumulatedScore"));
        score.GiveScore(2);
        Assert.Equal(4, PlayerPrefs.GetInt("Level1_BestScore"));
        // With a threshold of 10 and a ratio of 0.5, 4 is not enough and 12 is.
        Assert.False(score.IsAboveReviveThreshold(10, 0.5f));
        score.GiveScore(8);
        Assert.True(score.IsAboveReviveThreshold(10, 0.5f));
        score.StartGame();
        Assert.False(score.IsAboveReviveThreshold(0, 0.5f));
        Assert.Equal(12, score.GetLevelAccumulatedScore(1));
        // Levels 0 and 7 fall outside the stored range and read -1.
        Assert.Equal(-1, score.GetLevelAccumulatedScore(0));
        Assert.Equal(-1, score.GetLevelAccumulatedScore(7));
        score.SetLevel(3);
        // Moving to level 3 shows level 2's stored 40 as the previous score and resets the best
        // score to 0.
        Assert.Equal(40, score.PreviousScore);
        Assert.Equal(0, score.BestScore);
        Assert.Equal(6, updates);
        score.GiveScore(5);
        Assert.Equal(5, score.AccumulatedScore);
        // The total is level 1's 12 plus level 3's 5.
        Assert.Equal(17, score.TotalAccumulatedScore);
    }

    [Fact]
    public void WindowStack_ClosesTopFirstAndRefusesDuplicatesAndMissing()
    {
        StartGame(collectBonus: false);
        Click("MainPanel/SettingsButton");
        Click("MenuHud/ShopButton");
        // The daily bonus, settings and shop make three windows on the stack.
        Assert.Equal(3, WindowStack.Count);
        var shop = Commands.Find<Transform>("HUD/Shop").gameObject;
        // Adding a window already on the stack throws, and popping one that is no longer on it
        // throws too.
        Assert.Throws<ArgumentException>(() => WindowStack.Add(shop));
        Assert.Same(shop, WindowStack.PopAndCloseLast());
        Assert.False(shop.activeSelf);
        Assert.Throws<NullReferenceException>(() => WindowStack.Pop(shop));
        WindowStack.PopAndCloseLast();
        Assert.False(Shown("HUD/SettingsDialog"));
        Assert.Equal(0, Coins);
        // Closing the daily bonus from the stack still pays it: 0 becomes 25. Popping an empty
        // stack throws.
        WindowStack.PopAndCloseLast();
        Assert.False(Shown("DailyBonusDialog"));
        Assert.Equal(25, Coins);
        Assert.Throws<ArgumentException>(() => WindowStack.PopAndCloseLast());
    }

    [Fact]
    public void GameFlow_SkipFlagsGoStraightToPlayAndToTheLoseDialog()
    {
        // The flow's events are static, so the handlers are removed in finally to keep them from
        // reaching later tests.
        var flow = new GameObject("Flow").AddComponent<TTGameFlow>();
        flow.flowData = ScriptableObject.CreateInstance<ScriptableFlow>();
        var heard = new List<string>();
        Action start = () => heard.Add("start"), lose = () => heard.Add("lose");
        TTGameFlow.OnRunStart += start;
        TTGameFlow.OnRunLose += lose;
        try
        {
            // Without skip flags the run stops in the StartPlay and EndPlay sequence states and
            // raises no event.
            flow.EnterRun();
            Assert.Equal(TTGameFlow.GameState.StartPlay, flow.State);
            flow.EndRun();
            Assert.Equal(TTGameFlow.GameState.EndPlay, flow.State);
            Assert.Empty(heard);
            flow.flowData.skipStartSequence = flow.flowData.skipEndSequence = true;
            // With both skip flags the run goes straight to Play, raising run start, then to the
            // lose dialog, raising run lose.
            flow.EnterRun();
            Assert.Equal(TTGameFlow.GameState.Play, flow.State);
            flow.EndRun();
            Assert.Equal(TTGameFlow.GameState.LoseDialog, flow.State);
            Assert.Equal(new[] { "start", "lose" }, heard);
        }
        finally
        {
            TTGameFlow.OnRunStart -= start;
            TTGameFlow.OnRunLose -= lose;
        }
    }

    [Fact]
    public void BackKey_MessageFirstThenWindowsIgnoredDuringAdsNeverQuitsOnIphone()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        StartGame();
        Click("MainPanel/SettingsButton");
        // Back closes a dismissable message before any window, but a non-dismissable one stays
        // open and blocks back completely until dismissed from outside.
        MessagePanel.Show("Hello", true);
        Back();
        Assert.False(MessagePanel.IsOpen);
        Assert.True(Shown("HUD/SettingsDialog"));
        MessagePanel.Show("Accessing Store...", false);
        Back();
        Assert.True(MessagePanel.IsOpen && Shown("HUD/SettingsDialog"));
        Assert.False(EngineHost.QuitRequested);
        MessagePanel.DismissExternal();

        Click("SettingsDialog/IosMoreAppsButton");
        // Back is ignored while the more-apps ad shows and works again once it has closed.
        Back();
        Assert.True(Shown("HUD/SettingsDialog"));
        EngineHost.Run(1.5f);
        Back();
        Assert.False(Shown("HUD/SettingsDialog"));
        Back();
        Assert.True(Shown("MenuHud"));
        // On iPhone, back on the menu never quits.
        Assert.False(EngineHost.QuitRequested);
    }

    [Fact]
    public void BackKey_InTheEditorMenuStopsListening()
    {
        // The platform is left unset, so back on the menu does not quit, and afterwards back no
        // longer closes the settings dialog.
        StartGame();
        Back();
        Assert.False(EngineHost.QuitRequested);
        Click("MainPanel/SettingsButton");
        Back();
        Assert.True(Shown("HUD/SettingsDialog"));
    }

    [Fact]
    public void RVHintLimit_GivesExactlyThreeVideoHintsAPuzzle()
    {
        TutorialSeen();
        // Index 5 is the WORK puzzle.
        PlayerPrefs.SetInt("Level_0_PuzzleIndex", 5);
        StartGame();
        Open("Club Sandwich");
        for (int i = 1; i <= 3; i++)
        {
            Click("GameHud/HintButton");
            Assert.True(Enabled("HintDialog/VideoLetterButton"));
            Click("HintDialog/VideoLetterButton");
            EngineHost.Run(1.5f);
            // Each video hint adds one owned letter and one bought place.
            Assert.Equal(i, Letters("Notepad").Count(l => l.state == LetterButton.LetterState.Owned));
        }
        Click("GameHud/HintButton");
        // After three the video button is disabled.
        Assert.False(Enabled("HintDialog/VideoLetterButton"));
        Assert.Equal(3, PlayerPrefs.GetString("Level_0_BoughtLetters").Count(c => c != '-'));
        Click("HintDialog/CloseButton");

        // Solving moves to the next puzzle, where video hints are offered again.
        Spell("WORK");
        Continue("SolvedDialog");
        Click("GameHud/HintButton");
        Assert.True(Enabled("HintDialog/VideoLetterButton"));
    }
}
