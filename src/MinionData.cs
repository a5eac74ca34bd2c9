/// <summary>
/// Serializable level and enhance records, one shape shared by minions and gates.
/// </summary>
[System.Serializable]
public class MinionData
{
	public int lv;
	public int enhanceLv;
	public int enhanceNeedNum;
}

[System.Serializable]
public class GateData
{
	public int lv;
	public int enhanceLv;
	public int enhanceNeedNum;
}
