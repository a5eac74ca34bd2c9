/*
 * Each slot button reports its _slotNo to the town UI when clicked; _bldg starts out cleared.
 */
using UnityEngine;
using UnityEngine.UI;
public class UITownSlot : MonoBehaviour
{
    public int _slotNo;
    public Bldg _bldg;
    Button _btnSlot;
    void Awake()
    {
        _btnSlot = GetComponent<Button>();
        _btnSlot.onClick.AddListener(OnClickSlot);
        _bldg = null;
    }

    void OnClickSlot()
    {
        GameSceneClass._gTownUiRoot.OnClickSlot(_slotNo);
    }
}
