/*
 * Runs a press-and-hold drag-and-drop flow over static state that all drag-drop objects share.
 * Pointer handlers report enter, exit, down and up through the static On... methods, which track
 * the hovered object and arm a hold timer. StartUiInputHandling registers the scene instance with
 * UIManager. After that, bHandleUiInput is polled to advance the hold timer and to start a drag
 * once the hold duration is reached. An active drag completes on a short submit release over a
 * valid target, or cancels on cancel input. An environment object decides which objects may start
 * or receive a drop, and static events announce start, completion and cancel.
 */
using ELLEDEX.Audio;
using WelroRix.Unity;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;

namespace ELLEDEX.UI.Core.DragDrop
{
    public class DragDropHandler: MonoBehaviour, IUiInputReceiver
    {
        /// <summary>
        /// Seconds the left button must be held over an object before a drag starts.
        /// StartUiInputHandling sets it for each session. With 0, the drag starts on the first
        /// polled frame after the press that the environment allows.
        /// </summary>
        private static float s_fStartDragDropHoldDuration;
        
        
        /// <summary>
        /// Set by the most recent Awake. The static API registers only this instance with
        /// UIManager.
        /// </summary>
        private static DragDropHandler s_instance; 
        
        private static float s_fDragDropHoldTime;
        /// <summary>
        /// True from a left press on the hovered object until release, any pointer enter or exit,
        /// or the start of the drag.
        /// </summary>
        private static bool s_bDragDropHoldActive;

        private static IDragDropEnvironment s_dragDropEnvironment = null;
        private static IDragDropObject s_pointerOverDragDropObject = null;
        private static IDragDropObject s_activeDragDropObject = null;

        public static bool bDragDropActive { get; private set; }

        /// <summary>
        /// Set when a drag ends with a deferred stop. bDragDropActive stays true for one more poll
        /// so this receiver still consumes that poll's input; then both flags clear.
        /// </summary>
        private static bool s_bDragDropStopped;
        
        public delegate void DragDropStartEvent(IDragDropObject _dragDropObject);
        public delegate void DragDropStopEvent(IDragDropObject _dragDropObject, IDragDropObject _targetObject);

        public static event DragDropStartEvent OnDragDropStarted;
        public static event DragDropStopEvent OnDragDropCompleted;
        public static event DragDropStopEvent OnDragDropCanceled;

        /// <summary>
        /// Clears static events and object references so nothing from a destroyed scene is kept
        /// alive. s_instance is cleared only if it is still this object, which leaves a newer
        /// instance in place.
        /// </summary>
        private void OnDestroy()
        {
            OnDragDropStarted = null;
            OnDragDropCompleted = null;
            OnDragDropCanceled = null;

            s_pointerOverDragDropObject = null;
            s_activeDragDropObject = null;

            if (s_instance == this)
                s_instance = null;
        }

        private void Awake()
        {
            s_instance = this;
        }

        /// <summary>
        /// Must run after Awake has set s_instance. The environment is stored for the whole session
        /// and is dereferenced on every hold poll, so it must not be null while input handling is
        /// active.
        /// </summary>
        public static void StartUiInputHandling(IDragDropEnvironment _IDragDropEnvironment, float _fStartDragDropHoldDuration = 0f)
        {
            s_dragDropEnvironment = _IDragDropEnvironment;
            s_fStartDragDropHoldDuration = _fStartDragDropHoldDuration;
            
            UIManager.Instance.AddActiveInputReceiver(s_instance);
        }

        /// <summary>
        /// Cancels an active drag immediately, with no deferred poll, because this receiver is
        /// about to stop being polled and could not clear the stopped flag itself.
        /// </summary>
        public static void StopUiInputHandling()
        {
            if (bDragDropActive)
                CancelDragDrop(false);
            
            UIManager.Instance.RemoveActiveInputReceiver(s_instance);
            bDragDropActive = false;
            s_bDragDropStopped = false;
            
            s_dragDropEnvironment = null;
        }

        /// <summary>
        /// Returning true consumes this frame's UI input. The deferred-stop check comes first, so
        /// one more poll is consumed after a completion or cancel. Only after that does an active
        /// drag or a pending hold get handled.
        /// </summary>
        public bool bHandleUiInput(Player _reUiPlayer)
        {
            // Handle being stopped.
            if (s_bDragDropStopped)
            {
                // Stopping this way was initiated on this receiver, so it does not longer need to handle the input.
                bDragDropActive = false;
                s_bDragDropStopped = false;
                return true;
            }

            if (bDragDropActive)
            {
                HandleActiveDragDropInput();
                return true;
            }

            if (s_bDragDropHoldActive)
            {
                HandleDragDropHold();
                return true;
            }
            
            // Nothing is pending, so other receivers may handle the input.
            return false;
        }

        public static void OnDragDropObjectPointerEnter(IDragDropObject _dragDropObject)
        {
            s_pointerOverDragDropObject = _dragDropObject;
            // Entering any object drops a pending hold, so a press has to start over on the newly
            // hovered object.
            s_bDragDropHoldActive = false;
        }

