/*
 * Every frame while a game exists, shows the kill count from MGGameStatistics against the wave's
 * monster total as killed / total, reusing one StringBuilder.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIShowRemainMonster : MonoBehaviour
{
    public Text _myRemainMonText;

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

        _mySb.AppendFormat("몬스터 : {0} / {1}", MGGameStatistics._instance.checkKillMonster(), GameSceneClass._gMGGame._gWaveManager.monMaxNumInWave);
        _myRemainMonText.text = _mySb.ToString();
    }
}
