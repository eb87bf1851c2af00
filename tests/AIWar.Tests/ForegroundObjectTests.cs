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
}
