using System;
using System.Runtime.Serialization;
using Xunit;

public class PlayerTests
{
    private static ForegroundObject Producer( int Number, Planet Planet, int Metal, int Crystal, int Knowledge )
    {
        ForegroundObject unit = TestWorld.AddUnit( Number, 0, ForegroundObjectType.MetalHarvester, data =>
        {
            data.EffectiveMetalProduction = Metal;
            data.EffectiveCrystalProduction = Crystal;
            data.EffectiveKnowledgeProduction = Knowledge;
        } );
        unit.SetCurrentPlanet( Planet, false, true );
        Game.Instance.players[0].AddShip( unit );
        return unit;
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
}
