using System;
using System.Reflection;
using Xunit;

public class ForegroundObjectTests
{
    // Health stays within 0 and the maximum, an invincible unit takes no damage, and a unit still
    // building itself loses stored build metal instead (a quarter a hit point here) with its health
    // following the share of its cost it holds.
    [Fact]
    public void DamageLowersHealthInItsRangeOrTheStoredBuildResources()
    {
        TestWorld.Reset();
        ForegroundObject unit = TestWorld.AddUnit( 1, 0, ForegroundObjectType.Fighter );
        unit.SetHealth( 150, true, true, null );
        Assert.Equal( 100, unit.Health );
        unit.SetHealth( -5, true, true, null );
        Assert.Equal( 0, unit.Health );

        ForegroundObject invincible = TestWorld.AddUnit( 2, 0, ForegroundObjectType.Fighter, data => data.IsInvincible = true );
        invincible.SetHealth( 30, true, true, null );
        Assert.Equal( 100, invincible.Health );

        ForegroundObject building = TestWorld.AddUnit( 3, 0, ForegroundObjectType.Fighter, data =>
        {
            data.MaxHealth = 1600;
            data.MetalCost = 400;
            data.BuildMetalLostPerHitPoint = FInt.FromParts( 0, 250 );
        } );
        building.IsSelfBuilding = true;
        building.SetStoredBuildResources( (FInt)100, Mat.Zero, false );
        Assert.Equal( 400, building.Health );
        building.SetHealth( 300, true, true, null );
        Assert.Equal( 75, building.StoredBuildMetal.IntValue );
        Assert.Equal( 300, building.Health );
    }

    // An AI unit whose type has KillNegativeAIProgression (a data centre) lowers the AI's effective
    // progress when it dies with its events; a type with PositiveAIProgressionOnDeath raises it.
    [Fact]
    public void ADyingUnitLowersOrRaisesAIProgressByItsType()
    {
        TestWorld.Reset();
        if ( Language.Current == null )
            Language.Initialize( "en" );
        Player ai = Game.Instance.players[8];
        ai.Type = PlayerType.AI;
        ai.AIProgressionLevelTotal = 100;
        Planet planet = TestWorld.AddPlanet();
        UnityRenderer renderer = Game.Instance.renderer;
        Game.Instance.renderer = null; // the progress alerts are then not drawn

        ForegroundObject dataCenter = TestWorld.AddUnit( 1, 8, ForegroundObjectType.DataCenter, data => data.KillNegativeAIProgression = 10 );
        dataCenter.SetCurrentPlanet( planet, true, true );
        dataCenter.RemovalEventCleanup( true );
        Assert.Equal( 90, ai.AIProgressionLevelEffective );

        ForegroundObject raiser = TestWorld.AddUnit( 2, 0, ForegroundObjectType.Fighter, data => data.PositiveAIProgressionOnDeath = 25 );
        raiser.SetCurrentPlanet( planet, true, true );
        raiser.RemovalEventCleanup( true );
        Assert.Equal( 115, ai.AIProgressionLevelEffective );
        Game.Instance.renderer = renderer;
    }

    // A Zenith reserve (SpawnsShipsOnDeath) that a player destroys sends that player ships of its
    // Zenith buy category worth 600 ship cap: a type of multiplier 1 counts 1 a ship, and the
    // dying stops there.
    [Fact]
    public void ADestroyedZenithReserveSendsItsKillerShipsWorth600ShipCap()
    {
        TestWorld.Reset();
        Game game = Game.Instance;
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject reserve = TestWorld.AddUnit( 1, 8, ForegroundObjectType.ZenithReserveShipsI, data => data.SpawnsShipsOnDeath = true );
        reserve.SetCurrentPlanet( planet, true, true );
        game.players[0].UnitTypes[ForegroundObjectType.ZenithBombardment] = new ForegroundUnitType( ForegroundObjectType.ZenithBombardment, 0, false );
        Buy zenithI = new Buy();
        zenithI.SubTypes.Add( ForegroundObjectType.ZenithBombardment );
        DatabaseContent.BuyCategories[BuyCategory.ZenithI] = zenithI;
        bool host = game.IsGameHost;
        game.IsGameHost = true;
        game.ClientRequestedCommands.Clear();
        try
        {
            reserve.DyingActions( 0 );
            Assert.Equal( 600, game.ClientRequestedCommands.FindAll( c => c.Type == GameCommandType.AIBuyShip && c.GetInt( 1 ) == (int)ForegroundObjectType.ZenithBombardment && c.GetInt( 2 ) == 0 ).Count );
        }
        finally
        {
            game.ClientRequestedCommands.Clear();
            DatabaseContent.BuyCategories.Remove( BuyCategory.ZenithI );
            game.IsGameHost = host;
        }
    }

