/// <summary>
/// Drawing origins: upper-left or center, in screen or game units.
/// </summary>
public enum DrawFrom
{
    UpperLeftScreen,
    CenterScreen,
    UpperLeftGameUnits,
    CenterGameUnits,
}
