/*
 * On Awake, appends the text returned for each main text ID, in order, to a new builder. The sub
 * ID loop has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UISetText : MonoBehaviour {
    public int[] _mainTextID;
    public int[] _subTextID;
    
    Text _myText;
    StringBuilder _mySb;

    void Awake() {
        _mySb = new StringBuilder();

        for(int i = 0;i < _mainTextID.Length; i++) {
            _mySb.Append(getText(_mainTextID[i]));
        }

        for(int i = 0;i < _subTextID.Length; i++) {

        }
    }

    string getText(int strId) {
        return null;
    }
}
