// Stand-in for Unity UI's graphics and canvas components: Graphic (colour and alpha fades), Image,
// CanvasScaler and GraphicRaycaster. They hold the state; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasRenderer
    {
        private float m_fAlpha = 1f;

        public float GetAlpha() => m_fAlpha;
        public void SetAlpha(float _fAlpha) => m_fAlpha = _fAlpha;
    }

    public class Graphic : UIBehaviour
    {
        private float m_fFadeFrom;
        private float m_fFadeTo;
        private float m_fFadeDuration;
        private float m_fFadeTime;
        private bool m_bFadeIgnoresTimeScale;
        private bool m_bFading;

        [field: SerializeField] public Color color { get; set; } = Color.white;

        public CanvasRenderer canvasRenderer { get; } = new CanvasRenderer();

        public void CrossFadeAlpha(float _fAlpha, float _fDuration, bool _bIgnoreTimeScale)
        {
            m_fFadeFrom = canvasRenderer.GetAlpha();
            m_fFadeTo = _fAlpha;
            m_fFadeDuration = _fDuration;
            m_fFadeTime = 0f;
            m_bFadeIgnoresTimeScale = _bIgnoreTimeScale;
            m_bFading = true;
            UpdateFade(0f);
        }

        protected virtual void Update() => UpdateFade(m_bFadeIgnoresTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);

        private void UpdateFade(float _fDeltaTime)
        {
            if (!m_bFading)
            {
                return;
            }
            m_fFadeTime += _fDeltaTime;
            float fProgress = m_fFadeDuration <= 0f ? 1f : Mathf.Clamp01(m_fFadeTime / m_fFadeDuration);
            canvasRenderer.SetAlpha(m_fFadeFrom + (m_fFadeTo - m_fFadeFrom) * fProgress);
            m_bFading = fProgress < 1f;
        }
    }

    public class Image : Graphic
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public float fillAmount { get; set; } = 1f;
    }

    public class CanvasScaler : UIBehaviour
    {
        [field: SerializeField] public float matchWidthOrHeight { get; set; }
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }
}
