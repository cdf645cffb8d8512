/*
 * Exercises the project's custom UI controls one at a time. Each test builds a small object
 * hierarchy with ExampleScene.Create or the inherited Create helper, which writes serialized
 * fields by name while the object is inactive. It then drives the control through public calls,
 * engine steps or pointer events and asserts the visible result. Tests share no state because
 * SceneTest resets the engine before and after each one.
 */
using System.Collections.Generic;
using System.Linq;
using ELLEDEX.Example;
using ELLEDEX.InputUtils;
using ELLEDEX.Loca;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.UI.Core.InputHints;
using NullSave;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Actions = RewiredConsts.Actions;

namespace ELLEDEX.UI.Core.Tests
{
	public class ControlTests : SceneTest
	{
		[Fact]
		public void ColoredTextToggle_TextFollowsTheToggleState()
		{
			Toggle toggle = ExampleScene.Create("Toggle", null).AddComponent<Toggle>();
			TextMeshProUGUI text = ExampleScene.Create("Text", toggle.transform).AddComponent<TextMeshProUGUI>();
			TMP_FontAsset activeFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
			TMP_FontAsset inactiveFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
			// Set before the ColoredTextToggle is created, so it starts from the on state; the
			// first asserts expect black text and the active font for on.
			toggle.isOn = true;
			ColoredTextToggle colored = Create<ColoredTextToggle>(toggle.transform,
				("m_toggle", toggle), ("m_text", text), ("m_textActiveFont", activeFont), ("m_textInactiveFont", inactiveFont));
			Assert.Equal(Color.black, text.color);
			Assert.Same(activeFont, text.font);
			// Registered only after setup, so the count covers just the changes below. It ends at
			// 1 because only the isOn = false assignment notifies, while SetIsOnWithoutNotify
			// flips the toggle and restyles the text silently.
			int iChanges = 0;
			toggle.onValueChanged.AddListener(_ => iChanges++);

			toggle.isOn = false;
			Assert.Equal(Color.white, text.color);
			Assert.Same(inactiveFont, text.font);
			colored.SetIsOnWithoutNotify(true);
			Assert.True(toggle.isOn);
			Assert.Equal(Color.black, text.color);
			Assert.Equal(1, iChanges);
			colored.SetToggleText("Music");
			Assert.Equal("Music", text.text);
		}

		[Fact]
		public void MultiGraphicToggle_FadesItsGraphicsWithItsState()
		{
			Image first = ExampleScene.Create("First", null).AddComponent<Image>();
			Image second = ExampleScene.Create("Second", null).AddComponent<Image>();
			ToggleGroup group = ExampleScene.Create("Group", null).AddComponent<ToggleGroup>();
			// The graphics array holds a null between the two images, and the test runs through
			// with it. The first image starts fully transparent because the toggle starts off.
			MultiGraphicToggle toggle = Create<MultiGraphicToggle>(null, ("m_arGraphics", new Graphic[] { first, null, second }), ("m_group", group));
			Assert.Equal(0f, first.canvasRenderer.GetAlpha());

			// With no transition, the on-off pair snaps the second image back to alpha 0 without
			// stepping a frame.
			toggle.toggleTransition = Toggle.ToggleTransition.None;
			toggle.isOn = true;
			toggle.isOn = false;
			Assert.Equal(0f, second.canvasRenderer.GetAlpha());
			toggle.toggleTransition = Toggle.ToggleTransition.Fade;
			toggle.isOn = true;
			// Three frames of 1/60 s leave the fade near halfway (0.4 to 0.6); four more bring
			// both images to full alpha.
			Step(3);
			Assert.InRange(first.canvasRenderer.GetAlpha(), 0.4f, 0.6f);
			Step(4);
			Assert.Equal(1f, first.canvasRenderer.GetAlpha());
			Assert.Equal(1f, second.canvasRenderer.GetAlpha());
			// A second toggle created already on in the same group is then the group's only active
			// toggle.
			Toggle other = Create<Toggle>(null, ("m_group", group), ("m_bIsOn", true));
			Assert.Same(other, group.ActiveToggles().Single());
		}

