/*
 * Handles back on the lobby: it plays a click and opens a two-button confirmation whose callback
 * closes the application.
 */
using System;
using UnityEngine;

namespace Ludo
{
    public class LobbyUIManager : MonoBehaviour, BackClickHandller
    {
        public static LobbyUIManager instance;
        [SerializeField] private ChildData _childData;
        void Awake()
        {
            instance = this;
        }

        public void OnClickedOnBackButton()
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            MessageUtilities.ShowDoubleButtonPopUP("Are you sure you want to exit?", new Action(() =>
            {
                GlobalGameManager.instance.CloseApplication();
            }));
        }
    }
}
