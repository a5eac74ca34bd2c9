/*
 * Builds the battle screen when it wakes. It makes one slot button for each deck hero, pushes each
 * deck hero into the hero manager and sets it Idle, unlocks the auto-skill and auto-battle buttons
 * from the best wave reached, and marks the game as playing. Clicks on a slot button go through
 * btnClick, which looks up the hero kind in _myHeroButtons by button object. A separate storage
 * panel counts the chests and gems gathered this wave and slides up a popup naming whichever store
 * is full. setWinUi shows or hides the end-of-wave text and records the result in _bWinLose.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using System.Text;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UIRootGames
{
    public class UIRootGame : MonoBehaviour
    {
        private StringBuilder _sb;

        public GameObject _heroSlotObj;
        public GameObject _resultObj;
        public GameObject _waveBarObj;
        /// <summary>
        /// Rebuilt in Awake and indexed like UserData._myHeroDeckList, so entry i belongs to deck
        /// entry i; a deck entry with no hero data leaves a null entry.
        /// </summary>
        public UIHeroSlotButton[] _myHeroButtons;
        public GameObject _autoSkillLockObj;
        public GameObject _autoBattleLockObj;
        public GameObject _speedLockObj;

        public Button _autoSkillBtn;
        public Button _autoBattleBtn;
        public Button _speedBtn;
        public Text _winText;

        /// <summary>
        /// True after setWinUi reports Team2 as the losing team, false after any other losing team.
        /// </summary>
        public bool _bWinLose;
        
        RectTransform _pauseTrm;
        private Button[] heroButtons;
        private float tempVal;
        private int _count;

        //auto get item
        public Text _txtBoxCnt;
        public Text _txtGemCnt;
        public Text _txtMaxPopup;

        /// <summary>
        /// Zeroed by ResetStorageMaxPopup; _maxGem and _maxBox decide which item names
        /// OnStorageMaxPopup puts into the notice.
        /// </summary>
        public int _gemCnt = 0;
        public bool _maxGem = false;
        public bool _maxBox = false;
        public Transform _maxPopup;
        /// <summary>
        /// Chest count is the length of UserItemData._waveGetItem and gem count is _gemCnt; three
        /// stored chests show as the chest name followed by "x3".
        /// </summary>
        public void UpdateText()
        {
            _txtBoxCnt.text = string.Format("{0} x{1}",
                Global.getText("UI_CHEST"),
                UserItemData._waveGetItem.Count);

            _txtGemCnt.text = string.Format("{0} x{1}",
                Global.getText("UI_Item_15"),
                _gemCnt);
        }

        /// <summary>
        /// Clears the wave's chest list and puts the popup back at its rest position at once, with
        /// no tween, then refreshes the labels so both read x0.
        /// </summary>
        public void ResetStorageMaxPopup()
        {
            UserItemData._waveGetItem.Clear();
            _maxPopup.localPosition = new Vector2(0, 0);
            _gemCnt = 0;
            _maxGem = false;
            _maxBox = false;
            UpdateText();
        }
        /// <summary>
        /// Slides the popup up to local y 190 over 0.6 seconds. The gem name is the first format
        /// argument and the chest name the second, and a store that is not full gets an empty
        /// string.
        /// </summary>
        public void OnStorageMaxPopup()
        {
            _maxPopup.DOLocalMoveY(190,0.6f);
            _txtMaxPopup.text = string.Format(Global.getText("UI_Battle_Notice"), 
                _maxGem? Global.getText("UI_Item_15"):string.Empty,
                _maxBox?Global.getText("UI_CHEST"):string.Empty);
        }
        public void OffStorageMaxPopup()
        {
            // Returns to y 0, the same rest position ResetStorageMaxPopup snaps to; the notice
            // text is left as it was.
            _maxPopup.DOLocalMoveY(0, 0.6f);
        }
        private void Awake()
        {
            _sb = new StringBuilder();

            MGSound.instance.playBgm("BGM_Battle");

            // Registers this root globally before heroes are pushed, so game code reached from the
            // calls below can find it.
            GameSceneClass._gGameUiRoot = this;

            // Hidden by zero alpha rather than by deactivation, so setWinUi only has to change the
            // color.
            _winText.color = new Color(1, 1, 1, 0);

            // Hero Slot
            int l, ll;
            Transform childObj;
            // Destroy is deferred to the end of the frame, so childCount stays steady and every
            // old slot is visited by this loop.
            for (l = 0; l < _heroSlotObj.transform.childCount; l++)
            {
                childObj = _heroSlotObj.transform.GetChild(l);
                Destroy(childObj.gameObject);
            }
            int heroDeckCount = UserData._myHeroDeckList.Count;
            if (heroDeckCount > 0)
            {
                // Sized by the deck count. A deck entry with no matching hero data leaves its slot
                // null, and the loops below skip it.
                heroButtons = new Button[heroDeckCount];
                for (int i = 0; i < UserData._myHeroDeckList.Count; i++)
                {
                    if (UserData._myHeroData.TryGetValue(UserData._myHeroDeckList[i], out HeroData heroData) == true)
                    {
                        GameObject go = Instantiate(
                            Global._prefabDic[ePrefabs.HeroBtnBattle]);
                        go.name = heroData._myKind.ToString();
                        go.transform.SetParent(_heroSlotObj.transform, false);

                        // Uses face sprite index 1 from the hero's UI data as the button portrait.
                        go.transform.Find("Frame/Hero").GetComponent<Image>().sprite = UserData._myHeroUiData[heroData._myKind]._faceSpr[1];

                        heroButtons[i] = go.transform.GetComponent<Button>();
                    }
                }

                foreach (Button button in heroButtons)
                {
                    if (button == null)
                        continue;
                    GameObject btnObj = button.gameObject;
                    button.GetComponent<Button>().onClick.RemoveAllListeners();
                    // btnObj is declared inside the loop, so each listener captures its own
                    // button; RemoveAllListeners above keeps the click from registering twice.
                    button.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        btnClick(btnObj);
                    });
                }
                // Same length as heroButtons, so the index i below lines up with the deck index
                // and with heroButtons[i].
                _myHeroButtons = new UIHeroSlotButton[heroButtons.Length];
                for (int i = 0; i < UserData._myHeroDeckList.Count; i++)
                {
                    HeroData heroData = null;
                    if (UserData._myHeroData.TryGetValue(UserData._myHeroDeckList[i], out heroData) == true)
                    {
                        _myHeroButtons[i] = new UIHeroSlotButton();
                        _myHeroButtons[i]._btnObj = heroButtons[i].gameObject;
                        _myHeroButtons[i]._myKind = heroData._myKind;
                        // The instantiated prefab must carry UIHeroBtnBattle, or the next line
                        // fails on a null component.
                        _myHeroButtons[i]._myButtonBattle = _myHeroButtons[i]._btnObj.GetComponent<UIHeroBtnBattle>();
                        _myHeroButtons[i]._myButtonBattle._myKind = heroData._myKind;
                    }
                }
            }
            // Runs even when the deck is empty, in which case it does nothing; each deck hero that
            // is out is pushed and set to Idle.
            for (l = 0, ll = UserData._myHeroDeckList.Count; l < ll; l++)
            {

                // Called for every deck entry, even one with no hero data; getHero can return
                // null, so the status is set only when a hero is found.
                GameSceneClass._gMGGame._gHeroManager.sendPushed(UserData._myHeroDeckList[l]);
                CONHero hero = GameSceneClass._gMGGame._gHeroManager.getHero(UserData._myHeroDeckList[l], eTeam.Team1);
                if (hero != null)
                    hero.setStatus(eCharacterStatus.Idle);
            }

            _waveBarObj.SetActive(true);

            _autoSkillLockObj.gameObject.SetActive(true);
            _autoSkillBtn.gameObject.SetActive(false);
            
            // Both auto features unlock at best wave 15. At 14 they stay locked and the saved
            // setting is forced to 0, so an earlier "on" value does not carry into play.
            if (UserData._myWaveData._myBestWaveIdx >= 15)
            {
                _autoSkillLockObj.gameObject.SetActive(false);
                _autoSkillBtn.gameObject.SetActive(true);
            }
            else
            {
                UserData._autoSkillOnOff = 0;
                PlayerPrefEx.setInt("_autoSkillOnOff", UserData._autoSkillOnOff);
            }


            _autoBattleLockObj.gameObject.SetActive(true);
            _autoBattleBtn.gameObject.SetActive(false);

            if (UserData._myWaveData._myBestWaveIdx >= 15)
            {
                _autoBattleLockObj.gameObject.SetActive(false);
                _autoBattleBtn.gameObject.SetActive(true);
            }
            else
            {
                UserData._autoBattleOnOff = 0;
                PlayerPrefEx.setInt("_autoBattleOnOff", UserData._autoBattleOnOff);
            }

            
            // The speed button is always unlocked.
            _speedLockObj.gameObject.SetActive(false);
            _speedBtn.gameObject.SetActive(true);

            Global._nowGameMode = eNowGameMode.BattleGround;

            Global._gameStat = eGameStatus.Playing;

            
        }



        /// <summary>
        /// Linear search over the slots; the first match pushes its hero kind for Team1, and a
        /// click on an object not in the list does nothing.
        /// </summary>
        private void btnClick(GameObject inGo)
        {
            if (_myHeroButtons != null)
            {
                foreach (UIHeroSlotButton heroSlotButton in _myHeroButtons)
                {
                    if (heroSlotButton != null && inGo == heroSlotButton._btnObj)
                    {
                        
                        GameSceneClass._gMGGame._gHeroManager.pushedHero(heroSlotButton._myKind, eTeam.Team1);
                        break;
                    }
                }
            }
        }

        public void setWinUi(eTeam inLoseTeam, bool bVal)
        {
            // Hiding leaves _bWinLose unchanged.
            if (bVal == false)
            {
                _winText.color = new Color(1, 1, 1, 0);
                return;
            }
            _winText.color = new Color(1, 1, 1, 1);
            // A Team2 loss is the player's win: with wave idx 7 the text reads "7 WAVE CLEAR"; any
            // other losing team shows "YOU LOSE".
            if (inLoseTeam == eTeam.Team2)
            {
                _bWinLose = true;
                _winText.text = UserData._myWaveData.idx + " WAVE CLEAR";

            }
            else
            {
                _bWinLose = false;
                _winText.text = "YOU LOSE";


            }
        }
    }
}
