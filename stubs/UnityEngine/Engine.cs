// Not Unity API: the host-facing entry of the engine stand-in. The host registers the build's scenes
// here and steps frames; the engine's own loop did this in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances Time.time by this fixed step times Time.timeScale, whereas Unity
        /// measures the real time between frames.
        /// </summary>
        public static float Step = 1f / 64;
        public static int DownloadBytesPerFrame = 8;
        public static bool QuitRequested;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static readonly List<WWW> downloads = new List<WWW>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<string, Action> bundleScenes = new Dictionary<string, Action>();
        internal static int frameCount, activeScene = -1;

        /// <summary>Adds the next scene of the build; its index is the order of the calls.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>A scene that only an AssetBundle holds: it loads by name while a loaded bundle lists it.</summary>
        public static void AddBundleScene(string name, Action build) => bundleScenes[name] = build;

        /// <summary>Finds an object by name, active or not, the active one first.</summary>
        public static GameObject FindAny(string name) => GameObject.Find(name) ?? objects.FirstOrDefault(o => o.name == name);

        public static void Reset()
        {
            foreach (var o in objects.ToList()) Object.Destroy(o);
            objects.Clear(); routines.Clear(); invokes.Clear(); loads.Clear(); downloads.Clear(); scenes.Clear(); bundleScenes.Clear();
            Caching.cache.Clear();
            AssetBundle.loaded.Clear();
            frameCount = 0;
            activeScene = -1;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            AudioListener.pause = QuitRequested = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / Step); i > 0 && !QuitRequested; i--) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = Step * Time.timeScale;
            Time.time += Time.deltaTime;
            var behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            // Awake runs in the first frame that finds the object active, not at once when the
            // object is created or activated, as it does in Unity.
            foreach (var b in behaviours.Where(b => !b.awoken))
            {
                b.awoken = true;
                b.Message("Awake");
            }
            foreach (var b in behaviours.Where(b => !b.started && b.enabled && b.gameObject.activeInHierarchy))
            {
                b.started = true;
                b.Message("Start");
            }
            foreach (var b in behaviours.Where(b => b.started && b.enabled && b.gameObject.activeInHierarchy))
                b.Message("Update");
            foreach (var b in behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy && (b.GetComponent<Animator>()?.enabled ?? false)))
                b.Message("OnAnimatorIK");
            foreach (var call in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(call);
                call.owner.Message(call.method);
            }
            foreach (var routine in routines.ToList())
            {
                if (!routine.owner || !routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
                else if (routine.Ready) routine.Next();
            }
            foreach (var agent in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<NavMeshAgent>()).ToList())
                agent.Walk();
            foreach (var download in downloads.ToList()) download.Read();
            foreach (var load in loads.ToList())
            {
                // Loading gains a fixed 0.3 each frame and stops at 0.9 until allowSceneActivation
                // holds, as in Unity; a load begun at 0 reaches 0.9 on its third frame and opens
                // on its fourth.
                if (load.progress < 0.9f) load.progress = Math.Min(0.9f, load.progress + 0.3f);
                else if (load.allowSceneActivation) Open(load);
            }
        }

        internal static AsyncOperation Load(string name, int index, LoadSceneMode mode, float progress)
        {
            if (name != null) index = scenes.FindIndex(s => s.name == name);
            Action build = index >= 0 && index < scenes.Count ? scenes[index].build : null;
            if (build == null && name != null && AssetBundle.loaded.Any(b => b.GetAllScenePaths().Any(p => Path.GetFileNameWithoutExtension(p) == name)))
                bundleScenes.TryGetValue(name, out build);
            if (build == null)
            {
                Debug.LogError($"Scene '{name ?? index.ToString()}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var load = new AsyncOperation { build = build, buildIndex = index, mode = mode, progress = progress };
            loads.Add(load);
            return load;
        }

        static void Open(AsyncOperation load)
        {
            loads.Remove(load);
            if (load.mode == LoadSceneMode.Single)
            {
                foreach (var o in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) Object.Destroy(o);
                activeScene = load.buildIndex;
            }
            load.build();
            load.progress = 1;
            load.isDone = true;
        }
    }
}
