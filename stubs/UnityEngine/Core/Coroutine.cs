// Stand-in for the Unity engine, not the engine: coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
        /// <summary>
        /// False while a coroutine yielding this must keep waiting.
        /// </summary>
        internal virtual bool IsReady => true;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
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
        private float m_WaitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f)
                {
                    m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                }
                bool wait = Time.realtimeSinceStartup < m_WaitUntil;
                if (!wait)
                {
                    m_WaitUntil = -1f;
                }
                return wait;
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Wait;
        private int m_WaitFrame;
        private float m_WaitUntil;
        internal bool m_IsDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal override bool IsReady => m_IsDone;

        internal void Stop()
        {
            m_IsDone = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        /// <summary>
        /// Resumes if what it waits on is over: end-of-frame waits only at the end of the frame.
        /// </summary>
        internal void TryResume(bool isEndOfFrame)
        {
            if (m_IsDone || (m_Wait is WaitForEndOfFrame) != isEndOfFrame)
            {
                return;
            }
            bool ready = m_Wait switch
            {
                WaitForSeconds _ => Time.time >= m_WaitUntil,
                YieldInstruction instruction => instruction.IsReady,
                _ => Player.FramesRun > m_WaitFrame,
            };
            if (ready)
            {
                Step();
            }
        }

        internal void Step()
        {
            while (!m_IsDone)
            {
                var top = m_Stack.Peek();
                bool hasNext;
                try
                {
                    hasNext = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, m_Owner);
                    Stop();
                    return;
                }
                if (m_IsDone)
                {
                    return;
                }
                if (!hasNext)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        Stop();
                    }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = current;
                m_WaitFrame = Player.FramesRun;
                if (current is WaitForSeconds seconds)
                {
                    m_WaitUntil = Time.time + seconds.m_Seconds;
                }
                return;
            }
        }
    }
}
