/*
 * Scene tests for how UIManager routes input through its stack of IUiInputReceiver objects. The
 * Receiver double writes its name to a shared call log, can register another receiver
 * mid-dispatch, and reports whether it consumed the input, so the log shows dispatch order and
 * short-circuiting. A second test drives an external hold on UISubmit frame by frame through its
 * progress, completion and cancel callbacks. A third checks that switching between joystick and
 * mouse input flips the player mouse between a parked pointer and the hardware pointer, and
 * notifies listeners.
 */
using System.Collections.Generic;
using ELLEDEX.Example;
using ELLEDEX.InputUtils;
using Rewired;
using TMPro;
using UnityEngine;
using Xunit;
using Actions = RewiredConsts.Actions;

namespace ELLEDEX.UI.Core.Tests
{
	public class UIManagerTests : SceneTest
	{
		/// <summary>
		/// Test double; all instances in a test share one call log so entries show order across
		/// receivers.
		/// </summary>
		private class Receiver : IUiInputReceiver
		{
			public List<string> m_liCalls;
			public string m_strName;
			public bool m_bHandles;
			public IUiInputReceiver m_addOnInput;

			public bool bHandleUiInput(Player _reUiPlayer)
			{
				m_liCalls.Add(m_strName);
				if (m_addOnInput != null)
				{
					// Registers a receiver during dispatch; the first test expects it not to be
					// called in that same frame.
					UIManager.Instance.AddActiveInputReceiver(m_addOnInput);
				}
				return m_bHandles;
			}
		}

		[Fact]
		public void InputReceivers_LastAddedFirst_AHandlingOneStopsTheRestAndShortcuts()
		{
			ExampleScene scene = StartScene();
			scene.howToPlay.Show();
			Step();
			TextMeshProUGUI txtPages = scene.howToPlay.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
			List<string> liCalls = new List<string>();
			Receiver first = new Receiver { m_liCalls = liCalls, m_strName = "first" };
			Receiver second = new Receiver { m_liCalls = liCalls, m_strName = "second" };
			Receiver late = new Receiver { m_liCalls = liCalls, m_strName = "late" };
			scene.uiManager.AddActiveInputReceiver(first);
			scene.uiManager.AddActiveInputReceiver(second);
			Step();
			// Drops calls from the registration frames so the assertions below see only later
			// frames.
			liCalls.Clear();

			second.m_addOnInput = late;
			Step();
			// Newest receiver first; late, added by second during this frame, is not reached until
			// the next frame.
			Assert.Equal(new[] { "second", "first" }, liCalls);
			liCalls.Clear();
			second.m_addOnInput = null;

			late.m_bHandles = true;
			Tap(Actions.UISubmit);
			// late now consumes the input, so neither older receiver nor the how-to-play page sees
			// the submit; the two entries come from the two dispatches the tap spans.
			Assert.Equal(new[] { "late", "late" }, liCalls);
			Assert.Equal("1/3", txtPages.text);

			scene.uiManager.RemoveActiveInputReceiver(late);
			liCalls.Clear();
			Tap(Actions.UISubmit);
			// With late removed nothing consumes, so submit falls through to the page, turning it
			// from 1/3 to 2/3.
			Assert.Equal(new[] { "second", "first", "second", "first" }, liCalls);
			Assert.Equal("2/3", txtPages.text);
		}

		[Fact]
		public void ExternalHoldInput_UpdatesThenCompletes_CancelsOnReleaseOrValidator()
		{
			ExampleScene scene = StartScene();
			List<float> liProgress = new List<float>();
			int iCompleted = 0;
			int iCanceled = 0;
			bool bValid = true;
			void StartHold() => scene.uiManager.StartExternalHoldInput(Actions.UISubmit, new UIHoldInputData(),
				liProgress.Add, () => iCompleted++, () => iCanceled++, () => bValid);
			// Without a started UI player, the hold is cancelled on the next frame.
			StartHold();
			Step();
			Assert.Equal(1, iCanceled);

			StartUIPlayer(scene);
			StartHold();
			// A second start while one is running: the final counts (completed 1, canceled only
			// from other cases) show it neither replaces nor cancels the running hold.
			scene.uiManager.StartExternalHoldInput(Actions.UISubmit, new UIHoldInputData(), null, () => iCompleted += 10);
			Hold(Actions.UISubmit, true, _iFrames: 20);
			Assert.Equal(20, liProgress.Count);
			// Progress is reported once per frame, rises, and stays below 1 until completion.
			Assert.True(liProgress[0] > 0f && liProgress[19] > liProgress[0] && liProgress[19] < 1f);
			Assert.True(bPlaying(CoreUIAudioConstants.SfxButtonHold));
			Assert.Equal(0, iCompleted);
			Hold(Actions.UISubmit, true, _iFrames: 20);
			Assert.Equal(1, iCompleted);
			Assert.False(bPlaying(CoreUIAudioConstants.SfxButtonHold));

			StartHold();
			Hold(Actions.UISubmit, false);
			Assert.Equal(2, iCanceled);

			StartHold();
			Hold(Actions.UISubmit, true);
			// The validator is polled each frame; turning it false cancels a hold that is still
			// pressed.
			bValid = false;
			Step();
			Assert.Equal(3, iCanceled);
			Assert.Equal(1, iCompleted);
		}

		[Fact]
		public void JoystickOrMouse_SwitchesThePlayerMouseAndTellsListeners()
		{
			ExampleScene scene = StartScene();
			List<bool> liChanges = new List<bool>();
			scene.uiManager.OnUIPlayerJoystickInputChanged += liChanges.Add;

			StartUIPlayer(scene, ControllerType.Joystick);
			Assert.False(scene.playerMouse.useHardwarePointerPosition);
			Assert.True(scene.uiManager.bUiPlayerJoystickInput());
			// Joystick mode parks the virtual pointer at a fixed position instead of following the
			// hardware mouse.
			Assert.Equal(new Vector2(960f, 540f), scene.playerMouse.screenPosition);

			Input.mousePosition = new Vector3(100f, 200f, 0f);
			Tap(Actions.UISubmit, ControllerType.Mouse);
			Assert.True(scene.playerMouse.useHardwarePointerPosition);
			Assert.False(scene.uiManager.bUiPlayerJoystickInput());
			Assert.Equal(new Vector2(100f, 200f), scene.playerMouse.screenPosition);
			// Listeners receive the new mode once per switch: true for joystick, then false for
			// mouse.
			Assert.Equal(new[] { true, false }, liChanges);
		}
	}
}
