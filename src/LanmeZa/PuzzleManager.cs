/*
 * Runs one word puzzle at a time on top of the TTBehaviour run lifecycle. OnRunEnter builds a
 * letter button for each puzzle letter across two option lines, and taps move buttons into the
 * word holders through coroutines that play a per-letter animation. Once MovedLetterCount reaches
 * the word length, the word is checked, and a correct word goes to HandlePuzzleWon, which pays the
 * reward, advances the puzzle index and sets pending flags. HideGameMaskedClicked later reads
 * openDialog and those flags to chain the next dialog, load the next puzzle or end the run. Hint
 * purchases place the required letter through SetButtonAsOwned, sharing MovedLetterCount and
 * activeLetters with the tap path.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ObroVik.Core.Utilities;
using TabTale.Plugins.PSDK;
using ObroVik;
using ObroVik.WordSandwich.Components;
using ObroVik.WordSandwich.Data;
using ObroVik.WordSandwich.Utilities;
using PsdkUtils = TabTale.Plugins.PSDK.PsdkUtils;

namespace LanmeZa
{
public class PuzzleManager : TTBehaviour
{
    /// <summary>
    /// Assigned only at the end of Start, so other objects reading it before Start has run see no
    /// instance.
    /// </summary>
    public static PuzzleManager Instance{ get; private set; }
    public GoldTimer GoldTimer{ get; private set; }
    /// <summary>
    /// These properties read through TTBehaviour's shared managers on every access, so Puzzle
    /// follows whatever Level.CurrentPuzzle returns at that moment, including after HandlePuzzleWon
    /// advances the index.
    /// </summary>
    public TTLevelManager LevelManager{ get{ return TTBehaviour.levelsManager; } }
    public GameLevel Level{ get{ return TTBehaviour.levelsManager.CurrentLevel; } }
    public Puzzle Puzzle{ get{ return Level.CurrentPuzzle; } }
    public ScriptableGeneralData GeneralGameData{ get{ return TTBehaviour.dataHolder.currentGeneralData; } }
    public TTHudManager HudManager{ get{ return LevelManager.Hud; } }

    public LettersHolder optionLine1;
    public LettersHolder optionLine2;
    public LettersHolder word;
    public GameObject letterPrefab;
    public GameObject smallLetterPrefab;
    public GameObject hideGameMask;
    public GameObject buyLetterDialog;
    public GameObject puzzleSolvedDialog;
    public GameObject levelUnlockedDialog;
    public GameObject levelCompleteDialog;
    public GameObject dailyBonusDialog;
    public Text letterCoinCostText;
    public Text wordCoinCostText;
    public Text word1Text;
    public Text word2Text;
    public Text worldNameText;
    public Text worldProgressText;
    public Text combo1word1Text;
    public Text combo1wordText;
    public Text combo2WordText;
    public Text combo2Word2Text;
    public Text unlockedWorldNameText;
    public Text completedWorldNameText;
    public GoldenWordData goldenWordUI;
    public GameObject space1;
    public GameObject space2;
    public GameObject puzzleRewardCoinsImage;
    public RectTransform topBarRectTransform;
    public GameObject buyLetterButton;
    public GameObject buyWordButton;
    public GameObject buyLetterRvButton;
    public GameObject buyLetterNoCoinsText;
    public GameObject buyWordNoCoinsText;
    public RecipeDisplay recipeDisplay;
    public Text WinText;
    public GameObject CoinAnimation;
    public GameObject PageAnimation;
    public GameObject HintAnimation;
    public GameObject OneTimeHint;
    public GameObject DustAnimation;
    /// <summary>
    /// Counts letters placed in the word: AddButtonToWord raises it, and removals, hint evictions
    /// and reveals lower it; PerformMoveToNotepad only judges the word once it reaches the center
    /// word length.
    /// </summary>
    public int MovedLetterCount = 0;
    /// <summary>
    /// Set by _BuyWord and cleared by PrepareWord; while it is true, BuyLetterButtonClicked does
    /// nothing.
    /// </summary>
    public bool Revealed{ get; private set; }
    /// <summary>
    /// Holds every letter button built for the current puzzle, hidden ones included; ClearWord
    /// empties it and destroys the objects, and PrepareWord appends to it.
    /// </summary>
    public List<GameObject> activeLetters = new List<GameObject>();
    /// <summary>
    /// Names the dialog behind the mask: HideGameMaskedClicked branches on "PuzzleSolved",
    /// "LevelUnlocked", "LevelComplete" and "BuyLetter", and any other value, the initial empty
    /// string included, ends the run.
    /// </summary>
    public string openDialog = string.Empty;
    public List<SpriteRenderer> NotepadAnimators{ get; private set; }

    /// <summary>
    /// Set in HandlePuzzleWon or the dialog handlers and consumed one at a time by
    /// HideGameMaskedClicked, so each mask close moves the chain on by a single step.
    /// </summary>
    bool levelUnlockDialogPending = false;
    bool replacePuzzlePending = false;
    bool levelCompleteDialogPending = false;
    bool goldenWordPending = false;
    bool rvButtonAnimationActive = false;
    bool recipeDisplayPending = false;
    /// <summary>
    /// Width of the top bar taken once in Start and used as the 100% width in UpdateProgressBar.
    /// </summary>
    float fullBarWitdh;
    bool moveInProgress = false;

    public void PlayClip(AudioClip clip)
    {
        TTBehaviour.audioManager.PlayClip(clip);
    }

    public void AddCoins(int value)
    {
        EarnCurrency(value);
    }

    /// <summary>
    /// Changes only the alpha of each renderer found by FindNotepadAnimators, so NotepadAnimators
    /// must already have been filled by Start.
    /// </summary>
    public void SetNotepadAnimatorAlpha(float value)
    {
        foreach(SpriteRenderer renderer in NotepadAnimators)
        {
            Color color = renderer.color;
            color.a = value;
            renderer.color = color;
        }
    }

    /// <summary>
    /// The bar width is read here, before UpdateProgressBar first resizes the bar; reading it later
    /// would give the already scaled width.
    /// </summary>
    public void Start()
    {
        Debug.Log("Puzzle Manager::Start");
        GoldTimer = new GoldTimer(this);
        fullBarWitdh = topBarRectTransform.rect.width;
        NotepadAnimators = FindNotepadAnimators();
        Instance = this;
    }

    /// <summary>
    /// Builds the puzzle first and then clears the pending flags, so any flags left over from the
    /// previous run cannot drive the next mask close.
    /// </summary>
    public override void OnRunEnter()
    {
        Debug.Log("Puzzle Manager::Run Enter" );
        PrepareWord();
        UpdateProgressBar( Level.PuzzleIndex );
        replacePuzzlePending = false;
        levelUnlockDialogPending = false;
        recipeDisplayPending = false;
        levelCompleteDialogPending = false;
    }

    /// <summary>
    /// Passing true includes inactive children, so the hidden letter animators under the word
    /// holders are collected too; each animator's SpriteRenderer is the item stored.
    /// </summary>
    private List<SpriteRenderer> FindNotepadAnimators()
    {
        List<SpriteRenderer> spriteRendererList = new List<SpriteRenderer>();
        List<Animator> animatorList = word.GetComponentsInChildren<Animator>(true).ToList();
        foreach(Animator animator in animatorList)
        {
            spriteRendererList.Add(animator.GetComponent<SpriteRenderer>());
        }
        return spriteRendererList;
    }

    /// <summary>
    /// Resets the per-puzzle state, shows the side words, and activates one holder per center-word
    /// letter with the golden state taken from GoldenWord.CheckValid. Then it instantiates a button
    /// for each entry of Level.PuzzleLetters. Tutorial checks and bought letters run last because
    /// both work on the buttons just added to activeLetters.
    /// </summary>
    private void PrepareWord()
    {
        HintAnimation.transform.parent.GetComponent<Button>().interactable = true;
        SetNotepadAnimatorAlpha(1);
        Revealed = false;
        OneTimeHint.SetActive(false);
        MovedLetterCount = 0;
        word1Text.text = Puzzle.LeftWord;
        word2Text.text = Puzzle.RightWord;
        HintAnimation.transform.parent.gameObject.SetActive(true);
        word.ActivateHolders( Puzzle.CenterWord.Length, GoldenWord.CheckValid( Level ) );
        for(int index = 0; index < Level.PuzzleLetters.Length; index++)
        {
            char letter = Level.PuzzleLetters[index];
            var instance = (GameObject)Instantiate( letterPrefab, Vector3.zero, Quaternion.identity );
            LetterButton letterButton = instance.GetComponent<LetterButton>();
            letterButton.puzzle = this;
            letterButton.SetLetter( letter );
            // Buttons with an index below LineSize go to the first line and the rest to the
            // second, both keeping their absolute index; with a line size of 6, index 6 is the
            // first slot of line two.
            if ( index < GeneratePuzzleLetters.LineSize )
            {
                optionLine1.AssignLetter( instance, index );
            }
            else
            {
                optionLine2.AssignLetter( instance, index );
            }
            // Entries equal to GameLevel.EmptyChar still get a button, which is only hidden, so
            // positions in activeLetters keep matching the letter string.
            letterButton.gameObject.SetActive( letter != GameLevel.EmptyChar );
            letterButton.defaultHolder.UpdateErased( false );
            activeLetters.Add( instance );
        }
        TutorialUI.UpdateButtonState( Level );
        TutorialUI.AttemptHighlight( Level, activeLetters );
        bool dialog_activated = TutorialUI.AttemptFirstPopup( Level );
        bool tutorialTip2Activated = TutorialUI.AttemptSecondPopup( Level );
        // The hint animation component is added only when neither tutorial popup opened; later
        // code finds it with GetComponent when moving letters, opening the buy dialog and winning.
        if( !dialog_activated && !tutorialTip2Activated )
        {
            InitializeAnimations();
        }
        // Runs after the loop because SetButtonAsOwned searches activeLetters for a matching
        // button.
        SetBoughtLetters();
        StartCoroutine( LogAfterPSDKReady() );
    }

    /// <summary>
    /// Each call adds another HintAnimationProcess component, and later GetComponent calls return
    /// the first one on this object.
    /// </summary>
    public void InitializeAnimations()
    {
        gameObject.AddComponent<Assets.Scripts.Gameplay.HintAnimationProcess>().Initialize( this );
    }

    /// <summary>
    /// Polls once per frame until PSDK.IsReady, then logs the level start and duration events for
    /// the current puzzle.
    /// </summary>
    IEnumerator LogAfterPSDKReady()
    {
        while( !PSDK.IsReady )
        {
            yield return 0;
        }
        PSDK.Analytics.LogLevelStartWorld( Level.Id, Level.PuzzleIndex, Level.CurrentPuzzle.GetWordCombination() );
        PSDK.Analytics.LogLevelDuration( Level.CurrentPuzzle.Type );
    }

    /// <summary>
    /// Level.BoughtLetters is read by position: a non-empty character at index i goes into word
    /// holder i, so an 'A' at index 2 places an 'A' button into the third holder.
    /// </summary>
    void SetBoughtLetters()
    {
        string boughtLetters = Level.BoughtLetters;
        for( int index = 0; index < boughtLetters.Length; index++ )
        {
            if( boughtLetters[ index ] != GameLevel.EmptyChar )
            {
                SetButtonAsOwned( boughtLetters[ index ], index );
            }
        }
    }

    /// <summary>
    /// The float cast keeps the division from truncating: puzzle 3 of 10 gives 0.3, so the bar is
    /// drawn at 30% of fullBarWitdh, and the text comes from GenerateLevelString.Progress.
    /// </summary>
    private void UpdateProgressBar(int puzzleIndex)
    {
        float progress = (float)puzzleIndex / Level.TotalPuzzles;
        var sizeDelta = this.topBarRectTransform.sizeDelta;
        sizeDelta.x = progress * fullBarWitdh;
        topBarRectTransform.sizeDelta = sizeDelta;
        worldNameText.text = Level.Name;
        worldProgressText.text = GenerateLevelString.Progress(Level, puzzleIndex);
    }

    /// <summary>
    /// Walks from the last entry down, taking each button out with Pop, clearing its LetterButton
    /// and destroying the object; OnRunExit and PerformWordCompleted both rely on it leaving no
    /// buttons behind.
    /// </summary>
    public void ClearWord()
    {
        PsdkUtils.NativeLog( "Puzzle Manager::Clearing word" );
        for( int index = activeLetters.Count - 1; index >= 0; index-- )
        {
            var button = activeLetters.Pop( index );
            LetterButton letterButton = button.GetComponent<LetterButton>();
            letterButton.Clear();
            GameObject.Destroy( button );
        }
    }

    /// <summary>
    /// Returns null without touching the count when the word has no room. Otherwise the count goes
    /// up before the move coroutine starts, so it already includes the letter while its animation
    /// plays. Index -1 means the next free holder, and the returned Coroutine lets PerformSolve
    /// wait for each move.
    /// </summary>
    public Coroutine AddButtonToWord( GameObject button, int index = -1 )
    {
        if( !word.HasRoom() )
        {
            return null;
        }
        MovedLetterCount++;
        PsdkUtils.NativeLog( "Moved Count::" + MovedLetterCount );
        return StartCoroutine( PerformMoveToNotepad( button, index ) );
    }

    /// <summary>
    /// Puts the letter into a word holder and checks the word at once, so the hint button can be
    /// locked while the holder's letter animation plays. Only after the animation does it decide
    /// between a win, a wrong full word and simply waiting for more letters.
    /// </summary>
    IEnumerator PerformMoveToNotepad( GameObject letter_entity, int index )
    {
        PsdkUtils.NativeLog( "Puzzle::Moving Letter::Blackoard --> Notepad" );
        PlaySound( "type" );
        LetterButton letter_button = letter_entity.GetComponent<LetterButton>();
        letter_button.optionText.gameObject.SetActive( false );
        letter_button.defaultHolder.UpdateErased( true );
        // The holder is resolved before AssignLetter so that FindNextFreeHolder returns the slot
        // this letter is about to fill, not the one after it.
        OptionLetterHolder holder = index == -1 ? word.FindNextFreeHolder() : word.GetLetterHolder( index );
        if( index == -1 )
        {
            word.AssignLetter( letter_entity );
        }
        else
        {
            word.AssignLetter( letter_entity, index );
        }
        bool is_correct = word.CheckWord( Puzzle.CenterWord );
        HintAnimation.transform.parent.GetComponent<Button>().interactable = !is_correct;
        letter_button.text.gameObject.SetActive( false );
        Animator animator = FindLetterAnimator( holder, letter_button.GetLetter() );
        if( animator != null )
        {
            yield return StartCoroutine( PlayLetterAnimation( animator ) );
        }
        letter_button.text.gameObject.SetActive( true );
        // DisableAnimator returns at once when no animator was found, so this line also covers
        // letters with no animation.
        yield return StartCoroutine( DisableAnimator( animator ) );
        // With a five-letter center word and only four letters placed, the count is 4 and the
        // coroutine stops here without judging the word.
        if( MovedLetterCount < Puzzle.CenterWord.Length )
        {
            yield break;
        }
        if ( is_correct )
        {
            MovedLetterCount = 0;
            PlaySound( "success_right_answer" );
            // The puzzle counts as gold while GoldTimer.TimeLeft is above zero, and gold wins wait
            // 0.4 seconds instead of 0.3 before HandlePuzzleWon.
            PuzzleType win_type = ( GoldTimer.TimeLeft > 0 ? PuzzleType.Gold : PuzzleType.Normal );
            float wait_time = win_type == PuzzleType.Gold ? 0.4f : 0.3f;
            yield return new WaitForSeconds( wait_time );
            HandlePuzzleWon();
        }
        else
        {
            HintAnimation.transform.parent.GetComponent<Button>().interactable = true;
        }
        // A full word that is wrong plays the wrong-word sound and shows the hint animation again.
        if( !word.HasRoom() && !is_correct)
        {
            PlaySound( "wrong_word" );
            GetComponent<Assets.Scripts.Gameplay.HintAnimationProcess>().ShowAnimation();
        }
    }

    /// <summary>
    /// The Moving flag ignores further taps on a button that is already going back, until
    /// PerformMoveToBlackboard clears it. The count drops at once, before the animation starts.
    /// </summary>
    public void RemoveFromWord(GameObject button)
    {
        LetterButton letterButton = button.GetComponent<LetterButton>();
        if( letterButton.Moving )
        {
            return;
        }
        letterButton.Moving = true;
        MovedLetterCount--;
        StartCoroutine(PerformMoveToBlackboard(button));
    }

    /// <summary>
    /// Waits one frame before deactivating the animator's object.
    /// </summary>
    IEnumerator DisableAnimator( Animator animator )
    {
        if( animator == null )
        {
            yield break;
        }
        yield return 0;
        animator.gameObject.SetActive( false );
    }

    /// <summary>
    /// Plays the letter animation found under the button's default (option) holder and then returns
    /// the button there. Moving is cleared last, so the button accepts a new tap only after it has
    /// landed.
    /// </summary>
    IEnumerator PerformMoveToBlackboard( GameObject letter_entity )
    {
        PsdkUtils.NativeLog( "Puzzle::Moving Letter::Notepad --> Blackboard" );
        PlaySound( "erase_a_letter" );
        GetComponent<Assets.Scripts.Gameplay.HintAnimationProcess>().ShowAnimation();
        LetterButton letter_button = letter_entity.GetComponent<LetterButton>();
        letter_button.text.gameObject.SetActive( false );
        Animator animator = FindLetterAnimator( letter_button.defaultHolder, letter_button.GetLetter() );
        if( animator != null )
        {
            yield return StartCoroutine( PlayLetterAnimation( animator ) );
        }
        yield return StartCoroutine( DisableAnimator( animator ) );
        letter_entity.GetComponent<LetterButton>().SetHolderDefault();
        letter_button.Moving = false;
    }

    /// <summary>
    /// Waits for the length of the first clip in the animator's controller, so the controller needs
    /// at least one clip.
    /// </summary>
    IEnumerator PlayLetterAnimation( Animator animator )
    {
        animator.gameObject.SetActive( true );
        animator.enabled = true;
        AnimationClip anim = animator.runtimeAnimatorController.animationClips[ 0 ];
        yield return new WaitForSeconds( anim.length );
    }

    /// <summary>
    /// Matches a child Animator when the first character of its upper-cased object name equals the
    /// letter, so a child named "a_anim" matches 'A' but never 'a'. Returns null when nothing
    /// matches.
    /// </summary>
    private Animator FindLetterAnimator(OptionLetterHolder holder, char letter)
    {
        var animator_list = holder.GetComponentsInChildren<Animator>( true ).ToList();
        return animator_list.Count == 0 ? null : animator_list.FirstOrDefault((element) => { return element.name.ToUpper()[ 0 ] == letter; });
    }

    /// <summary>
    /// Logs completion and disposes the hint animation, then chooses gold or normal from the timer
    /// and pays the reward computed for that type and the level state. The level-unlock check runs
    /// before IncrementPuzzleIndex, whose result is then turned into exactly one pending path for
    /// HideGameMaskedClicked to follow.
    /// </summary>
    public void HandlePuzzleWon()
    {
        Debug.Log("Puzzle Manager::Handling Puzzle Solved");
        PSDK.Analytics.LogLevelCompletedWorld( Level.Id, Level.PuzzleIndex, Level.CurrentPuzzle.GetWordCombination() );
        PSDK.Analytics.LogLevelDuration( Level.CurrentPuzzle.Type );
        if( DustAnimation != null )
        {
            DustAnimation.SetActive( false );
        }
        if( OneTimeHint != null )
        {
            OneTimeHint.SetActive( false );
        }
        GetComponent<Assets.Scripts.Gameplay.HintAnimationProcess>().Dispose();
        TTBehaviour.levelsManager.UpdateTotalSolved();
        PuzzleType puzzleType = GoldTimer.TimeLeft > 0 ? PuzzleType.Gold : PuzzleType.Normal;
        if( puzzleType == PuzzleType.Gold )
        {
            PSDK.Analytics.Log_time_limit_bonus_success( Level.CurrentPuzzle.GetWordCombination() );
        }
        int reward = GeneralGameData.CalculatePuzzleReward( puzzleType, Level.State );
        UpdateSolvedDisplay.Perform( this, puzzleType, reward );
        RewardedHints.Reset( Level );
        EarnCurrency( reward );
        if( puzzleType == PuzzleType.Gold )
        {
            PlaySound( "bigger_confetti_sucess_for_golden_word_completion" );
        }
        GoldTimer.Stop();
        // Recorded before the index advances, and HideGameMaskedClicked handles it ahead of every
        // other pending flag.
        levelUnlockDialogPending = TTBehaviour.levelsManager.CheckCanUnlockLevels();
        ActivateGameHideMask();
        if( reward > 0 )
        {
            ActivateCoinAnimation(true);
        }
        PuzzleIncrementResult increment_result = Level.IncrementPuzzleIndex();
        openDialog = "PuzzleSolved";
        goldenWordPending = GoldenWord.CheckValid( Level );
        // A golden word takes precedence: goldenWordPending true leaves replacePuzzlePending and
        // levelCompleteDialogPending false. A level completion is flagged only when the result is
        // Move_To_Next_Level and neither other flag is set.
        replacePuzzlePending = !goldenWordPending && increment_result == PuzzleIncrementResult.Move_To_Next;
        bool not_pending = !replacePuzzlePending && !goldenWordPending;
        levelCompleteDialogPending = not_pending && increment_result == PuzzleIncrementResult.Move_To_Next_Level;
        // With nothing pending the bar is drawn full; otherwise it shows the index that was just
        // advanced.
        UpdateProgressBar( not_pending ? Level.TotalPuzzles : Level.PuzzleIndex );
    }

    /// <summary>
    /// Every mask opened here is pushed onto WindowStack, and HideGameMaskedClicked pops it if it
    /// is still there.
    /// </summary>
    public void ActivateGameHideMask()
    {
        hideGameMask.SetActive(true);
        WordSandwich.Utilities.WindowStack.Add(hideGameMask);
    }

    /// <summary>
    /// Does nothing when no coin animation is assigned; the coin sound plays only when the
    /// animation is switched on.
    /// </summary>
    public void ActivateCoinAnimation(bool value)
    {
        if(CoinAnimation == null)
        {
            return;
        }
        if(value == true)
        {
            PlaySound("coins");
        }
        CoinAnimation.SetActive(value);
    }

    /// <summary>
    /// Unlocks a level, shows its name and sets openDialog so that the next mask close follows the
    /// "LevelUnlocked" branch.
    /// </summary>
    public void HandleLevelUnlocked()
    {
        levelUnlockDialogPending = false;
        ActivateGameHideMask();
        levelUnlockedDialog.SetActive( true );
        GameLevel unlockedLevel = TTBehaviour.levelsManager.UnlockLevel();
        unlockedWorldNameText.text = unlockedLevel.Name;
        PSDK.Analytics.LogWorldUnlocked( unlockedLevel.Id );
        openDialog = "LevelUnlocked";
        PlaySound("big_celebration_recipte_unlocked");
    }

    /// <summary>
    /// Stores -1 under "LevelId" in PlayerPrefs and hands the level to
    /// TTHudManager.PendingRecipeUnlock. recipeDisplayPending makes the next mask close show the
    /// recipe instead of ending the run.
    /// </summary>
    public void HandleLevelComplete()
    {
        PlayerPrefs.SetInt("LevelId",-1);
        completedWorldNameText.text = TTBehaviour.levelsManager.CurrentLevel.Name;
        levelCompleteDialogPending = false;
        ActivateGameHideMask();
        levelCompleteDialog.SetActive(true);
        openDialog = "LevelComplete";
        recipeDisplayPending = true;
        TTHudManager.PendingRecipeUnlock = Level;
        PlaySound("recepie_unlock");
    }

    /// <summary>
    /// openDialog stays "LevelComplete" and the flag is now false, so the close after the recipe
    /// ends the run. This mask is activated without being pushed onto WindowStack.
    /// </summary>
    public void HandleRecipeDisplay()
    {
        recipeDisplayPending = false;
        hideGameMask.SetActive(true);
        recipeDisplay.Show( Level.Recipe, Level.RecipeImage );
    }

    /// <summary>
    /// Opens the hint dialog and pauses the gold timer; nothing happens once the word has been
    /// revealed. The UI is fully set up before the PSDK check, so a PSDK that is not ready only
    /// skips the analytics events.
    /// </summary>
    public void BuyLetterButtonClicked()
    {
        Debug.Log("Buy letter");
        if(Revealed)
        {
            return;
        }
        GoldTimer.Pause(true);
        openDialog = "BuyLetter";
        PlaySound("general_button");
        ActivateGameHideMask();
        buyLetterButton.SetActive(true);
        buyWordButton.SetActive(true);
        // The first Button under the word button, inactive ones included, is disabled once the
        // level has eliminated letters.
        buyWordButton.GetComponentsInChildren<Button>( true )[ 0 ].interactable = !Level.HasEliminatedLetters;
        buyLetterNoCoinsText.SetActive(false);
        buyWordNoCoinsText.SetActive(false);
        if( OneTimeHint.activeSelf )
        {
            PSDK.Analytics.Log_hint_button_suggestion_click(Level.CurrentPuzzle.GetWordCombination() );
        }
        GetComponent<Assets.Scripts.Gameplay.HintAnimationProcess>().DisableGetHelp();
        SetNotepadAnimatorAlpha( 0 );
        ScriptableGeneralData data = TTBehaviour.dataHolder.currentGeneralData;
        int used = RewardedHints.Get( TTBehaviour.levelsManager.CurrentLevel );
        Button buyLetterButtonRV = buyLetterRvButton.GetComponent<Button>();
        // The ad hint stays available while the used count is below the limit, so with a limit
        // of 3 it can be used on counts 0 to 2.
        buyLetterButtonRV.interactable = used < data.RVHintLimit;
        // Resets any scale left by the pulse tween so the dialog opens with the ad button at
        // normal size.
        buyLetterRvButton.transform.localScale = Vector3.one;
        buyLetterDialog.SetActive(true);
        letterCoinCostText.text = data.CalculateLetterCost( Level ).ToString();
        wordCoinCostText.text = TTBehaviour.dataHolder.currentGeneralData.clearBlackboardLettersCost.ToString();
        if( !PSDK.CheckReady() )
        {
            return;
        }
        PSDK.Analytics.LogHintButtonClickedInWorld( Level.Id, Level.PuzzleIndex, TTHudManager.CoinBalance );
        PSDK.Analytics.LogHintMenuEntered( Level.CurrentPuzzle.GetWordCombination() );
        if( buyLetterButtonRV.interactable )
        {
            PSDK.Analytics.LogHintLetterRVAvailable(Level.CurrentPuzzle.GetWordCombination());
        }
    }

    /// <summary>
    /// Central close handler: it stops the ad-button pulse, restarts the gold timer if the golden
    /// word dialog was open, hides every dialog and resumes the timer. It then moves the dialog
    /// chain on by one step according to openDialog and the pending flags.
    /// </summary>
    public void HideGameMaskedClicked()
    {
        if( rvButtonAnimationActive )
        {
            rvButtonAnimationActive = false;
            buyLetterRvButton.transform.localScale = Vector3.one;
        }
        if( goldenWordUI.goldenWordDialog.activeSelf )
        {
            GoldTimer.Start();
        }
        ActivateCoinAnimation( false );
        if( WordSandwich.Utilities.WindowStack.Contains( hideGameMask ) )
        {
            WordSandwich.Utilities.WindowStack.Pop( hideGameMask );
        }
        hideGameMask.SetActive( false );
        buyLetterDialog.SetActive( false );
        puzzleSolvedDialog.SetActive( false );
        levelUnlockedDialog.SetActive( false );
        levelCompleteDialog.SetActive( false );
        recipeDisplay.Hide();
        GoldTimer.Pause( false );
        SetNotepadAnimatorAlpha( 1 );
        PlaySound( "general_button" );
        if( openDialog == "PuzzleSolved" )
        {
            // Puzzle is read after HandlePuzzleWon advanced the index, so this checks the type
            // that Level.CurrentPuzzle now returns before showing the post-level advert.
            if( replacePuzzlePending && Puzzle.Type == PuzzleType.Normal )
            {
                PSDK.AdvertDisplay.ShowPostLevel();
            }
            // The flags are taken in order: level unlock, level complete, golden word, next
            // puzzle, and otherwise the run ends.
            if( levelUnlockDialogPending )
            {
                HandleLevelUnlocked();
            }
            else if( levelCompleteDialogPending )
            {
                HandleLevelComplete();
            }
            else if( goldenWordPending )
            {
                HandleGoldenWordPending();
            }
            else if( replacePuzzlePending )
            {
                Debug.Log( "Puzzle Manager::Puzzle Solved::Replace Puzzle Pending" );
                replacePuzzlePending = false;
                StartCoroutine( PerformWordCompleted() );
            }
            else
            {
                TTBehaviour.gameFlow.EndRun();
            }
        }
        else if( openDialog == "LevelUnlocked" )
        {
            if( levelCompleteDialogPending )
            {
                HandleLevelComplete();
            }
            else if( replacePuzzlePending )
            {
                Debug.Log( "Puzzle Manager::Level Unlocked::Replace Puzzle Pending" );
                StartCoroutine( PerformWordCompleted() );
            }
            else
            {
                TTBehaviour.gameFlow.EndRun();
            }
        }
        else if( openDialog == "LevelComplete" )
        {
            if( recipeDisplayPending )
            {
                HandleRecipeDisplay();
            }
            else
            {
                TTBehaviour.gameFlow.EndRun();
            }
        }
        else if( openDialog == "BuyLetter" )
        {
            return;
        }
        else
        {
            Debug.Log( "openDialog=" + openDialog );
            TTBehaviour.gameFlow.EndRun();
        }
    }

    /// <summary>
    /// Hides the golden word entities and removes the old buttons before PrepareWord, because
    /// PrepareWord appends to activeLetters. When PSDK is ready, it waits frame by frame until no
    /// advert is showing before building the next puzzle.
    /// </summary>
    IEnumerator PerformWordCompleted()
    {
        PsdkUtils.NativeLog( "Puzzle Manager::Performing Word Completed" );
        goldenWordUI.DeactivateEntities();
        SetNotepadAnimatorAlpha( 0 );
        ClearWord();
        if( PSDK.CheckReady() )
        {
            while( PSDK.AdvertDisplay.Showing != ObroVik.PSDKSupport.AdvertType.None )
            {
                yield return 0;
            }
        }
        PrepareWord();
        ShowPageAnimation();
        if( DustAnimation != null )
        {
            DustAnimation.SetActive( true );
        }
    }

    /// <summary>
    /// The page turn is skipped for puzzle index 0 and for the second puzzle of level 0, and also
    /// when no PageAnimation is assigned.
    /// </summary>
    private void ShowPageAnimation()
    {
        if( PageAnimation == null )
        {
            return;
        }
        if( Level.PuzzleIndex == 0 )
        {
            return;
        }
        if( Level.Id == 0 && Level.PuzzleIndex == 1 )
        {
            return;
        }
        StartCoroutine( PerformPageAnimation() );
    }

    /// <summary>
    /// The object is switched off for one frame and then on again, so each call reactivates it from
    /// an inactive state together with the page-flip sound.
    /// </summary>
    IEnumerator PerformPageAnimation()
    {
        PageAnimation.SetActive( false );
        yield return 0;
        PlaySound( "page_flip" );
        PageAnimation.SetActive( true );
    }

    /// <summary>
    /// Sets replacePuzzlePending, and openDialog stays "PuzzleSolved", so closing the golden word
    /// dialog falls through to PerformWordCompleted; that close also restarts the gold timer.
    /// </summary>
    private void HandleGoldenWordPending()
    {
        goldenWordPending = false;
        replacePuzzlePending = true;
        ActivateGameHideMask();
        goldenWordUI.goldenWordDialog.SetActive( true );
    }

    /// <summary>
    /// Takes the first button in activeLetters whose CheckLetter matches and that is not already
    /// Owned. If that button sits in the word, it is sent back and the count lowered, because
    /// AddButtonToWord raises the count again. Only one button moves per call, and no match means
    /// no change.
    /// </summary>
    void SetButtonAsOwned( char letter, int index )
    {
        foreach( GameObject button in activeLetters )
        {
            LetterButton letterButton = button.GetComponent<LetterButton>();
            if( !letterButton.CheckLetter( letter ) )
            {
                continue;
            }
            if( letterButton.state == LetterButton.LetterState.Owned )
            {
                continue;
            }
            if( letterButton.state == LetterButton.LetterState.InWord )
            {
                MovedLetterCount--;
                letterButton.text.gameObject.SetActive( false );
                letterButton.SetHolderDefault();
            }
            letterButton.state = LetterButton.LetterState.Owned;
            AddButtonToWord( button, index );
            return;
        }
    }

    /// <summary>
    /// When the cost cannot be paid it opens the shop and stops. Otherwise it closes the dialog and
    /// pays, picks a holder through FindHolderToReplace and evicts any button in it, then places
    /// the letter the puzzle needs at that index and records it with SetRevealed.
    /// </summary>
    public void BuyLetterWithCoins()
    {
        Debug.Log("Puzzle Manager::Buying Letter");
        ScriptableGeneralData data = TTBehaviour.dataHolder.currentGeneralData;
        int letterCost = data.CalculateLetterCost( Level );
        if( !CanAffordCurrency( letterCost ) )
        {
            HudManager.Shop.ShowFrom( "missing_coins_for_hint" );
            PSDK.Analytics.LogHintMenuClick( "letter_coins_not_affordable", Level.CurrentPuzzle.GetWordCombination() );
            return;
        }
        HideGameMaskedClicked();
        PlaySound( "clue" );
        PayCurrency( letterCost );
        GameObject holderObject = FindHolderToReplace();
        LetterButton letterButton = holderObject.GetComponentInChildren<LetterButton>();
        if( letterButton != null )
        {
            MovedLetterCount--;
            letterButton.text.gameObject.SetActive( false );
            letterButton.SetHolderDefault();
        }
        int index = word.letterHolders.IndexOf( holderObject );
        char letterAt = Puzzle.GetLetterAt( index );
        SetButtonAsOwned( letterAt, index );
        Level.SetRevealed( index );
        PSDK.Analytics.LogHintMenuClick( "letter_coins_affordable", Level.CurrentPuzzle.GetWordCombination() );
    }

    /// <summary>
    /// Looks only at the first activeHolders holders and prefers a holder with a wrong letter over
    /// an empty one. For target "CAT" with holders 'C', 'X' and empty, only holder 1 is wrong, so
    /// it is the one returned.
    /// </summary>
    private GameObject FindHolderToReplace()
    {
        List<GameObject> empty_slots = new List<GameObject>();
        List<GameObject> incorrect_slots = new List<GameObject>();
        for( int i = 0; i < word.activeHolders; i++ )
        {
            GameObject holder = word.letterHolders[ i ];
            LetterButton button = holder.GetComponentInChildren<LetterButton>();
            if( button == null )
            {
                empty_slots.Add( holder );
                continue;
            }
            char current_char = button.text.text[ 0 ];
            char required_char = Level.CurrentPuzzle.GetLetterAt( i );
            if( current_char != required_char )
            {
                incorrect_slots.Add( holder );
            }
        }
        return incorrect_slots.Count == 0 ? empty_slots.GetRandom() : incorrect_slots.GetRandom();
    }

    /// <summary>
    /// Starts a pulse: a 0.5 second scale-up to 1.05, then Step2 and Step3 call each other, moving
    /// between 0.95 and 1.05 every second. Only the X tween carries the callback, and the Y tween
    /// runs alongside with the same duration.
    /// </summary>
    public void AnimateRvButton()
    {
        if( rvButtonAnimationActive )
        {
            return;
        }
        rvButtonAnimationActive = true;
        LTDescr tween = LeanTween.scaleX( buyLetterRvButton, 1.05f, 0.5f );
        LeanTween.scaleY( buyLetterRvButton, 1.05f, 0.5f );
        tween.setOnComplete( AnimateRvButtonStep2 );
    }

    public void AnimateRvButtonStep2()
    {
        // Clearing rvButtonAnimationActive, as HideGameMaskedClicked and BuyLetterWithRV do, ends
        // the loop at the next step.
        if( !rvButtonAnimationActive )
        {
            return;
        }
        LTDescr tween = LeanTween.scaleX( buyLetterRvButton, 0.95f, 1 );
        LeanTween.scaleY( buyLetterRvButton, 0.95f, 1 );
        tween.setOnComplete( AnimateRvButtonStep3 );
    }

    public void AnimateRvButtonStep3()
    {
        if( !rvButtonAnimationActive )
        {
            return;
        }
        LTDescr tween = LeanTween.scaleX( buyLetterRvButton, 1.05f, 1 );
        LeanTween.scaleY( buyLetterRvButton, 1.05f, 1f );
        tween.setOnComplete( AnimateRvButtonStep2 );
    }

    /// <summary>
    /// Only resumes the gold timer.
    /// </summary>
    public void CancelLetterPurchase()
    {
        GoldTimer.Pause( false );
    }

    /// <summary>
    /// Raises the rewarded-hint count that BuyLetterButtonClicked compares with RVHintLimit, then
    /// places the required letter the same way as BuyLetterWithCoins, without any charge.
    /// </summary>
    public void BuyLetterWithRV()
    {
        if( rvButtonAnimationActive )
        {
            rvButtonAnimationActive = false;
            buyLetterRvButton.transform.localScale = Vector3.one;
        }
        GoldTimer.Pause(false);
        RewardedHints.Increment(TTBehaviour.levelsManager.CurrentLevel);
        HideGameMaskedClicked();
        PlaySound( "clue" );
        GameObject holder_object = FindHolderToReplace();
        LetterButton button = holder_object.GetComponentInChildren<LetterButton>();
        if( button != null )
        {
            MovedLetterCount--;
            button.text.gameObject.SetActive( false );
            button.SetHolderDefault();
        }
        int holderIndex = word.letterHolders.IndexOf( holder_object );
        char requiredLetter = Puzzle.GetLetterAt( holderIndex );
        SetButtonAsOwned( requiredLetter, holderIndex );
        Level.SetRevealed( holderIndex );
    }

    /// <summary>
    /// Charges clearBlackboardLettersCost and has the level eliminate letters among activeLetters;
    /// the count returned is subtracted from MovedLetterCount.
    /// </summary>
    public void BuyWord()
    {
        int eliminateCost = TTBehaviour.dataHolder.currentGeneralData.clearBlackboardLettersCost;
        if( !CanAffordCurrency( eliminateCost ) )
        {
            HudManager.Shop.ShowFrom( "missing_coins_for_hint" );
            PSDK.Analytics.LogHintMenuClick( "reveal_coins_not_affordable", Level.CurrentPuzzle.GetWordCombination() );
            return;
        }
        PlaySound( "reveal_word" );
        PayCurrency( eliminateCost );
        HideGameMaskedClicked();
        int removedCount = Level.EliminateBlackboardLetters( activeLetters, TTBehaviour.dataHolder.currentGeneralData );
        MovedLetterCount -=removedCount;
        PSDK.Analytics.LogHintMenuClick( "reveal_coins_affordable", Level.CurrentPuzzle.GetWordCombination() );
    }

    /// <summary>
    /// Charges the word cost, then sends every placed or owned button back to its option slot. Each
    /// is marked InWord so that SetButtonAsOwned will not skip it as already Owned when
    /// PerformWordReveal places the letters.
    /// </summary>
    public void _BuyWord()
    {
        int revealCost = TTBehaviour.dataHolder.currentGeneralData.CalculateWordCost( Level );
        if( !CanAffordCurrency( revealCost ) )
        {
            HudManager.Shop.ShowFrom( "missing_coins_for_hint" );
            PSDK.Analytics.LogHintMenuClick( "reveal_coins_not_affordable", Level.CurrentPuzzle.GetWordCombination() );
            return;
        }
        Revealed = true;
        PlaySound( "reveal_word" );
        PayCurrency( revealCost );
        HideGameMaskedClicked();
        foreach( GameObject button in activeLetters )
        {
            LetterButton letterButton = button.GetComponent<LetterButton>();
            switch( letterButton.state )
            {
                case LetterButton.LetterState.InWord:
                case LetterButton.LetterState.Owned:
                    MovedLetterCount--;
                    letterButton.state = LetterButton.LetterState.InWord;
                    letterButton.text.gameObject.SetActive( false );
                    letterButton.SetHolderDefault();
                    break;
            }
        }
        StartCoroutine( PerformWordReveal() );
        PSDK.Analytics.LogHintMenuClick( "reveal_coins_affordable", Level.CurrentPuzzle.GetWordCombination() );
    }

    /// <summary>
    /// Places one letter every 0.25 seconds in word order, so the fifth letter of a five-letter
    /// word lands one second after the first.
    /// </summary>
    IEnumerator PerformWordReveal()
    {
        for( int letter_index = 0; letter_index < Puzzle.CenterWord.Length; letter_index++ )
        {
            char letter = Puzzle.GetLetterAt( letter_index );
            SetButtonAsOwned( letter, letter_index );
            yield return new WaitForSeconds( 0.25f );
        }
    }

    public override void OnRunEnd()
    {
    }

    /// <summary>
    /// Destroys the puzzle's buttons so the next OnRunEnter starts from an empty activeLetters.
    /// </summary>
    public override void OnRunExit()
    {
        ClearWord();
    }

    void SolvePuzzle()
    {
        StartCoroutine( PerformSolve() );
    }

    /// <summary>
    /// Collects every LetterButton in the scene and, for each letter of the center word, moves the
    /// first button whose text matches. Waiting on each move runs them one after another, and
    /// removing the used button makes repeated letters, such as the two 'O's in "BOOK", use
    /// different buttons.
    /// </summary>
    IEnumerator PerformSolve()
    {
        List<LetterButton> letter_list = FindObjectsOfType<LetterButton>().ToList();
        Puzzle puzzle = TTBehaviour.levelsManager.CurrentLevel.CurrentPuzzle;
        string puzzle_word = puzzle.CenterWord;
        for( int index = 0; index < puzzle_word.Length; index++ )
        {
            char letter = puzzle_word[ index ];
            LetterButton letter_button = letter_list.FirstOrDefault( ( element ) => { return element.text.text == letter.ToString(); } );
            yield return AddButtonToWord( letter_button.gameObject );
            letter_list.Remove( letter_button );
        }
    }

    /// <summary>
    /// Grants a fixed 50 coins, unlike the public overload that takes an amount.
    /// </summary>
    void AddCoins()
    {
        EarnCurrency( 50 );
    }

    #region TTBehaviour Functions

    /// <summary>
    /// The banner is shown only when PSDK reports ready; the lifecycle overrides below leave their
    /// events without effect here.
    /// </summary>
    public override void OnRunStart()
    {
        if( PSDK.CheckReady() )
        {
            PSDK.BannerSpace.Show();
        }
    }

    public override void OnRunPause()
    {
    }

    public override void OnRunResume()
    {
    }

    public override void OnRunContinue()
    {
    }

    public override void OnRunLose()
    {
    }

    public override void OnRunStartSwitchLevel()
    {
    }

    public override void OnRunEndSwitchLevel()
    {
    }

    #endregion
}
}
