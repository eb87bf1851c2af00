/// <summary>
/// Callback that receives the slider's newly selected item.
/// </summary>
public delegate void ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType>( ItemType NewSelection );
