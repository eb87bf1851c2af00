/*
 * Runs two in-game commands, selection cycling and scrapping, and a batch job that fights pairs of
 * unit types and records how each side fared. The cycling methods pick a reference object, sort
 * the group by a fixed key, and move to the entry after the reference, wrapping to the first.
 * StartExportUnitRelativeChart builds the list of type pairs, splitting it across extra processes
 * when UI-less on several cores. CheckExportUnitRelative is then polled to end each battle, log
 * both sides, clear the world and spawn the next pair. Fields such as unitTypesForExportIndex,
 * unitTypesForExportTimer and ShipsAdded1/2 carry progress between calls.
 */
#region using statements

using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using Microsoft.Win32;

#endregion


namespace AIWar {
	/// <summary>
	/// The game itself
	/// </summary>
	public partial class Game : System.Windows.Forms.Form {
        /// <summary>
        /// Maps a digit from 0 to 9 onto one of the ten static priority buttons; any other value
        /// returns null, so callers must check the result.
        /// </summary>
        public GameSmallButton GetPriorityButtonByNumeral(int Numeral) {
            switch (Numeral) {
                default: return null;
                case 0: return Game.priority0;
                case 1: return Game.priority1;
                case 2: return Game.priority2;
                case 3: return Game.priority3;
                case 4: return Game.priority4;
                case 5: return Game.priority5;
                case 6: return Game.priority6;
                case 7: return Game.priority7;
                case 8: return Game.priority8;
                case 9: return Game.priority9;
            }
        }
        /// <summary>
        /// The reference is the first selected object in Objects. Unless AddToSelection is set,
        /// every object in AllObjects is deselected first. With SelectAll the whole group is
        /// selected, optionally filtered and centered on, and the method returns. Otherwise only
        /// the object after the reference in number order is selected.
        /// </summary>
        public void GotoNextSelectedFromGroup(List<ForegroundObject> Objects, List<ForegroundObject> AllObjects,
                bool SelectAll, bool AddToSelection, bool CenterViewPort, bool FilterSelection) {
            // The reference must be found before the deselection below clears IsSelected, or no
            // group member would still look selected.
            ForegroundObject SelectedItem = null;
            foreach (ForegroundObject FGObject in Objects) {
                if (FGObject.IsSelected) {
                    SelectedItem = FGObject;
                    break;
                }
            }
            if (!AddToSelection) {
                foreach (ForegroundObject FGObject in AllObjects) {
                    if (FGObject.IsSelected) FGObject.IsSelected = false;
                }
	        }
            if (SelectAll) {
                foreach (ForegroundObject FGObject in Objects) {
                    FGObject.IsSelected = true;
                }
                if (FilterSelection) {
                    FilterNewSelection(Objects, false);
                }
                if (CenterViewPort) {
                    SetViewportCenteredOnSelectedUnits();
                }
                return;
            }
            // Sorting by object number gives a repeatable cycling order; it reorders the caller's
            // list in place.
            Objects.Sort(delegate(ForegroundObject s1, ForegroundObject s2) {
                return s1.FGObjectNumber.CompareTo(s2.FGObjectNumber);
            } );
            ForegroundObject NewSelected = null;
            bool FoundSelectedItemInAll = false;
            // Returns the first object after the reference. If nothing was selected, the flag
            // never turns true and NewSelected stays null. Example: with numbers 3, 7 and 9, a
            // selected 7 gives 9 and a selected 9 falls through to the wrap below and gives 3.
            foreach (ForegroundObject FGObject in Objects) {
                if (FGObject == SelectedItem) {
                    FoundSelectedItemInAll = true;
                    continue;
                }
                if (FoundSelectedItemInAll) {
                    NewSelected = FGObject;
                    break;
                }
            }
            if (NewSelected == null && Objects.Count > 0) NewSelected = Objects[0];//wrap arouund
            // An empty group selects nothing and leaves the viewport where it was.
            if (NewSelected != null) {
                NewSelected.IsSelected = true;
                if (CenterViewPort) {
                    Direct3DWrapper.SetViewportCenter(NewSelected.LocationCenter.X, NewSelected.LocationCenter.Y);
                }
            }
        }

