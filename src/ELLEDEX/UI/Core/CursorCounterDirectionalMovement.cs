/*
 * Shifts a UI element opposite to the player's pointer screen position to give a counter-movement
 * effect. StartMovement records the element's resting anchored position once and subscribes to
 * PlayerMousePointer position changes. Each change then places the element at the rest point minus
 * the pointer position, scaled by a mouse-keyboard or joystick multiplier. StopMovement
 * unsubscribes, and OnDestroy calls it so the static event keeps no handler of a destroyed object.
 * The shared s_bMovementDisabled flag, or an offscreen pointer lock, pins the element at its rest
 * point.
 */
using WelroRix.Singletons;
using UnityEngine;

namespace ELLEDEX.UI.Core
{
    [RequireComponent(typeof(RectTransform))]
    public class CursorCounterDirectionalMovement : MonoBehaviour
    {
        [SerializeField] private RectTransform m_rectTransform = default;
        public float m_fMultiplierJoystick = 0.16666f;
		public float m_fMultiplierMK = 0.016666f;

        private Vector2 m_v2StartPosition;
        private bool m_bStartPositionSet;
        private bool m_bActive;

        /// <summary>
        /// Static, so one assignment pins every instance; the bug report screen sets it while
        /// shown.
        /// </summary>
        public static bool s_bMovementDisabled = default;

        private void Awake()
        {
            SetStartPosition();
        }

        private void OnDestroy()
        {
            if (m_bActive)
                StopMovement();
        }

        private void SetStartPosition()
        {
            if (m_bStartPositionSet)
                return;

            m_v2StartPosition = m_rectTransform.anchoredPosition;
            m_bStartPositionSet = true;
        }

        /// <summary>
        /// Does nothing while already active or while the object is inactive in the hierarchy.
        /// Without a reset, the current pointer position is applied at once.
        /// </summary>
        public void StartMovement(bool _bResetPosition = true)
        {
            if (m_bActive || !gameObject.activeInHierarchy)
                return;

            m_bActive = true;
            SetStartPosition();

            if (_bResetPosition)
                m_rectTransform.anchoredPosition = m_v2StartPosition;
            else
                OnPlayerMouseScreenPositionChanged(PlayerMousePointer.v2ScreenPosition);

            PlayerMousePointer.OnPlayerMousePointerPositionChanged += OnPlayerMouseScreenPositionChanged;
        }

        private void OnPlayerMouseScreenPositionChanged(Vector2 _v2ScreenPosition)
        {
            if(s_bMovementDisabled || PlayerMousePointer.Instance.eLockState == PlayerMouseLockState.Offscreen)
            {
                m_rectTransform.anchoredPosition = m_v2StartPosition;
                return;
            }

            // Example: with the mouse-keyboard multiplier 0.016666 and the pointer at (600, 300),
            // the element sits about 10 left and 5 down from its rest point.
            m_rectTransform.anchoredPosition = m_v2StartPosition - fGetMultiplier() * _v2ScreenPosition;
        }

        private float fGetMultiplier()
        {
            if(!MonoBehaviourSingleton<UIManager>.Instance.bUiPlayerJoystickInput())
				return m_fMultiplierMK;
			return m_fMultiplierJoystick;
		}

        public void StopMovement(bool _bResetPosition = false)
        {
            if (!m_bActive)
                return;

            m_bActive = false;
            PlayerMousePointer.OnPlayerMousePointerPositionChanged -= OnPlayerMouseScreenPositionChanged;

            if (_bResetPosition)
                m_rectTransform.anchoredPosition = m_v2StartPosition;
        }
    }
}
