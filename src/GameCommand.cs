using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// One order that changes the shared game state: a type tag plus its values, in the slot layout of
/// that type. Orders are never applied where they are made. They go to the host, come back to every
/// machine inside the next turn, and run there through Execute, so every machine applies the same
/// orders in the same order.
/// </summary>
public class GameCommand
{
    private static GameCommandAllocationPool pool = new GameCommandAllocationPool();

    public GameCommandType Type;
    public object[] Data;
    /// <summary>
    /// Above zero for orders made by the AI: the number the AI stamps on the units it ordered, so
    /// that it can tell which of its orders the game has already carried out. Zero for players.
    /// </summary>
    public int AICommand;

    public static GameCommand Create(GameCommandType Type)
    {
        return Create(Type, false);
    }

    public static GameCommand Create(GameCommandType Type, bool IsFromAI)
    {
        GameCommand result = pool.GetNextFreeItem();
        result.Type = Type;
        result.Data = null;
        result.AICommand = 0;
        if (IsFromAI)
        {
            result.AICommand = AILoop.Instance.NextAICommand;
            // The number wraps before it can overflow. 2 is the first number, as after a reset.
            if (AILoop.Instance.NextAICommand >= 2000000000)
                AILoop.Instance.NextAICommand = 2;
            else
                AILoop.Instance.NextAICommand++;
        }
        return result;
    }

    public void Fill(params object[] FillData)
    {
        this.Data = FillData;
    }

    public int GetInt(int Index)
    {
        if (this.Data.Length <= Index)
            throw new Exception("Index " + Index + " too large for " + this.Type + "(" + this.Data.Length + ")");
        return Convert.ToInt32(this.Data[Index].ToString());
    }

    public bool GetBool(int Index)
    {
        string value = this.Data[Index].ToString();
        // Flags travel either as True/False or as 1/0.
        if (value == "1") return true;
        if (value == "0") return false;
        return Convert.ToBoolean(value);
    }

    public string GetString(int Index)
    {
        return this.Data[Index].ToString();
    }

    /// <summary>
    /// True when Command makes this one pointless, so the queued one can take its values instead
    /// of both being sent. That holds only for orders that set a state on the same subject: the
    /// same type and the same first value (the units, unit or player it is about). Orders that add
    /// up, create something or name a new object number are never redundant.
    /// </summary>
    public bool IsRedundantCommand(GameCommand Command)
    {
        if (Command == null || Command.Type != this.Type)
            return false;
        if (this.Data == null || Command.Data == null || this.Data.Length == 0 || Command.Data.Length == 0)
            return false;
        switch (this.Type)
        {
            case GameCommandType.SetMoveDestination:
            case GameCommandType.SetAttackTarget:
            case GameCommandType.SetWormholePath:
            case GameCommandType.SetFormation:
            case GameCommandType.SetGatherPoint:
            case GameCommandType.SetBuyQueueLooping:
            case GameCommandType.SetBuyQueueEnabled:
            case GameCommandType.SetTransportTarget:
            case GameCommandType.SetAssistTarget:
            case GameCommandType.SetPlanetNotes:
            case GameCommandType.SetPlanetName:
            case GameCommandType.SyncPlayerLocalData:
            case GameCommandType.SyncPlayerGlobalSettings:
            case GameCommandType.ChangePerformanceProfile:
                break;
            case GameCommandType.SetPlanetPriority:
                // The subject is the planet, which is the third value.
                if (this.Data.Length < 3 || Command.Data.Length < 3)
                    return false;
                return this.GetString(0) == Command.GetString(0) && this.GetString(2) == Command.GetString(2);
            case GameCommandType.SyncPlayerPlanetSettings:
            case GameCommandType.UpdateAlternateGalaxyLayout:
                // The subject is the player or layout plus the planet.
                if (this.Data.Length < 2 || Command.Data.Length < 2)
                    return false;
                return this.GetString(0) == Command.GetString(0) && this.GetString(1) == Command.GetString(1);
            default:
                return false;
        }
        // A queued order (queue flag set) adds to what is there, so it replaces nothing.
        if (IsQueuedOrder(this) || IsQueuedOrder(Command))
            return false;
        return this.GetString(0) == Command.GetString(0);
    }

    private static bool IsQueuedOrder(GameCommand Command)
    {
        switch (Command.Type)
        {
            case GameCommandType.SetMoveDestination:
            case GameCommandType.SetFormation:
                return Command.Data.Length > 4 && Command.GetInt(4) == 1;
            case GameCommandType.SetAttackTarget:
            case GameCommandType.SetWormholePath:
            case GameCommandType.SetTransportTarget:
            case GameCommandType.SetAssistTarget:
                return Command.Data.Length > 3 && Command.GetInt(3) == 1;
        }
        return false;
    }

    #region State strings
    /// <summary>
    /// The form is type, AI command number and then each value, separated by tabs, on one line.
    /// A value is written with backslash escapes for backslash, tab, newline, carriage return and
    /// '|', because commands are sent one per line inside '|'-separated messages.
    /// </summary>
    public string CreateStateString()
    {
        ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
        this.WriteStateString(buffer);
        return buffer.ToString();
    }

    public void WriteStateString(ZenmevelCharacterBuffer Buffer)
    {
        Buffer.Add((int)this.Type);
        Buffer.Add('\t');
        Buffer.Add(this.AICommand);
        if (this.Data == null)
            return;
        for (int i = 0; i < this.Data.Length; i++)
        {
            Buffer.Add('\t');
            string value = this.Data[i] == null ? string.Empty : this.Data[i].ToString();
            for (int j = 0; j < value.Length; j++)
            {
                char c = value[j];
                switch (c)
                {
                    case '\\': Buffer.Add('\\'); Buffer.Add('\\'); break;
                    case '\t': Buffer.Add('\\'); Buffer.Add('t'); break;
                    case '\n': Buffer.Add('\\'); Buffer.Add('n'); break;
                    case '\r': Buffer.Add('\\'); Buffer.Add('r'); break;
                    case '|': Buffer.Add('\\'); Buffer.Add('p'); break;
                    default: Buffer.Add(c); break;
                }
            }
        }
    }

