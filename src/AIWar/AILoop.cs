/*
 * Runs the computer players on a background thread and passes commands to and from the game
 * through two channels. Game-side code stages AICommand objects with QueueAICommand and moves them
 * in time-limited batches into a shared list guarded by a reader-writer lock. Every 200 ms the AI
 * thread drains that list and parses each command into its planet and unit tables. It then sends
 * the GameCommands gathered in RequestedCommands back through Game.Instance.Invoke, in batches of
 * at most MAX_AI_COMMANDS. Once setup is complete, each pass runs one tactic step per AI player,
 * chosen by AIActionIndex, while EnsureAIRunning starts or stops the thread to match host,
 * tutorial and end-review state.
 */
namespace AIWar {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;

    public sealed class AILoop {
        /// <summary>
        /// When true, every parsed command's type, data and integer are appended to AICommands.txt
        /// in the local application data folder.
        /// </summary>
        public static bool LOG_AI_COMMANDS = false;
        /// <summary>
        /// Single shared instance; both the game thread and the AI thread read and write its
        /// fields.
        /// </summary>
        public static AILoop Instance = new AILoop();
        private Thread aiThread;
        private bool isAIRunning;
        public bool CanDoTurnCommands;
        public int GameSecond; //number of seconds into the game
        /// <summary>
        /// LastAICommand and NextAICommand are reset to 1 and 2 each time the AI thread starts.
        /// </summary>
        public int LastAICommand = 1;
        /// <summary>
        /// Most GameCommands handed to the game per Invoke; larger backlogs are split across passes
        /// 200 ms apart.
        /// </summary>
        public static int MAX_AI_COMMANDS = 200;
        public int NextAICommand = 2;
        /// <summary>
        /// Set to 1 while setup is incomplete and incremented after each tactic step.
        /// </summary>
        public int AIActionIndex = 0; // tracks which thing AI performs next
        public int NumberTurnsExecuted;
        public int GameTurn;
        public int HumanPlayerCount; // tracks number of players playing that aren't AI, used to determine favourable end of game.
        /// <summary>
        /// Counts planets flagged WasOriginallyHomePlanet, minus 2; it is recounted on any pass
        /// where it is still zero.
        /// </summary>
        public int HumanHomePlanetCount;

        public int TotalPlayerScore;
        public int AveragePlayerScore;
        public int PlayerWithMinScore;
        public int PlayerWithMaxScore;
        public int MaxPlayerScore;

        public Dictionary<TechType, Tech> TechPrototypes = new Dictionary<TechType, Tech>();
        public Dictionary<int, AIPlanet> globalPlanetsInternal = new Dictionary<int, AIPlanet>();
        public Dictionary<int, AIUnit> globalUnitsInternal = new Dictionary<int, AIUnit>();
        private MersenneTwister air;
        /// <summary>
        /// One slot per player number 0 to 9, filled through InitAIPlayer when slot 0 is empty.
        /// </summary>
        public AIPlayer[] players = new AIPlayer[10];
        /// <summary>
        /// Guards aic; replaced with a new instance whenever the AI is stopped.
        /// </summary>
        private ReaderWriterLock aicLock = new ReaderWriterLock();
        /// <summary>
        /// Commands handed from the game side to the AI thread; access only between
        /// AcquireAICommands and ReleaseAICommands.
        /// </summary>
        private List<AICommand> aic = new List<AICommand>();
        /// <summary>
        /// GameCommands produced on the AI thread, waiting for the next pass to send them to the
        /// game.
        /// </summary>
        public List<GameCommand> RequestedCommands = new List<GameCommand>();
        /// <summary>
        /// Size of aic observed at the last send attempt.
        /// </summary>
        public int AIThreadQueuedCommandCount;
        /// <summary>
        /// Game-side staging list with no lock; SendAllQueuedAICommands moves its items into aic.
        /// </summary>
        public List<AICommand> QueuedCommands = new List<AICommand>();
        private Stopwatch aiCommandSendingTimer = new Stopwatch();

