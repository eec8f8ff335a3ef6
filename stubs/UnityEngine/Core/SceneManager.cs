// Stand-in for Unity's SceneManager: scenes are built by registered builders, loads happen at the next frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        class PendingOp
        {
            public string name;
            public bool unload;
            public LoadSceneMode mode;
            public AsyncOperation op;
        }

        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly List<PendingOp> s_Pending = new List<PendingOp>();
        static SceneData s_Active;
        static SceneData s_Ddol;
        static SceneData s_Building;
        static int s_NextHandle = 1;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount => s_Loaded.Count;

        public static void RegisterScene(string name, Action builder)
        {
            s_Builders[name] = builder;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Enqueue(sceneName, false, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => Enqueue(sceneName, false, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Enqueue(sceneName, false, mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => Enqueue(sceneName, true, LoadSceneMode.Additive);

        static AsyncOperation Enqueue(string name, bool unload, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(new PendingOp { name = name, unload = unload, mode = mode, op = op });
            return op;
        }

        public static Scene GetSceneAt(int index) => new Scene(s_Loaded[index].handle);

        public static Scene GetActiveScene() => new Scene(Active.handle);

        public static bool SetActiveScene(Scene scene)
        {
            SceneData data = scene.Data;
            if (data == null || data == s_Ddol)
            {
                return false;
            }
            ChangeActive(data);
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in s_Loaded)
            {
                if (s.name == name)
                {
                    return new Scene(s.handle);
                }
            }
            return new Scene(0);
        }

        static void ChangeActive(SceneData data)
        {
            SceneData old = s_Active;
            if (old == data)
            {
                return;
            }
            s_Active = data;
            RaiseChanged(old?.handle ?? 0, data.handle);
        }

        static void RaiseChanged(int from, int to)
        {
            UnityAction<Scene, Scene> handler = activeSceneChanged;
            if (handler == null)
            {
                return;
            }
            foreach (UnityAction<Scene, Scene> h in handler.GetInvocationList())
            {
                Player.Safe(() => h(new Scene(from), new Scene(to)));
            }
        }

        internal static SceneData Active
        {
            get
            {
                if (s_Active == null)
                {
                    s_Active = NewScene("Untitled");
                    s_Loaded.Add(s_Active);
                }
                return s_Active;
            }
        }

        internal static SceneData TargetForNewObject => s_Building ?? Active;

        internal static SceneData DontDestroyScene => s_Ddol ?? (s_Ddol = NewScene("DontDestroyOnLoad"));

        static SceneData NewScene(string name) => new SceneData { name = name, handle = s_NextHandle++ };

        internal static SceneData FindData(int handle)
        {
            if (handle == 0)
            {
                return null;
            }
            foreach (SceneData s in s_Loaded)
            {
                if (s.handle == handle)
                {
                    return s;
                }
            }
            return s_Ddol != null && s_Ddol.handle == handle ? s_Ddol : null;
        }

        // Every scene, in the order GameObject.Find searches: the active one, the other loaded ones, DontDestroyOnLoad.
        internal static List<SceneData> SearchOrder()
        {
            List<SceneData> list = new List<SceneData>();
            if (s_Active != null)
            {
                list.Add(s_Active);
            }
            foreach (SceneData s in s_Loaded)
            {
                if (s != s_Active)
                {
                    list.Add(s);
                }
            }
            if (s_Ddol != null)
            {
                list.Add(s_Ddol);
            }
            return list;
        }

        internal static void ProcessPending()
        {
            // A load a script asks for while a scene loads (in its Awake or OnEnable) waits for the next frame, as in Unity.
            for (int n = s_Pending.Count; n > 0 && s_Pending.Count > 0; n--)
            {
                PendingOp p = s_Pending[0];
                if (!p.unload && !p.op.allowSceneActivation)
                {
                    return;
                }
                s_Pending.RemoveAt(0);
                if (p.unload)
                {
                    Unload(p.name);
                }
                else
                {
                    Load(p.name, p.mode);
                }
                p.op.Complete();
            }
        }

        static void DestroyScene(SceneData s)
        {
            foreach (GameObject go in s.roots.ToArray())
            {
                Player.DestroyNow(go);
            }
            s_Loaded.Remove(s);
        }

        static void Load(string name, LoadSceneMode mode)
        {
            int oldHandle = s_Active?.handle ?? 0;
            SceneData scene = NewScene(name);
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in s_Loaded.ToArray())
                {
                    DestroyScene(s);
                }
                s_Active = scene;
            }
            s_Loaded.Add(scene);
            SceneData previous = s_Building;
            s_Building = scene;
            Player.BeginDefer();
            try
            {
                // A name with no registered builder still loads as an empty scene with no error,
                // whereas Unity logs an error for a scene that is not in the build and loads
                // nothing.
                if (s_Builders.TryGetValue(name, out Action builder))
                {
                    builder();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Building = previous;
                Player.EndDefer();
            }
            // Only activeSceneChanged fires here; this stub raises no sceneLoaded or sceneUnloaded
            // callbacks, which Unity does.
            if (mode == LoadSceneMode.Single)
            {
                RaiseChanged(oldHandle, scene.handle);
            }
        }

        static void Unload(string name)
        {
            SceneData scene = null;
            foreach (SceneData s in s_Loaded)
            {
                if (s.name == name)
                {
                    scene = s;
                    break;
                }
            }
            if (scene == null)
            {
                Debug.LogError("Scene to unload is invalid: " + name);
                return;
            }
            // Unlike Unity, which refuses to unload the last loaded scene, this destroys it; the
            // next read of Active then creates a fresh "Untitled" scene.
            DestroyScene(scene);
            if (s_Active == scene)
            {
                s_Active = null;
                if (s_Loaded.Count > 0)
                {
                    s_Active = s_Loaded[0];
                    RaiseChanged(scene.handle, s_Active.handle);
                }
            }
        }

        internal static void ResetState()
        {
            s_Loaded.Clear();
            s_Pending.Clear();
            s_Active = null;
            s_Ddol = null;
            s_Building = null;
            activeSceneChanged = null;
        }
    }
}
