using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

public class PlayThroughTests
{
    /// <summary>
    /// In a game started from the lobby, an AI fighter bought onto the human home planet, at its
    /// command station, fights it: the station loses health to the fighter's shots, and the
    /// fighter, the loser, is shot down and leaves the planet.
    /// </summary>
    [Fact]
    public void AFightBetweenTwoUnitsOfTheDataReducesHealthAndRemovesTheLoser()
    {
        NewGameTests.RunInFreshProgram( () => PlayAGame( FightAtTheHomeStation ) );
    }

    private static void FightAtTheHomeStation( Game game )
    {
        Planet home = game.planets.Find( p => p.PlayerHomePlanet == 0 );
        ForegroundObject station = home.OrbitalCommandStation;
        Cheats.BuyShip( ForegroundObjectType.Fighter, 8, home.PlanetNumber, station.LocationCenter );
        ForegroundObject fighter = null;
        NewGameTests.RunFramesUntil( () => ( fighter = home.FgPlayerUnits.Find( u => u.PlayerNumber == 8 && u.Type == ForegroundObjectType.Fighter ) ) != null, 50 );

        NewGameTests.RunFramesUntil( () => !home.FgPlayerUnits.Contains( fighter ), 3000 );
        Assert.True( fighter.Health <= 0, "fighter health " + fighter.Health );
        Assert.True( station.Health < station.UnitData.MaxHealth, "station health " + station.Health );
        Assert.Contains( station, home.FgPlayerUnits );
    }

    /// <summary>
    /// In the planet view, a right click on empty space with the attack-move key (X) held sends
    /// the selected fighter there as an attack-move.
    /// </summary>
    [Fact]
    public void ARightClickWithTheAttackMoveKeyHeldSendsAnAttackMove()
    {
        NewGameTests.RunInFreshProgram( () => PlayAGame( AttackMoveWithTheKeyHeld ) );
    }

    private static void AttackMoveWithTheKeyHeld( Game game )
    {
        Planet home = game.planets.Find( p => p.PlayerHomePlanet == 0 );
        Cheats.BuyShip( ForegroundObjectType.Fighter, 0, home.PlanetNumber, home.OrbitalCommandStation.LocationCenter );
        ForegroundObject fighter = null;
        NewGameTests.RunFramesUntil( () => ( fighter = home.FgPlayerUnits.Find( u => u.Type == ForegroundObjectType.Fighter ) ) != null, 50 );
        fighter.IsSelected = true;
        UnityEngine.EngineHost.QueueKeyDown( UnityEngine.KeyCode.X );
        UnityEngine.EngineHost.QueueMouseMove( 200, 300 );
        NewGameTests.RunFramesUntil( () => game.ActiveKeyBinds[(int)KeyBind.AttackMove_Modifier], 5 );
        UnityEngine.EngineHost.QueueMouseDown( 200, 300, 1 );
        UnityEngine.EngineHost.QueueMouseUp( 200, 300, 1 );
        NewGameTests.RunFramesUntil( () => fighter.IsAttackMoving, 100 );
        UnityEngine.EngineHost.QueueKeyUp( UnityEngine.KeyCode.X );
    }

    /// <summary>
    /// The game goes on while each side has a home command station, and ends once the AI players'
    /// home command stations are gone: the human side has won, the AI side has not.
    /// </summary>
    [Fact]
    public void RemovingTheAIHomeStationsEndsTheGameAsWonForTheHumans()
    {
        NewGameTests.RunInFreshProgram( () => PlayAGame( RemoveTheAIHomeStations ) );
    }

    private static void RemoveTheAIHomeStations( Game game )
    {
        Planet firstAIHome = game.planets.Find( p => p.PlayerHomePlanet == 8 );
        firstAIHome.OrbitalCommandStation.SetToBeRemoved( true, false );
        NewGameTests.RunFramesUntil( () => firstAIHome.OrbitalCommandStation == null, 50 );
        Assert.False( game.IsGameOver );

        game.planets.Find( p => p.PlayerHomePlanet == 9 ).OrbitalCommandStation.SetToBeRemoved( true, false );
        NewGameTests.RunFramesUntil( () => game.IsGameOver, 50 );
        Assert.True( game.players[0].HasWon );
        Assert.False( game.players[8].HasWon );
        Assert.False( game.players[9].HasWon );
    }

    /// <summary>
    /// Twelve fighters at the human home fire at six AI bombers of little health: the first shots of
    /// the fighters and their second shots each spread over more than one bomber, as each shot
    /// counts in its target's incoming damage as it is aimed.
    /// </summary>
    [Fact]
    public void TwoVolleysOfSeveralShootersSpreadOverMoreThanOneTarget()
    {
        NewGameTests.RunInFreshProgram( () => PlayAGame( FireTwoVolleys ) );
    }