        /// <summary>
        /// Moves the viewport to the group member that follows the on-screen member nearest the
        /// viewport center. Selection flags are not changed.
        /// </summary>
        public void GotoNextOnScreenFromGroup(List<ForegroundObject> Objects) {
            // Right and bottom edges of the viewport, used with its X and Y as the on-screen box.
            int TargetRight = Direct3DWrapper.ViewportX + Direct3DWrapper.ViewportWidth;
            int TargetBottom = Direct3DWrapper.ViewportY + Direct3DWrapper.ViewportHeight;
            // oldOnScreenFGList is a reused field, cleared at each call so only this call's
            // on-screen objects are in it.
            oldOnScreenFGList.Clear();
            ZenmevelRectangle Bounds;
            foreach (ForegroundObject FGObject in Objects) {
                Bounds = FGObject.CalculateDisplayBounds();
                // Overlap test with inclusive edges: an object whose bounds only touch the
                // viewport border still counts as on screen.
                if (Bounds.Right >= Direct3DWrapper.ViewportX && Bounds.Bottom >= Direct3DWrapper.ViewportY &&
                        Bounds.X <= TargetRight && Bounds.Y <= TargetBottom) {
                    oldOnScreenFGList.Add(FGObject);
                }
            }
            ForegroundObject SelectedItem = null;
            // A single on-screen object is the reference without any distance work. With none on
            // screen, SelectedItem stays null and the search below wraps to Objects[0].
            if (oldOnScreenFGList.Count == 1) {
                SelectedItem = oldOnScreenFGList[0];
            } else {
                foreach (ForegroundObject FGObject in oldOnScreenFGList) {
                    // WorkingDistance is written onto each object as scratch space. The strict
                    // less-than keeps the earliest object in list order when distances tie.
                    FGObject.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(FGObject.LocationCenter,
                        ZenmevelPoint.Create(Direct3DWrapper.ViewportCenterX, Direct3DWrapper.ViewportCenterY), -1);
                    if (SelectedItem == null) {
                        SelectedItem = FGObject;
                    } else {
                        if (FGObject.WorkingDistance < SelectedItem.WorkingDistance) {
                            SelectedItem = FGObject;
                        }
                    }
                }
            }
            // Object number first, then X and then Y of the center, so objects that share a number
            // still sort in a fixed order.
            Objects.Sort(delegate(ForegroundObject s1, ForegroundObject s2) {
                int ret = s1.FGObjectNumber.CompareTo(s2.FGObjectNumber);
                if (ret == 0) {
                    ret = s1.LocationCenter.X.CompareTo(s2.LocationCenter.X);
                    if (ret == 0) {
                        ret = s1.LocationCenter.Y.CompareTo(s2.LocationCenter.Y);
                    }
                }
                return ret;
            } );
            ForegroundObject NewSelected = null;
            bool FoundSelectedItemInAll = false;
            foreach (ForegroundObject FGObject in Objects) {
                if (FGObject == SelectedItem) {
                    FoundSelectedItemInAll = true;
                    continue;
                }
                if (FoundSelectedItemInAll) {
                    NewSelected = FGObject;
                    break;
                }
            }
            if (NewSelected == null && Objects.Count > 0) NewSelected = Objects[0];//wrap arouund
            if (NewSelected != null) {
                // Only the viewport moves; NewSelected is not marked as selected.
                Direct3DWrapper.SetViewportCenter(NewSelected.LocationCenter.X, NewSelected.LocationCenter.Y);
            }
        }
        /// <summary>
        /// Same cycling as the ForegroundObject overload, using oldOnScreenOtherList as scratch,
        /// but the order is by center X and then Y alone.
        /// </summary>
        public void GotoNextOnScreenFromGroup(List<OtherObject> Objects) {
            int TargetRight = Direct3DWrapper.ViewportX + Direct3DWrapper.ViewportWidth;
            int TargetBottom = Direct3DWrapper.ViewportY + Direct3DWrapper.ViewportHeight;
            oldOnScreenOtherList.Clear();
            ZenmevelRectangle Bounds;
            foreach (OtherObject FGObject in Objects) {
                Bounds = FGObject.CalculateDisplayBounds();
                if (Bounds.Right >= Direct3DWrapper.ViewportX && Bounds.Bottom >= Direct3DWrapper.ViewportY &&
                        Bounds.X <= TargetRight && Bounds.Y <= TargetBottom) {
                    oldOnScreenOtherList.Add(FGObject);
                }
            }
            OtherObject SelectedItem = null;
            if (oldOnScreenOtherList.Count == 1) {
                SelectedItem = oldOnScreenOtherList[0];
            } else {
                foreach (OtherObject FGObject in oldOnScreenOtherList) {
                    FGObject.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(FGObject.LocationCenter,
                        ZenmevelPoint.Create(Direct3DWrapper.ViewportCenterX, Direct3DWrapper.ViewportCenterY), -1);
                    if (SelectedItem == null) {
                        SelectedItem = FGObject;
                    } else {
                        if (FGObject.WorkingDistance < SelectedItem.WorkingDistance) {
                            SelectedItem = FGObject;
                        }
                    }
                }
            }
            Objects.Sort(delegate(OtherObject s1, OtherObject s2) {
                int ret = s1.LocationCenter.X.CompareTo(s2.LocationCenter.X);
                if (ret == 0) {
                    ret = s1.LocationCenter.Y.CompareTo(s2.LocationCenter.Y);
                }
                return ret;
            } );
            OtherObject NewSelected = null;
            bool FoundSelectedItemInAll = false;
            foreach (OtherObject FGObject in Objects) {
                if (FGObject == SelectedItem) {
                    FoundSelectedItemInAll = true;
                    continue;
                }
                if (FoundSelectedItemInAll) {
                    NewSelected = FGObject;
                    break;
                }
            }
            if (NewSelected == null && Objects.Count > 0) NewSelected = Objects[0];//wrap arouund
            if (NewSelected != null) {
                Direct3DWrapper.SetViewportCenter(NewSelected.LocationCenter.X, NewSelected.LocationCenter.Y);
            }
        }

