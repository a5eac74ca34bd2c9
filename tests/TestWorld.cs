using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using DG.Tweening;
using EnumGame;
using MovementEffects;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using B = UIRootLobby.eLobbyButtons;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty engine and its own PlayerPrefs folder.
public abstract class TestWorld : IDisposable
{
	protected readonly string _dir = Path.Combine(Path.GetTempPath(), "td-tests-" + Guid.NewGuid().ToString("N"));

	protected TestWorld()
	{
		EndEngine();
		IronSource.noRewardedVideoForTest = IronSource.rewardedVideoShowFailsForTest = false;
		SceneManager._active = "";
		Directory.CreateDirectory(_dir);
		Application._persistentDataPath = _dir;
		PlayerPrefs.Reload();
		ResetStatics();
		Application.systemLanguage = SystemLanguage.English;
	}

	// A restart: saved prefs read again from the file, the game's statics back to their start values.
	protected static void Restart()
	{
		EndEngine();
		PlayerPrefs.Reload();
		ResetStatics();
	}

	// No objects, MEC routines, tweens or pending SDK events left (the routines and tweens outlive their objects); no quit pending.
	static void EndEngine()
	{
		Application._quitRequested = false;
		EngineLoop.Reset();
		Timing.KillCoroutines();
		Tween.running.Clear();
		Frames(1); // SDK events left go out with nobody listening
	}

