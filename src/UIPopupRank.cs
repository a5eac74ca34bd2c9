/*
 * Leaderboard popup with two views: the player's neighborhood ("My") and the top list ("World").
 * MakeCellByRankProtocolType clears old rows, locks the buttons, sets _bNowLoading and sends a
 * request. Its callback clones _cellClone once per entry under the scroll content, then unlocks.
 * Click handlers ignore input while _bNowLoading is set, and every enable opens the My view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Selects which ranking request MakeCellByRankProtocolType sends.
/// </summary>
public enum eRankType
{
    My,
    World
}

public class UIPopupRank : UIPopup
{
    public UIRankCell _cellClone;

    public ScrollRect _scrollRt;
    Transform _contentsTrm;
    public Image _loadingBarImg;

    public Text _txtNick;
    public Button _btnNickEdit;
    public Button _btnGetMyRank;
    public Button _btnGetWorldRank;

    bool _bNowLoading;

    public override void Awake()
    {
        base.Awake();
        this._btnNickEdit.onClick.RemoveAllListeners();
        this._btnGetMyRank.onClick.RemoveAllListeners();
        this._btnGetWorldRank.onClick.RemoveAllListeners();
        this._btnNickEdit.onClick.AddListener(OnClickNickEdit);
        this._btnGetMyRank.onClick.AddListener(OnClickGetMyRank);
        this._btnGetWorldRank.onClick.AddListener(OnClickGetWorldRank);
        // Cached for deleteCell, which walks its children.
        _contentsTrm = _scrollRt.content;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        GameSceneClass._gTopBarUiRoot.transform.SetAsLastSibling();
        _bNowLoading = false;
        this._btnGetWorldRank.gameObject.SetActive(true);
        // The My view loads next, so its toggle is hidden and the World toggle is shown.
        this._btnGetMyRank.gameObject.SetActive(false);
        _txtNick.text = UserData._nickName;
        MakeCellByRankProtocolType(eRankType.My);
    }

    private void OnDisable()
    {
        GameSceneClass._gTopBarUiRoot.transform.SetAsLastSibling();
        deleteCell();
    }
    
    public void MakeCellByRankProtocolType(eRankType _rType)
    {
        // Old rows are removed and input is locked before the request, so a second request cannot
        // start while this one is pending.
        deleteCell();
        
        _loadingBarImg.gameObject.SetActive(true);

        _bNowLoading = true;
        _btnGetMyRank.interactable = false;
        _btnGetWorldRank.interactable = false;
        _btnNickEdit.interactable = false;

        if (_rType.Equals(eRankType.My))
        {
            GameSceneClass._gNetworkManager.Protocol_rank_get_my_wave_Req(new System.Action<RANK_MY_INFO, RANK_RANGE_INFO[]>((RANK_MY_INFO myInfo, RANK_RANGE_INFO[] rangeInfos) =>
            {
                _loadingBarImg.gameObject.SetActive(false);
                int _startRank = 0;
                int _myCellIndex = 0;

                // Find "My Ca Uid" index ( _myCellIndex )
                // And modify "Start Ranking Index" as you want ( _startRank )
                for (int i=0; i<rangeInfos.Length; i++)
                {
                    // Setting i to Length ends the loop at the first match, leaving _startRank as
                    // the player's 1-based position in rangeInfos.
                    if (myInfo.ca_uid.Equals(rangeInfos[i].ca_uid))
                    {
                        _startRank = i + 1;
                        i = rangeInfos.Length;
                    }
                }
                // Example: the player at index 2 gives _startRank 3, and rank "10" turns it into
                // 7. Since makeOneCell displays _idx + 1, the rows read 8, 9, 10 and so on, with
                // the player's row showing 10.
                _startRank = Convert.ToInt32(myInfo.rank) - _startRank;
                print(string.Format("myInfo.Rank = {0}", myInfo.rank));
                _cellClone.gameObject.SetActive(true);
                for (int i = 0; i < rangeInfos.Length; i++)
                {
                    makeOneCell(_startRank + i, rangeInfos[i].ca_uid, rangeInfos[i].nickname, rangeInfos[i].score, rangeInfos[i].lv_enhance_avg);
                    
                    // Records the local player's row index for the scroll below; it stays 0 when
                    // no row matches.
                    if (UserData._CaUId.Equals(rangeInfos[i].ca_uid))
                    {
                        _myCellIndex = i;
                    }
                }

                _btnGetMyRank.gameObject.SetActive(false);
                _btnGetWorldRank.gameObject.SetActive(true);
                _btnGetMyRank.interactable = true;
                _btnGetWorldRank.interactable = true;
                _btnNickEdit.interactable = true;
                _bNowLoading = false;

                // The content scrolls up by the row index times 52.1 after a 0.1 s delay; for
                // example, index 3 moves it to 156.3.
                _scrollRt.content.DOLocalMoveY(_myCellIndex * 52.1f, 0.4f).SetDelay(0.1f).OnComplete(() =>
                {
                    print("_scrollRt.content : " + _scrollRt.content.localPosition);
                });
            }));
        }
        else if (_rType.Equals(eRankType.World))
        {
            GameSceneClass._gNetworkManager.Protocol_rank_get_top_wave_Req(new System.Action<RANK_TOP_RANK[]>((RANK_TOP_RANK[] topRanks) =>
            {
                _loadingBarImg.gameObject.SetActive(false);

                _cellClone.gameObject.SetActive(true);
                for (int i = 0; i < topRanks.Length; i++)
                {
                    // World rows are numbered by array order, so index 0 displays rank 1.
                    makeOneCell(i, topRanks[i].ca_uid, topRanks[i].nickname, topRanks[i].score, topRanks[i].lv_enhance_avg);
                }

                _btnGetWorldRank.gameObject.SetActive(false);
                _btnGetMyRank.gameObject.SetActive(true);
                _btnGetMyRank.interactable = true;
                _btnGetWorldRank.interactable = true;
                _btnNickEdit.interactable = true;
                _bNowLoading = false;
            }));
        }
    }

    private void makeOneCell(int _idx, string _ca_uid, string _nickname, string _wave, string _enhanceLv)
    {
        // Each clone is parented to the scroll content and named "Rank_" plus _idx. That name
        // differs from the template's, so deleteCell removes it later.
        GameObject _cellObj = GameObject.Instantiate(_cellClone.gameObject) as GameObject;
        _cellObj.transform.SetParent(_scrollRt.content);
        _cellObj.name = "Rank_" + _idx;
        UIRankCell _rankCell = _cellObj.GetComponent<UIRankCell>();
        // _wave and _enhanceLv arrive as strings, and Convert.ToInt32 throws on non-numeric
        // values.
        _rankCell.MakeCell((_idx + 1), _nickname, Convert.ToInt32(_wave), Convert.ToInt32(_enhanceLv));
        _cellObj.transform.localScale = Vector3.one;
        _cellObj.SetActive(true);

        if (UserData._CaUId.Equals(_ca_uid))
        {
            _rankCell.SelectCell();
        }
    }

    private void deleteCell()
    {
        // Destroy is deferred to the end of the frame, so children keep their indices while the
        // loop runs. Only the object with the template's name is kept, and it is then hidden.
        for (int i = 0; i < _contentsTrm.childCount; i++)
        {
            GameObject _cell = _contentsTrm.GetChild(i).gameObject;
            if (!_cell.name.Equals(_cellClone.name))
            {
                GameObject.Destroy(_cell);
            }
        }
		_cellClone.gameObject.SetActive(false);
    }

    private void OnClickNickEdit()
    {
        // Ignored while a ranking request is pending.
        if (!_bNowLoading)
        {
            GameSceneClass._gLobbyUiRoot._nickEditPopupObj.gameObject.SetActive(true);
        }
    }
    
    private void OnClickGetMyRank()
    {
        if (!_bNowLoading)
        {
            MakeCellByRankProtocolType(eRankType.My);
        }
    }

    private void OnClickGetWorldRank()
    {
        if (!_bNowLoading)
        {
            MakeCellByRankProtocolType(eRankType.World);
        }
    }
}
