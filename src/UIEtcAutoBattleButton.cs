/*
 * Toggles a saved auto-battle flag and shows it on the button. Awake caches the button's own
 * Image, which setAutoBattleText swaps between an orange and a white sprite. The flag lives in
 * UserData and is written to PlayerPrefEx on every toggle, so each enable redraws from the stored
 * value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UIEtcAutoBattleButton : MonoBehaviour
{
    public Text textUi;
    
    StringBuilder _mySb;
    Image myImgObj;

    public Image iconImg;

    void Awake()
    {
        _mySb = new StringBuilder();

        myImgObj = this.gameObject.GetComponent<Image>();
    }

    void OnEnable()
    {
        if (gameObject.activeInHierarchy)
        {
            setAutoBattleText();
        }
    }

    public void ToggleAutoBattle()
    {
        // Only 0 turns the flag on; any other value, not just 1, turns it off.
        if(UserData._autoBattleOnOff == 0)
        {
            UserData._autoBattleOnOff = 1;
        }
        else
        {
            UserData._autoBattleOnOff = 0;
        }
        PlayerPrefEx.setInt("_autoBattleOnOff", UserData._autoBattleOnOff);
        setAutoBattleText();
    }

    void setAutoBattleText()
    {
        if(UserData._autoBattleOnOff == 1)
        {
            myImgObj.sprite = Global._sprDic["Btn_Orange"];
            iconImg.color = Color.white;
        }
        else
        {
            myImgObj.sprite = Global._sprDic["Btn_White"];
            iconImg.color = Color.gray;
        }
    }
}
