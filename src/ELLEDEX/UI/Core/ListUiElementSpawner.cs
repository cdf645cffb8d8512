/*
 * Spawns one prefab copy under the parent, appends it to the list and announces it with the index
 * the caller passes.
 */
namespace ELLEDEX.UI.Core
{
    public partial class ListUiElementSpawner<T>
    {
        private T SpawnElement(int _iIndex)
        {
            T element = UnityEngine.Object.Instantiate(p_prefab, m_rtParent);
            m_liElements.Add(element);
            OnNewElementSpawned?.Invoke(element, _iIndex);
            return element;
        }
    }
}
