using System;
using System.Collections.Generic;
using AIWar;
using Xunit;

// The simulation keeps its state in Game.Instance and AILoop.Instance, so tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Empties the shared game state before a test and makes planets and units. No unit stats table
/// exists, so each unit gets its own type object with only the fields the test sets.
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
}
