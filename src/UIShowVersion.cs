/*
 * Rewrites the label every frame as "v" followed by the version stored through PlayerPrefEx,
 * reusing one StringBuilder.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIShowVersion : MonoBehaviour {

    public Text _myVersionText;
    private StringBuilder _mySb;

    void Awake()
    {
        _mySb = new StringBuilder();
    }
    void Update()
    {
        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("v{0}", PlayerPrefEx.getPrefVersion());
        _myVersionText.text = _mySb.ToString();
    }
}
