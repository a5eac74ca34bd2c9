using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty engine and its own PlayerPrefs folder.
public abstract class TestWorld : IDisposable
{
	protected readonly string _dir = Path.Combine(Path.GetTempPath(), "td-tests-" + Guid.NewGuid().ToString("N"));

	protected TestWorld()
	{
		EngineLoop.Reset();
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
		EngineLoop.Reset();
		PlayerPrefs.Reload();
		ResetStatics();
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

	protected static void Frames(int n, float dt = 1f / 60f)
	{
		for (int i = 0; i < n; i++) EngineLoop.RunFrame(dt);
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
