/// <summary>
/// Generic conversion from an item to the string that represents it.
/// </summary>
public delegate string ZenmevelItemToStringDelegate<ItemType>( ItemType Item );
