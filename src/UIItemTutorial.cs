/*
 * Runs a five-step item tutorial panel that slides up, waits for a tap and slides away. Start
 * grants one item box on the first run. Controller then runs the Step method for _step, and MoveOn
 * raises the panel; one second later input is allowed and the hand pointer for _handStep is shown.
 * OnClickBtn performs the step's action on other UI, while OnClickPanel only advances. Both
 * increment _step, lower the panel and call Controller again, until step 5 destroys the object.
 * _step, _imgStep and _handStep advance separately, so the image and hand shown depend on how many
 * steps ran before.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIItemTutorial : MonoBehaviour
{
	/// <summary>
	/// Local Y of the panel when shown and when hidden; MoveOn and the click handlers tween between
	/// these two values.
	/// </summary>
	private float openPosY = 11f;

	private float hidePosY = -350f;

	public GameObject _pnGemDrag;

	public Image _mainBgImage;

	public Transform _mainTrm;

	public GameObject[] _imgList;

	public GameObject[] _btnList;

	public GameObject _panel;

	public Text _txtDesc;

	public Text _txtTitle;

	public int _step;

	public int _imgStep;

	public int _handStep;

	/// <summary>
	/// Set only after the show animation; the first accepted tap clears it, so taps during a tween
	/// do nothing.
	/// </summary>
	private bool _touch;

	private void Awake()
	{
		GameSceneClass._gUIItemTutorial = this;
	}

	private void Start()
	{
		// Saved step 0 means the tutorial has not run yet. One item of number 11 is appended with
		// an index equal to its list position, and the saved step is raised so this happens once.
		if (UserItemData._tutorialStep == 0)
		{
			Item item = new Item();
			item._iNo = 11;
			item._idx = UserItemData._myItemBoxList.Count;
			UserItemData._myItemBoxList.Add(item);
			UserItemData._tutorialStep++;
			UserItemData.SaveData();
		}
		Controller();
	}

	private void OnEnable()
	{
		// Keeps the tutorial drawn above its siblings.
		transform.SetAsLastSibling();
	}

	/// <summary>
	/// Gem drag mode hides the panel background and shows the drag panel; OffGemDrag reverses both.
	/// </summary>
	public void OnGemDrag()
	{
		_mainBgImage.enabled = false;
		_pnGemDrag.SetActive(true);
	}

	public void OffGemDrag()
	{
		_mainBgImage.enabled = true;
		_pnGemDrag.SetActive(false);
	}

	public void MoveOn()
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(_mainTrm.DOLocalMoveY(openPosY, 0.7f).SetEase(Ease.InBack));
		// Fires at 1 second, 0.3 seconds after the 0.7 second move ends. It shows the current hand
		// before advancing _handStep.
		sequence.InsertCallback(1f, delegate
		{
			_touch = true;
			HandActive();
			_handStep++;
		});
	}

	public void OnClickBtn()
	{
		if (_touch)
		{
			_touch = false;
			HandActive(false);
			// Step 0 turns on the lobby item toggle. Step 1 opens the first item box and switches
			// the item board to tab 1. Step 2 leaves gem drag mode. Step 3 starts the item board's
			// own tutorial.
			switch (_step)
			{
				case 0:
					GameSceneClass._gLobbyUiRoot.tglItem.isOn = true;
					transform.SetAsLastSibling();
					break;
				case 1:
					GameSceneClass._gUIItemBoxBoard._boxList[0]._btnOpen.onClick.Invoke();
					GameSceneClass._gUIItemBoard._tab[1].isOn = true;
					break;
				case 2:
					OffGemDrag();
					break;
				case 3:
					GameSceneClass._gUIItemBoard.Tutorial();
					transform.SetAsLastSibling();
					break;
			}
			_step++;
			_mainTrm.DOLocalMoveY(hidePosY, 0.7f).SetEase(Ease.InBack).OnComplete(delegate
			{
				Controller();
			});
		}
	}

	public void OnClickPanel()
	{
		if (_touch)
		{
			HandActive(false);
			_touch = false;
			_step++;
			_mainTrm.DOLocalMoveY(hidePosY, 0.7f).SetEase(Ease.InBack).OnComplete(delegate
			{
				Controller();
			});
		}
	}

	/// <summary>
	/// _step never becomes -1, so Step1 is not reached here; step 5 destroys the
	/// object.
	/// </summary>
	public void Controller()
	{
		switch (_step)
		{
			case 0:
				Step0();
				break;
			case -1:
				Step1();
				break;
			case 1:
				Step2();
				break;
			case 2:
				Step3();
				break;
			case 3:
				Step4();
				break;
			case 4:
				Step5();
				break;
			case 5:
				UnityEngine.Object.Destroy(gameObject);
				return;
		}
		MoveOn();
	}

	/// <summary>
	/// Shows only the image at _imgStep, or hides all of them when active is false.
	/// </summary>
	public void ImgActive(bool active = true)
	{
		for (int i = 0; i < _imgList.Length; i++)
		{
			if (active)
			{
				_imgList[i].SetActive(i == _imgStep);
			}
			else
			{
				_imgList[i].SetActive(false);
			}
		}
	}

	public void HandActive(bool active = true)
	{
		for (int i = 0; i < _btnList.Length; i++)
		{
			if (active)
			{
				// Only the pointer at _handStep is shown. Pointer 3 also gets an endless tween
				// that slides it 100 units right over 1.5 seconds after a 0.5 second delay,
				// restarting from its start on each loop.
				_btnList[i].SetActive(i == _handStep);
				if (i == 3 && i == _handStep)
				{
					float toX = _btnList[i].transform.localPosition.x;
					Sequence sequence = DOTween.Sequence();
					sequence.SetLoops(-1);
					sequence.Append(_btnList[i].transform.DOLocalMoveX(toX + 100f, 1.5f).SetDelay(0.5f));
				}
			}
			else
			{
				_btnList[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Step methods set the text key and layout. Text sits at x 100 and the title at x 66 when an
	/// image shows beside them; otherwise both sit at 0.
	/// </summary>
	public void Step0()
	{
		_txtDesc.text = Global.getText("UI_Item_Tutorial_0");
		ImgActive();
		_txtDesc.transform.localPosition = new Vector3(100f, _txtDesc.transform.localPosition.y);
		_txtTitle.transform.localPosition = new Vector3(66f, _txtTitle.transform.localPosition.y);
		// Image 0 is shown here; the increment makes Step2 show image 1, and Step3 then advances
		// to image 2.
		_imgStep++;
	}

	public void Step1()
	{
		Controller();
		_txtDesc.text = Global.getText("UI_Item_Tutorial_1");
		ImgActive(false);
		_txtDesc.transform.localPosition = new Vector3(0f, _txtDesc.transform.localPosition.y);
		_txtTitle.transform.localPosition = new Vector3(0f, _txtTitle.transform.localPosition.y);
		HandActive();
		_handStep++;
	}

	public void Step2()
	{
		_txtDesc.text = Global.getText("UI_Item_Tutorial_2");
		_txtDesc.transform.localPosition = new Vector3(100f, _txtDesc.transform.localPosition.y);
		_txtTitle.transform.localPosition = new Vector3(66f, _txtTitle.transform.localPosition.y);
		_handStep++;
		ImgActive();
	}

	public void Step3()
	{
		_txtDesc.text = Global.getText("UI_Item_Tutorial_3");
		_txtDesc.transform.localPosition = new Vector3(100f, _txtDesc.transform.localPosition.y);
		_txtTitle.transform.localPosition = new Vector3(66f, _txtTitle.transform.localPosition.y);
		_imgStep++;
		ImgActive();
		OnGemDrag();
	}

	/// <summary>
	/// Uses text key 5 while Step5 uses key 4, so the keys do not follow the method numbers.
	/// </summary>
	public void Step4()
	{
		_txtDesc.text = Global.getText("UI_Item_Tutorial_5");
		_txtDesc.transform.localPosition = new Vector3(0f, _txtDesc.transform.localPosition.y);
		_txtTitle.transform.localPosition = new Vector3(0f, _txtTitle.transform.localPosition.y);
		ImgActive(false);
	}

	public void Step5()
	{
		_txtDesc.text = Global.getText("UI_Item_Tutorial_4");
		_txtDesc.transform.localPosition = new Vector3(0f, _txtDesc.transform.localPosition.y);
		_txtTitle.transform.localPosition = new Vector3(0f, _txtTitle.transform.localPosition.y);
		ImgActive(false);
		HandActive(false);
		// The last step hides all images and pointers and turns on _panel.
		_panel.SetActive(true);
	}
}
