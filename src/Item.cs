/*
 * A serializable owned-item record plus its rolled options. The item links to its data row through
 * _iNo via DBLoader, and its rating and slot type are derived from stored ints and that row's Type
 * string.
 */
using System.Collections.Generic;
using GameDataEditor;

[System.Serializable]
public class Item
{
	public int _idx;
	public int _iNo;				//아이템 데이터 Index
	public int _slotIdx;
	public int _rating;
	public int _upgradeCnt;
	public int _open;
	public bool _newIcon;
	public bool _unknown;			//미감정
	public List<sItemOption> _optionList = new List<sItemOption>();

	public GDEItemData GetItemData()
	{
		return DBLoader.GetItemData(_iNo);
	}

	public eRating GetRating()
	{
		// This is a plain cast with no range check, so a stored value outside eRating's defined
		// members yields an unnamed enum value.
		return (eRating)_rating;
	}

	// The data Type names the slot type ("Weapon", "Armory", "Accessories", "Gem"); anything else is None.
	public eEquipment GetEquipmentType()
	{
		eEquipment type;
		return System.Enum.TryParse(GetItemData().Type, out type) ? type : eEquipment.None;
	}
}

[System.Serializable]
public struct sItemOption
{
	public int _abilIdx;
	public int _suffixIdx;
	public int _etcIdx;				//Prefix or Option Index
	public float _value;

	public void SetOption(int abilIdx, int suffixIdx, int etcIdx, float value)
	{
		_abilIdx = abilIdx;
		_suffixIdx = suffixIdx;
		_etcIdx = etcIdx;
		_value = value;
	}
}
