using System;
using System.IO;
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
		EngineLoop.Reset();
		Assert.Empty(EngineLoop.errors);
		try { Directory.Delete(_dir, true); } catch (IOException) { }
	}
}