    /// <summary>
    /// Reads what WriteStateString wrote. An empty or unreadable line gives a command with no data,
    /// which the callers skip.
    /// </summary>
    public static GameCommand CreateFromStateString(string StateString)
    {
        GameCommand result = Create(GameCommandType.None, false);
        if (string.IsNullOrEmpty(StateString))
            return result;
        string[] parts = StateString.Split('\t');
        if (parts.Length < 2)
            return result;
        int type;
        int aiCommand;
        if (!int.TryParse(parts[0], out type) || !int.TryParse(parts[1], out aiCommand))
            return result;
        result.Type = (GameCommandType)type;
        result.AICommand = aiCommand;
        object[] data = new object[parts.Length - 2];
        for (int i = 2; i < parts.Length; i++)
            data[i - 2] = Unescape(parts[i]);
        result.Data = data;
        return result;
    }

    private static string Unescape(string Value)
    {
        if (Value.IndexOf('\\') < 0)
            return Value;
        StringBuilder builder = new StringBuilder(Value.Length);
        for (int i = 0; i < Value.Length; i++)
        {
            char c = Value[i];
            if (c != '\\' || i + 1 >= Value.Length)
            {
                builder.Append(c);
                continue;
            }
            i++;
            switch (Value[i])
            {
                case 't': builder.Append('\t'); break;
                case 'n': builder.Append('\n'); break;
                case 'r': builder.Append('\r'); break;
                case 'p': builder.Append('|'); break;
                default: builder.Append(Value[i]); break;
            }
        }
        return builder.ToString();
    }
    #endregion

