/*
 * Plays one-shot sound effects by spawning prefab copies that destroy themselves after their clip
 * length, and keeps handles to the winning and timer sounds so they can be stopped early. Effects
 * play only when settings entry 2 is on, while background music is a single AudioSource toggled
 * directly. Init runs 0.2 seconds after Awake to cache the clip lengths and rewrite the stored
 * settings, so until then the cached lengths are still 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


namespace TeenPatti
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager instance;
        public AudioSource bgSound;

        public GameObject clickSoundPrefab;
        public GameObject cardMoveSoundPrefab;
        public GameObject winningSoundPrefab;
        public GameObject timerSoundPrefab;
        public GameObject cardDistributeSoundPrefab;
        public GameObject betSoundPrefab;

        float clickSoundLength = 0;
        float cardMoveSoundLength = 0;
        float winningSoundLength = 0;
        float timerSoundLength = 0;
        float cardDistributeSoundLength = 0;
        float betSoundLength = 0;

        /// <summary>
        /// Handles to the latest winning and timer instances, used to stop them early and to block
        /// overlapping playback.
        /// </summary>
        AudioSource winningAudioSource = null;
        AudioSource timerAudioSource = null;

        private void Awake()
        {
            instance = this;
            // Delayed through Invoke; Init dereferences GlobalGameManager.instance, which must
            // exist by then.
            Invoke("Init", 0.2f);
        }

        void Start()
        {

        }

        void Init()
        {
            // Each prefab must carry an AudioSource with a clip, or Init throws here.
            clickSoundLength = clickSoundPrefab.GetComponent<AudioSource>().clip.length;
            cardMoveSoundLength = cardMoveSoundPrefab.GetComponent<AudioSource>().clip.length;
            winningSoundLength = winningSoundPrefab.GetComponent<AudioSource>().clip.length;
            timerSoundLength = timerSoundPrefab.GetComponent<AudioSource>().clip.length;
            cardDistributeSoundLength = cardDistributeSoundPrefab.GetComponent<AudioSource>().clip.length;
            betSoundLength = betSoundPrefab.GetComponent<AudioSource>().clip.length;
            // The winning sound is cut off after at most 5 seconds, because its instance is
            // destroyed after this length.
            winningSoundLength = Mathf.Clamp(winningSoundLength, 0f, 5f);
            // Rebuilds the settings with entry 0 forced to true and entries 1 to 4 copied, so the
            // stored settings array needs at least five entries.
            bool[] musicOnSettings = new bool[] { true, GlobalGameManager.instance.GetSettingsData().settings[1], GlobalGameManager.instance.GetSettingsData().settings[2], GlobalGameManager.instance.GetSettingsData().settings[3], GlobalGameManager.instance.GetSettingsData().settings[4] };
            GlobalGameManager.instance.SetSettingsData(new SettingsData() { settings = musicOnSettings });
            bool isMusicOn = GlobalGameManager.instance.GetSettingsData().settings[0];
        }

        public void Vibrate()
        {
            bool isOn = GlobalGameManager.instance.GetSettingsData().settings[1];
        }

        public void PlayCardMoveSound()
        {
            bool isOn = GlobalGameManager.instance.GetSettingsData().settings[2];
            if (isOn)
            {
                // The copy is destroyed once its clip has had time to play; for example, a 0.4
                // second clip lives 0.4 seconds.
                GameObject obj = Instantiate(cardMoveSoundPrefab, Vector3.zero, Quaternion.identity);
                Destroy(obj, cardMoveSoundLength);
            }
        }
        public void PlayCardDistributeSound()
        {
            bool isOn = GlobalGameManager.instance.GetSettingsData().settings[2];
            if (isOn)
            {
                GameObject obj = Instantiate(cardDistributeSoundPrefab, Vector3.zero, Quaternion.identity);
                Destroy(obj, cardDistributeSoundLength);
            }
        }

        public void PlayBetSound()
        {
            bool isOn = GlobalGameManager.instance.GetSettingsData().settings[2];
            if (isOn)
            {
                GameObject obj = Instantiate(betSoundPrefab, Vector3.zero, Quaternion.identity);
                Destroy(obj, betSoundLength);
            }
        }


        public void PlayClickSound()
        {
            bool isOn = GlobalGameManager.instance.GetSettingsData().settings[2];
            if (isOn)
            {
                GameObject obj = Instantiate(clickSoundPrefab, Vector3.zero, Quaternion.identity);
                Destroy(obj, clickSoundLength);
            }
        }

        public void ToggleWinningSound(bool isShow)
        {

            bool isOn = GlobalGameManager.instance.GetSettingsData().settings[2];

            // If isShow is true but effects are off, the else branch runs, so a winning sound that
            // is already playing is still stopped.
            if (isShow && isOn)
            {
                // A second request while one is playing is refused with an error log instead of
                // stacking sounds.
                if(winningAudioSource != null && winningAudioSource.isPlaying)
                {
                    Debug.LogError("Cannot play multiple times winning audio sound");
                    return;
                }
                GameObject obj = Instantiate(winningSoundPrefab, Vector3.zero, Quaternion.identity);
                winningAudioSource = obj.GetComponent<AudioSource>();
                Destroy(obj.gameObject, winningSoundLength);
            }
            else
            {
                if(winningAudioSource!=null )
                {
                    winningAudioSource.Stop();
                    Destroy(winningAudioSource.gameObject);
                }
                 
            }
        }

        public void ToggleTimerSound(bool isShow)
        {
            bool isOn = GlobalGameManager.instance.GetSettingsData().settings[2];
            if (isShow && isOn)
            {
                // Unlike the winning sound, a repeat timer request while one is playing is ignored
                // without a log.
                if (timerAudioSource != null && timerAudioSource.isPlaying)
                {
                    return;
                }

                GameObject obj = Instantiate(timerSoundPrefab, Vector3.zero, Quaternion.identity);
                timerAudioSource = obj.GetComponent<AudioSource>();
                Destroy(obj.gameObject, timerSoundLength);
            }
            else
            {
                if (timerAudioSource != null)
                {
                    timerAudioSource.Stop();
                    Destroy(timerAudioSource.gameObject);
                }

            }
        }

        public void ToggleBgMusic(bool isPlay)
        {
            // Play and Stop are called only on a change of state, so a repeated play request does
            // not restart the track.
            if (isPlay)
            {
                if (bgSound.isPlaying == false)
                    bgSound.Play();
            }
            else
            {
                if (bgSound.isPlaying == true)
                    bgSound.Stop();
            }
        }
    }
}
