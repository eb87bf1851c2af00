using System;
using Xunit;

public class GameCommandTests
{
    private static GameCommand Command( GameCommandType Type, params object[] Data )
    {
        GameCommand command = GameCommand.Create( Type );
        command.Fill( Data );
        return command;
    }

    // The AI thread hands its work to the main thread through this queue: a task that fails must
    // not leave the queue locked and full, or every later task from that thread is dropped.
    [Fact]
    public void AFailedQueuedTaskLetsLaterTasksFromAnotherThreadThrough()
    {
        ProducerConsumerQueue queue = new ProducerConsumerQueue();
        queue.EnqueueGeneralTask( GeneralParameterlessQueueItem.Create( delegate { throw new InvalidOperationException(); } ) );
        Assert.Throws<InvalidOperationException>( () => queue.DoGeneralTasks() );
        bool ran = false;
        System.Threading.Thread aiThread = new System.Threading.Thread( () => queue.EnqueueGeneralTask( GeneralParameterlessQueueItem.Create( delegate { ran = true; } ) ) );
        aiThread.Start();
        aiThread.Join();
        queue.DoGeneralTasks();
        Assert.True( ran );
    }

    // A command travels as one line inside '|'-separated messages: the text it carries must come
    // back unchanged, and nothing in the line may break the message apart.
    [Fact]
    public void StateStringKeepsEveryValueAndHoldsNoSeparator()
    {
        string text = "a|b\tc\nd\re\\f\\p\\";
        GameCommand command = Command( GameCommandType.SetPlanetNotes, 7, text, string.Empty, null );
        command.AICommand = 42;
        string line = command.CreateStateString();
        Assert.Equal( -1, line.IndexOfAny( new char[] { '|', '\n', '\r' } ) );

        GameCommand read = GameCommand.CreateFromStateString( line );
        Assert.Equal( GameCommandType.SetPlanetNotes, read.Type );
        Assert.Equal( 42, read.AICommand );
        Assert.Equal( new object[] { "7", text, string.Empty, string.Empty }, read.Data );
        // An empty or unreadable line gives no data, and the callers skip it.
        Assert.Null( GameCommand.CreateFromStateString( string.Empty ).Data );
        Assert.Null( GameCommand.CreateFromStateString( "x\t0\t1" ).Data );
    }

    // A turn as the host builds it: commands one per line, optionally compressed (from 2000
    // characters on), in the fourth '|' field.
    [Fact]
    public void NextTurnDataReadsATurnBuiltLikeTheHost()
    {
        foreach ( int length in new int[] { 5, 3000 } )
        {
            ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
            Command( GameCommandType.StopUnit, "1,2" ).WriteStateString( buffer );
            buffer.Add( '\n' );
            Command( GameCommandType.SetPlanetNotes, 3, new string( 'n', length ) + "|" ).WriteStateString( buffer );
            buffer.Add( '\n' );
            string commands = Compressor.CompressStringGZip( buffer.ToString(), true );
            NextTurnData turn = new NextTurnData( "12|34|56|" + commands + "|True|4|-2|1" );

            Assert.Equal( 12, turn.Turn );
            Assert.Equal( 34, turn.GameSecond );
            Assert.Equal( 56, turn.NextRandom );
            Assert.True( turn.DoFullRun );
            Assert.Equal( 4, turn.CyclesPerTurn );
            Assert.Equal( -2, turn.GameSpeed );
            Assert.Equal( 1, turn.AddedNetwork );
            Assert.Equal( 2, turn.TurnCommands.Count );
            Assert.Equal( GameCommandType.StopUnit, turn.TurnCommands[0].Type );
            Assert.Equal( "1,2", turn.TurnCommands[0].GetString( 0 ) );
            Assert.Equal( new string( 'n', length ) + "|", turn.TurnCommands[1].GetString( 1 ) );
        }
        Assert.Empty( new NextTurnData( "1|2|3||False|4|0|0" ).TurnCommands );
    }

    // A queued order may replace a queued one only when it sets a state on the same subject.
    [Fact]
    public void OnlyAnOrderSettingTheSameStateOnTheSameSubjectIsRedundant()
    {
        GameCommand move = Command( GameCommandType.SetMoveDestination, "1,2", 10, 20, 0, 0, -1 );
        Assert.True( move.IsRedundantCommand( Command( GameCommandType.SetMoveDestination, "1,2", 50, 60, 0, 0, -1 ) ) );
        Assert.False( move.IsRedundantCommand( Command( GameCommandType.SetMoveDestination, "1,3", 50, 60, 0, 0, -1 ) ) );
        // A queued move adds a waypoint instead of replacing the destination.
        Assert.False( move.IsRedundantCommand( Command( GameCommandType.SetMoveDestination, "1,2", 50, 60, 0, 1, -1 ) ) );
        Assert.False( move.IsRedundantCommand( Command( GameCommandType.StopUnit, "1,2" ) ) );
        // Gifts add up, so two of them are both kept.
        GameCommand gift = Command( GameCommandType.GiveResources, 0, 1, 100, 0 );
        Assert.False( gift.IsRedundantCommand( Command( GameCommandType.GiveResources, 0, 1, 100, 0 ) ) );
        // A planet priority is about the player and the planet (first and third values).
        GameCommand priority = Command( GameCommandType.SetPlanetPriority, 0, 3, 5 );
        Assert.True( priority.IsRedundantCommand( Command( GameCommandType.SetPlanetPriority, 0, 1, 5 ) ) );
        Assert.False( priority.IsRedundantCommand( Command( GameCommandType.SetPlanetPriority, 0, 3, 6 ) ) );
    }

