/*
 * Displays one leaderboard row. MakeCell writes the rank, nickname, "WAVE n" and enhance level and
 * hides the arrow. SelectCell shows the arrow and tints all four texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRankCell : MonoBehaviour
{
    public Text _txtRank;
    public Text _txtNick;
    public Text _txtWave;
    public Text _txtEnhanceLv;
    public GameObject _goArrowIcon;

    public void MakeCell(int rank, string nick, int wave, int enhanceLv)
    {
        _txtRank.text = string.Format("{0}", rank);
        _txtNick.text = nick;
        _txtWave.text = string.Format("WAVE {0}", wave);
        _txtEnhanceLv.text = string.Format("{0}", enhanceLv);
        _goArrowIcon.SetActive(false);
    }

    public void SelectCell()
    {
        _goArrowIcon.SetActive(true);

        var texts = new Text[] { _txtRank, _txtNick, _txtWave, _txtEnhanceLv };

        for (int i = 0; i < 4; i++)
        {
            // The colour is (50, 225, 255) / 255 at full alpha.
            texts[i].color = new Color(50 / 255f, 225 / 255f, 1, 1);
        }
    }
}
