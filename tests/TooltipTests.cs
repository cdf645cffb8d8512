/*
 * Tests the tooltip paths: the display that follows the pointer while a button with a tooltip is
 * hovered, localized tooltips and info texts, and the static helper that places two levels of
 * tooltip anchors beside a position.
 */
using ELLEDEX.Example;
using ELLEDEX.Loca;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.UI.Core.Tooltips;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

namespace ELLEDEX.UI.Core.Tests
{
	public class TooltipTests : SceneTest
	{
		[Fact]
		public void TooltipDisplay_ShowsTheHoveredButtonsTooltipBesideThePointer_AndItsChanges()
		{
			ExampleScene scene = StartScene();
			RectTransform rtPointer = (RectTransform)scene.playerMousePointer.transform;
			TextMeshProUGUI text = ExampleScene.Create("Text", scene.howToPlay.transform).AddComponent<TextMeshProUGUI>();
			ButtonTooltipDisplay display = Create<ButtonTooltipDisplay>(scene.howToPlay.transform, ("m_text", text), ("m_rtPlayerMouse", rtPointer));
			Engine.SetField(display, "m_rectTransform", display.transform);
			RectTransform rtDisplay = (RectTransform)display.transform;
			UIButton button = scene.continueButton;
			StartUIPlayer(scene);
			Assert.False(display.gameObject.activeSelf);

			// Without a tooltip set, hovering leaves the display hidden.
			PointerEnter(button);
			Assert.False(display.gameObject.activeSelf);
			PointerExit(button);

			button.SetTooltip("Next page");
			// With the pointer at -100, 20, the display pivots bottom-left and sits 60 to its
			// right, at -40. With the pointer at 300, it flips to a bottom-right pivot 60 to the
			// left, at 240, after a frame.
			rtPointer.anchoredPosition = new Vector2(-100f, 20f);
			PointerEnter(button);
			Assert.True(display.gameObject.activeSelf);
			Assert.Equal("Next page", text.text);
			Assert.Equal(new Vector2(0f, 0f), rtDisplay.pivot);
			Assert.Equal(new Vector2(-40f, 20f), rtDisplay.anchoredPosition);

			rtPointer.anchoredPosition = new Vector2(300f, 20f);
			Step();
			Assert.Equal(new Vector2(1f, 0f), rtDisplay.pivot);
			Assert.Equal(new Vector2(240f, 20f), rtDisplay.anchoredPosition);

			// Changing the text while hovered updates the display at once, and leaving hides it.
			button.SetTooltip("Last page");
			Assert.Equal("Last page", text.text);
			PointerExit(button);
			Assert.False(display.gameObject.activeSelf);
		}

		[Fact]
		public void LocalizedTooltip_FollowsTheLocale()
		{
			StartScene();
			UIButton button = Create<UIButton>(null, ("m_tooltip", Localized("continue", "Continue", "Weiter")));
			Assert.Equal("Continue", button.strGetTooltip());
			// Switching the locale alone changes the returned text, with no new tooltip set.
			LocalizationSettings.SelectedLocale = "de";
			Assert.Equal("Weiter", button.strGetTooltip());
		}

		[Fact]
		public void ScreenInfoButton_ShowsItsLocalizedInfoWhileHovered()
		{
			StartScene();
			Selectable selectable = ExampleScene.Create("Info", null).AddComponent<Selectable>();
			CustomLocalizedString title = Engine.SetField(new CustomLocalizedString(), "m_localizedString", Localized("title", "Controls", "Steuerung"));
			CustomLocalizedString description = Engine.SetField(new CustomLocalizedString(), "m_localizedString", Localized("text", "Move with WASD", "Bewegen mit WASD"));
			Create<UIScreenInfoButton>(selectable.transform, ("m_selectable", selectable), ("m_title", title), ("m_description", description));
			string strShown = null;
			// Hover raises OnShowInfo with the resolved title and description, and exit raises
			// OnHideInfo.
			UIScreenInfoButton.OnShowInfo += (_strTitle, _strDescription) => strShown = _strTitle + ": " + _strDescription;
			UIScreenInfoButton.OnHideInfo += () => strShown = null;

			PointerEnter(selectable);
			Assert.Equal("Controls: Move with WASD", strShown);
			PointerExit(selectable);
			Assert.Null(strShown);
		}

		[Fact]
		public void SmartTooltipAnchors_BesideThePosition_SecondLevelBeyondTheFirst_KeptInsideTheCanvas()
		{
			ExampleScene scene = StartScene();
			RectTransform rtCanvas = (RectTransform)scene.howToPlay.transform;
			RectTransform rtFirst = (RectTransform)ExampleScene.Create("First", rtCanvas).transform;
			RectTransform rtSecond = (RectTransform)ExampleScene.Create("Second", rtCanvas).transform;
			rtFirst.sizeDelta = new Vector2(300f, 200f);

			// At -500, -100 the first anchor pivots bottom-left 50 to the right, at -450. The
			// second goes past the first's 300 width plus another 50, at -100.
			UIManager.UpdateSmartTooltipAnchorPositions(new Vector2(-500f, -100f), rtCanvas, rtFirst, rtSecond);
			Assert.Equal(Vector2.zero, rtFirst.pivot);
			Assert.Equal(new Vector2(-450f, -100f), rtFirst.anchoredPosition);
			Assert.Equal(Vector2.zero, rtSecond.pivot);
			Assert.Equal(new Vector2(-100f, -100f), rtSecond.anchoredPosition);

			rtFirst.sizeDelta = new Vector2(300f, 800f);
			// Near the right, with an 800-tall first box and no second, the pivot becomes
			// top-right and x lands 50 to the left, at 250. The y value moves from 100 up to 280.
			UIManager.UpdateSmartTooltipAnchorPositions(new Vector2(300f, 100f), rtCanvas, rtFirst);
			Assert.Equal(new Vector2(1f, 1f), rtFirst.pivot);
			Assert.Equal(new Vector2(250f, 280f), rtFirst.anchoredPosition);
		}
	}
}
