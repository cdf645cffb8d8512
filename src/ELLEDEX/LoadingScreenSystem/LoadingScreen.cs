/*
 * A static state machine for the loading screen, cycling None, FadingOut, Shown, FadingIn and back
 * to None. Show and Hide start a fade, reset its timer and raise OnFadeStarted. OnUpdate, which
 * something must call every frame, advances the timer and raises OnFadeUpdate with progress from 0
 * to 1. On reaching 1 it moves on and raises OnFadeFinished. s_constants must be set before
 * OnUpdate runs during a fade.
 */
using System;
using UnityEngine;

namespace ELLEDEX.LoadingScreenSystem
{
    /// <summary>
    /// The loading screen's state: Show fades it out over the game, Hide fades it back in.
    /// The fade runs on unscaled time, advanced by OnUpdate.
    /// </summary>
    public static class LoadingScreen
    {
        public enum LoadingScreenState
        {
            None,
            FadingOut,
            Shown,
            FadingIn
        }

        public delegate void LoadingScreenStateEvent(LoadingScreenState _eLoadingScreenState);

        public static event LoadingScreenStateEvent OnFadeStarted;
        public static event Action<float> OnFadeUpdate;
        public static event LoadingScreenStateEvent OnFadeFinished;

        public static LoadingScreenConstants s_constants;
        public static bool s_bBlackTransition;

        private static float s_fFadeTime;

        public static LoadingScreenState eState { get; private set; }

        public static void Show(bool _bBlackTransition)
        {
            // The flag stays as set until the next Show; Hide leaves it unchanged.
            s_bBlackTransition = _bBlackTransition;
            StartFade(LoadingScreenState.FadingOut);
        }

        public static void Hide()
        {
            StartFade(LoadingScreenState.FadingIn);
        }

        private static void StartFade(LoadingScreenState _eFadeState)
        {
            eState = _eFadeState;
            // Starting a fade during another restarts the timer from 0 in the new state.
            s_fFadeTime = 0f;
            OnFadeStarted?.Invoke(_eFadeState);
        }

        public static void OnUpdate()
        {
            // In None or Shown nothing advances and no event is raised.
            if (eState != LoadingScreenState.FadingOut && eState != LoadingScreenState.FadingIn)
            {
                return;
            }

            s_fFadeTime += Time.unscaledDeltaTime;
            // Example: an fFadeDuration of 0.5 s and 0.25 s of unscaled time give 0.5; a zero or
            // negative duration gives 1 at once, so the fade ends on its first update.
            float fProgress = s_constants.fFadeDuration > 0f ? Mathf.Clamp01(s_fFadeTime / s_constants.fFadeDuration) : 1f;
            OnFadeUpdate?.Invoke(fProgress);

            if (fProgress < 1f)
            {
                return;
            }

            // FadingOut ends in Shown and FadingIn in None; OnFadeFinished receives the new state.
            eState = eState == LoadingScreenState.FadingOut ? LoadingScreenState.Shown : LoadingScreenState.None;
            OnFadeFinished?.Invoke(eState);
        }
    }
}
