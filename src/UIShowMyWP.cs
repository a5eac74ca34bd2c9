/*
 * Shows the player team's mana from GamePlayData._wpDic in two ways. A label shows the
 * whole-number amount, and a slider is filled to its share of Environments._maxWP, with divider
 * lines marking each unit.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIShowMyWP : MonoBehaviour
{
    public Text _myWPText;
    public Slider _mySlider;

    //이전 마나바를 체크할 세팅.
    private int _prevWPInt;
    private int _curWPInt;   //마나 보유량

    //글자 담을 컨테이너.
    private StringBuilder _mySb;

    public Transform _temp;
    public Transform[] _gageLine;

    private void Awake()
    {
        this._mySb = new StringBuilder();
        Global._wpIconPos = this._temp.position;
        float lineGap = 400f / Environments._maxWP;

        for (int i = 0; i < this._gageLine.Length; i++)
        {
            if (i < Environments._maxWP - 1)
            {
                this._gageLine[i].gameObject.SetActive(true);
                this._gageLine[i].localPosition = new Vector2(lineGap * (i + 1), this._gageLine[i].localPosition.y);
            }
        }
    }

    void Start()
    {
        // Starting mana is 5% of the maximum per mana upgrade: _maxWP 10 with 2 upgrades gives 1.
        GamePlayData._wpDic[eTeam.Team1] = Environments._maxWP * (UserTownData.GetManaHaveUpgradeCnt() * 0.05f);
    }

    void Update()
    {
        if (GameSceneClass._gMGGame == null) return;

        //마나량은 소수점이하는 버리고 정수만.
        _curWPInt = Mathf.FloorToInt(GamePlayData._wpDic[eTeam.Team1]);

        // The text is rebuilt only when the floored value changes. _prevWPInt starts at 0, so a
        // starting value below 1 leaves the label untouched.
        if (_prevWPInt != _curWPInt)
        {
            _mySb.Remove(0, _mySb.Length);
            _mySb.AppendFormat("{0}", _curWPInt);
            _myWPText.text = _mySb.ToString();

            _prevWPInt = _curWPInt;
        }

        _mySlider.value = GamePlayData._wpDic[eTeam.Team1] / Environments._maxWP;
    }
}
