/*
 * Draws an on-canvas cursor for a Rewired PlayerMouse that is steered by joystick input. After the
 * persistent managers finish initializing, it caches the PlayerMouse, scales its speeds to the
 * screen height and subscribes to both the mouse and UIManager. The cursor GameObject is active
 * only while the PlayerMouse is enabled and UIManager reports joystick UI input. Each position
 * change is converted from screen to canvas space, applied to the cursor and republished through a
 * static property and callback. Hovering a selectable slows the pointer and swaps its visuals, and
 * SetLockState confines the pointer's movement area.
 */
using WelroRix.Singletons;
using WelroRix.Unity;

using System;
using ELLEDEX.InputUtils;
using Rewired.Components;
using Rewired.Utils.Classes.Data;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core
{
    [RequireComponent(typeof(RectTransform))]
    public class PlayerMousePointer : MonoBehaviour
    {
        private static readonly int s_iActiveAnimParam = Animator.StringToHash("bActive");

        [SerializeField] private float m_fDefaultSpeed = 1f;
        [SerializeField] private float m_fSpeedOverSelectable = 0.5f;

        [SerializeField] private Canvas m_canvas = null;
        [SerializeField] private CanvasGroup m_canvasGroup = null;
        [SerializeField] private RectTransform m_rtThis = null;
        [SerializeField] private GameObject m_goDefaultVisual = null;
        [SerializeField] private GameObject m_goOverSelectableVisual = null;
        [SerializeField] private Animator m_animator = null;

        private ScreenRect m_playerMouseDefaultMovementArea;
        private RectTransform m_rtCanvas = null;
        private PlayerMouse m_playerMouse = null;
        private bool m_bShouldBeVisible = false;
        private bool m_bUiPlayerJoystickInputActive = false;

        /// <summary>
        /// Receives the canvas-space position, not raw screen pixels.
        /// </summary>
        public static Action<Vector2> OnPlayerMousePointerPositionChanged = null;

        public static Vector2 v2ScreenPosition { get; private set; }
        public static PlayerMousePointer Instance { get; private set; }
        public PlayerMouseLockState eLockState { get; private set; }

        private void Reset()
        {
            m_rtThis = transform as RectTransform;
        }

        private void OnDestroy()
        {
            // Only clears the static instance when it still points here, so a newer pointer stays
            // registered.
            if (Instance == this)
            {
                Instance = null;
            }

            if (UIManager.Instance != null)
            {
                UIManager.Instance.OnUIPlayerJoystickInputChanged -= OnUIPlayerJoystickInputChanged;
                UIManager.Instance.OnIsPointerOverUISelectableChanged -= OnIsPointerOverUISelectableChanged;
            }

            if (m_playerMouse != null)
            {
                m_playerMouse.EnabledStateChangedEvent -= OnPlayerMouseEnabledStateChanged;
                m_playerMouse.ScreenPositionChangedEvent -= OnPlayerMouseScreenPositionChanged;
            }
        }

        private void Awake()
        {
            Instance = this;
            // Initialize is deferred to this listener, and the object is then deactivated until
            // the enabled-state and joystick handlers turn it on.
            OrderedInitializer<PersistentManagersInitializer>.AddInitializedListener(Initialize);

            gameObject.SetActive(false);
        }

        private void Initialize()
        {
            m_rtCanvas = m_canvas.transform as RectTransform;

            FetchPlayerMouse();
            SetPlayerMouseSpeed();

            // Each handler runs once with the current value before subscribing, so the cursor
            // starts in sync with UIManager.
            OnUIPlayerJoystickInputChanged(UIManager.Instance.bUiPlayerJoystickInput());
            UIManager.Instance.OnUIPlayerJoystickInputChanged += OnUIPlayerJoystickInputChanged;

            OnIsPointerOverUISelectableChanged(UIManager.Instance.bIsPointerOverUISelectable);
            UIManager.Instance.OnIsPointerOverUISelectableChanged += OnIsPointerOverUISelectableChanged;
        }

        private void FetchPlayerMouse()
        {
            m_playerMouse = RewiredControllerManager.Instance.PlayerMouse;
            // The starting movement area is kept so SetLockState can restore it on Unlocked.
            m_playerMouseDefaultMovementArea = m_playerMouse.movementArea;
            m_playerMouse.EnabledStateChangedEvent += OnPlayerMouseEnabledStateChanged;
            m_playerMouse.ScreenPositionChangedEvent += OnPlayerMouseScreenPositionChanged;
            // At this point the joystick flag is still false, so this leaves the cursor inactive
            // until Initialize applies the real joystick state right afterwards.
            OnPlayerMouseEnabledStateChanged(m_playerMouse.enabled);
        }

        private void SetPlayerMouseSpeed()
        {
            // Speeds scale with screen height against 1080: at 2160 pixels the multiplier is 2 and
            // a default speed of 1 becomes 2. The fields are multiplied in place, so each call
            // compounds on the last.
            float fSpeedMultiplier = Screen.height / 1080f;
            m_fDefaultSpeed *= fSpeedMultiplier;
            m_fSpeedOverSelectable *= fSpeedMultiplier;
        }

        private void OnUIPlayerJoystickInputChanged(bool _bJoystickInput)
        {
            m_bUiPlayerJoystickInputActive = _bJoystickInput;
            // Both conditions are needed; each handler combines its new value with the other's
            // stored state.
            gameObject.SetActive(m_playerMouse.enabled && m_bUiPlayerJoystickInputActive);
        }

        private void OnPlayerMouseEnabledStateChanged(bool _bEnabled)
        {
            gameObject.SetActive(_bEnabled && m_bUiPlayerJoystickInputActive);
        }

        private void OnPlayerMouseScreenPositionChanged(Vector2 _v2ScreenPos)
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                // Without a main camera the cursor keeps its last position and nothing is
                // published.
                return;
            }

            Rect rectCanvas = m_rtCanvas.rect;

            // First get the viewport position of the screen position
            Vector2 v2ScreenViewportPoint = cam.ScreenToViewportPoint(_v2ScreenPos);

            // Now modify the view port point by the canvas rect + pivot to place it accordingly
            v2ScreenViewportPoint.x = v2ScreenViewportPoint.x * rectCanvas.width - (m_rtCanvas.pivot.x * rectCanvas.width);
            // With a 1920x1080 canvas, pivot 0.5 and viewport point (0.75, 0.5), x = 1440 - 960 =
            // 480 and y = 540 - 540 = 0, an offset from the canvas pivot.
            v2ScreenViewportPoint.y = v2ScreenViewportPoint.y * rectCanvas.height - (m_rtCanvas.pivot.y * rectCanvas.height);

            m_rtThis.anchoredPosition = v2ScreenViewportPoint;

            // Stores the canvas-space value, not the incoming screen position.
            v2ScreenPosition = v2ScreenViewportPoint;
            OnPlayerMousePointerPositionChanged?.Invoke(v2ScreenPosition);
        }

        private void OnIsPointerOverUISelectableChanged(bool _bPointerOverUISelectable)
        {
            // Over a selectable the pointer uses the slower speed, which was scaled to the screen
            // along with the default.
            m_playerMouse.pointerSpeed = _bPointerOverUISelectable ? m_fSpeedOverSelectable : m_fDefaultSpeed;

            m_goDefaultVisual.SetActive(!_bPointerOverUISelectable);
            m_goOverSelectableVisual.SetActive(_bPointerOverUISelectable);
            m_animator.SetBool(s_iActiveAnimParam, _bPointerOverUISelectable);

            if (_bPointerOverUISelectable)
            {
                // Rumble plays only on entering a selectable, not on leaving one.
                UIManager.Instance.HoverRumble();
            }
        }

        public void SetVisibilityTargetState(bool _bShouldBeVisible)
        {
            m_bShouldBeVisible = _bShouldBeVisible;
            // Only alpha changes; whether the GameObject is active stays governed by the input
            // handlers.
            m_canvasGroup.alpha = m_bShouldBeVisible ? 1 : 0;
        }

        public void SetLockState(PlayerMouseLockState _eLockState)
        {
            PlayerMouseLockState ePreviousState = eLockState;
            eLockState = _eLockState;

            switch (_eLockState)
            {
                case PlayerMouseLockState.Unlocked:
                    m_playerMouse.movementArea = m_playerMouseDefaultMovementArea;
                    break;
                case PlayerMouseLockState.ScreenCenter:
                    // A zero-size area pins the pointer so it cannot drift.
                    m_playerMouse.movementArea = new ScreenRect(.5f, .5f, 0f, 0f);
                    break;
                case PlayerMouseLockState.Offscreen:
                    // Same zero-size area as ScreenCenter but with x moved to -0.5.
                    m_playerMouse.movementArea = new ScreenRect(-.5f, .5f, 0f, 0f);
                    break;
                // Any other value still updates eLockState but leaves the movement area as it was.
                default:
                    break;
            }

            // The check runs after the new area is applied; leaving Offscreen, or setting
            // Offscreen again, asks UIManager to put the pointer back at its start position.
            if (ePreviousState == PlayerMouseLockState.Offscreen)
            {
                UIManager.Instance.SetPlayerMouseToStartPos();
            }
        }
    }
}
