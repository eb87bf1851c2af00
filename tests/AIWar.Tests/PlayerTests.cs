using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Xunit;

public class PlayerTests
{
    private static ForegroundObject Producer( int Number, Planet Planet, int Metal, int Crystal, int Knowledge )
    {
        return Unit( Number, Planet, data =>
        {
            data.EffectiveMetalProduction = Metal;
            data.EffectiveCrystalProduction = Crystal;
            data.EffectiveKnowledgeProduction = Knowledge;
        } );
    }

    // Each supplied, finished producer on a planet adds its production once a second; upkeep takes
    // some away, the stores never go below zero, and above 999999 the excess shows as unused.
    [Fact]
    public void ResourceEventAddsProductionWithinTheStoreLimits()
    {
        TestWorld.Reset();
        Player player = Game.Instance.players[0];
        player.Type = PlayerType.Player;
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject miner = Producer( 1, planet, 10, 0, 0 );
        Producer( 2, planet, -3, 7, 0 );
        Producer( 3, planet, 50, 50, 0 ).HasSupply = false;
        Producer( 4, planet, 50, 50, 0 ).IsSelfBuilding = true;
        Producer( 5, null, 50, 50, 0 );

        player.DoResourceEvent();
        Assert.Equal( 7, player.StoredMetal.IntValue );
        Assert.Equal( 7, player.StoredCrystal.IntValue );
        Assert.Equal( 10, player.MetalInPerEvent.IntValue );
        Assert.Equal( -3, player.MetalInReductionPerEvent.IntValue );
        Assert.Equal( 1, player.LastMetalHarvesterCount );

        player.RemoveShip( miner );
        player.StoredMetal = (FInt)1;
        player.StoredCrystal = (FInt)999995;
        player.DoResourceEvent();
        Assert.Equal( 0, player.StoredMetal.IntValue );
        Assert.Equal( 999999, player.StoredCrystal.IntValue );
        Assert.Equal( 3, player.LastUnusedCrystal );
    }

    // A planet gives each player at most 3000 knowledge, and none where an enemy station stands
    // unless the collector may gather there.
    [Fact]
    public void KnowledgeIsCappedPerPlanetAndTakenOnlyFromFriendlyPlanets()
    {
        TestWorld.Reset();
        Player player = Game.Instance.players[0];
        player.Type = PlayerType.Player;
        Game.Instance.players[1].Team = 2;
        Planet own = TestWorld.AddPlanet();
        Planet enemy = TestWorld.AddPlanet();
        enemy.OrbitalCommandStation = TestWorld.AddUnit( 9, 1, ForegroundObjectType.MetalHarvester );
        ForegroundObject collector = Producer( 1, own, 0, 0, 200 );
        Producer( 2, enemy, 0, 0, 50 );
        player.KnowledgeFromPlanets[own.PlanetNumber] = 2900;

        player.DoResourceEvent();
        Assert.Equal( 100, player.StoredKnowledge );
        Assert.Equal( 100, player.LastExhaustedKnowledge );
        Assert.Equal( 3000, player.GetKnowledgeFromPlanet( own.PlanetNumber ) );
        Assert.False( collector.IsResourceExhausted );

        player.DoResourceEvent();
        Assert.Equal( 100, player.StoredKnowledge );
        Assert.True( collector.IsResourceExhausted );

        Producer( 3, enemy, 0, 0, 40 ).UnitData.CanGatherKnowledgeOnEnemyPlanet = true;
        player.DoResourceEvent();
        Assert.Equal( 140, player.StoredKnowledge );
    }

    // Net energy: a unit with its buy queue off draws only its low-power amount, a carrier also
    // draws for what it carries, and units still building themselves count for nothing.
    [Fact]
    public void NetEnergyCountsLowPowerPassengersAndSkipsUnfinishedUnits()
    {
        TestWorld.Reset();
        Player player = Game.Instance.players[0];
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject reactor = Unit( 1, planet, data => { data.EnergyProduction = 1000; data.EnergyUse = 0; } );
        Unit( 2, planet, data => { data.EnergyUse = 300; data.LowPowerEnergyUse = 50; } ).IsBuyQueueEnabled = false;
        ForegroundObject carrier = Unit( 3, planet, data => data.EnergyUse = 0 );
        carrier.TransportObjects = new List<ForegroundObject> { TestWorld.AddUnit( 4, 0, ForegroundObjectType.Fighter, data => data.EnergyUse = 100 ) };
        Unit( 5, planet, data => data.EnergyUse = 500 ).IsSelfBuilding = true;

        Assert.Equal( 850, player.CalculateNetEnergy( true ) );
        Assert.Equal( 1000, player.PositiveEnergy );
        Assert.Equal( 150, player.NegativeEnergy );
        reactor.IsSelfBuilding = true;
        Assert.Equal( -150, player.CalculateNetEnergy( false ) );
    }