        /// <summary>
        /// Negative numbers return null without a lookup, and unknown numbers also return null.
        /// </summary>
        public AIPlanet TryGetAIPlanet(int PlanetNumber) {
            if ( PlanetNumber < 0 ) {
                return null;
            }
            AIPlanet planet;
            if ( globalPlanetsInternal.TryGetValue( PlanetNumber, out planet ) ) {
                return planet;
            }
            return null;
        }

        /// <summary>
        /// Same rules as TryGetAIPlanet, applied to the unit table keyed by object number.
        /// </summary>
        public AIUnit TryGetAIUnit(int FgObjectNumber) {
            if ( FgObjectNumber < 0 ) {
                return null;
            }
            AIUnit unit;
            if ( globalUnitsInternal.TryGetValue( FgObjectNumber, out unit ) ) {
                return unit;
            }
            return null;
        }

        /// <summary>
        /// Created on first use and seeded from Configuration.RandomSeedBase, so each value depends
        /// on that seed and on every earlier draw.
        /// </summary>
        public MersenneTwister AIRandom {
            get {
                if ( air == null ) {
                    air = new MersenneTwister(Configuration.RandomSeedBase);
                }
                return air;
            }
        }

        /// <summary>
        /// Works in hundredths: both bounds are scaled by 100 and rounded, one is added to the
        /// upper bound and the draw is scaled back. For 0.5 and 1.25 this calls Next(50, 126). The
        /// checked casts throw OverflowException when a bound times 100 falls outside the int
        /// range.
        /// </summary>
        public double GetRandomBetween(double D1, double D2) {
            int num1 = checked((int)Math.Round(D1*100.0));
            int num2 = checked((int)Math.Round(D2*100.0) + 1);
            double num3 = (double)this.AIRandom.Next(num1, num2);
            return num3/100.0;
        }

        /// <summary>
        /// Returns the shared list itself, not a copy. The caller must call ReleaseAICommands with
        /// the same flag on the same thread. ReaderWriterLock throws ApplicationException when the
        /// timeout expires.
        /// </summary>
        public List<AICommand> AcquireAICommands(bool IsForWrite, int MillisecondsTimeout) {
            if ( IsForWrite ) {
                aicLock.AcquireWriterLock(MillisecondsTimeout);
            } else {
                aicLock.AcquireReaderLock(MillisecondsTimeout);
            }
            return aic;
        }

        public void ReleaseAICommands(bool IsForWrite) {
            if ( IsForWrite ) {
                aicLock.ReleaseWriterLock();
            } else {
                aicLock.ReleaseReaderLock();
            }
        }

        public bool IsAIRunning {
            get {
                bool value = isAIRunning;
                return value;
            }
            // Setting true only stores the flag. Setting false while a thread exists aborts it and
            // ignores any exception. It then swaps in a fresh lock, so the following clear cannot
            // wait on a lock the aborted thread still held, and empties both command lists.
            set {
                isAIRunning = value;
                if ( !isAIRunning && aiThread != null ) {
                    try {
                        aiThread.Abort();
                    } catch {
                    }
                    aiThread = null;
                    aicLock = new ReaderWriterLock();
                    AcquireAICommands( true, 10000 ).Clear();
                    ReleaseAICommands( true );
                    QueuedCommands.Clear();
                }
            }
        }

