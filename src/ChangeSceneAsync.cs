/*
 * Loads MainScene asynchronously whenever this component is enabled and shows the percentage in
 * loadingText. A coroutine waits one second and starts the load with activation held back. It then
 * feeds progress to OnLoadLevelProgressUpdate each frame and allows activation once progress
 * reaches 0.9.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChangeSceneAsync : MonoBehaviour
{
    delegate void ProgressDelegate(float progress);

    const float LOAD_READY_PERCENTAGE = 0.9f;
	private AsyncOperation sceneAO;
	
	// show progress bar when loading a new scene
	[SerializeField]
	private GameObject loadingUI;
	[SerializeField]
	private Slider loadingProgbar;
	[SerializeField]
	private Text loadingText;

	
	private void OnEnable()
	{
		ChangeScene("MainScene");
	}

	public void ChangeScene(string sceneName)
	{
		loadingText.text = "LOADING...";
		StartCoroutine(LoadingSceneRealProgress(sceneName, new ProgressDelegate(OnLoadLevelProgressUpdate)));
	}	
	
	
	//******************************
	//　リアルロード(プログレスとシーン切り替え時に操作をしたい場合)
	// NOTE : async.allowSceneActivation= false はアプリ終了するまで有効
	//******************************
	IEnumerator LoadingSceneRealProgress(string sceneName, ProgressDelegate progressDelegate)
	{
        yield return new WaitForSeconds(1f);
        sceneAO = SceneManager.LoadSceneAsync(sceneName);
        // Unity stops reporting progress at 0.9 while activation is held back, so that value marks
        // a finished load and is where activation is released.
        sceneAO.allowSceneActivation = false; // 90% loading
        while (!sceneAO.isDone)
        {
            progressDelegate(sceneAO.progress);
            if (sceneAO.progress >= LOAD_READY_PERCENTAGE) // 90% loading
            {
                sceneAO.allowSceneActivation = true;
            }
            yield return null;
        }
    }
	
	//**************************************
	//	プログレスコールバック
	//**************************************
	private void OnLoadLevelProgressUpdate(float progress)
    {
        Debug.Log("async.progress: " + progress);
        // Rescales 0 to 0.9 onto 0 to 100, so progress 0.45 is shown as LOADING...50%.
        float loadingProgress = Mathf.Clamp01(progress / LOAD_READY_PERCENTAGE) * 100;
        loadingText.text = string.Format("{0}{1}%", "LOADING...", loadingProgress);
	}
}
