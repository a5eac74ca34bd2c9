/*
 * Tower-acquired popup. updateTowerBuildPopup fills in the title, localized name and Spine preview
 * for a tower kind. On enable the popup plays a sound, triggers TowerBuildOn and closes itself
 * when that animation ends. Closing switches the lobby to the tower tab, raises the top bar, and
 * at wave 3 queues the tower level-up tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using Spine.Unity;

public class UIPopupTowerBuild : UIPopup
{
	UnityEngine.Animator _Ani;

	public Text		_towerTitleText;
	public Text		_towerNameText;

	public SkeletonGraphic	_sg;

	StringBuilder _mySb;

	public UIPopupTowerBuild():base()
	{

	}

	public override void Awake ()
	{
		base.Awake ();

		_mySb = new StringBuilder ();

		_Ani = this.gameObject.GetComponent <Animator>();
	}

	public override void OnEnable ()
	{
		base.OnEnable ();

		MGSound._instance.playEff ("effect_tower_build");

		_Ani.SetTrigger ("TowerBuildOn");

		Util.CallFuncAfterChangedAnimEnd (this,  _Ani, () => {
			OnClose ();
		});
	}

	public override void OnCloseFunc ()
	{
        GameSceneClass._gLobbyUiRoot.towerTabTglOn ();
		GameSceneClass._gTopBarUiRoot.transform.SetAsLastSibling ();
        if (UserData._myWaveData.idx == 3)
        {
            GameSceneClass._gLobbyUiRoot._notifyPopupObj.setTutorialData(eTutorialKind.TowerLvup);
        }
    }

	public void updateTowerBuildPopup(ePrefabs eTowerKind) {
		_towerTitleText.text = Global.getText ("UI_Tower_Gatcha_Popup_Title");
		// The builder is cleared so the key, e.g. "UI_Tower_Name_Ballista", is not appended to the
		// previous key.
		_mySb.Remove (0, _mySb.Length);
		_mySb.AppendFormat ("UI_Tower_Name_{0}", eTowerKind.ToString());
		_towerNameText.text = Global.getText (_mySb.ToString());
		_sg.skeletonDataAsset = Global._SSdDic [eTowerKind.ToString ()];
		_sg.startingAnimation = "Idle";
		_sg.startingLoop = true;
		_sg.Initialize (true);
	}
}
