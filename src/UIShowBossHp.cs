/*
 * Mirrors the base HP display for the boss. The label changes only when the floored boss HP
 * changes, while the slider follows _bossCurHp / _bossMaxHp on every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UIShowBossHp : MonoBehaviour
{
    public Text _bpText;
    public Slider _bpSlider;
    private float _prevBpInt, _curBpInt;
    private StringBuilder _mySb;

    void Awake()
    {
        _mySb = new StringBuilder();
    }

    void OnEnable()
    {
        // With zero as the previous value, the first Update draws the text unless the boss HP
        // floors to zero.
        _prevBpInt = 0;
        _curBpInt = Mathf.FloorToInt(GamePlayData._bossCurHp);
        _bpSlider.value = GamePlayData._bossCurHp / GamePlayData._bossMaxHp;
    }

    void Update()
    {
        if(GameSceneClass._gMGGame == null)
        {
            return;
        }
        
        _curBpInt = Mathf.FloorToInt(GamePlayData._bossCurHp);

        if (_prevBpInt != _curBpInt)
        {
            _mySb.Remove(0, _mySb.Length);
            _mySb.AppendFormat("{0}", (_curBpInt < 0 ? 0 : _curBpInt));
            // The value is clamped at 0 before formatting, so overkill damage never shows a
            // negative number.
            _bpText.text = Util.GetNumberByKMBT(_curBpInt < 0 ? 0 : _curBpInt);

            _prevBpInt = _curBpInt;
        }

        _bpSlider.value = GamePlayData._bossCurHp / GamePlayData._bossMaxHp;
    }
}
