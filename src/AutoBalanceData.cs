/// <summary>
/// Serializable per-player counters of plays, win and loss streaks, ad views and a monster level
/// multiplier.
/// </summary>
[System.Serializable]
public class AutoBalanceData
{
	public int playCount;			//플레이 횟수
	public int winCount;			//연속 승리 횟수
	public int lossCount;			//연속 패배 횟수
	public float monAvgLevel;		//몬스터 레벨 배수
	public int adsCount;			//광고 시청 횟수
}
