/*
 * Finishes a unit relative-strength export that is split across several processes, and turns the
 * local player's current selection into game commands. In the export, every worker process writes
 * its own part file and exits, while process 1 polls for those part files and merges them before
 * writing an Excel-XML chart and a compact data file. The command methods scan
 * CurrentPlanet.FgPlayerUnits for units with IsSelected and CanBeSelected set, read modifier keys
 * from DirectInputWrapper, and pass comma-separated FGObjectNumber lists to RequestGameCommand.
 * The viewport helpers share one fallback order for choosing a point to centre on, and
 * SelectedCenter is recomputed after each move order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography;

#pragma warning disable 472

namespace AIWar
{
    public partial class Game : Form
    {
        #region Vehicle Export functions


        /// <summary>
        /// Runs at most once, guarded by UnitRelativeHasFinished. UnitTypesCoreIndex picks the
        /// role: above 1 is a worker, 1 is the merging process, and anything lower writes the
        /// outputs straight from its own results and then exits.
        /// </summary>
        void FinishExportUnitRelativeChart()
        {
            if (UnitRelativeHasFinished)
                return;
            // The flag is set before any file work so that a second call during the DoEvents
            // pumping below returns at once instead of starting a second export.
            UnitRelativeHasFinished = true;
            // Worker path: each result is serialized with CreateStateString into
            // UnitTypesCoreFilename. The old file is deleted first because AppendAllText would
            // otherwise add to stale content. The process then exits.
            if (UnitTypesCoreIndex > 1)
            {
                StringBuilder sb = new StringBuilder();
                foreach (UnitRelativeStrengthResult res in this.UnitRelativeStrengthResults)
                {
                    res.CreateStateString(sb);
                }
                if (File.Exists(this.UnitTypesCoreFilename))
                    File.Delete(this.UnitTypesCoreFilename);
                File.AppendAllText(this.UnitTypesCoreFilename, sb.ToString());
                Application.Exit();
            }
            else //main
            {
                // Only process 1 waits for the other processes. Their files are expected to be
                // named by process number, starting at 2.
                if (UnitTypesCoreIndex == 1)
                {
                    // Slot i holds process i + 2. For example, with UnitTypesNumberOfCores = 4 the
                    // paths end in UnitRelativeDataPart2.dat, Part3.dat and Part4.dat.
                    string[] otherFilenames = new string[UnitTypesNumberOfCores - 1];
                    bool[] otherSuccess = new bool[UnitTypesNumberOfCores - 1];
                    for (int i = 0; i < otherFilenames.Length; i++)
                    {
                        otherFilenames[i] = Configuration.GetLocalApplicationDataFolder() + "Data\\UnitRelativeDataPart" + (i + 2).ToString() + ".dat";
                    }
                    // Any non-empty value works here. It only makes the while loop run at least
                    // once, because localStatus is cleared at the top of each pass.
                    string localStatus = "2";
                    while (localStatus != "")
                    {
                        localStatus = "";
                        for (int i = 0; i < otherSuccess.Length; i++)
                        {
                            // A part file that has already been read is marked in otherSuccess and
                            // skipped, so its results are merged only once.
                            if (otherSuccess[i] == false)
                            {
                                // A missing file adds its process number to the status list. For
                                // example, if parts 2 and 4 are absent, the title becomes "Waiting
                                // for core(s) 2, 4".
                                if (!File.Exists(otherFilenames[i]))
                                {
                                    if (localStatus != "")
                                        localStatus += ", ";
                                    localStatus += (i + 2).ToString();
                                }
                                else
                                {
                                    string[] lines = File.ReadAllLines(otherFilenames[i]);
                                    otherSuccess[i] = true;
                                    foreach (string line in lines)
                                    {
                                        // Lines that CreateFromStateString cannot parse come back
                                        // as null and are dropped.
                                        UnitRelativeStrengthResult res = UnitRelativeStrengthResult.CreateFromStateString(line);
                                        if (res != null)
                                            UnitRelativeStrengthResults.Add(res);
                                    }
                                }
                            }
                        }
                        if (localStatus != "")
                            this.Text = "Waiting for core(s) " + localStatus;
                        // Pumping messages around the 200 ms sleep keeps the window responsive and
                        // lets the title update while polling. The loop ends only once every part
                        // file has been found and read.
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(200);
                        Application.DoEvents();
                    }
                }
                this.Text = "Writing files...";
                // Gathers every unit type that appears as attacker or defender in any result. The
                // bool value is unused; the dictionary serves as a set.
                Dictionary<ForegroundObjectType, bool> types = new Dictionary<ForegroundObjectType, bool>();
                foreach (UnitRelativeStrengthResult res in this.UnitRelativeStrengthResults)
                {
                    types[res.AttackingType] = true;
                    types[res.DefendingType] = true;
                }
                List<ForegroundUnitType> actualTypes = new List<ForegroundUnitType>();
                // Types are resolved through player 0's UnitTypes. A type missing from that map
                // appears on neither axis of the chart or the data file.
                Dictionary<ForegroundObjectType, ForegroundUnitType> curTypes = players[0].UnitTypes;
                foreach (ForegroundObjectType type in types.Keys)
                {
                    if (curTypes.ContainsKey(type))
                        actualTypes.Add(curTypes[type]);
                }
                // Orders the types by ShortName, and by the enum's name text when two short names
                // match, so rows and columns share one ordering.
                actualTypes.Sort(delegate(ForegroundUnitType r1, ForegroundUnitType r2)
                {
                    int val = r1.ShortName.CompareTo(r2.ShortName);
                    if (val == 0)
                        val = r1.Type.ToString().CompareTo(r2.Type.ToString());
                    return val;
                }
                );
                // Builds an attacker → defender → result lookup. If one pair appears more than
                // once, the result seen last wins.
                Dictionary<ForegroundObjectType, Dictionary<ForegroundObjectType, UnitRelativeStrengthResult>> results = new Dictionary<ForegroundObjectType, Dictionary<ForegroundObjectType, UnitRelativeStrengthResult>>();
                foreach (UnitRelativeStrengthResult result in this.UnitRelativeStrengthResults)
                {
                    if (!results.ContainsKey(result.AttackingType))
                        results[result.AttackingType] = new Dictionary<ForegroundObjectType, UnitRelativeStrengthResult>();
                    results[result.AttackingType][result.DefendingType] = result;
                }
                string path = Configuration.GetLocalApplicationDataFolder() + "Data\\UnitRelativeChart.xml";
                ExcelDataTable schemasTable = new ExcelDataTable();
                schemasTable.TableName = "Relative Ship Strengths " + GameVersionString;
                ExcelDataRow headerRow = schemasTable.AddRow();
                // The text is escaped as &gt; because the cell content is written into XML.
                headerRow.AddCell("Attacking --&gt;", "s22");
                foreach (ForegroundUnitType header in actualTypes)
                {
                    headerRow.AddCell(header.ShortName, "s22");
                }
                // swapStyle alternates the styles of emitted rows: s22/s23 on one row, s27/s26 on
                // the next. It flips only when a row is actually added, so skipped types do not
                // break the banding.
                bool swapStyle = false;
                string style;
                UnitRelativeStrengthResult attack;
                foreach (ForegroundUnitType faceRow in actualTypes)
                {
                    // A row is emitted only for a type with AttackPower above zero that has at
                    // least one result as attacker. Columns still list every type.
                    if (faceRow.AttackPower > 0 && results.ContainsKey(faceRow.Type))
                    {
                        ExcelDataRow row = schemasTable.AddRow();
                        row.AddCell(faceRow.ShortName, swapStyle ? "s27" : "s22");
                        foreach (ForegroundUnitType defend in actualTypes)
                        {
                            if (swapStyle)
                                style = "s26";
                            else
                                style = "s23";
                            if (results.ContainsKey(faceRow.Type) && results[faceRow.Type].ContainsKey(defend.Type))
                                attack = results[faceRow.Type][defend.Type];
                            else
                                attack = null;
                            // Fights that reach MAX_RELATIVE_TIME show as ">{max}s". Fights the
                            // attacker survived show time and health; for example, TimeTaken 1234
                            // and health 57 become "1,234s 57%". Losses and pairs with no data are
                            // left blank.
                            if (attack != null && attack.TimeTaken >= MAX_RELATIVE_TIME)
                                row.AddCell("&gt;" + MAX_RELATIVE_TIME + "s", style);
                            else if (attack != null && attack.ShipsRemaining > 0)
                                row.AddCell(attack.TimeTaken.ToString("#,##0") + "s " + attack.HealthPercentRemaining.ToString("##0") + "%", style);
                            else
                                row.AddCell("", style);
                        }
                        swapStyle = !swapStyle;
                    }
                }
                ExcelExport.ExportExcel(path, schemasTable);

                actualTypes.Sort(delegate(ForegroundUnitType r1, ForegroundUnitType r2)
                {
                    int val = r1.ShortName.CompareTo(r2.ShortName);
                    if (val == 0)
                        val = r1.Type.ToString().CompareTo(r2.Type.ToString());
                    return val;
                }
                );
                // The data file holds one line per attacker, written as
                // "attacker|defender,health,time:defender,health,time". For example:
                // "5|7,80,42:9,15,300". Types are written as their integer enum values, and no
                // trailing newline is added.
                string filename = Configuration.GetLocalApplicationDataFolder() + "Data\\UnitRelative.dat";
                if (File.Exists(filename))
                    File.Delete(filename);
                StringBuilder sb = new StringBuilder();
                UnitRelativeStrengthResult fightTo;
                foreach (ForegroundUnitType line1 in actualTypes)
                {
                    if (results.ContainsKey(line1.Type))
                    {
                        // The newline goes before every line except the first, so the file does
                        // not end in a blank line.
                        if (sb.Length > 0)
                            sb.Append(Environment.NewLine);
                        sb.Append((int)line1.Type + "|");
                        bool first = true;
                        foreach (ForegroundUnitType line2 in actualTypes)
                        {
                            if (results.ContainsKey(line1.Type) && results[line1.Type].ContainsKey(line2.Type))
                                fightTo = results[line1.Type][line2.Type];
                            else
                                fightTo = null;
                            if (fightTo != null)
                            {
                                // The first defender entry gets no ':' separator; each later entry
                                // is preceded by one.
                                if (first)
                                    first = false;
                                else
                                    sb.Append(":");
                                sb.Append((int)line2.Type + "," + fightTo.HealthPercentRemaining + "," + fightTo.TimeTaken);
                            }
                        }
                    }
                }
                File.AppendAllText(filename, sb.ToString());

                // Process 1 stays open and reports the merged scenario count in the title. Any
                // process index below 1 exits after writing.
                if (UnitTypesCoreIndex == 1)
                    this.Text = "Export Completed Successfully for " + UnitRelativeStrengthResults.Count.ToString("#,##0") + " combat scenarios.";
                else
                    Application.Exit();
            }
        }

        #endregion

        #region Keyboard and Mouse Handling

        /// <summary>
        /// Returns without action while any of the listed dialog windows is visible or while the
        /// form lacks focus.
        /// </summary>
        public void ButtonUp(Keys Key)
        {
            if (AIWar.Windows.SendInGameMessage.Instance.Visible || AIWar.Windows.EditPlanetNotes.Instance.Visible || AIWar.Windows.Settings.Instance.Visible || AIWar.Windows.GameEditPlayers.Instance.Visible)
                return;
            if (this.Focused == false)
                return;
        }
        #endregion

        #region game to server

        /// <summary>
        /// Appends to an existing builder. A comma is added only when the builder already has
        /// content, so the caller can extend a list it has started.
        /// </summary>
        public void GetSelectedShipsAsCommaDelimitedFGObjectNumberList(StringBuilder stringBuilder, ref int SlowestMovementOfSelectedShips, bool IncludeStationaryShips, bool IncludeModulesOfShips)
        {
            foreach (ForegroundObject fgo in CurrentPlanet.FgPlayerUnits)
            {
                if (fgo.IsSelected && fgo.CanBeSelected)
                {
                    // Units with MoveSpeed 0 are left out unless IncludeStationaryShips is set.
                    if (fgo.MoveSpeed != 0 || IncludeStationaryShips)
                    {
                        if (stringBuilder.Length != 0)
                            stringBuilder.Append(",");
                        stringBuilder.Append(fgo.FGObjectNumber);
                        // Tracks the slowest unit while ignoring teleporters and speeds below 1. A
                        // value of 0 or less in the ref parameter means "none yet", so callers
                        // should start it at -1 or 0. For example, speeds 40, 25 and 60 leave 25.
                        if (fgo.UnitData.MoveSpeed >= 1 && !fgo.UnitData.UsesTeleportation)
                        {
                            if (SlowestMovementOfSelectedShips <= 0)
                                SlowestMovementOfSelectedShips = fgo.UnitData.MoveSpeed;
                            else if (fgo.UnitData.MoveSpeed < SlowestMovementOfSelectedShips)
                                SlowestMovementOfSelectedShips = fgo.UnitData.MoveSpeed;
                        }
                        // Module numbers follow their parent's number. Modules themselves are not
                        // checked for selection, speed or removal.
                        if (IncludeModulesOfShips && fgo.Modules != null)
                        {
                            foreach (ForegroundObject mod in fgo.Modules)
                            {
                                if (mod != null)
                                {
                                    stringBuilder.Append(",").Append(mod.FGObjectNumber);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each flag becomes true if any selected moving unit has the property. The only exception
        /// is IsAttackMove, which free-roaming overrides.
        /// </summary>
        public void SetMoveFlagsFromSelectedShips(out bool IsGroupMove, out bool IsFormationMove, out bool IsAttackMove, out bool IsFreeRoamingDefenderMove)
        {
            IsGroupMove = false;
            IsFormationMove = false;
            IsAttackMove = false;
            IsFreeRoamingDefenderMove = false;
            foreach (ForegroundObject fgo in CurrentPlanet.FgPlayerUnits)
            {
                if (fgo.IsSelected && fgo.CanBeSelected && fgo.MoveSpeed != 0)
                {
                    if (fgo.OverridingSpeed > 0)
                        IsGroupMove = true;
                    if (fgo.FormationOffsetX != 0 || fgo.FormationOffsetY != 0)
                        IsFormationMove = true;
                    // Once any free-roaming unit is seen, IsAttackMove is forced back to false and
                    // cannot be set again later in the loop. For example, an attack-moving unit
                    // followed by a free-roaming unit yields false for attack and true for free
                    // roaming.
                    if (fgo.IsFreeRoaming)
                    {
                        IsFreeRoamingDefenderMove = true;
                        IsAttackMove = false;
                    }
                    else if (fgo.IsAttackMoving == true && IsFreeRoamingDefenderMove == false)
                        IsAttackMove = true;
                }
            }
        }


        /// <summary>
        /// Splits the selection into movers and stationary units. Stationary units that have a
        /// build queue and buy categories get a gather point instead of a move. Movers go into
        /// transport, assist or plain-move groups, and each non-empty group becomes its own
        /// command. ClickedAlly is the friendly unit under the cursor and may be null.
        /// </summary>
        public void SendMoveCommand(ZenmevelPoint CommandPoint, ForegroundObject ClickedAlly)
        {
            List<ForegroundObject> ships = CurrentPlanet.FgPlayerUnits;
            List<ForegroundObject> selected = new List<ForegroundObject>();
            List<ForegroundObject> nonMover = new List<ForegroundObject>();
            List<ForegroundObject> moveToGather = new List<ForegroundObject>();

            foreach (ForegroundObject fgo in ships)
            {
                if (fgo.IsSelected && fgo.CanBeSelected)
                {
                    if (fgo.MoveSpeed == 0)
                    {
                        if (fgo.UnitData.HasBuildQueue && fgo.UnitData.BuyCategories.Length > 0)
                            moveToGather.Add(fgo);
                        nonMover.Add(fgo);
                    }
                    else
                        selected.Add(fgo);
                }
            }
            // If nothing can move or take a gather point, the method returns. It plays a buzz only
            // when something was actually selected.
            if (selected.Count == 0 && moveToGather.Count == 0)
            {
                if (nonMover.Count > 0)
                    PlaySoundIfNotPlaying("Buzz", SoundType.Interface);
                return;
            }
            // Gather points are set only when the selection contains no mobile units. Any mover
            // clears the gather list.
            if (selected.Count > 0)
            {
                foreach (ForegroundObject fgo in nonMover)
                {
                    selected.Remove(fgo);
                }
                this.SetSelectedCenter();
                moveToGather.Clear();
            }

            // Holding G inverts the player's grouped-movement setting for this order only.
            bool isGrouped = this.players[this.LocalPlayerNumber].IsShipMovementGrouped;
            if (DirectInputWrapper.KeyDownG)
                isGrouped = !isGrouped;

            #region Speed determination
            // Stays -1 when movement is not grouped or when no qualifying unit exists. Otherwise
            // it is the lowest MoveSpeed of at least 1 among non-teleporting movers, and that
            // speed is passed on so the group moves together.
            int SlowestMovementOfSelectedShips = -1;
            if (isGrouped == true)
            {
                foreach (ForegroundObject fgo in selected)
                {
                    if (fgo.UnitData.MoveSpeed >= 1 && !fgo.UnitData.UsesTeleportation)
                    {
                        if (SlowestMovementOfSelectedShips <= 0)
                            SlowestMovementOfSelectedShips = fgo.UnitData.MoveSpeed;
                        else if (fgo.UnitData.MoveSpeed < SlowestMovementOfSelectedShips)
                            SlowestMovementOfSelectedShips = fgo.UnitData.MoveSpeed;
                    }
                }
            }
            #endregion

            bool AttackMove = DirectInputWrapper.KeyDownJ;
            int AttackQueue = 0;
            // V takes precedence over Alt: V gives queue mode 2, Alt gives 1, and neither gives 0.
            if (DirectInputWrapper.KeyDownV)
                AttackQueue = 2;
            else if (DirectInputWrapper.KeyDownAlt)
                AttackQueue = 1;
            int WillBeRemoved = 0;
            if (DirectInputWrapper.KeyDownShift)
                WillBeRemoved = 1;
            bool first = true;
            GameCommand command;
            bool firstTransport = true;
            StringBuilder transports = new StringBuilder();
            bool firstAssist = true;
            StringBuilder assisters = new StringBuilder();
            StringBuilder others = new StringBuilder(selected.Count * 7);
            foreach (ForegroundObject fgo in selected)
            {
                // A mover boards ClickedAlly if it can be transported and the ally has capacity,
                // is not self-building, and does not block entry. A unit never targets itself.
                if (fgo.UnitData.CanBeTransported && ClickedAlly != null && !ReferenceEquals(ClickedAlly, fgo) && ClickedAlly.UnitData.TransportCapacity > 0 && !ClickedAlly.IsSelfBuilding && !ClickedAlly.UnitData.BlocksShipsFromEnteringTransport)
                {
                    if (firstTransport)
                        firstTransport = false;
                    else
                        transports.Append(",");
                    transports.Append(fgo.FGObjectNumber);
                }
                else
                {
                    // Engineers and repair tugs that do not repair everything nearby are sent to
                    // assist the clicked ally. The continue keeps them out of the plain move list.
                    // Without a clicked ally, they fall through and move normally.
                    if (fgo.UnitData.EngineeringRange > 0 || fgo.UnitData.MobileRepairTugBelowPercent > 0)
                    {
                        if (!fgo.UnitData.RepairsAllNearby)
                        {
                            if (ClickedAlly != null && !ReferenceEquals(ClickedAlly, fgo))
                            {
                                if (firstAssist)
                                    firstAssist = false;
                                else
                                    assisters.Append(",");
                                assisters.Append(fgo.FGObjectNumber);
                                continue;
                            }
                        }
                    }
                    if (first)
                        first = false;
                    else
                        others.Append(",");
                    others.Append(fgo.FGObjectNumber);
                }
            }

            if (transports.Length > 0 && ClickedAlly != null)
            {
                command = GameCommand.Create(GameCommandType.SetTransportTarget, false);
                command.Fill(transports, ClickedAlly.FGObjectNumber, AttackQueue, WillBeRemoved, SlowestMovementOfSelectedShips);
                this.RequestGameCommand(command);
            }
            if (assisters.Length > 0 && ClickedAlly != null)
            {
                command = GameCommand.Create(GameCommandType.SetAssistTarget, false);
                command.Fill(assisters, ClickedAlly.FGObjectNumber, AttackQueue, WillBeRemoved, SlowestMovementOfSelectedShips);
                this.RequestGameCommand(command);
            }

            if (others.Length > 0)
            {
                ZenmevelPoint pt = CommandPoint;
                // Holding J sends the plain movers as an attack-move using SetFormation; otherwise
                // they get SetMoveDestination. Both carry the same queue, remove, and speed
                // values.
                if (AttackMove)
                {
                    command = GameCommand.Create(GameCommandType.SetFormation, false);
                    command.Fill(others, pt.X, pt.Y, AttackQueue, WillBeRemoved, SlowestMovementOfSelectedShips, AttackMove ? 1 : 0);
                }
                else
                {
                    command = GameCommand.Create(GameCommandType.SetMoveDestination, false);
                    command.Fill(others, pt.X, pt.Y, AttackQueue, WillBeRemoved, SlowestMovementOfSelectedShips);
                }
                this.RequestGameCommand(command);
            }
            foreach (ForegroundObject fgo in moveToGather)
            {
                command = GameCommand.Create(GameCommandType.SetGatherPoint, false);
                // A gatherer that is itself the clicked unit gets coordinates 0,0 instead of the
                // clicked point.
                command.Fill(fgo.FGObjectNumber, (ReferenceEquals(fgo, ClickedAlly)) ? 0 : CommandPoint.X, (ReferenceEquals(fgo, ClickedAlly)) ? 0 : CommandPoint.Y, AttackQueue);
                this.RequestGameCommand(command);
            }
            this.SetSelectedCenter();
        }

        /// <summary>
        /// Averages the centres of all selectable selected units on the current planet. Sums are
        /// kept as long so many large coordinates cannot overflow. Division truncates, so X values
        /// 10 and 15 give 12.
        /// </summary>
        public void SetSelectedCenter()
        {
            long totalX = 0;
            long totalY = 0;
            int count = 0;
            foreach (ForegroundObject fgo in CurrentPlanet.FgPlayerUnits)
            {
                if (fgo.IsSelected && fgo.CanBeSelected)
                {
                    totalX += fgo.LocationCenter.X;
                    totalY += fgo.LocationCenter.Y;
                    count++;
                }
            }
            // If the average does not fit in an int, Convert.ToInt32 throws. The empty catch then
            // leaves SelectedCenter at its previous value.
            try
            {
                if (count > 0)
                    this.SelectedCenter = ZenmevelPoint.Create(Convert.ToInt32(totalX / count), Convert.ToInt32(totalY / count));
                else
                    this.SelectedCenter = ZenmevelPoint.Create(0, 0);
            }
            catch { }
        }
        /// <summary>
        /// Centres the view on the wormhole that leads back to WormholeFrom. If no such wormhole is
        /// found, it falls back to GetFriendlyUnitCenterAtPlanet for the local player.
        /// </summary>
        public void SetViewportCenteredOnWormhole(Planet WormholeFrom)
        {
            ZenmevelPoint worm = ZenmevelPoint.Create(0, 0);
            foreach (OtherObject oo in CurrentPlanet.FgWormholes)
            {
                if (ReferenceEquals(oo.WormholeEndpoint, WormholeFrom))
                {
                    worm = oo.LocationCenter;
                    break;
                }
            }
            if (Mat.IsPointEmpty(worm))
                worm = this.GetFriendlyUnitCenterAtPlanet(this.CurrentPlanet, this.LocalPlayerNumber);
            Direct3DWrapper.SetViewportCenter(worm.X, worm.Y);
        }
        /// <summary>
        /// Centres the view in this order: the friendly-unit centre, then an allied orbital command
        /// station, then the origin.
        /// </summary>
        public void SetViewportCenteredOnFriendlyUnits()
        {
            if (CurrentPlanet == null)
                return;
            ZenmevelPoint pointToLookAt = this.GetFriendlyUnitCenterAtPlanet(CurrentPlanet, this.LocalPlayerNumber);
            if (Mat.IsPointEmpty(pointToLookAt) && CurrentPlanet.OrbitalCommandStation != null && Player.AreSameTeam(CurrentPlanet.OrbitalCommandStation.PlayerNumber, this.LocalPlayerNumber))
                pointToLookAt = CurrentPlanet.OrbitalCommandStation.LocationCenter;
            if (Mat.IsPointEmpty(pointToLookAt))
                pointToLookAt = ZenmevelPoint.Create(0, 0);
            Direct3DWrapper.SetViewportCenter(pointToLookAt.X, pointToLookAt.Y);
        }
        /// <summary>
        /// Unlike the friendly-unit version, this leaves the view unchanged when no selected unit
        /// yields a point.
        /// </summary>
        public void SetViewportCenteredOnSelectedUnits()
        {
            if (CurrentPlanet == null)
                return;
            ZenmevelPoint pointToLookAt = this.GetSelectedUnitCenterAtPlanet(CurrentPlanet, this.LocalPlayerNumber);
            if (Mat.IsPointEmpty(pointToLookAt))
                return;
            Direct3DWrapper.SetViewportCenter(pointToLookAt.X, pointToLookAt.Y);
        }

        /// <summary>
        /// Picks a point in priority order: own command station, own constructor, allied command
        /// station, allied constructor, the average of own units, the average of allied units, then
        /// the origin. Minor-faction units are ignored entirely.
        /// </summary>
        public ZenmevelPoint GetFriendlyUnitCenterAtPlanet(Planet P, int PlayerNumber)
        {
            if (P == null)
                return ZenmevelPoint.Create(0, 0);
            List<ForegroundObject> ships = P.FgPlayerUnits;

            long totalX = 0;
            long totalY = 0;
            int count = 0;
            long totalCoreX = 0;
            long totalCoreY = 0;
            int coreCount = 0;

            ZenmevelPoint commandPoint = ZenmevelPoint.Create(0, 0);
            ZenmevelPoint constructorPoint = ZenmevelPoint.Create(0, 0);
            ZenmevelPoint alliedConstructorPoint = ZenmevelPoint.Create(0, 0);
            ZenmevelPoint alliedCommandPoint = ZenmevelPoint.Create(0, 0);
            foreach (ForegroundObject fgo in ships)
            {
                if (fgo.ActionStatus == ActionStatus.MinorFaction)
                    continue;
                if (fgo.PlayerNumber == PlayerNumber)
                {
                    // Only units that can attack or move, and are not constructors, count toward
                    // the averages.
                    if (fgo.UnitData.AttackPower > 0 || fgo.UnitData.MoveSpeed > 0)
                    {
                        if (fgo.UnitData.ShipType != ShipType.Constructor)
                        {
                            totalCoreX += fgo.LocationCenter.X;
                            totalCoreY += fgo.LocationCenter.Y;
                            coreCount++;
                        }
                    }
                    // When there are several constructors or command stations, the one last in the
                    // list wins.
                    if (fgo.UnitData.ShipType == ShipType.Constructor)
                        constructorPoint = fgo.LocationCenter;
                    if (fgo.UnitData.ShipType == ShipType.Command_Station)
                        commandPoint = fgo.LocationCenter;
                }
                else if (Player.AreSameTeam(fgo.PlayerNumber, PlayerNumber))
                {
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
                        alliedConstructorPoint = fgo.LocationCenter;
                    if (fgo.UnitData.ShipType == ShipType.Command_Station)
                        alliedCommandPoint = fgo.LocationCenter;
                }
            }
            if (Mat.IsPointEmpty(commandPoint) == false)
                return commandPoint;
            if (Mat.IsPointEmpty(constructorPoint) == false)
                return constructorPoint;
            if (Mat.IsPointEmpty(alliedCommandPoint) == false)
                return alliedCommandPoint;
            if (Mat.IsPointEmpty(alliedConstructorPoint) == false)
                return alliedConstructorPoint;
            // The catch covers Convert.ToInt32 overflow on extreme averages. In that case the
            // method falls through to the origin.
            try
            {
                if (coreCount > 0)
                    return ZenmevelPoint.Create(Convert.ToInt32(totalCoreX / coreCount), Convert.ToInt32(totalCoreY / coreCount));
                if (count > 0)
                    return ZenmevelPoint.Create(Convert.ToInt32(totalX / count), Convert.ToInt32(totalY / count));
            }
            catch { }
            return ZenmevelPoint.Create(0, 0);
        }
        /// <summary>
        /// Counts only the given player's units with IsSelected. Unlike SetSelectedCenter,
        /// CanBeSelected is not checked here.
        /// </summary>
        public ZenmevelPoint GetSelectedUnitCenterAtPlanet(Planet P, int PlayerNumber)
        {
            if (P == null)
                return ZenmevelPoint.Create(0, 0);
            List<ForegroundObject> ships = P.FgPlayerUnits;

            long totalX = 0;
            long totalY = 0;
            int count = 0;
            foreach (ForegroundObject fgo in ships)
            {
                if (fgo.PlayerNumber == PlayerNumber && fgo.IsSelected)
                {
                    totalX += fgo.LocationCenter.X;
                    totalY += fgo.LocationCenter.Y;
                    count++;
                }
            }
            try
            {
                if (count > 0)
                    return ZenmevelPoint.Create(Convert.ToInt32(totalX / count), Convert.ToInt32(totalY / count));
            }
            catch { }
            return ZenmevelPoint.Create(0, 0);
        }
        /// <summary>
        /// Handles an attack click at the cursor. It collects the selection plus live modules,
        /// finds the unit under the cursor, and either attacks it or, if the unit is friendly,
        /// hands off to SendMoveCommand.
        /// </summary>
        private void SendAttackCommand(ZenmevelPoint CommandPoint)
        {
            List<ForegroundObject> ships = CurrentPlanet.FgPlayerUnits;
            List<ForegroundObject> selected = new List<ForegroundObject>();

            ForegroundObject target = null;
            bool isFarZoom = Direct3DWrapper.GetIsFarZoom();
            ForegroundObject altCommand = null;
            foreach (ForegroundObject fgo in ships)
            {
                if (fgo.IsSelected && fgo.CanBeSelected)
                {
                    // A module already added through its parent is not added a second time.
                    // Attached modules join only if present, not removed, and still with health
                    // above zero.
                    if (fgo.UnitData.ShipType != ShipType.ShipModule || !selected.Contains(fgo))
                    {
                        selected.Add(fgo);
                        if (fgo.Modules != null)
                        {
                            foreach (ForegroundObject mod in fgo.Modules)
                            {
                                if (mod != null && !mod.ToBeRemoved && mod.Health > 0 && !selected.Contains(mod))
                                {
                                    selected.Add(mod);
                                }
                            }
                        }
                    }
                }
                // Each unit's cursor-hover state is refreshed here for the current zoom level.
                // When several units are under the cursor, the last one in the list decides.
                fgo.SetCursorIsOver(isFarZoom, true);
                if (fgo.CursorIsOver)
                {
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
                                // Fully cloaked hostile minor-faction units are skipped, so they
                                // cannot be targeted by clicking. The continue applies to the
                                // foreach loop, not just the switch.
                                if (fgo.CloakingLevel == CloakingLevel.Full)
                                    continue;
                                target = fgo;
                                break;
                        }
                    }
                    else
                    {
                        if (Player.AreSameTeam(fgo.PlayerNumber, this.LocalPlayerNumber) == false)
                            target = fgo;
                        else
                            altCommand = fgo;
                    }
                }
            }
            // Hovering only a friendly unit turns the click into a move order, which may become a
            // transport or assist order.
            if (target == null && altCommand != null)
            {
                this.SendMoveCommand(CommandPoint, altCommand);
                return;
            }
            if (selected.Count == 0 || target == null)
            {
                PlaySoundIfNotPlaying("Buzz", SoundType.Interface);
                return;
            }

            #region Check for Attackability  Player autotarget
            bool atLeastSomeCanHit = false;
            bool EnoughToAttackAtAll = false;
            foreach (ForegroundObject fgo in selected)
            {
                // Each attacker's WorkingHitPercent against the target is stored on the unit
                // itself.
                fgo.WorkingHitPercent = target.GetHitPercent(fgo, true);
                if (EnoughToAttackAtAll == false)
                    EnoughToAttackAtAll = (fgo.UnitData.AttackPower) > 0;
                if (atLeastSomeCanHit == false)
                    atLeastSomeCanHit = fgo.WorkingHitPercent > 0;
            }
            // The order is refused with a buzz unless at least one selected unit, modules
            // included, has AttackPower above zero.
            if (EnoughToAttackAtAll == false)
            {
                PlaySoundIfNotPlaying("Buzz", SoundType.Interface);

                return;
            }   

            if (target == null)
                return;
            // Targets excluded from player auto-targeting are refused with a buzz on planets whose
            // controller is below 0 or at least 8 (no human controller).
            if (target.UnitData.PlayerAutoTargetLevel != PlayerAutoTargetLevel.Standard)
                if (target.UnitData.PlayerAutoTargetLevel == PlayerAutoTargetLevel.None)
                    if (CurrentPlanet.ControllingPlayer < 0 || CurrentPlanet.ControllingPlayer >= 8)
                    {
                        this.PlaySound("Buzz", SoundType.Interface);
                        return;
                    }
            #endregion




            bool isGrouped = this.players[this.LocalPlayerNumber].IsShipMovementGrouped;
            if (DirectInputWrapper.KeyDownG)
                isGrouped = !isGrouped;

            #region Speed determination
            // Same slowest-speed rule as SendMoveCommand. Here the list also includes modules.
            int SlowestMovementOfSelectedShips = -1;
            if (isGrouped == true)
            {
                foreach (ForegroundObject fgo in selected)
                {
                    if (fgo.UnitData.MoveSpeed >= 1 && !fgo.UnitData.UsesTeleportation)
                    {
                        if (SlowestMovementOfSelectedShips <= 0)
                            SlowestMovementOfSelectedShips = fgo.UnitData.MoveSpeed;
                        else if (fgo.UnitData.MoveSpeed < SlowestMovementOfSelectedShips)
                            SlowestMovementOfSelectedShips = fgo.UnitData.MoveSpeed;
                    }
                }
            }
            #endregion

            int AttackQueue = 0;
            if (DirectInputWrapper.KeyDownV)
                AttackQueue = 2;
            else if (DirectInputWrapper.KeyDownAlt)
                AttackQueue = 1;
            int WillBeRemoved = 0;
            if (DirectInputWrapper.KeyDownShift)
                WillBeRemoved = 1;

            bool first = true;
            GameCommand command;
            // The initial capacity of selected.Count * 7 is only a sizing hint for the
            // comma-separated id list.
            StringBuilder rez = new StringBuilder(selected.Count * 7);
            foreach (ForegroundObject Avatar in selected)
            {
                if (first)
                    first = false;
                else
                    rez.Append(",");
                rez.Append(Avatar.FGObjectNumber);
            }
            if (rez.Length > 0)
            {
                command = GameCommand.Create(GameCommandType.SetAttackTarget, false);
                // Sends one SetAttackTarget command carrying the attacker list, the single target,
                // the queue mode, the remove flag and the speed.
                command.Fill(rez, target.FGObjectNumber, AttackQueue, WillBeRemoved, SlowestMovementOfSelectedShips, 0);
                this.RequestGameCommand(command);
            }
        }

        /// <summary>
        /// Attacks a list of targets with the current selection plus live modules. Attack mode,
        /// queue and speed come from the caller, not from the keyboard.
        /// </summary>
        public void SendAttackCommand(List<ForegroundObject> Targets, int AttackMove, int AttackQueue, int SlowestMove, bool RequestAutoTargetSort)
        {
            List<ForegroundObject> ships = CurrentPlanet.FgPlayerUnits;
            List<ForegroundObject> selected = new List<ForegroundObject>();

            bool isFarZoom = Direct3DWrapper.GetIsFarZoom();
            foreach (ForegroundObject fgo in ships)
            {
                if (fgo.IsSelected && fgo.CanBeSelected)
                {
                    if (fgo.UnitData.ShipType != ShipType.ShipModule || !selected.Contains(fgo))
                    {
                        selected.Add(fgo);
                        if (fgo.Modules != null)
                        {
                            foreach (ForegroundObject mod in fgo.Modules)
                            {
                                if (mod != null && !mod.ToBeRemoved && mod.Health > 0 && !selected.Contains(mod))
                                {
                                    selected.Add(mod);
                                }
                            }
                        }
                    }
                }
            }
            if (selected.Count == 0 || Targets.Count == 0)
            {
                PlaySoundIfNotPlaying("Buzz", SoundType.Interface);
                return;
            }

            #region Check for Attackability  Player autotarget
            bool atLeastSomeCanHit = false;
            bool EnoughToAttackAtAll = false;
            // The scan stops once some unit has attack power and some unit can hit some target.
            // WorkingHitPercent is therefore updated only on units scanned up to that point.
            foreach (ForegroundObject fgo in selected)
            {
                if (EnoughToAttackAtAll == false)
                    EnoughToAttackAtAll = (fgo.UnitData.AttackPower) > 0;
                if (atLeastSomeCanHit == false)
                {
                    foreach (ForegroundObject target in Targets)
                    {
                        fgo.WorkingHitPercent = target.GetHitPercent(fgo, true);
                        if (fgo.WorkingHitPercent > 0)
                        {
                            atLeastSomeCanHit = true;
                            break;
                        }
                    }
                }
                if (atLeastSomeCanHit && EnoughToAttackAtAll)
                    break;
            }
            if (EnoughToAttackAtAll == false)
            {
                PlaySoundIfNotPlaying("Buzz", SoundType.Interface);

                return;
            }

            // Removes, in place, targets excluded from player auto-targeting. The caller's list is
            // changed. The index steps back after each removal so the next element is not skipped.
            for (int i = 0; i < Targets.Count; i++)
            {
                if (Targets[i].UnitData.PlayerAutoTargetLevel == PlayerAutoTargetLevel.None)
                {
                    Targets.RemoveAt(i);
                    i--;
                }
            }
            // If every target was excluded, the method returns silently, with no buzz.
            if (Targets.Count == 0)
                return;
            #endregion

            bool first = true;
            GameCommand command;
            StringBuilder rez = new StringBuilder(selected.Count * 7);
            foreach (ForegroundObject Avatar in selected)
            {
                if (first)
                    first = false;
                else
                    rez.Append(",");
                rez.Append(Avatar.FGObjectNumber);
            }
            first = true;
            StringBuilder rez2 = new StringBuilder(Targets.Count * 7);
            foreach (ForegroundObject Avatar in Targets)
            {
                if (first)
                    first = false;
                else
                    rez2.Append(",");
                rez2.Append(Avatar.FGObjectNumber);
            }
            if (rez.Length > 0 && rez2.Length > 0)
            {
                command = GameCommand.Create(GameCommandType.SetAttackTarget, false);
                // Unlike the single-target overload, this passes a target id list and the caller's
                // attack-move value. The final argument carries the auto-target sort request as 1
                // or 0.
                command.Fill(rez, rez2, AttackMove, AttackQueue, SlowestMove, 0, RequestAutoTargetSort ? 1 : 0);
                this.RequestGameCommand(command);
            }
        }
        #endregion
    }
}
