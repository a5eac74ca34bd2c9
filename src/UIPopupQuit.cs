/*
 * Quit confirmation that moves itself to the top of its siblings when enabled. Its buttons are
 * told apart by GameObject name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPopupQuit : UnityEngine.MonoBehaviour
{
    public Button[] _myButtons;

    private void Awake()
    {
        if (_myButtons != null)
        {
            foreach (Button btn in _myButtons)
            {
                GameObject btnObj = btn.gameObject;
                btn.GetComponent<Button>().onClick.RemoveAllListeners();
                btn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    btnClick(btnObj);
                });
            }
        }
    }

    private void OnEnable()
    {
        this.transform.SetAsLastSibling();
    }

    private void btnClick(GameObject inGo)
    {
        for (int i = 0; i < _myButtons.Length; i++)
        {
            if (inGo == _myButtons[i].gameObject)
            {
                if (inGo.name.Equals("YesButton"))
                {
                    // The exit time is saved as Unix time before Application.Quit, which has no
                    // effect inside the editor.
                    UserTownData.SetOutTime(Util.GetUnixTime());
                    Application.Quit();
                    break;
                }
                else if (inGo.name.Equals("NoButton"))
                {
                    // In BattleGround mode, declining resumes play by setting the Playing status
                    // and a time scale of 1. In other modes it only hides the popup.
                    if (Global._nowGameMode.Equals(eNowGameMode.BattleGround))
                    {
                        Global._gameStat = eGameStatus.Playing;
                        Time.timeScale = 1f;
                    }
                    gameObject.SetActive(false);
                    break;
                }
            }
        }
    }
}
