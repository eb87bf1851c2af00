/*
 * Handles every network message the game receives as a client, dispatching on the message type to
 * update the lobby, check versions and expansions, rebuild the world during a full sync, and apply
 * in-game changes. A full sync arrives as ResetGame, then DefinePlanet, DefineFgObject and
 * DefinePlayer messages, and finally StartNewGame; that last message links the stored numeric
 * references into object references and starts play. The methods that push data to other players
 * have empty bodies here. Chat and lobby text go through AddLobbyMessage and AddIngameChatMessage,
 * which filter out what the local player should not see.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Drawing;
using AIWar.Windows;

namespace AIWar
{
	public partial class Game : Form
	{
		/// <summary>
		/// Every branch runs inside one try block, so a malformed field (a bad Convert or a missing
		/// split index) stops the rest of that message's handling. The catch records the exception
		/// in DebugText and appends it to a log file; nothing is rethrown, and steps already
		/// applied stay applied.
		/// </summary>
		public void ClientReceivingData(NetworkMessageType Type, string Message)
		{
			try
			{
				switch (Type)
				{
					// ==================
					// Client-originating
					// ==================

					case NetworkMessageType.RequestInformation:
					{
						string EnabledExpansions = "";

						foreach (KeyValuePair<int, ExpansionsStatus> kvp in ExpansionStatuses)
						{
							if (kvp.Value == ExpansionsStatus.TrialOnly || kvp.Value == ExpansionsStatus.Available)
							{
								if (EnabledExpansions != "")
								{
									EnabledExpansions = EnabledExpansions + "-";
								}
								EnabledExpansions = EnabledExpansions + kvp.Key;
							}
						}

						break;
					}

					// ===================
					// Server-originating
					// ===================

					case NetworkMessageType.CannotConnectToHost:
					{
						HideAllWindows();
						FindLANGames.Instance.StartDisplay();
						// Pumps pending window messages so the LAN browser is drawn before the
						// modeless popup opens over it.
						Application.DoEvents();
						ShowModelessPopup(Language.Current.GetValue("CannotConnect"), Language.Current.GetValue("CannotConnect") + Environment.NewLine + Message);
						break;
					}
					case NetworkMessageType.DisconnectedFromHost:
					{
						HideAllWindows();
						FindLANGames.Instance.StartDisplay();
						Application.DoEvents();
						ShowModelessPopup(Language.Current.GetValue("DisconnectedT"), Language.Current.GetValue("Disconnected1") + Environment.NewLine + Message);
						break;
					}
					case NetworkMessageType.UpdateClientPlayerNumber:
					{
						// Pipe-separated: field 0 is the local player's number and field 2 is the
						// options state string; field 1 is not read here.
						string[] Fields7 = Message.Split('|');

						LocalPlayerNumber = Convert.ToInt32(Fields7[0]);
						string EnabledExpansions = "";

						foreach (KeyValuePair<int, ExpansionsStatus> kvp in ExpansionStatuses)
						{
							if (kvp.Value == ExpansionsStatus.TrialOnly || kvp.Value == ExpansionsStatus.Available)
							{
								if (EnabledExpansions != "")
								{
									EnabledExpansions = EnabledExpansions + "-";
								}
								EnabledExpansions = EnabledExpansions + kvp.Key;
							}
						}

						// LAN discovery is stopped before the lobby is shown, because joining a
						// host ends the search for games.
						FindLANGames.Instance.StopDiscovery();
						HideAllWindows();
						Lobby.Instance.StartDisplay(false);

						Options.ReadStateString(Fields7[2], true);

						break;
					}
					case NetworkMessageType.UpdatePlayer:
					{
						// Field layout: player index, type, color, name, AI difficulty as a long,
						// AI type, handicap, trial flag. The player must already exist in players
						// at that index, or the lookup throws into the outer catch.
						string[] Fields0 = Message.Split('|');

						Player ThisPlayer = players[Convert.ToInt32(Fields0[0])];
						ThisPlayer.Type = (PlayerType)Convert.ToInt32(Fields0[1]);
						ThisPlayer.Color = Convert.ToInt32(Fields0[2]);
						ThisPlayer.Name = Fields0[3];
						ThisPlayer.AIDifficulty = FInt.Create(Convert.ToInt64(Fields0[4]), false);
						ThisPlayer.AIType = (AIType)Convert.ToInt32(Fields0[5]);
						ThisPlayer.Handicap = Convert.ToInt32(Fields0[6]);
						ThisPlayer.IsTrialPlayer = Convert.ToBoolean(Fields0[7]);

						Lobby.Instance.UpdatePlayerDisplayFromData(ThisPlayer.Number);

						break;
					}
					case NetworkMessageType.UpdateMap:
					{
						string[] Fields1 = Message.Split('|');

						// The call passes field 1 before field 0, so the order of fields in the
						// message differs from the argument order; field 2 is a boolean and field
						// 3 the map style.
						Lobby.Instance.GenerateMap(Convert.ToInt32(Fields1[1]), Convert.ToInt32(Fields1[0]), (MapStyle)Convert.ToInt32(Fields1[3]), Convert.ToBoolean(Fields1[2]));

						break;
					}
					case NetworkMessageType.AddLobbyMessage:
					{
						AddLobbyMessage(Message, false);
						break;
					}
					case NetworkMessageType.DoHelloBack:
					{
						// Field 0 carries the host's version; an optional field 1 lists the
						// expansions the host has enabled.
						string[] Fields2 = Message.Split('|');

						// An unparseable version leaves ServerVersion at 0, which counts as a
						// mismatch unless GameVersion is also 0.
						int ServerVersion = 0;
						try
						{
							ServerVersion = Convert.ToInt32(Fields2[0]);
						}
						catch
						{
						}

						// A mismatch returns the player to the LAN browser but does not break, so
						// the expansion check below still runs.
						if (GameVersion != ServerVersion)
						{
							AILoop.Instance.IsAIRunning = false;
							HideAllWindows();
							FindLANGames.Instance.StartDisplay();
							Application.DoEvents();
							ShowModelessPopup(Language.Current.GetValue("VersionMismatchT"), Language.Current.GetValue("VersionMismatch1") + Fields2[0] + Language.Current.GetValue("VersionMismatch2"));
						}

						if (Fields2.Length > 1)
						{
							Dictionary<int, bool> EnabledExpansions = new Dictionary<int, bool>();
							CurrentOptions.GetEnabledExpansionsFromString(EnabledExpansions, Fields2[1]);

							string missingExpansionNames = "";
							// An expansion the host enabled counts as missing when it is absent
							// from ExpansionStatuses or is neither TrialOnly nor Available. For
							// example, if the host enables 1 and 3 and locally 1 is Available
							// while 3 is absent, only expansion 3's name is listed. Names are
							// joined with newlines.
							foreach (int expansionNumber in EnabledExpansions.Keys)
							{
								if (ExpansionStatuses.ContainsKey(expansionNumber))
								{
									ExpansionsStatus expansionStatus = ExpansionStatuses[expansionNumber];
									
									if (expansionStatus == ExpansionsStatus.TrialOnly)
										continue;
									if (expansionStatus == ExpansionsStatus.Available)
										continue;

									if (missingExpansionNames != "")
										missingExpansionNames = missingExpansionNames + Environment.NewLine;
									missingExpansionNames = missingExpansionNames + Language.Current.GetValue("Expansion" + expansionNumber + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
								}
								else
								{
									if (missingExpansionNames != "")
										missingExpansionNames = missingExpansionNames + Environment.NewLine;
									missingExpansionNames = missingExpansionNames + Language.Current.GetValue("Expansion" + expansionNumber + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
								}
							}

							if (missingExpansionNames != "")
							{
								AILoop.Instance.IsAIRunning = false;
								HideAllWindows();
								FindLANGames.Instance.StartDisplay();
								Application.DoEvents();
								Game.Instance.ShowModelessPopup(Language.Current.GetValue("ExpansionStartTitle"), missingExpansionNames);
							}
						}

						break;
					}
					case NetworkMessageType.BeginGame:
					{
						Lobby.Instance.BeginGameFromLobby();

						break;
					}
					case NetworkMessageType.SetPlanetControllingPlayer:
					{
						string[] Fields3 = Message.Split('|');

						// Field 0 is the planet index and field 1 the new controlling player.
						planets[Convert.ToInt32(Fields3[0])].SetControllingPlayer(Convert.ToInt32(Fields3[1]));

						break;
					}
					case NetworkMessageType.ResetGame:
					{
						ClearEntireGame(true, true);

						// The random generator is reseeded from the integer in the message, so the
						// client's random sequence restarts from the seed the host sent.
						GameRandom = new MersenneTwister(Convert.ToInt32(Message));

						break;
					}
					case NetworkMessageType.DefinePlanet:
					{
						// A throwaway planet is parsed only to learn its number. If that index
						// already exists, the existing planet re-reads the same text in place;
						// otherwise the parsed planet is added. For example, with 5 planets,
						// number 2 updates planets[2], while number 5 is appended.
						Planet Planet1 = new Planet(-1, -1, -1, PlanetType.None, 1, false);
						Planet1.ReadStateString(Message);

						if (planets.Count > Planet1.PlanetNumber)
						{
							planets[Planet1.PlanetNumber].ReadStateString(Message);
						}
						else
						{
							AddPlanet(Planet1);
						}

						break;
					}
					case NetworkMessageType.DefineFgObject:
					{
						string MessageDecompressed = Message;

						try
						{
							// The payload may or may not be compressed; if decompression throws,
							// the raw text is parsed as it is.
							MessageDecompressed = Compressor.DecompressStringBig(Message);
						}
						catch
						{
							MessageDecompressed = Message;
						}

						// One object per line. An optional first line such as "Version3" sets the
						// format version passed to every following ReadStateString call; without
						// it the version stays 0.
						string[] FgObjectMessages = MessageDecompressed.Split('\n');
						bool FirstLine = true;
						int versionFound = 0;
						foreach (string FgObjectMessage in FgObjectMessages)
						{
							if (FirstLine)
							{
								FirstLine = false;
								if (FgObjectMessage.StartsWith("Version"))
								{
									versionFound = Convert.ToInt32(FgObjectMessage.Replace("Version", ""));
									continue;
								}
							}

							ForegroundObject FgObject = new ForegroundObject();
							FgObject.ReadStateString(FgObjectMessage, versionFound);

							// Any object already held under the same number is removed first, so a
							// resent object replaces the older copy rather than duplicating it.
							RemoveFgObject(TryGetFgObject(FgObject.FGObjectNumber), false);
							AddFgObject(FgObject);
						}

						// An old format (below 3, including no header at all) in a game with more
						// than one human player sets MustFullSyncAfterLoad.
						if (versionFound < 3)
						{
							int PlayerCount = 0;
							foreach (Player p in players)
							{
								if (p.Type == PlayerType.Player)
									PlayerCount++;
							}
							if (PlayerCount > 1)
							{
								MustFullSyncAfterLoad = true;
							}
						}
						break;
					}
					case NetworkMessageType.DefinePlayer:
					{
						Player.ReadStateString(Message);
						break;
					}
					case NetworkMessageType.StartNewGame:
					{
						// Fields: 0 turn, 1 game second, 2 random seed, 3 and 4 tutorial data, 7
						// map seed. Field 8 is either "A", with the full options string in field
						// 9, or a fog-of-war type followed by positional legacy options.
						string[] Fields6 = Message.Split('|');
						Turn = Convert.ToInt32(Fields6[0]);
						ProcessingTurn = Turn;

						// Even turns are the full statistics and cold storage turns; turn 10 sets
						// it, turn 11 clears it.
						IsFullStatisticsAndColdStorageTurn = ProcessingTurn % 2 == 0;

						ProcessCycle = 0;

						GameSecond = Convert.ToInt32(Fields6[1]);

						GameRandom = new MersenneTwister(Convert.ToInt32(Fields6[2]));

						MapRandomSeed = Convert.ToInt32(Fields6[7]);

						if (Fields6.Length > 8 && Fields6[8] == "A")
						{
							Options.ReadStateString(Fields6[9], true);
						}
						else
						{
							// In the legacy layout each trailing field is optional. A missing
							// field falls back to a default: every feature flag true, Complex
							// ships, Normal combat, AI progress of 1 every 30 minutes, cheats off,
							// and non-scouted wormhole links shown.
							Options = new CurrentOptions();

							if (Fields6.Length > 8)
							{
								Options.FowType = (FogOfWarType)Convert.ToInt32(Fields6[8]);
							}
							else
							{
								Options.FowType = FogOfWarType.Full;
							}

							// At most one AI modifier is carried, in field 10; the Clear value
							// means none is set.
							Options.AIMods.Clear();
							if (Fields6.Length > 10)
							{
								AIModifier ModChoice1;

								ModChoice1 = (AIModifier)Convert.ToInt32(Fields6[10]);

								if (ModChoice1 != AIModifier.Clear)
								{
									Options.AIMods[ModChoice1] = true;
								}
							}

							if (Fields6.Length > 11)
							{
								Options.HasAstroTrains = Convert.ToBoolean(Fields6[11]);
							}
							else
							{
								Options.HasAstroTrains = true;
							}

							if (Fields6.Length > 12)
							{
								Options.HasCloaking = Convert.ToBoolean(Fields6[12]);
							}
							else
							{
								Options.HasCloaking = true;
							}

							if (Fields6.Length > 13)
							{
								Options.HasTeleporting = Convert.ToBoolean(Fields6[13]);
							}
							else
							{
								Options.HasTeleporting = true;
							}

							if (Fields6.Length > 14)
							{
								Options.HasHeavyDefense = Convert.ToBoolean(Fields6[14]);
							}
							else
							{
								Options.HasHeavyDefense = true;
							}

							if (Fields6.Length > 15)
							{
								Options.HasMines = Convert.ToBoolean(Fields6[15]);
							}
							else
							{
								Options.HasMines = true;
							}

							if (Fields6.Length > 16)
							{
								Options.HasParasites = Convert.ToBoolean(Fields6[16]);
							}
							else
							{
								Options.HasParasites = true;
							}

							if (Fields6.Length > 17)
							{
								Options.HasStarships = Convert.ToBoolean(Fields6[17]);
							}
							else
							{
								Options.HasStarships = true;
							}

							if (Fields6.Length > 18)
							{
								Options.HasTurrets = Convert.ToBoolean(Fields6[18]);
							}
							else
							{
								Options.HasTurrets = true;
							}

							if (Fields6.Length > 19)
							{
								Options.HasTractorBeams = Convert.ToBoolean(Fields6[19]);
							}
							else
							{
								Options.HasTractorBeams = true;
							}

							if (Fields6.Length > 20)
							{
								Options.AvailableShips = (ShipDifficulty)Convert.ToInt32(Fields6[20]);
							}
							else
							{
								Options.AvailableShips = ShipDifficulty.Complex;
							}

							if (Fields6.Length > 21)
							{
								Options.CurrentCombatStyle = (CombatStyle)Convert.ToInt32(Fields6[21]);
							}
							else
							{
								Options.CurrentCombatStyle = CombatStyle.Normal;
							}

							if (Fields6.Length > 22)
							{
								Options.AutoAIProgressAmount = Convert.ToInt32(Fields6[22]);
							}
							else
							{
								Options.AutoAIProgressAmount = 1;
							}

							if (Fields6.Length > 23)
							{
								Options.AutoAIProgressMinutes = Convert.ToInt32(Fields6[23]);
							}
							else
							{
								Options.AutoAIProgressMinutes = 30;
							}

							if (Fields6.Length > 24)
							{
								Options.EnableCheats = Convert.ToBoolean(Fields6[24]);
							}
							else
							{
								Options.EnableCheats = false;
							}

							// Each AI player's plot list is rebuilt from one optional field, 25
							// for the first and 26 for the second.
							Options.FirstAIPlayerPlots.Clear();
							if (Fields6.Length > 25)
							{
								AIPlot Plot;
								Plot = (AIPlot)Convert.ToInt32(Fields6[25]);
								Options.FirstAIPlayerPlots[Plot] = true;
							}

							Options.SecondAIPlayerPlots.Clear();
							if (Fields6.Length > 26)
							{
								AIPlot Plot;
								Plot = (AIPlot)Convert.ToInt32(Fields6[26]);
								Options.SecondAIPlayerPlots[Plot] = true;
							}

							if (Fields6.Length > 27)
							{
								Options.ShowsNonScoutedWormholeLinks = Convert.ToBoolean(Fields6[27]);
							}
							else
							{
								Options.ShowsNonScoutedWormholeLinks = true;
							}

							// The lobby display is refreshed only in this legacy branch; the "A"
							// branch relies on ReadStateString alone.
							Options.UpdateLobbyDisplay();
						}

						// When loading a save, the local player is found again by matching the
						// configured name among human players. The first match wins, and with no
						// match LocalPlayerNumber keeps its earlier value.
						if (IsLoadingSavegame)
						{
							foreach (Player thisPlayer in players)
							{
								if (thisPlayer.Name == GameSettings.CurrentPlayerName && thisPlayer.Type == PlayerType.Player)
								{
									LocalPlayerNumber = thisPlayer.Number;
									break;
								}
							}
						}
						
						LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("SyncingGame2"));

						foreach (Planet p in planets)
						{
							foreach (int linkedPlanetId in p.LinkedPlanetIds)
							{
								if (linkedPlanetId <= p.PlanetNumber) // Don't add the ones to high, they will add it when THEY load!
								{
									p.AddLinkedPlanet(planets[linkedPlanetId]);
								}
							}
							// Clearing the pending ids once the links are made means later passes
							// cannot add the same links again.
							p.LinkedPlanetIds.Clear();
						}

						// Defined fg objects
						string Message4 = Language.Current.GetValue("SyncingGame3");
						int processed = 0;
						int total = globalFgObjectsInternal.Values.Count;
						LoadingWindow.Instance.SetStatusAndDoEvents(Message4 + " (" + processed.ToString("#,##0") + " / " + total.ToString("#,##0") + ")");

						// Collects objects that end up with no location, for removal after the
						// loop; removing from globalFgObjectsInternal while iterating its Values
						// is not possible.
						removingFG.Clear();

						// This pass runs only after all objects are defined, because a referenced
						// object may have been sent after the one referring to it. It turns each
						// stored number into a reference, and any number with no matching object
						// is skipped.
						foreach (ForegroundObject fg in globalFgObjectsInternal.Values)
						{
							ForegroundObject foundFg;

							foundFg = Instance.TryGetFgObject(fg.LoadedObjectToKillNumber);
							if (foundFg != null)
							{
								fg.SetObjectToKill(foundFg, true, "", false);
							}

							foundFg = Instance.TryGetFgObject(fg.LoadedObjectToAssistNumber);
							if (foundFg != null)
							{
								fg.SetObjectToAssist(foundFg, "ld", true);
							}

							foundFg = Instance.TryGetFgObject(fg.LoadedGuardingObjectNumber);
							if (foundFg != null)
							{
								// The same stored number means either a coordinator or a guarded
								// object, depending on the loaded flag.
								if (fg.LoadedGuardingIsObjectCoordinator)
								{
									fg.AssignToCoordinator(foundFg);
								}
								else
								{
									fg.SetGuardingObject(foundFg);
								}
							}

							foundFg = Instance.TryGetFgObject(fg.LoadedObjectToTransportNumber);
							if (foundFg != null)
							{
								fg.ObjectToTransport = foundFg;
							}

							if (fg.LoadedTractorBeamObjects != null)
							{
								foreach (int ToGet in fg.LoadedTractorBeamObjects)
								{
									foundFg = Instance.TryGetFgObject(ToGet);
									if (foundFg != null)
									{
										fg.AddTractorBeamObject(foundFg);
									}
								}
							}

							if (fg.LoadedPlanet != null)
							{
								// Objects loaded onto a planet are placed there and immediately
								// put into cold storage; the recalculation loop further down skips
								// cold-stored objects.
								fg.SetCurrentPlanet(fg.LoadedPlanet, false, true);
								fg.PutInColdStorage();
							}

							if (fg.LoadedUnitCommands != null)
							{
								foreach (UnitCommand uc in fg.LoadedUnitCommands)
								{
									fg.AddCommand(uc, false, false);
								}
							}

							if (fg.LoadedTransportObjects != null)
							{
								// This link runs in reverse: each listed object gets this object
								// as its TransportingObject. That can give a location to an object
								// already visited in this loop.
								foreach (int ToGet in fg.LoadedTransportObjects)
								{
									foundFg = Instance.TryGetFgObject(ToGet);
									if (foundFg != null)
									{
										foundFg.TransportingObject = fg;
									}
								}
							}

							if (fg.UnitData.ShipAttachmentPoints != null)
							{
								// Attachment slot i receives the mapped module, and the module's
								// ParentShip points back, so the links run both ways.
								for (int i = 0; i < fg.LoadingState_ShipAttachmentPointToFGObjectMappings.Length; i++)
								{
									int ToGet = fg.LoadingState_ShipAttachmentPointToFGObjectMappings[i];
									foundFg = Instance.TryGetFgObject(ToGet);
									if (foundFg != null)
									{
										fg.Modules[i] = foundFg;
										foundFg.ParentShip = fg;

										if (fg.LastModuleTypeToAttachmentPointMappings[i] == ShipType.None && fg.LastModuleTypeToAttachmentPointMappings[i] != foundFg.Type)
										{
											fg.LastModuleTypeToAttachmentPointMappings[i] = foundFg.Type;
										}
									}
								}
							}

							// Full cloaking comes from the unit's own cloaking or, failing that,
							// from any allied planetary cloaker in its current rollup.
							if (fg.UnitData.HasCloaking)
							{
								fg.CloakingLevel = CloakingLevel.Full;
							}
							else if (fg.CurrentRollup != null)
							{
								if (fg.CurrentRollup.AlliedPlanetaryCloakers.Count > 0)
								{
									fg.CloakingLevel = CloakingLevel.Full;
								}
							}

							ShipType thisShipType = fg.UnitData.ShipType;
							if (thisShipType == ShipType.Command_Station)
							{
								fg.IsSettledAtLocation = true;
							}

							// The effective speed restarts at the unit's base move speed; nothing
							// loaded overrides it here.
							fg.EffectiveMoveSpeed = fg.UnitData.MoveSpeed;

							// An object with no planet, no transport and no cold storage planet is
							// only a candidate, because a later object's transport list may still
							// assign it a TransportingObject.
							if (fg.CurrentPlanet == null && fg.TransportingObject == null && fg.ColdStoragePlanet == null)
							{
								removingFG.Add(fg);
							}
							processed++;
							// Progress is redrawn every 1000 objects; with 2,500 objects the
							// status shows 0, 1,000 and 2,000.
							if (processed % 1000 == 0)
							{
								LoadingWindow.Instance.SetStatusAndDoEvents(Message4 + " (" + processed.ToString("#,##0") + " / " + total.ToString("#,##0") + ")");
							}
						}

						foreach (ForegroundObject fg in removingFG)
						{
							// Rechecked because resolving later objects may have given this one a
							// location since it was collected.
							if (fg.CurrentPlanet == null && fg.TransportingObject == null && fg.ColdStoragePlanet == null)
							{
								RemoveFgObject(fg, true);
							}
						}
						removingFG.Clear();

						// Defined "other" objects
						foreach (OtherObject oo in removingOther)
						{
							// Pending shots apply their hit before they are removed.
							if (oo.IsShot)
							{
								oo.DoShotHit();
							}
							RemoveOtherObject(oo);
						}
						removingOther.Clear();

						// Do the supply
						CalculatePlanetsSupply();

						// Do the cloaking stuff and protection
						foreach (ForegroundObject fg in globalFgObjectsInternal.Values)
						{
							// Only objects outside cold storage are recalculated. Protection and
							// cloaking-boost targeting need a current rollup, and the boost search
							// also needs supply; this loop runs after the supply pass.
							if (fg.ColdStoragePlanet == null)
							{
								fg.DoRecalculations(true, false);
								if (fg.CurrentRollup != null)
								{
									if (fg.UnitData.CanBeProtected)
									{
										fg.TryProtections(true);
									}
									if (fg.UnitData.HasSuperCloakingBooster)
									{
										if (fg.HasSupply)
										{
											fg.TryFindCloakingBoostTargets();
										}
									}
								}
							}
						}

						// Undefined "other" objects
						LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("SyncingGame4"));

						PopulateJunk(true, 1);

						foreach (Planet p in planets)
						{
							// Destroyed planets are torn down only after all objects and links
							// exist.
							if (p.IsDestroyed)
							{
								p.DestroyPlanet(true, false, false, false, false);
							}
						}

						LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("SyncingGame5"));

						// Marks the local player as having started the current processing turn.
						Player LocalPlayer = players[LocalPlayerNumber];
						LocalPlayer.LastStartedTurn = ProcessingTurn;
						LocalPlayer.IsLastStartedTurnSet = true;

						int playerTypeCount = 0;
						foreach (Player ThisPlayer in players)
						{
							if (ThisPlayer.Type == PlayerType.Player)
							{
								playerTypeCount++;
							}
						}

						if (FalsePlayerCount > 0)
						{
							playerTypeCount = FalsePlayerCount;
						}

						// The ship cap depends on the original home planets minus 2. With 4 home
						// planets, toCount is 2, so the cap is 100 + 6 × 14 = 184; with 10 it is
						// 100, and above 10 it drops below 100.
						int toCount = 0;
						foreach (Planet p in planets)
						{
							if (p.WasOriginallyHomePlanet)
							{
								toCount++;
							}
						}
						toCount = toCount - 2;

						OverallShipCap = 100 + (8 - toCount) * 14;

						foreach (Player thisPlayer in players)
						{
							thisPlayer.ResetUnitTypes();
						}

						// Mode 1 means a tutorial: field 3 picks the tutorial and field 4 the step
						// to resume from. Steps before the matching InternalStepNumber are
						// dropped, and if no step matches, the list is emptied.
						int ModeType1 = Convert.ToInt32(Fields6[2]);
						if (ModeType1 == 1)
						{
							int TutorialIndex = Convert.ToInt32(Fields6[3]);
							int StepIndex = Convert.ToInt32(Fields6[4]);

							CurrentTutorial = Tutorial.Tutorials[TutorialIndex];
							CurrentTutorial.Reset();

							while (CurrentTutorial.Steps.Count > 0)
							{
								if (CurrentTutorial.Steps[0].InternalStepNumber == StepIndex)
								{
									break;
								}
								CurrentTutorial.Steps.RemoveAt(0);
							}
						}

						LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("SyncingGame6"));

						// Gameplay begins only after every linking and recalculation step above
						// has finished.
						Lobby.Instance.BeginGameAfterFullSync();
						break;
					}
					case NetworkMessageType.QueueNextTurn:
					{
						// Turn data is queued rather than applied immediately.
						NextTurns.Add(new NextTurnData(Message));
						break;
					}
					case NetworkMessageType.UpdatePlayerReadiness:
					{
						// Field 0 is the player number and field 1 the readiness flag.
						string[] Fields32 = Message.Split('|');

						Player ThisPlayer = players[Convert.ToInt32(Fields32[0])];
						ThisPlayer.IsReadyToStart = Convert.ToBoolean(Fields32[1]);

						Lobby.Instance.UpdatePlayerReadinessFromData(ThisPlayer.Number);
						break;
					}
					case NetworkMessageType.Pause:
					{
						// "1" requests a pause; any other value resumes play through SetRunStatus.
						if (Message == "1")
						{
							IsPausing = true;
						}
						else
						{
							SetRunStatus(RunStatus.Running, false);
						}
						break;
					}
					case NetworkMessageType.AddIngameChatMessage:
					{
						AddIngameChatMessage(Message, false);
						break;
					}
					case NetworkMessageType.UpdateGameOptions:
					{
						Options.ReadStateString(Message, !IsGameHost);
						break;
					}
					case NetworkMessageType.ServerDirective:
					{
						// A compressed batch of encoded messages, one per line, with carriage
						// returns stripped. AI and the game loop are frozen and the UI is pumped
						// around a 500 ms sleep before replay. A decompression failure here is not
						// caught locally, so it falls to the outer catch with nothing replayed.
						string LiteralMessage1 = Compressor.DecompressStringBig(Message);
						string Sanitized = LiteralMessage1.Replace("\r", "");
						string[] ToDo = Sanitized.Split('\n');

						AILoop.Instance.IsAIRunning = false;
						FreezeGameLoop = true;
						Application.DoEvents();
						Thread.Sleep(500);
						Application.DoEvents();

						int count = 0;
						foreach (string s in ToDo)
						{
							ClientReceivingEncodedData(s);
							count++;
							// The window is pumped every 1500 replayed lines so it keeps
							// responding during large batches.
							if (count >= 1500)
							{
								Application.DoEvents();
								count = 0;
							}
						}

						LoadingWindow.Instance.Hide();

						// Checked after the replay, since the replayed lines may have changed
						// Options. Missing expansions use the same rule as the hello check, but
						// here the game is cleared and the load screen is shown instead of the LAN
						// browser.
						if (Options.EnabledExpansions.Count > 0)
						{
							string missingExpansionNames = "";
							foreach (int expansionNumber in Options.EnabledExpansions.Keys)
							{
								if (ExpansionStatuses.ContainsKey(expansionNumber))
								{
									ExpansionsStatus expansionStatus = ExpansionStatuses[expansionNumber];

									if (expansionStatus == ExpansionsStatus.TrialOnly)
										continue;
									if (expansionStatus == ExpansionsStatus.Available)
										continue;

									if (missingExpansionNames != "")
										missingExpansionNames = missingExpansionNames + Environment.NewLine;
									missingExpansionNames = missingExpansionNames + Language.Current.GetValue("Expansion" + expansionNumber + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
								}
								else
								{
									if (missingExpansionNames != "")
										missingExpansionNames = missingExpansionNames + Environment.NewLine;
									missingExpansionNames = missingExpansionNames + Language.Current.GetValue("Expansion" + expansionNumber + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
								}
							}

							if (missingExpansionNames != "")
							{
								AILoop.Instance.IsAIRunning = false;
								ClearEntireGame(true, true);
								SetRunStatus(RunStatus.GameStart, false);
								HideAllWindows();
								LoadGame.Instance.StartDisplay();
								Application.DoEvents();
								Game.Instance.ShowModelessPopup(Language.Current.GetValue("ExpansionStartTitle"), missingExpansionNames);
							}
						}

						break;
					}
					// These three progress messages are accepted but have no effect on the client.
					case NetworkMessageType.UpdateStandings:
					{
						break;
					}
					case NetworkMessageType.UpdateVictoryProgress:
					{
						break;
					}
					case NetworkMessageType.UpdateDestructionProgress:
					{
						break;
					}
					case NetworkMessageType.ShowHostGeneratingMap:
					{
						// Only non-host players see the loading window while the host generates
						// the map.
						if (!IsGameHost)
						{
						HideAllWindows();
						LoadingWindow.Instance.Show();
						LoadingWindow.Instance.SetStatusAndDoEvents(Language.Current.GetValue("HostGenerating"));
						}
						break;
					}
					case NetworkMessageType.ChangePerformanceOffset:
					{
						// The added network cycles stay within 0 to 18. For example, 15 plus 5
						// gives 18, and 2 minus 5 gives 0.
						int Difference = Convert.ToInt32(Message);
						int proposed = AddedNetworkCycles + Difference;
						if (proposed < 0) proposed = 0;
						if (proposed > 18) proposed = 18;
						AddedNetworkCycles = proposed;
						break;
					}
					case NetworkMessageType.SendLoadStatus:
					{
						// Split on commas rather than pipes: field 0 is the player and field 1 the
						// status. A status containing a comma keeps only the text before that
						// comma.
						string[] Fields118 = Message.Split(',');
						int PlayerNumber6 = Convert.ToInt32(Fields118[0]);

						players[PlayerNumber6].LoadStatus = Fields118[1];

						break;
					}
					case NetworkMessageType.AddJournalEntry:
					{
						JournalEntry je;
						je = JournalEntry.ReadFromStateString(Message);
						// An entry that fails to parse is dropped without raising an error.
						if (je == null)
						{
							break;
						}
						JournalEntries.Add(je);
						break;
					}
					default:
					{
						// Unknown types are only noted in DebugText; no exception is raised.
						DebugText = "Unknown client message type:" + Type + "|" + Message;
						break;
					}
				}
			}
			catch (Exception e)
			{
				DebugText = "ERROR! " + e.ToString();

				// Report it
				File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "ClientReceivingData.txt", System.DateTime.Now + Environment.NewLine + "-----------------------------------" + e.ToString() + Environment.NewLine);
			}
		}

		public void AssignNumberToPlayer(int ConnectionIndex, string PlayerName, bool IsTrialPlayer, string AvailableExpansions)
		{
			// Not the host game, so ignore
		}

		public void SendPlayerUpdate(int PlayerNumber, int ToPlayer, bool DefinitelySend)
		{
			// Not the host game, so ignore
		}

		public void SendReadinessUpdate(int PlayerNumber, int ToPlayer, bool DefinitelySend)
		{
			// Not the host game, so ignore
		}

		public void SendLobbyMapUpdate(int NumberPlanets, int MapSeed, MapStyle MapStyle, int ToPlayer, bool IsFirst)
		{
			// Not the host game, so ignore
		}

		public void SendLobbyGameOptionsUpdate(int ToPlayer)
		{
			// Not the host game, so ignore
		}

		public void AddLobbyMessage(string Message, bool SendToAllPlayers)
		{
			// Lobby messages that arrive while the lobby is hidden are discarded, not queued.
			if (!Lobby.Instance.Visible)
			{
				return;
			}

			Lobby.Instance.AddMessage(Message, SendToAllPlayers);
		}

		/// <summary>
		/// Expects "sender|text". Empty text or text with no pipe is ignored, and so is everything
		/// during a tutorial, from another team, or when there is no renderer. A non-numeric sender
		/// throws to the caller.
		/// </summary>
		public void AddIngameChatMessage(string Message, bool SendToAllPlayers)
		{
			if (Message == "" || Message.IndexOf("|") < 0)
			{
				return;
			}
			if (CurrentTutorial != null)
			{
				return;
			}

			int Sender = Convert.ToInt32(Message.Substring(0, Message.IndexOf("|")));
			string MessageToShow = DateTime.Now.ToShortTimeString() + " - " + Message.Substring(Message.IndexOf("|") + 1);

			if (!Player.AreSameTeam(Instance.LocalPlayerNumber, Sender))
			{
				return;
			}
			if (renderer == null)
			{
				return;
			}

			Player thisPlayer = players[LocalPlayerNumber];
			// History is trimmed to 40 before the new line is added, so it holds at most 41; for
			// example, 45 old lines become 40, then 41.
			while (thisPlayer.Messages.Count > 40)
			{
				thisPlayer.Messages.RemoveAt(0);
			}

			// The shown text carries the local short time, a dash, and the text after the first
			// pipe.
			TextLine adding = new TextLine("", MessageToShow, FontType.ChatText, Configuration.ColorWhite, Configuration.ColorDarkSlateBlue, renderer);
			adding.IsNew = true;
			thisPlayer.Messages.Add(adding);
		}

		public void KickPlayer(int PlayerNumber)
		{
		}

		public void SendLobbyChat(string Message, bool SendToSelf)
		{
			// Not the host game, so ignore
		}
		
		public void SendIngameChat(string Message, bool SendToSelf)
		{
			// Not the host game, so ignore
		}
	}
}
