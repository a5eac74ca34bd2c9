using UnityEngine;

/// <summary>
/// 공용 스프라이트 : 버튼 색과 아이템 아이콘 (Global._sprDic)
/// </summary>
public class MGRes
{
	public static MGRes instance = new MGRes();

	public Sprite _blueBtn;
	public Sprite _enhanceBtn;
	public Sprite _grayBtn;
	public Sprite _greenBtn;

	public void generate()
	{
		_blueBtn = Global._sprDic["Btn_Blue"];
		_enhanceBtn = Global._sprDic["Btn_Enhance"];
		_grayBtn = Global._sprDic["Btn_Gray"];
		_greenBtn = Global._sprDic["Btn_Green"];
	}

	// 아이템 아이콘 이름은 "Item_" + 아이템 번호, 예) Item_10001
	public Sprite GetItemSprite(int iNo)
	{
		return Global._sprDic["Item_" + iNo];
	}
}
