using System.IO;
using Xunit;

public class UnitRelativeChartTests
{
    /// <summary>
    /// `AIWar.exe runsim` hands the pairs of unit types to worker processes, `runsim coreN`, each
    /// reading its pairs from UnitRelativeTodoN.dat. A worker fights each pair and writes both
    /// sides' result lines (attacker, defender, seconds, ships left, ...) to UnitRelativeDataPartN.dat,
    /// which the chart is made of, and ends by itself.
    /// </summary>
    [Fact]
    public void ARunsimWorkerFightsItsPairAndWritesTheResults()
    {
        string home = Path.Combine( Path.GetTempPath(), "UnitRelativeChartTests-" + Path.GetRandomFileName() );
        string dataFolder = Path.Combine( home, ".local/share/AIWar/Data" );
        Directory.CreateDirectory( dataFolder );
        try
        {
            int bomber = (int)ForegroundObjectType.Bomber;
            int fighter = (int)ForegroundObjectType.Fighter;
            File.WriteAllText( Path.Combine( dataFolder, "UnitRelativeTodo2.dat" ), bomber + "," + fighter + "\n" );

            string errors;
            string output = TestWorld.RunProgram( "runsim core2", string.Empty, home, out errors );
            Assert.DoesNotContain( "Exception", output + errors );

            string[] results = File.ReadAllLines( Path.Combine( dataFolder, "UnitRelativeDataPart2.dat" ) );
            Assert.Equal( 2, results.Length );
            Assert.StartsWith( bomber + "," + fighter + ",", results[0] );
            Assert.StartsWith( fighter + "," + bomber + ",", results[1] );
            int seconds = int.Parse( results[0].Split( ',' )[2] );
            Assert.True( seconds > 0 && seconds < Game.MAX_RELATIVE_TIME, "seconds " + seconds );
        }
        finally
        {
            Directory.Delete( home, true );
        }
    }
}