	// The statics the game keeps its state in, as a new process has them (fields zeroed, initialisers run again).
	static void ResetStatics()
	{
		foreach (Type t in new[] { typeof(UserData), typeof(UserItemData), typeof(UserTownData), typeof(Global), typeof(Environments), typeof(GamePlayData), typeof(GameSceneClass), typeof(UIGameAwake), typeof(DBLoader) })
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer == null) continue;
			// Reflection runs a type initializer only once; a direct call runs it again.
			DynamicMethod init = new DynamicMethod("init", null, Type.EmptyTypes, t.Module, true);
			ILGenerator il = init.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			init.Invoke(null, null);
		}
	}

	// Each serialized UI, art or engine field gets its own child object (a sprite, a blank one), as the scene
	// holds them; buttons carry their image.
	protected static T Wire<T>(T c) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			if (f.GetValue(c) != null || f.IsNotSerialized || !(t.Namespace ?? "").StartsWith("UnityEngine") && !(t.Namespace ?? "").StartsWith("Spine")) continue;
			if (t == typeof(Sprite)) f.SetValue(c, new Sprite());
			if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) continue;
			GameObject go = new GameObject(f.Name, typeof(RectTransform));
			if (t == typeof(Button)) go.AddComponent<Image>();
			go.transform.SetParent(c.transform, false);
			f.SetValue(c, t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform : go.AddComponent(t));
		}
		return c;
	}

	// A scene object: made inactive under its parent, wired and set as the scene holds it, then switched on.
	protected static T Scene<T>(Transform parent, Action<T> set = null, bool active = true, params Type[] with) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.SetParent(parent, false);
		foreach (Type t in with) go.AddComponent(t);
		T c = Wire(go.AddComponent<T>());
		set?.Invoke(c);
		go.SetActive(active);
		return c;
	}

	protected static T Add<T>(Transform parent, string name = null, bool active = true, Action<T> set = null) where T : Component
	{
		return Scene<T>(parent, c => { c.name = name ?? c.name; set?.Invoke(c); }, active);
	}

	protected static void Persistent(UnityEventBase e, UnityEngine.Object target, string method)
	{
		var calls = (List<PersistentCall>)typeof(UnityEventBase).GetField("m_Calls", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(e);
		calls.Add(new PersistentCall { target = target, method = method });
	}

	// The main scene's lobby: its side frame with the boards (their GameObjects in boards, the item board last), the
	// tabs that switch them, the lobby buttons, hero faces, minion cells and the detail popups.
	protected static UIRootLobby MainLobby(Transform parent, bool active, out GameObject[] boards)
	{
		GameObject[] made = null;
		UIRootLobby lobby = Add<UIRootLobby>(parent, "Lobby", active, l =>
		{
			l.popupCloseScreenObj.AddComponent<Button>();
			l.subPopupShadowObj.AddComponent<Button>();
			Transform frame = l.mainFrameObj.transform;
			UIBoard castle = Add<UIBoard>(frame, "CastleBoard");
			UIBoard hero = Add<UIBoard>(frame, "HeroBoard", false);
			UITowerBoard tower = Add<UITowerBoard>(frame, "TowerBoard", false);
			l._lobbyBoards = new[] { castle, hero, tower, Add<UIBoard>(frame, "ShopBoard", false) };
			made = new[] { castle.gameObject, hero.gameObject, tower.gameObject, l._lobbyBoards[3].gameObject, new GameObject("ItemBoard") };
			made[4].SetActive(false);
			made[4].transform.SetParent(frame, false);
			l._gridHeroObj = Add<UIBtnConHeroView>(hero.transform, "GridHero").gameObject;
			l._gridTowerObj = Add<UIBtnConTowerView>(tower.transform, "GridTower").gameObject;
			tower._grid = l._gridTowerObj.transform;
			GameObject[] tabs = { l.tabBtnBaseObj, l.tabBtnHeroObj, l.tabBtnTowerObj, l.tabBtnShopObj, l.tabBtnItemObj };
			for (int i = 0; i < tabs.Length; i++)
			{
				Toggle t = tabs[i].AddComponent<Toggle>();
				t.group = l.heroTglGrpObj;
				t.isOn = i == 0;
				t.interactable = i == 0;
				Persistent(t.onValueChanged, made[i], "SetActive");
			}
			l._myButtons = new Button[16];
			for (int i = 0; i < 16; i++)
			{
				l._myButtons[i] = Add<Button>(frame, i == 0 ? "BattleButton" : ((B)i).ToString(), i != (int)B.TowerBuild && (i < (int)B.PickTop1 || i > (int)B.PickBottom3), b => b.gameObject.AddComponent<Image>());
				if (i == 0) { Add<Text>(l._myButtons[0].transform, "BattleText"); Add<Text>(l._myButtons[0].transform, "waveText"); }
			}
			l.heroFaceImgObjs = new Image[5];
			for (int i = 0; i < 5; i++) l.heroFaceImgObjs[i] = Add<Image>(frame, "Face" + i, false);
			l._minionCellList = Array.ConvertAll(new[] { ePrefabs.MinionHumanBow, ePrefabs.MinionHumanSword }, m => Add<UILobbyMinionCell>(castle.transform, m.ToString(), true, c =>
			{
				c.gameObject.AddComponent<Image>();
				c.gameObject.AddComponent<Button>();
				c._minionType = m;
			}));
			l.heroDetailPopupObj = Add<UIHeroDetailPopup>(l.subPopupObj.transform, null, false).gameObject;
			l.towerDetailPopupObj = Add<UITowerDetailPopup>(l.subPopupObj.transform, null, false).gameObject;
			l._towerRemovePopupObj = Add<UIPopupTowerRemove>(l.transform, null, false).gameObject;
		});
		boards = made;
		return lobby;
	}

	// A tap, as Unity's press does it: the button becomes the selection, then its onClick runs.
	protected static void Tap(Button button)
	{
		if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(button.gameObject);
		button.onClick.Invoke();
	}

	protected static void Frames(int n, float dt = 1f / 60f)
	{
		for (int i = 0; i < n; i++) EngineLoop.RunFrame(dt);
	}

	// The battle's managers, as the main scene holds them.
	protected static void Managers()
	{
		foreach (Type t in new[] { typeof(MGNetwork), typeof(MGGame), typeof(MGAi), typeof(MGBg) }) new GameObject(t.Name).AddComponent(t);
	}

	// The lobby's Battle button: top bar, battle UI on, the wave started.
	protected static void StartWave(UIRootTopBars.UIRootTopBar top, UIRootGames.UIRootGame game)
	{
		top.initTopBarGameStart();
		MGScene.instance.changeUiGo(eSceneName.Game);
		GameSceneClass._gMGGame._gStageManager.startWave();
		game.ResetStorageMaxPopup();
	}

	// Frames until done (a server answer comes in on another thread), at most 1000.
	protected static void Until(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++) { Frames(1); System.Threading.Thread.Sleep(5); }
		Assert.True(done());
	}

	protected static T Make<T>(string name = null) where T : Component
	{
		return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
	}

	protected static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}

	public virtual void Dispose()
	{
		var errors = new System.Collections.Generic.List<Exception>(EngineLoop.errors);
		EngineLoop.Reset();
		PlayerPrefs.Reload();
		try { Directory.Delete(_dir, true); } catch (IOException) { }
		Assert.Empty(errors);
	}
}