		[Fact]
		public void CustomGridLayoutGroup_AlignsTheIncompleteLastRowOnItsOwn()
		{
			CustomGridLayoutGroup grid = Create<CustomGridLayoutGroup>(null, ("m_Constraint", GridLayoutGroup.Constraint.FixedColumnCount),
				("m_ConstraintCount", 3), ("m_ChildAlignment", TextAnchor.UpperCenter), ("m_Spacing", Vector2.zero));
			RectTransform rtGrid = (RectTransform)grid.transform;
			rtGrid.sizeDelta = new Vector2(400f, 300f);
			RectTransform[] arCells = Enumerable.Range(0, 5).Select(_ => (RectTransform)ExampleScene.Create("Cell", rtGrid).transform).ToArray();

			// Trace: a full row of three 100-wide cells spans 300 of the 400 width, so
			// upper-center alignment offsets it by 50 and the cell centers land at 100, 200, 300.
			// The two-cell last row spans 200 and is offset by 100 on its own, landing at 150,
			// 250. Rows sit 100 apart, with centers at -50 and -150.
			LayoutRebuilder.ForceRebuildLayoutImmediate(rtGrid);
			Assert.Equal(new[] { 100f, 200f, 300f, 150f, 250f }, arCells.Select(_rt => _rt.anchoredPosition.x));
			Assert.Equal(new[] { -50f, -50f, -50f, -150f, -150f }, arCells.Select(_rt => _rt.anchoredPosition.y));
			// Starting from the upper right mirrors the fill order within each row, the last row
			// included, so the x positions come out reversed per row.
			Engine.SetField(grid, "m_StartCorner", GridLayoutGroup.Corner.UpperRight);
			LayoutRebuilder.ForceRebuildLayoutImmediate(rtGrid);
			Assert.Equal(new[] { 300f, 200f, 100f, 250f, 150f }, arCells.Select(_rt => _rt.anchoredPosition.x));
		}

		[Fact]
		public void AspectRatioMatchFitter_MatchesTheLastReachedAspectRatio_OnceTheManagersAreUp()
		{
			ExampleScene.Build();
			GameObject goCanvas = ExampleScene.CreateRoot("Canvas", true, typeof(CanvasScaler), typeof(AspectRatioMatchFitter));
			CanvasScaler scaler = goCanvas.GetComponent<CanvasScaler>();
			scaler.matchWidthOrHeight = 0.7f;
			RectTransform rtScaler = (RectTransform)goCanvas.transform;
			rtScaler.sizeDelta = new Vector2(2000f, 1000f);
			// Both references are written while the canvas is still inactive, so the fitter has
			// them when it is activated.
			Engine.SetField(goCanvas.GetComponent<AspectRatioMatchFitter>(), "m_rectTransform", rtScaler);
			Engine.SetField(goCanvas.GetComponent<AspectRatioMatchFitter>(), "m_canvasScaler", scaler);
			goCanvas.SetActive(true);
			// Before a frame has run, the fitter leaves the scaler's match value as it was set.
			Assert.Equal(0.7f, scaler.matchWidthOrHeight);

			// After one frame the match follows the aspect ratio, and later size changes apply at
			// once without a step. Width over height 2.0 gives a match of 1, 1.7 gives 0.5 and 1.0
			// gives 0.25.
			Step();
			Assert.Equal(1f, scaler.matchWidthOrHeight);
			rtScaler.sizeDelta = new Vector2(1700f, 1000f);
			Assert.Equal(0.5f, scaler.matchWidthOrHeight);
			rtScaler.sizeDelta = new Vector2(1000f, 1000f);
			Assert.Equal(0.25f, scaler.matchWidthOrHeight);
		}

		/// <summary>
		/// Minimal concrete subclasses so the generic grid and grid item can be added as
		/// components; the item needs no reaction to new data.
		/// </summary>
		private class TestGrid : UIGridDisplay<string>
		{
		}

