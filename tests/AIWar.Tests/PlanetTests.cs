using System;
using Xunit;

public class PlanetTests
{
    // Links are kept on both ends, once, and never to the planet itself or to an obstacle.
    [Fact]
    public void LinksAreSymmetricSingleAndNeverToObstacles()
    {
        TestWorld.Reset();
        Planet a = TestWorld.AddPlanet();
        Planet b = TestWorld.AddPlanet();
        Planet asteroids = new Planet( 2, 0, 0, PlanetType.AsteroidBelt, 0, true );

        a.AddLinkedPlanet( b );
        b.AddLinkedPlanet( a );
        a.AddLinkedPlanet( a );
        a.AddLinkedPlanet( asteroids );
        Assert.Equal( new[] { b }, a.LinkedPlanets );
        Assert.Equal( new[] { a }, b.LinkedPlanets );
        Assert.Empty( asteroids.LinkedPlanets );
    }

    // Under full fog a change of owner is seen by the team with an unblinded ship there and by
    // the old owner's team; the others keep what they last knew. Obstacles get no owner.
    [Fact]
    public void UnderFogOnlyViewersWhoCouldSeeLearnTheNewOwner()
    {
        TestWorld.Reset();
        Game.Instance.Options = new CurrentOptions();
        LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame = false;
        for ( int i = 2; i < Player.MaximumPlayers; i++ )
            Game.Instance.players[i].Team = i;
        Planet planet = TestWorld.AddPlanet();
        Game.Instance.Options.FowType = FogOfWarType.None;
        planet.SetControllingPlayer( 2 );
        TestWorld.AddUnit( 1, 0, ForegroundObjectType.Fighter ).SetCurrentPlanet( planet, false, true );

        Game.Instance.Options.FowType = FogOfWarType.Full;
        planet.SetControllingPlayer( 3 );
        Assert.Equal( 3, planet.ControllingPlayer );
        Assert.Equal( 3, planet.LastKnownControllingPlayers[0] );
        Assert.Equal( 3, planet.LastKnownControllingPlayers[1] );
        Assert.Equal( 3, planet.LastKnownControllingPlayers[2] );
        Assert.Equal( 2, planet.LastKnownControllingPlayers[4] );
        Assert.Equal( 2, planet.LastKnownControllingPlayers[8] );

        Planet asteroids = new Planet( 1, 0, 0, PlanetType.AsteroidBelt, 0, true );
        asteroids.SetControllingPlayer( 0 );
        Assert.Equal( -1, asteroids.ControllingPlayer );
    }

    // A new controller takes the research station there, with the lists it is counted in and its
    // own unit data, and draws one bonus ship type that the game uses (no expansion is on here);
    // a type that is not captured keeps its owner.
    [Fact]
    public void ANewControllerCapturesTheResearchStationAndUnlocksOneBonusShipType()
    {
        TestWorld.Reset();
        Game.Instance.Options = new CurrentOptions();
        if ( Language.Current == null )
            Language.Initialize( "en" );
        ShipTypeData.Initialize();
        DatabaseContent.RecalculateCurrentBonusShipTypes();
        LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame = false;
        Game.Instance.GameRandom = new MersenneTwister( 1 );
        Player human = Game.Instance.players[0];
        Player ai = Game.Instance.players[8];
        Planet planet = TestWorld.AddPlanet();
        planet.SetControllingPlayer( 8 );
        Action<ForegroundUnitType> ars = data =>
        {
            data.ShipType = ShipType.Advanced_Research;
            data.IsCapturedOnPlanetOwnershipChange = true;
            data.UnlocksShipTypeOnCapture = true;
        };
        ForegroundObject station = TestWorld.AddUnit( 1, 8, ForegroundObjectType.AdvancedResearchStation, ars );
        ForegroundObject fighter = TestWorld.AddUnit( 2, 8, ForegroundObjectType.Fighter );
        foreach ( ForegroundObject unit in new[] { station, fighter } )
        {
            unit.SetCurrentPlanet( planet, false, true );
            ai.AddShip( unit );
        }
        ForegroundUnitType humanArs = new ForegroundUnitType( ForegroundObjectType.AdvancedResearchStation, 0, false );
        ars( humanArs );
        human.UnitTypes[ForegroundObjectType.AdvancedResearchStation] = humanArs;

        planet.SetControllingPlayer( 0 );
        Assert.Equal( 0, station.PlayerNumber );
        Assert.Same( humanArs, station.UnitData );
        Assert.Equal( new[] { station }, human.AdvancedResearchStations );
        Assert.Empty( ai.AdvancedResearchStations );
        Assert.Contains( station, planet.Units[0].AlliedUnits );
        Assert.Contains( station, planet.Units[8].EnemyUnits );
        Assert.Equal( 8, fighter.PlayerNumber );
        ShipType unlocked = Assert.Single( human.UnlockedBonusShipTypes.Keys );
        Assert.False( DatabaseContent.IsShipTypeDisabled( unlocked, true, false ) );
    }

    // Pulling in a chain places a planet that lies on its parent at the first free spot near it
    // and sends that spot once.
    [Fact]
    public void PullingInAChainPlacesTheLinkedPlanetNearItsParentWithOneCommand()
    {
        TestWorld.Reset();
        Planet parent = TestWorld.AddPlanet();
        Planet child = TestWorld.AddPlanet();
        parent.AddLinkedPlanet( child );
        parent.DisplayOnly_EffectiveGalaxyLocationCenter = ZenmevelPoint.Create( 500, 400 );
        child.DisplayOnly_EffectiveGalaxyLocationCenter = ZenmevelPoint.Create( 500, 400 );
        Game.Instance.ClientRequestedCommands.Clear();
        Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = Game.Instance.LocalPlayerNumber;
        try
        {
            parent.DisplayOnly_AlternateLayoutOperation_PullInChains();
        }
        finally
        {
            Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = -1;
        }
        ZenmevelPoint placed = child.DisplayOnly_AlternateGalaxyLayoutLocationCenters[Game.Instance.LocalPlayerNumber];
        Assert.InRange( Mat.DistanceBetweenPoints( parent.DisplayOnly_EffectiveGalaxyLocationCenter, placed ), 20, 60 );
        Assert.Single( Game.Instance.ClientRequestedCommands );
        Game.Instance.ClientRequestedCommands.Clear();
    }
}
