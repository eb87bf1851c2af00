using System.Diagnostics;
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
        string folder = Path.GetDirectoryName( new System.Uri( typeof( UnitRelativeChartTests ).Assembly.CodeBase ).LocalPath );
        string home = Path.Combine( Path.GetTempPath(), "UnitRelativeChartTests-" + Path.GetRandomFileName() );
        string dataFolder = Path.Combine( home, ".local/share/AIWar" );
        Directory.CreateDirectory( home );
        ProcessStartInfo start = new ProcessStartInfo( "mono", "\"" + Path.Combine( folder, "AIWar.exe" ) + "\" runsim" );
        start.WorkingDirectory = folder;
        start.UseShellExecute = false;
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.RedirectStandardError = true;
        start.EnvironmentVariables["HOME"] = home;
        start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine( home, ".local/share" );
        try
        {
            using ( Process process = Process.Start( start ) )
            {
                System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
                System.Threading.Tasks.Task<string> errors = process.StandardError.ReadToEndAsync();
                // More frames than the loading and the export take; the program quits before.
                process.StandardInput.Write( "frames 1000\n" );
                process.StandardInput.Close();
                if ( !process.WaitForExit( 30000 ) )
                    process.Kill();
                Assert.True( process.HasExited, "the program did not end" );
                Assert.True( process.ExitCode == 0, "exit code " + process.ExitCode + "\n" + errors.Result );
                Assert.DoesNotContain( "Exception", output.Result + errors.Result );
            }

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
