// Stand-in for Lidgren.Network, written for this project: messages between NetServer and NetClient over TCP sockets on 127.0.0.1.
using System.IO;
using System.Net;
using System.Text;

namespace Lidgren.Network
{
	/// <summary>
	/// Bytes of one message. Writes append at the end; reads go forward from the start.
	/// Strings are UTF-8 with their length in front.
	/// </summary>
	public class NetBuffer
	{
		private MemoryStream data = new MemoryStream();
		private BinaryWriter writer;
		private BinaryReader reader;
		private long readPosition = 0;

		public NetBuffer()
		{
			writer = new BinaryWriter(data, Encoding.UTF8);
			reader = new BinaryReader(data, Encoding.UTF8);
		}

		public void Write(byte Value)
		{
			data.Position = data.Length;
			writer.Write(Value);
		}

		public void Write(string Value)
		{
			data.Position = data.Length;
			writer.Write(Value);
		}

		internal void Write(IPEndPoint Value)
		{
			byte[] address = Value.Address.GetAddressBytes();
			data.Position = data.Length;
			writer.Write((byte)address.Length);
			writer.Write(address);
			writer.Write((ushort)Value.Port);
		}

		public byte ReadByte()
		{
			data.Position = readPosition;
			byte value = reader.ReadByte();
			readPosition = data.Position;
			return value;
		}

		public string ReadString()
		{
			data.Position = readPosition;
			string value = reader.ReadString();
			readPosition = data.Position;
			return value;
		}

		public IPEndPoint ReadIPEndPoint()
		{
			data.Position = readPosition;
			byte[] address = reader.ReadBytes(reader.ReadByte());
			int port = reader.ReadUInt16();
			readPosition = data.Position;
			return new IPEndPoint(new IPAddress(address), port);
		}

		internal byte[] ToArray()
		{
			return data.ToArray();
		}

		/// <summary>
		/// Puts a received message in place of what the buffer held, to be read from its start.
		/// </summary>
		internal void SetData(byte[] Bytes)
		{
			data.SetLength(0);
			data.Write(Bytes, 0, Bytes.Length);
			readPosition = 0;
		}
	}
}
