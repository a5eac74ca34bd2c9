/*
 * Shows "WAVE n" for the saved wave index and, once a game exists, drives a slider from the wave
 * manager's remaining wave time over its maximum every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UIShowWaveTimer : MonoBehaviour
{
    public Slider _wavSlider;
    public Text _waveNumText;

    private int _prevWavInt;
    private int _curWavInt;

    private StringBuilder _mySb;

    void Awake()
    {
        _mySb = new StringBuilder();
    }

    void OnEnable()
    {
        _mySb.Remove(0, _mySb.Length);
        _mySb.AppendFormat("WAVE {0}", UserData._myWaveData.idx);
        _waveNumText.text = _mySb.ToString();
        // The label is moved to local position (0, 2.8) each time the object is enabled.
        _waveNumText.transform.localPosition = new Vector2(0f, 2.8f);
    }

    void Update()
    {
        if (GameSceneClass._gMGGame == null)
        {
            return;
        }
        //Spawn Monster time
        _curWavInt = Mathf.FloorToInt(GameSceneClass._gMGGame._gWaveManager.remainWaveTime);

        // The label is rebuilt only when the floored remaining seconds change; for example, going
        // from 4.9 to 4.1 does nothing, and going to 3.9 rebuilds it.
        if (_prevWavInt != _curWavInt)
        {
            _mySb.Remove(0, _mySb.Length);
            _mySb.AppendFormat("{0}", _curWavInt);

            _mySb.Remove(0, _mySb.Length);
            _mySb.AppendFormat("WAVE {0}", UserData._myWaveData.idx);
            _waveNumText.text = _mySb.ToString();

            _prevWavInt = _curWavInt;
        }
        // The slider is filled by the fraction of time remaining; for example, 15 of 30 seconds
        // gives 0.5.
        _wavSlider.value = GameSceneClass._gMGGame._gWaveManager.remainWaveTime / GameSceneClass._gMGGame._gWaveManager.remainWaveMaxTime;
    }
}
