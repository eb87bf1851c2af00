// Stand-in for ExcelLibrary, written for this project: the members the game calls, saving through the NPOI package.
using System.Collections.Generic;

namespace ExcelLibrary.SpreadSheet
{
	/// <summary>
	/// The cells of a worksheet by row and column, both counted from 0.
	/// </summary>
	public class CellCollection
	{
		internal SortedDictionary<int, SortedDictionary<int, Cell>> Rows = new SortedDictionary<int, SortedDictionary<int, Cell>>();

		public Cell this[int Row, int Column]
		{
			set
			{
				if (!Rows.ContainsKey(Row))
					Rows[Row] = new SortedDictionary<int, Cell>();
				Rows[Row][Column] = value;
			}
		}
	}
}
