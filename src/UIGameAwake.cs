/*
 * Bootstraps the game when this component wakes. It keeps the screen on, sets 60 fps on handheld
 * devices and loads the database. It builds the localized text and character data dictionaries,
 * and it loads prefabs, sprites and Spine assets from Resources into global dictionaries. Work
 * guarded by the static bInitGame flag, including creating the manager singletons and user data,
 * runs once per process even if another UIGameAwake wakes later. Awake ends by asking the
 * ironSource agent to load an interstitial.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class UIGameAwake : MonoBehaviour
{
	public static bool bInitGame;
	private System.Text.StringBuilder _sb;
	private	string _strPath;
	private string _strPref;
	private string _folderSlash;
	private	int	connectrionRetries = 0;
	private const int _MAX_RETRY_COUNT = 3;
	
	public	int	_tabletMode = 1;
	
	//광고 핸들러 
	public static bool	bInterstitial;

    // Use this for initialization
	
    void Awake()
    {
		_sb = new System.Text.StringBuilder();

		gameObject.hideFlags = HideFlags.HideAndDontSave;

    	// _tabletMode is an inspector value, copied into Environments._tabletOn on every wake.
    	Environments._tabletOn = _tabletMode;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		if( SystemInfo.deviceType == DeviceType.Handheld )
		{
			Application.targetFrameRate = 60;
		}
		
		generateTextDic();
		initBasicData();
		
		// Height is derived from width at 16:9, so a 1920-wide screen gives 1920 by 1080 whatever
		// the real height is.
		GameSceneClass._screenSize = new Vector2( Screen.width, Screen.width / 16f * 9f  );

		IronSource.Agent.loadInterstitial();
    }
	
    // Loading Resource....
    private void initBasicData()
    {

		_folderSlash = "/";
		
		Trigonometric.genData();

		DBLoader.Load();
		// Rebuilt after DBLoader.Load so the dictionary holds the strings just loaded.
		generateTextDic();
		generateCharDtsDic();
		
		if( bInitGame == false )
		{
			initValuesOnce();
			
			UserData.init();
			UserTownData.Init();
			UserItemData.Init();

			// Row 0 of extraValDts supplies the wave spawn delay and the WP rate time, so that
			// table needs at least one row.
			Environments._WAVE_DELAY_TIME = DBLoader.extraValDts[0].WaveSpawnDelay;
			Environments._WP_RATE_TIME = DBLoader.extraValDts[0].WpRateTime;

			bInitGame = true;
		}
    }
	
	private void initValuesOnce()
	{
		loadUIPrefDic();
		loadSprDic();
		loadSSdDic();

		PlayerPrefEx.init(); // 인앱 아이템 초기화 전에 필수
		MGPurchaser.instance.generate();
		MGScene.instance.generate();
		MGTouch.instance.generate();
		MGRes.instance.generate();

		AppsFlyerManager.instance.generate();
		MGSound.instance.init();
		AdNetworkManager.instance.Init();
	}
	
	private	void	generateTextDic()
	{
		Global._textDic = new Dictionary<string, string>();
		
		SystemLanguage systemLanguage = Application.systemLanguage;
		bool isKorean = false;
		
		// TEST builds take the language from extraValDts row 0, where KOR selects Korean. Other
		// builds use Korean only when the device language is Korean, and English otherwise.
		if(DBLoader.gameVersionDts[0].BuildType.Equals("TEST"))
		{
			if(DBLoader.extraValDts[0].LangCode.Equals("KOR"))
			{
				isKorean = true;
				print ("========= 테스트 버전 한글 로드");
			}
		}
		else
		{
			if (systemLanguage == SystemLanguage.Korean) 
			{
				isKorean = true;
			} 
			else 
			{
				isKorean = false;
			}
		}
		
		for (int i = 0; i < DBLoader.stringDts.Count; i++) 
		{
			if (isKorean) 
			{
				// Dictionary.Add throws on a repeated id, so string ids must be unique.
				Global._textDic.Add(DBLoader.stringDts[i].id, DBLoader.stringDts[i].Kor);
			} 
			else 
			{
				Global._textDic.Add(DBLoader.stringDts[i].id, DBLoader.stringDts[i].Eng);
			}
		}
	}
	
	private	void	generateCharDtsDic()
	{
		Global._charBasicDtDic = new Dictionary<ePrefabs, GameDataEditor.GDECharacterBasicData>();
		Global._charGrowthDtDic = new Dictionary<ePrefabs, GameDataEditor.GDECharacterGrowthData>();
		
		for (int i=0; i<DBLoader.characterBasicDts.Count; i++) 
		{
			// Enum.Parse throws if IndexName is not an ePrefabs name, so each row's IndexName must
			// match an enum member exactly; a duplicate name also throws on Add.
			Global._charBasicDtDic.Add( (ePrefabs)System.Enum.Parse(typeof(ePrefabs), DBLoader.characterBasicDts[i].IndexName), DBLoader.characterBasicDts[i] );
		}
		for (int i=0; i<DBLoader.characterGrowthDts.Count; i++) 
		{
			Global._charGrowthDtDic.Add( (ePrefabs)System.Enum.Parse(typeof(ePrefabs), DBLoader.characterGrowthDts[i].IndexName), DBLoader.characterGrowthDts[i] );
		}
	}
	
	private	void	loadUIPrefDic()
	{
		Global._prefabDic = new Dictionary<ePrefabs, GameObject>();
		
		_sb.Remove(0, _sb.Length);
		_sb.AppendFormat("Prefabs{0}UI{0}", _folderSlash);
		
		
		Object[] objList = Resources.LoadAll(_sb.ToString());
		DBLoader.setPrefabDic(objList);
	}

	private	void	loadSprDic()
	{
		Global._sprDic = new Dictionary<string, Sprite>();
		
		_sb.Remove(0, _sb.Length);
		_sb.AppendFormat("UI{0}Heroes{0}", _folderSlash);
		
		// The sprite dictionary is created once above, and all three folders are passed to
		// DBLoader.setSpriteDic one after another.
		Sprite[] spriteList = Resources.LoadAll<Sprite>(_sb.ToString());
		DBLoader.setSpriteDic(spriteList);
		
		_sb.Remove(0, _sb.Length);
		_sb.AppendFormat("UI{0}ETC{0}", _folderSlash);
		
		spriteList = Resources.LoadAll<Sprite>(_sb.ToString());
		DBLoader.setSpriteDic(spriteList);

		_sb.Remove(0, _sb.Length);
		_sb.AppendFormat("UI{0}IconTown{0}", _folderSlash);
		
		spriteList = Resources.LoadAll<Sprite>(_sb.ToString());
		DBLoader.setSpriteDic(spriteList);
	}

	private void loadSSdDic()
	{
		Global._SSdDic = new Dictionary<string, SkeletonDataAsset>();
		Global._spineBldgDic = new Dictionary<string, SkeletonDataAsset>();
		
		_sb.Remove(0, _sb.Length);
		_sb.AppendFormat("UI{0}SSDA{0}", _folderSlash);
		
		SkeletonDataAsset[] SSdList = Resources.LoadAll<SkeletonDataAsset>(_sb.ToString());
		DBLoader.setSSDataAssetDic(SSdList);

		_sb.Remove(0, _sb.Length);
		_sb.AppendFormat("TownSpine{0}", _folderSlash);
		
		SSdList = Resources.LoadAll<SkeletonDataAsset>(_sb.ToString());
		DBLoader.setSpineBldgAssetDic(SSdList);
	}

}
