/*
 * Tests screen visibility: the how-to-play paging, and the shared show, hide and cancel behavior
 * of UIScreenBase, including its effect on the player mouse and on the game state's any-UI flag.
 */
using ELLEDEX.Example;
using ELLEDEX.GameState;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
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

			// Three sprites give three pages, and the third continue click hides the screen by
			// disabling its canvas.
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

		[Fact]
		public void Screen_ShowTurnsItAndThePlayerMouseOn_HideAndCancelTurnThemOff()
		{
			ExampleScene scene = StartScene();
			UIScreenBase screen = scene.howToPlay;
			CanvasGroup pointerGroup = scene.playerMousePointer.GetComponent<CanvasGroup>();
			int iHidden = 0;
			screen.OnHide += () => iHidden++;

			// Show enables the canvas, interaction and raycasts and shows the pointer at once. The
			// player mouse turns on only after a frame, centered at 960, 540.
			screen.Show();
			Assert.True(screen.GetComponent<Canvas>().enabled);
			Assert.True(screen.GetComponent<CanvasGroup>().interactable);
			Assert.True(screen.GetComponent<GraphicRaycaster>().enabled);
			Assert.Equal(1f, pointerGroup.alpha);
			Assert.False(scene.playerMouse.enabled);

			Step();
			Assert.True(scene.playerMouse.enabled);
			Assert.True(EventSystem.current.enabled);
			Assert.Equal(new Vector2(960f, 540f), scene.playerMouse.screenPosition);

			// Hide reverses each of these and raises OnHide once.
			screen.Hide();
			Step();
			Assert.False(screen.GetComponent<Canvas>().enabled);
			Assert.False(screen.GetComponent<CanvasGroup>().interactable);
			Assert.False(screen.GetComponent<GraphicRaycaster>().enabled);
			Assert.Equal(0f, pointerGroup.alpha);
			Assert.False(scene.playerMouse.enabled);
			Assert.Equal(1, iHidden);

			screen.Show();
			Step();
			// Cancel hides the screen with the back sound and raises OnHide again.
			Tap(RewiredConsts.Actions.UICancel);
			Assert.False(screen.bVisible);
			Assert.True(bPlaying(CoreUIAudioConstants.SfxMenuBack));
			Assert.Equal(2, iHidden);

			screen.Show();
			// While the first screen is shown, hiding a copy keeps the any-UI flag set. Destroying
			// the copy while it is shown still lets a cancel hide the first screen and clear the
			// flag.
			UIScreenBase other = Object.Instantiate(screen);
			other.Show();
			other.Hide();
			Assert.True(GameStateManager.bAnyUIActive);
			other.Show();
			Step();
			Object.Destroy(other.gameObject);
			Tap(RewiredConsts.Actions.UICancel);
			Assert.False(screen.bVisible);
			Assert.False(GameStateManager.bAnyUIActive);
		}
	}
}
