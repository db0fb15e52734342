// Stand-in for the Unity engine's MonoBehaviour: coroutines, Invoke, and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Host.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine?.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Host.coroutines.ToArray())
                if (c.owner == this) c.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.Invocation { owner = this, name = methodName, due = Time.now + time });
        }

        public void CancelInvoke()
        {
            Host.invokes.RemoveAll(i => i.owner == (object)this);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool stopped;
        object wait;
        int yieldFrame;
        double until;

        internal bool Ready()
        {
            if (Host.frame <= yieldFrame) return false;
            switch (wait)
            {
                case WaitForSeconds _: return Time.now >= until - 1e-5;
                case AsyncOperation a: return a.isDone;
                case WWW w: return w.isDone;
                case Coroutine c: return c.stopped;
                default: return true;
            }
        }

        // Runs to the next yield; a yielded IEnumerator runs inside this one.
        internal void Step()
        {
            try
            {
                while (!stopped)
                {
                    if (stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    IEnumerator e = stack.Peek();
                    if (!e.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    if (e.Current is IEnumerator nested)
                    {
                        stack.Push(nested);
                        continue;
                    }
                    wait = e.Current;
                    yieldFrame = Host.frame;
                    if (wait is WaitForSeconds w) until = Time.now + w.seconds;
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                Stop();
            }
        }

        internal void Stop()
        {
            stopped = true;
            Host.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
