// Stand-in for Unity's MonoBehaviour: coroutines, Invoke and print; messages are called by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_fSeconds;

        public WaitForSeconds(float seconds)
        {
            m_fSeconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator m_kRoutine;
        internal MonoBehaviour m_kOwner;
        internal string m_strName;
        internal bool m_bDone;
        internal object m_kWait;
        internal int m_nFrame;
        internal double m_dWake;
        internal readonly List<Coroutine> m_kWaiters = new List<Coroutine>();

        // Runs the routine to its next yield and notes what it waits for.
        internal void Step()
        {
            if (m_bDone)
            {
                return;
            }
            m_kWait = null;
            bool bMore;
            try
            {
                bMore = m_kRoutine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                bMore = false;
            }
            if (!bMore)
            {
                Finish();
                return;
            }
            object y = m_kRoutine.Current;
            m_nFrame = Time.frameCount;
            if (y is WaitForSeconds)
            {
                m_dWake = EngineHost.s_dTime + ((WaitForSeconds)y).m_fSeconds;
            }
            if (y is IEnumerator)
            {
                y = m_kOwner.StartCoroutine((IEnumerator)y);
            }
            m_kWait = y;
            Coroutine c = y as Coroutine;
            if (c != null && !c.m_bDone)
            {
                c.m_kWaiters.Add(this);
            }
        }

        internal bool Ready(bool bEndOfFrame)
        {
            object w = m_kWait;
            if (w is WaitForEndOfFrame)
            {
                return bEndOfFrame;
            }
            if (bEndOfFrame || m_nFrame >= Time.frameCount)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return EngineHost.s_dTime >= m_dWake;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).m_bDone;
            }
            if (w is WWW)
            {
                return ((WWW)w).isDone;
            }
            return true;
        }

        internal void Finish()
        {
            m_bDone = true;
            EngineHost.s_kRoutines.Remove(this);
            foreach (Coroutine c in m_kWaiters.ToArray())
            {
                if (!c.m_bDone && ReferenceEquals(c.m_kWait, this) && EngineHost.s_kRoutines.Contains(c))
                {
                    c.Step();
                }
            }
            m_kWaiters.Clear();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_bAwoken;
        internal bool m_bStarted;
        internal readonly List<InvokeEntry> m_kInvokes = new List<InvokeEntry>();

        internal sealed class InvokeEntry
        {
            internal string m_strMethod;
            internal double m_dTime;
            internal float m_fRepeat;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo[] kMethods = Messages.Find(GetType(), methodName);
            MethodInfo m = kMethods.FirstOrDefault(x => x.GetParameters().Length == (value == null ? 0 : 1)) ?? kMethods.FirstOrDefault();
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] kArgs = m.GetParameters().Length == 0 ? null : new object[] { value };
            return Begin((IEnumerator)m.Invoke(this, kArgs), methodName);
        }

        Coroutine Begin(IEnumerator routine, string strName)
        {
            if (!gameObject.activeInHierarchy || m_bDestroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_kRoutine = routine;
            c.m_kOwner = this;
            c.m_strName = strName;
            EngineHost.s_kRoutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            Stop(c => c.m_strName == methodName);
        }

        public void StopAllCoroutines()
        {
            Stop(c => true);
        }

        internal void Stop(Func<Coroutine, bool> kMatch)
        {
            foreach (Coroutine c in EngineHost.s_kRoutines.ToArray())
            {
                if (ReferenceEquals(c.m_kOwner, this) && kMatch(c))
                {
                    c.m_bDone = true;
                    EngineHost.s_kRoutines.Remove(c);
                }
            }
        }

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            InvokeEntry e = new InvokeEntry();
            e.m_strMethod = methodName;
            e.m_dTime = EngineHost.s_dTime + time;
            e.m_fRepeat = repeatRate;
            m_kInvokes.Add(e);
            if (!EngineHost.s_kInvokers.Contains(this))
            {
                EngineHost.s_kInvokers.Add(this);
            }
        }

        public void CancelInvoke()
        {
            m_kInvokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            m_kInvokes.RemoveAll(e => e.m_strMethod == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return m_kInvokes.Any(e => e.m_strMethod == methodName);
        }

        // Calls the invokes that are due; false once none is left.
        internal bool RunInvokes()
        {
            foreach (InvokeEntry e in m_kInvokes.ToArray())
            {
                if (m_bDestroyed)
                {
                    break;
                }
                if (e.m_dTime > EngineHost.s_dTime || !m_kInvokes.Contains(e))
                {
                    continue;
                }
                if (e.m_fRepeat > 0f)
                {
                    e.m_dTime += e.m_fRepeat;
                }
                else
                {
                    m_kInvokes.Remove(e);
                }
                // Messages.Invoke is called here without a value, so when the class has no
                // parameterless method of this name it falls back to a one-parameter one and calls
                // it with null. A value-type parameter gets its default instead. Unity's Invoke
                // calls only parameterless methods and logs this error otherwise, so here the
                // error shows only when no method of zero or one parameter has the name.
                if (!Messages.Invoke(this, e.m_strMethod, null, false))
                {
                    Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + e.m_strMethod + " couldn't be called.");
                }
            }
            return m_kInvokes.Count > 0 && !m_bDestroyed;
        }
    }
}
