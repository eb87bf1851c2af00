/// <summary>
/// Fog-of-war settings numbered by declaration order; None is 0, the default value.
/// </summary>
public enum FogOfWarType
{    
    None,
    PlanetOwnershipAlwaysVisible,
    Full,

    Extra
}
