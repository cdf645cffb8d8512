/*
 * Owns the UI side of input: each frame it picks a UI player from the controller manager, sends
 * that player's buttons to registered input receivers, shortcut buttons and a timed hold input,
 * and keeps the player-driven virtual mouse and the EventSystem switched on only while at least
 * one dependency is registered. Update works in a fixed priority: an external hold input takes the
 * whole frame, then receivers get a chance, and shortcut handling runs only when no receiver
 * handled input. LateUpdate then matches the mouse's enabled state to the dependency set.
 * OrderedAwake must run before OrderedStart, and nothing updates until OrderedStart sets
 * m_bInitialized. Static helpers play UI sounds, start controller rumble and place tooltips.
 */
using System;
using System.Collections.Generic;
using WelroRix.Singletons;
using WelroRix.Unity;
using ELLEDEX.Audio;
using ELLEDEX.GameState;
using ELLEDEX.InputUtils;
using ELLEDEX.UI.Core.CustomControls;
using Rewired;
using Rewired.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace ELLEDEX.UI.Core
{
    public class UIManager : MonoBehaviourSingleton<UIManager>
#region Interfaces
        , IOrderedInitializable
#endregion
    {
#region events delegates
        /// <summary>
        /// Raised only when the pointer-over-selectable flag actually flips, with the new value.
        /// </summary>
        public delegate void PointerOverUISelectableChangedEvent(bool _bPointerOverGameObject);
        public event PointerOverUISelectableChangedEvent OnIsPointerOverUISelectableChanged;

        /// <summary>
        /// Raised when the UI player's input device change switches the mouse between hardware and
        /// virtual pointer, or when that update is forced.
        /// </summary>
        public delegate void UIPlayerJoystickInputChangedEvent(bool _bJoystickInput);
        public event UIPlayerJoystickInputChangedEvent OnUIPlayerJoystickInputChanged;

        /// <summary>
        /// Callback signatures for StartExternalHoldInput: progress is elapsed time divided by the
        /// hold duration and is only reported while below 1, and the validator cancels the hold as
        /// soon as it returns false.
        /// </summary>
        public delegate void UIHoldInputUpdateEvent(float _fProgress);
        public delegate void UIHoldInputFinishEvent();
        public delegate bool UIHoldInputValidationEvent();
#endregion

#region constants
        /// <summary>
        /// The object under the pointer must carry this tag for bIsPointerOverUISelectable to
        /// become true.
        /// </summary>
        private const string c_strUISelectableTag = "UI_Selectable";
#endregion

#region inspector fields
        [SerializeField] private UIConstants m_uiConstants;
        [SerializeField] private CoreUIAudioConstants m_coreUiAudioConstants;
        [SerializeField] private AspectRatioMatchSettings_SO m_aspecRatioMatchSettings;
        /// <summary>
        /// Rewired action ids read by the bUiSwitch...InputDown queries.
        /// </summary>
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iUiSwitchLeftPrimaryAction;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iUiSwitchRightPrimaryAction;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iUiSwitchLeftSecondaryAction;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iUiSwitchRightSecondaryAction;
#endregion

#region fields and properties
        private bool m_bInitialized;
        /// <summary>
        /// Counts dependencies registered with visibility; the pointer graphic is shown while this
        /// is above zero.
        /// </summary>
        private int m_iPlayerMouseVisibilityDependencies;
        public int iUISubmitAction { get; private set; }
        public int iUICancelAction { get; private set; }
        public PlayerMouse PlayerMouse { get; private set; }
        /// <summary>
        /// Polled in registration order by HandleShortcutButtonInputs.
        /// </summary>
        private readonly List<UIButton> m_liShortcutButtons = new List<UIButton>();
        /// <summary>
        /// A hold button that has captured input; while set, it is the only shortcut polled.
        /// </summary>
        private UIButton m_activeShortcutHoldButton;
        /// <summary>
        /// Polled from last to first, so the most recently added receiver is asked first.
        /// </summary>
        private readonly List<IUiInputReceiver> m_liActiveInputReceivers = new List<IUiInputReceiver>();
        /// <summary>
        /// Receivers wait here until the end of the current polling pass, so one added during
        /// bHandleUiInput is first asked on the next frame.
        /// </summary>
        private readonly List<IUiInputReceiver> m_liAddActiveInputReceivers = new List<IUiInputReceiver>();
        /// <summary>
        /// A set, so registering the same owner twice counts once and leaves the visibility counter
        /// unchanged.
        /// </summary>
        private readonly HashSet<MonoBehaviour> m_hashPlayerMouseDependencies = new HashSet<MonoBehaviour>();

        /// <summary>
        /// Static so the static sound and rumble helpers can reach it; null whenever no
        /// player-mouse dependency exists.
        /// </summary>
        private static Player s_reUiPlayer;
        private bool m_bPlayerMouseEnabled = false;
        private EventSystem m_eventSystem;

        /// <summary>
        /// Null when no UIManager instance exists.
        /// </summary>
        public static UIConstants UIConstants =>
            MonoBehaviourSingleton<UIManager>.Instance?.m_uiConstants;

        private bool m_bIsPointerOverUISelectable;
        public bool bIsPointerOverUISelectable
        {
            get => m_bIsPointerOverUISelectable;
            // Mirrors the value into RewiredControllerManager and raises the event only when it
            // changes, so listeners are not called every frame.
            private set
            {
                if (m_bIsPointerOverUISelectable != value)
                {
                    m_bIsPointerOverUISelectable = value;
                    RewiredControllerManager.s_bPointerOverUiSelectable = m_bIsPointerOverUISelectable;
                    OnIsPointerOverUISelectableChanged?.Invoke(m_bIsPointerOverUISelectable);
                }
            }
        }

        /// <summary>
        /// Static so the static start and stop hold helpers share one looping sound.
        /// </summary>
        private static Audio.AutoRecycleAudioSource s_buttonHoldSfx;

        /// <summary>
        /// While true, Update runs only the external hold and skips receivers and shortcuts.
        /// </summary>
        private bool m_bHandleExternalHoldInput;
        private float m_fExternalHoldInputTime;
        private RuntimeUiHoldInputData m_externalHoldInputData;

        private UIHoldInputUpdateEvent m_onUpdateHoldInput;
        private UIHoldInputValidationEvent m_validateExternalHoldInput;
        private UIHoldInputFinishEvent m_onCompleteHoldInput;
        private UIHoldInputFinishEvent m_onCancelHoldInput;

        private static RumbleRuntimeData s_holdRumbleRuntimeData;
#endregion

#region public functions
        /// <summary>
        /// Publishes the serialized constant assets as global instances, keeps the player mouse off
        /// until a dependency needs it, caches the submit and cancel ids and subscribes to device,
        /// button-hold and slider events before signalling the initializer.
        /// </summary>
        public void OrderedAwake(OrderedInitializer.InitializationCallback _finishedCallback)
        {
            CoreUIAudioConstants.Instance = m_coreUiAudioConstants;
            AspectRatioMatchSettings_SO.InitializeInstance(m_aspecRatioMatchSettings);
            
            PlayerMouse = MonoBehaviourSingleton<RewiredControllerManager>.Instance.PlayerMouse;
            PlayerMouse.enabled = false;
            CacheInputActionIds();
            
            MonoBehaviourSingleton<RewiredControllerManager>.Instance.OnJoystickInputActiveChanged += OnJoystickInputActiveChanged;
            UIButton.OnStartButtonHoldGlobal += OnStartButtonHold;
            UIButton.OnStopButtonHoldGlobal += OnStopButtonHold;
            BoxSlider.OnPointerDownStateChanged += OnBoxSliderPointerDownStateChanged;
            _finishedCallback?.Invoke();
        }

        private void CacheInputActionIds()
        {
            iUISubmitAction = MonoBehaviourSingleton<RewiredControllerManager>.Instance.iUISubmitInput;
            iUICancelAction = MonoBehaviourSingleton<RewiredControllerManager>.Instance.iUICancelInput;
        }

        /// <summary>
        /// The EventSystem starts disabled and is only switched on together with the player mouse
        /// in EnablePlayerMouse.
        /// </summary>
        public void OrderedStart(OrderedInitializer.InitializationCallback _finishedCallback)
        {
            m_eventSystem = EventSystem.current;
            m_eventSystem.enabled = false;
            m_bInitialized = true;
            
            _finishedCallback?.Invoke();
        }

        /// <summary>
        /// Order matters: the UI player and pointer state are refreshed first, because the hold,
        /// receiver and shortcut paths all read s_reUiPlayer.
        /// </summary>
        private void Update()
        {
            if (!m_bInitialized)
            {
                return;
            }
            
            UpdateUIPlayer();
            // Short-circuit evaluation means obj is only read when the pointer is actually over a
            // GameObject.
            bIsPointerOverUISelectable = MonoBehaviourSingleton<RewiredControllerManager>.Instance.bIsPointerOverGameObject(out GameObject obj) &&
                                         obj.CompareTag(c_strUISelectableTag);

            // A running external hold consumes the frame, so no receiver or shortcut can react to
            // the same button.
            if (m_bHandleExternalHoldInput)
            {
                UpdateExternalHoldInput();
                return;
            }
            
            // A receiver that handled input blocks shortcut handling for this frame.
            if (bProcessUiInputHandlers())
            {
                return;
            }
            
            HandleShortcutInputs();
        }

        /// <summary>
        /// Runs after all Update calls, so dependencies added or removed during this frame's
        /// Updates take effect before rendering.
        /// </summary>
        private void LateUpdate()
        {
            if (!m_bInitialized)
            {
                return;
            }
            
            UpdatePlayerMouseEnabledState();
        }

        /// <summary>
        /// Events for players other than the current UI player are ignored.
        /// </summary>
        private void OnJoystickInputActiveChanged(ControllerType _eLastActiveControllerType, int _iPlayerId)
        {
            if (s_reUiPlayer == null || s_reUiPlayer.id != _iPlayerId)
            {
                return;
            }
            OnJoystickInputChangedUiPlayer(_eLastActiveControllerType == ControllerType.Joystick);
        }

        /// <summary>
        /// Joystick input means the virtual pointer no longer follows the hardware mouse; for
        /// example, switching to a pad sets useHardwarePointerPosition to false and moves the
        /// cursor to its start position. _bForceUpdate reapplies this even when the mode is
        /// unchanged.
        /// </summary>
        private void OnJoystickInputChangedUiPlayer(bool _bJoystickInput, bool _bForceUpdate = false)
        {
            bool bUseHardwarePointer = !_bJoystickInput;
            if (bUseHardwarePointer == PlayerMouse.useHardwarePointerPosition && !_bForceUpdate)
            {
                return;
            }
            
            PlayerMouse.useHardwarePointerPosition = bUseHardwarePointer;
            if (!bUseHardwarePointer)
            {
                SetPlayerMouseToStartPos();
            }
            OnUIPlayerJoystickInputChanged?.Invoke(_bJoystickInput);
        }

        public bool bUiPlayerJoystickInput() =>
            s_reUiPlayer != null && MonoBehaviourSingleton<RewiredControllerManager>.Instance.bJoystickInput(s_reUiPlayer.id);

        /// <summary>
        /// Pressing a box slider plays the drag-start sound and releasing it plays the drag-finish
        /// sound.
        /// </summary>
        private void OnBoxSliderPointerDownStateChanged(bool _bPointerDown) =>
            PlayOneShotSFX(_bPointerDown ? CoreUIAudioConstants.SfxDragDropStart : CoreUIAudioConstants.SfxDragDropFinish);

        public static void PlaySelectableHoverSFX() =>
            PlayOneShotSFX(CoreUIAudioConstants.SfxButtonHover);
        public static void PlaySelectableHoverSFX(AudioClipData _overrideSfx) =>
            PlayOneShotSFX(_overrideSfx);
        public static void PlayButtonPressSFX() =>
            PlayOneShotSFX(CoreUIAudioConstants.SfxButtonPress);
        public static void PlayButtonPressSFX(AudioClipData _overrideSfx) =>
            PlayOneShotSFX(_overrideSfx);

        public static void StartButtonHoldSFX() =>
            OnStartButtonHold();

        /// <summary>
        /// The rumble runtime data is stored so OnStopButtonHold can stop the same rumble; no
        /// rumble starts when there is no UI player.
        /// </summary>
        private static void OnStartButtonHold()
        {
            s_buttonHoldSfx = UIAudio.PlayLoop(CoreUIAudioConstants.SfxButtonHold);
            s_holdRumbleRuntimeData = s_reUiPlayer == null ? null :
                ControllerRumble.Instance.StartControllerRumble(
                    s_reUiPlayer.id,
                    MonoBehaviourSingleton<RewiredControllerManager>.Instance.RumbleConstants.OnHoldInputRumble);
        }

        public static void StopButtonHoldSFX() =>
            OnStopButtonHold();

        /// <summary>
        /// The sound reference is cleared after stopping, so a second stop call does not stop it
        /// again.
        /// </summary>
        private static void OnStopButtonHold()
        {
            ControllerRumble.Instance.StopRumble(s_holdRumbleRuntimeData);
            if (s_buttonHoldSfx == null)
            {
                return;
            }
            
            s_buttonHoldSfx.StopPlaying();
            s_buttonHoldSfx = null;
        }

        public static void PlayMenuBackSFX() =>
            PlayOneShotSFX(CoreUIAudioConstants.SfxMenuBack);

        public static void PlaySwitchPageSFX() =>
            PlayOneShotSFX(CoreUIAudioConstants.SfxMenuSwitchPage);

        public static void PlayOneShotSFX(AudioClipData _audioClipData) =>
            UIAudio.PlayOneShot(_audioClipData);

        /// <summary>
        /// Only a newly added dependency with the visibility flag raises the counter. Going from 0
        /// to 1 shows the pointer and, if the mouse is already enabled, re-centres it; the first
        /// registration also makes LateUpdate enable the mouse. An owner first added with the flag
        /// false and later with true is not counted, because the set already holds it.
        /// </summary>
        public void AddPlayerMouseDependency(MonoBehaviour _dependency, bool _bAddVisibilityDependency = true)
        {
            if (m_hashPlayerMouseDependencies.Add(_dependency) && _bAddVisibilityDependency)
            {
                m_iPlayerMouseVisibilityDependencies++;
                if (m_iPlayerMouseVisibilityDependencies == 1)
                {
                    PlayerMousePointer.Instance.SetVisibilityTargetState(true);
                    if (m_bPlayerMouseEnabled)
                    {
                        SetPlayerMouseToStartPos();
                    }
                }
            }
        }

        /// <summary>
        /// Callers should pass the same visibility flag they used when adding, so the counter
        /// returns to zero and the pointer is hidden when the last visible dependency leaves.
        /// </summary>
        public void RemovePlayerMouseDependency(MonoBehaviour _dependency, bool _bRemoveVisibilityDependency = true)
        {
            if (m_hashPlayerMouseDependencies.Remove(_dependency) && _bRemoveVisibilityDependency)
            {
                m_iPlayerMouseVisibilityDependencies--;
                if (m_iPlayerMouseVisibilityDependencies == 0)
                {
                    PlayerMousePointer.Instance.SetVisibilityTargetState(false);
                }
            }
        }
#endregion

#region private functions
        /// <summary>
        /// Enables the mouse when the dependency set becomes non-empty and disables it when it
        /// empties. A UI player is picked first if none is set, for example when the dependency was
        /// added after this frame's Update, so the mouse gets a player id.
        /// </summary>
        private void UpdatePlayerMouseEnabledState()
        {
            if (m_bPlayerMouseEnabled)
            {
                if (m_hashPlayerMouseDependencies.Count == 0)
                {
                    EnablePlayerMouse(false);
                }
            }
            else if (m_hashPlayerMouseDependencies.Count > 0)
            {
                if (s_reUiPlayer == null)
                {
                    UpdateUIPlayer();
                }
                EnablePlayerMouse(true);
            }
        }

        /// <summary>
        /// The mouse component, the cached flag and the EventSystem are always switched together;
        /// enabling also resets the cursor position.
        /// </summary>
        private void EnablePlayerMouse(bool _bEnable)
        {
            PlayerMouse.enabled = _bEnable;
            m_bPlayerMouseEnabled = _bEnable;
            m_eventSystem.enabled = _bEnable;
            if (m_bPlayerMouseEnabled)
            {
                SetPlayerMouseToStartPos();
            }
        }
        
        /// <summary>
        /// Start position is a fraction of the screen size; for example, 1920x1080 with start
        /// fractions 0.5 and 0.5 gives (960, 540).
        /// </summary>
        public void SetPlayerMouseToStartPos()
        {
            PlayerMouse.screenPosition = new Vector2(Screen.width * m_uiConstants.fCursorStartX, Screen.height * m_uiConstants.fCursorStartY);
        }

        /// <summary>
        /// Without dependencies there is no UI player, so every button query returns false.
        /// Otherwise the last active player becomes the UI player, and a change rebinds the mouse,
        /// reapplies the joystick or pointer mode and refreshes the EventSystem.
        /// </summary>
        private void UpdateUIPlayer()
        {
            if (m_hashPlayerMouseDependencies.Count == 0)
            {
                s_reUiPlayer = null;
                return;
            }

            Player lastActivePlayer = MonoBehaviourSingleton<RewiredControllerManager>.Instance.GetLastActivePlayer();
            if (lastActivePlayer != s_reUiPlayer)
            {
                s_reUiPlayer = lastActivePlayer;
                if (s_reUiPlayer != null)
                {
                    PlayerMouse.playerId = s_reUiPlayer.id;
                    OnJoystickInputChangedUiPlayer(MonoBehaviourSingleton<RewiredControllerManager>.Instance.bJoystickInput(s_reUiPlayer.id));

                    //need to change the values of the event system twice for the ui to refresh
                    bool bEventSystemEnabled = m_eventSystem.enabled;
                    // The previous state is restored afterwards, so a disabled EventSystem stays
                    // disabled.
                    m_eventSystem.enabled = false;
                    if (bEventSystemEnabled)
                    {
                        m_eventSystem.enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Null entries are skipped, and the first receiver returning true stops the pass. Pending
        /// receivers are merged after the pass whether or not input was handled.
        /// </summary>
        private bool bProcessUiInputHandlers()
        {
            bool bInputHandled = false;
            for (int i = m_liActiveInputReceivers.Count - 1; i >= 0; i--)
            {
                IUiInputReceiver inputReceiver = m_liActiveInputReceivers[i];
                if (inputReceiver == null)
                {
                    continue;
                }
                
                if (inputReceiver.bHandleUiInput(s_reUiPlayer))
                {
                    bInputHandled = true;
                    break;
                }
            }

            if (m_liAddActiveInputReceivers.Count > 0)
            {
                for (int i = 0; i < m_liAddActiveInputReceivers.Count; i++)
                {
                    m_liActiveInputReceivers.Add(m_liAddActiveInputReceivers[i]);
                }
                m_liAddActiveInputReceivers.Clear();
            }
            
            return bInputHandled;
        }

        /// <summary>
        /// A captured hold button keeps exclusive polling until its handler returns false, and is
        /// then released. Without one, a pointer-held button tracked by UIButton gets submit-hold
        /// handling, and regular shortcuts run only when that returns false.
        /// </summary>
        private void HandleShortcutInputs()
        {
            if (m_activeShortcutHoldButton != null)
            {
                if (!bHandleShortcutButtonHoldInput(m_activeShortcutHoldButton))
                {
                    m_activeShortcutHoldButton = null;
                    return;
                }
            }
            else if (!bHandleSubmitHoldInput())
            {
                HandleShortcutButtonInputs();
            }
        }

        /// <summary>
        /// A receiver already active or pending is ignored.
        /// </summary>
        public void AddActiveInputReceiver(IUiInputReceiver _IInputReceiver)
        {
            if (m_liActiveInputReceivers.Contains(_IInputReceiver) || m_liAddActiveInputReceivers.Contains(_IInputReceiver))
            {
                return;
            }
            m_liAddActiveInputReceivers.Add(_IInputReceiver);
        }

        /// <summary>
        /// Removes from both lists, so a pending receiver is never promoted later.
        /// </summary>
        public void RemoveActiveInputReceiver(IUiInputReceiver _IInputReceiver)
        {
            m_liAddActiveInputReceivers.Remove(_IInputReceiver);
            m_liActiveInputReceivers.Remove(_IInputReceiver);
        }

        /// <summary>
        /// Returns 0 when there is no UI player.
        /// </summary>
        public float fUiAxisInput(int _iInputAction) =>
            s_reUiPlayer == null ? 0 : s_reUiPlayer.GetAxis(_iInputAction);
        
        public bool bSubmitInputDown() => bButtonDown(iUISubmitAction);
        
        public bool bSubmitInputShortPressUp() => bButtonShortPressUp(iUISubmitAction);
        
        public bool bCancelInputDown() => bButtonDown(iUICancelAction);
        
        public bool bUiSwitchLeftPrimaryInputDown() => bButtonDown(m_iUiSwitchLeftPrimaryAction);
        
        public bool bUiSwitchRightPrimaryInputDown() => bButtonDown(m_iUiSwitchRightPrimaryAction);
        
        public bool bUiSwitchLeftSecondaryInputDown() => bButtonDown(m_iUiSwitchLeftSecondaryAction);
        
        public bool bUiSwitchRightSecondaryInputDown() => bButtonDown(m_iUiSwitchRightSecondaryAction);
        
        /// <summary>
        /// All button queries return false while there is no UI player.
        /// </summary>
        public bool bButtonDown(int _iInputAction) => 
            s_reUiPlayer != null && s_reUiPlayer.GetButtonDown(_iInputAction);

        public bool bButtonHeld(int _iInputAction) => 
            s_reUiPlayer != null && s_reUiPlayer.GetButton(_iInputAction);

        public bool bButtonUp(int _iInputAction) => 
            s_reUiPlayer != null && s_reUiPlayer.GetButtonUp(_iInputAction);

        public bool bButtonShortPressUp(int _iInputAction) => 
            s_reUiPlayer != null && s_reUiPlayer.GetButtonShortPressUp(_iInputAction);

        private bool bHandleShortcutButtonHoldInput(UIButton _button) =>            
            bHandleButtonHoldInput(_button, _button.iShortcutAction);        

        private bool bHandleSubmitHoldInput() => 
            UIButton.PointerHoldButton != null && 
            bHandleButtonHoldInput(UIButton.PointerHoldButton, iUISubmitAction);

        /// <summary>
        /// Passes this frame's down and held states to the button, whose return value decides
        /// whether the hold continues.
        /// </summary>
        private bool bHandleButtonHoldInput(UIButton _button, int _iInputAction) =>
            _button.bHandleHoldButtonInput(bButtonDown(_iInputAction), bButtonHeld(_iInputAction));

        /// <summary>
        /// Uses the asset's int conversion as the action id and its hold data as the duration
        /// settings.
        /// </summary>
        public void StartExternalHoldInput(
            UIInputHintDataSO _inputDataSO,
            UIHoldInputUpdateEvent _onUpdate = null,
            UIHoldInputFinishEvent _onComplete = null,
            UIHoldInputFinishEvent _onCancel = null,
            UIHoldInputValidationEvent _validator = null) =>
                StartExternalHoldInput((int)_inputDataSO, _inputDataSO.HoldInputData, _onUpdate, _onComplete, _onCancel, _validator);

        /// <summary>
        /// Ignored while another external hold is running, so the first caller keeps control.
        /// Starting plays the hold loop sound and rumble.
        /// </summary>
        public void StartExternalHoldInput(
            int _iInputAction,
            UIHoldInputData _holdInputData,
            UIHoldInputUpdateEvent _onUpdate = null,
            UIHoldInputFinishEvent _onComplete = null,
            UIHoldInputFinishEvent _onCancel = null,
            UIHoldInputValidationEvent _validator = null)
        {
            if (m_bHandleExternalHoldInput)
            {
                return;
            }
            
            m_externalHoldInputData = new RuntimeUiHoldInputData(_iInputAction, _holdInputData);
            m_fExternalHoldInputTime = 0;
            m_onUpdateHoldInput = _onUpdate;
            m_onCompleteHoldInput = _onComplete;
            m_onCancelHoldInput = _onCancel;
            m_validateExternalHoldInput = _validator;
            
            m_bHandleExternalHoldInput = true;
            StartButtonHoldSFX();
        }

        /// <summary>
        /// Checks run in order: validator, then button release, then time. Time uses unscaled
        /// delta, so the hold progresses when the game's time scale is zero. For example, with a 2
        /// s duration, progress is 0.25 after 0.5 s; once 2 s is reached, completion fires without
        /// a final update at 1.
        /// </summary>
        private void UpdateExternalHoldInput()
        {
            if (m_validateExternalHoldInput != null &&
                !m_validateExternalHoldInput.Invoke())
            {
                CancelExternalHoldInput();
                return;
            }

            // bButtonHeld is also false when the UI player is gone, which cancels the hold.
            if (!bButtonHeld(m_externalHoldInputData.m_iInputAction) ||
                bButtonUp(m_externalHoldInputData.m_iInputAction))
            {
                CancelExternalHoldInput();
                return;
            }
            
            m_fExternalHoldInputTime += Time.unscaledDeltaTime;
            if (m_fExternalHoldInputTime < m_externalHoldInputData.m_fHoldDuration)
            {
                m_onUpdateHoldInput?.Invoke(m_fExternalHoldInputTime / m_externalHoldInputData.m_fHoldDuration);
            }
            else
            {
                CompleteExternalHoldInput();
            }
        }

        /// <summary>
        /// Stops the sound and rumble, clears the running flag, then runs the completion callback
        /// before the per-hold state is reset.
        /// </summary>
        private void CompleteExternalHoldInput()
        {
            StopButtonHoldSFX();
            
            m_bHandleExternalHoldInput = false;
            m_onCompleteHoldInput?.Invoke();
            
            DisposeExternalHoldInputData();
        }

        private void CancelExternalHoldInput()
        {
            StopButtonHoldSFX();
            
            m_bHandleExternalHoldInput = false;
            m_onCancelHoldInput?.Invoke();
            
            DisposeExternalHoldInputData();
        }

        /// <summary>
        /// Resets the timer and drops the update, complete and cancel callbacks.
        /// </summary>
        private void DisposeExternalHoldInputData()
        {
            m_fExternalHoldInputTime = 0;
            m_onUpdateHoldInput = null;
            m_onCompleteHoldInput = null;
            m_onCancelHoldInput = null;
        }

        /// <summary>
        /// Returns false for a button already registered.
        /// </summary>
        internal bool bRegisterShortcutButton(UIButton _button)
        {
            if (m_liShortcutButtons.Contains(_button))
            {
                return false;
            }
            m_liShortcutButtons.Add(_button);
            return true;
        }

        /// <summary>
        /// A button that currently holds shortcut input has its hold stopped before removal.
        /// Returns whether the button was registered.
        /// </summary>
        internal bool bUnregisterShortcutButton(UIButton _button)
        {
            if (_button == m_activeShortcutHoldButton)
            {
                m_activeShortcutHoldButton.StopHold(true);
                m_activeShortcutHoldButton = null;
            }
            return m_liShortcutButtons.Remove(_button);
        }

        /// <summary>
        /// At most one button acts per frame. A hold button whose handler returns true captures
        /// input for following frames; a non-hold button fires on a short press release.
        /// </summary>
        private void HandleShortcutButtonInputs()
        {
            if (s_reUiPlayer == null)
            {
                return;
            }
            try
            {
                foreach (UIButton button in m_liShortcutButtons)
                {
                    if (button.bIsHoldButton)
                    {
                        if (!bHandleShortcutButtonHoldInput(button))
                        {
                            continue;
                        }
                        
                        m_activeShortcutHoldButton = button;
                        break;
                    }
                    
                    if (s_reUiPlayer.GetButtonShortPressUp(button.iShortcutAction))
                    {
                        button.ShortcutPress();
                        break;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
#endregion

#region UI events callbacks
        private void OnPointerEnteredSelectable(Selectable _selectable)
        {
            HoverRumble();
        }
#endregion

#region feedback

        /// <summary>
        /// Expects a UI player to be set, because its id picks the controller to rumble.
        /// </summary>
        internal void ButtonPressRumble()
        {
            ControllerRumble.Instance.StartControllerRumble(
                s_reUiPlayer.id,
                MonoBehaviourSingleton<RewiredControllerManager>.Instance.RumbleConstants.OnButtonPressRumble);
        }
        
        internal void HoverRumble()
        {
            ControllerRumble.Instance.StartControllerRumble(
                s_reUiPlayer.id,
                MonoBehaviourSingleton<RewiredControllerManager>.Instance.RumbleConstants.OnHoverRumble);
        }

        internal RumbleRuntimeData HoldInputRumble() =>
            ControllerRumble.Instance.StartControllerRumble(
                s_reUiPlayer.id,
                MonoBehaviourSingleton<RewiredControllerManager>.Instance.RumbleConstants.OnHoldInputRumble);
#endregion
        
        /// <summary>
        /// Expects a screen position with the origin at the canvas centre. The pivot and horizontal
        /// offset make the tooltip extend toward the centre. For example, position (-300, 200) with
        /// a 20 offset gives pivot (0, 1) and first-level position (-280, 200). A second level is
        /// placed beside the first, shifted by the first level's width plus its own offset.
        /// </summary>
        public static void UpdateSmartTooltipAnchorPositions(Vector2 _v2ScreenPosition, RectTransform _rtCanvas, RectTransform _rtFirstLevel, RectTransform _rtSecondLevel = null)
        {
            // A 40-unit margin is removed from the canvas height; for example, a height of 1080
            // gives 520.
            float fHalfScreenHeight = (_rtCanvas.rect.height - 40) / 2;

            float horizontalScreenSideMultiplier = _v2ScreenPosition.x <= 0 ? 1 : -1;
            float fVerticalScreenSideMultiplier = _v2ScreenPosition.y >= 0 ? 1 : -1;
            
            Vector2 pivot = new Vector2(
                _v2ScreenPosition.x <= 0 ? 0 : 1,
                _v2ScreenPosition.y <= 0 ? 0 : 1
            );
            _rtFirstLevel.pivot = pivot;
            
            //set first level position
            Vector2 firstLevelPos = _v2ScreenPosition + horizontalScreenSideMultiplier *
                Vector2.right *
                UIManager.Instance.m_uiConstants.fSmartTooltipCursorXOffset;

            AdjustPosition(ref firstLevelPos, _rtFirstLevel, ref fHalfScreenHeight, ref fVerticalScreenSideMultiplier);
            _rtFirstLevel.anchoredPosition = firstLevelPos;

            if (_rtSecondLevel != null)
            {
                //set second level position
                _rtSecondLevel.pivot = pivot;
                
                Vector2 v2SecondLevelPos = _rtFirstLevel.anchoredPosition + horizontalScreenSideMultiplier *
                    Vector2.right *
                    (_rtFirstLevel.rect.width + UIManager.Instance.m_uiConstants.fSmartTooltipSecondLevelXOffset);
                
                AdjustPosition(ref v2SecondLevelPos, _rtSecondLevel, ref fHalfScreenHeight, ref fVerticalScreenSideMultiplier);
                _rtSecondLevel.anchoredPosition = v2SecondLevelPos;
            }
        }

        /// <summary>
        /// Measures how far the rect's far vertical edge reaches and pulls it back inside the half
        /// height. For example, y 300 with height 1000 and half height 520 gives 700, a correction
        /// of 180 and a new y of 480, which puts the far edge at -520.
        /// </summary>
        private static void AdjustPosition(ref Vector2 r_v2Position, RectTransform _rectTransform, ref float fHalfScreenHeight, ref float fVerticalScreenSideMultiplier)
        {
            float realPosY = Mathf.Abs(r_v2Position.y - fVerticalScreenSideMultiplier * _rectTransform.sizeDelta.y);
            if (realPosY >= fHalfScreenHeight)
            {
                float yPosCorrection = fVerticalScreenSideMultiplier * (realPosY - fHalfScreenHeight);
                r_v2Position.y += yPosCorrection;
            }
        }
    }
}