    #region Execute
    /// <summary>
    /// Applies this order to the game. Runs on every machine, in turn order, so it draws only from
    /// GameRandom and changes only shared state.
    /// </summary>
    public void Execute()
    {
        if (this.Data == null)
            return;
        bool isFromAI = this.AICommand > 0;
        bool isFromUser = !isFromAI;
        switch (this.Type)
        {
            case GameCommandType.SetMoveDestination:
                this.ExecuteMove(isFromUser, isFromAI, false);
                break;
            case GameCommandType.SetFormation:
                this.ExecuteMove(isFromUser, isFromAI, true);
                break;
            case GameCommandType.ArcMove:
                this.ExecuteMove(isFromUser, isFromAI, true);
                break;
            case GameCommandType.SetAttackTarget:
                this.ExecuteAttack(isFromUser, isFromAI);
                break;
            case GameCommandType.OrderCoordinatedUnitsToAttackTarget:
                this.ExecuteCoordinatedAttack();
                break;
            case GameCommandType.SetAssistTarget:
                this.ExecuteTargetOrder(UnitCommandType.Assist, isFromUser, isFromAI);
                break;
            case GameCommandType.SetTransportTarget:
                this.ExecuteTargetOrder(UnitCommandType.GetInTransport, isFromUser, isFromAI);
                break;
            case GameCommandType.SetWormholePath:
                this.ExecuteWormholePath(isFromUser, isFromAI);
                break;
            case GameCommandType.StopUnit:
                foreach (ForegroundObject unit in GetUnits(this.GetString(0)))
                    unit.ClearCommands(true, isFromUser, isFromAI);
                break;
            case GameCommandType.SetGatherPoint:
                {
                    ForegroundObject unit = Game.Instance.TryGetFgObject(this.GetInt(0));
                    if (unit != null)
                        unit.GatherPoint = ZenmevelPoint.Create(this.GetInt(1), this.GetInt(2));
                }
                break;
            case GameCommandType.SetWaitPoint:
                this.ExecuteSetWaitPoint();
                break;
            case GameCommandType.ClearWaitPoint:
                foreach (ForegroundObject unit in GetUnits(this.GetString(0)))
                    unit.WaitPoint = ZenmevelPoint.Create(0, 0);
                break;
            case GameCommandType.SetAutoExplore:
                foreach (ForegroundObject unit in GetUnits(this.GetString(0)))
                {
                    unit.ClearCommands(true, isFromUser, isFromAI);
                    unit.IsAutoExploring = true;
                }
                break;
            case GameCommandType.SetControlGroup:
                this.ExecuteSetControlGroup();
                break;
            case GameCommandType.UnsetControlGroup:
                {
                    int group = this.GetInt(0);
                    foreach (ForegroundObject unit in GetUnits(this.GetString(1)))
                    {
                        if (unit.ControlGroup != null)
                            unit.ControlGroup[group] = false;
                    }
                }
                break;
            case GameCommandType.SetBuyQueueLooping:
                {
                    ForegroundObject unit = Game.Instance.TryGetFgObject(this.GetInt(0));
                    if (unit != null)
                        unit.IsBuyQueueLooping = this.GetInt(1) == 1;
                }
                break;
            case GameCommandType.SetBuyQueueEnabled:
                {
                    ForegroundObject unit = Game.Instance.TryGetFgObject(this.GetInt(0));
                    if (unit != null)
                        unit.IsBuyQueueEnabled = this.GetInt(1) == 1;
                }
                break;
            case GameCommandType.ClearBuyQueue:
                this.ExecuteClearBuyQueue();
                break;
            case GameCommandType.AdjustBuyQueue:
                this.ExecuteAdjustBuyQueue();
                break;
            case GameCommandType.ScrapUnits:
                this.ExecuteScrap();
                break;
            case GameCommandType.UnloadTransport:
                this.ExecuteUnload();
                break;
            case GameCommandType.CancelUnload:
                foreach (ForegroundObject unit in GetUnits(this.GetString(0)))
                {
                    if (unit.TransportUnloadQueue != null)
                        unit.TransportUnloadQueue.Clear();
                }
                break;
            case GameCommandType.ResearchTech:
                {
                    int playerNumber = this.GetInt(1);
                    if (playerNumber >= 0 && playerNumber < Game.Instance.players.Length)
                        Game.Instance.players[playerNumber].ResearchTech((TechType)this.GetInt(0), false);
                }
                break;
            case GameCommandType.GiveResources:
                this.ExecuteGiveResources();
                break;
            case GameCommandType.GiveUnits:
                this.ExecuteGiveUnits();
                break;
            case GameCommandType.PlaceNewShip:
                this.ExecutePlaceNewShip();
                break;
            case GameCommandType.BuyUnits:
                this.ExecuteBuyUnits();
                break;
            case GameCommandType.AllocateFgObjectNumber:
                {
                    ForegroundObject unit = Game.Instance.TryGetFgObject(this.GetInt(1));
                    if (unit != null)
                        unit.NextBuildFGObjectNumber = this.GetInt(0);
                }
                break;
            case GameCommandType.AIBuyShip:
                this.ExecuteAIBuyShip();
                break;
            case GameCommandType.AICreateBarracks:
                this.ExecuteCreateBarracks();
                break;
            case GameCommandType.AIReplaceModule:
                this.ExecuteReplaceModule();
                break;
            case GameCommandType.RebuildShip:
                this.ExecuteRebuild();
                break;
            case GameCommandType.ReclaimUnits:
                this.ExecuteReclaim();
                break;
            case GameCommandType.MetamorphoseUnit:
                this.ExecuteMetamorphose();
                break;
            case GameCommandType.ReplicateUnit:
                this.ExecuteReplicate();
                break;
            case GameCommandType.AutoCreateUnitInside:
                this.ExecuteAutoCreateInside();
                break;
            case GameCommandType.AutoCreateUnitOutside:
                this.ExecuteAutoCreateOutside();
                break;
            case GameCommandType.AutoCreateDroneForHybridHive:
                this.ExecuteCreateDrone();
                break;
            case GameCommandType.AddInboundWave:
                {
                    InboundWave wave = InboundWave.ReadCommaString(this.GetString(0));
                    if (wave != null)
                        Game.Instance.InboundWaves.Add(wave);
                }
                break;
            case GameCommandType.CreateFlare:
                this.ExecuteCreateFlare();
                break;
            case GameCommandType.SetPlanetPriority:
                this.ExecuteSetPlanetPriority();
                break;
            case GameCommandType.SetPlanetNotes:
                {
                    Planet planet = GetPlanet(this.GetInt(0));
                    if (planet != null)
                        planet.Notes = Compressor.DecompressStringGZip(this.GetString(1), false);
                }
                break;
            case GameCommandType.SetPlanetName:
                {
                    Planet planet = GetPlanet(this.GetInt(0));
                    if (planet != null)
                        planet.Name = Compressor.DecompressStringGZip(this.GetString(1), false);
                }
                break;
            case GameCommandType.UpdateAlternateGalaxyLayout:
                {
                    Planet planet = GetPlanet(this.GetInt(1));
                    if (planet != null)
                    {
                        // The point was sent multiplied by the galaxy scale; it is scaled back here.
                        int x = ((FInt)this.GetInt(2) / Game.Instance.WidthScaleFGalaxy).IntValue;
                        int y = ((FInt)this.GetInt(3) / Game.Instance.HeightScaleFGalaxy).IntValue;
                        planet.DisplayOnly_MoveAlternateLayoutPositionTo(this.GetInt(0), ZenmevelPoint.Create(x, y), false);
                    }
                }
                break;
            case GameCommandType.SetAICapturablePopulation:
                {
                    // Values: player, unit type, flag. The host marks each capturable type once it
                    // has placed it for an AI player, so it is not placed again.
                    Player player = GetPlayer(this.GetInt(0));
                    if (player != null)
                        player.AIUnitCapturablePopulation[(ForegroundObjectType)this.GetInt(1)] = this.GetBool(2);
                }
                break;
            case GameCommandType.DoAutosave:
                Game.Instance.DoSaveGame(Configuration.GetLocalApplicationDataFolder() + "/Save/Autosave.sav", false);
                break;
            case GameCommandType.ExecuteCheat:
                Cheats.RunCheat(this.GetString(2), this.GetInt(0), GetPlanet(this.GetInt(1)));
                break;
            case GameCommandType.PlayAIVoiceCommandServer:
                VoiceCommands.ExecuteAIVoiceCommand((AIVoiceCommand)this.GetInt(0));
                break;
            case GameCommandType.PlayAIVoiceCommandClient:
                Game.Instance.PlaySound(this.GetString(0), SoundType.Voice);
                break;
            case GameCommandType.AppendAISubroutineMission:
            case GameCommandType.PrependAISubroutineMission:
                {
                    ForegroundObject unit = Game.Instance.TryGetFgObject(this.GetInt(0));
                    if (unit != null)
                    {
                        if (unit.SubroutineMissions == null)
                            unit.SubroutineMissions = new List<AISubroutineMissionDescription>();
                        AISubroutineMissionDescription mission = new AISubroutineMissionDescription(this.GetString(1));
                        if (this.Type == GameCommandType.PrependAISubroutineMission)
                            unit.SubroutineMissions.Insert(0, mission);
                        else
                            unit.SubroutineMissions.Add(mission);
                        unit.IsAIRefreshNeeded = true;
                    }
                }
                break;
            case GameCommandType.RemoveFirstAISubroutineMission:
                {
                    ForegroundObject unit = Game.Instance.TryGetFgObject(this.GetInt(0));
                    if (unit != null && unit.SubroutineMissions != null && unit.SubroutineMissions.Count > 0)
                    {
                        unit.SubroutineMissions.RemoveAt(0);
                        unit.IsAIRefreshNeeded = true;
                    }
                }
                break;
            case GameCommandType.ClearAISubroutineMissions:
                {
                    ForegroundObject unit = Game.Instance.TryGetFgObject(this.GetInt(0));
                    if (unit != null && unit.SubroutineMissions != null)
                    {
                        unit.SubroutineMissions.Clear();
                        unit.IsAIRefreshNeeded = true;
                    }
                }
                break;
            case GameCommandType.SyncPlayerLocalData:
                {
                    Player player = GetPlayer(this.GetInt(0));
                    if (player != null)
                        player.SyncedLocalData = PlayerSyncedLocalData.DeserializeFromString(this.GetString(1));
                }
                break;
            case GameCommandType.SyncPlayerGlobalSettings:
                {
                    Player player = GetPlayer(this.GetInt(0));
                    if (player != null)
                        player.GalaxySettings = PlayerGalaxySettings.DeserializeFromString(this.GetString(1));
                }
                break;
            case GameCommandType.SyncPlayerPlanetSettings:
                {
                    Player player = GetPlayer(this.GetInt(0));
                    if (player != null)
                        player.PerPlanetSettings[this.GetInt(1)] = PlayerPlanetSettings.DeserializeFromString(this.GetString(2));
                }
                break;
            case GameCommandType.ChangePerformanceProfile:
                {
                    PerformanceMode mode = (PerformanceMode)this.GetInt(0);
                    if (PerformanceModeData.Dictionary.ContainsKey(mode))
                        Game.Instance.Options.Performance = PerformanceModeData.Dictionary[mode];
                }
                break;
        }
    }

