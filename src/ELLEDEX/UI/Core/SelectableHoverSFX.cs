/*
 * Plays a hover sound through UIManager whenever the pointer enters the assigned Selectable. It
 * uses the clip in m_sfxOverride when m_bOverrideDefaultSFX is set, and UIManager's default hover
 * sound otherwise.
 */
using ELLEDEX.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core
{
    [RequireComponent(typeof(Selectable))]
    public class SelectableHoverSFX : MonoBehaviour
    {
        [SerializeField] private Selectable m_selectable = null;

        [SerializeField] private bool m_bOverrideDefaultSFX = false;
        [SerializeField] private AudioClipData m_sfxOverride = null;

        private void Awake()
        {
            m_selectable.OnPointerEntered += OnPointerEntered;
        }

        private void OnPointerEntered()
        {
            // With the flag off, m_sfxOverride is ignored even if a clip is assigned.
            if (m_bOverrideDefaultSFX)
            {
                UIManager.PlaySelectableHoverSFX(m_sfxOverride);
            }
            else
            {
                UIManager.PlaySelectableHoverSFX();
            }
        }
    }
}
