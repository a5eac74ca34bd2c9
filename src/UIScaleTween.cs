/*
 * Pulses the object's scale from 1 to 1.15 and back, each half taking 0.25 seconds, looping
 * forever while enabled.
 */
using UnityEngine;
using DG.Tweening;

public class UIScaleTween : MonoBehaviour
{
    Sequence _seq;
    Transform _transform;

    void Awake ()
    {
        _transform = transform;
        _seq = DOTween.Sequence ();
    }

    void OnEnable ()
    {
        // Stops the previous loop and resets the scale, so re-enabling starts clean.
        _seq.Kill (false);
        _transform.localScale = Vector3.one;
        ActScale ();
    }

    void ActScale ()
    {
        _seq = DOTween.Sequence ();
        _seq.SetLoops (-1);
        _seq.Append (_transform.DOScale (new Vector3 (1.15f, 1.15f, 1.15f), 0.25f));
        _seq.Append (_transform.DOScale (new Vector3 (1f, 1f, 1f), 0.25f));
    }
}
