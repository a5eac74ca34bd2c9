/*
 * Global tuning values and colours kept as mutable statics; the mana cap is recomputed from the
 * town's mana tree upgrades.
 */
using UnityEngine;

/// <summary>
/// 게임 환경 값
/// </summary>
public class Environments
{
	public static Color _colorIceBlue = new Color(0.6f, 0.85f, 1f, 1f);
	public static Color _colorLightBlue = new Color(0.55f, 0.75f, 1f, 1f);
	public static Color _colorLightRed = new Color(1f, 0.55f, 0.55f, 1f);
	public static Color _colorLightYellow = new Color(1f, 0.9f, 0.4f, 1f);
	public static Color _colorPurple = new Color(0.75f, 0.45f, 1f, 1f);
	public static Color _colorRed = new Color(1f, 0.35f, 0.35f, 1f);

	public static float _attackFloat = 100f;		//방어력 감소 기준값
	public static float _gravity = -30f;

	public static float _genPos1 = -14.07f;
	public static float _genPos2 = 14.07f;

	private static float _BASE_MAX_WP = 5f;	//기본 최대 마나
	/// <summary>
	/// _BASE_MAX_WP is declared first, so static initialisation sets it to 5 before this copy is
	/// made; if the two were reordered, _maxWP would start at 0.
	/// </summary>
	public static float _maxWP = _BASE_MAX_WP;

	public static int _bgmOn = 1;
	public static int _effOn = 1;

	public static eDeviceType _deviceType = eDeviceType.Phone;
	public static Vector2 _referenceResolution = new Vector2(1280f, 720f);
	public static int _tabletOn;
	public static int _tooltipCount;

	public static float _WAVE_DELAY_TIME = 1f;
	public static float _WP_RATE_TIME = 1f;

	/// <summary>
	/// 4 × 60 × 60 = 14400 seconds.
	/// </summary>
	public static double LocalPushRewardTime = 4 * 60 * 60;	//보상 알림(초)

	//최대 마나 = 기본 + 마나나무3 업그레이드
	public static void UpdateMaxWp()
	{
		// With 3 upgrades and an UpgradeVal of 0.5, the cap becomes 5 + 3 × 0.5 = 6.5; until this
		// runs, the cap stays at 5.
		_maxWP = _BASE_MAX_WP + UserTownData.GetManaMaxUpgradeCnt() * DBLoader.GetBldgData("bldg_manatree_03").UpgradeVal;
	}
}
