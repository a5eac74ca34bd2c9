using UnityEngine;

// HP bar over a character: the child "Bar" is scaled in x to the owner's HP rate each frame.
public class CONHpGauge : CONEntity
{
    public CONCharacter _owner;
    private Transform _barTs;

    public override void Awake()
    {
        base.Awake();
        _barTs = _myTransform.Find("Bar");
    }

    public void InitHp(CONCharacter inOwner)
    {
        _owner = inOwner;
        setHp(_owner._myCharDt.getHP(), _owner._myCurHP);
    }

    public override void Update()
    {
        base.Update();
        setHp(_owner._myCharDt.getHP(), _owner._myCurHP);
    }

    public void setHp(float inMaxHp, float inCurHp)
    {
        _barTs.localScale = new Vector3(Mathf.Clamp01(inCurHp / inMaxHp), 1f, 1f);
    }

    protected override void cleanUpOnDisable()
    {
        _owner = null;
    }
}
