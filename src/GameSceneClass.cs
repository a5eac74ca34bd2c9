/*
 * Holds static references to the game's managers, UI roots and popups, camera, collider manager,
 * AI, network manager and screen size. Any code can reach these through the class name without
 * searching the scene. The class assigns none of them, so each reference reads as null until other
 * code sets it. Being static, the values outlive a scene load and stay until overwritten.
 */
using UnityEngine;
using NiobiumStudios;

public class GameSceneClass
{
    public static MGGame _gMGGame;
    public static MGPool _gMGPool;
    public static UIhowCurrencys.UIShowCurrency _gUiCurrency;
    public static UIRoot _gUiRoot;
    public static UIRootLobby _gLobbyUiRoot;
    public static UIRootTown _gTownUiRoot;
    public static UIRootTownSub _gTownSubUi;
    public static UILevelUp _gLevelUpBtn;
    public static UIRewardPopup _gUIRewardPopup;
    public static UIServerNotiPopup _gUIServerNotiPopup;
    public static UIShopPackagePopup _gUIShopPackagePopup;
    public static UIPostPopup _gUIPostPopup;
    public static UIItemBoard _gUIItemBoard;
    public static UIItemInfoPopup _gUIItemInfoPopup;
    public static UIGetItemPopup _gUIGetItemPopup;
    public static UIItemRemovePopup _gUIItemRemovePopup;
    public static UIKeyPopup _gUIKeyPopup;
    public static UIItemBoxBoard _gUIItemBoxBoard;
    public static UIItemTutorial _gUIItemTutorial;
    public static UIBoxStoragePopup _gUIBoxStoragePopup;
    public static UIBuildTower _gUIBuildTower;
    
    
    public static UIRootGames.UIRootGame _gGameUiRoot;
    public static UIRootTopBars.UIRootTopBar _gTopBarUiRoot;
    
    
    public static TimedRewards _gTimeRewards;

    public static Transform _gMainCamTs;
    public static Camera _mainCam;
    public static MGUCCollider2D _gColManager;
    public static MGAi _gMGAi;
    public static IRVManager _gIRVManager;
    
    public static MGNetwork _gNetworkManager;
    
    /// <summary>
    /// As a value type this starts as a zero vector rather than null, so an unset size reads as
    /// zero width and height.
    /// </summary>
    public static Vector2 _screenSize;


    
    
}
