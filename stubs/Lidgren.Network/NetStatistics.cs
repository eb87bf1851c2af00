// Stand-in for Lidgren.Network, written for this project: messages between NetServer and NetClient over TCP sockets on 127.0.0.1.

namespace Lidgren.Network
{
	/// <summary>
	/// Bytes that went over the sockets of one server or client, frame headers included.
	/// </summary>
	public class NetStatistics
	{
		public long BytesReceived { get; internal set; }
		public long BytesSent { get; internal set; }
	}
}
