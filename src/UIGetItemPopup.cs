/*
 * Runs the box-opening reward popup. Init(boxNo) resets the particles, shows the popup, and sets
 * the title and box sprites. It then calls SetItemList, which rolls the rewards, adds them to the
 * player's item and gem lists, saves, and fills one cell per reward. DOTween sequences then play
 * the particles at 1 s and 2 s and scale the reward slots in one after another. When the last slot
 * has grown, _close is set so that OnClickPanel can close the popup. The instance registers itself
 * in GameSceneClass and persists across scene loads.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIGetItemPopup : UIPopup
{
    // 이펙트 재생 후 박스를 누르면 닫기
    public bool _close;
    public GameObject[] _slotList;
    public Transform[] _slotTsList;
    public GameObject _clickText;
    public int _boxNo;
    public Image _boxOpen;
    public Image _boxClose;
    public Sprite[] _boxOpenList;
    public Image[] _bgList;
    public Text _txtTitle;
    public ParticlePlay[] _particleList;
    /// <summary>
    /// Rewards rolled by the current opening; cleared at the start of each SetItemList.
    /// </summary>
    public System.Collections.Generic.List<Item> _getItemList = new System.Collections.Generic.List<Item>();
    public System.Collections.Generic.List<UIItemGetCell> _getItemCell = new System.Collections.Generic.List<UIItemGetCell>();

    public override void Awake()
    {
        base.Awake();
        GameSceneClass._gUIGetItemPopup = this;
        DontDestroyOnLoad(this.gameObject);

        // Caches each slot's Transform so the scale tweens in Init can use it directly.
        _slotTsList = new Transform[_slotList.Length];

        for (int i = 0; i < _slotList.Length; i++)
        {
            _slotTsList[i] = _slotList[i].transform;
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Moving to the last sibling makes the popup draw above its sibling UI each time it opens.
        this.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Fixed tutorial reward: one item with rating 1 and three gems, added to the player's lists
    /// and to _getItemList in that order. Each gets the next free inventory slot from
    /// Util.GetItemSlotNo before it is added.
    /// </summary>
    public void GetTutorialItem()
    {
        var wTutorialItem = new Item();
        wTutorialItem._iNo = 10001;
        wTutorialItem._newIcon = true;
        wTutorialItem._rating = 1;
        wTutorialItem._unknown = false;
        wTutorialItem._slotIdx = Util.GetItemSlotNo(UserItemData._myItemList);
        UserItemData._myItemList.Add(wTutorialItem);
        _getItemList.Add(wTutorialItem);
        GameSceneClass._gUIItemInfoPopup.SetOption(wTutorialItem, true);

        // 튜토리얼 보석 지급
        int[] gemArr = new int[] { 50001, 50001, 51001 };
        for (int i = 0; i < 3; i++)
        {
            var tutorialGem = new Item();
            tutorialGem._iNo = gemArr[i];
            tutorialGem._rating = 1;
            tutorialGem._slotIdx = Util.GetItemSlotNo(UserItemData._myGemList);
            tutorialGem._newIcon = true;
            tutorialGem._unknown = false;
            UserItemData._myGemList.Add(tutorialGem);
            _getItemList.Add(tutorialGem);
        }
    }

    /// <summary>
    /// Rolls GemCnt gems for the box. The roll picks an index over GemRange, maps it through
    /// GemRateRange to a tier, and then chooses uniformly among that tier's gems. All gems are
    /// rating 1 and known, and each one raises the _newGem flag.
    /// </summary>
    public void GetGemCheck()
    {
        var itemBoxDt = DBLoader.GetItemBoxData(_boxNo);

        for (int i = 0; i < itemBoxDt.GemCnt; i++)
        {
            int gemRatenIdx = Util.GetRandomRange(itemBoxDt.GemRange);
            int gemTier = itemBoxDt.GemRateRange[gemRatenIdx];

            var gemTierList = DBLoader.GetGemTierList(gemTier);
            int itemIdx = UnityEngine.Random.Range(0, gemTierList.Count);
            var itemDt = gemTierList[itemIdx];
            var getItem = new Item();
            getItem._iNo = itemDt.Index;
            getItem._rating = 1;
            getItem._slotIdx = Util.GetItemSlotNo(UserItemData._myGemList);
            getItem._newIcon = true;
            getItem._unknown = false;

            UserItemData._myGemList.Add(getItem);
            _getItemList.Add(getItem);

            UserItemData._newGem = 1;
        }
    }
    
    /// <summary>
    /// Rolls ItemCnt items. The tier and rank indices come from the box's TierRange and RankRange,
    /// and are mapped through GetTierList and ItemRank. Tier 4 always forces rank 4.
    /// </summary>
    public void GetItemCheck()
    {
        var itemBoxDt = DBLoader.GetItemBoxData(_boxNo);

        for (int i = 0; i < itemBoxDt.ItemCnt; i++)
        {
            int itemTierIdx = Util.GetRandomRange(itemBoxDt.TierRange);
            int itemRankIdx = Util.GetRandomRange(itemBoxDt.RankRange);

            int itemTier = itemBoxDt.GetTierList[itemTierIdx];

            var itemTierList = DBLoader.GetItemTierList(itemTier);

            int itemRank = itemBoxDt.ItemRank[itemRankIdx];

            if (itemTier == 4)
                itemRank = 4;
            
            Debug.Log("itemRank : " + itemRank);

            int wait = 0;
            int itemIdx;

            GameDataEditor.GDEItemData itemDt = null;

            // Redraws random items of the tier until one has equipment data whose RankRange holds
            // the rolled rank and whose AbilitiesIndex is not -1. After 201 failed draws, the last
            // drawn item is kept anyway.
            while (true)
            {
                itemIdx = UnityEngine.Random.Range(0, itemTierList.Count);
                itemDt = itemTierList[itemIdx];

                if (wait > 200)
                {
                    Debug.Log("itemRank : " + itemRank);
                    Debug.Log("getItem Index : " + itemDt.Index);
                    break;
                }
                var iEquipmentDt = DBLoader.GetEquipmentData(itemDt.Index);
                if (iEquipmentDt != null)
                {
                    if (iEquipmentDt.RankRange.Contains(itemRank) && iEquipmentDt.AbilitiesIndex != -1) 
                    {
                        break;
                    }
                }
                wait++;
            }

            var getItem = new Item();
            getItem._iNo = itemDt.Index;
            getItem._newIcon = true;
            getItem._rating = itemRank;
            // Items above rank 1 start unidentified. Rank 1 items get their options at once
            // through SetOption.
            getItem._unknown = (itemRank != 1) ? true : false;
            getItem._slotIdx = Util.GetItemSlotNo(UserItemData._myItemList);

            UserItemData._myItemList.Add(getItem);
            _getItemList.Add(getItem);

            if (itemRank == 1)
            {
                GameSceneClass._gUIItemInfoPopup.SetOption(getItem, false);
            }

            UserItemData._newItem = 1;
        }

        UserItemData.SaveData();
    }

    /// <summary>
    /// Draws 100 tier indices for the current box and logs how many fell on each of the first three
    /// indices.
    /// </summary>
    public void GetItemTest100Cnt()
    {
        System.Collections.Generic.List<int> testTierCntList = new System.Collections.Generic.List<int>();
        testTierCntList.Add(0);
        testTierCntList.Add(0);
        testTierCntList.Add(0);

        for (int i = 0; i < 100; i++)
        {
            int itemTierIdx = 0;
            var itemBoxDt = DBLoader.GetItemBoxData(_boxNo);
            itemTierIdx = Util.GetRandomRange(itemBoxDt.TierRange);
            testTierCntList[itemTierIdx]++;
        }

        for (int i = 0; i < testTierCntList.Count; i++)
        {
            Debug.Log((i + 1) + "티어 : " + testTierCntList[i] + "개");
        }
    }


    /// <summary>
    /// Tutorial step 1 gives the fixed set and advances the step, so it happens once. Any other
    /// step rolls random items and then gems. _getItemCell and _bgList need at least as many
    /// entries as rewards, because both are indexed in step with _getItemList.
    /// </summary>
    public void SetItemList()
    {
        _getItemList.Clear();

        if (UserItemData._tutorialStep == 1)
        {
            GetTutorialItem();				// 튜토리얼 아이템 얻기
            UserItemData._tutorialStep++;       
            UserItemData.SaveData();
        }
        else
        {
            GetItemCheck();					// 아이템 얻기
            GetGemCheck();					// 보석 얻기
            UserItemData.SaveData();
            GameSceneClass._gUIItemBoard.NewIconActive();
        }

        for (int i = 0; i < _getItemList.Count; i++)
        {
            _getItemCell[i].SetItem(_getItemList[i]);

            if (_getItemList[i].GetEquipmentType() != eEquipment.Gem)
            {
                _bgList[i].gameObject.SetActive(true);

                // Non-gem rewards of rating 1 have no background. Higher ratings show a background
                // tinted by rating. For gems only the tint changes, and their background keeps its
                // current active state.
                if (_getItemList[i]._rating == 1)
                {
                    _bgList[i].gameObject.SetActive(false);
                    _bgList[i].color = Util.GetRatingTextColor(_getItemList[i]._rating);
                }
                else
                {
                    _bgList[i].color = Util.GetRatingTextColor(_getItemList[i]._rating);
                }
            }
            else
            {
                _bgList[i].color = Util.GetRatingTextColor(_getItemList[i]._rating);
            }
        }
    }


    public void Init(int boxNo)
    {
        for (int i = 0; i < _particleList.Length; i++)
        {
            _particleList[i].gameObject.SetActive(false);
            _particleList[i].GetComponent<ParticleSystem>().Stop();
        }

        this.gameObject.SetActive(true);
        MGSound._instance.playEff("00_gt_sfx_item_box_open", 1.0f, false);

        _boxNo = boxNo;

        var getBoxTitle = DBLoader.GetItemData(_boxNo).NameEng;
        if (Util.GetSystemLanguage() == "KOR")
        {
            getBoxTitle = DBLoader.GetItemData(_boxNo).NameKor;
        }

        _txtTitle.text = string.Format(Global.getText("UI_Item_23"), getBoxTitle);

        // Box sprites are stored from box number 11 onward, so box 11 uses element 0 and box 12
        // uses element 1.
        _boxOpen.sprite = _boxOpenList[_boxNo - 11];
        _boxClose.sprite = MGRes.instance.GetItemSprite(_boxNo);

        SetItemList();

        _close = false;

        // The first particle starts at 1 s and the rest start together at 2 s after Init.
        Sequence particleSequence = DOTween.Sequence();

        particleSequence.InsertCallback(1, () =>
        {
            _particleList[0].gameObject.SetActive(true);
            _particleList[0].playPtcl();

        });
        particleSequence.InsertCallback(2, () =>
        {
            for (int i = 1; i < _particleList.Length; i++)
            {
                _particleList[i].gameObject.SetActive(true);
                _particleList[i].playPtcl();
            }
        });

        // Slots start at zero scale so the tween below can grow them into view.
        for (int i = 0; i < _slotList.Length; i++)
        {
            if (_slotTsList[i] != null)
                _slotTsList[i].localScale = Vector3.zero;
        }

        Sequence itemSequence = DOTween.Sequence();
        for (int i = 0; i < _getItemList.Count; i++)
        {
            // Each reward plays the second open sound once its click-text tween ends. For reward i
            // that is at 0.35·i + 2.8 + 0.4 seconds, so the first sound plays at 3.2 s.
            itemSequence.Insert(i * 0.35f, _clickText.transform.DOScale(Vector3.one, 0.4f).SetDelay(2.8f).
                OnComplete(() =>
                {
                    MGSound._instance.playEff("00_gt_sfx_item_box_open_2", 1.0f, false);
                })); ;
        }

        Sequence itemSequenceTwo = DOTween.Sequence();
        for (int i = 0; i < _getItemList.Count; i++)
        {
            // Slot i grows from 3.0 + 0.35·i seconds for 0.4 s. With three rewards the last slot
            // starts at 3.7 s and finishes at 4.1 s. Unlike the loop above, _slotTsList[i] is not
            // null-checked here.
            itemSequenceTwo.Insert(i * 0.35f, _slotTsList[i].DOScale(Vector3.one, 0.4f).SetDelay(3.0f).
                OnComplete(() =>
                {
                }));
        }

        // Appended after the last slot tween, so the popup can only be closed once every reward is
        // visible.
        itemSequenceTwo.AppendCallback(() =>
        {
            _close = true;
            _clickText.SetActive(true);
        });
    }

    public void OnClickPanel()
    {
        if (_close == true)
        {
            _clickText.SetActive(false);
            OnClose();
        }
    }
}
