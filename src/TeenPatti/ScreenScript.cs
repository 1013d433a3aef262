/*
 * Shows or hides one UI screen, choosing the routine by uiScreen and deciding on hide whether the
 * screen object is destroyed or only deactivated. The layer a screen lives in, taken from the main
 * menu or in-game UI manager, drives that choice: screens in the resident layer are kept inactive
 * for reuse. A request made while a toggle is in progress is retried on a zero-delay Invoke with
 * the latest arguments. GetScreenType returns the enum that matches the screen's family, so
 * callers can tell screens apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TeenPatti
{
    public class ScreenScript : MonoBehaviour
    {
        [Header("Screen Name")]
        public UIHandllerScreen uiScreen;
        [Header("Event Name")]
        public ScreenType screenType;

        [Header("Event Name TeenPatti")]
        public InGameScreensTeenPatti inGameTeenPattiScreenType;

        private bool isHidingScreen;
        private bool isAnimatingScreen;
        private bool isWaitingForMethodToCallAgain;
        private bool isShowCurrentScreen;
        private bool isAvoidDestroyCurrentScreen;

        /// <summary>
        /// Replays the most recent ToggleScreen request using the arguments stored in the fields.
        /// </summary>
        void WaitAndCallMethodAgain()
        {
            ToggleScreen(isShowCurrentScreen, isAvoidDestroyCurrentScreen);
        }
        public void ToggleScreen(bool isShow, bool isAvoidDestroy = false)
        {
            // Stored before the busy check, so a deferred retry uses the last request rather than
            // the first.
            isShowCurrentScreen = isShow;
            isAvoidDestroyCurrentScreen = isAvoidDestroy;
            if (isAnimatingScreen)
            {
                // Only one retry is queued; later calls made while busy just overwrite the stored
                // arguments.
                if (!IsInvoking("WaitAndCallMethodAgain"))
                    Invoke("WaitAndCallMethodAgain", 0);
                return;
            }
            isHidingScreen = false;
            switch (uiScreen)
            {
                case UIHandllerScreen.MainMenu:
                    StartCoroutine(AnimateMainMenuScreen(isShow, isAvoidDestroy));
                    break;
                case UIHandllerScreen.InGameTeenPatti:
                    StartCoroutine(AnimateInGameScreenTeenPatti(isShow, isAvoidDestroy));
                    break;
                case UIHandllerScreen.Registration:
                    StartCoroutine(AnimateRegisrationScreen(isShow, isAvoidDestroy));
                    break;
                default:
                    Debug.LogError("Unhandled Screen in ScreenScript.ToggleScreen");
                    break;
            }
        }

        private IEnumerator AnimateMainMenuScreen(bool isShowStartAnimation, bool isAvoidDestroy)
        {
            isAnimatingScreen = true;
            foreach (AnimatableObject obj in GetComponentsInChildren<AnimatableObject>())
            {
                obj.Animate(isShowStartAnimation);
            }

            if (isShowStartAnimation == false)
            {
                isHidingScreen = true;
                // Without a MainMenuController the layer stays LAYER_3, so the screen is
                // deactivated rather than destroyed.
                UIScreenLayers layer = UIScreenLayers.LAYER_3;
                if (MainMenuController.instance != null)
                {
                    layer = MainMenuController.instance.GetScreenLayer(screenType);
                }
                if (!isAvoidDestroy)
                {
                    if (layer != UIScreenLayers.LAYER_3) /// this screen exit in layer 3 so no need to remove
                        DestroyScreen();
                    else
                        gameObject.SetActive(false);
                }
            }

            // Both flags are cleared before the first yield, so they are reset by the time
            // StartCoroutine returns.
            isHidingScreen = false;
            isAnimatingScreen = false;
            yield return new WaitForEndOfFrame();
        }

        private IEnumerator AnimateInGameScreenTeenPatti(bool isShowStartAnimation, bool isAvoidDestroy)
        {
            if (isShowStartAnimation == false)
            {
                isHidingScreen = true;
                // LAYER_3 is used when the in-game UI manager is missing; because it differs from
                // LAYER_0, the screen is destroyed in that case.
                UIScreenLayers layer = UIScreenLayers.LAYER_3;
                if (InGameManagerUITeenPatti.instance != null)
                {
                    layer = InGameManagerUITeenPatti.instance.GetScreenLayer(inGameTeenPattiScreenType);
                }
                else
                {
                    Debug.LogError("1 Null reference exception found InGameManagerUITeenPatti instanc is null in AnimateInGameScreens.ScreenScript ");
                }

                if (!isAvoidDestroy)
                {
                    if (layer != UIScreenLayers.LAYER_0) /// this screen exit in layer 0 so no need to remove
                        DestroyScreen();
                    else
                        gameObject.SetActive(false);
                }
            }

            isHidingScreen = false;
            isAnimatingScreen = false;
            if (InGameManagerUITeenPatti.instance == null)
            {
                Debug.LogError("2 Null reference exception found InGameUiManager instanc is null in AnimateInGameScreens.ScreenScript ");
            }
            yield return new WaitForEndOfFrame();
        }

        private IEnumerator AnimateRegisrationScreen(bool isShowStartAnimation, bool isAvoidDestroy)
        {
            // Registration screens have no resident layer, so hiding destroys them unless
            // isAvoidDestroy is set.
            if (isShowStartAnimation == false)
            {
                isHidingScreen = true;
                if (!isAvoidDestroy)
                    DestroyScreen();
            }

            isHidingScreen = false;
            isAnimatingScreen = false;
            yield return new WaitForEndOfFrame();
        }

        #region UTILITY
        /// <summary>
        /// True only while a hide branch is running; each routine sets it back to false before
        /// yielding.
        /// </summary>
        public bool IsHiding()
        {
            return isHidingScreen;
        }
        public void DestroyScreen()
        {
            Destroy(gameObject);
        }
        /// <summary>
        /// Callers get a boxed enum and must cast it to ScreenType or InGameScreensTeenPatti
        /// depending on uiScreen; Registration and any other value log an error and fall back to
        /// screenType.
        /// </summary>
        public object GetScreenType()
        {
            switch (uiScreen)
            {
                case UIHandllerScreen.MainMenu:
                    return screenType;
                case UIHandllerScreen.InGameTeenPatti:
                    return inGameTeenPattiScreenType;

                default:
                    Debug.LogError("Unhandled Screen in ScreenScript.ToggleScreen");
                    break;
            }

            return screenType;
        }
        public bool IsActive()
        {
            return gameObject.activeInHierarchy;
        }
        #endregion
    }
}
