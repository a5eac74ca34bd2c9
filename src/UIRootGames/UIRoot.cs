/*
 * Root UI canvas controller. Awake registers itself and the black panel globally, records the
 * reference resolution, marks the device as a tablet when the screen is at least 6 inches wide,
 * and converts the centimetre drag threshold to pixels. Update opens the quit popup on Escape,
 * pausing first if a battle is playing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using UnityEngine.iOS;

namespace UIRootGames
{
    public class UIHeroSlotButton
    {
        public GameObject _btnObj;
        public ePrefabs _myKind;
        public UIHeroBtnBattle _myButtonBattle;
    }
}

public class UIRoot : MonoBehaviour
{
    public Image    _blackPannel;

	CanvasScaler _rootCanvas;

    DeviceGeneration _iphoneGen;

    private const float _StandardInch = 6f;

    private float _inch = 0;
    private const float inchToCm = 2.54f;

    [UnityEngine.SerializeField] public EventSystem eventSystem;
    [UnityEngine.SerializeField] private float dragThresholdCM = 0.5f;

    public GameObject quitPopupObj;
    public UIPopupNetConnect netConnectPopupObj;

    private void SetDragThreshold()
    {
        if (eventSystem != null)
        {
            // Centimetres to pixels, e.g. 0.5 cm at 320 dpi gives (int)(0.5 × 320 / 2.54) = 62
            // pixels.
            eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
        }
    }

    public void ShowSimpleAlert(string text)
    {
        GameObject acceptPopup = Instantiate(Global._prefabDic[ePrefabs.UISimpleAlert]);
        acceptPopup.transform.SetParent(_rootCanvas.transform);
        acceptPopup.transform.localScale = Vector3.one;
        acceptPopup.GetComponent<UISimpleAlert>()._txtDesc.text = text;
    }

    void Awake()
	{
		GameSceneClass._gUiRoot = this;

		_rootCanvas = this.gameObject.GetComponent<CanvasScaler> ();

		Environments._referenceResolution = new Vector2();
		Environments._referenceResolution = _rootCanvas.referenceResolution;

		Global._blackPannel = _blackPannel;

        // If dpi is 0, a non-zero width divided by 0 is float Infinity, and the check below then
        // skips tablet detection.
        _inch = Screen.width / Screen.dpi;

        Debug.Log("_inch : " + _inch);

        if (_inch.ToString().Equals("Infinity") == false)
        {
            if (_inch >= _StandardInch)
            {
                Environments._deviceType = eDeviceType.Tablet;
            }
        }

        SetDragThreshold();
    }

	void Update()
	{
        if(Input.GetKey(KeyCode.Escape))
		{
			if (Global._nowGameMode.Equals (eNowGameMode.BattleGround) && Global._gameStat == eGameStatus.Playing) {

				Global._gameStat = eGameStatus.Paused;
				// timeScale 0 freezes scaled time while the quit popup is open.
				Time.timeScale = 0f;
				quitPopupObj.SetActive (true);

			} else {
				quitPopupObj.SetActive (true);
			}

         return;
        }
	}
}
