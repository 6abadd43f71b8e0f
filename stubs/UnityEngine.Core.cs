// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// MonoBehaviour with its lifecycle, coroutines and Invoke, and a player loop of its own
// (EngineLoop, not Unity API) that the host and the tests step in simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = string.Empty;
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_Destroyed;
            bool bNull = (object)b == null || b.m_Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Destroys at once here, while Unity defers Destroy to the end of the frame; a Transform
        /// is left untouched, where Unity logs an error.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
                gameObject.DestroyImmediate();
            else if (obj is Component component && !(component is Transform))
                component.DestroyComponent();
            else if ((object)obj != null)
                obj.m_Destroyed = true;
        }

        /// <summary>
        /// Does nothing here, so EngineLoop.Reset destroys such objects too; Unity keeps them
        /// across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// Unity's ToString also adds the type in parentheses; this gives only the name.
        /// </summary>
        public override string ToString() => m_Name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        private bool m_ActiveSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, while a new GameObject in Unity has a plain
            // Transform.
            transform = new RectTransform();
            transform.m_GameObject = this;
            m_Components.Add(transform);
            EngineLoop.s_Objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
                return;
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            EngineLoop.OnHierarchyActivityChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                        AddComponent(required);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            if (component is Behaviour behaviour)
            {
                EngineLoop.s_Behaviours.Add(behaviour);
                if (activeInHierarchy)
                    EngineLoop.Activate(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);

        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>
        /// The object itself is always searched; children not active in hierarchy only with
        /// includeInactive.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            // In Unity, with includeInactive false, an inactive object yields none of its own
            // components; here they are always collected.
            var found = new List<T>();
            CollectComponents(found, includeInactive);
            return found.ToArray();
        }

        private void CollectComponents<T>(List<T> found, bool includeInactive)
        {
            found.AddRange(m_Components.Where(c => !c.m_Destroyed).OfType<T>());
            foreach (Transform child in transform.m_Children.ToList())
            {
                if (includeInactive || child.gameObject.activeInHierarchy)
                    child.gameObject.CollectComponents(found, includeInactive);
            }
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName)
        {
            // A method that no behaviour has is skipped silently here, while Unity by default logs
            // that the message has no receiver.
            foreach (var behaviour in m_Components.OfType<MonoBehaviour>().ToList())
                EngineLoop.Call(behaviour, methodName);
        }

        internal void DestroyImmediate()
        {
            if (m_Destroyed)
                return;
            List<GameObject> subtree = Subtree().ToList();
            if (activeInHierarchy)
            {
                foreach (GameObject gameObject in subtree.Where(g => g.activeInHierarchy))
                    EngineLoop.Deactivate(gameObject);
            }
            foreach (GameObject gameObject in subtree)
            {
                foreach (Component component in gameObject.m_Components.ToList())
                    component.DestroyComponent();
                gameObject.m_Destroyed = true;
                EngineLoop.s_Objects.Remove(gameObject);
            }
            transform.SetParent(null);
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform.m_Children.ToList())
            {
                foreach (GameObject gameObject in child.gameObject.Subtree())
                    yield return gameObject;
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);

        internal void DestroyComponent()
        {
            if (m_Destroyed)
                return;
            if (this is Behaviour behaviour)
            {
                if (behaviour.m_EnableCalled)
                    EngineLoop.Disable(behaviour);
                if (behaviour.m_Awoken)
                    EngineLoop.Call(behaviour, "OnDestroy");
                EngineLoop.s_Behaviours.Remove(behaviour);
            }
            m_Destroyed = true;
            m_GameObject.m_Components.Remove(this);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles = Vector3.zero;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        public IEnumerator GetEnumerator() => m_Children.ToList().GetEnumerator();

        /// <summary>Rotation and scale of the parents are not composed: positions only add up.</summary>
        public Vector3 position
        {
            // Unity also applies the parents' rotation and scale to the position.
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Vector3 eulerAngles
        {
            // Unity's eulerAngles is the world rotation, read back normalized to 0 to 360; here it
            // is the local angles exactly as last set.
            get { return localEulerAngles; }
            set { localEulerAngles = value; }
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (m_Parent == newParent)
                return;
            Vector3 worldPosition = position;
            bool wasActive = gameObject.activeInHierarchy;
            m_Parent?.m_Children.Remove(this);
            m_Parent = newParent;
            newParent?.m_Children.Add(this);
            if (worldPositionStays)
                position = worldPosition;
            EngineLoop.OnHierarchyActivityChanged(gameObject, wasActive);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_EnableCalled;
        internal bool m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (m_Awoken && gameObject.activeInHierarchy)
                {
                    if (value)
                        EngineLoop.Enable(this);
                    else
                        EngineLoop.Disable(this);
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the game object '{0}' is inactive!", name));
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            EngineLoop.s_Coroutines.Add(coroutine);
            coroutine.MoveNext();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine?.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in EngineLoop.s_Coroutines.Where(c => c.m_Owner == this).ToList())
                coroutine.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.s_Invokes.Add(new EngineLoop.PendingInvoke { Owner = this, Method = methodName, Time = Time.time + time });
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSecondsRealtime(float time)
        {
            m_Seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// True unless a subclass overrides it, so a yielded AsyncOperation resumes on the next
        /// frame; in Unity it turns true only when the operation finishes.
        /// </summary>
        public virtual bool isDone => true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        private readonly IEnumerator m_Routine;
        private Func<bool> m_ResumeWhen;
        private int m_YieldFrame;
        internal bool m_AtEndOfFrame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal bool CanResume(bool endOfFrame)
        {
            if (m_Done || m_AtEndOfFrame != endOfFrame)
                return false;
            return endOfFrame ? Time.frameCount >= m_YieldFrame : Time.frameCount > m_YieldFrame && (m_ResumeWhen == null || m_ResumeWhen());
        }

        internal void MoveNext()
        {
            bool more;
            try
            {
                more = m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                more = false;
            }
            if (!more)
            {
                Stop();
                return;
            }
            m_YieldFrame = Time.frameCount;
            m_AtEndOfFrame = m_Routine.Current is WaitForEndOfFrame;
            float now = Time.time;
            switch (m_Routine.Current)
            {
                case WaitForSeconds wait:
                    m_ResumeWhen = () => Time.time >= now + wait.m_Seconds - 1e-4f;
                    break;
                case WaitForSecondsRealtime wait:
                    // Waits on the simulated Time.time just like WaitForSeconds, while Unity
                    // counts unscaled real time here.
                    m_ResumeWhen = () => Time.time >= now + wait.m_Seconds - 1e-4f;
                    break;
                case Coroutine nested:
                    m_ResumeWhen = () => nested.m_Done;
                    break;
                case AsyncOperation operation:
                    m_ResumeWhen = () => operation.isDone;
                    break;
                default:
                    m_ResumeWhen = null;
                    break;
            }
        }

        internal void Stop()
        {
            m_Done = true;
            EngineLoop.s_Coroutines.Remove(this);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// The stand-in's player loop (not Unity API): one Step advances simulated time, runs pending
    /// Starts, then Updates, due coroutines and Invokes, the tweens and end-of-frame coroutines.
    /// </summary>
    public static class EngineLoop
    {
        internal struct PendingInvoke
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
        }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        private static readonly List<Behaviour> s_PendingStarts = new List<Behaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The scene's root objects, in creation order.</summary>
        public static IEnumerable<GameObject> RootObjects => s_Objects.Where(g => g.transform.parent == null).ToList();

        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            RunPendingStarts();
            foreach (Behaviour behaviour in s_Behaviours.ToList())
            {
                if (behaviour.m_Started && behaviour.isActiveAndEnabled)
                    Call(behaviour, "Update");
            }
            ResumeCoroutines(false);
            foreach (PendingInvoke invoke in s_Invokes.Where(i => i.Time <= Time.time + 1e-4f).ToList())
            {
                s_Invokes.Remove(invoke);
                if (invoke.Owner != null)
                    Call(invoke.Owner, invoke.Method);
            }
            DG.Tweening.DOTween.Tick(deltaTime);
            ResumeCoroutines(true);
        }

        /// <summary>Runs the loop for the given simulated seconds, frame by frame.</summary>
        public static void Run(float seconds, float frameTime = 1f / 30f)
        {
            for (float elapsed = 0; elapsed < seconds - 1e-4f; elapsed += frameTime)
                Step(frameTime);
        }

        /// <summary>Destroys every object and clears the loop, so a new scene can be loaded.</summary>
        public static void Reset()
        {
            foreach (GameObject root in RootObjects)
                Object.Destroy(root);
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingStarts.Clear();
            DG.Tweening.DOTween.KillAll();
            Time.time = 0;
            Time.frameCount = 0;
        }

        private static void RunPendingStarts()
        {
            while (s_PendingStarts.Count > 0)
            {
                Behaviour behaviour = s_PendingStarts[0];
                s_PendingStarts.RemoveAt(0);
                if (!behaviour.m_Started && behaviour.isActiveAndEnabled)
                {
                    behaviour.m_Started = true;
                    Call(behaviour, "Start");
                }
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in s_Coroutines.ToList())
            {
                if (coroutine.CanResume(endOfFrame))
                    coroutine.MoveNext();
            }
        }

        internal static void OnHierarchyActivityChanged(GameObject gameObject, bool wasActive)
        {
            bool isActive = gameObject.activeInHierarchy;
            if (isActive == wasActive)
                return;
            foreach (GameObject member in gameObject.Subtree().Where(g => IsReachable(gameObject, g)).ToList())
            {
                if (!isActive)
                {
                    Deactivate(member);
                    continue;
                }
                foreach (Behaviour behaviour in member.m_Components.OfType<Behaviour>().ToList())
                {
                    if (member.activeInHierarchy && !behaviour.m_Destroyed)
                        Activate(behaviour);
                }
            }
        }

        private static bool IsReachable(GameObject root, GameObject member)
        {
            for (Transform t = member.transform; t != root.transform; t = t.parent)
            {
                if (!t.gameObject.activeSelf)
                    return false;
            }
            return true;
        }

        internal static void Activate(Behaviour behaviour)
        {
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.m_Destroyed && behaviour.gameObject.activeInHierarchy)
                Enable(behaviour);
        }

        internal static void Enable(Behaviour behaviour)
        {
            if (behaviour.m_EnableCalled)
                return;
            behaviour.m_EnableCalled = true;
            Call(behaviour, "OnEnable");
            if (!behaviour.m_Started)
                s_PendingStarts.Add(behaviour);
        }

        internal static void Disable(Behaviour behaviour)
        {
            if (!behaviour.m_EnableCalled)
                return;
            behaviour.m_EnableCalled = false;
            Call(behaviour, "OnDisable");
        }

        internal static void Deactivate(GameObject gameObject)
        {
            foreach (Behaviour behaviour in gameObject.m_Components.OfType<Behaviour>().ToList())
            {
                Disable(behaviour);
                if (behaviour is MonoBehaviour monoBehaviour)
                    monoBehaviour.StopAllCoroutines();
            }
        }

        /// <summary>Calls a parameterless method by name, whatever its access, logging what it throws.</summary>
        internal static void Call(Component target, string methodName)
        {
            Type type = target.GetType();
            if (!s_Methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_Methods[(type, methodName)] = method;
            }
            if (method == null)
                return;
            try
            {
                object result = method.Invoke(target, null);
                if (result is IEnumerator routine && target is MonoBehaviour monoBehaviour && methodName == "Start")
                    monoBehaviour.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
        }
    }
}
