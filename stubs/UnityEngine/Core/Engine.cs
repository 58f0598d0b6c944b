// Stands in for the Unity engine (the player loop behind MonoBehaviour): plain stand-in, see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The scene's objects and the frame loop: life cycle messages, coroutines, destroys.
    /// </summary>
    internal static class Engine
    {
        internal static int buildingAsset;
        internal static int suspendAwake;
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        private static readonly List<Coroutine> routines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();

        internal static void Register(GameObject go)
        {
            scene.Add(go);
        }

        internal static List<GameObject> SceneObjects()
        {
            return scene.FindAll(g => !g.destroyed);
        }

        /// <summary>The first active object with the tag, without copying the scene list.</summary>
        internal static GameObject FirstWithTag(string tag)
        {
            for (int i = 0; i < scene.Count; i++)
            {
                GameObject go = scene[i];
                if (!go.destroyed && go.CompareTag(tag) && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>Objects of a type in the scene (active ones unless asked).</summary>
        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in scene.ToArray())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    list.Add(go);
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        list.Add(c);
                    }
                }
            }
            return list;
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.owner.isAsset)
            {
                return;
            }
            scripts.Add(mb);
            if (suspendAwake == 0 && c.owner.activeInHierarchy)
            {
                Wake(mb);
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.enabled && !mb.enabledState && !mb.destroyed && mb.owner.activeInHierarchy)
            {
                mb.enabledState = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        private static void Sleep(MonoBehaviour mb)
        {
            if (mb.enabledState)
            {
                mb.enabledState = false;
                Messages.Send(mb, "OnDisable");
            }
        }

        /// <summary>Runs Awake/OnEnable for every script under an object that is now active.</summary>
        internal static void WakeTree(GameObject go)
        {
            if (go.isAsset || !go.activeSelf || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed && go.activeInHierarchy)
                {
                    Wake((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                WakeTree(child.gameObject);
            }
        }

        private static void SleepTree(GameObject go)
        {
            if (go.isAsset || !go.activeSelf)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Sleep(mb);
                    StopAllCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SleepTree(child.gameObject);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            ParentChanged(go, wasActive);
        }

        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive || suspendAwake > 0)
            {
                return;
            }
            if (now)
            {
                WakeTree(go);
            }
            else
            {
                ForceSleep(go);
            }
        }

        private static void ForceSleep(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Sleep(mb);
                    StopAllCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SleepTree(child.gameObject);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.owner == null || !mb.awoken || !mb.owner.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled)
            {
                Wake(mb);
            }
            else
            {
                Sleep(mb);
            }
        }

        internal static void ComponentGone(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            Sleep(mb);
            StopAllCoroutines(mb);
            if (mb.awoken)
            {
                Messages.Send(mb, "OnDestroy");
            }
            scripts.Remove(mb);
        }

        /// <summary>Destroys an object, its children and components now.</summary>
        internal static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                ForceSleep(go);
            }
            DestroyTree(go);
            Transform t = go.transform;
            if (t.parent != null)
            {
                t.parent.children.Remove(t);
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Transform))
                {
                    c.DestroyNow();
                }
            }
            go.transform.destroyed = true;
            go.destroyed = true;
            scene.Remove(go);
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        /// <summary>Destroys the scene's objects except those kept by DontDestroyOnLoad.</summary>
        internal static void ClearScene()
        {
            foreach (GameObject go in scene.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
                {
                    go.DestroyNow();
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.root = routine;
            co.stack.Push(routine);
            if (owner.owner != null && !owner.owner.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            routines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.owner == owner && (c == co || (routine != null && c.root == routine)))
                {
                    c.done = true;
                    routines.Remove(c);
                }
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.owner == owner)
                {
                    c.done = true;
                    routines.Remove(c);
                }
            }
        }

        /// <summary>Runs a coroutine on to its next wait.</summary>
        private static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    routines.Remove(co);
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    routines.Remove(co);
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null)
                {
                    co.resumeAt = Time.time + ws.seconds;
                }
                return;
            }
        }

        private enum Phase
        {
            Fixed,
            Update,
            EndOfFrame
        }

        private static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.wait;
            if (w is WaitForFixedUpdate)
            {
                return phase == Phase.Fixed;
            }
            if (w is WaitForEndOfFrame)
            {
                return phase == Phase.EndOfFrame;
            }
            if (phase != Phase.Update || Time.frameCount <= co.waitFrame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= co.resumeAt;
            }
            if (w is AsyncOperation)
            {
                return ((AsyncOperation)w).isDone;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).done;
            }
            return true;
        }

        private static void RunRoutines(Phase phase)
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (!co.done && Ready(co, phase))
                {
                    Step(co);
                }
            }
        }

        private static void RunMessage(string message, bool needStarted)
        {
            foreach (MonoBehaviour mb in scripts.ToArray())
            {
                if (!mb.destroyed && mb.enabledState && (mb.started || !needStarted))
                {
                    Messages.SendIfAny(mb, message);
                }
            }
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in scripts.ToArray())
            {
                if (!mb.started && mb.enabledState && !mb.destroyed)
                {
                    mb.started = true;
                    object r = Messages.Send(mb, "Start");
                    if (r is IEnumerator)
                    {
                        StartCoroutine(mb, (IEnumerator)r);
                    }
                }
            }
        }

        /// <summary>One frame, in Unity's order.</summary>
        internal static void Frame()
        {
            Time.Advance();
            RunStarts();
            // FixedUpdate and the WaitForFixedUpdate resumptions run exactly once per frame here.
            // Unity runs the fixed step at its own timestep, so a single frame may run it zero,
            // one or several times.
            RunMessage("FixedUpdate", true);
            RunRoutines(Phase.Fixed);
            EngineHost.RaiseBeforeUpdate();
            MouseEvents.Run();
            RunMessage("Update", true);
            RunRoutines(Phase.Update);
            RunMessage("LateUpdate", true);
            RunMessage("OnRenderObject", true);
            RunRoutines(Phase.EndOfFrame);
            // Queued destroys are carried out at the very end of the frame, after OnRenderObject
            // and the end-of-frame coroutines. Unity carries out destroys due in a frame after the
            // Update loop and before rendering.
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
            {
                if (d.Value <= Time.time)
                {
                    destroyQueue.Remove(d);
                    if (d.Key)
                    {
                        d.Key.DestroyNow();
                    }
                }
            }
            Input.EndFrame();
        }

        internal static void Quit()
        {
            // Only OnApplicationQuit is sent here, and every object stays alive. When Unity quits,
            // it also destroys the scene's objects, so scripts then receive OnDisable and
            // OnDestroy as well.
            foreach (MonoBehaviour mb in scripts.ToArray())
            {
                if (!mb.destroyed)
                {
                    Messages.SendIfAny(mb, "OnApplicationQuit");
                }
            }
        }
    }

    /// <summary>
    /// Calls a script's messages by name, private ones and those of base classes too.
    /// </summary>
    internal static class Messages
    {
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (cache.TryGetValue(key, out m))
            {
                return m;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object) && m == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters)
                    {
                        if (m == null || mi.GetParameters().Length == 0)
                        {
                            m = mi;
                        }
                    }
                }
            }
            cache[key] = m;
            return m;
        }

        /// <summary>Calls a message that takes no arguments (Awake, Update...), if the script has one.</summary>
        internal static object Send(Object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            return m == null || m.GetParameters().Length != 0 ? null : Call(target, name, null);
        }

        internal static void SendIfAny(Object target, string name)
        {
            Send(target, name);
        }

        /// <summary>Calls the named method; an exception is logged as Unity does.</summary>
        internal static object Call(Object target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
                return m.Invoke(m.IsStatic ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
