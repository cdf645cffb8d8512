// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour: components, activation,
// and the messages (Awake, OnEnable, OnDisable, OnDestroy) that Unity sends when they change.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_liComponents = new List<Component>();
        internal bool m_bActiveSelf = true;

        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_bActiveSelf;
        public bool activeInHierarchy => !m_bDestroyed && m_bActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string _name, params Type[] _arComponents)
        {
            name = _name;
            bool bRect = Array.IndexOf(_arComponents, typeof(RectTransform)) >= 0;
            transform = (Transform)AddComponentSilently(bRect ? typeof(RectTransform) : typeof(Transform), false);
            Engine.s_liGameObjects.Add(this);
            foreach (Type type in _arComponents)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        public bool CompareTag(string _strTag) => tag == _strTag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type _type)
        {
            Component component = AddComponentSilently(_type, true);
            component.Refresh();
            return component;
        }

        internal Component AddComponentSilently(Type _type, bool _bInitializeFields)
        {
            Component component = (Component)Activator.CreateInstance(_type, true);
            component.gameObject = this;
            if (_bInitializeFields)
            {
                InitializeSerializedFields(component);
            }
            m_liComponents.Add(component);
            return component;
        }

        public T GetComponent<T>() => transform.GetComponent<T>();

        public void SetActive(bool _bActive)
        {
            // A destroyed object is silently left as it is here, whereas in Unity calling
            // SetActive on a destroyed object throws a MissingReferenceException.
            if (m_bDestroyed || m_bActiveSelf == _bActive)
            {
                return;
            }
            m_bActiveSelf = _bActive;
            Refresh();
        }

        // Brings every component of the subtree to the state its activation asks for.
        internal void Refresh()
        {
            foreach (Component component in m_liComponents.ToArray())
            {
                component.Refresh();
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Refresh();
            }
        }

        internal void Destroy()
        {
            m_bActiveSelf = false;
            Refresh();
            foreach (Component component in m_liComponents.ToArray())
            {
                if (component.m_bAwoken)
                {
                    Engine.SendMessage(component, "OnDestroy");
                }
                component.m_bDestroyed = true;
            }
            while (transform.childCount > 0)
            {
                transform.GetChild(0).gameObject.Destroy();
            }
            transform.SetParentSilently(null);
            m_bDestroyed = true;
            Engine.s_liGameObjects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal bool m_bAwoken;
        internal bool m_bEnabledState;
        internal bool m_bStarted;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal virtual bool bEnabledSelf => true;

        public T GetComponent<T>()
        {
            foreach (Component component in gameObject.m_liComponents)
            {
                if (component is T result && !component.m_bDestroyed)
                {
                    return result;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false) is T[] ar && ar.Length > 0 ? ar[0] : default;

        public T[] GetComponentsInChildren<T>(bool _bIncludeInactive)
        {
            List<T> liResults = new List<T>();
            CollectComponents(transform, _bIncludeInactive, liResults);
            return liResults.ToArray();
        }

        private static void CollectComponents<T>(Transform _transform, bool _bIncludeInactive, List<T> _liResults)
        {
            if (!_bIncludeInactive && !_transform.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in _transform.gameObject.m_liComponents)
            {
                if (component is T result)
                {
                    _liResults.Add(result);
                }
            }
            for (int i = 0; i < _transform.childCount; i++)
            {
                CollectComponents(_transform.GetChild(i), _bIncludeInactive, _liResults);
            }
        }

        internal void Refresh()
        {
            if (m_bDestroyed)
            {
                return;
            }
            bool bActive = gameObject.activeInHierarchy;
            if (bActive && !m_bAwoken)
            {
                m_bAwoken = true;
                Engine.SendMessage(this, "Awake");
            }
            bool bEnabled = gameObject.activeInHierarchy && bEnabledSelf;
            if (bEnabled != m_bEnabledState && m_bAwoken)
            {
                m_bEnabledState = bEnabled;
                Engine.SendMessage(this, bEnabled ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Behaviour : Component
    {
        private bool m_bEnabled = true;

        public bool enabled
        {
            get => m_bEnabled;
            set
            {
                m_bEnabled = value;
                Refresh();
            }
        }

        public bool isActiveAndEnabled => m_bEnabled && gameObject.activeInHierarchy;

        internal override bool bEnabledSelf => m_bEnabled;
    }

    public class MonoBehaviour : Behaviour
    {
    }
}
