/*
 * Equipment slots: None is minus one, All is zero, then numbered slots whose values jump from 12
 * to 17.
 */
#region

#endregion

public enum EquipPart
{
    None = -1,
    All = 0,

    Head = 1,
    Gloves = 2,
    Body = 3,
    Leg = 4,
    WaistBand = 5,
    Foot = 6,
    Weapon = 7,
    Necklace = 8,

    FashionHead = 9,
    FashionBody = 10,
    FashionFoot = 11,
    FashionWeapon = 12,

    JPendant = 17,
    JShoulderFlash = 18,
    JBracelet = 19,
    JArmBand = 20,
    JRing = 21,
    JBadge = 22,

}
