/*
 * Three rumble presets, for holding input, pressing a button and hovering; each stays null until
 * assigned, and ControllerRumble returns null for null data.
 */
using UnityEngine;

namespace ELLEDEX.InputUtils
{
    public class RumbleConstants : ScriptableObject
    {
        [SerializeField] private RumbleData m_onHoldInputRumble = null;
        [SerializeField] private RumbleData m_onButtonPressRumble = null;
        [SerializeField] private RumbleData m_onHoverRumble = null;

        public RumbleData OnHoldInputRumble => m_onHoldInputRumble;
        public RumbleData OnButtonPressRumble => m_onButtonPressRumble;
        public RumbleData OnHoverRumble => m_onHoverRumble;
    }
}
