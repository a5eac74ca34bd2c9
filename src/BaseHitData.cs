/// <summary>
/// Attack payload types: a hit cap and hit type with physical and magic power, magic defaulting to
/// zero, plus a typed heal power.
/// </summary>
public struct sAttackPower
{
	public float _pPower;			//물리
	public float _mPower;			//마법

	public sAttackPower(float pPower, float mPower = 0f)
	{
		_pPower = pPower;
		_mPower = mPower;
	}
}

public struct sHealPower
{
	public float _hPower;
	public ePowerType _type;
}

public class BaseHitData
{
	public int _hitMaxCount;
	public eHitType _hitType;
	public sAttackPower _attackPower;
	public sHealPower _healPower;
}
