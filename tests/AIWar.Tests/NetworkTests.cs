using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Lidgren.Network;
using Xunit;

/// <summary>
/// Host and joining machine in one process, on 127.0.0.1: they share one Game, so each poll runs
/// Game.DoNetworkHandling once as the host and once as the client, as the frame loop would on
/// each machine.
/// </summary>
public class NetworkTests
{
    [Fact]
    public void AGameMessageSentByTheClientIsReadByTheServer()
    {
        SetUpLobby( 1 );
        try
        {
            Connect();
            int before = Game.Instance.ServerNextGameSpeedOffset;
            NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_RequestSpeedChange, "7" );
            // The server's handling of this message adds its number to the speed offset.
            PollUntil( () => Game.Instance.ServerNextGameSpeedOffset != before );
            Assert.Equal( before + 7, Game.Instance.ServerNextGameSpeedOffset );
        }
        finally
        {
            ShutDown();
        }
    }

    /// <summary>
    /// A client whose connection was lost while a sync came in pieces connects again: the host's
    /// messages then reach it whole, not as more pieces of the lost sync, and it joins.
    /// </summary>
    [Fact]
    public void AClientCutOffDuringASyncReadsTheHostsMessagesAfterItConnectsAgain()
    {
        SetUpLobby( 1 );
        try
        {
            NetworkClientWrapper.Instance.workingExpectedMessageLength = 100000;
            NetworkClientWrapper.Instance.ShutDown( false );
            Connect();
            // The host's questions come through, and the client gets the open seat.
            PollUntil( () => Game.Instance.players[1].Type == PlayerType.Player );
        }
        finally
        {
            ShutDown();
        }
    }

    /// <summary>
    /// A fresh program opens its lobby as the host, and a client connects to it: the client gets
    /// the first seat the lobby shows open, and the next one stays open.
    /// </summary>
    [Fact]
    public void AClientJoinsTheLobbyTheHostOpened()
    {
        NewGameTests.RunInFreshProgram( JoinTheLobby );
    }

    private static void JoinTheLobby()
    {
        try
        {
            NewGameTests.StartProgram();
            Game.Instance.GameSettings.NetworkPort = FreePort();
            NewGameTests.OpenTheLobby();
            NetworkClientWrapper.Instance.ConnectClient( "127.0.0.1" );
            PollUntil( () => Game.Instance.players[1].Type == PlayerType.Player );
            Assert.Equal( "Tester", Game.Instance.players[1].Name );
            Assert.Equal( PlayerType.Open, Game.Instance.players[2].Type );
        }
        catch ( Exception e )
        {
            AppDomain.CurrentDomain.SetData( "failure", e.ToString() );
        }
        finally
        {
            ShutDown();
        }
    }

    /// <summary>
    /// A lobby set up by hand, whose first TakenSeats seats hold players and whose next seat is
    /// open, on a free port.
    /// </summary>
    private static void SetUpLobby( int TakenSeats )
    {
        Game game = Game.Instance;
        game.GameSettings = new GameSettings();
        game.GameSettings.NetworkPort = FreePort();
        game.players = new Player[10];
        for ( int i = 0; i < game.players.Length; i++ )
            game.players[i] = new Player( i );
        for ( int i = 0; i < TakenSeats; i++ )
        {
            game.players[i].Type = PlayerType.Player;
            game.players[i].Name = "Seat" + i;
        }
        game.players[TakenSeats].Type = PlayerType.Open;
        game.Options = new CurrentOptions();
        game.LocalPlayerNumber = 0;
        game.RunStatus = RunStatus.GameStart;
        game.InLobby = true;
    }

    private static int FreePort()
    {
        TcpListener listener = new TcpListener( IPAddress.Loopback, 0 );
        listener.Start();
        int port = ( (IPEndPoint)listener.LocalEndpoint ).Port;
        listener.Stop();
        return port;
    }

    private static void Connect()
    {
        NetworkServerWrapper.Instance.StartServer();
        PollUntil( () => NetworkServerWrapper.Instance.IsServerRunning );
        NetworkClientWrapper.Instance.ConnectClient( "127.0.0.1" );
        PollUntil( () => NetworkClientWrapper.Instance.client.Status == NetConnectionStatus.Connected );
    }

    private static void ShutDown()
    {
        NetworkClientWrapper.Instance.ShutDown( false );
        NetworkServerWrapper.Instance.ShutDown( false );
        Game.Instance.IsGameHost = false;
        Game.Instance.InLobby = false;
    }

    /// <summary>
    /// Polls both sides until the condition holds, for at most five seconds.
    /// </summary>
    private static void PollUntil( Func<bool> Condition )
    {
        Stopwatch watch = Stopwatch.StartNew();
        while ( !Condition() )
        {
            Assert.True( watch.ElapsedMilliseconds < 5000, "Timed out waiting for the network" );
            Game.Instance.IsGameHost = true;
            Game.Instance.DoNetworkHandling();
            Game.Instance.IsGameHost = false;
            Game.Instance.DoNetworkHandling();
            System.Threading.Thread.Sleep( 5 );
        }
    }
}
