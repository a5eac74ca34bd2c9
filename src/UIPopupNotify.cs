/*
 * Tutorial notice panel that slides in and out vertically. setTutorialData activates it, shows the
 * icon and text for one tutorial kind, and animates it to openPosY. The close button slides it to
 * hidePosY, then deactivates it and puts the top bar back in front.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIPopupNotify : MonoBehaviour
{
	private System.Text.StringBuilder _mySb;
	
	public Text _titleText;
	public Text _detailInfoText;
    public Text _woodNumText;
    public Text oreNumText;
    public GameObject[] _notifyIcons;
	public Button _closeBtn;
	
	public Transform _mainTrm;
	float openPosY = 11f;
	float hidePosY = -350f;
	
	private void Awake() {
		_mySb = new System.Text.StringBuilder();
		_closeBtn.onClick.RemoveAllListeners();
		_closeBtn.onClick.AddListener(() => {
			btnClose();
		});
	}
	
	private void OnEnable() {
		if(MGScene.instance._subUiTs != null) {
			MGScene.instance._subUiTs.SetAsFirstSibling();
		}
        _woodNumText.text = DBLoader.upgradeDts[7].CostFirst.ToString();
        oreNumText.text = DBLoader.upgradeDts[7].CostFirst.ToString();
    }
	
	public void setTutorialData(eTutorialKind eTKind) {
		// The close button stays hidden until the open tween completes, so the panel cannot be
		// dismissed mid-animation.
		_closeBtn.gameObject.SetActive(false);
		gameObject.SetActive(true);
		_mainTrm.DOLocalMoveY(openPosY, 0.7f).SetEase(Ease.InBack).OnComplete(()=> {
			_closeBtn.gameObject.SetActive(true);
		});
		
		_titleText.text = Global.getText("UI_Tutorial_WaveTitle");
		for(int i=0, max=_notifyIcons.Length; i < max; i++) {
			_notifyIcons[i].SetActive(false);
		}
		// The enum's integer value is both the icon index and the text key suffix. For example,
		// value 2 shows _notifyIcons[2] and the key "UI_Tutorial_WaveClear2".
		_notifyIcons[(int)eTKind].SetActive(true);
		
		_mySb.Remove(0, _mySb.Length);
		_mySb.AppendFormat("UI_Tutorial_WaveClear{0}", ((int)eTKind).ToString());
		_detailInfoText.text = Global.getText(_mySb.ToString());
	}
	
	private void btnClose() {
		MGSound._instance.playEff("fx_click_02", 1f, false);
		_mainTrm.DOLocalMoveY(hidePosY, 0.7f).SetEase(Ease.OutBack).OnComplete(()=> {
			gameObject.SetActive(false);
			GameSceneClass._gTopBarUiRoot.transform.SetAsLastSibling();
		});
	}
}
