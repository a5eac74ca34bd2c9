using UnityEngine;

/// <summary>
/// 로비 영웅 그리드 (영웅 카드는 UIRootLobby가 만든다)
/// </summary>
public class UIBtnConHeroView : MonoBehaviour
{
}
