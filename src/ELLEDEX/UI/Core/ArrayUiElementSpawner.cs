/*
 * Replaces the whole array: old elements are discarded first, then amount prefab copies are made
 * under the parent in index order.
 */
namespace ELLEDEX.UI.Core
{
    public partial class ArrayUiElementSpawner<T>
    {
        /// <param name="_elementSpawnedCallback">Invoked for every new element.</param>
        /// <param name="_elementDestroyedCallback">Invoked for every discarded element.</param>
        public void SpawnElements(int _iAmount, ArrayElementEvent _elementSpawnedCallback, ArrayElementEvent _elementDestroyedCallback)
        {
            DestroyAllElements(_elementDestroyedCallback);

            // An amount of zero gives an empty array; a negative amount throws here, after the old
            // elements are already gone.
            m_arElements = new T[_iAmount];

            for (int i = 0; i < _iAmount; i++)
            {
                m_arElements[i] = UnityEngine.Object.Instantiate(p_prefab, m_rtParent);
                _elementSpawnedCallback?.Invoke(m_arElements[i], i);
            }
        }
    }
}
