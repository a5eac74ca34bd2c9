/*
 * Checks the boot object on its own. A first boot with empty storage loads the data tables and
 * writes a new player; a reload in the same run keeps progress in memory; a boot after Restart
 * reads saved progress and the texts for the system language. The loading screen runs its states
 * in order before MainScene is active again.
 */
using System.Collections.Generic;
using System.Linq;
using EnumGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : TestWorld
{
	static void Boot()
	{
		new GameObject("GameAwake").AddComponent<UIGameAwake>();
		Frames(2);
		// Any error logged while booting fails the test here.
		Assert.Empty(EngineLoop.errors);
	}

	static Dictionary<string, string> Texts(bool korean)
	{
		// Maps each text id to its Korean or English column, to compare with the loaded text
		// dictionary.
		return DBLoader.stringDts.ToDictionary(s => s.id, s => korean ? s.Kor : s.Eng);
	}

	[Fact]
	public void FirstBootWritesANewPlayerAndTheSecondReadsItBack()
	{
		Application.systemLanguage = SystemLanguage.Korean;
		Boot();

		Assert.True(UIGameAwake.bInitGame);
		Assert.NotEmpty(DBLoader.waveDts);
		Assert.Equal(DBLoader.characterGrowthDts.Count, Global._charGrowthDtDic.Count);
		Assert.Equal(Texts(true), Global._textDic);
		Assert.True(Global._prefabDic.ContainsKey(ePrefabs.Paladin));
		Assert.Equal(DBLoader.extraValDts[0].WaveSpawnDelay, Environments._WAVE_DELAY_TIME);
		Assert.Equal(eSceneName.Lobby, MGScene.instance._curScene);
		Assert.NotNull(MGSound._instance);
		Assert.Equal(6, PlayerPrefEx.getList<ePrefabs>("_myTowerDeckList").Count);
		Assert.Equal(UserData._myHeroData.Keys, PlayerPrefEx.getDic<ePrefabs, HeroData>("_myHeroData").Keys);
		Assert.NotEmpty(UserData._myHeroData);
		Assert.Equal(1, PlayerPrefEx.getClass<WaveData>("_myWaveData").idx);
		Assert.Equal(5, PlayerPrefEx.getInt("_keyCnt"));

		// The boot object made again in the same run (a scene reload) leaves the progress in memory alone.
		UserData._myRealGold = 777;
		UserData._myWaveData.idx = 9;
		UserItemData._keyCnt = 2;
		// The second boot runs in the same process, so in-memory gold is not reloaded from
		// storage.
		Boot();
		Assert.Equal(777d, UserData._myRealGold);

		UserData.SaveAllData();
		UserItemData.SaveData();
		Restart();
		// Restart clears the init flag, so the next boot reads everything back from saved data.
		Assert.False(UIGameAwake.bInitGame);
		Application.systemLanguage = SystemLanguage.English;
		Boot();

		Assert.Equal(Texts(false), Global._textDic);
		Assert.Equal((777d, 9, 2), (UserData._myRealGold, UserData._myWaveData.idx, UserItemData._keyCnt));
		Assert.Equal(PlayerPrefEx.getDic<ePrefabs, HeroData>("_myHeroData").Keys, UserData._myHeroData.Keys);
	}

	// Going to battle and back reloads MainScene behind the loading screen.
	[Fact]
	public void LoadingScreenRunsItsStatesInTurnThenReturnsToMain()
	{
		GameObject lobby = new GameObject("Lobby");
		MGScene.instance.changeSceneWithLoading(eSceneName.Game);
		UIRootLoading loading = Object.FindObjectOfType<UIRootLoading>();
		Assert.Equal(eSceneName.Game, MGScene.instance._curScene);
		Assert.Equal(eLoadingStatus.None, loading._myStat);

		var states = new List<string>();
		System.Action record = () =>
		{
			foreach (Coroutine c in EngineLoop._coroutines)
			{
				string name = c._root.GetType().Name;
				// Keeps the text between the first character and the first '>': a type name
				// "<DoneState>x" gives "DoneState".
				name = name.Substring(1, name.IndexOf('>') - 1);
				if (c._owner == loading && !states.Contains(name)) states.Add(name);
			}
		};
		// Recording both before coroutines run and at the end of each frame catches states that
		// last only one step; the finally block unhooks it so later tests are not affected.
		EngineLoop._beforeCoroutines += record;
		EngineLoop._endOfFrame += record;
		try
		{
			int frames = 0;
			while (loading != null && frames++ < 300) Frames(1);
			Assert.InRange(frames, 60, 100);
		}
		finally { EngineLoop._beforeCoroutines -= record; EngineLoop._endOfFrame -= record; }

		Assert.Equal(new[] { "NoneState", "UnloadState", "GotoSceneState", "DoneState" }, states);
		Assert.Equal(eLoadingStatus.Done, loading._myStat);
		Assert.Equal("MainScene", SceneManager._active);
		// Unity's overloaded == reports a destroyed object as null, so this shows the scene reload
		// destroyed the lobby object.
		Assert.True(lobby == null);
		Assert.Equal(eSceneName.Lobby, MGScene.instance._curScene);
	}
}
