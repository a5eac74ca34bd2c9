/*
 * Runs one pooled 2D battle unit that walks along the x axis, finds an opposing unit, attacks it
 * through Spine animation events, takes damage, heals and dies. Awake finds the unit's growth
 * config row by kind, OnEnable and initChar load stats and reset HP, and firstUpdate attaches an
 * HP gauge. Behaviour is a coroutine state machine: each xxxState coroutine loops while _myStatus
 * holds its state, then calls NextState, which plays the matching clip and starts the next state's
 * coroutine by reflection. setStatus refuses some transitions, and target search and target checks
 * run in their own coroutines beside the state chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Spine.Unity;
using System.Reflection;
using DG.Tweening;
using System.Linq;
using MovementEffects;


public class CONCharacter : CONEntity
{
    /// <summary>
    /// Compared against zero by getDamage and checkDeath to trigger death. It is reset to full HP
    /// in initChar and again in firstUpdate.
    /// </summary>
    public float _myCurHP;
    /// <summary>
    /// Filled from the target's center, with this unit's own z, just before RangeAttack runs on an
    /// Attack_Shoot event.
    /// </summary>
    public Vector3 _targetPos;

    public CONHpGauge _myHpControll;

    public CONSkillCC _myCC;

    public int _myLv;
    public MyCharacterData _myCharDt;
    /// <summary>
    /// The growth row whose IndexName equals this kind's name. The summon getters, addHpGauge and
    /// StunState read it, so a matching row must exist.
    /// </summary>
    private GameDataEditor.GDECharacterGrowthData _charConfigDt;

    protected SkeletonAnimation _myAnimation = null;
    protected CONEntity _myTempEntity = null;
    /// <summary>
    /// Its enum name picks both the Spine clip and the state coroutine in NextState.
    /// </summary>
    public eCharacterStatus _myStatus = eCharacterStatus.None;
    /// <summary>
    /// Scales the knockback in DeathAwayState. getDamage sets it between 0.4 and 1, checkDeath sets
    /// 0.4, and OnEnable resets it to 0.
    /// </summary>
    public float _deathAwayRate;

    /// <summary>
    /// Ensures the Event handler is added only once to the Spine animation state, whichever of the
    /// two animation methods runs first.
    /// </summary>
    private bool _bSetAnimEvent = false;
    private eCCType _ccType;
    /// <summary>
    /// Reused to build the "&lt;Status&gt;State" method name in NextState without allocating a new
    /// builder.
    /// </summary>
    private StringBuilder _sb;

    protected CONEntity _myTarget = null;
    protected CONCharacter _myTargetChar = null;
    /// <summary>
    /// Guards startSearchCR so that only one findSingleTargetCR runs at a time.
    /// </summary>
    protected bool _bDuringSearching;

    /// <summary>
    /// Rolled again on every enable, so units of the same kind notice targets at slightly different
    /// distances.
    /// </summary>
    public float _detectRange;
    public float _attackRange;
    public bool _bSkillShot;
    private CONEffect _stunEff;
    /// <summary>
    /// Reused to build the clip name in changeAnimation.
    /// </summary>
    private StringBuilder _aniSb;
    /// <summary>
    /// Raised once per AttackState. It is reset to 0 by AttackAddState and on enable.
    /// </summary>
    protected int _atkCount;
    /// <summary>
    /// Read by setMoveSpeedByDir and checkCurMoveDir. WaitState, searchLRTarget and checkCurMoveDir
    /// write it.
    /// </summary>
    protected eMoveDir _moveDir;
    public string _attackType;
    public string _unitType;

    public float getSummonCool()
    {
        return _charConfigDt.SummonCool;
    }

    public float getSummonWpCost()
    {
        return _charConfigDt.SummonCost;
    }

    /// <summary>
    /// Runs once per object. It binds the kind's data, config row, skeleton and CC component, which
    /// later enables reuse.
    /// </summary>
    public override void Awake()
    {
        base.Awake();



        _bSetAnimEvent = false;
        _myCharDt = new MyCharacterData(_myKind.ToString());

        // Linear scan; the first row whose name matches wins.
        for (int i = 0; i < DBLoader.characterGrowthDts.Count; i++)
        {
            if (DBLoader.characterGrowthDts[i].IndexName.Equals(_myKind.ToString()))
            {
                _charConfigDt = DBLoader.characterGrowthDts[i];
                break;
            }
        }

        _sb = new StringBuilder();
        _aniSb = new StringBuilder();
        _myHpControll = null;
        _myAnimation = _myGameObject.GetComponentInChildren<SkeletonAnimation>();
        // The CC component gets a back reference to this unit so that the buffs and debuffs added
        // by beHit and beHeal act on it.
        _myCC = _myGameObject.AddComponent<CONSkillCC>();
        _myCC._myEn = this;
        _myTarget = null;
        _hitData = new BaseHitData();
    }

    /// <summary>
    /// Runs each time a pooled instance is activated and resets the per-life values.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();

        _unitType = _myCharDt.getUnitType();

        // A float Random.Range, so the range is any value between getRange and getRangeEnd, both
        // ends included.
        _detectRange = Random.Range(_myCharDt.getRange(), _myCharDt.getRangeEnd());
        _attackRange = _myCharDt.getAttackRange();
        _attackType = _myCharDt.getAttackType();

        // A reused unit starts with its melee collider off and its be-hit collider on, so it can
        // be hit but does not deal melee damage until an Attack_Start event.
        if (_attackColliderObj != null && _attackColliderObj.activeInHierarchy == true)
            _attackColliderObj.SetActive(false);

        if (_beHitColliderObj != null && _beHitColliderObj.activeInHierarchy == false)
            _beHitColliderObj.SetActive(true);

        // Always level 1 here. A caller that needs another level calls initChar or initTower
        // afterwards, which overwrites these values.
        initChar(1);

        _deathAwayRate = 0;
        _atkCount = 0;
    }

    /// <summary>
    /// Reloads stats for the level and enhance level, then refreshes the shared hit data, hit
    /// counter, HP and CC type from them.
    /// </summary>
    public void initChar(int inLv, int enhanceLv = 0)
    {
        _myCharDt.initData(inLv, enhanceLv, 0, 0, _myKind);

        _myLv = inLv;

        _hitData._hitMaxCount = _myCharDt.getAttackMaxCount();
        _hitData._attackPower = new sAttackPower(_myCharDt.getAttackDamage(), _myCharDt.getMagicDamage());

        _myHitCurCount = 0;
        _myCurHP = _myCharDt.getHP();

        // A random extra of 1% to 20% of the base move speed. For example, a base speed of 3 gives
        // an extra between 0.03 and 0.6.
        _myCharDt._myDeltaStat._deltaMoveSpeed = _myCharDt.getMoveSpeed() * Random.Range(0.01f, 0.2f);

        _ccType = eCCType.Normal;
    }

    /// <summary>
    /// Initializes like initChar, then applies the two reinforce entries from the base data at the
    /// given levels.
    /// </summary>
    public void initTower(int inLv, int enhanceLv, int reinforce1Lv = 0, int reinforce2Lv = 0)
    {
        initChar(inLv, enhanceLv);
        _myCharDt.initReinforceData(_myCharDt.getBaseDt().Reinforce1, reinforce1Lv);
        _myCharDt.initReinforceData(_myCharDt.getBaseDt().Reinforce2, reinforce2Lv);
    }

    /// <summary>
    /// Immune also turns this unit into the tracked boss. Its current HP becomes the boss max HP,
    /// and the wave bar is swapped for the boss HP bar. Call it after initChar so that _myCurHP
    /// already holds full HP.
    /// </summary>
    public void initCCType(eCCType ccType)
    {
        _ccType = ccType;

        if (ccType == eCCType.Immune)
        {
            GamePlayData._bossMaxHp = _myCurHP;
            GamePlayData._bossCurHp = GamePlayData._bossMaxHp;

            GameSceneClass._gGameUiRoot._waveBarObj.SetActive(false);
            GameSceneClass._gTopBarUiRoot._bossHpBarObj.SetActive(true);
        }
    }

    /// <summary>
    /// Unity stops a component's coroutines when it is disabled, so _bDuringSearching must be
    /// cleared here or startSearchCR would never start a new search after reuse.
    /// </summary>
    protected override void cleanUpOnDisable()
    {
        changeColor(eHitColor.None);

        removeHpGauge();
        clearTarget();
        _myTarget = null;
        _bDuringSearching = false;
    }

    /// <summary>
    /// HP is reset again on the first update, and the gauge is attached here, so it reads the final
    /// HP.
    /// </summary>
    protected override void firstUpdate()
    {
        base.firstUpdate();

        _myCurHP = _myCharDt.getHP();
        addHpGauge();
    }

    /// <summary>
    /// The gauge is detached before deactivation so the pooled gauge is not disabled along with
    /// this unit's hierarchy.
    /// </summary>
    private void removeHpGauge()
    {
        if (_myHpControll != null)
        {
            _myHpControll._myTransform.SetParent(null);
            _myHpControll.setActive(false);
            _myHpControll = null;
        }
    }

    /// <summary>
    /// Takes a gauge from the pool as a child, at the config's HPBarPos height above the unit. It
    /// does nothing if one is already attached.
    /// </summary>
    protected void addHpGauge()
    {
        if (_myHpControll == null)
        {
            _myHpControll = (CONHpGauge)GameSceneClass._gMGPool.createObjAsChild(ePrefabs.HPGauge, 
                new Vector3(0f, _charConfigDt.HPBarPos, 0f), _myTransform);
            _myHpControll.InitHp(this);
        }
    }
   

    /// <summary>
    /// Attack-tag colliders damage this unit only while the attacker's hit count is below its max
    /// and its target level matches: AllGround hits anything, BaseOnly hits only kinds up to 1003,
    /// and GroundOnly hits only units whose type is "Ground". Heal-tag colliders heal under the
    /// same hit-count limit.
    /// </summary>
    public override void OnCustomCollision(UCCollider2D inOppoCol)
    {
        base.OnCustomCollision(inOppoCol);

        CONEntity inOppoEn = inOppoCol._myEn;

        if (inOppoCol._myColTag == eCollisionTag.AttackTeam1 || inOppoCol._myColTag == eCollisionTag.AttackTeam2)
        {
            if (inOppoEn._myHitCurCount < inOppoEn.getMaxHit())
            {
                if (inOppoEn._myTargetLv == eTargetLevel.AllGround)
                    beHit(inOppoEn, inOppoEn.getHitData());
                else if (inOppoEn._myTargetLv == eTargetLevel.BaseOnly && (int)_myKind <= 1003)
                    beHit(inOppoEn, inOppoEn.getHitData());
                else if (inOppoEn._myTargetLv == eTargetLevel.GroundOnly && _unitType.Equals("Ground"))
                    beHit(inOppoEn, inOppoEn.getHitData());
            }
        }
        else if (inOppoCol._myColTag == eCollisionTag.HealTeam1 || inOppoCol._myColTag == eCollisionTag.HealTeam2)
        {
            if (inOppoEn._myHitCurCount < inOppoEn.getMaxHit())
            {
                beHeal(inOppoEn, inOppoEn.getHitData());
            }
        }
    }

    /// <summary>
    /// Rebuilds the attack power from current stats each call, so changes since initChar are
    /// applied. The same BaseHitData instance is returned every time.
    /// </summary>
    public override BaseHitData getHitData()
    {
        _hitData._attackPower = new sAttackPower(_myCharDt.getAttackDamage(), _myCharDt.getMagicDamage());
        return _hitData;
    }

    /// <summary>
    /// Each damage type is reduced by its resistance as _attackFloat / (_attackFloat + resist). For
    /// example, with _attackFloat 100 and armor 50, 30 physical deals 30 * 100 / 150 = 20. Returns
    /// true when this hit brought HP to zero or below.
    /// </summary>
    public bool getDamage(sAttackPower inPower)
    {
        float hpBeforeDamage = _myCurHP;       // deathAway Calc를 위함

        bool bDeath = false;
        _myCurHP -= inPower._pPower * (Environments._attackFloat / (Environments._attackFloat + _myCharDt.getArmor()));
        _myCurHP -= inPower._mPower * (Environments._attackFloat / (Environments._attackFloat + _myCharDt.getMagicResist()));

        if (_myCurHP <= 0)
        {
            // The knockback strength is the HP share held before the fatal hit, clamped to between
            // 0.4 and 1. With max HP 200, dying from 50 HP gives 0.25, raised to 0.4. A one-shot
            // from 200 gives 1.
            _deathAwayRate = Mathf.Clamp(hpBeforeDamage / _myCharDt.getHP(), 0.4f, 1f);

            death();
            bDeath = true;
        }
            

        return bDeath;
    }

    /// <summary>
    /// A Rate heal adds a fraction of max HP, for example 0.1 of 200 adds 20. Any other type adds
    /// _hPower as a flat amount.
    /// </summary>
    public bool getHeal(sHealPower inPower)
    {
        bool bDeath = false;

        if (inPower._type == ePowerType.Rate)
            _myCurHP += _myCharDt.getHP() * inPower._hPower;
        else
            _myCurHP += inPower._hPower;

        return bDeath;
    }

    /// <summary>
    /// Catches HP that reached zero outside getDamage, using the minimum knockback. Most states
    /// call it on entry.
    /// </summary>
    protected void checkDeath()
    {
        if (_myCurHP <= 0)
        {
            _deathAwayRate = 0.4f;
            death();
        }
    }

    /// <summary>
    /// A Team2 unit within 13 units on x of the first base entity registers as a base attacker.
    /// MoveState calls this every frame, so the registration repeats while the unit stays in range.
    /// </summary>
    protected void checkBaseDistance()
    {
        float disX = 0f;

        if (_myTeam == eTeam.Team2)
        {
            Vector3 baseEnPos = GameSceneClass._gMGGame._gStageManager._baseEn[0]._myTransform.position;
            disX = Mathf.Abs(baseEnPos.x - _myTransform.position.x);

            if (disX < 13f)
            {
                GameSceneClass._gMGGame._gTeamManager.addBaseAttacker(this);
            }
        }
    }

    /// <summary>
    /// Unlike beHit, a non-Normal heal type adds its effect whatever _ccType is, and a skill state
    /// does not block it.
    /// </summary>
    public virtual bool beHeal(CONEntity inOppoEn, BaseHitData inData)
    {
        bool bDeath = false;
        bDeath = getHeal(inData._healPower);

        if(inData._hitType != eHitType.Normal)
            _myCC.addBD(inData);

        if (inOppoEn != null)
            inOppoEn.attackSuccess();
        return bDeath;
    }

    /// <summary>
    /// Skill and SkillReady ignore every hit type except Catch. Crowd control is added only for
    /// non-Normal hits on a unit whose _ccType is Normal, so Immune bosses take the damage but not
    /// the effect. Returns true when this hit killed the unit.
    /// </summary>
    public virtual bool beHit(CONEntity inOppoEn, BaseHitData inData)
    {
        bool bDeath = false;

        if (inData._hitType != eHitType.Catch)  //catch가 아니면
        {
            //스킬중이거나 스킬 준비중이면 히트당하지 않음
            if (getStatus() == eCharacterStatus.Skill || getStatus() == eCharacterStatus.SkillReady)
                return bDeath;
        }

        bDeath = getDamage(inData._attackPower);

        if (inData._hitType != eHitType.Normal && _ccType == eCCType.Normal)
            _myCC.addBD(inData);

        if(inOppoEn != null)
            inOppoEn.attackSuccess();

        return bDeath;
    }

    /// <summary>
    /// percent is a fraction of max HP, so 0.5 on a max of 200 adds 100.
    /// </summary>
    public virtual void heal(float percent)
    {
        _myCurHP += _myCharDt.getHP() * percent;
    }

    /// <summary>
    /// Flashes the Damage clip for 0.2 s, then restores the Catch look only if the unit is still in
    /// Catch.
    /// </summary>
    IEnumerator catchHit()
    {
        changeAnimation(eCharacterStatus.Damage);

        yield return new WaitForSeconds(0.2f);

        if( _myStatus == eCharacterStatus.Catch )
            changeAnimation(eCharacterStatus.Catch);
    }

    /// <summary>
    /// Kinds 1004 to 1499 switch to DeathAway (knockback) and kinds from 1500 switch to Death.
    /// Kinds up to 1003 keep their status here. setStatus can still refuse the switch, for example
    /// during Skill.
    /// </summary>
    protected void death()
    {
        if ((int)_myKind < 1500 && getStatus() != eCharacterStatus.DeathAway && (int)_myKind > 1003)
            setStatus(eCharacterStatus.DeathAway);
        else if ((int)_myKind >= 1500 && getStatus() != eCharacterStatus.Death )
            setStatus(eCharacterStatus.Death);

        // The gauge shows the final HP, and the be-hit collider is turned off so that no more hits
        // land.
        if(_myHpControll != null)
            _myHpControll.setHp(_myCharDt.getHP(), _myCurHP);

        if (_beHitColliderObj != null && _beHitColliderObj.activeInHierarchy == true)
            _beHitColliderObj.SetActive(false);
    }

    /// <summary>
    /// Current HP over max, for example 150 of 200 gives 0.75.
    /// </summary>
    public float getHpRate()
    {
        return _myCurHP / _myCharDt.getHP();
    }

    /// <summary>
    /// Looping states are Idle, Move, Delay, DelayAfter, Wait, Stun, Victory and Catch (None also
    /// loops); every other state plays its clip once. Some states map to another clip name, and a
    /// missing clip leaves the current animation playing.
    /// </summary>
    protected virtual void changeAnimation(eCharacterStatus inStatus)
    {
        bool bLoop = false;
        float randomNum = 0f;

        if (_myAnimation == null)
            return;

        switch (inStatus)
        {
            case eCharacterStatus.None:
            case eCharacterStatus.Idle:
            case eCharacterStatus.Move:
            case eCharacterStatus.Delay:
            case eCharacterStatus.DelayAfter:
            case eCharacterStatus.Wait:
                bLoop = true;
                break;

            case eCharacterStatus.Stun:
                bLoop = true;
                randomNum = Random.Range(0f, 1f);
                break;

            case eCharacterStatus.Victory:
                bLoop = true;
                break;

            case eCharacterStatus.Catch:
                bLoop = true;

                break;
        }

        // Nothing plays until the Spine state exists. The event hook is attached on the first call
        // that finds it.
        if (_myAnimation.state != null)
        {
            if (_bSetAnimEvent == false)
            {
                _myAnimation.state.Event += Event;
                _bSetAnimEvent = true;
            }

            _aniSb.Remove(0, _aniSb.Length);

            if (inStatus == eCharacterStatus.DeathAway)
            {
                _aniSb.Append(eCharacterStatus.Damage.ToString());      //죽었을때 애니메이션 나오지 말라고
            }
            else if( inStatus == eCharacterStatus.Catch)
                _aniSb.Append(eCharacterStatus.Stun.ToString());
            else if (inStatus == eCharacterStatus.None)
                _aniSb.Append(eCharacterStatus.Idle.ToString());     //foreach가 아직 호출 안됐을경우 로딩전 애니메이션 안틀려고
            else if (inStatus == eCharacterStatus.Wait)
                _aniSb.Append(eCharacterStatus.Idle.ToString());
			else if (inStatus == eCharacterStatus.Attack)
			{
                // Attack clips play faster by the attack-speed stat. A value of 0.25 gives
                // timeScale 1.25, so the clip's Spine events (Attack_Start, Attack_Shoot,
                // AniEnd_Attack) also arrive 25% sooner.
                _myAnimation.timeScale = 1f + _myCharDt.getAttackSpeed();
                _aniSb.Append(inStatus.ToString());
			}
            else
			{
				_myAnimation.timeScale = 1f;
				_aniSb.Append(inStatus.ToString());
			}

            var foundAnimation = _myAnimation.skeleton.data.FindAnimation(_aniSb.ToString());
            if (foundAnimation == null)
            {
                return;     //번외 스킬 + 없는 Animation 호출 방지
            }

            _myAnimation.state.SetAnimation(0, _aniSb.ToString(), bLoop);
        }
    }

    /// <summary>
    /// Plays the named clip once at normal speed. Unlike changeAnimation, it does not check that
    /// the clip exists.
    /// </summary>
    public void changeAnimationWithBase(string inStatus)
    {
        if (_myAnimation == null)
            return;

        if (_myAnimation.state != null)
        {
            if (_bSetAnimEvent == false)
            {
                _myAnimation.state.Event += Event;
                _bSetAnimEvent = true;
            }

            _myAnimation.timeScale = 1f;
            _myAnimation.state.SetAnimation(0, inStatus, false);
        }
    }

    /// <summary>
    /// initialSkinName is set as well as the live skin, so a re-initialized skeleton keeps the new
    /// skin. SetSlotsToSetupPose then refreshes the slot attachments for it.
    /// </summary>
    public void changeSkin(string skinName)
    {
        if (_myAnimation == null)
            return;

        _myAnimation.initialSkinName = skinName;
        _myAnimation.skeleton.SetSkin(skinName);
        _myAnimation.skeleton.SetSlotsToSetupPose();
    }

    /// <summary>
    /// Tints the whole skeleton. None returns it to white, which cleanup relies on when the unit is
    /// disabled.
    /// </summary>
    public void changeColor(eHitColor eColor)
    {
        if (_myAnimation == null)
            return;
        
        Color changeColor = Color.white;

        switch (eColor)
        {
            case eHitColor.None:
                changeColor = Color.white;
                break;
            case eHitColor.Blue:
                changeColor = Environments._colorIceBlue;
                break;
            case eHitColor.Red:
                changeColor = Environments._colorRed;
                break;
            case eHitColor.Purple:
                changeColor = Environments._colorPurple;
                break;
            case eHitColor.Yellow:
                changeColor = Color.yellow;
                break;
        }

        _myAnimation.skeleton.SetColor(changeColor);
    }

    /// <summary>
    /// Returns the clip's length in seconds, or 0 when the skeleton data or the clip is absent.
    /// </summary>
    public float getAniTime(string aniName)
    {
        float aniTime = 0f;

        if (_myAnimation == null || _myAnimation.skeleton == null || _myAnimation.skeleton.data == null)
            return aniTime;

        var animation = _myAnimation.skeleton.data.FindAnimation(aniName.ToString());
        if (animation != null)
            aniTime = animation.duration;

        return aniTime;
    }

    /// <summary>
    /// Spine event handler. Events are acted on only in Attack or AttackAdd, so events from other
    /// clips are ignored. AniEnd_Attack is handled first, and the status checked by the switch was
    /// read before it, so Attack_Start, Attack_End and Attack_Shoot in the same call still run.
    /// </summary>
    protected virtual void Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        switch(getStatus())
        {
            case eCharacterStatus.Attack:

                if (e.ToString().Equals("AniEnd_Attack"))
                    afterAttack();
                if (e.ToString().Equals("Attack_Start"))
                    MeleeAttack(true);
                else if (e.ToString().Equals("Attack_End"))
                    MeleeAttack(false);

                if (e.Data.Name.Equals("Attack_Shoot"))
                {
                    // The target's center is taken with this unit's z, so the shot stays in this
                    // unit's depth plane.
                    if (_myTarget != null)
                        _targetPos = new Vector3(_myTarget.getCenter().x, _myTarget.getCenter().y, _myTransform.position.z);
                    RangeAttack();
                }
                break;

			case eCharacterStatus.AttackAdd:
				
				if (e.ToString().Equals("AniEnd_Attack"))
					afterAttack();

				if (e.ToString().Equals("Attack_Start"))
					attackAddMelee(true);
				else if (e.ToString().Equals("Attack_End"))
					attackAddMelee(false);

				if (e.ToString().Equals("Attack_Shoot"))
					attackAddRange();

				break;
        }
    }

	/// <summary>
	/// Subclass hook for the AttackAdd melee window; empty here.
	/// </summary>
	public virtual void attackAddMelee(bool bOnOff)
	{

	}

	/// <summary>
	/// Subclass hook for the AttackAdd shot; empty here.
	/// </summary>
	public virtual void attackAddRange()
	{

	}

	/// <summary>
	/// After an attack clip ends, the unit waits through the after-attack delay.
	/// </summary>
	protected virtual void afterAttack()
    {
        setStatus(eCharacterStatus.DelayAfter);
    }

    /// <summary>
    /// Switches the melee collider only when its active state differs. When enabling it, initCol
    /// binds it to this unit as the attacker.
    /// </summary>
    protected virtual void MeleeAttack(bool bOnOff)
    {
        if (bOnOff == false && _attackColliderObj != null && _attackColliderObj.activeInHierarchy == true)
        {
            _attackColliderObj.SetActive(bOnOff);
        }

        else if (bOnOff == true && _attackColliderObj != null && _attackColliderObj.activeInHierarchy == false)
        {
            _attackColliderObj.SetActive(bOnOff);
            _attackCol.initCol(this);
        }

    }

    /// <summary>
    /// Subclass hook for ranged shots. _targetPos is already set when it runs.
    /// </summary>
    protected virtual void RangeAttack()
    {

    }

    /// <summary>
    /// Transition gate. From Death only Idle is accepted. SkillReady accepts Skill or Catch, Skill
    /// accepts Catch or SkillOut, Catch only CatchOut, Stun anything but Move, and Damage only
    /// DamageOut or Idle. Every other status accepts any change. A refused call is silently
    /// ignored. A death() during Skill therefore leaves Skill in place until SkillOut leads to
    /// DelayAfter, whose checkDeath retries it.
    /// </summary>
    public void setStatus(eCharacterStatus inStatus)
    {
        if (getStatus() == eCharacterStatus.Death)
        {
            if (inStatus != eCharacterStatus.Idle)
                return;
        }
        else if (getStatus() == eCharacterStatus.SkillReady)
        {
            if (inStatus != eCharacterStatus.Skill && inStatus != eCharacterStatus.Catch)
                return;
        }
        else if (getStatus() == eCharacterStatus.Skill)
        {
            if (inStatus != eCharacterStatus.Catch && inStatus != eCharacterStatus.SkillOut)
                return;
        }
        else if (getStatus() == eCharacterStatus.Catch)
        {
            if (inStatus != eCharacterStatus.CatchOut)
                return;
        }
        else if (getStatus() == eCharacterStatus.Stun)
        {
            if (inStatus == eCharacterStatus.Move)
                return;
        }
        else if (getStatus() == eCharacterStatus.Damage)
        {
            if (inStatus != eCharacterStatus.DamageOut && inStatus != eCharacterStatus.Idle)
                return;
        }

        _myStatus = inStatus;
    }

    public eCharacterStatus getStatus()
    {
        return _myStatus;
    }

    public override void Update()
    {
        base.Update();
        checkOppoBoss();

        // When _bExceptMe is set, the skeleton is also advanced by unscaled time, so it keeps
        // animating independently of Time.timeScale.
        if(_bExceptMe == true)
            _myAnimation.Update(Time.unscaledDeltaTime);
    }

    void checkOppoBoss()
    {
        if(getStatus() == eCharacterStatus.Idle || getStatus() == eCharacterStatus.Delay
            || getStatus() == eCharacterStatus.Attack || getStatus() == eCharacterStatus.Move)
        {
            eTeam oppoTeam = eTeam.None;

            if (_myTeam == eTeam.Team1)
                oppoTeam = eTeam.Team2;
            else if (_myTeam == eTeam.Team2)
                oppoTeam = eTeam.Team1;
        }
    }

    public override sAttackPower getAttackPower()
    {
        return new sAttackPower(_myCharDt.getAttackPower());
    }

    public override void slowExceptMe(bool bOnOff)
    {
        base.slowExceptMe(bOnOff);
    }

    
    /// <summary>
    /// Starts a search only if none is running, so it can be called every frame from Move and Wait.
    /// </summary>
    protected void startSearchCR()
    {
        if (_bDuringSearching == false)
            StartCoroutine(findSingleTargetCR());

    }

    /// <summary>
    /// tickCnt goes 1, 2, 3, 4, so a search runs on every fourth frame. The loop ends once a target
    /// is held, except when the opponent is Team2 and base attackers exist; then it keeps searching
    /// even with a target.
    /// </summary>
    private IEnumerator findSingleTargetCR()
    {
        bool bDone = false;
        int tickCnt = 0;

        _bDuringSearching = true;

        while (bDone == false)
        {
            tickCnt++;
            if (tickCnt > 3)
            {
                findSingleTargetFn();
                tickCnt = 0;
            }

            if (_myOppoTeam == eTeam.Team2)
            {
                if (GameSceneClass._gMGGame._gTeamManager.isBaseAttackers())
                {
                    bDone = false;
                }
                else if (_myTarget != null)
                {
                    bDone = true;
                }
            }
            else if (_myTarget != null)
            {
                bDone = true;
            }
            yield return null;
        }

        _bDuringSearching = false;
    }

    /// <summary>
    /// Looks for the nearest opponent of this unit's attack type within _detectRange of its center.
    /// The result is cast to CONCharacter, so the team manager must return characters.
    /// </summary>
    private void findSingleTargetFn()
    {
        CONEntity target = GameSceneClass._gMGGame._gTeamManager.findSingleTargetNear(_myOppoTeam, _detectRange, getCenter(), _attackType);

        if (target != null)
        {
            _myTarget = target;
            _myTargetChar = (CONCharacter)_myTarget;
            // Each successful search starts a new watcher, so several watchers can run on the same
            // target. Each one ends once the target is cleared.
            Timing.RunCoroutine(checkTargetChar());
        }
    }

    /// <summary>
    /// Runs on MEC Timing rather than as a Unity coroutine, and checks the target once per frame.
    /// </summary>
    IEnumerator<float> checkTargetChar()
    {
        bool bDone = false;
        while (bDone == false)
        {
            if (_myTargetChar != null)
            {
                // The target is dropped once it is dead, flying away, or outside the detect range
                // on the x axis. After the clear, _myTargetChar is null, so the other watchers end
                // too.
                if (!(_myTargetChar.getStatus() != eCharacterStatus.Death
                    && _myTargetChar.getStatus() != eCharacterStatus.DeathAway
                    && Mathf.Abs(getCenter().x - _myTarget.getCenter().x) < _detectRange))
                {
                    clearTarget();
                    bDone = true;
                }
            }
            else
                bDone = true;
            yield return Timing.WaitForOneFrame;
        }
    }

    /// <summary>
    /// Both references are cleared together. checkTargetChar stops when it sees the null.
    /// </summary>
    public void clearTarget()
    {
        _myTarget = null;
        _myTargetChar = null;
    }

    /// <summary>
    /// Waits until something outside sets a status, then hands over.
    /// </summary>
    protected virtual IEnumerator NoneState()
    {
        while (getStatus() == eCharacterStatus.None)
        {
            yield return null;
        }

        NextState();
    }

    /// <summary>
    /// Kinds above 1003 leave Idle for Move one frame later. Lower kinds stay idle until another
    /// caller changes their status.
    /// </summary>
    protected virtual IEnumerator IdleState()
    {
        checkDeath();
        _myVelocity = Vector3.zero;

        while (getStatus() == eCharacterStatus.Idle)
        {
            yield return null;

            if ((int)_myKind > 1003)
                setStatus(eCharacterStatus.Move);
        }

        NextState();
    }

    protected virtual IEnumerator MoveState()
    {
        // A Team2 unit turns its be-hit collider back on and registers it again if it was off.
        if (_myTeam == eTeam.Team2 && _beHitColliderObj.activeInHierarchy == false)
        {
            _beHitColliderObj.SetActive(true);
            _beHitCol.addEntityCol(this);
        }
        checkDeath();
        setMoveSpeed();

        // Each frame: check for death, keep the team velocity, face the way it moves, check base
        // range, make sure a search runs, and stop to Delay once a target is held.
        while (getStatus() == eCharacterStatus.Move)
        {
            checkDeath();
            setMoveSpeed();
            moveDirection();
            checkBaseDistance();
            startSearchCR();
            if (_myTarget != null)
            {
                setStatus(eCharacterStatus.Delay);
            }

            if(_myTeam == eTeam.Team2)
            {
                float baseX;
                Vector3 basePos;
                basePos = GameSceneClass._gMGGame._gStageManager._baseEn[0]._myTransform.position;
                baseX = basePos.x;
                // A Team2 unit may not pass the base. With the base at x 0, a unit at -0.1 is
                // placed at 2 and stops to Delay.
                if (_myTransform.position.x <= baseX)
                {
                    _myTransform.position = new Vector3(baseX + 2, _myTransform.position.y, _myTransform.position.z);
                    setStatus(eCharacterStatus.Delay);
                }
            }
            
            yield return null;
        }

        NextState();
    }

    protected virtual IEnumerator DelayState()
    {
        checkDeath();
        _myVelocity = Vector3.zero;
        // The delay is the base delay plus a random extra. A base of 1.0 with a random part of 0.5
        // gives between 1.0 and 1.5 s.
        float myDelayTime = _myCharDt.getAttackDelay() + Random.Range(0.0f, _myCharDt.getAttackDelayRandom());

        while (getStatus() == eCharacterStatus.Delay)
        {
            myDelayTime -= Time.deltaTime;

            if (myDelayTime <= 0)
                setStatus(eCharacterStatus.Attack);

            yield return null;
        }
        startSearchCR();

        // A target lost during the delay cancels the attack: a living unit without a target goes
        // back to Move instead.
        if (_myTarget == null && _myCurHP > 0)
            setStatus(eCharacterStatus.Move);

        NextState();
    }

    protected virtual IEnumerator DelayAfterState()
    {
        checkDeath();
        _myVelocity = Vector3.zero;
        // Uses the after-attack delay with the same random extra. When it expires, the unit
        // returns to Delay, which starts the next attack.
        float myDelayTime = _myCharDt.getAttackAfterDelay() + Random.Range(0.0f, _myCharDt.getAttackDelayRandom());

        while (getStatus() == eCharacterStatus.DelayAfter)
        {
            myDelayTime -= Time.deltaTime;

            if (myDelayTime <= 0)
                setStatus(eCharacterStatus.Delay);

            yield return null;
        }
        startSearchCR();

        if (_myTarget == null && _myCurHP > 0)
            setStatus(eCharacterStatus.Move);

        // Team1 melee units always go to Wait from here, even over the Move set just above.
        // Without a target, they first scan for one within 5 times their attack range.
        if (_myTeam == eTeam.Team1 && _attackType.Equals("Melee"))
        {
            if (_myTarget != null)
                setStatus(eCharacterStatus.Wait);
            else
            {
                searchLRTarget();
                setStatus(eCharacterStatus.Wait);
            }
        }

        NextState();
    }

    /// <summary>
    /// Waits in place and decides whether to close in, attack or move on.
    /// </summary>
    protected virtual IEnumerator WaitState()
    {
        checkDeath();
        _myVelocity = Vector3.zero;

        while (getStatus() == eCharacterStatus.Wait)
        {
            startSearchCR();
            if (_myTarget != null)
            {
                tDistanceInWait = Mathf.Abs(_myTransform.position.x - _myTarget._myTransform.position.x);
                // With an attack range of 2, a target under 3 units away on x starts an attack. A
                // farther target sets _moveDir toward it and drops to Idle, which leads to Move
                // for kinds above 1003.
                if (tDistanceInWait < _attackRange * 1.5f)
                    setStatus(eCharacterStatus.Delay);
                else
                {
                    if (_myTransform.position.x - _myTarget._myTransform.position.x > 0)
                        _moveDir = eMoveDir.Left;
                    else
                        _moveDir = eMoveDir.Right;
                    setStatus(eCharacterStatus.Idle);
                }
            }
            else
            {
                // Without a target, the unit heads left while base attackers exist and right
                // otherwise.
                if (GameSceneClass._gMGGame._gTeamManager.isBaseAttackers())
                    _moveDir = eMoveDir.Left;
                else
                    _moveDir = eMoveDir.Right;
                setStatus(eCharacterStatus.Move);
            }
            yield return null;
        }

        NextState();
    }

    /// <summary>
    /// Last x distances to the target measured by startNearTargetSearch and WaitState.
    /// </summary>
    float tDistanceInMove = 0f;
    float tDistanceInWait = 0f;

    /// <summary>
    /// Resets the hit counter so this swing can land again, and faces the target. The Spine events
    /// then end the state via afterAttack.
    /// </summary>
    protected virtual IEnumerator AttackState()
    {
        checkDeath();
        _myHitCurCount = 0;
		_atkCount++;
        if (_myTarget != null)
            changeDirectionInAttack();

        while (getStatus() == eCharacterStatus.Attack)
        {
            yield return null;
        }
        // Turns the melee collider off on exit in case Attack_End never fired.
        MeleeAttack(false);
        NextState();
    }

	protected virtual IEnumerator AttackAddState()
	{
		checkDeath();
		_myHitCurCount = 0;
		// Resetting here makes _atkCount count Attack states since the last AttackAdd or enable.
		_atkCount = 0;
		if (_myTarget != null)
			changeDirectionInAttack();

		while (getStatus() == eCharacterStatus.AttackAdd)
		{
			yield return null;
		}
		MeleeAttack(false);
		NextState();

	}

	protected virtual IEnumerator DamageState()
    {
        checkDeath();
        while (getStatus() == eCharacterStatus.Damage)
        {
            yield return null;
        }

        NextState();
    }

    protected virtual IEnumerator DeathAwayState()
    {
        // The int overload of Random.Range, so rdnVal is a whole number from 10 to 14.
        float rdnVal = Random.Range(10, 15);
        // The unit is thrown opposite its facing and upward, scaled by _deathAwayRate. With rdnVal
        // 12, facing right and a rate of 0.5, the velocity is (-6, 12).
        _myVelocity = new Vector3(rdnVal * _myTransform.localScale.x * -1 * _deathAwayRate, rdnVal * 2 * _deathAwayRate, 0);
        
        while (getStatus() == eCharacterStatus.DeathAway)
        {
            _myVelocity = new Vector3(_myVelocity.x, _myVelocity.y + (Environments._gravity * Time.deltaTime), _myVelocity.z);
            // Only once falling and back at or below the spawn height does the unit move on to
            // Death.
            if (_myVelocity.y <= 0)
            {
                if (_myTransform.position.y <= _myGeneratedYPos)
                {
                    setStatus(eCharacterStatus.Death);
                }
            }
            yield return null;
        }

        NextState();
    }

    protected virtual IEnumerator DeathState()
    {
        // Sent once on entry, so statistics record the death when Death begins rather than when
        // the unit is removed.
        sendDeathMsg();

        // Kinds below 1500 bounce: a fall speed of -8 becomes +4 upward at half the horizontal
        // speed. Other kinds stop in place.
        if ((int)_myKind < 1500)
            _myVelocity = new Vector3(_myVelocity.x * 0.5f, _myVelocity.y * -0.5f, 0);
        else
            _myVelocity = Vector3.zero;

        float leftTime = 1.5f;
        // The clip named after the status sets how long the body stays; 1.5 s is used when the
        // clip is absent.
        var animation = _myAnimation.skeleton.data.FindAnimation(_myStatus.ToString());
        if (animation != null)
        {
            leftTime = animation.duration;
        }

        while (getStatus() == eCharacterStatus.Death)
        {
            leftTime -= Time.deltaTime;

            // Gravity and landing apply only while moving horizontally, so a stopped body stays
            // put.
            if (_myVelocity.x != 0)
                _myVelocity = new Vector3(_myVelocity.x, _myVelocity.y + (Environments._gravity * Time.deltaTime), _myVelocity.z);
            
            if (_myVelocity.x != 0 && _myVelocity.y <= 0)
            {
                if (_myTransform.position.y <= _myGeneratedYPos)
                {
                    _myVelocity = Vector3.zero;
                }
            }

            if (leftTime <= 0)
            {
                // Kinds from 1500 are reported to the hero manager as CONHero before the object is
                // deactivated.
                if((int)_myKind >= 1500)
                    GameSceneClass._gMGGame._gHeroManager.heroDead((CONHero)this, _myTeam);
                setActive(false);
            }
            
            yield return null;
        }

        NextState();
    }

    /// <summary>
    /// Waits one frame, then resumes moving.
    /// </summary>
    protected virtual IEnumerator DamageOutState()
    {
        yield return null;
        setStatus(eCharacterStatus.Move);
        NextState();
    }

    /// <summary>
    /// After a skill, the unit waits through the after-attack delay.
    /// </summary>
    protected virtual IEnumerator SkillOutState()
    {
        yield return null;
        setStatus(eCharacterStatus.DelayAfter);
        NextState();
    }

    protected virtual IEnumerator CatchState()
    {
        while (getStatus() == eCharacterStatus.Catch)
        {
            yield return null;
        }

        NextState();
    }

    /// <summary>
    /// Leaves a catch through Idle.
    /// </summary>
    protected virtual IEnumerator CatchOutState()
    {
        yield return null;
        setStatus(eCharacterStatus.Idle);
        NextState();
    }

    protected virtual IEnumerator StunState()
    {
        // The stun effect is placed 0.5 above the HP bar height and parented so that it follows
        // the unit.
        _stunEff = (CONEffect)GameSceneClass._gMGPool.createObj(ePrefabs.Fx_Stun, new Vector3(_myTransform.position.x, _myTransform.position.y + _charConfigDt.HPBarPos + 0.5f, _myTransform.position.z));
        _stunEff.transform.parent = _myTransform;

        checkDeath();
        while (getStatus() == eCharacterStatus.Stun)
        {
            yield return null;
        }

        // The effect is detached before deactivation so that it can go back to the pool
        // independently of this unit.
        _stunEff.transform.parent = null;
        _stunEff.setActive(false);
        NextState();
    }

    /// <summary>
    /// Leaves a stun through Idle.
    /// </summary>
    protected virtual IEnumerator StunOutState()
    {
        yield return null;
        setStatus(eCharacterStatus.Idle);
        NextState();
    }

    /// <summary>
    /// Stops, plays the skill particle and waits for Skill or Catch.
    /// </summary>
    protected virtual IEnumerator SkillReadyState()
    {
        checkDeath();
        _myVelocity = Vector3.zero;
        Global.playParticle(ePrefabs.Fx_Skill, _myTransform.position);


        while (getStatus() == eCharacterStatus.SkillReady)
        {
            yield return null;
        }

        NextState();
    }

    protected virtual IEnumerator SkillState()
    {
        // Reset on entry so each skill starts unfired.
        _bSkillShot = false;
        while (getStatus() == eCharacterStatus.Skill)
        {
            yield return null;
        }

        NextState();
    }

    protected virtual IEnumerator VictoryState()
    {
        float tlimit = 1f;
        _myVelocity = Vector3.zero;

        float addHp = 0.2f;
        // Kinds 1500 to 2999 regain 20% of max HP on victory. With a max of 500, that is +100.
        if((int)_myKind >= 1500 && (int)_myKind < 3000)
        {
            _myCurHP += _myCharDt.getHP() * addHp;
        }
        
        while (getStatus() == eCharacterStatus.Victory)
        {
            tlimit -= Time.deltaTime;
            // After about one second the celebration ends and the unit returns to Idle.
            if (tlimit < 0)
                setStatus(eCharacterStatus.Idle);
            yield return null;
        }

        NextState();
    }

    /// <summary>
    /// Each state coroutine ends by calling this. It starts the clip for the current status, then
    /// the coroutine named after it, for example Delay starts "DelayState". Every status must have
    /// a non-public instance method with that name on the runtime type, or mi is null. Overrides in
    /// subclasses are picked up because GetType returns the runtime type.
    /// </summary>
    protected void NextState()
    {
        _sb.Remove(0, _sb.Length);

        _sb.Append(getStatus().ToString());
        _sb.Append("State");
        changeAnimation(getStatus());
        MethodInfo mi = this.GetType().GetMethod(_sb.ToString(), BindingFlags.NonPublic | BindingFlags.Instance);
        // StartCoroutine runs the new state at once up to its first yield, so that state's entry
        // code runs inside this call.
        StartCoroutine((IEnumerator)mi.Invoke(this, null));
    }

    /// <summary>
    /// Team1 moves toward +x and Team2 toward -x at the current move speed. Any other team keeps
    /// its velocity.
    /// </summary>
    protected void setMoveSpeed()
    {
        if (_myTeam == eTeam.Team1 && _myVelocity != new Vector3(_myCharDt.getMoveSpeed(), 0f, 0f))
            _myVelocity = new Vector3(_myCharDt.getMoveSpeed(), 0f, 0f);
        else if (_myTeam == eTeam.Team2 && _myVelocity != new Vector3(_myCharDt.getMoveSpeed() * -1f, 0f, 0f))
            _myVelocity = new Vector3(_myCharDt.getMoveSpeed() * -1f, 0f, 0f);
    }

    /// <summary>
    /// Uses _moveDir instead of the team to choose the sign.
    /// </summary>
    protected void setMoveSpeedByDir()
    {
        if (_moveDir == eMoveDir.Right)
            _myVelocity = new Vector3(_myCharDt.getMoveSpeed(), 0f, 0f);
        else if (_moveDir == eMoveDir.Left)
            _myVelocity = new Vector3(_myCharDt.getMoveSpeed() * -1f, 0f, 0f);
    }

    /// <summary>
    /// Flips the sprite through the sign of localScale.x. A zero x velocity keeps the current
    /// facing.
    /// </summary>
    protected void moveDirection()
    {
        if (_myVelocity.x < 0)
        {
            if (_myTransform.localScale.x != -1f)
            {
                _myTransform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }
        else if (_myVelocity.x > 0)
        {
            if (_myTransform.localScale.x != 1f)
            {
                _myTransform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }


    /// <summary>
    /// Faces the target. If both are at the same x, the facing stays unchanged.
    /// </summary>
    protected void changeDirectionInAttack()
    {
        if (_myTarget._myTransform.position.x - _myTransform.position.x < 0)
        {
            if (_myTransform.localScale.x != -1f)
            {
                _myTransform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }
        else if (_myTarget._myTransform.position.x - _myTransform.position.x > 0)
        {
            if (_myTransform.localScale.x != 1f)
            {
                _myTransform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// Outside Wait, keeps the unit between base x + 3.5 and base x + 20. With the base at 0,
    /// passing 20 turns it left and dropping under 3.5 turns it right, with an Idle at each turn.
    /// </summary>
    protected void checkCurMoveDir()
    {
        if (getStatus() != eCharacterStatus.Wait)
        {
            if (_moveDir == eMoveDir.Right)
            {
                if (_myTransform.position.x > GameSceneClass._gMGGame._gStageManager._baseEn[0]._myTransform.position.x + 20)
                {
                    _moveDir = eMoveDir.Left;
                    setStatus(eCharacterStatus.Idle);
                }
            }
            else if (_moveDir == eMoveDir.Left)
            {
                if (_myTransform.position.x < GameSceneClass._gMGGame._gStageManager._baseEn[0]._myTransform.position.x + 3.5f)
                {
                    _moveDir = eMoveDir.Right;
                    setStatus(eCharacterStatus.Idle);
                }
            }
        }
    }

    /// <summary>
    /// With an attack range of 2, a target under 3 units away on x starts an attack. Otherwise, a
    /// wider scan looks for a target within 10.
    /// </summary>
    protected void startNearTargetSearch()
    {
        if (_myTarget != null)
        {
            tDistanceInMove = Mathf.Abs(_myTransform.position.x - _myTarget._myTransform.position.x);
            if (tDistanceInMove < _attackRange * 1.5f)
                setStatus(eCharacterStatus.Delay);              //사정거리니까 바로 공격
            else
                searchLRTarget();
        }
        else
            searchLRTarget();
    }

    /// <summary>
    /// If nothing is found, the current target and direction are kept.
    /// </summary>
    private void searchLRTarget()
    {
        CONEntity target = GameSceneClass._gMGGame._gTeamManager.findSingleTargetNear(_myOppoTeam, _attackRange*5f, getCenter(), _attackType);
        if (target != null)
        {
            _myTarget = target;
            _myTargetChar = (CONCharacter)_myTarget;
            if (_myTransform.position.x - _myTarget._myTransform.position.x > 0)
                _moveDir = eMoveDir.Left;
            else
                _moveDir = eMoveDir.Right;
        }
    }


    /// <summary>
    /// Reports the death with real time since startup, this entity, its kind and its team.
    /// </summary>
    private void sendDeathMsg()
    {
        sGSD msg = default(sGSD);
        msg._msg = eMsg.CharacterDeath;
        msg._msgTime = Time.realtimeSinceStartup;
        msg._senderEn = this;
        msg._senderObj = _myKind;
        msg._senderTeam = _myTeam;
        MGGameStatistics.instance.sendMessage(msg);
    }
}
