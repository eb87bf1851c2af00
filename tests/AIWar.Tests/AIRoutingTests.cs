using System.Collections.Generic;
using AIWar;
using Xunit;

public class AIRoutingTests
{
    // 0 - 1 - 2 is the short way and 0 - 3 - 4 - 2 the long one; every planet starts neutral.
    private static AIPlanet[] Galaxy()
    {
        AILoop.Instance.globalPlanetsInternal.Clear();
        AIPlanet[] planets = new AIPlanet[5];
        for ( int i = 0; i < planets.Length; i++ )
        {
            planets[i] = new AIPlanet( i );
            planets[i].ControllingPlayer = -1;
            AILoop.Instance.globalPlanetsInternal[i] = planets[i];
        }
        planets[0].AddLinkedPlanet( planets[1] );
        planets[1].AddLinkedPlanet( planets[2] );
        planets[0].AddLinkedPlanet( planets[3] );
        planets[3].AddLinkedPlanet( planets[4] );
        planets[4].AddLinkedPlanet( planets[2] );
        return planets;
    }

    private static string Path( AIPlanet From, AIPlanet To, bool AllowPlayerPlanets, bool IgnoreHostilityOfStart = false )
    {
        List<AIPlanet> path = AIRouting.FindShortestPathBetweenPlanets( From, To, AllowPlayerPlanets, IgnoreHostilityOfStart, false );
        return AIRouting.ConvertPathToString( path );
    }

    // The AI's route goes around human planets unless allowed over them, may leave a human planet
    // it stands on only when told to, and is empty without a way.
    [Fact]
    public void ShortestPathAvoidsHumanPlanetsAndObstacles()
    {
        AIPlanet[] planets = Galaxy();
        try
        {
            Assert.Equal( "1:2", Path( planets[0], planets[2], false ) );
            planets[1].ControllingPlayer = 0;
            Assert.Equal( "3:4:2", Path( planets[0], planets[2], false ) );
            Assert.Equal( "1:2", Path( planets[0], planets[2], true ) );
            // A neighbour is reached directly, whoever holds it.
            Assert.Equal( "1", Path( planets[0], planets[1], false ) );

            planets[0].ControllingPlayer = 5;
            Assert.Equal( string.Empty, Path( planets[0], planets[2], false ) );
            Assert.Equal( "3:4:2", Path( planets[0], planets[2], false, true ) );
            planets[4].ControllingPlayer = 0;
            Assert.Equal( string.Empty, Path( planets[0], planets[2], false, true ) );
        }
        finally
        {
            AILoop.Instance.globalPlanetsInternal.Clear();
        }
    }

    // Wave and reinforcement sizes follow the AI type; only a core or home planet still held by
    // the AI gets more than one reinforcement from the bomber, and a size is never below one.
    [Fact]
    public void ShipNumbersFollowTheAITypeAndNeverDropBelowOne()
    {
        Player basis = new Player( 8 );
        AIPlanet planet = new AIPlanet( 0 );
        planet.ControllingPlayer = 8;
        basis.AIType = AIType.Mad_Bomber;
        AIPlayer bomber = new AIPlayer( basis );
        basis.AIType = AIType.Assassin;
        AIPlayer assassin = new AIPlayer( basis );
        basis.AIType = AIType.Vicious_Raider;
        AIPlayer raider = new AIPlayer( basis );

        Assert.Equal( 30, AIRouting.AdjustNumberShipsFromAIType( bomber, planet, 10, false ) );
        Assert.Equal( 1, AIRouting.AdjustNumberShipsFromAIType( bomber, planet, 10, true ) );
        planet.IsCoreAIPlanet = true;
        Assert.Equal( 2, AIRouting.AdjustNumberShipsFromAIType( bomber, planet, 10, true ) );
        planet.ControllingPlayer = 3;
        Assert.Equal( 1, AIRouting.AdjustNumberShipsFromAIType( bomber, planet, 10, true ) );

        Assert.Equal( 15, AIRouting.AdjustNumberShipsFromAIType( assassin, planet, 10, false ) );
        Assert.Equal( 10, AIRouting.AdjustNumberShipsFromAIType( assassin, planet, 10, true ) );
        Assert.Equal( 1, AIRouting.AdjustNumberShipsFromAIType( raider, planet, 2, true ) );
    }
}
