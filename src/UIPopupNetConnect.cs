/*
 * Network error popup. ShowPopup activates it above its siblings and prints the numeric code. Each
 * button passes its own GameObject to btnClick.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPopupNetConnect : UnityEngine.MonoBehaviour
{
	public Button[] _myButtons;
    public Text errorCodeText;
	
	private void Awake() {
		if(_myButtons != null) {
			foreach(Button btn in _myButtons) {
				GameObject btnObj = btn.gameObject;
				btn.GetComponent<Button>().onClick.RemoveAllListeners();
				// Each listener captures its own button's GameObject, which btnClick compares
				// against the array entries.
				btn.GetComponent<Button>().onClick.AddListener(() => {
					btnClick(btnObj);
				});
			}
		}
	}

    public void ShowPopup(int errorCode)
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        errorCodeText.text = "Error Code : " + errorCode.ToString();
    }
	
	private void btnClick(GameObject inGo) {
        for (int i = 0; i < _myButtons.Length; i++)
        {
            if (inGo == _myButtons[i].gameObject)
            {
                // Branches on the GameObject's name, so renaming a button in the scene changes
                // which branch runs; "CloseButton" hides the popup.
                if (inGo.name.Equals("ReConnectButton"))
                {
                    break;
                }
                else if (inGo.name.Equals("CloseButton"))
                {
                    gameObject.SetActive(false);
                    break;
                }
            }
        }
	}
}
