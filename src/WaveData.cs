using System;
using UnityEngine;

/// <summary>
/// Unity serializes these public fields by name, so renaming one loses values already saved under
/// it.
/// </summary>
[Serializable]
public class WaveData //리턴스톤 정리
{
    public int idx;															//인덱스
    public int groupMaxCount;                                               //한 그룹 생성 몬스터 숫자
    public int groupPtrnType;                                               //한 그룹에 몬스터 구성 형태
    public int monSpwanType;                                                //한 웨이브에 몬스터 스폰 방식
    public int monLevel;    												//몬스터 레벨
    public int oldReturnStone;

    public int _myBestWaveIdx;                                              //최고 웨이브 
    public bool _bWaveSkip;
}
