/*
 * Stand-in for the Unity engine's coroutines: a routine runs at once up to its first yield, then
 * resumes after Update on a later frame (null or a number), when its WaitForSeconds has passed, at
 * the end of the frame (WaitForEndOfFrame), or when the routine or Coroutine it yielded has ended.
 * Routines stop with their behaviour's object being deactivated or destroyed.
 */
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
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal object waitingFor;
        internal float resumeAt;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A routine that yields this resumes after the next Update, like one yielding null, unlike
    /// Unity, which resumes it after FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            running.Add(c);
            Step(c);
            return c;
        }

        // Runs the routine to its next yield and records what it waits for.
        static void Step(Coroutine c)
        {
            c.waitingFor = null;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || c.done)
            {
                Finish(c);
                return;
            }
            object y = c.routine.Current;
            if (y is WaitForSeconds w)
                c.resumeAt = Time.time + w.seconds;
            else if (y is IEnumerator nested)
                y = Start(c.owner, nested, null);
            c.waitingFor = y;
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        // Resumes the routines that are due: after Update (endOfFrame false) or at the end of
        // the frame (true).
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done)
                    continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                object y = c.waitingFor;
                bool due;
                if (y is WaitForEndOfFrame)
                    due = endOfFrame;
                else if (endOfFrame)
                    due = false;
                else if (y is WaitForSeconds)
                    due = Time.time >= c.resumeAt;
                else if (y is Coroutine inner)
                    due = inner.done;
                else if (y is WWW www)
                    due = www.isDone;
                else
                    due = true;
                if (due)
                    Step(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running.ToArray())
                if (c.owner == owner && c.methodName == methodName)
                    Finish(c);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in running.ToArray())
                if (c.owner == owner && c.routine == routine)
                    Finish(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
                if (c.owner == owner && (c.methodName == null || !c.methodName.StartsWith("Invoke:")))
                    Finish(c);
        }

        internal static void StopInvokes(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running.ToArray())
                if (c.owner == owner && c.methodName != null && c.methodName.StartsWith("Invoke:") &&
                    (methodName == null || c.methodName == "Invoke:" + methodName))
                    Finish(c);
        }

        internal static IEnumerator Invoker(MonoBehaviour owner, string methodName, float delay, float repeatRate)
        {
            yield return new WaitForSeconds(delay);
            while (true)
            {
                Scene.Call(owner, methodName);
                if (repeatRate < 0f)
                    yield break;
                yield return new WaitForSeconds(repeatRate);
            }
        }

        internal static void Clear()
        {
            running.Clear();
        }
    }
}
