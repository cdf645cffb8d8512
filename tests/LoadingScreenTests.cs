/*
 * Follows the loading screen's fades in gameplay and in the main menu. It reads the screen's
 * children by index: regular background, black background, hint group and text.
 */
using ELLEDEX.Example;
using ELLEDEX.GameState;
using ELLEDEX.LoadingScreenSystem;
using UnityEngine;
using Xunit;

namespace ELLEDEX.UI.Core.Tests
{
	public class LoadingScreenTests : SceneTest
	{
		[Fact]
		public void Show_FadesOut_Hide_FadesBack_ABlackTransitionShowsTheTextOnlyAfterItsTime()
		{
			ExampleScene scene = StartScene();
			CanvasGroup group = scene.loadingScreen.GetComponent<CanvasGroup>();
			GameObject goRegular = scene.loadingScreen.transform.GetChild(0).gameObject;
			GameObject goBlack = scene.loadingScreen.transform.GetChild(1).gameObject;
			CanvasGroup hint = scene.loadingScreen.transform.GetChild(2).GetComponent<CanvasGroup>();
			GameObject goText = scene.loadingScreen.transform.GetChild(3).gameObject;
			Assert.Equal(0f, group.alpha);

			GameStateManager.SetGameState(GameStateManager.GameState.InGame);
			// In gameplay, a regular show is about half faded in after 15 frames and fully shown
			// after 35, with the text and hint visible. Hiding mirrors this and turns the text
			// off.
			LoadingScreen.Show(false);
			Step(15);
			Assert.InRange(group.alpha, 0.45f, 0.55f);
			Assert.True(goRegular.activeSelf && !goBlack.activeSelf && goText.activeSelf);
			Assert.Equal(1f, hint.alpha);
			Step(20);
			Assert.Equal(1f, group.alpha);
			Assert.Equal(LoadingScreen.LoadingScreenState.Shown, LoadingScreen.eState);

			LoadingScreen.Hide();
			Step(15);
			Assert.InRange(group.alpha, 0.45f, 0.55f);
			Step(20);
			Assert.Equal(0f, group.alpha);
			Assert.False(goText.activeSelf);

			GameStateManager.SetGameState(GameStateManager.GameState.MainMenu);
			// In the main menu the hint stays transparent, and two show-hide rounds run before the
			// checked black show.
			for (int i = 0; i < 2; i++)
			{
				LoadingScreen.Show(i == 0);
				Assert.Equal(0f, hint.alpha);
				Step(100);
				LoadingScreen.Hide();
				Step(40);
			}
			// A black show keeps the regular background and the text off for 100 frames; the text
			// appears within 30 more.
			LoadingScreen.Show(true);
			Step(100);
			Assert.True(goBlack.activeSelf && !goRegular.activeSelf && !goText.activeSelf);
			Step(30);
			Assert.True(goText.activeSelf);
		}
	}
}
