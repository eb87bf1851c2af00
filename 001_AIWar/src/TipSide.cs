namespace AIWar
{
    /// <summary>
    /// Side of its control on which the tip window opens.
    /// </summary>
    public enum TipSide : int
    {
        Top,
        Bottom,
        Left,
        Right,
    }
}
