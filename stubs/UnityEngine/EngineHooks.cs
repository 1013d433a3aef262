// Stand-in for the Unity engine: lets the other stand-ins in this assembly (DOTween) run once a
// frame and clear themselves when the host's part resets the scene.
using System;

namespace UnityEngine
{
    internal static class EngineHooks
    {
        public static void OnFrame(Action action)
        {
            Engine.frameHooks.Add(action);
        }

        public static void OnReset(Action action)
        {
            Engine.resetHooks.Add(action);
        }
    }
}
