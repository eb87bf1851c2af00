// Stand-in for Lidgren.Network, written for this project: messages between NetServer and NetClient over TCP sockets on 127.0.0.1.

namespace Lidgren.Network
{
	/// <summary>
	/// Every message goes over one TCP socket, so every channel is reliable and in order.
	/// </summary>
	public enum NetChannel
	{
		ReliableInOrder1,
	}
}
