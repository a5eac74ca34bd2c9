/*
 * Starts a ChangeSceneAsync component and steps frames one at a time. It checks that the component
 * shows a bare loading caption for the first 55 frames, then percentages that reach 100%, and that
 * the active scene becomes MainScene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ChangeSceneAsyncTests : TestWorld
{
	[Fact]
	public void LoadsMainSceneAfterOneSecondShowingProgress()
	{
		var go = new GameObject("Title");
		// The object stays inactive while Set fills its fields, so the component only starts once
		// they are in place.
		go.SetActive(false);
		var cs = go.AddComponent<ChangeSceneAsync>();
		var text = new GameObject("Text").AddComponent<Text>();
		Set(cs, "loadingUI", new GameObject("LoadingUI"));
		Set(cs, "loadingProgbar", new GameObject("Bar").AddComponent<Slider>());
		Set(cs, "loadingText", text);
		go.SetActive(true);

		Assert.Equal("LOADING...", text.text);
		Frames(55);
		Assert.Equal("LOADING...", text.text);
		Assert.NotEqual("MainScene", SceneManager._active);

		var seen = new List<string>();
		for (int i = 0; i < 30 && SceneManager._active != "MainScene"; i++)
		{
			Frames(1);
			if (seen.Count == 0 || seen[^1] != text.text) seen.Add(text.text);
		}
		Assert.Equal("MainScene", SceneManager._active);
		Assert.Contains("LOADING...100%", seen);
		Assert.True(seen.Count >= 2);
		Assert.All(seen, s => Assert.StartsWith("LOADING...", s));
	}
}