        /// <summary>
        /// Sends the object numbers of qualifying selected units on the current planet as one
        /// comma-joined list, such as "12,15,40". A ScrapUnits command is requested only when at
        /// least one unit qualified.
        /// </summary>
        private void DeleteUnitsCallback(object sender, System.EventArgs e) {
            List<ForegroundObject> FgPlayerUnits = CurrentPlanet.FgPlayerUnits;
            GameCommand Command;
            StringBuilder sb = new StringBuilder();
            foreach (ForegroundObject FGObject in FgPlayerUnits) {
                if (FGObject.IsSelected && FGObject.UnitData.CanScrap && FGObject.CanBeSelected && FGObject.ActionStatus == ActionStatus.Normal) {
                    // Units flagged CannotScrapOnEnemyPlanet are left out while they are on a
                    // planet whose controlling player is above zero and not on their team.
                    if (FGObject.UnitData.CannotScrapOnEnemyPlanet && FGObject.CurrentPlanet != null && FGObject.Player != null && FGObject.CurrentPlanet.ControllingPlayer > 0 && !Player.AreSameTeam(FGObject.PlayerNumber, FGObject.CurrentPlanet.ControllingPlayer)) {
                        
                    } else {
                        if (FGObject.IsSelected && FGObject.UnitData.CanScrap && FGObject.CanBeSelected && FGObject.ActionStatus == ActionStatus.Normal) {
                            // The comma goes before every entry but the first, so the list has no
                            // leading or trailing separator.
                            if (sb.Length > 0) {
                                sb.Append(",");
                            }
                            sb.Append(FGObject.FGObjectNumber);
                        }
                    }
                }
            }
            if (sb.Length > 0) {
                Command = GameCommand.Create(GameCommandType.ScrapUnits, false);
                Command.Fill(sb.ToString());
                Instance.RequestGameCommand(Command);
            }
        }

