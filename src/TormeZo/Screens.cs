using System;
using UnityEngine;

namespace TormeZo
{
    /// <summary>
    /// A screen of the draw game's front screen, found by its name.
    /// </summary>
    [Serializable]
    public class Screens
    {
        public InGameScreens screenName;
        public GameObject screenObject;
    }

    public enum InGameScreens
    {
        Message
    }
}
