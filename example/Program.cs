using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The start: makes what the first scene holds (the boot object and the title's loading bar), then runs
// frames until the game quits or the frame count (first argument, default 600) runs out.
public static class Program
{
	public static void Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 600;

		new GameObject("GameAwake").AddComponent<UIGameAwake>();

		// The title's fields are set before it is enabled, as the scene's serialized values are.
		GameObject title = new GameObject("Title");
		title.SetActive(false);
		GameObject loadingUI = new GameObject("LoadingUI");
		loadingUI.transform.SetParent(title.transform);
		Slider bar = new GameObject("ProgressBar").AddComponent<Slider>();
		bar.transform.SetParent(loadingUI.transform);
		Text text = new GameObject("LoadingText").AddComponent<Text>();
		text.transform.SetParent(loadingUI.transform);
		ChangeSceneAsync changeScene = title.AddComponent<ChangeSceneAsync>();
		Set(changeScene, "loadingUI", loadingUI);
		Set(changeScene, "loadingProgbar", bar);
		Set(changeScene, "loadingText", text);
		title.SetActive(true);

		for (int i = 0; i < frames && !Application._quitRequested; i++)
		{
			EngineLoop.RunFrame();
		}
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
