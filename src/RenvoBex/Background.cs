/*
 * Keeps two background slots, bg1 and bg2, and swaps them with tweens when the run switches level.
 * SelectBackground creates a prefab in the slot not on screen, at a randomly chosen side, and
 * records the opposite side as the exit point. The prefab index differs from the last one used.
 * SwitchLevel slides the current background out and the new one to 0 on the same axis. When the
 * exit tween ends, SwitchLevelStep2 flips isCurrentBg1, destroys the old background and tells
 * gameFlow the switch is over.
 */
using System.Collections.Generic;
using ObroVik;
using UnityEngine;

namespace RenvoBex {
    public class Background : TTBehaviour {
        public GameObject bg1;
        public GameObject bg2;
        public GameObject positionLeft;
        public GameObject positionRight;
        public GameObject positionUp;
        public GameObject positionDown;
        /// <summary>
        /// Index of the last prefab created, so the next pick does not repeat it.
        /// </summary>
        private int currentIndex;
        public List<GameObject> backgroundPrefabs;
        private Vector3 nextPosition;
        private Vector3 nextExitPosition; //position this bg will go to when exiting
        public float bgWidth = 14f;
        public float bgHeight = 30f;
        public AnimationCurve wipeCurve;
        /// <summary>
        /// True while bg1 is the background on screen; SelectBackground fills the other slot.
        /// </summary>
        private bool isCurrentBg1 = true;
        /// <summary>
        /// Length of each switch tween in seconds. OnRunEnter lowers it from 2 to 1.
        /// </summary>
        private float changeBgTime = 2f;
        private PositionIndex positionIndex;

        public override void Awake() {
            base.Awake();
        }

        void Start() {
            Time.timeScale = 1f;
            transform.localPosition = Vector3.zero;
            SelectBackground(true);
        }

        public void SelectBackground(bool isFirstTime = false) {
            // The first call uses prefab 5, so the list needs at least six entries. A repeat of
            // the last index is moved up by one and wraps to 0 past the end. With 4 prefabs and a
            // last index of 3, a roll of 3 becomes 4 and then 0.
            int prefabIndex = isFirstTime ? 5 : Random.Range(0, backgroundPrefabs.Count);
            if (prefabIndex == currentIndex) {
                prefabIndex++;
            }
            if (prefabIndex == backgroundPrefabs.Count) {
                prefabIndex = 0;
            }
            // Integer Random.Range excludes the upper bound, so this picks one of the four sides.
            positionIndex = (PositionIndex)Random.Range(0, 4);
            switch (positionIndex) {
                case PositionIndex.Left:
                    nextPosition = positionLeft.transform.position;
                    nextExitPosition = positionRight.transform.position;
                    break;
                case PositionIndex.Right:
                    nextPosition = positionRight.transform.position;
                    nextExitPosition = positionLeft.transform.position;
                    break;
                case PositionIndex.Up:
                    nextPosition = positionUp.transform.position;
                    nextExitPosition = positionDown.transform.position;
                    break;
                default:
                    nextPosition = positionDown.transform.position;
                    nextExitPosition = positionUp.transform.position;
                    break;
            }
            // The first background goes straight to the origin. Later ones go into the free slot
            // at the chosen side's position.
            if (isFirstTime) {
                bg1 = Instantiate(backgroundPrefabs[prefabIndex], Vector3.zero, Quaternion.identity) as GameObject;
            } else if (isCurrentBg1) {
                bg2 = Instantiate(backgroundPrefabs[prefabIndex], nextPosition, Quaternion.identity) as GameObject;
            } else {
                bg1 = Instantiate(backgroundPrefabs[prefabIndex], nextPosition, Quaternion.identity) as GameObject;
            }

            // Parents whichever slot was just filled: bg1 on a first call or when bg2 is on
            // screen, otherwise bg2.
            if (isFirstTime || !isCurrentBg1) {
                bg1.transform.SetParent(transform);
            } else {
                bg2.transform.SetParent(transform);
            }
            isFirstTime = false;
            currentIndex = prefabIndex;
        }

        public void SwitchLevel() {
            SelectBackground();
            // Read after SelectBackground has filled the slot that is not current, so next is the
            // new background.
            GameObject current = isCurrentBg1 ? bg1 : bg2;
            GameObject next = isCurrentBg1 ? bg2 : bg1;
            switch (positionIndex) {
                case PositionIndex.Left:
                case PositionIndex.Right:
                    LTDescr exitTweenX = LeanTween.moveX(current, nextExitPosition.x, changeBgTime).setEase(wipeCurve);
                    LeanTween.moveX(next, 0f, changeBgTime).setEase(wipeCurve);
                    // Only the exit tween gets the completion callback. It uses the same duration
                    // and curve as the entering tween, so both finish together.
                    exitTweenX.setOnComplete(SwitchLevelStep2);
                    break;
                case PositionIndex.Up:
                case PositionIndex.Down:
                    LTDescr exitTweenY = LeanTween.moveY(current, nextExitPosition.y, changeBgTime).setEase(wipeCurve);
                    LeanTween.moveY(next, 0f, changeBgTime).setEase(wipeCurve);
                    exitTweenY.setOnComplete(SwitchLevelStep2);
                    break;
            }
        }

        void SwitchLevelStep2() {
            // After the flip, the slot that slid out is destroyed. If bg1 was current, the flag
            // becomes false and bg1 is destroyed.
            isCurrentBg1 = !isCurrentBg1;
            if (isCurrentBg1) {

                Destroy(bg2);
            } else {
                Destroy(bg1);
            }

            gameFlow.EndSwitchLevel();
        }

        public override void OnRunEnter() {
            changeBgTime = 1;
        }

        public override void OnRunExit() {
            // The background on screen gives way to a new first one.
            Destroy(isCurrentBg1 ? bg1 : bg2);
            // Reset so that SelectBackground(true) places the new first background in bg1 at the
            // origin.
            isCurrentBg1 = true;
            SelectBackground(true);
        }


        public override void OnRunStart() {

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

        }

        public override void OnRunStartSwitchLevel() {
            // The level-switch start hook begins the swap. The end hook stays empty because
            // SwitchLevelStep2 reports the end through gameFlow.
            SwitchLevel();
        }

        public override void OnRunEndSwitchLevel() {
        }

        /// <summary>
        /// The values 0 to 3 match the integer range that SelectBackground casts into this enum.
        /// </summary>
        private enum PositionIndex {
            Left = 0,
            Right = 1,
            Up = 2,
            Down = 3
        }
    }
}
