namespace TeenPatti
{
    /// <summary>
    /// Which screen manager a ScreenScript belongs to.
    /// </summary>
    public enum UIHandllerScreen
    {
        MainMenu,
        InGameTeenPatti,
        Registration
    }

    public enum ScreenType
    {
        MainMenu,
        Rules
    }

    public enum InGameScreensTeenPatti
    {
        Chat,
        GameInfo
    }

    /// <summary>
    /// Screen layers from the bottom (LAYER_0) to the top (LAYER_3).
    /// </summary>
    public enum UIScreenLayers
    {
        LAYER_0,
        LAYER_1,
        LAYER_2,
        LAYER_3
    }
}
