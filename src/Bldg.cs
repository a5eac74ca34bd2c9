/*
 * Saved building record that points at a GDEBldgData row by Index, prices its next upgrade from
 * that row's base and per-upgrade amounts, and pays for it through the currency UI.
 */
using GameDataEditor;

[System.Serializable]
public class Bldg
{
	public int _bldgNo;				//건물 데이터 Index
	public int _slotNo;
	public int _upgradeCnt;
	public int _startTime;
	public int _endTime;			//건설 완료 시각, 0 또는 -1은 건설중 아님

	public void CopyData(GDEBldgData data)
	{
		// Only the row index is copied; slot, count and times keep their current values.
		_bldgNo = data.Index;
	}

	public GDEBldgData GetBldgData()
	{
		return DBLoader.GetBldgData(_bldgNo);
	}

	// Costs and time grow by the data's increase per upgrade done.
	public int GetNeedGold()
	{
		// With GoldFirst 100, GoldIncrease 50 and _upgradeCnt 2 this is 100 + 50 × 2 = 200.
		return GetBldgData().GoldFirst + GetBldgData().GoldIncrease * _upgradeCnt;
	}

	public int GetNeedWood()
	{
		return GetBldgData().WoodFirst + GetBldgData().WoodIncrease * _upgradeCnt;
	}

	public int GetNeedJewel()
	{
		return GetBldgData().JewelFirst + GetBldgData().JewelIncrease * _upgradeCnt;
	}

	public int GetNeedTime()
	{
		return GetBldgData().TimeFirst + GetBldgData().TimeIncrease * _upgradeCnt;
	}

	// Pays for one town upgrade and raises its count.
	public void UpdateUserData()
	{
		// Costs are read before the count is raised, so the current level's price is paid; this
		// object's own _upgradeCnt is left unchanged here.
		string indexName = GetBldgData().IndexName;
		GameSceneClass._gUiCurrency.UpdateGold(-GetNeedGold(), true);
		GameSceneClass._gUiCurrency.UpdateWood(-GetNeedWood(), true);
		GameSceneClass._gUiCurrency.UpdateJewel(-GetNeedJewel(), true);
		if (indexName.Contains("bldg_forge_"))
			UserTownData.SetHeroAttackMaxCnt(indexName, _upgradeCnt + 1);
		else
			UserTownData.SetUpgradeCnt(indexName, _upgradeCnt + 1);
	}
}
