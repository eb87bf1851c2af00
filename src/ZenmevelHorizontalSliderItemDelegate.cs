/// <summary>
/// Turns a slider item of the generic type into its display string.
/// </summary>
public delegate string ZenmevelHorizontalSliderItemDelegate<ItemType>( ItemType Item );
