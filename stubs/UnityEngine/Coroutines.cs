// Stand-in for the Unity engine (UnityEngine): coroutines and the yield instructions they honour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly int startedFrame;
        internal string methodName;
        internal object waitingFor;
        internal float resumeTime;
        internal double resumeRealTime;
        internal bool stopped;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            root = routine;
            this.methodName = methodName;
            startedFrame = Time.frameCount;
            stack.Push(routine);
        }

        internal void Wait(object instruction)
        {
            waitingFor = instruction;
            if (instruction is WaitForSeconds seconds)
            {
                resumeTime = Time.time + seconds.seconds;
            }
            else if (instruction is WaitForSecondsRealtime realtime)
            {
                resumeRealTime = Time.realtimeSinceStartupAsDouble + realtime.waitTime;
            }
        }

        internal bool IsReady(bool endOfFrame)
        {
            object w = waitingFor;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            switch (w)
            {
                case null:
                    return true;
                case WaitForSeconds _:
                    return Time.time >= resumeTime - 1e-5f;
                case WaitForSecondsRealtime _:
                    return Time.realtimeSinceStartupAsDouble >= resumeRealTime;
                case Coroutine other:
                    return other.done || other.stopped;
                case AsyncOperation operation:
                    return operation.isDone;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                default:
                    return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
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

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        private double waitUntil = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0)
                {
                    waitUntil = Time.realtimeSinceStartupAsDouble + waitTime;
                }
                return Time.realtimeSinceStartupAsDouble < waitUntil;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// isDone is true from the start unless doneCheck is replaced. Unity's AsyncOperation also
        /// has progress, priority and allowSceneActivation, which this stub lacks.
        /// </summary>
        internal Func<bool> doneCheck = () => true;

        public bool isDone
        {
            get { return doneCheck(); }
        }
    }
}
