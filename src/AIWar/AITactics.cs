/*
 * Turns each planet's unit rollup into orders for one AI player: combat targeting and routing,
 * travel for astro trains and trade ships, gathering ships at wait points before a wormhole,
 * merging surplus low-level ships, and scrapping units over their caps. Each public tactic first
 * returns unless the player slot holds an AI. It then walks AILoop.Instance.globalPlanetsInternal,
 * reads planet.Units[PlayerNumber], and issues orders through Move, Attack, SetWormholePath,
 * ClearWaitPoints and the wait point helpers. Those helpers build a GameCommand, copy its
 * AICommand into the unit's LastAICommand and queue it with AILoop.Instance.RequestCommand. The
 * static lists and dictionaries are shared scratch space that is cleared before each use, so calls
 * that use them must not overlap.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
	/// <summary>
	/// Holds only static members; all state lives in the shared scratch collections below and in
	/// the units and planets being read.
	/// </summary>
	public class AITactics
	{
		public static bool LOG_ROUTING = false;

		/// <summary>
		/// Filled once per attacking unit in ShipCombatTactics with the enemies it can usefully
		/// hit, then sorted so the first entries become its targets; cleared before each fill.
		/// </summary>
		public static List<AIUnit> WorkingUnits = new List<AIUnit>(); //helper lists used as cache for AI tactics
		/// <summary>
		/// Rebuilt for every planet in ShipCombatTactics: at most one visible enemy command
		/// station, plus visible enemy irreplaceables at difficulty 5 and up. Later steps also
		/// check it to decide whether a unit's current target should be kept.
		/// </summary>
		public static List<AIUnit> IrreplaceableUnits = new List<AIUnit>();
		/// <summary>
		/// Output buffer for AIPlanetListToColonDelimitedString, with room for 1201 characters. A
		/// path whose colon-joined form is longer would throw IndexOutOfRangeException.
		/// </summary>
		private static char[] characterBufferForAIThread_AIPlanetListToColonDelimitedString = new char[1200 + 1];
		/// <summary>
		/// Per planet in ShipWaiting: units that hold a wait point and are within 8000 of it; these
		/// can be released when their point is ready.
		/// </summary>
		public static List<AIUnit> ShipsAlreadyWaitingReady = new List<AIUnit>();
		public static List<AIUnit> ShipsWorking = new List<AIUnit>();
		/// <summary>
		/// Summed unit values per wait point, counting only units already at their point; compared
		/// against ShipsWaitingPointsNotReady for the same key.
		/// </summary>
		public static Dictionary<ZenmevelPoint, int> ShipsWaitingPointsReady = new Dictionary<ZenmevelPoint, int>();
		/// <summary>
		/// Summed unit values of units still travelling to a wait point. Units with no wait point
		/// yet are counted under their DestinationPoint.
		/// </summary>
		public static Dictionary<ZenmevelPoint, int> ShipsWaitingPointsNotReady = new Dictionary<ZenmevelPoint, int>();
		/// <summary>
		/// Marks wait points whose unit's next wormhole planet has a ControllingPlayer below 8;
		/// only the presence of a key is tested.
		/// </summary>
		public static Dictionary<ZenmevelPoint, bool> ShipsWaitingPointsToHuman = new Dictionary<ZenmevelPoint, bool>();
		/// <summary>
		/// Scratch list for CleanupShips, cleared before each category of units is collected,
		/// sorted and scrapped.
		/// </summary>
		private static List<AIUnit> workingCleanup = new List<AIUnit>();

		/// <summary>
		/// Runs in two passes. The first pass classifies every planet: a damaged friendly home to
		/// counterattack, core planets under heavy attack, and planets held by others. The second
		/// pass handles each planet where this player has units. It judges whether the enemies
		/// there matter, picks an irreplaceable target and a force field, and runs units with
		/// unique behavior. It then takes one of four routes: send idle units to other planets,
		/// pull units away, focus the irreplaceable, or choose targets one unit at a time.
		/// </summary>
		public static void ShipCombatTactics( int PlayerNumber, int AIAttackingThreateningAIUnits, int HumanMilitaryUnits )
		{
			AIPlayer player = AILoop.Instance.players[PlayerNumber];
			if ( player == null || player.Type != PlayerType.AI )
				return;

			// Strict comparison: 120 threatening against 80 human military gives true, while equal
			// counts give false.
			bool playerIsGettingAttacked = AIAttackingThreateningAIUnits > HumanMilitaryUnits;

			AIUnitRollup planetUnits;

			AIPlanet VeryThreatenedAIPlanetToCounterattack = null;

			List<AIPlanet> threatenedAIPlanetsNotHome = new List<AIPlanet>();
			List<AIPlanet> humanPlanets = new List<AIPlanet>();
			List<AIPlanet> planets = new List<AIPlanet>();
			List<AIUnit> workingShips = new List<AIUnit>();
			List<AIPlanet> workingPlanets = new List<AIPlanet>();

			// Every planet enters planets, which is later shuffled and sorted to pick a retreat
			// destination.
			foreach ( AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values)
			{
				planets.Add(planet);
				planetUnits = planet.Units[PlayerNumber];
				if ( AIPlayer.AreSameTeam( planet.ControllingPlayer, PlayerNumber ) )
				{
					if ( planet.IsHomePlanet )
					{
						// A friendly home planet qualifies when enemies are present and its first
						// command station is below max health. The last clause lets a later planet
						// replace an earlier pick only when the earlier pick is not controlled by
						// this exact player number, so a teammate's home can be overridden but
						// this player's own home cannot.
						if ( planetUnits.EnemyUnits.Count > 0 &&
							 planetUnits.CommandStations.Count > 0 &&
						     planetUnits.CommandStations[0].Health < planetUnits.CommandStations[0].UnitType.MaxHealth &&
						     ( VeryThreatenedAIPlanetToCounterattack == null || VeryThreatenedAIPlanetToCounterattack.ControllingPlayer != player.Number ))
						{
							VeryThreatenedAIPlanetToCounterattack = planet;
						}
					}
					else if ( planet.IsCoreAIPlanet )
					{
						// Only friendly core planets with 600 or more enemy units become random
						// counterattack candidates.
						if ( planetUnits.EnemyUnits.Count >= 600 )
							threatenedAIPlanetsNotHome.Add(planet);
					}
				}
				else
				{
					// Planets with a negative ControllingPlayer are never human targets.
					if ( planet.ControllingPlayer >= 0 )
						humanPlanets.Add(planet);
				}
			}

			bool anyEnemyUnits, attackWeakerOrIrreplaceableMilitaryTargetsOnly,
				planetIsAttackable, planetIsOwnedByPlayer, foundCommandStation;
			// At difficulty 5 and up, GetAttackPowerAgainstThis is asked to include its extra
			// calculations when targets are filtered.
			bool allowPandoraExtraCalculations = player.AIDifficulty >= 5;
			FInt attackPower;
			AIUnit ForceFieldToAttack, Target, workingIrreplaceable;
			int counter;
			FInt baseAttackRate;
			int unitsDistracted;
			int workingTargetValue;
			ZenmevelPoint locationCenter;
			List<AIUnit> unitsToChoose;

			// Built once, before the planet loop, where PlanAndExecuteMissions is called for units
			// with a subroutine.
			SpecialAISubroutineLogic.BuildCurrentOngoingMissionData( AILoop.Instance.globalPlanetsInternal );

			foreach (AIPlanet workingPlanet in AILoop.Instance.globalPlanetsInternal.Values)
			{
				planetUnits = workingPlanet.Units[PlayerNumber];
				
				planetIsOwnedByPlayer = AIPlayer.AreSameTeam(workingPlanet.ControllingPlayer, player.Number);
				
				// Reset for each planet so that the irreplaceable, force field and attack rate
				// from one planet never carry over to the next.
				IrreplaceableUnits.Clear();
				workingIrreplaceable = null;
				ForceFieldToAttack = null;
				baseAttackRate = Mat.Zero;
				
				//reevaluate planet within wormholes
				if ( planetUnits.Units.Count > 0 )
				{
					// Each wormhole's nearby military power is refreshed from this planet before
					// any decision reads it.
					foreach ( AIPlanet.AIPlanetWormhole wormhole in workingPlanet.Wormholes )
					{
						if ( wormhole != null )
							wormhole.RecalculateNearbyMilitaryUnitPower( workingPlanet, PlayerNumber );
					}

					// anyEnemyUnits starts as "any enemies at all" and is then narrowed to
					// "enemies worth fighting".
					anyEnemyUnits = planetUnits.EnemyUnits.Count > 0;

					// Below difficulty 5, the first visible, non-minor-faction enemy with health
					// counts. At difficulty 5 and up, visible enemies add to a score, and the
					// planet counts once the score reaches 1 on a friendly planet or 300
					// elsewhere. For example, on an enemy planet at difficulty 7 with 150 own
					// military, three metal harvesters add 1 each, so 3 stays below 300 and the
					// planet is treated as clear. One golem adds 1000 and makes it contested.
					if ( anyEnemyUnits )
					{
						//planets with low-level threats are ignored
						workingTargetValue = 0;
						anyEnemyUnits = false;
						foreach ( AIUnit workingUnit in planetUnits.EnemyUnits )
						{
							if ( ( workingUnit.CloakingLevel != CloakingLevel.Full ) && ( workingUnit.ActionStatus != ActionStatus.MinorFaction ) )
							{
								// Dead units add nothing, but the threshold check below still runs
								// for them.
								if ( workingUnit.Health > 0 )
								{
									if ( player.AIDifficulty < 5 )
									{
										anyEnemyUnits = true;
										break;
									}
									else if ( workingUnit.UnitType.AIIsIrreplaceable || ( !planetIsOwnedByPlayer && workingUnit.UnitType.AIIsIrreplaceableNonAIPlanetOnly ) )
									{
										if ( workingUnit.CloakingLevel != CloakingLevel.Full )
											workingTargetValue += 300;
									}
									else
									{
										switch ( workingUnit.UnitType.ShipType )
										{
											case ShipType.Colony_Ship:
												// At this point difficulty is at least 5. Colony
												// ships score high when the rollup has fewer than
												// 100 ExtendedMobileMilitary units or difficulty is
												// at most 5, and low otherwise.
												if ( ( planetUnits.ExtendedMobileMilitary.Count < 100 ) || ( player.AIDifficulty <= 5 ) )
													workingTargetValue += 300;
												else
													workingTargetValue += 50;
												break;

											case ShipType.Transport:
												workingTargetValue += 100;
												break;

											case ShipType.Command_Station:
												workingTargetValue += 300;
												break;

											case ShipType.Golem:
												workingTargetValue += 1000;
												break;

											case ShipType.Scout:
												// Scouts matter only when they are on a friendly
												// planet.
												if ( planetIsOwnedByPlayer )
													workingTargetValue += 300;
												break;

											default:
												switch ( workingUnit.UnitType.Type )
												{
													case ForegroundObjectType.CaptiveHumanSettlement:
													case ForegroundObjectType.AdvancedFactory:
														workingTargetValue += 300;
														break;

													case ForegroundObjectType.EnergyReactorIII:
													case ForegroundObjectType.EnergyReactorII:
														if ( ( planetUnits.ExtendedMobileMilitary.Count < 100 ) || ( player.AIDifficulty <= 5 ) )
															workingTargetValue += 300;
														else
															workingTargetValue += 100;
														break;

													case ForegroundObjectType.EnergyReactor:
													case ForegroundObjectType.MetalHarvesterIII:
													case ForegroundObjectType.MetalHarvesterII:
													case ForegroundObjectType.MetalHarvester:
													case ForegroundObjectType.CrystalHarvesterIII:
													case ForegroundObjectType.CrystalHarvesterII:
													case ForegroundObjectType.CrystalHarvester:
													case ForegroundObjectType.MetalManufactory:
													case ForegroundObjectType.CrystalManufactory:
														if ( ( planetUnits.ExtendedMobileMilitary.Count < 100 ) || ( player.AIDifficulty <= 5 ) )
															workingTargetValue += 100;
														else
															workingTargetValue += 1;
														break;

													default:
														// Plain non-starship military adds 1, and only on a
														// friendly planet, where a score of 1 is enough to
														// count.
														if ( !workingUnit.UnitType.IsStarship && workingUnit.UnitType.IsExtendedMobileMilitary )
															if ( planetIsOwnedByPlayer )
																workingTargetValue += 1;
														break;
												}
												break;
										}
									}
								}
								// Checked after every unit, so the loop stops as soon as the
								// threshold is crossed.
								if ( planetIsOwnedByPlayer )
								{
									if ( workingTargetValue >= 1 )
									{
										anyEnemyUnits = true;
										break;
									}
								}
								else
								{
									if ( workingTargetValue >= 300 )
									{
										anyEnemyUnits = true;
										break;
									}
								}
							}
						}
					}
					// Only the first visible enemy-team command station is added, which puts it at
					// the front of the list.
					foreach ( AIUnit unit in planetUnits.AllCommandStations )
					{
						if ( !Player.AreSameTeam( unit.PlayerNumber, PlayerNumber ) && unit.CloakingLevel != CloakingLevel.Full )
						{
							IrreplaceableUnits.Add(unit);
							break;
						}
					}
					// Irreplaceables flagged for non-AI planets only are added only when this
					// planet is not friendly.
					if ( player.AIDifficulty >= 5 )
					{
						foreach ( AIUnit unit in planetUnits.EnemyIrreplaceables )
						{
							if ( unit.CloakingLevel != CloakingLevel.Full )
								if ( ( !planetIsOwnedByPlayer ) || ( !unit.UnitType.AIIsIrreplaceableNonAIPlanetOnly ) )
									IrreplaceableUnits.Add(unit);
						}
					}
					// Three passes, each taking the first candidate not under a strong force
					// field: a home command station, then any non-command-station unit, then any
					// unit. If every candidate is protected, workingIrreplaceable stays null.
					// RecalculateIsProtectedBy(true) refreshes ProtectedByStrongForceField before
					// each read.
					if ( IrreplaceableUnits.Count > 0 )
					{
						foreach ( AIUnit workingIrreplaceableUnit in IrreplaceableUnits )
						{
							if ( workingIrreplaceableUnit.UnitType.Type == ForegroundObjectType.OrbitalCommandStationHome )
							{
								workingIrreplaceableUnit.RecalculateIsProtectedBy( true );
								if ( workingIrreplaceableUnit.ProtectedByStrongForceField == null )
								{
									workingIrreplaceable = workingIrreplaceableUnit;
									break;
								}
							}
						}
						if ( workingIrreplaceable == null )
						{
							foreach ( AIUnit workingIrreplaceableUnit in IrreplaceableUnits )
							{
								if ( workingIrreplaceableUnit.UnitType.ShipType != ShipType.Command_Station )
								{
									workingIrreplaceableUnit.RecalculateIsProtectedBy( true );
									if ( workingIrreplaceableUnit.ProtectedByStrongForceField == null )
									{
										workingIrreplaceable = workingIrreplaceableUnit;
										break;
									}
								}
							}
						}
						if ( workingIrreplaceable == null )
						{
							foreach ( AIUnit workingIrreplaceableUnit in IrreplaceableUnits )
							{
								workingIrreplaceableUnit.RecalculateIsProtectedBy( true );
								if ( workingIrreplaceableUnit.ProtectedByStrongForceField == null )
								{
									workingIrreplaceable = workingIrreplaceableUnit;
									break;
								}
							}
						}
						// baseAttackRate is zero for a home command station and otherwise the
						// target's NearbyMilitaryUnitPower. It is compared with allied firepower
						// further down.
						if ( workingIrreplaceable != null )
						{
							workingIrreplaceable.RecalculateIsProtectedBy( true );
							if ( workingIrreplaceable.Type == ForegroundObjectType.OrbitalCommandStationHome )
							{
								baseAttackRate = Mat.Zero;
							}
							else
							{
								baseAttackRate = workingIrreplaceable.NearbyMilitaryUnitPower;
							}
						}
						else
						{
							baseAttackRate = Mat.Zero;
						}
					}

					// A strong field over the chosen irreplaceable takes precedence. Otherwise the
					// enemy field with the lowest NearbyMilitaryUnitPower is picked, and the first
					// one seen wins ties.
					if ( ( workingIrreplaceable != null ) && ( workingIrreplaceable.ProtectedByStrongForceField != null ) )
						ForceFieldToAttack = workingIrreplaceable.ProtectedByStrongForceField;

					if ( ForceFieldToAttack == null )
					{
						foreach ( AIUnit unit in planetUnits.EnemyForceFields )
						{
							if ( ForceFieldToAttack == null )
								ForceFieldToAttack = unit;
							else if ( unit.NearbyMilitaryUnitPower < ForceFieldToAttack.NearbyMilitaryUnitPower )
								ForceFieldToAttack = unit;
						}
					}

					// Handled only when not yet ordered this round or never ordered. Units with a
					// subroutine plan their own missions. Hunters of home command stations attack
					// every living command station on the planet with PlayerNumber below 8, or
					// else path to the nearest planet that has one.
					foreach ( AIUnit unit in planetUnits.UnitsWithUniqueBehavior )
					{
						if ( unit.LastAICommand < AILoop.Instance.LastAICommand || unit.LastAICommand <= 0 )
						{
							if ( unit.SubroutineType != AISubroutineType.None )
							{
								SpecialAISubroutineLogic.PlanAndExecuteMissions( unit );
								unit.LastAICommand = AILoop.Instance.LastAICommand;
							}
							else if ( unit.UnitType.AIHuntsHumanHomeCommandStations )
							{
								// A hunter already in transit, or already holding a target as a
								// home command station type, is only stamped so the later passes
								// skip it.
								if ( unit.NextWormholePathPlanet != null )
								{
									unit.LastAICommand = AILoop.Instance.LastAICommand;
								}
								else if ( unit.ObjectToKill != null && unit.Type == ForegroundObjectType.OrbitalCommandStationHome )
								{
									unit.LastAICommand = AILoop.Instance.LastAICommand;
								}
								else
								{
									foundCommandStation = false;
									foreach ( AIUnit commandStation in planetUnits.AllCommandStations )
									{
										if ( commandStation.PlayerNumber < 8 && commandStation.Health > 0 )
										{
											foundCommandStation = true;
											// The string overload of Attack takes a
											// comma-separated list of FGObjectNumber values; here
											// it holds a single number.
											Attack( unit, "" + commandStation.FGObjectNumber, -1, false, 1 );
										}
									}
									if ( !foundCommandStation )
									{
										//move on to next candidate HCS
										string path = AIRouting.ConvertPathToString( AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType( unit.CurrentPlanet, ForegroundObjectType.OrbitalCommandStationHome, false ) );
										// The path is used only when routing returns a non-empty
										// string.
										if ( ( path != null ) && ( path != "" ) )
											SetWormholePath( unit, path, true );
									}
								}
							}
						}
					}
					// Only fields that guard the chosen irreplaceable, or any field when no
					// irreplaceable was chosen, are considered.
					if ( ForceFieldToAttack != null )
					{
						if ( ( workingIrreplaceable == null ) || ( workingIrreplaceable.ProtectedByStrongForceField == ForceFieldToAttack ) )
						{
							// The factor is cycles per second times 60. Each force-field attacker
							// adds factor / AttackRecharge × its power against the field. With 10
							// cycles per second the factor is 600, so a unit with recharge 4 and
							// power 50 adds 150 × 50 = 7500. The attack goes ahead only if the
							// total reaches the field's health.
							FInt cyclesPerSecond = (FInt)Game.Instance.Options.Performance.CyclesPerSecond * 60;
							attackPower = Mat.Zero;
							foreach ( AIUnit workingPlanetUnit in planetUnits.AttacksForceFields )
							{
								FInt workingValue = (FInt)ForceFieldToAttack.GetAttackPowerAgainstThis( workingPlanetUnit, false );
								attackPower += cyclesPerSecond / workingPlanetUnit.UnitType.AttackRecharge * workingValue;
							}
							if ( attackPower >= ForceFieldToAttack.Health )
							{
								// When the field shields the irreplaceable, the order names the
								// irreplaceable rather than the field itself.
								Target = ForceFieldToAttack;
								if ( ( workingIrreplaceable != null ) && ( workingIrreplaceable.ProtectedByStrongForceField == ForceFieldToAttack ) )
									Target = workingIrreplaceable;
								foreach ( AIUnit unit in planetUnits.AttacksForceFields )
								{
									// Only units that were never ordered and have no current
									// target are redirected.
									if ( ( unit.LastAICommand <= 0 ) && ( unit.ObjectToKill == null ) && ( Target != null ) )
									{
										Attack( unit, "" + Target.FGObjectNumber, -1, true, 1 );
									}
								}
							}
						}
					}

					planetIsAttackable = false;
					attackWeakerOrIrreplaceableMilitaryTargetsOnly = false;
					// Firepower is compared only on non-friendly planets with significant enemies
					// at difficulty 5 and up; otherwise both flags stay false.
					if ( anyEnemyUnits && ( player.AIDifficulty >= 5) && ( !planetIsOwnedByPlayer ) )
					{
						planetUnits.WorkingEnemyFirepower = Mat.Zero;
						planetUnits.WorkingAlliedFirepower = Mat.Zero;
						// Player slots 0 to 9 are summed by team from each rollup's
						// BasicFirepowerRating; empty slots are skipped.
						for ( int i = 0; i < 10; i++ )
						{
							AIPlayer loopPlayer = AILoop.Instance.players[i];
							if ( loopPlayer != null )
							{
								if ( AIPlayer.AreSameTeam( PlayerNumber, i ) )
									planetUnits.WorkingAlliedFirepower += workingPlanet.Units[i].BasicFirepowerRating;
								else
									planetUnits.WorkingEnemyFirepower += workingPlanet.Units[i].BasicFirepowerRating;
							}
						}

						// On a home planet the enemy side is scaled by FInt.FromParts(0, 500);
						// elsewhere it is doubled. For example, allied 300 against enemy 200: 300
						// < 400 makes the planet attackable, and 400 < 300 fails, so weaker-only
						// stays false. Allied 500 against enemy 200 gives the reverse. Exact
						// equality sets neither flag.
						if ( ( workingPlanet.IsHomePlanet ) && ( !planetIsOwnedByPlayer ) )
						{
							planetIsAttackable = planetUnits.WorkingAlliedFirepower < ( planetUnits.WorkingEnemyFirepower * FInt.FromParts( 0, 500 ) );
							attackWeakerOrIrreplaceableMilitaryTargetsOnly = ( planetUnits.WorkingEnemyFirepower * FInt.FromParts( 0, 500 ) ) < planetUnits.WorkingAlliedFirepower;
						}
						else
						{
							planetIsAttackable = planetUnits.WorkingAlliedFirepower < ( planetUnits.WorkingEnemyFirepower * 2 );
							attackWeakerOrIrreplaceableMilitaryTargetsOnly = ( planetUnits.WorkingEnemyFirepower * 2 ) < planetUnits.WorkingAlliedFirepower;
						}
						// With an irreplaceable present, weaker-only is instead decided against
						// baseAttackRate. For a home command station baseAttackRate is zero, so
						// the scaled product is zero and any positive allied firepower sets the
						// flag. When the flag is set, attackable is cleared.
						if ( ( !planetIsOwnedByPlayer ) && ( workingIrreplaceable != null ) )
						{
							if ( workingIrreplaceable.Type == ForegroundObjectType.OrbitalCommandStationHome )
							{
								attackWeakerOrIrreplaceableMilitaryTargetsOnly = ( baseAttackRate * FInt.FromParts( 0, 300 ) ) < planetUnits.WorkingAlliedFirepower;
							}
							else
							{
								attackWeakerOrIrreplaceableMilitaryTargetsOnly = baseAttackRate < planetUnits.WorkingAlliedFirepower;
							}
							if ( attackWeakerOrIrreplaceableMilitaryTargetsOnly )
								planetIsAttackable = false;
						}
						// When the player is not under attack, the planet stays attackable only if
						// more than half of the ExtendedMobileMilitary units have been on their
						// current planet for over 30 game seconds. With 10 units the bar is 5, so
						// the sixth such unit sets it. With no units it stays false.
						if ( ( planetIsAttackable ) && ( !playerIsGettingAttacked ) )
						{
							planetIsAttackable = false;
							unitsDistracted = 0;
							counter = ( planetUnits.ExtendedMobileMilitary.Count / 2 );
							foreach ( AIUnit unit in planetUnits.ExtendedMobileMilitary )
							{
								if ( ( unit.LastCurrentPlanetSetGameSecond + 30 ) < AILoop.Instance.GameSecond )
									unitsDistracted++;
								if ( unitsDistracted > counter )
								{
									planetIsAttackable = true;
									break;
								}
							}
						}
					}

					if ( !anyEnemyUnits )
					{
						// Idle combat units are sent off-planet only if some human planet exists.
						if ( humanPlanets.Count > 0 )
						{
							AIPlanet humanTargetPlanet = null;
							AIPlanet humanTargetPlanet2 = null;
							AIPlanet humanTargetPlanet2WithOtherPath = null;
							AIPlanet threatenedAIPlanet = null;
							List<AIPlanet> pathToHumanPlanet = null;
							List<AIPlanet> pathToHumanPlanet2 = null;
							List<AIPlanet> otherPathToHumanPlanet = null;
							List<AIPlanet> pathToThreatenedAIPlanet = null;
							string humanBackupString = "";
							string humanTarget2PathString = "";
							string humanPathBackupString = "";
							string threatenedPathBackupString = "";
							bool lookForOtherRoutes = true;
							// A roll from 0 to 199 below the difficulty; at difficulty 7 that is a
							// 7 in 200 chance.
							bool followUpTurn = AILoop.Instance.AIRandom.Next( 0, 200 ) < player.AIDifficulty;
							foreach ( AIUnit workingUnit in planetUnits.Units )
							{
								// Only normal units not yet ordered this round are routed.
								if ( ( workingUnit.ActionStatus == ActionStatus.Normal ) && ( workingUnit.LastAICommand < AILoop.Instance.LastAICommand ) )
								{
									// A unit is skipped only if it guards an object that exists,
									// has a unit type, and coordinates the unit.
									if ( ( workingUnit.GuardingObjectNumber <= 0 ) ||
										 ( !workingUnit.BeingCoordinatedByGuardedObject ) ||
										 ( workingUnit.GuardingObject == null ) ||
										 ( workingUnit.GuardingObject.UnitType == null ) )
									{
										if ( workingUnit.Type != ForegroundObjectType.MobileForceFieldGenerator )
										{
											// Guards follow their object. When coordinated, they
											// move straight back if more than 2000 away, and
											// otherwise to the object's destination (or its
											// position if there is none) at the object's speed.
											// When not coordinated, they are pulled back only
											// beyond 11000.
											if ( workingUnit.GuardingObjectNumber > 0 )
											{
												if ( ( ( workingUnit.EffectiveMoveSpeed > 0 ) || ( workingUnit.UnitType.UsesTeleportation ) ) &&
												     ( ( workingUnit.EffectiveMoveSpeed > 0 ) || ( workingUnit.UnitType.UsesTeleportation ) ) &&
												     ( ( workingUnit.GuardingObject != null ) && ( workingUnit.GuardingObject != workingUnit) ) )
												{
													locationCenter = workingUnit.GuardingObject.LocationCenter;
													if ( workingUnit.BeingCoordinatedByGuardedObject )
													{
														if ( Mat.ApproxDistanceBetweenPointsFast( locationCenter, workingUnit.LocationCenter, 2000 ) > 2000 )
														{
															Move( workingUnit, locationCenter, 0 );
														}
														else
														{
															Move( workingUnit, ( Mat.IsPointEmpty( workingUnit.GuardingObject.DestinationPoint ) ? locationCenter : workingUnit.GuardingObject.DestinationPoint ), workingUnit.GuardingObject.EffectiveMoveSpeed );
														}
													}
													else if ( Mat.ApproxDistanceBetweenPointsFast( locationCenter, workingUnit.LocationCenter, 11000 ) > 11000 )
													{
														Move( workingUnit, locationCenter, 0 );
													}
												}
											}
											else if ( ( !workingUnit.UnitType.AIUsesNonCombatTactics ) && ( workingUnit.UnitType.AttackPower > 0 ) && ( workingUnit.UnitType.MoveSpeed > 0 ) )
											{
												if ( ( !workingUnit.UnitType.IsPlanetaryRoamer || workingUnit.IsSpecialForces || !planetIsOwnedByPlayer ) && workingUnit.NextWormholePathPlanet == null && ( !workingUnit.IsDestinationAIBlocking ) )
												{
													if ( lookForOtherRoutes )
													{
														if ( followUpTurn )
														{
															// Distances are computed from this planet with
															// historical data. This player's special forces
															// command posts at distance above 0 are shuffled and
															// sorted into bands beyond 8, beyond 3, beyond 2 and
															// beyond 1 jumps, farthest band first. For posts at
															// 1, 4 and 9 jumps, the order is 9, 4, 1. The first
															// post not on this planet gives the follow-up
															// target.
															AIRouting.FindDistancesFromPlanets( true, workingPlanet );
															unitsToChoose = player.UnitsByType[ForegroundObjectType.SpecialForcesCommandPost];
															Configuration.Randomize( unitsToChoose, AILoop.Instance.AIRandom );
															workingShips.Clear();
															foreach ( AIUnit potentialTargetUnit in unitsToChoose )
															{
																if ( potentialTargetUnit.CurrentPlanet.WorkingDistanceFromTargetPlanet > 0 )
																{
																	workingShips.Add( potentialTargetUnit );
																}
															}
															workingShips.Sort(delegate(AIUnit s1, AIUnit s2)
															{
																int result = ( s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 1 ).CompareTo( s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 1 );
																if ( result == 0 )
																	result = ( s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 2 ).CompareTo( s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 2 );
																if ( result == 0 )
																	result = ( s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 3 ).CompareTo( s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 3 );
																if ( result == 0 )
																	result = ( s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 8 ).CompareTo( s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 8 );

																return result;
															});
															foreach ( AIUnit unit in workingShips )
															{
																if ( unit.CurrentPlanet != workingPlanet )
																{
																	humanTargetPlanet2 = unit.CurrentPlanet;
																	break;
																}
															}
														}

														// Same selection with non-historical distances,
														// giving the destination for the alternate path used
														// by most special forces.
														AIRouting.FindDistancesFromPlanets( false, workingPlanet );
														unitsToChoose = player.UnitsByType[ForegroundObjectType.SpecialForcesCommandPost];
														Configuration.Randomize( unitsToChoose, AILoop.Instance.AIRandom );
														workingShips.Clear();
														foreach ( AIUnit potentialTargetUnit in unitsToChoose )
														{
															if ( potentialTargetUnit.CurrentPlanet.WorkingDistanceFromTargetPlanet > 0 )
															{
																workingShips.Add( potentialTargetUnit );
															}
														}
														workingShips.Sort(delegate(AIUnit s1, AIUnit s2)
														{
															int result = ( s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 1 ).CompareTo( s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 1 );
															if ( result == 0 )
																result = ( s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 2 ).CompareTo( s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 2 );
															if ( result == 0 )
																result = ( s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 3 ).CompareTo( s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 3 );
															if ( result == 0 )
																result = ( s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 8 ).CompareTo( s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 8 );

															return result;
														});
														foreach ( AIUnit unit in workingShips )
														{
															if ( unit.CurrentPlanet != workingPlanet )
															{
																humanTargetPlanet2WithOtherPath = unit.CurrentPlanet;
																break;
															}
														}
														// The first human planet is always taken. Each later
														// one replaces it when it is closer and a 0 to 99
														// roll exceeds 50, which is 49 chances in 100.
														AIRouting.FindDistancesFromPlanets( true, workingPlanet );
														foreach(AIPlanet candidatePlanet in humanPlanets)
														{
															if ( ( humanTargetPlanet == null ) || ( ( humanTargetPlanet.WorkingDistanceFromTargetPlanet > candidatePlanet.WorkingDistanceFromTargetPlanet ) && ( AILoop.Instance.AIRandom.Next( 0, 100 ) > 50 ) ) )
															{
																humanTargetPlanet = candidatePlanet;
															}
														}
														if ( humanTargetPlanet == null )
															humanTargetPlanet = humanPlanets[0];
														// Counterattacks take precedence: the damaged home
														// planet first, otherwise a random core planet with
														// 600 or more enemies.
														if ( VeryThreatenedAIPlanetToCounterattack != null )
															threatenedAIPlanet = VeryThreatenedAIPlanetToCounterattack;
														else if ( threatenedAIPlanetsNotHome.Count > 0 )
															threatenedAIPlanet = threatenedAIPlanetsNotHome[AILoop.Instance.AIRandom.Next( 0, threatenedAIPlanetsNotHome.Count )];

														// Each path is turned into a colon-joined planet
														// number string. An empty path gives "", which
														// SetWormholePath ignores.
														pathToHumanPlanet = AIRouting.FindShortestPathBetweenPlanets( workingPlanet, humanTargetPlanet, true );

														humanBackupString = AIPlanetListToColonDelimitedString( pathToHumanPlanet );

														otherPathToHumanPlanet = AIRouting.FindShortestPathBetweenPlanets( workingPlanet, humanTargetPlanet2WithOtherPath, false );

														humanPathBackupString = AIPlanetListToColonDelimitedString( otherPathToHumanPlanet );

														if ( followUpTurn )
														{
															pathToHumanPlanet2 = AIRouting.FindShortestPathBetweenPlanets( workingPlanet, humanTargetPlanet2, true );

															humanTarget2PathString = AIPlanetListToColonDelimitedString( pathToHumanPlanet2 );
														}

														if ( threatenedAIPlanet != null )
														{
															pathToThreatenedAIPlanet = AIRouting.FindShortestPathBetweenPlanets( workingPlanet, threatenedAIPlanet, true );

															threatenedPathBackupString = AIPlanetListToColonDelimitedString( pathToThreatenedAIPlanet );
														}
													}

													// Precedence: a threatened AI planet. Otherwise,
													// special forces take the alternate path when their
													// ShipLevel exceeds LastWaveTechLevel + 1 or when
													// this is not a follow-up turn, and the follow-up
													// path otherwise. All other units take the path to
													// the human target.
													if ( threatenedPathBackupString != "" )
													{
														SetWormholePath( workingUnit, threatenedPathBackupString, true );
													}
													else
													{
														if ( workingUnit.IsSpecialForces )
														{
															if ( ( workingUnit.UnitType.ShipLevel > ( player.LastWaveTechLevel + 1 ) ) || ( followUpTurn == false ) )
																SetWormholePath( workingUnit, humanPathBackupString, true );
															else
																SetWormholePath( workingUnit, humanTarget2PathString, true );
														}
														else
														{
															SetWormholePath( workingUnit, humanBackupString, true );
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
					else
					{
						// An attackable planet while the player is not under attack: units that
						// were never ordered leave for another planet, unless they are busy with a
						// strong force field or an irreplaceable.
						if (  planetIsAttackable  && ( !playerIsGettingAttacked ) )
						{
							AIPlanet otherThreatenedAIPlanet = null;
							List<AIPlanet> pathToThreatenedAIPlanet = null;
							string otherThreatenedPathBackupString = "";
							bool lookForOtherRoutes = true;
							foreach ( AIUnit workingUnit in planetUnits.Units )
							{
								if ( ( workingUnit.ActionStatus == ActionStatus.Normal ) && ( workingUnit.LastAICommand <= 0 ) )
								{
									if ( ( workingUnit.GuardingObjectNumber <= 0 ) ||
										 ( !workingUnit.BeingCoordinatedByGuardedObject ) ||
										 ( workingUnit.GuardingObject == null ) ||
										 ( workingUnit.GuardingObject.UnitType == null ) )
									{
										if ( !workingUnit.UnitType.AIUsesNonCombatTactics && ( workingUnit.UnitType.AttackPower > 0 ) &&
											 ( workingUnit.UnitType.MoveSpeed > 0 ) && ( workingUnit.NextWormholePathPlanet == null ) && ( !workingUnit.IsDestinationAIBlocking ) )
										{
											// A current target is kept when it is a strong force
											// field (not weak, not ship-based) or a member of
											// IrreplaceableUnits.
											if ( ( workingUnit.ObjectToKill == null ) ||
												 ( ( ( !workingUnit.ObjectToKill.UnitType.CreatesForceField ) || ( workingUnit.ObjectToKill.UnitType.IsWeakForceField ) || ( workingUnit.ObjectToKill.UnitType.IsShipBasedForceField ) ) &&
												   ( !IrreplaceableUnits.Contains( workingUnit.ObjectToKill ) ) ) )
											{
												// At difficulty 7 and up, an unshielded
												// irreplaceable is attacked instead of leaving.
												if ( ( workingIrreplaceable == null ) || ( workingIrreplaceable.ProtectedByStrongForceField != null ) || ( player.AIDifficulty < 7 ) )
												{
													if ( lookForOtherRoutes )
													{
														// All planets are shuffled, then sorted into the
														// same distance bands, farthest first. The first
														// planet other than this one becomes the
														// destination.
														AIRouting.FindDistancesFromPlanets( true, workingPlanet );
														Configuration.Randomize( planets, AILoop.Instance.AIRandom );
														workingPlanets.Clear();
														foreach(AIPlanet workingPlanet2 in planets)
														{
															workingPlanets.Add(workingPlanet2);
														}
														workingPlanets.Sort(delegate(AIPlanet s1, AIPlanet s2)
														{
															int result = ( s2.WorkingDistanceFromTargetPlanet > 1 ).CompareTo( s1.WorkingDistanceFromTargetPlanet > 1 );
															if ( result == 0 )
																result = ( s2.WorkingDistanceFromTargetPlanet > 2 ).CompareTo( s1.WorkingDistanceFromTargetPlanet > 2 );
															if ( result == 0 )
																result = ( s2.WorkingDistanceFromTargetPlanet > 3 ).CompareTo( s1.WorkingDistanceFromTargetPlanet > 3 );
															if ( result == 0 )
																result = ( s2.WorkingDistanceFromTargetPlanet > 8 ).CompareTo( s1.WorkingDistanceFromTargetPlanet > 8 );

															return result;
														});
														foreach ( AIPlanet workingPlanet4 in workingPlanets )
														{
															if ( workingPlanet4 != workingPlanet )
															{
																otherThreatenedAIPlanet = workingPlanet4;
																break;
															}
														}

														pathToThreatenedAIPlanet = AIRouting.FindShortestPathBetweenPlanets( workingPlanet, otherThreatenedAIPlanet, true );

														otherThreatenedPathBackupString = AIPlanetListToColonDelimitedString( pathToThreatenedAIPlanet );
													}
													SetWormholePath( workingUnit, otherThreatenedPathBackupString, true );
												}
												else
												{
													Attack( workingUnit, "" + workingIrreplaceable.FGObjectNumber, -1, true, 1 );
												}
											}
										}
									}
								}
							}
						}
						else if ( ( ( attackWeakerOrIrreplaceableMilitaryTargetsOnly ) || ( playerIsGettingAttacked ) ) && ( workingIrreplaceable != null ) && ( !planetIsOwnedByPlayer ) )
						{
							foreach ( AIUnit workingUnit in planetUnits.Units )
							{
								if ( ( workingUnit.ActionStatus == ActionStatus.Normal ) && ( workingUnit.LastAICommand <= 0 ) )
								{
									if ( ( workingUnit.GuardingObjectNumber <= 0 ) ||
										 ( !workingUnit.BeingCoordinatedByGuardedObject ) ||
										 ( workingUnit.GuardingObject == null ) ||
										 ( workingUnit.GuardingObject.UnitType == null ) )
									{
										if ( ( !workingUnit.UnitType.AIUsesNonCombatTactics ) && ( workingUnit.ObjectToKill != workingIrreplaceable ) )
										{
											if ( workingUnit.ObjectToKill == null || ( !IrreplaceableUnits.Contains( workingUnit.ObjectToKill ) ) )
											{
												if ( workingIrreplaceable != null )
													Attack( workingUnit, "" + workingIrreplaceable.FGObjectNumber, -1, true, 1 );
											}
										}
									}
								}
							}
						}
						else
						{
							// Default case: each unit picks its own targets from the enemies on
							// this planet.
							AIUnit AIUnitToChase = null;
							AIPlanet threatenedAIPlanet = null;
							List<AIPlanet> pathToThreatenedAIPlanet = null;
							string threatenedPathBackupString = "";

							// Unlike the other lookups, posts are sorted by plain ascending
							// distance. The nearest post at distance above 0 is the one
							// tractor-beam carriers chase; a path is built only when it is on
							// another planet.
							AIRouting.FindDistancesFromPlanets( true, workingPlanet );
							unitsToChoose = player.UnitsByType[ForegroundObjectType.SpecialForcesCommandPost];
							Configuration.Randomize( unitsToChoose, AILoop.Instance.AIRandom );
							workingShips.Clear();
							foreach ( AIUnit potentialTargetUnit in unitsToChoose )
							{
								if ( potentialTargetUnit.CurrentPlanet.WorkingDistanceFromTargetPlanet > 0 )
								{
									workingShips.Add( potentialTargetUnit );
								}
							}
							workingShips.Sort(delegate(AIUnit s1, AIUnit s2)
							{
								int result = ( s1.CurrentPlanet.WorkingDistanceFromTargetPlanet.CompareTo( s2.CurrentPlanet.WorkingDistanceFromTargetPlanet ) );

								return result;
							});
							foreach ( AIUnit specialForcesCommander in workingShips )
							{
								AIUnitToChase = specialForcesCommander;
								threatenedAIPlanet = specialForcesCommander.CurrentPlanet;
								break;
							}
							if ( ( AIUnitToChase != null ) && ( AIUnitToChase.CurrentPlanet != workingPlanet ) )
							{
								pathToThreatenedAIPlanet = AIRouting.FindShortestPathBetweenPlanets( workingPlanet, threatenedAIPlanet, true );

								threatenedPathBackupString = AIPlanetListToColonDelimitedString( pathToThreatenedAIPlanet );
							}

							// Difficulty 6 and up prefers weakly defended targets, below 4 prefers
							// strongly defended ones, and 4 and 5 use neither unless a unit type
							// demands it.
							bool chooseWeaklyDefendedTarget = ( player.AIDifficulty >= 6 );
							bool chooseStronglyDefendedTarget = ( player.AIDifficulty < 4 );
							bool planetWasCommandUnderAttack = false;
							// A command station damaged within the last 30 game seconds, or any
							// super-threat unit present, puts every enemy in range of mobile units
							// below.
							foreach ( AIUnit workingUnitToCheck in planetUnits.CommandStations )
							{
								if ( workingUnitToCheck.LastDamagedGameSecond > ( AILoop.Instance.GameSecond - 30 ) )
								{
									planetWasCommandUnderAttack = true;
									break;
								}
							}
							if ( planetUnits.EnemySuperThreatUnits.Count > 0 )
							{
								planetWasCommandUnderAttack = true;
							}
							// Each comparison is built at most once per planet. They capture unit,
							// which is declared outside the loop, so a comparison built for an
							// earlier unit reads the current unit when sorting.
							Comparison<AIUnit> sortComparison = null;
							Comparison<AIUnit> sort2Comparison = null;
							Comparison<AIUnit> sort3Comparison = null;
							AIUnit unit;
							foreach ( AIUnit planetUnit in planetUnits.Units )
							{
								unit = planetUnit;
								if ( unit.ActionStatus == ActionStatus.Normal )
								{
									if ( ( unit.LastAICommand < AILoop.Instance.LastAICommand ) || ( unit.LastAICommand <= 0 ) )
									{
										if ( ( unit.GuardingObjectNumber <= 0 ) ||
											 ( !unit.BeingCoordinatedByGuardedObject ) ||
											 ( unit.GuardingObject == null ) ||
											 ( unit.GuardingObject.UnitType == null ) )
										{
											if ( !unit.UnitType.AIUsesNonCombatTactics )
											{
												// Tractor-beam carriers with no destination move to
												// the nearest command post on this planet, or path
												// to it.
												if ( unit.HasUnitsInTractorBeam && ( unit.EffectiveMoveSpeed > 0 ) )
												{
													if ( Mat.IsPointEmpty( unit.DestinationPoint ) && ( AIUnitToChase != null ) )
													{
														if ( AIUnitToChase.CurrentPlanet == workingPlanet )
															Move( unit, AIUnitToChase.LocationCenter, 0 );
														else
															SetWormholePath( unit, threatenedPathBackupString, true );
													}
												}
												else if ( ( unit.ProtectedByStrongForceField == null ) || unit.UnitType.ShotIsBlades )
												{
													if ( ( workingIrreplaceable == null ) || ( unit.ObjectToKill != workingIrreplaceable ) )
													{
														if ( unit.ObjectToKill == null )
														{
															// WorkingUnits is refilled for each unit because
															// every filter and cached value below depends on the
															// attacker.
															WorkingUnits.Clear();
															foreach ( AIUnit workingUnit in planetUnits.EnemyUnits )
															{
																// Targets need to be alive and visible, not low
																// priority, not exo-shielded, and not guarded by
																// counters or immunities that defeat this unit's
																// shot type. Very high health and very high shields
																// exclude them unless the attacker can get past
																// those. The assignment inside the condition caches
																// this attacker's power against the target; it runs
																// only if the earlier clauses pass, and a value of
																// zero excludes the target.
																if (
																     ( workingUnit.Health > 0 ) &&
																     ( workingUnit.CloakingLevel != CloakingLevel.Full ) &&
																     ( ( unit.CloakingLevel != CloakingLevel.Full ) || ( workingUnit.UnitType.ShipType != ShipType.Scout ) ) &&
																     ( !workingUnit.UnitType.VeryLowPriorityTarget ) &&
																     ( !workingUnit.UnitType.AILowPriorityTarget ) &&
																     ( workingUnit.UnitType.MaxHealth < 1000000000 ) &&
																     ( ( workingUnit.ProtectedByStrongForceField == null ) || ( unit.UnitType.IsImmuneToForceFields ) ) &&
																     ( workingUnit.UnitType.ExoShieldTypes.Count <= 0 ) &&
																     ( ( unit.CloakingLevel == CloakingLevel.None ) || ( workingUnit.UnitType.TachyonBeamRange <= 0 ) || ( workingUnit.UnitType.TachyonBeamRange > 100000 ) ) &&
																     ( ( !workingUnit.IsProtectedByCounterMissiles ) || ( !unit.UnitType.ShotIsMissile ) ) &&
																     ( ( !workingUnit.IsProtectedByCounterSnipers ) || ( !unit.UnitType.ShotIsSniperBlockable ) ) &&
																     ( ( !workingUnit.IsProtectedByCounterDarkMatter ) || ( !unit.UnitType.ShotIsDarkMatter ) ) &&
																     ( ( workingUnit.WorkingAttackPowerAgainstThis = workingUnit.GetAttackPowerAgainstThis( unit, allowPandoraExtraCalculations ) ) != 0 ) &&
																     ( ( !workingUnit.UnitType.ImmuneToElectricShots ) || ( !unit.UnitType.ShotIsElectric ) ) &&
																     ( ( !workingUnit.UnitType.Bulletproof ) || ( !unit.UnitType.ShotIsShell ) ) &&
																     ( ( !workingUnit.UnitType.IsImmuneToMissiles ) || ( !unit.UnitType.ShotIsMissile ) ) &&
																     ( ( !workingUnit.UnitType.IsImmuneToSnipers ) || ( !unit.UnitType.ShotIsSniperBlockable ) ) &&
																     ( ( !workingUnit.UnitType.IsImmuneToBlades ) || ( !unit.UnitType.ShotIsBlades ) ) &&
																     ( ( workingUnit.UnitType.ShieldRating <= 100000 ) || ( unit.UnitType.PenetrateHighShields ) || ( unit.UnitType.ShotIsSniper ) ) )
																{
																	// Teleporters treat every target as 100 away. Others
																	// use the gap between edges: centers 1000 apart with
																	// radii 100 and 50 give 850.
																	if ( unit.UnitType.UsesTeleportation )
																		workingUnit.WorkingDistanceBetweenFull = 100;
																	else
																	{
																		workingUnit.WorkingDistanceBetweenPart = Mat.ApproxDistanceBetweenPointsFast( workingUnit.LocationCenter, unit.LocationCenter, -1 );
																		workingUnit.WorkingDistanceBetweenFull = workingUnit.WorkingDistanceBetweenPart - workingUnit.UnitType.LoneUnitRadius - unit.UnitType.LoneUnitRadius;
																	}
																}
																else
																	continue;

																workingUnit.WorkingHitChance = workingUnit.GetHitPercent( unit );
																// Immobile units accept only targets whose center
																// distance is within AttackRange.
																if (
																	  ( unit.EffectiveMoveSpeed == 0 ) || ( unit.UnitType.MoveSpeed == 0 )
																	)
																{
																	workingUnit.WorkingIsInAttackRange = workingUnit.WorkingDistanceBetweenPart < unit.UnitType.AttackRange;
																}
																else
																{
																	// Mobile units accept targets attacking a command
																	// station, or every target while the command is
																	// under attack. Otherwise guards, except under
																	// TagTeamer, accept only targets within 11000 of
																	// their guarded object, and free units accept
																	// everything.
																	workingUnit.WorkingIsInAttackRange = workingUnit.IsAttackingCommandStation ? true : planetWasCommandUnderAttack;
																	if ( !workingUnit.WorkingIsInAttackRange )
																	{
																		if ( ( unit.GuardingObject != null ) && ( unit.GuardingObject != unit ) && ( player.AIType != AIType.TagTeamer ) )
																			workingUnit.WorkingIsInAttackRange = ( Mat.ApproxDistanceBetweenPointsFast( unit.GuardingObject.LocationCenter, workingUnit.LocationCenter, 11000 ) < 11000 );
																		else
																			workingUnit.WorkingIsInAttackRange = true;
																	}
																}
																// Immobile non-teleporters also need a hit chance of
																// at least 50.
																if (
																	  ( ( unit.EffectiveMoveSpeed != 0 ) || ( unit.UnitType.UsesTeleportation ) || ( workingUnit.WorkingHitChance >= 50 ) ) &&
																	  ( workingUnit.WorkingIsInAttackRange ) )
																{
																	// Values cached on the target for the comparisons.
																	// Damage percent is power over max health, so 250
																	// against 1000 gives 0.25.
																	workingUnit.WorkingHasAttackPenaltyAgainstThis = workingUnit.GetHasAttackPenaltyAgainstThis( unit );
																	workingUnit.WorkingAttackPowerAgainstEnemy = unit.GetAttackPowerAgainstThis( workingUnit, false );
																	workingUnit.WorkingDamagePercent = (double)workingUnit.WorkingAttackPowerAgainstThis / (double)workingUnit.UnitType.MaxHealth;
																	WorkingUnits.Add( workingUnit );
																}
															}
															// With bools, false sorts before true. Weaker-only
															// ordering puts counter-protected targets last,
															// command stations first, exo-shielded targets last
															// unless the attacker ignores force fields, targets
															// with an attack penalty last, and higher
															// AIStrongestAgainstPriority first.
															if ( attackWeakerOrIrreplaceableMilitaryTargetsOnly )
															{
																if ( sortComparison == null )
																{
																	sortComparison = delegate(AIUnit u1, AIUnit u2)
																	{
																		int result;
																		result = u1.IsProtectedByCounterAll.CompareTo( u2.IsProtectedByCounterAll );
																		if ( result != 0 )
																			return result;
																		result = ( u2.UnitType.ShipType == ShipType.Command_Station ).CompareTo( u1.UnitType.ShipType == ShipType.Command_Station );
																		if ( result != 0 )
																			return result;
																		if ( !unit.UnitType.IsImmuneToForceFields )
																		{
																			result = u1.IsProtectedByExoShield.CompareTo( u2.IsProtectedByExoShield );
																			if ( result != 0 )
																				return result;
																		}
																		result = u1.WorkingHasAttackPenaltyAgainstThis.CompareTo( u2.WorkingHasAttackPenaltyAgainstThis );
																		if ( result != 0 )
																			return result;
																		result = u2.UnitType.AIStrongestAgainstPriority.CompareTo( u1.UnitType.AIStrongestAgainstPriority );
																		return result;
																	};
																}
																WorkingUnits.Sort( sortComparison );
															}
															else
															{
																// Types that always strike strongest-against, plus a
																// 30 in 100 roll for the rest, use the longer
																// priority ordering. It ends with fewer attackers,
																// higher damage percent, lower nearby power, shorter
																// distance, shield rating, attack power and health.
																// Shield-penetrating or sniper units take the
																// highest shields first.
																if ( ( unit.UnitType.AIAlwaysStrikeStrongestAgainst ) || ( AILoop.Instance.AIRandom.Next( 0, 100 ) < 30 ) )
																{
																	if ( sort2Comparison == null )
																	{
																		sort2Comparison = delegate(AIUnit u1, AIUnit u2)
																		{
																			int result;
																			result = u1.IsProtectedByCounterAll.CompareTo( u2.IsProtectedByCounterAll );
																			if ( result != 0 )
																				return result;
																			result = ( u1.UnitType.ShipType == ShipType.Scout || u1.IsSelfBuilding ).CompareTo( u2.UnitType.ShipType == ShipType.Scout || u2.IsSelfBuilding );
																			if ( result != 0 )
																				return result;
																			if ( !unit.UnitType.UsesTeleportation )
																			{
																				result = u1.UnitType.UsesTeleportation.CompareTo( u2.UnitType.UsesTeleportation );
																				if ( result != 0 )
																					return result;
																			}
																			if ( !unit.UnitType.IsImmuneToForceFields )
																			{
																				result = u1.IsProtectedByExoShield.CompareTo( u2.IsProtectedByExoShield );
																				if ( result != 0 )
																					return result;
																			}
																			result = u1.WorkingHasAttackPenaltyAgainstThis.CompareTo( u2.WorkingHasAttackPenaltyAgainstThis );
																			if ( result != 0 )
																				return result;
																			result = u2.UnitType.AIStrongestAgainstPriority.CompareTo( u1.UnitType.AIStrongestAgainstPriority );
																			if ( result != 0 )
																				return result;
																			result = u1.AttackedByCount.CompareTo( u2.AttackedByCount );
																			if ( result != 0 )
																				return result;
																			result = u2.WorkingDamagePercent.CompareTo( u1.WorkingDamagePercent );
																			if ( result != 0 )
																				return result;
																			if ( unit.UnitType.AITreatsCommandStationAsHighestPriority )
																				result = ( u2.UnitType.ShipType == ShipType.Command_Station ).CompareTo( u1.UnitType.ShipType == ShipType.Command_Station );
																			if ( result != 0 )
																				return result;
																			result = ( u1.ProtectedByStrongForceField != null ).CompareTo( u2.ProtectedByStrongForceField != null );
																			if ( result != 0 )
																				return result;
																			result = u1.NearbyMilitaryUnitPower.RawValue.CompareTo( u2.NearbyMilitaryUnitPower.RawValue );
																			if ( result != 0 )
																				return result;
																			result = u1.WorkingDistanceBetweenFull.CompareTo( u2.WorkingDistanceBetweenFull );
																			if ( result != 0 )
																				return result;
																			if ( unit.UnitType.PenetrateHighShields || unit.UnitType.ShotIsSniper )
																				result = u2.UnitType.ShieldRating.CompareTo( u1.UnitType.ShieldRating );
																			else
																				result = u1.UnitType.ShieldRating.CompareTo( u2.UnitType.ShieldRating );
																			if ( result != 0 )
																				return result;
																			result = u1.UnitType.AttackPower.CompareTo( u2.UnitType.AttackPower );
																			if ( result != 0 )
																				return result;
																			result = u1.Health.CompareTo( u2.Health );
																			return result;
																		};
																	}
																	WorkingUnits.Sort( sort2Comparison );
																}
																else
																{
																	if ( sort3Comparison == null )
																	{
																		// Default ordering. Under
																		// chooseWeaklyDefendedTarget, targets whose
																		// NearbyMilitaryUnitPower is below the attacker's
																		// TripleBasicFirePower come first. Under the
																		// strongly defended preference, those at or above it
																		// come first. Later ties are broken by fewer
																		// attackers, higher damage, hit chance, threat to
																		// the attacker and lower health.
																		sort3Comparison = delegate(AIUnit u1, AIUnit u2)
																		{
																			int result;
																			result = u1.IsProtectedByCounterAll.CompareTo( u2.IsProtectedByCounterAll );
																			if ( result != 0 )
																				return result;
																			result = ( u1.UnitType.ShipType == ShipType.Scout || u1.IsSelfBuilding ).CompareTo( u2.UnitType.ShipType == ShipType.Scout || u2.IsSelfBuilding );
																			if ( result != 0 )
																				return result;
																			if ( !unit.UnitType.UsesTeleportation )
																				result = u1.UnitType.UsesTeleportation.CompareTo( u2.UnitType.UsesTeleportation );
																			if ( result != 0 )
																				return result;
																			if ( !unit.UnitType.IsImmuneToForceFields )
																			{
																				result = u1.IsProtectedByExoShield.CompareTo( u2.IsProtectedByExoShield );
																				if ( result != 0 )
																					return result;
																			}
																			if ( unit.UnitType.AITreatsCommandStationAsHighestPriority )
																			{
																				result = ( u2.UnitType.ShipType == ShipType.Command_Station ).CompareTo( u1.UnitType.ShipType == ShipType.Command_Station );
																				if ( result != 0 )
																					return result;
																			}
																			if ( chooseWeaklyDefendedTarget && !unit.UnitType.AIAlwaysChoosesStronglyDefendedTarget )
																				result = ( u2.NearbyMilitaryUnitPower.RawValue < unit.UnitType.TripleBasicFirePower.RawValue ).CompareTo( u1.NearbyMilitaryUnitPower.RawValue < unit.UnitType.TripleBasicFirePower.RawValue );
																			else if ( chooseStronglyDefendedTarget || unit.UnitType.AIAlwaysChoosesStronglyDefendedTarget )
																				result = ( u1.NearbyMilitaryUnitPower.RawValue < unit.UnitType.TripleBasicFirePower.RawValue ).CompareTo( u2.NearbyMilitaryUnitPower.RawValue < unit.UnitType.TripleBasicFirePower.RawValue );
																			if ( result != 0 )
																				return result;
																			result = u1.AttackedByCount.CompareTo( u2.AttackedByCount );
																			if ( result != 0 )
																				return result;
																			result = u2.WorkingDamagePercent.CompareTo( u1.WorkingDamagePercent );
																			if ( result != 0 )
																				return result;
																			result = ( u1.ProtectedByStrongForceField != null ).CompareTo( u2.ProtectedByStrongForceField != null );
																			if ( result != 0 )
																				return result;
																			result = u1.NearbyMilitaryUnitPower.RawValue.CompareTo( u2.NearbyMilitaryUnitPower.RawValue );
																			if ( result != 0 )
																				return result;
																			result = u2.WorkingHitChance.CompareTo( u1.WorkingHitChance );
																			if ( result != 0 )
																				return result;
																			result = u2.WorkingAttackPowerAgainstEnemy.CompareTo( u1.WorkingAttackPowerAgainstEnemy );
																			if ( result != 0 )
																				return result;
																			result = u1.Health.CompareTo( u2.Health );
																			return result;
																		};
																	}
																	WorkingUnits.Sort( sort3Comparison );
																}
															}
															// The top two targets become a comma list such as
															// "512,77"; one target gives a single number, and
															// none gives "".
															string enemyCounterTargets = "";
															int count = 2;
															foreach ( AIUnit enemyTargetUnit in WorkingUnits )
															{
																if ( enemyCounterTargets.Length > 0 )
																	enemyCounterTargets += ",";
																enemyCounterTargets += "" + enemyTargetUnit.FGObjectNumber;
																count--;
																if ( count <= 0 )
																	break;
															}
															if ( enemyCounterTargets.Length > 0 )
															{
																// For group-moving guards, the speed limit is the
																// lowest MoveSpeed among other group-moving units of
																// at least speed 6 guarding the same object. Fellows
																// at 8 and 12 give 8; with no fellows it stays -1.
																int guardRangeToUse = -1;
																if ( ( unit.GuardingObjectNumber > 0 ) && ( unit.UnitType.AIUsesGroupMove ) && ( unit.UnitType.MoveSpeed >= 1 ) && ( !unit.UnitType.UsesTeleportation ) )
																{
																	foreach ( AIUnit workingGuardUnit in planetUnits.Units )
																	{
																		if ( ( workingGuardUnit != unit ) && ( workingGuardUnit.UnitType.MoveSpeed != 0 ) && ( workingGuardUnit.UnitType.AIUsesGroupMove ) && ( workingGuardUnit.UnitType.MoveSpeed >= 6 ) )
																		{
																			if ( workingGuardUnit.GuardingObjectNumber == unit.GuardingObjectNumber )
																			{
																				if ( ( guardRangeToUse == -1 ) || ( guardRangeToUse > workingGuardUnit.UnitType.MoveSpeed ) )
																					guardRangeToUse = workingGuardUnit.UnitType.MoveSpeed;
																			}
																		}
																	}
																}
																if ( unit != null )
																	Attack( unit, enemyCounterTargets, guardRangeToUse, true, 0 );
															}
															else
															{
																// With no target, guards return to their guarded
																// object when more than 11000 away, except under
																// TagTeamer or while the command is under attack.
																if ( unit.GuardingObject != null && ( unit.GuardingObject != unit ) && ( player.AIType != AIType.TagTeamer ) && ( !planetWasCommandUnderAttack ) )
																{
																	locationCenter = unit.GuardingObject.LocationCenter;
																	if ( ( player.AIType != AIType.TagTeamer ) && ( !planetWasCommandUnderAttack ) && ( Mat.ApproxDistanceBetweenPointsFast( locationCenter, unit.LocationCenter, 11000 ) > 11000 ) )
																	{
																		Move( unit, locationCenter, 0 );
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
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Joins planet numbers with ':', so planets 3, 17 and 5 give "3:17:5". An empty list gives
		/// "", which SetWormholePath treats as no order. The shared buffer is overwritten on each
		/// call, but the returned string is a new object, so earlier results stay valid.
		/// </summary>
		private static string AIPlanetListToColonDelimitedString( List<AIPlanet> pathToTargetPlanetNoPlayer )
		{
			string iAsString;
			int writingBuffer = 0;
			bool firstCycle = true;
			foreach ( AIPlanet painesville in pathToTargetPlanetNoPlayer )
			{
				if ( firstCycle )
					firstCycle = false;
				else
					characterBufferForAIThread_AIPlanetListToColonDelimitedString[writingBuffer++] = ':';
				iAsString = painesville.PlanetNumber.ToString();
				for ( int i = 0; i < iAsString.Length; i++ )
				{
					characterBufferForAIThread_AIPlanetListToColonDelimitedString[writingBuffer++] = iAsString[i];
				}
			}
			return new string(characterBufferForAIThread_AIPlanetListToColonDelimitedString, 0, writingBuffer);
		}

		/// <summary>
		/// Routes idle non-combat units that are not already on a wormhole path: astro trains to a
		/// distant astro train station, and Zenith trade ships to a random planet chosen by who
		/// controls their current planet.
		/// </summary>
		public static void ShipNonCombatTactics( int PlayerNumber )
		{
			AIPlayer player = AILoop.Instance.players[PlayerNumber];
			if ( player == null || player.Type != PlayerType.AI )
				return;

			// Collects planets with more than 200 enemy units, or controlled by a non-negative
			// player of another team.
			List<AIPlanet> threatenedAIPlanets = new List<AIPlanet>();
			foreach ( AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values)
			{
				if ( ( planet.Units[PlayerNumber].EnemyUnits.Count > 200 ) || ( ( planet.ControllingPlayer >= 0 ) && ( !AIPlayer.AreSameTeam( planet.ControllingPlayer, PlayerNumber ) ) ) )
					threatenedAIPlanets.Add( planet );
			}

			AIUnitRollup planetUnits;
			List<AIUnit> workingUnits = new List<AIUnit>();
			List<AIPlanet> workingPlanets = new List<AIPlanet>();
			List<AIUnit> unitsToChoose;
			foreach ( AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values)
			{
				planetUnits = planet.Units[PlayerNumber];
				if ( planetUnits.NonCombatUnits.Count > 0 )
				{
					AIPlanet targetPlanet = null;
					List<AIPlanet> pathToTargetPlanet = null;
					string debugText = "";
					foreach ( AIUnit unit in planetUnits.NonCombatUnits )
					{
						// Units already ordered this round are left alone, while units never
						// ordered are always eligible.
						if ( ( unit.LastAICommand < AILoop.Instance.LastAICommand ) || ( unit.LastAICommand <= 0 ) )
						{
							if ( ( unit.NextWormholePathPlanet == null ) && ( !unit.IsDestinationAIBlocking ) )
							{
								if ( unit.UnitType.ShipType == ShipType.Astro_Train )
								{
									// Historical distances are used at difficulty 5 and up or for
									// Train_Master. Stations at distance above 0 are shuffled and
									// banded beyond 6, 3, 2 and 1 jumps, farthest first, and the
									// first station off this planet is the target.
									bool useHistoricalData = ( player.AIDifficulty >= 5 || player.AIType == AIType.Train_Master);
									AIRouting.FindDistancesFromPlanets( useHistoricalData, planet );
									unitsToChoose = player.UnitsByType[ForegroundObjectType.AstroTrainStation];
									Configuration.Randomize( unitsToChoose, AILoop.Instance.AIRandom );
									workingUnits.Clear();
									foreach ( AIUnit potentialTargetUnit in unitsToChoose )
									{
										if ( potentialTargetUnit.CurrentPlanet.WorkingDistanceFromTargetPlanet > 0 )
										{
											workingUnits.Add( potentialTargetUnit );
										}
									}
									workingUnits.Sort(delegate(AIUnit s1, AIUnit s2)
									{
										int result = ( s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 1 ).CompareTo( s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 1 );
										if ( result == 0 )
											result = ( s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 2 ).CompareTo( s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 2 );
										if ( result == 0 )
											result = ( s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 3 ).CompareTo( s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 3 );
										if ( result == 0 )
											result = ( s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 6 ).CompareTo( s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 6 );

										return result;
									});
									foreach ( AIUnit unit2 in workingUnits )
									{
										if ( unit2.CurrentPlanet != planet )
										{
											targetPlanet = unit2.CurrentPlanet;
											break;
										}
									}
									pathToTargetPlanet = AIRouting.FindShortestPathBetweenPlanets( planet, targetPlanet, useHistoricalData );
									// An empty path is retried once with historical data before
									// being joined.
									if ( pathToTargetPlanet.Count == 0 )
										pathToTargetPlanet = AIRouting.FindShortestPathBetweenPlanets( planet, targetPlanet, true );
									// Builds the same colon-joined form as
									// AIPlanetListToColonDelimitedString, with string
									// concatenation instead of the shared buffer.
									debugText = "";
									foreach ( AIPlanet painesville in pathToTargetPlanet )
									{
										if ( debugText != "" )
											debugText += ":";
										debugText += "" + painesville.PlanetNumber;
									}

									SetWormholePath( unit, debugText, true );
								}

								if ( unit.Type == ForegroundObjectType.ZenithTradeShip )
								{
									workingPlanets.Clear();
									// A ship at a planet on player 8's team heads for planets on
									// player 0's team; from anywhere else it heads for planets on
									// player 8's team. Obstacles and the current planet are
									// excluded.
									bool atFriendlyPlanet = ( unit.CurrentPlanet != null && unit.CurrentPlanet.ControllingPlayer >= 0 &&
															  AIPlayer.AreSameTeam( 8, unit.CurrentPlanet.ControllingPlayer ) );
									foreach ( AIPlanet workingPlanet in AILoop.Instance.globalPlanetsInternal.Values )
									{
										if ( unit.CurrentPlanet != workingPlanet && !workingPlanet.IsObstacle )
										{
											if ( atFriendlyPlanet )
											{
												if ( AIPlayer.AreSameTeam( 0, workingPlanet.ControllingPlayer ) )
												{
													workingPlanets.Add( workingPlanet );
												}
											}
											else if ( AIPlayer.AreSameTeam( 8, workingPlanet.ControllingPlayer ) )
											{
												workingPlanets.Add( workingPlanet );
											}
										}
									}
									// If no planet matches, any other non-obstacle planet will do.
									if ( workingPlanets.Count == 0 )
									{
										foreach ( AIPlanet workingPlanet in AILoop.Instance.globalPlanetsInternal.Values )
										{
											if ( unit.CurrentPlanet != workingPlanet && !workingPlanet.IsObstacle )
											{
												workingPlanets.Add( workingPlanet );
											}
										}
									}
									if ( workingPlanets.Count > 0 )
									{
										// After shuffling, the first planet in the list is the
										// destination.
										Configuration.Randomize( workingPlanets, AILoop.Instance.AIRandom );
										Configuration.Randomize( workingPlanets, AILoop.Instance.AIRandom );
										Configuration.Randomize( workingPlanets, AILoop.Instance.AIRandom );
										targetPlanet = workingPlanets[0];
										pathToTargetPlanet = AIRouting.FindShortestPathBetweenPlanets( planet, targetPlanet , true );
										debugText = "";
										foreach ( AIPlanet painesville in pathToTargetPlanet )
										{
											if ( debugText != "" )
												debugText += ":";
											debugText += "" + painesville.PlanetNumber;
										}

										SetWormholePath( unit, debugText, true );
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Holds units bound for a non-friendly next planet at a wait point before the wormhole,
		/// then releases a point's group once enough value has gathered there.
		/// humanIsTargetForNextWaveShips is true when the planet being scanned is on this player's
		/// team.
		/// </summary>
		public static void ShipWaiting( int PlayerNumber )
		{
			AIPlayer player = AILoop.Instance.players[PlayerNumber];
			if ( player == null || player.Type != PlayerType.AI )
				return;

			bool humanIsTargetForNextWaveShips = false;
			int unitValue = 1;
			AIUnitRollup planetUnits;
			foreach ( AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values )
			{
				planetUnits = planet.Units[PlayerNumber];
				humanIsTargetForNextWaveShips = AIPlayer.AreSameTeam( planet.ControllingPlayer, PlayerNumber );
				if ( planetUnits.Units.Count > 0 )
				{
					// The shared collections are reset per planet, so readiness is judged only
					// among units on the same planet.
					ShipsAlreadyWaitingReady.Clear();
					ShipsWaitingPointsReady.Clear();
					ShipsWaitingPointsNotReady.Clear();
					ShipsWaitingPointsToHuman.Clear();
					foreach ( AIUnit unit in planetUnits.Units )
					{
						if ( ( unit.ActionStatus == ActionStatus.Normal ) && ( ( unit.LastAICommand < AILoop.Instance.LastAICommand ) || ( unit.LastAICommand <= 0 ) ) )
						{
							if ( unit.NextWormholePathPlanet != null && ( !unit.IsDestinationAIBlocking ) )
							{
								// Units already released on this planet are skipped, as are units
								// whose next planet is friendly.
								if ( unit.DoneWaitingOnPlanetNumber != unit.PlanetNumber )
								{
									if ( unit.NextWormholePathPlanet == null || AIPlayer.AreSameTeam( unit.NextWormholePathPlanet.ControllingPlayer, unit.PlayerNumber ) )
										continue;

									if ( ( unit.UnitType.MoveSpeed != 0 && unit.EffectiveMoveSpeed != 0 ) || unit.UnitType.UsesTeleportation )
									{
										if ( ( ( unit.UnitType.AIWaitsForOtherShips ) ) && ( unit.ActionStatus == ActionStatus.Normal ) )
										{
											// Each waiting unit is worth 1, plus 3 × ShipLevel for
											// starships, so a level 3 starship counts 10.
											unitValue = 1;
											if ( unit.UnitType.IsStarship )
												unitValue += unit.UnitType.ShipLevel * 3;
											// A unit with no wait point is counted as not ready
											// and asked to set one before its next wormhole.
											if ( ( Mat.IsPointEmpty( unit.WaitPoint ) ) )
											{
												if ( ShipsWaitingPointsNotReady.ContainsKey( unit.DestinationPoint ) )
													ShipsWaitingPointsNotReady[unit.DestinationPoint] += unitValue;
												else
													ShipsWaitingPointsNotReady[unit.DestinationPoint] = unitValue;
												SetWaitPointBeforeNextWormhole( unit );
											}
											else
											{
												// Within 8000 of its wait point a unit counts as
												// ready; farther away it counts as not ready.
												if ( ( Mat.ApproxDistanceBetweenPointsFast( unit.WaitPoint, unit.LocationCenter, 8000 ) < 8000 ) )
												{
													ShipsAlreadyWaitingReady.Add( unit );
													if ( ShipsWaitingPointsReady.ContainsKey( unit.WaitPoint ) )
														ShipsWaitingPointsReady[unit.WaitPoint] += unitValue;
													else
														ShipsWaitingPointsReady[unit.WaitPoint] = unitValue;
												}
												else
												{
													if ( ShipsWaitingPointsNotReady.ContainsKey( unit.WaitPoint ) )
														ShipsWaitingPointsNotReady[unit.WaitPoint] += unitValue;
													else
														ShipsWaitingPointsNotReady[unit.WaitPoint] = unitValue;
												}
												if ( ( unit.NextWormholePathPlanet != null ) && ( unit.NextWormholePathPlanet.ControllingPlayer < 8 ) )
													ShipsWaitingPointsToHuman[unit.WaitPoint] = true;
											}
										}
										else if ( !Mat.IsPointEmpty( unit.WaitPoint ) )
										{
											// Units that do not wait for others but still hold a
											// wait point have it cleared.
											ClearWaitPoints( unit );
										}
									}
								}
							}
						}
					}
					foreach ( KeyValuePair<ZenmevelPoint, int> pair in ShipsWaitingPointsReady )
					{
						// Release needs ready value at least three times the not-ready value at
						// the same point. Ready 30 passes against not-ready 10 but fails against
						// 11.
						if ( !ShipsWaitingPointsNotReady.ContainsKey( pair.Key ) || ( ( ShipsWaitingPointsNotReady[pair.Key] * 3 ) <= pair.Value ) )
						{
							// Large groups over 200 always go. So do groups on non-friendly
							// planets and groups whose point does not lead to a planet controlled
							// below 8. Otherwise the value must reach LastAIProgress divided by a
							// roll of 7 to 9; with progress 900 and a roll of 9, that is 100.
							if ( ( pair.Value > 200 ) || !humanIsTargetForNextWaveShips || !ShipsWaitingPointsToHuman.ContainsKey( pair.Key ) || ( pair.Value >= player.LastAIProgress / AILoop.Instance.AIRandom.Next( 7, 10 ) ) )
							{
								ShipsWorking.Clear();
								foreach ( AIUnit unit in ShipsAlreadyWaitingReady )
								{
									if ( unit.WaitPoint == pair.Key )
									{
										ShipsWorking.Add( unit );
										// Marking the planet keeps a released unit out of waiting
										// on this planet again; all released units share one
										// ClearWaitPoints command.
										unit.DoneWaitingOnPlanetNumber = unit.PlanetNumber;
									}
								}
								ClearWaitPoints( ShipsWorking.ToArray() );
								ShipsWorking.Clear(); //clear cached list
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Merges pairs of same-type, full-health, low-level ships into one ship of the upgraded
		/// type, but only in very large games. At most one pair is merged per planet per call, and
		/// only on planets with no enemies and more than 50 mobile military units.
		/// </summary>
		public static void CombineShips( int PlayerNumber )
		{
			AIPlayer player = AILoop.Instance.players[PlayerNumber];
			if ( player == null || player.Type != PlayerType.AI )
				return;

			// For example, with 70 planets the second bar is 70 × 1000 − 22000 = 48000, so 45000
			// units means nothing is merged.
			if ( ( AILoop.Instance.globalUnitsInternal.Count < 40000 ) ||
			     ( AILoop.Instance.globalUnitsInternal.Count < ( ( AILoop.Instance.globalPlanetsInternal.Count * 1000 ) - 22000 ) ) )
				return;

			AIUnitRollup planetUnits;
			bool foundIt = false;
			ForegroundObjectType targetType;
			foreach(AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values)
			{
				planetUnits = planet.Units[PlayerNumber];
				if ( planetUnits.EnemyUnits.Count <= 0 )
				{
					if ( planetUnits.ExtendedMobileMilitary.Count > 50 )
					{
						foreach ( AIUnit unit in planetUnits.ExtendedMobileMilitary )
						{
							if ( unit.LastAICommand < AILoop.Instance.LastAICommand )
							{
								// Candidates have a nonzero ShipLevel below 5, full health and a
								// current planet.
								if ( unit.UnitType.ShipLevel < 5 && unit.UnitType.ShipLevel != 0 && unit.Health >= unit.UnitType.MaxHealth && unit.CurrentPlanet != null )
								{
									if ( !unit.UnitType.AIWillNeverScrap )
									{
										if ( unit.LastAICommand < AILoop.Instance.LastAICommand ) 
										{
											if ( planetUnits.ShipTypeCounts[unit.Type] >= 2 )
											{
												targetType = player.UpgradeType( unit.Type );
												if ( targetType != ForegroundObjectType.None )
												{
													foundIt = false;
													foreach(AIUnit unit2 in planetUnits.ExtendedMobileMilitary)
													{
														if ( unit2 != unit && unit2.Type == unit.Type )
														{
															// A partner must match type, guard number,
															// special-forces status and planet, be at full
															// health and not be ordered this round.
															if ( unit2.LastAICommand < AILoop.Instance.LastAICommand && unit2.Health >= unit2.UnitType.MaxHealth &&
																unit.GuardingObjectNumber == unit2.GuardingObjectNumber && unit.IsSpecialForces == unit2.IsSpecialForces &&
																unit2.CurrentPlanet != null && unit2.CurrentPlanet == unit.CurrentPlanet )
															{
																AIRouting.AIScrapShip( unit );
																AIRouting.AIScrapShip( unit2 );
																// The new ship appears at the first unit's location
																// and keeps its guard number; special forces pass
																// -45 instead.
																AIRouting.AIBuyShip( targetType, unit.PlayerNumber, unit.CurrentPlanet.PlanetNumber, unit.LocationCenter, unit.IsSpecialForces ? -45 : unit.GuardingObjectNumber );
																foundIt = true;
																break;
															}
														}
													}
													if ( foundIt )
														break;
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
		}

		/// <summary>
		/// Scraps units over the per-planet caps, one unit per category per call, and always scraps
		/// certain structure types. Starships are capped at three times the larger of the planet's
		/// original tech level and the last wave tech level, tripled again for StarfleetCommander.
		/// Tech 2 and last wave 4 give 12, or 36 for that type.
		/// </summary>
		public static void CleanupShips( int PlayerNumber )
		{
			AIPlayer player = AILoop.Instance.players[PlayerNumber];
			if ( player == null || player.Type != PlayerType.AI )
			{
				return;
			}

			AIUnitRollup planetUnits;
			int maxTurrets;
			int maxMines;
			bool checkedOne = false;
			int lastTime = 0;
			foreach ( AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values)
			{
				planetUnits = planet.Units[PlayerNumber];
				int triviallyConfirmedCap = planet.AIOriginalTechLevel;
				if ( player.LastWaveTechLevel > triviallyConfirmedCap )
					triviallyConfirmedCap = player.LastWaveTechLevel;
				triviallyConfirmedCap *= 3;
				if ( player.AIType == AIType.StarfleetCommander )
				{
					triviallyConfirmedCap = triviallyConfirmedCap * 3;
				}
				maxTurrets = planetUnits.GetTurretCap( player, true );
				maxMines = planetUnits.GetMineCap( player, true );
				// Starships are trimmed only on friendly planets; mines and turrets are trimmed on
				// any planet.
				if ( planetUnits.MyStarships.Count > triviallyConfirmedCap )
				{
					if ( AIPlayer.AreSameTeam( planet.ControllingPlayer, player.Number ) )
					{
						checkedOne = false;
						workingCleanup.Clear();
						foreach ( AIUnit unit in planetUnits.MyStarships )
						{
							if ( unit.LastAICommand < AILoop.Instance.LastAICommand && !unit.UnitType.AIWillNeverScrap )
							{
								workingCleanup.Add( unit );
							}
						}
						// Lowest ShipLevel first, and within a level the healthiest first.
						workingCleanup.Sort(delegate(AIUnit u1, AIUnit u2)
											{
												int result = u1.UnitType.ShipLevel.CompareTo( u2.UnitType.ShipLevel );
												if ( result == 0 )
													result = u2.Health.CompareTo( u1.Health );
												return result;
											});
						foreach ( AIUnit unit in workingCleanup )
						{
							// Only the first unit is scrapped. The rest receive the value
							// AIScrapShip returned as their LastAICommand, which marks them as
							// handled. So 15 starships against a cap of 12 take at least three
							// calls to reach the cap.
							if ( checkedOne )
							{
								unit.LastAICommand = lastTime;
							}
							else
							{
								checkedOne = true;
								lastTime = AIRouting.AIScrapShip( unit );
							}
						}
					}
				}
				if ( planetUnits.MyMines.Count > maxMines )
				{
					checkedOne = false;
					workingCleanup.Clear();
					foreach ( AIUnit unit in planetUnits.MyMines )
					{
						if ( unit.LastAICommand < AILoop.Instance.LastAICommand && !unit.UnitType.AIWillNeverScrap )
						{
							workingCleanup.Add( unit );
						}
					}
					workingCleanup.Sort(delegate(AIUnit u1, AIUnit u2)
										{
											int result = u1.UnitType.ShipLevel.CompareTo( u2.UnitType.ShipLevel );
											if ( result == 0 )
												result = u2.Health.CompareTo( u1.Health );
											return result;
										});
					foreach ( AIUnit unit in workingCleanup )
					{
						if ( checkedOne )
						{
							unit.LastAICommand = lastTime;
						}
						else
						{
							checkedOne = true;
							lastTime = AIRouting.AIScrapShip( unit );
						}
					}
				}
				if ( planetUnits.MyTurrets.Count > maxTurrets )
				{
					checkedOne = false;
					workingCleanup.Clear();
					foreach ( AIUnit unit in planetUnits.MyTurrets )
					{
						if ( unit.LastAICommand < AILoop.Instance.LastAICommand && !unit.UnitType.AIWillNeverScrap )
						{
							workingCleanup.Add( unit );
						}
					}
					workingCleanup.Sort(delegate(AIUnit u1, AIUnit u2)
										{
											int result = u1.UnitType.ShipLevel.CompareTo( u2.UnitType.ShipLevel );
											if ( result == 0 )
												result = u2.Health.CompareTo( u1.Health );
											return result;
										});
					foreach ( AIUnit unit in workingCleanup )
					{
						if ( checkedOne )
						{
							unit.LastAICommand = lastTime;
						}
						else
						{
							checkedOne = true;
							lastTime = AIRouting.AIScrapShip( unit );
						}
					}
				}
				// Starship constructors, energy reactors of all three levels and missile silos are
				// scrapped whenever they are normal, scrappable and not ordered this round.
				foreach ( AIUnit unit in planetUnits.Units )
				{
					if ( unit.ActionStatus == ActionStatus.Normal && !unit.UnitType.AIWillNeverScrap )
					{
						if ( unit.LastAICommand < AILoop.Instance.LastAICommand )
						{
							switch ( unit.Type )
							{
								case ForegroundObjectType.StarshipConstructor:
								case ForegroundObjectType.EnergyReactor:
								case ForegroundObjectType.EnergyReactorII:
								case ForegroundObjectType.MissileSilo:
								case ForegroundObjectType.EnergyReactorIII:
									AIRouting.AIScrapShip( unit );
									break;
							}
						}
					} 
				}
			}
		}

		/// <summary>
		/// Units that cannot move or teleport get no command and keep their LastAICommand.
		/// Otherwise the point's X and Y are sent with MaxSpeedOrZero as the last field; callers
		/// pass 0 or a guarded object's speed.
		/// </summary>
		public static void Move( AIUnit Unit, ZenmevelPoint LocationCenter, int MaxSpeedOrZero )
		{
			if ( Unit.UnitType.MoveSpeed == 0 || Unit.EffectiveMoveSpeed == 0 )
			{
				if ( !Unit.UnitType.UsesTeleportation )
					return;
			}
			GameCommand gameCommand = GameCommand.Create( GameCommandType.SetMoveDestination, true );
			gameCommand.Fill( Unit.FGObjectNumber, LocationCenter.X, LocationCenter.Y, 0, 0, MaxSpeedOrZero );
			Unit.LastAICommand = gameCommand.AICommand;
			AILoop.Instance.RequestCommand( gameCommand );
		}
		/// <summary>
		/// Units without attack power are ignored. Without AllowOverride, a unit with a positive
		/// LastAICommand is left alone. The third field is 0 with override and -67 without.
		/// </summary>
		public static void Attack( AIUnit Unit, string ObjectsToAttack, int SlowestSpeed, bool AllowOverride, int ClearGuard )
		{
			if ( Unit.UnitType.AttackPower <= 0 ) //don't attack with units that can't use kinetics
				return;
			if ( !AllowOverride && Unit.LastAICommand > 0 )
				return;
			GameCommand gameCommand = GameCommand.Create( GameCommandType.SetAttackTarget, true );
			gameCommand.Fill( Unit.FGObjectNumber, ObjectsToAttack, ( AllowOverride ? 0 : -67 ), 0, SlowestSpeed, ClearGuard );
			Unit.LastAICommand = gameCommand.AICommand;
			AILoop.Instance.RequestCommand( gameCommand );
		}

		/// <summary>
		/// Eligible units share one SetAttackTarget command. With OmitUnitIfAlreadyOnTarget, units
		/// already on the target are left out of it. With AlsoOrderAssaultUnderlingsToAttack, every
		/// eligible unit, including omitted ones, is also listed in an
		/// OrderCoordinatedUnitsToAttackTarget command. For A already on target and B not, the
		/// attack lists "B" and the coordinated command "A,B". Only units in the attack command are
		/// stamped, and the method returns true when any command was queued.
		/// </summary>
		public static bool Attack( List<AIUnit> Units, int ObjectToAttack, int SlowestSpeed, bool AllowOverride, int ClearGuard, bool OmitUnitIfAlreadyOnTarget, bool AlsoOrderAssaultUnderlingsToAttack )
		{
			System.Text.StringBuilder unitsString = new System.Text.StringBuilder();
			System.Text.StringBuilder coordinatedUnitsString = new System.Text.StringBuilder();
			GameCommand gameCommand = null;
			foreach ( AIUnit unit in Units )
			{
				if ( unit.UnitType.AttackPower <= 0 ) //don't attack with units that can't use kinetics
					continue;
				if ( AllowOverride || unit.LastAICommand <= 0 )
				{
					if ( AlsoOrderAssaultUnderlingsToAttack )
					{
						if ( coordinatedUnitsString.Length == 0 )
							coordinatedUnitsString.Append( unit.FGObjectNumber );
						else
							coordinatedUnitsString.Append( ',' ).Append( unit.FGObjectNumber );
					}
					if ( !OmitUnitIfAlreadyOnTarget || unit.ObjectToKillNumber != ObjectToAttack )
					{
						if ( gameCommand == null )
							gameCommand = GameCommand.Create( GameCommandType.SetAttackTarget, true );
						else
							unitsString.Append( ',' );
						unitsString.Append( unit.FGObjectNumber );
						unit.LastAICommand = gameCommand.AICommand;
					}
				}
			}
			if ( gameCommand != null || ( AlsoOrderAssaultUnderlingsToAttack && coordinatedUnitsString.Length > 0 ) )
			{
				if ( gameCommand != null )
				{
					gameCommand.Fill( unitsString.ToString(), ObjectToAttack.ToString(), ( AllowOverride ? 0 : -67 ), 0, SlowestSpeed, ClearGuard );
					AILoop.Instance.RequestCommand( gameCommand );
				}
				if ( AlsoOrderAssaultUnderlingsToAttack && coordinatedUnitsString.Length > 0 )
				{
					gameCommand = GameCommand.Create( GameCommandType.OrderCoordinatedUnitsToAttackTarget, true );
					gameCommand.Fill( coordinatedUnitsString.ToString(), ObjectToAttack.ToString(), 1 );
					AILoop.Instance.RequestCommand( gameCommand );
				}
				return true; //something changed
			}
			return false;
		}

		/// <summary>
		/// Issued regardless of mobility or previous orders.
		/// </summary>
		public static void Stop( AIUnit Unit )
		{
			GameCommand gameCommand = GameCommand.Create( GameCommandType.StopUnit, true );
			gameCommand.Fill( Unit.FGObjectNumber);
			Unit.LastAICommand = gameCommand.AICommand;
			AILoop.Instance.RequestCommand( gameCommand );
		}

		/// <summary>
		/// Nothing is sent for an empty path, a unit that cannot use wormholes, or an immobile
		/// non-teleporter. Without AllowOverride, an already ordered unit is skipped as well.
		/// </summary>
		public static void SetWormholePath( AIUnit Unit, string PathString, bool AllowOverride )
		{
			if ( PathString == "" || !Unit.UnitType.CanGoThroughWormholes )
				return;
			if ( Unit.UnitType.MoveSpeed == 0 || Unit.EffectiveMoveSpeed == 0 )
			{
				if ( !Unit.UnitType.UsesTeleportation )
					return;
			}
			if ( !AllowOverride && Unit.LastAICommand > 0 )
				return;
			GameCommand gameCommand = GameCommand.Create( GameCommandType.SetWormholePath, true );
			gameCommand.Fill( Unit.FGObjectNumber, PathString, ( AllowOverride ? 0 : -67 ), 0, -1 );
			Unit.LastAICommand = gameCommand.AICommand;
			AILoop.Instance.RequestCommand( gameCommand );
		}

		/// <summary>
		/// Eligible units share one command and a single AICommand stamp; returns whether anything
		/// was queued. The mobility test reads as "moves, or teleports" because &amp;&amp; binds
		/// tighter than ||.
		/// </summary>
		public static bool SetWormholePath( List<AIUnit> Units, string PathString, bool AllowOverride )
		{
			if ( PathString == "" )
				return false;
			System.Text.StringBuilder unitsString = new System.Text.StringBuilder();
			GameCommand gameCommand = null;
			foreach ( AIUnit unit in Units )
			{
				if ( unit.UnitType.CanGoThroughWormholes )
				{
					if ( unit.UnitType.MoveSpeed != 0 && unit.EffectiveMoveSpeed != 0 || unit.UnitType.UsesTeleportation ) 
					{
						if ( AllowOverride || unit.LastAICommand <= 0 )
						{
							if ( gameCommand == null )
								gameCommand = GameCommand.Create( GameCommandType.SetWormholePath, true );
							else
								unitsString.Append( ',' );
							unitsString.Append( unit.FGObjectNumber );
							unit.LastAICommand = gameCommand.AICommand;
						}
					}
				}
			}
			if ( gameCommand != null )
			{
				gameCommand.Fill( unitsString.ToString(), PathString, ( AllowOverride ? 0 : -67 ), 0, -1 );
				AILoop.Instance.RequestCommand( gameCommand );
				return true; //something changed
			}
			return false;
		}

		/// <summary>
		/// An empty argument list sends nothing. Otherwise every unit is stamped and listed in one
		/// comma-separated command, with no mobility check.
		/// </summary>
		public static void ClearWaitPoints( params AIUnit[] Units )
		{
			if ( Units.Length == 0 )
				return;
			GameCommand gameCommand = GameCommand.Create( GameCommandType.ClearWaitPoint, true );
			System.Text.StringBuilder unitsString = new System.Text.StringBuilder();
			foreach(AIUnit unit in Units)
			{
				unit.LastAICommand = gameCommand.AICommand;
				if ( unitsString.Length > 0 )
					unitsString.Append( "," );
				unitsString.Append( unit.FGObjectNumber );
			}
			gameCommand.Fill( unitsString.ToString() );
			AILoop.Instance.RequestCommand( gameCommand );
		}

		/// <summary>
		/// Sends an explicit point with 0 in the second field; immobile non-teleporters are
		/// skipped.
		/// </summary>
		public static void SetWaitPoint( AIUnit Unit, ZenmevelPoint WaitPoint )
		{
			if ( Unit.UnitType.MoveSpeed == 0 || Unit.EffectiveMoveSpeed == 0 )
			{
				if ( !Unit.UnitType.UsesTeleportation )
					return;
			}
			GameCommand gameCommand = GameCommand.Create( GameCommandType.SetWaitPoint, true );
			gameCommand.Fill( Unit.FGObjectNumber, 0, WaitPoint.X, WaitPoint.Y );
			Unit.LastAICommand = gameCommand.AICommand;
			AILoop.Instance.RequestCommand( gameCommand );
		}
		/// <summary>
		/// Differs from SetWaitPoint only in sending 1 with zero coordinates, so no point is
		/// supplied here.
		/// </summary>
		public static void SetWaitPointBeforeNextWormhole( AIUnit Unit )
		{
			if ( Unit.UnitType.MoveSpeed == 0 || Unit.EffectiveMoveSpeed == 0 )
			{
				if ( !Unit.UnitType.UsesTeleportation )
					return;
			}
			GameCommand gameCommand = GameCommand.Create( GameCommandType.SetWaitPoint, true );
			gameCommand.Fill( Unit.FGObjectNumber, 1, 0, 0 );
			Unit.LastAICommand = gameCommand.AICommand;
			AILoop.Instance.RequestCommand( gameCommand );
		}
	}
}
