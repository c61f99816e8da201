// Stand-in for the game engine: the loaded objects, the script lifecycle and coroutines, run frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (Transform root in roots.ToList())
            {
                foreach (GameObject go in Walk(root.gameObject))
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
            {
                foreach (GameObject inner in Walk(child.gameObject))
                {
                    yield return inner;
                }
            }
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            return AllObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>
        /// Public fields and [SerializeField] ones are what the engine keeps for a script.
        /// </summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        /// <summary>
        /// The engine gives a serialized list field that holds nothing an empty list.
        /// </summary>
        internal static void FillSerializedLists(Component component)
        {
            foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (IsSerialized(f) && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(component) == null)
                {
                    f.SetValue(component, Activator.CreateInstance(f.FieldType));
                }
            }
        }

        /// <summary>
        /// Awake (once) and OnEnable for every script of an object that has become active, then its children.
        /// </summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (go.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy)
            {
                SetEnabledState(mb, true);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                SetEnabledState(mb, false);
                coroutines.RemoveAll(c => c.owner == mb);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void SetEnabledState(MonoBehaviour mb, bool enabled)
        {
            if (mb.enableCalled != enabled)
            {
                mb.enableCalled = enabled;
                Send(mb, enabled ? "OnEnable" : "OnDisable");
            }
        }

        /// <summary>
        /// Calls a script's message by name, private ones and those of base classes included; an exception is logged, as the engine does.
        /// </summary>
        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo method = FindMessage(mb.GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                // A message that returns IEnumerator only creates its iterator here, so its body
                // never runs, unlike Unity, which runs such a Start as a coroutine.
                method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == argCount);
                if (found != null)
                {
                    break;
                }
            }
            messages[(type, message)] = found;
            return found;
        }

        /// <summary>
        /// One frame: Start for new scripts, Update, coroutines, LateUpdate, then the objects destroyed during the frame.
        /// </summary>
        internal static void Frame()
        {
            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                if (!mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            Broadcast("Update");
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutines.Contains(coroutine) && coroutine.Ready())
                {
                    coroutine.Step();
                }
            }
            Broadcast("LateUpdate");
            DestroyPending();
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed)
                {
                    Send(mb, message);
                }
            }
        }

        internal static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in ActiveBehaviours())
            {
                Send(mb, message, args);
            }
        }

        private static void DestroyPending()
        {
            List<Object> destroying = pendingDestroy.ToList();
            pendingDestroy.Clear();
            foreach (Object obj in destroying)
            {
                if (obj.destroyed)
                {
                    continue;
                }
                if (obj is GameObject go)
                {
                    DestroyObject(go);
                }
                else if (obj is Component c)
                {
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                }
            }
        }

        private static void DestroyObject(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                Deactivate(go);
            }
            List<GameObject> all = Walk(go).ToList();
            foreach (GameObject inner in all)
            {
                foreach (Component c in inner.components.ToList())
                {
                    DestroyComponent(c);
                }
                inner.destroyed = true;
            }
            go.transform.SetParent(null, false);
            roots.Remove(go.transform);
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                SetEnabledState(mb, false);
                coroutines.RemoveAll(co => co.owner == mb);
                if (mb.awoken)
                {
                    Send(mb, "OnDestroy");
                }
            }
            c.destroyed = true;
        }

        /// <summary>
        /// Unloads everything, the objects kept across loads included.
        /// </summary>
        internal static void Clear()
        {
            foreach (GameObject go in roots.Select(r => r.gameObject).ToList())
            {
                DestroyObject(go);
            }
            roots.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private float resumeAt;
        private int steppedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>
        /// null and any other object wait a frame; WaitForSeconds waits its time; a CustomYieldInstruction waits while it keeps waiting.
        /// </summary>
        internal bool Ready()
        {
            if (steppedFrame == Time.frameCount)
            {
                return false;
            }
            if (routine.Current is WaitForSeconds)
            {
                return Time.time >= resumeAt;
            }
            if (routine.Current is CustomYieldInstruction custom)
            {
                return !custom.keepWaiting;
            }
            // A yielded Coroutine or IEnumerator also waits one frame only, unlike Unity, which
            // waits until that inner routine has finished.
            return true;
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                Scene.coroutines.Remove(this);
            }
            else if (routine.Current is WaitForSeconds wait)
            {
                resumeAt = Time.time + wait.seconds;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
}
