// Stand-in for Unity's player loop: runs frames of game time over the scene (Start, Update, coroutines, Invoke,
// LateUpdate, end of frame, deferred Destroy), sends OnApplicationQuit, and can clear the whole scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        internal class PendingInvoke
        {
            public MonoBehaviour owner;
            public string methodName;
            public float due;
            public float repeatRate;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<(Object target, float due)> destroyQueue = new List<(Object, float)>();

        /// <summary>Runs every frame after the behaviours' Update and coroutines (tween engines hook here).</summary>
        public static event Action Updating;

        /// <summary>Runs when the scene is cleared, so that static state kept beside it goes too.</summary>
        public static event Action Clearing;

        /// <summary>Exceptions the game threw and the engine logged.</summary>
        public static int ExceptionCount;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        /// <summary>The root objects of the scene, in order.</summary>
        public static IReadOnlyList<GameObject> Roots
        {
            get { return roots; }
        }

        internal static IEnumerable<Object> AllObjects()
        {
            return roots.ToArray().SelectMany(root => root.GetComponentsInChildren<Component>(true));
        }

        public static void RunFrame()
        {
            Time.frameCount++;
            Time.deltaTime = FrameTime;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.isActiveAndEnabled && !behaviour.started)
                {
                    behaviour.started = true;
                    Messages.Send(behaviour, "Start");
                }
            }
            ForEachRunning("Update");
            RunInvokes();
            ResumeCoroutines(false);
            Guard(Updating);
            ForEachRunning("LateUpdate");
            ResumeCoroutines(true);
            RunDestroys();
        }

        /// <summary>Runs frames for that many seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                RunFrame();
            }
        }

        private static void ForEachRunning(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Messages.Send(behaviour, message);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke invoke in invokes.ToArray())
            {
                if (invoke.due > Time.time || !invokes.Contains(invoke) || !invoke.owner)
                {
                    continue;
                }
                if (invoke.repeatRate > 0f)
                {
                    invoke.due += invoke.repeatRate;
                }
                else
                {
                    invokes.Remove(invoke);
                }
                try
                {
                    Messages.Find(invoke.owner.GetType(), invoke.methodName).Invoke(invoke.owner, null);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.IsReady(endOfFrame))
                {
                    coroutine.Step();
                }
            }
        }

        internal static void QueueDestroy(Object target, float due)
        {
            destroyQueue.Add((target, due));
        }

        private static void RunDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.due <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    Object.DestroyImmediate(entry.target);
                }
            }
        }

        private static void Guard(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>OnApplicationQuit to every behaviour, as the player closes.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                Messages.Send(behaviour, "OnApplicationQuit");
            }
        }

        /// <summary>Destroys the whole scene and resets game time, so that a new game can start from nothing.</summary>
        public static void Clear()
        {
            foreach (GameObject root in roots.ToArray())
            {
                Object.DestroyImmediate(root);
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Guard(Clearing);
            Time.time = 0f;
            Time.frameCount = 0;
            Input.touchFrame = -1;
            ExceptionCount = 0;
            QuitRequested = false;
        }
    }
}
