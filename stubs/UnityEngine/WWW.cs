// Stand-in for Unity's WWW: it fetches nothing and completes at once with an error and empty text (engine not available here).
using System.Collections;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WWW : CustomYieldInstruction
    {
        public WWW(string url) { this.url = url; }
        public string url { get; private set; }
        public string text { get { return ""; } }
        public string error { get { return "No network in the stand-in engine"; } }
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return false; } }
    }
}
