/*
 * Lays out graph nodes on screen coordinates. AttemptToUntangleGraph sorts the nodes into buckets
 * by how many connections each has, then places them on a grid row by row, fewest connections
 * first. SecondAttemptToUntangleGraph builds a TemporaryGraph working copy and repeats two
 * reductions on it: folding a node with one live link into its neighbour, and pruning a node with
 * two live links into a direct link between its neighbours. TemporaryGraphNode keeps its full link
 * list and a shrinking live one, and records what it absorbed. The graph's live-node list and each
 * node's live links therefore have to change together.
 */
using System.Collections.Generic;

namespace AIWar
{
    public static class GraphManipulation
    {
        public static void AttemptToUntangleGraph(IEnumerable<IGraphNode> Nodes, int MinimumDistanceBetweenNodes, int OffsetX, int OffsetY, int MinimumX, int MinimumY, int MaximumX, int MaximumY)
        {
            // Buckets are keyed by connection count, and nodes in a bucket keep their input order.
            // MostConnections stays -1 for empty input, so the placement loop below never runs.
            Dictionary<int, List<IGraphNode>> SortedNodes = new Dictionary<int, List<IGraphNode>>();
            int MostConnections = -1;
            foreach (IGraphNode node in Nodes)
            {
                if (!SortedNodes.ContainsKey(node.NumberOfConnectedNodes)) SortedNodes[node.NumberOfConnectedNodes] = new List<IGraphNode>();
                SortedNodes[node.NumberOfConnectedNodes].Add(node);
                if (MostConnections == -1 || MostConnections < node.NumberOfConnectedNodes) MostConnections = node.NumberOfConnectedNodes;
            }

            // Number of grid steps across the allowed area; a zero MinimumDistanceBetweenNodes
            // throws DivideByZeroException here. Columns run from 0 to width inclusive, so a row
            // holds width + 1 nodes. For example, with MaximumX - MinimumX = 100 and a distance of
            // 20, width is 5 and X takes OffsetX + 0, 20, 40, 60, 80 and 100.
            int width = (MaximumX - MinimumX) / MinimumDistanceBetweenNodes;
            int height = (MaximumY - MinimumY) / MinimumDistanceBetweenNodes;
            int CurrentHeight = 0;
            int CurrentWidth = 0;
            // Counts are walked upward so the least connected nodes fill the first rows; counts
            // with no nodes are skipped.
            for (int iMostConnections = 0; iMostConnections <= MostConnections; iMostConnections++)
            {
                if (!SortedNodes.ContainsKey(iMostConnections)) continue;
                foreach (IGraphNode node in SortedNodes[iMostConnections])
                {
                    GraphPoint point;
                    point.X = OffsetX + CurrentWidth * MinimumDistanceBetweenNodes;
                    point.Y = OffsetY + CurrentHeight * MinimumDistanceBetweenNodes;
                    // The node takes the current cell before the cursor moves, so column width is
                    // still filled before the cursor wraps to column 0 of the next row.
                    node.Location = point;
                    if (CurrentWidth >= width)
                    {
                        CurrentWidth = 0;
                        CurrentHeight++;
                    }
                    else
                    {
                        CurrentWidth++;
                    }
                }
            }
        }

        public static void SecondAttemptToUntangleGraph(IEnumerable<IGraphNode> Nodes, int MinimumDistanceBetweenNodes, int OffsetX, int OffsetY, int MinimumX, int MinimumY, int MaximumX, int MaximumY)
        {
            TemporaryGraph graph = new TemporaryGraph();
            TemporaryGraphNode newNode;
            foreach (IGraphNode node in Nodes)
            {
                newNode = new TemporaryGraphNode();
                newNode.Graph = graph;
                newNode.ActualNode = node;
                foreach (IGraphNode node2 in node.ConnectedNodes)
                {
                }
            }
            // Each pass runs the folding step, and runs the pruning step only if folding changed
            // nothing, because || skips the second call once the first returns true. The loop ends
            // after a pass in which neither step changed the graph.
            bool WantToProceed = true;
            while (WantToProceed)
            {
                WantToProceed = false;
                WantToProceed = WantToProceed || TryFoldSingleEdgeNodes(graph);
                WantToProceed = WantToProceed || TryPruneTwoEdgeNodes(graph);
            }
        }

        /// <summary>
        /// Folds every live node with exactly one live link into that neighbour. A fold can leave
        /// the neighbour with a single link in turn, so the search is redone until a pass finds no
        /// such node. Returns true when at least one fold happened.
        /// </summary>
        private static bool TryFoldSingleEdgeNodes(TemporaryGraph Graph)
        {
            bool Success = false;
            bool Continue = true;
            while (Continue)
            {
                Continue = false;
                List<TemporaryGraphNode> NodesWithOneEdge = Graph.GetNodesOfCardinality(1);
                Continue = NodesWithOneEdge.Count > 0;
                foreach (TemporaryGraphNode node in NodesWithOneEdge)
                {
                    node.NonFoldedNonPrunedConnectedNodes[0].Enfold(node);
                }
                Success = Success || Continue;
            }
            return Success;
        }

