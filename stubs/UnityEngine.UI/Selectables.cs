// Stand-in for Unity UI's Selectable, Button, Toggle and ToggleGroup, with this project's own additions
// to Selectable: the pointer entered/exited events, per instance and for any selectable.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private bool m_bInteractable = true;

        private bool m_bGroupsAllowInteraction = true;

        public static event Action<Selectable> OnPointerEnteredSelectable;
        public static event Action<Selectable> OnPointerExitedSelectable;
        public event Action OnPointerEntered;
        public event Action OnPointerExited;

        protected bool isPointerInside { get; private set; }

        public bool interactable
        {
            get => m_bInteractable;
            // Setting only stores the flag here; Unity's also deselects the object and refreshes
            // its transition.
            set => m_bInteractable = value;
        }

        public virtual bool IsInteractable() => m_bInteractable && m_bGroupsAllowInteraction;

        protected override void Awake() => m_bGroupsAllowInteraction = bGroupsAllowInteraction();

        protected override void OnCanvasGroupChanged() => m_bGroupsAllowInteraction = bGroupsAllowInteraction();

        private bool bGroupsAllowInteraction()
        {
            // Every canvas group up the chain counts here; Unity stops at a group with
            // ignoreParentGroups, which this CanvasGroup lacks.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        public virtual void OnPointerEnter(PointerEventData _eventData)
        {
            isPointerInside = true;
            OnPointerEntered?.Invoke();
            OnPointerEnteredSelectable?.Invoke(this);
        }

        public virtual void OnPointerExit(PointerEventData _eventData)
        {
            isPointerInside = false;
            OnPointerExited?.Invoke();
            OnPointerExitedSelectable?.Invoke(this);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData _eventData)
        {
            if (_eventData.button == PointerEventData.InputButton.Left)
            {
                Press();
            }
        }

        public virtual void OnSubmit(BaseEventData _eventData) => Press();

        protected virtual void Press()
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_bIsOn;
        [SerializeField] private ToggleGroup m_group;

        public enum ToggleTransition
        {
            None,
            Fade
        }

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_bIsOn;
            set => Set(value, true);
        }

        public ToggleGroup group
        {
            get => m_group;
            set
            {
                m_group = value;
                // The old group keeps this toggle here; Unity's setter unregisters it there first.
                value?.RegisterToggle(this);
            }
        }

        public void SetIsOnWithoutNotify(bool _bIsOn) => Set(_bIsOn, false);

        /// <summary>Joins the group set in the scene, keeping it to one toggle on, and shows the state at once.</summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            // Nothing unregisters a disabled toggle here, unlike Unity's OnDisable, so a disabled
            // toggle that is on still counts in ActiveToggles.
            group = m_group;
            if (m_bIsOn && m_group != null)
            {
                m_group.TurnOthersOff(this, true);
            }
            PlayEffect(true);
        }

        private void Set(bool _bIsOn, bool _bSendCallback)
        {
            if (m_bIsOn == _bIsOn)
            {
                return;
            }
            m_bIsOn = _bIsOn;
            // Turning off always works here; Unity keeps a group's last toggle on unless
            // allowSwitchOff is set, and applies group rules only while both are active.
            if (_bIsOn && m_group != null)
            {
                m_group.TurnOthersOff(this, _bSendCallback);
            }
            PlayEffect(toggleTransition == ToggleTransition.None);
            if (_bSendCallback)
            {
                onValueChanged.Invoke(_bIsOn);
            }
        }

        protected virtual void PlayEffect(bool instant)
        {
            if (graphic != null)
            {
                graphic.CrossFadeAlpha(m_bIsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> m_liToggles = new List<Toggle>();

        public void RegisterToggle(Toggle _toggle)
        {
            if (!m_liToggles.Contains(_toggle))
            {
                m_liToggles.Add(_toggle);
            }
        }

        public IEnumerable<Toggle> ActiveToggles() => m_liToggles.Where(_toggle => _toggle != null && _toggle.isOn);

        internal void TurnOthersOff(Toggle _toggle, bool _bSendCallback)
        {
            foreach (Toggle other in ActiveToggles().Where(_other => _other != _toggle).ToArray())
            {
                if (_bSendCallback)
                {
                    other.isOn = false;
                }
                else
                {
                    other.SetIsOnWithoutNotify(false);
                }
            }
        }
    }
}
