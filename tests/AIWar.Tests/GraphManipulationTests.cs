using AIWar;
using Xunit;

public class GraphManipulationTests
{
    private static TemporaryGraphNode Node( TemporaryGraph Graph )
    {
        TemporaryGraphNode node = new TemporaryGraphNode();
        node.Graph = Graph;
        Graph.AllNodes.Add( node );
        Graph.NonFoldedNonPrunedNodes.Add( node );
        return node;
    }

    private static void Link( TemporaryGraphNode A, TemporaryGraphNode B )
    {
        A.AllConnectedNodes.Add( B );
        B.AllConnectedNodes.Add( A );
        A.NonFoldedNonPrunedConnectedNodes.Add( B );
        B.NonFoldedNonPrunedConnectedNodes.Add( A );
    }

    // Pruning a - b - c leaves one live link a - c (never two) with b remembered by both ends;
    // folding the leaf d into a takes it out of the live graph.
    [Fact]
    public void PruningJoinsTheEndsOnceAndFoldingRemovesTheLeaf()
    {
        TemporaryGraph graph = new TemporaryGraph();
        TemporaryGraphNode a = Node( graph ), b = Node( graph ), c = Node( graph ), d = Node( graph );
        Link( a, b );
        Link( b, c );
        Link( a, d );

        a.Prune( b, c );
        Assert.Equal( new[] { d, c }, a.NonFoldedNonPrunedConnectedNodes );
        Assert.Equal( new[] { a }, c.NonFoldedNonPrunedConnectedNodes );
        Assert.Same( b, a.PrunedNodes[c] );
        Assert.Same( b, c.PrunedNodes[a] );
        Assert.Empty( b.NonFoldedNonPrunedConnectedNodes );
        Assert.Equal( new[] { c, d }, graph.GetNodesOfCardinality( 1 ) );

        // Already linked ends keep a single link.
        TemporaryGraphNode e = Node( graph );
        Link( a, e );
        Link( e, c );
        a.Prune( e, c );
        Assert.Equal( new[] { d, c }, a.NonFoldedNonPrunedConnectedNodes );

        a.Enfold( d );
        Assert.Equal( new[] { d }, a.EnfoldedNodes );
        Assert.Equal( new[] { c }, a.NonFoldedNonPrunedConnectedNodes );
        Assert.Empty( d.NonFoldedNonPrunedConnectedNodes );
        Assert.Equal( new[] { a, c }, graph.NonFoldedNonPrunedNodes );
    }
}
