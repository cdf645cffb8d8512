// Stand-in for Rewired's PlayerMouse component and ScreenRect: a virtual cursor that follows the hardware
// mouse or moves by a player's axes, kept inside its movement area (in screen fractions).
using System;
using UnityEngine;

namespace Rewired.Utils.Classes.Data
{
    public struct ScreenRect
    {
        public float xMin;
        public float yMin;
        public float width;
        public float height;

        public ScreenRect(float _fXMin, float _fYMin, float _fWidth, float _fHeight)
        {
            xMin = _fXMin;
            yMin = _fYMin;
            width = _fWidth;
            height = _fHeight;
        }
    }
}

namespace Rewired.Components
{
    using Rewired.Utils.Classes.Data;

    public class PlayerMouse : MonoBehaviour
    {
        private ScreenRect m_movementArea = new ScreenRect(0f, 0f, 1f, 1f);
        private Vector2 m_v2ScreenPosition;
        private Vector2 m_v2LastFramePosition;

        public int playerId;
        public float pointerSpeed = 1f;
        public bool useHardwarePointerPosition = true;
        /// <summary>The actions that move the cursor while it does not follow the hardware mouse.</summary>
        public int xAxisActionId;
        public int yAxisActionId;

        public event Action<bool> EnabledStateChangedEvent;
        public event Action<Vector2> ScreenPositionChangedEvent;

        public Vector2 screenPositionDelta { get; private set; }

        public ScreenRect movementArea
        {
            get => m_movementArea;
            set
            {
                m_movementArea = value;
                screenPosition = m_v2ScreenPosition;
            }
        }

        public Vector2 screenPosition
        {
            get => m_v2ScreenPosition;
            set
            {
                Vector2 v2Position = new Vector2(
                    Mathf.Clamp(value.x, m_movementArea.xMin * Screen.width, (m_movementArea.xMin + m_movementArea.width) * Screen.width),
                    Mathf.Clamp(value.y, m_movementArea.yMin * Screen.height, (m_movementArea.yMin + m_movementArea.height) * Screen.height));
                if (v2Position == m_v2ScreenPosition)
                {
                    return;
                }
                m_v2ScreenPosition = v2Position;
                ScreenPositionChangedEvent?.Invoke(v2Position);
            }
        }

        private void OnEnable()
        {
            m_v2LastFramePosition = m_v2ScreenPosition;
            EnabledStateChangedEvent?.Invoke(true);
        }

        private void OnDisable() => EnabledStateChangedEvent?.Invoke(false);

        private void Update()
        {
            Player player = ReInput.players.GetPlayer(playerId);
            if (useHardwarePointerPosition)
            {
                screenPosition = Input.mousePosition;
            }
            else if (player != null)
            {
                // Full tilt crosses the screen's height in a second at speed 1.
                Vector2 v2Axes = new Vector2(player.GetAxis(xAxisActionId), player.GetAxis(yAxisActionId));
                screenPosition = m_v2ScreenPosition + v2Axes * (pointerSpeed * Screen.height * Time.unscaledDeltaTime);
            }
            screenPositionDelta = m_v2ScreenPosition - m_v2LastFramePosition;
            m_v2LastFramePosition = m_v2ScreenPosition;
        }
    }
}
