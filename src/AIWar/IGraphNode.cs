using System.Collections.Generic;

namespace AIWar
{
    /// <summary>
    /// A node that GraphManipulation can lay out: it names its neighbours and takes the location
    /// chosen for it.
    /// </summary>
    public interface IGraphNode
    {
        /// <summary>
        /// The number of links, the count of ConnectedNodes.
        /// </summary>
        int NumberOfConnectedNodes { get; }

        IEnumerable<IGraphNode> ConnectedNodes { get; }

        GraphPoint Location { get; set; }
    }
}