    private static List<ForegroundObject> GetUnits(string NumberList)
    {
        List<ForegroundObject> result = new List<ForegroundObject>();
        if (string.IsNullOrEmpty(NumberList))
            return result;
        foreach (string part in NumberList.Split(','))
        {
            int number;
            if (!int.TryParse(part, out number) || number < 0)
                continue;
            ForegroundObject unit = Game.Instance.TryGetFgObject(number);
            if (unit != null && !unit.ToBeRemoved && unit.Health > 0)
                result.Add(unit);
        }
        return result;
    }

    private static List<int> GetNumbers(string NumberList)
    {
        List<int> result = new List<int>();
        if (string.IsNullOrEmpty(NumberList))
            return result;
        foreach (string part in NumberList.Split(','))
        {
            int number;
            if (int.TryParse(part, out number))
                result.Add(number);
        }
        return result;
    }

    private static Planet GetPlanet(int PlanetNumber)
    {
        if (PlanetNumber < 0 || PlanetNumber >= Game.Instance.planets.Count)
            return null;
        return Game.Instance.planets[PlanetNumber];
    }

    private static Player GetPlayer(int PlayerNumber)
    {
        if (PlayerNumber < 0 || PlayerNumber >= Game.Instance.players.Length)
            return null;
        return Game.Instance.players[PlayerNumber];
    }

    /// <summary>
    /// Values: units, x, y, move mode (0 fire while moving, 1 attack, 2 free-roaming defender),
    /// queue flag, group speed (-1 when not grouped); the formation form adds the formation. An
    /// AI order is unit, x, y, 0, 0, speed. Formation moves give each unit its own spot on rings
    /// around the point, so the group arrives spread out instead of stacked.
    /// </summary>
    private void ExecuteMove(bool IsFromUser, bool IsFromAI, bool IsFormation)
    {
        List<ForegroundObject> units = GetUnits(this.GetString(0));
        int x = this.GetInt(1);
        int y = this.GetInt(2);
        int moveMode = this.Data.Length > 3 ? this.GetInt(3) : 0;
        bool isQueued = this.Data.Length > 4 && this.GetInt(4) == 1;
        int speed = this.Data.Length > 5 ? this.GetInt(5) : 0;
        for (int i = 0; i < units.Count; i++)
        {
            ForegroundObject unit = units[i];
            int unitX = x;
            int unitY = y;
            if (IsFormation && units.Count > 1 && i < Game.Instance.CircularShipPostionOffsets.Length)
            {
                unitX += Game.Instance.CircularShipPostionOffsets[i].X;
                unitY += Game.Instance.CircularShipPostionOffsets[i].Y;
            }
            if (!isQueued)
                unit.ClearCommands(true, IsFromUser, IsFromAI);
            unit.IsAutoExploring = false;
            UnitCommand order = UnitCommand.Create(UnitCommandType.Move);
            order.Fill(unitX, unitY, moveMode, speed);
            unit.AddCommand(order, IsFromUser, IsFromAI);
        }
    }

    /// <summary>
    /// Values: units, targets, move mode, queue flag, group speed, clear-guard flag and, from the
    /// player, a flag asking for the nearest target first. The AI sends -67 as the move mode when
    /// it must not take over units that already have orders.
    /// </summary>
    private void ExecuteAttack(bool IsFromUser, bool IsFromAI)
    {
        List<ForegroundObject> units = GetUnits(this.GetString(0));
        List<ForegroundObject> targets = GetUnits(this.GetString(1));
        int moveMode = this.GetInt(2);
        bool mayOverride = moveMode != -67;
        if (!mayOverride)
            moveMode = 0;
        bool isQueued = this.GetInt(3) == 1;
        int speed = this.Data.Length > 4 ? this.GetInt(4) : 0;
        bool clearGuard = this.Data.Length > 5 && this.GetInt(5) == 1;
        bool sortByDistance = this.Data.Length > 6 && this.GetInt(6) == 1;
        if (targets.Count == 0)
            return;
        foreach (ForegroundObject unit in units)
        {
            if (!mayOverride && unit.CurrentCommands != null && unit.CurrentCommands.Count > 0)
                continue;
            if (clearGuard)
                unit.SetGuardingObject(null, true);
            if (!isQueued)
                unit.ClearCommands(true, IsFromUser, IsFromAI);
            unit.IsAutoExploring = false;
            List<ForegroundObject> ordered = targets;
            if (sortByDistance && targets.Count > 1)
            {
                ordered = new List<ForegroundObject>(targets);
                ZenmevelPoint from = unit.LocationCenter;
                ordered.Sort(delegate(ForegroundObject a, ForegroundObject b)
                {
                    return Mat.ApproxDistanceBetweenPointsFast(a.LocationCenter, from, -1).CompareTo(Mat.ApproxDistanceBetweenPointsFast(b.LocationCenter, from, -1));
                });
            }
            foreach (ForegroundObject target in ordered)
            {
                UnitCommand order = UnitCommand.Create(UnitCommandType.Attack);
                order.Fill(target.FGObjectNumber, moveMode, speed, 0);
                unit.AddCommand(order, IsFromUser, IsFromAI);
            }
        }
    }

    /// <summary>
    /// Values: units, target, flag. Each unit sets the target directly, without a queued order, so
    /// it keeps its AI coordination.
    /// </summary>
    private void ExecuteCoordinatedAttack()
    {
        ForegroundObject target = Game.Instance.TryGetFgObject(this.GetInt(1));
        if (target == null || target.ToBeRemoved || target.Health <= 0)
            return;
        foreach (ForegroundObject unit in GetUnits(this.GetString(0)))
        {
            if (unit.CurrentPlanet != target.CurrentPlanet)
                continue;
            unit.SetObjectToKill(target, true, "coord", false);
        }
    }

