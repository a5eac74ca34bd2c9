using UnityEngine;

/// <summary>
/// Base of the lobby boards; the lobby refreshes the open board's texts through RefreshTextColor.
/// </summary>
public class UIBoard : MonoBehaviour
{
	public virtual void RefreshTextColor()
	{
	}
}
