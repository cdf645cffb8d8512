// Stand-in for Unity's UnityEngine.Object and ScriptableObject: destroyed objects compare as null,
// Instantiate clones a whole GameObject subtree with its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        internal bool m_bDestroyed;

        public static bool operator ==(Object _a, Object _b) => bIsNull(_a) ? bIsNull(_b) : !bIsNull(_b) && ReferenceEquals(_a, _b);
        public static bool operator !=(Object _a, Object _b) => !(_a == _b);
        public static implicit operator bool(Object _object) => !bIsNull(_object);
        public override bool Equals(object _other) => _other is Object other ? this == other : _other == null && bIsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// This stub returns only the name. Unity's Object.ToString adds the type in parentheses,
        /// as "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        private static bool bIsNull(Object _object) => ReferenceEquals(_object, null) || _object.m_bDestroyed;

        public static T Instantiate<T>(T _original) where T : Object => Instantiate(_original, null);

        public static T Instantiate<T>(T _original, Transform _parent) where T : Object
        {
            GameObject goOriginal = _original as GameObject ?? ((Component)(Object)_original).gameObject;
            Dictionary<Object, Object> dictClones = new Dictionary<Object, Object>();
            GameObject goClone = CloneTree(goOriginal, _parent, dictClones);
            goClone.name = goOriginal.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in dictClones)
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    CopySerializedFields(component, pair.Value, dictClones);
                }
            }
            goClone.Refresh();
            return (T)dictClones[_original];
        }

        private static GameObject CloneTree(GameObject _original, Transform _parent, Dictionary<Object, Object> _dictClones)
        {
            GameObject goClone = new GameObject(_original.name, _original.transform.GetType());
            goClone.m_bActiveSelf = _original.activeSelf;
            goClone.tag = _original.tag;
            goClone.transform.CopyFrom(_original.transform);
            goClone.transform.SetParentSilently(_parent);
            _dictClones[_original] = goClone;
            _dictClones[_original.transform] = goClone.transform;
            foreach (Component component in _original.m_liComponents)
            {
                if (!(component is Transform))
                {
                    _dictClones[component] = goClone.AddComponentSilently(component.GetType(), false);
                }
            }
            for (int i = 0; i < _original.transform.childCount; i++)
            {
                CloneTree(_original.transform.GetChild(i).gameObject, goClone.transform, _dictClones);
            }
            return goClone;
        }

        /// <summary>
        /// In this stub, Destroy acts at once, as DestroyImmediate does, so the object compares as
        /// null straight away. Unity's Destroy waits until the end of the current frame.
        /// </summary>
        public static void Destroy(Object _object) => DestroyImmediate(_object);

        public static void DestroyImmediate(Object _object)
        {
            // Only a GameObject that is not yet destroyed is acted on. A Component,
            // ScriptableObject or other Object passed here is left untouched and still compares as
            // non-null, whereas Unity destroys any Object it is given.
            if (_object is GameObject go && !go.m_bDestroyed)
            {
                go.Destroy();
            }
        }

        // What Unity's serializer does: the fields it saves are public or [SerializeField], of types it can save.
        internal static IEnumerable<FieldInfo> SerializedFields(Type _type)
        {
            for (Type type = _type; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static bool bIsSerializableClass(Type _type) =>
            _type.IsClass && _type != typeof(string) && _type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(_type) && !typeof(Delegate).IsAssignableFrom(_type);

        private static bool bIsList(Type _type) => _type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>);

        // Null arrays, lists and serializable classes become empty instances, as after loading.
        internal static void InitializeSerializedFields(object _target, int _iDepth = 0)
        {
            foreach (FieldInfo field in SerializedFields(_target.GetType()))
            {
                if (field.GetValue(_target) != null)
                {
                    continue;
                }
                Type type = field.FieldType;
                if (type == typeof(string))
                {
                    field.SetValue(_target, string.Empty);
                }
                else if (type.IsArray)
                {
                    field.SetValue(_target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if ((bIsList(type) || bIsSerializableClass(type)) && _iDepth < 8)
                {
                    object value = Activator.CreateInstance(type, true);
                    InitializeSerializedFields(value, _iDepth + 1);
                    field.SetValue(_target, value);
                }
            }
        }

        private static void CopySerializedFields(object _source, object _target, Dictionary<Object, Object> _dictClones)
        {
            foreach (FieldInfo field in SerializedFields(_source.GetType()))
            {
                object value = field.GetValue(_source);
                if (value is UnityEventBase)
                {
                    // The clone gets a fresh, empty event of the same type, so no listeners carry
                    // over. Unity's Instantiate copies the event's persistent listeners from the
                    // original.
                    field.SetValue(_target, Activator.CreateInstance(value.GetType()));
                }
                else if (value == null || value is Object || value is string || field.FieldType.IsValueType || value is IList || bIsSerializableClass(value.GetType()))
                {
                    field.SetValue(_target, CloneValue(value, _dictClones));
                }
            }
        }

        private static object CloneValue(object _value, Dictionary<Object, Object> _dictClones)
        {
            switch (_value)
            {
                case Object obj:
                    return _dictClones.TryGetValue(obj, out Object clone) ? clone : obj;
                case Array array:
                    Array arClone = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arClone.SetValue(CloneValue(array.GetValue(i), _dictClones), i);
                    }
                    return arClone;
                case IList list:
                    IList liClone = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                    {
                        liClone.Add(CloneValue(item, _dictClones));
                    }
                    return liClone;
            }
            if (_value != null && bIsSerializableClass(_value.GetType()))
            {
                object clone = Activator.CreateInstance(_value.GetType(), true);
                CopySerializedFields(_value, clone, _dictClones);
                return clone;
            }
            return _value;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            instance.name = typeof(T).Name;
            InitializeSerializedFields(instance);
            return instance;
        }
    }
}
