/*
 * Shows a hero's summon cost on its button. Start reads the object's name as an ePrefabs value,
 * looks up that hero's growth data, and writes its SummonCost, or 0 when none is found.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIHeroBtnEx : MonoBehaviour {
    public GameObject _wpObj;
    public Text _wpCostText;
    public Image _wpIcon;

    private void Awake() {

    }

    void Start() {
        string heroName = gameObject.name;

        float wpCost = 0;
        // Enum.Parse throws if the object's name is not an ePrefabs member name.
        if(Global._charGrowthDtDic.TryGetValue((ePrefabs)Enum.Parse(typeof(ePrefabs), heroName), out GameDataEditor.GDECharacterGrowthData growthData)) {
            wpCost = growthData.SummonCost;
        }

        _wpCostText.text = wpCost.ToString();

        // Costs above 9 centre the icon at x 0, and smaller costs move it to x 14.
        if(wpCost > 9) {
            _wpIcon.transform.localPosition = new Vector3(0f, -38, 0f);
        } else {
            _wpIcon.transform.localPosition = new Vector3(14f, -38, 0f);
        }
    }

    void OnEnable() {
        
    }

    void OnDisable() {

    }

    // Update is called once per frame
    void Update() {

    }
}
