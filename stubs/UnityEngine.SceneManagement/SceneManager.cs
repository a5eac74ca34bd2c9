// Stand-in for Unity's SceneManager and AsyncOperation: a scene load ends the objects not kept by DontDestroyOnLoad (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string _scene;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static string _active = "";
        static string _pending;
        static readonly List<AsyncOperation> _ops = new List<AsyncOperation>();

        static SceneManager()
        {
            EngineLoop._beforeCoroutines += Tick;
            EngineLoop._endOfFrame += () => { if (_pending != null) { string s = _pending; _pending = null; Load(s); } };
        }

        public static void LoadScene(string sceneName) { _pending = sceneName; }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { _scene = sceneName };
            _ops.Add(op);
            return op;
        }

        static void Tick()
        {
            foreach (AsyncOperation op in _ops.ToArray())
            {
                // Progress here climbs by 0.3 each frame up to 0.9 whatever the scene, while
                // Unity's follows the real loading work.
                if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
                else if (op.allowSceneActivation)
                {
                    _ops.Remove(op);
                    Load(op._scene);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        internal static void Load(string sceneName)
        {
            foreach (Component c in EngineLoop.Live())
                if (c is Transform t && t._parent == null && !t.gameObject._dontDestroyOnLoad && !t.gameObject._destroyed
                    && (t.gameObject.hideFlags & HideFlags.DontSave) != HideFlags.DontSave)
                    EngineLoop.DestroyNow(t.gameObject);
            _active = sceneName;
        }
    }
}
