/*
 * Plays game audio through one scene instance, reached through the static instance field set in
 * Awake. SetSoundData must run first: until then PlaySound and StopSound return without effect,
 * and PlayNumberSound finds no clips. PlaySound finds the configured AudioSource by type and plays
 * it in place, except for chip sounds, which are cloned so they can overlap. Number sounds get a
 * new AudioSource on each call. ToggleAudio switches sound off, and AvoidOnceAudio skips one later
 * PlaySound request.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace CasinoGames
{
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// Reassigned by every Awake, so the instance that awoke last is the one reached.
        /// </summary>
        public static SoundManager instance;

        [SerializeField] bool _isSoundOn = true;

        List<SoundData> _soundsList;
        AudioClip[] _numberSounds;

        GameObject lastNumberSound;

        /// <summary>
        /// Cleared by the next PlaySound that gets past the null and sound-off check, even when
        /// that type has no data, so exactly one such request is swallowed.
        /// </summary>
        bool _isAvoidOnceAudio;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            // Turns sound back on at start even if the serialized value was false.
            _isSoundOn = true;
        }

        public void SetSoundData(List<SoundData> m_soundData, AudioClip[] m_numberSound)
        {
            _soundsList = m_soundData;
            _numberSounds = m_numberSound;
        }

        public void AvoidOnceAudio()
        {
            _isAvoidOnceAudio = true;
        }

        /// <summary>
        /// Play number sound
        /// </summary>
        public void PlayNumberSound(int number)
        {
            // Numbers are 1-based: 1 plays _numberSounds[0]. Zero, negatives and values above the
            // array length play nothing.
            number--;
            if (_isSoundOn && _numberSounds != null && number >= 0 && _numberSounds.Length > number && _numberSounds[number] != null)
            {
                // Each call creates its own temporary object, so number sounds can overlap. None
                // plays while sound is off, and the skip flag does not apply to them.
                GameObject soundObject = new GameObject();
                soundObject.AddComponent<AudioSource>();
                AudioSource m_source;
                if (soundObject.TryGetComponent(out m_source))
                {
                    m_source.playOnAwake = false;
                    m_source.loop = false;
                    m_source.clip = _numberSounds[number];
                    m_source.Play();
                    Destroy(soundObject, m_source.clip.length);
                }
            }
        }

        public void ToggleAudio(bool isOn)
        {
            _isSoundOn = isOn;
        }

        /// <summary>
        /// Play sounds according to their type
        /// </summary>
        public void PlaySound(SoundTypes m_soundType)
        {
            if (_soundsList == null || (!_isSoundOn))
                return;

            if (_isAvoidOnceAudio)
            {
                _isAvoidOnceAudio = false;
                return;
            }

            // The first entry of the requested type is used; later entries of the same type are
            // never reached.
            SoundData data = _soundsList.Where(x => x.soundType == m_soundType).FirstOrDefault();
            if (data != null && data.soundSource != null && data.soundSource.clip != null)
            {
                if (m_soundType == SoundTypes.Chips)
                {
                    SpawnAndPlaySound(data);
                    return;
                }
                data.soundSource.Play();
            }
        }

        /// <summary>
        /// Spawn and play chips sound if SoundTypes="Chips"
        /// </summary>
        void SpawnAndPlaySound(SoundData data)
        {
            // Cloning the GameObject keeps the configured AudioSource settings; each clone is
            // destroyed after its clip length.
            GameObject m_object = Instantiate(data.soundSource.gameObject, Vector3.zero, Quaternion.identity);
            AudioSource m_source = m_object.GetComponent<AudioSource>();
            m_source.Play();
            Destroy(m_object, m_source.clip.length);
        }
        /// <summary>
        /// Stop specific sounds
        /// </summary>
        public void StopSound(SoundTypes m_soundType)
        {
            // Stopping works while sound is off too, and only the configured source stops; chip
            // clones already playing run to the end.
            if (_soundsList == null)
                return;

            SoundData data = _soundsList.Where(x => x.soundType == m_soundType).FirstOrDefault();
            if (data != null && data.soundSource != null)
            {
                data.soundSource.Stop();
            }
        }
    }

    [System.Serializable]
    public class SoundData
    {
        public AudioSource soundSource;
        public SoundTypes soundType;
    }
}
