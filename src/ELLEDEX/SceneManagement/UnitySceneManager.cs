/*
 * Holds a global pause flag for scene loading; only the flag is stored, and the methods start or
 * stop no loading themselves.
 */
namespace ELLEDEX.SceneManagement
{
    public static class UnitySceneManager
    {
        public static bool bSceneLoadingPaused { get; private set; }

        public static void PauseSceneLoading()
        {
            bSceneLoadingPaused = true;
        }

        public static void UnpauseSceneLoading()
        {
            bSceneLoadingPaused = false;
        }
    }
}
