/*
 * Runs the AI on a background thread and passes data between that thread and the game thread
 * through two lock-guarded lists, aic and aiu. The game thread queues AICommand and AIUnitUpdate
 * items in plain queues. SendAllQueuedAICommands and SendAllQueuedAIUnitUpdates then move a
 * time-limited batch from those queues into the locked lists. RunAILoop takes each locked list
 * whole, applies the items to its own planets, units and players, steps through one tactics phase
 * per pass, and hands the requested GameCommands back with InvokeCommand. EnsureAIRunning starts
 * the thread, and setting IsAIRunning to false aborts it and clears all state.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The single instance, Instance, holds both the AI's view of the game and the hand-off queues;
/// both the AI thread and the game thread use it.
/// </summary>
public sealed class AILoop
{
    public const bool IsRunningOnMainThreadForProfilingPurposes = false;// this should be false unless profiling
    #region AI Loop Maintenance

    // Workings thread and some other variables

    private Thread aiThread;
    /// <summary>
    /// Backing field for IsAIRunning. Assigning false through the property also tears down the
    /// thread.
    /// </summary>
    private bool isAIRunning;
    /// <summary>
    /// Set by each AITurn and reset by ClearAILoop. RunAILoop plans tactics only while it is true.
    /// </summary>
    public bool CanDoTurnCommands;
    /// <summary>
    /// Comes from AITurn. Tactics start only once it exceeds 60.
    /// </summary>
    public int GameSecond;
    /// <summary>
    /// Current tactics phase. RunAILoop holds it at 1 while tactics are not allowed, runs the phase
    /// for every player, then adds one. After phase 9 it is 10: the player switch's default sets it
    /// to 0 and the increment makes it 1, provided at least one player slot is filled.
    /// </summary>
    public int AIActionIndex;
    public int NumberTurnsExecuted;
    public int GameTurn;
    /// <summary>
    /// Set by AITurn. If it is zero, RunAILoop recounts Player-typed slots, and a positive
    /// Game.FalsePlayerCount overrides that count.
    /// </summary>
    public int HumanPlayerCount;
    /// <summary>
    /// Counted by RunAILoop from planets flagged WasOriginallyHomePlanet, minus 2. It is recounted
    /// on every pass while it remains 0.
    /// </summary>
    public int HumanHomePlanetCount;
    public int AveragePlayerScore;
    public int TotalPlayerScore;
    public int PlayerWithMinScore;
    public int PlayerWithMaxScore;
    public int MaxPlayerScore;
    public UnitCapScaleData UnitCapScale;

    /// <summary>
    /// Creates the tech prototypes, initializes all players, and starts the AI thread.
    /// Should be called anywhere an AI starts up.
    /// </summary>
    public void EnsureAIRunning()
    {
        // The flag is re-synced from the thread's real state. Assigning false while a dead thread
        // object is still held runs the setter's teardown: abort, fresh locks, ClearAILoop.
        if (aiThread != null)
            IsAIRunning = aiThread.IsAlive;
        else
            IsAIRunning = false;
        if (IsAIRunning)
        {
            // A running AI is stopped through the setter when this machine is not the host, the
            // game is at GameStart, or tutorial level 0 is active. Either way the method returns
            // without a restart.
            if (!Game.Instance.IsGameHost || Game.Instance.RunStatus == RunStatus.GameStart ||
                (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0))
                IsAIRunning = false;
            return;
        }

        // The same conditions, plus FreezeGameLoop, keep a stopped AI from starting.
        if (!Game.Instance.IsGameHost || (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0) ||
            Game.Instance.RunStatus == RunStatus.GameStart || Game.Instance.FreezeGameLoop)
        {
            return;
        }

        int random = AIRandom.Next(0, 1);
        // Tech prototypes are built once, one for each TechType value below TechType.Length, and
        // ClearAILoop does not remove them.
        if (TechPrototypes.Count == 0)
        {
            for (int i = 0; i < (int)TechType.Length; i++)
            {
                Tech tNew = new Tech((TechType)i);
                TechPrototypes[tNew.Type] = tNew;
            }
        }

        // Starts from a clean state with no players, then wraps all ten game players in new
        // AIPlayer objects, matching the ten-slot players array.
        ClearAILoop(true, true);

        for (int i = 0; i < 10; i++)
            Instance.players[i] = new AIPlayer(Game.Instance.players[i]);
        UnityEngine.Debug.Log("AI Loop Started");
        aiThread = new Thread(new ThreadStart(RunAILoop));
        // A background thread does not keep the process alive when it exits.
        aiThread.IsBackground = true;
        aiThread.Start();
        IsAIRunning = aiThread.IsAlive;
    }

    /// <summary>
    /// Cleans out all dynamically changing stuff from the AI.
    /// </summary>
    /// <param name="WillBeVeryFirstRun">Whether the next run of the loop counts as the very first run.</param>
    public void ClearAILoop(bool WillBeVeryFirstRun, bool ClearPlayers)
    {
        globalPlanetsInternal.Clear();
        globalPlanetsList.Clear();
        globalUnitsInternal.Clear();
        globalUnitsList.Clear();
        globalUnitsRemoved.Clear();

        // aic and aiu are the lists RunAILoop drains under aicLock and aiuLock; here they are
        // emptied directly.
        RequestedCommands.Clear();
        QueuedCommands.Clear();
        QueuedUnitUpdates.Clear();

        aic.Clear();
        aiu.Clear();

        HumanPlayerCount = 0;
        HumanHomePlanetCount = 0;
        this.UnitCapScale = null;

        veryFirstRunAILoop = WillBeVeryFirstRun;
        GameSecond = 0;
        CanDoTurnCommands = false;
        GameTurn = 0;
        NumberTurnsExecuted = 0;
        // Turn numbers restart at 1 and 2, the same values as the field initialisers.
        LastAICommand = 1;
        NextAICommand = 2;

        // Forces SetInitialMissionsForUnit to build a new table.
        SpecialAISubroutineLogic.InitialMissionTable = null;

        // The Clear command passes true, so player slots stay null until EnsureAIRunning fills
        // them again.
        if (ClearPlayers)
        {
            for (int i = 0; i < this.players.Length; i++)
                this.players[i] = null;
        }
        GC.Collect();//whenever the loop is cleared, we likely will want something like lots of stuff being dereferenced.
        UnityEngine.Debug.Log("AI Loop Cleared " + WillBeVeryFirstRun + ", " + ClearPlayers);
    }
    #endregion

    #region AI Logic Code

    /// <summary>
    /// Sizes of aic and aiu as seen by the send methods on the game thread. A size of 30000 or more
    /// stops non-forced sending.
    /// </summary>
    public int AIThreadQueuedCommandCount;
    public int AIThreadQueuedUnitUpdateCount;

    /// <summary>
    /// A method ran on an entirely separate thread when the actual game runs.  This method MUST have the game on the server/host
    /// use it.  A huge debugging headache otherwise comes about.
    /// 
    /// The game loop sends the AIs information, the AI processes it, and then returns commands to the game thread,
    /// which the game thread processes at a later time.
    /// 
    /// This thread will continue to run until it is stopped when the game finishes.
    /// </summary>
    public void RunAILoop()
    {
        // Starts by emptying aic and posting Game.Instance.DoFullAISync to the game thread.
        RequestFullAISync();

        while (true)
        {
            try
            {
                #region AI Command Parsing 
                AICommand[] removedCommands = null;
                // Takes the whole list under the writer lock, copies it and empties it, so the
                // game thread can refill it while the copy is parsed outside the lock.
                // AcquireWriterLock throws on a 10 s timeout, and the outer catch logs that.
                List<AICommand> locks = AcquireAICommands(true, 10000);
                if (locks != null)
                {
                    removedCommands = locks.ToArray();
                    locks.Clear();
                    ReleaseAICommands(true);
                }
                bool didClear = false;
                if (removedCommands != null)
                {
                    AICommand ac;
                    for (int i = 0; i < removedCommands.Length; i++)
                    {
                        ac = removedCommands[i];
                        // Commands of type Unknown are skipped.
                        if (ac.CommandType == AICommandType.Unknown)
                            continue;
                        try
                        {
                            ac.ParseDataIntoAILoop();
                        }
                        catch (Exception e)
                        {
                            // An abort or disposal ends the thread by returning. Any other error
                            // is appended to AIErrors.txt and the next command runs.
                            if (e is ObjectDisposedException || e is ThreadAbortException)
                                return;
                            File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "AIErrors.txt", DateTime.Now + "\n" +
                                                                               "-----------------------------------" +
                                                                               "Command Error:   " +
                                                                               e.ToString() +
                                                                               "\n");
                        }

                        // After a Clear, the remaining commands in this batch are dropped. The
                        // continue below also skips unit updates, tactics and the 500 ms sleep for
                        // this pass.
                        if (ac.CommandType == AICommandType.Clear)
                            didClear = true;
                        if (didClear)
                            break;
                    }
                }

                if (didClear)
                    continue;// the game was quit and restarted.  we should not allow any more updates until the new EnsureAIRunning has been finished

                #endregion

                #region AI Unit Update Parsing

                AIUnit.AIUnitUpdate[] removedUnits = null;
                // Same copy-and-empty pattern as the commands, but a unit update never ends the
                // batch early.
                List<AIUnit.AIUnitUpdate> locks2 = AcquireAIUnitUpdates(true, 10000);
                if (locks2 != null)
                {
                    removedUnits = locks2.ToArray();
                    locks2.Clear();
                    ReleaseAIUnitUpdates(true);
                }

                if (removedUnits != null)
                {
                    AIUnit.AIUnitUpdate ac;
                    for (int i = 0; i < removedUnits.Length; i++)
                    {
                        ac = removedUnits[i];
                        try
                        {
                            ac.ParseDataIntoAILoop();
                        }
                        catch (Exception e)
                        {
                            if (e is ObjectDisposedException || e is ThreadAbortException)
                                return;
                            File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "AIErrors.txt", DateTime.Now + "\n" +
                                                                               "-----------------------------------" +
                                                                               "Command Error:   " +
                                                                               e.ToString() +
                                                                               "\n");
                        }
                    }
                }

                #endregion

                #region AI Command Checking

                // Tactics run only when planets are known, an AITurn has arrived and GameSecond is
                // past 60. Otherwise AIActionIndex goes back to 1, so tactics start at phase 1
                // once allowed.
                if (globalPlanetsInternal.Count > 0 && this.CanDoTurnCommands && this.GameSecond > 60)
                {
                    if (this.HumanPlayerCount == 0)
                    {
                        AIPlayer PlayerToCheckTeam;
                        for (int i = 0; i < players.Length; i++)
                        {
                            PlayerToCheckTeam = players[i];
                            if (PlayerToCheckTeam != null && PlayerToCheckTeam.Type == PlayerType.Player)
                                HumanPlayerCount++;
                        }
                        if (Game.FalsePlayerCount > 0)
                            this.HumanPlayerCount = Game.FalsePlayerCount;
                    }
                    // Counts planets flagged WasOriginallyHomePlanet, then subtracts 2. If the
                    // result is 0, the count is redone on the next pass.
                    if (this.HumanHomePlanetCount == 0)
                    {
                        AIPlanet planetToCheck;
                        for (int i = 0; i < Instance.globalPlanetsList.Count; i++)
                        {
                            planetToCheck = Instance.globalPlanetsList[i];
                            if (planetToCheck.WasOriginallyHomePlanet)
                                HumanHomePlanetCount++;
                        }
                        HumanHomePlanetCount -= 2;
                    }
                    //the AI can only queue so many commands at once
                    if (RequestedCommands.Count <= MAX_AI_COMMANDS)
                    {
                        // With 200 (MAX_AI_COMMANDS) or fewer pending, all of them go to the game
                        // in one request and planning continues in this pass.
                        GameCommand[] commands = RequestedCommands.ToArray();
                        RequestedCommands.Clear();
                        Game.Instance.InvokeCommand(RequestAICommandsQueueItem.Create(commands));
                    }
                    else
                    {
                        // Otherwise exactly 200 are sent, oldest first, and the pass ends after
                        // 200 ms without planning. A backlog of 450 drains as 200, then 200, then
                        // 50, and planning resumes on that third pass.
                        GameCommand[] commands = new GameCommand[MAX_AI_COMMANDS];
                        for (int i = 0; i < commands.Length; i++)
                        {
                            commands[i] = RequestedCommands[0];
                            RequestedCommands.RemoveAt(0);
                        }
                        Game.Instance.InvokeCommand(RequestAICommandsQueueItem.Create(commands));
                        System.Threading.Thread.Sleep(200);
                        continue;
                    }
                    AIPlayer player;
                    // Indexed by player.Number rather than by slot, so every Number must be below
                    // players.Length.
                    bool[] IsPlayerAI = new bool[players.Length];
                    for (int i = 0; i < players.Length; i++)
                    {
                        player = players[i];
                        if (player == null)
                            continue;
                        IsPlayerAI[player.Number] = (player.Type == PlayerType.AI);
                    }

                    // New tactics are planned only when no requests remain outstanding.
                    if (RequestedCommands.Count == 0)
                    {
                        int BasicCombatCount = 0;
                        int SpecialCombatCount = 0;
                        // Even phases 2, 4, 6 and 8 first refresh the units' protection flags and
                        // attacker counts and tally combat-capable units for ShipCombatTactics.
                        switch (this.AIActionIndex)
                        {
                            case 1:
                                break;
                            case 2:
                            case 4:
                            case 6:
                            case 8:
                                AIUnit globalUnit;
                                for (int i = 0; i < globalUnitsList.Count; i++)
                                {
                                    globalUnit = globalUnitsList[i];
                                    globalUnit.RecalculateIsProtectedBy(globalUnit.ActionStatus != ActionStatus.Normal || globalUnit.PlayerNumber < 8);
                                }
                                // This pass runs only after every unit's protection has been
                                // recalculated. Each unit with an ObjectToKill adds one to that
                                // target's AttackedByCount before the owner and health filters, so
                                // dead or unowned attackers count too.
                                for (int i = 0; i < globalUnitsList.Count; i++)
                                {
                                    globalUnit = globalUnitsList[i];
                                    if (globalUnit.ObjectToKill != null)
                                        globalUnit.ObjectToKill.AttackedByCount++;
                                    if (globalUnit.PlayerNumber < 0 || globalUnit.PlayerNumber >= IsPlayerAI.Length)
                                        continue;
                                    if (globalUnit.Health <= 0)
                                        continue;
                                    // An AI unit counts as basic combat if it is on a planet, not
                                    // guarding (GuardingObjectNumber 0 or below), can move and
                                    // attack, and is not a PlantaryRoamer on a planet its own team
                                    // controls. Any armed unit of a non-AI player counts as
                                    // special combat.
                                    if (IsPlayerAI[globalUnit.PlayerNumber])
                                    {
                                        if (globalUnit.CurrentPlanet != null && globalUnit.GuardingObjectNumber <= 0 &&
                                            globalUnit.UnitData.MoveSpeed > 0 && globalUnit.UnitData.AttackPower > 0 &&
                                            (globalUnit.AIBehaviorType != AIBehaviorType.PlantaryRoamer ||
                                             !AIPlayer.AreSameTeam(globalUnit.CurrentPlanet.ControllingPlayer, globalUnit.PlayerNumber)))
                                            BasicCombatCount++;
                                    }
                                    else
                                    {
                                        if (globalUnit.UnitData.AttackPower > 0)
                                            SpecialCombatCount++;
                                    }
                                }
                                break;
                        }
                        // Each filled slot runs the current phase, and only AI players act. The
                        // even phases run combat tactics; 3, 5, 7 and 9 run non-combat, combine,
                        // waiting and cleanup; phase 1 does nothing.
                        for (int i = 0; i < players.Length; i++)
                        {
                            player = players[i];
                            if (player == null)
                                continue;
                            switch (this.AIActionIndex)
                            {
                                default: this.AIActionIndex = 0; break;
                                case 1:
                                    break;
                                case 2:
                                    if (player.Type == PlayerType.AI)
                                        AITactics.ShipCombatTactics(i, BasicCombatCount, SpecialCombatCount);
                                    break;
                                case 3:
                                    if (player.Type == PlayerType.AI)
                                        AITactics.ShipNonCombatTactics(i);
                                    break;
                                case 4:
                                    if (player.Type == PlayerType.AI)
                                        AITactics.ShipCombatTactics(i, BasicCombatCount, SpecialCombatCount);
                                    break;
                                case 5:
                                    if (player.Type == PlayerType.AI)
                                        AITactics.CombineShips(i);
                                    break;
                                case 6:
                                    if (player.Type == PlayerType.AI)
                                        AITactics.ShipCombatTactics(i, BasicCombatCount, SpecialCombatCount);
                                    break;
                                case 7:
                                    if (player.Type == PlayerType.AI)
                                        AITactics.ShipWaiting(i);
                                    break;
                                case 8:
                                    if (player.Type == PlayerType.AI)
                                        AITactics.ShipCombatTactics(i, BasicCombatCount, SpecialCombatCount);
                                    break;
                                case 9:
                                    if (player.Type == PlayerType.AI)
                                        AITactics.CleanupShips(i);
                                    break;
                            }
                        }
                        // One phase per pass, so a full cycle takes at least nine passes.
                        this.AIActionIndex++;
                    }
                }
                else
                    this.AIActionIndex = 1;
                #endregion

            }
            catch (Exception e)//overall Try/Catch that keeps the loop going after repeated errors
            {
                // In the outer catch, an abort or disposal ends the loop. Anything else is logged,
                // and the loop sleeps and tries again.
                if (e is ObjectDisposedException || e is ThreadAbortException)
                    break;
                File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "AIErrors.txt", DateTime.Now + "\n" +
                                                                  "-----------------------------------" +
                                                                  e.ToString() +
                                                                  "\n");
            }
            Thread.Sleep(500);
        }
    }
    #endregion
    #region AI Command and Unit Data Sending

    private ReaderWriterLock aicLock = new ReaderWriterLock();
    private List<AICommand> aic = new List<AICommand>();

    /// <summary>
    /// Negative numbers, such as the -1 that RemoveUnit assigns, return null without a lookup.
    /// Unknown numbers also return null.
    /// </summary>
    public AIPlanet TryGetAIPlanet(int PlanetNumber)
    {
        if (PlanetNumber < 0)
            return null;
        AIPlanet Result;
        if (globalPlanetsInternal.TryGetValue(PlanetNumber, out Result))
            return Result;
        return null;
    }

    /// <summary>
    /// Returns null for negative or unknown object numbers.
    /// </summary>
    public AIUnit TryGetAIUnit(int FgObjectNumber)
    {
        if (FgObjectNumber < 0)
            return null;
        AIUnit Result;
        if (globalUnitsInternal.TryGetValue(FgObjectNumber, out Result))
            return Result;
        return null;
    }

    MersenneTwister air;
    /// <summary>
    /// Created on first use from Configuration.RandomSeedBase, so the same seed and the same call
    /// order repeat the same sequence.
    /// </summary>
    public MersenneTwister AIRandom
    {
        get
        {
            if (air == null)
                air = new MersenneTwister(Configuration.RandomSeedBase);
            return air;
        }
    }

    /// <summary>
    /// Works in hundredths: D1 2.5 and D2 3.0 give Next(250, 301). The +1 makes 3.00 reachable when
    /// Next excludes its upper bound, as System.Random.Next does.
    /// </summary>
    public double GetRandomBetween(double D1, double D2)
    {
        int iD1 = (int)Math.Round(D1 * 100);
        int iD2 = (int)Math.Round(D2 * 100) + 1;
        double res = AIRandom.Next(iD1, iD2);
        return (res / 100);
    }

    /// <summary>
    /// Takes aicLock as writer or reader and returns the guarded list itself. The caller must use
    /// it only until ReleaseAICommands is called with the same IsForWrite. ReaderWriterLock throws
    /// ApplicationException when the timeout expires.
    /// </summary>
    public List<AICommand> AcquireAICommands(bool IsForWrite, int MillisecondsTimeout)
    {
        if (IsForWrite)
            this.aicLock.AcquireWriterLock(MillisecondsTimeout);
        else
            this.aicLock.AcquireReaderLock(MillisecondsTimeout);
        return aic;
    }

    public void ReleaseAICommands(bool IsForWrite)
    {
        if (IsForWrite)
            this.aicLock.ReleaseWriterLock();
        else
            this.aicLock.ReleaseReaderLock();
    }

    private ReaderWriterLock aiuLock = new ReaderWriterLock();
    private List<AIUnit.AIUnitUpdate> aiu = new List<AIUnit.AIUnitUpdate>();

    /// <summary>
    /// Same contract as AcquireAICommands, for aiu and aiuLock.
    /// </summary>
    public List<AIUnit.AIUnitUpdate> AcquireAIUnitUpdates(bool IsForWrite, int MillisecondsTimeout)
    {
        if (IsForWrite)
            aiuLock.AcquireWriterLock(MillisecondsTimeout);
        else
            aiuLock.AcquireReaderLock(MillisecondsTimeout);
        return aiu;
    }

    public void ReleaseAIUnitUpdates(bool IsForWrite)
    {
        if (IsForWrite)
            aiuLock.ReleaseWriterLock();
        else
            aiuLock.ReleaseReaderLock();
    }

    /// <summary>
    /// Whether or not the AI thread is still running
    /// </summary>
    public bool IsAIRunning
    {
        get
        {
            bool Result = isAIRunning;
            return Result;
        }
        // Setting false aborts the thread and ignores any error from that. It then replaces both
        // locks with new ones, so a lock held by the aborted thread cannot block, empties both
        // lists and both queues, and clears the loop, players included.
        set
        {
            isAIRunning = value;
            if (isAIRunning == false && this.aiThread != null)
            {
                try
                {
                    this.aiThread.Abort();
                }
                catch
                {
                }
                this.aiThread = null;

                this.aicLock = new ReaderWriterLock();
                this.AcquireAICommands(true, 10000).Clear();
                this.ReleaseAICommands(true);
                this.QueuedCommands.Clear();
                this.aiuLock = new ReaderWriterLock();
                this.AcquireAIUnitUpdates(true, 10000).Clear();
                this.ReleaseAIUnitUpdates(true);
                this.QueuedUnitUpdates.Clear();

                this.ClearAILoop(true, true);
            }
        }
    }

    /// <summary>
    /// Aborts the thread directly, without the cleanup the IsAIRunning setter performs.
    /// </summary>
    public void PerformEditorOnApplicationQuitDuties()
    {
        if (aiThread != null)
            aiThread.Abort();
    }

    public bool LastSentCommandsInsteadOfUnits;

    /// <summary>
    /// ClearAILoop resets these to 1 and 2, and AITurn only raises LastAICommand.
    /// </summary>
    public int LastAICommand = 1;
    public int NextAICommand = 2;

    public Dictionary<TechType, Tech> TechPrototypes = new Dictionary<TechType, Tech>();
    /// <summary>
    /// The map and the list hold the same planets; the Planet command adds to both.
    /// </summary>
    public Dictionary<int, AIPlanet> globalPlanetsInternal = new Dictionary<int, AIPlanet>();
    public List<AIPlanet> globalPlanetsList = new List<AIPlanet>();
    public readonly Dictionary<int, bool> globalUnitsRemoved = new Dictionary<int, bool>();// marks the FgObjectNumbers of removed units
    /// <summary>
    /// Kept in step with globalUnitsList; RemoveUnit takes a unit out of both.
    /// </summary>
    public readonly Dictionary<int, AIUnit> globalUnitsInternal = new Dictionary<int, AIUnit>();// used to map FgObjectNumbers to AIUnits
    public readonly List<AIUnit> globalUnitsList = new List<AIUnit>();
    private bool veryFirstRunAILoop = true;
    /// <summary>
    /// Ten slots, filled by EnsureAIRunning and nulled by ClearAILoop. AddPlot only uses slots 8
    /// and 9.
    /// </summary>
    public AIPlayer[] players = new AIPlayer[10];

    /// <summary>
    /// Shared by both send methods, each of which resets it on entry.
    /// </summary>
    private Stopwatch aiCommandOrUnitUpdateSendingTimer = new Stopwatch();

    /// <summary>
    /// Game-thread half of the hand-off. When not hosting, while exporting the unit chart, or in
    /// tutorial level 0, it discards the queue. Otherwise it tries aicLock with a 1 ms timeout; on
    /// failure the exception is swallowed and the queue waits for the next call.
    /// </summary>
    public void SendAllQueuedAICommands(bool ForceSendAll)
    {
        if (!Game.Instance.IsGameHost || Game.Instance.IsExportingUnitRelativeChart ||
            (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0))
        {
            if (QueuedCommands.Count > 0)
                QueuedCommands.Clear();
            return;
        }
        aiCommandOrUnitUpdateSendingTimer.Reset();
        aiCommandOrUnitUpdateSendingTimer.Start();
        List<AICommand> list = null;
        try
        {
            list = AcquireAICommands(true, 1);
        }
        catch
        { }
        if (list != null)
        {
            this.AIThreadQueuedCommandCount = list.Count;
            // Once the AI thread has 30000 or more unread commands, nothing more is moved unless
            // ForceSendAll is set.
            if (this.AIThreadQueuedCommandCount < 30000 || ForceSendAll)
            {
                int removedCount = 0;
                while (this.QueuedCommands.Count > 0)
                {
                    list.Add(this.QueuedCommands.Dequeue());
                    removedCount++;
                    if (!ForceSendAll)
                    {
                        // Time budget: after 2 ms it stops if fewer than 500 remain queued or more
                        // than 2000 have moved in this call, and after 5 ms it stops regardless.
                        // With 3000 queued, reaching 2100 moves at 3 ms stops it. ForceSendAll
                        // moves everything.
                        if (aiCommandOrUnitUpdateSendingTimer.ElapsedMilliseconds > 2 && (this.QueuedCommands.Count < 500 || removedCount > 2000))
                            break;
                        if (aiCommandOrUnitUpdateSendingTimer.ElapsedMilliseconds > 5)
                            break;
                    }
                }
            }
            ReleaseAICommands(true);
            aiCommandOrUnitUpdateSendingTimer.Stop();
        }
    }

    /// <summary>
    /// Counterpart of SendAllQueuedAICommands for unit updates, with looser budgets of 5 ms and 8
    /// ms.
    /// </summary>
    public void SendAllQueuedAIUnitUpdates(bool ForceSendAll)
    {
        if (!Game.Instance.IsGameHost || Game.Instance.IsExportingUnitRelativeChart ||
            (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0))
        {
            if (this.QueuedUnitUpdates.Count > 0)
                this.QueuedUnitUpdates.Clear();
            return;
        }
        aiCommandOrUnitUpdateSendingTimer.Reset();
        aiCommandOrUnitUpdateSendingTimer.Start();
        List<AIUnit.AIUnitUpdate> list = null;
        try
        {
            list = AcquireAIUnitUpdates(true, 1);
        }
        catch
        { }
        if (list != null)
        {
            this.AIThreadQueuedUnitUpdateCount = list.Count;
            if (this.AIThreadQueuedUnitUpdateCount < 30000 || ForceSendAll)
            {
                int removedCount = 0;
                while (this.QueuedUnitUpdates.Count > 0)
                {
                    list.Add(this.QueuedUnitUpdates.Dequeue());
                    removedCount++;
                    if (!ForceSendAll)
                    {
                        if (aiCommandOrUnitUpdateSendingTimer.ElapsedMilliseconds > 5 &&
                            (this.QueuedUnitUpdates.Count < 500 || removedCount > 2000))
                            break;
                        if (aiCommandOrUnitUpdateSendingTimer.ElapsedMilliseconds > 8)
                            break;
                    }
                }
            }
            ReleaseAIUnitUpdates(true);
            aiCommandOrUnitUpdateSendingTimer.Stop();
        }
    }

    /// <summary>
    /// Filled through RequestCommand and drained by RunAILoop in batches of up to MAX_AI_COMMANDS.
    /// </summary>
    public List<GameCommand> RequestedCommands = new List<GameCommand>();
    /// <summary>
    /// Staging queues with no lock, filled by QueueAICommand and QueueAIUnitUpdate and moved into
    /// aic and aiu by the send methods.
    /// </summary>
    public Queue<AICommand> QueuedCommands = new Queue<AICommand>();
    public Queue<AIUnit.AIUnitUpdate> QueuedUnitUpdates = new Queue<AIUnit.AIUnitUpdate>();

    public void RequestCommand(GameCommand Command)
    {
        RequestedCommands.Add(Command);
    }

    public void RequestFullAISync()
    {
        // Empties aic under its writer lock, then posts DoFullAISync to the game thread through
        // InvokeGeneral.
        this.AcquireAICommands(true, 10000).Clear();
        this.ReleaseAICommands(true);
        Game.Instance.InvokeGeneral(GeneralParameterlessQueueItem.Create(Game.Instance.DoFullAISync));
    }

    public void QueueAICommand(AICommand Command)
    {
        // Drops the command under the same conditions that make SendAllQueuedAICommands clear its
        // queue.
        if (!Game.Instance.IsGameHost || Game.Instance.IsExportingUnitRelativeChart ||
            (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0))
            return;//forget collecting it when the AI isn't enabled, we would just have to clear it later
        QueuedCommands.Enqueue(Command);
    }

    public void QueueAIUnitUpdate(AIUnit.AIUnitUpdate UnitUpdate)
    {
        if (!Game.Instance.IsGameHost || Game.Instance.IsExportingUnitRelativeChart ||
            (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == 0))
            return;//forget collecting it when the AI isn't enabled, we would just have to clear it later
        QueuedUnitUpdates.Enqueue(UnitUpdate);
    }

    public void SetDebugText(string Text)
    {
        Game.Instance.DebugText = DateTime.Now + " (AI):" + Text;
    }
    #endregion

    public static bool LOG_AI_COMMANDS = false;//for exporting tests and debugging

    /// <summary>
    /// The largest batch of GameCommands that RunAILoop hands to the game in one request.
    /// </summary>
    public static int MAX_AI_COMMANDS = 200;

    /// <summary>
    /// Created when the type is initialised. Both threads reach the AI state through this one
    /// instance.
    /// </summary>
    public static AILoop Instance = new AILoop();
}
