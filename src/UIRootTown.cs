using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameDataEditor;

/// <summary>
/// Town screen: buildings placed in map slots, the build list, a building's upgrade panel, the
/// workers and the town tutorial.
/// </summary>
public class UIRootTown : MonoBehaviour
{
    public Button _btnLobby;
    public UITownSlot[] _slots;
    public UITownMapBldg _mapBldgPrefab;
    public GameObject _goBldgList;
    public UIBldgListCell _bldgCellPrefab;
    public Transform _bldgCellContent;
    public GameObject _goBldgInfo;
    public Text _txtInfoName;
    public UITownCell _townCellPrefab;
    public Transform _townCellContent;
    public Worker _workerPrefab;
    public GameObject _goSpeedX2;
    public UITownRewardPopup _rewardPopup;
    public GameObject[] _goTutorials;      // 0 마을 입장, 1 빈 슬롯, 2 건물 선택, 3 건물 정보

    public Dictionary<int, UITownMapBldg> _mapBldgDic = new Dictionary<int, UITownMapBldg>();
    List<UIBldgListCell> _bldgCells = new List<UIBldgListCell>();
    List<UITownCell> _townCells = new List<UITownCell>();
    List<Worker> _workers = new List<Worker>();
    Dictionary<int, int> _bldgLevels = new Dictionary<int, int>();     // 건물마다 마지막으로 본 레벨: 오르면 완료된 것
    int _selectSlotNo = -1;
    int _tutorialStep = -1;

    void Awake()
    {
        GameSceneClass._gTownUiRoot = this;
        foreach (Bldg bldg in UserData._myBldgData.Values)
            _bldgLevels[bldg._bldgNo] = bldg._upgradeCnt;

        // 목록 칸은 꺼진 목록 창 안에 있다: 켜서 깨운 뒤(Awake가 _bldg를 비운다) 건물을 넣고 다시 끈다.
        _goBldgList.SetActive(true);
        // 본 건물(bldg_xxx)만 목록에, bldg_xxx_01 같은 세부 업그레이드는 정보창에.
        foreach (GDEBldgData data in DBLoader.bldgDts)
        {
            if (data.IndexName.Split('_').Length != 2)
                continue;
            Bldg bldg = UserData.GetBldg(data.IndexName);
            if (bldg == null)
            {
                bldg = new Bldg();
                bldg.CopyData(data);
            }
            UIBldgListCell cell = Instantiate(_bldgCellPrefab, _bldgCellContent);
            cell.gameObject.SetActive(true);
            cell._bldg = bldg;
            cell.CellReset();
            _bldgCells.Add(cell);
        }
        _goBldgList.SetActive(false);
    }

    void Start()
    {
        // 씬은 등록을 위해 마을을 켠 채 들고 있다: 로비가 먼저 보이고 마을은 숨은 채 조용하다.
        gameObject.SetActive(false);
        // 일꾼은 씬을 다시 읽어도 남는다(DontDestroyOnLoad): 숨은 뒤에 남은 일꾼을 다시 쓰니, 마을을 열 때까지 숨어 있다.
        _workers.AddRange(FindObjectsOfType<Worker>());
        // 남은 마을 버튼 창은 다시 깨지 않아 Init이 로비 버튼을 잇지 못한다: 마을이 직접 잇는다(처음엔 Init이 지우고 다시 잇는다).
        _btnLobby.onClick.AddListener(GameSceneClass._gTownSubUi.changeTown);
        // 슬롯은 자기 Awake에서 _bldg를 비우므로, 깨어난 뒤에 채운다.
        SettingSlot();
        // 나가 있던 동안 일꾼이 모은 자원
        int time = Util.GetUnixTime() - UserTownData._outUnixTime;
        if (UserTownData._outUnixTime > 0 && time >= DBLoader.extraValDts[0].WorkerTime)
        {
            _rewardPopup.gameObject.SetActive(true);
            _rewardPopup.SetText(time);
        }
        UserTownData.SetOutTime(0);
    }

    void OnEnable()
    {
        ActiveTown(true);
        NextTutorial(0);
    }

    void OnDisable()
    {
        ActiveTown(false);
    }

