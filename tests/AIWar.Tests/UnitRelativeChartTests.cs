using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

public class UnitRelativeChartTests
{
    /// <summary>
    /// `AIWar.exe runsim` starts without a UI and exports the unit relative chart. No unit stats
    /// table exists, so no unit type can fight: the export stays in this one process (no worker
    /// processes, no work files), writes a chart that holds only its header cell and an empty data
    /// file into the user's data folder, and the program ends by itself.
    /// </summary>
    [Fact]
    public void ARunsimStartWritesTheChartAndEnds()
    {
        string home = Path.Combine( Path.GetTempPath(), "UnitRelativeChartTests-" + Path.GetRandomFileName() );
        string dataFolder = Path.Combine( home, ".local/share/AIWar" );
        Directory.CreateDirectory( home );
        try
        {
            string errors;
            string output = TestWorld.RunProgram( "runsim", string.Empty, home, out errors );
            Assert.DoesNotContain( "Exception", output + errors );

            Assert.Empty( Directory.GetFiles( Path.Combine( dataFolder, "Data" ), "UnitRelativeTodo*" ) );
            Assert.Equal( string.Empty, File.ReadAllText( Path.Combine( dataFolder, "UnitRelative.dat" ) ) );
            using ( FileStream stream = File.OpenRead( Path.Combine( dataFolder, "Data/UnitRelativeChart.xls" ) ) )
            {
                ISheet sheet = new HSSFWorkbook( stream ).GetSheetAt( 0 );
                Assert.Equal( "Relative Ship Strengths " + Game.GameVersionString, sheet.SheetName );
                Assert.Equal( 0, sheet.LastRowNum );
                Assert.Equal( "Attacking --&gt;", sheet.GetRow( 0 ).GetCell( 0 ).StringCellValue );
                Assert.Equal( 1, sheet.GetRow( 0 ).LastCellNum );
            }
        }
        finally
        {
            Directory.Delete( home, true );
        }
    }
}
