// Stand-in for the Unity engine: game objects, their components and the hierarchy.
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
        private bool active = true;
        internal bool dontDestroyOnLoad;
        internal string sceneName;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            sceneName = SceneManagement.SceneManager.GetActiveScene().name;
            transform = new Transform();
            transform.Attach(this);
            this.components.Add(transform);
            Engine.Register(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; }

        public int layer { get; set; }

        public bool isStatic { get; set; }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }


        public SceneManagement.Scene scene
        {
            get { return new SceneManagement.Scene(dontDestroyOnLoad ? "DontDestroyOnLoad" : sceneName); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            active = value;
            if (wasActive != activeInHierarchy)
            {
                HierarchyActivationChanged(activeInHierarchy);
            }
        }

        /// <summary>Runs Awake/OnEnable or OnDisable down the hierarchy after an activation change.</summary>
        internal void HierarchyActivationChanged(bool nowActive)
        {
            foreach (Component component in components.ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null)
                {
                    behaviour.ActivationChanged(nowActive);
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.HierarchyActivationChanged(nowActive);
                }
            }
        }

        public bool CompareTag(string tag)
        {
            // A tag that is not defined in the project simply compares unequal here, unlike Unity,
            // which reports an error for it.
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            if (component is MonoBehaviour)
            {
                EmptySerializedFields(component);
            }
            AttachComponent(component);
            return component;
        }

        /// <summary>As the engine's serializer leaves them, a script's serialized strings, arrays and
        /// lists start empty, not null.</summary>
        private static void EmptySerializedFields(Component component)
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                bool serialized = field.IsPublic ? !field.IsNotSerialized : field.IsDefined(typeof(SerializeFieldAttribute), true);
                Type type = field.FieldType;
                bool array = type.IsArray && type.GetArrayRank() == 1;
                bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
                if (!serialized || field.IsInitOnly || !(array || list || type == typeof(string)) || field.GetValue(component) != null)
                {
                    continue;
                }
                if (type == typeof(string))
                {
                    field.SetValue(component, string.Empty);
                    continue;
                }
                Type element = array ? type.GetElementType() : type.GetGenericArguments()[0];
                if (element.IsPrimitive || element.IsEnum || element == typeof(string) || typeof(Object).IsAssignableFrom(element)
                    || element.IsSerializable || (element.IsValueType && element.Namespace == "UnityEngine"))
                {
                    field.SetValue(component, array ? Array.CreateInstance(element, 0) : Activator.CreateInstance(type));
                }
            }
        }

        internal void AttachComponent(Component component)
        {
            component.Attach(this);
            components.Add(component);
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && activeInHierarchy)
            {
                behaviour.ActivationChanged(true);
            }
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (destroyed || (!includeInactive && !activeInHierarchy))
            {
                return;
            }
            found.AddRange(GetComponents(type));
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectInChildren(type, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            // Inactive objects on the parent chain are searched here, unlike Unity's overload
            // without includeInactive, which returns only components on active objects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component component = t.gameObject.GetComponent(type);
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>()
        {
            List<T> found = new List<T>();
            // Every object up the chain contributes, active or not, unlike Unity's overload
            // without includeInactive, which leaves inactive objects out.
            for (Transform t = transform; t != null; t = t.parent)
            {
                found.AddRange(t.gameObject.GetComponents<T>());
            }
            return found.ToArray();
        }

        /// <summary>Finds an active object by name, or by a path such as "Camera/Message_Popup_Panel".</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go.transform;
                bool matches = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.parent;
                    if (t == null || t.name != parts[i])
                    {
                        matches = false;
                        break;
                    }
                }
                if (matches && (!rooted || t.parent == null))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws for an undefined tag.
            return Engine.AllGameObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour && !component.destroyed)
                {
                    received |= Engine.CallMethod(component, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                // The options argument is ignored, so no error is logged when nothing receives the
                // message, unlike Unity, which logs one under RequireReceiver.
                t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            // The options argument is ignored, so a broadcast that reaches no receiver logs
            // nothing, unlike Unity under RequireReceiver.
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component component in components.ToArray())
            {
                component.DestroyNow();
            }
            if (transform.parent != null)
            {
                transform.parent.children.Remove(transform);
            }
            destroyed = true;
            Engine.Unregister(this);
        }

        /// <summary>Copies the object, its components (with their fields) and its children.</summary>
        internal override Object Clone(Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(parent, map);
            foreach (Object clone in map.Values)
            {
                if (clone is Component && !(clone is Transform))
                {
                    RemapReferences(clone, typeof(Component), map);
                }
            }
            copy.name = name + "(Clone)";
            if (copy.activeInHierarchy)
            {
                copy.HierarchyActivationChanged(true);
            }
            return copy;
        }

        private GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name);
            copy.active = active;
            copy.tag = tag;
            copy.layer = layer;
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.CopyLocal(transform);
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            foreach (Component component in components)
            {
                if (component is Transform || component.destroyed)
                {
                    continue;
                }
                Component clone = (Component)component.CloneComponent();
                map[component] = clone;
                clone.Attach(copy);
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(copy.transform, map);
            }
            return copy;
        }

        private static object RemapReferences(object clone, Type last, Dictionary<Object, Object> map)
        {
            for (Type type = clone.GetType(); type != null && type != last; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(clone);
                    object mapped = Remap(value, map);
                    if (!ReferenceEquals(value, mapped))
                    {
                        field.SetValue(clone, mapped);
                    }
                }
            }
            return clone;
        }

        /// <summary>What a copied field holds in the copy: an object of the copied hierarchy, or a callback bound to one,
        /// is the copy's; an array or list of objects or of serializable values (NGUI's EventDelegate lists) is the
        /// copy's own, its objects and values so remapped; anything else stays as it is.</summary>
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            Delegate call = value as Delegate;
            Type type = value == null ? null : value.GetType();
            Type element = type == null ? null : type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (value is Object && map.TryGetValue((Object)value, out mapped))
            {
                return mapped;
            }
            if (call != null && call.Target is Object && map.TryGetValue((Object)call.Target, out mapped))
            {
                return Delegate.CreateDelegate(type, mapped, call.Method);
            }
            if (element == null || !(typeof(Object).IsAssignableFrom(element) || SerializedValue(element)))
            {
                return value;
            }
            IList copy = type.IsArray ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(type, value);
            for (int i = 0; i < copy.Count; i++)
            {
                copy[i] = copy[i] != null && SerializedValue(copy[i].GetType())
                    ? RemapReferences(typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(copy[i], null), typeof(object), map)
                    : Remap(copy[i], map);
            }
            return copy;
        }

        /// <summary>A class the engine's serializer copies by value: a [Serializable] one of the game or its plugins.</summary>
        private static bool SerializedValue(Type type)
        {
            return type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System");
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // The object is created empty and named after the primitive type, unlike Unity, which
            // also adds a mesh filter, a renderer and a collider.
            return new GameObject(type.ToString());
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }
}
