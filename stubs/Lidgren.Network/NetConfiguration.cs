// Stand-in for Lidgren.Network, written for this project: messages between NetServer and NetClient over TCP sockets on 127.0.0.1.

namespace Lidgren.Network
{
	public class NetConfiguration
	{
		/// <summary>
		/// Sent when a client connects; a server refuses a client whose identifier differs.
		/// </summary>
		internal string AppIdentifier;
		public int MaxConnections = 32;
		/// <summary>
		/// Given to each socket as its send buffer size.
		/// </summary>
		public int SendBufferSize = 131071;
		/// <summary>
		/// Kept for the callers; TCP cuts its own packets, so nothing reads it.
		/// </summary>
		public int MaximumTransmissionUnit = 1400;
		/// <summary>
		/// The port a server listens on.
		/// </summary>
		public int Port;

		public NetConfiguration(string AppIdentifier)
		{
			this.AppIdentifier = AppIdentifier;
		}
	}
}
