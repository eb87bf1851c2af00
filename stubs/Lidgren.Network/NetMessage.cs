// Stand-in for Lidgren.Network, written for this project: messages between NetServer and NetClient over TCP sockets on 127.0.0.1.

namespace Lidgren.Network
{
	/// <summary>
	/// A message waiting for ReadMessage.
	/// </summary>
	internal class NetMessage
	{
		public NetMessageType Type;
		public byte[] Data;
		public NetConnection Sender;
	}
}