        public static void OnDragDropObjectPointerExit(IDragDropObject _dragDropObject)
        {
            // Ignores an exit from an object that is no longer the hovered one, for example when
            // an enter on a neighbour has already replaced it.
            if (_dragDropObject != s_pointerOverDragDropObject)
                return;
            
            s_pointerOverDragDropObject = null;
            s_bDragDropHoldActive = false;
        }

        public static void OnDragDropObjectPointerDown(IDragDropObject _dragDropObject, PointerEventData _eventData)
        {
            // Only a left press on the currently hovered object arms the hold.
            if (_eventData.button != PointerEventData.InputButton.Left || _dragDropObject != s_pointerOverDragDropObject)
                return;
            
            // A press during an active drag does not restart the timer.
            if (!bDragDropActive)
            {
                s_fDragDropHoldTime = 0;
                s_bDragDropHoldActive = true;
            }
        }

        public static void OnDragDropObjectPointerUp(IDragDropObject _dragDropObject, PointerEventData _eventData)
        {
            if (_eventData.button != PointerEventData.InputButton.Left || _dragDropObject != s_pointerOverDragDropObject)
                return;

            // Pointer was released before hold time was reached
            s_bDragDropHoldActive = false;
        }

        /// <summary>
        /// If the environment refuses, the timer does not advance but the hold stays armed. It
        /// resumes if the object becomes allowed while the button is still held.
        /// </summary>
        private void HandleDragDropHold()
        {
            // Disabled Objects can't do anything
            if (!s_dragDropEnvironment.bCanStartDragDrop(s_pointerOverDragDropObject))
                return;
            
            // Update Hold Timer
            s_fDragDropHoldTime += Time.deltaTime;
            
            // Example: a duration of 0.5 s at 60 fps reaches the threshold after about 30 polled
            // frames.
            if(s_fDragDropHoldTime >= s_fStartDragDropHoldDuration)
                StartDragDrop();
        }

        /// <summary>
        /// The hovered object becomes the dragged object. s_pointerOverDragDropObject keeps
        /// tracking hover, so it later serves as the drop target.
        /// </summary>
        private void StartDragDrop()
        {
            s_bDragDropHoldActive = false;
            s_activeDragDropObject = s_pointerOverDragDropObject;
            
            bDragDropActive = true;
            
            UIAudio.PlayOneShot(CoreUIAudioConstants.SfxDragDropStart);
            
            DebugHelper.Log($"Start Drag Drop with {s_pointerOverDragDropObject}.", LogPrefix.UI);
            
            OnDragDropStarted?.Invoke(s_pointerOverDragDropObject);
        }

        #region ActiveDragDrop

        private void HandleActiveDragDropInput()
        {
            // Submit is checked first. A short submit release over an invalid target falls through
            // to the cancel check and does not cancel by itself, so the drag stays active.
            if (UIManager.Instance.bSubmitInputShortPressUp() && bCanCompleteDragDropOperation())
                CompleteDragDrop();
            else if (UIManager.Instance.bCancelInputDown())
                CancelDragDrop();
        }

        private bool bCanCompleteDragDropOperation()
        {
            // A drop needs a hovered target, and the environment decides whether the dragged
            // object may land on that target.
            return s_pointerOverDragDropObject != null && s_dragDropEnvironment.bCanDropObject(s_activeDragDropObject, s_pointerOverDragDropObject);
        }

        /// <summary>
        /// The guard turns repeated calls during an already stopped or deferred-stopping drag into
        /// no-ops.
        /// </summary>
        private void CompleteDragDrop(bool _bStopNextFrame = true)
        {
            if (!bDragDropActive || s_bDragDropStopped)
                return;
            
            UIAudio.PlayOneShot(CoreUIAudioConstants.SfxDragDropFinish);
            // The events fire before s_activeDragDropObject is cleared, so handlers receive both
            // objects.
            OnDragDropCompleted?.Invoke(s_activeDragDropObject, s_pointerOverDragDropObject);
            
            DebugHelper.Log($"Complete Drag Drop with {s_activeDragDropObject} on {s_pointerOverDragDropObject}.", LogPrefix.UI);
            
            OnDragDropStopped(_bStopNextFrame);
        }

        /// <summary>
        /// Public so other code can abort a drag. The target passed to the canceled event is null
        /// when nothing is hovered.
        /// </summary>
        public static void CancelDragDrop(bool _bStopNextFrame = true)
        {
            if (!bDragDropActive || s_bDragDropStopped)
                return;
            
            UIAudio.PlayOneShot(CoreUIAudioConstants.SfxDragDropCancel);
            
            DebugHelper.Log($"Cancel Drag Drop with {s_activeDragDropObject}.", LogPrefix.UI);
            
            OnDragDropCanceled?.Invoke(s_activeDragDropObject, s_pointerOverDragDropObject);
            
            OnDragDropStopped(_bStopNextFrame);
        }

        /// <summary>
        /// With _bStopNextFrame false the drag ends at once. Otherwise bHandleUiInput clears
        /// bDragDropActive on its next poll.
        /// </summary>
        private static void OnDragDropStopped(bool _bStopNextFrame)
        {
            s_activeDragDropObject = null;
            
            // Don't stop immediately so the input can be reset inside the drag drop events.
            if (_bStopNextFrame)
                s_bDragDropStopped = true;
            else
                bDragDropActive = false;
        }
        
        #endregion ActiveDragDrop
    }
}
