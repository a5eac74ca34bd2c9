// Named by the using line of UIPopupAds.
namespace TitanTower.Reward
{
}
