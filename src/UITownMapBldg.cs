using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A building standing on a town map slot, showing its level.
/// </summary>
public class UITownMapBldg : MonoBehaviour
{
    public Bldg _bldg;
    public Text _txtLevel;

    public void UpdateLevelText()
    {
        _txtLevel.text = string.Format("LV{0}", _bldg._upgradeCnt);
    }
}
