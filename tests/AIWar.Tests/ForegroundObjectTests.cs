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
}
