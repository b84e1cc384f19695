// Stand-in for Unity's player loop (stand-in only, no Unity type): simulated time in frames of 0.02 s.
// Each frame: a pending scene load; Start of scripts not started; Update; due Invoke/InvokeRepeating calls;
// coroutines whose wait is over. An exception thrown by script code is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const float frameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string pendingScene;
        static long frame;

        // The open scene's name.
        public static string scene { get; private set; }

        internal static double time
        {
            get { return frame * (double)frameTime; }
        }

        internal static long frameCount
        {
            get { return frame; }
        }

        // The open scene's root objects, in the order they were made.
        public static GameObject[] Roots()
        {
            return objects.FindAll(o => o.transform.parent == null).ToArray();
        }

        // Runs frames until that much time has passed, at least one.
        public static void Run(float seconds)
        {
            long frames = Math.Max(1, (long)Math.Round(seconds / frameTime));
            for (long i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        static void Frame()
        {
            frame++;
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject o in objects.ToArray())
                {
                    o.DestroyNow();
                }
                invokes.Clear();
                coroutines.Clear();
                scene = name;
                SceneManagement.SceneManager.scenes[name]();
            }
            foreach (MonoBehaviour s in Scripts())
            {
                if (!s.started)
                {
                    s.started = true;
                    Call(s, "Start");
                }
            }
            foreach (MonoBehaviour s in Scripts())
            {
                if (s.started)
                {
                    Call(s, "Update");
                }
            }
            foreach (Invocation inv in invokes.ToArray())
            {
                if (!inv.cancelled && time + 1e-4 >= inv.due)
                {
                    Call(inv.target, inv.method);
                    if (inv.rate > 0)
                    {
                        inv.due += inv.rate;
                    }
                    else
                    {
                        inv.cancelled = true;
                    }
                }
            }
            invokes.RemoveAll(inv => inv.cancelled || inv.target.gameObject.destroyed);
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.Ready() && !c.Step())
                {
                    coroutines.Remove(c);
                }
            }
        }

        static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject o in objects.ToArray())
            {
                if (o.activeInHierarchy)
                {
                    foreach (MonoBehaviour s in o.GetComponents<MonoBehaviour>())
                    {
                        if (s.enabled)
                        {
                            scripts.Add(s);
                        }
                    }
                }
            }
            return scripts;
        }

        // Calls a method by name, private ones too, as Unity's messages do.
        static void Call(MonoBehaviour target, string method)
        {
            if (target.gameObject.destroyed)
            {
                return;
            }
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null)
            {
                if (method != "Start" && method != "Update")
                {
                    Debug.Log("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
                }
                return;
            }
            Guard(() => m.Invoke(target, null));
        }

        // Runs script code; what it throws goes to the log.
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Debug.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        internal static void Cancel(MonoBehaviour target, string method)
        {
            foreach (Invocation inv in invokes)
            {
                if (inv.target == target && (method == null || inv.method == method))
                {
                    inv.cancelled = true;
                }
            }
        }

        internal class Invocation
        {
            internal readonly MonoBehaviour target;
            internal readonly string method;
            internal readonly double rate;
            internal double due;
            internal bool cancelled;

            internal Invocation(MonoBehaviour target, string method, double due, double rate)
            {
                this.target = target;
                this.method = method;
                this.due = due;
                this.rate = rate;
            }
        }
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        long yieldFrame;
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        // Waits at least to the next frame: a frame for null, its time for WaitForSeconds; a WWW is done at once.
        internal bool Ready()
        {
            return !owner.gameObject.destroyed && Engine.frameCount > yieldFrame && Engine.time + 1e-4 >= until;
        }

        // Runs up to the next yield; false when the routine has ended.
        internal bool Step()
        {
            bool more = false;
            Engine.Guard(() => more = routine.MoveNext());
            if (!more)
            {
                return false;
            }
            yieldFrame = Engine.frameCount;
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            until = wait != null ? Engine.time + wait.seconds : 0;
            return true;
        }
    }
}
