/*
 * Checks three things: the on-screen pointer that a player mouse moves while a joystick drives the
 * UI, the UI manager's tracking of hover over selectables that count for it, and elements that
 * drift against the cursor. Each test builds the example scene, lets the managers start, and makes
 * player 0 the UI player with the controller the case needs.
 */
using System.Collections.Generic;
using ELLEDEX.Example;
using ELLEDEX.InputUtils;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Actions = RewiredConsts.Actions;

namespace ELLEDEX.UI.Core.Tests
{
	public class CursorTests : SceneTest
	{
		[Fact]
		public void PlayerMousePointer_ShownWithAJoystick_FollowsThePlayerMouse_ReactsToSelectables_Locks()
		{
			// A 3840 by 2160 screen, so its center is at 1920, 1080.
			Screen.width = 3840;
			Screen.height = 2160;
			ExampleScene scene = ExampleScene.Build();
			PlayerMousePointer pointer = scene.playerMousePointer;
			Step();
			scene.howToPlay.Show();
			// The pointer stays hidden until a joystick becomes the active controller; it then
			// shows with a speed of 2.
			Assert.False(pointer.gameObject.activeSelf);
			StartUIPlayer(scene, ControllerType.Joystick);
			Assert.True(pointer.gameObject.activeSelf);
			Assert.Equal(2f, scene.playerMouse.pointerSpeed);

			List<Vector2> liPositions = new List<Vector2>();
			PlayerMousePointer.OnPlayerMousePointerPositionChanged += liPositions.Add;
			// 2880, 1620 lies 960, 540 from the screen center, which is the anchored position
			// expected. The change event fires once with it.
			scene.playerMouse.screenPosition = new Vector2(2880f, 1620f);
			Assert.Equal(new Vector2(960f, 540f), ((RectTransform)pointer.transform).anchoredPosition);
			Assert.Equal(new[] { new Vector2(960f, 540f) }, liPositions);

			// After one frame of hovering the continue button, the pointer swaps its first child
			// for its second and sets the animator's bActive flag. It also halves the speed to 1
			// and vibrates the right motor by the hover rumble constant. Leaving restores the
			// child and the speed.
			PointerEnter(scene.continueButton);
			Step();
			Assert.False(pointer.transform.GetChild(0).gameObject.activeSelf);
			Assert.True(pointer.transform.GetChild(1).gameObject.activeSelf);
			Assert.True(pointer.GetComponent<Animator>().GetBool(Animator.StringToHash("bActive")));
			Assert.Equal(1f, scene.playerMouse.pointerSpeed);
			Assert.Equal(scene.controllerManager.RumbleConstants.OnHoverRumble.fRightMotor, Player0.GetVibration(1));
			PointerExit(scene.continueButton);
			Step();
			Assert.True(pointer.transform.GetChild(0).gameObject.activeSelf);
			Assert.Equal(2f, scene.playerMouse.pointerSpeed);

			// Locking to the center puts the mouse at 1920, 1080, and offscreen puts it one screen
			// width to the left, at -1920. Unlocking recenters it even after it was moved to zero,
			// while later moves stick.
			pointer.SetLockState(PlayerMouseLockState.ScreenCenter);
			Assert.Equal(new Vector2(1920f, 1080f), scene.playerMouse.screenPosition);
			pointer.SetLockState(PlayerMouseLockState.Offscreen);
			Assert.Equal(new Vector2(-1920f, 1080f), scene.playerMouse.screenPosition);
			scene.playerMouse.screenPosition = Vector2.zero;
			pointer.SetLockState(PlayerMouseLockState.Unlocked);
			Assert.Equal(new Vector2(1920f, 1080f), scene.playerMouse.screenPosition);
			scene.playerMouse.screenPosition = Vector2.zero;
			Assert.Equal(Vector2.zero, scene.playerMouse.screenPosition);

			// Hiding takes the canvas group alpha to 0 at once, and input from the real mouse then
			// deactivates the pointer.
			pointer.SetVisibilityTargetState(false);
			Assert.Equal(0f, pointer.GetComponent<CanvasGroup>().alpha);
			Tap(Actions.UIVertical, ControllerType.Mouse);
			Assert.False(pointer.gameObject.activeSelf);
		}

