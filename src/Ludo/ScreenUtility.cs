namespace Ludo
{
    /// <summary>
    /// Shows and closes screens through the current scene's screen controller.
    /// </summary>
    public static class ScreenUtility
    {
        public static void ShowScreen(MainMenuScreens screenName)
        {
            MainMenuController.instance.ShowScreen(screenName);
        }

        public static void DestroyScreen(MainMenuScreens screenName)
        {
            MainMenuController.instance.DestroyScreen(screenName);
        }

        public static void DestroyScreen(InGameScreens screenName)
        {
            InGameUiManager.instance.DestroyScreen((int)screenName);
        }
    }
}
