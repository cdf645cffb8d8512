/*
 * Runs a drag-and-drop through the static handler: a hold starts it, a submit over an accepted
 * target completes it, and a cancel or stopping input handling aborts it. A fake environment gates
 * start and drop. Every started, completed and canceled event is logged as a string so the final
 * order can be checked.
 */
using System.Collections.Generic;
using ELLEDEX.Example;
using ELLEDEX.UI.Core.DragDrop;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Actions = RewiredConsts.Actions;

namespace ELLEDEX.UI.Core.Tests
{
	public class DragDropTests : SceneTest
	{
		/// <summary>
		/// Supplies the visual that the handler clones under the anchor while dragging.
		/// </summary>
		private class DragObject : MonoBehaviour, IDragDropObject
		{
			public GameObject m_goVisual;

			public GameObject GetDragDropVisualToInstantiate() => m_goVisual;
		}

		/// <summary>
		/// Answers start and drop queries from two flags that the test flips.
		/// </summary>
		private class Environment : IDragDropEnvironment
		{
			public bool m_bCanStart;
			public bool m_bCanDrop;

			public bool bCanStartDragDrop(IDragDropObject _target) => m_bCanStart;
			public bool bCanDropObject(IDragDropObject _active, IDragDropObject _target) => m_bCanDrop;
		}

		[Fact]
		public void DragDrop_StartsAfterALeftHold_CompletesOnAnAcceptedTarget_CancelsOnCancelOrStop()
		{
			ExampleScene scene = StartScene();
			StartUIPlayer(scene);
			new GameObject("DragDrop").AddComponent<DragDropHandler>();
			RectTransform rtFollowTarget = (RectTransform)ExampleScene.Create("FollowTarget", null).transform;
			GameObject goAnchor = ExampleScene.Create("Anchor", null);
			goAnchor.SetActive(false);
			DragDropVisualAnchor anchor = Engine.SetField(goAnchor.AddComponent<DragDropVisualAnchor>(), "m_rectTransform", goAnchor.transform);
			Engine.SetField(anchor, "m_rtFollowTarget", rtFollowTarget);
			goAnchor.SetActive(true);
			DragDropPointerHandler a = ExampleScene.Create("A", null, typeof(DragObject), typeof(DragDropPointerHandler)).GetComponent<DragDropPointerHandler>();
			DragDropPointerHandler b = ExampleScene.Create("B", null, typeof(DragObject), typeof(DragDropPointerHandler)).GetComponent<DragDropPointerHandler>();
			a.GetComponent<DragObject>().m_goVisual = b.GetComponent<DragObject>().m_goVisual = ExampleScene.Create("Visual", null);
			PointerEventData left = new PointerEventData(null);
			PointerEventData right = new PointerEventData(null) { button = PointerEventData.InputButton.Right };
			List<string> liEvents = new List<string>();
			DragDropHandler.OnDragDropStarted += _object => liEvents.Add("start " + _object);
			DragDropHandler.OnDragDropCompleted += (_object, _target) => liEvents.Add($"complete {_object} on {_target}");
			DragDropHandler.OnDragDropCanceled += (_object, _target) => liEvents.Add("cancel " + _object);
			Environment environment = new Environment();
			// 0.25 s is 15 frames at 1/60 s, so 16 held frames pass the threshold and 5 do not.
			DragDropHandler.StartUiInputHandling(environment, 0.25f);
			Step();

			a.OnPointerEnter(left);
			// None of these start a drag: a right press, a long left hold while starting is
			// refused, and a left hold released after 5 frames.
			a.OnPointerDown(right);
			Step(20);
			a.OnPointerDown(left);
			Step(20);
			a.OnPointerUp(left);
			environment.m_bCanStart = true;
			a.OnPointerDown(left);
			Step(5);
			a.OnPointerUp(left);
			Step(20);
			Assert.Empty(liEvents);
			a.OnPointerDown(left);
			Step(16);
			Assert.Equal(new[] { "start A" }, liEvents);
			// Starting plays its sound and clones the visual under the anchor, which copies the
			// follow target's position after a frame.
			Assert.True(bPlaying(CoreUIAudioConstants.SfxDragDropStart));
			Assert.Equal("Visual(Clone)", goAnchor.transform.GetChild(0).name);
			rtFollowTarget.anchoredPosition = new Vector2(10f, 20f);
			Step();
			Assert.Equal(new Vector2(10f, 20f), ((RectTransform)goAnchor.transform).anchoredPosition);

			a.OnPointerExit(left);
			b.OnPointerEnter(left);
			// Submitting over B does nothing while drops are refused. Once drops are allowed, it
			// completes A on B, plays the finish sound and removes the clone.
			Tap(Actions.UISubmit);
			environment.m_bCanDrop = true;
			Tap(Actions.UISubmit);
			Assert.Equal("complete A on B", liEvents[^1]);
			Assert.True(bPlaying(CoreUIAudioConstants.SfxDragDropFinish));
			Assert.Equal(0, goAnchor.transform.childCount);

			Step();
			b.OnPointerDown(left);
			Step(16);
			// Cancel aborts with its sound. Stopping input handling aborts the next drag, and the
			// press after it starts nothing, as the six logged events show.
			Tap(Actions.UICancel);
			Assert.True(bPlaying(CoreUIAudioConstants.SfxDragDropCancel));
			Step();
			b.OnPointerDown(left);
			Step(16);
			DragDropHandler.StopUiInputHandling();
			b.OnPointerDown(left);
			Step(16);
			Assert.Equal(new[] { "start A", "complete A on B", "start B", "cancel B", "start B", "cancel B" }, liEvents);
			// With the anchor destroyed, a drag leaves no visual clone in the world.
			Object.Destroy(goAnchor);
			DragDropHandler.StartUiInputHandling(environment, 0.25f);
			b.OnPointerDown(left);
			Step(16);
			Assert.DoesNotContain(Engine.GameObjects, _go => _go.name == "Visual(Clone)");
		}
	}
}
