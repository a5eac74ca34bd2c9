/*
 * Purchase confirmation popup for shop items. DrawUI copies a shop cell's data, description and
 * price, and chooses an icon from substrings of the product name. The buy button passes the
 * product name to MGPurchaser. OnPurchaseSuccess handles the completed purchase: on Android it
 * first sends the receipt's json and signature to the game server and grants the reward only if
 * the server confirms, while on other platforms it grants at once. PurchasedProductReward applies
 * currency, boosts, keys or package contents by product id and saves them. The Android path
 * reports _shopData.Price, which DrawUI sets, so DrawUI must run before a purchase completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Facebook.Unity;
using UnityEngine.Purchasing;
using GameDataEditor;
using UnityEngine.Events;
using JsonFx.Json;
using System.Collections.Generic;

public class UIPopupShop : UIPopup
{
    /// <summary>
    /// Order matters: each value's integer index selects the _iconObjs entry at the same index.
    /// </summary>
    public enum eShopPopup
    {
        Gold, Res, Speed2, Speed3, Mana, Work1, Work2, Bldg, Key, Keys
    }

    public Button _btnBuy;
    public GDEShopData _shopData;
    public Text _txtDesc;
    public Text _txtPrice;
    public GameObject[] _iconObjs;
    public eShopPopup _iconType = eShopPopup.Gold;

    public override void Awake()
    {
        _btnBuy.onClick.AddListener(() => { OnClickBuyBtn(); });
    }

    public void DrawUI(UIShopBaseCell cell)
    {
        _shopData = cell._shopData;

        gameObject.SetActive(true);

        _txtDesc.text = cell._txtDesc.text;
        _txtPrice.text = cell._btnPriceText.text;
        // These checks are not exclusive, so a later match overwrites an earlier one; "key_3"
        // matches "key_" and then "key_3", and ends on Keys.
        if (cell._shopData.Name.Contains("gold_") == true)
        {
            UpdateIcon(eShopPopup.Gold);
        }
        if (cell._shopData.Name.Contains("res_") == true)
        {
            UpdateIcon(eShopPopup.Res);
        }
        if (cell._shopData.Name.Contains("speed_") == true)
        {
            // A speed product of Type "ADVS" gets the Speed2 icon; any other type gets Speed3.
            if(cell._shopData.Type == "ADVS")
            {
                UpdateIcon(eShopPopup.Speed2);
            }
            else
            {
                UpdateIcon(eShopPopup.Speed3);
            }
        }
        if (cell._shopData.Name.Contains("mana_") == true)
        {
            UpdateIcon(eShopPopup.Mana);
        }
        if (cell._shopData.Name.Contains("work_1") == true)
        {
            UpdateIcon(eShopPopup.Work1);
        }
        if (cell._shopData.Name.Contains("work_2") == true)
        {
            UpdateIcon(eShopPopup.Work2);
        }
        if (cell._shopData.Name.Contains("bldg_1") == true)
        {
            UpdateIcon(eShopPopup.Bldg);
        }
        if (cell._shopData.Name.Contains("key_") == true)
        {
            UpdateIcon(eShopPopup.Key);
        }
        if (cell._shopData.Name.Contains("key_3") == true)
        {
            UpdateIcon(eShopPopup.Keys);
        }
    }

    void OnClickBuyBtn()
    {
        MGSound._instance.playEff("fx_click_02");
        MGPurchaser.instance.BuyProduct(_shopData.Name);
    }

 
    public void OnClickClose()
    {
        MGSound._instance.playEff("fx_click_02");
        OnClose();
    }

    /// <summary>
    /// Activates only the icon whose array index equals the enum value, e.g. Mana (4) shows
    /// _iconObjs[4]; entries beyond the enum range are always hidden.
    /// </summary>
    void UpdateIcon(eShopPopup type)
    {
        _iconType = type;
        for (int i = 0; i < _iconObjs.Length; i++)
        {
            _iconObjs[i].SetActive((int)type == i);
        }
    }

    /// <summary>
    /// Grants the reward for one product id, with amounts taken from that product's BasicVal;
    /// unknown ids do nothing.
    /// </summary>
    void PurchasedProductReward(string goodsId)
    {
        switch (goodsId)
        {
            //골드는 (기본+최고웨이브*증가량)*배율
            case "gold_2":
            case "gold_3":
            case "gold_4":

                // Gold scales with the best wave, e.g. GoldFirst 100 + best wave 20 × GoldIncrease
                // 10 = 300, then times BasicVal[0] 5 gives 1500.
                double goldIdxVal = DBLoader.rewardDts[0].GoldFirst + (UserData._myWaveData._myBestWaveIdx * DBLoader.rewardDts[0].GoldIncrease);

                GameSceneClass._gUiCurrency.UpdateGold((double)(goldIdxVal * DBLoader.GetShopData(goodsId).BasicVal[0]), true);

                break;

            //보석이랑 목재는 배율만큼 지급
            case "res_2":
            case "res_3":
            case "res_4":
                // The same BasicVal[0] amount is given as both wood and jewel.
                GameSceneClass._gUiCurrency.UpdateWood((int)DBLoader.GetShopData(goodsId).BasicVal[0], true, true);
                GameSceneClass._gUiCurrency.UpdateJewel((int)DBLoader.GetShopData(goodsId).BasicVal[0], true, true);
                break;

            //건설속도업
            case "work_1":
            case "work_2":
                // Worker speed is added on each purchase, not set, so repeated purchases stack.
                UserData._workerSpeed += (int)DBLoader.GetShopData(goodsId).BasicVal[0];
                PlayerPrefEx.setInt("_workerSpeed", UserData._workerSpeed);

                GameSceneClass._gTownUiRoot.SetWorkerSpeedX2();

                //일꾼 UI 처리
                GameSceneClass._gTownSubUi.UpdateWorkerTime();

                print(UserData._workerSpeed);
                print("일꾼 속도 증가 구매");
                break;

            //즉시건설
            case "bldg_1":
                // The flag is set to 1 whatever it was before; the UIShopBoard on lobby board 3
                // then re-checks its cells and packages so the shop reflects the change.
                UserData._buildInstantly = 1;
                PlayerPrefEx.setInt("_buildInstantly", 1);

                GameSceneClass._gLobbyUiRoot._lobbyBoards[3].GetComponent<UIShopBoard>().BattleCellCheck();
                //즉시건설 UI처리
                GameSceneClass._gTownSubUi.UpdateBldgIcon();
                //패키지 처리
                GameSceneClass._gLobbyUiRoot._lobbyBoards[3].GetComponent<UIShopBoard>().PackageCheck();

                print("건물시간 없이 바로건설");
                break;


            //배틀스피드
            case "speed_2":
                // Adds a fixed count taken from BasicVal[0]; speed_3 below unlocks the unlimited
                // form instead.
                UserData.UpdateSpeed3((int)DBLoader.GetShopData(goodsId).BasicVal[0]);
                print("스피드 250개");
                break;
            case "speed_3":
                //무제한
                UserData.BuySpeed();
                GameSceneClass._gLobbyUiRoot._lobbyBoards[3].GetComponent<UIShopBoard>().BattleCellCheck();
                //패키지 처리
                GameSceneClass._gLobbyUiRoot._lobbyBoards[3].GetComponent<UIShopBoard>().PackageCheck();
                print("스피드 무제한");
                break;

            //배틀마나
            case "mana_2":
                UserData.UpdateMana((int)DBLoader.GetShopData(goodsId).BasicVal[0]);
                print("마나 250개");
                break;

            // Unlimited mana, followed by the same shop board refresh as speed_3.
            case "mana_3":
                //무제한
                UserData.BuyAutoMana();
                GameSceneClass._gLobbyUiRoot._lobbyBoards[3].GetComponent<UIShopBoard>().BattleCellCheck();
                //패키지 처리
                GameSceneClass._gLobbyUiRoot._lobbyBoards[3].GetComponent<UIShopBoard>().PackageCheck();

                print("마나 무제한");
                break;

            //핵심패키지
            case "set_1":
            case "set_2":
            case "set_3":
            case "set_4":
                // Each BasicVal entry is an integer shop-data index; its product name is looked up
                // and rewarded through this same method, so a package grants the sum of its parts.
                for (int SetVal = 0; SetVal < DBLoader.GetShopData(goodsId).BasicVal.Count; SetVal++)
                {
                    PurchasedProductReward(DBLoader.GetShopData((int)DBLoader.GetShopData(goodsId).BasicVal[SetVal]).Name);
                    print(DBLoader.GetShopData((int)DBLoader.GetShopData(goodsId).BasicVal[SetVal]).Name);
                }
                //패키지 버튼 visible
                if (goodsId == "set_1")
                {
                    UserData._set1BuyCheck = 1;
                    PlayerPrefEx.setInt("_set1BuyCheck", 1);
                }
                if (goodsId == "set_2")
                {
                    UserData._set2BuyCheck = 1;
                    PlayerPrefEx.setInt("_set2BuyCheck", 1);
                }
                if (goodsId == "set_3")
                {
                    UserData._set3BuyCheck = 1;
                    PlayerPrefEx.setInt("_set3BuyCheck", 1);
                }

                //패키지 처리
                GameSceneClass._gLobbyUiRoot._lobbyBoards[3].GetComponent<UIShopBoard>().PackageCheck();

                print("패키지");
                break;

            //열쇠
            case "key_1":
            case "key_2":
            case "key_3":
                // Keys are added and then saved through UserItemData.SaveData.
                UserItemData._keyCnt += (int)DBLoader.GetShopData(goodsId).BasicVal[0];
                UserItemData.SaveData();
                break;

            default:
                break;
        }
    }

    //////////////////////// 구매 성공시! //////////////////////// 
    public void OnPurchaseSuccess(PurchaseEventArgs e = null)
     {
        print("$$$$$$$ 구매 성공 $$$$$$$$");

        string goodsId = e.purchasedProduct.definition.id;

        if (Application.platform == RuntimePlatform.Android)
        {
            // The receipt is JSON whose Payload field is itself a JSON string holding json and
            // signature; both go to the server with _shopData.Price and quantity 1.
            var json_string = (Dictionary<string, object>)JsonReader.Deserialize(e.purchasedProduct.receipt);
            var PayLoad = (Dictionary<string, object>)JsonReader.Deserialize((string)json_string["Payload"]);
            string json = (string)PayLoad["json"];
            string sig = (string)PayLoad["signature"];

            GameSceneClass._gNetworkManager.Protocol_game_buy_product_Req(_shopData.Price, 1, sig, json, (bool bSuccess) =>
            {
                // The reward is granted only when the server confirms; on failure the popup closes
                // with nothing granted.
                if (bSuccess == true)
                {
                    PurchasedProductReward(goodsId);

                    gameObject.SetActive(false);

                    GameSceneClass._gLobbyUiRoot._purchasedPopupObj.DrawUI(this);

                    // _payCount is set to 1 rather than incremented, marking that at least one
                    // verified purchase happened; only this path sets it.
                    UserData._payCount = 1;

                    PlayerPrefEx.setInt("_payCount", UserData._payCount);
                }
                else
                {
                    print("아이템 구매 자사 서버 검증 실패");

                    gameObject.SetActive(false);
                }
            });
        }
        else
        {
            // Non-Android platforms grant the reward with no server check.
            PurchasedProductReward(goodsId);

            gameObject.SetActive(false);

            GameSceneClass._gLobbyUiRoot._purchasedPopupObj.DrawUI(this);
        }

        // The analytics purchase event is sent on Android and iPhone whether or not server
        // verification succeeds.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            Dictionary<string, string> arn = new Dictionary<string, string>();
            arn.Add("af_revenue", e.purchasedProduct.metadata.localizedPrice.ToString());
            arn.Add("af_currency", e.purchasedProduct.metadata.isoCurrencyCode);
            arn.Add("af_quantity", "1");
            arn.Add("af_content_id", e.purchasedProduct.definition.id); // Product ID
            arn.Add("af_content_type", e.purchasedProduct.definition.storeSpecificId); // Store-specific product ID
            arn.Add("af_receipt_id", e.purchasedProduct.receipt); // Receipt
            AppsFlyerManager.trackEventLog("af_purchase", arn);
        }
    }

}
