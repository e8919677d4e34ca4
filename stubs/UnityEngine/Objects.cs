// Stand-in of the Unity engine: objects, components, behaviours and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        /// <summary>
        /// A destroyed object equals null, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a is not null && !a.destroyed;
            bool bLive = b is not null && !b.destroyed;
            return aLive || bLive ? ReferenceEquals(a, b) : true;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o && this == o;

        public override int GetHashCode() => base.GetHashCode();

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);

        public static void DontDestroyOnLoad(Object target)
            => (target as GameObject ?? ((Component)target).gameObject).kept = true;

        public static T FindAnyObjectByType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();

        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => Copy(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Copy(original, null, (position, rotation));

        /// <summary>
        /// Copies the object of the original, with its components' fields, into the scene and
        /// returns the copy of the original.
        /// </summary>
        static T Copy<T>(T original, Transform parent, (Vector3, Quaternion)? place) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = new GameObject(source.name + "(Clone)")
            {
                tag = source.tag,
                layer = source.layer,
                activeSelf = source.activeSelf
            };
            copy.transform.position = place?.Item1 ?? source.transform.position;
            copy.transform.rotation = place?.Item2 ?? source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.SetParent(parent);
            // Fields are copied shallowly, so a copy's field that refers to another part of the
            // original still refers to it. Unity points such references at the matching parts of
            // the copy.
            foreach (Component c in source.components.Skip(1))
            {
                copy.components.Add(c.CopyTo(copy));
            }
            copy.components.ForEach(Engine.Awake);

            int index = source.components.IndexOf(original as Component);
            return (T)(Object)(index < 0 ? copy : copy.components[index]);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, asset;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get; internal set; } = true;
        public Transform transform => (Transform)components[0];

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// Only the flag changes here, with no Awake, OnEnable or OnDisable. Unity sends these when
        /// an object is activated or deactivated.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Awake(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only a whole name matches in this stub, so a path such as "Parent/Child" finds nothing,
        /// while Unity's Find also follows such paths.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);

        public static GameObject[] FindGameObjectsWithTag(string tag)
            => Engine.Live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            if (copy is MonoBehaviour b)
            {
                b.awoken = b.started = false;
            }
            return copy;
        }
    }

    /// <summary>
    /// Positions are world positions; the parent is kept for the scene's description only.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }

        public void SetParent(Transform parent) => this.parent = parent;
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs the routine to its first yield at once.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.routines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines() => Engine.routines.ForEach(c => c.done |= c.owner == this);
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done, blocked;
        internal int frame;
        Coroutine waiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>
        /// A coroutine whose object is inactive just waits here and goes on once the object is
        /// active again. Unity stops the coroutines of an object that is deactivated.
        /// </summary>
        internal bool Ready => !done && !blocked && Engine.frame >= frame
            && owner != null && owner.gameObject.activeSelf;

        /// <summary>
        /// Resumes the routine and notes what it waits for: the next frame, some seconds of game
        /// time, or another coroutine, whose end resumes this one at once.
        /// </summary>
        internal void Step()
        {
            blocked = false;
            if (!routine.MoveNext())
            {
                done = true;
                if (waiter != null && !waiter.done) waiter.Step();
                return;
            }
            frame = Engine.frame + 1;
            if (routine.Current is WaitForSeconds wait)
            {
                frame = Engine.frame + Math.Max(1, (int)Math.Ceiling(wait.seconds / Time.deltaTime - 1e-3));
            }
            else if (routine.Current is Coroutine inner && !inner.done)
            {
                inner.waiter = this;
                blocked = true;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class SerializeField : Attribute { }
}
