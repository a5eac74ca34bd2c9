/*
 * Options popup. On open it reflects the saved music and sound-effect switches by showing an off
 * marker image, prints the game version and lifts the top bar above the popup. Every button in
 * _myButtons routes to btnClick, which acts by the pressed button's GameObject name. The actions
 * toggle and save the switches with PlayerPrefEx, open the rate, notice, community or mail
 * screens, or close the popup.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIShowOption : UIPopup
{

    public GameObject _bgmImg;
    public GameObject effImg;

    private StringBuilder _mySb;
    private StringBuilder _sb;

    public Button[] _myButtons;
    public Text _GameVersionText; //게임 버전

    public override void Awake()
    {
        base.Awake();

        this._sb = new StringBuilder();
        this._mySb = new StringBuilder();

        if (this._myButtons != null)
        {
            // Each lambda captures its own btnObj, so the handler knows which button fired;
            // clearing listeners first avoids duplicates.
            foreach (Button myButton in _myButtons)
            {
                GameObject btnObj = myButton.gameObject;
                myButton.GetComponent<Button>().onClick.RemoveAllListeners();
                myButton.GetComponent<Button>().onClick.AddListener(() => { btnClick(btnObj); });
            }
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // A value of 1 means on; the marker image is shown only when the setting is off.
        if (Environments._bgmOn == 1)
        {
            _bgmImg.SetActive(false);
        }
        else
        {
            _bgmImg.SetActive(true);
        }

        if (Environments._effOn == 1)
        {
            effImg.SetActive(false);
        }
        else
        {
            effImg.SetActive(true);
        }

        this._GameVersionText.text = "ver. " + DBLoader.gameVersionDts[0].GameVer;

        // Moves the top bar to the last sibling so it draws over this popup.
        GameSceneClass._gTopBarUiRoot.transform.SetAsLastSibling();
    }

    private void btnClick(GameObject inGo)
    {
        // The loop only confirms the object is one of _myButtons. Each matched name breaks out
        // after acting, and names not listed do nothing.
        for (int i = 0; i < _myButtons.Length; i++)
        {
            if (inGo == _myButtons[i].gameObject)
            {
                if (inGo.name.Equals("BgmButton"))
                {
                    if (Environments._bgmOn == 1)
                    {
                        Environments._bgmOn = 0;
                        _bgmImg.SetActive(true);

                        MGSound.instance.stopBgm();

                    }
                    else
                    {
                        Environments._bgmOn = 1;
                        _bgmImg.SetActive(false);

                        // Turning music back on restarts the track for the current scene: battle
                        // music in the Game scene, lobby music elsewhere.
                        if (MGScene.instance._curScene.Equals(eSceneName.Game))
                        {
                            MGSound.instance.playBgm("BGM_Battle");
                        }
                        else
                        {
                            MGSound.instance.playBgm("BGM_Lobby");
                        }

                    }

                    PlayerPrefEx.setInt("BgmOn", Environments._bgmOn);
                    break;
                }

                if (inGo.name.Equals("EffButton"))
                {
                    if (Environments._effOn == 1)
                    {
                        Environments._effOn = 0;
                        effImg.SetActive(true);

                    }
                    else
                    {
                        Environments._effOn = 1;
                        effImg.SetActive(false);

                        // A sample effect plays only when effects are switched on, after _effOn is
                        // already 1.
                        MGSound.instance.playEff("effect_etc_summon");
                    }

                    PlayerPrefEx.setInt("EffOn", Environments._effOn);
                    break;
                }

                if (inGo.name.Equals("RateusButton"))
                {
                    GameSceneClass._gTopBarUiRoot._rateUsPopupObj.SetActive(true);
                    break;
                }

                if (inGo.name.Equals("NoticeButton"))
                {
                    GameSceneClass._gUIServerNotiPopup.Init(true);
                    break;
                }

                if (inGo.name.Equals("CafeButton"))
                {
                    // Opening the outside page or mail hides this popup directly instead of
                    // calling OnClose.
                    Application.OpenURL("https://support.example/hc/en-us/community/topics");
                    this.gameObject.SetActive(false);
                    break;
                }

                if (inGo.name.Equals("QuestionButton"))
                {
                    Util.SendMailEvent(false);
                    this.gameObject.SetActive(false);
                    break;
                }

                if (inGo.name.Equals("ButtonClose"))
                {
                    this.OnClose();
                    break;
                }
            }
        }
    }
}
