// Stand-in for Unity's scene loading: each scene is code that builds its objects, registered by
// name in build order. A load happens at the end of the frame; Single destroys every object not
// kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene { public string name; public int buildIndex; }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> pending = new List<(int, LoadSceneMode, AsyncOperation)>();
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Adds a scene to the build list; its index is its place in the list.</summary>
        public static void Register(string name, Action build) => scenes.Add((name, build));

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single) =>
            LoadSceneAsync(scenes.FindIndex(s => s.name == name), mode);

        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene is not in the build list: " + index);
            var op = new AsyncOperation();
            pending.Add((index, mode, op));
            return op;
        }

        internal static void ClearPending() => pending.Clear();

        internal static void LoadPending()
        {
            foreach (var (index, mode, op) in pending.ToList())
            {
                pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                    foreach (var go in Engine.objects.Where(o => !o.transform.parent && !o.kept).ToList()) Engine.DestroyNow(go);
                Engine.Build(() => { scenes[index].build(); return 0; });
                op.isDone = true;
                sceneLoaded?.Invoke(new Scene { name = scenes[index].name, buildIndex = index }, mode);
            }
        }
    }
}
