/*
 * Tracks the current run score and, per level, the best and accumulated scores. The per-level
 * values are saved through TTPlayerPrefs under keys that start with "LevelN_". SetLevel switches
 * that key prefix and reloads both stored values, and GiveScore writes them back as points arrive.
 * Each change raises the static OnScoreUpdated event. That event starts with an empty delegate, so
 * raising it needs no null check.
 */
using System;
using UnityEngine;
namespace ObroVik {
    public class TTScoreManager : MonoBehaviour {
        int score;
        int bestScore;
        int accumulatedScore;
        /// <summary>
        /// Kept only in memory and never loaded or saved, so it starts at zero in each session.
        /// </summary>
        int totalAccumulatedScore;
        int previousScore;
        string prefix = "Level1_";
        int level = 1;
        public int Score {
            get { return score; }
        }
        public int BestScore {
            get { return bestScore; }
        }
        public int AccumulatedScore {
            get { return accumulatedScore; }
        }
        public int TotalAccumulatedScore {
            get { return totalAccumulatedScore; }
        }
        public int PreviousScore {
            get { return previousScore; }
        }

        /// <summary>
        /// Static, so listeners subscribe without holding a reference to an instance.
        /// </summary>
        public static event Action OnScoreUpdated = delegate { };
        void Start() {
            bestScore = TTPlayerPrefs.GetInt(prefix + "BestScore", 0);
            accumulatedScore = TTPlayerPrefs.GetInt(prefix + "AccumulatedScore", 0);
            OnScoreUpdated();
        }
        public void StartGame() {
            score = 0;
            OnScoreUpdated();
        }
        public void EndGame() {
        }
        public void SetLevel(int newLevel = 1) {
            level = newLevel;
            prefix = "Level" + level + "_";
            // For level 3 this is "Level2_", so previousScore reads the accumulated total of the
            // level before. Level 1 has no earlier level, so it gets 0 and skips the read.
            string prefixPrev = "Level" + (level - 1) + "_";
            bestScore = TTPlayerPrefs.GetInt(prefix + "BestScore", 0);
            accumulatedScore = TTPlayerPrefs.GetInt(prefix + "AccumulatedScore", 0);
            if (level == 1) {
                previousScore = 0;
            } else {
                previousScore = TTPlayerPrefs.GetInt(prefixPrev + "AccumulatedScore", 0);
            }

            OnScoreUpdated();
        }
        public int GetLevelAccumulatedScore(int index) {
            // Only indices 1 to 6 are accepted; any other index returns -1 instead of a stored
            // value.
            if (index < 1 || index > 6) {
                return -1;
            } else {
                string indexPrefix = "Level" + (index) + "_";
                return TTPlayerPrefs.GetInt(indexPrefix + "AccumulatedScore", 0);
            }
        }

        public void GiveScore(int value = 1) {

            score += value;
            accumulatedScore += value;
            totalAccumulatedScore += value;
            // The accumulated total is saved on every call, and the best score only when this run
            // beats it.
            TTPlayerPrefs.SetInt(prefix + "AccumulatedScore", accumulatedScore);
            if (score > bestScore) {
                bestScore = score;
                TTPlayerPrefs.SetInt(prefix + "BestScore", bestScore);
            }

            OnScoreUpdated();
        }

        public bool IsAboveReviveThreshold(int minScore, float minBestScoreRatio) {
            // The ratio uses float division, so score 8 and best 10 give 0.8. With bestScore 0 the
            // ratio is infinity or NaN. Neither compares less than minBestScoreRatio, so only the
            // minScore check then decides.
            float scoreRatio = score * 1f / bestScore;
            if (scoreRatio < minBestScoreRatio) {
                return false;
            } else if (score < minScore) {
                return false;
            }

            return true;
        }
    }
}
