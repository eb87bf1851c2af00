/// <summary>
/// Unit cap scale choices from Low to High; the values index the scaled statistics tables.
/// </summary>
public enum UnitCapScaleType
{
    Low,
    Normal,
    High,
}