    /// <summary>
    /// Values: units, target, move mode, queue flag, group speed.
    /// </summary>
    private void ExecuteTargetOrder(UnitCommandType OrderType, bool IsFromUser, bool IsFromAI)
    {
        ForegroundObject target = Game.Instance.TryGetFgObject(this.GetInt(1));
        if (target == null)
            return;
        int moveMode = this.Data.Length > 2 ? this.GetInt(2) : 0;
        bool isQueued = this.Data.Length > 3 && this.GetInt(3) == 1;
        int speed = this.Data.Length > 4 ? this.GetInt(4) : 0;
        foreach (ForegroundObject unit in GetUnits(this.GetString(0)))
        {
            if (unit == target)
                continue;
            if (!isQueued)
                unit.ClearCommands(true, IsFromUser, IsFromAI);
            UnitCommand order = UnitCommand.Create(OrderType);
            order.Fill(target.FGObjectNumber, moveMode, speed);
            unit.AddCommand(order, IsFromUser, IsFromAI);
        }
    }

    /// <summary>
    /// Values: units, path, move mode, queue flag, group speed. The path is either "A" and a planet
    /// number, for the shortest route from where each unit is, or planet numbers joined with ':'.
    /// </summary>
    private void ExecuteWormholePath(bool IsFromUser, bool IsFromAI)
    {
        string path = this.GetString(1);
        int moveMode = this.GetInt(2);
        bool mayOverride = moveMode != -67;
        if (!mayOverride)
            moveMode = 0;
        bool isQueued = this.Data.Length > 3 && this.GetInt(3) == 1;
        int speed = this.Data.Length > 4 ? this.GetInt(4) : 0;
        foreach (ForegroundObject unit in GetUnits(this.GetString(0)))
        {
            if (unit.CurrentPlanet == null)
                continue;
            if (!mayOverride && unit.CurrentCommands != null && unit.CurrentCommands.Count > 0)
                continue;
            List<Planet> planets = new List<Planet>();
            if (path.StartsWith("A"))
            {
                Planet destination = GetPlanet(Convert.ToInt32(path.Substring(1)));
                if (destination == null || destination == unit.CurrentPlanet)
                    continue;
                List<Planet> route = Game.Instance.FindShortestPathBetweenPlanetsSim(unit.CurrentPlanet, destination, unit.PlayerNumber, false, false, false);
                if (route != null)
                    planets.AddRange(route);
            }
            else
            {
                foreach (string part in path.Split(':'))
                {
                    Planet step = GetPlanet(Convert.ToInt32(part));
                    if (step != null)
                        planets.Add(step);
                }
            }
            // A path may begin with the planet the unit is on; that step needs no jump.
            if (planets.Count > 0 && planets[0] == unit.CurrentPlanet)
                planets.RemoveAt(0);
            if (planets.Count == 0)
                continue;
            if (!isQueued)
                unit.ClearCommands(true, IsFromUser, IsFromAI);
            unit.IsAutoExploring = false;
            foreach (Planet step in planets)
            {
                UnitCommand order = UnitCommand.Create(UnitCommandType.Wormhole);
                order.Fill(step.PlanetNumber, moveMode, speed);
                unit.AddCommand(order, IsFromUser, IsFromAI);
            }
        }
    }

    /// <summary>
    /// Values: unit, flag, x, y. Flag 1 puts the wait point just before the wormhole the unit is
    /// heading for; flag 0 uses the point given.
    /// </summary>
    private void ExecuteSetWaitPoint()
    {
        ForegroundObject unit = Game.Instance.TryGetFgObject(this.GetInt(0));
        if (unit == null)
            return;
        if (this.GetInt(1) == 1)
        {
            if (unit.CurrentCommands == null || unit.CurrentCommands.Count == 0 || unit.CurrentPlanet == null)
                return;
            UnitCommand first = unit.CurrentCommands[0];
            if (first.Type != UnitCommandType.Wormhole || first.TargetPlanet == null)
                return;
            OtherObject wormhole = unit.GetWormholeToPlanet(first.TargetPlanet);
            if (wormhole != null)
                unit.WaitPoint = wormhole.LocationCenter;
        }
        else
            unit.WaitPoint = ZenmevelPoint.Create(this.GetInt(2), this.GetInt(3));
        unit.IsAIRefreshNeeded = true;
    }

    /// <summary>
    /// Values: group, units, override flag. With the flag the units leave every other group first.
    /// </summary>
    private void ExecuteSetControlGroup()
    {
        int group = this.GetInt(0);
        bool leaveOtherGroups = this.Data.Length > 2 && this.GetBool(2);
        foreach (ForegroundObject unit in GetUnits(this.GetString(1)))
        {
            if (unit.ControlGroup == null)
                unit.ControlGroup = new ControlGroupTracker(unit);
            if (leaveOtherGroups)
            {
                for (int i = 0; i < 10; i++)
                {
                    if (i != group)
                        unit.ControlGroup[i] = false;
                }
            }
            unit.ControlGroup[group] = true;
        }
    }

    private void ExecuteClearBuyQueue()
    {
        ForegroundObject unit = Game.Instance.TryGetFgObject(this.GetInt(0));
        if (unit == null || unit.BuyQueue == null)
            return;
        // Each item is taken out through AdjustBuyQueue, so resources already put into the item
        // being built go back to the player.
        while (unit.BuyQueue.Count > 0)
        {
            BuyQueueItem item = unit.BuyQueue[unit.BuyQueue.Count - 1];
            int before = unit.BuyQueue.Count;
            unit.AdjustBuyQueue(item.TypeToBuild, -1000000, item.TemplateIndex);
            if (unit.BuyQueue.Count >= before)
                unit.BuyQueue.Remove(item);
        }
    }

