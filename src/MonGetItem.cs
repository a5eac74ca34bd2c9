using UnityEngine;

// The chest or gem a monster drops: it rises for SHOW_TIME seconds and switches itself off.
public class MonGetItem : CONEntity
{
    public const float SHOW_TIME = 1.5f;
    public const float RISE_SPEED = 1f;

    public int _itemNo;
    public int _itemCnt;
    private float _leftTime;

    public override void OnEnable()
    {
        base.OnEnable();
        _leftTime = SHOW_TIME;
    }

    public void GetItem(int inItemNo, int inItemCnt)
    {
        _itemNo = inItemNo;
        _itemCnt = inItemCnt;
        _myVelocity = new Vector3(0f, RISE_SPEED, 0f);
    }

    public override void Update()
    {
        base.Update();

        _leftTime -= Time.deltaTime;
        if (_leftTime <= 0f)
            setActive(false);
    }
}
