// Stand-in for the Unity engine's player loop, driven frame by frame by whoever starts the game (the
// host or a test): each frame runs the work posted for it, scene loads, FixedUpdate, Start, Update,
// Invoke timers, coroutines, LateUpdate, end-of-frame coroutines and pending Destroy calls, and
// advances Time by a fixed step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Seconds one frame advances Time by.</summary>
        public const float FrameStep = 1f / 60f;

        private class Timer
        {
            public float due;
            public Action action;
            public object owner;
            public string name;
        }

        private static List<Action> nextFrame = new List<Action>();
        private static readonly List<Timer> timers = new List<Timer>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> toDestroy = new List<Object>();

        internal static bool quitRequested;

        /// <summary>Runs the action during the next frame, as an answer from outside arrives.</summary>
        public static void NextFrame(Action action) => nextFrame.Add(action);

        /// <summary>Runs frames until the count is reached or Application.Quit is called; returns frames run.</summary>
        public static int Run(int frames)
        {
            int run = 0;
            while (run < frames && !quitRequested)
            {
                Frame();
                run++;
            }
            return run;
        }

        public static void Frame()
        {
            // Every frame lasts exactly FrameStep of unscaled time, whatever the wall clock does,
            // where Unity measures the real frame.
            Time.unscaledDeltaTime = FrameStep;
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameStep;
            Time.frameCount++;

            List<Action> posted = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action action in posted)
            {
                Guard(action);
            }
            SceneManager.Tick();

            // FixedUpdate runs once per frame and fixedDeltaTime is never read, where Unity runs
            // it as many times as fixed steps fit the elapsed time; Time.deltaTime also keeps the
            // frame's value here instead of giving fixedDeltaTime inside FixedUpdate.
            Behaviours().ForEach(c => Lifecycle.Send(c, "FixedUpdate"));
            foreach (Component c in Behaviours().Where(c => !c.started))
            {
                c.started = true;
                Lifecycle.Send(c, "Start");
            }
            Behaviours().ForEach(c => Lifecycle.Send(c, "Update"));
            foreach (Timer timer in timers.ToArray())
            {
                if ((timer.owner is Object o && !o) || timer.due > Time.time) continue;
                timers.Remove(timer);
                Guard(timer.action);
            }
            StepCoroutines(false);
            Behaviours().ForEach(c => Lifecycle.Send(c, "LateUpdate"));
            StepCoroutines(true);

            while (toDestroy.Count > 0)
            {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in batch)
                {
                    o.DestroyNow();
                }
            }
        }

        /// <summary>Ends every object, loaded asset and pending piece of work; Time starts again from zero.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.All.ToArray())
            {
                if (go.transform.parent == null) go.DestroyNow();
            }
            nextFrame.Clear();
            timers.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            quitRequested = false;
            Time.time = Time.unscaledTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Input.released.Clear();
            Resources.loaded.Clear();
            SceneManager.Reset();
        }

        /// <summary>Sends a message to every live component, as the engine does for application events.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            Behaviours().ForEach(c => Lifecycle.Send(c, message, args));
        }

        private static List<Component> Behaviours()
        {
            return GameObject.All.ToArray()
                .Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.ToArray())
                .Where(c => c.onEnabled && !c.destroyed)
                .ToList();
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void QueueDestroy(Object o)
        {
            if (!toDestroy.Contains(o)) toDestroy.Add(o);
        }

        internal static void After(float seconds, Action action, object owner = null, string name = null)
        {
            timers.Add(new Timer { due = Time.time + seconds, action = action, owner = owner, name = name });
        }

        internal static void CancelTimers(object owner, string name)
        {
            timers.RemoveAll(t => t.owner == owner && (name == null || t.name == name));
        }

        internal static bool HasTimer(object owner, string name) => timers.Any(t => t.owner == owner && t.name == name);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, name = name, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, object which)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner == owner && (which == null || which == co || which == co.root || (which is string s && s == co.name)))
                {
                    Finish(co);
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner == null || co.owner.destroyed)
                {
                    Finish(co);
                    continue;
                }
                if ((co.wait is WaitForEndOfFrame) != endOfFrame || !Ready(co.wait)) continue;
                Advance(co);
            }
        }

        private static bool Ready(object wait)
        {
            switch (wait)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= w.until;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        private static void Advance(Coroutine co)
        {
            co.wait = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds w)
                {
                    w.until = Time.time + w.seconds;
                }
                co.wait = current;
                return;
            }
            Finish(co);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = EngineLoop.FrameStep;
        public static float unscaledDeltaTime { get; internal set; } = EngineLoop.FrameStep;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// Advances with the simulated frames instead of with real time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = EngineLoop.FrameStep;
        public static float fixedUnscaledDeltaTime => EngineLoop.FrameStep;
        public static int frameCount { get; internal set; }
    }
}
