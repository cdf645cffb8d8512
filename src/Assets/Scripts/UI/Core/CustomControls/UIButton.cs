/*
 * Button with an optional shortcut action, press-and-hold activation and tooltip text. A shortcut
 * button registers with the UIManager singleton only while playing, active and interactable, and
 * unregisters when any of these lapse. Hold buttons skip plain clicks and submits; instead the
 * caller feeds input each frame into bHandleHoldButtonInput, which adds up unscaled time, drives
 * the fill image or circle, and calls Press when the duration is reached. The static
 * PointerHoldButton and static events share hold state across instances, and every press is gated
 * by ValidateAction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using WelroRix.Singletons;
using ELLEDEX.InputUtils;
using ELLEDEX.UI.Core.Tooltips;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace ELLEDEX.UI.Core.CustomControls
{
    public class UIButton : Button, ITooltipProvider
    {
        public delegate bool ValidationAction();
        public delegate void ButtonHoldEvent();

        [SerializeField]  string        m_strTooltip;
        [SerializeField]  LocalizedString m_tooltip;
        [SerializeField]  bool            m_bHasShortcutAction;
        /// <summary>
        /// Rewired action id; a negative value turns the shortcut off even when
        /// m_bHasShortcutAction is set.
        /// </summary>
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))]  int m_iShortcutAction;
        [SerializeField]  bool            m_bHold;
        /// <summary>
        /// Preset that RewiredControllerManager.fGetUiHoldDuration maps to seconds when hold
        /// progress is computed.
        /// </summary>
        [SerializeField]  UIHoldInputDuration m_eHoldDuration = UIHoldInputDuration.SHORT;
        [SerializeField, Min(0f)] float m_fCustomHoldDuration = 1f;
        [SerializeField]  Image           m_holdFillImage;
        [SerializeField]  UICircle        m_holdFillCircle;
        [SerializeField]  TextMeshProUGUI m_txtButton;
        [SerializeField, Tooltip("Optional, to display an icon besides the button.")]  Image m_iconImage;

        public bool bIsHoldButton => m_bHold;

        /// <summary>
        /// True from the frame a hold starts until StopHold runs, whether by release, cancellation
        /// or completion.
        /// </summary>
        public bool bButtonHoldActive { get; private set; }

        public bool bHasShortcutAction => m_bHasShortcutAction && m_iShortcutAction >= 0;

        public int iShortcutAction => m_iShortcutAction;

        public static event ButtonHoldEvent OnStartButtonHoldGlobal;
        public        event ButtonHoldEvent OnStartButtonHold;
        public        ValidationAction ValidateAction;
        public static event ButtonHoldEvent OnStopButtonHoldGlobal;

        /// <summary>
        /// The hold button the pointer is currently over, or null; shared by all UIButton
        /// instances.
        /// </summary>
        public static UIButton PointerHoldButton { get; private set; }


        private        float m_fInputHoldTime   = 0f;
        /// <summary>
        /// Mirrors whether UIManager accepted the registration, so register and unregister each
        /// happen at most once per cycle.
        /// </summary>
        private        bool  m_bRegisteredShortcut = false;


        protected override void Awake()
        {
            base.Awake();
            // Outside play mode Awake stops here, so no subscriptions or manager listeners are
            // added.
            if (!Application.isPlaying)
            {
                return;
            }

			if (!m_tooltip.IsEmpty)
			{
				m_tooltip.StringChanged += OnLocalizedTooltipStringChanged;
			}

			SetFillProgress(0f);

            // Covers buttons enabled before UIManager exists: registration is retried once the
            // manager instance is created.
            MonoBehaviourSingleton<UIManager>.AddInstanceCreatedListener(OnUIManagerInstanceCreated);
        }

        private void OnUIManagerInstanceCreated()
        {
            TryRegisterShortcutButton();
        }

        protected override void OnEnable()
        {
            TryRegisterShortcutButton();
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            TryUnregisterShortcutButton();

            // Clears PointerHoldButton if it refers to this button, so the shared slot does not
            // keep a disabled button.
            if (isPointerInside && m_bHold)
            {
                OnPointerExitHoldButton(this);
            }

            // Cancels a running hold and raises OnStopButtonHoldGlobal, so listeners are not left
            // in a hold state.
            if (bButtonHoldActive)
            {
                StopHold();
            }

            base.OnDisable();
        }

		//////////////////////////////////////////////////////////////////////////////////////

		protected override void OnDestroy()
		{
			if (!m_tooltip.IsEmpty)
			{
				m_tooltip.StringChanged -= OnLocalizedTooltipStringChanged;
			}

			// A synthetic pointer exit with null event data lets the base class and the hold
			// bookkeeping release this button before destruction.
			if (isPointerInside)
            {
                OnPointerExit(null);
            }

            base.OnDestroy();
            ValidateAction = null;
            OnStartButtonHold = null;
            onClick.RemoveAllListeners();
        }

        protected override void OnCanvasGroupChanged()
        {
            // Reads interactability before and after the base update, so shortcut registration
            // changes only when the canvas group actually flips it.
            bool bWasInteractableBeforeGroupChange = IsInteractable();
            base.OnCanvasGroupChanged();
            bool bIsInteractableAfterChange = IsInteractable();
            if (bWasInteractableBeforeGroupChange != bIsInteractableAfterChange)
            {
                if (bIsInteractableAfterChange)
                {
                    TryRegisterShortcutButton();
                }
                else
                {
                    TryUnregisterShortcutButton();
                }
            }
        }

        private void TryRegisterShortcutButton()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            // Registration needs all of these: a valid shortcut, no existing registration, a
            // manager instance, interactability and an active button.
            if (!bHasShortcutAction 
                || m_bRegisteredShortcut
                || MonoBehaviourSingleton<UIManager>.Instance == null
                || !IsInteractable() 
                || !IsActive())
            {
                return;
            }

            // Stores the manager's answer, so a refused registration leaves the flag false and can
            // be tried again later.
            m_bRegisteredShortcut = MonoBehaviourSingleton<UIManager>.Instance.bRegisterShortcutButton(this);
        }

        private void TryUnregisterShortcutButton()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            if (!bHasShortcutAction 
                || !m_bRegisteredShortcut
                || MonoBehaviourSingleton<UIManager>.Instance == null)
            {
                return;
            }

            // The flag stays true if the manager reports that unregistration failed.
            m_bRegisteredShortcut = !MonoBehaviourSingleton<UIManager>.Instance.bUnregisterShortcutButton(this);
        }

        //////////////////////////////////////////////////////////////////////////////////////

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            if (m_bHold)
            {
                OnPointerEnterHoldButton(this);
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            if (m_bHold)
            {
                OnPointerExitHoldButton(this);
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            // Hold buttons skip the click path; a completed hold in bHandleHoldButtonInput calls
            // Press instead.
            if (m_bHold)
            {
                return;
            }

            base.OnPointerClick(eventData);
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            if (m_bHold)
            {
                return;
            }
            
            base.OnSubmit(eventData);
        }

        /// <summary>
        /// Internal entry that goes through the same validation and rumble as a click.
        /// </summary>
        internal void ShortcutPress()
        {
            Press();
        }
        
        protected override void Press()
        {
            // A failing ValidateAction cancels the press before the rumble and before onClick
            // runs.
            if (!bValidatePress())
            {
                return;
            }
            // Precondition: a UIManager instance exists by the time a press reaches this line.
            MonoBehaviourSingleton<UIManager>.Instance.ButtonPressRumble();
            base.Press();
        }

        //////////////////////////////////////////////////////////////////////////////////////

        public void SetButtonText(string _strText)
        {
            if (m_txtButton == null)
                return;
            m_txtButton.text = _strText;
        }

        public void SetIconImage(Sprite _icon)
        {
            if (m_iconImage == null)
                return;
            m_iconImage.sprite = _icon;
            m_iconImage.gameObject.SetActive(true);
        }

        //////////////////////////////////////////////////////////////////////////////////////

        private bool bValidatePress() => ValidateAction == null || ValidateAction();


        //////////////////////////////////////////////////////////////////////////////////////



        public string strGetTooltip() => m_strTooltip;


        public void SetTooltip(string _strTooltip)
        {
            m_strTooltip = _strTooltip;
            // The tooltip display is refreshed only when this button is its active provider.
            if (ReferenceEquals(ButtonTooltipDisplay.ActiveTooltipProvider, this))
                ButtonTooltipDisplay.OnTooltipChangedOnActiveTooltipProvider?.Invoke(this);
        }

        /// <summary>
        /// Localized string updates overwrite m_strTooltip, including any text set earlier through
        /// SetTooltip.
        /// </summary>
        private void OnLocalizedTooltipStringChanged(string _strValue)
        {
            SetTooltip(_strValue);
        }


        /*	==========================================================================================
         *  BUTTON HOLD INPUT	=====================================================================
         *  ==========================================================================================
         */
        /// <summary>
        /// Handles "Button hold" input for this button, if this an "hold" button.
        /// Returns true, if this button is in "hold state", which means the attached button click/press event 
        /// only would fire during this function returns true.
        /// </summary>
        internal bool bHandleHoldButtonInput(bool _bInputDown, bool _bInputHeld)
        {
            //Action cancelation during button hold input gesture
            if (bButtonHoldActive && (!_bInputHeld || !IsActive() || !IsInteractable()))
            {
                // Cancelling here raises OnStopButtonHoldGlobal, and the caller gets false for
                // this frame.
                StopHold();
                return false;
            }

            //Button-hold input started
            if (!bButtonHoldActive && _bInputDown)
            {
                // The flag is set first so that StopHold(false) below can reset it; StopHold
                // returns early when no hold is active.
                bButtonHoldActive = true;
                m_fInputHoldTime = 0f;
                //Action cancelation on input gesture start
                if (bButtonHoldActive && (!IsActive() || !IsInteractable() || !bValidatePress()))
                {
                    // No stop event is raised, because no start event was broadcast for this hold.
                    StopHold(false);
                    return false;
                }

                //Broadcast global BUTTON HOLD INPUT START event.
                OnStartButtonHold?.Invoke();
                OnStartButtonHoldGlobal?.Invoke();
            }

            //Button-hold input inactive
            if (!bButtonHoldActive)
            {
                // With no down press and no running hold, there is nothing to do this frame.
                return false;
            }

            //Button-hold input is held down
            m_fInputHoldTime += Time.unscaledDeltaTime;
            // Unscaled time keeps holds progressing while the time scale is paused. Example: with
            // a 0.5 s duration at 60 fps, each frame adds about 0.0167 s, so progress reaches 1
            // after about 30 frames.
            float fProgress = m_fInputHoldTime / fGetHoldInputDuration();
            if (fProgress >= 1f)
            {
                // Completion stops the hold before pressing, so the return below is false on the
                // completing frame.
                OnHoldCompleted();
            }
            else
            {
                SetFillProgress(fProgress);
            }

            return bButtonHoldActive;
        }


        private static void OnPointerEnterHoldButton(UIButton _holdButton)
        {
            SetActivePointerHoldButton(_holdButton);
        }

        private static void SetActivePointerHoldButton(UIButton _holdButton)
        {
            // Entering a new hold button, or leaving the current one, aborts any hold running on
            // the previous button.
            if (PointerHoldButton != null 
                && PointerHoldButton.bButtonHoldActive)
            {
                PointerHoldButton.StopHold();
            }
            PointerHoldButton = _holdButton;
        }

        private static void OnPointerExitHoldButton(UIButton _holdButton)
        {
            // An exit from a button that is not the current one leaves PointerHoldButton
            // unchanged.
            if (_holdButton == PointerHoldButton)
            {
                SetActivePointerHoldButton(null);
            }
        }

        private void SetFillProgress(float _fProgress)
        {
            // Either indicator, both or neither may be assigned; each gets the same 0-to-1
            // progress.
            if (m_holdFillImage != null)
            {
                m_holdFillImage.fillAmount = _fProgress;
            }

            if (m_holdFillCircle != null)
            {
                m_holdFillCircle.SetArc(_fProgress);
            }
        }

        private void OnHoldCompleted()
        {
            StopHold();
            //Invoke button click
            Press();
        }

        internal void StopHold(bool _bInvokeChangedEvent = true)
        {
            // Calls after the first do nothing, so the stop event fires at most once per hold.
            if (!bButtonHoldActive)    return;
            //----------------------------------------------

            bButtonHoldActive = false;
            m_fInputHoldTime = 0f;
            SetFillProgress(0f);

            if (_bInvokeChangedEvent)
            {
                OnStopButtonHoldGlobal?.Invoke();
            }

        }

        private float fGetHoldInputDuration() => RewiredControllerManager.fGetUiHoldDuration(m_eHoldDuration);
    }
}
