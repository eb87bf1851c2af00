// Stand-in for Lidgren.Network, written for this project: messages between NetServer and NetClient over TCP sockets on 127.0.0.1.

namespace Lidgren.Network
{
	public enum NetConnectionStatus
	{
		Disconnected,
		Connected,
	}
}
