/// <summary>
/// Callback that receives the row and column index under the mouse.
/// </summary>
public delegate void ZenmevelGridMouseoverDelegate( int RowIndex, int ColumnIndex );