		[Fact]
		public void PointerOverSelectable_OnlyForTaggedSelectables()
		{
			ExampleScene scene = StartScene();
			List<bool> liChanges = new List<bool>();
			scene.uiManager.OnIsPointerOverUISelectableChanged += liChanges.Add;
			// An added Selectable that, unlike the continue button, does not count as a UI
			// selectable, so hovering it leaves the flag false.
			Selectable untagged = ExampleScene.Create("Untagged", scene.howToPlay.transform).AddComponent<Selectable>();
			StartUIPlayer(scene);

			PointerEnter(untagged);
			Step();
			Assert.False(scene.uiManager.bIsPointerOverUISelectable);
			PointerExit(untagged);
			// The continue button counts, setting both the manager's flag and the controller
			// manager's static one. The change event fires once per change, true then false, and
			// not for the other hover.
			PointerEnter(scene.continueButton);
			Step();
			Assert.True(scene.uiManager.bIsPointerOverUISelectable);
			Assert.True(RewiredControllerManager.s_bPointerOverUiSelectable);
			PointerExit(scene.continueButton);
			Step();
			Assert.False(RewiredControllerManager.s_bPointerOverUiSelectable);
			Assert.Equal(new[] { true, false }, liChanges);
		}

		[Fact]
		public void CursorCounterMovement_MovesAgainstTheCursorWhileItsScreenIsShown()
		{
			ExampleScene scene = StartScene();
			GameObject goElement = ExampleScene.Create("Element", scene.howToPlay.transform);
			// Inactive while its transform and the screen's counter-movement list are set.
			goElement.SetActive(false);
			RectTransform rtElement = (RectTransform)goElement.transform;
			rtElement.anchoredPosition = new Vector2(100f, 50f);
			CursorCounterDirectionalMovement mover = goElement.AddComponent<CursorCounterDirectionalMovement>();
			Engine.SetField(mover, "m_rectTransform", rtElement);
			Engine.SetField(scene.howToPlay, "m_arCursorCounterMovements", new[] { mover });
			goElement.SetActive(true);
			StartUIPlayer(scene);
			scene.howToPlay.Show();

			// At 960, 540 the element stays at 100, 50. At 1440, 810 the offset is 480, 270, and
			// one frame moves the element by that offset times -0.016666.
			Input.mousePosition = new Vector3(960f, 540f, 0f);
			Step();
			Assert.Equal(new Vector2(100f, 50f), rtElement.anchoredPosition);
			Input.mousePosition = new Vector3(1440f, 810f, 0f);
			Step();
			Assert.Equal(new Vector2(100f - 0.016666f * 480f, 50f - 0.016666f * 270f), rtElement.anchoredPosition);

			// With a joystick, the player mouse drives the movement, and the element updates on
			// the position change itself without a step, by the offset times -0.16666.
			Tap(Actions.UIVertical, ControllerType.Joystick);
			scene.playerMouse.screenPosition = new Vector2(1440f, 810f);
			Assert.Equal(new Vector2(100f - 0.16666f * 480f, 50f - 0.16666f * 270f), rtElement.anchoredPosition);

			// Disabling movement globally, or locking the pointer offscreen, puts the element back
			// at its rest position of 100, 50.
			CursorCounterDirectionalMovement.s_bMovementDisabled = true;
			scene.playerMouse.screenPosition = new Vector2(1200f, 600f);
			Assert.Equal(new Vector2(100f, 50f), rtElement.anchoredPosition);
			CursorCounterDirectionalMovement.s_bMovementDisabled = false;
			scene.playerMousePointer.SetLockState(PlayerMouseLockState.Offscreen);
			Assert.Equal(new Vector2(100f, 50f), rtElement.anchoredPosition);
			scene.playerMousePointer.SetLockState(PlayerMouseLockState.Unlocked);

			// Once the screen is hidden, mouse moves no longer displace the element.
			scene.howToPlay.Hide();
			Vector2 v2Before = rtElement.anchoredPosition;
			scene.playerMouse.screenPosition = new Vector2(100f, 100f);
			Assert.Equal(v2Before, rtElement.anchoredPosition);
		}
	}
}
