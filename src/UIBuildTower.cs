/*
 * Drives a tower-build popup. Tabs pick one of five colour lines, each line's towers fill a fixed
 * set of cells, and picking a cell shows its stats and its gem and enhance-stone cost. Start wires
 * the tab and cell buttons once through MakeCell. Init then fills the cells for the current
 * _tabIdx, selects the first cell and refreshes the per-tab marker icons. OnClickCell records
 * _selectCell, and SetText colours the costs and swaps the buy button sprite. OnClickBuy uses that
 * sprite as part of its gate, spends the gem and stones, builds the tower through the lobby root
 * and calls Init again to redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class UIBuildTower : UIPopup
{
    public Spine.Unity.SkeletonGraphic _spine;

    /// <summary>
    /// Current tab, 0 to 4, in the colour order GetTowerType uses. Init reads it and OnClickTab
    /// sets it.
    /// </summary>
    public int _tabIdx;

    public Button[] _tabList;

    public GameObject[] _tabNewIcon;

    public Transform _tabSelect;
    public Transform _towerSelect;

    public Text _txtDamage;
    public Text _txtSpeed;
    public Text _txtRange;
    public Text _txtTarget;
    public Text _txtTargetCnt;

    public Image _imgGem;

    public Text _txtGemCnt;
    public Text _txtStoneCnt;
    public Text _txtDesc;
    public Text _txtName;
    public Text _txtType;

    public Text _txtBtn;
    public Text _txtGrade;

    public Button _btnBuy;

    /// <summary>
    /// Cell whose data SetText and OnClickBuy read. It stays null until the first OnClickCell, so
    /// Init must run before either of them.
    /// </summary>
    public UITowerCell _selectCell;

    public GameObject _particle;

    /// <summary>
    /// Cell slots in display order. Init assigns the tab's towers to them by position, and cell
    /// positions 0-2 and 3-5 map to the same three gem tiers.
    /// </summary>
    public List<UITowerCell> _cellList = new List<UITowerCell>();

    public override void Awake()
    {
        // Registers this as the scene-wide instance so other UI can reach it.
        GameSceneClass._gUIBuildTower = this;

        _btnBuy.onClick.AddListener(() =>
        {
            OnClickBuy();
        });

    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Hides any build effect left on from an earlier purchase and clears the lobby's new-tower
        // marker while the popup is open.
        _particle.SetActive(false);
        GameSceneClass._gLobbyUiRoot.NewTowerIconActive(false);
    }

    void Start()
    {
        // Listeners must be attached once before Init; calling MakeCell again would add a second
        // listener to every button.
        MakeCell();
        Init();
    }

    /// <summary>
    /// Returns whether any tower is ready to build and lights each tab's icon for it. A grade 2 or
    /// 3 tower counts when its previous grade is owned and it is not. A tower of any other grade
    /// counts when it is not owned. In both cases its gem count and stone cost must also be
    /// covered.
    /// </summary>
    public bool NewTowerCheck()
    {
        bool newTower = false;
        // All icons are cleared first so a tab whose tower was just built loses its marker.
        for (int i = 0; i < _tabNewIcon.Length; i++)
        {
            _tabNewIcon[i].SetActive(false);
        }

        foreach (var basicDt in DBLoader.characterBasicDts)
        {
            if (basicDt.Type.Contains("Tower"))
            {
                bool newCheck = false;
                TowerData td = UserData._myTowerData[(ePrefabs)Enum.Parse(typeof(ePrefabs), basicDt.IndexName)];
                if (td._starGrade == 2 || td._starGrade == 3)
                {
                    // Swaps the last character of the name for the previous grade: a grade 3 name
                    // ending in 3 looks up the same name ending in 2. The resulting name must
                    // match an ePrefabs member for Enum.Parse.
                    string prevGradeName = basicDt.IndexName.Substring(0, basicDt.IndexName.Length - 1);
                    prevGradeName += td._starGrade - 1;

                    TowerData prevGradeTower = UserData._myTowerData[(ePrefabs)Enum.Parse(typeof(ePrefabs), prevGradeName)];
                    newCheck = prevGradeTower._bOwned;
                    if (td._bOwned)
                    {
                        newCheck = false;
                    }
                }
                else
                {
                    newCheck = !td._bOwned;
                }

                if (newCheck)
                {
                    int tabIdx = -1;
                    int idx;
                    // The tab is the first colour word found in the name, checked in GetTowerType
                    // order.
                    for (idx = 0; idx < 5; idx++)
                    {
                        if (basicDt.IndexName.Contains(GetTowerType(idx)))
                        {
                            tabIdx = idx;
                            break;
                        }
                    }

                    print(basicDt.IndexName + " " + tabIdx);

                    // Grade minus one is passed as the cell index, so grades 1 to 3 map to gem
                    // tiers 1 to 3.
                    int gemIdx = GetNeedGemIdx(tabIdx, td._starGrade - 1);
                    int upgradeCnt = 0;
                    if (GetNeedGemCnt(basicDt.IndexName) <= UserItemData.GetMyItemCnt(gemIdx))
                    {
                        upgradeCnt++;
                    }
                    if (GetNeedStoneCnt(basicDt.IndexName) <= UserData._myRealEnhanceStone)
                    {
                        upgradeCnt++;
                    }
                    // Both checks must pass; upgradeCnt counts how many of the two did.
                    if (upgradeCnt >= 2)
                    {
                        _tabNewIcon[tabIdx].SetActive(true);
                        newTower = true;
                    }
                }
            }
        }
        return newTower;
    }

    public void Init()
    {
        gameObject.SetActive(true);
        List<string> tower = new List<string>();

        // Collects the current colour's tower names in the order characterBasicDts lists them;
        // that order decides which cell holds which tower.
        foreach (var basicDt in DBLoader.characterBasicDts)
        {
            if (basicDt.Type.Contains("Tower") && basicDt.IndexName.Contains(GetTowerType(_tabIdx)))
            {
                tower.Add(basicDt.IndexName);
            }
        }

        for(int i = 0; i < _cellList.Count; i++)
        {
            // Cells beyond the number of towers for this tab are emptied instead of filled.
            if (tower.Count -1 < i)
            {
                _cellList[i].RemoveCell();
            }
            else
            {
                _cellList[i]._idx = i;
                _cellList[i]._csBuildTower = this;
                _cellList[i]._needGemIdx = GetNeedGemIdx(_tabIdx, i);
                _cellList[i].SetCell(tower[i]);
            }
        }

        // Always reselects the first cell, so switching tabs or buying resets the selection; this
        // needs at least one cell in _cellList.
        OnClickCell(_cellList[0]);
        NewTowerCheck();
    }

    /// <summary>
    /// Maps a tab index to the colour word found in tower names; any other index gives an empty
    /// string.
    /// </summary>
    public string GetTowerType(int idx)
    {
        if(idx == 0)
        {
            return "Red";
        }
        else if (idx == 1)
        {
            return "Blue";
        }
        else if (idx == 2)
        {
            return "Yellow";
        }
        else if (idx == 3)
        {
            return "Purple";
        }
        else if (idx == 4)
        {
            return "Green";
        }
        return "";
    }

    /// <summary>
    /// Inverse of GetTowerType; an unknown word gives -1.
    /// </summary>
    public int GetTypeToTabIdx(string type)
    {
        if(type == "Red")
        {
            return 0;
        }
        else if (type == "Blue")
        {
            return 1;
        }
        else if (type == "Yellow")
        {
            return 2;
        }
        else if (type == "Purple")
        {
            return 3;
        }
        else if (type == "Green")
        {
            return 4;
        }
        return -1;
    }

    /// <summary>
    /// Builds the gem item id for a tab and cell. Tabs 3 and 4 swap colour slots. Cells 0/3, 1/4
    /// and 2/5 take the CostFirst of TowerGem1, 2 and 3, and the result is 50000 + that value +
    /// slot × 1000. Example: tab 3, cell 4 gives slot 4, so 50000 + TowerGem2.CostFirst + 4000. Any
    /// other cell gives 0.
    /// </summary>
    public int GetNeedGemIdx(int tabIdx, int cellIdx)
    {
        int gemIdx = tabIdx;
        if (tabIdx == 3)
        {
            gemIdx = 4;
        }
        else if (tabIdx == 4)
        {
             gemIdx = 3;
        }

        if (cellIdx == 0 || cellIdx == 3)
        {
            return 50000 + DBLoader.GetUpgradeData("TowerGem1").CostFirst + gemIdx * 1000;
        }
        else if (cellIdx == 1 || cellIdx == 4)
        {
            return 50000 + DBLoader.GetUpgradeData("TowerGem2").CostFirst + gemIdx * 1000;
        }
        else if (cellIdx == 2 || cellIdx == 5)
        {
            return 50000 + DBLoader.GetUpgradeData("TowerGem3").CostFirst + gemIdx * 1000;
        }

        return 0;
    }

    /// <summary>
    /// The tower's own upgrade row holds the stone cost in CostFirst and, read by GetNeedGemCnt,
    /// the gem count in CostIncrease.
    /// </summary>
    public int GetNeedStoneCnt(string indexName)
    {
        return DBLoader.GetUpgradeData(indexName).CostFirst;
    }

    public int GetNeedGemCnt(string indexName)
    {
        return DBLoader.GetUpgradeData(indexName).CostIncrease;
    }

    public void MakeCell()
    {
        for (int i = 0; i < _tabList.Length; i++)
        {
            // Copies the loop values so each closure keeps its own tab index and cell rather than
            // the loop's final value.
            int tempIdx = i;
            _tabList[i].onClick.AddListener(() =>
            {
                OnClickTab(tempIdx);
            });
        }

        for (int i = 0; i < _cellList.Count; i++)
        {
            UITowerCell tempCell = _cellList[i];
            _cellList[i]._idx = i;
            _cellList[i]._btn.onClick.AddListener(() =>
            {
                OnClickCell(tempCell);
            });
        }
    }

    public void OnClickCell(UITowerCell cell)
    {
        // A cell whose name is the literal text "null" only shows a notice and is never selected.
        if (cell._indexName == "null")
        {
            GameSceneClass._gUiRoot.ShowSimpleAlert(Global.getText("UI_Lobby_Comming"));
            return;
        }

        MGSound._instance.playEff("fx_click_02");
        _selectCell = cell;
        // Moves the selection frame onto the chosen cell.
        _towerSelect.position = cell.transform.position;

        _spine.startingAnimation = "Attack";
        _spine.startingLoop = true;
        // Re-initialises the preview with the cell's skeleton; toggling the object off and on
        // restarts the looping Attack animation.
        _spine.skeletonDataAsset = cell._spine.skeletonDataAsset;
        _spine.Initialize(true);
        _spine.timeScale = 1f;
        _spine.gameObject.SetActive(false);
        _spine.gameObject.SetActive(true);
        // A level-1 character record is built only to read the attack delay used below.
        MyCharacterData mcd = new MyCharacterData();
        mcd.getCharDB(cell._indexName);
        mcd.initData(1, 0, 0, 0, ePrefabs.None);

        GameDataEditor.GDECharacterBasicData dt = DBLoader.GetCharacterBasicData(cell._indexName);

        _txtDamage.text = dt.AttackDamage.ToString("##.#");
        // Shown speed is the attack delay plus the length of the Attack animation, e.g. 0.5 plus
        // 0.8 shows "1.3".
        _txtSpeed.text = (mcd.getAttackAfterDelay() + _spine.Skeleton.data.FindAnimation("Attack").duration).ToString("#0.#");
        _txtRange.text = dt.AttackRange.ToString();

        if (dt.AttackType.Equals("Melee"))
        {
            _txtTarget.text = Global.getText("UI_Stat_Description_1");
        }
        else
        {
            _txtTarget.text = Global.getText("UI_Stat_Description_2");
        }
        _txtTargetCnt.text = dt.AttackMaxCount.ToString();

        _imgGem.sprite = MGRes.instance.GetItemSprite(cell._needGemIdx);
        _imgGem.SetNativeSize();

        // Icon scale follows the gem tier of the cell position, after SetNativeSize resets the
        // size: 0.85 for tier 1, 0.7 for tier 2, 0.65 for tier 3.
        if(cell._idx == 0 || cell._idx == 3)
        {
            _imgGem.transform.localScale = new Vector2(0.85f, 0.85f);
        }
        if (cell._idx == 1 || cell._idx == 4)
        {
            _imgGem.transform.localScale = new Vector2(0.7f, 0.7f);
        }
        if (cell._idx == 2 || cell._idx == 5)
        {
            _imgGem.transform.localScale = new Vector2(0.65f, 0.65f);
        }

        SetText();
    }

    /// <summary>
    /// Refreshes the cost rows, button and texts for _selectCell. A row turns red when the held
    /// amount is below the need.
    /// </summary>
    public void SetText()
    {
        _txtGemCnt.text = string.Format("{0}/{1}",UserItemData.GetMyItemCnt(_selectCell._needGemIdx), GetNeedGemCnt(_selectCell._indexName));
        if(GetNeedGemCnt(_selectCell._indexName) > UserItemData.GetMyItemCnt(_selectCell._needGemIdx))
        {
            _txtGemCnt.color = Color.red;
        }
        else
        {
            _txtGemCnt.color = Color.white;
        }

        // The stone amount is truncated and shortened by GetNumberByKMBT for display only; the
        // comparison below uses the full value.
        _txtStoneCnt.text = string.Format("{0}/{1}", Util.GetNumberByKMBT(System.Math.Truncate(UserData._myRealEnhanceStone)), GetNeedStoneCnt(_selectCell._indexName)) ;
        if(GetNeedStoneCnt(_selectCell._indexName) > UserData._myRealEnhanceStone)
        {
            _txtStoneCnt.color = Color.red;
        }
        else
        {
            _txtStoneCnt.color = Color.white;
        }


        // The row colours double as the affordability flags. The button is gray if either row is
        // red, and also when the cell's lock object is active.
        if(_txtStoneCnt.color == Color.red || _txtGemCnt.color == Color.red)
        {
            _btnBuy.image.sprite = MGRes.instance._grayBtn;
        }
        else
        {
            _btnBuy.image.sprite = MGRes.instance._blueBtn;
        }

        if (_selectCell._lock.activeSelf && _btnBuy.image.sprite == MGRes.instance._blueBtn)
        {
            _btnBuy.image.sprite = MGRes.instance._grayBtn;
        }

        _txtName.text = Global.getText("UI_Tower_Name_" + _selectCell._indexName);
        _txtDesc.text = Global.getText("UI_Tower_Description_" + _selectCell._indexName);
        _txtGrade.text = DBLoader.GetGemData(_selectCell._needGemIdx).Tier.ToString();

        // When _have is false, the costs show "-" and the button stays gray with the complete
        // label, overriding everything above.
        if (!_selectCell._have)
        {
            _txtStoneCnt.text = "-";
            _txtGemCnt.text = "-";
            _txtStoneCnt.color = Color.white;
            _txtGemCnt.color = Color.white;
            _btnBuy.image.sprite = MGRes.instance._grayBtn;
            _txtBtn.text = Global.getText("UI_TowerButton_Complete");
        }
        else
        {
            _txtBtn.text = Global.getText("UI_TowerButton_Buy");
        }
    }

    /// <summary>
    /// Buys the selected tower. The blue sprite set by SetText is part of the gate, so locked cells
    /// are refused, and costs are checked again against current amounts.
    /// </summary>
    public void OnClickBuy()
    {
        if(_selectCell._have && _btnBuy.image.sprite == MGRes.instance._blueBtn && GetNeedGemCnt(_selectCell._indexName) <= UserItemData.GetMyItemCnt(_selectCell._needGemIdx) && GetNeedStoneCnt(_selectCell._indexName) <= UserData._myRealEnhanceStone)
        {
            // Cells 1, 2, 4 and 5 also need the cell just before them to have _have false; cells 0
            // and 3 have no such check.
            if(_selectCell._idx == 1 || _selectCell._idx == 4 || _selectCell._idx == 2 || _selectCell._idx == 5)
            {
                if(!_cellList[_selectCell._idx - 1]._have)
                {
                    // Spends gems and then stones, builds the tower by its ePrefabs name, replays
                    // the effect at the cell and redraws through Init.
                    UserItemData.RemoveGem(_selectCell._needGemIdx, GetNeedGemCnt(_selectCell._indexName));
                    GameSceneClass._gUiCurrency.UpdateEnhanceStone(-GetNeedStoneCnt(_selectCell._indexName), true);
                    GameSceneClass._gLobbyUiRoot.buildTower((ePrefabs)Enum.Parse(typeof(ePrefabs), _selectCell._indexName));
                    _particle.transform.position = _selectCell.transform.position;
                    // Turning the effect off first lets it restart if it is still playing.
                    _particle.SetActive(false);
                    _particle.SetActive(true);
                    Init();
                    MGSound._instance.playEff("00_gt_sfx_item_identify");
                }
            }
            else
            {
                UserItemData.RemoveGem(_selectCell._needGemIdx, GetNeedGemCnt(_selectCell._indexName));
                GameSceneClass._gUiCurrency.UpdateEnhanceStone(-GetNeedStoneCnt(_selectCell._indexName), true);
                GameSceneClass._gLobbyUiRoot.buildTower((ePrefabs)Enum.Parse(typeof(ePrefabs), _selectCell._indexName));
                _particle.transform.position = _selectCell.transform.position;
                _particle.SetActive(false);
                _particle.SetActive(true);
                Init();
                MGSound._instance.playEff("00_gt_sfx_item_identify");
            }
        }
    }

    public void OnClickTab(int tab)
    {
        // Moves the tab highlight, stores the tab, sets the title from a text key ending in the
        // tab number, then rebuilds the cells.
        _tabSelect.position = _tabList[tab].transform.position;
        _tabIdx = tab;
        _txtType.text = Global.getText("UI_Tower_Tree" + _tabIdx);
        Init();
    }
}
