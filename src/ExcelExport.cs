/*
 * Builds an in-memory table of rows of text cells and writes it as a single-worksheet spreadsheet
 * file with ExcelLibrary. ExcelDataTable.AddRow and ExcelDataRow.AddCell return the new row or
 * cell for the caller to fill. ExportExcel copies each cell's Text into the sheet by row and
 * column position.
 */
using System.Collections.Generic;

using ExcelLibrary.SpreadSheet;

public class ExcelExport
{
    public ExcelExport()
	{
	}
    public static void ExportExcel(string FileName, ExcelDataTable Table)
    {
        // An empty table writes nothing and leaves any existing file in place; otherwise the old
        // file is deleted before saving.
        if (Table.Rows.Count == 0)
            return;
        if (System.IO.File.Exists(FileName))
            System.IO.File.Delete(FileName);


        Workbook workbook = new Workbook();
        Worksheet worksheet = new Worksheet(Table.TableName);

        // The indexes are ushort, so in the default unchecked context a 65536th row or column
        // wraps back to index 0.
        ushort RowIndex = 0;
        ushort ColumnIndex = 0;


        foreach (ExcelDataRow CurRow in Table.Rows)
        {
            ColumnIndex = 0;
            foreach (ExcelDataCell CurCell in CurRow.Cells)
            {
                // Only Text is written. Each row starts again at column 0, so rows may have
                // different lengths.
                worksheet.Cells[RowIndex, ColumnIndex] = new Cell(CurCell.Text);
                ColumnIndex++;
            }
            RowIndex++;
        }

        // Add worksheet
        workbook.Worksheets.Add(worksheet);

        workbook.Save(FileName);
    }
}


public class ExcelDataTable
{
    public string TableName;
    public List<ExcelDataRow> Rows = new List<ExcelDataRow>();

    public ExcelDataTable()
    {

    }

    public ExcelDataRow AddRow()
    {
        ExcelDataRow NewRow = new ExcelDataRow();
        Rows.Add(NewRow);
        return NewRow;
    }
}


public class ExcelDataRow
{
    public List<ExcelDataCell> Cells = new List<ExcelDataCell>();
    public ExcelDataRow()
    {

    }
    public ExcelDataCell AddCell(string Text, string Style)
    {
        ExcelDataCell NewCell = new ExcelDataCell(Text, Style);
        Cells.Add(NewCell);
        return NewCell;
    }
}

public class ExcelDataCell
{
    public string Text;
    public string Style;
    public ExcelDataCell(string Text, string Style)
    {
        this.Text = Text;
        this.Style = Style;
    }
}
