/*
 * Every frame while a game exists, rewrites a label with the current wave's monster level from
 * UserData._myWaveData, reusing one StringBuilder.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIShowMonsterLevel : MonoBehaviour
{
    public Text _MonLevelText;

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

        _mySb.AppendFormat("몬스터 레벨 : {0}", UserData._myWaveData.monLevel);
        _MonLevelText.text = _mySb.ToString();
    }
}
