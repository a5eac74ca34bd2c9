/*
 * Every frame while a game exists, shows the wave position as current/max. The stored index is
 * zero-based, so idx 2 with _waveMax 10 reads 3/10.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIShowStageNumber : MonoBehaviour
{
    public Text _mySubStageText;

    //글자 담을 컨테이너.
    private StringBuilder _mySb;

    private void Awake()
    {
        _mySb = new StringBuilder();
    }

    void Update()
    {
        if (GameSceneClass._gMGGame == null) return;

        _mySb.Remove(0, _mySb.Length);

        _mySb.AppendFormat("{0}/{1}", (UserData._myWaveData.idx + 1), GameSceneClass._gMGGame._gStageManager._waveMax);
        _mySubStageText.text = _mySb.ToString();
    }

}
