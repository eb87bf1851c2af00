// Stand-in for Lidgren.Network, written for this project: messages between NetServer and NetClient over TCP sockets on 127.0.0.1.
using System;

namespace Lidgren.Network
{
	public class NetException : Exception
	{
		public NetException(string Message) : base(Message)
		{
		}

		public NetException(string Message, Exception Inner) : base(Message, Inner)
		{
		}
	}
}
