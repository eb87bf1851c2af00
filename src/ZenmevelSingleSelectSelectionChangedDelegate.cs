/// <summary>
/// Callback that receives the newly selected item of a single-select control.
/// </summary>
public delegate void ZenmevelSingleSelectSelectionChangedDelegate<ItemType>( ItemType NewSelection );
