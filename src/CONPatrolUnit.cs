using System.Collections;

// Heroes and footmen: while moving they patrol in front of the base and walk to the nearest enemy.
public abstract class CONPatrolUnit : CONCharacter
{
    protected override IEnumerator MoveState()
    {
        while (getStatus() == eCharacterStatus.Move)
        {
            checkDeath();
            startSearchCR();
            startNearTargetSearch();
            checkCurMoveDir();
            setMoveSpeedByDir();
            moveDirection();

            yield return null;
        }

        NextState();
    }
}
