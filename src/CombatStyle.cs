/// <summary>
/// Three combat styles; Normal is 0 and thus the default value.
/// </summary>
public enum CombatStyle
{
    Normal,
    FastAndDangerous,
    Blitz
}