        /// <summary>
        /// First matches IsAIRunning to the thread's liveness; a dead thread makes the setter run
        /// its cleanup. A running AI is stopped when this machine is not host, the game is in end
        /// review or a level 0 tutorial is active. A stopped AI starts only when none of these hold
        /// and the game loop is not frozen.
        /// </summary>
        public void EnsureAIRunning() {
            if ( aiThread != null ) {
                IsAIRunning = aiThread.IsAlive;
            } else {
                IsAIRunning = false;
            }
            if ( IsAIRunning ) {
                if ( Game.Instance.IsGameHost == false ||
                    Game.Instance.RunStatus == Game.GameRunStatus.EndGameReview ||
                    Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0 ) {
                    IsAIRunning = false;
                }
                return;
            }
            if ( Game.Instance.IsGameHost == false ||
                Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0 ||
                Game.Instance.RunStatus == Game.GameRunStatus.EndGameReview || Game.Instance.FreezeGameLoop ) {
                return;
            }

            // Touches AIRandom on the calling thread so the generator exists before the AI thread
            // starts; this also consumes one draw.
            int dummyInt = AIRandom.Next(0, 1);

            // Built once, with one prototype for each TechType value from 0 through
            // LibraryOfAlexandria.
            if (TechPrototypes.Count == 0) {
                //Populate
                Tech t;
                for (int i = 0; i <= (int)(TechType.LibraryOfAlexandria); ++i) {
                    t = new Tech((TechType)i);
                    TechPrototypes[t.Type] = t;
                }
            }

            aiThread = new Thread(RunAILoop);
            // As a background thread it does not keep the process alive on exit.
            aiThread.IsBackground = true;
            aiThread.Start();
            IsAIRunning = aiThread.IsAlive;
        }

