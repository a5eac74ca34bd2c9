/*
 * Fills the result popup when it is enabled, using the stage manager and user data: background
 * colour, next wave number, gold, experience and jewel rewards, and icons for the distinct items
 * gained this wave. It then starts a 2.5 second delay that fires the animator's Next trigger, and
 * the first button can fire that trigger sooner. Update watches the animator and loads the lobby
 * once the base layer is in the GoMainMenu state.
 */
using UnityEngine;
using System.Collections;
using System.Text;

using GameDataEditor;
using UnityEngine.UI;
using System.Collections.Generic;

using DG.Tweening;

public class UIShowGameResult : MonoBehaviour
{
    public UnityEngine.UI.Button[] _myButtons;
    private Animator _myAni;
    public GameObject[] _boxList;

    private StringBuilder _mySb;
    public Text _winText;
    public Text _stageText;
    public Text _killText;
    public Text deathText;
    public Text _rewardText;
    public Text _goldText;
    public Text _woodText;
    public Text _oreText;
    public Text _getExp;

	public Image _imgBack;

	void Awake()
    {
        if (_myButtons != null)
        {
            for (int i = 0; i < _myButtons.Length; ++i)
            {
                // The button object is captured fresh in each iteration, so each listener passes
                // its own button to btnClick.
                GameObject btnObj = _myButtons[i].gameObject;
                _myButtons[i].GetComponent<Button>().onClick.RemoveAllListeners();
                _myButtons[i].GetComponent<Button>().onClick.AddListener(() => btnClick(btnObj));
            }
        }
        _mySb = new StringBuilder();
        _myAni = gameObject.GetComponent<Animator>();
    }

    void OnEnable()
    {
		// The background follows the stage manager's _bVictory, while the title text further down
		// follows _bWinLose.
		if (GameSceneClass._gMGGame._gStageManager._bVictory)
		{
			_imgBack.color = Environments._colorLightBlue;
		}
		else
		{
			_imgBack.color = Environments._colorLightRed;
		}

		_mySb.Remove(0, _mySb.Length);

        _mySb.AppendFormat("NEXT WAVE {0}", UserData._myWaveData.idx);
        
        _stageText.text = _mySb.ToString();

        _rewardText.text = Global.getText("Popup_GameResult_Reward");
        _goldText.text = Util.GetNumberByKMBT(GameSceneClass._gMGGame._gStageManager._rewardGoldTemp);

		_getExp.text = string.Format("+{0}", UserData._rewardExp);

		_mySb.Remove(0, _mySb.Length);
		// The wood and ore labels both show _victoryRewardJewel, and both become a dash on a loss.
		_mySb.AppendFormat("{0}", GameSceneClass._gMGGame._gStageManager._victoryRewardJewel);
		_woodText.text = _mySb.ToString();
		_oreText.text = _mySb.ToString();

		if (GameSceneClass._gGameUiRoot._bWinLose)
        {
            _winText.text = Global.getText("Popup_GameResult_Win_name");
        }
        else
        {
            _winText.text = Global.getText("Popup_GameResult_Lose_name");

            _mySb.Remove(0, _mySb.Length);
            _mySb.AppendFormat("{0}", "-");
            _woodText.text = _mySb.ToString();
            _oreText.text = _mySb.ToString();
        }

		// The cap starts from the first extra-value row and rises by UpgradeVal for each storage
		// upgrade. For example, a base of 100 with 2 upgrades and an UpgradeVal of 50 gives 200.
		int storageCnt = DBLoader.extraValDts[0].StorageCnt;
		if (UserData.GetBldg("bldg_storage") != null)
		{
			if (UserData.GetBldg("bldg_storage")._upgradeCnt > 0)
				storageCnt = DBLoader.extraValDts[0].StorageCnt + (UserData.GetBldg("bldg_storage")._upgradeCnt * (int)DBLoader.GetBldgData("bldg_storage").UpgradeVal);
			else
				storageCnt = DBLoader.extraValDts[0].StorageCnt;
		}

		// When the store is already full, the reward shows as 0, replacing the earlier text even
		// on a loss.
		if (UserData._myJewel >= storageCnt)
			_oreText.text = "0";

		if (UserData._myWood >= storageCnt)
			_woodText.text = "0";

		// Collects distinct item numbers in first-seen order, so duplicates produce one icon.
		List<int> usedItem = new List<int>();

		if(UserItemData._waveGetItem.Count != 0)
		{ 
			for(int i = 0; i < UserItemData._waveGetItem.Count; i ++)
			{
				if (usedItem.Contains(UserItemData._waveGetItem[i]._iNo) == false)
					usedItem.Add(UserItemData._waveGetItem[i]._iNo);
			}
		}

		// Box i shows item i, and boxes past the item count are hidden. For example, 2 items with
		// 4 boxes hides boxes 2 and 3. Boxes that do get an item are not reactivated here.
		for (int i = 0; i < _boxList.Length; i++)
		{
			if (usedItem.Count - 1 < i)
			{
				_boxList[i].SetActive(false);
			}
			else
			{
				_boxList[i].GetComponent<Image>().sprite = MGRes.instance.GetItemSprite(usedItem[i]);
			}

		}

		// Each enable starts its own delay coroutine.
		StartCoroutine("AutoPassDelay");
    }

    IEnumerator AutoPassDelay()
    {
        yield return new WaitForSeconds(2.5f);
        _myAni.SetTrigger("Next");
    }

    void btnClick(GameObject inGo)
    {
        for (int i = 0; i < _myButtons.Length; ++i)
        {
            if (inGo == _myButtons[i].gameObject)
            {
                // Only the first button has an action.
                if (i == 0)
                {
                    _myAni.SetTrigger("Next");
                }
            }
        }
    }

    void Update()
    {
        // This runs on every frame the state is current, so changeSceneWithLoading can be called
        // on more than one frame.
        if (_myAni.GetCurrentAnimatorStateInfo(0).IsName("GoMainMenu"))
        {
            MGScene.instance.changeSceneWithLoading(eSceneName.Lobby);
        }
    }
}
