// Stand-in for Spine's AnimationState and TrackEntry (plays the blank animations on the frame clock and raises their events).
using System;
using System.Collections.Generic;

namespace Spine
{
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class TrackEntry
    {
        internal int trackIndex;
        internal Animation animation;
        internal bool loop;
        internal float trackTime;
    }

    public class AnimationState
    {
        readonly SkeletonData _data;
        readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

        public event TrackEntryEventDelegate Event;

        internal AnimationState(SkeletonData data) { _data = data; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { trackIndex = trackIndex, animation = _data.FindAnimation(animationName), loop = loop };
            _tracks[trackIndex] = entry;
            return entry;
        }

        internal TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry e;
            return _tracks.TryGetValue(trackIndex, out e) ? e : null;
        }

        // Events fire as the track time passes them, on each loop of a looping track.
        internal void Update(float delta)
        {
            // This stub raises events straight from Update, while Spine's own AnimationState
            // raises them when Apply runs.
            foreach (TrackEntry e in new List<TrackEntry>(_tracks.Values))
            {
                float d = e.animation.duration, from = e.trackTime, to = from + delta;
                e.trackTime = to;
                for (float start = (float)Math.Floor(from / d) * d; start < to && (e.loop || start < d); start += d)
                {
                    foreach (Event ev in e.animation.events)
                        if (start + ev.time > from && start + ev.time <= to && GetCurrent(e.trackIndex) == e && Event != null) Event(e, ev);
                }
            }
        }
    }
}
