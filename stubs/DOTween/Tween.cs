// Stand-in for DOTween's Tween, Tweener and Sequence (tweens run on the stand-in engine's frame clock).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // Flash eases are kept simple: InFlash as InQuad, OutFlash as OutQuad (DOTween's default).
    public enum Ease { Linear, InBack, OutBack, InFlash, OutFlash, OutQuad }

    public abstract class Tween
    {
        internal static readonly List<Tween> running = new List<Tween>();
        internal float delay, duration, pos;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool active = true, complete;
        int _loop;

        internal Tween(float duration)
        {
            this.duration = duration;
            running.Add(this);
        }

        static Tween() { UnityEngine.EngineLoop.onFrame += Tick; }

        static void Tick()
        {
            foreach (Tween t in running.ToArray())
            {
                if (!t.active) continue;
                // Every tween advances by Time.deltaTime. This stub has no SetUpdate, which in
                // DOTween can switch a tween to unscaled time.
                t.pos += UnityEngine.Time.deltaTime;
                try { t.Goto(t.pos); }
                catch (Exception e) { t.complete = true; UnityEngine.Debug.LogException(e); }
                if (t.complete) t.active = false;
            }
            running.RemoveAll(t => !t.active);
        }

        internal float Span { get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; } }

        internal abstract void Render(float local);
        internal virtual void Restart() { }
        internal virtual void Rewind() { _loop = 0; complete = false; }

        internal void Goto(float to)
        {
            if (complete || to < delay) return;
            while (true)
            {
                float local = to - delay - _loop * duration;
                if (local < duration) { Render(local); return; }
                Render(duration);
                if (++_loop == loops || duration <= 0) { complete = true; if (onComplete != null) onComplete(); return; }
                Restart();
            }
        }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete && loops >= 0) Goto(float.MaxValue);
            active = false;
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> _start;
        Action<float> _apply;

        internal Tweener(float duration, Func<Action<float>> start) : base(duration) { _start = start; }

        internal override void Render(float local)
        {
            if (_apply == null) _apply = _start();
            _apply(Eased(duration <= 0 ? 1f : local / duration));
        }

        internal override void Rewind()
        {
            base.Rewind();
            if (_apply != null) _apply(0f);
        }

        float Eased(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InFlash: return t * t;
                default: return t * (2 - t);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        class Item { public float at, end; public Tween tween; public TweenCallback callback; public bool done; }
        readonly List<Item> _items = new List<Item>();

        internal Sequence() : base(0f) { }

        Sequence Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null) running.Remove(tween);
            var it = new Item { at = at, end = tween != null ? at + tween.Span : at, tween = tween, callback = callback };
            _items.Add(it);
            duration = Math.Max(duration, it.end);
            return this;
        }

        public Sequence Append(Tween t) { return Add(duration, t, null); }
        public Sequence AppendCallback(TweenCallback callback) { return Add(duration, null, callback); }
        public Sequence Insert(float atPosition, Tween t) { return Add(atPosition, t, null); }
        public Sequence InsertCallback(float atPosition, TweenCallback callback) { return Add(atPosition, null, callback); }

        /// <summary>
        /// A Sequence's ease is never applied here, so SetEase on a Sequence has no effect, unlike
        /// DOTween, which eases a Sequence's whole timeline.
        /// </summary>
        internal override void Render(float local)
        {
            while (active)
            {
                float next = local;
                foreach (Item it in _items) if (!it.done && it.end < next) next = it.end;
                foreach (Item it in _items)
                {
                    if (it.done || it.at > next || !active) continue;
                    it.done = it.end <= next;
                    if (it.tween != null) it.tween.Goto(it.done ? float.MaxValue : next - it.at);
                    else if (it.done) it.callback();
                }
                if (next >= local) return;
            }
        }

        internal override void Restart()
        {
            for (int i = _items.Count - 1; i >= 0; i--) { _items[i].done = false; if (_items[i].tween != null) _items[i].tween.Rewind(); }
        }
    }
}