    private static void FireTwoVolleys( Game game )
    {
        Planet home = game.planets.Find( p => p.PlayerHomePlanet == 0 );
        ZenmevelPoint place = home.OrbitalCommandStation.LocationCenter;
        for ( int i = 0; i < 12; i++ )
            Cheats.BuyShip( ForegroundObjectType.Fighter, 0, home.PlanetNumber, place );
        for ( int i = 0; i < 6; i++ )
            Cheats.BuyShip( ForegroundObjectType.Bomber, 8, home.PlanetNumber, place );
        List<ForegroundObject> bombers = null;
        NewGameTests.RunFramesUntil( () => ( bombers = home.FgPlayerUnits.FindAll( u => u.PlayerNumber == 8 && u.Type == ForegroundObjectType.Bomber ) ).Count == 6, 50 );
        foreach ( ForegroundObject bomber in bombers )
            bomber.SetHealth( 300, false, false, null );

        // Each fighter's shots in flight are seen once a frame; a shot is new when it was not on its
        // way to that bomber in the frame before.
        Dictionary<ForegroundObject, List<ForegroundObject>> targetsOfShots = new Dictionary<ForegroundObject, List<ForegroundObject>>();
        Dictionary<OtherObject, ForegroundObject> inFlight = new Dictionary<OtherObject, ForegroundObject>();
        NewGameTests.RunFramesUntil( () =>
        {
            Dictionary<OtherObject, ForegroundObject> now = new Dictionary<OtherObject, ForegroundObject>();
            foreach ( ForegroundObject bomber in bombers )
                foreach ( OtherObject shot in bomber.TargetedByShots ?? new List<OtherObject>() )
                    if ( shot.ShotBy != null && shot.ShotBy.Type == ForegroundObjectType.Fighter )
                    {
                        ForegroundObject before;
                        if ( !inFlight.TryGetValue( shot, out before ) || before != bomber )
                        {
                            if ( !targetsOfShots.ContainsKey( shot.ShotBy ) )
                                targetsOfShots[shot.ShotBy] = new List<ForegroundObject>();
                            targetsOfShots[shot.ShotBy].Add( bomber );
                        }
                        now[shot] = bomber;
                    }
            inFlight = now;
            return targetsOfShots.Count == 12 && targetsOfShots.Values.All( t => t.Count >= 2 );
        }, 2000 );
        Assert.True( targetsOfShots.Count == 12, targetsOfShots.Count + " fighters fired" );
        for ( int volley = 0; volley < 2; volley++ )
            Assert.True( targetsOfShots.Values.Where( t => t.Count > volley ).Select( t => t[volley] ).Distinct().Count() > 1, "volley " + volley + " at one bomber" );
    }

    /// <summary>
    /// A human player's exo shield placed on a metal harvester of the home planet is built guarding
    /// it; placed by a construction template (an eleventh value of 1), the collision cancels it.
    /// </summary>
    [Fact]
    public void AnExoShieldPlacedOnAHarvesterGuardsIt()
    {
        NewGameTests.RunInFreshProgram( () => PlayAGame( PlaceAnExoShieldOnAHarvester ) );
    }

    private static void PlaceAnExoShieldOnAHarvester( Game game )
    {
        Planet home = game.planets.Find( p => p.PlayerHomePlanet == 0 );
        ZenmevelPoint at = home.FgEnergyCapsules[0].LocationCenter;
        ForegroundObject harvester = null;
        Place( game, home, ForegroundObjectType.MetalHarvester, at, 0 );
        NewGameTests.RunFramesUntil( () => ( harvester = home.FgPlayerUnits.Find( u => u.Type == ForegroundObjectType.MetalHarvester ) ) != null, 50 );

        Place( game, home, ForegroundObjectType.HarvesterExoShield, at, 0, 0, 1 );
        int turn = game.Turn;
        NewGameTests.RunFramesUntil( () => game.Turn > turn + 5, 50 );
        Assert.Null( harvester.ProtectingExoShield );
        Place( game, home, ForegroundObjectType.HarvesterExoShield, at, 0 );
        NewGameTests.RunFramesUntil( () => harvester.ProtectingExoShield != null, 50 );
    }

    private static void Place( Game game, Planet Planet, ForegroundObjectType Type, ZenmevelPoint At, params int[] Flags )
    {
        List<object> data = new List<object> { -1, -1, (int)Type, 0, Planet.PlanetNumber, At.X, At.Y, 0 };
        foreach ( int flag in Flags )
            data.Add( flag );
        GameCommand command = GameCommand.Create( GameCommandType.PlaceNewShip, false );
        command.Fill( data.ToArray() );
        game.RequestGameCommand( command );
    }

    /// <summary>
    /// Starts the program, opens the lobby and presses its Start Game button, runs Body in the
    /// running game, then quits to the main menu; a failure is handed back to the test.
    /// </summary>
    private static void PlayAGame( Action<Game> Body )
    {
        Game game = Game.Instance;
        try
        {
            NewGameTests.StartProgram();
            NewGameTests.OpenTheLobby();
            typeof( LobbyPlayer ).GetMethod( "HandleClick_StartGame", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( LobbyPlayer.Instance, null );
            NewGameTests.RunFramesUntil( () => game.CurrentMultiStageProcess == MultiStageProcessType.None && game.RunStatus == RunStatus.Running, 100 );
            try
            {
                Body( game );
            }
            finally
            {
                game.ShutdownGame( false, false );
            }
        }
        catch ( Exception e )
        {
            AppDomain.CurrentDomain.SetData( "failure", e.ToString() );
        }
    }
}
