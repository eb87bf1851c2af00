// Stand-in for Lidgren.Network, written for this project: messages between NetServer and NetClient over TCP sockets on 127.0.0.1.

namespace Lidgren.Network
{
	/// <summary>
	/// What a message read by ReadMessage holds.
	/// </summary>
	public enum NetMessageType
	{
		Data,
		StatusChanged,
		ConnectionApproval,
		ConnectionRejected,
		ServerDiscovered,
		DebugMessage,
		VerboseDebugMessage,
	}
}
