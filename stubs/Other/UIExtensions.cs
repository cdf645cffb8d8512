// Stand-in for the Unity UI Extensions package: UICircle's arc, RadialLayout's angle and BoxSlider's
// pointer down state. Nothing is drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class UICircle : Graphic
    {
        public float Arc { get; private set; } = 1f;

        public void SetArc(float _fArc) => Arc = Mathf.Clamp01(_fArc);
    }

    public class RadialLayout : UIBehaviour
    {
        public float MinAngle;
    }

    public class BoxSlider : Selectable, IPointerDownHandler, IPointerUpHandler
    {
        public static event Action<bool> OnPointerDownStateChanged;

        public void OnPointerDown(PointerEventData _eventData) => OnPointerDownStateChanged?.Invoke(true);

        public void OnPointerUp(PointerEventData _eventData) => OnPointerDownStateChanged?.Invoke(false);
    }
}