    void ActiveTown(bool active)
    {
        foreach (Worker worker in _workers)
            worker.SetActiveWorker(active);
        if (GameSceneClass._gTownSubUi != null)
            GameSceneClass._gTownSubUi.SoundVolum(active);
    }

    public void OnClickSlot(int slotNo)
    {
        UITownSlot slot = System.Array.Find(_slots, s => s._slotNo == slotNo);
        if (slot._bldg != null)
        {
            OnShowBldgInfo(slot._bldg.GetBldgData().IndexName, true);
            return;
        }
        _selectSlotNo = slotNo;
        _goBldgInfo.SetActive(false);
        _goBldgList.SetActive(true);
        foreach (UIBldgListCell cell in _bldgCells)
            cell.CheckTextColor();
        NextTutorial(1);
    }

    /// <summary>
    /// Starts building or upgrading: a new building goes into the selected empty slot. Nothing
    /// happens while it is building, at max level, short of the hall level or of any cost.
    /// </summary>
    public void SetSelectCell(Bldg bldg)
    {
        GDEBldgData data = bldg.GetBldgData();
        bool isNew = !UserData._myBldgData.ContainsKey(bldg._bldgNo);
        if (bldg._endTime > 0 || bldg._upgradeCnt >= data.UpgradeCnt || data.RequiredHallLv > UserData._myBldgData[0]._upgradeCnt ||
            UserData._myRealGold < bldg.GetNeedGold() || UserData._myWood < bldg.GetNeedWood() || UserData._myJewel < bldg.GetNeedJewel() ||
            (isNew && _selectSlotNo < 0))
            return;

        if (isNew)
        {
            bldg._slotNo = _selectSlotNo;
            _selectSlotNo = -1;
        }
        GameSceneClass._gUiCurrency.UpdateGold(-bldg.GetNeedGold(), true);
        GameSceneClass._gUiCurrency.UpdateWood(-bldg.GetNeedWood(), true);
        GameSceneClass._gUiCurrency.UpdateJewel(-bldg.GetNeedJewel(), true);
        bldg._startTime = Util.GetUnixTime();
        bldg._endTime = bldg._startTime + bldg.GetNeedTime();
        UserData.SetBldg(bldg);

        _bldgCells.Find(c => c._bldg == bldg).StartBuilding();
        SettingSlot();
        GameSceneClass._gLobbyUiRoot.TownLocalPushCheck();
        NextTutorial(2);
    }

    public void CellReset()
    {
        foreach (UIBldgListCell cell in _bldgCells)
            cell.CellReset();
    }

    /// <summary>
    /// Puts each saved building on its slot, then adds the workers the worker huts have. A building
    /// whose level rose since the last call has completed: its notification flag is cleared.
    /// </summary>
    public void SettingSlot()
    {
        foreach (Bldg bldg in UserData._myBldgData.Values)
        {
            int level;
            if (_bldgLevels.TryGetValue(bldg._bldgNo, out level) && bldg._upgradeCnt > level)
                ClearLocalPush(bldg._bldgNo);
            _bldgLevels[bldg._bldgNo] = bldg._upgradeCnt;
        }
        foreach (UITownSlot slot in _slots)
        {
            slot._bldg = null;
            foreach (Bldg bldg in UserData._myBldgData.Values)
            {
                if (bldg._slotNo == slot._slotNo)
                    slot._bldg = bldg;
            }
            if (slot._bldg == null)
                continue;
            UITownMapBldg map;
            if (!_mapBldgDic.TryGetValue(slot._bldg._bldgNo, out map))
            {
                map = _mapBldgDic[slot._bldg._bldgNo] = Instantiate(_mapBldgPrefab, slot.transform);
                map.gameObject.SetActive(true);
            }
            map._bldg = slot._bldg;
            map.UpdateLevelText();
        }
        SettingWorker();
    }

    // 예약된 알림의 건물이 완료되면 다시 예약할 수 있게 한다 (회관은 업그레이드가 끝나면 다시 체크).
    void ClearLocalPush(int bldgNo)
    {
        if (bldgNo == 0)
        {
            UserData._hallLocalPush = 0;
            PlayerPrefEx.setInt("_hallLocalPush", 0);
        }
        else if (bldgNo == UserData._bldgLocalPush)
        {
            UserData._bldgLocalPush = 0;
            PlayerPrefEx.setInt("_bldgLocalPush", 0);
        }
    }

