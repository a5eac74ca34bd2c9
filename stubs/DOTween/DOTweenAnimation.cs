// Stand-in for DOTween's DOTweenAnimation component (its inspector-set tween is not part of the blank art, so play/pause have nothing to run).
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public void DOPlay() { }
        public void DOPause() { }
    }
}
