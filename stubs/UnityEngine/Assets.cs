// Stand-in for Unity's asset and renderer types: Sprite, TextAsset, Material, ScriptableObject, Camera, Animator, ParticleSystem (engine not available here).
namespace UnityEngine
{
    public class Sprite : Object { }
    public class Material : Object { }
    public class ScriptableObject : Object { }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; internal set; } = "";
        public override string ToString() { return text; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Component c in EngineLoop.Live())
                    if (c is Camera cam && cam.enabled && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public struct AnimatorStateInfo
    {
        internal string _name;
        public float length { get { return 1f; } }
        public bool IsName(string name) { return _name == name; }
    }

    // No animation clips here: each "Trigger=State" entry of _transitions moves to State on SetTrigger.
    public class Animator : Behaviour
    {
        [SerializeField] string[] _transitions = new string[0];
        [SerializeField] string _state = "Entry";

        public void SetTrigger(string name)
        {
            foreach (string t in _transitions)
            {
                string[] p = t.Split('=');
                if (p[0] == name) { _state = p[1]; return; }
            }
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { _name = _state };
        }
    }

    // Not looping: an effect plays for its duration (scaled time), and stops when its object is disabled.
    public class ParticleSystem : Component
    {
        [SerializeField] float _duration = 5f;
        float _end;
        public bool isPlaying { get { return Time.time < _end; } }
        public void Play() { _end = Time.time + _duration; }
        public void Stop() { _end = 0f; }
    }
}
