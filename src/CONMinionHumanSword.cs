using UnityEngine;

// Footman: waits at the gate until the wave starts, then patrols in front of the base and walks to
// the nearest enemy.
public class CONMinionHumanSword : CONPatrolUnit
{
    protected override void firstUpdate()
    {
        base.firstUpdate();
        NextState();
    }

    // Sends the footman out, bringing a fallen one back at the saved level first.
    public void StartMoveStatus()
    {
        if (_myGameObject.activeSelf == false)
        {
            setActive(true);
            initChar(UserData._FootManData.lv, UserData._FootManData.enhanceLv);
        }

        _moveDir = eMoveDir.Right;
        setStatus(eCharacterStatus.Idle);
        setStatus(eCharacterStatus.Move);
    }
}
