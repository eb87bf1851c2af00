/// <summary>
/// None comes first and is the default value.
/// </summary>
public enum ButtonPanel
{
    None,

    /// <summary>
    /// Renders normally in the middle of the screen
    /// </summary>
    Center,

    /// <summary>
    /// Renders at the top, move over a bit
    /// </summary>
    Top,

    /// <summary>
    /// Renders at the bottom, move over a bit
    /// </summary>
    Bottom
}
