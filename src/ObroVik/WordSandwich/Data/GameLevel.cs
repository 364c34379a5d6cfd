/*
 * Holds the runtime state of one recipe level: its lock state, the current puzzle in the pack,
 * that puzzle's letter pool and the answer letters the player has revealed. The constructor
 * restores these from saved data and generates and saves fresh letter strings when none are
 * stored. Changes are saved through SaveLevel before the matching event is raised. Both letter
 * strings use EmptyChar for a slot that has been removed or not yet revealed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroVik.Core.Extensions;
using ObroVik.Core.Utilities;
using ObroVik.WordSandwich.Data;
using ObroVik.WordSandwich.Utilities;
using UnityEngine;


namespace ObroVik.WordSandwich.Data {
    public class GameLevel {
        public readonly int Id;
        /// <summary>
        /// Changed only by Unlock, from Locked to Unlocked, and by AttemptLevelComplete, to
        /// Completed.
        /// </summary>
        public LevelStateType State { get; private set; }
        public readonly Recipe Recipe;
        public readonly Sprite RecipeImage;
        /// <summary>
        /// Static definition of the level: its recipe name, its puzzle pack and its unlock cost.
        /// </summary>
        Level _data;
        public int PuzzleIndex { get; private set; }
        /// <summary>
        /// The letter pool for the current puzzle. ClearIncorrectLetters writes EmptyChar into the
        /// slots it removes.
        /// </summary>
        public string PuzzleLetters { get; private set; }
        /// <summary>
        /// Holds one character per letter of the current centre word, with EmptyChar until that
        /// letter is revealed.
        /// </summary>
        public string BoughtLetters { get; private set; }
        public const char EmptyChar = '-';

        public event EventHandler Unlocked;
        public event EventHandler Completed;
        public event EventHandler PuzzleIndexChanged;


        public GameLevel(int id, Level data) {
            _data = data;
            Id = id;
            Recipe = GameData.Instance.GetRecipe(data.Recipe);
            RecipeImage = GameData.Instance.GetImage(data.Recipe);
            
            PuzzleIndex = LoadLevel.PuzzleIndex(id);
            State = LoadLevel.State(id);
            // PuzzleIndex must be loaded before these strings, because generating BoughtLetters
            // reads CurrentPuzzle.
            PuzzleLetters = LoadPuzzleLetters(id);
            BoughtLetters = LoadBoughtLetters(id);
        }

        
        /// <summary>
        /// /////////////////// properties ///////////////////////
        /// </summary> 

        public string Name {
            get { return _data.Recipe; }
        }
        public int TotalPuzzles {
            get { return _data.PuzzlePack.Count; }
        }
        public Puzzle CurrentPuzzle {
            get { return _data.PuzzlePack[PuzzleIndex]; }
        }
        public int NextPuzzleIndex {
            // Wraps around at the end of the pack: with 5 puzzles, index 4 gives 0. A pack with no
            // puzzles would throw a divide-by-zero here.
            get { return (PuzzleIndex + 1) % TotalPuzzles; }
        }
        public int UnlockTarget {
            get { return _data.Cost; }
        }
        public int RevealedLettersCount {
            // Every letter that is not EmptyChar counts: "b-e--" gives 2.
            get { return BoughtLetters.Length - BoughtLetters.CountChar(EmptyChar); }
        }
         /// <summary>
         /// Equals the number of EmptyChar slots in BoughtLetters.
         /// </summary>
         public int HiddenLettersCount {
            get { return BoughtLetters.Length - RevealedLettersCount; }
        }
        public bool HasEliminatedLetters {
            // True when any pool slot holds EmptyChar, as ClearIncorrectLetters leaves behind.
            get { return PuzzleLetters.CountChar(EmptyChar) > 0; }
        }

        /// <summary>
        /// /////////////////// methods ///////////////////////
        /// </summary> 
        public bool CanBeUnlocked(int solved_count) {
            // Only a Locked level qualifies. For example, with Cost 12, solved_count 11 fails and
            // 12 passes.
            if (State != LevelStateType.Locked) {
                return false;
            }
            if (solved_count < UnlockTarget) {
                return false;
            }
            return true;
        }
        public GameLevel Unlock() {
            if (State != LevelStateType.Locked) {
                // An Unlocked or Completed level throws here, so check CanBeUnlocked or State
                // before calling.
                throw new NotImplementedException("requested level is already unlocked::" + Name);
            }
            State = LevelStateType.Unlocked;
            SaveLevel.State(this).Raise(Unlocked); // This is the last thing which is happening, since event can change state again

            return this;
        }

        public void Invalidate() {
            // Called when a gold countdown starts: the puzzle's gold chance is spent, so leaving
            // and coming back shows it as a normal puzzle until the index moves on.
            SaveLevel.GoldSpent(this, true);
        }

        public int RevealRandomLetter() {
            // Builds an index list from BoughtLetters using EmptyChar and picks one entry at
            // random. That slot is then revealed, and its index is returned.
            var index = BoughtLetters.GenerateIndexList(EmptyChar).GetRandom();
           return SetRevealed(index);
        }
        public int SetRevealed(int index) {
            // Copies the answer letter at this index into BoughtLetters and saves the string. The
            // returned index lets the caller update that slot.
            BoughtLetters = BoughtLetters.ReplaceAt(index, CurrentPuzzle.GetLetterAt(index));
            SaveLevel.BoughtLetters(this, BoughtLetters);
            return index;
        }

        /// <summary>
        /// AttemptLevelComplete must run before the index moves, because it tests whether the
        /// current puzzle is the last one. With 3 puzzles at index 2 on a first pass, the level
        /// completes, the index wraps to 0 and the result is Move_To_Next_Level. The same step on
        /// an already completed level gives Loop, and going from index 0 to 1 gives Move_To_Next.
        /// </summary>
        public PuzzleIncrementResult IncrementPuzzleIndex() {
            var is_level_complete = AttemptLevelComplete();
            PuzzleIndex = NextPuzzleIndex;
            PuzzleLetters = GenerateNewPuzzleLetters();
            BoughtLetters = GenerateBoughtLetters();
            // Both letter strings for the new puzzle are generated and saved before the index is
            // saved and PuzzleIndexChanged is raised.
            SaveLevel.PuzzleIndex(this).Raise(PuzzleIndexChanged);
            return is_level_complete ? PuzzleIncrementResult.Move_To_Next_Level 
                                      : PuzzleIndex == 0 ? PuzzleIncrementResult.Loop : PuzzleIncrementResult.Move_To_Next;
        }
 

        
        /// <summary>
        /// LetterHolderLists sorts the holders into correct and incorrect groups against the
        /// lower-cased centre word. Both passes edit letter state, and PuzzleLetters is saved once
        /// after both. Returns the total number of letters taken out of the answer.
        /// </summary>
        public int EliminateBlackboardLetters(List<GameObject> holders, ScriptableGeneralData data) {
            var holder_list = new LetterHolderLists(CurrentPuzzle.CenterWord.ToLower(), holders);
            var wrong_count = ClearIncorrectLetters(holder_list);
            var right_count = UpdateCorrectLetters(holder_list);
            SaveLevel.PuzzleLetters(this, PuzzleLetters);
            return wrong_count + right_count;
        }

        /// <summary>
        /// For each correct letter already placed in the answer, compares it with the centre-word
        /// letter at its holder's position. A match is left alone; a mismatch is counted and its
        /// button returns to its holder. With "bread", an "e" sitting in slot 1 ('r') is sent back.
        /// </summary>
        int UpdateCorrectLetters(LetterHolderLists list) {
            var count = 0;
            var word = CurrentPuzzle.CenterWord.ToLower();
            var word_holder = LanmeZa.PuzzleManager.Instance.word;
            var in_word_letters = list.Correct.Where(element => element.State == LanmeZa.LetterButton.LetterState.InWord);
            foreach(var item in in_word_letters){
                var holder = item.Owner.GetComponent<LanmeZa.LetterButton>().holder;                
                var holder_index = word_holder.letterHolders.IndexOf(holder.gameObject);
                var word_letter = word[holder_index];
                if(word_letter == item.Letter[0]){
                    continue;
                }          
                count++;
                item.State = LanmeZa.LetterButton.LetterState.InWord;
                item.Button.SetHolderDefault();
            }
            return count;
        }

        /// <summary>
        /// Each incorrect letter is blanked in PuzzleLetters at its index and its button is hidden.
        /// Only the ones that were placed in the answer are counted and sent back to their holder.
        /// </summary>
        int ClearIncorrectLetters (LetterHolderLists list) {
            var count = 0;            
            foreach(var item in list.Incorrect){
                PuzzleLetters = PuzzleLetters.ReplaceAt(item.Index, EmptyChar);
                item.Owner.SetActive(false);
                if(item.State == LanmeZa.LetterButton.LetterState.InWord){
                    count++;
                    item.State = LanmeZa.LetterButton.LetterState.InWord;
                    item.Button.SetHolderDefault();
                }       
            }
            return count;
        }


        /// <summary>
        /// Fires at most once per level. A Completed level returns false, and only the last puzzle
        /// of the pack, whose next index wraps to 0, can complete it. State is saved before
        /// Completed is raised.
        /// </summary>
        bool AttemptLevelComplete() {
            if (State == LevelStateType.Completed) {
                return false;
            }
            if (NextPuzzleIndex != 0) {
                return false;
            }
            State = LevelStateType.Completed;
            SaveLevel.State(this).Raise(Completed);
            return true;
        }  

        string LoadPuzzleLetters(int id) {
            var key = GenerateStringKey.PuzzleLetters(id);
            // Uses the saved pool when one exists; otherwise it generates a new pool, which also
            // saves it.
            return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : GenerateNewPuzzleLetters();
        }
        string LoadBoughtLetters(int id) {
            var key = GenerateStringKey.BoughtLetters(id);
            return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : GenerateBoughtLetters();
        }
        string GenerateNewPuzzleLetters() {
            var result = GeneratePuzzleLetters.Perform(this);
            SaveLevel.PuzzleLetters(this, result);
            return result;
        }
        string GenerateBoughtLetters() {
            // Builds a string of EmptyChar as long as the centre word, so "bread" gives "-----",
            // and saves it at once.
            var letters = string.Empty.PadRight(CurrentPuzzle.CenterWord.Length, EmptyChar);
            SaveLevel.BoughtLetters(this, letters);
            return letters;
        }
    }
}
