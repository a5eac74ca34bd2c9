/*
 * Popup for the key item. It shows held and maximum keys, raises the key cap with enhance stones,
 * grants keys through a rewarded ad and links to the shop. Init redraws costs and button sprites
 * from the first row of itemEtcDts, and each action calls it again afterwards. Update calls
 * UpdateText every frame to mirror the key count and the item box board's timer text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIKeyPopup : UIPopup {

    public Sprite _sprOff;
    public Sprite _sprOn;
    public Button _btnEnhance, _btnAds, _btnShop;
    public Text _txtMyKey;
    public Text _txtTime;
    public Text _txtNeedStone;
    public Text _txtPlusKey;
    public Text _txtAdsBtn;
    public Text _txtEnhanceDesc;


    public override void Awake()
    {
        base.Awake();
        _btnEnhance.onClick.AddListener(() =>{
            OnClickMaxUpgrade();
        });

        _btnAds.onClick.AddListener(() => {
            OnClickAds();
        });

        _btnShop.onClick.AddListener(() => {
            OnClickKeyBuy();
        });
        GameSceneClass._gUIKeyPopup = this;
        // Persists across scene loads, so the registered instance stays valid.
        DontDestroyOnLoad(gameObject);
    }

    public void Init()
    {
        gameObject.SetActive(true);
        _txtPlusKey.text = string.Format("+{0}", DBLoader.itemEtcDts[0].KeyAdsPlusCnt);
        _txtAdsBtn.text = string.Format("({0}/{1})", UserData._keyAdsCnt, DBLoader.itemEtcDts[0].KeyAdsMaxCnt);
        // The next upgrade costs (current upgrade count + 1) × KeyNeedStone; e.g. count 2 at 100
        // per step gives 300.
        _txtNeedStone.text = Util.GetThousandCommaText((UserItemData._keyMaxUpgradeCnt + 1) * DBLoader.itemEtcDts[0].KeyNeedStone);
        _txtEnhanceDesc.text = string.Format(Global.getText("UI_Item_1"), DBLoader.itemEtcDts[0].KeyUpMaxCnt);

        // The enhance button is off when the cap is fully upgraded or stones fall short of that
        // cost.
        if(UserItemData._keyMaxUpgradeCnt >= DBLoader.itemEtcDts[0].KeyMaxCnt || UserData._myRealEnhanceStone < (UserItemData._keyMaxUpgradeCnt + 1) * DBLoader.itemEtcDts[0].KeyNeedStone)
        {
            _btnEnhance.image.sprite = _sprOff;
        }
        else
        {
            _btnEnhance.image.sprite = _sprOn;
        }

        if(UserItemData._keyMaxUpgradeCnt >= DBLoader.itemEtcDts[0].KeyMaxCnt)
        {
            _txtEnhanceDesc.text = Global.getText("UI_Item_37");
            _txtNeedStone.text = "MAX";
        }

        // The ad button switches off once the ad count reaches KeyAdsMaxCnt.
        if(UserData._keyAdsCnt >= DBLoader.itemEtcDts[0].KeyAdsMaxCnt)
        {
            _btnAds.image.sprite = _sprOff;
        }
    }

    public void UpdateText()
    {
        _txtMyKey.text = string.Format("({0}/{1})",UserItemData._keyCnt, UserItemData.GetKeyMaxCnt());
        // The timer text is copied only when the item box board exists.
        if (GameSceneClass._gUIItemBoxBoard != null)
        {
            _txtTime.text = GameSceneClass._gUIItemBoxBoard._txtKeyTime.text;
        }
    }

    public void OnClickMaxUpgrade()
    {
        MGSound._instance.playEff("fx_click_02");
        // Checks against (count + 1) × KeyNeedStone. After the increment, the deduction of count ×
        // KeyNeedStone is the same amount, e.g. going from 2 to 3 at 100 spends 300.
        if (UserData._myRealEnhanceStone >= (UserItemData._keyMaxUpgradeCnt + 1) * DBLoader.itemEtcDts[0].KeyNeedStone)
        {
            // The off sprite set by Init also blocks upgrades at the cap.
            if (_btnEnhance.image.sprite == _sprOff)
            {
                return;
            }
            UserItemData._keyMaxUpgradeCnt++;
            UserItemData.SaveData();

            GameSceneClass._gUIItemBoxBoard.UpdateKey();
            GameSceneClass._gUiCurrency.UpdateEnhanceStone(-(UserItemData._keyMaxUpgradeCnt * DBLoader.itemEtcDts[0].KeyNeedStone), true);
            Init();
        }
    }

    public void OnClickAds()
    {
        if (UserData._keyAdsCnt >= DBLoader.itemEtcDts[0].KeyAdsMaxCnt)
        {
            return;
        }

        // The ad manager is handed CompleteRewardAD as the reward callback.
        AdNetworkManager.instance.ShowRewardAd("Key", DBLoader.itemEtcDts[0].KeyAdsPlusCnt, CompleteRewardAD);
    }

    /// <summary>
    /// 광고 이후 호출
    /// </summary>
    public void CompleteRewardAD()
    {
        MGSound._instance.playEff("00_gt_sfx_item_key_get");
        // Adds KeyAdsPlusCnt keys and refreshes item box cells, then counts the ad toward the cap
        // and saves before redrawing.
        GameSceneClass._gUIItemBoxBoard.AddKey(DBLoader.itemEtcDts[0].KeyAdsPlusCnt);
        GameSceneClass._gUIItemBoxBoard.UpdateCell();
        UserData._keyAdsCnt++;
        UserData.SaveAllData();
        Init();
    }

    public void OnClickKeyBuy()
    {
        MGSound._instance.playEff("fx_click_02");
        // Opens shop tab 2 and closes this popup.
        GameSceneClass._gTopBarUiRoot.OnClickShop(2);
        OnClose();
    }

    public void OnClickSound()
    {
        MGSound._instance.playEff("fx_click_02");
    }

    /// <summary>
    /// Runs every frame while the popup is active.
    /// </summary>
    private void Update()
    {
        UpdateText();
    }
}