    void SettingWorker()
    {
        eWorkerType[] types = { eWorkerType.GoldWorker, eWorkerType.WoodWorker, eWorkerType.JewelWorker };
        foreach (eWorkerType type in types)
        {
            string name = GlobalEnum.ReplaceWorkerString(type);
            int cnt = _workers.FindAll(w => w._workerType == type).Count;
            for (int i = cnt; i < UserTownData.GetWorkerUpgradeCnt(type); i++)
            {
                // 작업장에 없는 루트 오브젝트라 마을이 꺼져도 계속 일한다.
                Worker worker = Instantiate(_workerPrefab);
                Vector3 pos = UserTownData.GetWorkerPos(name, i);
                worker.transform.position = new Vector3(pos.x, pos.y, 0);
                worker.transform.localScale = new Vector3(pos.z < 0 ? -1 : 1, 1, 1);
                worker.gameObject.SetActive(true);
                worker._no = i;
                worker.Init(name);
                worker.SetActiveWorker(gameObject.activeInHierarchy);
                _workers.Add(worker);
            }
        }
        SetWorkerSpeedX2();
    }

    public void SetWorkerSpeedX2()
    {
        _goSpeedX2.SetActive(UserData._workerSpeed != 0);
        for (int i = 0; i < _workers.Count; i++)
        {
            // 첫 일꾼만 초당 부스트 수량을 깎는다.
            _workers[i]._speedCheck = i == 0 && UserData._workerSpeed != 0;
            _workers[i].Speedx2();
        }
    }

    /// <summary>
    /// Shows (or hides) a building's upgrade panel: one cell per upgrade named after it, e.g.
    /// bldg_barrack_01 to 07 for bldg_barrack.
    /// </summary>
    public void OnShowBldgInfo(string indexName, bool bShow)
    {
        _goBldgInfo.SetActive(bShow);
        if (!bShow)
            return;
        _goBldgList.SetActive(false);
        _txtInfoName.text = Global.getText(indexName);

        foreach (UITownCell cell in _townCells)
            Destroy(cell.gameObject);
        _townCells.Clear();

        Bldg bldg = UserData.GetBldg(indexName);
        foreach (GDEBldgData data in DBLoader.bldgDts)
        {
            if (!data.IndexName.StartsWith(indexName + "_"))
                continue;
            UITownCell cell = Instantiate(_townCellPrefab, _townCellContent);
            cell.gameObject.SetActive(true);
            cell._btnBuy.onClick.AddListener(() => OnClickTownCell(cell));
            _townCells.Add(cell);
            MakeTownCell(cell, data, bldg);
        }
        NextTutorial(3);
    }

    void MakeTownCell(UITownCell cell, GDEBldgData data, Bldg bldg)
    {
        cell.MakeCell(data, bldg);
        bool max = cell._upgradeCnt >= data.UpgradeCnt;
        cell._imgLock.gameObject.SetActive(bldg == null || bldg._upgradeCnt == 0);
        cell._maxLaoutObj.SetActive(max);
        cell._needGroupObj.SetActive(!max);
    }

    // 건물이 지어져 있어야 하고 최대치면 더 못 산다.
    void OnClickTownCell(UITownCell cell)
    {
        if (cell._bldg == null || cell._bldg._upgradeCnt == 0 || cell._upgradeCnt >= cell._upgradeData.UpgradeCnt)
            return;
        cell.Buy();
        foreach (UITownCell c in _townCells)
            MakeTownCell(c, c._upgradeData, c._bldg);
        SettingWorker();
    }

    /// <summary>
    /// Shows the tutorial step's guide; _TownOpen becomes 1 from step 3 and 2 once it is over.
    /// </summary>
    public void InitTutorial(int step)
    {
        _tutorialStep = step;
        for (int i = 0; i < _goTutorials.Length; i++)
            _goTutorials[i].SetActive(i == step);
        int open = step >= _goTutorials.Length ? 2 : (step >= 3 ? 1 : 0);
        if (open > UserData._TownOpen)
        {
            UserData._TownOpen = open;
            PlayerPrefEx.setInt("_TownOpen", open);
        }
    }

    void NextTutorial(int step)
    {
        if (_tutorialStep == step)
            InitTutorial(step + 1);
    }
}
