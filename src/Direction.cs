/// <summary>
/// None (the default) plus four straight and four diagonal directions.
/// </summary>
public enum Direction
{
    None,
    Up,
    Down,
    Left,
    Right,
    UpLeft,
    UpRight,
    DownLeft,
    DownRight
}
