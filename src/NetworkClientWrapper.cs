/*
 * Runs the client side of a Lidgren network link through one shared instance: it finds LAN
 * servers, connects to a typed host name or address, and exchanges messages made of a one-byte
 * type followed by a string. CheckClient is the pump and must be called repeatedly. It drains
 * queued library messages, hands data to Game, joins chunked transfers, reports load progress to
 * the server, and drops the session after ten seconds disconnected. ConnectClient replaces both
 * the NetClient and its buffer. When the local game is the host, outgoing messages skip the
 * network.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using Lidgren.Network;
using UnityEngine;

public sealed class NetworkClientWrapper
{	
	/// <summary>
	/// State for a message arriving in chunks: while workingExpectedMessageLength is above zero,
	/// OnDataReceived appends each chunk to workingMessageData, and CheckClient uses these fields
	/// to show progress. ShutDown and a completed delivery reset all four.
	/// </summary>
	public string workingMessageData = string.Empty;
	public NetworkMessageType workingMessageType = NetworkMessageType.None;
	public int workingExpectedMessageLength = 0;
	public string workingExpectedMessageLabelText = string.Empty;

	private bool isClientRunning;
	public bool IsClientRunning
	{
		get
		{
			return this.isClientRunning;
		}
	}
	
	public NetConfiguration config = null;
	public NetClient client = null;
	public NetBuffer buffer = null; 
	
	private string lastServer = string.Empty;
	private int lastColorTotalMilliseconds = 0;
	
	public NetworkClientWrapper()
	{
		// The "aiwar" identifier matches the one NetworkServerWrapper uses. Instance is built by a
		// static initialiser, so settings may not exist yet, and the MTU then falls back to 1400.
		config = new NetConfiguration("aiwar");
		config.SendBufferSize = 128000;
		config.MaximumTransmissionUnit = Game.Instance.GameSettings == null ? 1400 : Game.Instance.GameSettings.MaximumTransmissionUnit;
		client = new NetClient(config);
		buffer = client.CreateBuffer();
	}
	
	public static NetworkClientWrapper Instance = new NetworkClientWrapper();
	
	public string GetPerformanceString()
	{
		try 
		{
			if (client == null)
			{
				return string.Empty;
			}
			
			string value = client.Statistics.BytesReceived + "Bytes Rec, " + client.Statistics.BytesSent + "Bytes Sent, ";
			
			// The current connection is looked up by LastServer and the configured port. The
			// nested catch keeps the byte totals and appends ERROR when LastServer is empty or is
			// a host name rather than a literal address.
			try {value += client.GetStatisticsString(client.GetConnection(new IPEndPoint(IPAddress.Parse(LastServer), Game.Instance.GameSettings.NetworkPort)));}
			catch {value += "ERROR";}
			
			return value;
		}
		catch
		{
			return "ERROR";
		}
	}
	
	public string LastServer
	{
		get
		{
			return this.lastServer;
		}
		set
		{
			this.lastServer = value;
		}
	}
	
	public bool IsDiscovering = false;
	public DateTime discoveryStartTime;
	
	public void StartServerDiscovery()
	{
		// Repeat calls during a running search are ignored, so the host list is cleared only once
		// per search.
		if (IsDiscovering)
			return;
		
		IsDiscovering = true;
		FindLANGameWindow.Instance.FoundHostsButtonSet.ClearItems();
		
		discoveryStartTime = DateTime.Now;
		
		// Replies arrive in CheckClient as ServerDiscovered messages.
		client.DiscoverLocalServers( Game.Instance.GameSettings.NetworkPort, 1.0f, 5.0f );     
	}
	
	public void DiscoveryStatusCheck()
	{
		if (!IsDiscovering)
			return;
		
		TimeSpan span = DateTime.Now - discoveryStartTime;
		
		// After five seconds the window is told to stop. Before that, the status colour steps once
		// more than 200 ms has passed since the last step. For example, at 450 ms elapsed with the
		// last step at 220 ms, it steps and records 450.
		if ( span.TotalSeconds > 5 )
		{
			FindLANGameWindow.Instance.StopDiscovery();
		}
		else
		{
			// A recorded time ahead of the elapsed time means a new search restarted the clock, so
			// the marker is pulled back.
			if (lastColorTotalMilliseconds > span.TotalMilliseconds)
			{
				lastColorTotalMilliseconds = (int) span.TotalMilliseconds;	
			}
			
			if ( span.TotalMilliseconds - lastColorTotalMilliseconds > 200) 
			{
				FindLANGameWindow.Instance.UpdateMessageColor();
				lastColorTotalMilliseconds = (int) span.TotalMilliseconds;
			}
		}
	}
	
	private void OnDiscoveryDataReceived()
	{
		if (!IsDiscovering)
			return;
								
		try
		{					
			// Only the address of the replying endpoint is shown, without its port, because
			// ConnectClient always uses the configured game port. The empty catch discards
			// malformed replies.
			string serverAddress = buffer.ReadIPEndPoint().Address.ToString();
			
			FindLANGameWindow.Instance.ShowFoundServer( serverAddress, string.Empty );
		}
		catch {}
	}

	public bool IsDisconnectedAndNotDiscovering = false;
	public DateTime disconnectedAndNotDiscoveringStartTime = DateTime.Now;
	
    public void ShutDown(bool IsClosingApplication)
    {
        // The NetClient object is kept after shutdown, which is why ConnectClient disposes and
        // rebuilds it before reuse.
        client.Disconnect(string.Empty);
        client.Shutdown("Application exiting");
        isClientRunning = false;
        IsDiscovering = false;
        workingMessageType = NetworkMessageType.None;
        workingMessageData = string.Empty;
        workingExpectedMessageLength = 0;
        workingExpectedMessageLabelText = string.Empty;
    }

    //Client
    public void CheckClient()
    {
        if (client == null || (!IsClientRunning && !IsDiscovering))
            return;
			
        NetMessageType type;
        // ReadMessage refills the shared buffer for each queued message, so each case must read
        // its payload before the next iteration.
        while (client.ReadMessage(buffer, out type))
        {
            switch (type)
            {
				//ServerDiscovered
				//--------------------------------------------------------------------------------------------------------------------------
					
				case NetMessageType.ServerDiscovered:
					OnDiscoveryDataReceived();
					break;
				
                //Rejected
                //--------------------------------------------------------------------------------------------------------------------------

                case NetMessageType.ConnectionRejected:
                    Debug.Log("Rejected: " + buffer.ReadString());
                    break;

                //StatusChanged
                //--------------------------------------------------------------------------------------------------------------------------
				case NetMessageType.DebugMessage:					
				case NetMessageType.VerboseDebugMessage:
                    break;

                case NetMessageType.StatusChanged:
                    {
                        Debug.Log(string.Concat(new object[] { "New status: ", client.Status, " (", buffer.ReadString(), ")" }));
                        break;
                    }

                //Data
                //--------------------------------------------------------------------------------------------------------------------------

                case NetMessageType.Data:
                    {
                        // The payload is a type byte followed by a string, the same layout
                        // SendMessageToServer and the server write.
                        NetworkMessageType messageType = (NetworkMessageType)buffer.ReadByte();
						string messageData = buffer.ReadString();
						
						OnDataReceived(messageType,messageData);
                        break;
                    }
            }
        }
		
		// A disconnect is tolerated for ten seconds. The first call that sees it records the time,
		// and later calls compare against that time. Any call that sees another status, or an
		// active search, clears the flag.
		if (client.Status == NetConnectionStatus.Disconnected && !IsDiscovering)
		{
			if (IsDisconnectedAndNotDiscovering)
			{
				if ( (DateTime.Now - disconnectedAndNotDiscoveringStartTime).TotalSeconds > 10)
				{
					IsDisconnectedAndNotDiscovering = false;
					KillConnection("Disconnected And Not Discovering");	
				}
			}
			else
			{
				IsDisconnectedAndNotDiscovering = true;
				disconnectedAndNotDiscoveringStartTime = DateTime.Now;
			}
		}
		else
		{
			IsDisconnectedAndNotDiscovering = false;
		}
		
		// While a chunked transfer is pending and the status window is showing, progress is shown
		// and sent to the server on every call. The fraction is clamped to 0..1 and scaled. For
		// 2,500 of 10,000 characters the label reads 25.0% (2,500/10,000) and the server receives
		// "<player>,25.0".
		if ( workingExpectedMessageLength > 0 && ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame && workingExpectedMessageLabelText != string.Empty)
		{
			double value = (double)workingMessageData.Length / (double) workingExpectedMessageLength;
			
			if (value < 0)
				value = 0;
			if (value > 1)
				value = 1;
			
			value *= 100.0;
			
			ConnectionStatusWindow.Instance.SetStatus( workingExpectedMessageLabelText + "\n" + value.ToString("#00.0") + "%  (" + workingMessageData.Length.ToString("#,##0") + "/" + workingExpectedMessageLength.ToString("#,##0") +")" );
			
			SendMessageToServer( NetworkMessageType.S_LoadProgress , Game.Instance.LocalPlayerNumber + "," + value.ToString("#00.0"));
		}
    }
	
    public void ConnectClient(string Server)
    {
        // A running session is never replaced here, so callers must ShutDown before switching
        // servers.
        if (IsClientRunning)
        {
            Debug.Log("Client already running; ConnectClient exiting");
            return;
        }
        
        Debug.Log("Attempting connection to server: " + Server);
		
        try
        {
			IsDiscovering = false;
            // The old client is shut down, disposed and rebuilt from the same configuration, and a
            // fresh buffer is taken from the new instance.
            ShutDown(true);
			client.Dispose();
            client = new NetClient(config);
            buffer = client.CreateBuffer();
            client.Start();
			LastServer = Server;
			
			// The flag is set before resolution, so an unresolvable name still leaves
			// IsClientRunning true.
			isClientRunning = true;
			ServerAddressResolutionResult serverResolutionResult = ResolveServerAddress(Server);
			if(serverResolutionResult.SuccessfulResolution)
			{
				Debug.Log("Connection resolved and connecting to: " + serverResolutionResult.IPAddress + ":" + Game.Instance.GameSettings.NetworkPort);
				client.Connect(new IPEndPoint(serverResolutionResult.IPAddress, Game.Instance.GameSettings.NetworkPort));
			}
			else
			{
				Debug.Log("Could not resolve address!");
			}
        } 
        catch (Exception ex)
        {
            ShutDown(false);
			
			// Only a refused connection produces a popup. Every other failure is appended to
			// NetworkClientErrors.txt in the local application data folder.
			if (ex is SocketException)
			{
				SocketException socket = ((SocketException)ex);
				
				if (socket.Message.Contains("No connection could be made"))
				{
					ConnectionStatusWindow.Instance.Close();
					Game.Instance.ShowModelessPopup(Language.Current.GetValue("ConnectionFailedT"),Language.Current.GetValue("ConnectionFailed1"));
					return;
				}
			}
			
			System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "NetworkClientErrors.txt",DateTime.Now + "\n" + "-----------------------------------Client Connect Error-----------------------------------" + ex.ToString() + "\n"  );
        }
    }

	public ServerAddressResolutionResult ResolveServerAddress(string serverName)
	{	
		// First check if serverName is a literal IP-address.
		IPAddress serverIP;
		// A literal IPv4 or IPv6 address is returned as is, with no lookup.
		bool parsableToIPAddress = IPAddress.TryParse(serverName, out serverIP);
		
		if(parsableToIPAddress)
		{
			return new ServerAddressResolutionResult(serverIP, ServerAddressResolutionResultType.VALID_LITERAL_IP_ADDRESS);
		}
		
		// Then try to resolve serverName as a host name:
		try
		{
			IPAddress[] serverAddrList         = Dns.GetHostAddresses(serverName);
			
			// Only the first address DNS returns is used. An empty result throws on the index and
			// reaches the general catch, which reports MALFORMED_SERVER_ADDRESS.
			var serverAddr                     = serverAddrList[0].ToString();
			
			IPAddress resolvedServerIP         = IPAddress.Parse(serverAddr);
			
			return new ServerAddressResolutionResult(resolvedServerIP, ServerAddressResolutionResultType.FOUND_IP_ADDRESS_FROM_DNS_LOOKUP);
		}
		catch(SocketException sEx)
		{			
			// check if this exception indicated that DNS contained no A or AAAA record for serverName 
			if(sEx.SocketErrorCode == SocketError.HostNotFound)
			{
				return new ServerAddressResolutionResult(null, ServerAddressResolutionResultType.HOST_NOT_FOUND);
			}
			else
			{
				return new ServerAddressResolutionResult(null, ServerAddressResolutionResultType.MALFORMED_SERVER_ADDRESS);
			}
		}
		catch(Exception)
		{
			// unforeseen exception type - we do anyway report that this is due to malformed server address:
			 return new ServerAddressResolutionResult(null, ServerAddressResolutionResultType.MALFORMED_SERVER_ADDRESS);
		}
	}
	
	private void OnDataReceived(NetworkMessageType Type, string Message)
	{
		try { 		
			// While a chunked transfer is pending, each Data message is one piece of it. Pieces
			// are concatenated, and Game receives the whole string once its length reaches the
			// expected length. For example, pieces of 4,000, 4,000 and 2,000 against 10,000 are
			// delivered on the third. The type kept is that of the last piece.
			if (workingExpectedMessageLength > 0)
			{
				workingMessageType = Type;
				workingMessageData = workingMessageData + Message;	
				
				if (workingMessageData.Length >= workingExpectedMessageLength)
				{
					Game.Instance.ClientReceivingData(workingMessageType,workingMessageData);
					workingExpectedMessageLength = 0;
					workingMessageData = string.Empty;
					workingExpectedMessageLabelText = string.Empty;
					workingMessageType = NetworkMessageType.None;
				}
			}
			else
			{
				Game.Instance.ClientReceivingData(Type,Message);
			}
		}
		catch (ObjectDisposedException ex)		{			
			Game.Instance.ClientDisconnectedFromServer( ex.ToString() );
		}
		catch (Exception ex) 
		{
			if (ex is SocketException)
			{
				SocketException socket = ((SocketException)ex);
				
				if (socket.Message.Contains("was forcibly closed by the remote host"))
				{
					KillConnection( socket.ToString() );
					return;
				}
			}
			else if (ex is NullReferenceException )
			{
				KillConnection( ex.ToString() );
				return;
			}
			
			System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "NetworkClientErrors.txt",DateTime.Now + "\n" + "-----------------------------------OnDataReceived Error-----------------------------------" + ex.ToString() + "\n"  );
		}
	}
	
	private void KillConnection(string Message)
	{
		Game.Instance.ClientDisconnectedFromServer(Message);		
		ShutDown(false);
	}

    public void TryReconnect()
    {
        // Hosts never reconnect. Clients reconnect only while a game is running or paused and a
        // server has been used before.
        if (Game.Instance.IsGameHost) 
            return;

        switch (Game.Instance.RunStatus)
        {
            case RunStatus.Running:
            case RunStatus.Paused:
                if (LastServer != string.Empty)
                {
                    ConnectClient(LastServer);
                }
                break;
        }
    }

    public void SendMessageToServer(NetworkMessageType Type, string Message)
    {       
        // On the host, the message goes straight to the local server logic, tagged with connection
        // index -3 and the local player number.
        if (Game.Instance.IsGameHost)
        {
            Game.Instance.ServerReceivingData(-3,Game.Instance.LocalPlayerNumber,Type, Message);
        }
        else if ( IsClientRunning )
        {
            // While connecting or disconnected, messages are dropped rather than queued. The
            // reliable ordered channel makes the server see them in send order.
            if ( client.Status != NetConnectionStatus.Connected)
                return;
			
            NetBuffer buffer = new NetBuffer();
            buffer.Write( (byte)Type );
            buffer.Write( Message);
            
            client.SendMessage(buffer, NetChannel.ReliableInOrder1);
        }
    }
}
