// Stand-in for Unity's player loop (stand-in-only): frames, messages, coroutines, Invoke, destroys.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public int frame;
        }

        static string s_DataPath;
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static List<GameObject> s_Touched = new List<GameObject>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<Component> s_Live = new List<Component>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static int s_DeferDepth;
        internal static int s_AssetDepth;
        internal static bool s_InFrame;
        internal static int s_EofFrame = -1;
        static int s_FocusFrame = -1;

        // Hook for other stand-ins in this assembly.
        internal static event Action Resetting;

        public static string DataPath
        {
            get
            {
                string path = s_DataPath ?? Path.Combine(Environment.CurrentDirectory, "data");
                Directory.CreateDirectory(path);
                return path;
            }
            set => s_DataPath = value;
        }

        internal static int NextFrame => s_InFrame ? Time.s_Frame + 1 : Time.s_Frame;

        public static void Post(Action action)
        {
            s_Posted.Enqueue(action);
        }

        // input: what the user does in this frame, handed to the app during the update as the phone's input is.
        public static void Frame(Action input = null)
        {
            s_InFrame = true;
            try
            {
                Input.BeginFrame();
                for (int n = s_Posted.Count; n > 0 && s_Posted.TryDequeue(out Action a); n--)
                {
                    Safe(a);
                }
                SceneManager.ProcessPending();
                for (int pass = 0; pass < 10; pass++)
                {
                    bool any = false;
                    foreach (Component c in s_Live.ToArray())
                    {
                        if (!c.m_Started && IsRunning(c))
                        {
                            c.m_Started = true;
                            any = true;
                            SendStart(c);
                        }
                    }
                    if (!any)
                    {
                        break;
                    }
                }
                // Only the start loop above starts components, so one list serves the whole frame.
                Component[] live = s_Live.ToArray();
                Safe(input);
                // FixedUpdate is never sent, while Unity also calls it on each physics step.
                Broadcast(live, "Update");
                ResumeCoroutines(false);
                RunInvokes();
                Broadcast(live, "LateUpdate");
                GUI.Labels.Clear();
                // Sent once per frame, while Unity calls OnGUI at least twice, once for layout and
                // once for repaint.
                Broadcast(live, "OnGUI");
                s_EofFrame = Time.s_Frame;
                ResumeCoroutines(true);
                for (int pass = 0; pass < 10 && s_PendingDestroy.Count > 0; pass++)
                {
                    Object[] list = s_PendingDestroy.ToArray();
                    s_PendingDestroy.Clear();
                    foreach (Object o in list)
                    {
                        DestroyNow(o);
                    }
                }
                if (s_FocusFrame >= 0 && Time.s_Frame >= s_FocusFrame)
                {
                    s_FocusFrame = -1;
                    SendFocus(false);
                    SendFocus(true);
                }
                s_Live.RemoveAll(c => c.m_Destroyed);
                Input.EndFrame();
            }
            finally
            {
                s_InFrame = false;
                Time.s_Frame++;
            }
        }

        public static void Reset()
        {
            foreach (SceneData scene in SceneManager.SearchOrder())
            {
                foreach (GameObject go in scene.roots.ToArray())
                {
                    DestroyNow(go);
                }
            }
            Safe(Resetting);
            SceneManager.ResetState();
            while (s_Posted.TryDequeue(out _))
            {
            }
            s_Touched.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_Live.Clear();
            s_Coroutines.Clear();
            s_DeferDepth = 0;
            s_AssetDepth = 0;
            s_InFrame = false;
            s_EofFrame = -1;
            s_FocusFrame = -1;
            Time.s_Frame = 0;
            Input.ResetState();
            Screen.ResetState();
            Application.targetFrameRate = -1;
            Android.Permission.ResetState();
            PlayerPrefs.ResetState();
            Resources.ResetState();
            AndroidJavaObject.Calls.Clear();
        }

        internal static void Safe(Action a)
        {
            if (a is null)
            {
                return;
            }
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void RequestFocusCycle()
        {
            s_FocusFrame = NextFrame;
        }

        static void SendFocus(bool focus)
        {
            foreach (Component c in s_Live.ToArray())
            {
                if (c is MonoBehaviour && !c.m_Destroyed && c.m_GameObject.activeInHierarchy)
                {
                    Send(c, "OnApplicationFocus", focus);
                }
            }
        }

        internal static SceneData SceneForNewObject()
        {
            return s_AssetDepth > 0 ? null : SceneManager.TargetForNewObject;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, Type arg = null)
        {
            (Type, string) key = (type, arg is null ? name : name + "(" + arg.Name + ")");
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out MethodInfo found))
                {
                    return found;
                }
                Type[] args = arg is null ? Type.EmptyTypes : new[] { arg };
                for (Type t = type; t is not null && t != typeof(Object); t = t.BaseType)
                {
                    found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                    if (found is not null)
                    {
                        break;
                    }
                }
                s_Methods[key] = found;
                return found;
            }
        }

        internal static void Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m is not null)
            {
                Call(m, c, null);
            }
        }

        // As in Unity, a Start that returns IEnumerator runs as a coroutine.
        static void SendStart(Component c)
        {
            MethodInfo m = FindMethod(c.GetType(), "Start");
            if (m is not null && m.ReturnType == typeof(System.Collections.IEnumerator))
            {
                ((MonoBehaviour)c).StartCoroutine((System.Collections.IEnumerator)m.Invoke(c, null));
            }
            else if (m is not null)
            {
                Call(m, c, null);
            }
        }

        static void Send(Component c, string message, bool arg)
        {
            MethodInfo m = FindMethod(c.GetType(), message, typeof(bool));
            if (m is not null)
            {
                Call(m, c, new object[] { arg });
            }
        }

        internal static void Call(MethodInfo m, object target, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static bool IsRunning(Component c) => !c.m_Destroyed && c.m_OnEnableCalled;

        static void Broadcast(Component[] live, string message)
        {
            foreach (Component c in live)
            {
                if (c.m_Started && IsRunning(c))
                {
                    Send(c, message);
                }
            }
        }

        internal static void BeginDefer()
        {
            s_DeferDepth++;
        }

        internal static void EndDefer()
        {
            s_DeferDepth--;
            if (s_DeferDepth > 0 || s_Touched.Count == 0)
            {
                return;
            }
            List<GameObject> list = s_Touched.Distinct().OrderBy(g => g.m_InstanceID).ToList();
            s_Touched = new List<GameObject>();
            foreach (GameObject go in list)
            {
                RefreshTree(go);
            }
        }

        // Brings a component's life-cycle state in line with its object: Awake, OnEnable, OnDisable.
        internal static void Refresh(Component c)
        {
            GameObject go = c.m_GameObject;
            if (c.m_Destroyed || go is null || go.m_Scene is null)
            {
                return;
            }
            if (s_DeferDepth > 0)
            {
                s_Touched.Add(go);
                return;
            }
            if (!go.activeInHierarchy)
            {
                Disable(c);
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                }
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                s_Live.Add(c);
                Send(c, "Awake");
                if (c.m_Destroyed || !go.activeInHierarchy)
                {
                    return;
                }
            }
            bool want = !(c is Behaviour b) || b.m_Enabled;
            if (!want)
            {
                Disable(c);
            }
            else if (!c.m_OnEnableCalled)
            {
                c.m_OnEnableCalled = true;
                Send(c, "OnEnable");
            }
        }

        static void Disable(Component c)
        {
            if (c.m_OnEnableCalled)
            {
                c.m_OnEnableCalled = false;
                Send(c, "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.m_Scene is null || go.m_Destroyed)
            {
                return;
            }
            if (s_DeferDepth > 0)
            {
                s_Touched.Add(go);
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                Refresh(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                RefreshTree(child.m_GameObject);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object o)
        {
            if (!Object.IsNull(o) && !s_PendingDestroy.Contains(o))
            {
                s_PendingDestroy.Add(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o))
            {
                return;
            }
            if (o is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (o is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                o.m_Destroyed = true;
            }
        }

        static void CollectTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectTree(child.m_GameObject, list);
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            CollectTree(go, all);
            foreach (GameObject g in all)
            {
                g.m_Destroyed = true;
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    Disable(c);
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c.m_Awoken)
                    {
                        Send(c, "OnDestroy");
                    }
                }
            }
            Transform t = go.m_Transform;
            if (t.m_Parent is not null)
            {
                t.m_Parent.m_Children.Remove(t);
            }
            else
            {
                go.m_Scene?.roots.Remove(go);
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components)
                {
                    MarkDestroyed(c);
                }
            }
        }

        static void DestroyComponent(Component c)
        {
            Disable(c);
            if (c.m_Awoken)
            {
                Send(c, "OnDestroy");
            }
            MarkDestroyed(c);
            c.m_GameObject?.m_Components.Remove(c);
        }

        static void MarkDestroyed(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                CancelInvokes(mb);
            }
        }

        // ---- coroutines and Invoke ----

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (ReferenceEquals(co.m_Owner, mb))
                {
                    co.m_Done = true;
                }
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (!co.m_Done && co.m_EndOfFrame == endOfFrame && co.Ready())
                {
                    co.Step();
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            s_Invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + time, frame = NextFrame });
        }

        static void CancelInvokes(MonoBehaviour target)
        {
            s_Invokes.RemoveAll(e => e.target == (object)target);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (Time.s_Frame < e.frame || Time.time < e.due - 1e-4f || !s_Invokes.Contains(e))
                {
                    continue;
                }
                s_Invokes.Remove(e);
                if (e.target.m_Destroyed)
                {
                    continue;
                }
                MethodInfo m = FindMethod(e.target.GetType(), e.method);
                if (m is null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
                    continue;
                }
                Call(m, e.target, null);
            }
        }
    }
}
