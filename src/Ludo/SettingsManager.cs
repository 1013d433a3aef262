/*
 * Screen for the music, sound effect and vibration settings. Start reads the shared settings and
 * shows each flag as an on or an off object. Every button flips one flag, writes the settings back
 * through SetSettingsData and redraws. Back returns to color selection in the main menu scene and
 * otherwise removes the in-game settings screen.
 */
using DG.Tweening;
using System;
using UnityEngine;
using static Ludo.ChildData;

namespace Ludo
{
    public class SettingsManager : MonoBehaviour, BackClickHandller
    {
        [SerializeField] private ChildData _childData;
        private SettingsData settingsData;
        void Start()
        {
            settingsData = GlobalGameManager.instance.GetSettingsData();
            UpdateData();
        }

        void UpdateData()
        {
            _childData.musicUI.Toggle(settingsData.isMusicOn);
            _childData.sfxUI.Toggle(settingsData.isSfxOn);
            _childData.vibrations.Toggle(settingsData.isVibrationsOn);
        }

        public void OnClickedOnBackButton()
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            if (GlobalGameManager.instance.GetSceneName() == GameScenes.MainMenu)
            {
                ScreenUtility.ShowScreen(MainMenuScreens.ColorSelection);
            }
            else
            {
                ScreenUtility.DestroyScreen(InGameScreens.Settings);
            }
        }

        public void OnClickOnButton(string eventName)
        {
            // Back skips the click here because OnClickedOnBackButton plays its own.
            if(eventName != "back")
            {
                SoundManager.instance.PlaySound(Sounds.Click);
            }
            switch (eventName)
            {
                case "back":
                    {
                        OnClickedOnBackButton();
                    }
                    break;
                case "music":
                    {
                        settingsData.isMusicOn = !settingsData.isMusicOn;
                        GlobalGameManager.instance.SetSettingsData(settingsData);
                        // Music also asks the SoundManager to apply the new state at once.
                        SoundManager.instance.UpdateSounds();
                        UpdateData();
                    }
                    break;
                case "sfx":
                    {
                        settingsData.isSfxOn = !settingsData.isSfxOn;
                        GlobalGameManager.instance.SetSettingsData(settingsData);
                        UpdateData();
                    }
                    break;
                case "vibrations":
                    {
                        settingsData.isVibrationsOn = !settingsData.isVibrationsOn;
                        GlobalGameManager.instance.SetSettingsData(settingsData);
                        UpdateData();
                    }
                    break;
                default:
                    Debug.LogError("Unahandled Ui Event found in Settings Data . ");
                    break;
            }
        }
    }
    /// <summary>
    /// Namespace-level holder of the three settings rows, imported by the using static at the top.
    /// </summary>
    [Serializable]
    public class ChildData
    {
        public SettingsUI musicUI;
        public SettingsUI sfxUI;
        public SettingsUI vibrations;

        [Serializable]
        public class SettingsUI
        {
            [SerializeField] private GameObject onObject;
            [SerializeField] private GameObject offObject;

            /// <summary>
            /// Exactly one of the pair is active: true shows the on object, false the off object.
            /// </summary>
            public void Toggle(bool isShow)
            {
                onObject.SetActive(isShow);
                offObject.SetActive(!isShow);
            }
        }
    }
}
