// Stand-in for MEC's Timing (More Effective Coroutines): IEnumerator<float> coroutines run on the stand-in engine's frame clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public static class Timing
    {
        class Routine { public IEnumerator<float> body; public string tag; public float until; public int frame; public bool done; }

        static readonly List<Routine> _routines = new List<Routine>();
        static float _localTime;
        static bool _running;

        // A yielded value is the local time to resume at; this one means the next frame.
        public const float WaitForOneFrame = float.NegativeInfinity;

        static Timing() { EngineLoop.onFrame += Tick; }

        public static float WaitForSeconds(float waitTime) { return _localTime + waitTime; }

        public static void RunCoroutine(IEnumerator<float> coroutine) { RunCoroutine(coroutine, null); }

        public static void RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            var r = new Routine { body = coroutine, tag = tag, frame = Time.frameCount };
            _routines.Add(r);
            // Inside a running routine the new one waits for the next pass, as MEC does.
            if (!_running) Step(r);
        }

        public static void KillCoroutines()
        {
            foreach (Routine r in _routines) r.done = true;
        }

        public static void KillCoroutines(string tag)
        {
            foreach (Routine r in _routines) if (r.tag == tag) r.done = true;
        }

        static void Step(Routine r)
        {
            _running = true;
            try
            {
                if (r.body.MoveNext()) r.until = r.body.Current;
                else r.done = true;
            }
            catch (Exception e) { r.done = true; Debug.LogException(e); }
            finally { _running = false; }
        }

        static void Tick()
        {
            _localTime += Time.deltaTime;
            foreach (Routine r in _routines.ToArray())
                if (!r.done && r.frame != Time.frameCount && _localTime >= r.until) Step(r);
            _routines.RemoveAll(r => r.done);
        }
    }
}
