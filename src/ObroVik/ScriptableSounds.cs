/*
 * Audio asset with named music slots for the menu, the run and the dialogs, plus id-keyed clip
 * lists for sounds and music tracks. Each list entry returns one of its clips chosen uniformly at
 * random, or null when it has none, so callers must handle a missing clip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObroVik
{
    [Serializable]
    public class ScriptableClipList
    {
        public string id;
        [SerializeField] public List<AudioClip> clips;
 
        public AudioClip GetSound()
        {
            if (clips.Count == 0)
                return null;
 
            // The integer overload of Random.Range excludes the upper bound, so idx stays within 0
            // to Count-1.
            var idx = UnityEngine.Random.Range(0, clips.Count);
            return clips[idx];
        }
    }
 
    [CreateAssetMenu(fileName = "SoundsData", menuName = "ObroVik/Sounds Data")]
    public class ScriptableSounds : ScriptableObject
    {
        //  data
        [SerializeField] [Header("Must have musics")] public AudioClip menuMusic;
        [SerializeField] public AudioClip runMusic;

        [Header("Optional musics")]
        [SerializeField] public AudioClip pauseDialogMusic;
        [SerializeField] public AudioClip loseDialogMusic;
        [SerializeField] public AudioClip startRunMusic;
        [SerializeField] public AudioClip endRunMusic;
 
        [SerializeField] public AudioClip switchLevelMusic;
        
        [SerializeField] [Header("Sounds")] public AudioClip debugSound;
        [SerializeField] public List<ScriptableClipList> sounds = null;
       
        [Header("Music")]
        public List<ScriptableClipList> Tracks;
       
    }
}
