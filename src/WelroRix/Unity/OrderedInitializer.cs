/*
 * Walks the serialized list by index, handing each component a callback that starts the next one,
 * and calls the OnInitialized hook for subclasses after the start pass.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WelroRix.Unity
{
    /// <summary>
    /// Initializes its components one after another: OrderedAwake on each, every one after the previous one has called back,
    /// then OrderedStart the same way.
    /// </summary>
    public class OrderedInitializer : MonoBehaviour
    {
        public delegate void InitializationCallback();

        [SerializeField] private List<MonoBehaviour> m_liInitializables = new List<MonoBehaviour>();

        private void Start()
        {
            // Starting from Unity's Start means every object in the loaded scene has had its own
            // Awake before the first OrderedAwake.
            InitializeNext(0, true);
        }

        private void InitializeNext(int _iIndex, bool _bAwake)
        {
            // With an empty list both passes end at once, so OnInitialized runs within Start.
            if (_iIndex >= m_liInitializables.Count)
            {
                if (_bAwake)
                {
                    InitializeNext(0, false);
                }
                else
                {
                    OnInitialized();
                }
                return;
            }

            // The cast throws if a listed component does not implement IOrderedInitializable.
            IOrderedInitializable initializable = (IOrderedInitializable)m_liInitializables[_iIndex];
            InitializationCallback next = () => InitializeNext(_iIndex + 1, _bAwake);
            if (_bAwake)
            {
                initializable.OrderedAwake(next);
            }
            else
            {
                initializable.OrderedStart(next);
            }
        }

        protected virtual void OnInitialized()
        {
        }
    }
}
