// Stand-in of the Unity engine: the frame loop, scene loading and triggers, with the small
// driving surface that the start and the tests use in place of the engine's player.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine.UI;
using static System.FormattableString;

namespace UnityEngine
{
    /// <summary>
    /// A frame: the pointer's button edges; Start of enabled behaviours that have not started
    /// (before the physics, as in the engine, so a marker placed under the mouse has its renderer
    /// when the mouse enters it); OnTriggerEnter2D for new overlaps; Update; coroutines; then the
    /// frame's Destroy calls and scene load take effect.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static int frame;
        internal static bool pointerOverUI;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static string sceneToLoad;
        static bool building, held, wasHeld;
        static Vector3 pointer;

        /// <summary>
        /// The project's layer names, by layer number.
        /// </summary>
        public static string[] Layers = { "Default" };

        public static void Register(string scene, Action build) => scenes[scene] = build;

        /// <summary>
        /// Destroys every object, kept ones too, and reads the saved prefs from the file.
        /// </summary>
        public static void Reset(string prefsFile)
        {
            objects.ToList().ForEach(Remove);
            routines.Clear();
            destroyQueue.Clear();
            touching.Clear();
            sceneToLoad = null;
            frame = 0;
            held = wasHeld = pointerOverUI = false;
            PlayerPrefs.Open(prefsFile);
        }

        /// <summary>
        /// An object outside the scene, such as a prefab, until Instantiate copies it in.
        /// </summary>
        public static GameObject Asset(string name)
        {
            var asset = new GameObject(name) { asset = true };
            objects.Remove(asset);
            return asset;
        }

        public static void Pointer(Vector3 screenPosition, bool pressed)
        {
            pointer = screenPosition;
            held = pressed;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) Frame();
        }

        public static void Frame()
        {
            frame++;
            Input.mousePosition = pointer;
            Input.down = held && !wasHeld;
            Input.up = !held && wasHeld;
            wasHeld = held;

            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Triggers();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && Runs(b)) Send(b, "Update");
            }
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.Ready) c.Step();
            }
            routines.RemoveAll(c => c.done || c.owner == null);

            destroyQueue.ToList().ForEach(Remove);
            destroyQueue.Clear();
            if (sceneToLoad != null) Load();
        }

        /// <summary>
        /// Presses and releases the UI button of the object so named, with the pointer over the UI;
        /// false when there is no such button.
        /// </summary>
        public static bool Click(string name)
        {
            Button button = GameObject.Find(name)?.GetComponent<Button>();
            if (button == null) return false;
            pointerOverUI = true;
            Pointer(pointer, true);
            Frame();
            Pointer(pointer, false);
            if (button.interactable && button.gameObject.activeSelf) button.onClick.Invoke();
            Frame();
            pointerOverUI = false;
            return true;
        }

        /// <summary>
        /// Each active object with what is shown of it, then what OnDrawGizmos draws.
        /// </summary>
        public static string Describe()
        {
            var text = new StringBuilder();
            foreach (GameObject g in Live())
            {
                Transform t = g.transform;
                text.Append(Invariant($"{g.name} {t.position} facing {t.rotation.eulerAngles.z:0.#}"));
                if (t.parent != null) text.Append(" in " + t.parent.gameObject.name);
                foreach (Component c in g.components)
                {
                    text.Append(c switch
                    {
                        SpriteRenderer r => $" sprite {r.sprite?.name} {(r.enabled ? "shown" : "hidden")}",
                        Image i => $" image {i.sprite?.name} {(i.enabled ? "shown" : "hidden")}",
                        TMP_Text label => $" text \"{label.text}\"",
                        Button b => b.interactable ? " button" : " button locked",
                        _ => ""
                    });
                }
                text.AppendLine();
            }
            Gizmos.output = text;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (Runs(b)) Send(b, "OnDrawGizmos");
            }
            Gizmos.output = null;
            return text.ToString();
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeSelf);

        // The components of type T on active objects.
        internal static IEnumerable<T> Live<T>() => Live().SelectMany(g => g.components).OfType<T>();

        internal static IEnumerable<Collider2D> Colliders() => Live<Collider2D>().Where(c => c.enabled);

        internal static void LoadScene(string name)
        {
            if (scenes.ContainsKey(name)) sceneToLoad = name;
            else Debug.LogError($"Scene '{name}' couldn't be loaded: it is not in the build.");
        }

        // In a loaded scene, Awake waits until the scene is built.
        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken && !building && !b.gameObject.asset && b.gameObject.activeSelf)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        static void Load()
        {
            Action build = scenes[sceneToLoad];
            sceneToLoad = null;
            objects.Where(g => !g.kept).ToList().ForEach(Remove);
            building = true;
            build();
            building = false;
            objects.SelectMany(g => g.components).ToList().ForEach(Awake);
        }

        static void Remove(Object o)
        {
            o.destroyed = true;
            if (o is GameObject g)
            {
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
            else
            {
                ((Component)o).gameObject.components.Remove((Component)o);
            }
        }

        /// <summary>
        /// Two enabled colliders that start to overlap, one of them a trigger, tell every
        /// MonoBehaviour on each side about the other.
        /// </summary>
        static void Triggers()
        {
            List<Collider2D> colliders = Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject
                        && a.Overlaps(b.transform.position, b.Size))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in now.Except(touching).ToList())
            {
                Tell(a, b);
                Tell(b, a);
            }
            touching = now;
        }

        static void Tell(Collider2D to, Collider2D other)
        {
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Send(b, "OnTriggerEnter2D", other);
            }
        }

        static List<MonoBehaviour> Behaviours() => Live<MonoBehaviour>().ToList();

        static bool Runs(MonoBehaviour b) => b.enabled && b.gameObject.activeSelf && !b.destroyed;

        // The engine finds its messages by name, private ones included.
        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, message)] = method;
            }
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
