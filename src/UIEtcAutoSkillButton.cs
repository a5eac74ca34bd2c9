/*
 * Works like the auto-battle button, but for the auto-skill flag, with a blue sprite for on. After
 * each redraw, both on enable and on toggle, it calls playAutoSkill on the shared AI object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UIEtcAutoSkillButton : MonoBehaviour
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
            setAutoSkillText();
            GameSceneClass._gMGAi.playAutoSkill();
        }
    }

    public void ToggleAutoSkill()
    {
        if(UserData._autoSkillOnOff == 0)
        {
            UserData._autoSkillOnOff = 1;
        }
        else
        {
            UserData._autoSkillOnOff = 0;
        }
        // Saved before playAutoSkill runs, so UserData and the stored value already agree when
        // that call is made.
        PlayerPrefEx.setInt("_autoSkillOnOff", UserData._autoSkillOnOff);
        setAutoSkillText();
        GameSceneClass._gMGAi.playAutoSkill();
    }

    void setAutoSkillText()
    {
        if(UserData._autoSkillOnOff == 1)
        {
            myImgObj.sprite = Global._sprDic["Btn_Blue"];
            iconImg.color = Color.white;
        }
        else
        {
            myImgObj.sprite = Global._sprDic["Btn_White"];
            iconImg.color = Color.gray;
        }
    }
}
