// Stand-in for Lidgren.Network, written for this project: messages between NetServer and NetClient over TCP sockets on 127.0.0.1.
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Lidgren.Network
{
	/// <summary>
	/// Connects to one server on this machine. Status turns Connected once the server has approved it.
	/// </summary>
	public class NetClient : NetPeer
	{
		private NetConnection serverConnection = null;
		private List<NetConnection> discoveries = new List<NetConnection>();

		public NetClient(NetConfiguration Config) : base(Config)
		{
		}

		/// <summary>
		/// Nothing to open yet: Connect and DiscoverLocalServers open their own sockets.
		/// </summary>
		public void Start()
		{
		}

		public NetConnectionStatus Status
		{
			get { return serverConnection == null ? NetConnectionStatus.Disconnected : serverConnection.Status; }
		}

		/// <summary>
		/// Throws nothing, as the library does: only 127.0.0.1 and the rest of the loopback range can
		/// answer, any other address never does, and a refused connection is told by a status change
		/// that the next ReadMessage hands out. Either way the status stays Disconnected.
		/// </summary>
		public void Connect(IPEndPoint EndPoint)
		{
			Disconnect(string.Empty);
			serverConnection = null;
			if (!IPAddress.IsLoopback(EndPoint.Address))
				return;

			try
			{
				serverConnection = NetConnection.Open(this, EndPoint);
				serverConnection.SendFrame(NetConnection.FrameHello, NetConnection.StringBytes(Configuration.AppIdentifier));
			}
			catch (SocketException ex)
			{
				Enqueue(NetMessageType.StatusChanged, NetConnection.StringBytes("Failed to establish connection: " + ex.Message), null);
			}
		}

		public void Disconnect(string Reason)
		{
			if (serverConnection != null)
				serverConnection.Disconnect(Reason, 0);
		}

		/// <summary>
		/// Asks 127.0.0.1 at Port, once: a server there answers at once, so there is nothing to repeat
		/// or wait for. With no server there, nothing is found.
		/// </summary>
		public void DiscoverLocalServers(int Port, float RepeatSeconds, float TimeoutSeconds)
		{
			try
			{
				NetConnection connection = NetConnection.Open(this, new IPEndPoint(IPAddress.Loopback, Port));
				connection.SendFrame(NetConnection.FrameDiscoveryRequest, new byte[0]);
				discoveries.Add(connection);
			}
			catch (SocketException) {}
		}

		public NetConnection GetConnection(IPEndPoint EndPoint)
		{
			if (serverConnection != null && serverConnection.RemoteEndPoint.Equals(EndPoint))
				return serverConnection;
			return null;
		}

		public bool ReadMessage(NetBuffer Buffer, out NetMessageType Type)
		{
			NetConnection sender;
			return ReadNextMessage(Buffer, out Type, out sender);
		}

		public void SendMessage(NetBuffer Buffer, NetChannel Channel)
		{
			if (serverConnection == null)
				throw new NetException("Not connected");

			serverConnection.SendFrame(NetConnection.FrameData, Buffer.ToArray());
		}

		internal override void Poll()
		{
			if (serverConnection != null)
			{
				serverConnection.Flush();
				serverConnection.Receive();
			}

			foreach (NetConnection connection in discoveries.ToArray())
			{
				connection.Flush();
				connection.Receive();
			}
			discoveries.RemoveAll(connection => connection.IsClosed);
		}

		internal override void HandleFrame(NetConnection Connection, byte Kind, byte[] Payload)
		{
			if (Kind == NetConnection.FrameApproved)
				Connection.SetConnected();
			else if (Kind == NetConnection.FrameRejected)
			{
				Enqueue(NetMessageType.ConnectionRejected, Payload, Connection);
				Connection.Close("Rejected");
			}
			else if (Kind == NetConnection.FrameDiscoveryResponse)
			{
				Enqueue(NetMessageType.ServerDiscovered, Payload, Connection);
				Connection.Close("Discovered");
			}
		}

		public override void Shutdown(string Reason)
		{
			Disconnect(Reason);

			foreach (NetConnection connection in discoveries)
				connection.Close(Reason);
			discoveries.Clear();
		}
	}
}
