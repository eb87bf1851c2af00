namespace AIWar
{
    /// <summary>
    /// A node's place in a laid out graph. X and Y are plain fields, so a local GraphPoint can be
    /// filled field by field before it is handed on.
    /// </summary>
    public struct GraphPoint
    {
        public int X;
        public int Y;
    }
}
