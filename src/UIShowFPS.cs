/*
 * Writes FPSCounter._gFramesPerSec into the label every frame as "FPS:" followed by the value,
 * reusing one StringBuilder.
 */
using UnityEngine;

using System.Text;
using UnityEngine.UI;

public class UIShowFPS : MonoBehaviour
{
    public Text _myFPS;
    private StringBuilder _mySb;

    void Awake()
    {
        _mySb = new StringBuilder();
    }

    void Update()
    {
        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("FPS:{0}", FPSCounter._gFramesPerSec.ToString());
        _myFPS.text = _mySb.ToString();
    }
}
