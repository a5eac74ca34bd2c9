using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MGTeamManager
{
	private List<CONEntity>[] _teamList;
	private List<CONCharacter> _baseAttackers;

	public MGTeamManager()
	{
		_teamList = new List<CONEntity>[2];
		_teamList[0] = new List<CONEntity>();
		_teamList[1] = new List<CONEntity>();

		_baseAttackers = new List<CONCharacter>();
	}

	// 풀에서 꺼내 팀을 정해준다. 위치는 프리팹 위치로 시작
	public CONEntity createTeamCharacter(ePrefabs inKind, eTeam inTeam)
	{
		CONEntity en = GameSceneClass._gMGPool.createObj(inKind, Global._prefabDic[inKind].transform.position);

		en._myTeam = inTeam;
		en._myOppoTeam = (inTeam == eTeam.Team1) ? eTeam.Team2 : eTeam.Team1;

		_teamList[(int)en._myOppoTeam].Remove(en);
		if(!_teamList[(int)inTeam].Contains(en))
		{
			_teamList[(int)inTeam].Add(en);
		}

		return en;
	}

	// x 거리로 가장 가까운 살아있는 적 (성문 장식, 타워 제외)
	public CONEntity findSingleTargetNear(eTeam inTeam, float inRange, Vector3 inPos, string inAttackType)
	{
		CONEntity target = null;
		float minDis = inRange;

		List<CONEntity> list = _teamList[(int)inTeam];
		for(int i = 0; i < list.Count; i++)
		{
			CONCharacter ch = list[i] as CONCharacter;
			if(!isAlive(ch) || ch._myKind == ePrefabs.BaseDeco || isTower(ch._myKind))
			{
				continue;
			}

			float dis = Mathf.Abs(ch.getCenter().x - inPos.x);
			if(dis < minDis)
			{
				minDis = dis;
				target = ch;
			}
		}

		return target;
	}

	//======================================
	// 본진 공격자
	//======================================
	public void addBaseAttacker(CONCharacter inChar)
	{
		if(!_baseAttackers.Contains(inChar))
		{
			_baseAttackers.Add(inChar);
		}
	}

	public bool isBaseAttackers()
	{
		_baseAttackers.RemoveAll(ch => !isAlive(ch));
		return _baseAttackers.Count > 0;
	}

	public void removeBaseAttackers()
	{
		_baseAttackers.Clear();
	}

	//======================================
	// 팀 정리
	//======================================
	// 타워, 본진, 영웅을 뺀 유닛을 끈다
	public void removeMinions(eTeam inTeam)
	{
		foreach(CONEntity en in _teamList[(int)inTeam].ToArray())
		{
			if((int)en._myKind > 1003 && (int)en._myKind < 1500 && !isTower(en._myKind))
			{
				en.setActive(false);
			}
		}
	}

	// 진 팀의 남은 유닛을 치운다 (본진 제외)
	public void killDefeatedTeam(eTeam inTeam)
	{
		foreach(CONEntity en in _teamList[(int)inTeam].ToArray())
		{
			if((int)en._myKind > 1003 && en.gameObject.activeSelf)
			{
				en.setActive(false);
			}
		}
		removeBaseAttackers();
	}

	// 장비가 바뀌면 장착한 아이템과 보석의 옵션을 아이템 효과로 다시 모은다
	public void InitMyTeamItemData()
	{
		UserItemData._itemBaseData.Clear();
		foreach (Item item in UserItemData._itemEqList.Values.Concat(UserItemData._gemList.Values))
		{
			// A gem has no options: its effect is its data's, one line per suffix, as the gem info popup shows it.
			if (item.GetEquipmentType() == eEquipment.Gem)
			{
				GameDataEditor.GDEGemData gem = DBLoader.GetGemData(item._iNo);
				for (int i = 0; i < gem.SuffixIndex.Count; i++)
					AddItemEffect(gem.AbilitiesIndex, gem.StatRange[i]);
				continue;
			}
			for (int i = 0; i < item._optionList.Count; i++)
			{
				// The base stat grows with the upgrade count, as the item info popup shows it.
				float value = item._optionList[i]._value;
				if (i == 0)
					value += DBLoader.GetEquipmentData(item._iNo).UpgradeValue * item._upgradeCnt;
				AddItemEffect(item._optionList[i]._abilIdx, value);
			}
		}
	}

	// Percents as their readers take them: multipliers (value / 100), a roll out of 100, counts, a game speed.
	void AddItemEffect(int abilIdx, float value)
	{
		switch (abilIdx)
		{
			case 1: UserItemData._itemBaseData._itemVictoryAddGoldPercent += value / 100f; break;
			case 2: UserItemData._itemBaseData._itemManaSpeed += value / 100f; break;
			case 3: UserItemData._itemBaseData._itemVictoryAddStone += value / 100f; break;
			case 4: UserItemData._itemBaseData._itemWorkerGetAmount += value / 100f; break;
			case 5: UserItemData._itemBaseData._itemWaveJumpPercent += value; break;
			case 6: UserItemData._itemBaseData._itemVictoryAddRes += value; break;
			case 7: UserItemData._itemBaseData._itemWorkerGetSpeed += value / 100f; break;
			case 8: UserItemData._itemBaseData._itemStartAutoManaPercent += value; break;
			case 9: UserItemData._itemBaseData._itemWaveJumpCnt += value; break;
			case 10: UserItemData._itemBaseData._itemReturnAddStone += value / 100f; break;
			case 11: UserItemData._itemBaseData._itemReturnWave += value / 100f; break;
			// Its readers check for 2.5 or 3 exactly: the fastest item counts.
			case 25: UserItemData._itemBaseData._itemGameSpeed = System.Math.Max(UserItemData._itemBaseData._itemGameSpeed, value); break;
		}
	}

	private bool isTower(ePrefabs inKind)
	{
		return inKind >= ePrefabs.Ballista && inKind < ePrefabs.Max;
	}

	private bool isAlive(CONCharacter inChar)
	{
		return inChar != null && inChar.gameObject.activeInHierarchy
			&& inChar.getStatus() != eCharacterStatus.Death && inChar.getStatus() != eCharacterStatus.DeathAway;
	}
}
