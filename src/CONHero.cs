using UnityEngine;
using System.Collections;

// A hero: moves like a footman once sent out, and casts its skill (SkillReady, Skill, SkillOut)
// when the hero manager sets SkillReady. The skill hits every enemy in the attack area, placed on
// the target (or in front of the hero when it has none), with the skill damage.
public class CONHero : CONPatrolUnit
{
    public const int SKILL_MAX_HIT = 99;

    private GameDataEditor.GDESkillData _skillDt;
    private BaseHitData _skillHitData;

    public override void Awake()
    {
        base.Awake();
        _skillHitData = new BaseHitData();
        SetSkillData();
    }

    protected override void firstUpdate()
    {
        base.firstUpdate();
        _moveDir = eMoveDir.Right;
        NextState();
    }

    public void SetSkillData()
    {
        _skillDt = DBLoader.GetSkillData(_myKind.ToString());
    }

    public float getSkillDamage()
    {
        return _skillDt.Damage + _skillDt.DamageInc * (_myLv - 1);
    }

    public float getSkillWp()
    {
        return getSummonWpCost();
    }

    public float getSkillCoolTime()
    {
        return getSummonCool();
    }

    // True while the hero is out in the field and free to start a skill.
    public bool ableToUseSkill()
    {
        if (_myGameObject.activeInHierarchy == false)
            return false;

        switch (getStatus())
        {
            case eCharacterStatus.None:
            case eCharacterStatus.Damage:
            case eCharacterStatus.Catch:
            case eCharacterStatus.Stun:
            case eCharacterStatus.SkillReady:
            case eCharacterStatus.Skill:
            case eCharacterStatus.SkillOut:
            case eCharacterStatus.Death:
            case eCharacterStatus.DeathAway:
                return false;
        }
        return true;
    }

    public override BaseHitData getHitData()
    {
        if (_bSkillShot)
        {
            _skillHitData._hitMaxCount = SKILL_MAX_HIT;
            _skillHitData._attackPower = new sAttackPower(getSkillDamage());
            return _skillHitData;
        }
        return base.getHitData();
    }

    protected override IEnumerator SkillReadyState()
    {
        StartCoroutine(changeStatusAfter(eCharacterStatus.Skill, getAniTime("SkillReady")));
        return base.SkillReadyState();
    }

    protected override IEnumerator SkillState()
    {
        StartCoroutine(skillShot());
        return base.SkillState();
    }

    IEnumerator changeStatusAfter(eCharacterStatus inStatus, float inTime)
    {
        yield return new WaitForSeconds(inTime);
        setStatus(inStatus);
    }

    // Waits one frame so SkillState has cleared _bSkillShot, then keeps the skill hit on for the clip.
    IEnumerator skillShot()
    {
        yield return null;

        _bSkillShot = true;
        _myHitCurCount = 0;
        // A new swing first, so with no target the centre is the area in front of the hero, not the last shot's spot.
        _attackCol.initCol(this);
        shootAt(_myTarget != null ? _myTarget.getCenter() : _attackCol.getCenter());

        yield return new WaitForSeconds(getAniTime("Skill"));

        _bSkillShot = false;
        _attackColliderObj.SetActive(false);
        _attackCol.initCol(this);
        setStatus(eCharacterStatus.SkillOut);
    }

    protected override void MeleeAttack(bool bOnOff)
    {
        if (bOnOff == false || _attackType.Equals("Melee"))
            base.MeleeAttack(bOnOff);
    }

    protected override void RangeAttack()
    {
        if (_attackType.Equals("Range"))
            shootAt(_targetPos);
    }
}
