/*
 * Shows an input hint as a Rewired action icon next to a text label, filled either from explicit
 * values or from a hint data asset.
 */
using ELLEDEX.InputUtils;
using NullSave;
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Core.InputHints
{
    public class UIInputHint : MonoBehaviour
    {
        [SerializeField] private ReIconedImageAction m_imageAction = null;
        [SerializeField] private TextMeshProUGUI m_text = null;

        public void SetAction(UIInputHintDataSO _displayData) => 
            SetAction((int) _displayData, _displayData.strGetLocalizedText());

        public void SetAction(int _iRewiredAction, string _strText)
        {
            m_imageAction.SetAction(_iRewiredAction);
            m_text.text = _strText;
        }
    }
}