    /// <summary>
    /// Values: unit, type, signed amount, position step and template index. A non-zero position
    /// step moves the item to the front (1) or the back (-1) instead of changing the amount.
    /// </summary>
    private void ExecuteAdjustBuyQueue()
    {
        ForegroundObject unit = Game.Instance.TryGetFgObject(this.GetInt(0));
        if (unit == null)
            return;
        ForegroundObjectType type = (ForegroundObjectType)this.GetInt(1);
        int amount = this.GetInt(2);
        int position = this.Data.Length > 3 ? this.GetInt(3) : 0;
        int templateIndex = this.Data.Length > 4 ? this.GetInt(4) : -1;
        if (position != 0)
            unit.AdjustBuyQueuePosition(type, position > 0, templateIndex);
        else if (amount != 0)
            unit.AdjustBuyQueue(type, amount, templateIndex);
    }

    /// <summary>
    /// Scrapped units are removed without their death events; what they still held for building is
    /// given back to their owner.
    /// </summary>
    private void ExecuteScrap()
    {
        foreach (ForegroundObject unit in GetUnits(this.GetString(0)))
        {
            if (unit.Player != null && unit.NextBuildUnitData != null)
                unit.NextBuildUnitData.ReturnCostsToPlayer(unit.Player, unit.StoredBuildMetal, unit.StoredBuildCrystal);
            unit.SetStoredBuildResources(Mat.Zero, Mat.Zero, false);
            if (unit.Player != null)
                unit.Player.Stats.LogSoldShip();
            unit.WasScrapped = true;
            unit.SetToBeRemoved(true, false);
            Game.Instance.RemoveFgObject(unit, false);
        }
    }

    /// <summary>
    /// Values: transport and, optionally, a type and a count. Without them everything carried is
    /// put down; with them only that many of that type.
    /// </summary>
    private void ExecuteUnload()
    {
        ForegroundObject transport = Game.Instance.TryGetFgObject(this.GetInt(0));
        if (transport == null || transport.CurrentPlanet == null || transport.TransportObjects == null)
            return;
        bool isTyped = this.Data.Length > 2;
        ForegroundObjectType type = isTyped ? (ForegroundObjectType)this.GetInt(1) : ForegroundObjectType.None;
        int remaining = isTyped ? this.GetInt(2) : transport.TransportObjects.Count;
        for (int i = transport.TransportObjects.Count - 1; i >= 0 && remaining > 0; i--)
        {
            ForegroundObject carried = transport.TransportObjects[i];
            if (isTyped && carried.Type != type)
                continue;
            transport.TransportObjects.RemoveAt(i);
            carried.TransportingObject = null;
            carried.SetCurrentPlanet(transport.CurrentPlanet, true, true);
            carried.LocationCenter = transport.LocationCenter;
            carried.IsAIRefreshNeeded = true;
            remaining--;
        }
        transport.IsAIRefreshNeeded = true;
    }

    /// <summary>
    /// Values: giver, receiver, metal, crystal. No more than the giver holds is moved.
    /// </summary>
    private void ExecuteGiveResources()
    {
        Player giver = GetPlayer(this.GetInt(0));
        Player receiver = GetPlayer(this.GetInt(1));
        if (giver == null || receiver == null || giver == receiver)
            return;
        int metal = this.GetInt(2);
        int crystal = this.GetInt(3);
        if (metal < 0) metal = 0;
        if (crystal < 0) crystal = 0;
        if (metal > giver.StoredMetal.IntValue) metal = giver.StoredMetal.IntValue;
        if (crystal > giver.StoredCrystal.IntValue) crystal = giver.StoredCrystal.IntValue;
        giver.StoredMetal -= metal;
        receiver.StoredMetal += metal;
        giver.StoredCrystal -= crystal;
        receiver.StoredCrystal += crystal;
    }

    /// <summary>
    /// Values: new object numbers (one per unit, filled in by the host), units, receiver. Each unit
    /// is replaced by one of the same type for the receiver, at the same spot with the same health.
    /// </summary>
    private void ExecuteGiveUnits()
    {
        List<int> numbers = GetNumbers(this.GetString(0));
        List<ForegroundObject> units = GetUnits(this.GetString(1));
        int receiver = this.GetInt(2);
        if (GetPlayer(receiver) == null)
            return;
        for (int i = 0; i < units.Count && i < numbers.Count; i++)
        {
            ForegroundObject unit = units[i];
            if (unit.PlayerNumber == receiver || unit.CurrentPlanet == null)
                continue;
            ForegroundObject given = Game.Instance.AddFgObject(numbers[i], unit.LocationCenter.X, unit.LocationCenter.Y, unit.CurrentPlanet, unit.Type,
                receiver, false, false, false, false, true, true, true, ActionStatus.Normal, null, -1, false);
            if (given == null)
                continue;
            given.SetHealth(unit.Health, false, false, null);
            if (unit.Player != null)
                unit.Player.Stats.LogGivenShip();
            given.Player.Stats.LogReceivedShip();
            unit.SetToBeRemoved(true, false);
            Game.Instance.RemoveFgObject(unit, false);
        }
    }

    /// <summary>
    /// Values: new object number, builder, type, player, planet, x, y and placement flags. The
    /// ship is placed as a purchase, so it starts as a shell that builds itself from the player's
    /// resources. Only a construction template's placements (an eleventh value of 1) are cancelled
    /// when they collide: a single placement was checked at the pointer, and an exo shield must
    /// collide with the harvester it guards.
    /// </summary>
    private void ExecutePlaceNewShip()
    {
        Planet planet = GetPlanet(this.GetInt(4));
        int playerNumber = this.GetInt(3);
        if (planet == null || GetPlayer(playerNumber) == null)
            return;
        Game.Instance.AddFgObject(this.GetInt(0), this.GetInt(5), this.GetInt(6), planet, (ForegroundObjectType)this.GetInt(2),
            playerNumber, false, true, true, false, false, false, false, ActionStatus.Normal, null, -1, this.Data.Length > 10 && this.GetInt(10) == 1);
    }

    /// <summary>
    /// Values: new object number, builder, type. The builder hands out the next item of its queue.
    /// </summary>
    private void ExecuteBuyUnits()
    {
        ForegroundObject builder = Game.Instance.TryGetFgObject(this.GetInt(1));
        if (builder == null)
            return;
        builder.NextBuildFGObjectNumber = this.GetInt(0);
        builder.BuyNextItemInQueue(this.GetInt(0), (ForegroundObjectType)this.GetInt(2), -1);
    }

