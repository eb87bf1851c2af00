/// <summary>
/// Value pair of a center point and an integer radius that together describe a range.
/// </summary>
public struct RangeData
{
	public ZenmevelPoint Center;
	public int Radius;
}
