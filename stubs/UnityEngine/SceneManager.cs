// Stand-in for Unity's SceneManager: the start registers the code that builds each scene in `scenes`.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Stand-in only: scene name to the code that builds it.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        // Takes effect at the next frame; an unknown name changes nothing.
        public static void LoadScene(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName))
            {
                Debug.Log("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.pendingScene = sceneName;
        }
    }
}
