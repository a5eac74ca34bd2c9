using UnityEngine;
using System.Collections;

// A unit that stays where it is placed and shoots (towers, bowmen, bombers, catapults): its attack
// collider is switched on at the target's centre on Attack_Shoot.
public class CONTower : CONCharacter
{
    protected override void firstUpdate()
    {
        base.firstUpdate();
        setStatus(eCharacterStatus.Idle);
        NextState();
    }

    protected override IEnumerator MoveState()
    {
        _myVelocity = Vector3.zero;

        while (getStatus() == eCharacterStatus.Move)
        {
            checkDeath();
            startSearchCR();
            if (_myTarget != null)
                setStatus(eCharacterStatus.Delay);

            yield return null;
        }

        NextState();
    }

    protected override void MeleeAttack(bool bOnOff)
    {
        if (bOnOff == false)
            base.MeleeAttack(false);
    }

    protected override void RangeAttack()
    {
        shootAt(_targetPos);
    }
}
