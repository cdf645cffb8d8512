/*
 * Rotates a target Transform around Y from UI input, either by a horizontal pointer drag or by a
 * Rewired axis, while it is polled as an active UI input receiver. SetTarget picks the transform
 * and stores its rotation for ResetRotation. EnableInputs and DisableInputs register and
 * unregister this receiver with UIManager. A drag rebuilds the rotation from its start angles and
 * the accumulated pointer movement, while axis input rotates a little each frame.
 */
using UnityEngine;
using WelroRix.Singletons;
using Rewired;

namespace ELLEDEX.UI.Core
{
    public class UiTransformRotationHandler : MonoBehaviour, IUiInputReceiver
    {
        /// <summary>
        /// Degrees per pixel of horizontal drag. At 0.25, a full turn takes 1440 pixels.
        /// </summary>
        [Tooltip("When dragging, how many pixels does the Cursor need to be moved for a 360 degree rotation?")]
        [SerializeField]
        [Min(0f)]
        private float m_fRotationAnglePerPixel = 0.25f;
        /// <summary>
        /// Degrees per second at full axis deflection.
        /// </summary>
        [SerializeField] private float m_fAxisRotationSpeed = 90f;
        
        [SerializeField] private bool m_bUseMouseDragInput = false;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iDragInputAction = 0;
        [SerializeField] private bool m_bUseAxisInput = false;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iRotateInputAxisAction = 0;
        
        //################################################################
        private Transform m_tTarget;
        private bool m_bDragActive = false;
        /// <summary>
        /// Rotation captured by SetTarget and restored by ResetRotation.
        /// </summary>
        private Quaternion m_qTargetDefaultRotation;
        private Quaternion m_qDragStartRotation;
        /// <summary>
        /// Euler angles at drag start. X and Z stay fixed for the whole drag.
        /// </summary>
        private Vector3 m_v3DragStartRotation;
        /// <summary>
        /// Horizontal pointer movement accumulated since the drag started.
        /// </summary>
        private float m_fTotalPositionDelta;
        
        //################################################################
        public void SetTarget(Transform _tTarget)
        {
            // Ends a running drag so its start angles are not applied to the new target.
            if (m_bDragActive)
                StopDrag();
            
            m_tTarget = _tTarget;
            m_qTargetDefaultRotation = _tTarget != null ? _tTarget.rotation : Quaternion.identity;
        }

        public void EnableInputs() => UIManager.Instance.AddActiveInputReceiver(this);
        public void DisableInputs()
        {
            UIManager.Instance.RemoveActiveInputReceiver(this);
            // Drops any ongoing drag, so it does not resume when inputs are enabled again.
            m_bDragActive = false;
        }

        public bool bHandleUiInput(Player _reUiPlayer)
        {
            if (m_tTarget == null)
                return false;

            // Drag input comes first. Axis input is read only when the drag handling did not
            // consume the frame.
            if (m_bUseMouseDragInput && bHandleMouseDragInput())
                return true;

            if (m_bUseAxisInput && bHandleAxisInput())
                return true;

            return false;
        }

        private bool bHandleMouseDragInput()
        {
            if (!m_bDragActive)
            {
                // A drag starts only when the press is not over a UI Selectable, so clicks on
                // buttons do not rotate the target.
                if (UIManager.Instance.bButtonDown(m_iDragInputAction) && !UIManager.Instance.bIsPointerOverUISelectable)
                    StartDrag();

                // When no drag was running, the frame is consumed only if a drag just started.
                return m_bDragActive;
            }

            if (UIManager.Instance.bButtonUp(m_iDragInputAction))
            {
                StopDrag();
                return true;
            }
            
            if (UIManager.Instance.bButtonHeld(m_iDragInputAction))
            {
                HandleActiveDrag();
                return true;
            }
            
            // While a drag is running every frame is consumed, even when the button state did not
            // change.
            return true;
        }

        private bool bHandleAxisInput()
        {
            var fAxisInput = UIManager.Instance.fUiAxisInput(m_iRotateInputAxisAction);
            
            if (fAxisInput == 0f)
                return false;

            // Scaled by deltaTime. Example: axis 1 at 90 degrees per second turns the target 1.5
            // degrees in one 60 fps frame.
            m_tTarget.Rotate(new Vector3(0, -fAxisInput * m_fAxisRotationSpeed * Time.deltaTime, 0), Space.Self);
            return true;

        }
        
        private void StartDrag()
        {
            m_bDragActive = true;
            
            m_qDragStartRotation = m_tTarget.rotation;
            m_v3DragStartRotation = m_qDragStartRotation.eulerAngles;

            m_fTotalPositionDelta = 0f;
        }

        private void HandleActiveDrag()
        {
            var fMouseXDelta = UIManager.Instance.PlayerMouse.screenPositionDelta.x;

            // Frames with no horizontal movement leave the rotation untouched.
            if (Mathf.Abs(fMouseXDelta) < Mathf.Epsilon)
                return;
            
            m_fTotalPositionDelta += fMouseXDelta;
            
            // Absolute, not incremental. Example: start Y 10 with +100 px in total at 0.25 gives
            // 10 - 25 = -15 degrees, so moving right lowers the Y angle.
            var fNewAngle = m_v3DragStartRotation.y - (m_fTotalPositionDelta * m_fRotationAnglePerPixel); 
            m_tTarget.rotation = Quaternion.Euler(m_v3DragStartRotation.x, fNewAngle, m_v3DragStartRotation.z); 
        }

        private void StopDrag()
        {
            m_bDragActive = false;
        }

        public void ResetRotation()
        {
            if (m_tTarget == null)
                return; 
            
            // Restores the world rotation stored when the target was set, not the rotation at drag
            // start.
            m_tTarget.rotation = m_qTargetDefaultRotation;
        }
    }
}
