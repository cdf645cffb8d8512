/*
 * Steps through a series of how-to-play images. Showing the screen resets it to the first image,
 * and the continue button advances one image or hides the screen on the last. The page label reads
 * current over total, for example 1/3 for the first of three images.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ELLEDEX.UI.Core
{
    public class HowToPlayScreen : UIScreenBase
    {
        [SerializeField] private Image m_image = default;
        [SerializeField] private TextMeshProUGUI m_txtPages = default;

        [SerializeField] private Sprite[] m_arGraphics = default;

        private int m_iCurrentPage = 0;

        public void OnContinueButtonClicked()
        {
            // With three images, pages 0 and 1 advance and page 2 hides the screen.
            if(m_iCurrentPage < m_arGraphics.Length - 1)
            {
                SetCurrentPage(m_iCurrentPage + 1);
                return;
            }

            Hide();
        }

        protected override void OnBeforeShowInternal()
        {
            base.OnBeforeShowInternal();
            
            SetCurrentPage(0);
        }

        private void SetCurrentPage(int _iCurrentPage)
        {
            m_iCurrentPage = _iCurrentPage;

            UpdatePageDisplay();
            UpdateImage();
        }

        private void UpdateImage()
        {
            m_image.sprite = m_arGraphics[m_iCurrentPage];
        }

        private void UpdatePageDisplay()
        {
            m_txtPages.text = $"{m_iCurrentPage + 1}/{m_arGraphics.Length}";
        }
    }
}
