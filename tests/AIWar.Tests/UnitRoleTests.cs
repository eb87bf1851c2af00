using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

public class UnitRoleTests
{
    private static ForegroundObject Unit( int Number, int PlayerNumber, Planet Planet, int X, Action<ForegroundUnitType> SetData )
    {
        ForegroundObject unit = TestWorld.AddUnit( Number, PlayerNumber, ForegroundObjectType.Fighter, SetData );
        unit.LocationCenter = ZenmevelPoint.Create( X, 0 );
        unit.SetCurrentPlanet( Planet, false, true );
        Game.Instance.players[PlayerNumber].AddShip( unit );
        return unit;
    }

    // The type data gives a set of types (ExoShieldTypes) as a comma-separated list.
    [Fact]
    public void TheDataReaderReadsASetOfTypes()
    {
        MethodInfo parse = typeof( ForegroundUnitType ).GetMethod( "ParseTypeDataValue", BindingFlags.NonPublic | BindingFlags.Static );
        Dictionary<ForegroundObjectType, bool> set = (Dictionary<ForegroundObjectType, bool>)parse.Invoke( null,
            new object[] { typeof( Dictionary<ForegroundObjectType, bool> ), "MetalHarvester, CrystalHarvester" } );
        Assert.Equal( 2, set.Count );
        Assert.True( set[ForegroundObjectType.MetalHarvester] && set[ForegroundObjectType.CrystalHarvester] );
    }

    // A human player's scout arriving at a planet marks it scouted at this game second (a planet
    // scouted once already, so that no intel sound plays).
    [Fact]
    public void AScoutMakesThePlanetItReachesScouted()
    {
        TestWorld.Reset();
        Game.Instance.players[0].Type = PlayerType.Player;
        Game.Instance.GameSecond = 5;
        Planet planet = TestWorld.AddPlanet();
        planet.LastScoutedGameSecond = 1;
        Unit( 1, 0, planet, 0, data => data.IsScout = true );
        Assert.Equal( 5, planet.LastScoutedGameSecond );
    }

    // Once a game second an engineer in range adds its boost of the build's own rate to a build,
    // and repairs a damaged unit it assists by the unit's repair rate, paid from the stores.
    [Fact]
    public void EngineersInRangeSpeedABuildAndRepairADamagedUnit()
    {
        TestWorld.Reset();
        Player player = Game.Instance.players[0];
        player.Type = PlayerType.Player;
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject build = Unit( 1, 0, planet, 0, data => { data.MetalCost = 1000; data.BuildMetalPerSecond = (FInt)100; } );
        build.IsSelfBuilding = true;
        ForegroundObject damaged = Unit( 2, 0, planet, 0, data => { data.RepairHealthPerSecond = (FInt)30; data.RepairMetalPerSecond = (FInt)5; } );
        damaged.SetHealth( 50, false, false, null );
        foreach ( ForegroundObject target in new[] { build, damaged } )
        {
            ForegroundObject engineer = Unit( target.FGObjectNumber + 10, 0, planet, 0, data => { data.BuildAssistBoostRate = Mat.One; data.RepairBoostRate = Mat.One; } );
            engineer.SetObjectToAssist( target, "test", true );
            engineer.IsInAssistanceRange = true;
        }
        player.StoredMetal = (FInt)1000;

        player.PreCompileConstructionEventData();
        player.DoConstructionEvent();
        Assert.Equal( 200, build.StoredBuildMetal.IntValue );
        Assert.Equal( 80, damaged.Health );
        Assert.Equal( 795, player.StoredMetal.IntValue );
    }

