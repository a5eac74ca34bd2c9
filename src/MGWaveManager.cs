using UnityEngine;

// 웨이브 몬스터(팀2) 생성 : 웨이브 DB의 몬스터 수를 groupMaxCount 개 그룹으로 나눠
// remainWaveMaxTime 마다 한 그룹씩 내보낸다. 보스는 마지막 그룹과 함께 나온다.
public class MGWaveManager
{
	public int monMaxNumInWave;
	public float remainWaveTime;
	public float remainWaveMaxTime;

	private int _groupIdx;

	public MGWaveManager()
	{
		remainWaveMaxTime = 1f;
	}

	public void Update()
	{
		if(!Global._bDuringStage || _groupIdx >= UserData._myWaveData.groupMaxCount)
		{
			return;
		}

		remainWaveTime -= Time.deltaTime;
		if(remainWaveTime <= 0)
		{
			remainWaveTime = remainWaveMaxTime;
			genGroup();
		}
	}

	// 현재 웨이브의 생성 정보를 초기화
	public void InitAutoWaveData()
	{
		GameDataEditor.GDEWaveData waveDt = GameSceneClass._gMGGame._gStageManager.getCurWaveDt();

		monMaxNumInWave = waveDt.MonCount + ((waveDt.BossKind != 0) ? 1 : 0);
		remainWaveMaxTime = (Environments._WAVE_DELAY_TIME > 0) ? Environments._WAVE_DELAY_TIME : 1f;
		remainWaveTime = 0;
		_groupIdx = 0;
	}

	// 다음 웨이브의 그룹 수 (MonGroupMax)
	public void SetNextWaveGroupNum()
	{
		UserData._myWaveData.groupMaxCount = DBLoader.extraValDts[0].MonGroupMax;
		PlayerPrefEx.setClass<WaveData>("_myWaveData", UserData._myWaveData);
	}

	// 웨이브 번호를 직접 바꿨을 때
	public void WaveJump()
	{
		if(UserData._myWaveData.idx < 1)
		{
			UserData._myWaveData.idx = 1;
		}
		if(UserData._myWaveData.idx > UserData._myWaveData._myBestWaveIdx)
		{
			UserData._myWaveData._myBestWaveIdx = UserData._myWaveData.idx;
		}
		SetNextWaveGroupNum();
	}

	// 리턴 후 최고 웨이브 전까지는 연구소(bldg_lab_04)로 건너뛴다. 아이템 확률로도 건너뛴다
	public bool IsWaveSkip()
	{
		WaveData waveDt = UserData._myWaveData;
		if(waveDt._bWaveSkip && waveDt.idx >= waveDt._myBestWaveIdx)
		{
			waveDt._bWaveSkip = false;
		}

		if(waveDt._bWaveSkip && UserTownData.GetUpgradeCnt("bldg_lab_04") > 0)
		{
			return true;
		}

		return Random.Range(1, 101) <= UserItemData._itemBaseData._itemWaveJumpPercent;
	}

	//======================================
	private void genGroup()
	{
		GameDataEditor.GDEWaveData waveDt = GameSceneClass._gMGGame._gStageManager.getCurWaveDt();
		int groupNum = UserData._myWaveData.groupMaxCount;

		int start = waveDt.MonCount * _groupIdx / groupNum;
		int end = waveDt.MonCount * (_groupIdx + 1) / groupNum;
		for(int i = start; i < end; i++)
		{
			// 패턴 1 : 종류를 차례로, 그 외 : 무작위
			int kindIdx = (UserData._myWaveData.groupPtrnType == 1) ? i % waveDt.MonKinds.Count : Random.Range(0, waveDt.MonKinds.Count);
			genMonster((ePrefabs)waveDt.MonKinds[kindIdx], i - start);
		}

		_groupIdx++;

		if(_groupIdx >= groupNum && waveDt.BossKind != 0)
		{
			genMonster((ePrefabs)waveDt.BossKind, 0).initCCType(eCCType.Immune);
		}
	}

	private CONCharacter genMonster(ePrefabs inKind, int order)
	{
		CONCharacter mon = (CONCharacter)GameSceneClass._gMGGame._gTeamManager.createTeamCharacter(inKind, eTeam.Team2);

		mon.setPosition(new Vector3(Environments._genPos2 + order * 0.6f, Random.Range(1f, 7f), mon._myTransform.position.z));

		// 몬스터 레벨 = 평균 레벨 + (monLevel - 1)
		mon.initChar(Mathf.Max(1, GameSceneClass._gMGGame._gStageManager._monAverageLevel + UserData._myWaveData.monLevel - 1));

		return mon;
	}
}
