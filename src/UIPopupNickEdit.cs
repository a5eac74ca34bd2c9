/*
 * Nickname change popup. OnEnable resets it to an empty, editable field. Confirming sends the name
 * to the server and locks the form until the reply. The reply either brings back the field with a
 * warning or stores the new name and updates the labels that show it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupNickEdit : UIPopup
{
    public InputField _ifNick;
    public Button _btnConfirm;
    public GameObject _warningTextObj;
    public GameObject _loadingObj;
    
    public override void Awake()
    {
        if(_btnConfirm != null)
        {
            _btnConfirm.onClick.AddListener(OnClickConfirm);
        }
    }
        
    public override void OnEnable()
    {
        base.OnEnable();
        this._ifNick.text = string.Empty;
        this._ifNick.gameObject.SetActive(true);
        this._warningTextObj.SetActive(false);
        this._loadingObj.SetActive(false);
        this._btnConfirm.interactable = true;
    }

    private void OnClickConfirm()
    {
        // An empty field is ignored and no request is sent.
        if (this._ifNick.text.Length != 0)
        {
            this._btnConfirm.interactable = false;
            this._loadingObj.SetActive(true);
            this._ifNick.gameObject.SetActive(false);
            this._warningTextObj.SetActive(false);
            GameSceneClass._gNetworkManager.Protocol_check_nickname_Req(this._ifNick.text, (string changedNick) =>
            {
                this._loadingObj.SetActive(false);
                // An empty reply is treated as a rejection, and the input field reappears with the
                // warning.
                if (changedNick.Equals(string.Empty))
                {
                    this._ifNick.gameObject.SetActive(true);
                    this._warningTextObj.SetActive(true);
                }
                else
                {
                    // The accepted name is stored in UserData and PlayerPrefEx, the popup closes,
                    // and the name is copied straight into the profile popup and currency bar
                    // labels.
                    UserData._nickName = changedNick;
                    PlayerPrefEx.setString("_nickName", UserData._nickName);
                    base.OnClose();
                    GameSceneClass._gTopBarUiRoot._profilePopupObj._nicknameText.text = changedNick;
                    GameSceneClass._gUiCurrency._nickNameText.text = changedNick;
                }

                // The button is re-enabled on both outcomes.
                this._btnConfirm.interactable = true;
            });
        }
    }
}
