/*
 * Keeps a toggle label's font and color in step with the toggle's on/off state. Awake applies the
 * current state once and then listens for value changes. SetIsOnWithoutNotify changes the toggle
 * silently but still restyles the label. The styling steps are virtual, so subclasses can replace
 * or extend them.
 */
using ELLEDEX.UI.Core.Tooltips;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core.CustomControls
{
    [RequireComponent(typeof(Toggle))]
    public class ColoredTextToggle : MonoBehaviour
    {
        [SerializeField]  protected  Toggle  m_toggle;
        [SerializeField]  protected  TextMeshProUGUI m_text;
        [SerializeField]  protected  Color   m_textInactiveColor = Color.white;
        [SerializeField]  protected  Color   m_textActiveColor = Color.black;
        [SerializeField]  protected  TMP_FontAsset m_textInactiveFont;
        [SerializeField]  protected  TMP_FontAsset m_textActiveFont;

        public Toggle Toggle => m_toggle;



        private void Awake()
        {
            // Styles the label for the starting isOn value before any change event can arrive.
            OnToggleValueChanged(m_toggle.isOn);

            m_toggle.onValueChanged.AddListener(OnToggleValueChanged);
        }
        
        public void SetToggleText(string _strText)
        {
            m_text.text = _strText;
        }

        public void InvokeToggleValueChanged()
        {
            OnToggleValueChanged(m_toggle.isOn);
        }

        protected virtual void OnToggleValueChanged(bool _bValue)
        {
            UpdateTextFont(_bValue);
            UpdateTextColor(_bValue);
        }

        protected virtual void UpdateTextFont(bool _bToggleValue)
        {
            m_text.font = _bToggleValue ? m_textActiveFont : m_textInactiveFont;
        }

        protected virtual void UpdateTextColor(bool _bToggleValue)
        {
            m_text.color = _bToggleValue ? m_textActiveColor : m_textInactiveColor;
        }

        public void SetIsOnWithoutNotify(bool _bIsOn)
        {
            m_toggle.SetIsOnWithoutNotify(_bIsOn);
            // SetIsOnWithoutNotify raises no onValueChanged, so the label is restyled by hand
            // here.
            InvokeToggleValueChanged();
        }
    }
}
