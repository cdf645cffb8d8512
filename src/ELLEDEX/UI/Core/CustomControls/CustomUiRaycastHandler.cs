/*
 * Holds a serialized reference to the Selectable required on the same object and adds no behaviour
 * of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core.CustomControls
{
    [RequireComponent(typeof(Selectable))]
    public class CustomUiRaycastHandler : MonoBehaviour
    {
        [SerializeField] private Selectable m_selectable = default;
    }
}
