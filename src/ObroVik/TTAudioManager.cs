namespace ObroVik
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Plays sounds and music by id from the data holder's sounds asset on the same object,
    /// honouring the player's sound and music settings. Remembers the current track and whether it
    /// is paused.
    /// </summary>
    public class TTAudioManager : MonoBehaviour
    {
        AudioClip music;
        bool musicPaused;

        ScriptableSounds SoundsData { get { return GetComponent<TTDataHolder>().soundsData; } }

        public void PlaySound(string soundId)
        {
            if (!TTUserSettings.SfxOn)
            {
                return;
            }
            PlayClip(FindClip(SoundsData.sounds, soundId));
        }

        /// <summary>
        /// A missing clip is ignored, as is any clip while sound effects are off.
        /// </summary>
        public void PlayClip(AudioClip clip)
        {
            if (clip == null || !TTUserSettings.SfxOn)
            {
                return;
            }
            Debug.Log("Audio Manager::Playing Sound::" + clip.name);
        }

        /// <summary>
        /// Requesting the track already playing keeps it going; with music off any track stops.
        /// </summary>
        public void PlayMusic(string musicId)
        {
            if (!TTUserSettings.MusicOn)
            {
                StopMusic();
                return;
            }
            var clip = FindClip(SoundsData.Tracks, musicId);
            if (clip == null || (clip == music && !musicPaused))
            {
                return;
            }
            music = clip;
            musicPaused = false;
            Debug.Log("Audio Manager::Playing Music::" + clip.name);
        }

        public void PauseMusic()
        {
            if (music == null || musicPaused)
            {
                return;
            }
            musicPaused = true;
            Debug.Log("Audio Manager::Pausing Music::" + music.name);
        }

        public void ResumeMusic()
        {
            if (music == null || !musicPaused)
            {
                return;
            }
            musicPaused = false;
            Debug.Log("Audio Manager::Resuming Music::" + music.name);
        }

        public void StopMusic()
        {
            if (music != null)
            {
                Debug.Log("Audio Manager::Stopping Music::" + music.name);
            }
            music = null;
            musicPaused = false;
        }

        /// <summary>
        /// Null, with a warning, when no list has the id.
        /// </summary>
        static AudioClip FindClip(List<ScriptableClipList> list, string id)
        {
            var entry = list == null ? null : list.FirstOrDefault(element => element.id == id);
            if (entry == null)
            {
                Debug.LogWarningFormat("Audio Manager::Missing Clip::{0}", id);
                return null;
            }
            return entry.GetSound();
        }
    }
}
