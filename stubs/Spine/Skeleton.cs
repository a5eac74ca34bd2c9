// Stand-in for Spine's runtime skeleton, skeleton data, animations and events (the skeleton art is blank).
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public readonly SkeletonData data;

        internal Skeleton(SkeletonData data) { this.data = data; }

        public void SetSkin(string skinName) { }
        public void SetSlotsToSetupPose() { }
        public void SetColor(Color color) { }
    }

    public class SkeletonData
    {
        readonly Dictionary<string, Animation> _animations = new Dictionary<string, Animation>();

        // Blank art: every animation exists and lasts 1 second; those named Attack* raise the hit events
        // CONCharacter waits for (Attack_Start 0.3, Attack_Shoot 0.5, Attack_End 0.7, AniEnd_Attack at the end).
        public Animation FindAnimation(string animationName)
        {
            Animation a;
            if (!_animations.TryGetValue(animationName, out a))
            {
                a = new Animation(1f);
                if (animationName.StartsWith("Attack"))
                    a.events = new[] { new Event("Attack_Start", 0.3f), new Event("Attack_Shoot", 0.5f), new Event("Attack_End", 0.7f), new Event("AniEnd_Attack", 1f) };
                _animations[animationName] = a;
            }
            return a;
        }
    }

    public class Animation
    {
        public readonly float duration;
        internal Event[] events = new Event[0];

        internal Animation(float duration) { this.duration = duration; }
    }

    public class EventData
    {
        public string Name { get; private set; }
        internal EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; private set; }
        internal readonly float time;

        internal Event(string name, float time) { Data = new EventData(name); this.time = time; }

        public override string ToString() { return Data.Name; }
    }
}
