/*
 * Keeps a set of UI components spawned from one prefab under one parent RectTransform, in two
 * forms: one holds them in an array and reports each removal through a callback, the other holds
 * them in a list, can grow on demand through GetElementAt and declares an event for new elements.
 * On teardown, each form destroys the elements it tracks. When nothing is tracked, it falls back
 * to the DestroyAllChildren<T> extension on the parent. It then nulls its collection.
 */
using WelroRix.Unity.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ELLEDEX.UI.Core
{
    [Serializable]
    public partial class ArrayUiElementSpawner<T> where T : Component
    {
        public delegate void ArrayElementEvent(T _element, int _iIndex);

        public RectTransform rtParent => m_rtParent;
        public T[] arElements => m_arElements;

        [SerializeField] private T p_prefab = null;

        [SerializeField] private RectTransform m_rtParent = null;
        [SerializeField] private T[] m_arElements = null;

        public void SpawnElements(int _iAmount)
        {
            // Forwards to the three-argument overload with null for both extra arguments.
            SpawnElements(_iAmount, null, null);
        }

        /// <param name="_elementDestroyedCallback">Invoked separately for every discarded entry.</param>
        public void DestroyAllElements(ArrayElementEvent _elementDestroyedCallback = null)
        {
            // A null or empty array means nothing is tracked, so the else branch hands cleanup to
            // the parent instead.
            if (m_arElements != null && m_arElements.Length > 0)
            {
                for (int i = 0; i < m_arElements.Length; i++)
                {
                    T element = m_arElements[i];

                    // Unity's overloaded == also matches elements whose objects were already
                    // destroyed, so those slots are skipped and get no callback.
                    if (element == null)
                    {
                        continue;
                    }

                    // The callback runs before destruction, so it still receives a live element
                    // together with its array slot.
                    _elementDestroyedCallback?.Invoke(element, i);

                    // Destroy is deferred and only allowed in play mode; in the editor
                    // DestroyImmediate removes the object at once.
                    if (Application.isPlaying)
                    {
                        UnityEngine.Object.Destroy(element.gameObject);
                    }
                    else
                    {
                        UnityEngine.Object.DestroyImmediate(element.gameObject);
                    }
                }
            }
            else
            {
                m_rtParent.DestroyAllChildren<T>(true);
            }

            // Nulling the array makes the next teardown take the parent fallback.
            m_arElements = null;
        }
    }

    [Serializable]
    public partial class ListUiElementSpawner<T> where T : Component
    {
        public delegate void ElementSpawnedEvent(T _element, int _iIndex);

        public event ElementSpawnedEvent OnNewElementSpawned;

        public RectTransform rtParent => m_rtParent;
        public List<T> liElements => m_liElements;

        [SerializeField] private T p_prefab = null;

        [SerializeField] private RectTransform m_rtParent = null;
        [SerializeField] private List<T> m_liElements = null;

        public void SpawnElements(int _iAmount)
        {
            DestroyAllElements();

            // Capacity is pre-sized to the requested count, and SpawnElement is then called once
            // per index counting up from 0.
            m_liElements = new List<T>(_iAmount);

            for (int i = 0; i < _iAmount; ++i)
            {
                SpawnElement(i);
            }
        }

        public T GetElementAt(int _iIndex, bool _bSpawnNewIfNotFound = true)
        {
            // Existing entries are returned as they are; with Count 3, asking for index 5 skips
            // the list and calls SpawnElement(5), or returns null when spawning is turned off.
            if (m_liElements.Count > _iIndex)
            {
                return m_liElements[_iIndex];
            }
            
            return _bSpawnNewIfNotFound ? SpawnElement(_iIndex) : null;
        }

        private void DestroyAllElements()
        {
            if (m_liElements != null && m_liElements.Count > 0)
            {
                for (int i = 0; i < m_liElements.Count; i++)
                {
                    if (Application.isPlaying)
                    {
                        UnityEngine.Object.Destroy(m_liElements[i].gameObject);
                    }
                    else
                    {
                        UnityEngine.Object.DestroyImmediate(m_liElements[i].gameObject);
                    }
                }
            }
            else
            {
                m_rtParent.DestroyAllChildren<T>(true);
            }

            m_liElements = null;
        }
    }
}
