using UnityEngine;
using DG.Tweening;

/// <summary>
/// Base of the popups: opens with a scale-in, and OnClose runs OnCloseFunc then hides the popup.
/// </summary>
public class UIPopup : MonoBehaviour
{
	public enum eUIAct { ScaleIn }

	public virtual void Awake()
	{
	}

	public virtual void OnEnable()
	{
		UIActScale(eUIAct.ScaleIn);
	}

	public void UIActScale(eUIAct act)
	{
		transform.localScale = Vector3.one * 0.8f;
		transform.DOScale(Vector3.one, 0.15f);
	}

	public virtual void OnCloseFunc()
	{
	}

	public virtual void OnClose()
	{
		OnCloseFunc();
		gameObject.SetActive(false);
	}
}
