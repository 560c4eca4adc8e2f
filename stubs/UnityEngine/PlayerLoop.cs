// Stand-in for the engine's player loop: the scene's objects, MonoBehaviour messages by name, frames, destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal class Invocation
        {
            internal string m_Method;
            internal float m_Time;
            internal float m_Repeat;

            internal Invocation(string method, float time, float repeat)
            {
                m_Method = method;
                m_Time = time;
                m_Repeat = repeat;
            }
        }

        static List<GameObject> s_Objects = new List<GameObject>();
        static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static List<KeyValuePair<Object, float>> s_Destroy = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static List<Action> s_MainThread = new List<Action>();

        public static event Action onGUI;

        // Forgets the scene, as a fresh start of the player does.
        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.AllComponents())
                    c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Destroy.Clear();
            lock (s_MainThread)
                s_MainThread.Clear();
            Networking.NetworkTransport.Shutdown();
            Networking.ClientScene.Shutdown();
            Time.Restart();
        }

        // Runs an action on the loop's thread at the start of the next frame.
        public static void Post(Action action)
        {
            lock (s_MainThread)
                s_MainThread.Add(action);
        }

        public static void Frame()
        {
            Time.BeginFrame();
            Action[] posted;
            lock (s_MainThread)
            {
                posted = s_MainThread.ToArray();
                s_MainThread.Clear();
            }
            foreach (Action a in posted)
                Guard(a);
            MonoBehaviour[] all = s_Behaviours.ToArray();
            foreach (MonoBehaviour b in all)
                if (!b.m_Started && Live(b))
                {
                    b.m_Started = true;
                    object r = Call(b, "Start", null);
                    if (r is IEnumerator)
                        b.StartCoroutine((IEnumerator)r);
                }
            all = s_Behaviours.ToArray();
            foreach (MonoBehaviour b in all)
                RunInvokes(b);
            foreach (MonoBehaviour b in all)
                if (b.m_Started && Live(b))
                    Call(b, "FixedUpdate", null);
            foreach (MonoBehaviour b in all)
                if (b.m_Started && Live(b))
                    Call(b, "Update", null);
            RunCoroutines(all, false);
            foreach (MonoBehaviour b in all)
                if (b.m_Started && Live(b))
                    Call(b, "LateUpdate", null);
            GUI.s_Labels.Clear();
            GUI.s_Fields.Clear();
            foreach (MonoBehaviour b in all)
                if (b.m_Started && Live(b))
                    Call(b, "OnGUI", null);
            if (onGUI != null)
                onGUI();
            RunCoroutines(all, true);
            DestroyDue();
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void RunInvokes(MonoBehaviour b)
        {
            foreach (Invocation i in b.m_Invokes.ToArray())
            {
                if (b.m_Destroyed || Time.time < i.m_Time)
                    continue;
                if (i.m_Repeat > 0f)
                    i.m_Time += i.m_Repeat;
                else
                    b.m_Invokes.Remove(i);
                Call(b, i.m_Method, null);
            }
        }

        static void RunCoroutines(MonoBehaviour[] all, bool endOfFrame)
        {
            foreach (MonoBehaviour b in all)
            {
                if (b.m_Coroutines.Count == 0)
                    continue;
                if (b.m_Destroyed || !b.gameObject.activeInHierarchy)
                {
                    b.StopAllCoroutines();
                    continue;
                }
                foreach (Coroutine c in b.m_Coroutines.ToArray())
                    if (!c.m_Done && c.AtEndOfFrame == endOfFrame && c.Ready())
                        c.Step();
            }
        }

        // Calls a message by name on the script, private or not; the result of the call is returned.
        internal static object Call(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = Find(b.GetType(), name, arg != null);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return null;
        }

        static MethodInfo Find(Type type, string name, bool withArg)
        {
            string key = type.FullName + ":" + name + ":" + withArg;
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
                    if (m.Name == name && (m.GetParameters().Length == 0 || (m.GetParameters().Length == 1 && withArg)))
                    {
                        found = m;
                        if (m.GetParameters().Length == (withArg ? 1 : 0))
                            break;
                    }
            s_Methods[key] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour b, string name)
        {
            return Find(b.GetType(), name, false) != null || Find(b.GetType(), name, true) != null;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed)
                    yield return go;
        }

        // Sends a message to every live script, as the engine does for OnApplicationPause and the like.
        public static void Broadcast(string name, object arg)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (Live(b))
                    Call(b, name, arg);
        }

        internal static void AddToScene(GameObject root)
        {
            List<GameObject> added = new List<GameObject>();
            Collect(root.transform, added);
            foreach (GameObject go in added)
            {
                go.m_InScene = true;
                s_Objects.Add(go);
                foreach (Component c in go.m_Components)
                    if (c is MonoBehaviour)
                        s_Behaviours.Add((MonoBehaviour)c);
            }
            if (root.activeInHierarchy)
                Activate(root.transform);
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform c in t.m_Children)
                Collect(c, list);
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || !c.gameObject.m_InScene)
                return;
            s_Behaviours.Add(b);
            if (c.gameObject.activeInHierarchy)
                Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, "Awake", null);
            }
            if (b.enabled && !b.m_OnEnabled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
            {
                b.m_OnEnabled = true;
                Call(b, "OnEnable", null);
            }
        }

        static void Sleep(MonoBehaviour b)
        {
            if (b.m_OnEnabled)
            {
                b.m_OnEnabled = false;
                Call(b, "OnDisable", null);
            }
        }

        // Wakes each newly active object, parents first, or puts each newly inactive one to sleep.
        static void Activate(Transform t)
        {
            if (!t.gameObject.m_ActiveSelf)
                return;
            t.gameObject.m_Awoken = true;
            foreach (Component c in t.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed)
                    Wake((MonoBehaviour)c);
            foreach (Transform child in t.m_Children.ToArray())
                Activate(child);
        }

        static void Deactivate(Transform t)
        {
            foreach (Component c in t.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour)
                    Sleep((MonoBehaviour)c);
            foreach (Transform child in t.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf)
                    Deactivate(child);
        }

        internal static void ActiveChanged(GameObject go, bool before)
        {
            if (!go.m_InScene || go.activeInHierarchy == before)
                return;
            if (before)
                Deactivate(go.transform);
            else
                Activate(go.transform);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour m = b as MonoBehaviour;
            if (m == null || !b.gameObject.m_InScene || !b.gameObject.activeInHierarchy || !m.m_Awoken)
                return;
            if (b.enabled)
                Wake(m);
            else
                Sleep(m);
        }

        internal static void DestroyLater(Object obj, float t)
        {
            s_Destroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void DestroyDue()
        {
            foreach (KeyValuePair<Object, float> p in s_Destroy.ToArray())
                if (Time.time >= p.Value)
                {
                    s_Destroy.Remove(p);
                    if (p.Key)
                        DestroyNow(p.Key);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                Transform t = go.transform;
                if (t.m_Parent != null)
                    t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
                DestroyTree(t);
            }
            else if (obj is Component && !(obj is Transform))
            {
                Component c = (Component)obj;
                c.gameObject.m_Components.Remove(c);
                Retire(c);
            }
            else
                obj.m_Destroyed = true;
        }

        static void DestroyTree(Transform t)
        {
            GameObject go = t.gameObject;
            foreach (Transform child in t.m_Children.ToArray())
                DestroyTree(child);
            foreach (Component c in go.m_Components.ToArray())
                Retire(c);
            t.m_Destroyed = true;
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        static void Retire(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                if (b.gameObject.activeInHierarchy)
                    Sleep(b);
                if (b.m_Awoken)
                    Call(b, "OnDestroy", null);
                b.StopAllCoroutines();
                s_Behaviours.Remove(b);
            }
            c.m_Destroyed = true;
        }
    }
}
