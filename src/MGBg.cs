/*
 * Spawns the stage background, collects its children named Sub00, Sub01 and so on, and drives a
 * fade-and-reload loop between waves. NextState starts the private coroutine whose name matches
 * the current eStageStatus. Each state coroutine sets _stageStat and then calls NextState. The
 * cycle runs None (wait for victory), FadeOut (black panel to opaque), ChangeBg (start the next
 * auto-battle wave or show results), FadeIn and Done, which returns to None.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

public class MGBg : MonoBehaviour {
	eStageStatus _stageStat;
	float _subStageTime, _prevPos, _curveTempFloat;
	StringBuilder _sb;
	List<GameObject> _subObjList;

	void Awake() {
		this._sb = new StringBuilder();
		this._subObjList = new List<GameObject>();

		GameObject bgObj = Instantiate<GameObject>(Global._prefabDic[ePrefabs.BgStage03]);
		Transform bgTs = bgObj.transform;

		int i = 0;
		Transform subTs = null;
		// The search stops at the first missing index, so with Sub00 and Sub02 only Sub00 is
		// collected. "Sub0{0}" gives Sub00 to Sub09, then Sub010.
		while (true) {
			// The builder is emptied so each lookup name is built fresh.
			this._sb.Remove(0, this._sb.Length);
			_sb.AppendFormat("Sub0{0}", i);
			subTs = bgTs.Find(this._sb.ToString());

			if (subTs != null) {
				this._subObjList.Add(subTs.gameObject);
				i += 1;
			}
			else {
				break;
			}
		}

		for (int j = 0; j < this._subObjList.Count; j++) {
			this._subObjList[j].SetActive(true);
		}

		_stageStat = eStageStatus.None;
	}

	void Start() {
		NextState();
	}

	IEnumerator None() {
		while (_stageStat == eStageStatus.None) {
			// The null check lets this state run before any stage manager exists.
			if (GameSceneClass._gMGGame._gStageManager != null && GameSceneClass._gMGGame._gStageManager._bVictory) {
				GameSceneClass._gTopBarUiRoot.gameObject.SetActive(false);
				Debug.Log ("========= Wave Clear..... Next Wave Loading.....");

				_stageStat = eStageStatus.FadeOut;
			}

			yield return null;
		}

		NextState();
	}

	IEnumerator FadeOut() {
		float alpha = 0f;

		while (_stageStat == eStageStatus.FadeOut) {
			if (alpha < 1f) {
				// Alpha rises by frame time, so the fade takes about one second. The switch to
				// ChangeBg happens on the frame after alpha reaches 1.
				alpha += Time.deltaTime;
			}
			else {
				_stageStat = eStageStatus.ChangeBg;
			}
			
			// Clamping holds an overshoot such as 0.98 + 0.05 at 1.
			alpha = Mathf.Clamp(alpha, 0f, 1f);
			Global._blackPannel.color = new Color(Global._blackPannel.color.r, Global._blackPannel.color.g,
			                                      Global._blackPannel.color.b, alpha);

			yield return null;
		}

		NextState();
	}

	IEnumerator ChangeBg() {
		// Waits one frame at full black before reloading the wave.
		yield return null;

		// Set before the work, so the NextState call at the end starts FadeIn.
		_stageStat = eStageStatus.FadeIn;

		if (UserData._autoBattleOnOff == 1) {
			MGGameStatistics.instance.initData();
			GameSceneClass._gMGGame._gStageManager.initStageByAutoBattle();
			GameSceneClass._gMGGame._gHeroManager.setHerosToBase(eTeam.Team1);
			Util.CallStopAllCoroutine(this);

			if (GameSceneClass._gMGGame._gWaveManager.IsWaveSkip()) {
				// Waves skipped = the lab building's base upgrade value + its upgrade count + the
				// item's wave-jump count. For example, 2 + 1 + 0 moves idx forward by 3, and the
				// alert shows 4.
				int iSkipWave = (int)DBLoader.GetBldgData("bldg_lab_04").UpgradeVal + UserTownData.GetUpgradeCnt("bldg_lab_04") + (int)UserItemData._itemBaseData._itemWaveJumpCnt;
				UserData._myWaveData.idx += iSkipWave;
				GameSceneClass._gUiRoot.ShowSimpleAlert(string.Format(Global.getText("UI_Battle_WaveSkip"), iSkipWave + 1));
			}

			GameSceneClass._gMGGame._gWaveManager.SetNextWaveGroupNum();
			GameSceneClass._gMGGame._gWaveManager.InitAutoWaveData();
			GameSceneClass._gMGGame._gStageManager.startWave();
		}
		else
			GameSceneClass._gGameUiRoot._resultObj.SetActive(true);
		
		// Cleared so the next None state does not fire again on the same victory.
		GameSceneClass._gMGGame._gStageManager._bVictory = false;
		NextState();
	}

	IEnumerator FadeIn() {
		float alpha = 1f;

		while (_stageStat == eStageStatus.FadeIn) {
			if (alpha > 0f) {
				alpha -= Time.deltaTime;
			}
			else {
				_stageStat = eStageStatus.Done;
			}
			
			alpha = Mathf.Clamp(alpha, 0f, 1f);
			Global._blackPannel.color = new Color(Global._blackPannel.color.r, Global._blackPannel.color.g,
			                                      Global._blackPannel.color.b, alpha);
			
			yield return null;
		}

		NextState();
	}

	IEnumerator Done() {
		yield return null;
		_stageStat = eStageStatus.None;
		NextState();
	}

	/// <summary>
	/// Every eStageStatus value that is reached needs a private instance coroutine with the same
	/// name, because the lookup uses NonPublic | Instance.
	/// </summary>
	protected void NextState() {
		MethodInfo mInfo = GetType().GetMethod(_stageStat.ToString(), 
		                                       BindingFlags.NonPublic | BindingFlags.Instance);
		StartCoroutine((IEnumerator)mInfo.Invoke(this, null)); 
	}

	/// <summary>
	/// Shows only sub-background idx and hides the rest, wrapping large indexes: with 5 subs, idx 7
	/// becomes 2. SetActive is called only where the state differs.
	/// </summary>
	void setSubStageBg(int idx) {
		if (idx >= this._subObjList.Count) {
			idx %= this._subObjList.Count;
		}

		for (int i = 0; i < this._subObjList.Count; i++) {
			if (i == idx) {
				if (!this._subObjList[i].activeInHierarchy) {
					this._subObjList[i].SetActive(true);
				}
			}
			else {
				if (this._subObjList[i].activeInHierarchy) {
					this._subObjList[i].SetActive(false);
				}
			}
		}
	}
}
