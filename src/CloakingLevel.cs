/// <summary>
/// Three cloaking levels ordered None, Partial, Full; None is the default.
/// </summary>
public enum CloakingLevel
{
    None,
    Partial,
    Full
}
