using UnityEngine;

// A pooled effect; with _lifeTime above 0 it switches itself off after that many seconds.
public class CONEffect : CONEntity
{
    public float _lifeTime;
    private float _leftTime;

    public override void OnEnable()
    {
        base.OnEnable();
        _leftTime = _lifeTime;
    }

    public override void Update()
    {
        base.Update();

        if (_lifeTime > 0f)
        {
            _leftTime -= Time.deltaTime;
            if (_leftTime <= 0f)
                setActive(false);
        }
    }
}
