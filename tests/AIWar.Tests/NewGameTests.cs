using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AIWar;
using UnityEngine;
using Xunit;

public class NewGameTests
{
    private static MainCameraLogic logic;

    /// <summary>
    /// The program keeps its state in statics that its start fills once, so each test plays it in
    /// an application domain of its own, as a fresh program: Body starts it, and what fails in
    /// Body is handed back here. Settings go to a folder of the test's own.
    /// </summary>
    internal static void RunInFreshProgram( CrossAppDomainDelegate Body )
    {
        string dataFolder = Path.Combine( Path.GetTempPath(), "NewGameTests-" + Path.GetRandomFileName() );
        string oldDataFolder = Environment.GetEnvironmentVariable( "XDG_DATA_HOME" );
        Environment.SetEnvironmentVariable( "XDG_DATA_HOME", dataFolder );
        AppDomain domain = AppDomain.CreateDomain( "NewGameTests", null, AppDomain.CurrentDomain.SetupInformation );
        try
        {
            domain.DoCallBack( Body );
            string failure = (string)domain.GetData( "failure" );
            Assert.True( failure == null, failure );
        }
        finally
        {
            AppDomain.Unload( domain );
            Environment.SetEnvironmentVariable( "XDG_DATA_HOME", oldDataFolder );
            if ( Directory.Exists( dataFolder ) )
                Directory.Delete( dataFolder, true );
        }
    }

    /// <summary>
    /// Starts the program as UnityPlayerHost does (the camera with MainCameraLogic, the audio
    /// object, Awake, Start) and runs frames until the loading is done.
    /// </summary>
    internal static void StartProgram()
    {
        GameObject cameraObject = new GameObject( "Main Camera" );
        cameraObject.AddComponent<Camera>();
        logic = cameraObject.AddComponent<MainCameraLogic>();
        new GameObject( "audio" ).AddComponent<AudioSource>();
        logic.Awake();
        logic.Start();
        RunFramesUntil( () => Game.Instance.CurrentMultiStageProcess == MultiStageProcessType.None, 400 );
    }

    private static void RunFrame()
    {
        EngineHost.RunFrame( delegate
        {
            logic.Update();
            logic.OnPostRender();
        }, logic.OnGUI );
    }

    internal static void RunFramesUntil( Func<bool> Condition, int MaxFrames )
    {
        for ( int frames = 0; !Condition() && frames < MaxFrames; frames++ )
            RunFrame();
        Assert.True( Condition(), "not reached in " + MaxFrames + " frames" );
    }

    /// <summary>
    /// The importer question's UseDefaultSettings, the first-profile window's Save, the main
    /// menu's Start Game, then the lobby's Start Game button: the game has the planets, seed and
    /// players the lobby showed, the units of a start stand on them (the human's home station and
    /// space dock; the AI's home stations, and on its other planets stations, warp gates, guard
    /// posts and guardians), and the frames that follow run cycles that move the turn and the game
    /// time on while the game goes on. The space dock then builds a fighter it is given to build,
    /// for the fighter's cost.
    /// </summary>
    [Fact]
    public void AGameStartedFromTheLobbyHasTheLobbysGalaxyAndPlayersAndItsCyclesAdvanceTime()
    {
        RunInFreshProgram( PlayANewGameFromTheLobby );
    }

    private static void PlayANewGameFromTheLobby()
    {
        try
        {
            StartProgram();
            PlayANewGameFromTheLobbyInThisProgram();
        }
        catch ( Exception e )
        {
            AppDomain.CurrentDomain.SetData( "failure", e.ToString() );
        }
    }

    /// <summary>
    /// The importer question's UseDefaultSettings, what the first-profile window's Save does, then
    /// the main menu's Start Game: this machine hosts, and frames run until its lobby shows a map.
    /// </summary>
    internal static void OpenTheLobby()
    {
        Game game = Game.Instance;
        ConfirmPopup.Instance.HandleCancelClick();
        PlayerProfile profile = new PlayerProfile( 0, "Tester", Player.AvailableColors[0] );
        game.GameSettings.PlayerProfiles.Add( profile );
        game.GameSettings.CurrentProfile = profile;
        EditProfileWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
        game.IsGameHost = true;
        game.InLobby = true;
        NetworkServerWrapper.Instance.StartServer();
        RunFramesUntil( () => game.planets.Count > 0 && LobbyPlayer.Instance.ShouldBeDrawnNextGUIFrame, 200 );
    }

