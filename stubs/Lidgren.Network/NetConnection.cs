// Stand-in for Lidgren.Network, written for this project: messages between NetServer and NetClient over TCP sockets on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Lidgren.Network
{
	/// <summary>
	/// One TCP socket to the other side. Each frame on it is a 4-byte length, a kind byte and the payload;
	/// the length counts the kind byte and the payload. Nothing here waits for the other side: frames wait
	/// in a queue and go out in pieces while the socket has room, and the owner's ReadMessage sends on what
	/// is left and reads what arrived.
	/// </summary>
	public class NetConnection
	{
		internal const byte FrameHello = 1;
		internal const byte FrameApproved = 2;
		internal const byte FrameRejected = 3;
		internal const byte FrameData = 4;
		internal const byte FrameDisconnect = 5;
		internal const byte FrameDiscoveryRequest = 6;
		internal const byte FrameDiscoveryResponse = 7;

		private NetPeer owner;
		private Socket socket;
		private NetConnectionStatus status = NetConnectionStatus.Disconnected;

		private Queue<byte[]> unsent = new Queue<byte[]>();
		private int unsentOffset = 0;

		private byte[] received = new byte[8192];
		private int receivedLength = 0;

		internal IPEndPoint RemoteEndPoint;
		internal long BytesReceived = 0;
		internal long BytesSent = 0;

		internal NetConnection(NetPeer Owner, Socket Socket)
		{
			owner = Owner;
			socket = Socket;
			socket.NoDelay = true;
			socket.SendBufferSize = Owner.Configuration.SendBufferSize;
			RemoteEndPoint = (IPEndPoint)socket.RemoteEndPoint;
		}

		/// <summary>
		/// Opens a socket to a server on this machine (the callers pass loopback addresses only). A refused
		/// connection throws the SocketException.
		/// </summary>
		internal static NetConnection Open(NetPeer Owner, IPEndPoint EndPoint)
		{
			Socket socket = new Socket(EndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				socket.Connect(EndPoint);
			}
			catch
			{
				socket.Close();
				throw;
			}
			return new NetConnection(Owner, socket);
		}

		public NetConnectionStatus Status
		{
			get { return status; }
		}

		/// <summary>
		/// Frames queued but not yet taken whole by the socket.
		/// </summary>
		public int UnsentMessagesCount
		{
			get { return unsent.Count; }
		}

		internal bool IsClosed
		{
			get { return socket == null; }
		}

		/// <summary>
		/// Lets a client in whose connection is waiting for approval.
		/// </summary>
		public void Approve()
		{
			SendFrame(FrameApproved, new byte[0]);
			SetConnected();
		}

		/// <summary>
		/// Tells the other side why, then closes. Frames still queued are sent first.
		/// </summary>
		public void Disconnect(string Reason, float LingerSeconds)
		{
			if (socket == null)
				return;

			SendFrame(FrameDisconnect, StringBytes(Reason));
			Close(Reason);
		}

		internal void Reject(string Reason)
		{
			SendFrame(FrameRejected, StringBytes(Reason));
			Close(Reason);
		}

		internal void SetConnected()
		{
			status = NetConnectionStatus.Connected;
			owner.Enqueue(NetMessageType.StatusChanged, StringBytes("Connected"), this);
		}

		internal void SendFrame(byte Kind, byte[] Payload)
		{
			if (socket == null)
				throw new NetException("The connection is closed");

			byte[] frame = new byte[5 + Payload.Length];
			Buffer.BlockCopy(BitConverter.GetBytes(1 + Payload.Length), 0, frame, 0, 4);
			frame[4] = Kind;
			Buffer.BlockCopy(Payload, 0, frame, 5, Payload.Length);

			unsent.Enqueue(frame);
			Flush();
		}

		/// <summary>
		/// Hands queued frames to the socket, a piece at a time, while it has room. A piece is small
		/// enough that a socket reported writable takes it whole without waiting.
		/// </summary>
		internal void Flush()
		{
			while (socket != null && unsent.Count > 0 && socket.Poll(0, SelectMode.SelectWrite))
			{
				byte[] frame = unsent.Peek();
				SocketError error;
				int count = socket.Send(frame, unsentOffset, Math.Min(4096, frame.Length - unsentOffset), SocketFlags.None, out error);

				if (error != SocketError.Success)
				{
					Close("Send failed: " + error);
					return;
				}

				CountSent(count);
				unsentOffset += count;
				if (unsentOffset == frame.Length)
				{
					unsent.Dequeue();
					unsentOffset = 0;
				}
			}
		}

		/// <summary>
		/// Reads what has arrived and handles each whole frame, in the order sent.
		/// </summary>
		internal void Receive()
		{
			while (socket != null && socket.Poll(0, SelectMode.SelectRead))
			{
				if (received.Length - receivedLength < 8192)
					Array.Resize(ref received, received.Length * 2);

				SocketError error;
				int count = socket.Receive(received, receivedLength, received.Length - receivedLength, SocketFlags.None, out error);

				if (error != SocketError.Success || count == 0)
				{
					Close("Connection closed by the other side");
					return;
				}

				receivedLength += count;
				BytesReceived += count;
				owner.Statistics.BytesReceived += count;

				HandleFrames();
			}
		}

		private void HandleFrames()
		{
			int offset = 0;
			while (socket != null && receivedLength - offset >= 4)
			{
				int length = BitConverter.ToInt32(received, offset);
				if (receivedLength - offset - 4 < length)
					break;

				byte kind = received[offset + 4];
				byte[] payload = new byte[length - 1];
				Buffer.BlockCopy(received, offset + 5, payload, 0, length - 1);
				offset += 4 + length;

				if (kind == FrameData)
					owner.Enqueue(NetMessageType.Data, payload, this);
				else if (kind == FrameDisconnect)
				{
					NetBuffer reason = new NetBuffer();
					reason.SetData(payload);
					Close(reason.ReadString());
				}
				else
					owner.HandleFrame(this, kind, payload);
			}

			Buffer.BlockCopy(received, offset, received, 0, receivedLength - offset);
			receivedLength -= offset;
		}

		/// <summary>
		/// Sends what is still queued (waiting at most a second), closes the socket, and reports the
		/// change if the connection was up.
		/// </summary>
		internal void Close(string Reason)
		{
			if (socket == null)
				return;

			try
			{
				socket.SendTimeout = 1000;
				while (unsent.Count > 0)
				{
					byte[] frame = unsent.Dequeue();
					int count = socket.Send(frame, unsentOffset, frame.Length - unsentOffset, SocketFlags.None);
					CountSent(count);
					unsentOffset = 0;
				}
			}
			catch {}
			unsent.Clear();

			try { socket.Shutdown(SocketShutdown.Both); } catch {}
			socket.Close();
			socket = null;

			if (status == NetConnectionStatus.Connected)
			{
				status = NetConnectionStatus.Disconnected;
				owner.Enqueue(NetMessageType.StatusChanged, StringBytes(Reason), this);
			}
		}

		private void CountSent(int Count)
		{
			BytesSent += Count;
			owner.Statistics.BytesSent += Count;
		}

		internal static byte[] StringBytes(string Value)
		{
			NetBuffer buffer = new NetBuffer();
			buffer.Write(Value);
			return buffer.ToArray();
		}
	}
}
