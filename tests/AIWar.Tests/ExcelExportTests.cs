/*
 * Builds a two-row table in memory, exports it through ExcelExport to a temporary .xls file, then
 * checks the file twice: its opening bytes, and, read back with NPOI's HSSF reader, the sheet
 * name, row count and each cell's text. The finally block deletes the file whether or not an
 * assertion fails.
 */
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

public class ExcelExportTests
{
    [Fact]
    public void ExportWritesASpreadsheetHoldingTheCellsText()
    {
        // A random file name keeps repeated or parallel runs from writing to the same file.
        string fileName = Path.Combine( Path.GetTempPath(), "ExcelExportTests-" + Path.GetRandomFileName() + ".xls" );
        ExcelDataTable table = new ExcelDataTable();
        table.TableName = "Relative Ship Strengths";
        ExcelDataRow header = table.AddRow();
        header.AddCell( "Ship", "Header" );
        header.AddCell( "Strength", "Header" );
        ExcelDataRow row = table.AddRow();
        row.AddCell( "Fighter", string.Empty );
        // The number goes in as text, and the test expects it back as string cell text.
        row.AddCell( "1.5", string.Empty );
        try
        {
            ExcelExport.ExportExcel( fileName, table );

            // An .xls file is a compound document, which opens with these eight bytes.
            byte[] start = new byte[8];
            using ( FileStream stream = File.OpenRead( fileName ) )
                stream.Read( start, 0, 8 );
            Assert.Equal( new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }, start );

            // A second stream is opened because the first has already been read past its start.
            using ( FileStream stream = File.OpenRead( fileName ) )
            {
                ISheet sheet = new HSSFWorkbook( stream ).GetSheetAt( 0 );
                Assert.Equal( "Relative Ship Strengths", sheet.SheetName );
                // LastRowNum counts from zero, so 1 means the header row plus one data row.
                Assert.Equal( 1, sheet.LastRowNum );
                Assert.Equal( "Ship", sheet.GetRow( 0 ).GetCell( 0 ).StringCellValue );
                Assert.Equal( "Strength", sheet.GetRow( 0 ).GetCell( 1 ).StringCellValue );
                Assert.Equal( "Fighter", sheet.GetRow( 1 ).GetCell( 0 ).StringCellValue );
                Assert.Equal( "1.5", sheet.GetRow( 1 ).GetCell( 1 ).StringCellValue );
            }
        }
        finally
        {
            File.Delete( fileName );
        }
    }
}
