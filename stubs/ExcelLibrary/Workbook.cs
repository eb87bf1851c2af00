// Stand-in for ExcelLibrary, written for this project: the members the game calls, saving through the NPOI package.
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace ExcelLibrary.SpreadSheet
{
	public class Workbook
	{
		public List<Worksheet> Worksheets = new List<Worksheet>();

		/// <summary>
		/// Writes an .xls file with one sheet per worksheet, each cell's text in its place. A sheet name
		/// that a spreadsheet program would refuse (more than 31 characters, or characters such as / or
		/// :) is made into one it takes.
		/// </summary>
		public void Save(string FileName)
		{
			HSSFWorkbook workbook = new HSSFWorkbook();

			foreach (Worksheet worksheet in Worksheets)
			{
				ISheet sheet = workbook.CreateSheet(WorkbookUtil.CreateSafeSheetName(worksheet.Name));

				foreach (KeyValuePair<int, SortedDictionary<int, Cell>> row in worksheet.Cells.Rows)
				{
					IRow sheetRow = sheet.CreateRow(row.Key);
					foreach (KeyValuePair<int, Cell> cell in row.Value)
						sheetRow.CreateCell(cell.Key).SetCellValue(cell.Value.Value);
				}
			}

			using (FileStream stream = File.Create(FileName))
				workbook.Write(stream);
		}
	}
}
