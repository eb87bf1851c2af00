/// <summary>
/// Which point of a piece of text sits at the given position.
/// </summary>
public enum AnchorLocation
{
    Center,
    Up,
    Down,
    Left,
    Right,
    UpLeft,
    UpRight,
    DownLeft,
    DownRight,
}
