/*
 * Shows a list of items across pages of a fixed set of grid cells, with one toggle per page.
 * LoadItems filters and counts the items, sets the page count to the item count over the cell
 * count rounded up, rebuilds the page toggles and forces page 0. Each page fills cells in order,
 * starting at the cell count times the page index, and hides cells left without an item. Pages
 * change through ChangeGridPage or a toggle, and cell button clicks are forwarded through
 * OnGridItemClicked.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using WelroRix.Maths;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core
{
	public abstract class UIGridDisplay<TItemData> : MonoBehaviour
	{
		[SerializeField] private GridLayoutGroup m_grid = default;
		[SerializeField] private UIGridItem<TItemData> p_gridItem = default;
		[SerializeField] protected List<UIGridItem<TItemData>> m_liGridItems = default;
		[SerializeField] private ToggleGroup m_pageToggleGroup = default;
		[SerializeField] private Toggle p_pageToggle = default;
		private List<Toggle> m_liPageToggles = new List<Toggle>();

		private IEnumerable<TItemData> m_liItems = default;
		private int m_iItemCount = default;
		private int m_iGridPages = default;
		private int m_iCurrentGridPage = default;
		public int iCurrentGridPage => m_iCurrentGridPage;

		public delegate void GridItemClickedEvent(UIGridItem<TItemData> _gridItem);
		public event GridItemClickedEvent OnGridItemClicked;

		public delegate bool ItemValidationFunction(TItemData _item);
		private ItemValidationFunction m_itemValidationFunction;

        #region Handling Grid Items

        public void InitializeGridItems()
		{
			for (int i = 0; i < m_liGridItems.Count; i++)
			{
				if (m_liGridItems[i].Button == null)
					continue;

				// The index is copied on each iteration so each listener captures its own cell
				// index rather than the shared loop variable.
				int iIndex = i;
				m_liGridItems[i].Button.onClick.AddListener(() => OnGridItemButtonClicked(iIndex));
			}
		}

		private void OnGridItemButtonClicked(int _iIndex)
		{
			OnGridItemClicked?.Invoke(m_liGridItems[_iIndex]);
		}

		/// <summary>
		/// Loads the data and calculates the grid pages
		/// </summary>
		public void LoadItems(IEnumerable<TItemData> _liItems)
		{
			m_itemValidationFunction = null;
			m_liItems = _liItems.Where(_item => _item != null).ToList();
			m_iItemCount = m_liItems.Count();
			// Example: 10 items over 4 cells gives ceil(2.5) = 3 pages, and no items gives 0
			// pages.
			m_iGridPages = Mathf.CeilToInt((float)m_iItemCount / m_liGridItems.Count);

			UpdatePageToggles();
			SetCurrentGridPage(0, true);
		}

		public void LoadItems(IEnumerable<TItemData> _liItems, ItemValidationFunction _itemValidationFunction)
		{
			m_itemValidationFunction = _itemValidationFunction;
			m_liItems = _liItems.Where(_item => _item != null && (_itemValidationFunction == null || _itemValidationFunction(_item))).ToList();

			CalculatePagesWithValidator();
			UpdatePageToggles();
			SetCurrentGridPage(0, true);
		}

		private void CalculatePagesWithValidator()
		{
			m_iItemCount = 0;

			int iMaxLoop = m_liItems.Count();
			for (int i = 0; i < iMaxLoop; i++)
			{
				TItemData item = m_liItems.ElementAt(i);
				if (item == null)
					continue;

				if (m_itemValidationFunction != null && !m_itemValidationFunction(item))
					continue;

				m_iItemCount++;
			}

			m_iGridPages = Mathf.CeilToInt((float)m_iItemCount / m_liGridItems.Count);
		}

		/// <summary>
		/// Set the grid to the correct page in order to start loading items
		/// </summary>
		private void SetCurrentGridPage(int _iPage, bool _bForceLoad = false)
		{
			// The equality check ends the loop in which switching a toggle on calls back into this
			// method with the same page. _bForceLoad bypasses it after new items are loaded.
			if (m_iCurrentGridPage == _iPage && !_bForceLoad)
				return;

			m_iCurrentGridPage = _iPage;

			LoadGrid(m_liGridItems.Count * m_iCurrentGridPage);

			if (m_iGridPages > 1 && !m_liPageToggles[_iPage].isOn)
				m_liPageToggles[_iPage].isOn = true;
		}

		/// <summary>
		/// Loads the items in the grid
		/// </summary>
		private void LoadGrid(int _iItemStartIndex)
		{
			// Example with 4 cells and 10 items on page 2: the start index is 8, cells 0 and 1
			// show items 8 and 9, and cells 2 and 3 are hidden.
			int iItemIndex = _iItemStartIndex;

			for (int i = 0; i < m_liGridItems.Count; i++)
			{
				UIGridItem<TItemData> gridItem = m_liGridItems[i];
				bool bHasItem = m_iItemCount > iItemIndex;

				// If there is supposed to be an item, make sure it's valid using our validation function
				if (bHasItem)
				{
					TItemData item = m_liItems.ElementAt(iItemIndex);
					// Invalid items are skipped by moving the item index forward, which also
					// shifts the items shown in later cells of this page.
					while (iItemIndex < m_iItemCount && !bIsItemValid(item))
					{
						// Skip invalid items till we hit a valid one
						iItemIndex++;
						if (iItemIndex < m_iItemCount)
							item = m_liItems.ElementAt(iItemIndex);
						continue;
					}

					// If we still have a valid item to show in this grid cell, load it up
					bHasItem = m_iItemCount > iItemIndex;
					if (bHasItem)
						gridItem.SetData(item);
				}

				// Set if the grid item should be open or not
				gridItem.gameObject.SetActive(bHasItem);
				iItemIndex++;
			}

			bool bIsItemValid(TItemData _item)
			{
				return _item != null && (m_itemValidationFunction == null || m_itemValidationFunction(_item));
			}
		}

		/// <summary>
		/// Changes the page in the grid.
		/// </summary>
		public void ChangeGridPage(int _iDirection)
		{
			int iCurrentPage = m_iCurrentGridPage;
			// MathHelper adjusts the page index by the direction within the page count.
			// SetCurrentGridPage then ignores the call if the page did not change.
			MathHelper.ModifyZeroBasedIndex(ref iCurrentPage, _iDirection, m_iGridPages);
			SetCurrentGridPage(iCurrentPage);
		}
		
		/// <summary>
		/// Creates the appropriate number of toggles
		/// </summary>
		private void UpdatePageToggles()
		{			
			// The loop runs over the larger of the page count and the existing toggles. Missing
			// toggles are created, and surplus ones are kept but hidden, so the pool only grows.
			for (int i = 0, iToggleCount = Mathf.Max(m_iGridPages, m_liPageToggles.Count); i < iToggleCount; i++)
			{
				Toggle pageToggle;

				if (i >= m_liPageToggles.Count)
				{
					pageToggle = Instantiate(p_pageToggle, m_pageToggleGroup.transform);
					pageToggle.group = m_pageToggleGroup;

					// Only the first toggle ever created starts on. It is set without notify so no
					// page change fires during creation.
					if (m_liPageToggles.Count == 0)
						pageToggle.SetIsOnWithoutNotify(true);

					pageToggle.onValueChanged.AddListener(OnPageToggleValueChanged);

					m_liPageToggles.Add(pageToggle);
					m_pageToggleGroup.RegisterToggle(pageToggle);
				}
				else
				{
					pageToggle = m_liPageToggles[i];
				}

				bool openToggle = i < m_iGridPages;
				pageToggle.gameObject.SetActive(openToggle);
			}

			m_pageToggleGroup.gameObject.SetActive(m_iGridPages > 1);
		}

		private void OnPageToggleValueChanged(bool _bValue)
		{
			if (_bValue)
			{
				// Only a toggle being switched on triggers a page change, and that toggle's index
				// in the pool is the page number.
				Toggle toggle = m_pageToggleGroup.ActiveToggles().FirstOrDefault();
				if (toggle != null)
					SetCurrentGridPage(m_liPageToggles.IndexOf(toggle));
			}
		}

		#endregion
	}
}
