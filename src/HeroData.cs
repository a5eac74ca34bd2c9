/*
 * A serializable per-hero save record. The kind constructor starts a hero at level 1, taking its
 * level-up cost from upgradeDts[5].CostFirst.
 */
using UnityEngine;

[System.Serializable]
public class HeroData
{
	public ePrefabs _myKind;
	public int _myLv;
	public int _enhanceLv;
	public int _myDeckNum;			//출전덱 번호, 0은 미출전
	public int _levelUpCost;
	public bool _bOwned;

	public HeroData()
	{
	}

	public HeroData(ePrefabs kind)
	{
		_myKind = kind;
		_myLv = 1;
		_levelUpCost = DBLoader.upgradeDts[5].CostFirst;
	}
}

public class HeroUIData
{
	public Sprite[] _faceSpr;		//0 : On, 1 : Off
}
