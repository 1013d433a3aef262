using System;
using UnityEngine;

namespace Rummy
{
    /// <summary>
    /// Carries the parameters a screen was opened with.
    /// </summary>
    public class ScreenParameterHolder : MonoBehaviour
    {
        public ScreenParameters _screenParameters;
    }

    /// <summary>
    /// Values handed to a screen when it opens.
    /// </summary>
    [Serializable]
    public class ScreenParameters
    {
        public object[] objectList;
        public GameObject[] _gameInstances;
    }
}
