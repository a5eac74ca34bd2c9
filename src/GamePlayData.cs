using System.Collections.Generic;

/// <summary>
/// 전투 중 성문, 보스 체력과 팀별 마나(WP)
/// </summary>
public class GamePlayData
{
	public static float _baseCurHp;
	public static float _baseMaxHp;
	public static float _bossCurHp;
	public static float _bossMaxHp;

	public static Dictionary<eTeam, float> _wpDic = new Dictionary<eTeam, float>() { { eTeam.Team1, 0f }, { eTeam.Team2, 0f } };
}