    // A unit that repairs all nearby takes on the damaged allies within its engineering range,
    // and they are repaired at the next game second.
    [Fact]
    public void ARepairStationRepairsTheDamagedAlliesInItsRange()
    {
        TestWorld.Reset();
        Player player = Game.Instance.players[0];
        player.Type = PlayerType.Player;
        Game.Instance.GameSecond = 100;
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject station = Unit( 1, 0, planet, 0, data => { data.RepairsAllNearby = true; data.EngineeringRange = 1000; data.RepairBoostRate = Mat.One; } );
        ForegroundObject near = Unit( 2, 0, planet, 500, data => data.RepairHealthPerSecond = (FInt)30 );
        ForegroundObject far = Unit( 3, 0, planet, 5000, data => data.RepairHealthPerSecond = (FInt)30 );
        near.SetHealth( 50, false, false, null );
        far.SetHealth( 50, false, false, null );

        station.TryFindOtherTargets();
        player.DoConstructionEvent();
        Assert.Equal( 80, near.Health );
        Assert.Equal( 50, far.Health );
    }

    // An ally within a force field's radius is protected by it; its radius shrinks with its health.
    [Fact]
    public void AForceFieldProtectsTheAlliesInsideItsRadius()
    {
        TestWorld.Reset();
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject generator = Unit( 1, 0, planet, 0, data => { data.CreatesForceField = true; data.MaxForceFieldRadius = 2000; } );
        generator.SetHealth( 50, false, false, null );
        ForegroundObject inside = Unit( 2, 0, planet, 900, null );
        ForegroundObject outside = Unit( 3, 0, planet, 1100, null );
        generator.IsForceFieldOn = true;

        inside.TryProtections( false );
        outside.TryProtections( false );
        Assert.Equal( 1000, generator.CurrentForceFieldRadius );
        Assert.Same( generator, inside.ProtectingForceField );
        Assert.Null( outside.ProtectingForceField );
    }

    // A transport takes ships up to its capacity off the planet, and unloads them back onto it.
    [Fact]
    public void ATransportLoadsUpToItsCapacityAndUnloads()
    {
        TestWorld.Reset();
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject transport = Unit( 1, 0, planet, 0, data => data.TransportCapacity = 1 );
        ForegroundObject first = Unit( 2, 0, planet, 0, null );
        ForegroundObject second = Unit( 3, 0, planet, 0, null );
        Game.Instance.GameRandom = new MersenneTwister( 1 );

        first.TransportingObject = transport;
        second.TransportingObject = transport;
        Assert.Null( first.CurrentPlanet );
        Assert.Null( second.TransportingObject );
        Assert.Same( planet, second.CurrentPlanet );
        transport.ProgressGradualTransportUnloading( 1 );
        Assert.Empty( transport.TransportObjects );
        Assert.Same( planet, first.CurrentPlanet );
    }

    // A tractor beam holds an enemy ship in its range, up to its number of beams.
    [Fact]
    public void ATractorTurretHoldsAnEnemyShipInItsRange()
    {
        TestWorld.Reset();
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject turret = Unit( 1, 8, planet, 0, data => { data.NumberTractorBeams = 1; data.TractorBeamRange = 2000; } );
        ForegroundObject near = Unit( 2, 0, planet, 1000, data => data.MoveSpeed = 40 );
        ForegroundObject other = Unit( 3, 0, planet, 1500, data => data.MoveSpeed = 40 );
        near.EffectiveMoveSpeed = other.EffectiveMoveSpeed = 40;

        turret.TryTractorBeams();
        Assert.Same( turret, near.HeldByTractorBeam );
        Assert.Null( other.HeldByTractorBeam );
    }

    // Boosters take on the allies in their range: shield boosters raise the armour boost count,
    // munitions boosters the munitions amount of armed allies, cloakers the cloaking boost count.
    [Fact]
    public void BoostersRaiseWhatTheirFieldsSayOnAlliesInRange()
    {
        TestWorld.Reset();
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject booster = Unit( 1, 0, planet, 0, data =>
        {
            data.ShieldBoostRange = 2000;
            data.MunitionsBoostRange = 2000;
            data.MunitionsBoostAmount = Mat.One;
            data.CloakingBoostRange = 2000;
        } );
        ForegroundObject near = Unit( 2, 0, planet, 1000, null );
        ForegroundObject far = Unit( 3, 0, planet, 3000, null );

        booster.TryFindOtherTargets();
        Assert.Equal( 1, near.InternalArmorBoostedCount );
        Assert.Equal( Mat.One, near.InternalMunitionsBoostedAmount );
        Assert.Equal( 1, near.CloakingBoostedCount );
        Assert.Equal( 0, far.InternalArmorBoostedCount );
    }

