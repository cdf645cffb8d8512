/*
 * A grid cell that holds one item. SetData stores the item, then calls OnDataSet so a subclass can
 * draw the cell from ItemData, and the cell's button is exposed for click wiring.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core
{
    public abstract class UIGridItem<TItemData> : MonoBehaviour
	{
		public TItemData ItemData { get; private set; }
		[SerializeField] protected Image m_imgIcon = default;
		[SerializeField] private Button m_button = default;

		public Button Button => m_button;

		public void SetData(TItemData _data)
		{
			ItemData = _data;
			OnDataSet();
		}

		protected abstract void OnDataSet();
	}
}
