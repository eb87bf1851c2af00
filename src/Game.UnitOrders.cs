/*
 * Turns the local player's selection and clicks into game commands, and also finishes an offline
 * unit-strength benchmark by merging per-core result files into a spreadsheet chart and a compact
 * data file. The order methods scan CurrentPlanet.FgPlayerUnits for selected, selectable objects
 * and read the modifier key binds for grouping, formation, attack-move and queueing. They build
 * comma-separated FGObjectNumber lists and pass one GameCommand per order kind to
 * RequestGameCommand. With grouping on, an order also carries the slowest non-teleporting move
 * speed as slowestMove. Other helpers average unit positions for camera centering, and a path
 * finder walks back from a destination planet over precomputed planet distances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public partial class Game
{
    /// <summary>
    /// Runs its body once, guarded by UnitRelativeHasFinished. A worker core (index above 1) writes
    /// its results as state strings to its own part file and quits. Core 1 waits for every other
    /// core's part file, merges their parsed results, then writes an XLS chart and
    /// UnitRelative.dat. Any other index, such as 0, skips both branches and exports only its own
    /// results.
    /// </summary>
    private void FinishExportUnitRelativeChart()
    {
        if (UnitRelativeHasFinished)
        {
            return;
        }
        // Set before any work, so every later call returns at once.
        UnitRelativeHasFinished = true;
        if (UnitTypesCoreIndex > 1)
        {
            StringBuilder partBuilder = new StringBuilder();
            // The part file is the concatenation of CreateStateString output for each result; core
            // 1 later parses it line by line with CreateFromStateString.
            foreach (UnitRelativeStrengthResult result in UnitRelativeStrengthResults)
            {
                result.CreateStateString(partBuilder);
            }
            // Deleted first because AppendAllText would otherwise add to whatever an earlier run
            // left in the file.
            if (File.Exists(UnitTypesCoreFilename))
            {
                File.Delete(UnitTypesCoreFilename);
            }
            File.AppendAllText(UnitTypesCoreFilename, partBuilder.ToString());
            // Worker processes stop here; only core 1 builds the chart.
            Application.Quit();
            return;
        }
        if (UnitTypesCoreIndex == 1)
        {
            // One slot per other core: with UnitTypesNumberOfCores = 4, slots 0, 1 and 2 map to
            // part files 2, 3 and 4, since slot j reads part j + 2.
            string[] otherFilenames = new string[UnitTypesNumberOfCores - 1];
            for (int i = 0; i < otherFilenames.Length; i++)
            {
                // Numbering starts at 2 because this branch runs on core 1, whose own results are
                // already in UnitRelativeStrengthResults.
                otherFilenames[i] = Configuration.GetLocalApplicationDataFolder() + "Data/UnitRelativeDataPart" + (i + 2) + ".dat";
            }
            bool[] otherSuccess = new bool[UnitTypesNumberOfCores - 1];
            string localStatus = "2";
            // Polls until every part file from cores 2..N has been read; localStatus starts non-empty
            // only to enter the loop, and each pass rebuilds it as the list of still-missing part
            // numbers (e.g. "3, 5"). If a part file never appears, this loop never ends.
            while (localStatus != string.Empty)
            {
                localStatus = string.Empty;
                for (int j = 0; j < otherSuccess.Length; j++)
                {
                    if (otherSuccess[j])
                    {
                        continue;
                    }
                    if (!File.Exists(otherFilenames[j]))
                    {
                        if (localStatus != string.Empty)
                        {
                            localStatus += ", ";
                        }
                        localStatus += (j + 2);
                        continue;
                    }
                    // A part file is read once; its slot is marked done before parsing, so lines
                    // that CreateFromStateString turns into null are skipped and never retried.
                    string[] lines = File.ReadAllLines(otherFilenames[j]);
                    otherSuccess[j] = true;
                    foreach (string line in lines)
                    {
                        UnitRelativeStrengthResult result = UnitRelativeStrengthResult.CreateFromStateString(line);
                        if (result != null)
                        {
                            UnitRelativeStrengthResults.Add(result);
                        }
                    }
                }
                // Sleeps 200 ms on every pass, including the last one after all parts were found.
                Thread.Sleep(200);
            }
        }
        // Collects each distinct unit type seen as attacker or defender in any result; the
        // dictionary serves only as a set of keys.
        Dictionary<ForegroundObjectType, bool> types = new Dictionary<ForegroundObjectType, bool>();
        foreach (UnitRelativeStrengthResult result in UnitRelativeStrengthResults)
        {
            types[result.AttackingType] = true;
            types[result.DefendingType] = true;
        }
        List<ForegroundUnitType> actualTypes = new List<ForegroundUnitType>();
        // Types are resolved against player 0's unit definitions; a type player 0 lacks appears in
        // neither the chart nor the data file.
        Dictionary<ForegroundObjectType, ForegroundUnitType> unitTypes = players[0].UnitTypes;
        foreach (ForegroundObjectType type in types.Keys)
        {
            if (unitTypes.ContainsKey(type))
            {
                actualTypes.Add(unitTypes[type]);
            }
        }
        // Orders columns and rows by ShortName, breaking ties by the enum name, so two types
        // sharing a short name still get a fixed order.
        actualTypes.Sort(delegate (ForegroundUnitType r1, ForegroundUnitType r2)
        {
            int val = r1.ShortName.CompareTo(r2.ShortName);
            if (val == 0)
            {
                val = r1.Type.ToString().CompareTo(r2.Type.ToString());
            }
            return val;
        }
        );
        // Indexes results as results[attacker][defender]; if the same pair appears twice, for
        // example from two part files, the later one wins.
        Dictionary<ForegroundObjectType, Dictionary<ForegroundObjectType, UnitRelativeStrengthResult>> results = new Dictionary<ForegroundObjectType, Dictionary<ForegroundObjectType, UnitRelativeStrengthResult>>();
        foreach (UnitRelativeStrengthResult result in UnitRelativeStrengthResults)
        {
            if (!results.ContainsKey(result.AttackingType))
            {
                results[result.AttackingType] = new Dictionary<ForegroundObjectType, UnitRelativeStrengthResult>();
            }
            results[result.AttackingType][result.DefendingType] = result;
        }
        string path = Configuration.GetLocalApplicationDataFolder() + "Data/UnitRelativeChart.xls";
        ExcelDataTable excelDataTable = new ExcelDataTable();
        excelDataTable.TableName = "Relative Ship Strengths " + GameVersionString;
        // Header row: a corner label, then one column per type in sorted order.
        ExcelDataRow excelDataRow = excelDataTable.AddRow();
        excelDataRow.AddCell("Attacking --&gt;", "s22");
        foreach (ForegroundUnitType header in actualTypes)
        {
            excelDataRow.AddCell(header.ShortName, "s22");
        }
        bool swapStyle = false;
        UnitRelativeStrengthResult attack = null;
        foreach (ForegroundUnitType attacker in actualTypes)
        {
            // A row is written only for a type with positive AttackPower and at least one result
            // as attacker, while columns cover every type, so the grid can be wider than it is
            // tall.
            if (attacker.AttackPower <= 0 || !results.ContainsKey(attacker.Type))
            {
                continue;
            }
            excelDataRow = excelDataTable.AddRow();
            // swapStyle flips after each written row, so rows alternate between the s22/s23 and
            // s27/s26 style pairs.
            excelDataRow.AddCell(attacker.ShortName, swapStyle ? "s27" : "s22");
            string styleID;
            foreach (ForegroundUnitType defender in actualTypes)
            {
                if (swapStyle)
                {
                    styleID = "s26";
                }
                else
                {
                    styleID = "s23";
                }
                if (results.ContainsKey(attacker.Type) && results[attacker.Type].ContainsKey(defender.Type))
                {
                    attack = results[attacker.Type][defender.Type];
                }
                else
                {
                    attack = null;
                }
                // A time-capped fight shows the cap with a greater-than sign; a fight where the
                // attacker kept ships shows time with thousands separators and remaining health,
                // e.g. TimeTaken 1234 and HealthPercentRemaining 67 give "1,234s 67%"; a missing
                // pair or a fight with no ships left gives an empty cell.
                if (attack != null && attack.TimeTaken >= MAX_RELATIVE_TIME)
                {
                    excelDataRow.AddCell("&gt;" + MAX_RELATIVE_TIME + "s", styleID);
                }
                else if (attack != null && attack.ShipsRemaining > 0)
                {
                    excelDataRow.AddCell(attack.TimeTaken.ToString("#,##0") + "s " + attack.HealthPercentRemaining.ToString("##0") + "%", styleID);
                }
                else
                {
                    excelDataRow.AddCell(string.Empty, styleID);
                }
            }
            swapStyle = !swapStyle;
        }
        ExcelExport.ExportExcel(path, excelDataTable);
        actualTypes.Sort(delegate (ForegroundUnitType r1, ForegroundUnitType r2)
        {
            int val = r1.ShortName.CompareTo(r2.ShortName);
            if (val == 0)
            {
                val = r1.Type.ToString().CompareTo(r2.Type.ToString());
            }
            return val;
        }
        );
        // UnitRelative.dat holds one line per attacking type that has results, as the attacker's
        // int value and "|", then ":"-separated "defender,health,time" entries, e.g.
        // "3|3,40,12:7,0,30". Unlike the chart, attackers with zero AttackPower are kept here.
        string filename = Configuration.GetLocalApplicationDataFolder() + "UnitRelative.dat";
        if (File.Exists(filename))
        {
            File.Delete(filename);
        }
        StringBuilder sb = new StringBuilder();
        UnitRelativeStrengthResult fightTo;
        foreach (ForegroundUnitType attacker in actualTypes)
        {
            if (!results.ContainsKey(attacker.Type))
            {
                continue;
            }
            // The newline goes between lines only, so the file has no trailing newline.
            if (sb.Length > 0)
            {
                sb.Append("\n");
            }
            sb.Append((int)attacker.Type + "|");
            bool first = true;
            foreach (ForegroundUnitType defender in actualTypes)
            {
                if (results.ContainsKey(attacker.Type) && results[attacker.Type].ContainsKey(defender.Type))
                {
                    fightTo = results[attacker.Type][defender.Type];
                }
                else
                {
                    fightTo = null;
                }
                if (fightTo != null)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        sb.Append(":");
                    }
                    // Every result is written, including lost or time-capped fights that the chart
                    // shows blank or capped.
                    sb.Append((int)defender.Type + "," + fightTo.HealthPercentRemaining + "," + fightTo.TimeTaken);
                }
            }
        }
        File.AppendAllText(filename, sb.ToString());
        // On core 1 the count includes the results merged from every part file.
        Instance.DebugText = "Export Completed Successfully for " + UnitRelativeStrengthResults.Count.ToString("#,##0") + " combat scenarios.";
        // A UI-less run has nothing left to show once its files are written.
        if (IsUILess)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Appends the FGObjectNumbers of selected, selectable player units to stringBuilder,
    /// comma-separated, after any content it already holds. SlowestMovementOfSelectedShips drops to
    /// the smallest UnitData.MoveSpeed of at least 1 among non-teleporting units; a value of 0 or
    /// less on entry counts as unset, e.g. entering with -1 and speeds 5 and 3 yields 3.
    /// </summary>
    public void GetSelectedShipsAsCommaDelimitedFGObjectNumberList(StringBuilder stringBuilder, ref int SlowestMovementOfSelectedShips, bool IncludeStationaryShips, bool IncludeModulesOfShips)
    {
        foreach (ForegroundObject fgPlayerUnit in CurrentPlanet.FgPlayerUnits)
        {
            // Since && binds tighter than ||, the last test reads (MoveSpeed == 0 &&
            // !IncludeStationaryShips): a stationary unit is skipped only when stationary ships
            // are excluded.
            if (!fgPlayerUnit.IsSelected || !fgPlayerUnit.CanBeSelected || fgPlayerUnit.MoveSpeed == 0 && !IncludeStationaryShips)
            {
                continue;
            }
            if (stringBuilder.Length != 0)
            {
                stringBuilder.Append(",");
            }
            stringBuilder.Append(fgPlayerUnit.FGObjectNumber);
            // The speed test reads UnitData.MoveSpeed from the unit definition, while the skip
            // test above reads the object's own MoveSpeed.
            if (fgPlayerUnit.UnitData.MoveSpeed >= 1 && !fgPlayerUnit.UnitData.UsesTeleportation)
            {
                if (SlowestMovementOfSelectedShips <= 0)
                {
                    SlowestMovementOfSelectedShips = fgPlayerUnit.UnitData.MoveSpeed;
                }
                else if (fgPlayerUnit.UnitData.MoveSpeed < SlowestMovementOfSelectedShips)
                {
                    SlowestMovementOfSelectedShips = fgPlayerUnit.UnitData.MoveSpeed;
                }
            }
            // Modules follow their parent's number with no selection or speed check of their own,
            // and null module slots are skipped.
            if (!IncludeModulesOfShips || fgPlayerUnit.Modules == null)
            {
                continue;
            }
            foreach (ForegroundObject module in fgPlayerUnit.Modules)
            {
                if (module != null)
                {
                    stringBuilder.Append(",").Append(module.FGObjectNumber);
                }
            }
        }
    }

    /// <summary>
    /// Scans selected, selectable units with non-zero MoveSpeed, and each flag turns true if any
    /// such unit has that mode. Free-roaming beats attack-move: once a unit is free-roaming,
    /// IsAttackMove is forced false and later units cannot set it again. With nothing selected, all
    /// four flags stay false.
    /// </summary>
    public void SetMoveFlagsFromSelectedShips(out bool IsGroupMove, out bool IsFormationMove, out bool IsAttackMove, out bool IsFreeRoamingDefenderMove)
    {
        IsGroupMove = false;
        IsFormationMove = false;
        IsAttackMove = false;
        IsFreeRoamingDefenderMove = false;
        foreach (ForegroundObject fgPlayerUnit in CurrentPlanet.FgPlayerUnits)
        {
            if (fgPlayerUnit.IsSelected && fgPlayerUnit.CanBeSelected && fgPlayerUnit.MoveSpeed != 0)
            {
                if (fgPlayerUnit.OverridingSpeed > 0)
                {
                    IsGroupMove = true;
                }
                // A non-zero formation offset on either axis counts as a formation move.
                if (fgPlayerUnit.FormationOffsetX != 0 || fgPlayerUnit.FormationOffsetY != 0)
                {
                    IsFormationMove = true;
                }
                if (fgPlayerUnit.IsFreeRoaming)
                {
                    IsFreeRoamingDefenderMove = true;
                    IsAttackMove = false;
                }
                else if (fgPlayerUnit.IsAttackMoving && !IsFreeRoamingDefenderMove)
                {
                    IsAttackMove = true;
                }
            }
        }
    }

    /// <summary>
    /// Issues the move order for the selection. Selected units split into movers and stationary
    /// ones; stationary units with a build queue and buy categories become gather-point setters.
    /// Movers split again: transportable units board ClickedAlly when it can carry them, engineers
    /// assist ClickedAlly, and the rest move or form up at CommandPoint.
    /// </summary>
    public void SendMoveCommand(ZenmevelPoint CommandPoint, ForegroundObject ClickedAlly)
    {
        List<ForegroundObject> fgPlayerUnits = CurrentPlanet.FgPlayerUnits;
        List<ForegroundObject> selected = new List<ForegroundObject>();
        List<ForegroundObject> nonMover = new List<ForegroundObject>();
        List<ForegroundObject> moveToGather = new List<ForegroundObject>();
        foreach (ForegroundObject fgo in fgPlayerUnits)
        {
            if (fgo.IsSelected && fgo.CanBeSelected)
            {
                if (fgo.MoveSpeed == 0)
                {
                    if (fgo.UnitData.HasBuildQueue && fgo.UnitData.BuyCategories.Length > 0)
                    {
                        moveToGather.Add(fgo);
                    }
                    nonMover.Add(fgo);
                }
                else
                {
                    selected.Add(fgo);
                }
            }
        }
        // With nothing movable and no gather point to set, a buzz plays only if something
        // stationary was selected; otherwise the click is ignored without sound.
        if (selected.Count == 0 && moveToGather.Count == 0)
        {
            if (nonMover.Count > 0)
            {
                PlaySoundIfNotPlaying("Buzz", SoundType.Interface);
            }
            return;
        }
        if (selected.Count > 0)
        {
            foreach (ForegroundObject fgo in nonMover)
            {
                selected.Remove(fgo);
            }
            SetSelectedCenter();
            // When movers exist, moveToGather is cleared, so a click that moves ships never also
            // sets gather points.
            moveToGather.Clear();
        }
        // The player's grouping setting is the default; holding GroupMoveModifier inverts it for
        // this order only.
        bool isGrouped = players[LocalPlayerNumber].GalaxySettings.IsShipMovementGrouped;
        if (ActiveKeyBinds[(int)KeyBind.GroupMoveModifier])
        {
            isGrouped = !isGrouped;
        }
        // Stays -1 when grouping is off or no mover has a non-teleport speed of at least 1; e.g.
        // speeds 6 and 4 plus a teleporter give 4.
        int slowestMove = -1;
        if (isGrouped)
        {
            foreach (ForegroundObject fgo in selected)
            {
                if (fgo.UnitData.MoveSpeed >= 1 && !fgo.UnitData.UsesTeleportation)
                {
                    if (slowestMove <= 0)
                    {
                        slowestMove = fgo.UnitData.MoveSpeed;
                    }
                    else if (fgo.UnitData.MoveSpeed < slowestMove)
                    {
                        slowestMove = fgo.UnitData.MoveSpeed;
                    }
                }
            }
        }
        bool formationMove = ActiveKeyBinds[(int)KeyBind.FormationMoveModifier];
        // attackMove is 2 while FreeRoamingDefenderMoveModifier is held, which takes precedence, 1
        // for AttackMove_Modifier, otherwise 0; attackQueue is 1 while WaypointMoveModifier is
        // held.
        int attackMove = (ActiveKeyBinds[(int)KeyBind.FreeRoamingDefenderMoveModifier] ? 2 : (ActiveKeyBinds[(int)KeyBind.AttackMove_Modifier] ? 1 : 0));
        int attackQueue = (ActiveKeyBinds[(int)KeyBind.WaypointMoveModifier] ? 1 : 0);
        bool firstTransport = true;
        StringBuilder transports = new StringBuilder();
        bool firstAssist = true;
        StringBuilder assisters = new StringBuilder();
        bool first = true;
        // The size is only the starting capacity; the builder grows past it when numbers are
        // longer.
        StringBuilder others = new StringBuilder(selected.Count * 7);
        foreach (ForegroundObject fgo in selected)
        {
            // Branch order matters: a unit that can be transported into ClickedAlly boards even if
            // it is also an engineer. The ally needs transport capacity, must not be self-building
            // and must not block entry, and a unit never targets itself.
            if (fgo.UnitData.CanBeTransported && ClickedAlly != null && ClickedAlly != fgo && ClickedAlly.UnitData.TransportCapacity > 0 && !ClickedAlly.IsSelfBuilding && !ClickedAlly.UnitData.BlocksShipsFromEnteringTransport)
            {
                if (firstTransport)
                {
                    firstTransport = false;
                }
                else
                {
                    transports.Append(",");
                }
                transports.Append(fgo.FGObjectNumber);
            }
            else if (fgo.UnitData.EngineeringRange > 0 && !fgo.UnitData.RepairsAllNearby && ClickedAlly != null && ClickedAlly != fgo)
            {
                if (firstAssist)
                {
                    firstAssist = false;
                }
                else
                {
                    assisters.Append(",");
                }
                assisters.Append(fgo.FGObjectNumber);
            }
            else
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    others.Append(",");
                }
                others.Append(fgo.FGObjectNumber);
            }
        }
        // One click can send up to three commands, in the order transport, assist, move, then one
        // gather-point command per remaining stationary unit.
        if (transports.Length > 0 && ClickedAlly != null)
        {
            GameCommand command = GameCommand.Create(GameCommandType.SetTransportTarget, false);
            command.Fill(transports, ClickedAlly.FGObjectNumber, attackMove, attackQueue, slowestMove);
            RequestGameCommand(command);
        }
        if (assisters.Length > 0 && ClickedAlly != null)
        {
            GameCommand command = GameCommand.Create(GameCommandType.SetAssistTarget, false);
            command.Fill(assisters, ClickedAlly.FGObjectNumber, attackMove, attackQueue, slowestMove);
            RequestGameCommand(command);
        }
        if (others.Length > 0)
        {
            GameCommand command;
            // Inside this branch formationMove is true, so the trailing argument passed is 1, an
            // argument the SetMoveDestination call does not carry.
            if (formationMove)
            {
                command = GameCommand.Create(GameCommandType.SetFormation, false);
                command.Fill(others, CommandPoint.X, CommandPoint.Y, attackMove, attackQueue, slowestMove, formationMove ? 1 : 0);
            }
            else
            {
                command = GameCommand.Create(GameCommandType.SetMoveDestination, false);
                command.Fill(others, CommandPoint.X, CommandPoint.Y, attackMove, attackQueue, slowestMove);
            }
            RequestGameCommand(command);
        }
        foreach (ForegroundObject fgo in moveToGather)
        {
            GameCommand command = GameCommand.Create(GameCommandType.SetGatherPoint, false);
            // Clicking on the stationary unit itself sends (0, 0) as its gather point; a click
            // anywhere else sends CommandPoint.
            command.Fill(fgo.FGObjectNumber, (fgo != ClickedAlly) ? CommandPoint.X : 0, (fgo != ClickedAlly) ? CommandPoint.Y : 0, attackMove);
            RequestGameCommand(command);
        }
        // Recomputes SelectedCenter from the selection after the orders are requested.
        SetSelectedCenter();
    }

    /// <summary>
    /// Averages LocationCenter over selected, selectable units with long sums; e.g. units at (100,
    /// 40) and (301, 60) give (200, 50), since integer division truncates. With no such unit the
    /// center is (0, 0). If Convert.ToInt32 throws, the exception is swallowed and SelectedCenter
    /// keeps its previous value.
    /// </summary>
    public void SetSelectedCenter()
    {
        List<ForegroundObject> fgPlayerUnits = CurrentPlanet.FgPlayerUnits;
        long totalX = 0L;
        long totalY = 0L;
        int count = 0;
        foreach (ForegroundObject fgo in fgPlayerUnits)
        {
            if (fgo.IsSelected && fgo.CanBeSelected)
            {
                totalX += fgo.LocationCenter.X;
                totalY += fgo.LocationCenter.Y;
                count++;
            }
        }
        try
        {
            if (count > 0)
            {
                SelectedCenter = ZenmevelPoint.Create(Convert.ToInt32(totalX / count), Convert.ToInt32(totalY / count));
            }
            else
            {
                SelectedCenter = ZenmevelPoint.Create(0, 0);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Centers the camera on the wormhole whose endpoint is WormholeFrom, falling back to the
    /// friendly-unit center when none matches or the found center counts as empty for
    /// Mat.IsPointEmpty.
    /// </summary>
    public void SetViewportCenteredOnWormhole(Planet WormholeFrom)
    {
        ZenmevelPoint worm = ZenmevelPoint.Create(0, 0);
        foreach (OtherObject fgWormhole in CurrentPlanet.FgWormholes)
        {
            if (fgWormhole.WormholeEndpoint == WormholeFrom)
            {
                worm = fgWormhole.LocationCenter;
                break;
            }
        }
        if (Mat.IsPointEmpty(worm))
        {
            worm = GetFriendlyUnitCenterAtPlanet(CurrentPlanet, LocalPlayerNumber);
        }
        SetViewportCenter(worm.X, worm.Y);
    }

    /// <summary>
    /// Fallback order: the friendly-unit center, then the planet's orbital command station when it
    /// is on the local player's team, then (0, 0).
    /// </summary>
    public void SetViewportCenteredOnFriendlyUnits()
    {
        if (CurrentPlanet == null)
        {
            return;
        }
        ZenmevelPoint pointToLookAt = GetFriendlyUnitCenterAtPlanet(CurrentPlanet, LocalPlayerNumber);
        if (Mat.IsPointEmpty(pointToLookAt) && CurrentPlanet.OrbitalCommandStation != null && Player.AreSameTeam(CurrentPlanet.OrbitalCommandStation.PlayerNumber, LocalPlayerNumber))
        {
            pointToLookAt = CurrentPlanet.OrbitalCommandStation.LocationCenter;
        }
        if (Mat.IsPointEmpty(pointToLookAt))
        {
            pointToLookAt = ZenmevelPoint.Create(0, 0);
        }
        SetViewportCenter(pointToLookAt.X, pointToLookAt.Y);
    }

    /// <summary>
    /// Unlike the friendly-unit version, this leaves the viewport unchanged when the selection
    /// center counts as empty.
    /// </summary>
    public void SetViewportCenteredOnSelectedUnits()
    {
        if (CurrentPlanet == null)
        {
            return;
        }
        ZenmevelPoint selectedUnitCenterAtPlanet = GetSelectedUnitCenterAtPlanet(CurrentPlanet, LocalPlayerNumber);
        if (!Mat.IsPointEmpty(selectedUnitCenterAtPlanet))
        {
            SetViewportCenter(selectedUnitCenterAtPlanet.X, selectedUnitCenterAtPlanet.Y);
        }
    }

    /// <summary>
    /// Picks a camera focus for PlayerNumber on planet P. Priority: own command station, own
    /// constructor, allied command station, allied constructor, then the average of own
    /// non-constructor units that can attack or move, then the same average over allied units, else
    /// (0, 0). When several objects of one kind exist, the last in list order wins. Allies are
    /// other players on the same team.
    /// </summary>
    public ZenmevelPoint GetFriendlyUnitCenterAtPlanet(Planet P, int PlayerNumber)
    {
        if (P == null)
        {
            return ZenmevelPoint.Create(0, 0);
        }
        List<ForegroundObject> fgPlayerUnits = P.FgPlayerUnits;
        long totalX = 0L;
        long totalY = 0L;
        int count = 0;
        long totalCoreX = 0L;
        long totalCoreY = 0L;
        int coreCount = 0;
        ZenmevelPoint commandPoint = ZenmevelPoint.Create(0, 0);
        ZenmevelPoint constructorPoint = ZenmevelPoint.Create(0, 0);
        ZenmevelPoint alliedConstructorPoint = ZenmevelPoint.Create(0, 0);
        ZenmevelPoint alliedCommandPoint = ZenmevelPoint.Create(0, 0);
        foreach (ForegroundObject fgo in fgPlayerUnits)
        {
            // Minor-faction objects never count, whatever their PlayerNumber.
            if (fgo.ActionStatus == ActionStatus.MinorFaction)
            {
                continue;
            }
            if (fgo.PlayerNumber == PlayerNumber)
            {
                if (fgo.UnitData.AttackPower > 0 || fgo.UnitData.MoveSpeed > 0)
                {
                    if (fgo.UnitData.ShipType != ShipType.Constructor)
                    {
                        totalCoreX += fgo.LocationCenter.X;
                        totalCoreY += fgo.LocationCenter.Y;
                        coreCount++;
                    }
                }
                if (fgo.UnitData.ShipType == ShipType.Constructor)
                {
                    constructorPoint = fgo.LocationCenter;
                }
                if (fgo.UnitData.ShipType == ShipType.Command_Station)
                {
                    commandPoint = fgo.LocationCenter;
                }
            }
            else
            {
                if (!Player.AreSameTeam(fgo.PlayerNumber, PlayerNumber))
                {
                    continue;
                }
                if (fgo.UnitData.AttackPower > 0 || fgo.UnitData.MoveSpeed > 0)
                {
                    if (fgo.UnitData.ShipType != ShipType.Constructor)
                    {
                        totalX += fgo.LocationCenter.X;
                        totalY += fgo.LocationCenter.Y;
                        count++;
                    }
                }
                if (fgo.UnitData.ShipType == ShipType.Constructor)
                {
                    alliedConstructorPoint = fgo.LocationCenter;
                }
                if (fgo.UnitData.ShipType == ShipType.Command_Station)
                {
                    alliedCommandPoint = fgo.LocationCenter;
                }
            }
        }
        // Single landmarks are checked before any average; a point that Mat.IsPointEmpty treats as
        // empty counts as absent.
        if (!Mat.IsPointEmpty(commandPoint))
        {
            return commandPoint;
        }
        if (!Mat.IsPointEmpty(constructorPoint))
        {
            return constructorPoint;
        }
        if (!Mat.IsPointEmpty(alliedCommandPoint))
        {
            return alliedCommandPoint;
        }
        if (!Mat.IsPointEmpty(alliedConstructorPoint))
        {
            return alliedConstructorPoint;
        }
        // An exception from Convert.ToInt32 is swallowed and leads to (0, 0), skipping the allied
        // average.
        try
        {
            if (coreCount > 0)
            {
                return ZenmevelPoint.Create(Convert.ToInt32(totalCoreX / coreCount), Convert.ToInt32(totalCoreY / coreCount));
            }
            if (count > 0)
            {
                return ZenmevelPoint.Create(Convert.ToInt32(totalX / count), Convert.ToInt32(totalY / count));
            }
        }
        catch
        {
        }
        return ZenmevelPoint.Create(0, 0);
    }

    /// <summary>
    /// Averages the positions of PlayerNumber's selected objects without the CanBeSelected test
    /// that SetSelectedCenter applies; no match or an exception during conversion gives (0, 0).
    /// </summary>
    public ZenmevelPoint GetSelectedUnitCenterAtPlanet(Planet P, int PlayerNumber)
    {
        if (P == null)
        {
            return ZenmevelPoint.Create(0, 0);
        }
        List<ForegroundObject> fgPlayerUnits = P.FgPlayerUnits;
        long totalX = 0L;
        long totalY = 0L;
        int count = 0;
        foreach (ForegroundObject fgo in fgPlayerUnits)
        {
            if (fgo.PlayerNumber != PlayerNumber || !fgo.IsSelected)
            {
                continue;
            }
            totalX += fgo.LocationCenter.X;
            totalY += fgo.LocationCenter.Y;
            count++;
        }
        try
        {
            if (count > 0)
            {
                return ZenmevelPoint.Create(Convert.ToInt32(totalX / count), Convert.ToInt32(totalY / count));
            }
        }
        catch
        {
        }
        return ZenmevelPoint.Create(0, 0);
    }

    /// <summary>
    /// Handles an attack click at CommandPoint. One pass collects the selection, with each selected
    /// unit's live modules, and checks what is under the cursor: an enemy or hostile minor-faction
    /// object becomes target, a friendly or friendly minor-faction object becomes altCommand. With
    /// no target but a friend under the cursor, the click becomes a move order onto that friend;
    /// otherwise at least one selected unit needs AttackPower above 0.
    /// </summary>
    private void SendAttackCommand(ZenmevelPoint CommandPoint)
    {
        List<ForegroundObject> fgPlayerUnits = CurrentPlanet.FgPlayerUnits;
        List<ForegroundObject> selected = new List<ForegroundObject>();
        ForegroundObject target = null;
        bool isFarZoom = GetIsFarZoom();
        ForegroundObject altCommand = null;
        foreach (ForegroundObject fgo in fgPlayerUnits)
        {
            // Modules are appended right after their parent, and the Contains checks stop a module
            // from being added twice when it is also selected on its own.
            if (fgo.IsSelected && fgo.CanBeSelected && (fgo.UnitData.ShipType != ShipType.ShipModule || !selected.Contains(fgo)))
            {
                selected.Add(fgo);
                if (fgo.Modules != null)
                {
                    foreach (ForegroundObject module in fgo.Modules)
                    {
                        if (module != null && !module.ToBeRemoved && module.Health > 0 && !selected.Contains(module))
                        {
                            selected.Add(module);
                        }
                    }
                }
            }
            // Hover state is refreshed for every unit, selected or not; if several objects are
            // under the cursor, the last matching one in list order sets target or altCommand.
            fgo.SetCursorIsOver(isFarZoom, true);
            if (!fgo.CursorIsOver)
            {
                continue;
            }
            if (fgo.ActionStatus == ActionStatus.MinorFaction)
            {
                switch (fgo.UnitData.MinorFactionStance)
                {
                case MinorFactionStance.PlayerAlly:
                case MinorFactionStance.AllyToAll:
                    altCommand = fgo;
                    break;
                case MinorFactionStance.EnemyToAll:
                case MinorFactionStance.AIAlly:
                    // A fully cloaked hostile minor-faction object cannot become the target.
                    if (fgo.CloakingLevel != CloakingLevel.Full)
                    {
                        target = fgo;
                    }
                    break;
                }
            }
            else if (!Player.AreSameTeam(fgo.PlayerNumber, LocalPlayerNumber))
            {
                target = fgo;
            }
            else
            {
                altCommand = fgo;
            }
        }
        // A friendly object under the cursor decides the order only when no target was found.
        if (target == null && altCommand != null)
        {
            SendMoveCommand(CommandPoint, altCommand);
            return;
        }
        if (selected.Count == 0 || target == null)
        {
            PlaySoundIfNotPlaying("Buzz", SoundType.Interface);
            return;
        }
        // The loop keeps scanning after the first armed unit but never changes the flag back once
        // it is true.
        bool enoughToAttackAtAll = false;
        foreach (ForegroundObject fgo in selected)
        {
            if (!enoughToAttackAtAll)
            {
                enoughToAttackAtAll = fgo.UnitData.AttackPower > 0;
            }
        }
        if (!enoughToAttackAtAll)
        {
            PlaySoundIfNotPlaying("Buzz", SoundType.Interface);
            return;
        }
        // A target whose PlayerAutoTargetLevel is None is refused with a buzz unless
        // CurrentPlanet.ControllingPlayer is within 0 to 7.
        if (target != null && target.UnitData.PlayerAutoTargetLevel != PlayerAutoTargetLevel.Normal && target.UnitData.PlayerAutoTargetLevel == PlayerAutoTargetLevel.None && (CurrentPlanet.ControllingPlayer < 0 || CurrentPlanet.ControllingPlayer >= 8))
        {
            PlaySound("Buzz", SoundType.Interface);
            return;
        }
        bool isGrouped = players[LocalPlayerNumber].GalaxySettings.IsShipMovementGrouped;
        if (ActiveKeyBinds[(int)KeyBind.GroupMoveModifier])
        {
            isGrouped = !isGrouped;
        }
        int slowestMove = -1;
        if (isGrouped)
        {
            foreach (ForegroundObject fgo in selected)
            {
                if (fgo.UnitData.MoveSpeed >= 1 && !fgo.UnitData.UsesTeleportation)
                {
                    if (slowestMove <= 0)
                    {
                        slowestMove = fgo.UnitData.MoveSpeed;
                    }
                    else if (fgo.UnitData.MoveSpeed < slowestMove)
                    {
                        slowestMove = fgo.UnitData.MoveSpeed;
                    }
                }
            }
        }
        int attackMove = (ActiveKeyBinds[(int)KeyBind.FreeRoamingDefenderMoveModifier] ? 2 : (ActiveKeyBinds[(int)KeyBind.AttackMove_Modifier] ? 1 : 0));
        // Queueing uses the Shift binding here, while the move order uses WaypointMoveModifier.
        int attackQueue = (ActiveKeyBinds[(int)KeyBind.Shift] ? 1 : 0);
        bool first = true;
        StringBuilder attackerNumbers = new StringBuilder(selected.Count * 7);
        foreach (ForegroundObject fgo in selected)
        {
            if (first)
            {
                first = false;
            }
            else
            {
                attackerNumbers.Append(",");
            }
            attackerNumbers.Append(fgo.FGObjectNumber);
        }
        // attackerNumbers is never empty here, since selected held at least one unit.
        if (attackerNumbers.Length > 0)
        {
            GameCommand command = GameCommand.Create(GameCommandType.SetAttackTarget, false);
            command.Fill(attackerNumbers, target.FGObjectNumber, attackMove, attackQueue, slowestMove, 0);
            RequestGameCommand(command);
        }
    }

    /// <summary>
    /// Attack order for an explicit target list; the caller supplies the attack-move, queue and
    /// speed values instead of this method reading key binds. Targets is changed in place: entries
    /// whose PlayerAutoTargetLevel is None are removed, and if none remain the method returns
    /// without sound. RequestAutoTargetSort is sent as 1 or 0.
    /// </summary>
    public void SendAttackCommand(List<ForegroundObject> Targets, int AttackMove, int AttackQueue, int SlowestMove, bool RequestAutoTargetSort)
    {
        List<ForegroundObject> fgPlayerUnits = CurrentPlanet.FgPlayerUnits;
        List<ForegroundObject> selected = new List<ForegroundObject>();
        bool isFarZoom = GetIsFarZoom();
        foreach (ForegroundObject fgo in fgPlayerUnits)
        {
            if (fgo.IsSelected && fgo.CanBeSelected && (fgo.UnitData.ShipType != ShipType.ShipModule || !selected.Contains(fgo)))
            {
                selected.Add(fgo);
                if (fgo.Modules != null)
                {
                    foreach (ForegroundObject module in fgo.Modules)
                    {
                        if (module != null && !module.ToBeRemoved && module.Health > 0 && !selected.Contains(module))
                        {
                            selected.Add(module);
                        }
                    }
                }
            }
        }
        // These checks run before Targets is filtered, so a list of only None-level targets passes
        // them and then returns without sound below.
        if (selected.Count == 0 || Targets.Count == 0)
        {
            PlaySoundIfNotPlaying("Buzz", SoundType.Interface);
            return;
        }
        bool enoughToAttackAtAll = false;
        foreach (ForegroundObject fgo in selected)
        {
            if (!enoughToAttackAtAll)
            {
                enoughToAttackAtAll = fgo.UnitData.AttackPower > 0;
            }
            if (enoughToAttackAtAll)
            {
                break;
            }
        }
        if (!enoughToAttackAtAll)
        {
            PlaySoundIfNotPlaying("Buzz", SoundType.Interface);
            return;
        }
        // Stepping i back after RemoveAt keeps the next element from being skipped; e.g. with
        // levels None, None, Normal both None entries go.
        for (int i = 0; i < Targets.Count; i++)
        {
            if (Targets[i].UnitData.PlayerAutoTargetLevel == PlayerAutoTargetLevel.None)
            {
                Targets.RemoveAt(i);
                i--;
            }
        }
        if (Targets.Count == 0)
        {
            return;
        }
        bool first = true;
        StringBuilder attackerNumbers = new StringBuilder(selected.Count * 7);
        foreach (ForegroundObject fgo in selected)
        {
            if (first)
            {
                first = false;
            }
            else
            {
                attackerNumbers.Append(",");
            }
            attackerNumbers.Append(fgo.FGObjectNumber);
        }
        first = true;
        StringBuilder targetNumbers = new StringBuilder(Targets.Count * 7);
        foreach (ForegroundObject target in Targets)
        {
            if (first)
            {
                first = false;
            }
            else
            {
                targetNumbers.Append(",");
            }
            targetNumbers.Append(target.FGObjectNumber);
        }
        if (attackerNumbers.Length > 0 && targetNumbers.Length > 0)
        {
            GameCommand command = GameCommand.Create(GameCommandType.SetAttackTarget, false);
            // Attackers and targets both go as comma-separated FGObjectNumber lists, e.g. "12,15"
            // and "40,41".
            command.Fill(attackerNumbers, targetNumbers, AttackMove, AttackQueue, SlowestMove, 0, RequestAutoTargetSort ? 1 : 0);
            RequestGameCommand(command);
        }
    }

    /// <summary>
    /// Orders the selection to travel by wormholes toward DestinationPlanet, sent as "A" followed
    /// by its PlanetNumber. If the planet is not KnownToHumans, only scouts are included; with no
    /// eligible unit nothing is sent and no sound plays. Unlike the move order, Shift gives the
    /// queue flag and stationary units are not filtered out.
    /// </summary>
    private void SendWormholeCommand(Planet DestinationPlanet, bool IsImplicitWormholeChoice)
    {
        List<ForegroundObject> fgPlayerUnits = CurrentPlanet.FgPlayerUnits;
        bool attackQueue = ActiveKeyBinds[(int)KeyBind.Shift];
        List<ForegroundObject> newCurrentMovers = new List<ForegroundObject>();
        int slowestMove = -1;
        bool isGrouped = players[LocalPlayerNumber].GalaxySettings.IsShipMovementGrouped;
        if (ActiveKeyBinds[(int)KeyBind.GroupMoveModifier])
        {
            isGrouped = !isGrouped;
        }
        foreach (ForegroundObject fgo in fgPlayerUnits)
        {
            if (fgo.IsSelected && fgo.CanBeSelected && (DestinationPlanet.KnownToHumans() || fgo.UnitData.IsScout))
            {
                newCurrentMovers.Add(fgo);
                if (isGrouped && fgo.UnitData.MoveSpeed >= 1 && !fgo.UnitData.UsesTeleportation)
                {
                    if (slowestMove <= 0)
                    {
                        slowestMove = fgo.UnitData.MoveSpeed;
                    }
                    else if (fgo.UnitData.MoveSpeed < slowestMove)
                    {
                        slowestMove = fgo.UnitData.MoveSpeed;
                    }
                }
            }
        }
        int attackMove = (ActiveKeyBinds[(int)KeyBind.FreeRoamingDefenderMoveModifier] ? 2 : (ActiveKeyBinds[(int)KeyBind.AttackMove_Modifier] ? 1 : 0));
        StringBuilder sb = new StringBuilder(newCurrentMovers.Count * 7);
        bool first = true;
        foreach (ForegroundObject fgo in newCurrentMovers)
        {
            if (first)
            {
                first = false;
            }
            else
            {
                sb.Append(",");
            }
            sb.Append(fgo.FGObjectNumber);
        }
        if (sb.Length > 0)
        {
            GameCommand command = GameCommand.Create(GameCommandType.SetWormholePath, false);
            command.Fill(sb, "A" + DestinationPlanet.PlanetNumber, attackMove, attackQueue ? 1 : 0, slowestMove, IsImplicitWormholeChoice ? 1 : 0);
            RequestGameCommand(command);
        }
    }

    /// <summary>
    /// Returns the hop list from StartPlanet to DestPlanet, without StartPlanet and ending with
    /// DestPlanet, or an empty list. A direct link returns just DestPlanet. Otherwise
    /// FindDistancesFromOtherPlanetsNonSim is called with StartPlanet as origin, and the walk runs
    /// backwards from DestPlanet using each planet's DistanceFromOtherPlanet and
    /// HasFriendlyPathToOtherPlanet.
    /// </summary>
    public List<Planet> FindShortestPathBetweenPlanetsNonSim(Planet StartPlanet, Planet DestPlanet, bool PreferFriendliness, bool RequireVisibility)
    {
        List<Planet> result = new List<Planet>();
        if (DestPlanet.LinkedPlanets.Contains(StartPlanet) && (!RequireVisibility || StartPlanet.HumansCanSeeLinkTo(DestPlanet)))
        {
            result.Add(DestPlanet);
            return result;
        }
        MapGenerator.FindDistancesFromOtherPlanetsNonSim(Instance.LocalPlayerNumber, PreferFriendliness, RequireVisibility, new Planet[] { StartPlanet });
        Planet walkPlanet = DestPlanet;
        result.Add(DestPlanet);
        Planet nextPlanet = null;
        while (walkPlanet != StartPlanet)
        {
            nextPlanet = null;
            // The first visible link is the default choice; StartPlanet ends the search at once; a
            // neighbour with a friendly path replaces one without, if it is not already on the
            // path; otherwise a neighbour nearer than walkPlanet replaces the choice unless that
            // trades a friendly-path choice for one without.
            foreach (Planet linkedPlanet in walkPlanet.LinkedPlanets)
            {
                if (RequireVisibility && !walkPlanet.HumansCanSeeLinkTo(linkedPlanet))
                {
                    continue;
                }
                if (nextPlanet == null)
                {
                    nextPlanet = linkedPlanet;
                }
                else
                {
                    if (linkedPlanet == StartPlanet)
                    {
                        nextPlanet = linkedPlanet;
                        break;
                    }
                    if (linkedPlanet.HasFriendlyPathToOtherPlanet && !nextPlanet.HasFriendlyPathToOtherPlanet && !result.Contains(linkedPlanet))
                    {
                        nextPlanet = linkedPlanet;
                    }
                    else if (linkedPlanet.DistanceFromOtherPlanet < walkPlanet.DistanceFromOtherPlanet && (!nextPlanet.HasFriendlyPathToOtherPlanet || linkedPlanet.HasFriendlyPathToOtherPlanet))
                    {
                        nextPlanet = linkedPlanet;
                    }
                }
            }
            // No choice, or a choice already on the path, ends the walk so it cannot cycle; the
            // partial path is then checked below.
            if (nextPlanet != null && !result.Contains(nextPlanet))
            {
                walkPlanet = nextPlanet;
                result.Add(nextPlanet);
                continue;
            }
            break;
        }
        // After reversing, a complete walk starts with StartPlanet, which is removed; a walk that
        // never reached it is kept only when RequireVisibility is false.
        result.Reverse();
        if (result.Count > 0)
        {
            if (result[0] == StartPlanet)
            {
                result.RemoveAt(0);
            }
            else if (RequireVisibility)
            {
                result.Clear();
                return result;
            }
            if (result.Count > 0)
            {
                // Each step must be linked from the one before it, starting at StartPlanet, and
                // any gap empties the result; e.g. a walk that stopped short survives only if its
                // first planet links to StartPlanet and each later one to the one before it.
                Planet linkingPlanet = StartPlanet;
                foreach (Planet pathStep in result)
                {
                    if (!linkingPlanet.LinkedPlanets.Contains(pathStep))
                    {
                        result.Clear();
                        return result;
                    }
                    linkingPlanet = pathStep;
                }
            }
        }
        return result;
    }
}
