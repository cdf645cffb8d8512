/*
 * Shows one tooltip panel beside the player cursor while the pointer is over a Selectable that has
 * an ITooltipProvider with non-empty text. It listens to static Selectable pointer events, records
 * the provider as ActiveTooltipProvider, and repositions itself in every LateUpdate while visible.
 * Other code can invoke OnTooltipChangedOnActiveTooltipProvider to refresh the text in place.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core.Tooltips
{
    public class ButtonTooltipDisplay : MonoBehaviour
    {
        [SerializeField] private RectTransform m_rectTransform;
        [SerializeField] private TextMeshProUGUI m_text;
        [SerializeField] private RectTransform m_rtPlayerMouse;
        /// <summary>
        /// Horizontal gap between the cursor and the panel's near edge, in anchored-position units.
        /// </summary>
        [SerializeField] private float m_fXOffsetToCursor = 60f; 
        
        private bool m_bActive = false;
        
        public static ITooltipProvider ActiveTooltipProvider { get; private set; } = null;
        /// <summary>
        /// Static hook. The text is read from whichever provider is passed; it is not compared with
        /// ActiveTooltipProvider.
        /// </summary>
        public static Action<ITooltipProvider> OnTooltipChangedOnActiveTooltipProvider;

        /// <summary>
        /// Subscribes before hiding the GameObject, so the handlers still receive events while it
        /// is inactive and can show it again.
        /// </summary>
        private void Awake()
        {
            Selectable.OnPointerEnteredSelectable += OnPointerEnteredSelectable;
            Selectable.OnPointerExitedSelectable += OnPointerExitedSelectable;

            OnTooltipChangedOnActiveTooltipProvider += UpdateTooltipText;
            
            SetActive(false);
        }

        private void OnDestroy()
        {
            Selectable.OnPointerEnteredSelectable -= OnPointerEnteredSelectable;
            Selectable.OnPointerExitedSelectable -= OnPointerExitedSelectable;

            OnTooltipChangedOnActiveTooltipProvider -= UpdateTooltipText;
        }

        private void LateUpdate()
        {
            if (!m_bActive)
                return;
            
            FollowTargetPosition();
        }

        private void OnPointerEnteredSelectable(Selectable _selectable)
        {
            var tooltipProvider = _selectable.GetComponent<ITooltipProvider>();

            if (tooltipProvider == null)
                return;
            
            OnPointerEnteredTooltipProvider(tooltipProvider);
        }

        private void OnPointerEnteredTooltipProvider(ITooltipProvider _ITooltipProvider)
        {
            var strTooltip = _ITooltipProvider.strGetTooltip();

            // A provider with empty text leaves the current tooltip state untouched.
            if (string.IsNullOrEmpty(strTooltip))
                return;
            
            ActiveTooltipProvider = _ITooltipProvider;
            
            UpdateTooltipText(strTooltip);
            FollowTargetPosition();
            
            SetActive(true);
        }

        private void UpdateTooltipText(ITooltipProvider _ITooltipProvider)
        {
            m_text.text = _ITooltipProvider.strGetTooltip();
        }
        
        private void UpdateTooltipText(string _strTooltip)
        {
            m_text.text = _strTooltip;
        }

        private void FollowTargetPosition()
        {
            var v2Pos = m_rtPlayerMouse.anchoredPosition;
            
            // A cursor at or left of x 0 pins the panel by its left edge and shifts it right;
            // otherwise the panel is pinned by its right edge and shifted left. Example with
            // offset 60: cursor x -200 puts the panel at -140, and cursor x 300 puts it at 240.
            m_rectTransform.pivot = new Vector2(v2Pos.x <= 0 ? 0 : 1, 0);
            
            var fDir = v2Pos.x <= 0 ? 1 : -1; 
            
            m_rectTransform.anchoredPosition = m_rtPlayerMouse.anchoredPosition + fDir * (Vector2.right * m_fXOffsetToCursor); 
        }

        private void OnPointerExitedSelectable(Selectable _selectable)
        {
            var tooltipProvider = _selectable.GetComponent<ITooltipProvider>();

            if (tooltipProvider == null)
                return;

            // The active provider is cleared only when it is the one exited, but the panel hides
            // on any provider's exit.
            if (tooltipProvider == ActiveTooltipProvider)
                ActiveTooltipProvider = null;
            
            SetActive(false);
        }

        private void SetActive(bool _bActive)
        {
            m_bActive = _bActive;
            gameObject.SetActive(_bActive);
        }
    }
}
