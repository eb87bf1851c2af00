/// <summary>
/// How a sprite sets up its texture coordinates.
/// </summary>
public enum UVUseType
{
    None,
    Basic,
    ExtendedTiled,
    ExtendedStretched,
}
