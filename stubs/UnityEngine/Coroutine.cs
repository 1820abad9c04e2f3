// Stand-in for Unity's Coroutine: a running IEnumerator with its nested routines and what it waits on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Coroutine, an opaque handle that the engine runs, this stub holds the
    /// routine's stack of nested enumerators itself, and EngineLoop steps it whenever IsReady
    /// allows.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal string methodName;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;
        private float resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.root = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        /// <summary>Whether what the routine yielded lets it go on now.</summary>
        internal bool IsReady(bool endOfFrame)
        {
            if (done)
            {
                return false;
            }
            if (waitingOn is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (waitingOn is WaitForSeconds)
            {
                return Time.time >= resumeTime;
            }
            if (waitingOn is Coroutine other)
            {
                return other.done;
            }
            return true;
        }

        internal void Stop()
        {
            done = true;
            EngineLoop.coroutines.Remove(this);
        }

        /// <summary>Runs the routine until it yields something to wait on, or ends.</summary>
        internal void Step()
        {
            waitingOn = null;
            try
            {
                while (!done && stack.Count > 0)
                {
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    object current = top.Current;
                    if (top is CustomYieldInstruction)
                    {
                        return;
                    }
                    if (current is IEnumerator nested)
                    {
                        stack.Push(nested);
                        continue;
                    }
                    if (current is Coroutine other && other.done)
                    {
                        continue;
                    }
                    if (current is WaitForSeconds wait)
                    {
                        resumeTime = Time.time + wait.seconds;
                    }
                    waitingOn = current;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Stop();
            // A routine that waits on this one, now run to its end, goes on at once, in the same frame, as in
            // Unity.
            if (stack.Count == 0)
            {
                foreach (Coroutine waiting in EngineLoop.coroutines.ToArray())
                {
                    if (waiting.waitingOn == this)
                    {
                        waiting.Step();
                    }
                }
            }
        }
    }
}
