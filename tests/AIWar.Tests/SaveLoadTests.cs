using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
    /// <summary>
    /// A game of three linked planets, a human and an AI player, saved by the in-game menu's call
    /// to a file in a temporary folder, then loaded back by the load menu's call: the staged load
    /// runs one step a frame, as the frame loop drives it.
    /// </summary>
    [Fact]
    public void ASavedGameLoadsBackWithItsPlanetsPlayersAndGameTime()
    {
        Game game = Game.Instance;
        // The camera behaviour gives the text styles that a planet's name is measured with; the
        // rest is what the program loads first (Game.LoadFirstCriticalData) and what its first
        // form load makes (Game.GameForm_Load). Settings and logs go to a fresh folder unless
        // another test of this run has already asked for the folder.
        if ( MainCameraLogic.Instance == null )
        {
            Environment.SetEnvironmentVariable( "XDG_DATA_HOME", Path.Combine( Path.GetTempPath(), "SaveLoadTests-" + Path.GetRandomFileName() ) );
            GameObject cameraObject = new GameObject( "Main Camera" );
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<MainCameraLogic>().Awake();
        }
        if ( Language.Current == null )
            Language.Initialize( "en" );
        if ( PerformanceModeData.DefaultData == null )
            PerformanceModeData.Initialize();
        if ( UnitCapScaleData.DefaultData == null )
            UnitCapScaleData.Initialize();
        if ( game.GameSettings == null )
            game.GameSettings = new GameSettings();
        game.Options = new CurrentOptions();
        if ( game.players == null )
        {
            game.players = new Player[10];
            for ( int i = 0; i < game.players.Length; i++ )
                game.players[i] = new Player( i );
        }
        if ( game.planets == null )
            game.planets = new List<Planet>();
        if ( game.JournalEntries == null )
            game.JournalEntries = new List<JournalEntry>();
        if ( game.InboundWaves == null )
            game.InboundWaves = new List<InboundWave>();
        if ( game.PopupListbox == null )
            game.PopupListbox = new GameListbox();
        game.ClearEntireGame( true, true );

        Player human = game.players[0];
        human.Type = PlayerType.Player;
        human.Name = "Tester";
        human.Team = 1;
        Player ai = game.players[8];
        ai.Type = PlayerType.AI;
        ai.Name = "AI";
        ai.Team = 2;
        Planet home = game.AddPlanet( 0, 100, 200, PlanetType.Dione, 1 );
        Planet middle = game.AddPlanet( 1, 300, 250, PlanetType.IKP_RockyIcy, 1 );
        Planet far = game.AddPlanet( 2, 500, 400, PlanetType.Dione, 1 );
        home.AddLinkedPlanet( middle );
        middle.AddLinkedPlanet( far );
        home.Name = "Home";
        home.SetControllingPlayer( 0 );
        far.SetControllingPlayer( 8 );
        game.MapRandomSeed = 1234;
        game.GameSecond = 321;
        game.IsGameHost = true;
        game.LocalPlayerNumber = 0;
        List<string> savedPlanets = new List<string>();
        foreach ( Planet planet in game.planets )
            savedPlanets.Add( Describe( planet ) );

        string folder = Path.Combine( Path.GetTempPath(), "SaveLoadTests-" + Path.GetRandomFileName() );
        string fileName = Path.Combine( folder, "Save/Test.sav" );
        try
        {
            game.DoSaveGame( fileName, false );
            Assert.True( File.Exists( fileName ) );

            game.ClearEntireGame( true, true );
            Assert.Empty( game.planets );

            game.DoLoadGame( fileName );
            for ( int frame = 0; frame < 100 && game.CurrentMultiStageProcess != MultiStageProcessType.None; frame++ )
            {
                game.SetLastGUIMultiStageProcess();
                game.ContinueMultiStageProcess();
            }
            Assert.Equal( MultiStageProcessType.None, game.CurrentMultiStageProcess );
            Assert.True( game.IsGameHost );
            Assert.Equal( RunStatus.Running, game.RunStatus );

            Assert.Equal( 3, game.planets.Count );
            for ( int i = 0; i < 3; i++ )
                Assert.Equal( savedPlanets[i], Describe( game.planets[i] ) );
            Assert.Equal( 8, game.planets[2].ControllingPlayer );
            Assert.Contains( game.planets[1], game.planets[0].LinkedPlanets );
            Assert.Contains( game.planets[2], game.planets[1].LinkedPlanets );
            Assert.DoesNotContain( game.planets[2], game.planets[0].LinkedPlanets );
            Assert.Equal( PlayerType.Player, game.players[0].Type );
            Assert.Equal( "Tester", game.players[0].Name );
            Assert.Equal( PlayerType.AI, game.players[8].Type );
            Assert.Equal( "AI", game.players[8].Name );
            Assert.Equal( 2, game.players[8].Team );
            Assert.Equal( 321, game.GameSecond );
            Assert.Equal( 1234, game.MapRandomSeed );
        }
        finally
        {
            // The in-game menu's quit to the main menu: stops the AI thread and the server that
            // the load started.
            game.ShutdownGame( false, false );
            if ( Directory.Exists( folder ) )
                Directory.Delete( folder, true );
        }
    }

    /// <summary>
    /// A new game from the lobby, saved by the in-game menu's call, quit to the main menu and
    /// loaded back by the load menu's call: every unit is there again, its type, player, planet
    /// and health as they were.
    /// </summary>
    [Fact]
    public void ASavedGamesUnitsLoadBack()
    {
        NewGameTests.RunInFreshProgram( SaveAndLoadANewGame );
    }

    private static void SaveAndLoadANewGame()
    {
        Game game = Game.Instance;
        string fileName = Path.Combine( Path.GetTempPath(), "SaveLoadTests-" + Path.GetRandomFileName() + ".sav" );
        try
        {
            NewGameTests.StartProgram();
            NewGameTests.OpenTheLobby();
            NewGameTests.StartTheGame();
            Assert.NotEmpty( game.globalFgObjectsInternal );
            string units = DescribeUnits();
            game.DoSaveGame( fileName, false );
            game.ShutdownGame( false, false );
            Assert.Empty( game.globalFgObjectsInternal );

            game.DoLoadGame( fileName );
            NewGameTests.RunFramesUntil( () => game.CurrentMultiStageProcess == MultiStageProcessType.None, 100 );
            Assert.Equal( units, DescribeUnits() );
            game.ShutdownGame( false, false );
        }
        catch ( Exception e )
        {
            AppDomain.CurrentDomain.SetData( "failure", e.ToString() );
        }
        finally
        {
            File.Delete( fileName );
        }
    }

    private static string DescribeUnits()
    {
        List<string> units = new List<string>();
        foreach ( ForegroundObject unit in Game.Instance.globalFgObjectsInternal.Values )
            units.Add( unit.FGObjectNumber + " " + unit.Type + " " + unit.PlayerNumber + " " + ( unit.CurrentPlanet ?? unit.ColdStoragePlanet ).PlanetNumber + " " + unit.Health );
        units.Sort();
        return units.Count + " units\n" + string.Join( "\n", units );
    }

    private static string Describe( Planet Planet )
    {
        return Planet.PlanetNumber + " " + Planet.Name + " " + Planet.GalaxyLocationOriginalCenter.X + "," + Planet.GalaxyLocationOriginalCenter.Y + " " +
            Planet.Type + " " + Planet.ControllingPlayer;
    }
}
