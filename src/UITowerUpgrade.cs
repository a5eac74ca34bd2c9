namespace TitanTower.Upgrade
{
}
