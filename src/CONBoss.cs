using UnityEngine;

// A team's base (gate). It never moves; its HP is the battle's base HP, and its fall is the team's defeat.
public class CONBoss : CONCharacter
{
    protected override void firstUpdate()
    {
        base.firstUpdate();
        NextState();
    }

    public void checkMyDirection()
    {
        _myTransform.localScale = new Vector3(_myTeam == eTeam.Team1 ? 1f : -1f, 1f, 1f);
    }

    public void restoreMyHp()
    {
        _myCurHP = _myCharDt.getHP();
        GamePlayData._baseCurHp = _myCurHP;

        if (_beHitColliderObj != null && _beHitColliderObj.activeInHierarchy == false)
            _beHitColliderObj.SetActive(true);
    }

    public override bool beHit(CONEntity inOppoEn, BaseHitData inData)
    {
        bool bDeath = base.beHit(inOppoEn, inData);

        GamePlayData._baseCurHp = _myCurHP;
        if (bDeath)
            GameSceneClass._gMGGame._gStageManager.defeatMessage(_myTeam);

        return bDeath;
    }
}
