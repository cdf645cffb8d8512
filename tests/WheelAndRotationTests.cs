/*
 * Scene tests for the radial selection wheel and the transform rotation handler. The wheel is
 * assembled by hand from a template element with a highlight image, its private fields injected by
 * name, then filled through a subclass that exposes the protected element count. The test reads
 * which highlight children are active to see the selection produced by stick directions and mouse
 * position. The rotation test turns a target by mouse drag and by axis, then checks that hovering
 * a selectable, cleared input flags and DisableInputs leave it at its reset yaw.
 */
using System.Linq;
using ELLEDEX.Example;
using ELLEDEX.UI.Core.SelectionWheel;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;
using Actions = RewiredConsts.Actions;

namespace ELLEDEX.UI.Core.Tests
{
	public class WheelAndRotationTests : SceneTest
	{
		/// <summary>
		/// Exposes the protected element count and element creation so the test can fill the wheel
		/// without other setup.
		/// </summary>
		private class Wheel : UISelectionWheel<UISelectionWheelElement>
		{
			public void Fill(int _iCount)
			{
				m_iAvailableWheelElements = _iCount;
				CreateSelectionWheelElementsIfNecessary();
			}
		}

		[Fact]
		public void SelectionWheel_SelectsTheElementInTheDirectionOfTheStickOrMouse()
		{
			ExampleScene scene = StartScene();
			StartUIPlayer(scene, ControllerType.Joystick);
			GameObject goElement = ExampleScene.Create("Element", null);
			GameObject goHighlight = ExampleScene.Create("Highlight", goElement.transform, typeof(Image));
			// Inactive while the component is added, so Unity delays its Awake until the highlight
			// field has been injected.
			goElement.SetActive(false);
			Engine.SetField(goElement.AddComponent<UISelectionWheelElement>(), "m_imgHighlight", goHighlight.GetComponent<Image>());
			goElement.SetActive(true);
			GameObject goWheel = ExampleScene.CreateRoot("Wheel", true);
			RadialLayout layout = ExampleScene.Create("Layout", goWheel.transform).AddComponent<RadialLayout>();
			layout.MinAngle = 360f;
			Wheel wheel = goWheel.AddComponent<Wheel>();
			Engine.SetField(wheel, "m_rectTransform", goWheel.transform);
			Engine.SetField(wheel, "m_layout", layout);
			Engine.SetField(wheel, "p_selectionWheelElement", goElement.GetComponent<UISelectionWheelElement>());
			Engine.SetField(wheel, "m_iNavigationHorizontal", Actions.UIHorizontal);
			Engine.SetField(wheel, "m_iNavigationVertical", Actions.UIVertical);
			goWheel.SetActive(true);
			wheel.SetInputSource(Player0);
			wheel.Fill(4);
			// Returns the indices of layout children whose first child, the highlight, is active;
			// for example "2" when only the third element is highlighted.
			string Highlighted() => string.Concat(Enumerable.Range(0, 4).Select(_i => layout.transform.GetChild(_i).GetChild(0).gameObject.activeSelf ? _i.ToString() : ""));
			string Select(float _fX, float _fY)
			{
				Player0.SetAxis(Actions.UIHorizontal, _fX);
				Player0.SetAxis(Actions.UIVertical, _fY);
				Step();
				return Highlighted();
			}

			// Though activated above, the wheel stays hidden until Show is called.
			Assert.False(goWheel.activeSelf);
			wheel.Show();
			Assert.True(goWheel.activeSelf);
			Assert.Equal("0", Highlighted());
			// Elements run clockwise from the top: right picks 1, down 2, left 3, up 0; the small
			// diagonal deflection leaves 0 selected.
			Assert.Equal(new[] { "1", "2", "3", "0", "0" }, new[] { Select(1f, 0f), Select(0f, -1f), Select(-1f, 0f), Select(0f, 1f), Select(0.3f, -0.3f) });

			// Centring the stick and then tapping on a mouse controller hands selection over to
			// the pointer position.
			Select(0f, 0f);
			Tap(Actions.UIVertical, ControllerType.Mouse);
			Input.mousePosition = new Vector3(960f, 100f, 0f);
			Step();
			// A pointer at low screen y selects the bottom element.
			Assert.Equal("2", Highlighted());

			wheel.Hide(false);
			Assert.False(goWheel.activeSelf);
			// Hiding clears every highlight.
			Assert.Equal("", Highlighted());
		}

		[Fact]
		public void RotationHandler_MouseDragAndAxisTurnTheTarget_NotOverASelectable()
		{
			ExampleScene scene = StartScene();
			StartUIPlayer(scene);
			Transform target = new GameObject("Target").transform;
			target.rotation = Quaternion.Euler(0f, 30f, 0f);
			UiTransformRotationHandler handler = Create<UiTransformRotationHandler>(null,
				("m_iDragInputAction", Actions.UISubmit), ("m_iRotateInputAxisAction", Actions.UIHorizontal),
				("m_bUseMouseDragInput", true), ("m_bUseAxisInput", true));
			handler.SetTarget(target);
			handler.EnableInputs();
			void MoveMouse(float _fX)
			{
				Input.mousePosition = new Vector3(_fX, 500f, 0f);
				Step();
			}

			// A 40-pixel rightward drag from 500 to 540 takes yaw from 30 to 20, that is 0.25
			// degrees per pixel in the opposite direction.
			MoveMouse(500f);
			Hold(Actions.UISubmit, true);
			MoveMouse(540f);
			Assert.Equal(20f, target.rotation.eulerAngles.y, 3);
			Hold(Actions.UISubmit, false);
			// Moving the mouse after release must not rotate the target.
			MoveMouse(600f);
			Player0.SetAxis(Actions.UIHorizontal, 1f);
			Step();
			Player0.SetAxis(Actions.UIHorizontal, 0f);
			// One frame of full axis input subtracts 1.5 degrees: 20 becomes 18.5.
			Assert.Equal(18.5f, target.rotation.eulerAngles.y, 3);

			handler.ResetRotation();
			// ResetRotation returns the target to the yaw it had when it was set.
			Assert.Equal(30f, target.rotation.eulerAngles.y, 3);
			// A drag that starts while the pointer is over a selectable button is ignored.
			PointerEnter(scene.continueButton);
			Step();
			Hold(Actions.UISubmit, true);
			MoveMouse(700f);
			Hold(Actions.UISubmit, false);
			PointerExit(scene.continueButton);
			// With both input flags cleared, neither drag nor axis turns the target.
			Engine.SetField(handler, "m_bUseMouseDragInput", false);
			Engine.SetField(handler, "m_bUseAxisInput", false);
			Hold(Actions.UISubmit, true);
			MoveMouse(800f);
			Player0.SetAxis(Actions.UIHorizontal, 1f);
			Step();
			Hold(Actions.UISubmit, false);
			Assert.Equal(30f, target.rotation.eulerAngles.y, 3);
			// The axis stays ignored after DisableInputs as well.
			handler.DisableInputs();
			Player0.SetAxis(Actions.UIHorizontal, 1f);
			Step();
			Assert.Equal(30f, target.rotation.eulerAngles.y, 3);
		}
	}
}
