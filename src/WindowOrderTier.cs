/// <summary>
/// Draw tier of a window; Top windows are drawn over Bottom ones. The values index per-tier tables.
/// </summary>
public enum WindowOrderTier
{
    Bottom,
    Top,
}
