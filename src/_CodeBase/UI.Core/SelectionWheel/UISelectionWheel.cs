/*
 * A generic radial selection wheel. While shown, it turns stick input, or the mouse offset from
 * the wheel's centre, into an element index and highlights that element. Subclasses set
 * m_iAvailableWheelElements, create enough elements with CreateSelectionWheelElementsIfNecessary,
 * and react to changes through OnSelectedWheelElementChanged. SetInputSource must supply a Rewired
 * player before navigation does anything. Show selects the first element; Hide deactivates the
 * object and clears the selection.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.UI.Extensions;

namespace ELLEDEX.UI.Core.SelectionWheel
{
    public class UISelectionWheel<TWheelElement> : MonoBehaviour
        where TWheelElement : UISelectionWheelElement
    {
        [SerializeField] private RectTransform m_rectTransform;
        [SerializeField] private RadialLayout m_layout;
        /// <summary>
        /// Prefab that is instantiated under the layout for each missing element.
        /// </summary>
        [SerializeField] private TWheelElement p_selectionWheelElement;
        
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iNavigationHorizontal;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iNavigationVertical;

        protected List<TWheelElement> m_liSelectionWheelElements = new List<TWheelElement>();
        protected TWheelElement m_selectedWheelElement;
        /// <summary>
        /// -1 means that no element is selected.
        /// </summary>
        protected int m_iSelectedCurrent = -1;
        /// <summary>
        /// Number of elements in use. It can be smaller than the list count, because created
        /// elements are never removed.
        /// </summary>
        protected int m_iAvailableWheelElements = 0;
        protected Player m_rePlayer;
        
        public bool bActive { get; private set; } = false;

        private Vector2 m_v2Input;
        
        
        /// <summary>
        /// The wheel starts hidden with no selection.
        /// </summary>
        protected virtual void Awake()
        {
            Hide(true);
        }

        protected virtual void OnDestroy()
        {
            Hide(true);
        }

        protected virtual void Update()
        {
            if (!bActive)
                return;

            HandleNavigationInput();
        }

        public void SetInputSource(Player _rePlayer) => m_rePlayer = _rePlayer;

        private void HandleNavigationInput()
        {
            if (m_rePlayer == null)
                return;

            if (UIManager.Instance.bUiPlayerJoystickInput())
            {
                m_v2Input.Set(m_rePlayer.GetAxis(m_iNavigationHorizontal), m_rePlayer.GetAxis(m_iNavigationVertical));
            }
            else
            {
                // Mouse position relative to the wheel rect's pivot. The null camera assumes a
                // Screen Space Overlay canvas. After normalizing, any nonzero offset has length 1
                // and so passes the deadzone below.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(m_rectTransform, Input.mousePosition, null, out Vector2 v2Dir);
                m_v2Input.Set(v2Dir.x, v2Dir.y);
                m_v2Input.Normalize();
            }

            // Deadzone: a stick deflection of 0.5 or less keeps the current selection.
            if (m_v2Input.magnitude <= .5f)
                return;

            // Clockwise angle from up in degrees, in the range -180..180: right is 90 and left is
            // -90.
            var fAngleUp = -Vector2.SignedAngle(Vector2.up, m_v2Input);

            // Width of each element's sector. Example: MinAngle 360 with 8 elements gives 45
            // degrees.
            var fWheelElementArea = m_layout.MinAngle / m_iAvailableWheelElements;

            // Shifting by half a sector centres element 0 on the up direction instead of starting
            // its sector there.
            var fAngleAdjusted = fAngleUp + (fWheelElementArea/ 2);
            
            var fUnsignedAngle = Mathf.Abs(fAngleAdjusted); 
            // Maps negative angles into 0..360. Example with 45-degree sectors: input at -30
            // becomes -7.5, then 352.5, which gives index 7; input at 90 becomes 112.5, which
            // gives index 2.
            float fAngle = fUnsignedAngle;

            // Negative Angle
            if (fAngleAdjusted < 0)
                fAngle = 360 - fUnsignedAngle; 
            
            // Truncates to a sector index. Indices at or above m_iAvailableWheelElements, which
            // are possible when MinAngle is below 360, end up as no selection.
            var iSelected = (int)(fAngle / fWheelElementArea);

            // Also re-applies while nothing is selected, so an index that mapped to nothing is
            // tried again every frame.
            if (iSelected != m_iSelectedCurrent || m_selectedWheelElement == null) 
                SetSelectedWheelElement(iSelected);
        }

        protected void SetSelectedWheelElement(int _iSelected)
        {
            if (m_selectedWheelElement != null)
                m_selectedWheelElement.EnableHighlight(false);
            
            // An index below m_iAvailableWheelElements is selected. Anything else, including -1,
            // clears the selection.
            m_iSelectedCurrent = m_iAvailableWheelElements > _iSelected ? _iSelected : -1;
            m_selectedWheelElement = m_iSelectedCurrent < 0 ? null : m_liSelectionWheelElements[m_iSelectedCurrent];

            if (m_selectedWheelElement != null)
                m_selectedWheelElement.EnableHighlight(true);
            
            // Called on every set, even when the index did not change.
            OnSelectedWheelElementChanged();
        }

        protected virtual void OnSelectedWheelElementChanged() { }

        public void Show()
        {
            if (!bActive)
                bActive = true;
            
            gameObject.SetActive(true);
            
            // Always starts on element 0. With no available elements this clears the selection
            // instead.
            SetSelectedWheelElement(0);
        }

        public void Hide(bool _bCanceled)
        {
            gameObject.SetActive(false);
            bActive = false;
            
            SetSelectedWheelElement(-1);
            m_v2Input = Vector2.zero;
        }
        
        protected void CreateSelectionWheelElementsIfNecessary()
        {
            // Creates only the shortfall. A zero or negative difference creates nothing.
            var iWheelElementsToCreate = m_iAvailableWheelElements - m_liSelectionWheelElements.Count;

            for (int i = 0; i < iWheelElementsToCreate; ++i)
            {
                CreateSelectionWheelElement();
            }
        }

        protected void CreateSelectionWheelElement()
        {
            // Elements are appended in order, so a list index is the same index the angle mapping
            // produces.
            m_liSelectionWheelElements.Add(Instantiate(p_selectionWheelElement, m_layout.transform));
        }
    }
}
