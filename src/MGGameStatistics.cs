/*
 * Singleton that queues game events from sendMessage and handles them in Update. Each Team2
 * CharacterDeath counts as a kill. During tutorial step 2, a death may also roll a drop: a gem for
 * a Monster or an item box for a Boss, limited by storage space. Every tenth kill spawns a WP
 * object, and reaching the wave's monster limit defeats Team2. After the queue drains, checkWP
 * grants bonus WP for kills handled in the same frame. initData resets the counters between waves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class MGGameStatistics : MonoBehaviour {
	private Queue<sGSD> _msgQueue;
	List<CONEntity> _senderList;
	private StringBuilder _mySb;
	private Vector3 _stPos;
	private int _userTeamKillCount;
	private int _killSameTimeCount;
	public int _nowWpCount;

	public static MGGameStatistics _instance;

	/// <summary>
	/// Returns the live instance. If none exists, it finds one in the scene or creates a hidden
	/// object that carries the component.
	/// </summary>
	public static MGGameStatistics instance {
	    get {
	        if (_instance == null) {
	            _instance = FindObjectOfType(typeof(MGGameStatistics)) as MGGameStatistics;
             
	            if (_instance == null) {
	                GameObject obj = new GameObject();
	                obj.hideFlags = HideFlags.HideAndDontSave;
	                _instance = obj.AddComponent<MGGameStatistics>();
	            }
	        }

	        return _instance;
	    }
	}

	void Awake() {
	    // The first instance survives scene loads, and any later duplicate destroys its own
	    // GameObject.
	    if (_instance == null) {
			_instance = this;
	        DontDestroyOnLoad(gameObject);
	    }
	    else {
	        Destroy(gameObject);
	    }

		this._msgQueue = new Queue<sGSD>();
		this._senderList = new List<CONEntity>();
		this._mySb = new StringBuilder();
	}

	public void initData() {
		this._nowWpCount = 0;
		this._userTeamKillCount = 0;
		this._msgQueue.Clear();
	}

	void Update() {
		if (this._msgQueue.Count > 0)
			this.checkMsgs();
	}

	void checkMsgs() {
		// Reset per batch, so the bonus reflects only the deaths drained in this frame.
		this._killSameTimeCount = 0;
		this._senderList.Clear();

		while (this._msgQueue.Count > 0) {
			sGSD data = this._msgQueue.Dequeue();

			// Messages of any other kind or team are dequeued and dropped.
			if (data._msg == eMsg.CharacterDeath && data._senderTeam == eTeam.Team2) {
				var _charaType = DBLoader.GetCharacterBasicData (data._senderObj.ToString ()).Type; // 몬스터 or 보스
				if (UserItemData._tutorialStep == 2) {
					if (_charaType == "Monster") {
						var _mData = DBLoader.GetMonDropData ("Monster");
						// The int overload gives a roll from 1 to 999. GetPercent is scaled by 10,
						// so GetPercent 5 becomes 50, and the drop hits when the roll is at most
						// 50.
						var _getNum = UnityEngine.Random.Range (1, 1000);
						var _getPercent = _mData.GetPercent * 10f;
						if (UserData._FirstReturn == 0 && UserData._myWaveData.idx < 31)
							_getPercent *= DBLoader.itemEtcDts [0].DropValue;

						if (_getNum <= _getPercent) {
						// 보석 드랍
							var _getIndex = Util.GetRandomRange(_mData.DropPercent);
							var _getId = _mData.GetItemList [_getIndex];

							// Gem capacity is 20 plus 25 per storage. With one storage that is 45,
							// so a 45th gem already fills it and no drop is made.
							if (20 + 25 * UserItemData._gemStorageCnt - UserItemData._myGemList.Count > 0) {
								Item _item = new Item ();
								_item._iNo = _getId;
								_item._rating = 1;
								_item._slotIdx = Util.GetItemSlotNo (UserItemData._myGemList);
								_item._newIcon = true;
								_item._unknown = false;
								UserItemData._myGemList.Add (_item);

								CONEntity _drop = GameSceneClass._gMGPool.createObj (ePrefabs.MonGetItem, data._senderEn._myTransform.position);
								_drop.GetComponent<MonGetItem> ().GetItem (_item._iNo, (int)_mData.ItemCntList[_getIndex]);

								UserItemData._newGem = 1;
								UserItemData.SaveData ();
								GameSceneClass._gGameUiRoot._gemCnt++;
								GameSceneClass._gGameUiRoot.UpdateText ();
							} else {
								// The flag makes the full-storage popup appear only once.
								if (!GameSceneClass._gGameUiRoot._maxGem) {
									GameSceneClass._gGameUiRoot._maxGem = true;
									GameSceneClass._gGameUiRoot.OnStorageMaxPopup ();
								}
							}
						}

					} else if (_charaType == "Boss") {
						// Box storage is checked before rolling, so a full storage skips the roll
						// entirely.
						if (UserItemData._myItemBoxList.Count >= Util.GetBoxStorageCnt ()) {
							if (!GameSceneClass._gGameUiRoot._maxBox) {
								GameSceneClass._gGameUiRoot._maxBox = true;
								GameSceneClass._gGameUiRoot.OnStorageMaxPopup ();	
							}
						} else {
							var _mData = DBLoader.GetMonDropData ("Boss");
							var _getNum = UnityEngine.Random.Range (1, 1000);
							var _getPercent = _mData.GetPercent * 10f; 
							if (UserData._FirstReturn == 0 && UserData._myWaveData.idx < 31)
								_getPercent *= DBLoader.itemEtcDts [0].DropValue;

							if (_getNum <= _getPercent) {
								var _getIndex = Util.GetRandomRange(_mData.DropPercent);
								var _getItemIdx = _mData.GetItemList [_getIndex];
								Item _item = new Item ();
								_item._iNo = _getItemIdx;
								_item._newIcon = true;
								// The box's _idx is its position in the list, taken before it is
								// added.
								_item._idx = UserItemData._myItemBoxList.Count;
								UserItemData._myItemBoxList.Add (_item);

								CONEntity _drop = GameSceneClass._gMGPool.createObj (ePrefabs.MonGetItem, data._senderEn._myTransform.position);
								_drop.GetComponent<MonGetItem> ().GetItem (_item._iNo, (int)_mData.ItemCntList[_getIndex]);

								UserItemData._waveGetItem.Add (_item);

								UserItemData._newBox = 1;
								UserItemData.SaveData ();
								GameSceneClass._gGameUiRoot.UpdateText ();
							}
						}
					}
				} // 튜토리얼 분기 종료

				this._userTeamKillCount += 1;
				this._killSameTimeCount += 1;
				// WP objects spawn on kills 10, 20, 30 and so on since the last initData.
				if (this._userTeamKillCount % 10 == 0) {
					Global.genWPObj(data._senderEn._myTransform.position);
				}

				this._senderList.Add(data._senderEn);

				// Uses >= so a count that passes the limit still ends the wave.
				if (this._userTeamKillCount >= GameSceneClass._gMGGame._gWaveManager.monMaxNumInWave) {
					GameSceneClass._gMGGame._gStageManager.defeatMessage(eTeam.Team2);
					GameSceneClass._gMGGame._gTeamManager.killDefeatedTeam(eTeam.Team2);
				}
			}
		}

		this.checkWP();
	}

	public void sendMessage(sGSD inData) {
		this._msgQueue.Enqueue (inData);
	}

	/// <summary>
	/// Every bonus row is checked and the last matching row wins. For example, 3 kills in one batch
	/// with a row covering 2 to 4 giving 2 WP spawns two WP objects. _senderList holds at least one
	/// entry whenever the kill count is above zero.
	/// </summary>
	void checkWP() {
		int iAddWPCount = 0;
		if (this._killSameTimeCount > 0) {
			for (int i = 0; i < DBLoader.bonusWPDts.Count; i++) {
				if (this._killSameTimeCount >= DBLoader.bonusWPDts[i].CountFrom && this._killSameTimeCount <= DBLoader.bonusWPDts[i].CountTo) {
					iAddWPCount = DBLoader.bonusWPDts[i].BounsWP;
				}
			}
		}

		if (iAddWPCount > 0) {
			this._stPos = this._senderList[0]._myTransform.position;
			for (int i = 0; i < iAddWPCount; i++) {
				// Each extra WP object sits 0.5 further left along x, starting at the first dead
				// monster's position.
				Global.genWPObj(new Vector3(this._stPos.x - (i * 0.5f), this._stPos.y, this._stPos.z));
			}
		}
	}

	/// <summary>
	/// Kills since the last initData.
	/// </summary>
	public int checkKillMonster() {
		return this._userTeamKillCount;
	}	
}
