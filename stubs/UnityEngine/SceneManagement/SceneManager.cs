// Stand-in for UnityEngine.SceneManagement.SceneManager: scenes are not written; a load clears the scene's objects
// (not DontDestroyOnLoad ones) on the next frame and raises sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static string s_Pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) => s_Pending = sceneName;

        internal static void FinishLoad()
        {
            if (s_Pending == null) return;
            var scene = new Scene(s_Pending);
            s_Pending = null;
            foreach (var go in Engine.s_Objects.ToArray())
                if (go.transform.m_Parent is null && !go.m_DontDestroy && !go.m_Destroyed) Engine.DestroyNow(go);
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            s_Pending = null;
            sceneLoaded = null;
        }
    }
}
