/*
 * Displays one shop item and handles buying it. DrawCell stores the GDEShopData and records base
 * positions on the first draw. It then fills title, price, description and icons by the item's
 * Type (ADVS ad or INAPP), TapKind (BATTLE or KEY) and name prefix, and ends with CheckPurchased
 * marking owned permanent unlocks. Buying an ad item shows a rewarded ad while fewer than 10 views
 * are stored under the item's Index in PlayerPrefEx, and AdReward grants the reward by name prefix
 * and counts the view. Any other item opens the shop popup with this cell.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopBaseCell : MonoBehaviour {
    public Image _imgIcon;
    public Text _TitleText;
    public Text _btnPriceText;
    public Text _txtDesc;
    public Text _txtAdCnt;
    public Text _txtSale;
    public Button _btnBuy;
    public GameObject _btnIcon;
    public GameObject _goPurchased; // 구입 상태 표시용
    public GameObject _imgBldg; // 건물 구강의 재료 표시용
    public GameObject _imgWork; // 업무 단축의 재료 표시용
    public GameObject _imgSale; // 세일 스퀘어 ui 표시용
    
    /// <summary>
    /// Item from the last draw. CheckPurchased, OnClickBuyBtn and AdReward read it, so DrawCell
    /// must run first.
    /// </summary>
    public GameDataEditor.GDEShopData _shopData;
    public GameObject[] _imgKeyList;
    Vector2[] _basePos; // icon, price and description positions before the first draw

    void TextSetting(GameDataEditor.GDEShopData shopData)
    {
        // Ad speed items use the Icon_ShopSpeed2 sprite, and every other speed item uses
        // Icon_ShopSpeed3.
        if (shopData.Name.Contains("speed_"))
        {
            if (shopData.Type == "ADVS")
            {
                _imgIcon.sprite = Global._sprDic["Icon_ShopSpeed2"];
            }
            else
            {
                _imgIcon.sprite = Global._sprDic["Icon_ShopSpeed3"];
            }
        }
        else if (shopData.Name.Contains("mana_"))
        {
            _imgIcon.sprite = Global._sprDic["Icon_ShopAutoMana"];
            // Mana and sale cells shift their element down from its place before the first draw, so
            // a redraw does not move it further.
            _imgIcon.transform.localPosition = _basePos[0] + Vector2.down * 10;
            _imgIcon.transform.GetChild(0).gameObject.SetActive(true);
        }

        // For items that are not buildings, a BasicVal[0] of −1 selects Text02. Any other value
        // fills {0} of Text03.
        if (!shopData.Name.Contains("bldg_") && shopData.BasicVal[0] == -1)
        {
            _txtDesc.text = Global.getText("UI_Shop_Cell_Text02");
        }
        else if (!shopData.Name.Contains("bldg_"))
        {
            _txtDesc.text = string.Format(Global.getText("UI_Shop_Cell_Text03"), shopData.BasicVal[0]);
        }

 
    }

    public void DrawCell(GameDataEditor.GDEShopData shopData)
    {
        _shopData = shopData;

        // Filled only on the first draw, so every later offset is measured from the prefab layout.
        if (_basePos == null)
            _basePos = new Vector2[] { _imgIcon.transform.localPosition, _btnPriceText.transform.localPosition, _txtDesc.transform.localPosition };

        // Replaces the listener of an earlier draw, so a cell drawn twice still handles each click once.
        _btnBuy.onClick.RemoveAllListeners();
        _btnBuy.onClick.AddListener(() => { OnClickBuyBtn(); });

        print("상품테이블 아이디  : " + string.Format("UI_ShopItemName_{0}", shopData.Name));

        _TitleText.text = Global.getText(string.Format("UI_ShopItemName_{0}", shopData.Name));

        print("상품명 : " + _TitleText.text);

        // A SalePrice of 0 hides the sale text and image. Any other value shows the sale image and
        // puts the price 10 units below its base.
        if (_shopData.SalePrice == 0)
        {
            _txtSale.gameObject.SetActive(false);
            _imgSale.SetActive(false);
        }
        else
        {
            _imgSale.SetActive(true);
            _btnPriceText.transform.localPosition = _basePos[1] + Vector2.down * 10;
        }

        _txtSale.text = string.Format("${0}", _shopData.SalePrice);
        // The item name is the fallback description, which the branches below may overwrite.
        _txtDesc.text = shopData.Name.ToString();
        if (shopData.Type == "ADVS")
        {
            _btnIcon.SetActive(true);
            _btnPriceText.gameObject.SetActive(false);
            // Ad views are counted per item Index under the key "_{Index}_AdCount".
            int cnt = PlayerPrefEx.getInt(string.Format("_{0}_AdCount", _shopData.Index));
            _txtAdCnt.text = string.Format("({0}/10)", cnt);
        }
        else if (shopData.Type == "INAPP")
        {
            _btnPriceText.text = string.Format("${0}", shopData.Price);
            _txtAdCnt.gameObject.SetActive(false);
        }
        // The description always sits 7 units below its base position.
        _txtDesc.transform.localPosition = _basePos[2] + Vector2.down * 7f;

        // BATTLE items split into work, building and other items, and only the others go through
        // TextSetting.
        if (shopData.TapKind == "BATTLE")
        {
            if (shopData.Name.Contains("work_"))
            {
               
                
                _TitleText.text = Global.getText(string.Format("{0}_title", shopData.Name));
                // {0} of the work description receives BasicVal[0] as formatted by
                // Util.GetReplaceTime.
                _txtDesc.text = string.Format(Global.getText(string.Format("{0}_desc", shopData.Name)),Util.GetReplaceTime(_shopData.BasicVal[0]));
                _imgIcon.gameObject.SetActive(false);
                _imgWork.SetActive(true);
            }
            else if(shopData.Name.Contains("bldg_"))
            {
                
                _imgIcon.sprite = Global._sprDic["Icon2_Build"];
                _imgIcon.gameObject.SetActive(false);
                _imgBldg.SetActive(true);
                _txtDesc.text = Global.getText(string.Format("{0}_desc", shopData.Name));
                _TitleText.text = Global.getText(string.Format("{0}_title", shopData.Name));
            }
            else
            {
                TextSetting(shopData);
            }
        }
        else if(shopData.Name.Contains("res_"))
        {
            _imgIcon.sprite = Global._sprDic["Icon_ShopWoodJewel"];
            _imgIcon.SetNativeSize();
            _txtDesc.text = string.Format(Global.getText("UI_Shop_Cell_Text01"), shopData.BasicVal[0]);
        }
        else if (shopData.Name.Contains("gold_"))
        {
            _imgIcon.sprite = Global._sprDic["Item_Coin"];

            int id = 0;

            if(shopData.Name.Equals("gold_1"))
            {
                id = UserData._myWaveData.idx;
            }
            else
            {
                id = UserData._myWaveData._myBestWaveIdx;
            }
            // Gold reward is GoldFirst + wave × GoldIncrease (the current wave for gold_1, else the
            // best), times BasicVal[0], e.g. (100 + 30 × 5) × 2 = 500.
            var gold = DBLoader.rewardDts[0].GoldFirst + (id * DBLoader.rewardDts[0].GoldIncrease);
            _txtDesc.text = Util.GetThousandCommaText((gold * _shopData.BasicVal[0]));
        }

        // KEY items override title and description. key_3 shows the second key image, and every
        // other key item shows the first.
        if (shopData.TapKind == "KEY")
        {
            _TitleText.text = Global.getText("key_1_title");
            _txtDesc.text = string.Format(Global.getText("key_1_desc"), _shopData.BasicVal[0]);

            _imgKeyList[0].SetActive(shopData.Name != "key_3");
            _imgKeyList[1].SetActive(shopData.Name == "key_3");
        }

        CheckPurchased();
    }

    public void CheckPurchased()
    {
        // Each of the three permanent unlocks whose flag is 1 marks its matching items purchased
        // and hides their ad count.
        if (UserData._autoManaInfinite == 1 && _shopData.Name.Contains("mana_"))
        {
            _goPurchased.SetActive(true);
            _txtAdCnt.gameObject.SetActive(false);
        }
        if (UserData._speedInfinite == 1 && _shopData.Name.Contains("speed_"))
        {
            _goPurchased.SetActive(true);
            _txtAdCnt.gameObject.SetActive(false);
        }
        if (UserData._buildInstantly == 1 && _shopData.Name.Contains("bldg_"))
        {
            _goPurchased.SetActive(true);
            _txtAdCnt.gameObject.SetActive(false);
        }
    }

    public void OnClickBuyBtn()
    {
        MGSound._instance.playEff("fx_click_02");

        if (_shopData.Type == "ADVS")
        {
            // 광고를 보여준다.
            int cnt = PlayerPrefEx.getInt(string.Format("_{0}_AdCount", _shopData.Index));

            // At 10 or more views, the click only plays the sound.
            if (cnt < 10)
            {
                // 광고가 일반 광고나, 보상형 광고나 성공했다고 가정을 하고, 광고 성공시 AdReward를 호출한다.

                AdNetworkManager.instance.ShowRewardAd(_shopData.Name, _shopData.BasicVal[0], AdReward);
            }
        }
        else
        {
            // Items that are not ads open the shop popup, which draws from this cell.
            GameSceneClass._gLobbyUiRoot._shopPopupObj.DrawUI(this);
        }
    }

    public void AdReward()
    {
        if (_shopData.Name.Contains("res_"))
        {
            // res_ items grant the same amount of wood and jewels.
            GameSceneClass._gUiCurrency.UpdateWood(_shopData.BasicVal[0], true);
            GameSceneClass._gUiCurrency.UpdateJewel(_shopData.BasicVal[0], true);
        }
        if (_shopData.Name.Contains("speed_"))
        {
            UserData.UpdateSpeed2(_shopData.BasicVal[0]);
        }
        if (_shopData.Name.Contains("mana_"))
        {
            UserData.UpdateMana(_shopData.BasicVal[0]);
        }

        if (_shopData.Name.Contains("gold_"))
        {
            // Uses the same formula and wave as DrawCell so the granted amount matches the shown one.
            int id = _shopData.Name.Equals("gold_1") ? UserData._myWaveData.idx : UserData._myWaveData._myBestWaveIdx;
            var gold = DBLoader.rewardDts[0].GoldFirst + (id * DBLoader.rewardDts[0].GoldIncrease);
            GameSceneClass._gUiCurrency.UpdateGold((gold * _shopData.BasicVal[0]), true);
        }

        // The count is raised after the reward is granted, and the label shows the new value, so a
        // count of 3 becomes "(4/10)".
        int cnt = PlayerPrefEx.getInt(string.Format("_{0}_AdCount", _shopData.Index));
        PlayerPrefEx.setInt(string.Format("_{0}_AdCount", _shopData.Index), cnt + 1);

        _txtAdCnt.text = string.Format("({0}/10)", cnt + 1);
    }
}
