// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour and MonoBehaviour
// with the lifecycle the engine calls (Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
// OnDestroy) and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keptOnLoad;
        private Transform transformValue;

        /// <summary>
        /// Any string is stored as a tag in this stub, while Unity throws for a tag not defined in
        /// its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true, false)
        {
        }

        internal GameObject(string name, bool register, bool isRect)
        {
            this.name = name;
            transformValue = isRect ? new RectTransform() : new Transform();
            transformValue.Attach(this);
            components.Add(transformValue);
            if (register)
            {
                Engine.Register(this);
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return transformValue; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (isDestroyed)
                {
                    return false;
                }
                for (Transform t = transformValue; t != null; t = t.parentTransform)
                {
                    if (!t.gameObject.activeSelfValue)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            if (!wasActive && activeInHierarchy)
            {
                ActivateTree();
            }
            else if (wasActive && !activeInHierarchy)
            {
                DeactivateTree();
            }
        }

        /// <summary>Runs Awake and OnEnable on every component of this active tree that needs them.</summary>
        internal void ActivateTree()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components.ToList())
            {
                if (c is MonoBehaviour mb && !mb.isDestroyed && activeInHierarchy)
                {
                    mb.Activate();
                }
                else if (c is AudioSource source && source.enabledValue && activeInHierarchy)
                {
                    source.OnEnable();
                }
            }
            foreach (Transform child in transform.children.ToList())
            {
                if (child.gameObject.activeSelfValue)
                {
                    child.gameObject.ActivateTree();
                }
            }
        }

        internal void DeactivateTree()
        {
            foreach (Component c in components.ToList())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.Deactivate();
                }
            }
            foreach (Transform child in transform.children.ToList())
            {
                if (child.gameObject.activeSelfValue)
                {
                    child.gameObject.DeactivateTree();
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && transform is RectTransform)
            {
                return transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                mb.Activate();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.isDestroyed);
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !(component is Object o && o.isDestroyed);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && !c.isDestroyed).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                GameObject root = Engine.RootObjects().FirstOrDefault(g => g.name == parts[0] && g.activeInHierarchy);
                Transform found = root?.transform.Find(parts[1]);
                return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
            }
            return Engine.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        private GameObject owner;

        internal void Attach(GameObject gameObject)
        {
            owner = gameObject;
        }

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner?.transform; }
        }

        public override string name
        {
            get { return owner?.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string value)
        {
            // This stub only compares the strings, while Unity logs an error when the tag is not
            // defined.
            return owner.tag == value;
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        mb.Activate();
                    }
                    else
                    {
                        mb.CallMessage("OnDisable");
                        mb.isEnabledNow = false;
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool isEnabledNow;
        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        internal MethodInfo FindMessage(string message)
        {
            (Type, string) key = (GetType(), message);
            if (!messageCache.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (method != null)
                    {
                        break;
                    }
                }
                messageCache[key] = method;
            }
            return method;
        }

        internal void CallMessage(string message)
        {
            MethodInfo method = FindMessage(message);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(this, null);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                CallMessage("Awake");
            }
            if (enabledValue && !isEnabledNow && !isDestroyed && gameObject.activeInHierarchy)
            {
                isEnabledNow = true;
                CallMessage("OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (isEnabledNow)
            {
                isEnabledNow = false;
                CallMessage("OnDisable");
            }
            Engine.StopCoroutinesOf(this);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = null;
            for (Type t = GetType(); t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1));
            }
            // A name that matches no method throws NullReferenceException in this stub, while
            // Unity logs an error and starts nothing.
            IEnumerator routine = (IEnumerator)method.Invoke(this, value == null ? null : new[] { value });
            // An inactive object gives null here without logging, unlike the other overload and
            // Unity, which both log an error.
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                return null;
            }
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutine(this, routine);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutine(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutinesOf(this);
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(InvokeLater(methodName, time));
        }

        public void CancelInvoke(string methodName)
        {
            Engine.StopCoroutine(this, "__invoke:" + methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.HasCoroutine(this, "__invoke:" + methodName);
        }

        private IEnumerator InvokeLater(string methodName, float time)
        {
            Engine.TagCurrentCoroutine("__invoke:" + methodName);
            yield return new WaitForSeconds(time);
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }
}
