using System.Collections;

// A wave's monster: walks at the gate from the moment it appears. The boss kind (ExtraValue
// BossIdNum) keeps the boss HP of the top bar.
public class CONMonster : CONCharacter
{
    protected override void firstUpdate()
    {
        base.firstUpdate();
        setStatus(eCharacterStatus.Idle);
        NextState();
    }

    public override bool beHit(CONEntity inOppoEn, BaseHitData inData)
    {
        bool bDeath = base.beHit(inOppoEn, inData);

        if ((int)_myKind == DBLoader.extraValDts[0].BossIdNum)
            GamePlayData._bossCurHp = _myCurHP;

        return bDeath;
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
