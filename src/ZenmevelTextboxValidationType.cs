/// <summary>
/// Textbox validation modes; NONE is 0 and so the default value.
/// </summary>
public enum ZenmevelTextboxValidationType
{
    NONE,
    INTEGER
}
