/*
 * Plays background music and one-shot sound effects, each gated by a flag in GlobalGameManager's
 * settings data. Awake publishes the static instance; Start then caches every effect prefab's clip
 * length and brings the music in line with settings. Init must run before PlaySound, which reads
 * the cached lengths.
 */
using UnityEngine;

namespace Ludo
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager instance;
        public AudioSource bgMusic;
        public GameObject[] sounds;
        float[] soundLength;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            Init();
            UpdateSounds();
        }

        public void Init()
        {
            soundLength = new float[sounds.Length];
            for (int i = 0; i < sounds.Length; i++)
            {
                soundLength[i] = sounds[i].GetComponent<AudioSource>().clip.length;
            }
            Debug.Log("Enter in Init sound is music on = " + GlobalGameManager.instance.GetSettingsData().isMusicOn);
            if (!GlobalGameManager.instance.GetSettingsData().isMusicOn)
            {

                bgMusic.Stop();
            }
            PlaybgSound();
        }

        public void PlaySound(Sounds soundName)
        {
            if (GlobalGameManager.instance.GetSettingsData().isSfxOn)
            {
                int soundIndex = (int)soundName;
                // The enum value indexes both sounds and soundLength, so enum order must match the
                // inspector array order; the spawned copy is destroyed once its clip length
                // elapses.
                Destroy(Instantiate(sounds[soundIndex], Vector3.zero, Quaternion.identity), soundLength[soundIndex]);
            }
        }

        /// <summary>
        /// Music is started or stopped only when its playing state differs from the setting, so
        /// repeated calls never restart the track.
        /// </summary>
        public void UpdateSounds()
        {
            if (GlobalGameManager.instance.GetSettingsData().isMusicOn)
            {
                if (!bgMusic.isPlaying)
                {
                    bgMusic.Play();
                }
            }
            else
            {
                if (bgMusic.isPlaying)
                {
                    bgMusic.Stop();
                }
            }
        }
        public void StopbgSound()
        {

        }

        public void PlaybgSound()
        {

        }
    }
}
