// Stands in for the engine's coroutines and yield instructions. A yielded null or number, or
// WaitForFixedUpdate, resumes next frame; WaitForSeconds waits scaled time (its seconds are read at
// each yield); a Coroutine waits until it ends; a CustomYieldInstruction while keepWaiting (so
// WaitForSecondsRealtime waits unscaled time and starts over once it has finished); a nested
// IEnumerator runs as a coroutine of its own that is waited for.
using System;
using System.Collections;

namespace UnityEngine
{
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

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntilTime = -1f;

        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntilTime < 0f)
                    m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
                if (!wait)
                    Reset();
                return wait;
            }
        }

        public override void Reset()
        {
            m_WaitUntilTime = -1f;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        int m_ResumeFrame;
        Func<bool> m_Ready;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        /// <summary>Whether the host may resume it in this frame.</summary>
        internal bool Ready()
        {
            if (m_Done || Time.frameCount < m_ResumeFrame)
                return false;
            try
            {
                return m_Ready == null || m_Ready();
            }
            catch (Exception e)
            {
                m_Done = true;
                Debug.LogException(e);
                return false;
            }
        }

        /// <summary>Runs the routine to its next yield and reads what it waits for.</summary>
        internal void Advance()
        {
            object y;
            try
            {
                if (!m_Routine.MoveNext())
                {
                    m_Done = true;
                    return;
                }
                y = m_Routine.Current;
            }
            catch (Exception e)
            {
                m_Done = true;
                Debug.LogException(e);
                return;
            }
            m_ResumeFrame = Time.frameCount + 1;
            m_Ready = null;
            switch (y)
            {
                case WaitForSeconds w:
                    double until = Time.s_Time + w.m_Seconds;
                    m_Ready = () => Time.s_Time >= until - 1e-5;
                    break;
                case Coroutine c:
                    m_Ready = () => c.m_Done;
                    break;
                case CustomYieldInstruction ci:
                    if (ci.keepWaiting)
                        m_Ready = () => !ci.keepWaiting;
                    break;
                case IEnumerator nested:
                    Coroutine child = m_Owner.StartCoroutine(nested);
                    m_Ready = () => child == null || child.m_Done;
                    break;
            }
        }
    }
}
