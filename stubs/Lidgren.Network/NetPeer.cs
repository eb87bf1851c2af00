// Stand-in for Lidgren.Network, written for this project: messages between NetServer and NetClient over TCP sockets on 127.0.0.1.
using System;
using System.Collections.Generic;

namespace Lidgren.Network
{
	/// <summary>
	/// What NetServer and NetClient share: the configuration, the queue of messages that ReadMessage
	/// hands out, and the byte counts. All socket work happens on the caller's thread, inside ReadMessage
	/// and the sending calls.
	/// </summary>
	public abstract class NetPeer : IDisposable
	{
		internal NetConfiguration Configuration;
		private Queue<NetMessage> incoming = new Queue<NetMessage>();
		private HashSet<NetMessageType> enabledTypes = new HashSet<NetMessageType>() { NetMessageType.Data, NetMessageType.StatusChanged, NetMessageType.ConnectionRejected, NetMessageType.ServerDiscovered };
		private NetStatistics statistics = new NetStatistics();

		internal NetPeer(NetConfiguration Config)
		{
			Configuration = Config;
		}

		public NetStatistics Statistics
		{
			get { return statistics; }
		}

		public NetBuffer CreateBuffer()
		{
			return new NetBuffer();
		}

		/// <summary>
		/// With ConnectionApproval enabled, a server hands each new client to ReadMessage and lets it in
		/// only when the caller approves it; otherwise it lets every client in.
		/// </summary>
		public void SetMessageTypeEnabled(NetMessageType Type, bool Enabled)
		{
			if (Enabled)
				enabledTypes.Add(Type);
			else
				enabledTypes.Remove(Type);
		}

		internal bool IsMessageTypeEnabled(NetMessageType Type)
		{
			return enabledTypes.Contains(Type);
		}

		internal void Enqueue(NetMessageType Type, byte[] Data, NetConnection Sender)
		{
			if (!enabledTypes.Contains(Type))
				return;

			NetMessage message = new NetMessage();
			message.Type = Type;
			message.Data = Data;
			message.Sender = Sender;
			incoming.Enqueue(message);
		}

		/// <summary>
		/// Sends and reads on the sockets, then puts the oldest message into Buffer. False when none waits.
		/// </summary>
		internal bool ReadNextMessage(NetBuffer Buffer, out NetMessageType Type, out NetConnection Sender)
		{
			Poll();

			if (incoming.Count == 0)
			{
				Type = NetMessageType.Data;
				Sender = null;
				return false;
			}

			NetMessage message = incoming.Dequeue();
			Buffer.SetData(message.Data);
			Type = message.Type;
			Sender = message.Sender;
			return true;
		}

		internal abstract void Poll();

		/// <summary>
		/// Frames other than data and disconnects: the handshake, refusals and discovery.
		/// </summary>
		internal abstract void HandleFrame(NetConnection Connection, byte Kind, byte[] Payload);

		public string GetStatisticsString(NetConnection Connection)
		{
			return Connection.RemoteEndPoint + ": " + Connection.BytesSent + " bytes sent, " + Connection.BytesReceived + " bytes received, " + Connection.UnsentMessagesCount + " unsent";
		}

		public abstract void Shutdown(string Reason);

		public void Dispose()
		{
			Shutdown(string.Empty);
		}
	}
}
