/*
 * Fires the SceneStart trigger on this object's Animator once, on Awake.
 */
using UnityEngine;

public class UIEtcTitleMainCam : MonoBehaviour
{
    Animator _myAni;
    void Awake()
    {
        _myAni = gameObject.GetComponent<Animator>();

        _myAni.SetTrigger("SceneStart");
    }
}
