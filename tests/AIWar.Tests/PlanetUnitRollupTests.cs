using Xunit;

public class PlanetUnitRollupTests
{
    // A unit moving between planets leaves every rollup of the old planet and is counted once in
    // each rollup of the new one, including the rollup the two AI slots share (offered it twice).
    [Fact]
    public void AMovedUnitIsCountedOnceAndOnlyWhereItIs()
    {
        TestWorld.Reset();
        Planet from = TestWorld.AddPlanet();
        Planet to = TestWorld.AddPlanet();
        ForegroundObject fighter = TestWorld.AddUnit( 1, 0, ForegroundObjectType.Fighter, data => data.MoveSpeed = 100 );

        fighter.SetCurrentPlanet( from, false, true );
        from.Units[0].AddShip( fighter );
        Assert.Single( from.Units[0].Units );
        Assert.Equal( 1, from.Units[0].ShipTypeCounts[ForegroundObjectType.Fighter] );
        Assert.Single( from.Units[8].EnemyMobile );

        fighter.SetCurrentPlanet( to, false, true );
        Assert.Empty( from.Units[0].Units );
        Assert.Empty( from.Units[0].AlliedUnits );
        Assert.Equal( 0, from.Units[0].ShipTypeCounts[ForegroundObjectType.Fighter] );
        Assert.Empty( from.Units[8].EnemyUnits );
        Assert.Single( to.Units[0].Units );
        Assert.Single( to.Units[8].EnemyUnits );
        Assert.Same( to.Units[0], fighter.CurrentRollup );
    }
}
