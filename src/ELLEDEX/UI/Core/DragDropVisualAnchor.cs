/*
 * Shows the visual of whatever is being dragged. While a drag runs, an instance of that object's
 * visual lives under this RectTransform, which copies a follow target's anchored position every
 * LateUpdate. The instance is destroyed when the drag is canceled or completed. Subscriptions to
 * DragDropHandler's static events are made in Awake and removed in OnDestroy.
 */
using UnityEngine;
using ELLEDEX.UI.Core.DragDrop;

namespace ELLEDEX.UI.Core
{
    public class DragDropVisualAnchor : MonoBehaviour
    {
        [SerializeField] private RectTransform m_rectTransform = default;
        [SerializeField] private RectTransform m_rtFollowTarget = default;
        private GameObject m_goDragDropVisualInstance = default;

        private void Awake()
        {
			DragDropHandler.OnDragDropStarted += OnDragDropStarted;
			DragDropHandler.OnDragDropCanceled += OnDragDropStopped;
			DragDropHandler.OnDragDropCompleted += OnDragDropStopped;
		}

		private void OnDestroy()
		{
			DragDropHandler.OnDragDropStarted -= OnDragDropStarted;
			DragDropHandler.OnDragDropCanceled -= OnDragDropStopped;
			DragDropHandler.OnDragDropCompleted -= OnDragDropStopped;
		}

		private void LateUpdate()
		{
			m_rectTransform.anchoredPosition = m_rtFollowTarget.anchoredPosition;
		}

		private void OnDragDropStarted(IDragDropObject _IDragDropObject)
		{
			m_goDragDropVisualInstance = Instantiate(_IDragDropObject.GetDragDropVisualToInstantiate(), m_rectTransform);
		}

		private void OnDragDropStopped(IDragDropObject _dragDropObject, IDragDropObject _targetObject)
		{
			if (m_goDragDropVisualInstance != null)
				Destroy(m_goDragDropVisualInstance);
		}
	}
}
