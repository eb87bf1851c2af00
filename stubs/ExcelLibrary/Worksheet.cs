// Stand-in for ExcelLibrary, written for this project: the members the game calls, saving through the NPOI package.

namespace ExcelLibrary.SpreadSheet
{
	public class Worksheet
	{
		public string Name;
		public CellCollection Cells = new CellCollection();

		public Worksheet(string Name)
		{
			this.Name = Name;
		}
	}
}
