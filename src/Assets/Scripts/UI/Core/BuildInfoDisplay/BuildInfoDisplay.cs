/*
 * Shows platform build info text on its own canvas. The text is filled in once the platform scene
 * initializer reports it is ready. Because bOnlyActiveInBugReportUi returns true, Awake hides the
 * canvas at start, and from then on the in-game bug report UI's visual state shows or hides it.
 */
using WelroRix.Unity;
using ELLEDEX.Platforms;
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Core.BuildInfoDisplay
{
    public class BuildInfoDisplay : MonoBehaviour
    {
        [SerializeField] private Canvas m_canvas;
        [SerializeField] private TextMeshProUGUI m_txtBuildInfo;

        public static BuildInfoDisplay Instance { get; private set; }

        private void Awake()
        {
            Instance = this;

            OrderedInitializer<PlatformSceneInitializer>.AddInitializedListener(SetBuildInfo);

            if (bOnlyActiveInBugReportUi())
            {
                SetVisible(false);

                IngameBugReportUI.OnVisualStateChanged += OnBugReportUiVisualStateChanged;
            }
        }

        private void OnDestroy()
        {
            IngameBugReportUI.OnVisualStateChanged -= OnBugReportUiVisualStateChanged;
        }

        private void OnBugReportUiVisualStateChanged(bool _bVisible)
        {
            SetVisible(_bVisible);
        }

        private void SetBuildInfo()
        {
            m_txtBuildInfo.text = PlatformInfoProvider.Active.strGetPlatformInfo() ?? "";
        }

        public void SetActiveExternal(bool _bActive)
        {
            // The canvas turns on only when _bActive is true and bOnlyActiveInBugReportUi is
            // false; otherwise it is hidden.
            SetVisible(_bActive && !bOnlyActiveInBugReportUi());
        }

        private void SetVisible(bool _bVisible)
        {
            m_canvas.enabled = _bVisible;
        }

        private bool bOnlyActiveInBugReportUi() => true;
    }
}
