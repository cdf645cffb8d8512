/*
 * A wheel entry with an icon and a highlight image. The highlight starts hidden and is toggled by
 * the owning wheel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core.SelectionWheel
{
    public class UISelectionWheelElement : MonoBehaviour
    {
        [SerializeField] protected Image m_imgIcon;
        [SerializeField] private Image m_imgHighlight;

        protected virtual void Awake()
        {
            EnableHighlight(false);
        }

        public virtual void EnableHighlight(bool _bEnable)
        {
            m_imgHighlight.gameObject.SetActive(_bEnable);
        }
    }
}
