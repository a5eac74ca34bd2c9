/*
 * Shows badges for the auto-mana and game-speed boosts, with their remaining counts. OnEnable
 * hides all three badges, then refreshBuffInfo turns on each one whose count is positive or whose
 * infinite flag is 1. refreshBuffInfo itself never hides a badge, so a count that drops to zero
 * stays visible until the next enable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using DG.Tweening;

public class UIEtcBuffBar : MonoBehaviour
{
    StringBuilder _mySb;

    public GameObject _automanaObj;
    public GameObject _speed25Obj;
    public GameObject _speed3Obj;

    public Text _automanaCountText;
    public Text _speed25CountText;
    public Text _speed3CountText;


    void Awake()
    {
        _mySb = new StringBuilder();
    }

    void OnEnable()
    {
        _automanaObj.SetActive(false);
        _speed25Obj.SetActive(false);
        _speed3Obj.SetActive(false);
        refreshBuffInfo();
    }

    public void refreshBuffInfo()
    {
        if (UserData._autoManaCnt > 0 || UserData._autoManaInfinite == 1)
        {
            _automanaObj.SetActive(true);

            string autoCnt = UserData._autoManaCnt.ToString();
            // The infinite flag wins over the count: with _autoManaInfinite at 1 and a count of 5,
            // the text reads ∞.
            if (UserData._autoManaInfinite == 1)
            {
                autoCnt = "∞";
            }

            _automanaCountText.text = autoCnt;
        }

        // This badge has no infinite flag, so it shows only while _speed2Cnt is positive.
        if (UserData._speed2Cnt > 0)
        {
            _speed25Obj.SetActive(true);
            _speed25CountText.text = UserData._speed2Cnt.ToString();
        }

        if (UserData._speed3Cnt > 0 || UserData._speedInfinite == 1)
        {
            _speed3Obj.SetActive(true);
            string speed3Cnt = UserData._speed3Cnt.ToString();
            if (UserData._speedInfinite == 1)
            {
                speed3Cnt = "∞";
            }
            _speed3CountText.text = speed3Cnt;
        }
    }
}
