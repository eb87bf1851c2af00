/// <summary>
/// Beam weapon levels; the value is the level number a unit type stores.
/// </summary>
public enum BeamWeaponLevel
{
    None,
    I,
    II,
    III,
    IV,
    V,
}
