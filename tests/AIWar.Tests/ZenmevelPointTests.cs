using System.Collections.Generic;
using Xunit;

public class ZenmevelPointTests
{
    [Fact]
    public void PointsCompareByValue()
    {
        ZenmevelPoint point = ZenmevelPoint.Create( 3, 4 );
        Assert.True( point == ZenmevelPoint.Create( 3, 4 ) );
        Assert.True( point != ZenmevelPoint.Create( 4, 3 ) );
        Dictionary<ZenmevelPoint, int> waiting = new Dictionary<ZenmevelPoint, int>();
        waiting[point] = 1;
        waiting[ZenmevelPoint.Create( 3, 4 )]++;
        Assert.Equal( 2, waiting[point] );
        Assert.Equal( "(3,4)", point.ToString() );
    }

    [Fact]
    public void ToVector2KeepsTheCoordinates()
    {
        UnityEngine.Vector2 position = ZenmevelPoint.Create( -3, 40 ).ToVector2();
        Assert.Equal( -3f, position.x );
        Assert.Equal( 40f, position.y );
    }
}
