/// <summary>
/// Three mouse buttons; Left is 0 and so the default value.
/// </summary>
public enum ClickType
{
    Left,
    Right,
    Middle
}
