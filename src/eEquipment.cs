/*
 * Enumerates equipment categories; None is -1 and no member has value 1.
 */
using UnityEngine;

public enum eEquipment
{
    None = -1,
    Weapon = 0,
    Armory = 2,
    Accessories = 3,
    Gem = 4,
}
