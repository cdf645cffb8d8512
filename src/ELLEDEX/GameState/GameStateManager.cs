/*
 * Static game flags: current state, paused and whether any UI is active. Each is changed only
 * through its setter, and pausing also sets the time scale.
 */
using UnityEngine;

namespace ELLEDEX.GameState
{
    public static class GameStateManager
    {
        public enum GameState
        {
            MainMenu,
            InGame
        }

        public static GameState eGameState { get; private set; }
        public static bool bGamePaused { get; private set; }
        public static bool bAnyUIActive { get; private set; }

        public static void SetGameState(GameState _eGameState)
        {
            eGameState = _eGameState;
        }

        public static void ToggleGamePause()
        {
            bGamePaused = !bGamePaused;
            // A time scale of 0 freezes scaled time, while unscaled time, which the loading screen
            // fade uses, keeps running.
            Time.timeScale = bGamePaused ? 0f : 1f;
        }

        public static void SetIsAnyUIActive(bool _bAnyUIActive)
        {
            bAnyUIActive = _bAnyUIActive;
        }
    }
}
