/*
 * Shows the player's nickname and four average enhancement levels, refreshed on every enable. Its
 * button opens the top bar's nickname-change popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupMyProfile : UIPopup
{
    public Text _nicknameText;
    public Text _totalEnhLvText;
    public Text _minionEnhLvText;
    public Text _heroEnhLvText;
    public Text _towerEnhLvText;
    public Button _changeNickBtn;

    public override void Awake()
    {
        if(_changeNickBtn != null)
        {
            // The listener is added without clearing first, which relies on Awake running only
            // once per object.
            _changeNickBtn.onClick.AddListener(OnClickChangeNick);
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        this._nicknameText.text = UserData._nickName;
        this._totalEnhLvText.text = UserData.GetUserAvgLv().ToString();
        this._minionEnhLvText.text = UserData.GetMinionEnhanceAvgLv().ToString();
        this._heroEnhLvText.text = UserData.GetHeroEnhanceAvgLv().ToString();
        this._towerEnhLvText.text = UserData.GetTowerEnhanceAvgLv().ToString();
    }

    private void OnClickChangeNick()
    {
        GameSceneClass._gTopBarUiRoot._changeNickPopupObj.SetActive(true);
    }
}
