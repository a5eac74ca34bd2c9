/*
 * Shared game enums in namespace EnumGame, imported into every file of the project by this global
 * using; AdNetworkState sits outside the namespace.
 */
global using EnumGame;

namespace EnumGame
{
	/// <summary>
	/// Values are fixed at 0, 1 and 2, with None placed after the two real teams.
	/// </summary>
	public enum eTeam { Team1 = 0, Team2 = 1, None = 2 }

	// Bases are 1003 and below, units that fly off on death lie above 1003 and below 1500,
	// towers 1302 to 1331, heroes 1500 to 1507, and what is not a character from 3000.
	public enum ePrefabs
	{
		/// <summary>
		/// Member names must match prefab object names exactly, because DBLoader.setPrefabDic
		/// parses names into this enum.
		/// </summary>
		None = 0,
		Castle = 1001, BaseBlank = 1002, BaseDeco = 1003,
		MinionHumanBow = 1101, MinionHumanSword = 1102, MinionHumanBomb = 1103, MinionCatapult = 1104,
		MonGoblin = 1201, MonOrc = 1202, MonSkeleton = 1203, MonBossOgre = 1401,
		Ballista = 1302,
		/// <summary>
		/// Unnumbered members count up from Ballista, so RedTower1 is 1303 and GreenTower3 is 1317.
		/// </summary>
		RedTower1, RedTower2, RedTower3, BlueTower1, BlueTower2, BlueTower3, YellowTower1, YellowTower2, YellowTower3,
		PurpleTower1, PurpleTower2, PurpleTower3, GreenTower1, GreenTower2, GreenTower3,
		Max = 1332,
		Paladin = 1500, Warrior = 1501, Archer = 1502, Priest = 1503, Hunter = 1504, FrostMage = 1505, Monk = 1506, Claymore = 1507,
		/// <summary>
		/// Counting on from 3000, HPGauge is 3001 and UITowerTutorial is 3012.
		/// </summary>
		MainCamera = 3000, HPGauge, Fx_Skill, Fx_Stun, MonGetItem, BgStage03, HeroBtnBattle, NewHeroUx, NewTowerUx,
		UIBoxStoragePopup, UIItemTutorial, UISimpleAlert, UITowerTutorial,
	}

	public enum eCharacterStatus { None, Idle, Wait, Move, Attack, AttackAdd, Delay, DelayAfter, Damage, DamageOut, Stun, Catch, CatchOut, Skill, SkillReady, SkillOut, Death, DeathAway, Victory }
	public enum eCCType { Normal, Immune }
	public enum eCollisionTag { AttackTeam1, AttackTeam2, HealTeam1, HealTeam2 }
	public enum eDeviceType { Phone, Tablet }
	public enum eGameStatus { Playing, Paused }
	public enum eHitColor { None, Red, Blue, Yellow, Purple }
	public enum eHitType { Normal, Catch }
	public enum eLoadingStatus { None, Unload, GotoScene, Done }
	public enum eMoveDir { Left, Right }
	public enum eMsg { CharacterDeath }
	public enum eNowGameMode { GateLobby, BattleGround }
	public enum ePowerType { Rate }
	/// <summary>
	/// Starting at 1 leaves default(eRating), which is 0, without a named member.
	/// </summary>
	public enum eRating { Normal = 1, Magic = 2, Rare = 3, Unique = 4 }
	public enum eSceneName { Lobby, Game }
	public enum eStageStatus { None, FadeOut, ChangeBg, FadeIn, Done }
	public enum eTargetLevel { AllGround, GroundOnly, BaseOnly }
	public enum eTowerSlot { Top1, Bottom1, Top2, Bottom2, Top3, Bottom3 }
	public enum eTutorialKind { BaseLvup, BowmanLvup, TowerLvup, Return, HeroLvup }
	public enum eWorkerType { GoldWorker, WoodWorker, JewelWorker, Enhance }
}

public enum AdNetworkState { Started, Rewarded, Closed, Failed }
