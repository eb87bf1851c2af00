/// <summary>
/// Fog-of-war visibility modes; Normal is 0 and so the default value.
/// </summary>
public enum FoWVisibilityType
{
    Normal,

    WormholesOnly,

    WormholesAndResources
}
