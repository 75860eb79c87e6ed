// Stand-in for UnityEngine: Coroutine, YieldInstruction, WaitForSeconds, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone { get { return done; } }
    }

    // A running coroutine: a stack of nested enumerators and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        int waitFrame;
        float waitUntil;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal bool Ready()
        {
            if (Time.frameCount <= waitFrame) return false;
            if (wait is WaitForSeconds) return Time.time >= waitUntil;
            if (wait is Coroutine) return ((Coroutine)wait).done;
            if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
            if (wait is WWW) return ((WWW)wait).isDone;
            // Any other yielded object, null included, resumes on the frame after the yield, with
            // no timing of its own.
            return true;
        }

        // Runs until the next yield that waits.
        internal void Step()
        {
            while (!done)
            {
                if (stack.Count == 0) { done = true; return; }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { done = true; Debug.LogException(e); return; }
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
                wait = y;
                waitFrame = Time.frameCount;
                if (y is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }
    }
}
