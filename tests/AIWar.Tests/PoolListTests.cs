using Xunit;

public class PoolListTests
{
    // The command pool hands commands back in the order they were returned, and a full ring drops
    // what does not fit.
    [Fact]
    public void HandsItemsBackInOrderAndHoldsOneLessThanItsSize()
    {
        PoolList<string> pool = new PoolList<string>( 3 );
        pool.AddItem( "a" );
        pool.AddItem( "b" );
        pool.AddItem( "c" );
        Assert.Equal( "a", pool.GetAndRemoveItem() );
        Assert.Equal( "b", pool.GetAndRemoveItem() );
        Assert.Null( pool.GetAndRemoveItem() );
    }
}
