/*
 * GoldTimer runs the countdown for a gold puzzle as a coroutine on its PuzzleManager, and reads
 * the level, puzzle, UI and settings through that owner. Start launches Step, which marks the
 * level's gold chance as spent and counts goldenWordTime down by frame time. Step also updates the
 * timer text and plays ticks near the start and near the end. Pause holds the countdown, and Stop
 * ends it by setting TimeLeft to -1. LetterHolderDesc wraps one letter button with its pool index
 * and lower-cased letter, and passes its state through to the button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale.Plugins.PSDK;
using ObroVik.WordSandwich.Data;
using ObroVik.WordSandwich.Utilities;
using LanmeZa;
using ObroVik;
using ObroVik.WordSandwich;
using ObroVik.Core.Extensions;
using UnityEngine;
using UnityEngine.UI;
namespace ObroVik.WordSandwich.Data {
    public class GoldTimer {
        public GoldTimer(PuzzleManager manager) {
            Debug.Log("Creating::Gold Timer");
            Owner = manager;
        }
        public PuzzleManager Owner { get; private set; }
        public LanmeZa.GoldenWordData Data {
            get { return Owner.goldenWordUI; }
        }
        public ScriptableGeneralData GeneralGameData{
            get { return Owner.GeneralGameData; }
        }
        public GameLevel Level {
            get { return Owner.Level; }
        }
        public Puzzle Puzzle {
            get { return Owner.Puzzle; }
        }
        public TTHudManager HUD {
            get { return Owner.HudManager; }
        }
        public TTAudioManager AudioManager {
            get { return HUD.AudioManager; }
        }
        public bool Paused { get; private set; }
        public bool AnimationRunning { get; private set; }
        public float TimeLeft { get; private set; }
        public void Pause(bool value) {
            Debug.LogFormat("Gold Timer::{0}", value ? "Pausing" : "Resuming");
            Paused = value;
        }
        public void Stop() {
            Debug.LogFormat("Gold Timer::Stopping");
            // The loop checks TimeLeft only after a frame step, so the countdown ends on the next
            // frame. While paused, it ends only after resuming.
            TimeLeft = -1;
        }
        public Coroutine Start() {
            return Owner.StartCoroutine(Step());
        }
        IEnumerator Step() {
            Paused = false;
            // This is an iterator, so the check runs on the first step, which StartCoroutine
            // performs at once.
            if (Puzzle.Type != PuzzleType.Gold) {
                throw new ArgumentException("performing countdown for normal puzzle type!");
            }
            // Waits one frame before marking the gold chance spent and showing the timer.
            yield return 0;
            Level.Invalidate();
            Data.ActivateTimer(true);
            Data.SetTime(GeneralGameData.goldenWordTime.ToString());
            // Starts at the full time, so the first whole-second drop, for example 60 to 59, runs
            // the tick checks.
            var previous_time = GeneralGameData.goldenWordTime;
            TimeLeft = GeneralGameData.goldenWordTime;
            while (TimeLeft > 0) {
                yield return 0;
                while (Paused) {
                    yield return 0;
                }
                TimeLeft -= Time.deltaTime;
                // Clamped so the last frame shows 0 instead of a negative number. The int cast
                // truncates, so 9.7 shows as 9.
                var time = TimeLeft < 0f ? 0f : TimeLeft;
                var current_time = (int)time;                
                if (current_time != previous_time) {
                    previous_time = current_time;
                    // Ticks once per whole-second change at 55 and above or at 10 and below, and
                    // stays silent while the main menu is shown. With 60 seconds, that means ticks
                    // at 59 to 55 and at 10 to 0.
                    if (current_time >= 55 || current_time <= 10 ) {
                        if(!TTHudManager.IsMenuMain) { AudioManager.PlaySound("clock_tick_tock"); }
                    }
                    if(current_time == 10 || current_time == 5){
                        Data.ActivateTimer(false);
                        Data.ActivateTimer(true);
                    }
                }
                Data.SetTime(string.Format("{0}", current_time));               
            }
            // Also reached after Stop, because a negative TimeLeft ends the loop.
            TimeLeft = -1;
            Data.ActivateTimer(false);
        }
        /// <summary>
        /// Plays the first clip of the animation object's controller once and waits for its length.
        /// AnimationRunning makes overlapping calls return at once, and a missing animation object
        /// ends the coroutine quietly.
        /// </summary>
        IEnumerator AnimateTimer() {
            PsdkUtils.NativeLog("Gold Timer::Attemping Animation");           
            if (Data.Animation == null) {
                yield break;
            }
            if (AnimationRunning) {
                yield break;
            }
            PsdkUtils.NativeLog("Gold Timer::Performing Animation");
            AnimationRunning = true;
            Data.Animation.SetActive(true);
            var animator = Data.Animation.GetComponent<Animator>();
            var animation = animator.runtimeAnimatorController.animationClips[0];
            yield return new WaitForSeconds(animation.length);
            Data.Animation.SetActive(false);
            AnimationRunning = false;
        }
    }
    public class LetterHolderDesc {
        public int Index;
        public LetterButton Button;
        public string Letter;

        public LetterHolderDesc(int index, GameObject holder_entity) {
            Index = index;
            Button = holder_entity.GetComponent<LetterButton>();
            // Lower-cased so it compares directly with the lower-cased centre word.
            Letter = Button.GetLetter().ToString().ToLower();
        }

        public GameObject Owner {
            get { return Button.gameObject; }
        }

        public LetterButton.LetterState State {
            get { return Button.state; }
            set { Button.state = value; }
        }
    }
}