        /// <summary>
        /// Body of the AI thread. It resets turn state and the planet, unit, player and request
        /// tables, then loops with a 200 ms sleep per pass. A disposal or thread abort ends the
        /// loop; any other exception is logged to AIErrors.txt and the loop goes on.
        /// </summary>
        private void RunAILoop() {
            GameSecond = 0;
            globalPlanetsInternal.Clear();
            globalUnitsInternal.Clear();
            RequestedCommands.Clear();
            CanDoTurnCommands = false;
            LastAICommand = 1;
            NextAICommand = 2;
            HumanPlayerCount = 0;
            HumanHomePlanetCount = 0;
            GameTurn = 0;
            NumberTurnsExecuted = 0;
            for ( int i = 0; i < players.Length; i++ ) {
                players[i] = null;
            }
            while ( true ) {
                try {
                    // Players are created on the game thread, then a full sync is requested so the
                    // planet and unit tables are refilled from incoming commands.
                    if ( players[0] == null ) {
                        for ( int i = 0; i < players.Length; i++ ) {
                            players[i] = InitAIPlayer( i );
                        }
                        RequestFullAISync();
                    }
                    AICommand[] cmds = null;
                    // Copies and empties the shared list under the writer lock, so the game side
                    // can keep adding while this batch is parsed. A timeout throws and is logged
                    // by the outer catch.
                    List<AICommand> aic2 = AcquireAICommands( true, 10000 );
                    if ( aic2 != null ) {
                        cmds = aic2.ToArray();
                        for ( int i = 0; i < cmds.Length; i++ ) {
                            aic2.RemoveAt( 0 );
                        }
                        ReleaseAICommands(true);
                    }
                    bool doClear = false;
                    if (cmds != null) {
                        foreach (AICommand aiCommand in cmds) {
                            // Entries with no command type are skipped and not released.
                            if (aiCommand.CommandType != null) {
                                try {
                                    aiCommand.ParseDataIntoAILoop();
                                } catch (Exception exc) {
                                    // Disposal or abort means the game is closing, so the thread
                                    // exits. Any other parse error is logged and the command is
                                    // still logged and released.
                                    if (exc is ObjectDisposedException || exc is System.Threading.ThreadAbortException) {
                                        return; // game closing
                                    }
                                    System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "AIErrors.txt", DateTime.Now + Environment.NewLine
                                        + "-----------------------------------Command Error:   " + exc.ToString() + Environment.NewLine);
                                }
                                if (LOG_AI_COMMANDS) {
                                    File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "AICommands.txt", Environment.NewLine + DateTime.Now + ":" +
                                        aiCommand.CommandType + ": " + aiCommand.CommandData + ":" + aiCommand.CommandInteger);
                                }
                                // A Clear command ends this batch. The commands after it in the
                                // copy are neither parsed nor released, and the pass restarts at
                                // once without the 200 ms sleep.
                                if (aiCommand.CommandType == "Clear") {
                                    doClear = true;
                                }
                                AICommand.Release(aiCommand); //Reset it!
                                if (doClear) {
                                    break;
                                }
                            }
                        }
                    }
                    if (doClear) {
                        continue;
                    }

                    // Turn logic waits until planets are known, turn commands are allowed and more
                    // than 60 game seconds have passed.
                    if (globalPlanetsInternal.Count > 0 && CanDoTurnCommands && GameSecond > 60)
                    {
                        if (HumanPlayerCount == 0) {
                            //Get number of human players
                            foreach (AIPlayer aiP in players) {
                                if (aiP != null && aiP.Type == PlayerType.Player) {
                                    HumanPlayerCount++;
                                }
                            }
                            // A positive Game.FalsePlayerCount replaces the counted number; a
                            // count of zero is redone next pass.
                            if (Game.FalsePlayerCount > 0) {
                                HumanPlayerCount = Game.FalsePlayerCount;
                            }
                        }
                        if (HumanHomePlanetCount == 0) {
                            foreach (AIPlanet planet in globalPlanetsInternal.Values) {
                                if (planet.WasOriginallyHomePlanet) {
                                    HumanHomePlanetCount++;
                                }
                            }
                            HumanHomePlanetCount -= 2;
                        }
                        // With 450 requests, the first pass sends 200 and sleeps and the second
                        // sends 200 more. The third sends the last 50 and goes on to a tactic
                        // step. The oversized branch skips tactics until the backlog is down to
                        // 200 or fewer.
                        if (RequestedCommands.Count <= MAX_AI_COMMANDS) {
                            GameCommand[] gcs = RequestedCommands.ToArray();
                            RequestedCommands.Clear();
                            Game.Instance.Invoke(new AILoop.AICommandHandler(Game.Instance.RequestAICommands), new object[] { gcs });
                        } else {
                            GameCommand[] gcs = new GameCommand[MAX_AI_COMMANDS];
                            for (int i = 0; i < gcs.Length; i++) {
                                gcs[i] = RequestedCommands[0];
                                RequestedCommands.RemoveAt(0);
                            }
                            Game.Instance.Invoke(new AILoop.AICommandHandler(Game.Instance.RequestAICommands), new object[] { gcs });
                            Thread.Sleep(200);
                            continue;
                        }
                        // Indexed by each player's Number rather than its slot; null slots leave
                        // their entry false.
                        bool[] isAI = new bool[players.Length];
                        for (int p = 0; p < players.Length; p++) {
                            AIPlayer aiP = players[p];
                            if (aiP != null) {
                                isAI[aiP.Number] = aiP.Type == PlayerType.AI;
                            }
                        }

                        if (RequestedCommands.Count == 0) {
                            int m_robotCount = 0;
                            int m_humanCount = 0;

                            // Unit tallies are computed only for the combat steps, which pass them
                            // to ShipCombatTactics; other steps leave both at zero.
                            switch (AIActionIndex) {
                                case (int)AITactics.CurrentAction.ShipCombatTactics_01:
                                case (int)AITactics.CurrentAction.ShipCombatTactics_03:
                                case (int)AITactics.CurrentAction.ShipCombatTactics_05:
                                case (int)AITactics.CurrentAction.ShipCombatTactics_07: {
                                    foreach (AIUnit aiu in globalUnitsInternal.Values) {
                                        // The argument is true when the unit's status is not
                                        // Normal or its player number is below 8.
                                        aiu.RecalculateIsProtectedBy(aiu.ActionStatus != ActionStatus.Normal || aiu.PlayerNumber < 8);
                                    }
                                    foreach (AIUnit aiu in globalUnitsInternal.Values) {
                                        // Each unit's target gets its AttackedByCount raised once
                                        // per attacker on every combat pass.
                                        if (aiu.ObjectToKill != null) {
                                            aiu.ObjectToKill.AttackedByCount++;
                                        }
                                        if (aiu.PlayerNumber >= 0 && aiu.PlayerNumber < isAI.Length && aiu.Health > 0) {
                                            if (isAI[aiu.PlayerNumber]) {
                                                // An alive AI unit counts toward the robot total
                                                // when it is on a planet, not guarding, and able to
                                                // move and attack. It must also be either not a
                                                // planetary roamer, special forces, or on a planet
                                                // controlled by another team.
                                                if (aiu.CurrentPlanet != null &&
                                                    aiu.GuardingObjectNumber <= 0 &&
                                                    aiu.UnitType.MoveSpeed > 0 &&
                                                    aiu.UnitType.AttackPower > 0 &&
                                                    (!aiu.UnitType.IsPlanetaryRoamer || aiu.IsSpecialForces || !AIPlayer.AreSameTeam(aiu.CurrentPlanet.ControllingPlayer, aiu.PlayerNumber))) {
                                                    m_robotCount++;
                                                }
                                            } else {
                                                // Any alive unit of a non-AI player with attack
                                                // power counts toward the human total.
                                                if (aiu.UnitType.AttackPower > 0) {
                                                    m_humanCount++;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            }

                            // Runs the current step for each AI player in slot order; non-AI
                            // players do nothing except in the default case.
                            for (int p = 0; p < players.Length; p++) {
                                AIPlayer aiP = players[p];
                                if (aiP != null) {
                                    switch (AIActionIndex) {
                                        case (int)AITactics.CurrentAction.ReinforceSystemDangers_00:
                                            // no longer performed
                                            break;

                                        case (int)AITactics.CurrentAction.ShipCombatTactics_01:
                                            if (aiP.Type == PlayerType.AI) {
                                                AITactics.ShipCombatTactics(p, m_robotCount, m_humanCount);
                                            }
                                            break;

                                        case (int)AITactics.CurrentAction.ManageShipExplorationAndBoosters_02:
                                            if (aiP.Type == PlayerType.AI) {
                                                AITactics.ShipNonCombatTactics(p);
                                            }
                                            break;

                                        case (int)AITactics.CurrentAction.ShipCombatTactics_03:
                                            if (aiP.Type == PlayerType.AI) {
                                                AITactics.ShipCombatTactics(p, m_robotCount, m_humanCount);
                                            }
                                            break;

                                        case (int)AITactics.CurrentAction.CombineShips_04:
                                            if (aiP.Type == PlayerType.AI) {
                                                AITactics.CombineShips(p);
                                            }
                                            break;

                                        case (int)AITactics.CurrentAction.ShipCombatTactics_05:
                                            if (aiP.Type == PlayerType.AI) {
                                                AITactics.ShipCombatTactics(p, m_robotCount, m_humanCount);
                                            }
                                            break;

                                        case (int)AITactics.CurrentAction.ShipWaiting_06:
                                            if (aiP.Type == PlayerType.AI) {
                                                AITactics.ShipWaiting(p);
                                            }
                                            break;

                                        case (int)AITactics.CurrentAction.ShipCombatTactics_07:
                                            if (aiP.Type == PlayerType.AI) {
                                                AITactics.ShipCombatTactics(p, m_robotCount, m_humanCount);
                                            }
                                            break;

                                        case (int)AITactics.CurrentAction.Cleanup_08:
                                            if (aiP.Type == PlayerType.AI) {
                                                AITactics.CleanupShips(p);
                                            }
                                            break;

                                        // An index matching no step is reset to 0 here, and the
                                        // increment after the loop makes it 1.
                                        default:
                                            AIActionIndex = 0;
                                            break;
                                    }
                                }
                            }
                            AIActionIndex++;
                        }
                    } else {
                        //wait for setup to finish before we do anything
                        AIActionIndex = 1;
                    }
                } catch (Exception exc) {
                    if (exc is ObjectDisposedException || exc is System.Threading.ThreadAbortException) {
                        break; // game closing
                    }
                    System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "AIErrors.txt", DateTime.Now + Environment.NewLine
                        + "-----------------------------------" + exc.ToString() + Environment.NewLine);
                }
                // Pause between passes; the batch-splitting path sleeps on its own and the Clear
                // path skips the pause.
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Adds to the list that the next pass sends to the game.
        /// </summary>
        public void RequestCommand( GameCommand Command ) {
            RequestedCommands.Add( Command );
        }

        public delegate AIPlayer InitAIPlayerHandler( int PlayerNumber );
        /// <summary>
        /// Runs Game.Instance.InitAIPlayer through Invoke and casts the returned object to
        /// AIPlayer.
        /// </summary>
        public AIPlayer InitAIPlayer( int PlayerNumber ) {
            return (AIPlayer)Game.Instance.Invoke( new InitAIPlayerHandler( Game.Instance.InitAIPlayer ), new object[] { PlayerNumber } );
        }

        public delegate void PopupHandler( string Caption, string Message );
        public void ShowModelessPopup( string Caption, string Message ) {
            Game.Instance.Invoke( new PopupHandler( Game.Instance.ShowModelessPopup ), new object[] { Caption, Message } );
        }

        public delegate void DebugTextHandler( string Text );
        public void SetDebugText( string Text ) {
            // Prefixes the text with the current time and "(AI):".
            Game.Instance.Invoke( new DebugTextHandler( Game.Instance.SetDebugText ), new object[] { DateTime.Now + " (AI):" + Text } );
        }

        public delegate void AICommandHandler( GameCommand[] Commands );
        public delegate void FullAISyncHandler();

        /// <summary>
        /// Discards pending commands in the shared list before asking the game for a full sync, so
        /// older commands are not parsed after the request.
        /// </summary>
        public void RequestFullAISync() {
            AcquireAICommands( true, 10000 ).Clear();
            ReleaseAICommands( true );
            Game.Instance.Invoke( new FullAISyncHandler( Game.Instance.DoFullAISync ) );
        }

        /// <summary>
        /// Dropped when not host, exporting the unit chart or in a level 0 tutorial; otherwise
        /// staged until SendAllQueuedAICommands.
        /// </summary>
        public void QueueAICommand( AICommand Command ) {
            if ( Game.Instance.IsGameHost == false ||
                Game.Instance.IsExportingUnitRelativeChart ||
                Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0 ) {
                return;
            }
            QueuedCommands.Add( Command );
        }

        /// <summary>
        /// Under the same conditions that make QueueAICommand drop commands, the staged list is
        /// discarded instead of sent.
        /// </summary>
        public void SendAllQueuedAICommands( bool ForceSendAll ) {
            if ( Game.Instance.IsGameHost == false ||
                Game.Instance.IsExportingUnitRelativeChart ||
                Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0 ) {
                if ( QueuedCommands.Count > 0 ) {
                    QueuedCommands.Clear();
                }
                return;
            }
            aiCommandSendingTimer.Reset();
            aiCommandSendingTimer.Start();
            List<AICommand> aicList = null;
            try {
                // Waits only 1 ms for the lock; on timeout the exception is swallowed and every
                // command stays staged for the next call.
                aicList = AcquireAICommands( true, 1 );
            } catch {
            }
            if ( aicList != null ) {
                AIThreadQueuedCommandCount = aicList.Count;
                // When the AI thread has 30000 or more unread commands, nothing is added unless
                // ForceSendAll is set.
                if ( AIThreadQueuedCommandCount < 30000 || ForceSendAll ) {
                    int totalSent = 0;
                    while ( QueuedCommands.Count > 0 ) {
                        aicList.Add( QueuedCommands[0] );
                        QueuedCommands.RemoveAt( 0 );
                        totalSent++;
                        // Unforced sends are time-limited. After 5 ms the loop stops once fewer
                        // than 500 remain or more than 2000 have been sent. With 3000 staged and
                        // 1200 sent at 5 ms, it continues to 2001 sent and leaves 999 for later.
                        if ( !ForceSendAll && aiCommandSendingTimer.ElapsedMilliseconds > 5 ) {
                            if ( QueuedCommands.Count < 500 || totalSent > 2000 ) {
                                break;
                            }
                        }
                    }
                }
                ReleaseAICommands( true );
                aiCommandSendingTimer.Stop();
            }
        }
    }
}
