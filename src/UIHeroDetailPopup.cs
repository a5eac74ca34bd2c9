/*
 * Shows the stats and skill of the hero named in UICursorData._pickHeroName. On enable,
 * refreshHeroPopupData moves the top bar first among its siblings, writes the enhance level, and
 * makes sure a Team1 entity for the hero exists through setHeroEnDt. It then calls
 * updateHeroDetailPopup, which fills the name, the looping Spine attack animation, damage, hit
 * speed, range, target and skill texts from that entity and UserData. All localization keys are
 * built in one shared StringBuilder. Closing hides this popup and its lobby popup objects and
 * moves the top bar last among its siblings again.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using System.Text;
using System;

public class UIHeroDetailPopup : MonoBehaviour {

    /// <summary>
    /// Shared builder for localization keys. refreshHeroPopupData returns early while it is null,
    /// that is, before Awake has run.
    /// </summary>
    StringBuilder _mySb;

    public Text nameText;
    public Text manaText;
    public Text detailText;
    public Text _txtEnhanceLv;
    public SkeletonGraphic picSkelGrap;
    public Button closeButton;

    public Text _charDamageText;
    public Text _charHitSpeedText;
    public Text _charRangeText;
    public Text _charTargetText;
    public Text _txtAttackMaxCount;
	
	// skill
	public Image _skillImg;
    public Text _skillText;
    public Text _skillDetailText;
    public Text _skillCooltimeText;

    int levelupCost;
    int heroEnhanceLv;
    int enhanceNeedNum;
    int enhanceNeedNum2;
    /// <summary>
    /// Mana text shown at first, replaced by the entity's skill WP when an entity is found.
    /// </summary>
    const int defaultMansCost = 3; 

    UIShowHeroBtn _heroBtnObj;

    CONHero _pickHeroEn;

    #region Initialize

    void Awake() {
        _mySb = new StringBuilder();

        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(() => {
            closeBtnClick();
        });
    }

    void OnEnable() {
        // No card is passed, so _heroBtnObj keeps whatever an earlier call stored.
        refreshHeroPopupData(null, true);
    }

    #endregion

    /// <summary>
    /// Uses the hero manager's Team1 entity for the picked hero if there is one. Otherwise it
    /// creates one through the team manager, registers it with the hero manager and deactivates it.
    /// </summary>
    public void setHeroEnDt() {
        _pickHeroEn = GameSceneClass._gMGGame._gHeroManager.getHero(UICursorData._pickHeroName, EnumGame.eTeam.Team1);

        if(_pickHeroEn == null) {
            _pickHeroEn = (CONHero)GameSceneClass._gMGGame._gTeamManager.createTeamCharacter(UICursorData._pickHeroName, EnumGame.eTeam.Team1);
            GameSceneClass._gMGGame._gHeroManager.addHeroDicList(UICursorData._pickHeroName, _pickHeroEn);
            _pickHeroEn.setActive(false);
        }  else { 
            // An entity that already exists is reinitialized at the level stored in UserData for
            // this hero.
            _pickHeroEn.initChar(UserData._myHeroData[UICursorData._pickHeroName]._myLv);
        }
    }

    public void refreshHeroPopupData(GameObject heroCard, bool sort = true) {
        if(_mySb == null) return;

        // With sort true, the top bar goes first among its siblings, which draws it behind them.
        // closeBtnClick restores it to last.
        if(sort) GameSceneClass._gTopBarUiRoot.transform.SetAsFirstSibling();

        if(heroCard != null) {
            _heroBtnObj = heroCard.GetComponent<UIShowHeroBtn>();
        }


        int lv = UserData._myHeroData[UICursorData._pickHeroName]._myLv;
		_txtEnhanceLv.text = UserData._myHeroData[UICursorData._pickHeroName]._enhanceLv.ToString();
        // Must run before updateHeroDetailPopup, which calls _pickHeroEn.SetSkillData outside the
        // null check.
        setHeroEnDt();

        updateHeroDetailPopup();
    }

    public void updateHeroDetailPopup() {
		_txtEnhanceLv.text = UserData._myHeroData[UICursorData._pickHeroName]._enhanceLv.ToString();

        // Remove(0, Length) empties the shared builder so each key starts fresh.
        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("UI_Hero_Name_{0}", UICursorData._pickHeroName);
        nameText.text = Global.getText(_mySb.ToString());

        // These starting settings take effect on the Initialize(true) call below, which rebuilds
        // the graphic from the newly assigned skeleton data.
        picSkelGrap.startingAnimation = "Attack";
        picSkelGrap.startingLoop = true;

        // The Spine data is looked up by hero name, and the dictionary indexer throws if the name
        // is missing.
        picSkelGrap.skeletonDataAsset = Global._SSdDic[UICursorData._pickHeroName.ToString()];

        picSkelGrap.Initialize(true);
        picSkelGrap.timeScale = 1f;
        // Deactivating and then reactivating the object runs its disable and enable handling again
        // after the rebuild.
        picSkelGrap.gameObject.SetActive(false);
        picSkelGrap.gameObject.SetActive(true);

        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("UI_Hero_{0}", UICursorData._pickHeroName);
        detailText.text = Global.getText(_mySb.ToString());
        manaText.text = defaultMansCost.ToString();


        _pickHeroEn = GameSceneClass._gMGGame._gHeroManager.getHero(UICursorData._pickHeroName, EnumGame.eTeam.Team1);

        heroEnhanceLv = UserData._myHeroData[UICursorData._pickHeroName]._enhanceLv;
        if (_pickHeroEn != null) {

            _pickHeroEn.SetSkillData();

            print("저장된 용병 객체 존재함 : " + UICursorData._pickHeroName);
            // Applies the stored enhance level to the character data before any stat below is
            // read.
            _pickHeroEn._myCharDt.initEnhancePower(heroEnhanceLv);
            
            // damage
            _mySb.Remove(0, _mySb.Length);

            // When attack and base damage differ, damage shows as base plus bonus. For example,
            // attack 12.5 over base 10 gives "10 +2.5". Otherwise only the attack value is shown.
            float extraDmg = _pickHeroEn._myCharDt.getAttackDamage() - _pickHeroEn._myCharDt.getBaseAttackDamage();
            if (extraDmg != 0) {
                _mySb.AppendFormat("{0} +{1}", _pickHeroEn._myCharDt.getBaseAttackDamage().ToString("0.#"), extraDmg.ToString("0.#"));
            } else {
                _mySb.AppendFormat("{0}", _pickHeroEn._myCharDt.getAttackDamage().ToString("0.#"));
            }

            _charDamageText.text = _mySb.ToString();

            // Seconds per hit are the Attack animation time divided by (1 + attack speed), plus
            // the after-attack delay. For example, 1.2 / (1 + 0.5) + 0.2 = 1.0, which the format
            // "#0.#" shows as "1s".
            float hitDelayTime = _pickHeroEn.getAniTime("Attack") / (1 + _pickHeroEn._myCharDt.getAttackSpeed()) + _pickHeroEn._myCharDt.getAttackAfterDelay();
            _charHitSpeedText.text = string.Format("{0}s", hitDelayTime.ToString("#0.#"));

            _txtAttackMaxCount.text = _pickHeroEn._myCharDt.getAttackMaxCount().ToString();
            // With "##.#", a range below 1 is shown without a leading zero, so 0.5 appears as
            // ".5".
            _charRangeText.text = _pickHeroEn._myCharDt.getAttackRange().ToString("##.#");

            // "Melee" selects target description 1, and every other attack type selects
            // description 2.
            if (_pickHeroEn._myCharDt.getAttackType().Equals("Melee")) {
                _charTargetText.text = Global.getText("UI_Stat_Description_1");
            } else {
                _charTargetText.text = Global.getText("UI_Stat_Description_2");
            }

            // skill
            manaText.text = _pickHeroEn.getSkillWp().ToString();

            _mySb.Remove(0, _mySb.Length);
            // Cooldown is rounded to two decimals, so 3.456 shows as "3.46s".
            _mySb.AppendFormat("{0}s", System.Math.Round(_pickHeroEn.getSkillCoolTime(), 2));
            _skillCooltimeText.text = _mySb.ToString();
        }

        // Skill icon sprite is looked up by hero name.
        _skillImg.sprite = Global._sprDic[UICursorData._pickHeroName.ToString()];

        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("UI_Hero_Skill_Name_{0}", UICursorData._pickHeroName);
        _skillText.text = Global.getText(_mySb.ToString());

        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("UI_Hero_Skill_{0}", UICursorData._pickHeroName);

        _pickHeroEn.SetSkillData();
        // The localized skill text is a format string whose {0} receives the skill damage.
        _skillDetailText.text = string.Format(Global.getText(_mySb.ToString()), _pickHeroEn.getSkillDamage());



    }

    /// <summary>
    /// Hides this popup and the lobby's detail and sub popups, puts the top bar last among its
    /// siblings so it draws on top again, and plays the click sound.
    /// </summary>
    void closeBtnClick() {
        gameObject.SetActive(false);
        
        GameSceneClass._gLobbyUiRoot.heroDetailPopupObj.SetActive(false);
        GameSceneClass._gLobbyUiRoot.subPopupObj.SetActive(false);

        GameSceneClass._gTopBarUiRoot.transform.SetAsLastSibling();
        // 사운드 전송 코드

        MGSound._instance.playEff("fx_click_02", 1f);
    }
}
