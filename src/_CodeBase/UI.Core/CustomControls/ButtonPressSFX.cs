/*
 * Plays a button-press sound each time the serialized Button is clicked. It uses the UIManager
 * default sound, or the assigned override clip when the override flag is set.
 */
using ELLEDEX.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core.CustomControls
{
    [RequireComponent(typeof(Button))]
    public class ButtonPressSFX : MonoBehaviour
    {
        [SerializeField] private Button m_button;
        [SerializeField] private bool m_bOverrideDefaultSFX;
        [SerializeField] private AudioClipData m_sfxPressOverride;
        
        private void Awake()
        {
            // Subscribes once in Awake. m_button must be assigned in the Inspector, because
            // nothing here looks it up.
            m_button.onClick.AddListener(OnButtonClick);
        }

        private void OnButtonClick()
        {
            if (m_bOverrideDefaultSFX)
            {
                UIManager.PlayButtonPressSFX(m_sfxPressOverride);
                return;
            }
            
            UIManager.PlayButtonPressSFX();
        }
    }
}
