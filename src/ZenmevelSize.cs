/// <summary>
/// Width-and-height pair; Create sets both fields and returns the value with no checks.
/// </summary>
public struct ZenmevelSize
{
    public int Width;
    public int Height;

    public static ZenmevelSize Create(int Width, int Height)
    {
        ZenmevelSize ZenmevelSz;

        ZenmevelSz.Width = Width;
        ZenmevelSz.Height = Height;

        return ZenmevelSz;
    }
}
