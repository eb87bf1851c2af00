/*
 * Carries messages into the AI loop as pooled command objects. The static Create overloads take an
 * instance from a shared pool and fill its type string plus up to three payloads.
 * ParseDataIntoAILoop applies the command to the AILoop.Instance singleton, and Release returns
 * the instance for reuse. Most payloads are pipe-separated integer lists in CommandData, with
 * CommandInteger naming a player, unit or planet and CommandObject carrying a ready-made data
 * object. Order matters: Clear wipes all state, Planet commands must come before
 * PlanetSyncComplete so links resolve, and SetInitialMissionsForUnit must come before the Unit
 * command that first creates that unit.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace AIWar
{
	public class AICommand
	{
		/// <summary>
		/// Static, so one pool serves every Create and Release call.
		/// </summary>
		private static AICommandAllocationPool pool = new AICommandAllocationPool();
		public static AICommand Create(string CommandType)
		{
			// Each overload sets all four fields, so a recycled instance never carries an earlier
			// payload; fields not passed get null or 0.
			AICommand next = pool.GetNextFreeItem();
			next.CommandType = CommandType;
			next.CommandData = null;
			next.CommandInteger = 0;
			next.CommandObject = null;
			return next;
		}
		public static AICommand Create(string CommandType, string CommandData)
		{
			AICommand next = pool.GetNextFreeItem();
			next.CommandType = CommandType;
			next.CommandData = CommandData;
			next.CommandInteger = 0;
			next.CommandObject = null;
			return next;
		}
		public static AICommand Create(string CommandType, string CommandData, int CommandInteger)
		{
			AICommand next = pool.GetNextFreeItem();
			next.CommandType = CommandType;
			next.CommandData = CommandData;
			next.CommandInteger = CommandInteger;
			next.CommandObject = null;
			return next;
		}
		public static AICommand Create(string CommandType, int CommandInteger, object CommandObject)
		{
			AICommand next = pool.GetNextFreeItem();
			next.CommandType = CommandType;
			next.CommandData = null;
			next.CommandInteger = CommandInteger;
			next.CommandObject = CommandObject;
			return next;
		}
		/// <summary>
		/// After Release the caller must stop using the instance, since a later Create may hand it
		/// out again with new fields.
		/// </summary>
		public static void Release(AICommand itemToRelease)
		{
			pool.Release(itemToRelease);
		}
		public AICommand()
		{
			CommandType = null;
			CommandData = null;
			CommandInteger = 0;
			CommandObject = null;
		}
		#region Members
		public string CommandType;
		public string CommandData;
		public int CommandInteger;
		public object CommandObject;
		#endregion
		/// <summary>
		/// Applies this command to AILoop.Instance. A null CommandType does nothing and an
		/// unrecognised one throws; commands that need CommandData are skipped when it is null.
		/// </summary>
		public void ParseDataIntoAILoop()
		{
			if (CommandType == null)
			{
				return;
			}
			switch (CommandType)
			{
				case "Clear":
					// Returns the AI state to its start: planet and unit maps emptied, counters
					// zeroed, command numbers reset to 1 and 2, pending initial missions dropped,
					// and every player slot nulled while the array keeps its length.
					AILoop.Instance.globalPlanetsInternal.Clear();
					AILoop.Instance.globalUnitsInternal.Clear();
					AILoop.Instance.GameSecond = 0;
					AILoop.Instance.CanDoTurnCommands = false;
					AILoop.Instance.GameTurn = 0;
					AILoop.Instance.NumberTurnsExecuted = 0;
					AILoop.Instance.LastAICommand = 1;
					AILoop.Instance.NextAICommand = 2;
					SpecialAISubroutineLogic.InitialMissionTable = null;
					for (int playerCounter = 0; playerCounter < AILoop.Instance.players.Length; ++playerCounter)
					{
						AILoop.Instance.players[playerCounter] = null;
					}
					break;
				case "AITurn":
					if (CommandData == null)
					{
						return;
					}
					// Fields: [0] game second, [1] last AI command number, [2] total player score,
					// [3] human player count, [4] and [5] the players with the lowest and highest
					// score, [6] the highest score; CommandInteger is the turn number.
					string[] Values = CommandData.Split('|');
					AILoop.Instance.CanDoTurnCommands = true;
					AILoop.Instance.GameTurn = CommandInteger;
					++AILoop.Instance.NumberTurnsExecuted;
					AILoop.Instance.GameSecond = Convert.ToInt32(Values[0]);
					int myLastAICommand = Convert.ToInt32(Values[1]);
					// LastAICommand only ever rises: a report of 5 while 7 is held leaves 7.
					if (myLastAICommand > AILoop.Instance.LastAICommand)
					{
						AILoop.Instance.LastAICommand = myLastAICommand;
					}
					AILoop.Instance.TotalPlayerScore = Convert.ToInt32(Values[2]);
					AILoop.Instance.HumanPlayerCount = Convert.ToInt32(Values[3]);
					// Integer division, so a total of 10 over 3 humans gives 3.
					AILoop.Instance.AveragePlayerScore = AILoop.Instance.TotalPlayerScore / AILoop.Instance.HumanPlayerCount;
					AILoop.Instance.PlayerWithMinScore = Convert.ToInt32(Values[4]);
					AILoop.Instance.PlayerWithMaxScore = Convert.ToInt32(Values[5]);
					AILoop.Instance.MaxPlayerScore = Convert.ToInt32(Values[6]);
					break;
				case "Tech":
					if (CommandData == null)
					{
						return;
					}
					// CommandInteger is the player slot and CommandData the tech as its integer
					// enum value; the slot must hold a player.
					AILoop.Instance.players[CommandInteger].OnTech((TechType)Convert.ToInt32(CommandData));
					break;
				case "AIBuyWave":
					// CommandObject must be a Dictionary<BuyCategory, Buy>; the reference is
					// stored, replacing the player's previous table.
					AILoop.Instance.players[CommandInteger].AIBuyCategoriesWave = (Dictionary<BuyCategory, Buy>)CommandObject;
					break;
				case "AIBuyBase":
					AILoop.Instance.players[CommandInteger].AIBuyCategoriesBase = (Dictionary<BuyCategory, Buy>)CommandObject;
					break;
				case "ShipType":
					if (CommandData == null)
					{
						return;
					}
					AILoop.Instance.players[CommandInteger].OnBonusShipType((ShipType)Convert.ToInt32(CommandData));
					break;
				case "Unit":
					// A known unit is updated in place; an unknown number gets a new AIUnit
					// registered under CommandInteger.
					AIUnit unit = AILoop.Instance.TryGetAIUnit(CommandInteger);
					bool newUnit = false;
					if (unit == null)
					{
						unit = new AIUnit(CommandInteger);
						AILoop.Instance.globalUnitsInternal[CommandInteger] = unit;
						newUnit = true;
					}
					// The subroutine type is read before and after the new state so a change can
					// be detected below.
					AISubroutineType prevSubType = unit.SubroutineType;
					unit.ReadStateAtAI((AIUnit.AIUnitData)CommandObject);
					AISubroutineType newSubType = unit.SubroutineType;
					// The data object is dropped once read, so the pooled command keeps no
					// reference to it.
					CommandObject = null;
					// Only a new unit with a player number of zero or more joins a player; first
					// it takes any initial missions queued under its FGObjectNumber, and the table
					// is set to null once its last entry is consumed.
					if (newUnit && unit.PlayerNumber >= 0)
					{
						List<AISubroutineMissionDescription> MissionList;
						if (SpecialAISubroutineLogic.InitialMissionTable != null)
						{
							if (SpecialAISubroutineLogic.InitialMissionTable.TryGetValue(unit.FGObjectNumber, out MissionList))
							{
								unit.SubroutineMissions = MissionList;
								SpecialAISubroutineLogic.InitialMissionTable.Remove(unit.FGObjectNumber);
								if (SpecialAISubroutineLogic.InitialMissionTable.Count <= 0)
								{
									SpecialAISubroutineLogic.InitialMissionTable = null;
								}
							}
						}
						AILoop.Instance.players[unit.PlayerNumber].AddShip(unit);
					}
					else if (newUnit == false && unit.SubroutineMissions != null && prevSubType != newSubType)
					{
						// An existing unit whose subroutine type changed loses its queued
						// missions; an unchanged type keeps them.
						unit.SubroutineMissions.Clear();
					}
					break;
				case "RemoveUnit":
					AIUnit removingUnit = AILoop.Instance.TryGetAIUnit(CommandInteger);
					if (removingUnit != null)
					{
						// PlanetNumber is set to -1 before the unit leaves the global map and its
						// player's list; an unknown unit number is ignored.
						removingUnit.PlanetNumber = -1;
						AILoop.Instance.globalUnitsInternal.Remove(CommandInteger);
						if (removingUnit.PlayerNumber >= 0)
						{
							AILoop.Instance.players[removingUnit.PlayerNumber].RemoveShip(removingUnit);
						}
					}
					break;
				case "Planet":
					// Creates the planet on first sight, then reads its state; its links stay as
					// ids until PlanetSyncComplete resolves them.
					AIPlanet planet = AILoop.Instance.TryGetAIPlanet(CommandInteger);
					if (planet == null)
					{
						planet = new AIPlanet(CommandInteger);
						AILoop.Instance.globalPlanetsInternal[CommandInteger] = planet;
					}
					planet.ReadStateAtAI((AIPlanet.AIPlanetData)CommandObject);
					break;
				case "PlanetSyncComplete":
					// Runs once all planets exist: each planet's pending link ids become planet
					// references and the pending list is emptied, then wormhole target ids are
					// resolved the same way.
					foreach (AIPlanet iterPlanet in AILoop.Instance.globalPlanetsInternal.Values)
					{
						foreach (int WorkingLinkedPlanetId in iterPlanet.WorkingLinkedPlanetIds)
						{
							// Only ids not above the planet's own number are added from this side,
							// so planet 5 listing 3 and 8 adds only 3 here; ids matching no known
							// planet are skipped.
							if (WorkingLinkedPlanetId <= iterPlanet.PlanetNumber)
							{
								AIPlanet linkedPlanet = AILoop.Instance.TryGetAIPlanet(WorkingLinkedPlanetId);
								if (linkedPlanet != null)
								{
									iterPlanet.AddLinkedPlanet(linkedPlanet);
								}
							}
						}
						iterPlanet.WorkingLinkedPlanetIds.Clear();

						foreach (AIPlanet.AIPlanetWormhole wormhole in iterPlanet.Wormholes)
						{
							if (wormhole != null)
							{
								// A wormhole whose target id is unknown keeps its previous
								// LinkedPlanet.
								AIPlanet linkedPlanet = AILoop.Instance.TryGetAIPlanet(wormhole.LinkedPlanetID);
								if (linkedPlanet != null)
								{
									wormhole.LinkedPlanet = linkedPlanet;
								}
							}
						}
					}
					break;
				case "PlanetControl":
					if (CommandData == null)
					{
						return;
					}
					// [0] is the controlling player number and [1] the home-planet flag as text
					// Convert.ToBoolean accepts, such as True or False; an unknown planet is
					// ignored.
					string[] PlanetControlData = CommandData.Split('|');
					AIPlanet planetForControl = AILoop.Instance.TryGetAIPlanet(CommandInteger);
					if (planetForControl == null)
					{
						break;
					}
					planetForControl.ControllingPlayer = Convert.ToInt32(PlanetControlData[0]);
					planetForControl.IsHomePlanet = Convert.ToBoolean(PlanetControlData[1]);
					break;
				case "SendWave":
					if (CommandData == null)
					{
						return;
					}
					// [0] player, [1] to [3] integers passed through, [4] AI modifier string, [5]
					// a 64-bit value given to FInt.Create, and an optional [6] object type that
					// stays None when only six fields arrive.
					string[] WaveData = CommandData.Split('|');
					Dictionary<AIModifier, bool> ModifiersForSendWave = new Dictionary<AIModifier, bool>();
					CurrentOptions.GetAIModsFromString(ModifiersForSendWave, WaveData[4]);
					ForegroundObjectType forObjTypeBFS = ForegroundObjectType.None;
					if (WaveData.Length > 6)
					{
						forObjTypeBFS = (ForegroundObjectType)Convert.ToInt32(WaveData[6]);
					}
					int PlayerNumberBFS = Convert.ToInt32(WaveData[0]);
					AIPlayer playerBFS = AILoop.Instance.players[PlayerNumberBFS];
					// The schizophrenic routing is chosen when that modifier is present or the
					// player is a NeinzulYoungster AI; otherwise the same arguments go to the
					// standard routing.
					if(ModifiersForSendWave.ContainsKey(AIModifier.Schizophrenic) || 
						(playerBFS != null && playerBFS.AIType == AIType.NeinzulYoungster))
					{
						AIRouting.CreateSchizophrenicWaves(Convert.ToInt32(WaveData[0]), Convert.ToInt32(WaveData[1]), 
							Convert.ToInt32(WaveData[2]), Convert.ToInt32(WaveData[3]), 
							FInt.Create(Convert.ToInt64(WaveData[5]), false), forObjTypeBFS, ModifiersForSendWave);
					}
					else
					{
						AIRouting.CreateStandardWaves(Convert.ToInt32(WaveData[0]), Convert.ToInt32(WaveData[1]), 
							Convert.ToInt32(WaveData[2]), Convert.ToInt32(WaveData[3]), 
							FInt.Create(Convert.ToInt64(WaveData[5]), false), forObjTypeBFS, ModifiersForSendWave);
					}
					break;
				case "SendReinforcements":
					if (CommandData == null)
					{
						return;
					}
					string[] ReinforcementWaveData = CommandData.Split('|');
					// Five integers passed in order, with false as the final argument.
					AIRouting.SendReinforcements(Convert.ToInt32(ReinforcementWaveData[0]),
						Convert.ToInt32(ReinforcementWaveData[1]), Convert.ToInt32(ReinforcementWaveData[2]),
						Convert.ToInt32(ReinforcementWaveData[3]), Convert.ToInt32(ReinforcementWaveData[4]), false);
					break;
				case "SendReinforcementsToPlanet":
					if (CommandData == null)
					{
						return;
					}
					string[] ReinforcementWaveToPlanetData = CommandData.Split('|');
					// [0] player, which must exist and be an AI; [4] target planet, which must
					// exist; [1] to [3] are passed through. If either check fails the command is
					// dropped.
					AIPlayer playerReinfToPlanet = AILoop.Instance.players[Convert.ToInt32(ReinforcementWaveToPlanetData[0])];
					if (playerReinfToPlanet == null || playerReinfToPlanet.Type != PlayerType.AI)
					{
						return;
					}
					int TargetPlanetID = Convert.ToInt32(ReinforcementWaveToPlanetData[4]);
					AIPlanet targetPlanet = AILoop.Instance.TryGetAIPlanet(TargetPlanetID);
					if (targetPlanet == null)
					{
						return;
					}
					AIRouting.SendReinforcementsToPlanet(playerReinfToPlanet, targetPlanet, Convert.ToInt32(ReinforcementWaveToPlanetData[1]),
						Convert.ToInt32(ReinforcementWaveToPlanetData[2]), Convert.ToInt32(ReinforcementWaveToPlanetData[3]));
					break;

				case "SendMixedWaveToPlanet":
					if (CommandData == null)
					{
						return;
					}
					string[] MixedWave = CommandData.Split('|');
					// [0] player, which must be an AI; [4] source and [5] target planet, both
					// required; [1] to [3] and the FInt raw value in [6] are passed through with
					// fixed flags and no object type.
					AIPlayer playerTW = AILoop.Instance.players[Convert.ToInt32(MixedWave[0])];
					if (playerTW == null || playerTW.Type != PlayerType.AI)
					{
						return;
					}
					int SourcePlanetID = Convert.ToInt32(MixedWave[4]);
					int TargetPlanetIDTW = Convert.ToInt32(MixedWave[5]);
					AIPlanet sourcePlanetTW = AILoop.Instance.TryGetAIPlanet(SourcePlanetID);
					AIPlanet targetPlanetTW = AILoop.Instance.TryGetAIPlanet(TargetPlanetIDTW);
					if (sourcePlanetTW == null || targetPlanetTW == null)
					{
						return;
					}
					AIRouting.CreateMixedWaveToPlanet(playerTW, sourcePlanetTW, targetPlanetTW, Convert.ToInt32(MixedWave[1]),
						false, Convert.ToInt32(MixedWave[2]), Convert.ToInt32(MixedWave[3]), FInt.Create(Convert.ToInt64(MixedWave[6]), false), true, ForegroundObjectType.None);
					break;

				case "SetInitialMissionsForUnit":
					{
						if (string.IsNullOrEmpty(CommandData))
						{
							return;
						}
						// Pieces are split on ';' and the first is not parsed, so h;a;b yields two
						// missions built from a and b. Any earlier list under the same
						// CommandInteger is replaced, and the Unit case looks it up by
						// FGObjectNumber.
						string[] MissionsData = CommandData.Split(';');
						if (SpecialAISubroutineLogic.InitialMissionTable == null)
						{
							SpecialAISubroutineLogic.InitialMissionTable = new Dictionary<int, List<AISubroutineMissionDescription>>();
						}
						SpecialAISubroutineLogic.InitialMissionTable[CommandInteger] = new List<AISubroutineMissionDescription>();
						for (int missionCounter = 1; missionCounter < MissionsData.Length; ++missionCounter)
						{
							SpecialAISubroutineLogic.InitialMissionTable[CommandInteger].Add(new AISubroutineMissionDescription(MissionsData[missionCounter]));
						}
					}
					break;

				case "AddPlot":
					{
						if (string.IsNullOrEmpty(CommandData))
						{
							break;
						}

						// Only player slots 8 and 9 take plots; other slots are ignored, and a
						// plot already enabled is not added twice.
						if (CommandInteger < 8 ||
							CommandInteger > 9)
						{
							break;
						}

						AIPlot PlotToAdd = (AIPlot)Convert.ToInt32(CommandData);
						AIPlayer Bandit = AILoop.Instance.players[CommandInteger];
						if (!Bandit.EnabledPlots.Contains(PlotToAdd))
						{
							Bandit.EnabledPlots.Add(PlotToAdd);
						}
					}
					break;

				// Accepted as a known command but changes nothing.
				case "FullSyncComplete":
					break;
				default:
					throw new Exception("Unknown AICommand " + CommandType);
			}
		}
	}
	/// <summary>
	/// Recycles AICommand instances through a PoolList sized with MAXIMUM_POOL_SIZE.
	/// </summary>
	public class AICommandAllocationPool
	{
		private const int MAXIMUM_POOL_SIZE = 20000;
		private PoolList<AICommand> releasedItems = new PoolList<AICommand>(MAXIMUM_POOL_SIZE);
		
		public AICommand GetNextFreeItem()
		{
			// Takes a released instance if one exists, else allocates; either way all four fields
			// start empty.
			AICommand itemFound = releasedItems.GetAndRemoveItem();
			if (itemFound != null)
			{
				itemFound.CommandType = null;
				itemFound.CommandData = null;
				itemFound.CommandInteger = 0;
				itemFound.CommandObject = null;
				return itemFound;
			}
			else
			{
				return new AICommand();
			}
		}
		

		public void Release(AICommand itemBeingReleased)
		{
			// Null is ignored. CommandInteger is left as it is here because GetNextFreeItem clears
			// it on reuse.
			if (itemBeingReleased == null)
			{
				return;
			}
			itemBeingReleased.CommandObject = null;
			itemBeingReleased.CommandType = null;
			itemBeingReleased.CommandData = null;
			releasedItems.AddItem(itemBeingReleased);
		}
	}
}
