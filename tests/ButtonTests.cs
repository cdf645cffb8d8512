using System;
using ELLEDEX.Example;
using ELLEDEX.InputUtils;
using ELLEDEX.UI.Core.CustomControls;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;
using Actions = RewiredConsts.Actions;

namespace ELLEDEX.UI.Core.Tests
{
	/// <summary>
	/// Covers UIButton presses, validation, the shortcut action, hold-to-press and the sound and
	/// rumble feedback.
	/// </summary>
	public class ButtonTests : SceneTest
	{
		/// <summary>A button on a canvas of its own, set up before it wakes.</summary>
		private static UIButton CreateButton(Action<UIButton> _setup = null)
		{
			GameObject goCanvas = ExampleScene.CreateRoot("TestCanvas", true, typeof(CanvasGroup));
			UIButton button = ExampleScene.Create("Button", goCanvas.transform).AddComponent<UIButton>();
			// Fields set here are in place before the canvas is activated; shortcut fields set
			// later only take effect after a disable and enable, as the hold test does.
			_setup?.Invoke(button);
			goCanvas.SetActive(true);
			return button;
		}

		[Fact]
		public void Press_InvokesClickUnlessValidationFails_TextAndIconOnlyWhenSet()
		{
			ExampleScene scene = StartScene();
			StartUIPlayer(scene);
			UIButton button = CreateButton();
			int iClicks = 0;
			button.onClick.AddListener(() => iClicks++);

			// A pointer click and a submit each raise onClick once.
			button.OnPointerClick(new PointerEventData(EventSystem.current));
			button.OnSubmit(new BaseEventData(EventSystem.current));
			Assert.Equal(2, iClicks);

			// A validator that returns false swallows the press, so the count stays at 2.
			button.ValidateAction = () => false;
			button.OnPointerClick(new PointerEventData(EventSystem.current));
			Assert.Equal(2, iClicks);

			// With no text or icon target assigned yet, these calls must return quietly.
			button.SetButtonText("Play");
			button.SetIconImage(new Sprite());
			TextMeshProUGUI text = ExampleScene.Create("Text", null).AddComponent<TextMeshProUGUI>();
			Image icon = ExampleScene.Create("Icon", null).AddComponent<Image>();
			// The icon starts inactive, so the assert below shows that SetIconImage also activates
			// it.
			icon.gameObject.SetActive(false);
			// SetField returns its target, which lets the two assignments chain.
			Engine.SetField(Engine.SetField(button, "m_txtButton", text), "m_iconImage", icon);
			button.SetButtonText("Play");
			Sprite sprite = new Sprite();
			button.SetIconImage(sprite);
			Assert.Equal("Play", text.text);
			Assert.True(icon.gameObject.activeSelf && icon.sprite == sprite);
		}

		[Fact]
		public void Shortcut_PressesWhileActiveAndInteractable()
		{
			ExampleScene scene = StartScene();
			scene.howToPlay.Show();
			TextMeshProUGUI txtPages = scene.howToPlay.transform.GetChild(1).GetComponent<TextMeshProUGUI>();

			// The continue button's shortcut presses it, moving the page counter to 2/3.
			Tap(Actions.UISubmit);
			Assert.Equal("2/3", txtPages.text);

			// Neither a non-interactable canvas group nor a disabled button lets the shortcut
			// press, so the page stays at 2/3.
			scene.howToPlay.GetComponent<CanvasGroup>().interactable = false;
			Tap(Actions.UISubmit);
			scene.continueButton.enabled = false;
			scene.howToPlay.GetComponent<CanvasGroup>().interactable = true;
			Tap(Actions.UISubmit);
			Assert.Equal("2/3", txtPages.text);

			scene.continueButton.enabled = true;
			Tap(Actions.UISubmit);
			Assert.Equal("3/3", txtPages.text);
		}

