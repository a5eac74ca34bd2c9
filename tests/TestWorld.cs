using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using DG.Tweening;
using EnumGame;
using MovementEffects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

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
