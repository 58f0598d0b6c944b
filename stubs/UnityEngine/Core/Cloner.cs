// Stands in for the Unity engine (Object.Instantiate's copy of a hierarchy): plain stand-in, see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies a GameObject hierarchy with its components; references into the copied
    /// hierarchy point at the copy. Engine types copy all fields, application types the
    /// public and [SerializeField] ones (never [NonSerialized]).
    /// </summary>
    internal static class Cloner
    {
        private static readonly Assembly stubs = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject;
            if (sourceGo == null && original is Component)
            {
                sourceGo = ((Component)original).gameObject;
            }
            if (sourceGo == null)
            {
                return CloneAsset(original);
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Engine.suspendAwake++;
            GameObject copy;
            try
            {
                copy = CopyTree(sourceGo, map);
                foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                {
                    if (kv.Key is Component && !(kv.Key is Transform))
                    {
                        CopyFields(kv.Key, kv.Value, kv.Key.GetType(), map);
                    }
                }
                copy.name = sourceGo.name + "(Clone)";
                Transform t = copy.transform;
                if (parent != null)
                {
                    t.SetParent(parent, worldStays);
                }
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
            }
            finally
            {
                Engine.suspendAwake--;
            }
            if (copy.activeInHierarchy)
            {
                Engine.WakeTree(copy);
            }
            return original is GameObject ? copy : (Object)map[original];
        }

        private static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name);
            map[src] = go;
            go.layer = src.layer;
            go.tag = src.tag;
            if (!src.activeSelf)
            {
                go.SetActive(false);
            }
            Transform st = src.transform;
            Transform t = st.GetType() == typeof(Transform) ? go.transform : (Transform)go.AddComponent(st.GetType());
            CopyFields(st, t, st.GetType(), map);
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.owner = go;
                go.components.Add(nc);
                if (c is Behaviour)
                {
                    ((Behaviour)nc).SetEnabledSilently(((Behaviour)c).enabled);
                }
                Engine.ComponentAdded(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(t, false);
            }
            return go;
        }

        /// <summary>A mesh, material or texture: a copy of its fields.</summary>
        private static Object CloneAsset(Object original)
        {
            if (original is Material)
            {
                return new Material((Material)original) { name = original.name + "(Clone)" };
            }
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, original.GetType(), new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject);
        }

        private static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
            {
                bool engine = t.Assembly == stubs;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && !engine)
                    {
                        continue;
                    }
                    if (!engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    if (!engine && !Serializable(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, engine));
                }
            }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        private static object CopyValue(object v, Dictionary<object, object> map, bool engine)
        {
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate)
            {
                return v;
            }
            if (v is Object)
            {
                object m;
                return map.TryGetValue(v, out m) ? m : v;
            }
            Type t = v.GetType();
            if (t.IsArray)
            {
                Array a = (Array)v;
                if (a.Rank != 1)
                {
                    return a.Clone();
                }
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(CopyValue(a.GetValue(i), map, engine), i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    list.Add(CopyValue(e, map, engine));
                }
                return list;
            }
            if (engine && v is IDictionary)
            {
                IDictionary d = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v)
                {
                    d[e.Key] = CopyValue(e.Value, map, engine);
                }
                return d;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass && (t.Assembly == stubs || t.Namespace == null || !t.Namespace.StartsWith("System")))
            {
                // A plain [Serializable] object reached twice is copied once, and both fields then
                // share that copy. Unity's serializer stores such objects by value, so after
                // Instantiate two fields that pointed at one object point at two separate copies,
                // unless the field is marked [SerializeReference].
                if (map.ContainsKey(v))
                {
                    return map[v];
                }
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                map[v] = copy;
                CopyFields(v, copy, t, map);
                return copy;
            }
            return v;
        }
    }
}