    // Builders share short stores in proportion to what each still needs, take once a game
    // second, and a self-builder that holds its whole cost is finished at full health.
    [Fact]
    public void ConstructionSharesShortStoresAndFinishesPaidBuilds()
    {
        TestWorld.Reset();
        Player player = Game.Instance.players[0];
        player.Type = PlayerType.Player;
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject big = Builder( 1, planet, 400 );
        ForegroundObject small = Builder( 2, planet, 60 );
        player.StoredMetal = (FInt)100;
        player.StoredCrystal = (FInt)1000;

        player.PreCompileConstructionEventData();
        player.DoConstructionEvent();
        Assert.Equal( FInt.FromParts( 62, 500 ), big.StoredBuildMetal );
        Assert.Equal( FInt.FromParts( 37, 500 ), small.StoredBuildMetal );
        Assert.Equal( Mat.Zero, player.StoredMetal );
        player.StoredMetal = (FInt)1000;
        player.DoConstructionEvent();
        Assert.Equal( 1000, player.StoredMetal.IntValue );

        Game.Instance.GameSecond++;
        player.DoConstructionEvent();
        Assert.Equal( FInt.FromParts( 877, 500 ), player.StoredMetal );
        Assert.True( big.IsSelfBuilding );
        Assert.False( small.IsSelfBuilding );
        Assert.Equal( 100, small.Health );
        player.PostCompileConstructionEventData();
        Assert.Equal( new[] { big }, player.SelfBuilders );
    }

    // Taking a buy queue's front entry out gives back what its build held, and the next entry is
    // built instead (a dock whose front type is at its cap gets going again).
    [Fact]
    public void RemovingTheFrontQueueEntryRefundsItsBuildAndStartsTheNext()
    {
        TestWorld.Reset();
        Player player = Game.Instance.players[0];
        player.Type = PlayerType.Player;
        ForegroundObject dock = Unit( 1, TestWorld.AddPlanet(), data => { } );
        player.UnitTypes[ForegroundObjectType.BomberII] = new ForegroundUnitType( ForegroundObjectType.BomberII, 0, false ) { MetalCost = 100, CrystalCost = 100 };
        player.UnitTypes[ForegroundObjectType.ColonyShip] = new ForegroundUnitType( ForegroundObjectType.ColonyShip, 0, false );
        dock.AdjustBuyQueue( ForegroundObjectType.BomberII, 2 );
        dock.AdjustBuyQueue( ForegroundObjectType.ColonyShip, 1 );
        player.PreCompileConstructionEventData();
        dock.SetStoredBuildResources( (FInt)30, (FInt)20, false );

        dock.AdjustBuyQueue( ForegroundObjectType.BomberII, -2 );
        Assert.Equal( 30, player.StoredMetal.IntValue );
        Assert.Equal( 20, player.StoredCrystal.IntValue );
        Assert.Equal( Mat.Zero, dock.StoredBuildMetal );
        player.PreCompileConstructionEventData();
        Assert.Equal( ForegroundObjectType.ColonyShip, dock.NextBuildType );
    }

    private static ForegroundObject Builder( int Number, Planet Planet, int MetalCost )
    {
        ForegroundObject unit = Unit( Number, Planet, data =>
        {
            data.MetalCost = MetalCost;
            data.BuildMetalPerSecond = (FInt)100;
        } );
        unit.IsSelfBuilding = true;
        return unit;
    }

    private static ForegroundObject Unit( int Number, Planet Planet, Action<ForegroundUnitType> SetData )
    {
        ForegroundObject unit = TestWorld.AddUnit( Number, 0, ForegroundObjectType.Fighter, SetData );
        unit.SetCurrentPlanet( Planet, false, true );
        Game.Instance.players[0].AddShip( unit );
        return unit;
    }

