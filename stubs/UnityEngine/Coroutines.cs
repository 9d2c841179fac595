// Stand-in for the Unity engine (UnityEngine), which does not run here: the yield instructions and
// the Coroutine handle (Engine resumes them each frame).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A running coroutine: a stack of iterators (a yielded IEnumerator runs nested on top of it).
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal int steppedFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        // WaitForEndOfFrame resumes in the end-of-frame pass, everything else in a later frame's pass.
        internal bool Ready(bool endOfFrame)
        {
            if (waitFor is WaitForEndOfFrame || endOfFrame || steppedFrame == Time.frameCount)
                return waitFor is WaitForEndOfFrame && endOfFrame;
            switch (waitFor)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        // Runs to the next yield; an exception ends the coroutine and is reported.
        internal void Step()
        {
            steppedFrame = Time.frameCount;
            while (!done)
            {
                if (stack.Count == 0)
                {
                    done = true;
                    return;
                }
                IEnumerator top = stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                }
                catch (System.Exception e)
                {
                    Engine.Report(e, "coroutine of " + owner.GetType().Name);
                    done = true;
                    return;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = top.Current;
                if (waitFor is WaitForSeconds wait)
                    resumeAt = Time.time + wait.seconds;
                return;
            }
        }
    }
}