        /// <summary>
        /// Replaces each live node with exactly two live links by a direct link between its two
        /// neighbours, with the first neighbour doing the prune. This repeats until a pass finds no
        /// such node, and returns true when at least one prune happened.
        /// </summary>
        private static bool TryPruneTwoEdgeNodes(TemporaryGraph Graph)
        {
            bool Success = false;
            bool Continue = true;
            while (Continue)
            {
                Continue = false;
                List<TemporaryGraphNode> NodesWithTwoEdges = Graph.GetNodesOfCardinality(2);
                Continue = NodesWithTwoEdges.Count > 0;
                foreach (TemporaryGraphNode node in NodesWithTwoEdges)
                {
                    node.NonFoldedNonPrunedConnectedNodes[0].Prune(node, node.NonFoldedNonPrunedConnectedNodes[1]);
                }
                Success = Success || Continue;
            }
            return Success;
        }
    }

    /// <summary>
    /// AllNodes holds every node of the working copy; NonFoldedNonPrunedNodes holds only the live
    /// ones, which Enfold and Prune shrink.
    /// </summary>
    public class TemporaryGraph
    {
        public List<TemporaryGraphNode> AllNodes = new List<TemporaryGraphNode>();
        public List<TemporaryGraphNode> NonFoldedNonPrunedNodes = new List<TemporaryGraphNode>();

        /// <summary>
        /// The live nodes (neither folded nor pruned) with exactly Cardinality live links, in
        /// NonFoldedNonPrunedNodes order. The list is new on each call, so folding or pruning while
        /// walking it does not change it.
        /// </summary>
        public List<TemporaryGraphNode> GetNodesOfCardinality(int Cardinality)
        {
            List<TemporaryGraphNode> Result = new List<TemporaryGraphNode>();
            foreach (TemporaryGraphNode node in NonFoldedNonPrunedNodes)
            {
                if (node.NonFoldedNonPrunedConnectedNodes.Count == Cardinality) Result.Add(node);
            }
            return Result;
        }
    }

    /// <summary>
    /// One node of the working copy, wrapping ActualNode, with its full links, live links and the
    /// nodes it has absorbed.
    /// </summary>
    public class TemporaryGraphNode
    {
        public TemporaryGraph Graph;
        public IGraphNode ActualNode;
        public List<TemporaryGraphNode> AllConnectedNodes = new List<TemporaryGraphNode>();
        /// <summary>
        /// Live links only. Enfold and Prune remove entries, and Prune can add a shortcut link, so
        /// its Count is what GetNodesOfCardinality tests.
        /// </summary>
        public List<TemporaryGraphNode> NonFoldedNonPrunedConnectedNodes = new List<TemporaryGraphNode>();
        public List<TemporaryGraphNode> EnfoldedNodes = new List<TemporaryGraphNode>();
        /// <summary>
        /// Keyed by the far end of a shortcut link, giving the node that was pruned to make it. A
        /// later prune toward the same end overwrites the entry.
        /// </summary>
        public Dictionary<TemporaryGraphNode, TemporaryGraphNode> PrunedNodes = new Dictionary<TemporaryGraphNode, TemporaryGraphNode>();

        /// <summary>
        /// Folds Node, a live neighbour, into this node: Node goes to EnfoldedNodes and leaves the
        /// live links of both nodes and the graph's live nodes. AllConnectedNodes is kept as it was.
        /// </summary>
        public void Enfold(TemporaryGraphNode Node)
        {
            EnfoldedNodes.Add(Node);
            NonFoldedNonPrunedConnectedNodes.Remove(Node);
            Node.NonFoldedNonPrunedConnectedNodes.Remove(this);
            Graph.NonFoldedNonPrunedNodes.Remove(Node);
        }

        /// <summary>
        /// Prunes Node, which sits between this node and OtherEnd: the path this - Node - OtherEnd
        /// becomes one live link this - OtherEnd (not doubled if they were linked already), and both
        /// ends remember Node in PrunedNodes under the other end.
        /// </summary>
        public void Prune(TemporaryGraphNode Node, TemporaryGraphNode OtherEnd)
        {
            PrunedNodes[OtherEnd] = Node;
            OtherEnd.PrunedNodes[this] = Node;
            NonFoldedNonPrunedConnectedNodes.Remove(Node);
            OtherEnd.NonFoldedNonPrunedConnectedNodes.Remove(Node);
            if (!NonFoldedNonPrunedConnectedNodes.Contains(OtherEnd)) NonFoldedNonPrunedConnectedNodes.Add(OtherEnd);
            if (!OtherEnd.NonFoldedNonPrunedConnectedNodes.Contains(this)) OtherEnd.NonFoldedNonPrunedConnectedNodes.Add(this);
            Node.NonFoldedNonPrunedConnectedNodes.Clear();
            Graph.NonFoldedNonPrunedNodes.Remove(Node);
        }
    }
}