    // Control groups: the override flag takes the units out of their other groups, the player's
    // group lists follow the units' flags, and dead or unknown units are left alone.
    [Fact]
    public void ControlGroupCommandsChangeTheUnitsAndThePlayersGroups()
    {
        TestWorld.Reset();
        Player player = Game.Instance.players[0];
        ForegroundObject first = TestWorld.AddUnit( 1, 0, ForegroundObjectType.Fighter );
        ForegroundObject second = TestWorld.AddUnit( 2, 0, ForegroundObjectType.Fighter );
        ForegroundObject dead = TestWorld.AddUnit( 3, 0, ForegroundObjectType.Fighter );
        dead.SetHealth( 0, false, false, null );

        Command( GameCommandType.SetControlGroup, 5, "1" ).Execute();
        Command( GameCommandType.SetControlGroup, 2, "2" ).Execute();
        Command( GameCommandType.SetControlGroup, 3, "1,2,3,99", true ).Execute();
        Assert.False( first.ControlGroup[5] );
        Assert.False( second.ControlGroup[2] );
        Assert.True( first.ControlGroup[3] );
        Assert.Equal( new ForegroundObject[] { first, second }, player.ControlGroups[3] );
        Assert.Empty( player.ControlGroups[5] );
        Assert.Null( dead.ControlGroup );

        Command( GameCommandType.UnsetControlGroup, 3, "2" ).Execute();
        Assert.False( second.ControlGroup[3] );
        Assert.Equal( new ForegroundObject[] { first }, player.ControlGroups[3] );
    }

    // A gift moves no more than the giver holds, and nothing for negative amounts or to oneself.
    [Fact]
    public void GiveResourcesMovesAtMostWhatTheGiverHolds()
    {
        TestWorld.Reset();
        Player giver = Game.Instance.players[0];
        Player receiver = Game.Instance.players[1];
        giver.StoredMetal = (FInt)100;
        giver.StoredCrystal = (FInt)50;

        Command( GameCommandType.GiveResources, 0, 1, 30, 80 ).Execute();
        Assert.Equal( 70, giver.StoredMetal.IntValue );
        Assert.Equal( 0, giver.StoredCrystal.IntValue );
        Assert.Equal( 30, receiver.StoredMetal.IntValue );
        Assert.Equal( 50, receiver.StoredCrystal.IntValue );

        Command( GameCommandType.GiveResources, 0, 1, -20, 0 ).Execute();
        Command( GameCommandType.GiveResources, 0, 0, 10, 0 ).Execute();
        Assert.Equal( 70, giver.StoredMetal.IntValue );
        Assert.Equal( 30, receiver.StoredMetal.IntValue );
    }

    // A planet priority is set for the whole team of the player who sets it.
    [Fact]
    public void PlanetPriorityIsSetForTheSettersTeamOnly()
    {
        TestWorld.Reset();
        Game.Instance.players[2].Team = 2;
        Planet planet = TestWorld.AddPlanet();

        Command( GameCommandType.SetPlanetPriority, 1, 4, 0 ).Execute();
        Assert.Equal( 4, planet.PlanetPriorities[0] );
        Assert.Equal( 1, planet.PlanetPriorityLastSetBy[0] );
        Assert.Equal( 4, planet.PlanetPriorities[1] );
        Assert.Equal( -1, planet.PlanetPriorities[2] );
        Assert.Equal( -1, planet.PlanetPriorities[8] );
    }

    // The host gives each turn its own seed, so the random draws of a turn do not repeat in the next.
    [Fact]
    public void TheHostGivesEachTurnItsOwnSeed()
    {
        TestWorld.Reset();
        TestWorld.AddPlanet();
        Game game = Game.Instance;
        if ( Language.Current == null )
            Language.Initialize( "en" );
        game.Options = new CurrentOptions();
        game.Options.Performance = new PerformanceModeData( PerformanceMode.High );
        if ( game.GameSettings == null )
            game.GameSettings = new GameSettings();
        game.GameSettings.UseTBSFriendlyPause = true;
        RunStatus status = game.RunStatus;
        game.RunStatus = RunStatus.Paused;
        game.IsGameHost = true;
        Player local = game.players[game.LocalPlayerNumber];
        local.Type = PlayerType.Player;
        local.IsLastStartedTurnSet = true;
        System.Reflection.MethodInfo runCycle = typeof( Game ).GetMethod( "RunOneCycleOfSimulation",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic );
        int[] seeds = new int[2];
        try
        {
            for ( int turn = 1; turn <= 2; turn++ )
            {
                game.Turn = game.ProcessingTurn = local.LastStartedTurn = turn;
                game.NextTurns.Clear();
                runCycle.Invoke( game, null );
                seeds[turn - 1] = Assert.Single( game.NextTurns ).NextRandom;
            }
        }
        finally
        {
            game.IsGameHost = false;
            game.RunStatus = status;
            game.NextTurns.Clear();
        }
        Assert.NotEqual( seeds[0], seeds[1] );
    }
}
