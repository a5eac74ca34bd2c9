/*
 * Wraps Unity PlayerPrefs. Lists, dictionaries and other objects go through System.Text.Json as
 * strings, and each get must use the same key and type as its set. init stamps the current bundle
 * version under its own key.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// PlayerPrefs 확장 : 리스트, 딕셔너리, 클래스는 JSON 문자열로 저장한다.
/// 없는 키는 int 0, string.Empty, 빈 리스트/딕셔너리, 클래스는 null.
/// </summary>
public class PlayerPrefEx
{
	private static string _VERSION_KEY = "_prefVersion";
	/// <summary>
	/// IncludeFields makes public fields, not only properties, get written and read, which classes
	/// built of plain fields need.
	/// </summary>
	private static JsonSerializerOptions _myOptions = new JsonSerializerOptions { IncludeFields = true };

	public static void init()
	{
		// Overwrites the stored version on every call, so getPrefVersion after init gives the
		// current version.
		PlayerPrefs.SetString(_VERSION_KEY, BundleVersion.bundleversion);
	}

	public static string getPrefVersion()
	{
		return getString(_VERSION_KEY);
	}

	public static int getInt(string key)
	{
		return PlayerPrefs.GetInt(key, 0);
	}

	public static void setInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static string getString(string key)
	{
		return PlayerPrefs.GetString(key, string.Empty);
	}

	public static void setString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static List<T> getList<T>(string key)
	{
		return getClass<List<T>>(key) ?? new List<T>();
	}

	public static void setList<T>(string key, List<T> value)
	{
		setClass(key, value);
	}

	public static Dictionary<K, V> getDic<K, V>(string key)
	{
		return getClass<Dictionary<K, V>>(key) ?? new Dictionary<K, V>();
	}

	public static void setDic<K, V>(string key, Dictionary<K, V> value)
	{
		setClass(key, value);
	}

	public static T getClass<T>(string key)
	{
		string json = getString(key);
		return json == string.Empty ? default(T) : JsonSerializer.Deserialize<T>(json, _myOptions);
	}

	public static void setClass<T>(string key, T value)
	{
		setString(key, JsonSerializer.Serialize(value, _myOptions));
	}
}
