/*
 * Advances the game by one simulation cycle per call, driven by turns queued in NextTurns. Once
 * every earlier turn has been processed, the oldest queued turn is applied: the shared
 * MersenneTwister is reseeded from it, its commands run, and ProcessCycle starts again at 0. While
 * ProcessingTurn is behind Turn, each call simulates one cycle over every planet and unit.
 * Once-per-turn work is keyed to ProcessCycle == 1, and heavier statistics and cold storage work
 * runs on even ProcessingTurn values. The host then checks whether every human has reached the
 * turn; if so it builds and broadcasts the next turn and queues an AI turn command. Each call ends
 * by flushing AILoop traffic and the main-thread task queues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using System.IO;
using Ionic.Zip;
using System.Diagnostics;
using System.Xml.Serialization;


public partial class Game
{
    /// <summary>
    /// Returns true only when planets becomes empty while turn commands run, which ends the call at
    /// once. Every other path falls through to the AILoop and QueueToMainThread flushes and returns
    /// false. Host and clients share the turn-applying and cycle-simulating paths. Only the
    /// reconnect and ping checks are limited to clients, and only the turn-generation block at the
    /// end is limited to the host.
    /// </summary>
    private bool RunOneCycleOfSimulation()
    {
        // Int additions and multiplications anywhere in the method wrap on overflow instead of
        // throwing OverflowException; division by zero still throws.
        unchecked
        {
            // Client connection upkeep runs before the RunStatus check, so it also happens while
            // the game is neither Running nor Paused.
            if ( !this.IsGameHost )
            {
                // Set when a reconnect prompt is raised on this call, so the turn-wait ping below
                // is skipped on that same call.
                bool isReconnectPromptShown = false;
                if ( this.DisconnectedFromServer )
                {
                    // The 60 second window is measured from LastTriedReconnect, which changes only
                    // when a prompt is actually shown. If the gap passes 60 seconds while a menu
                    // is open, the prompt appears on the first call after both menus close.
                    TimeSpan timeSubtracted = DateTime.Now - this.LastTriedReconnect;
                    if ( timeSubtracted.TotalSeconds > 60.0 )
                    {
                        if ( !InGameMenu.Instance.ShouldBeDrawnNextGUIFrame )
                        {
                            if ( !SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame )
                            {
                                // The timestamp is updated before Show, so the next prompt cannot
                                // appear until another 60 seconds have passed, whatever the player
                                // chooses. TryReconnect is handed to the popup as a delegate and
                                // is not called here.
                                this.LastTriedReconnect = DateTime.Now;
                                ConfirmPopup.Instance.Show( Language.Current.GetValue( "Reconnect" ), NetworkClientWrapper.Instance.TryReconnect, null );
                                isReconnectPromptShown = true;
                            }
                        }
                    }
                }
                // LastTurnEnd is set when a call first finds nothing left to process. It is not
                // refreshed here, so after 3 seconds the ping repeats on every call until a turn
                // arrives and a simulated cycle clears WaitingOnNextTurn. For example, waiting
                // since 10:00:00 gives pings on every call from 10:00:03 onward.
                if ( !isReconnectPromptShown && this.WaitingOnNextTurn )
                {
                    DateTime now = DateTime.Now;
                    TimeSpan timeSinceLastTurn = now.Subtract( this.LastTurnEnd );
                    if ( timeSinceLastTurn.TotalSeconds >= 3.0 )
                    {
                        this.PingServer();
                    }
                }
            }
            // A paused game still enters this block, so queued turns are still applied and their
            // cycles still simulated. Pausing only changes what the host writes into the turns it
            // generates further down.
            if ( this.RunStatus == RunStatus.Running || this.RunStatus == RunStatus.Paused )
            {
                // With no planets nothing is simulated or generated, but the AILoop sends and
                // main-thread queues at the end are still serviced.
                if ( planets.Count > 0 )
                {
                    if ( this.IsExportingUnitRelativeChart )
                    {
                        this.CheckExportUnitRelative();
                    }

                    // At most one turn is taken per call, and only once ProcessingTurn has reached
                    // Turn. A turn already being simulated is never replaced mid-cycle, even if
                    // more turns are queued behind it.
                    if ( this.ProcessingTurn >= this.Turn && this.NextTurns.Count > 0 )
                    {
                        {
                            // NextTurns works as a first-in-first-out queue: index 0 is the oldest
                            // turn received, and RemoveAt(0) shifts the rest down.
                            NextTurnData nextTurn = this.NextTurns[0];
                            this.NextTurns.RemoveAt( 0 );
                            // Reseeding happens before any command executes. Every machine that
                            // applies this turn therefore draws the same GameRandom sequence for
                            // the commands and for the cycles that follow, including the random
                            // respawn choice in the removal pass. The generator is created on the
                            // first turn and reused after that.
                            if ( GameRandom == null )
                                GameRandom = new MersenneTwister( nextTurn.NextRandom );
                            else
                                GameRandom.ReinitializeWithSeed( nextTurn.NextRandom );
                            // These fields replace the current turn's values wholesale.
                            // ProcessCycle returns to 0, so the counter below numbers this turn's
                            // cycles from 1 up to CurrentCyclesPerTurn.
                            this.Turn = nextTurn.Turn;
                            this.GameSecond = nextTurn.GameSecond;
                            this.ProcessCycle = 0;
                            this.CurrentCyclesPerTurn = nextTurn.CyclesPerTurn;
                            this.DoFullRunOnCurrentTurn = nextTurn.DoFullRun;
                            this.GameSpeed = nextTurn.GameSpeed;
                            this.AddedNetworkCycles = nextTurn.AddedNetwork;

                            // Commands execute in the order they were received within the turn.
                            foreach ( GameCommand command in nextTurn.TurnCommands )
                            {
                                // Each desync line is "C:" and the command state string, then
                                // Turn, ProcessingTurn, GameSecond and ProcessCycle separated by
                                // colons. A second game on the same machine writes to a file whose
                                // name is prefixed "sec", so the two logs stay apart.
                                if ( DESYNC_LOG )
                                    File.AppendAllText( Configuration.GetLocalApplicationDataFolder() + ( IsSecondGameOnMachine ? "sec" : string.Empty ) + "desync.txt", "C:" + command.CreateStateString() + ":" + this.Turn + ":" + this.ProcessingTurn + ":" + this.GameSecond + ":" + this.ProcessCycle + "\n" );
                                if ( COMMAND_LOG )
                                    File.AppendAllText( Configuration.GetLocalApplicationDataFolder() + "CommandLog.txt", "\n" + command.CreateStateString() + ":" + this.Turn + ":" + this.ProcessingTurn + ":" + this.GameSecond + ":" + this.ProcessCycle ); //note the \n at the front here!!!

                                // A failing command is rethrown as a new Exception whose message
                                // begins with the command's state string, followed by the original
                                // exception text. The original is kept only as text, not as
                                // InnerException.
                                try
                                {
                                    command.Execute();
                                }
                                catch ( Exception e )
                                {
                                    throw new Exception( "Game Command Text:" + command.CreateStateString() + "\n" + e.ToString() );
                                }
                                // A command can empty planets. Returning true here skips the rest
                                // of the turn's commands, SendTurnStarting and the AILoop and
                                // main-thread flushes at the end of the method.
                                if ( this.planets.Count == 0 ) //if we are quitting, it might cause a null reference
                                    return true;
                            }
                            if ( this.planets.Count == 0 ) //if we are quitting, it might cause a null reference
                                return true;

                            // Called once per applied turn, after all of its commands have run and
                            // before any of its cycles are simulated.
                            this.SendTurnStarting( this.Turn, false );

                            // missingTurnCount counts calls spent caught up with nothing queued.
                            // When a turn arrives, the length of that wait is folded into
                            // maxMissingTurnCount and the count restarts. Waits of 4, 9 and 2
                            // calls leave maxMissingTurnCount at 9.
                            if ( missingTurnCount > maxMissingTurnCount )
                                maxMissingTurnCount = missingTurnCount;
                            missingTurnCount = 0;


                            // ConsecutiveTurnCount is 0 only on the first turn applied. The
                            // autosave clock starts at the current GameSecond: loading at
                            // GameSecond 5000 with a 10 minute interval puts the first autosave at
                            // 5600. The achievement clock starts at 0, so the minute check below
                            // fires on this very turn whenever GameSecond is already 60 or more.
                            if ( ConsecutiveTurnCount == 0 )
                            {
                                LastAutoSaveGameSecond = GameSecond;
                                LastAchievementsGameSecond = 0;

                                PlaySound( "StartGame", SoundType.Interface );
                            }
                            ConsecutiveTurnCount++;

                            // Only the host autosaves, and only with a positive interval.
                            // AutosaveInterval is in minutes and is compared in game seconds, so
                            // an interval of 5 saves every 300 game seconds.
                            if ( GameSettings.AutosaveInterval > 0 && !IsExportingUnitRelativeChart )
                            {
                                if ( IsGameHost )
                                {
                                    if ( GameSecond - this.LastAutoSaveGameSecond >= GameSettings.AutosaveInterval * 60 )
                                    {
                                        // The clock is set to the current second before requesting
                                        // DoAutosave, so a save is asked for once per interval
                                        // rather than on every turn until it completes.
                                        LastAutoSaveGameSecond = GameSecond;

                                        GameCommand sa = GameCommand.Create( GameCommandType.DoAutosave, false );
                                        sa.Fill( 0 );
                                        Instance.RequestGameCommand( sa );
                                        // The chat text embeds the game time built from GameSecond
                                        // as a TimeSpan; GameSecond 3725 prints as 01:02:05.
                                        SendIngameChat( Instance.LocalPlayerNumber.ToString() + "|" + Language.Current.GetValue( "Autosaving1" ) + new TimeSpan( 0, 0, GameSecond ).ToString() + Language.Current.GetValue( "Autosaving2" ), true );
                                    }
                                }
                            }

                            //...and increment the achievement progress
                            if ( this.GameSecond - this.LastAchievementsGameSecond >= 60 ) //we only do once a minute!
                            {
                                // The achievement clock is set to the current second rather than
                                // advanced by 60. A jump of several minutes therefore triggers one
                                // check instead of a burst.
                                LastAchievementsGameSecond = GameSecond;
                                Achievement.CheckAllIngameCompletion();
                            }

                        }
                    }
                    else
                    {
                        // Counts only calls made while fully caught up with nothing queued; calls
                        // that still have cycles to simulate are not counted.
                        if ( ProcessingTurn >= Turn )
                            missingTurnCount++; //we just have to wait for the server...
                    }

                    // A cycle is simulated only while ProcessingTurn lags Turn. Once the last
                    // cycle of the turn moves ProcessingTurn up to Turn, later calls take the else
                    // branch and mark the client as waiting.
                    if ( ProcessingTurn < Turn )
                    {

                        #region Start Run Still Running Changed Logic
                        // swProcessing times this one cycle. It is stopped and read in the timing
                        // block near the end of the cycle. Export mode skips all cycle and turn
                        // timing.
                        if ( !this.IsExportingUnitRelativeChart )
                        {
                            this.swProcessing.Reset();
                            this.swProcessing.Start();
                        }

                        // Any simulated cycle closes the connection status window.
                        if ( ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame )
                            ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = false;

                        // Only the host, and only on full-run turns, paces game time. With
                        // CyclesPerSecond 4, GameSecondCycleCount goes 1, 2, 3, 4. At 4 it drops
                        // back to 0 and NextServerGameSecond becomes GameSecond + 1, a value the
                        // host later writes into the next turn it broadcasts.
                        if ( this.IsGameHost && this.DoFullRunOnCurrentTurn )
                        {
                            GameSecondCycleCount++;

                            int cycleCount = Instance.Options.Performance.CyclesPerSecond;
                            if ( GameSecondCycleCount >= cycleCount )
                            {
                                // Subtracting instead of zeroing keeps any surplus. If the setting
                                // falls from 6 to 3 while the count is at 5, the count drops to 2
                                // rather than 0.
                                GameSecondCycleCount -= cycleCount;

                                NextServerGameSecond = GameSecond + 1;
                            }

                            if ( this.CurrentTutorial != null )
                                this.CurrentTutorial.Process();
                        }

                        // ProcessCycle steps through the turn. With CurrentCyclesPerTurn 3 it goes
                        // 0 to 1, then 1 to 2, and on the third call 2 fails the test, so it goes
                        // to 3 and ProcessingTurn advances. With CurrentCyclesPerTurn 1 the first
                        // call goes straight to the else branch, so the ProcessCycle == 0 block
                        // never runs for that turn.
                        if ( this.ProcessCycle < this.CurrentCyclesPerTurn - 1 )
                        {
                            // Turn-level timing is gathered on the first cycle of each turn and
                            // covers the turn before it. This branch needs ProcessCycle 0 to be
                            // below CurrentCyclesPerTurn - 1, so the divisor below is at least 2.
                            if ( this.ProcessCycle == 0 )
                            {
                                if ( !this.IsExportingUnitRelativeChart )
                                {
                                    this.turnSWPart.Stop();
                                    this.turnSWFull.Stop();

                                    this.LastTurnPartMS = (int)this.turnSWPart.ElapsedMilliseconds;
                                    this.LastTurnFullMS = (int)this.turnSWFull.ElapsedMilliseconds;

                                    if ( this.LastTurnPartMS > this.MaxTurnPartMS )
                                        this.MaxTurnPartMS = this.LastTurnPartMS;
                                    if ( this.LastTurnFullMS > this.MaxTurnFullMS )
                                        this.MaxTurnFullMS = this.LastTurnFullMS;

                                    this.turnSWPart.Reset();
                                    this.turnSWFull.Reset();

                                    // The per-cycle total is averaged with integer division.
                                    // Cycles of 10, 12 and 14 ms with 3 cycles per turn give 36 /
                                    // 3 = 12. The total is then cleared to start collecting for
                                    // the turn now beginning.
                                    AvgTurnProcessCycleMS = TotalTurnProcessCycleMS / CurrentCyclesPerTurn;
                                    AggregateTargetting.Debug_TotalOfAvgProcessTimes += AvgTurnProcessCycleMS;
                                    AggregateTargetting.Debug_CountOfAvgProcessTimes++;

                                    TotalTurnProcessCycleMS = 0;

                                    AvgTurnRenderMS = TotalTurnRenderMS / CurrentCyclesPerTurn;
                                    TotalTurnRenderMS = 0;

                                    // Both turn stopwatches restart here, so the next readings
                                    // cover the turn that is starting.
                                    this.turnSWPart.Start();
                                    this.turnSWFull.Start();
                                }
                            }
                            this.ProcessCycle++;
                        }
                        else //done with processing
                        {
                            // On the last cycle, ProcessingTurn advances and
                            // IsFullStatisticsAndColdStorageTurn is set from its new parity. The
                            // flag changes only here: when ProcessingTurn goes from 7 to 8, it is
                            // true for this final cycle and for every cycle of the next turn until
                            // that turn's final cycle moves it to 9.
                            this.ProcessCycle++;
                            this.ProcessingTurn++;
                            if ( this.ProcessingTurn > this.Turn )
                                this.ProcessingTurn = this.Turn;
                            this.IsFullStatisticsAndColdStorageTurn = ( this.ProcessingTurn % 2 == 0 );
                        }
                        // Runs on every simulated cycle, not only at turn boundaries.
                        Instance.Options.Performance.UpdateTimesPerFrame();

                        // GameSecond changes only when a turn is applied. This flag is therefore
                        // true on exactly the first simulated cycle after GameSecond rises, and
                        // false for the remaining cycles of that second.
                        if ( this.LastGameSecondCheckedPerGameSecondEvents < this.GameSecond )
                        {
                            this.LastGameSecondCheckedPerGameSecondEvents = this.GameSecond;
                            this.IsSimulatingFirstCycleOfThisGameSecond = true;

                        }
                        else
                        {
                            this.IsSimulatingFirstCycleOfThisGameSecond = false;
                        }

                        // Once per game second each machine sends its own view through a
                        // SyncPlayerLocalData command. The frame rate is formatted "00.0", so
                        // 59.94 is sent as "59.9". Galaxy view sends planet number -10, which
                        // matches no planet in the hasHumanShips check further down, because
                        // planet numbers are used as array indices.
                        if ( this.IsSimulatingFirstCycleOfThisGameSecond )
                        {
                            PlayerSyncedLocalData data = new PlayerSyncedLocalData();
                            data.AverageFramesPerSecond = AverageFramesPerSecond.ToString( "00.0" );
                            data.PlanetNumber = ( this.ShowGalaxyView ? -10 : this.CurrentPlanet.PlanetNumber );
                            data.ViewportCenterX = ( this.ShowGalaxyView ? 0 : this.ViewportCenterX );
                            data.ViewportCenterY = ( this.ShowGalaxyView ? 0 : this.ViewportCenterY );
                            data.ZoomLevel = ( this.ShowGalaxyView ? Mat.One : this.Zoom );
                            GameCommand command = GameCommand.Create( GameCommandType.SyncPlayerLocalData, false );
                            command.Fill( this.LocalPlayerNumber, data.SerializeToString() );
                            Instance.RequestGameCommand( command );
                        }

                        // Both flags are false on odd ProcessingTurn values. On even ones,
                        // everyOtherTurn holds when Turn is a multiple of 3 and otherOtherTurn
                        // holds otherwise. With Turn 6, everyOtherTurn is true; with Turn 4,
                        // otherOtherTurn is true. The second test reads Turn, not ProcessingTurn.
                        bool everyOtherTurn = this.IsFullStatisticsAndColdStorageTurn && this.Turn % 3 == 0;
                        bool otherOtherTurn = this.IsFullStatisticsAndColdStorageTurn && !everyOtherTurn;

                        #region ProcessCycle == 1
                        // ProcessCycle is 1 on exactly one cycle per turn: the first, or the only
                        // one when CurrentCyclesPerTurn is 1. All once-per-turn bookkeeping sits
                        // in this block.
                        if ( this.ProcessCycle == 1 )
                        {
                            if ( DESYNC_LOG ) //debug
                            {
                                // Writes each player's state string to the desync log once per
                                // turn, alongside the per-command lines written when turns are
                                // applied.
                                foreach ( Player player in this.players )
                                    File.AppendAllText( Configuration.GetLocalApplicationDataFolder() + ( IsSecondGameOnMachine ? "sec" : string.Empty ) + "desync.txt", "Player:" + player.CreateStateString() + "\n" ); //debug
                            }

                            #region Check Planetary Waves
                            // The index advances only when CheckWave returns false. On true, the
                            // same index is checked again, so the loop ends only if each true
                            // result shrinks InboundWaves.
                            for ( int l = 0; l < this.InboundWaves.Count; )
                            {
                                if ( !this.InboundWaves[l].CheckWave() )
                                    l++;
                            }
                            #endregion

                            // Supply is recalculated once per turn, before the resource event and
                            // NetEnergy calculations that follow.
                            this.CalculatePlanetsSupply();

                            // The resource event runs at most once per game second, because
                            // LastResourceGameSecondSim is set to GameSecond whenever it runs.
                            // Export mode skips it entirely.
                            bool hasRunSupply = LastResourceGameSecondSim >= GameSecond;
                            if ( !hasRunSupply && !this.IsExportingUnitRelativeChart )
                            {
                                if ( this.players[0].HasHadResourceEvent == false ) //one cycle after turn starts, take the opportunity to recalculate everyone's resource-dependent outputs.  This way the UI reflects variable costs being live vs not
                                {
                                    // This full pass recomputes every player's NetEnergy and calls
                                    // DoRecalculations on every player unit on every planet. It
                                    // runs only while players[0] has not yet had a resource event.
                                    foreach ( Player player in this.players )
                                        player.NetEnergy = player.CalculateNetEnergy( true );
                                    foreach ( Planet planet in this.planets )
                                    {
                                        for ( int i = 0; i < planet.FgPlayerUnits.Count; i++ )
                                        {
                                            ForegroundObject fgUnit = planet.FgPlayerUnits[i];
                                            fgUnit.DoRecalculations( true, true );
                                        }
                                    }
                                }
                                LastResourceGameSecondSim = GameSecond;
                                // The previous extractor tally moves to
                                // LastNumberOfHumanControlledExtractors and the live count
                                // restarts at zero before any player's DoResourceEvent runs.
                                this.LastNumberOfHumanControlledExtractors = this.NumberOfHumanControlledExtractors;
                                this.NumberOfHumanControlledExtractors = 0;
                                foreach ( Player player in this.players )
                                    player.DoResourceEvent();
                                // The last ship placement point is cleared to (-1, -1) once per
                                // game second.
                                this.LastShipPlacementModePoint = ZenmevelPoint.Create( -1, -1 );
                                // Auto AI progression needs both options positive and is checked
                                // only when GameSecond is a multiple of 60. This block runs at
                                // most once per game second, so the check runs once per qualifying
                                // minute.
                                if ( Options.AutoAIProgressAmount > 0 && Options.AutoAIProgressMinutes > 0 && Instance.GameSecond % 60 == 0 )
                                {
                                    for ( int i = 0; i < players.Length; i++ )
                                    {
                                        // Any stored increment time later than the current second
                                        // is pulled back to it. This keeps the elapsed-time test
                                        // below from waiting out a future timestamp.
                                        if ( players[i].LastAutoAIProgressIncrementGameSecond > Instance.GameSecond )
                                            players[i].LastAutoAIProgressIncrementGameSecond = Instance.GameSecond;
                                    }
                                    // Elapsed time is measured from the local player's entry only.
                                    // With AutoAIProgressMinutes 20, the increment fires once 1200
                                    // game seconds have passed, at the first multiple of 60 that
                                    // qualifies.
                                    if ( Instance.GameSecond - Instance.players[Instance.LocalPlayerNumber].LastAutoAIProgressIncrementGameSecond >= 60 * Options.AutoAIProgressMinutes )
                                    {
                                        Player.ProcessAutoAIProgressionIncrement( Options.AutoAIProgressAmount );
                                    }
                                }
                            }

                            foreach ( Player player in this.players )
                            {
                                // NetEnergy is refreshed for every player on the first cycle of
                                // each turn, and each player's LoadStatus is cleared at the same
                                // time.
                                player.NetEnergy = player.CalculateNetEnergy( this.ProcessCycle == 1 );
                                player.LoadStatus = string.Empty;
                            }

                            // Throttles are initialized once per turn, before
                            // UpdateThrottlesForNewCycle, which runs on every cycle.
                            PerformanceThrottling.InitializeThrottlesForThisTurn();

                            #region Check For Game Complete
                            // Once SetIsGameOver(true) runs, this check is skipped on later turns,
                            // so winners are decided only once.
                            if ( !this.IsGameOver )
                            {
                                // A player counts as alive if CommandShipsHome is non-empty. AI
                                // players are tallied in slot 0, and every other type in slot 1.
                                int[] statusCounts = new int[2]; //AI first, human second
                                foreach ( Player player in Instance.players )
                                {
                                    if ( player.CommandShipsHome.Count > 0 )
                                    {
                                        switch ( player.Type )
                                        {
                                            case PlayerType.AI: statusCounts[0]++; break;
                                            default: statusCounts[1]++; break;
                                        }
                                    }
                                }

                                int statusesWithNonZeroCounts = 0;
                                for ( int i = 0; i < statusCounts.Length; i++ )
                                {
                                    if ( statusCounts[i] > 0 )
                                        statusesWithNonZeroCounts++;
                                }
                                // The game ends when at most one side still has home command
                                // ships. Counts [1, 0] make AI players winners and humans losers.
                                // Counts [0, 0] mark everyone as not having won. Counts [2, 1]
                                // continue the game.
                                if ( statusesWithNonZeroCounts <= 1 )
                                {
                                    foreach ( Player player in Instance.players )
                                    {
                                        // Players of type Player or AI are always judged. Other
                                        // types are judged only if their Score is positive; the
                                        // rest keep their current HasWon.
                                        if ( player.Type == PlayerType.Player || player.Type == PlayerType.AI || player.Score > 0 )
                                        {
                                            switch ( player.Type )
                                            {
                                                case PlayerType.AI:
                                                    if ( statusCounts[0] > 0 )
                                                        player.HasWon = true;
                                                    else
                                                        player.HasWon = false;
                                                    break;
                                                default:
                                                    if ( statusCounts[1] > 0 )
                                                        player.HasWon = true;
                                                    else
                                                        player.HasWon = false;
                                                    break;
                                            }
                                        }
                                    }

                                    Instance.SetIsGameOver( true );
                                }
                            }

                            #endregion
                        }

                        #endregion
                        PerformanceThrottling.UpdateThrottlesForNewCycle();
                        #endregion Start Run Still Running Changed Logic

                        #region Ship Placement
                        // Only ShipPlacement mode has per-cycle work; every other input mode falls
                        // through unchanged.
                        switch ( InputMode )
                        {
                            case InputMode.ShipPlacement:
                                //see if special ship placement mode is on
                                if ( ShipPlacementConstructionTemplate == DefaultSinglePlacementConstructionTemplate && !GameSettings.DisableHoldShiftToMultiPlace && IsMouseDownLeftOnEmpty && ActiveKeyBinds[(int)KeyBind.Shift] && !LastShipPlacementModeRed )
                                {
                                    // Shift multi-placement repeats only with the default single
                                    // template, the left mouse held on empty space, Shift active,
                                    // hold-shift placement enabled in settings, and the last
                                    // placement not flagged red. Batches are at least 300 ms of
                                    // real time apart, measured with DateTime.Now rather than game
                                    // time.
                                    TimeSpan timeSinceLast = DateTime.Now - LastShipPlacementModeTime;
                                    if ( timeSinceLast.TotalMilliseconds > 300 )
                                    {
                                        List<ForegroundObject> units = this.CurrentPlanet.FgPlayerUnits;
                                        // Build5 is checked first, so holding both modifiers
                                        // places 5. Neither modifier places 1.
                                        int count = ( ActiveKeyBinds[(int)KeyBind.BuildModifier_Build5] ? 5 : ( this.ActiveKeyBinds[(int)KeyBind.BuildModifier_Build10] ? 10 : 1 ) );
                                        for ( int i = 0; i < count; i++ )
                                        {
                                            // Each ship is its own PlaceNewShip request at the
                                            // current world mouse point. The last argument is 1
                                            // when the batch has more than one ship, and 0
                                            // otherwise.
                                            GameCommand command = GameCommand.Create( GameCommandType.PlaceNewShip, false );
                                            command.Fill( -1, ( buildingObject == null ? -1 : buildingObject.FGObjectNumber ), (int)DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem, relatedPlayer, CurrentPlanet.PlanetNumber, ZenmevelMouseInput.NonGUIInstance.WorldPoint.X, ZenmevelMouseInput.NonGUIInstance.WorldPoint.Y, 0, ( count > 1 ? 1 : 0) );
                                            Instance.RequestGameCommand( command );
                                        }

                                        LastShipPlacementModeTime = DateTime.Now;

                                        // If Shift is not active here, placement mode ends. The
                                        // default template's unit type is cleared and the template
                                        // is made current again.
                                        if ( !ActiveKeyBinds[(int)KeyBind.Shift] )
                                        {
                                            InputMode = InputMode.Normal;
                                            DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = ForegroundObjectType.None;
                                            ShipPlacementConstructionTemplate = DefaultSinglePlacementConstructionTemplate;
                                        }
                                    }
                                }

                                break;
                        }
                        #endregion

                        #region First Cycle Logic
                        // Construction runs only on full-run turns. Each phase finishes for every
                        // player, in array order, before the next phase starts. Merging the loops
                        // would run one player's post-compile before another player's pre-compile.
                        if ( this.DoFullRunOnCurrentTurn ) //not done on simulated cycles
                        {
                            #region Construction
                            //first, we do a phase run for all players where we collect ship construction.  This way, if they are at the limit, any new ones just won't be created
                            for ( int i = 0; i < players.Length; i++ )
                            {
                                Player player = players[i];
                                player.PreCompileConstructionEventData();
                            }
                            for ( int i = 0; i < players.Length; i++ )
                            {
                                Player player = players[i];
                                player.DoConstructionEvent();
                            }
                            for ( int i = 0; i < players.Length; i++ )
                            {
                                Player player = players[i];
                                player.PostCompileConstructionEventData();
                            }
                            #endregion
                        }

                        #endregion First Cycle Logic

                        #region Every Cycle

                        // globalShipCountLimit is the per-cycle budget of AI state sends, shared
                        // by all planets. It is GlobalShipCount / 300 with a floor of 50: 9000
                        // ships give 30, raised to 50, and 24000 give 80. A backlog over 15000
                        // queued AILoop updates sets it to 0, which stops sending for this cycle.
                        int globalShipCountLimit = GlobalShipCount / 300;
                        if ( globalShipCountLimit < 50 )
                            globalShipCountLimit = 50;
                        if ( AILoop.Instance.QueuedUnitUpdates.Count > 15000 )
                            globalShipCountLimit = 0;

                        //we use this to avoid having to allocate a new list
                        //also protects for modification while looping
                        this.removingFG.Clear();
                        // Both lists are emptied at the start of the cycle. removingFG fills
                        // during the planet loop and is drained after it, so units are never
                        // removed from a list while that list is being walked.
                        this.removingOther.Clear();

                        #region Stat Resets
                        // On full-statistics turns, every cycle resets these counters and the unit
                        // loop rebuilds them. The values reached on the last such cycle stay in
                        // place through the odd turn that follows.
                        if ( IsFullStatisticsAndColdStorageTurn ) //debug
                        {
                            this.NumberOtherMovingObjects = 0;
                            this.NumberAIGuardingShips = 0;
                            this.NumberAISpecialForcesShips = 0;
                            this.NumberOutstandingCollisions = 0;
                            this.NumberAIFreeShips = 0;
                            this.NumberAIColdStorageShips = 0;
                            this.NumberAIAstroTrains = 0;
                            this.NumberAIAstroTrainsMoving = 0;
                            this.PlayerTotalPlanetCountSim = 0;
                            this.EnemyAttackingPlanetCountSim = 0;
                            EnemyAttackingPlanetIDsNonSim.Clear();
                            this.EnemyAttackingCountSim = 0;
                            this.EnemyThreateningCountSim = 0;
                            this.PlayerMilitaryCountSim = 0;
                            this.EnemyWaveCountSim = 0;
                            // Cross-planet waves add their WaveSize, and other waves add their
                            // count of TypesToAdd. A cross-planet wave of 40 plus a wave with 3
                            // types gives 43.
                            foreach ( InboundWave wave in this.InboundWaves )
                            {
                                if ( wave.IsCrossPlanetAttack )
                                    this.EnemyWaveCountSim += (int)wave.WaveSize;
                                else
                                    this.EnemyWaveCountSim += wave.TypesToAdd.Count;
                            }
                            foreach ( Planet planet in this.planets )
                            {
                                // Obstacle planets keep their alert values and attacking counts;
                                // only other planets are reset.
                                if ( planet.IsObstacle ) continue;
                                planet.PresenceAlertLocaValues.Clear();
                                planet.AttackingShipsNonSim = 0;
                            }
                        }
                        #endregion

                        // The threshold is 30 game seconds back. At GameSecond 100 it is 70.
                        // LastAngered and LastAlerted times at or after 70 count as recent, and
                        // units with ExistedSinceGameSecond before 70 count as old enough for cold
                        // storage.
                        int thresholdForGrabbingGlobalOnlyUnitRelativeOptions = this.GameSecond - 30;
                        // The first AI player in array order supplies the rollup used as
                        // allyUnits. If there is no AI player, index 8 is used.
                        int aiPlayerNumber = 8;
                        #region Not Sim things
                        for ( int i = 0; i < players.Length; i++ )
                        {
                            Player player = players[i];
                            if ( player.Type == PlayerType.AI )
                            {
                                aiPlayerNumber = player.Number;
                                break;
                            }
                        }

                        bool isControlledByHumanPlayer = false;
                        bool isUnprotectedNeutralPlanetNotControlledByHumanPlayer = false;
                        bool isNonHumanControlledWithoutHomeCore = false;
                        bool isHumanControlledPlanet = false;
                        bool allIncomingAreCloaked = false;

                        // colStormCap limits cold storage checks to 200 units per cycle across all
                        // planets. With 500 eligible units, cycle one stamps 200 and spends the
                        // cap, so PutIntoColdStorageCycle does not advance. Cycle two skips those
                        // 200 and stamps the next 200. Cycle three stamps 100, leaves 100 unspent,
                        // and advances the cycle so all units become eligible again.
                        int colStormCap = 200;
                        // maxDifficulty starts at FInt.OneF, so it is at least 1.
                        // highestProgression is the largest AIProgressionLevelEffective among all
                        // players.
                        FInt maxDifficulty = FInt.OneF;
                        int highestProgression = 0; //because of AI ship pool
                        foreach ( Player player in players )
                        {
                            if ( player.AIDifficulty > maxDifficulty )
                                maxDifficulty = player.AIDifficulty;
                            if ( player.AIProgressionLevelEffective > highestProgression )
                                highestProgression = player.AIProgressionLevelEffective;
                        }
                        if ( Options.UnitCapScale.AIShipCapAbnormalScale != Mat.One )
                        {
                            // A non-default abnormal scale multiplies the progression before the
                            // caps are derived; a scale of 1.5 turns 40 into 60.
                            FInt tempHighestProgression = Options.UnitCapScale.AIShipCapAbnormalScale * highestProgression;
                            highestProgression = tempHighestProgression.IntValue;
                        }
                        // Cold storage caps are a base minus half the progression, or minus the
                        // full progression at difficulty 8 and above. At progression 40,
                        // difficulty 9 gives MaxColdStorageCountNormal9 - 40, difficulty 7 gives
                        // MaxColdStorageCountNormal7 - 20, and difficulty below 5 gives
                        // MaxColdStorageCountNormalBase - 20. The Core caps follow the same
                        // pattern.
                        int highestProgressionOverTwo = highestProgression / 2;
                        int colStormCapMax = Options.UnitCapScale.MaxColdStorageCountNormalBase - highestProgressionOverTwo;
                        int colStormCapMaxCore = Options.UnitCapScale.MaxColdStorageCountHomeCoreBase - highestProgressionOverTwo;
                        if ( maxDifficulty >= 10 )
                        {
                            colStormCapMax = Options.UnitCapScale.MaxColdStorageCountNormal10 - highestProgression;
                            colStormCapMaxCore = Options.UnitCapScale.MaxColdStorageCountHomeCore10 - highestProgression;
                        }
                        else if ( maxDifficulty >= 9 )
                        {
                            colStormCapMax = Options.UnitCapScale.MaxColdStorageCountNormal9 - highestProgression;
                            colStormCapMaxCore = Options.UnitCapScale.MaxColdStorageCountHomeCore9 - highestProgression;
                        }
                        else if ( maxDifficulty >= 8 )
                        {
                            colStormCapMax = Options.UnitCapScale.MaxColdStorageCountNormal8 - highestProgression;
                            colStormCapMaxCore = Options.UnitCapScale.MaxColdStorageCountHomeCore8 - highestProgression;
                        }
                        else if ( maxDifficulty >= 7 )
                        {
                            colStormCapMax = Options.UnitCapScale.MaxColdStorageCountNormal7 - highestProgressionOverTwo;
                            colStormCapMaxCore = Options.UnitCapScale.MaxColdStorageCountHomeCore7 - highestProgressionOverTwo;
                        }
                        else if ( maxDifficulty >= 6 )
                        {
                            colStormCapMax = Options.UnitCapScale.MaxColdStorageCountNormal6 - highestProgressionOverTwo;
                            colStormCapMaxCore = Options.UnitCapScale.MaxColdStorageCountHomeCore6 - highestProgressionOverTwo;
                        }
                        else if ( maxDifficulty >= 5 )
                        {
                            colStormCapMax = Options.UnitCapScale.MaxColdStorageCountNormal5 - highestProgressionOverTwo;
                            colStormCapMaxCore = Options.UnitCapScale.MaxColdStorageCountHomeCore5 - highestProgressionOverTwo;
                        }

                        // Barracks can be created only at increasing planet numbers, one per game
                        // second. After more than 5 game seconds without one, the index returns to
                        // -1 so every planet becomes eligible again.
                        if ( LastBarracksGameSecondSim < GameSecond - 5 && LastBarracksPlanetIndexSim >= 0 )
                        {
                            LastBarracksPlanetIndexSim = -1;
                        }
                        #endregion

                        // Caps cold storage collision checks at two successful detections per
                        // cycle, shared across all planets.
                        int minorFactionCollisionLimit = 2;

                        // A unit whose last AI sync is more than 100 AI sync cycles old is flagged
                        // for a refresh in the unit loop.
                        int layingInWaitAILagCycles = this.CurrentAISyncCycle - 100;

                        bool canRestockNormalylication = true;

                        // True on cycles whose ProcessCycle, already advanced above, is at least
                        // CurrentCyclesPerTurn - 1. With 3 cycles per turn that is ProcessCycle 2
                        // and 3; with 1 cycle it is every cycle.
                        bool doingPlanetLogicThisTurn = ( this.ProcessCycle >= this.CurrentCyclesPerTurn - 1 );

                        for ( int pl = 0; pl < planets.Count; pl++ )
                        {
                            Planet planet = planets[pl];
                            // Records which planet is in progress for the throttle bookkeeping; it
                            // is reset to -1 after the loop.
                            PerformanceThrottling.CurrentPlanetIndex = pl;
                            #region Time Measures
                            // In debug timing mode, each planet's slot first holds the start
                            // reading and is replaced by the elapsed difference after the planet
                            // is processed.
                            if ( debugMeasureTimePerPlanet )
                            {
                                if ( !debugTimer.IsRunning )
                                    debugTimer.Start();
                                lastProcessingTimeByPlanet[planet.PlanetNumber] = debugTimer.ElapsedMilliseconds;
                            }
                            #endregion

                            // A planet without an orbital command station is set to uncontrolled
                            // on every cycle.
                            if ( planet.OrbitalCommandStation == null )
                                planet.SetControllingPlayer( -1 );

                            // isUnprotectedNeutralPlanetNotControlledByHumanPlayer is true for any
                            // controlled planet whose controller is an AI player.
                            // isNonHumanControlledWithoutHomeCore narrows that to planets that
                            // were originally home planets or are core AI planets, and selects the
                            // Core cap variants below.
                            isControlledByHumanPlayer = ( planet.ControllingPlayer >= 0 && players[planet.ControllingPlayer].Type != PlayerType.AI );
                            isUnprotectedNeutralPlanetNotControlledByHumanPlayer = ( !isControlledByHumanPlayer && planet.ControllingPlayer >= 0 ); //note that this can also be a neutral planet protected by another AI, but it'll probably slow things down a bit at worst
                            isNonHumanControlledWithoutHomeCore = ( isUnprotectedNeutralPlanetNotControlledByHumanPlayer && ( planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet ) );

                            // Reset for each planet. It becomes true at the first dangerous enemy
                            // seen on a human-controlled planet, so that planet is counted only
                            // once in EnemyAttackingPlanetCountSim.
                            isHumanControlledPlanet = false;

                            if ( isControlledByHumanPlayer && IsFullStatisticsAndColdStorageTurn ) //debug
                                PlayerTotalPlanetCountSim++;

                            //Planet Aggreg
                            for ( int i = 0; i < planet.Units.Length; i++ )
                            {
                                // Rollups are recalculated before allyUnits.EnemyUnits and each
                                // unit's CurrentRollup are read below.
                                PlanetUnitRollup unit = planet.Units[i];
                                unit.Recalculate();
                            }

                            List<ForegroundObject> units = planet.FgPlayerUnits;

                            #region Normal
                            // Whiteout counts down by one per cycle and plays the explosion sound
                            // on every cycle while it is above zero.
                            if ( planet.WhiteoutAmount > 0 )
                            {
                                planet.WhiteoutAmount--;
                                PlaySound( "NuclearExplosion3", SoundType.Explosion );
                            }

                            // Find counts restart at zero each cycle and are rebuilt in the unit
                            // loop while FindShips mode is on.
                            planet.FindCount = 0;
                            planet.TransportFindCount = 0;

                            PlanetUnitRollup allyUnits = planet.Units[aiPlayerNumber];
                            // Set when any human player's last synced view is this planet. The
                            // owned ships themselves are not examined.
                            bool hasHumanShips = false;
                            for ( int i = 0; i < Instance.players.Length; i++ )
                            {
                                Player player = Instance.players[i];
                                if ( player.Type != PlayerType.Player ) continue;
                                if ( player.SyncedLocalData.PlanetNumber == planet.PlanetNumber )
                                {
                                    hasHumanShips = true;
                                    break;
                                }
                            }
                            // A planet is fully in cold storage when it has cold storage units, no
                            // enemies of the AI player, a controller below 0 or above 8, and no
                            // human player viewing it.
                            planet.IsFullColdStorage = ( planet.FgColdStorageUnits.Count > 0 && allyUnits.EnemyUnits.Count == 0 && ( planet.ControllingPlayer < 0 || planet.ControllingPlayer > 8 ) && !hasHumanShips );

                            // On odd ProcessingTurn values such a planet skips all unit processing
                            // and only runs RunOther with false, so idle cold storage planets are
                            // fully processed on alternate turns.
                            if ( !this.IsFullStatisticsAndColdStorageTurn && planet.IsFullColdStorage ) //if we have no narrow range, just leave the planet alone for the tick
                            {
                                RunOther( planet, false );
                                continue;
                            }

                            // No enemies counts as all cloaked. Between 1 and 29 enemies, every
                            // one must be fully cloaked. 30 or more gives false without scanning.
                            // Export mode forces false, so no unit enters cold storage there.
                            if ( IsExportingUnitRelativeChart )
                                allIncomingAreCloaked = false;
                            else
                            {
                                allIncomingAreCloaked = allyUnits.EnemyUnits.Count == 0;
                                if ( !allIncomingAreCloaked && allyUnits.EnemyUnits.Count < 30 ) //exception check otherwise
                                {
                                    allIncomingAreCloaked = true;
                                    for ( int i = 0; i < allyUnits.EnemyUnits.Count; i++ )
                                    {
                                        ForegroundObject enemyUnit = allyUnits.EnemyUnits[i];
                                        if ( enemyUnit.CloakingLevel != CloakingLevel.Full )
                                        {
                                            allIncomingAreCloaked = false;
                                            break;
                                        }
                                    }
                                }
                            }
                            #region Cold Storage AI
                            if ( planet.FgColdStorageUnits.Count > 0 )
                            {
                                // Cold storage units get collision checks only while the planet
                                // sees no uncloaked enemies, and only unsettled units are checked.
                                if ( allIncomingAreCloaked ) //if EVERY enemy is cloaked, let's throttle the whole planet
                                {
                                    for ( int i = 0; i < planet.FgColdStorageUnits.Count; i++ )
                                    {
                                        ForegroundObject fgObject = planet.FgColdStorageUnits[i];
                                        if ( !fgObject.IsSettledAtLocation && minorFactionCollisionLimit > 0 )
                                        {
                                            if ( fgObject.RunCollisionDetection( false, false, true ) )
                                            {
                                                fgObject.IsAIRefreshNeeded = true;
                                                minorFactionCollisionLimit--;
                                                if ( DebugOutputOn )
                                                {
                                                    this.CollisionsSoFar++;
                                                    // The debug collision count wraps to 0 after passing
                                                    // two billion, which keeps it within int range.
                                                    if ( CollisionsSoFar > 2000000000 )
                                                        CollisionsSoFar = 0;
                                                }
                                            }
                                        }
                                        if ( DebugOutputOn && !fgObject.IsSettledAtLocation && IsFullStatisticsAndColdStorageTurn ) //debug
                                            NumberOutstandingCollisions++;
                                    }

                                    // A planetary cloaker fully cloaks every other cold storage
                                    // unit on the planet on each cycle.
                                    if ( planet.FgPlanetaryCloakers.Count > 0 )
                                    {
                                        for ( int i = 0; i < planet.FgColdStorageUnits.Count; i++ )
                                        {
                                            ForegroundObject fgObject = planet.FgColdStorageUnits[i];
                                            if ( fgObject.Type != ForegroundObjectType.PlanetaryCloaker )
                                                fgObject.CloakingLevel = CloakingLevel.Full;
                                        }
                                    }

                                    canRestockNormalylication = true;

                                    // A barracks is considered when cold storage holds 100 more
                                    // than the doubled unit cap, or 100 more than the cold storage
                                    // cap. With colStormCapMax 300, the second test is met at 400
                                    // units.
                                    if ( planet.FgColdStorageUnits.Count >= 100 + ( isNonHumanControlledWithoutHomeCore ? Instance.Options.UnitCapScale.AIShipCapMaxCoreOrHome2x : Instance.Options.UnitCapScale.AIShipCapMaxNormal2x ) || planet.FgColdStorageUnits.Count >= 100 + ( isNonHumanControlledWithoutHomeCore ? colStormCapMaxCore : colStormCapMax ) )
                                    {
                                        // At most one barracks per game second, and only at a
                                        // planet number above the last one used.
                                        if ( this.LastBarracksGameSecondSim < GameSecond && this.LastBarracksPlanetIndexSim < planet.PlanetNumber ) //only one per game turn
                                        {
                                            this.LastBarracksGameSecondSim = GameSecond;
                                            this.LastBarracksPlanetIndexSim = planet.PlanetNumber;
                                            this.workingForegoundObjects.Clear();

                                            int diff = 0;
                                            // When the doubled cap test is the one met, the excess
                                            // is measured above the plain cap; otherwise above the
                                            // cold storage cap. With 600 units and cap 300, the
                                            // excess is 300. It is then clamped to the range
                                            // BarracksMin to BarracksMax.
                                            if ( planet.FgColdStorageUnits.Count >= 100 + ( isNonHumanControlledWithoutHomeCore ? Instance.Options.UnitCapScale.AIShipCapMaxCoreOrHome2x : Instance.Options.UnitCapScale.AIShipCapMaxNormal2x ) )
                                                diff = ( isNonHumanControlledWithoutHomeCore ? Instance.Options.UnitCapScale.AIShipCapMaxCoreOrHome : Instance.Options.UnitCapScale.AIShipCapMaxNormal );
                                            else
                                                diff = ( isNonHumanControlledWithoutHomeCore ? colStormCapMaxCore : colStormCapMax );

                                            int excess = planet.FgColdStorageUnits.Count - diff;
                                            if ( excess < Options.UnitCapScale.BarracksMin ) excess = Options.UnitCapScale.BarracksMin;
                                            if ( excess > Options.UnitCapScale.BarracksMax ) excess = Options.UnitCapScale.BarracksMax;
                                            // Candidates are the first mobile, armed units not
                                            // already marked for removal, in list order, up to the
                                            // excess.
                                            for ( int i = 0; i < planet.FgColdStorageUnits.Count; i++ )
                                            {
                                                ForegroundObject fgObject = planet.FgColdStorageUnits[i];
                                                if ( fgObject.UnitData != null && fgObject.UnitData.MoveSpeed > 0 && fgObject.UnitData.AttackPower > 0 && !fgObject.ToBeRemoved )
                                                {
                                                    workingForegoundObjects.Add( fgObject );
                                                    if ( workingForegoundObjects.Count >= excess )
                                                        break;
                                                }
                                            }

                                            // Fewer than 200 candidates does nothing. The barracks
                                            // slot for this second is already used, and
                                            // canRestockNormalylication stays true.
                                            if ( workingForegoundObjects.Count >= 200 ) //at least 200
                                            {
                                                ZenmevelPoint point = ZenmevelPoint.Create( 0, 0 );
                                                int playerNumber = 8;
                                                bool setPointAndPlayerFromFirst = true;
                                                // Selected units leave cold storage and are marked
                                                // removed without exploding. The first one supplies
                                                // the barracks position and owner; with no
                                                // candidates these would remain (0, 0) and 8.
                                                for ( int i = 0; i < workingForegoundObjects.Count; i++ )
                                                {
                                                    ForegroundObject fgObject = workingForegoundObjects[i];
                                                    fgObject.RemoveFromColdStorage();
                                                    fgObject.SetToBeRemoved( true, false ); //note that we don't actually explode them
                                                    if ( setPointAndPlayerFromFirst )
                                                    {
                                                        setPointAndPlayerFromFirst = false;
                                                        point = fgObject.LocationCenter;
                                                        playerNumber = fgObject.PlayerNumber;
                                                    }
                                                }

                                                canRestockNormalylication = false;

                                                // The unit types are recorded as comma-separated
                                                // integers, for example "12,12,40". The builder is
                                                // sized at 7 characters per unit.
                                                StringBuilder b = new StringBuilder( workingForegoundObjects.Count * 7 );
                                                bool first = true;
                                                foreach ( ForegroundObject fgObject in workingForegoundObjects )
                                                {
                                                    if ( first )
                                                        first = false;
                                                    else
                                                        b.Append( "," );
                                                    b.Append( (int)fgObject.Type );
                                                }

                                                // A plain barracks is made unless the planet already
                                                // has more than one. In that case a carrier is
                                                // chosen by the controlling player's AITechLevel: at
                                                // least 1, with levels 2 to 5 choosing their own
                                                // type and anything else the base carrier.
                                                ForegroundObjectType barracksType = ForegroundObjectType.AIBarracks;
                                                if ( planet.FgAIBarracks.Count > 1 )
                                                {
                                                    int techLevel = 1;
                                                    if ( planet.ControllingPlayer >= 0 )
                                                    {
                                                        Player player = players[planet.ControllingPlayer];
                                                        if ( player.AITechLevel > techLevel )
                                                            techLevel = player.AITechLevel;
                                                    }
                                                    switch ( techLevel )
                                                    {
                                                        case 2: barracksType = ForegroundObjectType.AICarrierII; break;
                                                        case 3: barracksType = ForegroundObjectType.AICarrierIII; break;
                                                        case 4: barracksType = ForegroundObjectType.AICarrierIV; break;
                                                        case 5: barracksType = ForegroundObjectType.AICarrierV; break;
                                                        default: barracksType = ForegroundObjectType.AICarrier; break;
                                                    }
                                                }


                                                // Every machine shows the alert; only the host sends
                                                // the creation command.
                                                if ( barracksType == ForegroundObjectType.AIBarracks )
                                                    Player.AddGeneralTextAlert( Language.Current.GetValue( "AIBarracksCreated" ) + workingForegoundObjects.Count.ToString( "#,##0" ) + " - " + planet.Name );
                                                else
                                                    Player.AddGeneralTextAlert( DatabaseContent.FgPrototypes[barracksType].UnitData.TypeName + " " + Language.Current.GetValue( "AICarrierCreated" ) + workingForegoundObjects.Count.ToString( "#,##0" ) + " - " + planet.Name );

                                                if ( this.IsGameHost )
                                                {
                                                    GameCommand c = GameCommand.Create( GameCommandType.AICreateBarracks, true );
                                                    // The command carries the type list, the owner and
                                                    // the first unit's position, so the barracks can be
                                                    // created from the removed units.
                                                    c.Fill( -1, (int)barracksType, playerNumber, planet.PlanetNumber, point.X, point.Y, b );
                                                    AILoop.Instance.RequestCommand( c );
                                                }
                                            }
                                            workingForegoundObjects.Clear(); //this just keeps things clean
                                        }
                                    }
                                    // Cold storage releases only when no barracks was created for
                                    // this planet in this cycle.
                                    if ( canRestockNormalylication )
                                    {
                                        // The threat floor is LAYER_NORMAL times the whole hours
                                        // of game time, raised to a quarter of
                                        // PlayerMilitaryCountSim. At GameSecond 7200 it is twice
                                        // LAYER_NORMAL, and a player military count of 400 raises
                                        // it to at least 100.
                                        int threatLevel = LAYER_NORMAL * ( Instance.GameSecond / 3600 );
                                        if ( threatLevel < this.PlayerMilitaryCountSim / 4 )
                                            threatLevel = this.PlayerMilitaryCountSim / 4;

                                        if ( this.EnemyAttackingCountSim + this.EnemyThreateningCountSim < threatLevel )
                                        {
                                            // Releases happen only while global attack plus threat
                                            // is under that floor and the planet is over its cold
                                            // storage cap.
                                            if ( planet.FgColdStorageUnits.Count > ( isNonHumanControlledWithoutHomeCore ? colStormCapMaxCore : colStormCapMax ) )
                                            {
                                                for ( int i = 0; i < planet.FgColdStorageUnits.Count; i++ )
                                                {
                                                    ForegroundObject fgObject = planet.FgColdStorageUnits[i];
                                                    if ( fgObject.UnitData != null && fgObject.UnitData.MoveSpeed > 0 && fgObject.UnitData.AttackPower > 0 && !fgObject.UnitData.IsStarship && fgObject.UnitData.ShipType != ShipType.Guardian )
                                                    {
                                                        fgObject.RemoveFromColdStorage();
                                                        fgObject.AIBehaviorType = AIBehaviorType.Normal; //don't give anything special
                                                        fgObject.SetGuardingObject( null, false ); //don't want them to be shackled by guard logic but doing nothing
                                                        // A unit within two levels of its player's
                                                        // AITechLevel is released and ends the scan. Older
                                                        // eligible units met first are exploded and removed.
                                                        // So at most one current unit leaves cold storage
                                                        // per planet per cycle.
                                                        if ( fgObject.UnitData != null && fgObject.Player != null && fgObject.UnitData.ShipLevel <= fgObject.Player.AITechLevel + 2 )
                                                            break;
                                                        else
                                                        {
                                                            fgObject.Explode(); //just kill -these ships are beyond obsolete
                                                            fgObject.SetToBeRemoved( true, false );
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else if ( this.EnemyAttackingCountSim + this.EnemyThreateningCountSim <= 0 + GameVersion )
                                {
                                    // When enemies are present and not all fully cloaked, and
                                    // attacking plus threatening counts stay at or below
                                    // GameVersion, every cold storage unit on the planet is
                                    // released.
                                    for ( int i = 0; i < planet.FgColdStorageUnits.Count; i++ )
                                    {
                                        ForegroundObject fgObject = planet.FgColdStorageUnits[i];
                                        fgObject.RemoveFromColdStorage();
                                    }
                                }
                            }
                            // Counted on every cycle of a full-statistics turn, after the planet's
                            // cold storage changes.
                            if ( this.IsFullStatisticsAndColdStorageTurn )
                                this.NumberAIColdStorageShips += planet.FgColdStorageUnits.Count;
                            #endregion

                            #endregion

                            #region Unit Processing
                            //main loop, where we process all the units on the planet
                            for ( int i = 0; i < units.Count; i++ )
                            {
                                // The throttle records which unit is in progress; it is reset to
                                // -1 after the planet's loop.
                                ForegroundObject fgObject = units[i];
                                PerformanceThrottling.CurrentFGObjectIndex = i;

                                // Units already marked, or at zero health, are queued for the
                                // removal pass and skip the rest. A zero-health unit that was
                                // never marked is marked first.
                                if ( fgObject.ToBeRemoved || fgObject.Health <= 0 || fgObject.ToBeRegeneratedOnAnotherPlanet )
                                {
                                    if ( fgObject.ToBeRemoved || fgObject.ToBeRegeneratedOnAnotherPlanet )
                                    {
                                        //actual removal of the object
                                        this.removingFG.Add( fgObject );
                                    }
                                    else
                                    {
                                        //looks like it wasn't killed without a shot effect calling removal
                                        fgObject.SetToBeRemoved( true, true );
                                        this.removingFG.Add( fgObject );
                                    }
                                    continue;
                                }

                                if ( !this.IsExportingUnitRelativeChart )
                                {
                                    #region Move towards Cold Storage
                                    // A unit is checked for cold storage once per
                                    // PutIntoColdStorageCycle, while the shared 200 budget lasts.
                                    if ( colStormCap > 0 && fgObject.PutIntoColdStorageCycle < this.PutIntoColdStorageCycle  ) 
                                    {
                                        colStormCap--;
                                        fgObject.PutIntoColdStorageCycle = this.PutIntoColdStorageCycle;
                                        // Only AI units older than 30 game seconds, on the first
                                        // cycle of a turn, on a planet whose enemies are all fully
                                        // cloaked, go into cold storage.
                                        if ( allIncomingAreCloaked && ProcessCycle == 1 && fgObject.Player.Type == PlayerType.AI && fgObject.ExistedSinceGameSecond < thresholdForGrabbingGlobalOnlyUnitRelativeOptions )
                                        {
                                            if ( fgObject.PutInColdStorage() )
                                            {
                                                // Stepping back one index relies on the successful
                                                // move having taken the unit out of units, so the
                                                // unit that shifted into this slot is not skipped.
                                                i--;
                                                continue;
                                            }
                                        }
                                    }
                                    #endregion

                                    // Units whose data skips all processing are left alone when
                                    // they are unparalyzed, fully healed or non-regenerating, out
                                    // of combat, and either uncloaked by design or fully cloaked.
                                    if ( fgObject.UnitData.IsAllProcessingSkipped && fgObject.ParalysisSeconds <= 0 && //if this object has a bunch of special flags (which basically mean most/all combat ships are confirmed to be false)
                                         ( fgObject.Health >= fgObject.UnitData.MaxHealth || fgObject.UnitData.RegenPerSecond <= 0 ) && //and it's at full health or doesn't heal
                                         ( fgObject.CurrentRollup == null || fgObject.CurrentRollup.EnemyUnits.Count == 0 ) && //and not in combat
                                         ( !fgObject.UnitData.HasCloaking || fgObject.CloakingLevel == CloakingLevel.Full ) ) //and it's cloaked fully at the moment
                                    {
                                        continue; //don't waste the processing power
                                    }

                                    // Because && binds tighter than ||, this covers all AI units,
                                    // plus minor-faction units whose stance is AIAlly or
                                    // EnemyToAll.
                                    if ( fgObject.Player.Type == PlayerType.AI || fgObject.ActionStatus == ActionStatus.MinorFaction && ( fgObject.UnitData.MinorFactionStance == MinorFactionStance.AIAlly || fgObject.UnitData.MinorFactionStance == MinorFactionStance.EnemyToAll ) )
                                    {
                                        if ( fgObject.UnitData.IsDangerousShip && this.IsFullStatisticsAndColdStorageTurn ) //debug
                                        {
                                            // A dangerous enemy on a human-controlled planet
                                            // counts as attacking. It also adds its alert text to
                                            // the planet once, skipping duplicates.
                                            if ( isControlledByHumanPlayer )
                                            {
                                                EnemyAttackingCountSim++;
                                                planet.AttackingShipsNonSim++;
                                                if ( !isHumanControlledPlanet )
                                                {
                                                    isHumanControlledPlanet = true;
                                                    EnemyAttackingPlanetCountSim++;
                                                    EnemyAttackingPlanetIDsNonSim.Add( planet.PlanetNumber );
                                                }
                                                if ( fgObject.UnitData.AlertLocaValueForWhenOnHumanPlanet != null && !planet.PresenceAlertLocaValues.Contains( fgObject.UnitData.AlertLocaValueForWhenOnHumanPlanet ) )
                                                    planet.PresenceAlertLocaValues.Add( fgObject.UnitData.AlertLocaValueForWhenOnHumanPlanet );
                                            }
                                            else if ( fgObject.MoveSpeed > 0 && fgObject.GuardingObject == null && fgObject.AIBehaviorType != AIBehaviorType.SpecialForces )
                                            {
                                                // Otherwise a mobile, free, non-special-forces unit
                                                // counts as threatening. It must be able to pass
                                                // wormholes, and planetary roamers on AI-controlled
                                                // planets are excluded.
                                                if ( !isUnprotectedNeutralPlanetNotControlledByHumanPlayer || ( fgObject.AIBehaviorType != AIBehaviorType.PlantaryRoamer ) )
                                                {
                                                    //ONLY count the ones that can move to other planets, and that aren't guarding others
                                                    if ( fgObject.UnitData.CanGoThroughWormholes ) //dont count planetary guardians on other planets
                                                    {
                                                        // During the first 60 game seconds, such units are
                                                        // also switched to SpecialForces.
                                                        EnemyThreateningCountSim++;
                                                        if ( Instance.GameSecond < 60 ) //clear any old planetary guardian logic in first minute 
                                                            fgObject.AIBehaviorType = AIBehaviorType.SpecialForces;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Human military counts only dangerous units of Player
                                        // type in Normal status, on full-statistics turns.
                                        if ( fgObject.Player.Type == PlayerType.Player && fgObject.ActionStatus == ActionStatus.Normal && fgObject.UnitData.IsDangerousShip && this.IsFullStatisticsAndColdStorageTurn ) //debug
                                        {
                                            this.PlayerMilitaryCountSim++;
                                        }
                                    }
                                    if ( DebugOutputOn && fgObject.Player.Type == PlayerType.AI && IsFullStatisticsAndColdStorageTurn ) //debug
                                    {
                                        if ( fgObject.AIBehaviorType == AIBehaviorType.SpecialForces )
                                            NumberAISpecialForcesShips++;
                                        else if ( fgObject.GuardingObject != null )
                                            NumberAIGuardingShips++;
                                        else
                                            NumberAIFreeShips++;

                                        if ( fgObject.UnitData.ShipType == ShipType.Astro_Train )
                                        {
                                            NumberAIAstroTrains++;
                                            if ( !Mat.IsPointEmpty( fgObject.DestinationPoint ) )
                                                NumberAIAstroTrainsMoving++;
                                        }
                                    }
                                }
                                // A unit not synced for more than 100 AI sync cycles is marked for
                                // refresh, whether or not it was processed above.
                                if ( fgObject.LastAISyncCycle < layingInWaitAILagCycles )
                                    fgObject.IsAIRefreshNeeded = true;

                                int playerNumber = fgObject.PlayerNumber;
                                // Each player owns 25 throttle slots. Player 3 starts at 75.
                                // Collision checks use slot LAYER_NORMAL within that range, and
                                // protections use slot 22.
                                int throttleOffsetForPlayer = ( playerNumber * 25 );

                                #region Collision Detection
                                // Only units that are unsettled and have no destination at (0, 0)
                                // get collision checks.
                                if ( !fgObject.IsSettledAtLocation && fgObject.DestinationPoint.X == 0 && fgObject.DestinationPoint.Y == 0 ) //the destination point thing here is to protect against smart pathing weirdness, but also protects against attacking
                                {
                                    int throttleOffset = throttleOffsetForPlayer + LAYER_NORMAL;
                                    int planetAtWhichToResume = pl - PerformanceThrottling.PlanetIDAtWhichToResumeByPlayerAndCategory[throttleOffset];
                                    if ( PerformanceThrottling.RemainingThrottlingPointsByPlayerAndCategory[throttleOffset] > 0 )
                                    {
                                        // A throttled unit runs only past the resume point. With
                                        // resume planet 3 and resume object 10, planets 0 to 2 are
                                        // skipped, objects 11 and up run on planet 3, and every
                                        // object runs on planets 4 and later.
                                        if ( planetAtWhichToResume > 0 || ( planetAtWhichToResume == 0 && i > PerformanceThrottling.FGObjectNumberAtWhichToResumeByPlayerAndCategory[throttleOffset] ) )
                                        {
                                            if ( fgObject.RunCollisionDetection( true, false, true ) )
                                            {
                                                fgObject.IsAIRefreshNeeded = true;
                                                if ( DebugOutputOn )
                                                {
                                                    this.CollisionsSoFar++;
                                                    if ( CollisionsSoFar > 2000000000 )
                                                        CollisionsSoFar = 0;
                                                }
                                            }
                                            // Each check costs one throttle point, whether or not
                                            // it found a collision.
                                            PerformanceThrottling.DeductFromThrottle( playerNumber, ActionThrottlingCategory.CollisionChecks, 1 );
                                        }
                                    }
                                }
                                if ( DebugOutputOn && !fgObject.IsSettledAtLocation && IsFullStatisticsAndColdStorageTurn ) //debug
                                    NumberOutstandingCollisions++;
                                #endregion
                                // Recalculations run on the last cycles of each turn, passing
                                // everyOtherTurn so heavier work happens only on those turns.
                                if ( doingPlanetLogicThisTurn )
                                    fgObject.DoRecalculations( everyOtherTurn, true );

                                // Everything inside runs only on full-run turns; on simulated-only
                                // cycles units keep their state without moving or acting.
                                if ( DoFullRunOnCurrentTurn ) //skip all this stuff if we're repeating the sim on simulated cycles
                                {
                                    if ( fgObject.ObjectToKill != null || fgObject.IWasChasingSomethingLastTimeIChecked )
                                    {
                                        if ( fgObject.IsBuyQueueEnabled && fgObject.HasSupply && !fgObject.IsSelfBuilding && fgObject.ParalysisSeconds <= 0 && fgObject.FadeInAmount >= 255 && fgObject.UnitData.AttackPower > 0 ) //enemies switching targets
                                            fgObject.CheckIfIShouldStopChasing();
                                    }
                                    if ( fgObject.CurrentPlanet != null )
                                    {
                                        // The first argument is true only on the first cycle of an
                                        // everyOtherTurn turn, and the second on the first cycle
                                        // of every turn.
                                        fgObject.MovePlayerUnit( ( ProcessCycle == 1 && everyOtherTurn), ( ProcessCycle == 1 ) );

                                        if ( fgObject.Player != null && fgObject.CurrentRollup != null )
                                        {
                                            // Units without the exotic flag skip coordination,
                                            // exploration, module and unloading checks entirely.
                                            if ( fgObject.UnitData.HasExoticRunNextCycleCase )
                                            {
                                                if ( fgObject.CoordinatedShips != null && fgObject.CoordinatedShips.Count > 0 ) //only if we have coordinated ships
                                                    fgObject.CheckForCoordinatedShipsThatNeedMoveOrders();

                                                if ( fgObject.IsAutoExploring )
                                                    AutoExploration.CheckForNewAutoExplorationCommandsSimOnly( fgObject );

                                                if ( fgObject.UnitData.ShipAttachmentPoints != null ) //only do this the handful of non-station ships that have modules
                                                {
                                                    fgObject.MovePlayerUnitModules();
                                                    fgObject.CheckForModuleRebuild();
                                                }
                                                if ( fgObject.Unloading )
                                                {
                                                    // Gradual unloading happens once per game second, or
                                                    // on every cycle when the rate is 0.
                                                    if ( fgObject.LastTransportUnloadGameSecond < Instance.GameSecond || fgObject.UnitData.TransportUnloadsPerGameSecond == 0 ) //slow it down every so often
                                                    {
                                                        bool doFullUnload = false;
                                                        // A rate of 0, or missing data, unloads everything.
                                                        // An unowned planet unloads everything only with
                                                        // supply, and an owned planet only for the same
                                                        // team; otherwise the rate applies. A rate of 3
                                                        // empties nine passengers in three game seconds.
                                                        if ( fgObject.CurrentPlanet == null || fgObject.CurrentRollup == null || fgObject.Player == null || fgObject.UnitData.TransportUnloadsPerGameSecond == 0 ) //no planet?  just unload anyway XD; zero just means instant
                                                        {
                                                            doFullUnload = true;
                                                        }
                                                        else if ( fgObject.CurrentPlanet.ControllingPlayer < 0 ) //unowned planet
                                                        {
                                                            doFullUnload = fgObject.CurrentRollup.PlanetHasSupply;
                                                        }
                                                        else
                                                        {
                                                            doFullUnload = Player.AreSameTeam( playerNumber, fgObject.CurrentPlanet.ControllingPlayer ); //owned planet
                                                        }
                                                        if ( doFullUnload )
                                                        {
                                                            fgObject.ProgressGradualTransportUnloading( fgObject.TransportObjects.Count );
                                                        }
                                                        else
                                                        {
                                                            fgObject.ProgressGradualTransportUnloading( fgObject.UnitData.TransportUnloadsPerGameSecond );
                                                        }
                                                        fgObject.LastTransportUnloadGameSecond = Instance.GameSecond;
                                                        // Unloading ends when the transport is empty.
                                                        if ( fgObject.TransportObjects.Count == 0 )
                                                        {
                                                            fgObject.Unloading = false;
                                                        }
                                                    }
                                                }

                                                // Spawner, subroutine, auto-factory and enclave
                                                // logic run only on the first cycle of each game
                                                // second.
                                                if ( IsSimulatingFirstCycleOfThisGameSecond )
                                                {
                                                    if ( fgObject.UnitData.AutoCreatesOutsidePossibilities != null || //spienk helix
                                                         fgObject.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives != 0 ) //hybrid hive
                                                        SpecialAISubroutineLogic.ProcessSpawnerMainThreadLogic( fgObject );

                                                    if ( fgObject.SubroutineType != AISubroutineType.None )
                                                        SpecialAISubroutineLogic.ProcessSubroutineAvatarMainThreadLogic( fgObject );

                                                    if ( fgObject.UnitData.AbstractedAutoFactoryBuildPointsPerShip > 0 )
                                                        fgObject.ProcessAbstractedAutoFactoryLogic(); //some neinzul stuff

                                                    if ( fgObject.UnitData.IsPreservationWarden || fgObject.UnitData.IsRoamingEnclave )
                                                        fgObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic(); //some neinzul stuff

                                                }
                                            }
                                            if ( fgObject.UnitData.CanBeProtected )
                                            {
                                                int throttleOffset = throttleOffsetForPlayer + 22;
                                                int planetAtWhichToResume = pl - PerformanceThrottling.PlanetIDAtWhichToResumeByPlayerAndCategory[throttleOffset];
                                                // Protections run within the throttle and resume
                                                // point of slot 22, or always when a retry is
                                                // forced.
                                                if ( ( PerformanceThrottling.RemainingThrottlingPointsByPlayerAndCategory[throttleOffset] > 0 &&
                                                        ( planetAtWhichToResume > 0 || ( planetAtWhichToResume == 0 && i > PerformanceThrottling.FGObjectNumberAtWhichToResumeByPlayerAndCategory[throttleOffset] ) ) ) ||
                                                        fgObject.NeedsToRetryProtectionsRegardlessOfPerformanceImpact )
                                                {
                                                    // A forced retry clears its flag first and charges
                                                    // nothing. Normal attempts are charged whatever
                                                    // TryProtections returns.
                                                    if ( fgObject.NeedsToRetryProtectionsRegardlessOfPerformanceImpact )
                                                    {
                                                        fgObject.NeedsToRetryProtectionsRegardlessOfPerformanceImpact = false;
                                                        fgObject.TryProtections( false ); //no perf impact here
                                                    }
                                                    else
                                                    {
                                                        PerformanceThrottling.DeductFromThrottle( playerNumber, ActionThrottlingCategory.TryProtections, fgObject.TryProtections( false ) );
                                                    }
                                                }
                                            }

                                            // Supply, construction, paralysis and fade-in gate all
                                            // targeting and attack logic below.
                                            if ( fgObject.HasSupply && !fgObject.IsSelfBuilding && fgObject.ParalysisSeconds <= 0 && fgObject.FadeInAmount >= 255 ) //WARNING: Add new cases to skip up above!
                                            {
                                                #region BuyQueue
                                                // Guarding AI units decide here whether the buy
                                                // queue, which gates targeting and attack below, is
                                                // enabled.
                                                if ( fgObject.Player != null && fgObject.Player.Type == PlayerType.AI && fgObject.ActionStatus == ActionStatus.Normal )
                                                {
                                                    if ( fgObject.GuardingObject != null && fgObject.CoordinatingShip == null && fgObject.UnitData.ShipType != ShipType.ShipModule )
                                                    {
                                                        // A guard whose charge is dead, removed or on
                                                        // another planet stops guarding and becomes active.
                                                        if ( fgObject.GuardingObject.Health <= 0 || fgObject.GuardingObject.ToBeRemoved || fgObject.GuardingObject.CurrentPlanet != fgObject.CurrentPlanet )
                                                        {
                                                            fgObject.SetGuardingObject( null, true );
                                                            fgObject.IsBuyQueueEnabled = true;
                                                        }
                                                        else if ( fgObject.ProtectingForceField != null && fgObject.ProtectingForceField.LastAngeredGameSecond >= thresholdForGrabbingGlobalOnlyUnitRelativeOptions )
                                                        {
                                                            // A guard whose protecting force field was angered
                                                            // within 30 game seconds releases too.
                                                            fgObject.SetGuardingObject( null, true );
                                                            fgObject.IsBuyQueueEnabled = true;
                                                        }
                                                        else if ( fgObject.UnitData.AIIsActiveGuard )
                                                        {
                                                            // Active guards release when either side was angered
                                                            // within 30 game seconds, but stay active either
                                                            // way.
                                                            if ( fgObject.GuardingObject.LastAngeredGameSecond >= thresholdForGrabbingGlobalOnlyUnitRelativeOptions || fgObject.LastAngeredGameSecond >= thresholdForGrabbingGlobalOnlyUnitRelativeOptions )
                                                            {
                                                                fgObject.SetGuardingObject( null, true ); //active guardians need to just let go
                                                            }
                                                            fgObject.IsBuyQueueEnabled = true; //don't turn off if not angered
                                                        }
                                                        else if ( fgObject.GuardingObject.LastAngeredGameSecond >= thresholdForGrabbingGlobalOnlyUnitRelativeOptions || fgObject.LastAngeredGameSecond >= thresholdForGrabbingGlobalOnlyUnitRelativeOptions )
                                                        {
                                                            // Other guards release on the same anger test.
                                                            fgObject.SetGuardingObject( null, true );
                                                            fgObject.IsBuyQueueEnabled = true;
                                                        }
                                                        else if ( fgObject.GuardingObject.LastAlertedGameSecond >= thresholdForGrabbingGlobalOnlyUnitRelativeOptions || fgObject.GuardingObject.ObjectToKill != null || fgObject.ObjectToKill != null )
                                                        {
                                                            // A recent alert or a target on either side keeps
                                                            // the guard but enables the buy queue.
                                                            fgObject.IsBuyQueueEnabled = true; //so they can help with non-guarded dudes in combat stuff; also counter logics
                                                        }
                                                        else
                                                        {
                                                            // Otherwise the guard stays idle with its buy queue
                                                            // off.
                                                            fgObject.IsBuyQueueEnabled = false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // AI units that are not guarding, are coordinated,
                                                        // or are modules always have the buy queue on.
                                                        fgObject.IsBuyQueueEnabled = true;
                                                    }

                                                    // Any AI unit with a target keeps its buy queue on,
                                                    // even if it was switched off above.
                                                    if ( !fgObject.IsBuyQueueEnabled && fgObject.ObjectToKill != null ) //broken bits... because of how always-in-action this would be otherwise, let's do this
                                                        fgObject.IsBuyQueueEnabled = true;
                                                }
                                                if ( fgObject.IsBuyQueueEnabled )
                                                {
                                                    if ( fgObject.UnitData.DoesTryOtherFind )
                                                    {
                                                        fgObject.TryFindOtherTargets();
                                                    }

                                                    // Tractor beams need enemy mobile units and throttle
                                                    // permits, and are charged the cost TryTractorBeams
                                                    // returns.
                                                    if ( fgObject.UnitData.DoesTryTractorBeams && fgObject.CurrentRollup.EnemyMobile.Count > 0 )
                                                    {
                                                        if ( PerformanceThrottling.GetThrottlePermits( playerNumber, ActionThrottlingCategory.TryFindTractorTargets ) )
                                                            PerformanceThrottling.DeductFromThrottle( playerNumber, ActionThrottlingCategory.TryFindTractorTargets, fgObject.TryTractorBeams() );
                                                    } 


                                                    if ( fgObject.UnitData.AttackPower > 0 )
                                                    {
                                                        // Armed units attack only with enemies present, a
                                                        // target, or a non-normal action status.
                                                        if ( fgObject.CurrentRollup.EnemyUnits.Count > 0 || fgObject.ObjectToKill != null || fgObject.ActionStatus != ActionStatus.Normal ) //n.b. should not check build time completion here, so they don't build then charge
                                                        {
                                                            if ( fgObject.HasSupply ) //no attck w/o sauce
                                                            {
                                                                fgObject.CheckForTargetListUpdate();
                                                                fgObject.TryAttack();

                                                                //move closer to aggro if there is an object to kill
                                                                fgObject.ChaseObjectToKill( -1 );
                                                            }
                                                        }
                                                    }

                                                }
                                                #endregion
                                            }
                                        }
                                        else if ( !units.Contains( fgObject ) ) //the movePlayerUnit thing above removed it from the planet
                                        {
                                            // When movement has taken the unit off this planet's
                                            // list, stepping back keeps the unit now in this slot
                                            // from being skipped.
                                            i--;
                                        }
                                    }
                                }

                                // Units marked removed during this pass are queued for the removal
                                // pass after the loop.
                                if ( fgObject.ToBeRemoved || fgObject.ToBeRegeneratedOnAnotherPlanet )
                                {
                                    //actual removal of the object
                                    this.removingFG.Add( fgObject );
                                }
                                #region inputMode == InputMode.FindShips
                                // Counts the local player's units matching the search, by ship
                                // type or by unit type, including units inside transports.
                                if ( this.inputMode == InputMode.FindShips )
                                {
                                    if ( IsFindByShipShipType )
                                    {
                                        if ( FindShipShipType != ShipType.None && fgObject.PlayerNumber == LocalPlayerNumber && fgObject.UnitData.ShipType == FindShipShipType )
                                            planet.FindCount++;
                                    }
                                    else if ( FindShipType != null && fgObject.PlayerNumber == LocalPlayerNumber && fgObject.Type == FindShipType.Type )
                                        planet.FindCount++;

                                    if ( fgObject.TransportObjects != null && fgObject.TransportObjects.Count > 0 )
                                    {
                                        foreach ( ForegroundObject checkDude in fgObject.TransportObjects )
                                        {
                                            if ( IsFindByShipShipType )
                                            {
                                                if ( FindShipShipType != ShipType.None && checkDude.PlayerNumber == LocalPlayerNumber && checkDude.UnitData.ShipType == FindShipShipType )
                                                    planet.TransportFindCount++;
                                            }
                                            else if ( FindShipType != null && checkDude.PlayerNumber == LocalPlayerNumber && checkDude.Type == FindShipType.Type )
                                                planet.TransportFindCount++;
                                        }
                                    }
                                }
                                #endregion
                                // Only the host sends AI state, at most once per unit per AI sync
                                // cycle and within the shared budget.
                                if ( fgObject.IsAIRefreshNeeded && IsGameHost && globalShipCountLimit > 0 && fgObject.LastAISyncCycle < CurrentAISyncCycle )
                                {
                                    AIUnit.SendStateToAI( fgObject );
                                    globalShipCountLimit--;
                                    fgObject.LastAISyncCycle = CurrentAISyncCycle;
                                }

                            }
                            PerformanceThrottling.CurrentFGObjectIndex = -1;
                            #endregion

                            #region Cold Storage AI Syncing
                            // Cold storage units marked for refresh are sent too, with no
                            // per-cycle repeat check, until the budget runs out.
                            if ( planet.FgColdStorageUnits.Count > 0 && IsGameHost && globalShipCountLimit > 0 )
                            {
                                for ( int i = 0; i < planet.FgColdStorageUnits.Count; i++ )
                                {
                                    ForegroundObject fgObject = planet.FgColdStorageUnits[i];
                                    if ( fgObject.IsAIRefreshNeeded )
                                    {
                                        AIUnit.SendStateToAI( fgObject );
                                        globalShipCountLimit--;
                                        fgObject.LastAISyncCycle = CurrentAISyncCycle;
                                    }
                                    if ( globalShipCountLimit <= 0 )
                                        break;
                                }
                            }
                            #endregion

                            #region Flares
                            // Flares lose one turn on the first cycle of each turn and are removed
                            // below zero. A flare at 2 survives two turns and is removed on the
                            // third.
                            if ( ProcessCycle == 1 ) //note that the countdown for these is independent of the main game
                            {
                                for ( int i = 0; i < planet.Flares.Count; i++ )
                                {
                                    Flare flare = planet.Flares[i];
                                    flare.TurnsRemaining--;
                                    if ( flare.TurnsRemaining < 0 )
                                    {
                                        planet.Flares.RemoveAt( i );
                                        i--;
                                        continue;
                                    }
                                }
                            }
                            #endregion

                            // Every processed planet runs RunOther, passing otherOtherTurn.
                            RunOther( planet, otherOtherTurn );

                            if ( debugMeasureTimePerPlanet )
                                lastProcessingTimeByPlanet[planet.PlanetNumber] = debugTimer.ElapsedMilliseconds - lastProcessingTimeByPlanet[planet.PlanetNumber];

                        }
                        PerformanceThrottling.CurrentPlanetIndex = -1;
                        // The cold storage cycle advances only if the budget was not spent, so
                        // units left unchecked keep priority next cycle.
                        if ( colStormCap > 0 )
                            this.PutIntoColdStorageCycle++;
                        // The AI sync cycle advances only on the host, and only if the send budget
                        // was not spent.
                        if ( globalShipCountLimit > 0 && IsGameHost )
                            this.CurrentAISyncCycle++;

                        #region Removal and ToBeRegeneratedOnAnotherPlanet
                        ForegroundObject fgObj = null;
                        for ( int i = 0; i < this.removingFG.Count; i++ )
                        {
                            fgObj = this.removingFG[i];
                            // Units to regenerate move to the planet of a randomly chosen idle
                            // command ship, picked with the seeded GameRandom. If the station
                            // exists they are placed at it.
                            if ( fgObj.ToBeRegeneratedOnAnotherPlanet && fgObj.Player != null && fgObj.Player.CommandShipsIdle.Count > 0 )
                            {
                                fgObj.ToBeRegeneratedOnAnotherPlanet = false;
                                Planet planet = fgObj.Player.CommandShipsIdle[Instance.GameRandom.Next( 0, fgObj.Player.CommandShipsIdle.Count )].CurrentPlanet;
                                if ( planet != null )
                                {
                                    fgObj.SetCurrentPlanet( planet, true, true );
                                    if ( planet.OrbitalCommandStation != null )
                                        fgObj.LocationCenter = planet.OrbitalCommandStation.LocationCenter;
                                }
                                else
                                {
                                    // With no planet they are only marked here; RemoveFgObject is
                                    // not called for them in this pass.
                                    fgObj.ToBeRemoved = true; //nothing to respawn on
                                }
                            }
                            else
                            {
                                // Regenerating units with no idle command ships are removed along
                                // with everything else queued.
                                RemoveFgObject( fgObj, true );
                            }
                        }
                        fgObj = null;
                        this.removingFG.Clear();
                        #endregion

                        #region Other Object Removal
                        OtherObject other = null;
                        for ( int i = 0; i < removingOther.Count; i++ )
                        {
                            other = removingOther[i];
                            // Queued shots apply their hit before they are removed.
                            if ( other.IsShot )
                                other.DoShotHit();
                            RemoveOtherObject( other );
                        }
                        other = null;
                        this.removingOther.Clear();
                        #endregion

                        if ( !this.IsExportingUnitRelativeChart )
                        {
                            swProcessing.Stop();
                            LastProcessCycleMS = (int)swProcessing.ElapsedMilliseconds;
                            // Each cycle's time adds to the turn total that is averaged on the
                            // next turn's first cycle.
                            TotalTurnProcessCycleMS += LastProcessCycleMS;

                            if ( LastProcessCycleMS > MaxProcessCycleMS )
                            {
                                MaxProcessCycleMS = LastProcessCycleMS;
                                MaxProcessCycleCycle = ProcessCycle;
                                MaxProcessCycleTime = DateTime.Now;
                            }
                            else
                            {
                                // The debug maximums reset to 0 after 10 seconds without a new
                                // peak.
                                TimeSpan since = DateTime.Now - MaxProcessCycleTime;
                                if ( since.TotalSeconds > 10 )
                                {
                                    MaxProcessCycleMS = 0;
                                    MaxCommandMS = 0; //Reset the other debug var as well
                                }
                            }

                            // Only a completed non-export cycle clears waiting.
                            WaitingOnNextTurn = false;
                        }
                        #endregion Every Cycle
                    }
                    else if ( !WaitingOnNextTurn )
                    {
                        // The first call with nothing to simulate records when the wait began; the
                        // ping check at the top measures from it.
                        WaitingOnNextTurn = true;
                        LastTurnEnd = DateTime.Now;
                    }

                    #region Client/Server Turn Score Checks
                    if ( this.IsExportingUnitRelativeChart )
                    {
                        // Export mode feeds itself: when nothing is queued it builds the next turn
                        // locally instead of waiting on a host.
                        Player getScore = players[LocalPlayerNumber];
                        if ( NextTurns.Count == 0 )
                        {
                            int unitTypesToProcess = this.unitTypesForExportTimer;
                            int newTurn = Turn + 1;

                            // NextServerGameSecond is never written behind the current second; a
                            // stale value repeats the current second.
                            if ( NextServerGameSecond < GameSecond ) //this could happen if we tried to process and there was no next turn, say; in that case, let's just run the cycle again rather than falling behind!
                                NextServerGameSecond = GameSecond;
                            // The third field, where the host puts the seed, carries
                            // unitTypesForExportTimer here, and the commands field is empty.
                            NextTurns.Add( new NextTurnData(
                                newTurn.ToString() + "|" + NextServerGameSecond + "|" + unitTypesToProcess + "||" + ( this.RunStatus == RunStatus.Running || !GameSettings.UseTBSFriendlyPause ) + "|" + ( this.Options.Performance.BaseCyclesPerTurn + this.AddedNetworkCycles ) + "|" + this.GameSpeed + "|" + AddedNetworkCycles
                                ) );
                            this.WaitingOnNextTurn = false; //fudge this so the next cycle doesn't time out (this is probably unnecessary XD)
                        }
                    }
                    else
                    {
                        Player getScore = players[LocalPlayerNumber];
                        if ( IsGameHost )
                        {
                            // The host generates a turn only after the local player has started
                            // the turn being processed and nothing is queued.
                            if ( getScore.LastStartedTurn == ProcessingTurn )
                            {
                                if ( NextTurns.Count == 0 )
                                {
                                    if ( !IsPausing )
                                    {
                                        if ( GameSettings.UseTBSFriendlyPause || this.RunStatus == RunStatus.Running )
                                        {
                                            // In trial mode, turns stop at GameSecond 10800, which
                                            // is three hours, unless a tutorial is running.
                                            if ( !IsTrialModeEffective || GameSecond < 10800 || CurrentTutorial != null )
                                            {
                                                bool everyoneAtTurn = true;
                                                {
                                                    getScore.IsConnected = true;
                                                    if ( this.IsExportingUnitRelativeChart )
                                                    {
                                                        if ( getScore.LastStartedTurn != ProcessingTurn || !getScore.IsLastStartedTurnSet )
                                                            everyoneAtTurn = false;
                                                    }
                                                    else
                                                    {
                                                        foreach ( Player player in players )
                                                        {
                                                            // A human player not yet at this turn blocks
                                                            // generation and is marked as being waited on. Other
                                                            // player types never block, and they are cleared.
                                                            if ( player.LastStartedTurn != getScore.LastStartedTurn || !player.IsLastStartedTurnSet || player.LastStartedTurn != this.Turn )
                                                            {
                                                                if ( player.Type == PlayerType.Player )
                                                                {
                                                                    everyoneAtTurn = false;
                                                                    player.IsBeingWaitedOn = true;
                                                                    continue;
                                                                }
                                                            }
                                                            player.IsBeingWaitedOn = false; //if they turn off, no longer wait
                                                        }
                                                    }

                                                    if ( everyoneAtTurn )
                                                    {
                                                        if ( !IsExportingUnitRelativeChart )
                                                        {
                                                            foreach ( Player player in players )
                                                            {
                                                                // Each player's latest score string is frozen, and
                                                                // every frozen string is compared with the host's
                                                                // own.
                                                                player.LastFullScoreString = player.LastScoreString;
                                                            }
                                                            string score = players[LocalPlayerNumber].LastFullScoreString;
                                                            foreach ( Player player in players )
                                                            {
                                                                if ( player.Type != PlayerType.Player )
                                                                    player.IsConnected = true; //In single player case, we want to ensure they don't look disconnectedish
                                                                else
                                                                {
                                                                    // A human with a different score at the same started
                                                                    // turn is marked desynced. The flag is only ever
                                                                    // set, never cleared, in this method.
                                                                    if ( !player.HasDesync )
                                                                        player.HasDesync = ( player.LastFullScoreString != score && player.LastStartedTurn == getScore.LastStartedTurn ); //but only if it lines up
                                                                }
                                                            }
                                                        }
                                                        {
                                                            #region Generate Turn Order
                                                            // The seed for the next turn is RandomSeedBase +
                                                            // Turn + 1.
                                                            int seed = Configuration.RandomSeedBase + Turn + 1;
                                                            int newTurn = Turn + 1;
                                                            bool someoneDesynced = false;
                                                            foreach ( Player player in players )
                                                            {
                                                                if ( player.HasDesync )
                                                                {
                                                                    someoneDesynced = true;
                                                                }
                                                            }

                                                            // The AI loop is started only when the game second
                                                            // will advance and nobody is desynced.
                                                            if ( NextServerGameSecond > GameSecond && !someoneDesynced )
                                                            {
                                                                if ( this.IsExportingUnitRelativeChart )
                                                                {
                                                                    if ( AILoop.Instance.IsAIRunning )
                                                                    {
                                                                        AILoop.Instance.IsAIRunning = false;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    AILoop.Instance.EnsureAIRunning();
                                                                }
                                                            }
                                                            // Any desync stops new turns from being generated,
                                                            // so every machine stops advancing.
                                                            if ( !someoneDesynced )
                                                            {
                                                                tempGameCommandBuffer.Clear();
                                                                string turnCommands;
                                                                if ( ServerCommands.Count > 0 )
                                                                {
                                                                    StringBuilder b = new StringBuilder();

                                                                    // Server commands are drained in order, written one
                                                                    // per line, and GZip-compressed into a single field.
                                                                    while ( ServerCommands.Count > 0 )
                                                                    {
                                                                        GameCommand command = ServerCommands[0];
                                                                        command.WriteStateString( tempGameCommandBuffer );
                                                                        tempGameCommandBuffer.Add( '\n' );
                                                                        ServerCommands.RemoveAt( 0 );
                                                                    }
                                                                    turnCommands = Compressor.CompressStringGZip( tempGameCommandBuffer.ToString(), true );
                                                                }
                                                                else
                                                                {
                                                                    turnCommands = string.Empty;
                                                                }
                                                                if ( NextServerGameSecond < GameSecond ) //this could happen if we tried to process and there was no next turn, say; in that case, let's just run the cycle again rather than falling behind!
                                                                    NextServerGameSecond = GameSecond;

                                                                // A pending speed change is applied once and clamped
                                                                // to -10 to 10. A speed of 8 with an offset of 5
                                                                // becomes 10.
                                                                int thisGameSpeed = this.GameSpeed;
                                                                if ( ServerNextGameSpeedOffset != 0 )
                                                                {
                                                                    thisGameSpeed += ServerNextGameSpeedOffset;
                                                                    if ( thisGameSpeed < -10 ) thisGameSpeed = -10;
                                                                    if ( thisGameSpeed > 10 ) thisGameSpeed = 10;
                                                                    ServerNextGameSpeedOffset = 0;
                                                                }

                                                                // Fields are separated by '|': turn, game second,
                                                                // seed, commands, running flag, cycles per turn,
                                                                // speed and added network cycles.
                                                                tempNextTurnDataBuffer.Clear();
                                                                tempNextTurnDataBuffer.Add( newTurn ); tempNextTurnDataBuffer.Add( '|' );
                                                                tempNextTurnDataBuffer.Add( NextServerGameSecond ); tempNextTurnDataBuffer.Add( '|' );
                                                                tempNextTurnDataBuffer.Add( seed ); tempNextTurnDataBuffer.Add( '|' );
                                                                tempNextTurnDataBuffer.Add( turnCommands ); tempNextTurnDataBuffer.Add( '|' );
                                                                tempNextTurnDataBuffer.Add( ( this.RunStatus == RunStatus.Running || !GameSettings.UseTBSFriendlyPause ).ToString() ); tempNextTurnDataBuffer.Add( '|' );
                                                                tempNextTurnDataBuffer.Add( this.Options.Performance.BaseCyclesPerTurn + this.AddedNetworkCycles ); tempNextTurnDataBuffer.Add( '|' );
                                                                tempNextTurnDataBuffer.Add( thisGameSpeed ); tempNextTurnDataBuffer.Add( '|' );
                                                                tempNextTurnDataBuffer.Add( AddedNetworkCycles );
                                                                string toSendToClient = tempNextTurnDataBuffer.ToString();

                                                                NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_TurnTimer, toSendToClient );

                                                                // Statistics cover human players only. With no
                                                                // humans, highestNumber and lowestNumber stay at 0.
                                                                int totalScores = 0;
                                                                int totalHumans = 0;
                                                                int highest = 0;
                                                                int highestNumber = 0;
                                                                int lowest = 1000000000;
                                                                int lowestNumber = 0;
                                                                foreach ( Player player in players )
                                                                {
                                                                    if ( player.Type != PlayerType.Player )
                                                                        continue;
                                                                    totalScores += player.Score;
                                                                    totalHumans++;

                                                                    if ( player.Score > highest )
                                                                    {
                                                                        highest = player.Score;
                                                                        highestNumber = player.Number;
                                                                    }
                                                                    if ( player.Score < lowest )
                                                                    {
                                                                        lowest = player.Score;
                                                                        lowestNumber = player.Number;
                                                                    }
                                                                }

                                                                // A positive FalsePlayerCount replaces the human
                                                                // count passed to the AI.
                                                                if ( FalsePlayerCount > 0 ) //override the human count if we are faking it in sim for testing
                                                                {
                                                                    totalHumans = FalsePlayerCount;
                                                                }

                                                                // No AI turn command is queued while paused.
                                                                if ( Instance.RunStatus != RunStatus.Paused ) //AI Command after Client Command
                                                                    AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.AITurn, GameSecond, this.LastAICommand, totalScores, totalHumans, lowestNumber, highestNumber, highest, newTurn ) );
                                                            }

                                                            #endregion Generate Turn Order

                                                        }
                                                    }

                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                        
                    }
                    #endregion Server Turn Score Send/Receive
                }
            }

            // The flag flips on every call, so unit updates and AI commands are sent on alternate
            // calls.
            if ( AILoop.Instance.LastSentCommandsInsteadOfUnits )
                AILoop.Instance.SendAllQueuedAIUnitUpdates( false );
            else
                AILoop.Instance.SendAllQueuedAICommands( false );
            AILoop.Instance.LastSentCommandsInsteadOfUnits = !AILoop.Instance.LastSentCommandsInsteadOfUnits;


            //Network Checking (do this at the tail end so that all units and whatever are already set so we don't waste resources - also don't want to do that all on one cycle)
            QueueToMainThread.DoCommandTasks();

            // General tasks run after command tasks, once per call.
            QueueToMainThread.DoGeneralTasks();

            return false;
        }
    }
}
