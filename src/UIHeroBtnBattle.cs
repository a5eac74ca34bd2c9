using UnityEngine;
using UnityEngine.UI;

// 전투 화면의 영웅 버튼 : UIRootGame이 덱 영웅 종류를 적어 둔다.
// 영웅을 지금 소환할 수 있으면 On 얼굴, 아니면 Off 얼굴 (HeroUIData._faceSpr 0 : On, 1 : Off)
public class UIHeroBtnBattle : MonoBehaviour
{
    public ePrefabs _myKind;

    Image _faceImg;

    void Start()
    {
        _faceImg = transform.Find("Frame/Hero").GetComponent<Image>();
    }

    void Update()
    {
        bool bReady = GameSceneClass._gMGGame._gHeroManager.ablePushHero(_myKind, eTeam.Team1);
        _faceImg.sprite = UserData._myHeroUiData[_myKind]._faceSpr[bReady ? 0 : 1];
    }
}
