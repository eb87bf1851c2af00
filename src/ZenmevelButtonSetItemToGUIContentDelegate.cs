/// <summary>
/// Returns the content drawn for one item of a button set; without it the set draws the item's
/// ToString.
/// </summary>
public delegate ZenmevelGUIContent ZenmevelButtonSetItemToGUIContentDelegate<ItemType>( ItemType Item );
