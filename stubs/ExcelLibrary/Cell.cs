// Stand-in for ExcelLibrary, written for this project: the members the game calls, saving through the NPOI package.

namespace ExcelLibrary.SpreadSheet
{
	/// <summary>
	/// A cell holding text.
	/// </summary>
	public class Cell
	{
		public string Value;

		public Cell(string Value)
		{
			this.Value = Value;
		}
	}
}
