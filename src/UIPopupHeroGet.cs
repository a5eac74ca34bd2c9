/*
 * Announces a newly joined hero. updateHeroGetPopup fills the title, name, Spine attack animation
 * and skill info for one hero kind. Each enable plays a sound and starts a five-second timer. The
 * timer hides the popup, switches the lobby to the hero tab and starts the HeroLvup tutorial.
 */
using UnityEngine.UI;
using Spine.Unity;
using UnityEngine;

public class UIPopupHeroGet : UnityEngine.MonoBehaviour
{	
	private System.Text.StringBuilder _mySb;
	
	public Text _heroTitleText;
	public Text _heroNameText;
	public SkeletonGraphic _sg;
	
	//skill info
	public Image _skillImg;
	public Text _skillText;
	public Text _skillDetailText;
	
	private void Awake() {
		_mySb = new System.Text.StringBuilder();
	}
	
	private void OnEnable() {
		MGSound._instance.playEff("effect_tower_build", 1f, false);
		if(MGScene.instance._subUiTs != null) {
			MGScene.instance._subUiTs.SetAsFirstSibling();
		}
		
		Util.CallFuncAfterTime(5f, () => {
			gameObject.SetActive(false);
			GameSceneClass._gLobbyUiRoot.heroTabTglOn();
			GameSceneClass._gLobbyUiRoot.refreshHeroBtnText();
			GameSceneClass._gLobbyUiRoot._notifyPopupObj.setTutorialData(eTutorialKind.HeroLvup);
		}, this);
	}
	
	public void updateHeroGetPopup(ePrefabs eHeroKind) {
		_heroTitleText.text = Global.getText("UI_Hero_Join_Popup_Title");
		
		// Every localization key is built from the enum's name, for example "UI_Hero_Name_" plus
		// the name, and the same name keys the skeleton and sprite dictionaries. _mySb is created
		// in Awake, so the object must have been active once before this method is called.
		_mySb.Remove(0, _mySb.Length);
		_mySb.AppendFormat("UI_Hero_Name_{0}", eHeroKind.ToString());
		_heroNameText.text = Global.getText(_mySb.ToString());
		
		_sg.skeletonDataAsset = Global._SSdDic[eHeroKind.ToString()];
		_sg.startingAnimation = "Attack";
		_sg.startingLoop = true;
		_sg.Initialize(true);

		//skill
		_skillImg.sprite = Global._sprDic[eHeroKind.ToString()];
		
		_mySb.Remove(0, _mySb.Length);
		_mySb.AppendFormat("UI_Hero_Skill_Name_{0}", eHeroKind.ToString());
		_skillText.text = Global.getText(_mySb.ToString());
		
		_mySb.Remove(0, _mySb.Length);
		_mySb.AppendFormat("UI_Hero_Skill_{0}", eHeroKind.ToString());
		GameDataEditor.GDESkillData skData = DBLoader.GetSkillData(eHeroKind.ToString());
		// The localized skill text is used as a format string, and the skill's Damage fills {0}.
		_skillDetailText.text = string.Format(Global.getText(_mySb.ToString()), skData.Damage);
	}
}
