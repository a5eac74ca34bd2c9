[System.Serializable]
public class TowerData
{
	public ePrefabs _myKind;
	public int _myLv;
	public int _starGrade;
	public int _enhanceLv;
	public int _enhanceNeedNum;
	public int _reinforce1Lv;
	public int _reinforce2Lv;
	public int _obtainNum;
	public int _myDeckNum;			//출전덱 번호, 0은 미출전
	public int _upgradeCost;
	public int _accumulatedStone;
	public bool _bOwned;

	public TowerData()
	{
	}

	// The grade is the last digit of the kind name, as UIBuildTower reads it ("...2" is grade 2).
	public TowerData(ePrefabs kind)
	{
		string name = kind.ToString();
		_myKind = kind;
		_myLv = 1;
		_starGrade = name[name.Length - 1] - '0';
		_enhanceNeedNum = 1;
		_upgradeCost = DBLoader.upgradeDts[6].CostFirst;
	}
}
