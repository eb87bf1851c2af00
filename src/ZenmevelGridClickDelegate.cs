/// <summary>
/// Callback that receives the row and column index of a grid click.
/// </summary>
public delegate void ZenmevelGridClickDelegate( int RowIndex, int ColumnIndex );
