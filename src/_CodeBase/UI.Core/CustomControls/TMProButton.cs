/*
 * Exposes a Button and its TextMeshPro label through read-only properties, and fills both
 * references automatically when the component is reset in the editor.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core.CustomControls
{
    [RequireComponent(typeof(Button))]
    public class TMProButton : MonoBehaviour
    {
        [SerializeField] private Button m_button;
        [SerializeField] private TextMeshProUGUI m_textComponent;
        
        public Button Button => m_button;
        public TextMeshProUGUI TextComponent => m_textComponent;

        private void Reset()
        {
            m_button = GetComponent<Button>();
            // Takes the first TextMeshProUGUI found on this object or on its children.
            m_textComponent = GetComponentInChildren<TextMeshProUGUI>();
        }
    }
}
