/*
 * Raises static events so a shared info display shows this button's localized title and
 * description while the pointer is over its Selectable, and hides the display on exit.
 */
using UnityEngine;
using UnityEngine.UI;
using ELLEDEX.Loca;

namespace ELLEDEX.UI.Core
{
    [RequireComponent(typeof(Selectable))]
    public class UIScreenInfoButton : MonoBehaviour
    {
        [SerializeField] private Selectable m_selectable;
        [SerializeField] private CustomLocalizedString m_title;
        [SerializeField] private CustomLocalizedString m_description;

        public static event ShowInfoEvent OnShowInfo; 
        public static event System.Action OnHideInfo; 
        public delegate void ShowInfoEvent(string _strTitle, string _strDescription);
        
        private void Awake()
        {
            m_selectable.OnPointerEntered += OnPointerEntered;
            m_selectable.OnPointerExited += OnPointerExited;
        }

        /// <summary>
        /// Both texts are localized at hover time, so the current language is used each time.
        /// </summary>
        private void OnPointerEntered() => OnShowInfo?.Invoke(m_title.strGetLocalizedText(), m_description.strGetLocalizedText());
        private void OnPointerExited() => OnHideInfo?.Invoke();
    }
}