    // A unit with EMPSecondsOnDeath (the EMP missiles and warheads) paralyses the units of its
    // planet for that long when it dies.
    [Fact]
    public void AnEMPsDeathParalysesTheUnitsOfItsPlanet()
    {
        TestWorld.Reset();
        GameSettings settings = Game.Instance.GameSettings;
        Game.Instance.GameSettings = new GameSettings { DisableSound = true }; // the blast's sound
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject target = TestWorld.AddUnit( 1, 8, ForegroundObjectType.Fighter );
        target.SetCurrentPlanet( planet, true, true );
        ForegroundObject emp = TestWorld.AddUnit( 2, 0, ForegroundObjectType.EMP, data => data.EMPSecondsOnDeath = 30 );
        emp.SetCurrentPlanet( planet, true, true );
        emp.RemovalEventCleanup( true );
        Assert.Equal( 30, target.ParalysisSeconds );
        Game.Instance.GameSettings = settings;
    }

    // Units of one type on a planet share a leader's target lists only while both roam freely:
    // the lists of units that stay where they are hold only what each can reach from its place.
    [Fact]
    public void OnlyFreeRoamingUnitsShareALeadersTargetLists()
    {
        TestWorld.Reset();
        AggregateTargetting.PerformCleanupForClearEntireGame();
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject leader = TestWorld.AddUnit( 1, 0, ForegroundObjectType.Fighter, data => data.AggregateTargettingInclusionRadius = 1250 );
        ForegroundObject other = TestWorld.AddUnit( 2, 0, ForegroundObjectType.Fighter, data => data.AggregateTargettingInclusionRadius = 1250 );
        foreach ( ForegroundObject unit in new ForegroundObject[] { leader, other } )
        {
            unit.SetCurrentPlanet( planet, true, true );
            unit.IsBuyQueueEnabled = true;
            unit.EffectiveMoveSpeed = 40;
        }
        AggregateTargetting.SetAggregateTargeting( leader, true );
        Assert.False( AggregateTargetting.SetAggregateTargeting( other, true ) );

        leader.IsFreeRoaming = true;
        other.IsFreeRoaming = true;
        Assert.True( AggregateTargetting.SetAggregateTargeting( other, true ) );
        Assert.Same( leader, other.AggregateTargettingDataSource );
    }

    // A leader whose own target search has not run yet (it was throttled) has no lists; a unit of
    // a type that rolls copied lists still joins it, starting its copy at the front.
    [Fact]
    public void AUnitJoinsALeaderThatHasNoTargetListsYet()
    {
        TestWorld.Reset();
        AggregateTargetting.PerformCleanupForClearEntireGame();
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject leader = TestWorld.AddUnit( 1, 0, ForegroundObjectType.Fighter, data => { data.AggregateTargettingInclusionRadius = 1250; data.AggregateTargettingRollsCopiedLists = true; } );
        ForegroundObject other = TestWorld.AddUnit( 2, 0, ForegroundObjectType.Fighter, data => { data.AggregateTargettingInclusionRadius = 1250; data.AggregateTargettingRollsCopiedLists = true; } );
        foreach ( ForegroundObject unit in new ForegroundObject[] { leader, other } )
        {
            unit.SetCurrentPlanet( planet, true, true );
            unit.IsBuyQueueEnabled = true;
            unit.IsFreeRoaming = true;
            unit.EffectiveMoveSpeed = 40;
        }
        AggregateTargetting.SetAggregateTargeting( leader, true );
        Assert.True( AggregateTargetting.SetAggregateTargeting( other, true ) );
        Assert.Same( leader, other.AggregateTargettingDataSource );
        Assert.Equal( 0, leader.AggregateTargettingRollAmount_All );
    }

