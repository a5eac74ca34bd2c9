/*
 * Star rating prompt. Each of the five star buttons calls SetStarColor with its count, which
 * highlights that many stars and remembers the choice. The OK button acts on that count and then
 * hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIPopupRateUs : UIPopup
{
    public GameObject[] _starIconBtns;
    public Button _rateUsOkBtn;
    public Image[] starImgs;
    private int clickedStarNum;

    public override void Awake()
    {
        if (_starIconBtns != null)
        {
            // Five buttons are wired by index, so _starIconBtns needs at least five entries
            // whenever it is not null.
            _starIconBtns[0].GetComponent<Button>().onClick.AddListener(OnClickStar1);
            _starIconBtns[1].GetComponent<Button>().onClick.AddListener(OnClickStar2);
            _starIconBtns[2].GetComponent<Button>().onClick.AddListener(OnClickStar3);
            _starIconBtns[3].GetComponent<Button>().onClick.AddListener(OnClickStar4);
            _starIconBtns[4].GetComponent<Button>().onClick.AddListener(OnClickStar5);
        }

        if (_rateUsOkBtn != null)
        {
            _rateUsOkBtn.onClick.AddListener(OnClickRateUs);
        }
        // Preselects five stars once, so a rating picked earlier stays through later enables.
        SetStarColor(5);
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    #region Event Handler
    private void OnClickStar1()
    {
        SetStarColor(1);
    }

    private void OnClickStar2()
    {
        SetStarColor(2);
    }

    private void OnClickStar3()
    {
        SetStarColor(3);
    }

    private void OnClickStar4()
    {
        SetStarColor(4);
    }

    private void OnClickStar5()
    {
        SetStarColor(5);
    }

    private void OnClickRateUs()
    {
        // Four or five stars open the store page; one to three stars send the mail event, so three
        // stars go to Util.SendMailEvent(true).
        if(clickedStarNum > 3)
        {
            Application.OpenURL("https://store.example/rate");
        }
        else
        {
            Debug.LogWarning("###### SendMailEvent");
            Util.SendMailEvent(true);
        }
        Debug.LogWarning("###### clickedStarNum : " + clickedStarNum);
        gameObject.SetActive(false);
    }
    #endregion

    private void SetStarColor(int num)
    {
        // All stars are reset to white first, then the first num get the highlight colour, so
        // starImgs needs at least num entries (five, from Awake).
        for(int i = 0; i < starImgs.Length; i++)
        {
            starImgs[i].color = Color.white;
        }

        for (int i = 0; i < num; i++)
        {
            starImgs[i].color = Environments._colorLightYellow;
        }

        clickedStarNum = num;
    }
}
