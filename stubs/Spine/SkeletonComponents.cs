// Stand-in for Spine-Unity's SkeletonDataAsset, SkeletonAnimation and SkeletonGraphic (blank art, animation state ticks each frame).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        SkeletonData _data;

        /// <summary>
        /// Gives an empty SkeletonData made here, while Spine-Unity reads it from the asset's
        /// skeleton JSON or binary file.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet) { return _data ?? (_data = new SkeletonData()); }
        public void Clear() { _data = null; }
    }

    public abstract class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public float timeScale = 1f;
        internal Skeleton _skeleton;
        internal Spine.AnimationState _state;

        internal abstract string StartName { get; }
        internal abstract bool StartLoop { get; }

        void Awake() { Initialize(false); }

        public void Initialize(bool overwrite)
        {
            if (_state != null && !overwrite) return;
            _skeleton = new Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData());
            _state = new Spine.AnimationState(_skeleton.data);
            if (!string.IsNullOrEmpty(StartName)) _state.SetAnimation(0, StartName, StartLoop);
        }

        public void Update(float deltaTime)
        {
            if (_state != null) _state.Update(deltaTime * timeScale);
        }

        void Update() { Update(Time.deltaTime); }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [SerializeField] string _animationName;
        public bool loop;

        public Skeleton skeleton { get { return _skeleton; } }
        public Spine.AnimationState state { get { return _state; } }
        public string AnimationName
        {
            // Write-only here, while Spine-Unity's AnimationName can also be read to get the
            // current animation's name.
            set { _animationName = value; if (_state != null && !string.IsNullOrEmpty(value)) _state.SetAnimation(0, value, loop); }
        }

        internal override string StartName { get { return _animationName; } }
        internal override bool StartLoop { get { return loop; } }
    }

    public class SkeletonGraphic : SkeletonRenderer
    {
        public string startingAnimation;
        public bool startingLoop;

        public Skeleton Skeleton { get { return _skeleton; } }

        internal override string StartName { get { return startingAnimation; } }
        internal override bool StartLoop { get { return startingLoop; } }
    }
}
