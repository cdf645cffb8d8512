/*
 * A singleton component holding the UI's input state. Each frame it records per player whether the
 * last used controller is a joystick, raising OnJoystickInputActiveChanged when that flips. It
 * follows the selectable under the pointer through the static Selectable enter and exit events and
 * keeps a list of rule sets used as a stack. Its serialized fields carry the player mouse, submit
 * and cancel action ids and rumble presets. The Selectable handlers are added in Awake and removed
 * in OnDestroy.
 */
using System.Collections.Generic;
using Rewired;
using Rewired.Components;
using UnityEngine;
using UnityEngine.UI;
using WelroRix.Singletons;

namespace ELLEDEX.InputUtils
{
    public class RewiredControllerManager : MonoBehaviourSingleton<RewiredControllerManager>
    {
        /// <summary>
        /// Hold lengths in seconds: fGetUiHoldDuration returns 1.5 for LONG and 0.5 for SHORT or
        /// any other value.
        /// </summary>
        private const float c_fShortHoldDuration = 0.5f;
        private const float c_fLongHoldDuration = 1.5f;

        public delegate void JoystickInputActiveChangedEvent(ControllerType _eLastActiveControllerType, int _iPlayerId);
        public event JoystickInputActiveChangedEvent OnJoystickInputActiveChanged;

        [SerializeField] private PlayerMouse m_playerMouse = null;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iUISubmitInput = RewiredConsts.Actions.UISubmit;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iUICancelInput = RewiredConsts.Actions.UICancel;
        [SerializeField] private RumbleConstants m_rumbleConstants = null;

        public static bool s_bPointerOverUiSelectable;

        /// <summary>
        /// Player id mapped to whether that player's last controller was a joystick; a player with
        /// no entry counts as not using one.
        /// </summary>
        private readonly Dictionary<int, bool> m_dictJoystickInput = new Dictionary<int, bool>();
        private readonly List<ControllerMapRuleSet> m_liControllerMapRuleSets = new List<ControllerMapRuleSet>();
        private Selectable m_pointerOverSelectable;

        public PlayerMouse PlayerMouse => m_playerMouse;
        public int iUISubmitInput => m_iUISubmitInput;
        public int iUICancelInput => m_iUICancelInput;
        public RumbleConstants RumbleConstants => m_rumbleConstants;
        public IReadOnlyList<ControllerMapRuleSet> liControllerMapRuleSets => m_liControllerMapRuleSets;

        public static float fGetUiHoldDuration(UIHoldInputDuration _eHoldDuration) =>
            _eHoldDuration == UIHoldInputDuration.LONG ? c_fLongHoldDuration : c_fShortHoldDuration;

        protected override void Awake()
        {
            base.Awake();
            // The events are static, so OnDestroy must remove these handlers or a destroyed
            // manager would still be called back.
            Selectable.OnPointerEnteredSelectable += OnPointerEnteredSelectable;
            Selectable.OnPointerExitedSelectable += OnPointerExitedSelectable;
        }

        protected override void OnDestroy()
        {
            Selectable.OnPointerEnteredSelectable -= OnPointerEnteredSelectable;
            Selectable.OnPointerExitedSelectable -= OnPointerExitedSelectable;
            base.OnDestroy();
        }

        private void Update()
        {
            // Players with no last active controller are skipped. For example, player 0 starts
            // with no entry (false); a joystick press stores true and fires the event with
            // Joystick; using the mouse stores false and fires with Mouse; switching on to the
            // keyboard fires nothing, as both count as not a joystick.
            foreach (Player player in ReInput.players.GetPlayers())
            {
                Controller lastActiveController = player.controllers.GetLastActiveController();
                if (lastActiveController == null)
                {
                    continue;
                }

                bool bJoystick = lastActiveController.type == ControllerType.Joystick;
                if (bJoystick == bJoystickInput(player.id))
                {
                    continue;
                }

                m_dictJoystickInput[player.id] = bJoystick;
                OnJoystickInputActiveChanged?.Invoke(lastActiveController.type, player.id);
            }
        }

        public bool bJoystickInput(int _iPlayerId) => m_dictJoystickInput.TryGetValue(_iPlayerId, out bool bJoystick) && bJoystick;

        /// <summary>The player whose controller was used last, or null before any input.</summary>
        public Player GetLastActivePlayer()
        {
            // Keeps the controller with the greatest last active time; with a strict comparison, a
            // tie keeps the player listed first.
            Player lastActivePlayer = null;
            float fLastTimeActive = float.MinValue;
            foreach (Player player in ReInput.players.GetPlayers())
            {
                Controller controller = player.controllers.GetLastActiveController();
                if (controller != null && controller.GetLastTimeActive() > fLastTimeActive)
                {
                    lastActivePlayer = player;
                    fLastTimeActive = controller.GetLastTimeActive();
                }
            }
            return lastActivePlayer;
        }

        /// <summary>Whether the pointer is over a selectable, and which one's GameObject.</summary>
        public bool bIsPointerOverGameObject(out GameObject _goPointerOver)
        {
            _goPointerOver = m_pointerOverSelectable != null ? m_pointerOverSelectable.gameObject : null;
            return _goPointerOver != null;
        }

        private void OnPointerEnteredSelectable(Selectable _selectable)
        {
            m_pointerOverSelectable = _selectable;
        }

        private void OnPointerExitedSelectable(Selectable _selectable)
        {
            // Clears only on exit from the stored selectable, so an exit from an old one arriving
            // after entry into a new one keeps the new one.
            if (_selectable == m_pointerOverSelectable)
            {
                m_pointerOverSelectable = null;
            }
        }

        /// <summary>
        /// Duplicates are allowed; Pop removes only the last match, so two pushes of BUG_REPORT
        /// need two pops, and popping a set not in the list does nothing.
        /// </summary>
        public void PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet _eRuleSet)
        {
            m_liControllerMapRuleSets.Add(_eRuleSet);
        }

        public void PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet _eRuleSet)
        {
            int iIndex = m_liControllerMapRuleSets.LastIndexOf(_eRuleSet);
            if (iIndex >= 0)
            {
                m_liControllerMapRuleSets.RemoveAt(iIndex);
            }
        }
    }
}
