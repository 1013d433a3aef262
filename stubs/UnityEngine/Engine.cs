// Stand-in for the Unity engine (UnityEngine): the player loop. It keeps the scene's objects,
// runs Start, Update, coroutines, LateUpdate and the end-of-frame destroys frame by frame, and
// advances the game clock by a fixed step each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();
        private static Coroutine runningCoroutine;
        internal static readonly List<Action> frameHooks = new List<Action>();
        internal static readonly List<Action> resetHooks = new List<Action>();

        public static void Register(GameObject root)
        {
            objects.Add(root);
            foreach (Transform child in root.transform.children)
            {
                Register(child.gameObject);
            }
        }

        public static IEnumerable<GameObject> AllGameObjects()
        {
            return objects.Where(o => !o.isDestroyed).ToList();
        }

        public static List<GameObject> RootObjects()
        {
            return objects.Where(o => !o.isDestroyed && o.transform.parentTransform == null).ToList();
        }

        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine coroutine = new Coroutine(owner, routine, methodName);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        public static void TagCurrentCoroutine(string tag)
        {
            if (runningCoroutine != null)
            {
                runningCoroutine.methodName = tag;
            }
        }

        public static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && c.root == routine))
            {
                c.stopped = true;
            }
        }

        public static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines.Where(c => ReferenceEquals(c.owner, owner) && c.methodName == methodName))
            {
                c.stopped = true;
            }
        }

        public static bool HasCoroutine(MonoBehaviour owner, string methodName)
        {
            return coroutines.Any(c => ReferenceEquals(c.owner, owner) && !c.stopped && !c.done && c.methodName == methodName);
        }

        public static void StopCoroutinesOf(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => ReferenceEquals(c.owner, owner)))
            {
                c.stopped = true;
            }
        }

        /// <summary>Runs the coroutine until its next yield, stepping into nested routines.</summary>
        private static void Advance(Coroutine coroutine)
        {
            Coroutine previous = runningCoroutine;
            runningCoroutine = coroutine;
            try
            {
                while (!coroutine.stopped && coroutine.stack.Count > 0)
                {
                    IEnumerator top = coroutine.stack.Peek();
                    bool hasNext;
                    try
                    {
                        hasNext = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        coroutine.stopped = true;
                        break;
                    }
                    if (!hasNext)
                    {
                        coroutine.stack.Pop();
                        continue;
                    }
                    object current = top.Current;
                    if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                    {
                        coroutine.stack.Push(nested);
                        continue;
                    }
                    coroutine.Wait(current);
                    return;
                }
                coroutine.done = true;
            }
            finally
            {
                runningCoroutine = previous;
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.stopped || c.done || c.startedFrame == Time.frameCount && !endOfFrame && c.waitingFor == null)
                {
                    continue;
                }
                if (c.owner == null || c.owner.isDestroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.stopped = true;
                    continue;
                }
                if (c.IsReady(endOfFrame))
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.stopped || c.done);
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject root in RootObjects())
            {
                Collect(root, list);
            }
            return list;
        }

        private static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.activeSelfValue || go.isDestroyed)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour mb && mb.enabledValue && !mb.isDestroyed)
                {
                    list.Add(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Collect(child.gameObject, list);
            }
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Step()
        {
            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    mb.CallMessage("Start");
                }
            }
            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                if (mb.started && mb.isActiveAndEnabled)
                {
                    mb.CallMessage("Update");
                }
            }
            ResumeCoroutines(false);
            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                if (mb.started && mb.isActiveAndEnabled)
                {
                    mb.CallMessage("LateUpdate");
                }
            }
            foreach (Action hook in frameHooks.ToList())
            {
                hook();
            }
            ResumeCoroutines(true);
            foreach ((Object target, float time) pending in pendingDestroys.ToList())
            {
                if (pending.time <= Time.time)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.target);
                }
            }
            Time.Advance();
        }

        public static void ScheduleDestroy(Object target, float delay)
        {
            pendingDestroys.Add((target, Time.time + delay));
        }

        public static void DestroyNow(Object target)
        {
            if (target.isDestroyed)
            {
                return;
            }
            if (target is GameObject go)
            {
                DestroyGameObject(go);
                go.transform.parentTransform?.children.Remove(go.transform);
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (target is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                target.isDestroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList())
            {
                DestroyGameObject(child.gameObject);
            }
            foreach (Component c in go.components.ToList())
            {
                DestroyComponent(c);
            }
            go.isDestroyed = true;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour mb)
            {
                mb.Deactivate();
                if (mb.awoken)
                {
                    mb.CallMessage("OnDestroy");
                }
            }
            component.isDestroyed = true;
        }

        /// <summary>Destroys the objects not kept with DontDestroyOnLoad, as a scene load does.</summary>
        public static void UnloadScene()
        {
            foreach (GameObject root in RootObjects())
            {
                if (!root.keptOnLoad)
                {
                    DestroyNow(root);
                }
            }
        }

        public static void Reset()
        {
            foreach (GameObject root in RootObjects())
            {
                DestroyNow(root);
            }
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            foreach (Action hook in resetHooks.ToList())
            {
                hook();
            }
        }
    }
}
