// Stat changes from buffs and debuffs, added to the data values.
public struct sDeltaStat
{
    public float _deltaMoveSpeed;
}
