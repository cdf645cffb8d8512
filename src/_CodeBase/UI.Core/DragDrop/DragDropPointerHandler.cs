/*
 * Forwards EventSystem pointer enter, exit, down and up events on its GameObject to
 * DragDropHandler's static methods. It identifies itself by the IDragDropObject component found on
 * the same GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ELLEDEX.UI.Core.DragDrop
{
    public class DragDropPointerHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        internal IDragDropObject IDragDropObject { get; private set; } = null;

        private void Awake()
        {
            // Resolved once in Awake, so the IDragDropObject component must already be on this
            // GameObject when it wakes. Hover comparisons in DragDropHandler use this exact
            // reference.
            IDragDropObject = GetComponent<IDragDropObject>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            DragDropHandler.OnDragDropObjectPointerEnter(IDragDropObject);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            DragDropHandler.OnDragDropObjectPointerExit(IDragDropObject);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            DragDropHandler.OnDragDropObjectPointerDown(IDragDropObject, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            DragDropHandler.OnDragDropObjectPointerUp(IDragDropObject, eventData);
        }
    }
}
