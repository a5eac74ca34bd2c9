using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
#if (UNITY_5 || UNITY_5_3_OR_NEWER)
using UnityEngine.SceneManagement;
#endif

public class UILevelUp : MonoBehaviour
{
    public Text _txtLv10;//10
    public Text _txtLv100;//100
    public CanvasGroup _cg;
    public int _lv;

    private Action _lv10;
    private Action _lv100;
    private Action _onEnd;
    public int _priceLv10;
    public int _priceLv100;
    private GameObject _gameObject;
    private Transform _transform;
    private ePrefabs _eKind;
    private Vector3 _pos;
    private string _btnName;
    private bool _closing;

    void Awake ()
    {
        _cg = GetComponent<CanvasGroup> ();
        GameSceneClass._gLevelUpBtn = this;
        _gameObject = gameObject;
        _transform = transform;
        GameObject.DontDestroyOnLoad (_gameObject);
    }

    void OnEnable ()
    {
        _cg.alpha = 0;

        DOTween.To (()=> _cg.alpha , x=> _cg.alpha = x, 1f, 0.2f);
        _transform.SetAsLastSibling ();
    }

    void OnDisable ()
    {
        _lv10 = null;
        _lv100 = null;
    }
    
    public void SettingTextColor()
    {
        if (_priceLv10 <= UserData._myRealGold)
            _txtLv10.color = Color.white;
        else
            _txtLv10.color = Color.red;

        if (_priceLv100 <= UserData._myRealGold)
            _txtLv100.color = Color.white;
        else
            _txtLv100.color = Color.red;
        
        GameSceneClass._gLobbyUiRoot.RefreshBoardTextColor();
    }
    public void OnShow (Vector3 pos, ePrefabs eKind, Action lv10 = null, Action lv100 = null,
                    Action onEnd = null, string btnName = "")
    {
        _onEnd = onEnd;
        _btnName = btnName;
        _gameObject.SetActive (true);
        _transform.position = pos;
        _eKind = eKind;
        _pos = pos;

        if (GameSceneClass._screenSize.y * 0.15f > pos.y)
            _transform.localPosition = new Vector3 (_transform.localPosition.x, _transform.localPosition.y + 80f);
        else
            _transform.localPosition = new Vector3 (_transform.localPosition.x, _transform.localPosition.y - 80f);

        _lv10 = lv10;
        _lv100 = lv100;

        int unitIndex = 0;   // resource table Index(Unit)
        bool cntCheck = false;
		
        switch (eKind)
        {
            case ePrefabs.MinionHumanBow:
                cntCheck = true;
                unitIndex = 1;  //human1
                break;
            case ePrefabs.MinionHumanSword:
                cntCheck = true;
                unitIndex = 2;
                break;
            case ePrefabs.MinionHumanBomb:
                cntCheck = true;
                unitIndex = 3;
                break;
            case ePrefabs.MinionCatapult:
                cntCheck = true;
                unitIndex = 4;
                break;
            default:
                break;
        }

        if (cntCheck)
        {
            _priceLv10 = DBLoader.upgradeDts[unitIndex].CostFirst * 10
                        + DBLoader.upgradeDts[unitIndex].CostIncrease * Util.GetSumNfromM(UserData.GetMinionLevel(eKind) - 1,
                                                                                                            (UserData.GetMinionLevel(eKind) - 1) + 10);        
            _priceLv100 = DBLoader.upgradeDts[unitIndex].CostFirst * 100
                        + DBLoader.upgradeDts[unitIndex].CostIncrease * Util.GetSumNfromM(UserData.GetMinionLevel(eKind) - 1,
                                                                                                            (UserData.GetMinionLevel(eKind) - 1) + 100);
        }
        else
        {
            if(eKind == ePrefabs.Castle)
            {
                _priceLv10 = DBLoader.upgradeDts[0].CostFirst * 10
                         + DBLoader.upgradeDts[unitIndex].CostIncrease * Util.GetSumNfromM(UserData._GateLevel - 1, (UserData._GateLevel - 1) + 10);
                _priceLv100 = DBLoader.upgradeDts[0].CostFirst * 100
                        + DBLoader.upgradeDts[unitIndex].CostIncrease * Util.GetSumNfromM(UserData._GateLevel - 1, (UserData._GateLevel - 1) + 100);
            }
            else if(eKind >= ePrefabs.Paladin && eKind < ePrefabs.Claymore)
            {
                int level = UserData._myHeroData[eKind]._myLv;
                level -=1;
                _priceLv10 = DBLoader.upgradeDts[5].CostFirst * 10
                        + DBLoader.upgradeDts[5].CostIncrease * Util.GetSumNfromM(level, (level) + 10);
                _priceLv100 = DBLoader.upgradeDts[5].CostFirst * 100
                        + DBLoader.upgradeDts[5].CostIncrease * Util.GetSumNfromM(level, (level) + 100);
            }
            else if(eKind >= ePrefabs.Ballista && eKind < ePrefabs.Max)
            {
                int level = UserData._myTowerData[eKind]._myLv;
                level -=1;
                _priceLv10 = DBLoader.upgradeDts[6].CostFirst * 10
                        + DBLoader.upgradeDts[6].CostIncrease * Util.GetSumNfromM(level, (level) + 10);
                _priceLv100 = DBLoader.upgradeDts[6].CostFirst * 100
                        + DBLoader.upgradeDts[6].CostIncrease * Util.GetSumNfromM(level, (level) + 100);
            }
        }

        _txtLv10.text = Util.GetThousandCommaText(_priceLv10);
        _txtLv100.text = Util.GetThousandCommaText(_priceLv100);
        
        SettingTextColor();
    }

    public void OnClickLv10 ()
    {
        if (_priceLv10 > UserData._myRealGold)
            return;
        MGSound.instance.playEff ("effect_etc_coin", 1);
        if (_lv10 != null)
            _lv10.Invoke();
        OnShow(_pos, _eKind, _lv10, _lv100, _onEnd, _btnName);
    }
    public void OnClickLv100 ()
    {
        if (_priceLv100 > UserData._myRealGold)
            return;

        MGSound.instance.playEff ("effect_etc_coin", 1);
        if (_lv100 != null)
            _lv100.Invoke();
        OnShow(_pos, _eKind, _lv10, _lv100, _onEnd, _btnName);
    }

    public void OnClose ()
    {
        if (_closing)
            return;
        _closing = true;
        DOTween.To (()=> _cg.alpha , x=> _cg.alpha = x, 0f, 0.2f).OnComplete (() =>
        {
            _closing = false;
            if (_onEnd != null)
                _onEnd.Invoke ();
            _gameObject.SetActive (false);
        });
    }

    void Update ()
    {
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (selected == null)
        {
            OnClose ();
            return;
        }

        if (selected.name != "10LvButton" &&
            selected.name != "100LvButton" &&
            selected.name != _btnName)
        {
            OnClose ();
        }
    }
}
