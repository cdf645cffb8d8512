/*
 * Base screen component that shows and hides its canvas and registers itself with UIManager.
 * Showing adds a player-mouse dependency and, for hide-on-cancel screens, an input receiver so
 * cancel goes back; hiding undoes both. A static set of visible screens drives s_bAnyUiActive,
 * which is passed to GameStateManager on every show and hide. Subclasses hook into showing and
 * hiding through the virtual Internal methods and can override input handling.
 */
using System.Collections.Generic;
using WelroRix.Singletons;
using ELLEDEX.GameState;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core
{
    [RequireComponent(typeof(Canvas))]
    public class UIScreenBase : MonoBehaviour, IUiInputReceiver
    {
        [SerializeField] protected Canvas m_canvas;
        [SerializeField] private GraphicRaycaster m_graphicRaycaster;
        [SerializeField] protected CanvasGroup m_canvasGroup;
        [SerializeField] private bool m_bHideOnAwake = true;
        [SerializeField] private bool m_bAlwaysListenForInput;
        [SerializeField] private bool m_bHideOnCancel;
        [SerializeField] private bool m_bUsePlayerMouse = true;
        /// <summary>
        /// Started on show and stopped on hide; null entries are skipped.
        /// </summary>
        [SerializeField] private CursorCounterDirectionalMovement[] m_arCursorCounterMovements;

        public delegate void HideEvent();
        public event HideEvent OnHide;

        public bool bVisible { get; private set; }

        /// <summary>
        /// True while at least one screen is in the visible set.
        /// </summary>
        public static bool s_bAnyUiActive { get; private set; }
        private static readonly HashSet<UIScreenBase> s_hashVisibleScreens = new HashSet<UIScreenBase>();

        /// <summary>
        /// Lets Awake leave alone a visual state that was already set before it ran.
        /// </summary>
        private bool m_bVisualStateSetOnce;

        private void CacheCursorMovements()
        {
            m_arCursorCounterMovements = GetComponentsInChildren<CursorCounterDirectionalMovement>(true);
        }
        
        #region UnityFlow
        /// <summary>
        /// bVisible is read back from the canvas, so a screen not hidden on Awake starts with its
        /// authored state. Always-listening screens register as receivers for their whole lifetime.
        /// </summary>
        protected virtual void Awake()
        {
            if (m_bHideOnAwake && !m_bVisualStateSetOnce)
            {
                SetVisualState(false);
            }
            
            bVisible = m_canvas.enabled;

            if (m_bAlwaysListenForInput)
            {
                MonoBehaviourSingleton<UIManager>.Instance.AddActiveInputReceiver(this);
            }
        }

        /// <summary>
        /// Removes the receiver when either flag is set, which covers both ways a screen registers.
        /// </summary>
        protected virtual void OnDestroy()
        {
            OnHide = null;
            s_hashVisibleScreens.Remove(this);
            if (MonoBehaviourSingleton<UIManager>.Instance != null)
            {
                TryRemovePlayerMouseDependency();
                if (m_bAlwaysListenForInput || m_bHideOnCancel)
                {
                    MonoBehaviourSingleton<UIManager>.Instance.RemoveActiveInputReceiver(this);
                }
            }
        }

        protected virtual void Update()
        {
        }
        #endregion
        
        /// <summary>
        /// Returning true consumes the input, so UIManager asks no other receiver and skips
        /// shortcuts this frame.
        /// </summary>
        public virtual bool bHandleUiInput(Rewired.Player _reUiPlayer)
        {
            if (MonoBehaviourSingleton<UIManager>.Instance.bCancelInputDown() && m_bHideOnCancel)
            {
                MenuBack();
                return true;
            }
            return false;
        }

        public void Show() => Show(false);
        /// <summary>
        /// Forcing re-runs the show steps on a visible screen; the set and UIManager's
        /// registrations ignore duplicates.
        /// </summary>
        public void Show(bool _bForce)
        {
            if (bVisible && !_bForce)
            {
                return;
            }
            
            s_hashVisibleScreens.Add(this);
            s_bAnyUiActive = true;
            GameStateManager.SetIsAnyUIActive(s_bAnyUiActive);
            
            OnBeforeShowInternal();
            
            SetVisualState(true);
            if (m_bUsePlayerMouse)
            {
                MonoBehaviourSingleton<UIManager>.Instance.AddPlayerMouseDependency(this);
            }
            
            // Always-listening screens were registered in Awake, so this path only covers
            // hide-on-cancel screens.
            if (m_bHideOnCancel && !m_bAlwaysListenForInput)
            {
                MonoBehaviourSingleton<UIManager>.Instance.AddActiveInputReceiver(this);
            }
            
            OnShowInternal();

            TryStartCursorCounterMovement();
        }

        protected virtual void OnBeforeShowInternal()
        {
        }

        protected virtual void OnShowInternal()
        {
        }

        public virtual void MenuBack()
        {
            UIManager.PlayMenuBackSFX();
            
            Hide();
        }

        /// <summary>
        /// Does nothing on a hidden screen. The OnHide event fires last, after all state and
        /// registrations are updated.
        /// </summary>
        public void Hide()
        {
            if (!bVisible)
            {
                return;
            }

            s_hashVisibleScreens.Remove(this);
            // For example, with two visible screens, hiding one leaves a count of 1, so UI stays
            // active.
            s_bAnyUiActive = s_hashVisibleScreens.Count > 0;
            GameStateManager.SetIsAnyUIActive(s_bAnyUiActive);
            
            if (m_bHideOnCancel && !m_bAlwaysListenForInput)
            {
                MonoBehaviourSingleton<UIManager>.Instance.RemoveActiveInputReceiver(this);
            }
            TryRemovePlayerMouseDependency();
            
            SetVisualState(false);
            OnHideInternal();

            TryStopCursorCounterMovement();

            OnHide?.Invoke();
        }

        protected virtual void OnHideInternal()
        {
        }


        private void TryRemovePlayerMouseDependency()
        {
            if (m_bUsePlayerMouse)
            {
                MonoBehaviourSingleton<UIManager>.Instance.RemovePlayerMouseDependency(this);
            }
        }

        /// <summary>
        /// The canvas group's interactable flag and the raycaster, when assigned, follow
        /// visibility, so a hidden screen takes no pointer input.
        /// </summary>
        protected void SetVisualState(bool _bShow)
        {
            bVisible = _bShow;
            m_canvas.enabled = bVisible;

            m_bVisualStateSetOnce = true;
            
            if (m_canvasGroup != null)
            {
                m_canvasGroup.interactable = _bShow;
            }
            
            if (m_graphicRaycaster != null)
            {
                m_graphicRaycaster.enabled = _bShow;
            }
        }

        protected void TryStartCursorCounterMovement()
        {
            for (int i = 0; i < m_arCursorCounterMovements.Length; i++)
            {
                CursorCounterDirectionalMovement mover = m_arCursorCounterMovements[i];
                if (mover == null)
                {
                    continue;
                }

                mover.StartMovement(false);
            }
        }

        protected void TryStopCursorCounterMovement()
        {
            for (int i = 0; i < m_arCursorCounterMovements.Length; i++)
            {
                CursorCounterDirectionalMovement mover = m_arCursorCounterMovements[i];
                if (mover == null)
                {
                    continue;
                }

                mover.StopMovement(false);
            }
        }
    }
}
