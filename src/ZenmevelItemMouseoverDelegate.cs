/// <summary>
/// Generic callback that receives the item the mouse is over.
/// </summary>
public delegate void ZenmevelItemMouseoverDelegate<ItemType>( ItemType Item );
