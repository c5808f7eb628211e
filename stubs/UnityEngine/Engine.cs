// Stand-in for the Unity engine: the player loop. Engine is the stand-in's own entry point (Unity
// has no such class): a host empties the scene with Reset and runs frames of 1/60 s with
// RunFrames. Each frame starts new behaviours, runs FixedUpdate every 0.02 s of game time, then
// Update, then due Invokes, then one step of each coroutine. All time is simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public string methodName;
            public double dueTime;
            public int dueFrame;
            public float repeatRate;
        }

        // Empties the scene and restarts game time; PlayerPrefs are read again from their file.
        public static void Reset()
        {
            roots.Clear();
            behaviours.Clear();
            invokes.Clear();
            coroutines.Clear();
            Time.Restart();
            Input.EndFrame();
            Physics.EndFrame();
            EventSystem.current = new EventSystem();
            Application.Restart();
            PlayerPrefs.Reload();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        static void RunFrame()
        {
            Time.Advance(FrameTime);
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.gameTime)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour behaviour in Running())
                {
                    Call(behaviour, "FixedUpdate", null);
                }
            }
            foreach (MonoBehaviour behaviour in Running())
            {
                Call(behaviour, "Update", null);
            }
            RunDueInvokes();
            foreach ((MonoBehaviour owner, IEnumerator routine) coroutine in coroutines.ToArray())
            {
                // What a coroutine yields is ignored, so a wait of any kind lasts one frame here,
                // and a coroutine of an inactive object is only paused and resumes later, while
                // Unity stops it when the object is deactivated.
                if (coroutines.Contains(coroutine) && coroutine.owner.gameObject.activeInHierarchy && !coroutine.routine.MoveNext())
                {
                    coroutines.Remove(coroutine);
                }
            }
            Input.EndFrame();
            Physics.EndFrame();
        }

        // Active, enabled behaviours, each started before its first update.
        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        Call(behaviour, "Start", null);
                    }
                    yield return behaviour;
                }
            }
        }

        internal static void Register(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            // Awake runs as soon as the component is added, even on an inactive GameObject; Unity
            // holds Awake back until the object first becomes active.
            Call(behaviour, "Awake", null);
            if (behaviour.isActiveAndEnabled)
            {
                Call(behaviour, "OnEnable", null);
            }
        }

        internal static void OnHierarchyActiveChanged(GameObject gameObject, bool nowActive)
        {
            foreach (MonoBehaviour behaviour in gameObject.Components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.enabled)
                {
                    Call(behaviour, nowActive ? "OnEnable" : "OnDisable", null);
                }
            }
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                GameObject child = gameObject.transform.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    OnHierarchyActiveChanged(child, nowActive);
                }
            }
        }

        // Calls a method of any visibility by name, with one argument or none; a behaviour without
        // it is left alone.
        internal static void Call(MonoBehaviour behaviour, string methodName, object argument)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
                }
                methods[(type, methodName)] = method;
            }
            if (method != null)
            {
                object[] arguments = method.GetParameters().Length == 1 ? new[] { argument } : null;
                try
                {
                    method.Invoke(behaviour, arguments);
                }
                catch (TargetInvocationException e)
                {
                    // The exception leaves RunFrames and ends the frame here, whereas Unity logs
                    // an exception from a message method and goes on with the frame.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        // A delay of 0 runs on the next frame, even while Time.timeScale is 0.
        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay, float repeatRate)
        {
            invokes.Add(new PendingInvoke
            {
                owner = owner,
                methodName = methodName,
                dueTime = delay <= 0f ? double.PositiveInfinity : Time.gameTime + delay,
                dueFrame = delay <= 0f ? Time.frameCount + 1 : int.MaxValue,
                repeatRate = repeatRate
            });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            invokes.RemoveAll(i => i.owner == owner && (methodName == null || i.methodName == methodName));
        }

        static void RunDueInvokes()
        {
            foreach (PendingInvoke pending in invokes.ToArray())
            {
                while (invokes.Contains(pending) && (pending.dueFrame <= Time.frameCount || pending.dueTime <= Time.gameTime))
                {
                    if (pending.repeatRate > 0f)
                    {
                        pending.dueTime = (double.IsPositiveInfinity(pending.dueTime) ? Time.gameTime : pending.dueTime) + pending.repeatRate;
                        pending.dueFrame = int.MaxValue;
                    }
                    else
                    {
                        invokes.Remove(pending);
                    }
                    Call(pending.owner, pending.methodName, null);
                }
            }
        }
    }

    public static class Time
    {
        internal static double gameTime, fixedTime, realTime;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Fixed at 0.02 s here, while Unity lets fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float time => (float)gameTime;
        public static float timeSinceLevelLoad => (float)gameTime;
        /// <summary>
        /// Grows by the simulated frame time, not by wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)realTime;
        public static int frameCount { get; private set; }

        internal static void Restart()
        {
            gameTime = 0;
            fixedTime = 0;
            deltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void Advance(float frameTime)
        {
            frameCount++;
            realTime += frameTime;
            deltaTime = frameTime * timeScale;
            gameTime += deltaTime;
        }
    }
}
