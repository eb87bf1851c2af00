/*
 * Holds a server lookup outcome: the address (null on failure) and a code naming the case.
 */
using System;
using System.Net;

public class ServerAddressResolutionResult
{
	public readonly IPAddress IPAddress;
	public readonly ServerAddressResolutionResultType Type;
	
	public ServerAddressResolutionResult (IPAddress ipAddress, ServerAddressResolutionResultType type)
	{
		IPAddress = ipAddress;
		Type = type;
	}
	
	public bool SuccessfulResolution
	{
		get
		{
			return IPAddress != null;
		}
	}
}
