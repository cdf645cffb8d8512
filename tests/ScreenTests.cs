using ELLEDEX.Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ELLEDEX.UI.Core.Tests
{
    public class ScreenTests : SceneTest
    {
        [Fact]
        public void HowToPlayScreen_PagesThroughItsGraphics_ThenHides()
        {
            ExampleScene scene = StartScene();
            TextMeshProUGUI txtPages = scene.howToPlay.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
            Image image = scene.howToPlay.transform.GetChild(0).GetComponent<Image>();

            scene.howToPlay.Show();
            Assert.Equal("1/3", txtPages.text);

            scene.howToPlay.OnContinueButtonClicked();
            scene.howToPlay.OnContinueButtonClicked();
            Assert.Equal("3/3", txtPages.text);
            Assert.Same(scene.howToPlaySprites[2], image.sprite);
            Assert.True(scene.howToPlay.GetComponent<Canvas>().enabled);

            scene.howToPlay.OnContinueButtonClicked();
            Assert.False(scene.howToPlay.GetComponent<Canvas>().enabled);
        }
    }
}
