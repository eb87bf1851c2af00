/*
 * Builds the static definition of one unit type. The constructor first sets every attack bonus to
 * one and calls InitializeType to load the type's own data. Unless IsInitialized comes back false,
 * it then derives the remaining fields from what was loaded. The steps run in a fixed order
 * because many of them read values set earlier: health is scaled before blade immunity and
 * starting health are judged, attack range is widened before the outer, guard and quarter ranges
 * are taken from it, and scores are computed before the zero checks that throw. Localized texts
 * are read from the ship text tables only when the type's expansion is available or on trial. Bad
 * data either throws an exception or, for self-build times, appends a warning to the language
 * errors file.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
	/// <summary>
	/// Defines the static data of a unit type.
	/// The constructor derives the computed values of the type from the data that was loaded for it.
	/// </summary>
	public partial class ForegroundUnitType
	{
		
		#region Variable Declarations

		
		/// <summary>
		/// "Pure" attack power -- i.e. before any other units' damage-amplifications are applied.
		/// </summary>
		public int AttackPower = 100;

		/// <summary>
		/// Attack power of the outer range.
		/// Set to twice AttackPower when the type is constructed.
		/// </summary>
		public int AttackPowerOuter= 100;

		/// <summary>
		/// The minimum range the unit must be from its target to not have to move closer before firing.
		/// </summary>
		public int AttackRange= 100;

		/// <summary>
		/// About 25% of AttackRange, rounded down to the nearest integer. This is calculated when the type is constructed, and never changes.
		/// </summary>
		public int AttackRangeQuarter= 100;

		/// <summary>
		/// The number of cycles it takes to charge up and fire (or reload).
		/// </summary>
		public int AttackRecharge= 40;

		/// <summary>
		/// Generic power rating of the unit.
		/// </summary>
		public int ShipLevel= -1;
		/// <summary>
		/// User-settable alternative to ShipLevel for ship cap calculations.
		/// </summary>
		public int ShipLevelForShipCapCalculations= -1;

		/// <summary>
		/// A value for how powerful the unit is.  If not set by hand, it is initialized from the ship level,
		/// one higher for starships and turrets, and capped at 5.
		/// </summary>
		public int RelativeShipLevel= -1;

		public int ModuleTechLevel= -1;

		/// <summary>
		/// The abbreviated name used for the unit in the planetary summary interface. 
		/// </summary>
		public string NicheText= "";
		
		public string InvisiblePlanetarySummaryGroup= "";

		/// <summary>
		/// Button text of the unit, loaded from the ship texts when LoadButtonText is set.
		/// </summary>
		public string ButtonText= "";
		
		public bool NicheTextIsUnique= true;

		public FInt AttritionRatePerWormholeHopToPlanetOutOfSupply= Mat.Zero;

		/// <summary>
		/// Whether the unit can be scrapped.
		/// </summary>
		public bool CanScrap= true;

		/// <summary>
		/// True if player's can give the unit to each other
		/// </summary>
		public bool CanGive= true;

		/// <summary>
		/// Whether the AI waits for other ships before attacking.
		/// </summary>
		public bool AIWaitsForOtherShips= true;

		public bool AIUsesGroupMove= true;

		/// <summary>
		/// Whether the Unit Type even gets selected when a template is generated.
		/// </summary>
		public bool IsEligibleForConstructionTemplates= true;
		
		public bool IsEligibleForHomogenousWave= true;
		
		/// <summary>
		/// Cleared later for command stations, resources, heavy defenses, engineers, launched
		/// missiles, force fields and the mobile repair station; other types keep the loaded value.
		/// </summary>
		public bool CanBeTractoredByTugs= true;
		
		/// <summary>
		/// Source for LowPowerEnergyUse, which is derived from it near the end of the constructor.
		/// </summary>
		public int EnergyUse= 100;

		/// <summary>
		/// A tenth of EnergyUse, but at least 1 where EnergyUse is positive.
		/// </summary>
		public int LowPowerEnergyUse = 100;

		public FInt RepairCost= FInt.FromParts(0, 70);

		/// <summary>
		/// Seconds it takes to build a unit that is built via direct placement.
		/// </summary>
		public int SelfBuildTime= -1;

		/// <summary>
		/// Health built per cycle for units that are built via direct placement.
		/// </summary>
		public FInt SelfBuildRate= Mat.Zero;

		/// <summary>
		/// For units that are not built via direct placement, the constructor sets this to 3, or 12
		/// for the mercenary types, and clamps it at 100000.
		/// </summary>
		public FInt SelfQueueBuildRate= Mat.Zero;

		/// <summary>
		/// The speed at which a damaged unit is repaired.
		/// </summary>
		public FInt SelfRepairRate= Mat.Zero;
		
		/// <summary>
		/// Replaced by a value derived from EngineHealth when EngineHealth is above zero and below
		/// 2,000,000. Units with other engine health keep their existing rate.
		/// </summary>
		public FInt SelfEngineRepairRate= (FInt)5;

		public FInt MunitionsBoostAmount= Mat.Zero;

		/// <summary>
		/// Even with multiple personal munitions boosts, the unit cannot damage-amplify itself above this amount.
		/// </summary>
		public FInt MaximumPersonalMunitionsBoost= (FInt)4;

		public int NumberShipsInExport= 10;

		/// <summary>
		/// When ships explode, what type of explosion do they make.  
		/// </summary>
		public ForegroundObjectType SelfExplosionType= ForegroundObjectType.ExplosionLarge;

		public FInt RepairBoostRate = Mat.Zero;

		public FInt BuildAssistBoostRate = Mat.Zero;

		/// <summary>
		/// Any positive value makes the constructor set DoesTryOtherFind.
		/// </summary>
		public FInt MobileRepairTugBelowPercent= Mat.Zero;

		/// <summary>
		/// If a unit's build queue has stuff in it, a unit with this enabled may start splitting that queue between itself
		/// and other engineers which are not yet assisting.
		/// </summary>
		public bool AIAutomaticallyAssistsConstruction= true;

		/// <summary>
		/// If false, some player commands cannot be issued.
		/// </summary>
		public bool CanBeIssuedPlayerCommands= true;

		/// <summary>
		/// If false, nearby protections will never intervene on behalf of the unit.
		/// </summary>
		public bool CanBeProtected= true;

		/// <summary>
		/// If true, explosion of a unit damages friendly units.  If false, it only damages enemies.
		/// </summary>
		public bool ExplosionsEqualsDeathHurtsFriendly= true;

		/// <summary>
		/// Cleared for starships, and for units with no attack power and no exo shield types.
		/// </summary>
		public bool CanGuard= true;

		/// <summary>
		/// If false, the unit has no self repair rate.
		/// </summary>
		public bool CanBeRepaired= true;

		/// <summary>
		/// A unit marked false here cannot go through any wormhole.
		/// </summary>
		public bool CanGoThroughWormholes= true;

		public bool MinorFactionCanGoThroughWormholes= true;

		public bool IsHalfHeightFarZoom= true;

		public bool ShipsBreakGuardToFollow= true;

		/// <summary>
		/// If this flag is false, units do not count against the general ship count.
		/// </summary>
		public bool IsInGeneralShipCount= true;

		public bool CanSetObjectToKill= true;

		public bool ConcentratesSecondaryShots= true;

		public FInt EngineDamagePercentFloor= Mat.Zero;

		/// <summary>
		/// Immobile units (MoveSpeed 0) have this overwritten with 200,000,000, which also keeps
		/// them out of the engine repair rate calculation.
		/// </summary>
		public int EngineHealth= 100;

		public FInt ReplicationHealthMultiplier= Mat.One;

		public FInt ReplicationHealthPercentMinimum= Mat.Zero;

		public FInt ReplicationCostScalingFactor= Mat.Zero;

		/// <summary>
		/// A positive penalty makes the constructor compute AIPerPlanetShipCap with the loop near
		/// the end.
		/// </summary>
		public FInt ClusterAttackPenalty= Mat.Zero;
		public FInt ClusterAttackPenaltyCap= Mat.Zero;
		public FInt ClusterAttackBonus= Mat.Zero;
		public FInt ClusterAttackBonusCap= Mat.Zero;
		public ClusterModifierType ClusterModifierType= AIWar.ClusterModifierType.ALTERNATE_MULTIPLICATIVE;
		
		/// <summary>
		/// If the unit's attacks are beam weapons, this determines the lighting RGB color for the first of two lines shown.
		/// </summary>
		public int BeamWeaponColor1= Configuration.ColorWhite;

		/// <summary>
		/// If the unit's attacks are beam weapons, this determines the lighting RGB color for the second of two lines shown.
		/// </summary>
		public int BeamWeaponColor2= Configuration.ColorWhite;

		/// <summary>
		/// If the unit's attacks are beam weapons, this determines the width of the beam.
		/// </summary>
		public int BeamWeaponWidthInBeams= 1;
		
		/// <summary>
		/// Whether a unit should be put into cold storage or not.
		/// </summary>
		public bool CanBePutInColdStorage= true;

		/// <summary>
		/// False for units that cannot attack, and for mines, astro trains and remains.
		/// </summary>
		public bool IsDangerousShip= true;

		/// <summary>
		/// Set to the ship level, or to 1000 for units that cannot be insta-killed.
		/// </summary>
		public int InstaKillShipLevel= 10000;

		/// <summary>
		/// Stays -1 unless ClusterAttackPenalty is positive, in which case the constructor computes
		/// it.
		/// </summary>
		public int AIPerPlanetShipCap= -1;

		public int AbsoluteShipCap= 1500;

		/// <summary>
		/// When this differs from one, BuildScore and KillScore of types with a positive ShipLevel
		/// are scaled by it.
		/// </summary>
		public FInt ShipCapMultiplier= Mat.One;

		public bool UsesShipCap= true;

		public FInt GlobalAttackBonusAgainstThis= Mat.Zero;

		/// <summary>
		/// Short name of the unit, loaded from the ship texts.
		/// </summary>
		public string ShortName= "";
		
		public string WaveName= "";

		public string BuyText= "";

		public FInt RotationSpeed= Mat.Zero;

		/// <summary>
		/// The constructor reads this to set exactly one of the ShotIs... category flags, or none
		/// for shot types not listed in its switch.
		/// </summary>
		public ForegroundObjectType ShotType= ForegroundObjectType.ShotBasic;
		
		public ForegroundObjectType ShieldType= ForegroundObjectType.Shield;

		public bool HasBuildQueue= true;

		/// <summary>
		/// Blade and beam weapon shots cannot be countered.
		/// </summary>
		public bool ShotCanBeCountered= true;

		public int BuyButtonBackgroundColor = -1;
				
		public bool AIAutoRebuildModules= true;

		public bool CanReceiveConstructionAssistanceUnderFire= true;

		/// <summary>
		/// An empty dictionary counts the same as null in the CanGuard test: a unit with no attack
		/// power still guards if it has at least one entry here.
		/// </summary>
		public Dictionary<ForegroundObjectType, bool> ExoShieldTypes= new Dictionary<ForegroundObjectType, bool>();


		public FInt BasicFirePower = (FInt) (-1);
		public FInt TripleBasicFirePower = (FInt) (-1);
		
		private string abilities = "N";
		private string immunities = "N";

		private string resourceGeneration = "N";

		/// <summary>
		/// Created with all 858 entries false. The constructor itself never changes any of them.
		/// </summary>
		public bool[] UnhittableTypes = new bool[858];

		private string costLineAsString = "N";

		/// <summary>
		/// Checked right after InitializeType. If it is false at that point, none of the derived
		/// values are computed.
		/// </summary>
		public bool IsInitialized = true;
		/// <summary>
		/// Concise string representation of what attacks the unit is good against.
		/// </summary>
		private string attackStrengthsString = "N";

		/// <summary>
		/// Concise string representation of what attacks the unit is bad against.
		/// </summary>
		public string attackWeaknessesString = "N";
		#endregion
		
		/// <summary>
		/// Type and PlayerNumber are stored before InitializeType runs. PlayerNumber is used later
		/// as an index into the game's player list only when it is zero or more.
		/// </summary>
		public ForegroundUnitType( ForegroundObjectType Type , int PlayerNumber , bool IsForAILoop)
		{
			this.Type = Type;
			this.PlayerNumber = PlayerNumber;
			this.IsForAILoop = IsForAILoop;
			
			// All 152 bonuses start at Mat.One, so any bonus not set by the loaded data or by the
			// SetAttackBonus calls below acts as a neutral multiplier.
			AttackBonuses = new FInt[152];
			for (int i = 0; i < AttackBonuses.Length; i++)
				AttackBonuses[i] = Mat.One;
			
			
			// If InitializeType leaves IsInitialized false, the constructor returns here, and
			// every field below keeps its declared default.
			InitializeType();
			if (!IsInitialized)
				return;

			
			// Sets at most one of IsStarship, IsTurret or IsMajorWeapon from the ship type. Most
			// later steps branch on IsStarship and IsTurret, so this switch has to come first.
			switch (ShipType)
			{
				case ShipType.Scout_Starship:
				case ShipType.Raid_Starship:
				case ShipType.Fleet_Starship:
				case ShipType.Alien_Starship:
				case ShipType.Dreadnought:
				case ShipType.Bomber_Starship:
				case ShipType.Starship_All:
				case ShipType.Cloaker_Starship:
				case ShipType.ExperimentalStarship:
				case ShipType.Leech_Starship:
				case ShipType.SubroutineAvatar:
				case ShipType.EnclaveStarship:
					IsStarship= true;
					break;
				case ShipType.Sniper_Turret:
				case ShipType.Tractor_Beam:
				case ShipType.Turret_All:
				case ShipType.Basic_Turret:
				case ShipType.MLRS_Turret:
				case ShipType.Missile_Turret:
				case ShipType.Laser_Turret:
				case ShipType.Lightning_Turret:
				case ShipType.Counter_Turret:
				case ShipType.Grav_Turret:
				case ShipType.HeavyBeamTurret:
				case ShipType.Flak_Turret:
					IsTurret= true;
					break;
				case ShipType.Heavy_Defense:
				case ShipType.Golem:
				case ShipType.BrokenGolem:
					IsMajorWeapon= true;
					break;
			}

			// Because && binds tighter than ||, the condition reads as (armed and not one of the
			// listed types and no force field) or a mine. Mines get the health boost even without
			// attack power.
			if (AttackPower > 0 &&
				ShipType != ShipType.Heavy_Defense &&
				ShipType != ShipType.Force_Field &&
				ShipType != ShipType.Golem &&
				ShipType != ShipType.BrokenGolem &&
				ShipType != ShipType.Command_Post &&
				!CreatesForceField || ShipType == ShipType.Mine)
			{
				// Health already at 1,000,000,000 or more is left alone. Otherwise it is
				// multiplied by five, and values above int.MaxValue / 5 become int.MaxValue
				// instead of overflowing. Example: 20,000 becomes 100,000.
				if (MaxHealth < 1000000000)
					MaxHealth = MaxHealth > int.MaxValue / 5 ? int.MaxValue : MaxHealth * 5;
			}
			
			// Health and the global attack bonus against the unit are raised tenfold here.
			// BuildScore and KillScore are divided by ten further down for the same types.
			if (CanUseNeinzulRegenerator)
			{
				AIWaitsForOtherShips= false;
				MaxHealth*= 10;
				GlobalAttackBonusAgainstThis *= 10;
			}
			
			// A negative seconds value is flipped positive for SetRegenRate and then restored.
			// Both regen rates are negated afterwards, so -30 gives the same rates as 30 with the
			// opposite sign.
			if (InternalRegenSecondsToTake != 0)
			{
				int TenSeconds = InternalRegenSecondsToTake;
				if (TenSeconds < 0)
				{
					InternalRegenSecondsToTake = -InternalRegenSecondsToTake;
				}
				SetRegenRate(InternalRegenSecondsToTake);
				if (TenSeconds < 0)
				{
					InternalRegenSecondsToTake = TenSeconds;
					RegenRate = -RegenRate;
					RegenRate10X = -RegenRate10X;
				}
			}
			
			// Reads as (no attack power and no exo shields) or starship, so every starship loses
			// the ability to guard.
			if (AttackPower <= 0 && (ExoShieldTypes == null || ExoShieldTypes.Count == 0) || IsStarship)
				CanGuard = false;

			// Empty arrays replace null, so later code can read Length without a null check. The
			// BuyCategories length test near the end relies on this.
			if (AvailableTechTypes == null)
				AvailableTechTypes = new TechType[0];

			if (BuyCategories == null)
				BuyCategories = new BuyCategory[0];
	
			// The default ShipLevel of -1 means the loaded data never set it, and construction
			// fails with the type named in the message.
			if (ShipLevel <0)
				throw new Exception("ShipLevel not set for "+Type);

			if (ShipType == ShipType.None)
				throw new Exception("ShipType not set for "+Type);

			// Simulation, description and name types fall back to the unit's own type. This must
			// happen before the text lookups below, which build their keys from these types.
			if (SimulationType == ForegroundObjectType.None)
				SimulationType = Type;

			if (LoadedDescriptionType == ForegroundObjectType.None)
					LoadedDescriptionType = Type;
			
			if (LoadedNameType == ForegroundObjectType.None)
					LoadedNameType = Type;

			// Experimental, marauder and resistance fighter types count as extended mobile
			// military even if they are absent from the official table checked next.
			switch (ShipType)
			{
				case ShipType.Experimental:
				case ShipType.Marauder:
				case ShipType.ResistanceFighter:
					IsExtendedMobileMilitary = true;
					OmitMarkNumerals = true;
					break;
				case ShipType.Golem:
					OmitMarkNumerals = true;
					break;
			}

			// Official mobile military implies extended mobile military. Unofficial mobile
			// military also covers any unit that both attacks and moves.
			IsOfficialMobileMilitary = DatabaseContent.MobileMilitaryShipTypes.ContainsKey(ShipType);
			if (IsOfficialMobileMilitary)
			{
				IsExtendedMobileMilitary = true;
			}
			IsUnofficialMobileMilitary = IsExtendedMobileMilitary || (AttackPower > 0 && MoveSpeed > 0);
			
			if (IsExtendedMobileMilitary)
				CollidesWithDestination = true;
			

			// An AssociatedExpansion of 0 means no expansion, which is treated as available. A
			// nonzero expansion missing from Game.ExpansionStatuses counts as missing, and then no
			// texts are loaded at all.
			ExpansionsStatus ExpansionStatus = ExpansionsStatus.Available;
			if (AssociatedExpansion != 0)
			{
				if (Game.ExpansionStatuses.ContainsKey(AssociatedExpansion))
				{
					ExpansionStatus = Game.ExpansionStatuses[AssociatedExpansion];
				}
				else
				{
					ExpansionStatus = ExpansionsStatus.Missing;
				}
			}

			if ((ExpansionStatus == ExpansionsStatus.Available) || (ExpansionStatus == ExpansionsStatus.TrialOnly))
			{
				// Keys are the enum name plus a suffix. For a LoadedNameType named X, the full
				// name is looked up as "X_Full" and the short name as "X_Short".
				TypeName= Language.CurrentShips.GetValue(LoadedNameType + "_Full");
				ShortName = Language.CurrentShips.GetValue(LoadedNameType + "_Short");
				StoreDescription = Language.CurrentShips.GetValue(LoadedDescriptionType + "_Desc");
				// A wave name is only loaded for official mobile military, mines, and units that
				// insta-kill cloaked ships, lower ships or warheads. Other types keep the default
				// empty WaveName.
				if (IsOfficialMobileMilitary ||
					InstaKillsCloakedShips ||
					InstaKillsLowerShips ||
					ShipType == ShipType.Mine ||
					InstaKillsWarheads
					)
				WaveName= Language.CurrentShips.GetValue(LoadedDescriptionType + "_Wave");

				if (NameAddendumTextType != ForegroundObjectType.None)
				{
					// The addendum's full text goes in front of the type name, while its short
					// text is appended to the short name and its full text to the description.
					TypeName = Language.CurrentShips.GetValue(NameAddendumTextType + "_Full") + TypeName;
					ShortName += Language.CurrentShips.GetValue(NameAddendumTextType + "_Short");
					StoreDescription += Language.CurrentShips.GetValue(NameAddendumTextType + "_Full");
				}
				if (LoadNicheText)
				{
					NicheText= Language.CurrentShips.GetValue(LoadedNameType + "_Abbr");
				}
				if (LoadButtonText)
				{
					ButtonText= Language.CurrentShips.GetValue(LoadedNameType + "_But");
				}
				if (AlertLocaKeyForWhenOnHumanPlanet != null)
				{
					AlertLocaValueForWhenOnHumanPlanet= Language.Current.GetValue(AlertLocaKeyForWhenOnHumanPlanet);
				}
			}
			// When no buy text was loaded, the enum name of the type is used. This fallback
			// applies whatever the expansion status.
			if (BuyText == "")
				BuyText = Type.ToString();

	
			// The PlayerNumber >= 0 test comes before the player lookup, so negative player
			// numbers never index the players list.
			if (IsCapturedOnPlanetOwnershipChange && PlayerAutoTargetLevel == PlayerAutoTargetLevel.None && PlayerNumber >= 0 && Game.Instance.players[PlayerNumber].Type == PlayerType.AI)
			{
				StoreDescription += Language.CurrentShips.GetValue("CapturableShip");
			}

			// The first matching case wins. An armed unit with MoveSpeed 0 is FixedMilitary. A
			// mine, turret, heavy defense or force field that cannot move is FixedMilitary even
			// without attack power. An unarmed mover is MobileNonMilitary, and everything else is
			// FixedNonMilitary.
			if (AttackPower > 0 && MoveSpeed > 0)
				SummaryIconType = SummaryIconType.MobileMilitary;
			else if ((AttackPower > 0 || 
				ShipType == ShipType.Mine || 
				IsTurret || 
				ShipType == ShipType.Heavy_Defense || 
				ShipType == ShipType.Force_Field) && MoveSpeed <= 0)
				SummaryIconType = SummaryIconType.FixedMilitary;
			else if (AttackPower <= 0 && MoveSpeed > 0)
				SummaryIconType = SummaryIconType.MobileNonMilitary;
			else
				SummaryIconType = SummaryIconType.FixedNonMilitary;

			switch (ShipType)
			{
				case ShipType.Heavy_Defense:
				case ShipType.Mine:
				case ShipType.Astro_Train:
				case ShipType.Doomsday:
				case ShipType.Force_Field:
					PenetrateHighShields = true;
					break;
			}
			if (IsStarship)
			{
				PenetrateHighShields = true;
			}
			// Level 5 units that are not starships, heavy defenses or force fields get an attack
			// multiplier of 4 against Starship_All.
			if (ShipLevel == 5)
			{
				switch (ShipType)
				{
					case ShipType.Heavy_Defense:
					case ShipType.Force_Field:
						break;
					default:
						if (IsStarship == false)
							SetAttackBonus(ShipType.Starship_All, 4);
						break;
				}
			}
			
			// Judged on health after the multipliers above. A loaded MaxHealth of 200,000 on an
			// armed unit becomes 1,000,000 and so qualifies.
			if (MaxHealth >= 1000000)
				IsImmuneToBlades = true;

			switch (ShipType)
			{
				case ShipType.Heavy_Defense:
					ImmuneToMunitionsBoosting = true;
					ImmuneToShieldBoosting = true;
					break;
				case ShipType.Launched_Missile:
					ImmuneToMunitionsBoosting = true;
					break;
			}

			if (IsTurret)
			{
				// This comparison can only lower the loaded cap, never raise it. The starship
				// branch below works the same way with its own limit.
				if (MaximumPersonalMunitionsBoost > FInt.FromParts(0,400))
					MaximumPersonalMunitionsBoost = FInt.FromParts(0,400);

				ImmuneToShieldBoosting = true;
				ImmuneToElectricShots = true;
				IsImmuneToBlades = true;
			}

			if (IsStarship)
			{
				if (MaximumPersonalMunitionsBoost > FInt.FromParts(0,200))
					MaximumPersonalMunitionsBoost = FInt.FromParts(0,200);

				ImmuneToShieldBoosting = true;
			}
			
			// Cloaked units that tachyon beams can still reveal are reported to the enemy team as
			// ShipType.Cloaked. Values already loaded for either team are kept.
			if (IntelShipTypeEnemyTeam == ShipType.None)
			{
				if (HasCloaking && !IsImmuneToTachyonBeams)
					IntelShipTypeEnemyTeam= ShipType.Cloaked;
				else
					IntelShipTypeEnemyTeam= ShipType;
			}
			if (IntelShipTypeMyTeam == ShipType.None)
				IntelShipTypeMyTeam = ShipType;
	
			// Each listed shot type sets one category flag. Blades and beam weapons also clear
			// ShotCanBeCountered, and shot types not listed set no flag.
			switch (ShotType)
			{
				case ForegroundObjectType.ShotBasic:
				case ForegroundObjectType.ShotDouble:
				case ForegroundObjectType.ShotTiny:
				case ForegroundObjectType.ShotTinyRapid:
				case ForegroundObjectType.ShotStar:
				case ForegroundObjectType.ShotShotgun:
					ShotIsShell = true;
					break;
				case ForegroundObjectType.ShotMissile:
				case ForegroundObjectType.ShotArmorPiercingMissle:
				case ForegroundObjectType.ShotMLRSMissile:
				case ForegroundObjectType.ShotArmorPiercingMissleFast:
					ShotIsMissile = true;
					break;
				case ForegroundObjectType.ShotBasicLazer:
				case ForegroundObjectType.ShotFastLazer:
				case ForegroundObjectType.ShotDoubleLazer:
				case ForegroundObjectType.ShotSniperLazer:
					ShotIsLazer = true;
					break;
				case ForegroundObjectType.ShotElectric:
				case ForegroundObjectType.ShotLightning:
				case ForegroundObjectType.ShotTranslocationLightning:
					ShotIsElectric = true;
					break;
				case ForegroundObjectType.ShotBlades:
					ShotIsBlades = true;
					ShotCanBeCountered = false;
					break;
				case ForegroundObjectType.ShotNegativeEnergy:
					ShotIsDarkMatter = true;
					break;
				case ForegroundObjectType.ExplosionLightningBall:
				case ForegroundObjectType.ExplosionGrenade:
				case ForegroundObjectType.ExplosionTazerLightningBall:
					ShotIsAreaOfEffect = true;
					break;
				case ForegroundObjectType.ShotBeamWeapon:
					ShotIsBeamWeapon = true;
					ShotCanBeCountered = false;
					break;
				case ForegroundObjectType.ShotImpulseReactive:
					ShotIsImpulseReactive = true;
					break;
				case ForegroundObjectType.ShotRailgun:
					ShotIsRailgun = true;
					break;
			}
			
			// Level 5 units, starships and golems become immune to nukes and EMPs. AbsorbsEMPs is
			// checked afterwards so that it can undo the EMP immunity.
			if (ShipLevel == 5 || IsStarship || ShipType == ShipType.Golem || ShipType == ShipType.BrokenGolem)
			{
				IsImmuneToNuclearExplosions = true;
				ImmuneToEMPs = true;
			}
			if (AbsorbsEMPs)
				ImmuneToEMPs = false;

			// Ranges above 10,000,000 mark sniper shots. These are blockable unless the shot is an
			// ion or mass driver shot.
			if (AttackRange > 10000000)
			{
				ShotIsSniper = true;
				if (ShotType != ForegroundObjectType.ShotIon && ShotType != ForegroundObjectType.ShotMassDriver)
					ShotIsSniperBlockable = true;
			}
			
			// Tested before the +3000 range bonus below. A loaded range of 18,000 is therefore not
			// very long range, even though AttackRange ends up at 21,000.
			if (AttackRange >= 20000)
				ShotIsVeryLongRange = true;

			// Armed, non-blade units without an explosion range get 3000 extra range. Sniper
			// ranges are left unchanged.
			if (!ShotIsBlades && (AttackPower > 0))
			{
				if (ExplosionRange <= 0)
				{
					if (AttackRange < 10000000)
						AttackRange += 3000;
				}
			}

			// Uses AttackRange after the bonus. A loaded range of 1000 becomes 4000, giving an
			// outer range of 6000 and a guard outer range of 6000 + 14000 = 20000. Units that
			// auto-target the closest enemy use TargetSeekRange instead, and every outer range is
			// at least 1500.
			if (AutoTargetsClosest)
				AttackRangeOuter = TargetSeekRange;
			else
				AttackRangeOuter = AttackRange + 2000;
			if (AttackRangeOuter < 1500)
				AttackRangeOuter = 1500;

			AttackRangeGuardOuter = AttackRangeOuter + 11000 + 3000;

			AttackPowerOuter = AttackPower * 2;

			// Scaled by ten only up to 1,000,000, so a sniper's outer range plus radius is kept
			// unscaled. Example: outer 6000 and radius 40 give 6040 and 60400.
			AttackRangeOuterAndRadius = AttackRangeOuter + LoneUnitRadius;
			if (AttackRangeOuterAndRadius > 1000000)
				AttackRangeOuterAndRadius10X = AttackRangeOuterAndRadius;
			else
				AttackRangeOuterAndRadius10X = AttackRangeOuterAndRadius * 10;
	
			// Taken from the widened range, so a loaded 1000 becomes 4000 and gives a quarter of
			// 1000.
			AttackRangeQuarter = ((FInt) AttackRange / 4).IntValue;
			
			// Blade units size the inclusion radius from speed, 200 per point of MoveSpeed. Others
			// use a quarter of AttackRange via a right shift, and only snipers include every
			// target on the planet.
			if (ShotIsBlades)
			{
				AggregateTargettingInclusionRadius = 200 * MoveSpeed;
				AggregateTargettingRollsCopiedLists = true;
			}
			else
				AggregateTargettingInclusionRadius = AttackRange >> 2;
			
			AggregateTargettingIncludesAllOnPlanet = AttackRange > 10000000;
			
			// The radius is multiplied by pi, not squared: a radius of 40 gives about 125.7 before
			// ToInt converts it.
			LoneUnitCircularArea = ((FInt)LoneUnitRadius * Mat.PI).ToInt();
			
			LoneUnitRadiusTimes100 = LoneUnitRadius * 100;
			LoneUnitRadius2X = LoneUnitRadius + LoneUnitRadius;

			// Only runs when the loaded radius is 0. The first matching ability in this chain
			// decides. A tachyon range counts only below 100,000, and a starship that matches none
			// gets 300.
			if (CounterShooterRadius == 0)
			{
				if (FiresCounterMissiles)
					CounterShooterRadius = 6000;
				else if (FiresCounterDarkMatterFlares)
					CounterShooterRadius = 8000;
				else if (FiresCounterSniperFlares)
					CounterShooterRadius = 4000;
				else if (ReducesLazers)
					CounterShooterRadius = 1000;
				else if (AttractsAllIncomingShots)
					CounterShooterRadius = 9000;
				else if (AttractsAllIncomingMissiles)
					CounterShooterRadius = 9000;
				else if (TachyonBeamRange > 0 && TachyonBeamRange < 100000)
					CounterShooterRadius = TachyonBeamRange;
				else if (TractorBeamRange > 0)
					CounterShooterRadius = TractorBeamRange;
				else if (MaxForceFieldRadius > 0)
					CounterShooterRadius = MaxForceFieldRadius;
				else if (GravitationalBeamRange > 0)
					CounterShooterRadius = GravitationalBeamRange;
				else if (CloakingBoostRange > 0)
					CounterShooterRadius = CloakingBoostRange;

				if (IsStarship && CounterShooterRadius == 0)
					CounterShooterRadius = 300;
			}


			switch (ShipType)
			{
				case ShipType.Golem:
				case ShipType.BrokenGolem:
					AIAutomaticallyAssistsConstruction = false;
					break;
			}

			// This step can only turn tug tractoring off; a type loaded with false stays false.
			if (CanBeTractoredByTugs)
			{
				switch (ShipType)
				{
					case ShipType.Command_Station:
					case ShipType.Resource:
					case ShipType.Heavy_Defense:
					case ShipType.Engineer:
					case ShipType.Launched_Missile:
					case ShipType.Force_Field:
						CanBeTractoredByTugs = false;
						break;
				}

				
				if (Type == ForegroundObjectType.MobileRepairStation)
					CanBeTractoredByTugs = false;
			}

			// A boost range of 100000 or more forces an area of 1. Otherwise the area is pi times
			// (range / 100) squared; for example, a range of 1000 gives about 314.
			if (MunitionsBoostRange > 0)
			{
				if (MunitionsBoostRange >= 100000)
					MunitionsBoostCircularArea = 1;
				else
				{
					FInt  temp = (FInt) MunitionsBoostRange / 100;
					MunitionsBoostCircularArea = (temp * temp * Mat.PI).IntValue;
				}
			}
			// Unlike the munitions boost, there is no upper cut-off here. A range of 500 gives (5
			// squared) times pi, about 78.
			if (ShieldBoostRange > 0)
			{
				FInt  temp = (FInt) ShieldBoostRange / 100;
				ShieldBoostCircularArea = (temp * temp * Mat.PI).IntValue;
			}
			
			// Units immune to insta-kills or invincible get 1000 as their insta-kill level,
			// otherwise their ship level.
			CanBeCloakingInstaKilled= HasCloaking && !ImmuneToBeingInstaKilled && !IsInvincible;
			InstaKillShipLevel = ImmuneToBeingInstaKilled || IsInvincible ? 1000 : ShipLevel;
			// Starships start at 500, and the switch can override that: cloaker starships get 600
			// and enclave starships 9000. The default branch leaves mobile units unchanged and
			// gives immobile ones 10000. The mobile repair station is set to 850 last, so that
			// value always wins for it.
			if (IsStarship)
				CollisionPriority = 500;
			switch (ShipType)
			{
				case ShipType.Command_Station:
				case ShipType.Force_Field:
				case ShipType.Command_Station_Core:
					CollisionPriority = 10000;
					break;
				case ShipType.Heavy_Defense:
				case ShipType.Transport:
				case ShipType.Golem:
					if (MoveSpeed > 0)
						CollisionPriority = 800;
					else
						CollisionPriority = 10000;
					break;
				case ShipType.Munitions:
					CollisionPriority = 200;
					break;
				case ShipType.Engineer:
					CollisionPriority = 100;
					break;
				case ShipType.Launched_Missile:
				case ShipType.Colony_Ship:
				case ShipType.Resource:
				case ShipType.Sensor:
				case ShipType.Advanced_Research:
					CollisionPriority = 50;
					break;
				case ShipType.RallyPost:
					CollisionPriority = 900;
					break;
				case ShipType.Cloaker_Starship:
					CollisionPriority = 600;
					break;
				case ShipType.EnclaveStarship:
					CollisionPriority = 9000;
					break;
				default:
					if (MoveSpeed <= 0)
						CollisionPriority = 10000;
					break;
			}
			
			if (Type == ForegroundObjectType.MobileRepairStation)
			{
				CollisionPriority = 850;
			}
			
			// Called at this point, after the ranges, flags and collision priority above are set
			// and before the scores are computed.
			ResetInternalValues();
			
			
			// Scores scale with ship level. Example: a level 3 starship gets 39 × 6 = 234 build
			// and 81 × 6 = 486 kill. Ion cannons multiply by 6 and heavy defenses and force fields
			// by 3. Scouts and a non-one ShipCapMultiplier scale through FInt.
			if (ShipLevel > 0)
			{
				BuildScore = ShipLevel * 13;
				KillScore = ShipLevel * 27;
				if (IsStarship)
				{
					BuildScore *= 6;
					KillScore *= 6;
				}
				switch (ShipType)
				{
					case ShipType.Ion_Cannon:
						BuildScore *= 6;
						KillScore *= 6;
						break;
					case ShipType.Heavy_Defense:
					case ShipType.Force_Field:
						BuildScore *= 3;
						KillScore *= 3;
						break;
					case ShipType.Scout:
						BuildScore = ((FInt)BuildScore * FInt.FromParts(0,500)).IntValue;
						KillScore = ((FInt)KillScore * FInt.FromParts(0,500)).IntValue;
						break;
				}
				if (ShipCapMultiplier != Mat.One)
				{
					BuildScore = ((FInt)BuildScore * ShipCapMultiplier).IntValue;
					KillScore = ((FInt)KillScore * ShipCapMultiplier).IntValue;
				}

			}
			else
			{
				// Level-0 types get fixed scores by ship type. A level-0 type not listed here
				// keeps the score it already had, and a score of zero then fails the checks below.
				switch (ShipType)
				{
					case ShipType.RallyPost:
						BuildScore = 1;
						KillScore = 1;
						break;
					case ShipType.Remains:
						BuildScore = 1;
						KillScore = 1;
						break;
					case ShipType.Resource:
					case ShipType.Transport:
					case ShipType.Command_Post:
					case ShipType.Colony_Ship:
					case ShipType.Engineer:
						BuildScore = 18;
						KillScore = 73;
						break;
					case ShipType.Constructor:
					case ShipType.Sensor:
						BuildScore = 11;
						KillScore = 33;
						break;
					case ShipType.Mine:
						BuildScore = 4;
						KillScore = 12;
						break;
					case ShipType.Heavy_Defense:
					case ShipType.Command_Station:
					case ShipType.Data_Center:
					case ShipType.Advanced_Factory:
					case ShipType.Launched_Missile:
					case ShipType.Force_Field:
						BuildScore = 203;
						KillScore = 701;
						break;
					case ShipType.Doomsday:
					case ShipType.BrokenGolem:
						BuildScore = 1201;
						KillScore = 3414;
						break;
					case ShipType.Golem:
						BuildScore = 8201;
						KillScore = 16414;
						break;
					case ShipType.Gate:
					case ShipType.Advanced_Research:
						BuildScore = 109;
						KillScore = 356;
						break;
				}
			}
			
			
			// Integer division, so 234 becomes 23, and any score below 10 becomes 0 and then trips
			// the zero checks that follow.
			if (CanUseNeinzulRegenerator)
			{
				BuildScore /= 10;
				KillScore /= 10;
			}

			if (DatabaseContent.MobileMilitaryShipTypes.ContainsKey(ShipType) ||
				IsStarship ||
				ShipType == ShipType.Experimental)
			{
				CanBeTransported = true;
			}

			if (BuildScore == 0)
				throw new Exception("BuildScore not set for "+Type);
			if (KillScore == 0)
				throw new Exception("KillScore not set for "+Type);

			
			// For direct placement, the build rate is the health per cycle needed to reach
			// MaxHealth in SelfBuildTime seconds, and repair uses the same rate. A missing build
			// time only logs a line to the language errors file before the rate is computed.
			if (BuiltViaDirectPlacement)
			{
				if (SelfBuildTime <= 0)
				{
					System.IO.File.AppendAllText( Language.LanguageErrorsFile , System.DateTime.Now + Environment.NewLine + "-----------------------------------SelfBuildTime not set for " + Type + ", which IS built via direct placement." + Environment.NewLine);
				}
				SelfQueueBuildRate = Mat.Zero;
				SelfBuildRate = (FInt)MaxHealth / (FInt)(SelfBuildTime * Configuration.CyclesPerSecond);
				SelfRepairRate = SelfBuildRate;
			}
			else
			{
				// Every branch here sets a queue build rate of 3 and copies it into the repair
				// rate.
				if (IsExtendedMobileMilitary)
				{
					SelfQueueBuildRate = (FInt)3;
					SelfRepairRate = SelfQueueBuildRate;
				}
				else if (IsStarship)
				{
					SelfQueueBuildRate = (FInt)3;
					SelfRepairRate = SelfQueueBuildRate;
				}	
				else if (ShipType == ShipType.Launched_Missile)
				{
					SelfQueueBuildRate = (FInt)3;
					SelfRepairRate = SelfQueueBuildRate;
				}
				else
				{
					SelfQueueBuildRate = (FInt)3;
					SelfRepairRate = SelfQueueBuildRate;
				}
			}

			// All three rates are capped at 100000 before the mercenary and repair scaling below.
			if (SelfRepairRate > 100000)
				SelfRepairRate = (FInt)100000;
			if (SelfQueueBuildRate > 100000)
				SelfQueueBuildRate = (FInt)100000;
			if (SelfBuildRate > 100000)
				SelfBuildRate = (FInt)100000;
			
			if (!BuiltViaDirectPlacement)
			{
				if (SelfBuildTime > 0)
				{
					System.IO.File.AppendAllText( Language.LanguageErrorsFile , System.DateTime.Now + Environment.NewLine + "-----------------------------------SelfBuildTime set for " + Type + ", which is NOT built via direct placement." + Environment.NewLine);
				}
			}

			// The listed mercenary types build from queue four times as fast, so a queue rate of 3
			// becomes 12, and their repair rate follows.
			switch (Type)
			{
				case ForegroundObjectType.MercenaryFighter:
				case ForegroundObjectType.MercenaryBomber:
				case ForegroundObjectType.MercenaryCruiser:
				case ForegroundObjectType.MercenaryNeinzulEnclaveStarship:
				case ForegroundObjectType.MercenaryZenithBeamFrigate:
				case ForegroundObjectType.MercenaryParasite:
				case ForegroundObjectType.MercenaryEtherJet:
					SelfQueueBuildRate*=4;
					SelfRepairRate = SelfQueueBuildRate;
					break;
			}

			// Except for golems, the repair rate is multiplied by 12. Then MaxHealth is divided by
			// the rate times cycles per second. If that quotient exceeds 180, the rate is reset so
			// the quotient becomes exactly 180. Units that cannot be repaired get zero.
			if (CanBeRepaired)
			{
				if (ShipType != ShipType.Golem && ShipType != ShipType.BrokenGolem)
				{
                    SelfRepairRate *= 12;

					FInt TotalCyclesToRepairIntAFInt = MaxHealth / (SelfRepairRate * Configuration.CyclesPerSecond);
					int TotalCyclesToRepairIntA = TotalCyclesToRepairIntAFInt.IntValue;
					if (TotalCyclesToRepairIntA > 180)
						SelfRepairRate = (FInt)MaxHealth / ((FInt)180 * Configuration.CyclesPerSecond);
				}
			}
			else
				SelfRepairRate = Mat.Zero;

			if (MoveSpeed == 0)
				EngineHealth = 200000000;
			if ((EngineHealth > 0) && (EngineHealth < 2000000))
			{
				// Five per 200 engine health, at least 3. Example: 10,000 engine health gives 250,
				// while 100 would give 2.5 and is raised to 3.
				SelfEngineRepairRate = (EngineHealth / (FInt)200 * 5);
				if (SelfEngineRepairRate < 3)
					SelfEngineRepairRate = (FInt) 3;
			}

			// Turrets get a FromParts(0,200) multiplier against launched missiles, replacing the
			// neutral one set at the top.
			if (IsTurret)
				SetAttackBonus(ShipType.Launched_Missile, FInt.FromParts(0,200));

			// The starting value for turrets and starships can be overridden by the switch below,
			// and everything is overridden again by the BuyCategories check further down.
			if (IsTurret || IsStarship)
				CanPauseProduction = true;

			switch (ShipType)
			{
				case ShipType.Heavy_Defense:
				case ShipType.Engineer:
				case ShipType.Force_Field:
				case ShipType.Golem:
				case ShipType.BrokenGolem:
					// Within these ship types, the listed utility and control node types cannot
					// pause production, while every other type can.
					switch (Type)
					{
						case ForegroundObjectType.HarvesterExoShield:
						case ForegroundObjectType.AttritionEmitter:
						case ForegroundObjectType.RadarJammer:
						case ForegroundObjectType.RadarJammerII:
						case ForegroundObjectType.PlanetaryShieldBooster:
						case ForegroundObjectType.PlanetaryShieldInhibitor:
						case ForegroundObjectType.BlackHoleMachine:
						case ForegroundObjectType.ControlNodeAllowTeamControlOfShips:
						case ForegroundObjectType.ControlNodeAutoBuildEngineerI:
						case ForegroundObjectType.ControlNodeAutoBuildEngineerII:
						case ForegroundObjectType.ControlNodeAutoBuildEngineerIII:
						case ForegroundObjectType.ControlNodeAutoFRDMilitary:
						case ForegroundObjectType.ControlNodeAutoFRDEngineers:
						case ForegroundObjectType.ControlNodeFRDLimitedTo80000:
						case ForegroundObjectType.ControlNodeAutoBuildRebuilders:
						case ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistAllies:
						case ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistQueues:
						case ForegroundObjectType.ControlNodeMakeFormationOffsetsSticky:
						case ForegroundObjectType.ControlNodeNoEvadeBehaviorOnFriendlyPlanets:
						case ForegroundObjectType.ControlNodeMRSRepairedShipsStayAtMRS:
						case ForegroundObjectType.ControlNodeEngineersPreferNonMilitary:
						case ForegroundObjectType.ControlNodeDisableAutoManufactoryManagement:
						case ForegroundObjectType.ControlNodeSniperFocusFire:
						case ForegroundObjectType.ControlNodeNonSniperFocusFire:
						case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerI:
						case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerII:
						case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerIII:
						case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildRebuilders:
						case ForegroundObjectType.ControlNodeNoRallyingToAlliedRallyPost:
						case ForegroundObjectType.ControlNodeReclaimedShipsRallyToRallyPost:
						case ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistLowPowerShips:
							CanPauseProduction = false;
							break;
						default:
							CanPauseProduction = true;
							break;
					}
					break;
				default:
					// Other ship types can pause if they are extended mobile military or one of
					// the three energy reactor types; all remaining types keep the earlier value.
					if (IsExtendedMobileMilitary)
						CanPauseProduction = true;
					else
                    {
                        switch (Type)
                        {
                            case ForegroundObjectType.EnergyReactor:
                            case ForegroundObjectType.EnergyReactorII:
                            case ForegroundObjectType.EnergyReactorIII:
                                CanPauseProduction = true;
                                break;
                        }
                    }
                    break;
			}

			if (IsStarship)
				IsImmuneToShotReflection= true;

			if (ShipType == ShipType.Golem)
			{
				IsImmuneToShotReflection= true;
			}

			// GetIsImmune is asked whether the type is immune to itself; if so, it is also immune
			// to shot reflection.
			if (GetIsImmune(this,this))
				IsImmuneToShotReflection= true;

			// Cloaked units that tachyon beams cannot reveal, units with 200,000,000 or more
			// health, invincible units, mines and remains are left out of the attack strength
			// export.
			if (IsImmuneToTachyonBeams && HasCloaking)
				IsOmittedFromAttackStrengthExport = true;
			if (MaxHealth >= 200000000 || IsInvincible)
				IsOmittedFromAttackStrengthExport = true;
			if (ShipType == ShipType.Mine || ShipType == ShipType.Remains)
				IsOmittedFromAttackStrengthExport = true;

			// Only derived when not set by hand. Example: a level 4 starship gets 5, a level 5
			// turret reaches 6 and is capped to 5, and level 0 stays 0.
			if (RelativeShipLevel < 0)
			{
				RelativeShipLevel = ShipLevel;
				if (RelativeShipLevel > 0)
				{
					if (IsStarship || IsTurret)
						RelativeShipLevel += 1;
					if (RelativeShipLevel > 5)
						RelativeShipLevel = 5;
				}
			}
			
			// Any non-starship with at least one buy category ends up unable to pause production,
			// whatever the steps above decided.
			if (BuyCategories.Length > 0 && IsStarship == false)
				CanPauseProduction = false;

			// Example: EnergyUse 25 gives 2, EnergyUse 5 gives 0 and is raised to 1, and EnergyUse
			// 0 stays 0.
			LowPowerEnergyUse = ((FInt) EnergyUse / (FInt)10).IntValue;
			if ((LowPowerEnergyUse < 1) && (EnergyUse >= 1))
				LowPowerEnergyUse = 1;

			// Defaults to MaxHealth after all of the health multipliers above.
			if (StartingHealth <= 0)
				StartingHealth = MaxHealth;
			
			// Starts at 1 and grows until the penalty times (cap + 1) / cap drops below one.
			// Ignoring fixed-point rounding, a penalty of 0.5 gives exactly one at cap 1 and 0.75
			// at cap 2, so the loop settles at 2.
			if (ClusterAttackPenalty > 0)
			{
					AIPerPlanetShipCap = 1;

					FInt DestLoss = (FInt)100000;
					FInt DestLossTarget = DestLoss;


					while (true)
					{
						int NB = AIPerPlanetShipCap + 1;

						FInt FACTOR = ClusterAttackPenalty / (NB - 1);
						FInt DestructLoss = DestLoss * FACTOR * NB;

						if (DestructLoss < DestLossTarget)
							break;

						AIPerPlanetShipCap++;
					}
			}

			switch (ShipType)
			{
				case ShipType.Command_Station:
				case ShipType.Command_Post:
				case ShipType.Command_Station_Core:
					IsGuardedUnit = true;
					break;
			}

			// Structures, mines, trains, missiles, golems and the other listed types are immune to
			// paralysis; so are starships and units with a tractor beam.
			switch (ShipType)
			{
				case ShipType.Constructor:
				case ShipType.Command_Station:
				case ShipType.Resource:
				case ShipType.Sensor:
				case ShipType.Heavy_Defense:
				case ShipType.Mine:
				case ShipType.Gate:
				case ShipType.Astro_Train:
				case ShipType.Command_Post:
				case ShipType.Data_Center:
				case ShipType.Doomsday:
				case ShipType.Launched_Missile:
				case ShipType.Force_Field:
				case ShipType.Transport:
				case ShipType.Golem:
				case ShipType.BrokenGolem:
				case ShipType.RallyPost:
					IsImmuneToParalysisAttacks = true;
					break;
				default:
					if (IsStarship)
						IsImmuneToParalysisAttacks= true;
					else if (TractorBeamRange > 0)
						IsImmuneToParalysisAttacks= true;
					break;
			}

			if (ShipType == ShipType.Mine || ShipType == ShipType.Remains)
			{
				IsImmuneToForceFields= true;
				CanBeProtected = false;
			}

			if (ShipType == ShipType.Astro_Train || ShipType == ShipType.Golem)
				IsImmuneToBlackHoleMachines = true;

			// Tested on the enum name text, so any type whose name contains "Zenith" gets the
			// green explosion, as do alien starships.
			if (Type.ToString().Contains("Zenith") ||
				ShipType == ShipType.Alien_Starship)
				SelfExplosionType = ForegroundObjectType.ExplosionLargeGreen;

			// Reads IsImmuneToReclamation before the next step sets it for units that drop
			// something on death. This bonus therefore depends only on the loaded value.
			if (IsImmuneToReclamation && AttackPower > 0)
			{
				SetAttackBonus(ShipType.Parasite, FInt.FromParts(0,200));
				SetAttackBonus(ShipType.Raid_Starship, FInt.FromParts(0,200));
			}

			if (DropsOnDeath != ForegroundObjectType.None)
				IsImmuneToReclamation = true;

			if (LoneUnitRadius >= 120 || ShipType == ShipType.Force_Field)
				IsImmuneToTranslocation = true;

			if ((NumberTractorBeams > 0))
				DoesTryTractorBeams = true;

			// Units that rebuild, clean up remains, repair or have an engineering range hide at
			// the nearest command post. The same abilities also count toward DoesTryOtherFind
			// below.
			if (RebuildsShips || CleansUpRemains || RepairsAllNearby || EngineeringRange > 0)
				AIHidesAtNearestCommandPost = true;

			if ((ShieldBoostRange > 0) ||
				(MunitionsBoostRange > 0) ||
				(CloakingBoostRange > 0) ||
				(TachyonBeamRange > 0) ||
				(MobileRepairTugBelowPercent > 0) ||
				RebuildsShips || CleansUpRemains || RepairsAllNearby || EngineeringRange > 0 ||
				ShipType == ShipType.Command_Station
				)
				DoesTryOtherFind = true;

			if (AttackPower <= 0)
			{
				IsDangerousShip = false;
			}
			else
			{
				switch (ShipType)
				{
					case ShipType.Mine:
					case ShipType.Astro_Train:
					case ShipType.Remains:
						IsDangerousShip = false;
						break;
				}
			}

			// The deceleration table must hold at least twice the move speed. Example: a table of
			// length 1000 allows a MoveSpeed of up to 500.
			if ((MoveSpeed + MoveSpeed) > DatabaseContent.DecelerationRangeTable1.Length)
				throw new Exception("DecelerationRangeTable too small for ship speed: " + MoveSpeed + "!");



			// Any one of these abilities, ship types or specific unit types keeps the unit out of
			// cold storage. Later steps never set it back to true.
			if
			(	AlwaysGetsProcessed ||
				EngineeringRange > 0 ||
				AIUsesNonCombatTactics ||
				IsRegenerator ||
				HasInterplanetaryEffect ||
				RebuildsShips ||
				RepairsAllNearby ||
				IsWarpGateReinforce || IsWarpGateWave ||
				SpeedBoostCount > 0 ||
				TachyonBeamRange > 0 ||
				InstaKillsCloakedShips
			)
				CanBePutInColdStorage = false;

			switch (ShipType)
			{
				case ShipType.Command_Station:
				case ShipType.Command_Post:
				case ShipType.Remains:
				case ShipType.Command_Station_Core:
				case ShipType.ShipModule:
					CanBePutInColdStorage = false;
					break;
			}

			switch (Type)
			{
				case ForegroundObjectType.SpecialForcesCommandPost:
				case ForegroundObjectType.AstroTrainStation:
				case ForegroundObjectType.PlanetaryCloaker:
				case ForegroundObjectType.AttritionEmitter:
				case ForegroundObjectType.AITroopAccelerator:
				case ForegroundObjectType.AlarmPost:
				case ForegroundObjectType.AlarmPostSpecialForces:
				case ForegroundObjectType.GravityDrillStation:
				case ForegroundObjectType.AICoProcessor:
				case ForegroundObjectType.AIBarracks:
					CanBePutInColdStorage = false;
					break;
			}

			switch (ShipType)
			{
				case ShipType.Golem:
					PatrolsAtRandomWhenNoTargets = true;
					break;
			}

			// Starships patrol at random unless they are roaming enclaves, preservation wardens or
			// run AI subroutine logic.
			if (IsStarship && !IsRoamingEnclave && !IsPreservationWarden && !UsesAISubroutineLogic)
			{
				PatrolsAtRandomWhenNoTargets = true;
			}

			if (IsExtendedMobileMilitary && !IsPlanetaryRoamer)
			{
				IsColdStorageOnlyWhenGuard = true;
			}
			// Nested condition: only units with 1,000,000,000 or more health, which skipped the
			// fivefold boost, and that have some auto-target level drop to DirectOnly.
			if (MaxHealth >= 1000000000)
			if (PlayerAutoTargetLevel != global::PlayerAutoTargetLevel.None)
				PlayerAutoTargetLevel= global::PlayerAutoTargetLevel.DirectOnly;
			
			// Ship modules are set to MoveSpeed 0 here. The summary icon, collision priority and
			// engine health above were already derived from the loaded speed.
			if (ShipType == ShipType.ShipModule)
			{
				IsOmittedFromAttackStrengthExport= true;
				IsOmittedFromPlanetarySummaryGuide= true;
				IsImmuneToReclamation= true;
				ImmuneToBeingInstaKilled = true;
				IsImmuneToTractorBeams = true;
				// Modules are immune to area damage unless they create a force field.
				IsImmuneToAreaOfEffectDamage = !CreatesForceField ? true : false;
				MoveSpeed = 0;
				UsesShipCap= false;
				CanBeRepaired= true;
			}
			
			if (ShipAttachmentPoints != null && ShipAttachmentPoints.Length > 0)
				CanReceiveConstructionAssistanceUnderFire = false;
			
			if (ShipType == ShipType.Constructor)
				CannotBePlacedInIconGroup = true;
				
			if (CreatesForceField)
				IsImmuneToTractorBeams = true;

			if (AIHuntsHumanHomeCommandStations || UsesAISubroutineLogic)
				AIUniqueBehavior = true;

			if (ShipType == ShipType.Command_Station)
				RetryProtectionsImmediatelyAfterLosingForcefieldProtections = true;

			// Runs after ranges, health and the shot and immunity flags have reached their final
			// values.
			InitializeBasicFirePower();

			// Eligibility can only be taken away here: it stays true only if Type is listed as a
			// subtype of at least one category in buyCategoriesEligibleForConstructionTemplates.
			if (IsEligibleForConstructionTemplates)
			{
				bool NewEligible = false;
					foreach (BuyCategory Category in buyCategoriesEligibleForConstructionTemplates)
					{
						if (DatabaseContent.BuyCategories[Category].SubTypes.Contains(Type))
						{
							NewEligible = true;
							break;
						}
					}
				if (!NewEligible)
				{
					IsEligibleForConstructionTemplates = false;
				}
			}

			if (ShipType == ShipType.ShipModule)
				OverridesAbsoluteAIPerPlanetShipCap = true;

			if (ShipType == ShipType.ShipModule || Type == ForegroundObjectType.MiningGolem)
				ShouldNeverBeConsideredForCollisionChecks = true;

			// Both values must be nonzero. Example: 500 points per ship and 4 stored ships give a
			// maximum of 2000 stored build points.
			if (AbstractedAutoFactoryBuildPointsPerShip != 0 && AbstractedAutoFactoryMaxShipsQuasiStored != 0)
			{
				AbstractedAutoFactoryMaxBuildPointsStored = AbstractedAutoFactoryBuildPointsPerShip * AbstractedAutoFactoryMaxShipsQuasiStored;
			}

			if (IsPreservationWarden || IsRoamingEnclave || ShipType == ShipType.ShipModule || ShipType == ShipType.NeinzulHabitat)
			{
				AIWillNeverScrap = true;
			}
			
			// Only units with a radius of at least 60 that are not unofficial mobile military may
			// emit smoke.
			MayEmitSmoke = (LoneUnitRadius >= 60) && !IsUnofficialMobileMilitary;
			
			// The four flags below each collect several of the values set above into one boolean,
			// so they must be computed last.
			HasExoticMoveCase = InvisibilityCloakTimer > 0 || ShotIsBeamWeapon || ShotIsRailgun || RegenRate != 0 || (SelfAttritionIfNotNearThisType != ForegroundObjectType.None) || (ShotIsBlades)|| ExplosionsEqualsDeath;
			
			HasExoticRunNextCycleCase = AICoordinatorPoints > 0 || IsScout || BaseKnowledgeProduction > 0 || ShipAttachmentPoints != null || TransportCapacity > 0 || AutoCreatesOutsidePossibilities != null || AutoCreatesShipsOfThisTechLevelForHybridHives != 0 || UsesAISubroutineLogic || AbstractedAutoFactoryBuildPointsPerShip > 0 || IsRoamingEnclave || IsPreservationWarden;
			
			HasExoticCheckForTargetListUpdateCase = ( ExplosionRange > 0 && !AutoTargetsClosest ) || (ExplosionsEqualsDeath && !AutoTargetsClosest) || (HasCloaking || ShotIsBlades) || MustBeManuallyTargeted;
			
			HasAnUncommonAutotargetingComparisonCase = ShotIsBlades || InstaKillsCloakedShips || InstaKillsLowerShips|| AttackParalysisTime > 0 || AlwaysPrefersStarships;
		}
    }
}
