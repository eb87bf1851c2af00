// Stand-in for Lidgren.Network, written for this project: messages between NetServer and NetClient over TCP sockets on 127.0.0.1.
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Lidgren.Network
{
	/// <summary>
	/// Listens on 127.0.0.1 at the configured port. A socket that opens with a hello is a client that
	/// wants in; one that opens with a discovery request is answered with the server's end point.
	/// </summary>
	public class NetServer : NetPeer
	{
		private TcpListener listener = null;
		private List<NetConnection> connections = new List<NetConnection>();

		public NetServer(NetConfiguration Config) : base(Config)
		{
		}

		public void Start()
		{
			if (listener != null)
				return;

			try
			{
				listener = new TcpListener(IPAddress.Loopback, Configuration.Port);
				listener.Start();
			}
			catch (SocketException ex)
			{
				listener = null;
				throw new NetException("Could not listen on port " + Configuration.Port + ": " + ex.Message, ex);
			}
		}

		public bool ReadMessage(NetBuffer Buffer, out NetMessageType Type, out NetConnection Sender)
		{
			return ReadNextMessage(Buffer, out Type, out Sender);
		}

		public void SendMessage(NetBuffer Buffer, NetConnection Connection, NetChannel Channel)
		{
			Connection.SendFrame(NetConnection.FrameData, Buffer.ToArray());
		}

		internal override void Poll()
		{
			if (listener == null)
				return;

			while (listener.Pending())
				connections.Add(new NetConnection(this, listener.AcceptSocket()));

			foreach (NetConnection connection in connections.ToArray())
			{
				connection.Flush();
				connection.Receive();
			}

			connections.RemoveAll(connection => connection.IsClosed);
		}

		internal override void HandleFrame(NetConnection Connection, byte Kind, byte[] Payload)
		{
			if (Kind == NetConnection.FrameHello)
			{
				NetBuffer hello = new NetBuffer();
				hello.SetData(Payload);

				if (hello.ReadString() != Configuration.AppIdentifier)
					Connection.Reject("Wrong application");
				else if (connections.FindAll(connection => connection.Status == NetConnectionStatus.Connected).Count >= Configuration.MaxConnections)
					Connection.Reject("Server full");
				else if (IsMessageTypeEnabled(NetMessageType.ConnectionApproval))
					Enqueue(NetMessageType.ConnectionApproval, new byte[0], Connection);
				else
					Connection.Approve();
			}
			else if (Kind == NetConnection.FrameDiscoveryRequest)
			{
				// The asking client closes this socket once it has read the answer.
				NetBuffer answer = new NetBuffer();
				answer.Write((IPEndPoint)listener.LocalEndpoint);
				Connection.SendFrame(NetConnection.FrameDiscoveryResponse, answer.ToArray());
			}
		}

		public override void Shutdown(string Reason)
		{
			foreach (NetConnection connection in connections)
				connection.Disconnect(Reason, 0);
			connections.Clear();

			if (listener != null)
			{
				listener.Stop();
				listener = null;
			}
		}
	}
}
