/*
 * Shows the tower build cost, which is CostFirst of upgradeDts row 7, in both the wood and ore
 * labels each time the object is enabled. Each label turns red when the matching balance, _myWood
 * or _myJewel, is below that cost.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UIShowTowerCost : MonoBehaviour
{
    public Text _titleText;

    public Text _towerCostWoodText;
    public Text _towerCostOreText;

    private StringBuilder _mySb;

    void Awake()
    {
        _mySb = new StringBuilder();
    }

    void Start()
    {

    }
    void OnEnable()
    {
        refreshTowerCost();
    }
    public void refreshTowerCost()
    {
        // Skipped until the game exists. OnEnable is its only caller.
        if (GameSceneClass._gMGGame == null)
        {
            return;
        }
                // The builder is cleared and reused, and the same string feeds both labels.
                _mySb.Remove(0, _mySb.Length);
                _mySb.AppendFormat("{0}", DBLoader.upgradeDts[7].CostFirst);
                _towerCostWoodText.text = _mySb.ToString();
                _towerCostOreText.text = _mySb.ToString();
                // wood 가격 비교해서 색상을 변경한다
                if (UserData._myWood < DBLoader.upgradeDts[7].CostFirst)
                {
                    _towerCostWoodText.color = Color.red;
                }
                else
                {
                    _towerCostWoodText.color = Color.white;
                }

                // ore 가격 비교해서 색상을 변경한다
                if (UserData._myJewel < DBLoader.upgradeDts[7].CostFirst)
                {
                    _towerCostOreText.color = Color.red;
                }
                else
                {
                    _towerCostOreText.color = Color.white;
                }
    }
}
