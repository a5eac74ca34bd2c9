/*
 * Static loader for design data. The static constructor runs Load on first touch, and Load points
 * GDEDataManager at the gde_data file and replaces every list. The getters scan those lists
 * linearly for a row by Index, IndexName or Name. The set*Dic methods copy loaded assets into
 * Global tables keyed by object name.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using GameDataEditor;

/// <summary>
/// Holds the design data read from Resources/gde_data, one list per schema in file order, and
/// fills the Global asset dictionaries by object name.
/// </summary>
public static class DBLoader
{
	public static List<GDEWaveData> waveDts;
	public static List<GDEStringData> stringDts;
	public static List<GDEGameVersionData> gameVersionDts;
	public static List<GDEExtraValueData> extraValDts;
	public static List<GDEEtcValuesData> itemEtcDts;
	public static List<GDECharacterBasicData> characterBasicDts;
	public static List<GDECharacterGrowthData> characterGrowthDts;
	public static List<GDEShopData> shopDts;
	public static List<GDERewardData> rewardDts;
	// Rows 0-8 by position: gate, the four minions, hero, tower, tower build, tower reinforce;
	// then rows looked up by IndexName.
	public static List<GDEUpgradeData> upgradeDts;
	public static List<GDEBonusWPData> bonusWPDts;
	public static List<GDEBldgData> bldgDts;
	public static List<GDEItemData> itemDts;
	public static List<GDEItemBoxData> itemBoxDts;
	public static List<GDEEquipmentData> equipmentDts;
	public static List<GDEGemData> gemDts;
	public static List<GDEOptionsData> optionDts;
	public static List<GDEPrefixData> prefixDts;
	public static List<GDESuffixData> suffixDts;
	public static List<GDEAbiltiesData> abilDts;
	public static List<GDESkillData> skillDts;
	public static List<GDEMonDropData> monDropDts;
	public static List<GDETalentsData> talentsDts;
	public static List<GDETalentsExpData> talentsExpDts;

	// UIGameAwake builds its text dictionary once before calling Load, so the first use loads.
	static DBLoader()
	{
		// The runtime runs this once, before the first access to any DBLoader member.
		Load();
	}

	/// <summary>
	/// Each call re-initialises GDEDataManager and reassigns every list field; code holding a list
	/// from an earlier call keeps that old list object.
	/// </summary>
	public static void Load()
	{
		// Init comes before the GetAllItems calls, which read the data it loads.
		GDEDataManager.Init("gde_data");

		waveDts = GDEDataManager.GetAllItems<GDEWaveData>();
		stringDts = GDEDataManager.GetAllItems<GDEStringData>();
		gameVersionDts = GDEDataManager.GetAllItems<GDEGameVersionData>();
		extraValDts = GDEDataManager.GetAllItems<GDEExtraValueData>();
		itemEtcDts = GDEDataManager.GetAllItems<GDEEtcValuesData>();
		characterBasicDts = GDEDataManager.GetAllItems<GDECharacterBasicData>();
		characterGrowthDts = GDEDataManager.GetAllItems<GDECharacterGrowthData>();
		shopDts = GDEDataManager.GetAllItems<GDEShopData>();
		rewardDts = GDEDataManager.GetAllItems<GDERewardData>();
		upgradeDts = GDEDataManager.GetAllItems<GDEUpgradeData>();
		bonusWPDts = GDEDataManager.GetAllItems<GDEBonusWPData>();
		bldgDts = GDEDataManager.GetAllItems<GDEBldgData>();
		itemDts = GDEDataManager.GetAllItems<GDEItemData>();
		itemBoxDts = GDEDataManager.GetAllItems<GDEItemBoxData>();
		equipmentDts = GDEDataManager.GetAllItems<GDEEquipmentData>();
		gemDts = GDEDataManager.GetAllItems<GDEGemData>();
		optionDts = GDEDataManager.GetAllItems<GDEOptionsData>();
		prefixDts = GDEDataManager.GetAllItems<GDEPrefixData>();
		suffixDts = GDEDataManager.GetAllItems<GDESuffixData>();
		abilDts = GDEDataManager.GetAllItems<GDEAbiltiesData>();
		skillDts = GDEDataManager.GetAllItems<GDESkillData>();
		monDropDts = GDEDataManager.GetAllItems<GDEMonDropData>();
		talentsDts = GDEDataManager.GetAllItems<GDETalentsData>();
		talentsExpDts = GDEDataManager.GetAllItems<GDETalentsExpData>();
	}

	// Each getter returns null when no row matches.
	public static GDECharacterBasicData GetCharacterBasicData(string indexName)
	{
		// List.Find returns the first match, so when keys are duplicated the later rows are never
		// returned.
		return characterBasicDts.Find(d => d.IndexName == indexName);
	}

	public static GDEShopData GetShopData(string name)
	{
		// This overload matches on Name, unlike the others, which match Index or IndexName.
		return shopDts.Find(d => d.Name == name);
	}

	public static GDEShopData GetShopData(int index)
	{
		return shopDts.Find(d => d.Index == index);
	}

	public static GDEUpgradeData GetUpgradeData(string indexName)
	{
		return upgradeDts.Find(d => d.IndexName == indexName);
	}

	public static GDEBldgData GetBldgData(string indexName)
	{
		return bldgDts.Find(d => d.IndexName == indexName);
	}

	public static GDEBldgData GetBldgData(int index)
	{
		return bldgDts.Find(d => d.Index == index);
	}

	public static GDEItemData GetItemData(int index)
	{
		return itemDts.Find(d => d.Index == index);
	}

	public static GDEItemBoxData GetItemBoxData(int index)
	{
		return itemBoxDts.Find(d => d.Index == index);
	}

	public static GDEEquipmentData GetEquipmentData(int index)
	{
		return equipmentDts.Find(d => d.Index == index);
	}

	public static GDEGemData GetGemData(int index)
	{
		return gemDts.Find(d => d.Index == index);
	}

	public static GDEOptionsData GetOptionData(int index)
	{
		return optionDts.Find(d => d.Index == index);
	}

	public static GDEPrefixData GetPrefixData(int index)
	{
		return prefixDts.Find(d => d.Index == index);
	}

	public static GDESuffixData GetSuffixData(int index)
	{
		return suffixDts.Find(d => d.Index == index);
	}

	public static GDEAbiltiesData GetAbilData(int index)
	{
		return abilDts.Find(d => d.Index == index);
	}

	public static GDESkillData GetSkillData(string indexName)
	{
		return skillDts.Find(d => d.IndexName == indexName);
	}

	// "Monster" or "Boss".
	public static GDEMonDropData GetMonDropData(string indexName)
	{
		return monDropDts.Find(d => d.IndexName == indexName);
	}

	public static GDETalentsData GetTalentsData(string indexName)
	{
		return talentsDts.Find(d => d.IndexName == indexName);
	}

	// Exp needed to leave talent level lv.
	public static int GetTalentsExpData(int lv)
	{
		return talentsExpDts.Find(d => d.Level == lv).NeedExp;
	}

	// Item rows whose equipment row has this tier.
	public static List<GDEItemData> GetItemTierList(int tier)
	{
		// For each item the whole equipment list is scanned, so the cost grows with items times
		// equipment rows; for tier 2, an item with Index 7 is kept only if some equipment row has
		// Index 7 and Tier 2.
		return itemDts.FindAll(d => equipmentDts.Exists(e => e.Index == d.Index && e.Tier == tier));
	}

	public static List<GDEGemData> GetGemTierList(int tier)
	{
		// Tier is read from the gem row itself, so no second list is consulted.
		return gemDts.FindAll(d => d.Tier == tier);
	}

	// Prefabs whose name is an ePrefabs member, keyed by it.
	public static void setPrefabDic(Object[] objList)
	{
		// TryParse here is case-sensitive and also accepts numeric names such as "1101", which map
		// to the member with that value.
		for (int i = 0; i < objList.Length; i++)
		{
			ePrefabs kind;
			if (System.Enum.TryParse(objList[i].name, out kind))
			{
				// The cast throws InvalidCastException if a matching name belongs to an object
				// that is not a GameObject; writing by key replaces an earlier entry with the same
				// name.
				Global._prefabDic[kind] = (GameObject)objList[i];
			}
		}
	}

	public static void setSpriteDic(Sprite[] spriteList)
	{
		for (int i = 0; i < spriteList.Length; i++)
		{
			// Keyed by sprite name, so sprites with the same name overwrite each other and only
			// the last in the array remains.
			Global._sprDic[spriteList[i].name] = spriteList[i];
		}
	}

	public static void setSSDataAssetDic(SkeletonDataAsset[] SSdList)
	{
		for (int i = 0; i < SSdList.Length; i++)
		{
			// Spine skeleton data follows the same name-keyed overwrite rule as the sprite table.
			Global._SSdDic[SSdList[i].name] = SSdList[i];
		}
	}

	public static void setSpineBldgAssetDic(SkeletonDataAsset[] SSdList)
	{
		for (int i = 0; i < SSdList.Length; i++)
		{
			// Buildings get their own Spine table, so a building and a unit may share a name
			// without clashing.
			Global._spineBldgDic[SSdList[i].name] = SSdList[i];
		}
	}
}
