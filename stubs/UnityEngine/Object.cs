// Stand-in for the Unity engine (UnityEngine): the object model. Object with Unity's null
// semantics for destroyed objects, GameObject, Component, Behaviour and MonoBehaviour, and
// Instantiate's deep copy. Plain C# that lets the app's scripts run without the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId = 1;
        private readonly int instanceId = nextInstanceId++;
        private string objectName = "";
        internal bool isDestroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.isDestroyed;
            bool bNull = b is null || b.isDestroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !(obj is null) && !obj.isDestroyed;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.isDestroyed)
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keptOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T asT)
                {
                    found.Add(asT);
                }
                foreach (Component c in go.components)
                {
                    if (c is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, Tuple.Create(position, rotation));
        }
    }

    /// <summary>
    /// Copies a GameObject tree as Instantiate does: every serialized field of every component is
    /// copied, and references into the copied tree point at the copies.
    /// </summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, Tuple<Vector3, Quaternion> placement)
        {
            if (original is null || original.isDestroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject == null)
            {
                // Copies an object that is neither a GameObject nor a Component with
                // MemberwiseClone, so its lists, arrays and other reference fields are shared with
                // the original. Unity's Instantiate copies serialized fields deeply, so there the
                // copy gets its own lists.
                Object copy = (Object)CloneShallow(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(sourceObject, map);
            clone.name = sourceObject.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component sourceComponent && !(pair.Key is Transform))
                {
                    CopyFields(sourceComponent, pair.Value, map);
                }
            }
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            if (placement != null)
            {
                clone.transform.position = placement.Item1;
                clone.transform.rotation = placement.Item2;
            }
            Engine.Register(clone);
            clone.ActivateTree();
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false, source.transform is RectTransform);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyPlacement(source.transform);
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component c = (Component)Activator.CreateInstance(component.GetType(), true);
                c.Attach(copy);
                if (component is Behaviour b)
                {
                    ((Behaviour)c).enabledValue = b.enabled;
                }
                copy.components.Add(c);
                map[component] = c;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute)))
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField));
        }

        internal static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in AllFields(source.GetType()))
            {
                if (IsSerialized(field) || source is Stand)
                {
                    field.SetValue(target, CopyValue(field.GetValue(source), map, 0));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 16)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth + 1));
                }
                return list;
            }
            if (value is Events.UnityEventBase)
            {
                // Gives the copy an empty event of the same type. Unity's Instantiate copies a
                // UnityEvent's persistent listeners into the clone.
                return Activator.CreateInstance(type);
            }
            bool isSystemType = type.Namespace != null && type.Namespace.StartsWith("System");
            if (type.IsClass && !isSystemType && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = CloneShallow(value);
                foreach (FieldInfo field in AllFields(type))
                {
                    if (!field.IsStatic && !field.IsLiteral)
                    {
                        // Copies every instance field of a nested serializable class, including
                        // private fields without SerializeField. Unity copies only the serialized
                        // fields and leaves the rest at the values the constructor set.
                        field.SetValue(copy, CopyValue(field.GetValue(value), map, depth + 1));
                    }
                }
                return copy;
            }
            // Any other value, such as a dictionary or a class without Serializable, is handed
            // over as the same reference, as delegates are above, so the original and the copy
            // share it. Unity does not serialize such fields, so its copy keeps what its own
            // constructor set.
            return value;
        }

        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static object CloneShallow(object value)
        {
            return memberwiseClone.Invoke(value, null);
        }
    }

    /// <summary>Marks a stand-in component whose private state is copied whole by Instantiate.</summary>
    internal interface Stand
    {
    }
}
