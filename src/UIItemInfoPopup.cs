/*
 * Shows one item in a popup and drives its enhance, identify and remove actions. ShowItemPopup
 * sets _typeIdx (0 identified equipment, 1 gem, 2 unidentified), fills the cost texts and upgrade
 * chance, and calls LayoutActive to pick the matching layout; it then builds the name and option
 * texts from DBLoader tables. OnClickEnhance charges wood and jewel and rolls against
 * _upgradePercent. OnClickUnknown starts a slider sequence whose last callback runs
 * IdentifyComplete, which charges, rolls random options through SetOption and redraws. _tweening
 * ties that sequence to the popup being open, so closing stops its callbacks, and _cell, when
 * given, is refreshed after a change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIItemInfoPopup : UIPopup
{
    /// <summary>
    /// Item currently shown; set by ShowItemPopup and read and changed by every handler below.
    /// </summary>
    public Item _item;
    /// <summary>
    /// _imgList, _txtName and _layout are indexed by _typeIdx; slot 2 is the unidentified view,
    /// whose image OnEnable darkens and the identify sequence turns white.
    /// </summary>
    public UnityEngine.UI.Image[] _imgList;
    public Text[] _txtName;
    public Text[] _ratingStarList;
    public Text[] _txtOptionList;
    public Text[] _txtGemOptionList;
    public Text _txtType;
    public Text _txtNeedWood;
    public Text _txtNeedJewel;
    public Text _txtPercent;
    public Text _txtRating; // For Gem.(noth rating , tier mean UI GemLevel )
    public Text _txtIdentifyWood;
    public Text _txtIdentifyJewel;
    public Text _needTowerGem;
    public GameObject _enhanceBtn;
    public GameObject[] _layout;
    /// <summary>
    /// Cleared on disable, so only a popup opened through the two-argument ShowItemPopup refreshes
    /// a cell.
    /// </summary>
    public UIItemCell _cell; // For Equip Update
    /// <summary>
    /// 0 identified equipment, 1 gem, 2 unidentified; chosen in ShowItemPopup.
    /// </summary>
    public int _typeIdx = 0;
    /// <summary>
    /// Success chance in percent for the next enhance; 0 makes OnClickEnhance return without doing
    /// anything.
    /// </summary>
    public float _upgradePercent = 0.0f;

    public Sprite _blueBg;
    public Sprite _whiteBg;
    public Sprite _goldBg;

    public ParticlePlay[] _particle; // 0 : Fail , 1 : Success;
    public ParticlePlay _identifyParicle;
    // For Identify
    public Slider _slider;
    public Image _btnImg;
    public Image _itemBg1;
    public Image _itemBg2;
    public Image _btnIdentify;
    /// <summary>
    /// True only while the identify sequence runs; its callbacks and the remove and identify
    /// buttons check it.
    /// </summary>
    bool _tweening = false;
    public Sequence _seq;
    public GameObject _identifyIcon;

    /// <summary>
    /// Killing the sequence and clearing _tweening together keep a half-finished identify from
    /// revealing the item or charging for it after the popup closes.
    /// </summary>
    public override void OnCloseFunc()
    {
        _seq.Kill();       
        _tweening = false;
    }

    public void OnIdentifySlider()
    {
        _tweening = true;
        _slider.gameObject.SetActive(true);
        // Gray sprite marks the button as busy; OnEnable restores the green one.
        _btnIdentify.sprite = MGRes.instance._grayBtn;
        _seq = DOTween.Sequence();
        // Slider fills from its current value to 1 over two seconds at constant speed.
        _seq.Append(_slider.DOValue(1, 2).SetEase(Ease.Linear));
        // Runs when the fill ends: reveals the item art, hides the unknown icon and plays the
        // identify effect and sound.
        _seq.AppendCallback(() =>
        {
            // _tweening is false if the popup closed meanwhile, so nothing is revealed.
            if (!_tweening) return;
            _slider.gameObject.SetActive(false);
            _imgList[2].color = Color.white;
            _identifyIcon.SetActive(false);
            _identifyParicle.gameObject.SetActive(true);
            _identifyParicle.playPtcl();
            MGSound._instance.playEff("00_gt_sfx_item_identify");
        });
        // Fires half a second after the reveal, so the effect is seen before the popup is redrawn
        // as identified.
        _seq.InsertCallback(2.5f, () =>
        {
            if (!_tweening) return;
            IdentifyComplete();
        });
    }

    public override void Awake()
    {
        // Registers this instance as the global popup that other scene code calls, and keeps it
        // across scene loads.
        GameSceneClass._gUIItemInfoPopup = this;
        DontDestroyOnLoad(gameObject);
        // Routes the enhance button through OnClickEnhance, which applies its own guards.
        _enhanceBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Enhance Item.
            OnClickEnhance();
        });

    }

    new void OnDisable()
    {
        // Dropping the cell here means a later one-argument ShowItemPopup won't refresh a cell
        // from an earlier opening.
        _cell = null;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Resets the identify view each time the popup opens, so an unidentified item starts dark,
        // with the slider hidden at zero and no effects showing.
        _particle[0].gameObject.SetActive(false);
        _particle[1].gameObject.SetActive(false);
        _identifyParicle.gameObject.SetActive(false);
        _slider.value = 0;
        _tweening = false;
        _btnIdentify.sprite = MGRes.instance._greenBtn;
        _imgList[2].color = Color.black;
        _identifyIcon.SetActive(true);
        _slider.gameObject.SetActive(false);
    }

    void SetRating(eRating rating)
    {
        // Stars with index up to ratingInt are shown, so a rating whose enum value is 3 gives
        // ratingInt 2 and shows stars 0, 1 and 2.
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

        for (int a = 0; a < _ratingStarList.Length; a++)
        {
            _ratingStarList[a].gameObject.SetActive(a <= ratingInt);
        }
    }

    void SetTextColor(eRating rating)
    {
        for (int a = 0; a < _ratingStarList.Length; a++)
        {
            _ratingStarList[a].color = Util.GetRatingTextColor(rating);
        }
        // Name text is picked by _typeIdx, so this colours only the active layout's name.
        _txtName[_typeIdx].color = Util.GetRatingTextColor(rating);
    }

    /// <summary>
    /// Shows exactly one entry of _layout and hides the rest; an idx outside the array hides them
    /// all.
    /// </summary>
    public void LayoutActive(int idx)
    {
        for (int a = 0; a < _layout.Length; a++)
        {
            _layout[a].SetActive(idx == a);
        }
    }

    /// <summary>
    /// Selects the layout for _typeIdx and sets the item image. Layout 1 is shown first and kept
    /// for gems; other items switch to 2 when unidentified, or to 0, where rating colours and stars
    /// are applied.
    /// </summary>
    public void LayoutActive()
    {
        // Armory.Weapon,Accessories.   Gem.
        LayoutActive(1);
        if (_typeIdx != 1)
        {
            // Identify case.
            if (_item._unknown)
            {
                LayoutActive(2);
            }
            else
            {
                LayoutActive(0);
                SetRating(_item.GetRating());
                SetTextColor(_item.GetRating());
            }
        }

        // Sprite comes from the item number and goes into the image slot for the current type.
        _imgList[_typeIdx].sprite = MGRes.instance.GetItemSprite(_item._iNo);
        _imgList[_typeIdx].SetNativeSize();
    }

    /// <summary>
    /// Stores the cell before the one-argument overload runs, since that overload never touches
    /// _cell.
    /// </summary>
    public void ShowItemPopup(Item item, UIItemCell cell)
    {
        // for Equip use.
        _cell = cell;
        ShowItemPopup(item);
    }

    public void ShowItemPopup(Item item)
    {
        // A null item leaves the popup as it was.
        if (item == null) return;
        _item = item;

        // Cleared for every item; only the gem branch refills it, with the tier.
        _txtRating.text = string.Empty;
        GameDataEditor.GDEEquipmentData data = DBLoader.GetEquipmentData(item._iNo);

        if (item.GetEquipmentType() == eEquipment.Gem)
        {
            _typeIdx = 1;
        }
        else
        {
            // Unidentified equipment shows only the identify cost: IdentityPrice times the
            // equipment Tier, charged in wood and jewel alike, e.g. price 20 at tier 3 needs 60 of
            // each.
            if (_item._unknown)
            {
                _typeIdx = 2;
                _txtIdentifyJewel.text = (DBLoader.itemEtcDts[0].IdentityPrice * DBLoader.GetEquipmentData(_item._iNo).Tier).ToString();
                _txtIdentifyWood.text = _txtIdentifyJewel.text;
                // Each cost turns red when the player holds less of that currency than required.
                if (DBLoader.itemEtcDts[0].IdentityPrice * DBLoader.GetEquipmentData(_item._iNo).Tier > UserData._myWood)
                    _txtIdentifyWood.color = Color.red;
                else
                    _txtIdentifyWood.color = Color.white;

                if (DBLoader.itemEtcDts[0].IdentityPrice * DBLoader.GetEquipmentData(_item._iNo).Tier > UserData._myJewel)
                    _txtIdentifyJewel.color = Color.red;
                else
                    _txtIdentifyJewel.color = Color.white;

            }
            else
            {
                // Enhance cost grows with the level being bought: NeedPrice times (_upgradeCnt +
                // 1), so NeedPrice 50 at +2 costs 150 wood and 150 jewel.
                _txtNeedJewel.text = (DBLoader.GetEquipmentData(_item._iNo).NeedPrice * (_item._upgradeCnt + 1)).ToString();
                _txtNeedWood.text = _txtNeedJewel.text;
                if (DBLoader.GetEquipmentData(_item._iNo).NeedPrice * (_item._upgradeCnt + 1) > UserData._myWood)
                    _txtNeedWood.color = Color.red;
                else
                    _txtNeedWood.color = Color.white;

                if (DBLoader.GetEquipmentData(_item._iNo).NeedPrice * (_item._upgradeCnt + 1) > UserData._myJewel)
                    _txtNeedJewel.color = Color.red;
                else
                    _txtNeedJewel.color = Color.white;
                int nextUpgradeCnt = _item._upgradeCnt + 1;
                // Chance drops ten points per level: going from +2 to +3 gives 100 - 30 = 70; once
                // the next level reaches 10, the table value UpgradeVal2 is used instead.
                _upgradePercent = 100 - (nextUpgradeCnt * 10);
                if (nextUpgradeCnt >= 10)
                {
                    _upgradePercent = DBLoader.itemEtcDts[0].UpgradeVal2;
                }

                // Button is re-enabled each time, since a capped item shown earlier may have
                // disabled it.
                _btnImg.sprite = MGRes.instance._blueBtn;
                _enhanceBtn.GetComponent<Button>().interactable = true;
                // UpgradeMaxCnt of -1 means no cap is checked.
                if (data.UpgradeMaxCnt == -1)
                {
                    _txtPercent.text = string.Format(Global.getText("UI_Item_4"), _upgradePercent);
                }
                else
                {
                    // At the cap the chance becomes 0, which also makes OnClickEnhance return
                    // early, and both costs show 0.
                    if (_item._upgradeCnt >= data.UpgradeMaxCnt)
                    {
                        _upgradePercent = 0;
                        _txtPercent.text = Global.getText("UI_Item_36");
                        _txtNeedJewel.text = "0";
                        _txtNeedWood.text = "0";
                        _btnImg.sprite = MGRes.instance._grayBtn;
                        _enhanceBtn.GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        _txtPercent.text = string.Format(Global.getText("UI_Item_4"), _upgradePercent);
                    }
                }

                // Set last in this branch; the cost code above does not read it.
                _typeIdx = 0;
            }
        }

        // Activation runs OnEnable only if the popup was hidden, so redraws after an enhance or
        // identify keep the current effects and identify state.
        gameObject.SetActive(true);
        LayoutActive();
        // 헤더 정보 설정.
        eEquipment type = item.GetEquipmentType();
        // No default case: any other equipment type keeps the previous header text.
        switch (type)
        {
            case eEquipment.Weapon:
                _txtType.text = Global.getText("UI_Item_6");
                break;
            case eEquipment.Armory:
                _txtType.text = Global.getText("UI_Item_5");
                break;
            case eEquipment.Accessories:
                _txtType.text = Global.getText("UI_Item_7");
                break;
            case eEquipment.Gem:
                // 강화석.
                _txtType.text = Global.getText("UI_Item_15");
                break;
        }

        string upgradeText = string.Empty;
        // Only enhanced items get a "+N " prefix, e.g. "+2 " before the name.
        if (_item._upgradeCnt != 0)
        {
            upgradeText = string.Format("+{0} ", _item._upgradeCnt);
        }

        // 타이틀 이름 설정.
        if (Util.GetSystemLanguage() == "KOR")
            _txtName[_typeIdx].text = upgradeText + _item.GetItemData().NameKor;
        else
            _txtName[_typeIdx].text = upgradeText + _item.GetItemData().NameEng;

        // 만약 알수없는 아이템이라면,
        if (_typeIdx == 2)
        {
            // Wraps the name in the UI_Item_20 format string.
            _txtName[_typeIdx].text = string.Format(Global.getText("UI_Item_20"), _txtName[_typeIdx].text);
        }

        ///////////////////////////////////////////////////////////////////////////////////////
        //
        //  아이템  상세옵션.
        //
        ///////////////////////////////////////////////////////////////////////////////////////

        if (_item._optionList.Count > 2) // Suffix Option.
        {
            // With more than two options and a prefix on option 1, the title is rebuilt as upgrade
            // prefix, prefix word, optional suffix word and item name, e.g. "+2 " + prefix + " " +
            // suffix + " " + name; this replaces the text set above, including any UI_Item_20
            // wrapping.
            if (_item._optionList[1]._etcIdx != -1)
            {
                GameDataEditor.GDEPrefixData pData;
                pData = DBLoader.GetPrefixData(_item._optionList[1]._etcIdx);
                if (Util.GetSystemLanguage() == "KOR")
                    upgradeText += pData.PrefixKor;
                else
                    upgradeText += pData.PrefixEng;

                if (_item._optionList[1]._suffixIdx != -1)
                {
                    GameDataEditor.GDESuffixData sData;
                    sData = DBLoader.GetSuffixData(_item._optionList[1]._suffixIdx);
                    // A missing suffix row leaves the suffix word out.
                    if (sData != null)
                    {
                        if (Util.GetSystemLanguage() == "KOR")
                            upgradeText = upgradeText + " " + sData.SuffixKor;
                        else
                            upgradeText = upgradeText + " " + sData.SuffixEng;
                    }
                }

                if (Util.GetSystemLanguage() == "KOR")
                    upgradeText = upgradeText + " " + DBLoader.GetItemData(_item._iNo).NameKor;
                else
                    upgradeText = upgradeText + " " + DBLoader.GetItemData(_item._iNo).NameEng;

                _txtName[_typeIdx].text = upgradeText;
            }
        }

        // Rebuilds the option lines from _item._optionList: index 0 is the base stat, 1 the prefix
        // and later ones come from the option table, matching the order in which SetOption adds
        // them.
        if (_typeIdx == 0) // Normal Icon.
        {
            // 텍스트 초기화.
            for (int a = 0; a < _txtOptionList.Length; a++)
            {
                // Clears every line first so options from a previously shown item don't linger.
                _txtOptionList[a].text = string.Empty;
            }
            // 상세옵션 갯수만큼 생성.

            for (int i = 0; i < _item._optionList.Count; i++)
            {
                // 능력치.목표 하이라이팅.

                GameDataEditor.GDEAbiltiesData abilData = DBLoader.GetAbilData(_item._optionList[i]._abilIdx);
                GameDataEditor.GDESuffixData suffixData = DBLoader.GetSuffixData(_item._optionList[i]._suffixIdx);
                GameDataEditor.GDEPrefixData prefixData = DBLoader.GetPrefixData(_item._optionList[i]._etcIdx);
                // Prefix and option tables are both looked up with _etcIdx; only the one matching
                // this index is used below.
                GameDataEditor.GDEOptionsData optionData = DBLoader.GetOptionData(_item._optionList[i]._etcIdx);

                string descStr = string.Empty;
                // Only abilities 1 and 3 get an explicit plus sign, and only for positive values.
                if (abilData.Index == 1 || abilData.Index == 3)
                {
                    if (_item._optionList[i]._value > 0.0f)
                    {
                        descStr = "+";
                    }
                }

                bool bKOR = true;
                if (Util.GetSystemLanguage() == "KOR")
                    descStr += abilData.Abilties;
                else
                {
                    descStr += abilData.AbiltiesENG;
                    bKOR = false;
                }

                // The ability text is a format string. With a target the arguments are target,
                // value, min and max, so the range uses {2} and {3}; without one they are value,
                // min and max, and the range uses {1} and {2}.
                if (i == 0 && data != null)
                {
                    // Base stat shows its raw roll plus UpgradeValue per level, e.g. a roll of 10
                    // with UpgradeValue 1.5 at +2 shows 13, followed by the roll range.
                    float minVal = Util.GetItemEqStatRange(_item)[0];
                    float maxVal = Util.GetItemEqStatRange(_item)[1];
                    if (suffixData != null)
                    {
                        //전체는 흰색.
                        _txtOptionList[i].color = Color.white;

                        // Whole-number bounds print as integers; otherwise the value prints with
                        // at most two decimals.
                        if (minVal % 1 == 0 && maxVal % 1 == 0)
                        {
                            _txtOptionList[i].text = string.Format(descStr + " <color=silver>[{2} ~ {3}]</color>",
                                (bKOR ? suffixData.ItemTarget : suffixData.ItemTargetEng), (_item._optionList[i]._value + (data.UpgradeValue * _item._upgradeCnt)), (int)minVal, (int)maxVal);
                        }
                        else
                        {
                            _txtOptionList[i].text = string.Format(descStr + " <color=silver>[{2} ~ {3}]</color>",
                                (bKOR ? suffixData.ItemTarget : suffixData.ItemTargetEng), (_item._optionList[i]._value + (data.UpgradeValue * _item._upgradeCnt)).ToString("#0.##"), minVal, maxVal);
                        }
                    }
                    else
                    {
                        if (minVal % 1 == 0 && maxVal % 1 == 0)
                        {
                            _txtOptionList[i].text = string.Format(descStr + " <color=silver>[{1} ~ {2}]</color>", _item._optionList[i]._value + (data.UpgradeValue * _item._upgradeCnt), (int)minVal, (int)maxVal);
                        }
                        else
                        {
                            _txtOptionList[i].text = string.Format(descStr + " <color=silver>[{1} ~ {2}]</color>", (_item._optionList[i]._value + (data.UpgradeValue * _item._upgradeCnt)).ToString("#0.##"), minVal, maxVal);
                        }
                    }

                    // 만약, 강화했다면.
                    if (_item._upgradeCnt > 0)
                    {
                        // Appends the enhancement bonus in red, e.g. +3 for UpgradeValue 1.5 at
                        // +2.
                        _txtOptionList[i].text = string.Format("{0} <color=red>+{1}</color>", _txtOptionList[i].text, (data.UpgradeValue * _item._upgradeCnt).ToString("#0.##"));
                    }

                }
                else if (i == 1)
                {
                    // Prefix line uses the prefix table's range and shows the value without any
                    // enhancement bonus.
                    float minVal = prefixData.StatRange[0];
                    float maxVal = prefixData.StatRange[1];

                    if (suffixData != null)
                    {
                        if (minVal % 1 == 0 && maxVal % 1 == 0)
                        {
                            _txtOptionList[i].text = string.Format(descStr + " <color=silver>[{2} ~ {3}]</color>",
                                (bKOR ? suffixData.ItemTarget : suffixData.ItemTargetEng), (_item._optionList[i]._value), (int)minVal, (int)maxVal);
                        }
                        else
                        {
                            _txtOptionList[i].text = string.Format(descStr + " <color=silver>[{2} ~ {3}]</color>",
                                (bKOR ? suffixData.ItemTarget : suffixData.ItemTargetEng), (_item._optionList[i]._value).ToString("#0.##"), minVal, maxVal);
                        }
                    }
                    else
                    {
                        if (minVal % 1 == 0 && maxVal % 1 == 0)
                        {
                            _txtOptionList[i].text = string.Format(descStr + " <color=silver>[{1} ~ {2}]</color>", _item._optionList[i]._value, (int)minVal, (int)maxVal);
                        }
                        else
                        {
                            _txtOptionList[i].text = string.Format(descStr + " <color=silver>[{1} ~ {2}]</color>", (_item._optionList[i]._value).ToString("#0.##"), minVal, maxVal);
                        }
                    }
                }
                else if (i > 1 && optionData != null)
                {
                    float minVal = optionData.StatRange[0];
                    float maxVal = optionData.StatRange[1];
                    // Target form is chosen by the option row's SuffixIndex; SetOption stores that
                    // same index as the option's suffix, so suffixData matches it.
                    if (optionData.SuffixIndex != -1)
                    {
                        if (minVal % 1 == 0 && maxVal % 1 == 0)
                        {
                            _txtOptionList[i].text = string.Format(descStr + " <color=silver>[{2} ~ {3}]</color>",
                                (bKOR ? suffixData.ItemTarget : suffixData.ItemTargetEng), (_item._optionList[i]._value), (int)minVal, (int)maxVal);
                        }
                        else
                        {
                            _txtOptionList[i].text = string.Format(descStr + " <color=silver>[{2} ~ {3}]</color>",
                                (bKOR ? suffixData.ItemTarget : suffixData.ItemTargetEng), (_item._optionList[i]._value).ToString("#0.##"), minVal, maxVal);
                        }
                    }
                    else
                    {
                        if (minVal % 1 == 0 && maxVal % 1 == 0)
                        {
                            _txtOptionList[i].text = string.Format(descStr + " <color=silver>[{1} ~ {2}]</color>", _item._optionList[i]._value, (int)minVal, (int)maxVal);
                        }
                        else
                        {
                            _txtOptionList[i].text = string.Format(descStr + " <color=silver>[{1} ~ {2}]</color>", (_item._optionList[i]._value).ToString("#0.##"), minVal, maxVal);
                        }
                    }



                }

            }
        }
        else if (_typeIdx == 1) // Gem Case.
        {
            // 되고싶은 옵션 초기화.
            for (int a = 0; a < _txtGemOptionList.Length; a++)
            {
                _txtGemOptionList[a].text = string.Empty;
            }
            GameDataEditor.GDEGemData gemData = DBLoader.GetGemData(_item._iNo);
            if (Util.GetSystemLanguage() != "KOR")
                _needTowerGem.text = gemData.DescENG;
            else
                _needTowerGem.text = gemData.DescKOR;

            // One line per gem suffix: ability text formatted with the suffix target and the
            // matching StatRange entry, so StatRange and _txtGemOptionList need at least as many
            // entries as SuffixIndex.
            for (int i = 0; i < gemData.SuffixIndex.Count; i++)
            {
                // Gem tier goes into the rating text; each pass writes the same value.
                _txtRating.text = gemData.Tier.ToString();
                GameDataEditor.GDESuffixData suffixData = DBLoader.GetSuffixData(gemData.SuffixIndex[i]);
                GameDataEditor.GDEAbiltiesData abilData = DBLoader.GetAbilData(gemData.AbilitiesIndex);

                bool bKOR = true;
                if (Util.GetSystemLanguage() != "KOR")
                {
                    bKOR = false;
                }
                _txtGemOptionList[i].text = "+" + string.Format(bKOR ? abilData.Abilties : abilData.AbiltiesENG, bKOR ? suffixData.ItemTarget : suffixData.ItemTargetEng, gemData.StatRange[i].ToString("#0.##"));
            }
        }
    }

    /// <summary>
    /// Enhances _item once. It returns at once when the chance is 0 or either result effect is
    /// still playing, so repeated taps can't stack attempts. Both currencies must cover NeedPrice ×
    /// (_upgradeCnt + 1), and the cost is taken before the roll, so a failed attempt still pays.
    /// </summary>
    public void OnClickEnhance()
    {
        // Result. Upgrade Success or Fail

        // 파티클 재생중 강화 불가능.
        if (_upgradePercent == 0 || _particle[1]._particle.isPlaying || _particle[0]._particle.isPlaying)
            return;

        if ((DBLoader.GetEquipmentData(_item._iNo).NeedPrice * (_item._upgradeCnt + 1)) <= UserData._myWood &&
            (DBLoader.GetEquipmentData(_item._iNo).NeedPrice * (_item._upgradeCnt + 1)) <= UserData._myJewel)
        {
            // 보석 + 나무.
            GameSceneClass._gUiCurrency.UpdateJewel(-(DBLoader.GetEquipmentData(_item._iNo).NeedPrice * (_item._upgradeCnt + 1)), true);
            GameSceneClass._gUiCurrency.UpdateWood(-(DBLoader.GetEquipmentData(_item._iNo).NeedPrice * (_item._upgradeCnt + 1)), true);

            // Range(0, 101) returns 0 to 100; the attempt succeeds when the chance exceeds the
            // roll, so a chance of 70 wins on rolls 0 to 69.
            int rand = UnityEngine.Random.Range(0, 101);
            if (_upgradePercent > rand) // 강화 확율. 
            {
                // 강화 횟수 증가.
                _item._upgradeCnt++;
                // 강화 된 장비 설정 갱신.
                ShowItemPopup(_item);
                // 셀 아이템 갱신. 파라미터에 Equip 정보가 없을경우 갱신 불가능.
                if (_cell != null)
                {
                    _cell.SetItem(_item);
                }

                // 장비 윈도우 목록 갱신.
                GameSceneClass._gUIItemBoard._uiEquipment.UpdateEquipment();
                MGSound._instance.playEff("00_gt_sfx_item_smelt_success");
                GameSceneClass._gUiRoot.ShowSimpleAlert(Global.getText("UI_Item_21"));

                // Hides the other effect so only the result just rolled is shown.
                _particle[0].gameObject.SetActive(false);
                _particle[1].gameObject.SetActive(true);
                _particle[1].playPtcl();
            }
            else
            {
                // Show Fail .
                MGSound._instance.playEff("00_gt_sfx_item_smelt_fail");
                GameSceneClass._gUiRoot.ShowSimpleAlert(Global.getText("UI_Item_22"));

                _particle[1].gameObject.SetActive(false);
                _particle[0].gameObject.SetActive(true);
                _particle[0].playPtcl();
            }
        }
        else
        {
            GameSceneClass._gUiRoot.ShowSimpleAlert(Global.getText("UI_Item_35"));
        }
    }

    /// <summary>
    /// Closes this popup before removing. Items with _rating 0 are removed at once through the item
    /// board's callback; others go to the remove popup, which calls the same callback when
    /// confirmed. Ignored while identifying.
    /// </summary>
    public void OnClickRemoveItem()
    {
        if (_tweening) return;
        OnClose();
        MGSound._instance.playEff("fx_click_02");
        if (_item._rating == 0)
        {
            GameSceneClass._gUIItemBoard.CallBackRemoveItem(_item);
        }
        else
        {
            GameSceneClass._gUIItemRemovePopup.Init(_item,GameSceneClass._gUIItemBoard.CallBackRemoveItem);
        }
    }

    public void OnClickUnknown()
    {
        if (_tweening) return;
        // Funds are checked here only to start the animation; IdentifyComplete checks them again
        // and does the charging.
        if ((DBLoader.itemEtcDts[0].IdentityPrice * DBLoader.GetEquipmentData(_item._iNo).Tier) <= UserData._myWood &&
            (DBLoader.itemEtcDts[0].IdentityPrice * DBLoader.GetEquipmentData(_item._iNo).Tier) <= UserData._myJewel)
        {
            OnIdentifySlider();
        }
        else
        {
            GameSceneClass._gUiRoot.ShowSimpleAlert(Global.getText("UI_Item_35"));
        }
    }

    /// <summary>
    /// Finishes identification after the sequence. It clears _tweening, charges IdentityPrice ×
    /// Tier of both currencies, marks the item known, rolls its options and redraws it as
    /// identified equipment. If funds dropped during the animation, an alert shows and the item
    /// stays unknown.
    /// </summary>
    public void IdentifyComplete()
    {
        _tweening = false;

        int need = (DBLoader.itemEtcDts[0].IdentityPrice * DBLoader.GetEquipmentData(_item._iNo).Tier);
        if (need <= UserData._myWood && need <= UserData._myJewel)
        {
            GameSceneClass._gUiCurrency.UpdateJewel(-need, true);
            GameSceneClass._gUiCurrency.UpdateWood(-need, true);
            // Stat Random Add.
            _item._unknown = false;
            // Runs before ShowItemPopup so the new options are drawn; with _unknown already false,
            // ShowItemPopup takes the equipment branch.
            SetOption(_item, false);
            ShowItemPopup(_item);
            UIActScale(UIPopup.eUIAct.ScaleIn);
            if (_cell != null)
            {
                _cell.SetItem(_item);
            }
        }
        else
        {
            GameSceneClass._gUiRoot.ShowSimpleAlert(Global.getText("UI_Item_35"));
        }
    }

    /// <summary>
    /// Rolls random options and appends them to item._optionList without clearing it. The count is
    /// the OptionCount entry at the item rating's position in RankRange (position 0 if the rating
    /// isn't listed) plus one for the base stat, e.g. OptionCount 2 gives a stat, a prefix and one
    /// table option. With tutorial set, the base stat's suffix is fixed rather than random.
    /// </summary>
    public void SetOption(Item item, bool tutorial = false)
    {
        GameDataEditor.GDEEquipmentData data = DBLoader.GetEquipmentData(item._iNo);
        if (data != null)
        {
            int rankIdx = 0;
            if (data.RankRange.Contains(item._rating))
            {
                rankIdx = data.RankRange.IndexOf(item._rating);
            }

            int count = data.OptionCount[rankIdx] + 1;
            for (int i = 0; i < count; i++)
            {
                int abilIndex = 0;
                int suffixIndex = 0;
                int etcIndex = 0;
                float resultRan = 0.0f;
                float iMin = 0.0f;
                float iMax = 0.0f;
                int counter = 0;
                sItemOption option;
                option = new sItemOption();

                // First option is always Stat Option, and is Always "Fixed(Data GDS)" / Value ranger is there.   
                if (i == 0)
                {
                    iMin = Util.GetItemEqStatRange(item)[0];
                    iMax = Util.GetItemEqStatRange(item)[1];

                    // Base stat target is picked uniformly from the equipment's SuffixIdxList.
                    suffixIndex = data.SuffixIdxList[UnityEngine.Random.Range(0, data.SuffixIdxList.Count)];
                    // -->  튜토리얼 체크
                    if (tutorial)
                    {
                        suffixIndex = 205;
                    }
                    abilIndex = data.AbiltiesIndex;
                }
                else if (i == 1)
                {
                    // Second option is always Prefix Option , and count ranger is only normal equipment. Not a gem.

                    GameDataEditor.GDEPrefixData prefixData = null;
                    while (true)
                    {
                        // Random prefix id from 101 to 135, rerolled until its RequireRank
                        // includes the item's rating and its ability has a description; after more
                        // than a hundred rerolls it gives up and keeps the last pick.
                        prefixData = DBLoader.GetPrefixData(UnityEngine.Random.Range(101, 136));
                        GameDataEditor.GDEAbiltiesData abData = DBLoader.GetAbilData(prefixData.AbilitiesIndex);
                        if (counter > 100)
                        {
                            print("100 프리픽스");
                            break;
                        }

                        if (prefixData.RequireRank.Contains(item._rating) && abData != null && abData.Desc != null)
                        {
                            break;
                        }
                        counter++;
                    }

                    abilIndex = prefixData.AbilitiesIndex;
                    suffixIndex = prefixData.SuffixTargetIndex;
                    etcIndex = prefixData.Index;
                    iMin = prefixData.StatRange[0];
                    iMax = prefixData.StatRange[1];
                }
                else
                {
                    // Third option is mean Suffix.
                    GameDataEditor.GDEOptionsData optionData = null;
                    while (true)
                    {
                        // Same retry scheme over option ids 301 to 336.
                        optionData = DBLoader.GetOptionData(UnityEngine.Random.Range(301, 337));
                        GameDataEditor.GDEAbiltiesData abData = DBLoader.GetAbilData(optionData.AbilitiesIndex);
                        if (counter > 100)
                        {
                            print("100 옵션");
                            break;
                        }

                        if (optionData.RequireRank.Contains(item._rating) && abData != null && abData.Desc != null)
                        {
                            break;
                        }
                        counter++;
                    }
                    abilIndex = optionData.AbilitiesIndex;
                    suffixIndex = optionData.SuffixIndex;
                    etcIndex = optionData.Index;
                    iMin = optionData.StatRange[0];
                    iMax = optionData.StatRange[1];
                }

                // Set Value.
                if (iMin % 1 == 0 && iMax % 1 == 0)
                {
                    // Whole bounds use the int overload with max + 1 so both ends can come up,
                    // e.g. 5 to 10 gives 5 through 10; otherwise the value is a float between the
                    // bounds.
                    resultRan = UnityEngine.Random.Range((int)iMin, (int)iMax + 1);
                }
                else
                {
                    resultRan = UnityEngine.Random.Range(iMin, iMax);
                }

                if(abilIndex == 25)
                {
                    // Range(1, 3) yields 1 or 2, so ability 25 always gets 3 or 2.5 with equal
                    // odds, replacing the roll above.
                    int rand = UnityEngine.Random.Range(1, 3);
                    resultRan = (rand == 1 ? 3f : 2.5f);
                }          

                option.SetOption(abilIndex, suffixIndex, etcIndex, resultRan);
                item._optionList.Add(option);
            }
        }
    }
}