    // A speed booster on the planet adds its SpeedBoostCount to its allies' move speed; an enemy's
    // speed stays as it is.
    [Fact]
    public void ASpeedBoosterRaisesItsAlliesMoveSpeed()
    {
        TestWorld.Reset();
        Planet planet = TestWorld.AddPlanet();
        Unit( 1, 0, planet, 0, data => data.SpeedBoostCount = 20 );
        Action<ForegroundUnitType> mover = data => { data.MoveSpeed = 40; data.BuyCategories = new BuyCategory[0]; };
        ForegroundObject ally = Unit( 2, 0, planet, 5000, mover );
        ForegroundObject enemy = Unit( 3, 8, planet, 5000, mover );

        ally.DoRecalculations( false, false );
        enemy.DoRecalculations( false, false );
        Assert.Equal( ally.MoveSpeed + 20, ally.EffectiveMoveSpeed );
        Assert.Equal( enemy.MoveSpeed, enemy.EffectiveMoveSpeed );
    }

    // An exo shield guarding a type of its set protects it; guarding anything else does not.
    [Fact]
    public void AnExoShieldProtectsTheHarvesterItGuards()
    {
        TestWorld.Reset();
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject harvester = TestWorld.AddUnit( 1, 0, ForegroundObjectType.MetalHarvester );
        ForegroundObject fighter = Unit( 2, 0, planet, 0, null );
        ForegroundObject shield = Unit( 3, 0, planet, 0, data => data.ExoShieldTypes[ForegroundObjectType.MetalHarvester] = true );

        shield.SetGuardingObject( fighter, false );
        Assert.Null( fighter.ProtectingExoShield );
        shield.SetGuardingObject( harvester, false );
        Assert.Same( shield, harvester.ProtectingExoShield );
    }

    // An assist order stays on a unit that can engineer, though at full health; on one that needs
    // nothing and can neither engineer nor build it is a plain move there and ends at once.
    [Fact]
    public void AnAssistOrderStaysOnAnEngineerAndIsAMoveOnAUnitThatNeedsNothing()
    {
        TestWorld.Reset();
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject engineer = Unit( 1, 0, planet, 0, data => data.EngineeringRange = 1000 );
        ForegroundObject fighter = Unit( 2, 0, planet, 0, data => data.BuyCategories = new BuyCategory[0] );
        foreach ( ForegroundObject target in new[] { engineer, fighter } )
        {
            ForegroundObject unit = Unit( target.FGObjectNumber + 10, 0, planet, 500, null );
            UnitCommand command = UnitCommand.Create( UnitCommandType.Assist );
            command.Fill( new object[] { target.FGObjectNumber, 0, -1 } );
            command.Parse( null, unit );
            command.Execute( unit );
            Assert.Equal( target == fighter, command.ToBeRemoved );
        }
    }

    // A direct attack order, sent as the program sends a right-click attack, makes the attacker
    // prefer the type of the ordinary enemy ship it is ordered onto.
    [Fact]
    public void ADirectAttackOrderMakesTheAttackerPreferTheTargetsType()
    {
        TestWorld.Reset();
        Planet planet = TestWorld.AddPlanet();
        ForegroundObject attacker = Unit( 1, 0, planet, 0, null );
        ForegroundObject target = TestWorld.AddUnit( 2, 8, ForegroundObjectType.Bomber );
        target.SetCurrentPlanet( planet, false, true );
        Game.Instance.players[0].UnitTypes[ForegroundObjectType.Bomber] = new ForegroundUnitType( ForegroundObjectType.Bomber, 0, false );

        GameCommand command = GameCommand.Create( GameCommandType.SetAttackTarget, false );
        command.Fill( "1", 2, 0, 0, -1, 0 );
        command.Execute();
        attacker.CheckExecCommands();
        Assert.Same( target, attacker.ObjectToKill );
        Assert.Equal( ForegroundObjectType.Bomber, attacker.PreferredTargetType );
    }
}
