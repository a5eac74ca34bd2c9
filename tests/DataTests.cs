/*
 * Boots the game through UIGameAwake and checks what it loaded against gde_data.txt, which is
 * parsed directly with System.Text.Json so the expectations don't pass through the loader. One
 * test walks every generic list on DBLoader by reflection, record by record and property by
 * property. The other checks that Global._textDic is the String schema's id-to-column map for the
 * language chosen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class DataTests : TestWorld
{
	static JsonElement Rows(string schema)
	{
		return JsonDocument.Parse(System.IO.File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "gde_data.txt"))).RootElement.GetProperty(schema);
	}

	// Every DBLoader list holds each record of its schema, in file order, and every field the generated
	// class declares reads the file's value (int, float, string, lists).
	[Fact]
	public void BootLoadsEverySchemaThroughTheGeneratedClasses()
	{
		Make<UIGameAwake>();

		foreach (FieldInfo list in typeof(DBLoader).GetFields().Where(f => f.FieldType.IsGenericType))
		{
			Type cls = list.FieldType.GetGenericArguments()[0];
			// The schema name is the class name without its first three and last four characters,
			// so a class named XXXNameData would read the Name schema.
			JsonElement rows = Rows(cls.Name.Substring(3, cls.Name.Length - 7));
			IList loaded = (IList)list.GetValue(null);
			Assert.True(rows.GetArrayLength() > 0, list.Name);
			Assert.Equal(rows.GetArrayLength(), loaded.Count);
			int checkedFields = 0;
			for (int i = 0; i < loaded.Count; i++)
				foreach (JsonProperty p in rows[i].EnumerateObject())
				{
					PropertyInfo prop = cls.GetProperty(p.Name);
					// JSON fields the class lacks are skipped, and checkedFields then fails a
					// schema where no field matched at all.
					if (prop == null) continue;
					object v = prop.GetValue(loaded[i]);
					string where = cls.Name + "[" + i + "]." + p.Name;
					if (p.Value.ValueKind == JsonValueKind.String) Assert.True(p.Value.GetString() == (string)v, where);
					else if (p.Value.ValueKind == JsonValueKind.Array)
						Assert.True(p.Value.EnumerateArray().Select(e => e.GetDouble()).SequenceEqual(((IEnumerable)v).Cast<object>().Select(Convert.ToDouble), new Near()), where);
					else Assert.True(Math.Abs(p.Value.GetDouble() - Convert.ToDouble(v)) < 1e-4, where);
					checkedFields++;
				}
			Assert.True(checkedFields > 0, list.Name);
		}
		Assert.Equal(DBLoader.characterBasicDts.Count, Global._charBasicDtDic.Count);
	}

	class Near : IEqualityComparer<double>
	{
		public bool Equals(double a, double b) { return Math.Abs(a - b) < 1e-4; }
		/// <summary>
		/// The hash is constant, so two values that Equals calls near never get different hashes.
		/// </summary>
		public int GetHashCode(double d) { return 0; }
	}

	static Dictionary<string, string> Column(string column)
	{
		return Rows("String").EnumerateArray().ToDictionary(r => r.GetProperty("id").GetString(), r => r.GetProperty(column).GetString());
	}

	// Korean device: the Korean column; any other: English; a TEST build follows the data's LangCode instead.
	[Theory]
	[InlineData(SystemLanguage.Korean, null, "Kor")]
	[InlineData(SystemLanguage.English, null, "Eng")]
	[InlineData(SystemLanguage.English, "KOR", "Kor")]
	public void TextDictionaryFollowsTheLanguage(SystemLanguage device, string testBuildLang, string column)
	{
		if (testBuildLang != null)
		{
			// These rows are edited before boot, so boot reads a TEST build with this language
			// code.
			DBLoader.gameVersionDts[0].BuildType = "TEST";
			DBLoader.extraValDts[0].LangCode = testBuildLang;
		}
		Application.systemLanguage = device;

		Make<UIGameAwake>();

		Assert.Equal(Column(column), Global._textDic);
		// This also fails when both columns hold the same text, which would otherwise let the
		// first check pass by chance.
		Assert.NotEqual(Column(column == "Kor" ? "Eng" : "Kor"), Global._textDic);
	}
}
