/// <summary>
/// Called for the item of a button set that is under the mouse.
/// </summary>
public delegate void ZenmevelButtonSetItemMouseoverDelegate<ItemType>( ItemType Item );
