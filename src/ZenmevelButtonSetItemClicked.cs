/// <summary>
/// Called with the clicked item of a button set; IsDoubleClick is true for the second click of a
/// double click.
/// </summary>
public delegate void ZenmevelButtonSetItemClicked<ItemType>( ItemType Item, bool IsDoubleClick );