    /// <summary>
    /// The lobby's Start Game button, then frames until the game has started.
    /// </summary>
    internal static void StartTheGame()
    {
        typeof( LobbyPlayer ).GetMethod( "HandleClick_StartGame", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( LobbyPlayer.Instance, null );
        RunFramesUntil( () => Game.Instance.CurrentMultiStageProcess == MultiStageProcessType.None, 100 );
    }

    private static void PlayANewGameFromTheLobbyInThisProgram()
    {
        Game game = Game.Instance;
        OpenTheLobby();
        for ( int i = 0; i < 5; i++ )
            RunFrame();
        int planetCount = LobbyOptions.Instance.NumberOfPlanetsSelect.GetSelectedItem();
        int seed = Convert.ToInt32( LobbyOptions.Instance.MapSeedTextbox.GetText() );
        LobbyAIPlayerControlSet firstAI = LobbyPlayer.Instance.AIPlayerControlSets[0];
        FInt firstAIDifficulty = firstAI.PlayerAIDifficultySelect.GetSelectedItem();
        Color firstAIColor = firstAI.PlayerColorSelect.GetSelectedItem();

        StartTheGame();

        try
        {
            Assert.False( game.InLobby );
            Assert.Equal( RunStatus.Running, game.RunStatus );
            Assert.Equal( seed, game.MapRandomSeed );
            Assert.Equal( planetCount, game.planets.FindAll( p => !p.IsObstacle ).Count );
            Assert.Equal( PlayerType.Player, game.players[0].Type );
            Assert.Equal( "Tester", game.players[0].Name );
            for ( int i = 1; i < 8; i++ )
                Assert.Equal( PlayerType.Closed, game.players[i].Type );
            Assert.Equal( PlayerType.AI, game.players[8].Type );
            Assert.Equal( PlayerType.AI, game.players[9].Type );
            Assert.Equal( firstAIDifficulty, game.players[8].AIDifficulty );
            Assert.Equal( firstAIColor, game.players[8].Color );
            foreach ( int number in new int[] { 0, 8, 9 } )
                Assert.Single( game.planets.FindAll( p => p.PlayerHomePlanet == number ) );
            Planet home = game.planets.Find( p => p.PlayerHomePlanet == 0 );
            Assert.Equal( ForegroundObjectType.OrbitalCommandStationHome, home.OrbitalCommandStation.Type );
            ForegroundObject dock = home.FgPlayerUnits.Find( u => u.Type == ForegroundObjectType.SpaceDock && u.PlayerNumber == 0 );
            Assert.NotNull( dock );
            foreach ( int number in new int[] { 8, 9 } )
                Assert.Equal( ForegroundObjectType.AIHomeCommandStation, game.planets.Find( p => p.PlayerHomePlanet == number ).OrbitalCommandStation.Type );
            List<ForegroundObject> aiUnits = new List<ForegroundObject>( game.players[8].AllMyShips );
            aiUnits.AddRange( game.players[9].AllMyShips );
            foreach ( ForegroundObjectType type in new ForegroundObjectType[] { ForegroundObjectType.OrbitalCommandStationAI, ForegroundObjectType.WarpGate } )
                Assert.Contains( aiUnits, u => u.Type == type );
            foreach ( ShipType type in new ShipType[] { ShipType.Command_Post, ShipType.Guardian } )
                Assert.Contains( aiUnits, u => u.UnitData.ShipType == type );

            int turn = game.Turn;
            int second = game.GameSecond;
            for ( int i = 0; i < 60; i++ )
                RunFrame();
            Assert.True( game.Turn > turn + 10, "turn " + turn + " to " + game.Turn );
            Assert.True( game.GameSecond > second, "second " + second + " to " + game.GameSecond );
            Assert.False( game.IsGameOver );

            // The dock's build menu: one fighter, paid for as it is built.
            Player human = game.players[0];
            int fighters = human.GetUnitTypeCount( ForegroundObjectType.Fighter );
            GameCommand command = GameCommand.Create( GameCommandType.AdjustBuyQueue, false );
            command.Fill( new object[] { dock.FGObjectNumber, (int)ForegroundObjectType.Fighter, 1, 0, -1 } );
            game.RequestGameCommand( command );
            RunFramesUntil( () => human.GetUnitTypeCount( ForegroundObjectType.Fighter ) > fighters, 200 );
            Assert.True( human.Stats.MetalSpentTotal >= DatabaseContent.UnitTypes[ForegroundObjectType.Fighter].MetalCost, "metal spent " + human.Stats.MetalSpentTotal );
        }
        finally
        {
            // The in-game menu's quit to the main menu: stops the AI thread and the server.
            game.ShutdownGame( false, false );
        }
    }

    /// <summary>
    /// The lobby regenerates the map from its seed on every machine, so one seed must give one map;
    /// and ships can only reach what wormholes link, so every planet that is not an obstacle must
    /// be reachable from every other.
    /// </summary>
    [Fact]
    public void OneSeedGivesOneMapAndItLinksEveryPlanet()
    {
        RunInFreshProgram( GenerateEachMapTwice );
    }

    private static void GenerateEachMapTwice()
    {
        try
        {
            StartProgram();
            GenerateEachMapTwiceInThisProgram();
        }
        catch ( Exception e )
        {
            AppDomain.CurrentDomain.SetData( "failure", e.ToString() );
        }
    }

    private static void GenerateEachMapTwiceInThisProgram()
    {
        foreach ( MapStyle style in new MapStyle[] { MapStyle.Simple, MapStyle.Realistic_Hubs, MapStyle.EXP1_Tree } )
        {
            new MapGenerator( 4242, 40, style, false );
            string first = DescribeMap();
            List<Planet> planets = Game.Instance.planets;
            Planet start = planets.Find( p => !p.IsObstacle );
            HashSet<Planet> reached = new HashSet<Planet>();
            Queue<Planet> toVisit = new Queue<Planet>();
            reached.Add( start );
            toVisit.Enqueue( start );
            while ( toVisit.Count > 0 )
                foreach ( Planet linked in toVisit.Dequeue().LinkedPlanets )
                    if ( reached.Add( linked ) )
                        toVisit.Enqueue( linked );
            Assert.Equal( 40, planets.FindAll( p => !p.IsObstacle ).Count );
            Assert.Equal( 40, reached.Count );

            new MapGenerator( 4242, 40, style, false );
            Assert.Equal( first, DescribeMap() );
        }
    }

    private static string DescribeMap()
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        foreach ( Planet planet in Game.Instance.planets )
        {
            text.Append( planet.PlanetNumber ).Append( ' ' ).Append( planet.Type ).Append( ' ' ).Append( planet.GalaxyLocationOriginalCenter.X )
                .Append( ',' ).Append( planet.GalaxyLocationOriginalCenter.Y ).Append( ' ' ).Append( planet.StartingBonusShipType ).Append( ':' );
            foreach ( Planet linked in planet.LinkedPlanets )
                text.Append( ' ' ).Append( linked.PlanetNumber );
            text.Append( '\n' );
        }
        return text.ToString();
    }
}
