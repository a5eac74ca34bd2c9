using UnityEngine;

// 전투 화면의 영웅 버튼 : UIRootGame이 덱 영웅 종류를 적어 둔다
public class UIHeroBtnBattle : MonoBehaviour
{
    public ePrefabs _myKind;
}