		private class TestGridItem : UIGridItem<string>
		{
			protected override void OnDataSet()
			{
			}
		}

		[Fact]
		public void GridDisplay_FillsPages_SwitchesThemByToggleOrDirection_ShowsOnlyValidItems()
		{
			GameObject goGrid = ExampleScene.Create("Grid", null);
			// Kept inactive while the cells, page group and page toggle are wired in, then
			// activated and initialized.
			goGrid.SetActive(false);
			List<UIGridItem<string>> liCells = Enumerable.Range(0, 4).Select(_ =>
			{
				GameObject goCell = ExampleScene.Create("Cell", goGrid.transform, typeof(Button));
				return (UIGridItem<string>)Engine.SetField(goCell.AddComponent<TestGridItem>(), "m_button", goCell.GetComponent<Button>());
			}).ToList();
			ToggleGroup group = ExampleScene.Create("Pages", goGrid.transform).AddComponent<ToggleGroup>();
			TestGrid grid = goGrid.AddComponent<TestGrid>();
			Engine.SetField(grid, "m_liGridItems", liCells);
			Engine.SetField(grid, "m_pageToggleGroup", group);
			Engine.SetField(grid, "p_pageToggle", ExampleScene.Create("PageToggle", null).AddComponent<Toggle>());
			goGrid.SetActive(true);
			grid.InitializeGridItems();
			// Concatenates the item data of the active cells in list order, so each assert reads
			// as the visible page.
			string Shown() => string.Concat(liCells.Where(_cell => _cell.gameObject.activeSelf).Select(_cell => _cell.ItemData));

			grid.LoadItems("ABCDEFGHIJ".Select(_c => _c.ToString()));
			Assert.Equal("ABCD", Shown());
			Assert.True(group.gameObject.activeSelf);
			Assert.Equal(3, group.transform.childCount);
			grid.ChangeGridPage(-1);
			Assert.Equal("IJ", Shown());
			grid.ChangeGridPage(1);
			Assert.Equal("ABCD", Shown());
			// Turning on the second page toggle switches to page two directly.
			group.transform.GetChild(1).GetComponent<Toggle>().isOn = true;
			Assert.Equal("EFGH", Shown());
			UIGridItem<string> clicked = null;
			grid.OnGridItemClicked += _cell => clicked = _cell;
			// A click on a cell's button raises OnGridItemClicked with that cell.
			liCells[2].Button.OnPointerClick(new PointerEventData(null));
			Assert.Same(liCells[2], clicked);

			// The filter drops x, and the null entry is not shown either even though it passes the
			// filter. So A to D fill page one and E alone is on page two. Without a filter, the
			// null is likewise skipped.
			grid.LoadItems(new[] { "A", null, "x", "B", "C", "D", "E" }, _str => _str != "x");
			Assert.Equal("ABCD", Shown());
			grid.ChangeGridPage(1);
			Assert.Equal("E", Shown());
			grid.LoadItems(new[] { "A", null, "B", "C", "D", "E" });
			grid.ChangeGridPage(1);
			Assert.Equal("E", Shown());
			// Two items fit on one page, so the page toggles are hidden.
			grid.LoadItems(new[] { "A", "B" });
			Assert.False(group.gameObject.activeSelf);
		}

		/// <summary>
		/// Hosts one array-backed and one list-backed spawner so both can be given the same prefab
		/// and parent.
		/// </summary>
		private class Spawners : MonoBehaviour
		{
			public ArrayUiElementSpawner<Image> m_array = null;
			public ListUiElementSpawner<Image> m_list = null;
		}

