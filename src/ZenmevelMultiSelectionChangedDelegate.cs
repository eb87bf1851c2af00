/*
 * Callback that receives the new multi-selection as an IEnumerable of items.
 */
using System.Collections.Generic;

public delegate void ZenmevelMultiSelectionChangedDelegate<ItemType>( IEnumerable<ItemType> NewSelection );
