// Stand-in for Rewired, the input system: players and their actions, fed by the host per frame (the device
// input), the last active controller, vibration motors, and the action id attribute of the inspector.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdPropertyAttribute : Attribute
    {
        public ActionIdPropertyAttribute(Type _type)
        {
        }
    }

    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();

        public sealed class PlayerHelper
        {
            private readonly List<Player> m_liPlayers = new List<Player> { new Player(0) };

            public Player GetPlayer(int _iPlayerId) => _iPlayerId >= 0 && _iPlayerId < m_liPlayers.Count ? m_liPlayers[_iPlayerId] : null;

            public IList<Player> GetPlayers() => m_liPlayers.AsReadOnly();

            internal void Tick()
            {
                foreach (Player player in m_liPlayers)
                {
                    player.Tick();
                }
            }

            internal void Reset()
            {
                m_liPlayers.Clear();
                m_liPlayers.Add(new Player(0));
            }
        }
    }

    public class Controller
    {
        private float m_fLastTimeActive;

        public ControllerType type { get; }

        internal Controller(ControllerType _eType) => type = _eType;

        public float GetLastTimeActive() => m_fLastTimeActive;

        internal void MarkActive() => m_fLastTimeActive = Time.unscaledTime;
    }

    public class Player
    {
        // Released after being held no longer than this, a press counts as a short one.
        private const float c_fShortPressMaxTime = 0.5f;

        private sealed class ActionState
        {
            public float fInput;
            public ControllerType eInputController;
            public float fValue;
            public float fPreviousValue;
            public float fPressTime;
            public float fHeldTime;
        }

        private readonly Dictionary<int, ActionState> m_dictActions = new Dictionary<int, ActionState>();
        private readonly Dictionary<int, (float fLevel, float fEndTime)> m_dictMotors = new Dictionary<int, (float, float)>();

        public int id { get; }
        public ControllerHelper controllers { get; } = new ControllerHelper();

        internal Player(int _iId) => id = _iId;

        public bool GetButton(int _iActionId) => State(_iActionId).fValue != 0f;
        public bool GetButtonDown(int _iActionId) => State(_iActionId).fValue != 0f && State(_iActionId).fPreviousValue == 0f;
        public bool GetButtonUp(int _iActionId) => State(_iActionId).fValue == 0f && State(_iActionId).fPreviousValue != 0f;
        public bool GetButtonShortPressUp(int _iActionId) => GetButtonUp(_iActionId) && State(_iActionId).fHeldTime <= c_fShortPressMaxTime;
        public float GetAxis(int _iActionId) => State(_iActionId).fValue;

        /// <summary>Device input: a button held or not on a controller of the given type, from the next frame on.</summary>
        public void SetButton(int _iActionId, bool _bHeld, ControllerType _eController = ControllerType.Keyboard) =>
            SetAxis(_iActionId, _bHeld ? 1f : 0f, _eController);

        /// <summary>Device input: an axis value on a controller of the given type, from the next frame on.</summary>
        public void SetAxis(int _iActionId, float _fValue, ControllerType _eController = ControllerType.Joystick)
        {
            State(_iActionId).fInput = _fValue;
            State(_iActionId).eInputController = _eController;
        }

        public void SetVibration(int _iMotorIndex, float _fMotorLevel, float _fDuration) =>
            m_dictMotors[_iMotorIndex] = (_fMotorLevel, Time.unscaledTime + _fDuration);

        public void StopVibration() => m_dictMotors.Clear();

        /// <summary>The level a motor vibrates at now.</summary>
        public float GetVibration(int _iMotorIndex) =>
            m_dictMotors.TryGetValue(_iMotorIndex, out (float fLevel, float fEndTime) motor) && Time.unscaledTime < motor.fEndTime ? motor.fLevel : 0f;

        private ActionState State(int _iActionId)
        {
            if (!m_dictActions.TryGetValue(_iActionId, out ActionState state))
            {
                m_dictActions[_iActionId] = state = new ActionState();
            }
            return state;
        }

        internal void Tick()
        {
            foreach (ActionState state in m_dictActions.Values)
            {
                state.fPreviousValue = state.fValue;
                state.fValue = state.fInput;
                if (state.fValue != 0f && state.fPreviousValue == 0f)
                {
                    state.fPressTime = Time.unscaledTime;
                }
                if (state.fValue == 0f && state.fPreviousValue != 0f)
                {
                    state.fHeldTime = Time.unscaledTime - state.fPressTime;
                }
                if (state.fValue != 0f)
                {
                    controllers.MarkActive(state.eInputController);
                }
            }
        }

        public sealed class ControllerHelper
        {
            private readonly Dictionary<ControllerType, Controller> m_dictControllers = new Dictionary<ControllerType, Controller>();
            private Controller m_lastActiveController;

            public Controller GetLastActiveController() => m_lastActiveController;

            internal void MarkActive(ControllerType _eType)
            {
                if (!m_dictControllers.TryGetValue(_eType, out Controller controller))
                {
                    m_dictControllers[_eType] = controller = new Controller(_eType);
                }
                controller.MarkActive();
                m_lastActiveController = controller;
            }
        }
    }
}
