/*
 * Decides at startup whether the player must update before entering the game. FixedUpdate waits
 * until the connection checker reports a verified network, then sends one version check to the
 * game server. If the server reports an update, a coroutine fetches the store listing for this
 * bundle id and hands the parsed version to versionReady. The next FixedUpdate compares that
 * version with the installed one. An older install shows the update panel; an equal or newer
 * install, or a listing that could not be parsed, loads MainScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using TitanTower.Server;

public class UIPopupCheckUpdate : MonoBehaviour
{
    public GameObject checkUpdatePanelObj;
    public GameObject newUpdatePanelObj;
    public GameObject intotheGamePanelObj;

    /// <summary>
    /// Set as soon as the request is sent, so the per-step polling sends the version check only
    /// once.
    /// </summary>
    bool bReqProtocol = false;

    public int iOSAppId;
    bool bStoreavailable = false;

    public static string currentVersion;
    string storeVersion;
    public static string appBundleId;

    /// <summary>
    /// Set by either store coroutine when its pattern finds no version.
    /// </summary>
    bool someProblemGoAhead = false;

    string iOSurl = "https://itunes.apple.com/lookup?bundleId=";
    string Androidurl = "https://play.google.com/store/apps/details?id=";

    string storeUrliOS = "itms-apps://itunes.apple.com/app/id";
    string storeUrlAndroid = "market://details?id=";

    void Awake()
    {
        // Integer division rounds the height down: width 1920 gives 120 × 9 = 1080, and width 1080
        // gives 67 × 9 = 603.
        Screen.SetResolution(Screen.width, (Screen.width / 16) * 9, true);
        Input.multiTouchEnabled = false;
    }

	void Start ()
    {
        appBundleId = BundleVersion.bundleid;

        currentVersion = BundleVersion.bundleversion;
    }

	void FixedUpdate ()
    {
        if (GameSceneClass._gIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified && bReqProtocol == false)
        {
            bReqProtocol = true;

            GameSceneClass._gNetworkManager.Protocol_check_version_Req((bool bNewUpdate) =>
            {
                if (bNewUpdate == true)
                {
                    Debug.LogWarning("================ getStoreVersion!!!");
                    getStoreVersion();
                }
                else
                {
                    Debug.LogWarning("================ 구버전 가동!!!");
                    checkUpdatePanelObj.SetActive(false);
                    newUpdatePanelObj.SetActive(false);
                    intotheGamePanelObj.SetActive(true);

                    goToGameScene();
                }
            });
        }



        // versionReady sets this flag from a coroutine. It is handled here on the next fixed step
        // and then cleared, so each fetch is compared once.
        if (bStoreavailable == true)
        {
            // A failed store parse goes straight into the game, without the compare below.
            if (someProblemGoAhead == true)
            {
                Debug.LogWarning("================ someProblemGoAhead!!!");
                goToGameScene();
                bStoreavailable = false;
                return;
            }

            string[] currentArr = currentVersion.Split('.');
            string[] storeArr = storeVersion.Split('.');
            int[] currentNum = new int[3];
            int[] storeNum = new int[3];

            // Missing parts count as 0, so "1.2" becomes 1, 2, 0; every part that is present must
            // parse as an integer.
            for (int i = 0; i < 3; i++)
            {
                currentNum[i] = (currentArr.Length - 1) >= i ? int.Parse(currentArr[i]) : 0;
                storeNum[i] = (storeArr.Length - 1) >= i ? int.Parse(storeArr[i]) : 0;
            }

            bool isNewVersion = false; //업데이트 필요
            bool isOldVersion = false; //구 버전
            // Stops at the first part that differs. Current 1.2.0 against store 1.10.0 differs at
            // the second part, and 2 < 10 means an update is needed. If all parts are equal,
            // neither flag is set and the game loads.
            for (int i = 0; i < 3 && isNewVersion == false && isOldVersion == false; i++)
            {
                if (currentNum[i] < storeNum[i])
                {
                    isNewVersion = true;
                }
                else if (currentNum[i] > storeNum[i])
                {
                    isOldVersion = true;
                }
            }

            if (isNewVersion == true)
            {
                checkUpdatePanelObj.SetActive(false);
                newUpdatePanelObj.SetActive(true);

                Debug.LogWarning("================ NewUpdate!!!");
            }
            else
            {
                goToGameScene();

                Debug.LogWarning("================ 업데이트 없다. 게임 시작!");
            }
            bStoreavailable = false;
        }
    }

    void getStoreVersion()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            StartCoroutine(getStoreVersioniOS());
        else
            StartCoroutine(getStoreVersionAndroid());
    }

    IEnumerator getStoreVersionAndroid()
    {
        string version = "1.0.0";

        // Captures the text between the softwareVersion marker and the closing div, then removes
        // spaces from it.
        Regex regex = new Regex("softwareVersion\">(.*?)</div>");

        WWW www = new WWW(Androidurl + appBundleId);
        yield return www;

        Match matches = regex.Match(www.text);

        if (matches.Groups.Count > 1)
        {
            version = matches.Groups[1].ToString().Replace(" ", string.Empty);
            Debug.LogWarning("==== version : " + version);
        }
        else
        {
            // The 1.0.0 default is still passed on, but someProblemGoAhead makes FixedUpdate skip
            // the compare and load the game.
            Debug.LogWarning("==== someProblem Version : " + version);
            someProblemGoAhead = true;
        }
        versionReady(version);
    }

    IEnumerator getStoreVersioniOS()
    {
        string version = "1.0.0";

        // Captures the quoted value after "version": up to the next quote and comma.
        Regex regex = new Regex("\"version\":\"(.*?)\",");

        WWW www = new WWW(iOSurl + appBundleId);
        yield return www;

        Match matches = regex.Match(www.text);

        if (matches.Groups.Count > 1)
            version = matches.Groups[1].ToString().Replace(" ", string.Empty);
        else
        {
            someProblemGoAhead = true;
        }
        versionReady(version);
    }

    /// <summary>
    /// Called at the end of each coroutine. storeVersion is set before the flag that FixedUpdate
    /// polls.
    /// </summary>
    private void versionReady(string version)
    {
        storeVersion = version;
        bStoreavailable = true;
    }

    public void goToStore()
    {
        Application.OpenURL("https://store.example/app");
    }

    /// <summary>
    /// Only switches panels; loading the scene is left to goToGameScene.
    /// </summary>
    public void btnGoMainScene()
    {
        checkUpdatePanelObj.SetActive(false);
        newUpdatePanelObj.SetActive(false);
        intotheGamePanelObj.SetActive(true);
    }

    public void goToGameScene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainScene");
    }
}
