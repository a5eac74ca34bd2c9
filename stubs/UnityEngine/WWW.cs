// Stand-in for Unity's WWW: it fetches nothing and completes at once with empty text (engine not available here).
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
        public WWW(string url) { }
        public string text { get { return ""; } }
        public override bool keepWaiting { get { return false; } }
    }
}
