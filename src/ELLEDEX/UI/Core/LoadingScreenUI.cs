/*
 * Drives the visuals of the static LoadingScreen: on Awake it hands the scene's constants to
 * LoadingScreen and subscribes to its fade events, then maps fade progress onto a CanvasGroup's
 * alpha. Each frame it pumps LoadingScreen.OnUpdate. Once a fade-out has started, it also times
 * how long the fade has run, so the loading text can appear after a set delay. A fade that
 * finishes in the None state resets the timer and hides the text.
 */
using ELLEDEX.LoadingScreenSystem;
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Core
{
    public class LoadingScreenUI : MonoBehaviour
    {
        [SerializeField] private LoadingScreenConstants m_constants = null;

        [SerializeField] private CanvasGroup m_canvasGroup = null;
        [SerializeField] private GameObject m_goRegularScreen = null;
        [SerializeField] private GameObject m_goBlackTransition = null;
        [SerializeField] private CanvasGroup m_canvasGroupBugReportHint = null;
        [SerializeField] private TextMeshProUGUI m_loadingScreenText = null;

        [SerializeField] private Animation m_loadingScreenTextAnim = null;

        private bool m_bFadeStarted = false;
        private bool m_bLoadingScreenTextActive = false;
        private float m_fTimer = 0f;

        private void Awake()
        {
            // The text starts hidden; it appears either when a regular fade-out starts or after
            // the delay counted in Update.
            m_loadingScreenText.gameObject.SetActive(false);

            LoadingScreen.s_constants = m_constants;

            LoadingScreen.OnFadeStarted += OnFadeStarted;
            LoadingScreen.OnFadeUpdate += OnFadeUpdate;
            LoadingScreen.OnFadeFinished += OnFadeFinished;

            // The screen begins fully transparent until a fade-out raises the alpha.
            m_canvasGroup.alpha = 0f;
        }

        private void OnDestroy()
        {
            // The events are static, so unsubscribing keeps LoadingScreen from calling into a
            // destroyed component.
            LoadingScreen.OnFadeStarted -= OnFadeStarted;
            LoadingScreen.OnFadeUpdate -= OnFadeUpdate;
            LoadingScreen.OnFadeFinished -= OnFadeFinished;
        }

        private void Update()
        {
            if (m_bFadeStarted)
            {
                // Unscaled time keeps the delay running even while Time.timeScale is 0.
                m_fTimer += Time.unscaledDeltaTime;

                // The flag makes this fire once; in a black transition the text is hidden when the
                // fade starts, and only this path reveals it.
                if (!m_bLoadingScreenTextActive && m_fTimer >= m_constants.fLoadingScreenTextShowTime)
                {
                    m_loadingScreenText.gameObject.SetActive(true);
                    m_bLoadingScreenTextActive = true;
                }
            }

            // Called every frame whatever the fade state.
            LoadingScreen.OnUpdate();
        }

        private void OnFadeStarted(LoadingScreen.LoadingScreenState _eLoadingScreenState)
        {
            if (_eLoadingScreenState != LoadingScreen.LoadingScreenState.FadingOut)
            {
                return;
            }

            m_loadingScreenText.gameObject.SetActive(!LoadingScreen.s_bBlackTransition);

            m_bFadeStarted = true;

            // The conditional binds after ||, so the hint is hidden in the main menu or during a
            // black transition and shown otherwise.
            m_canvasGroupBugReportHint.alpha = GameState.GameStateManager.eGameState == GameState.GameStateManager.GameState.MainMenu || LoadingScreen.s_bBlackTransition ? 0 : 1;

            m_goRegularScreen.SetActive(!LoadingScreen.s_bBlackTransition);
            m_goBlackTransition.SetActive(LoadingScreen.s_bBlackTransition);
        }

        private void OnFadeUpdate(float _fProgress)
        {
            if (LoadingScreen.eState == LoadingScreen.LoadingScreenState.FadingOut)
            {
                // Fading out raises the overlay: progress 0.25 gives alpha 0.25 here, while fading
                // in gives 0.75; any other state leaves alpha untouched.
                m_canvasGroup.alpha = _fProgress;
            }
            else if (LoadingScreen.eState == LoadingScreen.LoadingScreenState.FadingIn)
            {
                m_canvasGroup.alpha = 1f - _fProgress;
            }
        }

        private void OnFadeFinished(LoadingScreen.LoadingScreenState _eLoadingScreenState)
        {
            if (_eLoadingScreenState != LoadingScreen.LoadingScreenState.None)
            {
                return;
            }

            // Clearing the flag stops Update from advancing the timer until the next fade-out.
            m_bFadeStarted = false;

            m_loadingScreenText.gameObject.SetActive(false);
            m_bLoadingScreenTextActive = false;
            m_fTimer = 0f;
        }
    }
}
