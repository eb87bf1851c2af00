/// <summary>
/// Generic callback that receives the single-select item under the mouse.
/// </summary>
public delegate void ZenmevelSingleSelectItemMouseoverDelegate<ItemType>( ItemType Item );