		[Fact]
		public void Spawners_CloneThePrefabUnderTheParent_ReplacingTheOldElements()
		{
			Image prefab = ExampleScene.Create("Prefab", null).AddComponent<Image>();
			Transform parent = ExampleScene.Create("Parent", null).transform;
			ExampleScene.Create("Old", parent, typeof(Image));
			ExampleScene.Create("Other", parent);
			Spawners spawners = new GameObject("Spawners").AddComponent<Spawners>();
			foreach (object spawner in new object[] { spawners.m_array, spawners.m_list })
			{
				// SetField returns its target, so the prefab and parent fields are set in one
				// chained call.
				Engine.SetField(Engine.SetField(spawner, "p_prefab", prefab), "m_rtParent", parent);
			}
			List<int> liSpawned = new List<int>();
			List<int> liDestroyed = new List<int>();

			// Spawning clears the parent's old Image child but keeps Other, which has no Image,
			// and appends the clones after it.
			spawners.m_array.SpawnElements(2);
			Assert.Equal(new[] { "Other", "Prefab(Clone)", "Prefab(Clone)" }, Enumerable.Range(0, 3).Select(_i => parent.GetChild(_i).name));
			// A second spawn of three first destroys the two earlier elements, reporting indices 0
			// and 1, then spawns indices 0 to 2.
			spawners.m_array.SpawnElements(3, (_image, _i) => liSpawned.Add(_i), (_image, _i) => liDestroyed.Add(_i));
			Assert.Equal(new[] { 0, 1, 2 }, liSpawned);
			Assert.Equal(new[] { 0, 1 }, liDestroyed);
			Assert.All(spawners.m_array.arElements, _image => Assert.Same(parent, _image.transform.parent));
			// Destroying all reports 0, 1, 2, appended after the earlier 0, 1, and leaves only
			// Other under the parent.
			spawners.m_array.DestroyAllElements((_image, _i) => liDestroyed.Add(_i));
			Assert.Equal(new[] { 0, 1, 0, 1, 2 }, liDestroyed);
			Assert.Equal(1, parent.childCount);

			liSpawned.Clear();
			spawners.m_list.OnNewElementSpawned += (_image, _i) => liSpawned.Add(_i);
			// Subscribed to the event instead of passing callbacks; spawning two reports 0 and 1.
			spawners.m_list.SpawnElements(2);
			Assert.Same(spawners.m_list.liElements[1], spawners.m_list.GetElementAt(1));
			// Asking for index 2, past the end, spawns a third element and reports it, bringing
			// the parent to four children counting Other.
			Image third = spawners.m_list.GetElementAt(2);
			Assert.Same(third, spawners.m_list.liElements[2]);
			Assert.Equal(new[] { 0, 1, 2 }, liSpawned);
			Assert.Equal(4, parent.childCount);
			// With false as the second argument, an out-of-range index returns null and spawns
			// nothing.
			Assert.Null(spawners.m_list.GetElementAt(9, false));
			Assert.Equal(4, parent.childCount);
		}

		[Fact]
		public void InputHint_ShowsTheActionsIconAndText()
		{
			ReIconedImageAction icon = ExampleScene.Create("Icon", null).AddComponent<ReIconedImageAction>();
			TextMeshProUGUI text = ExampleScene.Create("Text", null).AddComponent<TextMeshProUGUI>();
			UIInputHint hint = Create<UIInputHint>(null, ("m_imageAction", icon), ("m_text", text));

			// The plain overload sets the icon's action and the text directly.
			hint.SetAction(Actions.UISubmit, "Confirm");
			Assert.Equal(Actions.UISubmit, icon.actionId);
			Assert.Equal("Confirm", text.text);

			UIInputHintDataSO hintData = ScriptableObject.CreateInstance<UIInputHintDataSO>();
			Engine.SetField(hintData, "m_iAction", Actions.UICancel);
			Engine.SetField(hintData, "m_text", Engine.SetField(new CustomLocalizedString(), "m_localizedString", Localized("back", "Back", "Zurück")));
			// The data asset carries its own action and a localized text, which resolves to the
			// English entry under the default locale.
			hint.SetAction(hintData);
			Assert.Equal(Actions.UICancel, icon.actionId);
			Assert.Equal("Back", text.text);
		}
	}
}
