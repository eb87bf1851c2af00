/// <summary>
/// How one texture layer is combined into the texture under it.
/// </summary>
public enum TextureLayerType
{
    CopyOver,
    Diffuse,
    Lerp,
    DiffuseLerp,
}
