/*
 * Runs the loading screen that returns to the main scene. Start shows the loading-type object
 * chosen by _gLoadingType, a random Spine skeleton and the next tooltip in rotation, then starts
 * the first state. Each state is a coroutine named after _myStat plus "State". NextState finds it
 * by reflection, and each state moves _myStat on, waits for the change and calls NextState again.
 * The states run None, Unload, GotoScene, then Done, which asks MGScene to change to the main
 * scene.
 */
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIRootLoading : MonoBehaviour
{
    private AsyncOperation _unLoadDone;
    private AsyncOperation _loadLevelDone;

    public eLoadingStatus _myStat;

    private StringBuilder _sb;

    /// <summary>
    /// Countdown in seconds that holds the GotoScene state for at least one second.
    /// </summary>
    private float _myTimeLimit;
    /// <summary>
    /// Static index into _loadingTypeObj, read in Start; it must be below that array's length.
    /// </summary>
    public static int _gLoadingType;

    public GameObject[] _loadingTypeObj;

    public GameObject[] _loadingTooltipObj;
    public Text _txtDesc;
    public SkeletonGraphic _spineImg;
    public SkeletonDataAsset[] _loadingSpineRes;
    private void Awake()
    {
        _sb = new StringBuilder();
    }

    private void Start()
    {
        _myStat = eLoadingStatus.None;
        for (int i = 0; i < _loadingTypeObj.Length; i++)
        {
            _loadingTypeObj[i].SetActive(false);
        }
        _loadingTypeObj[_gLoadingType].SetActive(true);

        _spineImg.startingAnimation = "Move";
        _spineImg.startingLoop = true;
        // The integer Random.Range excludes its upper bound, so any index of _loadingSpineRes can
        // be chosen.
        _spineImg.skeletonDataAsset = _loadingSpineRes[UnityEngine.Random.Range(0, _loadingSpineRes.Length)];
        _spineImg.Initialize(true);
        // Turned off and on after Initialize, so the graphic re-enables with the newly assigned
        // skeleton.
        _spineImg.gameObject.SetActive(false);
        _spineImg.gameObject.SetActive(true);

        for (int i = 0; i < _loadingTooltipObj.Length; i++)
        {
            _loadingTooltipObj[i].SetActive(false);
        }
        // Post-increment shows the current tooltip, then advances. With 3 tooltips and a count of
        // 2, tooltip 2 shows, the count becomes 3 and wraps to 0.
        _loadingTooltipObj[Environments._tooltipCount++].SetActive(true);
        if (Environments._tooltipCount >= _loadingTooltipObj.Length)
        {
            Environments._tooltipCount = 0;
        }
        _txtDesc.text = string.Format("Returning to Wave {0} now ...", UserData._myWaveData.idx);
        NextState();
    }

    #region
    private IEnumerator NoneState()
    {
        // The status changes before the loop, so the loop never yields and Unload starts in the
        // same frame.
        _myStat = eLoadingStatus.Unload;

        while (_myStat == eLoadingStatus.None)
        {
            yield return null;
        }
        NextState();
    }

    private IEnumerator UnloadState()
    {
        _unLoadDone = Resources.UnloadUnusedAssets();
        GC.Collect();

        // Polled once per frame; GC.Collect runs as soon as the unload request starts.
        while (_myStat == eLoadingStatus.Unload)
        {
            if (_unLoadDone.isDone)
            {
                _myStat = eLoadingStatus.GotoScene;
            }
            yield return null;
        }
        NextState();
    }

    private IEnumerator GotoSceneState()
    {
        _loadLevelDone = SceneManager.LoadSceneAsync("MainScene");
        _myTimeLimit = 1f;

        while (_myStat == eLoadingStatus.GotoScene)
        {
            _myTimeLimit -= Time.deltaTime;

            // Both conditions are needed: a load that finishes after 0.3 seconds still waits until
            // a full second has passed.
            if (_loadLevelDone.isDone && _myTimeLimit <= 0f)
            {
                _myStat = eLoadingStatus.Done;
            }

            yield return null;
        }
        NextState();
    }

    private IEnumerator DoneState()
    {
        MGScene.instance.changeSceneToMain();

        while (_myStat == eLoadingStatus.Done)
        {
            yield return null;
        }
        NextState();
    }
    #endregion

    private void NextState()
    {
        // Builds the method name from the status, e.g. Unload gives "UnloadState", looked up among
        // non-public instance methods. If an enum value has no matching method, GetMethod returns
        // null and Invoke throws.
        _sb.Remove(0, _sb.Length);
        _sb.Append(_myStat.ToString());
        _sb.Append("State");
        System.Reflection.MethodInfo methodInfo = GetType().GetMethod(_sb.ToString(),
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        StartCoroutine((IEnumerator)methodInfo.Invoke(this, null));
    }
}
