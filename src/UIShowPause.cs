/*
 * Pause menu in which each button in _myButtons calls btnClick, matched by GameObject name. Resume
 * calls the top bar's setGameStatus. Restart and Main Menu do the same, then take one from the
 * auto-balance play count, floored at 0, and load the Lobby scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShowPause : MonoBehaviour
{

    public Button[] _myButtons;

    void Awake()
    {
        if (this._myButtons != null)
        {
            foreach (Button myButton in _myButtons)
            {
                GameObject btnObj = myButton.gameObject;
                myButton.GetComponent<Button>().onClick.RemoveAllListeners();
                myButton.GetComponent<Button>().onClick.AddListener(() => { btnClick(btnObj); });
            }
        }
    }

    private void btnClick(GameObject inGo)
    {
        for (int i = 0; i < _myButtons.Length; i++)
        {
            if (inGo == _myButtons[i].gameObject)
            {
                if (inGo.name.Equals("ResumeButton"))
                {
                    GameSceneClass._gTopBarUiRoot.setGameStatus();
                    MGSound._instance.playEff("fx_click_02");
                    break;
                }

                // Both names lead to the Lobby. The play count drops by one, and 0 would become -1
                // and then be reset to 0.
                if (inGo.name.Equals("RestartButton") || inGo.name.Equals("MainMenuButton"))
                {
                    GameSceneClass._gTopBarUiRoot.setGameStatus();
                    UserData._myAutoBalData.playCount--;
                    if (UserData._myAutoBalData.playCount <= 0)
                    {
                        UserData._myAutoBalData.playCount = 0;
                    }
                    MGScene.instance.changeSceneWithLoading(eSceneName.Lobby);
                    MGSound._instance.playEff("fx_click_02");
                    break;
                }
            }
        }
    }
}
