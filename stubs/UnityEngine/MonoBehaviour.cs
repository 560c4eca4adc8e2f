// Stand-in for UnityEngine.MonoBehaviour and the coroutine yields: coroutines, Invoke and print.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool m_Awoken;
        [NonSerialized]
        internal bool m_Started;
        [NonSerialized]
        internal bool m_OnEnabled;
        [NonSerialized]
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();
        [NonSerialized]
        internal List<PlayerLoop.Invocation> m_Invokes = new List<PlayerLoop.Invocation>();

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            m_Coroutines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)GetType().GetMethod(methodName, PlayerLoop.Flags, null, Type.EmptyTypes, null).Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (c.m_Root == routine)
                    c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                c.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            m_Invokes.Add(new PlayerLoop.Invocation(methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_Invokes.Add(new PlayerLoop.Invocation(methodName, Time.time + time, repeatRate));
        }

        public void CancelInvoke()
        {
            m_Invokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            m_Invokes.RemoveAll(i => i.m_Method == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return m_Invokes.Exists(i => i.m_Method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        float m_WakeTime;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal bool AtEndOfFrame
        {
            get { return m_Wait is WaitForEndOfFrame; }
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (m_Wait == null)
                return true;
            if (m_Wait is WaitForSeconds)
                return Time.time >= m_WakeTime;
            if (m_Wait is Coroutine)
                return ((Coroutine)m_Wait).m_Done;
            if (m_Wait is WWW)
                return ((WWW)m_Wait).isDone;
            if (m_Wait is AsyncOperation)
                return ((AsyncOperation)m_Wait).isDone;
            return true;
        }

        // Runs the routine to its next yield; a nested IEnumerator runs at once, as Unity does.
        internal void Step()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    m_Stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is CustomYieldInstruction)
                {
                    m_Stack.Push((IEnumerator)y);
                    y = null;
                }
                m_Wait = y;
                if (y is WaitForSeconds)
                    m_WakeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Reports only 0 or 1, while Unity's AsyncOperation.progress also gives fractional values
        /// while the operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
