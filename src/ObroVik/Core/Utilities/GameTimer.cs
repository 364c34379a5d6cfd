/*
 * Tracks play time in seconds, kept under one PlayerPrefs key. Initialize loads the stored total,
 * creating it at zero if absent, and must run before Update. Update sets the session seconds from
 * Unity's Time.time and writes the loaded total plus the session back, so TotalSeconds itself
 * never changes and nothing is counted twice.
 */
using System;
using UnityEngine;

namespace ObroVik.Core.Utilities
{
    [Serializable]
    public class GameTimer
    {
        public const string PrefKey = "GameTime";
        public const int MinutesMax = 300;
        public const int SecondsMax = 60 * MinutesMax;
        
        public int SessionSeconds;
        public int TotalSeconds;

        public GameTimer()
        {
            Debug.Log("Creating::Game Timer");
            SessionSeconds = 0;
        }
        
        /// <summary>
        /// Integer division floors: 120 stored seconds plus 59 session seconds gives 2 minutes.
        /// </summary>
        public int TotalMinutes
        {
            get
            {
                return (SessionSeconds + TotalSeconds) / 60;
            }
        }
        
        public string GenerateString()
        {
            return TotalMinutes.ToString();
        }
		
        public void Initialize()
        {
            if (!PlayerPrefs.HasKey(PrefKey))
            {
                PlayerPrefs.SetInt(PrefKey, 0);
            }
            TotalSeconds = PlayerPrefs.GetInt(PrefKey);
        }
		
        public void Update()
        {
            SessionSeconds = (int)Time.time;
            PlayerPrefs.SetInt(PrefKey, TotalSeconds + SessionSeconds);
        }
    }
}
