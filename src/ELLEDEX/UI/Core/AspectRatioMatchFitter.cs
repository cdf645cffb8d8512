/*
 * Keeps a CanvasScaler's width-or-height match in step with the aspect ratio of a RectTransform.
 * Whenever the component is enabled or that rect changes size, the width-to-height ratio is
 * clamped, rounded to two decimals and looked up in AspectRatioMatchSettings_SO. If
 * PersistentManagersInitializer has not finished yet, the update is deferred until it has.
 */
using WelroRix.Unity;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core
{
    [RequireComponent(typeof(CanvasScaler))]
    public class AspectRatioMatchFitter : UIBehaviour
    {
        [SerializeField] private RectTransform m_rectTransform = default;
        [SerializeField] private CanvasScaler m_canvasScaler = default;

        protected override void OnEnable()
        {
            base.OnEnable();
            TryUpdateCanvasScaler();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            TryUpdateCanvasScaler();
        }

        private void TryUpdateCanvasScaler()
        {
            if (OrderedInitializer<PersistentManagersInitializer>.bInitialized)
            {
                UpdateCanvasScaler();
                return;
            }

            OrderedInitializer<PersistentManagersInitializer>.AddInitializedListener(UpdateCanvasScaler);
        }

        private void UpdateCanvasScaler()
        {
            Rect rect = m_rectTransform.rect;

            // Clamping turns a zero-height rect, whose division gives infinity, into 1000. For
            // example, a 1920 by 1080 rect gives 1.777…, which rounds to 1.78.
            float fAspectRatio = Mathf.Clamp(rect.width / rect.height, 0.001f, 1000f);
            fAspectRatio = (float)Math.Round(fAspectRatio, 2);

            m_canvasScaler.matchWidthOrHeight = AspectRatioMatchSettings_SO.fGetAspectRatioMatch(fAspectRatio);
        }
    }
}
