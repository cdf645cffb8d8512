// Stand-in for ReIconed's image component, which shows the icon of the input bound to a Rewired action.
// It keeps which action it shows; nothing is drawn.
using UnityEngine;

namespace NullSave
{
    public class ReIconedImageAction : MonoBehaviour
    {
        public int actionId { get; private set; } = -1;

        public void SetAction(int _iActionId) => actionId = _iActionId;
    }
}