    // A tech is bought only with its prerequisite and enough knowledge, and only once; a free
    // unlock costs nothing. (The tech data is set as the tech table has it: 1000, then 2000.)
    [Fact]
    public void ResearchSpendsKnowledgeOnlyWhenTheTechCanBeBought()
    {
        TestWorld.Reset();
        Player player = Game.Instance.players[0];
        Tech armored = AddTech( TechType.UnlockArmoredScout, 1000, TechType.None );
        Tech stealth = AddTech( TechType.UnlockStealthScout, 2000, TechType.UnlockArmoredScout );
        try
        {
            player.StoredKnowledge = 2500;
            player.ResearchTech( TechType.UnlockStealthScout, false );
            Assert.Equal( 2500, player.StoredKnowledge );
            player.ResearchTech( TechType.UnlockArmoredScout, false );
            player.ResearchTech( TechType.UnlockArmoredScout, false );
            Assert.Equal( 1500, player.StoredKnowledge );
            player.ResearchTech( TechType.UnlockStealthScout, false );
            Assert.False( player.UnlockedTechTypes.ContainsKey( TechType.UnlockStealthScout ) );
            player.ResearchTech( TechType.UnlockStealthScout, true );
            Assert.True( player.UnlockedTechTypes.ContainsKey( TechType.UnlockStealthScout ) );
            Assert.Equal( 1500, player.StoredKnowledge );
        }
        finally
        {
            RemoveTech( armored );
            RemoveTech( stealth );
        }
    }

    // The tech table is loaded with the game's text, which tests do not have; a table already
    // loaded is used as it is.
    private static Tech AddTech( TechType Type, int Cost, TechType Prerequisite )
    {
        if ( DatabaseContent.TechPrototypes.ContainsKey( Type ) )
            return null;
        Tech tech = (Tech)FormatterServices.GetUninitializedObject( typeof( Tech ) );
        tech.Type = Type;
        tech.PurchaseCost = Cost;
        tech.Prerequisite = Prerequisite;
        DatabaseContent.TechPrototypes[Type] = tech;
        return tech;
    }

    private static void RemoveTech( Tech Tech )
    {
        if ( Tech != null )
            DatabaseContent.TechPrototypes.Remove( Tech.Type );
    }

    [Fact]
    public void TeamsAreSharedByAIPlayersAndByHumansOnOneNonZeroTeam()
    {
        TestWorld.Reset();
        Game.Instance.players[2].Team = 2;
        Game.Instance.players[3].Team = 0;
        Assert.True( Player.AreSameTeam( 0, 1 ) );
        Assert.False( Player.AreSameTeam( 0, 2 ) );
        Assert.True( Player.AreSameTeam( 3, 3 ) );
        Assert.False( Player.AreSameTeam( 3, 0 ) );
        Assert.True( Player.AreSameTeam( 8, 9 ) );
        Assert.False( Player.AreSameTeam( 0, 8 ) );
        Assert.False( Player.AreSameTeam( -1, -1 ) );
    }

    // AI progression: reductions never go below the time-based floor, the mark level stops at
    // IV, and a wave has at least one ship.
    [Fact]
    public void AIProgressionKeepsItsFloorAndSetsMarkLevelAndWaveSize()
    {
        Player ai = new Player( 8 );
        ai.AIDifficulty = (FInt)7;
        ai.AIProgressionLevelTotal = 350;
        ai.NegativeAIProgressionOffset = 300;
        ai.AIProgressionLevelFloor = 120;
        Assert.Equal( 120, ai.AIProgressionLevelEffective );
        Assert.Equal( 2, ai.AITechLevel );
        Assert.Equal( 84, ai.NextWaveSize.IntValue );

        ai.AIProgressionLevelTotal = 1000;
        Assert.Equal( 4, ai.AITechLevel );
        ai.AIProgressionLevelTotal = 0;
        ai.AIProgressionLevelFloor = 0;
        Assert.Equal( 0, ai.AIProgressionLevelEffective );
        Assert.Equal( 1, ai.NextWaveSize.IntValue );
    }

    // Two humans with handicaps 1 and 0 against an AI with none differ from it by a half: the
    // result's adjusted score (logged at the end of a game) is then worked out as with no
    // difference.
    [Fact]
    public void AHandicapDifferenceBelowOneLeavesTheAdjustedScoreUnscaled()
    {
        TestWorld.Reset();
        Player[] players = Game.Instance.players;
        players[0].Type = PlayerType.Player;
        players[0].Handicap = 1;
        players[0].Score = 60000;
        players[1].Type = PlayerType.Player;
        players[8].Type = PlayerType.AI;
        if ( Language.Current == null )
            Language.Initialize( "en" );
        if ( PerformanceModeData.DefaultData == null )
            PerformanceModeData.Initialize();
        if ( UnitCapScaleData.DefaultData == null )
            UnitCapScaleData.Initialize();
        PlayerGameResult result = new PlayerGameResult( 1, new CurrentOptions(), players, 0, 600, true );
        Assert.Equal( FInt.FromParts( 0, 500 ).RawValue, result.HandicapDiff.RawValue );

        int score = result.AdjustedScore;
        result.HandicapDiff = Mat.Zero;
        Assert.Equal( result.AdjustedScore, score );
    }
}
