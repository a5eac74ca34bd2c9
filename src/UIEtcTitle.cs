/*
 * A MonoBehaviour with one private GameObject field and an empty Awake.
 */
using UnityEngine;

public class UIEtcTitle : MonoBehaviour
{
    GameObject dummyObj;
    void Awake()
    {
        
    }
}