        /// <summary>
        /// ForceFullExport false limits pairs to types of the same RelativeShipLevel. The method
        /// clears earlier results, fills UnitTypesToExport and resets the clock and run state
        /// before battles start.
        /// </summary>
        private void StartExportUnitRelativeChart(bool ForceFullExport) {
            this.RelativeStrengthsSameLevel = !ForceFullExport;
            UnitRelativeStrengthResults.Clear();
            this.UnitTypesForExportCount = 0;
            this.OverallShipCap = 100;
           
            this.IsExportingUnitRelativeChart = true;
            foreach (Player Play in this.players) {
                Play.ResetUnitTypes();
            }
            this.UnitTypesNumberOfCores = Environment.ProcessorCount;
            if (this.UnitTypesNumberOfCores < 1) this.UnitTypesNumberOfCores = 0;
            if (UnitTypesCoreIndex <= 0) {
                List<ForegroundUnitType> UnitTypes = new List<ForegroundUnitType>();
                // Player 0's unit types serve as the catalog. Types flagged as omitted, and types
                // whose SimulationType differs from their own Type, are skipped.
                foreach (ForegroundUnitType Unit in this.players[0].UnitTypes.Values) {
                    if (Unit.IsOmittedFromAttackStrengthExport) continue;
                    if (Unit.SimulationType != Unit.Type) continue;
                    UnitTypes.Add(Unit);
                }
                // Sorting by short name and then by type name keeps the pair order, and so each
                // chunk's contents, the same from run to run.
                UnitTypes.Sort(delegate(ForegroundUnitType r1, ForegroundUnitType r2) {
                    int ret = r1.ShortName.CompareTo(r2.ShortName);
                    if (ret == 0) ret = r1.Type.ToString().CompareTo(r2.Type.ToString());
                    return ret;
                } );
                // Splits the work across processes only when running UI-less on more than one
                // core; otherwise the pairs are kept in memory.
                if (IsUILess && this.UnitTypesNumberOfCores > 1) {
                    List<string> toExport = new List<string>();
                    foreach (ForegroundUnitType toRunOn in UnitTypes) {
                        foreach (ForegroundUnitType toRun in UnitTypes) {
                            // Keeping only toRun.Type not above toRunOn.Type takes each unordered
                            // pair once. Pairs where neither side moves or neither side attacks
                            // are dropped. A type meets itself only with
                            // IncludeSelfInStrongAgainst set.
                            if (toRun.Type > toRunOn.Type) continue;
                            if (toRunOn.MoveSpeed <= 0 && toRun.MoveSpeed <= 0) continue;
                            if (toRunOn.AttackPower <= 0 && toRun.AttackPower <= 0) continue;
                            if (toRunOn.Type == toRun.Type && !toRunOn.IncludeSelfInStrongAgainst) continue;
                            if (this.RelativeStrengthsSameLevel && toRunOn.RelativeShipLevel != toRun.RelativeShipLevel) continue;
                            // Each line holds the two enum values as integers,
                            // "attacker,defender", the form parsed back below.
                            toExport.Add(((int)(toRunOn.Type)) + "," + ((int)(toRun.Type)));
                        }
                    }
                    
                    this.UnitTypesForExportCount = toExport.Count;
                    // Integer division; the remainder is spread one extra line each over the
                    // first chunks through the break rule below.
                    int EachCoreSize = this.UnitTypesForExportCount / this.UnitTypesNumberOfCores;
                    int index = 0;
                    int currentInThisCore = 0;
                    for (int i = 0; i < this.UnitTypesNumberOfCores; i++) {
                        StringBuilder sb = new StringBuilder();
                        string filename = Configuration.GetLocalApplicationDataFolder() + "Data\\UnitRelativeTodo" + (i + 1) + ".dat";
                        string filename2 = Configuration.GetLocalApplicationDataFolder() + "Data\\UnitRelativeDataPart" + (i + 1) + ".dat";
                        // A core left without pairs still gets an empty todo file.
                        while (index < toExport.Count) {
                            sb.AppendLine(toExport[index]);
                            index++;
                            currentInThisCore++;
                            // Closes the chunk once it holds EachCoreSize lines, plus one for the
                            // first cores while a remainder is left, except on the last core,
                            // which takes everything left. Example: 10 pairs on 4 cores gives
                            // EachCoreSize 2, so chunks of 3, 3, 2 and 2.
                            if (currentInThisCore >= EachCoreSize + (i < this.UnitTypesForExportCount % this.UnitTypesNumberOfCores ? 1 : 0) && i < (this.UnitTypesNumberOfCores - 1)) break;
                        }
                        currentInThisCore = 0;
                        if (File.Exists(UnitTypesCoreFilename)) {
                            File.Delete(UnitTypesCoreFilename);
                        }
                        if (File.Exists(filename)) {
                            File.Delete(filename);
                        }
                        if (File.Exists(filename2)) {
                            File.Delete(filename2);
                        }
                        File.AppendAllText(filename, sb.ToString());
                    }
                    // This process takes chunk 1 itself. The loop below launches one more copy of
                    // the program per remaining core, passing "runsim core" and the core number.
                    UnitTypesCoreIndex = 1;
                    for (int i = 2; i <= this.UnitTypesNumberOfCores; i++) {
                        Process.Start(AppDomain.CurrentDomain.BaseDirectory + "AIWar.exe", "runsim core" + i);
                    }
                } else {
                    // Same pair filter as the split path, but the type objects go straight into
                    // UnitTypesToExport.
                    foreach (ForegroundUnitType toRunOn in UnitTypes) {
                        foreach (ForegroundUnitType toRun in UnitTypes) {
                            if (toRun.Type > toRunOn.Type) continue;
                            if (toRunOn.MoveSpeed <= 0 && toRun.MoveSpeed <= 0) continue;
                            if (toRunOn.AttackPower <= 0 && toRun.AttackPower <= 0) continue;
                            if (toRunOn.Type == toRun.Type && !toRunOn.IncludeSelfInStrongAgainst) continue;
                            if (this.RelativeStrengthsSameLevel && toRunOn.RelativeShipLevel != toRun.RelativeShipLevel) continue;
                            this.UnitTypesToExport.Add(new ForegroundUnitType[] { toRunOn, toRun });
                            this.UnitTypesForExportCount++;
                        }
                    }
                }
            }
            if (UnitTypesCoreIndex > 0) {
                this.UnitTypesForExportCount = 0;
                string filename = Configuration.GetLocalApplicationDataFolder() + "Data\\UnitRelativeTodo" + this.UnitTypesCoreIndex + ".dat";
                this.UnitTypesCoreFilename = Configuration.GetLocalApplicationDataFolder() + "Data\\UnitRelativeDataPart" + this.UnitTypesCoreIndex + ".dat";
                if (File.Exists(UnitTypesCoreFilename)) {
                    File.Delete(UnitTypesCoreFilename);
                }
                string[] lines = File.ReadAllLines(filename);
                foreach (string line in lines) {
                    // Blank lines are skipped so they are never parsed as pairs.
                    if (line == "") continue;
                    string[] splitted = line.Split(',');
                    ForegroundObjectType toRunOn = (ForegroundObjectType)Convert.ToInt32(splitted[0]);
                    ForegroundObjectType toRun = (ForegroundObjectType)Convert.ToInt32(splitted[1]);
                    // The integer type numbers are looked up in player 0's unit type dictionary,
                    // the same catalog the pairs were built from.
                    this.UnitTypesToExport.Add(new ForegroundUnitType[] { this.players[0].UnitTypes[toRunOn], this.players[0].UnitTypes[toRun] });
                    this.UnitTypesForExportCount++;
                }
            }
	        
            // Players 4 and 5 are the two sides in every battle; index 0 holds the attacker type
            // and index 1 the defender type.
            this.relativeExportPlayers = new Player[] { this.players[4], this.players[5] };
            this.relativeExportPlayers[0].ResetUnitTypes();
            this.relativeExportPlayers[1].ResetUnitTypes();
            ClearForExportUnitRelativeChart(true);
            this.GameSecond = 0;
            this.NextServerGameSecond = 0;
            SetIsGameOver(false);
            Instance.SetRunStatus(RunStatus.Running, false);
            Direct3DWrapper.SetViewportCenter(1000, 1000);
        }
        /// <summary>
        /// Resets to a fresh single-planet game hosted locally with Normal combat style. The two
        /// export players become connected players on teams 2 and 1, with a new random generator,
        /// fixed colors and GameSpeed 1799.
        /// </summary>
        private void ClearForExportUnitRelativeChart(bool IsFirst) {
            this.Options.CurrentCombatStyle = CombatStyle.Normal;
            if (Game.combat != null) {
                Game.combat.InitializeType(this.renderer);
            }
            ClearEntireGame(false, false);
            // The flag is set again after ClearEntireGame so the export state holds once the world
            // is reset.
            this.IsExportingUnitRelativeChart = true;
            foreach (Player Play in this.players) {
                Play.ResetUnitTypes();
            }
            this.IsGameHost = true;
            this.RunStatus = RunStatus.Running;
            AddPlanet(0, 50, 50, PlanetType.Neptune, 1);
            SetCurrentPlanet(this.planets[0], false);
            this.LocalPlayerNumber = 0;
			relativeExportPlayers[0].Type = PlayerType.Player;
			relativeExportPlayers[0].Team = 2;
			relativeExportPlayers[0].IsConnected = true;
			relativeExportPlayers[1].Type = PlayerType.Player;
			relativeExportPlayers[1].Team = 1;
			relativeExportPlayers[1].IsConnected = true;
			this.GameRandom = new MersenneTwister();
			relativeExportPlayers[0].Color = Player.AvailableColors[3].ToArgb();
			relativeExportPlayers[1].Color = Player.AvailableColors[4].ToArgb();
			GameSpeed = 1799;
        }
        /// <summary>
        /// Polled while the export runs. Time is whole seconds of the current battle: for example,
        /// 90 cycles at 30 cycles per second gives 3.
        /// </summary>
        private void CheckExportUnitRelative() {
            if( !this.IsExportingUnitRelativeChart ) return;
            if( this.isCheckingUnitRelativeExport ) return;
            if( this.UnitRelativeHasFinished ) return;
            // Guards against re-entry; the finally block clears the flag on every exit path from
            // the try, including exceptions.
            this.isCheckingUnitRelativeExport = true;
            this.unitTypesForExportTimer++;
            int Time = this.unitTypesForExportTimer / Configuration.CyclesPerSecond;
            try {
                // The battle goes on while both sides still have ships and the time is under
                // MAX_RELATIVE_TIME.
                if (this.relativeExportPlayers[0].AllMyShips.Count > 0 && this.relativeExportPlayers[1].AllMyShips.Count > 0 && Time < MAX_RELATIVE_TIME) {
                    return;
                }
                // Logs only when a battle was actually started for a valid index. Each side is
                // logged once as attacker, with its surviving ships and its spawned count.
                if (this.unitTypesForExportIndex >= 0 && this.isUnitRelativeExportActive && this.unitTypesForExportIndex < this.UnitTypesToExport.Count) {
                    ForegroundUnitType[] Pair = this.UnitTypesToExport[this.unitTypesForExportIndex];
                    this.isUnitRelativeExportActive = false;
                    ForegroundUnitType Attacking = Pair[0];
                    ForegroundUnitType Defending = Pair[1];
                    LogExportUnitRelative(Time, Attacking, Defending, this.relativeExportPlayers[0].AllMyShips, this.ShipsAdded1);
                    LogExportUnitRelative(Time, Defending, Attacking, this.relativeExportPlayers[1].AllMyShips, this.ShipsAdded2);
                }
                // The objects are copied to a separate list first, because removing them while
                // enumerating globalFgObjectsInternal.Values would change the collection being
                // iterated.
                UnitRelativeObjectsToRemove.Clear();
                foreach (ForegroundObject FGObject in this.globalFgObjectsInternal.Values) {
                    UnitRelativeObjectsToRemove.Add(FGObject);
                }
                foreach( ForegroundObject FGObject in this.UnitRelativeObjectsToRemove ) {
                    RemoveFgObject(FGObject, false);
                }
                unitTypesForExportTimer = 0;
                this.unitTypesForExportIndex++;
                // Moving past the last pair ends the whole export through
                // FinishExportUnitRelativeChart.
                if (this.unitTypesForExportIndex < 0 || this.unitTypesForExportIndex >= this.UnitTypesToExport.Count) {
                    FinishExportUnitRelativeChart();
                    return;
                }
                ForegroundUnitType[] PairToRun = this.UnitTypesToExport[this.unitTypesForExportIndex];
                ForegroundUnitType ToRunOn = PairToRun[0];
                ForegroundUnitType ToRun = PairToRun[1];
                // A type against itself is not fought. The result is computed directly and
                // isUnitRelativeExportActive stays false, so the next call logs no battle for this
                // pair.
                if (ToRun.Type == ToRunOn.Type && ToRunOn.IncludeSelfInStrongAgainst) {
                    UnitRelativeStrengthResult Result = new UnitRelativeStrengthResult(ToRunOn.Type, ToRun.Type);
                    Result.HealthPercentRemaining = 1;
                    Result.ShipsRemaining = 1;
                    // Hits needed to kill one ship, times recharge, divided by 40. Example: 1000
                    // health, 100 damage per hit and recharge 4 give 1000 / 100 * 4 / 40 = 1.
                    Result.TimeTaken = (ToRunOn.MaxHealth / ToRunOn.GetAttackPowerAgainstThisInner(ToRunOn) * ToRunOn.AttackRecharge) / 40;
                    this.UnitRelativeStrengthResults.Add(Result);
                    this.isCheckingUnitRelativeExport = false;
                    return;
                }
                ClearForExportUnitRelativeChart(false);
                this.isUnitRelativeExportActive = true;
                this.unitTypesForExportTimer = 0;
                // Starting counts come from the base ship cap for capped types, otherwise from
                // NumberShipsInExport.
                int ShipsToSimAlpha = ToRunOn.UsesShipCap ? ToRunOn.BaseShipCap : ToRunOn.NumberShipsInExport;
                int ShipsToSimBeta = ToRun.UsesShipCap ? ToRun.BaseShipCap : ToRun.NumberShipsInExport;
                // Equal counts above 10 both become 10. Otherwise each count is divided by 10,
                // truncated, with a floor of 1. Examples: 30 vs 20 gives 3 vs 2; 5 vs 8 gives 1 vs
                // 1; 50 vs 50 gives 10 vs 10.
                if (ShipsToSimAlpha == ShipsToSimBeta && ShipsToSimAlpha > 10) {
                    ShipsToSimAlpha = 10;
                    ShipsToSimBeta = 10;
                } else {
                    ShipsToSimAlpha = ((FInt)ShipsToSimAlpha / (FInt)10).IntValue;
                    ShipsToSimBeta = ((FInt)ShipsToSimBeta / (FInt)10).IntValue;
                    if (ShipsToSimAlpha < 1) ShipsToSimAlpha = 1;
                    if (ShipsToSimBeta < 1) ShipsToSimBeta =1;
                }
                // Applies only when both counts are still 85 or more after division. Example: 900
                // vs 860 gives 90 vs 86, then 20 vs 16.
                if (ShipsToSimAlpha >= 85 && ShipsToSimBeta >= 85) {
                    ShipsToSimAlpha -= 70;
                    ShipsToSimBeta -= 70;
                }
                // Starships, heavy defenses, force fields, golems and broken golems always fight
                // as a single unit, whatever the count above.
                if(ToRunOn.IsStarship || ToRunOn.ShipType == ShipType.Heavy_Defense || ToRunOn.ShipType == ShipType.Force_Field ||
                        ToRunOn.ShipType == ShipType.Golem || ToRunOn.ShipType == ShipType.BrokenGolem)
                    ShipsToSimAlpha = 1;
                if (ToRun.IsStarship || ToRun.ShipType == ShipType.Heavy_Defense || ToRun.ShipType == ShipType.Force_Field ||
                        ToRun.ShipType == ShipType.Golem || ToRun.ShipType == ShipType.BrokenGolem)
                    ShipsToSimBeta = 1;
                // Saved so the next poll can log each side's starting count next to its survivors.
                this.ShipsAdded1 = ShipsToSimAlpha;
                this.ShipsAdded2 = ShipsToSimBeta;
                this.DebugText = ToRunOn.ShortName + " vs " + ToRun.ShortName + " (" + ShipsToSimAlpha + "/" + ShipsToSimBeta + ")";
                this.UnitTypesExportedCount++;
                if (IsUILess) {
                    // Progress title, for example "#2:  3 / 12 (25.00%) A vs. B".
                    this.Text = "#" + this.UnitTypesCoreIndex + ":  " + this.UnitTypesExportedCount + " / " + this.UnitTypesForExportCount + " (" +
                        ((double)UnitTypesExportedCount / ((double)UnitTypesForExportCount) * 100.0).ToString("##0.00") + "%) " + ToRunOn.ShortName + " vs. " + ToRun.ShortName;
                }
                while (ShipsToSimAlpha-- > 0) {
                    // Attackers spawn at (8000, 8000) and defenders at (-8000, -8000), opposite
                    // corners of the planet. Only armed units with cloaking get the recharge count
                    // and free-roaming overrides.
                    ForegroundObject First = AddFgObject(GetNextFGObjectNumber(), 8000, 8000, this.CurrentPlanet, ToRunOn.Type, this.relativeExportPlayers[0].Number, false, false, false, false, false, false, false, ActionStatus.Normal, null, -1, false);
                    if (First != null && First.UnitData.HasCloaking && First.UnitData.AttackPower > 0) {
                        First.CloakingRechargeCount = 1000000;
                        First.IsFreeRoaming = true;
                    }
                }
                while (ShipsToSimBeta-- > 0) {
                    ForegroundObject Second = AddFgObject(GetNextFGObjectNumber(), -8000, -8000, this.CurrentPlanet, ToRun.Type, this.relativeExportPlayers[1].Number, false, false, false, false, false, false, false, ActionStatus.Normal, null, -1, false);
                    if (Second != null && Second.UnitData.HasCloaking && Second.UnitData.AttackPower > 0) {
                        Second.CloakingRechargeCount = 1000000;
                        Second.IsFreeRoaming = true;
                    }
                }
            } finally {
                // Cleared here so a thrown exception cannot leave the guard set and stop all later
                // polls.
                isCheckingUnitRelativeExport = false;
            }
        }
        /// <summary>
        /// Builds the result from the surviving ships. An attacker type with zero attack power is
        /// forced to zero health and zero ships remaining.
        /// </summary>
        private void LogExportUnitRelative(int TimeTaken, ForegroundUnitType AttackingType,
                ForegroundUnitType DefendingType, List<ForegroundObject> RemainingShips,
                int StartingShips ) {
            UnitRelativeStrengthResult Result = this.GetExportUnitRelativeRemaining(AttackingType.Type, DefendingType.Type, TimeTaken, RemainingShips, StartingShips);
            if (AttackingType.AttackPower == 0) {
                Result.HealthPercentRemaining = 0;
                Result.ShipsRemaining = 0;
            }
            this.UnitRelativeStrengthResults.Add(Result);
        }
        /// <summary>
        /// Counts living ships and sums their health. TimeTaken is passed through in seconds.
        /// </summary>
        private UnitRelativeStrengthResult GetExportUnitRelativeRemaining(ForegroundObjectType AttackingType,
                ForegroundObjectType DefendingType, int TimeTaken,
                List<ForegroundObject> RemainingShips, int StartingShips ) {
            int ShipsRemaining = 0;
            int Health = 0;
            ForegroundObject Ship = null;
            foreach (ForegroundObject Remaining in RemainingShips) {
                if (Remaining.Health <= 0) continue;
                if (Ship == null) Ship = Remaining;
                ShipsRemaining++;
                Health += Remaining.Health;
            }
            // Starting health is the spawned count times the MaxHealth of the first living ship.
            // With no survivors it is zero, which gives a 0 percent result.
            long TotalStartingHealth = StartingShips * (Ship == null ? 0 : Ship.UnitData.MaxHealth);
            UnitRelativeStrengthResult Result = new UnitRelativeStrengthResult(AttackingType, DefendingType);
            if( TotalStartingHealth == 0L ) {
                Result.HealthPercentRemaining = 0;
            } else {
                // Fixed-point ratio times 100, then truncated. Example: 2 survivors at 600 and 400
                // health out of 4 ships with 1000 max health give 1000 / 4000 * 100 = 25.
                Result.HealthPercentRemaining = (((FInt)Health / (FInt)TotalStartingHealth) * 100).IntValue;
            }
            Result.ShipsRemaining = ShipsRemaining;
            Result.TimeTaken = TimeTaken;
            return Result;
        }
	}
}
