/*
 * Wraps Unity's PlayerPrefs so missing keys yield a given default and bools are stored as ints.
 */
using UnityEngine;

namespace ObroVik
{
    /// <summary>
    /// PlayerPrefs with defaults; a bool is kept as the int 1 or 0.
    /// </summary>
    public static class TTPlayerPrefs
    {
        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            // The default is passed as 1 or 0, so a missing key gives it back; any other stored
            // int, such as 2, reads false.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }
    }
}
