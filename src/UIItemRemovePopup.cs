/*
 * Confirms the removal of one item. Init clears any earlier listener, shows the popup, draws the
 * item through LayoutActive and subscribes the given callback. OnClickRemove passes the item to
 * that callback, plays the trash sound and closes. LayoutActive shows the box view for items of
 * type ItemBox and otherwise the equipment view with rating colours, darkening the image of
 * unidentified items.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIItemRemovePopup : UIPopup
{
    public delegate void RemoveItemDelegate(Item item);

    public Item _item;
    public Image[] _itemImgList;
    public GameObject _goGemItem;
    public GameObject _goBox;
    public Text _itemName;
    public Text _txtTime;
    public Image _itemBg1;
    public Image _itemBg2;

    public Sprite _blueBg;
    public Sprite _whiteBg;
    public Sprite _goldBg;

    /// <summary>
    /// Holds at most the one callback from the latest Init, since Init resets it before
    /// subscribing.
    /// </summary>
    public event RemoveItemDelegate removeEvent;

    public override void Awake()
    {
        base.Awake();

        GameSceneClass._gUIItemRemovePopup = this;
        DontDestroyOnLoad(gameObject);
        _txtTime.gameObject.SetActive(false);
    }

    void SetRating(eRating rating)
    {
        int ratingInt = (int)rating - 1;

        // Gold , Blue , White
        if (rating == eRating.Rare)
        {
            // Blue
            _itemBg2.sprite = _blueBg;
            _itemBg2.color = Util.GetRatingTextColor(rating);
            _itemBg1.color = Util.GetRatingTextColor(rating);
        }
        else if (rating == eRating.Unique)
        {
            // Gold
            _itemBg2.sprite = _goldBg;
            _itemBg2.color = Util.GetRatingTextColor(rating);
            _itemBg1.color = Util.GetRatingTextColor(rating);
        }
        else
        {
            // White Normal , Magic
            _itemBg1.color = Util.GetRatingTextColor(rating);
            _itemBg2.sprite = _whiteBg;
            _itemBg2.color = Util.GetRatingTextColor(rating);
        }
        SetTextColor(rating);
    }

    void OnDisable()
    {

    }

    void SetTextColor(eRating rating)
    {
        // Item Name Color.
        _itemName.color = Util.GetRatingTextColor(rating);
    }

    public void LayoutActive()
    {
        // Image slot is 1 for the box view and 0 for equipment; box items keep a white name
        // instead of rating colours.
        int index = 0;
        if(_item.GetItemData().Type == "ItemBox")
        {
            _goBox.SetActive(true);
            _goGemItem.SetActive(false);
            index = 1;
            _itemName.color = Color.white;
        }
        else
        {
            _goBox.SetActive(false);
            _goGemItem.SetActive(true);
            index = 0;
            SetRating(_item.GetRating());
        }


        // 이미지 설정.
        _itemImgList[index].sprite = MGRes.instance.GetItemSprite(_item._iNo);
        _itemImgList[index].SetNativeSize();

        if (_item._unknown)
        {
            _itemImgList[index].color = Color.black;
        }
        else
        {
            _itemImgList[index].color = Color.white;
        }

        // 타이틀 이름 설정.
        if(Util.GetSystemLanguage() == "KOR")
            _itemName.text = DBLoader.GetItemData(_item._iNo).NameKor;
        else
            _itemName.text = DBLoader.GetItemData(_item._iNo).NameEng;
    }


    public void Init(Item item, RemoveItemDelegate onEnd)
    {
        // 초기화.
        _item = null;
        // Reset first so a callback from an earlier opening can't fire for this item.
        removeEvent = null;

        gameObject.SetActive(true);

        _item = item;
        LayoutActive();
        removeEvent += onEnd;
    }

    public void OnClickRemove()
    {
        if(removeEvent != null)
        {
            // With no callback, confirming still plays the sound and closes without removing
            // anything.
            removeEvent(_item);
        }
        MGSound._instance.playEff("00_gt_sfx_item_trash");
        OnClose();
    }

    /// <summary>
    /// Every close, including the one after a removal, also plays the click sound.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        MGSound._instance.playEff("fx_click_02");
    }
}
