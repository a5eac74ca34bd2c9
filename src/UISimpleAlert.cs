/*
 * Shows a floating alert that rises from 120 to 200, fades out over 0.5 seconds after 0.8, then
 * destroys itself.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class UISimpleAlert : MonoBehaviour
{
    public Text _txtDesc;

    void Start ()
    {
        Init ();
    }

    void Init ()
    {
        CanvasGroup cg = GetComponent<CanvasGroup> ();
        transform.localPosition = new Vector2 (0f, 120f);
        // Durations are multiplied by Time.timeScale once, at start.
        transform.DOLocalMoveY (200f, 1.35f * Time.timeScale);
        DOTween.To (() => cg.alpha, x => cg.alpha = x, 0f, 0.5f * Time.timeScale).SetDelay(0.8f * Time.timeScale).OnComplete (() =>
        {
            Destroy (gameObject);
        });
    }
}
