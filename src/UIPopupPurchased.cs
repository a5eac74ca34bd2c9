/*
 * Purchase confirmation built from the shop popup's current item. DrawUI activates it and shows
 * either one set icon or one regular icon. The button plays a click and closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupPurchased : UIPopup
{
    public GameObject[] _iconObjs;
    public GameObject[] _setIcon;
    public Text _txtDesc;

    public void DrawUI(UIPopupShop shopPopup)
    {
        gameObject.SetActive(true);

        // Names containing "set_" take their icon index from IconName parsed as an integer, so "2"
        // shows _setIcon[2]; Convert.ToInt32 throws on non-numeric text. Other items copy the shop
        // description and use _iconType as the index.
        if (shopPopup._shopData.Name.Contains("set_"))
        {
            for (int i = 0, imax = _setIcon.Length; i < imax; i++)
            {
                _setIcon[i].SetActive(Convert.ToInt32(shopPopup._shopData.IconName) == i);
            }
            for (int i = 0, imax = _iconObjs.Length; i < imax; i++)
            {
                _iconObjs[i].SetActive(false);
            }
            _txtDesc.text = string.Empty;
        }
        else
        {
            _txtDesc.text = shopPopup._txtDesc.text;
            for (int i = 0, imax = _iconObjs.Length; i < imax; i++)
            {
                _iconObjs[i].SetActive((int)shopPopup._iconType == i);
            }
            for (int i = 0, imax = _setIcon.Length; i < imax; i++)
            {
                _setIcon[i].SetActive(false);
            }
        }
    }

    public void OnClickBtn()
    {
        MGSound._instance.playEff("fx_click_02", 1f, false);
        OnClose();
    }
}