    /// <summary>
    /// Values: new object number, type, player, planet, x, y, and a guard value: the number of the
    /// unit the new one guards, or a negative marker (-97 for minor-faction units).
    /// </summary>
    private void ExecuteAIBuyShip()
    {
        Planet planet = GetPlanet(this.GetInt(3));
        int playerNumber = this.GetInt(2);
        if (planet == null || GetPlayer(playerNumber) == null)
            return;
        int guard = this.GetInt(6);
        ForegroundObject unit = Game.Instance.AddFgObject(this.GetInt(0), this.GetInt(4), this.GetInt(5), planet, (ForegroundObjectType)this.GetInt(1),
            playerNumber, false, false, false, true, false, true, true, guard == -97 ? ActionStatus.MinorFaction : ActionStatus.Normal, null, -1, false);
        if (unit == null)
            return;
        if (guard >= 0)
        {
            ForegroundObject guarded = Game.Instance.TryGetFgObject(guard);
            if (guarded != null)
                unit.SetGuardingObject(guarded, false);
        }
    }

    /// <summary>
    /// Values: new object number, update mode, player, planet, x, y, and the types held. The
    /// barracks is a carrier matched to the planet owner's tech level once the planet already
    /// has more than one barracks, the same choice that was made when the ships were taken in.
    /// </summary>
    private void ExecuteCreateBarracks()
    {
        Planet planet = GetPlanet(this.GetInt(3));
        int playerNumber = this.GetInt(2);
        if (planet == null || GetPlayer(playerNumber) == null)
            return;
        ForegroundObjectType barracksType = ForegroundObjectType.AIBarracks;
        if (planet.FgAIBarracks.Count > 1)
        {
            int techLevel = 1;
            if (planet.ControllingPlayer >= 0 && Game.Instance.players[planet.ControllingPlayer].AITechLevel > techLevel)
                techLevel = Game.Instance.players[planet.ControllingPlayer].AITechLevel;
            switch (techLevel)
            {
                case 2: barracksType = ForegroundObjectType.AICarrierII; break;
                case 3: barracksType = ForegroundObjectType.AICarrierIII; break;
                case 4: barracksType = ForegroundObjectType.AICarrierIV; break;
                case 5: barracksType = ForegroundObjectType.AICarrierV; break;
                default: barracksType = ForegroundObjectType.AICarrier; break;
            }
        }
        ForegroundObject barracks = Game.Instance.AddFgObject(this.GetInt(0), this.GetInt(4), this.GetInt(5), planet, barracksType,
            playerNumber, false, false, false, true, false, true, true, ActionStatus.Normal, null, -1, false);
        if (barracks == null)
            return;
        if (barracks.BarracksContainedUnits == null)
            barracks.BarracksContainedUnits = new List<ForegroundObjectType>();
        foreach (int type in GetNumbers(this.GetString(6)))
            barracks.BarracksContainedUnits.Add((ForegroundObjectType)type);
    }

    /// <summary>
    /// Values: new object number, ship, slot, module type now there, module type wanted. The old
    /// module goes and the new one is attached to the same slot.
    /// </summary>
    private void ExecuteReplaceModule()
    {
        ForegroundObject ship = Game.Instance.TryGetFgObject(this.GetInt(1));
        if (ship == null || ship.CurrentPlanet == null || ship.Modules == null)
            return;
        int slot = this.GetInt(2);
        if (slot < 0 || slot >= ship.Modules.Length)
            return;
        ForegroundObject existing = ship.Modules[slot];
        if (existing != null)
        {
            if ((int)existing.Type != this.GetInt(3))
                return;
            existing.SetToBeRemoved(true, false);
            Game.Instance.RemoveFgObject(existing, false);
            ship.Modules[slot] = null;
        }
        Game.Instance.AddFgObject(this.GetInt(0), ship.LocationCenter.X, ship.LocationCenter.Y, ship.CurrentPlanet, (ForegroundObjectType)this.GetInt(4),
            ship.PlayerNumber, false, false, false, false, true, true, true, ship.ActionStatus, ship, slot, false);
    }

    /// <summary>
    /// Values: new object number, remains, rebuilder. The remains come back as a new unit of the
    /// type they were, for the rebuilder's player.
    /// </summary>
    private void ExecuteRebuild()
    {
        ForegroundObject remains = Game.Instance.TryGetFgObject(this.GetInt(1));
        ForegroundObject rebuilder = Game.Instance.TryGetFgObject(this.GetInt(2));
        if (remains == null || rebuilder == null || remains.CurrentPlanet == null)
            return;
        ForegroundObjectType rebuiltType = remains.UnitData.BecomesAtFullHealth;
        if (rebuiltType == ForegroundObjectType.None)
            return;
        ForegroundObject rebuilt = Game.Instance.AddFgObject(this.GetInt(0), remains.LocationCenter.X, remains.LocationCenter.Y, remains.CurrentPlanet, rebuiltType,
            rebuilder.PlayerNumber, false, false, false, false, true, true, true, ActionStatus.Normal, null, -1, false);
        if (rebuilt == null)
            return;
        remains.SetToBeRemoved(true, false);
        Game.Instance.RemoveFgObject(remains, false);
    }

    /// <summary>
    /// Values: new object number, player, planet, health share, x, y, type, flag. A reclaimed
    /// enemy ship comes back for the reclaiming player with that share of its health.
    /// </summary>
    private void ExecuteReclaim()
    {
        Planet planet = GetPlanet(this.GetInt(2));
        int playerNumber = this.GetInt(1);
        if (planet == null || GetPlayer(playerNumber) == null)
            return;
        ForegroundObject unit = Game.Instance.AddFgObject(this.GetInt(0), this.GetInt(4), this.GetInt(5), planet, (ForegroundObjectType)this.GetInt(6),
            playerNumber, false, false, false, true, false, true, true, ActionStatus.Normal, null, -1, false);
        if (unit == null)
            return;
        int health = this.GetInt(3);
        if (health > 0 && health < unit.UnitData.MaxHealth)
            unit.SetHealth(health, false, false, null);
        Game.Instance.players[playerNumber].Stats.LogReclaimedShip();
    }

