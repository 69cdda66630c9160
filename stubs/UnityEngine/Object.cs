// Stand-in for UnityEngine's object model: Object (with Unity's null rule), GameObject,
// Component, Behaviour, MonoBehaviour, ScriptableObject and the coroutine yield types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;   // creation order
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            Object o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        public override int GetHashCode() { return id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            GameObject go = obj as GameObject;
            if (go != null) { Engine.DestroyGameObject(go); return; }
            Component c = obj as Component;
            if (c is Transform) { Debug.LogError("Destroying a Transform is not allowed; destroy its GameObject."); return; }
            if (c != null) { Engine.DestroyComponent(c); return; }
            // A plain object is flagged as destroyed at once here, so it compares equal to null
            // straight away; Unity delays the actual destruction until after the current Update
            // loop.
            obj.destroyed = true;
        }

        /// <summary>
        /// Only registered components are searched here, so asking for GameObject or
        /// ScriptableObject gives null, whereas Unity can return loaded objects of those types too.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in Engine.components)
                if (type.IsInstanceOfType(c) && !c.destroyed && c.gameObject.activeInHierarchy) return c;
            return null;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcComp != null) srcGo = srcComp.gameObject;
            if (srcGo == null)
            {
                Object plain = original.CloneObject();
                plain.name = original.name + "(Clone)";
                return (T)plain;
            }
            GameObject copy = CloneTree(srcGo, null);
            copy.name = srcGo.name + "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.rotation = rotation;
            if (srcComp != null) return (T)(object)copy.components[srcGo.components.IndexOf(srcComp)];
            return (T)(object)copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent)
        {
            GameObject copy = new GameObject(src.name, true);
            copy.tag = src.tag;
            copy.layer = src.layer;
            copy.activeSelf = src.activeSelf;
            foreach (Component c in src.components)
            {
                // Fields are copied shallowly, so a reference a script holds to an object inside
                // the original hierarchy still points at the original; Unity remaps such
                // references to the matching objects in the copy.
                Component cc = (Component)c.CloneObject();
                cc.ResetAsCopy(copy);
                copy.components.Add(cc);
                Transform t = cc as Transform;
                if (t != null)
                {
                    copy.transform = t;
                    t.parentTransform = parent;
                    if (parent != null) parent.children.Add(t);
                }
                Engine.Register(cc);
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, copy.transform);
            return copy;
        }

        // Shallow copy with its own id (creation order).
        internal Object CloneObject()
        {
            Object o = (Object)MemberwiseClone();
            o.id = ++nextId;
            o.destroyed = false;
            return o;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal int triggerScripts, enterScripts, stayScripts, exitScripts;   // MonoBehaviours with OnTrigger*2D methods
        public Transform transform { get; internal set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get; internal set; } = true;

        internal GameObject(string name, bool bare)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.Register(transform);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelf) return false;
                Transform p = transform.parentTransform;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (!value) Engine.StopDeadCoroutines();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) throw new ArgumentException("A GameObject already has a Transform.");
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components) if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.FindAll(c => type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return activeInHierarchy ? FindInChildren<T>(this) : default(T);
        }

        static T FindInChildren<T>(GameObject go)
        {
            foreach (Component c in go.components) if (c is T) return (T)(object)c;
            foreach (Transform child in go.transform.children)
            {
                if (!child.gameObject.activeSelf) continue;
                T found = FindInChildren<T>(child.gameObject);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            if (activeInHierarchy) CollectInChildren(this, list);
            return list.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, List<T> list)
        {
            foreach (Component c in go.components) if (c is T) list.Add((T)(object)c);
            foreach (Transform child in go.transform.children)
                if (child.gameObject.activeSelf) CollectInChildren(child.gameObject, list);
        }

        /// <summary>
        /// The name is compared whole; Unity reads a name containing '/' as a path through the
        /// hierarchy, which this stub does not.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects)
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// An undefined tag gives an empty array here; Unity throws instead.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
                if (go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        // Called on a MemberwiseClone made by Instantiate: attach to the copy, reset engine state.
        internal virtual void ResetAsCopy(GameObject owner)
        {
            gameObject = owner;
            destroyed = false;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool woken, started;
        internal Engine.ScriptMethods methods;
        internal Action update, fixedUpdate;
        internal Action<Collider2D> triggerEnter, triggerStay, triggerExit;

        internal override void ResetAsCopy(GameObject owner)
        {
            base.ResetAsCopy(owner);
            woken = false;
            started = false;
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null, false); }

        public Coroutine StartCoroutine(string methodName)
        {
            for (Type t = GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                    return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName, false);
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
            return null;
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }


        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    // Handle of a running coroutine; also its scheduler state.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool finished, nested;
        internal int waitKind;          // 0 next frame, 1 seconds, 2 end of frame, 3 another coroutine
        internal double resumeAt;
        internal int yieldFrame;
        internal Coroutine waitingOn;
        internal Coroutine() { }
    }
}
