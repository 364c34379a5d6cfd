using System;
using UnityEngine;

namespace ObroVik.WordSandwich.Utilities {
    /// <summary>
    /// True on the first call of each calendar day; the day is kept in PlayerPrefs as yyyyMMdd.
    /// </summary>
    public static class CheckDailyBonusAvailable {
        public const string Key = "DailyBonusDay";

        public static bool Perform() {
            var now = DateTime.Now;
            var today = now.Year * 10000 + now.Month * 100 + now.Day;
            if (PlayerPrefs.GetInt(Key, 0) == today) {
                return false;
            }
            PlayerPrefs.SetInt(Key, today);
            return true;
        }
    }
}
