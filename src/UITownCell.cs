/*
 * Shows one building data entry as an upgrade row: its icon, name, the three costs and an effect
 * value. MakeCell must call NeedTextSetting first, because that step reads the current level from
 * UserTownData into _upgradeCnt, which NeedCheck and DescTextSetting then use. Costs are worked
 * out on a temporary Bldg copied from the data at that level, not on _bldg. NeedCheck records
 * affordability in _needCheck, and Buy applies the upgrade only when that flag is true.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameDataEditor;

public class UITownCell : MonoBehaviour
{
    public Bldg _bldg;
    public int _upgradeCnt;
    public GDEBldgData _upgradeData;

    public Button _btnBuy;
    //need text
    public Text _goldPrice;
    public Text _woodPrice;
    public Text _jewelPrice;
    public Text _txtNeedLevel;
    public Text _txtPercentVal;
    public Text _txtDesc;
    public GameObject _goldObj;
    public GameObject _woodObj;
    public GameObject _jewelObj;
    public GameObject _needGroupObj;
    public GameObject _needLevelObj;
    public GameObject _maxLaoutObj;
    
    /// <summary>
    /// True only when the last NeedCheck found gold, wood and jewels all sufficient.
    /// </summary>
    public bool _needCheck;

    public Text _txtName;
    public Text _txtUpCnt;
    public Image _imgIcon;
    public Image _imgLock;
    public Sprite _btnGray;
    public Sprite _btnGreen;

    public void MakeCell(GDEBldgData bldgData, Bldg bldg)
    {
        _bldg = bldg;
        _upgradeData = bldgData;

        //아이콘 셋팅
        if(Global._sprDic.ContainsKey("Icon_" + bldgData.IndexName))
        {
            _imgIcon.sprite = Global._sprDic["Icon_" + bldgData.IndexName];
            _imgIcon.color = Color.white;
        }
        else 
        {
            // Without an "Icon_" sprite for the entry, a darkened fallback board is shown instead.
            _imgIcon.sprite = Global._sprDic["popup_back_board2"];
            _imgIcon.color = new Color(0.3f, 0.3f, 0.3f, 1);
        }

        _txtName.text = Global.getText(bldgData.IndexName);
        NeedTextSetting();
        NeedCheck();
        DescTextSetting();

      
    }

    /// <summary>
    /// Picks the effect text by IndexName, using _upgradeCnt from the last NeedTextSetting. The
    /// first two manatree entries show a percentage in both the name and the value field.
    /// </summary>
    public void DescTextSetting()
    {
        _txtPercentVal.gameObject.SetActive(true);
        if (_upgradeData.IndexName == "bldg_manatree_01")//채광타워
        {
            _txtName.text = string.Format("{0} (+{1}%)", Global.getText(_upgradeData.IndexName), _upgradeCnt * _upgradeData.UpgradeVal);
            _txtPercentVal.text = string.Format("{0}%", _upgradeCnt * _upgradeData.UpgradeVal);
        }

        else if (_upgradeData.IndexName == "bldg_manatree_02")//제재소
        {
            _txtName.text = string.Format("{0} (+{1}%)", Global.getText(_upgradeData.IndexName), _upgradeCnt * _upgradeData.UpgradeVal);
            _txtPercentVal.text = string.Format("{0}%", _upgradeCnt * _upgradeData.UpgradeVal);
        }
        else if (_upgradeData.IndexName == "bldg_manatree_03")//보석
        {
            // Unlike the other two manatree entries, this one is a flat amount, not a percentage.
            // Example: count 2 and value 3 give "+6".
            _txtName.text = string.Format("{0} (+{1})", Global.getText(_upgradeData.IndexName), _upgradeCnt * _upgradeData.UpgradeVal);
            _txtPercentVal.text = string.Format("{0}", _upgradeCnt * _upgradeData.UpgradeVal);
        }
        else if (_upgradeData.IndexName == "bldg_lab_01")
        {
            _txtUpCnt.text = string.Format("{0}", _upgradeCnt);
            // Lab values are fractions scaled by 100; for example, level 3 with UpgradeVal 0.25
            // gives 3 × 25 = "75%".
            _txtPercentVal.text = string.Format("{0}%", _upgradeCnt * (_upgradeData.UpgradeVal * 100f));
        }
        else if (_upgradeData.IndexName == "bldg_lab_02")
        {
            _txtUpCnt.text = string.Format("{0}", _upgradeCnt);
            _txtPercentVal.text = string.Format("wave {0}%", _upgradeCnt * (_upgradeData.UpgradeVal * 100f));
        }
        else if (_upgradeData.IndexName == "bldg_lab_05")
        {
            _txtUpCnt.text = string.Format("{0}", _upgradeCnt);
            // Shows what remains after a per-level reduction; for example, level 2 with UpgradeVal
            // -0.25 gives 100 − 2 × 25 = "50%".
            _txtPercentVal.text = string.Format("{0} {1}%",Global.getText("UI_Town_Lab_Need"), 100f - _upgradeCnt * (Mathf.Abs(_upgradeData.UpgradeVal * 100f)));

        }
        else if (_upgradeData.IndexName == "bldg_lab_03")
        {
            _txtUpCnt.text = string.Format("{0}", _upgradeCnt);
            _txtPercentVal.text = string.Format("{0}%", _upgradeCnt * (Mathf.Abs(_upgradeData.UpgradeVal * 100f)));

        }
        else if (_upgradeData.IndexName == "bldg_lab_04")
        {
            _txtUpCnt.text = string.Format("{0}", _upgradeCnt);
            // Truncates the product to an integer wave count.
            _txtPercentVal.text = string.Format("wave {0}", (int)(_upgradeCnt * (_upgradeData.UpgradeVal)));

        }
        else if (_upgradeData.IndexName.Contains("bldg_forge_"))
        {
            // Contains matches any id with this prefix, and the value is taken for the next level
            // and truncated; for example, level 1 with UpgradeVal 0.25 gives (int)(2 × 25) =
            // "50%".
            _txtPercentVal.text = string.Format("{0}%", (int)((_upgradeCnt + 1) * (_upgradeData.UpgradeVal * 100f)));
        }
        else if (_upgradeData.IndexName.Contains("bldg_barrack_04") ||
            _upgradeData.IndexName.Contains("bldg_barrack_05") ||
            _upgradeData.IndexName.Contains("bldg_barrack_06") ||
            _upgradeData.IndexName.Contains("bldg_barrack_07"))
        {
            _txtPercentVal.text = string.Format("{0}%", (int)((_upgradeCnt + 1) * (_upgradeData.UpgradeVal * 100f)));
        }
        else
        {
            // Every other building hides the value field.
            _txtPercentVal.gameObject.SetActive(false);
        }
    }

    public void NeedTextSetting()
    {
        // Stores the current level for the later NeedCheck, DescTextSetting and Buy calls.
        _upgradeCnt = UserTownData.GetUpgradeCnt(_upgradeData.IndexName);

        List<GameObject> shownCostObjs = new List<GameObject>();

        Bldg bldg = new Bldg();
        bldg.CopyData(_upgradeData);
        bldg._upgradeCnt = _upgradeCnt;
        

        // A cost of zero or less hides its object and leaves it out of the width layout below.
        if (bldg.GetNeedGold() <= 0)
        {
            _goldObj.SetActive(false);
        }
        else 
        {
            _goldObj.SetActive(true);
            shownCostObjs.Add(_goldObj);

            _goldPrice.text = Util.GetThousandCommaText(bldg.GetNeedGold());
        }



        if (bldg.GetNeedWood() <= 0)
        {
            _woodObj.SetActive(false);
        }
        else
        {
            _woodObj.SetActive(true);
            shownCostObjs.Add(_woodObj);

            _woodPrice.text = Util.GetThousandCommaText(bldg.GetNeedWood());
        }

        if (bldg.GetNeedJewel() <= 0)
        {
            _jewelObj.SetActive(false);
        }
        else
        {
            _jewelObj.SetActive(true);
            shownCostObjs.Add(_jewelObj);

            _jewelPrice.text = Util.GetThousandCommaText(bldg.GetNeedJewel());
        }



        for (int i = 0; i < shownCostObjs.Count; i++)
        {
            //중앙정렬 3개 이하면 중앙정렬
            RectTransform rect = shownCostObjs[i].GetComponent<RectTransform>();
            // 3 / Count is integer division, so a single visible cost gets 3 and a width of 135,
            // while two or three costs get 1 and a width of 90. Count is never zero inside the
            // loop.
            rect.sizeDelta = new Vector2(90 * ((3 / shownCostObjs.Count >= 3) ? 1.5f : 1f), rect.sizeDelta.y);
        }




    }

    public void Buy()
    {
        //자원 확인
        if (_needCheck)
        {
            //빌딩 업그레이드 함
            Bldg bldg = new Bldg();
            bldg.CopyData(_upgradeData);
            bldg._upgradeCnt = _upgradeCnt;
            // Rebuilds the building at the stored level and hands it to UpdateUserData.
            bldg.UpdateUserData();
        }

    }

    public void NeedCheck()
    {
        _needCheck = true;
        Bldg bldg = new Bldg();
        bldg.CopyData(_upgradeData);
        bldg._upgradeCnt = _upgradeCnt;
        // Each sufficient resource turns its price white and each short one turns it red. All
        // three are checked even when a cost object is hidden.
        if (UserData._myRealGold >= bldg.GetNeedGold())
        {
            _goldPrice.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            _goldPrice.color = new Color(1f, 0f, 0f, 1f);
            _needCheck = false;
        }

        if (UserData._myWood >= bldg.GetNeedWood())
        {
            _woodPrice.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            _woodPrice.color = new Color(1f, 0f, 0f, 1f);
            _needCheck = false;
        }

        if (UserData._myJewel >= bldg.GetNeedJewel())
        {
            _jewelPrice.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            _jewelPrice.color = new Color(1f, 0f, 0f, 1f);
            _needCheck = false;
        }

        // The button's grey or green sprite reflects the same flag that Buy checks.
        if (_needCheck == false)
        {
            _btnBuy.GetComponent<Image>().sprite = _btnGray;
        }
        else
        {
            _btnBuy.GetComponent<Image>().sprite = _btnGreen;
        }
    }

}
