/*
 * On enable, or when its UIBoard override is called, refreshes every child of _grid, each of which
 * must carry a UIShowTowerBtn.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITowerBoard : UIBoard {
    public Transform _grid;

    void OnEnable()
    {
        this.RefreshTextColor();
    }
    public override void RefreshTextColor()
    {
        for (int i = 0; i < this._grid.childCount; i++)
        {
            this._grid.GetChild(i).GetComponent<UIShowTowerBtn>().updateTowerData();
        }
    }
}