		[Fact]
		public void Hold_FillsWhileHeld_PressesAfterTheDuration_CancelsOnEarlyRelease()
		{
			ExampleScene scene = StartScene();
			StartUIPlayer(scene);
			// m_bHold has to be set before the button wakes, so it goes in the setup callback.
			UIButton button = CreateButton(_button => Engine.SetField(_button, "m_bHold", true));
			Image fill = ExampleScene.Create("Fill", button.transform).AddComponent<Image>();
			UICircle circle = ExampleScene.Create("Circle", button.transform).AddComponent<UICircle>();
			Engine.SetField(button, "m_holdFillImage", fill);
			Engine.SetField(button, "m_holdFillCircle", circle);
			int iClicks = 0;
			button.onClick.AddListener(() => iClicks++);

			// With hold enabled, an instant click or submit must not press.
			button.OnPointerClick(new PointerEventData(EventSystem.current));
			button.OnSubmit(new BaseEventData(EventSystem.current));
			Assert.Equal(0, iClicks);

			PointerEnter(button);
			// Twelve frames give a fill of 0.3 to 0.5, so a full fill takes about 24 to 40 frames.
			// The circle arc mirrors the fill, and the hold sound and rumble run meanwhile.
			Hold(Actions.UISubmit, true, _iFrames: 12);
			Assert.InRange(fill.fillAmount, 0.3f, 0.5f);
			Assert.Equal(fill.fillAmount, circle.Arc);
			Assert.True(bPlaying(CoreUIAudioConstants.SfxButtonHold));
			Assert.True(Player0.GetVibration(0) > 0f);

			// An early release resets the fill, stops the sound and rumble, and does not press.
			Hold(Actions.UISubmit, false);
			Assert.Equal(0f, fill.fillAmount);
			Assert.False(bPlaying(CoreUIAudioConstants.SfxButtonHold));
			Assert.Equal(0f, Player0.GetVibration(0));

			// Forty frames reach the full duration, so the button presses once and the fill
			// resets.
			Hold(Actions.UISubmit, true, _iFrames: 40);
			Assert.Equal(1, iClicks);
			Assert.Equal(0f, fill.fillAmount);
			Hold(Actions.UISubmit, false);

			// Leaving the button stops UISubmit reaching it, so the second press can only come
			// from the ReportBug shortcut.
			PointerExit(button);
			Engine.SetField(button, "m_bHasShortcutAction", true);
			Engine.SetField(button, "m_iShortcutAction", Actions.ReportBug);
			// The shortcut fields are read on enable, hence the off and on.
			button.enabled = false;
			button.enabled = true;
			Hold(Actions.ReportBug, true, _iFrames: 40);
			Assert.Equal(2, iClicks);
		}

		[Fact]
		public void Feedback_PressRumbles_HoverPressAndSliderPlayTheirSounds()
		{
			ExampleScene scene = StartScene();
			StartUIPlayer(scene);
			SelectableHoverSFX hoverSfx = null;
			ButtonPressSFX pressSfx = null;
			// The feedback components are wired before activation, so they hook the button when it
			// wakes.
			UIButton button = CreateButton(_button =>
			{
				hoverSfx = Engine.SetField(_button.gameObject.AddComponent<SelectableHoverSFX>(), "m_selectable", _button);
				pressSfx = Engine.SetField(_button.gameObject.AddComponent<ButtonPressSFX>(), "m_button", _button);
			});

			button.OnPointerClick(new PointerEventData(EventSystem.current));
			// The press rumble drives each motor with the value from the rumble constants.
			RumbleData pressRumble = scene.controllerManager.RumbleConstants.OnButtonPressRumble;
			Assert.Equal(pressRumble.fLeftMotor, Player0.GetVibration(0));
			Assert.Equal(pressRumble.fRightMotor, Player0.GetVibration(1));
			Assert.True(bPlaying(CoreUIAudioConstants.SfxButtonPress));

			PointerEnter(button);
			Assert.True(bPlaying(CoreUIAudioConstants.SfxButtonHover));

			// When the override flags are set, the configured sounds replace the defaults for
			// hover and press.
			Engine.SetField(hoverSfx, "m_bOverrideDefaultSFX", true);
			Engine.SetField(hoverSfx, "m_sfxOverride", CoreUIAudioConstants.SfxMenuSwitchPage);
			Engine.SetField(pressSfx, "m_bOverrideDefaultSFX", true);
			Engine.SetField(pressSfx, "m_sfxPressOverride", CoreUIAudioConstants.SfxControlMapperIgnoreInput);
			PointerEnter(button);
			button.OnPointerClick(new PointerEventData(EventSystem.current));
			Assert.True(bPlaying(CoreUIAudioConstants.SfxMenuSwitchPage));
			Assert.True(bPlaying(CoreUIAudioConstants.SfxControlMapperIgnoreInput));

			// A box slider plays the drag start sound on pointer down and the finish sound on
			// pointer up.
			BoxSlider slider = ExampleScene.Create("Slider", button.transform.parent).AddComponent<BoxSlider>();
			slider.OnPointerDown(new PointerEventData(EventSystem.current));
			Assert.True(bPlaying(CoreUIAudioConstants.SfxDragDropStart));
			slider.OnPointerUp(new PointerEventData(EventSystem.current));
			Assert.True(bPlaying(CoreUIAudioConstants.SfxDragDropFinish));
		}
	}
}