    /// <summary>
    /// Values: new object number, unit. The unit becomes the type it turns into at full health.
    /// </summary>
    private void ExecuteMetamorphose()
    {
        ForegroundObject unit = Game.Instance.TryGetFgObject(this.GetInt(1));
        if (unit == null || unit.CurrentPlanet == null || unit.ToBeRemoved)
            return;
        ForegroundObjectType newType = unit.UnitData.BecomesAtFullHealth;
        if (newType == ForegroundObjectType.None || newType == ForegroundObjectType.None)
            return;
        ForegroundObject result = Game.Instance.AddFgObject(this.GetInt(0), unit.LocationCenter.X, unit.LocationCenter.Y, unit.CurrentPlanet, newType,
            unit.PlayerNumber, false, false, false, false, true, true, true, unit.ActionStatus, null, -1, false);
        if (result == null)
            return;
        if (unit.ControlGroup != null)
        {
            result.ControlGroup = new ControlGroupTracker(result);
            for (int i = 0; i < 10; i++)
                result.ControlGroup[i] = unit.ControlGroup[i];
        }
        unit.SetToBeRemoved(true, false);
        Game.Instance.RemoveFgObject(unit, false);
    }

    /// <summary>
    /// Values: new object number, unit. A copy of the unit appears beside it.
    /// </summary>
    private void ExecuteReplicate()
    {
        ForegroundObject unit = Game.Instance.TryGetFgObject(this.GetInt(1));
        if (unit == null || unit.CurrentPlanet == null || unit.ToBeRemoved)
            return;
        ForegroundObject copy = Game.Instance.AddFgObject(this.GetInt(0), unit.LocationCenter.X, unit.LocationCenter.Y, unit.CurrentPlanet, unit.Type,
            unit.PlayerNumber, false, false, false, true, false, true, true, unit.ActionStatus, null, -1, false);
        if (copy != null && unit.ObjectToKill != null)
            copy.SetObjectToKill(unit.ObjectToKill, false, "rep", false);
    }

    /// <summary>
    /// Values: new object number, unit. The unit's built-in type is made and carried inside it;
    /// the unit's build points start again.
    /// </summary>
    private void ExecuteAutoCreateInside()
    {
        ForegroundObject unit = Game.Instance.TryGetFgObject(this.GetInt(1));
        if (unit == null || unit.CurrentPlanet == null || unit.ToBeRemoved)
            return;
        unit.InternalBuildPoints = 0;
        ForegroundObject created = Game.Instance.AddFgObject(this.GetInt(0), unit.LocationCenter.X, unit.LocationCenter.Y, unit.CurrentPlanet, unit.UnitData.AutoCreatesInside,
            unit.PlayerNumber, false, false, false, false, true, false, false, unit.ActionStatus, null, -1, false);
        if (created == null)
            return;
        if (unit.TransportObjects == null)
            unit.TransportObjects = new List<ForegroundObject>();
        created.SetCurrentPlanet(null, true, true);
        created.TransportingObject = unit;
        unit.TransportObjects.Add(created);
    }

    /// <summary>
    /// Values: new object numbers (one per ship, filled in by the host), unit. Each ship is one of
    /// the unit's possible types, picked with GameRandom, placed where the unit is.
    /// </summary>
    private void ExecuteAutoCreateOutside()
    {
        ForegroundObject unit = Game.Instance.TryGetFgObject(this.GetInt(1));
        if (unit == null || unit.CurrentPlanet == null || unit.ToBeRemoved)
            return;
        ForegroundObjectType[] possibilities = unit.UnitData.AutoCreatesOutsidePossibilities;
        if (possibilities == null || possibilities.Length == 0)
            return;
        foreach (int number in GetNumbers(this.GetString(0)))
        {
            ForegroundObjectType type = possibilities[Game.Instance.GameRandom.Next(0, possibilities.Length)];
            ForegroundObject created = Game.Instance.AddFgObject(number, unit.LocationCenter.X, unit.LocationCenter.Y, unit.CurrentPlanet, type,
                unit.PlayerNumber, false, false, false, true, false, false, false, unit.ActionStatus, null, -1, false);
            if (created != null && unit.ObjectToKill != null)
                created.SetObjectToKill(unit.ObjectToKill, false, "auto", false);
        }
    }

    /// <summary>
    /// Values: new object number, spawner, type, hive. The drone appears at the spawner and guards
    /// the hive.
    /// </summary>
    private void ExecuteCreateDrone()
    {
        ForegroundObject spawner = Game.Instance.TryGetFgObject(this.GetInt(1));
        ForegroundObject hive = Game.Instance.TryGetFgObject(this.GetInt(3));
        if (spawner == null || spawner.CurrentPlanet == null)
            return;
        ForegroundObject drone = Game.Instance.AddFgObject(this.GetInt(0), spawner.LocationCenter.X, spawner.LocationCenter.Y, spawner.CurrentPlanet, (ForegroundObjectType)this.GetInt(2),
            spawner.PlayerNumber, false, false, false, true, false, false, false, spawner.ActionStatus, null, -1, false);
        if (drone != null && hive != null)
            drone.SetGuardingObject(hive, false);
    }

    /// <summary>
    /// Values: player, x, y, planet.
    /// </summary>
    private void ExecuteCreateFlare()
    {
        Planet planet = GetPlanet(this.GetInt(3));
        if (planet == null)
            return;
        planet.Flares.Add(new Flare(this.GetInt(0), 50, ZenmevelPoint.Create(this.GetInt(1), this.GetInt(2)), planet));
    }

    /// <summary>
    /// Values: player, priority, planet. The priority is set for the whole team of the player.
    /// </summary>
    private void ExecuteSetPlanetPriority()
    {
        int setter = this.GetInt(0);
        Planet planet = GetPlanet(this.GetInt(2));
        if (planet == null)
            return;
        for (int i = 0; i < planet.PlanetPriorities.Length; i++)
        {
            if (i != setter && !Player.AreSameTeam(i, setter))
                continue;
            planet.PlanetPriorities[i] = this.GetInt(1);
            planet.PlanetPriorityLastSetBy[i] = setter;
        }
    }
    #endregion
}
