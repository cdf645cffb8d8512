/*
 * A ScriptableObject asset of UI settings exposed through read-only properties: the start-game
 * sound, the cursor start position, colors for pending changes and for positive, negative and
 * neutral info, and horizontal offsets for smart tooltips.
 */
using ELLEDEX.Audio;
using UnityEngine;
using UnityEngine.Serialization;

namespace ELLEDEX.UI.Core
{
    public class UIConstants : ScriptableObject
    {
        public AudioClipData StartGameSFX => m_startGameSFX;

        public float fCursorStartX => m_fCursorStartX;
        public float fCursorStartY => m_fCursorStartY;

        public Color PendingChangesColor => m_pendingChangesColor;

        public Color PositiveInfoForegroundColor => m_positiveInfoForegroundColor;
        public Color NegativeInfoForegroundColor => m_negativeInfoForegroundColor;
        public Color NeutralInfoColor => m_neutralInfoColor;
        public Color NegativeInfoBackgroundColor => m_negativeInfoBackgroundColor;
        public Color PositiveInfoBackgroundColor => m_positiveInfoBackgroundColor;

        public float fSmartTooltipCursorXOffset => m_fSmartTooltipCursorXOffset;
        public float fSmartTooltipSecondLevelXOffset => m_fSmartTooltipSecondLevelXOffset;

        [SerializeField] private AudioClipData m_startGameSFX = null;

        /// <summary>
        /// The Inspector limits both start coordinates to 0–1; the defaults of 0.5 put each at the
        /// midpoint.
        /// </summary>
        [Range(0f, 1f)]
        [SerializeField] private float m_fCursorStartX = 0.5f;
        [Range(0f, 1f)]
        [SerializeField] private float m_fCursorStartY = 0.5f;

        [SerializeField] private Color m_pendingChangesColor;

        [SerializeField] private Color m_positiveInfoForegroundColor;
        [SerializeField] private Color m_negativeInfoForegroundColor;
        [SerializeField] private Color m_neutralInfoColor;

        /// <summary>
        /// Assets that stored these colors under the names m_positiveInfoColor and
        /// m_negativeInfoColor still load into the background fields.
        /// </summary>
        [FormerlySerializedAs("m_positiveInfoColor")]
        [SerializeField] private Color m_positiveInfoBackgroundColor;
        [FormerlySerializedAs("m_negativeInfoColor")]
        [SerializeField] private Color m_negativeInfoBackgroundColor;

        /// <summary>
        /// Both tooltip offsets default to 50 in newly created assets.
        /// </summary>
        [SerializeField] private float m_fSmartTooltipCursorXOffset = 50;
        [SerializeField] private float m_fSmartTooltipSecondLevelXOffset = 50;
    }
}
