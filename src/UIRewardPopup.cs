using UnityEngine.UI;

/// <summary>
/// Popup showing the gold, wood and jewels just paid, with a title and description.
/// </summary>
public class UIRewardPopup : UIPopup
{
    public Text _txtTitle;
    public Text _txtDesc;
    public Text _txtGold;
    public Text _txtWood;
    public Text _txtJewel;

    public override void Awake()
    {
        base.Awake();
        GameSceneClass._gUIRewardPopup = this;
    }

    public void Init(int gold, int wood, int jewel, string title, string desc)
    {
        gameObject.SetActive(true);
        _txtTitle.text = title;
        _txtDesc.text = desc;
        _txtGold.text = Util.GetThousandCommaText(gold);
        _txtWood.text = Util.GetThousandCommaText(wood);
        _txtJewel.text = Util.GetThousandCommaText(jewel);
    }
}
