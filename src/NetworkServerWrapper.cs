/*
 * Hosts the server side over Lidgren. It keeps one NetConnectionData per accepted client, holding
 * its player number, a connection index and a queue of messages waiting to be sent. StartServer
 * only arms a retry counter. CheckServer, called repeatedly, does the actual start, then reads
 * incoming messages, approves connections, routes data to Game, tries one queued message per
 * connection per call and drops disconnected clients. Outgoing traffic goes through
 * StartSendingData, which records player-number claims, can split long strings and falls back to
 * the queue when a connection is not ready.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Lidgren.Network;

public sealed class NetworkServerWrapper
{
	private bool isServerRunning;
	
	public byte[] discoveryBuffer = new byte[6000];

    public NetConfiguration config = null;
    public NetServer server = null;
    public NetBuffer buffer = null;
	public EndPoint lastDiscoveryEndpoint = null;
	
	List<NetConnectionData> connections = new List<NetConnectionData>();
	
	/// <summary>
	/// When set, SendGlobalMessage only appends each message to GlobalMessageLog. It neither sends
	/// it nor delivers it locally.
	/// </summary>
	public bool LogGlobalMessagesInsteadOfSending = false;
	/// <summary>
	/// -1 means no start is pending. 0 and above counts failed attempts while CheckServer keeps
	/// retrying.
	/// </summary>
	private int TryingToStartAttemptNumber = -1;
	
	/// <summary>
	/// Reused scratch list, so dead connections are removed after the loop over connections rather
	/// than during it.
	/// </summary>
	private List<NetConnectionData> ConnectionsToRemove = new List<NetConnectionData>();
	
	public StringBuilder GlobalMessageLog = new StringBuilder();
    public NetworkServerWrapper()
    {
        config = new NetConfiguration("aiwar");
        config.MaxConnections = 128;
		config.SendBufferSize = 128000;
		config.MaximumTransmissionUnit = Game.Instance.GameSettings == null ? 1400 : Game.Instance.GameSettings.MaximumTransmissionUnit;
        // Port falls back to 32320 and MTU to 1400 when settings are not yet loaded.
        config.Port = Game.Instance.GameSettings == null ? 32320 : Game.Instance.GameSettings.NetworkPort; 
    }
	public static NetworkServerWrapper Instance = new NetworkServerWrapper();
	
    public static int ConnectionIndex = 0; //This is used to indentify connections by an id never re-used.  This should keep track on the info screen more properly.
	
	public string GetPerformanceString()
	{
		try 
		{
			if (server == null)
			{
				return string.Empty;
			}
			
			string value = server.Statistics.BytesReceived + "Bytes Rec, " + server.Statistics.BytesSent + "Bytes Sent";	
			
			// Each connection's statistics are guarded separately, so one failure shows ERROR
			// without hiding the rest.
			foreach (NetConnectionData connection in connections)
			{
				value += ", ";
				try {value += server.GetStatisticsString(connection.Connection);}
				catch {value += "ERROR";}
			}
			
			return value;
		}
		catch
		{
			return "ERROR";
		}
	}
	
	public bool IsServerRunning
	{
		get 
		{ 
			return this.isServerRunning;
		}
	}
    public void ShutDown(bool IsClosingApplication)
    {
		// Connections are disconnected and removed from the front until none remain. Disconnect
		// failures are ignored so they cannot stop the shutdown.
		while (connections.Count > 0)
        {
			try {connections[0].Connection.Disconnect(string.Empty,0);} catch {}
            if (connections.Count > 0)
                connections.RemoveAt(0);
        }

		connections.Clear();
		isServerRunning = false;
		
		if (server != null)
		{
			try {server.Shutdown(string.Empty);} catch {}			
			try {server.Dispose();} catch {}
			// Clearing the reference makes the next StartServerInternal build a new NetServer and
			// buffer.
			server = null;
		}
    }
	
	public bool IsTryingToStart
	{
		get
		{
			return TryingToStartAttemptNumber >= 0;
		}
	}
	
	public void StartServer()
	{
		if (TryingToStartAttemptNumber >= 0)
		{
			//we're already trying to start the server.
			return;
		}
		
		// The real start happens on the next CheckServer call, so nothing is listening when this
		// returns.
		TryingToStartAttemptNumber = 0;
	}
	
	private void StartServerInternal()
	{
        if (IsServerRunning)
            return;
		
		// During a tutorial the pending attempt stays armed and is retried on every CheckServer
		// call.
		if (Game.Instance.CurrentTutorial != null)
			return;
		
		try
		{
            // ShutDown nulls the server, so the check below always builds a fresh one with
            // connection approval enabled, which lets CheckServer receive ConnectionApproval
            // messages.
            ShutDown(false);
			if (server == null)
			{
				server = new NetServer(config);
				server.SetMessageTypeEnabled(NetMessageType.ConnectionApproval, true);
			
				buffer = server.CreateBuffer();
			}
			
			//do any settings changed?
			config.Port = Game.Instance.GameSettings.NetworkPort;
			config.MaximumTransmissionUnit = Game.Instance.GameSettings == null ? 1400 : Game.Instance.GameSettings.MaximumTransmissionUnit;
			
			server.Start();
			isServerRunning = true;
			
			//we were working trying to start the server, but we did!
			TryingToStartAttemptNumber = -1;
        } 
        catch (Exception ex)
        {	
            ShutDown(false);
			
			// Failures are retried until the counter passes 3, so counts 0 through 4 give five
			// tries. Only then does a port-in-use error show a popup, while any other error goes
			// to NetworkServerErrors.txt.
			if (TryingToStartAttemptNumber > 3)
			{
				TryingToStartAttemptNumber = -1;
			
				if (ex is NetException)
	            {
	                NetException netEx = ((NetException)ex);
	
	                if (netEx.Message.Contains("Only one usage of each socket address") || netEx.Message.Contains("already in use") )
	                {
	                    ShutDown(false);
	                    Game.Instance.ShowModelessPopup(Language.Current.GetValue("err_HostInitT"),Language.Current.GetValue("err_HostInit1"));
	                    return;
	                }
	            }
				
				System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "NetworkServerErrors.txt",DateTime.Now + "\n" + "-----------------------------------Sever Start Error-----------------------------------" + ex.ToString() + "\n"  );
			}
			else
			{
				TryingToStartAttemptNumber++;
			}
		}
	}
	
    //Server
    public void CheckServer()
    {
		if (TryingToStartAttemptNumber >= 0)
		{
			//we're still trying to start!
			StartServerInternal();
			// While a start is pending, nothing else runs in the same call, even after a start
			// that succeeds.
			return;
		}
		
        if (server == null || !IsServerRunning )
            return;

        NetMessageType type;
        NetConnection sender;
		
        while (server.ReadMessage(buffer, out type, out sender))
        {
            switch (type)
            {
                case NetMessageType.DebugMessage:
                    break;

                case NetMessageType.ConnectionApproval:
					// A failed approval disconnects the sender and returns from CheckServer
					// entirely. The remaining messages and the queue flush then wait for the next
					// call.
					try { sender.Approve();	} catch { sender.Disconnect(string.Empty, 0);	return; }
                    OnClientConnect(sender);
                    break;

                case NetMessageType.StatusChanged:
                    break;

                case NetMessageType.Data:
                    {
						NetworkMessageType messageType = (NetworkMessageType)buffer.ReadByte();		
						
                        string messageData = buffer.ReadString();						
						OnDataReceived(messageType,messageData, sender);
                        break;
                    }
            }
        }
		
		ConnectionsToRemove.Clear();
		foreach (NetConnectionData data in connections)
		{
			if (data.Connection.Status == NetConnectionStatus.Disconnected)
			{
				ConnectionsToRemove.Add( data );
				continue;
			}
			else if (data.CachedMessages.Count > 0)
			{
				// One queued message per connection is tried per call, and it is dequeued only
				// when StartSendingData reports success. Caching is turned off because, with it on
				// and the queue non-empty, the message would be queued again instead of sent.
				if ( StartSendingData(data, data.CachedMessages.Peek(),false,1))
				{
					data.CachedMessages.Dequeue();	
				}
			}
		}
		
		// Removal runs in a separate loop because KillConnection removes entries from connections.
		foreach (NetConnectionData con in ConnectionsToRemove)
		{
			KillConnection( con );
		}
		
		foreach (NetConnectionData data in connections)
		{
			// The backlog is queued messages plus the library's unsent count. It is set only for
			// player numbers inside the players array.
			if (data.PlayerNumber >= 0 && data.PlayerNumber < Game.Instance.players.Length)
				Game.Instance.players[data.PlayerNumber].OutstandingMessages = data.CachedMessages.Count + data.Connection.UnsentMessagesCount;
		}
    }

    //Logic for when a client connects
    private void OnClientConnect(NetConnection sender)
    {
        try
        {
			NetConnectionData data = new NetConnectionData();
			
			// The new entry's player number stays -1, which keeps SendGlobalMessage from sending
			// it anything until a number is assigned.
			connections.Add( data );
			
			data.Connection = sender;
			// The counter is pre-incremented, so the first connection gets index 1.
			data.ConnectionIndex = ConnectionIndex+=1;
			
			// If the connection is not fully connected yet, the queue holds this first message.
			StartSendingData(data,NetworkServerWrapper.PlayerMessage.Create( NetworkMessageType.C_LobbyPlayerNameCheck,string.Empty), true,1);
		}
		catch (ObjectDisposedException)
		{
			// Errors are logged only while the server is running, so failures during shutdown stay
			// silent.
			if (IsServerRunning)
			{
				System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "NetworkServerErrors.txt",DateTime.Now + "\n" + "-----------------------------------OnClientConnect ObjectDisposedException-----------------------------------" + "OnClientConnection: Socket has been closed" + "\n"  );
			}
		} 
		catch (Exception ex) 
        {
			if (IsServerRunning)
			{			
				System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "NetworkServerErrors.txt",DateTime.Now + "\n" + "-----------------------------------OnClientConnect Error-----------------------------------" + ex.ToString() + "\n\n"  );
			}
		}
    }

    //Logic for when the server receives data from a client
    private void OnDataReceived(NetworkMessageType Type, string Message,NetConnection Sender)
    {
		NetConnectionData data = null; 
		
		// Senders without a matching entry, such as connections already killed, are ignored.
		foreach (NetConnectionData td in connections)
		{
			if (td.Connection == Sender)
			{
				data = td;
				break;
			}
		}
		
		if (data == null)
			return;
		
		try { 					
			DeliverMessageToServer(data.ConnectionIndex,data.PlayerNumber,Type,Message);
		} 
		catch (ObjectDisposedException) 
		{	
			KillConnection(data);				
		} 
		catch (Exception ex) 
		{
			if (ex is SocketException)
			{
				SocketException socket = ((SocketException)ex);
				
				if (socket.Message.Contains("was forcibly closed by the remote host"))
				{
					KillConnection(data);
					return;
				}
			}
			else if (ex is NullReferenceException )
			{
				KillConnection(data);
				return;
			}
			
			System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "NetworkServerErrors.txt",DateTime.Now + "\n" + "-----------------------------------OnDataReceived Error-----------------------------------" + ex.ToString() + "\n"  );
		}
    }

    private void KillConnection(NetConnectionData Connection)
    {              
		// The library connection is nulled here, so later StartSendingData calls on this entry
		// return true without sending.
		if (Connection.Connection != null)
		{
	        try { Connection.Connection.Disconnect(string.Empty, 0); } catch { }
	        Connection.Connection = null;
		}
		
		connections.Remove(Connection);
        Game.Instance.ServerHasDisconnectedClient(Connection.PlayerNumber,Connection.ConnectionIndex);  //No range limit on this. We don't care what player the client claims to be
    }

    /// <summary>
    /// Returns true when the message is dealt with: sent, split into queued pieces, or skipped.
    /// Returns false when it was not sent, either because the connection is not connected or
    /// because of an error. CheckServer dequeues only on true.
    /// </summary>
    private bool StartSendingData(NetConnectionData Connection, PlayerMessage pMessage, bool AllowCaching, int SplitIntoParts )
    {	
		try 
		{		
			if (Connection.Connection == null || pMessage.Type == NetworkMessageType.None )
				return true;//return true, since obviously we don't want to stall up any attempted message being sent.
			
			if (Connection.Connection.Status != NetConnectionStatus.Connected)
	        {
	            // Unconnected targets keep the message in order on the queue only when caching is
	            // allowed.
	            if (AllowCaching)
	                Connection.CachedMessages.Enqueue(pMessage);
	
	            return false;
	        }	
			
			//custom data that keeps track of who can connect, so we don't let others join the game who dont' belong...
	        if (pMessage.Type == NetworkMessageType.C_LobbyPlayerNumberAssigned)
	        {
	            // The first '|' field is the player number this connection claims. A non-numeric
	            // field throws, and the error is logged.
	            string[] splits = pMessage.Message.Split(new char[] { '|' });
	            int number = Convert.ToInt32(splits[0]);            
	            Connection.PlayerNumber = number;
	        }
	        else if (pMessage.Type == NetworkMessageType.C_ReconnectPlayer)
	        {
	            string[] splits = pMessage.Message.Split(new char[] { '|' });
	            int playerNumberRequested = Convert.ToInt32(splits[0]);
	
	            // If any connection, this one included, already holds the requested number, the
	            // reply becomes a game-full message. Otherwise this connection takes the number.
	            bool playerHasConnection = false;
				
				foreach (NetConnectionData td in connections)
				{
					if (td.PlayerNumber == playerNumberRequested)
	                {
	                    playerHasConnection = true;
	                    break;
	                }
				}
				
	            
	            if (playerHasConnection)
	            {
	                pMessage = NetworkServerWrapper.PlayerMessage.Create(NetworkMessageType.C_LobbyGameIsFull, Language.Current.GetValue("InProgress"));
	            }
	            else
	            {
	                Connection.PlayerNumber = playerNumberRequested;
	            }
	        }
		
			int splitLength = 0;
		
			if (SplitIntoParts > 1)
			{
				// Pieces are kept at 5 or more characters by lowering the part count. For 12
				// characters in 4 parts, the lengths go 3, then 4 with 3 parts, then 6 with 2
				// parts, giving two pieces of 6. For 8 characters the count falls to one part and
				// the message is sent whole.
				splitLength = pMessage.Message.Length / SplitIntoParts;
				
				//no smaller then 5...
				while (splitLength < 5 && SplitIntoParts > 1)
				{
					SplitIntoParts--;
					
					splitLength = pMessage.Message.Length / SplitIntoParts;
				}
				
				splitLength = pMessage.Message.Length / SplitIntoParts;
				
				if (SplitIntoParts < 1 || splitLength < 5)
				{
					SplitIntoParts = 1;
				}
			}
			
			if (SplitIntoParts <= 1 || splitLength < 5)
			{
				// While earlier messages are still queued, this one joins the queue so it cannot
				// overtake them.
				if (AllowCaching && Connection.CachedMessages.Count > 0)
				{
					Connection.CachedMessages.Enqueue(pMessage);
				}
				else
				{
					NetBuffer buffer = server.CreateBuffer();
					buffer.Write( (byte)pMessage.Type );
		            buffer.Write( pMessage.Message);
		            
		            server.SendMessage(buffer, Connection.Connection, NetChannel.ReliableInOrder1);
				}
			}
			else
			{
				// The piece count is the length divided by the piece length, and the last piece
				// takes the remainder. For example, 13 characters with length 6 gives pieces of 6
				// and 7.
				string[] splits = new string[pMessage.Message.Length / splitLength];
		            
				int startIndex = 0;
				
				for (int i = 0; i < splits.Length; i++)
				{
					if (i == splits.Length-1)
					{
						splits[i] = pMessage.Message.Substring(startIndex);	
						break;
					}
					else
					{
						splits[i] = pMessage.Message.Substring(startIndex,splitLength);		
						startIndex += splitLength;
					}
				}
				
				// With SkipBatchNetworkSending set, every piece is sent at once with a 3 ms sleep
				// between sends, which blocks the caller. Otherwise the pieces are queued, and
				// CheckServer sends one per call.
				if (Game.Instance.GameSettings.SkipBatchNetworkSending)
				{
					
					foreach (string splitStr in splits)
					{
						if (splitStr == null || splitStr == string.Empty)
					        continue;
						
						NetBuffer buffer = server.CreateBuffer();
						buffer.Write( (byte)pMessage.Type );
			            buffer.Write( splitStr);
			            
			            server.SendMessage(buffer, Connection.Connection, NetChannel.ReliableInOrder1);
					
						System.Threading.Thread.Sleep(3);
					}
				}
				else
				{
					foreach (string splitStr in splits)
					{
						if (splitStr == null || splitStr == string.Empty)
					        continue;
						
					    Connection.CachedMessages.Enqueue(NetworkServerWrapper.PlayerMessage.Create(pMessage.Type,splitStr) );
					}
				}
			}
			
            return true; 
        } 
		catch (Exception ex) 
        {
			// Remote closes and null references drop the connection. Other errors, such as a bad
			// number in a '|' field, are logged, and false is returned.
			if (ex is SocketException)
			{
				SocketException socket = ((SocketException)ex);
				
				if (socket.Message.Contains("was forcibly closed by the remote host"))
				{
					KillConnection(Connection);
					return false;
				}
			}
			else if (ex is NullReferenceException )
			{
				KillConnection(Connection);
				return false;
			}
			
			
			System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "NetworkServerErrors.txt",DateTime.Now + "\n" + "-----------------------------------StartSendingData Error-----------------------------------" + ex.ToString() + "\n"  );
		}	
		
		return false;
    }

    public void DeliverMessageToServer(int ConnectionIndex, int FromPlayerNumber, NetworkMessageType Type, string Message)
    {
		// Disposed-object errors from the game logic are swallowed here, so they do not drop the
		// sender.
		try {
        	Game.Instance.ServerReceivingData(ConnectionIndex,FromPlayerNumber,Type, Message);
		} catch (ObjectDisposedException) {}
    }

    public void SendGlobalMessage(bool SendDirectlyToSelf, NetworkMessageType Type, string Message)
    {
		SendGlobalMessage(SendDirectlyToSelf,Type,Message,1);
    }
	
	public void SendGlobalMessage(bool SendDirectlyToSelf, NetworkMessageType Type, string Message, int SplitIntoParts)
	{
		if (LogGlobalMessagesInsteadOfSending)
		{
			// Entries are joined by newlines with none at the end. Each is the numeric type, '|',
			// then the message.
			if (GlobalMessageLog.Length > 0)
				GlobalMessageLog.Append('\n');
			
			GlobalMessageLog.Append((int)Type).Append('|').Append(Message);			
		}
		else
		{
			if (IsServerRunning)
			{
				// The loop runs over a copy because StartSendingData can kill a connection and
				// remove it from connections.
				List<NetConnectionData> tempConnections = new List<NetConnectionData>();
				
				foreach (NetConnectionData t in connections)
					tempConnections.Add(t);
				
				foreach (NetConnectionData Connection in tempConnections)
		        {
					// Connections without an assigned player number get no global traffic.
					if (Connection.PlayerNumber >= 0)
					{
			            StartSendingData(Connection,NetworkServerWrapper.PlayerMessage.Create(Type,Message), true,SplitIntoParts);
			        }
		        }
			}
			
			if (SendDirectlyToSelf) //if the server is running, send a notice to itself
	        {
	            Game.Instance.ClientReceivingData(Type,Message);
	        }
		}
	}

    public void SendPerPlayerMessage(bool SendDirectlyToSelf, NetworkMessageType Type, string Message, int PlayerNumber)
    {
		SendPerPlayerMessage( SendDirectlyToSelf,  Type,  Message,  PlayerNumber,1);
    }
	
	public void SendPerPlayerMessage(bool SendDirectlyToSelf, NetworkMessageType Type, string Message, int PlayerNumber, int SplitIntoParts)
	{
		// Out-of-range numbers and non-human slots are ignored. The local player is served
		// in-process only when SendDirectlyToSelf is set. Otherwise the message goes only to the
		// first connection holding that number.
		if (PlayerNumber < 0 || PlayerNumber >= Game.Instance.players.Length)
            return;
		
		//don't send messages to people who aren't valid players.
		if (Game.Instance.players[PlayerNumber].Type != PlayerType.Player)
			return;

        if (PlayerNumber == Game.Instance.LocalPlayerNumber)
        {
            if (SendDirectlyToSelf)
                Game.Instance.ClientReceivingData(Type,Message);
        }
        else if (IsServerRunning)
        {
		
			foreach (NetConnectionData Connection in connections)
	        {
				if (Connection.PlayerNumber == PlayerNumber)
	            {
	                StartSendingData(Connection,NetworkServerWrapper.PlayerMessage.Create( Type,Message),true,SplitIntoParts);
					break;
	            }
	        }
        }
	}

    public void SendPerConnectionIndexMessage(bool SendDirectlyToSelf, NetworkMessageType Type, string Message, int ConnectionIndex)
    {        
        if (IsServerRunning)
        {			
			foreach (NetConnectionData Connection in connections)
	        {
				// Matching by index works before a player number is assigned. These messages are
				// never split.
				if (Connection.ConnectionIndex == ConnectionIndex)
	            {
	                StartSendingData(Connection, NetworkServerWrapper.PlayerMessage.Create(Type,Message), true, 1);
					break;
	            }
	        }
        }
    }

    /// <summary>
    /// Pairs a message type with its string. Being a struct, each Peek returns a copy.
    /// </summary>
    struct PlayerMessage
    {
        public NetworkMessageType Type;
        public string Message;

        public static PlayerMessage Create(NetworkMessageType Type, string Message)
        {
            PlayerMessage msg;

            msg.Type = Type;
            msg.Message = Message;

            return msg;
        }
    }

    /// <summary>
    /// Per-client record. PlayerNumber stays -1 until an assignment or reconnect message is sent to
    /// it, and KillConnection nulls Connection.
    /// </summary>
    private class NetConnectionData
    {
		public NetConnection Connection = null;
        public int ConnectionIndex = -1;

        public Queue<PlayerMessage> CachedMessages = new Queue<PlayerMessage>(); // this works because each connection sends in a specific order. There is never a case of sending on channel A before sending on channel B because we are completely done sending to channel A.
        public int PlayerNumber = -1;
		public string PlayerName = string.Empty;
    }
}
