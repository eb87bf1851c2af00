/// <summary>
/// Two units for drawing: ScreenUnits, which is 0 and the default, and GameUnits.
/// </summary>
public enum DrawIn
{
    ScreenUnits,
    GameUnits,
}
