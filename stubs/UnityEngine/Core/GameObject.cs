// Stands in for the Unity engine (UnityEngine.GameObject): plain stand-in, see README.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An object in the scene: a Transform plus components, with an active state.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool isAsset;
        private bool activeFlag = true;
        private string tagName = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            isAsset = Engine.buildingAsset > 0;
            Transform t = new Transform();
            t.owner = this;
            components.Add(t);
            if (!isAsset)
            {
                Engine.Register(this);
            }
            if (types != null)
            {
                foreach (Type type in types)
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return components.Count == 0 ? null : (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept here, while Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return tagName; }
            // Any string is accepted here, while Unity throws when the tag is not defined in its
            // tag list.
            set { tagName = value ?? "Untagged"; }
        }

        public bool CompareTag(string t)
        {
            return tagName == t;
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeFlag)
                {
                    return false;
                }
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        [Obsolete]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeFlag = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds a component; a Transform kind replaces the present Transform.</summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform))
                {
                    return transform;
                }
                Transform t = (Transform)Activator.CreateInstance(type, true);
                t.owner = this;
                t.TakeOver(transform);
                components[0] = t;
                return t;
            }
            if (typeof(UI.Graphic).IsAssignableFrom(type) && !(transform is RectTransform))
            {
                // A Graphic requires a RectTransform, as Unity's RequireComponent adds it.
                AddComponent(typeof(RectTransform));
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            // Colliders fit the mesh present when they are added, as in Unity.
            if (c is BoxCollider)
            {
                ((BoxCollider)c).Fit();
            }
            else if (c is MeshCollider)
            {
                ((MeshCollider)c).Fit();
            }
            Engine.ComponentAdded(c);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            components.Remove(c);
        }

        public T GetComponent<T>()
        {
            Component c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c.GetType().Name == type)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T)
                {
                    results.Add((T)(object)c);
                }
            }
        }

        public Component[] GetComponents(Type type)
        {
            return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            Component c = GetComponentInChildren(typeof(T), includeInactive);
            return c == null ? default(T) : (T)(object)c;
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(type, includeInactive, list, true);
            return list.Count == 0 ? null : list[0];
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            List<Component> list = new List<Component>();
            Collect(typeof(T), includeInactive, list, false);
            results.Clear();
            foreach (Component c in list)
            {
                results.Add((T)(object)c);
            }
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            Collect(type, includeInactive, list, false);
            return list.ToArray();
        }

        private void Collect(Type type, bool includeInactive, List<Component> list, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Collect(type, includeInactive, list, firstOnly);
                if (firstOnly && list.Count > 0)
                {
                    return;
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            Component c = GetComponentInParent(typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Component c = t.gameObject.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        /// <summary>Calls the method by name on every script of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            // Scripts are called whether or not the object is active, unlike Unity, which sends no
            // message to an inactive object.
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour && Messages.Find(c.GetType(), methodName) != null)
                {
                    found = true;
                    Messages.Call(c, methodName, value);
                }
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
            }
        }

        /// <summary>Finds an active object by name or by path ("a/b/c").</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rooted = name.StartsWith("/");
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || (rooted && go.transform.parent != null))
                {
                    continue;
                }
                if (slash < 0)
                {
                    if (go.name == path)
                    {
                        return go;
                    }
                }
                else if (go.name == path.Substring(0, slash))
                {
                    Transform t = go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag no active object carries gives null here, even one never defined, while Unity
            // throws for a tag that is not defined.
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.activeInHierarchy && go.tagName == tag)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            // A tag that is not defined gives an empty array here, where Unity throws.
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.activeInHierarchy && go.tagName == tag)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        /// <summary>Makes a cube, sphere, plane... with a mesh, renderer and collider.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = Mesh.Primitive(type);
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            // Only the cube gets a BoxCollider here, and every other shape gets a MeshCollider,
            // while Unity gives Sphere a SphereCollider and Capsule and Cylinder a
            // CapsuleCollider.
            if (type == PrimitiveType.Cube)
            {
                go.AddComponent<BoxCollider>();
            }
            else
            {
                go.AddComponent<MeshCollider>().sharedMesh = go.GetComponent<MeshFilter>().sharedMesh;
            }
            return go;
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            Engine.DestroyGameObject(this);
        }
    }

    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane,
        Quad
    }
}
