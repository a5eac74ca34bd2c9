/*
 * Builds the shop's item cells once on Awake from DBLoader.shopDts and sorts each row by its
 * TapKind into one of four scroll views. ResetTab then shows only the scroll for the chosen tab
 * and turns its toggle on. The _cells, _scrolls and _topTgls arrays share the eShopType indices,
 * so they must be in the same order, and _scrolls needs at least as many entries as _topTgls.
 * PackageCheck and BattleCellCheck go through the active cells of one tab to refresh their
 * purchase state.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 상점 정보 UI
/// </summary>
public class UIShopBoard : UIBoard
{
    public GameObject _goSaleIcon;
    //상점 상품 셀
    public GameObject[] _cells;
    public ScrollRect[] _scrolls;
    public Toggle[] _topTgls;

    //상점 카테고리
    private enum eShopType : int
    {
        /// <summary>
        /// Each value is also the index into _cells, _scrolls and _topTgls.
        /// </summary>
        Goods	= 0,
        Battle	= 1,
		Key     = 2,
		Package = 3,
    };

    // 텍스트 색상 재설정
    public override void RefreshTextColor()
    {
        ResetTab();
    }

	void Awake()
	{	// 데이터 로드 분리
		DataLoadShop();
	}

    void Start()
    {
    }

    void OnEnable()
    {
        ResetTab();
    }

    public void OnClickTab(int idx)
    {
        ResetTab((eShopType)idx);
    }

	/// <summary>
	/// 셀 생성 (공용)
	/// </summary>
	/// <param name="shopType"></param>
	/// <param name="shopData"></param>
	void MakeCell(eShopType shopType, GameDataEditor.GDEShopData shopData)
	{
		int idx = (int)shopType;
		// The clone is switched on only at the end, after DrawCell has filled it.
		GameObject cell = (GameObject)Instantiate(_cells[idx]);
		cell.transform.SetParent(_scrolls[idx].content);
		// SetParent keeps the world transform by default, so the scale is set back to one after
		// the cell moves under the scroll content.
		cell.transform.localScale = Vector3.one;
		cell.GetComponent<UIShopBaseCell>().DrawCell(shopData);
		cell.SetActive(true);
	}
	/// <summary>
	/// 셀 생성(패키지 상품용)
	/// </summary>
	/// <param name="shopType"></param>
	/// <param name="shopData"></param>
	void MakePackageCell(eShopType shopType, GameDataEditor.GDEShopData shopData)
	{
		int idx = (int)shopType;
		GameObject cell = (GameObject)Instantiate(_cells[idx]);
		cell.transform.SetParent(_scrolls[idx].content);
		cell.transform.localScale = Vector3.one;
		cell.GetComponent<UIShopPackageCell>().DrawCell(shopData);
		cell.SetActive(true);
	}
	/// <summary>
	/// 셀 생성
	/// </summary>
	void DataLoadShop()
    {
		for (int i = 0; i < DBLoader.shopDts.Count; i++)
		{
			// A row with any other TapKind gets no cell, and the match is case-sensitive.
			switch (DBLoader.shopDts[i].TapKind)
			{
				case "GOODS":
					MakeCell(eShopType.Goods, DBLoader.shopDts[i]);
					break;
				case "BATTLE":
					MakeCell(eShopType.Battle, DBLoader.shopDts[i]);
					break;
				case "PACKAGE":
					MakePackageCell(eShopType.Package, DBLoader.shopDts[i]);
					break;
				case "KEY":
					MakeCell(eShopType.Key, DBLoader.shopDts[i]);
					break;
			}
		}
	}

    /// <summary>
    /// 탭 영역을 초기화한다.
    /// </summary>
    void ResetTab(eShopType type = eShopType.Goods)
    {
        // Toggle i also drives _scrolls[i]. For example, type Battle (1) turns toggle 1 and scroll
        // 1 on and every other toggle and scroll off.
        for (int i = 0; i < _topTgls.Length; ++i)
        {
            bool isOn = (i == (int)type);
            if (isOn)
            {
                // The listener of an earlier reset is replaced, so the selected toggle keeps one
                // scroll-reset call.
                _topTgls[i].onValueChanged.RemoveAllListeners();
                _topTgls[i].onValueChanged.AddListener(delegate (bool value)
                {
                    onValueChanged();
                });
            }
            _topTgls[i].isOn = isOn;
            // Setting isOn to the value it already has raises no event, so the listeners are
            // invoked by hand and run on every reset.
            _topTgls[i].onValueChanged.Invoke(isOn);

            _scrolls[i].gameObject.SetActive(isOn);
        }
    }

    void onValueChanged()
    {
        // The content object's own active flag is checked, not the scroll's. A scroll that is
        // hidden but whose content is active also has its content moved back to zero.
        for (int i = 0; i < _scrolls.Length; ++i)
        {
            if (_scrolls[i].content.gameObject.activeSelf)
                _scrolls[i].content.localPosition = Vector3.zero;
        }
    }

	public void PackageCheck()
	{
		// Only cells under the Package scroll are checked, and inactive ones are skipped.
		for (int i = 0; i < _scrolls[(int)eShopType.Package].content.childCount; ++i)
		{
			UIShopPackageCell cell = _scrolls[(int)eShopType.Package].content.GetChild(i).GetComponent<UIShopPackageCell>();

			if (cell.gameObject.activeSelf == true)
			{ cell.BuyCheck();}
		}
	}

	// 구매 상태 확인
	public void BattleCellCheck()
	{ 
		for (int i = 0; i < _scrolls[(int)eShopType.Battle].content.childCount; ++i)
		{
			UIShopBaseCell cell = _scrolls[(int)eShopType.Battle].content.GetChild(i).GetComponent<UIShopBaseCell>();

			if (cell.gameObject.activeSelf == true)
				cell.CheckPurchased();
		}
	}

	public void OnClickShopToggle(int idx)
	{
		// Stores 1 under a key built from idx, for example _shopNewMark_2 for idx 2.
		PlayerPrefEx.setInt(string.Format("_shopNewMark_{0}", idx), 1);
	}
}
