using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using AIWar;
using Xunit;

// The simulation keeps its state in Game.Instance and AILoop.Instance, so tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Empties the shared game state before a test and makes planets and units. These tests read no
/// unit type data, so each unit gets its own type object with only the fields the test sets.
/// </summary>
internal static class TestWorld
{
    public static void Reset()
    {
        Game game = Game.Instance;
        game.players = new Player[Player.MaximumPlayerCount];
        for ( int i = 0; i < game.players.Length; i++ )
            game.players[i] = new Player( i );
        game.planets = new List<Planet>();
        game.globalFgObjectsInternal.Clear();
        game.GameSecond = 1;
    }

    public static Planet AddPlanet()
    {
        Planet planet = new Planet( Game.Instance.planets.Count, 0, 0, PlanetType.Dione, 0, true );
        Game.Instance.planets.Add( planet );
        return planet;
    }

    public static ForegroundObject AddUnit( int Number, int PlayerNumber, ForegroundObjectType Type, Action<ForegroundUnitType> SetData = null )
    {
        ForegroundUnitType data = new ForegroundUnitType( Type, PlayerNumber, false );
        data.MaxHealth = 100;
        data.ShipType = ShipType.Fighter;
        if ( SetData != null )
            SetData( data );
        ForegroundObject unit = new ForegroundObject( Number, 0, 0, PlayerNumber, Type, ActionStatus.Normal, false, data );
        unit.SetHealth( 100, false, false, null );
        Game.Instance.globalFgObjectsInternal[Number] = unit;
        return unit;
    }

    /// <summary>
    /// The folder the program and its RuntimeData were built to (the runner may run a shadow copy
    /// of this assembly).
    /// </summary>
    public static string ProgramFolder
    {
        get { return Path.GetDirectoryName( new Uri( typeof( TestWorld ).Assembly.CodeBase ).LocalPath ); }
    }

    /// <summary>
    /// Runs the built AIWar.exe under Mono with Input on its standard input, in ProgramFolder and
    /// with Home as the user's home. Asserts that it ends with exit code 0 within
    /// 30 seconds and hands back what it wrote to standard output and to standard error.
    /// </summary>
    public static string RunProgram( string Arguments, string Input, string Home, out string Errors )
    {
        string folder = ProgramFolder;
        ProcessStartInfo start = new ProcessStartInfo( "mono", "\"" + Path.Combine( folder, "AIWar.exe" ) + "\" " + Arguments );
        start.WorkingDirectory = folder;
        start.UseShellExecute = false;
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.RedirectStandardError = true;
        start.EnvironmentVariables["HOME"] = Home;
        start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine( Home, ".local/share" );
        using ( Process process = Process.Start( start ) )
        {
            System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
            System.Threading.Tasks.Task<string> errors = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write( Input );
            process.StandardInput.Close();
            if ( !process.WaitForExit( 30000 ) )
                process.Kill();
            Assert.True( process.HasExited, "the program did not end" );
            Errors = errors.Result;
            Assert.True( process.ExitCode == 0, "exit code " + process.ExitCode + "\n" + Errors );
            return output.Result;
        }
    }
}