    // A player's ship on an AI planet ranges a guardian by the guardian's own place: one that left
    // its guard post to come within range is a target, though its post is out of range.
    [Fact]
    public void AShipTargetsAGuardianInRangeWhoseGuardPostIsOutOfRange()
    {
        TestWorld.Reset();
        Game.Instance.GameSecond = 1000; // the station was last angered long ago
        Game.Instance.players[0].Type = PlayerType.Player;
        Game.Instance.players[0].Team = 2;
        Game.Instance.players[1].Type = PlayerType.AI;
        Game.Instance.players[1].Team = 1;
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject station = TestWorld.AddUnit( 1, 1, ForegroundObjectType.OrbitalCommandStationAI, data => data.ShipType = ShipType.Command_Station );
        ForegroundObject post = TestWorld.AddUnit( 2, 1, ForegroundObjectType.AIMissileGuardPost, data => { data.ShipType = ShipType.Command_Post; data.IsGuardedUnit = true; } );
        ForegroundObject guardian = TestWorld.AddUnit( 3, 1, ForegroundObjectType.Fighter );
        ForegroundObject ship = TestWorld.AddUnit( 4, 0, ForegroundObjectType.Fighter, data =>
        {
            data.AttackPower = 100;
            data.AttackRange = 5000;
            data.AttackRangeOuterAndRadius = 7000;
            data.AttackRangeOuterAndRadius10X = 70000;
            data.AttackRangeGuardOuter = 21000;
        } );
        station.SetPosition( 0, 20000 );
        post.SetPosition( 15000, 0 );
        guardian.SetPosition( 3000, 0 );
        foreach ( ForegroundObject unit in new ForegroundObject[] { station, post, guardian, ship } )
            unit.SetCurrentPlanet( planet, true, true );
        planet.OrbitalCommandStation = station;
        guardian.GuardingObject = post;

        typeof( ForegroundObject ).GetMethod( "UpdateTargetList", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( ship, null );
        Assert.Contains( guardian, ship.BestObjectsToKillWorking );
    }

    // An explosion that hits a set number of units (NumberSecondaryShots) hits the unit that set
    // it off first, also when no other unit is in its range.
    [Fact]
    public void AnExplosionHitsTheUnitThatSetItOffWhenItIsAlone()
    {
        TestWorld.Reset();
        Game.Instance.players[0].Type = PlayerType.Player;
        Game.Instance.players[0].Team = 2;
        Game.Instance.players[1].Type = PlayerType.AI;
        Game.Instance.players[1].Team = 1;
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject ship = TestWorld.AddUnit( 1, 0, ForegroundObjectType.Fighter );
        ForegroundObject mine = TestWorld.AddUnit( 2, 1, ForegroundObjectType.Fighter, data =>
        {
            data.AttackPower = 30;
            data.ExplosionsEqualsDeath = true;
            data.ExplosionRange = 1000;
            data.NumberSecondaryShots = 1;
        } );
        ship.SetCurrentPlanet( planet, true, true );
        mine.SetCurrentPlanet( planet, true, true );
        mine.ObjectThatTriggeredAreaDamage = ship;
        mine.RemovalEventCleanup( true );
        Assert.Equal( 70, ship.Health );
    }

    // A fleet ship that shot reflection can hurt (a fighter, by the unit data) picks an ordinary
    // enemy in range ahead of a Zenith mirror (ReflectsIncomingAttacks in the data) nearer to it.
    [Fact]
    public void AShipNotImmuneToReflectionTargetsAnOrdinaryEnemyBeforeAZenithMirror()
    {
        NewGameTests.RunInFreshProgram( PickATargetBesideAMirror );
    }

    private static void PickATargetBesideAMirror()
    {
        try
        {
            NewGameTests.StartProgram(); // it reads the unit data
            TestWorld.Reset();
            Game.Instance.players[0].Type = PlayerType.Player;
            Game.Instance.players[0].Team = 2;
            Game.Instance.players[1].Type = PlayerType.AI;
            Game.Instance.players[1].Team = 1;
            Planet planet = TestWorld.AddPlanet();
            ForegroundObject mirror = TestWorld.AddUnit( 1, 1, ForegroundObjectType.ZenithMirror );
            ForegroundObject enemy = TestWorld.AddUnit( 2, 1, ForegroundObjectType.Fighter );
            ForegroundObject ship = TestWorld.AddUnit( 3, 0, ForegroundObjectType.Fighter );
            Assert.True( mirror.UnitData.ReflectsIncomingAttacks && !ship.UnitData.IsImmuneToShotReflection );
            mirror.SetPosition( 500, 0 );
            enemy.SetPosition( 1000, 0 );
            foreach ( ForegroundObject unit in new ForegroundObject[] { mirror, enemy, ship } )
                unit.SetCurrentPlanet( planet, true, true );

            typeof( ForegroundObject ).GetMethod( "UpdateTargetList", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( ship, null );
            ship.SetBestObjectToKill();
            Assert.Equal( 2, ship.BestObjectsToKillWorking.Count );
            Assert.Equal( ForegroundObjectType.Fighter, ship.ObjectToKill.Type );
        }
        catch ( Exception e )
        {
            AppDomain.CurrentDomain.SetData( "failure", e.ToString() );
        }
    }
}
