/*
 * Builds the fixed description of one unit type for one player. The constructor records the type,
 * the player and the AI-loop flag, and fills the per-hull attack bonuses. It then lets
 * InitializeType populate the raw fields and derives dozens of flags and numbers from them in one
 * long, fixed sequence. Later steps read flags that earlier ones set (IsStarship and IsTurret feed
 * CanGuard, collision priority, scores, pause rules and hull type), so reordering steps changes
 * the results. Missing required data throws an exception and softer inconsistencies are only
 * logged through Unity's Debug.Log, and construction ends by applying the current unit scale and
 * recomputing the effective ship cap.
 */
using System;

using UnityEngine;
using System.Collections.Generic;

public partial class ForegroundUnitType {
    /// <summary>
    /// Filled from ShipTypeData's entry for this ShipType once the constructor gets past the
    /// IsInitialized check; it stays empty for types that return early.
    /// </summary>
    public string ShipTypeName = string.Empty;

    /// <summary>
    /// Read throughout the constructor as the test for whether the type attacks at all: zero or
    /// less clears IsDangerousShip, can clear CanGuard, skips the range padding and selects a
    /// non-military summary icon.
    /// </summary>
    public int AttackPower = 100;

    /// <summary>
    /// Not derived in this constructor; it keeps whatever value it is given.
    /// </summary>
    public int AttackPower2x = 200;

    /// <summary>
    /// Raw range as loaded. The constructor adds 3000 to it for most direct-fire attackers, so code
    /// that runs after construction sees the padded value, and values above 10000000 mark sniper
    /// shots.
    /// </summary>
    public int AttackRange = 100;

    /// <summary>
    /// Replaced during construction with a quarter of the padded AttackRange, e.g. 8000 gives 2000,
    /// so the initial value only survives for types that return early.
    /// </summary>
    public int AttackRangeQuarter = 100;

    /// <summary>
    /// Kept apart from AttackRecharge; this constructor does not convert one into the other.
    /// </summary>
    public int AttackRechargeSeconds = 2;
    /// <summary>
    /// The number of cycles it takes to charge up and fire (or reload).
    /// </summary>
    public int AttackRecharge = 40;

    /// <summary>
    /// Must be zero or more by the validation step, because the -1 default makes the constructor
    /// throw. Level 5 grants nuclear and EMP immunity, and positive levels drive the build and kill
    /// scores.
    /// </summary>
    public int ShipLevel = -1;

    public int ShipLevelForShipCapCalculations = -1;

    /// <summary>
    /// -1 means derive it: the constructor copies ShipLevel, adds one for starships and turrets
    /// when the level is positive, and caps the result at 5.
    /// </summary>
    public int RelativeShipLevel = -1;

    public int ModuleTechLevel = -1;

    public string InvisiblePlanetarySummaryGroup = string.Empty;

    /// <summary>
    /// Filled from the "_But" localization key only when LoadButtonText is set and the type's
    /// expansion is not missing.
    /// </summary>
    public string ButtonText = string.Empty;

    public bool NicheImageIsUnique = true;

    public FInt AttritionRatePerWormholeHopToPlanetOutOfSupply = Mat.Zero;

    public bool CanScrap = true;

    /// <summary>
    /// Cleared for Remains.
    /// </summary>
    public bool CanGive = true;

    /// <summary>
    /// Cleared for types with CanUseNeinzulRegenerator set.
    /// </summary>
    public bool AIWaitsForOtherShips = true;

    public bool AIUsesGroupMove = true;

    /// <summary>
    /// The constructor can only turn this off: it stays true only if Type appears in the sub-type
    /// list of one of the template-eligible buy categories.
    /// </summary>
    public bool IsEligibleForConstructionTemplates = true;

    public bool IsEligibleForHomogenousWave = true;

    /// <summary>
    /// Values above 999999 only produce a log warning; nothing clamps them.
    /// </summary>
    public int EnergyUse = 100;

    public int LowPowerEnergyUse = 100;

    public string MetalCostString = string.Empty;

    public string MetalCostPerSecondString = string.Empty;

    public string CrystalCostString = string.Empty;

    public string CrystalCostPerSecondString = string.Empty;

    public FInt BuildMetalPerSecond = Mat.Zero;

    public FInt BuildCrystalPerSecond = Mat.Zero;

    public FInt BuildMetalLostPerHitPoint = Mat.Zero;

    public FInt BuildCrystalLostPerHitPoint = Mat.Zero;

    public FInt RepairMetalPerSecond = Mat.Zero;

    public FInt RepairCrystalPerSecond = Mat.Zero;

    public FInt RepairHealthPerSecond = Mat.Zero;

    public FInt BuildSeconds = Mat.Zero;

    /// <summary>
    /// -1 means unset. Direct-placement types are expected to have a positive value and other types
    /// not; mismatches are only logged, and values above 4 are halved with integer division at the
    /// end of construction.
    /// </summary>
    public int SelfBuildTime = -1;

    public FInt SelfEngineRepairPerSecond = (FInt)20;

    public FInt EmissionDelayBetweenSecondaryShots = Mat.Zero;

    public FInt MunitionsBoostAmount = Mat.Zero;

    /// <summary>
    /// Turrets and starships have this capped during construction, but only downward, so a
    /// configured value below the cap is kept.
    /// </summary>
    public FInt MaximumPersonalMunitionsBoost = (FInt)4;

    public int NumberShipsInExport = 10;

    /// <summary>
    /// Ten entries are used by default; alien starships and the listed Zenith types replace the
    /// whole array with a single green explosion.
    /// </summary>
    public ForegroundObjectType[] SelfExplosionTypes = new ForegroundObjectType[] {
        ForegroundObjectType.ExplosionLarge,
        ForegroundObjectType.ExplosionLarge,
        ForegroundObjectType.ExplosionLarge,
        ForegroundObjectType.ExplosionLargeGrenade,
        ForegroundObjectType.ExplosionLarge2,
        ForegroundObjectType.ExplosionLarge2,
        ForegroundObjectType.ExplosionLarge2,
        ForegroundObjectType.ExplosionLarge,
        ForegroundObjectType.ExplosionLarge,
        ForegroundObjectType.ExplosionLarge
    };

    public FInt RepairBoostRate = Mat.Zero;

    public FInt BuildAssistBoostRate = Mat.Zero;

    /// <summary>
    /// Cleared for golems and broken golems.
    /// </summary>
    public bool AIAutomaticallyAssistsConstruction = true;

    public bool CanBeIssuedPlayerCommands = true;

    /// <summary>
    /// Cleared for mines and remains, which also become immune to force fields.
    /// </summary>
    public bool CanBeProtected = true;

    public bool ExplosionsEqualsDeathHurtsFriendly = true;

    /// <summary>
    /// Cleared for every starship and for types that neither attack nor have any exo-shield
    /// entries.
    /// </summary>
    public bool CanGuard = true;

    public bool CanBeRepaired = true;

    public bool CanGoThroughWormholes = true;

    public bool MinorFactionCanGoThroughWormholes = true;

    public bool IsHalfHeightFarZoom = true;

    public bool IsInGeneralShipCount = true;

    public bool CanSetObjectToKill = true;

    public bool ConcentratesSecondaryShots = true;

    public FInt EngineDamagePercentFloor = Mat.Zero;

    /// <summary>
    /// Forced to 200000000 for types whose MoveSpeed is exactly zero.
    /// </summary>
    public int EngineHealth = 100;

    public FInt ReplicationHealthMultiplier = Mat.One;

    public FInt ReplicationHealthPercentMinimum = Mat.Zero;

    public FInt ReplicationCostScalingFactor = Mat.Zero;

    public int BeamWeaponWidthInBeams = 1;

    /// <summary>
    /// Only ever cleared by the constructor: for special units, for certain ship types and for a
    /// fixed list of AI structures.
    /// </summary>
    public bool CanBePutInColdStorage = true;

    /// <summary>
    /// Cleared when AttackPower is zero or less, and also for mines, astro trains and remains even
    /// when they attack.
    /// </summary>
    public bool IsDangerousShip = true;

    /// <summary>
    /// Replaced during construction: 1000 for types that are immune to insta-kill or invincible,
    /// otherwise ShipLevel.
    /// </summary>
    public int InstaKillShipLevel = 10000;

    public int AIPerPlanetShipCap = -1; //-1 = default/unassigned

    public int AbsoluteShipCap = 1500;

    /// <summary>
    /// When not one, it scales the level-based build and kill scores after the ship-type
    /// multipliers; a nonzero score that comes out as zero becomes 1.
    /// </summary>
    public FInt ShipCapMultiplier = Mat.One;

    /// <summary>
    /// Cleared for ship modules.
    /// </summary>
    public bool UsesShipCap = true;

    public FInt GlobalAttackBonusAgainstThis = Mat.Zero;

    public string ShortName = string.Empty;

    /// <summary>
    /// Filled from the "_Wave" key only for official mobile military, insta-killers of any kind and
    /// mines.
    /// </summary>
    public string WaveName = string.Empty;

    /// <summary>
    /// Defaults to the enum name of Type when it is still empty after localization.
    /// </summary>
    public string BuyText = string.Empty;

    public FInt RotationSpeed = Mat.Zero;

    /// <summary>
    /// Drives the shot category flags; shot types not listed in the constructor's switch set none
    /// of them.
    /// </summary>
    public ForegroundObjectType ShotType = ForegroundObjectType.ShotBasic;

    public ForegroundObjectType ShieldType = ForegroundObjectType.Shield;

    public bool HasBuildQueue = true;

    /// <summary>
    /// Cleared for blade and beam weapon shots.
    /// </summary>
    public bool ShotCanBeCountered = true;

    public bool AIAutoRebuildModules = true;

    public bool CanReceiveConstructionAssistanceUnderFire = true;

    /// <summary>
    /// An empty dictionary counts the same as null in the CanGuard rule: the type is treated as
    /// having no exo-shields.
    /// </summary>
    public Dictionary<ForegroundObjectType, bool> ExoShieldTypes = new Dictionary<ForegroundObjectType, bool>();

    public FInt BasicFirePower = (FInt)(-1);

    public FInt TripleBasicFirePower = (FInt)(-1);

	private string abilities = "N";

	private string immunities = "N";

	private string resourceGeneration = "N";

    /// <summary>
    /// Every entry starts false; the array length is fixed by this initializer.
    /// </summary>
    public bool[] UnhittableTypes = new bool[922];

    private UnitCapScaleType unitCapScaleUsedForCurrentState = UnitCapScaleData.Default;

	private string costLineAsString = "N";

    /// <summary>
    /// Checked right after the armor step; if it is false, the constructor returns before
    /// validation and before any derived value is set.
    /// </summary>
    public bool IsInitialized = true;

    private string attackHullBonusesString = "N";

    #region Subexpressions

    /// <summary>
    /// Hull bonuses get defaults before InitializeType runs, and every later step reads the fields
    /// in the state InitializeType leaves them, so the order of the steps below is part of the
    /// result.
    /// </summary>
    public ForegroundUnitType(ForegroundObjectType Type, int PlayerNumber, bool IsForAILoop) {
        this.Type = Type;
        this.PlayerNumber = PlayerNumber;
        this.IsForAILoop = IsForAILoop;
        // One bonus slot per HullType value up to HullType.Length, each starting at Mat.One.
        AttackAgainstHullTypeBonuses = new FInt[(int)HullType.Length];
        for (int i = 0; i < AttackAgainstHullTypeBonuses.Length; i++) {
            AttackAgainstHullTypeBonuses[i] = Mat.One;
        }
        InitializeType();
        // Only moving types get the extra 10, so immobile types keep a MoveSpeed of exactly 0 and
        // the later MoveSpeed == 0 checks still pick them out. E.g. 400 becomes 410, which the
        // deceleration-table check and the blade targeting radius then use.
        if (MoveSpeed > 0) {
            MoveSpeed += 10;
        }
        if (ArmorRating > 0) {
            // Square root taken in fixed point and truncated to an int, e.g. ArmorRating 100 gives
            // 10 and 400 gives 20; it is only computed for positive ratings.
            SquareRootOfArmorRating = Mat.Sqrt((FInt)ArmorRating).IntValue;
            if (ArmorRating >= 1 && SquareRootOfArmorRating < 1) //< 1 should never happen
            {
                SquareRootOfArmorRating = 1;
            }
        }
        if (!IsInitialized) {
            return;
        }
        // Looked up before the ShipType None check below, so the dictionary needs an entry for any
        // ShipType that reaches this point.
        ShipTypeName = ShipTypeData.Dictionary[(ShipType)ShipType].Name;
        // Classifies starships, turrets and major weapons. Many later steps read IsStarship and
        // IsTurret (guarding, boost caps, collision priority, scores, pausing, hull type), so this
        // switch has to stay ahead of them.
        switch ((ShipType)ShipType) {
            case global::ShipType.Raid_Starship:
            case global::ShipType.Fleet_Starship:
            case global::ShipType.Alien_Starship:
            case global::ShipType.Dreadnought:
            case global::ShipType.Bomber_Starship:
            case global::ShipType.Starship_All:
			case global::ShipType.Cloaker_Starship:
			case global::ShipType.Leech_Starship:
            case global::ShipType.SubroutineAvatar:
            case global::ShipType.Scout_Starship:
            case global::ShipType.ExperimentalStarship:
            case global::ShipType.EnclaveStarship:
                IsStarship = true;
                break;
            case global::ShipType.Tractor_Beam:
            case global::ShipType.Turret_All:
            case global::ShipType.Basic_Turret:
            case global::ShipType.MLRS_Turret:
            case global::ShipType.Missile_Turret:
            case global::ShipType.Laser_Turret:
            case global::ShipType.Lightning_Turret:
            case global::ShipType.Counter_Turret:
            case global::ShipType.Grav_Turret:
            case global::ShipType.HeavyBeamTurret:
            case global::ShipType.Flak_Turret:
            case global::ShipType.Sniper_Turret:
                IsTurret = true;
                break;
            case global::ShipType.Golem:
            case global::ShipType.BrokenGolem:
            case global::ShipType.Heavy_Defense:
                IsMajorWeapon = true;
                break;
        }
        if (CanUseNeinzulRegenerator) {
            AIWaitsForOtherShips = false;
        }
        // Relies on IsStarship from the switch above: any starship, or any type that neither
        // attacks nor has exo-shield entries, cannot guard.
        if ((AttackPower <= 0 && (ExoShieldTypes == null || ExoShieldTypes.Count == 0)) || IsStarship) {
            CanGuard = false;
        }
        // Null arrays become empty ones, so later Length checks, such as the BuyCategories test
        // for pausing production, need no null guard.
        if (AvailableTechTypes == null) {
            AvailableTechTypes = new TechType[0];
        }
        if (BuyCategories == null) {
            BuyCategories = new BuyCategory[0];
        }
        // Required-data checks: a ShipLevel still at the -1 default or a ShipType of None aborts
        // construction with an exception naming the Type.
        if (ShipLevel < 0) {
            throw new Exception("ShipLevel not set for " + Type);
        }
        if (ShipType == global::ShipType.None) {
            throw new Exception("ShipType not set for " + Type);
        }
        // Simulation, description and name types fall back to the type itself, so the localization
        // keys below use Type's own name unless another type was configured.
        if (SimulationType == ForegroundObjectType.None) {
            SimulationType = Type;
        }
        if (LoadedDescriptionType == ForegroundObjectType.None) {
            LoadedDescriptionType = Type;
        }
        if (LoadedNameType == ForegroundObjectType.None) {
            LoadedNameType = Type;
        }
        // Marauders, resistance fighters and experimentals count as extended mobile military and
        // omit mark numerals; golems only omit numerals.
        switch ((ShipType)ShipType) {
            case global::ShipType.Marauder:
            case global::ShipType.ResistanceFighter:
            case global::ShipType.Experimental:
                IsExtendedMobileMilitary = true;
                OmitMarkNumerals = true;
                break;
            case global::ShipType.Golem:
                OmitMarkNumerals = true;
                break;
        }
        // Being listed in DatabaseContent.MobileMilitaryShipTypes makes the type official and
        // therefore extended as well; the unofficial flag also covers anything that both attacks
        // and moves.
        IsOfficialMobileMilitary = DatabaseContent.MobileMilitaryShipTypes.ContainsKey((ShipType)ShipType);
        if (IsOfficialMobileMilitary) {
            IsExtendedMobileMilitary = true;
        }
        IsUnofficialMobileMilitary = IsExtendedMobileMilitary || (AttackPower > 0 && MoveSpeed > 0);
        if (IsExtendedMobileMilitary) {
            CollidesWithDestination = true;
        }
        // Health multiplier for listed mobile military other than scouts, e.g. 1000 becomes 7000.
        // It runs before the blade-immunity threshold, so a base of 150000 becomes 1050000 and
        // crosses it.
        if (IsOfficialMobileMilitary && ShipType != global::ShipType.Scout) {
            MaxHealth *= 7;
        }
        // Expansion 0 counts as available without a lookup, and other expansions come from
        // Game.ExpansionStatuses. Only a Missing status skips all the localized text and leaves
        // the names empty.
        ExpansionsStatus expStatus = ExpansionsStatus.Available;
        if (AssociatedExpansion != 0) {
            expStatus = Game.ExpansionStatuses[AssociatedExpansion];
        }
        if (expStatus != ExpansionsStatus.Missing) {
            // Each key is the enum name plus a suffix: a type named X reads X_Full, X_Short and
            // X_Desc from the ship language table.
            TypeName = Language.CurrentShips.GetValue(LoadedNameType + "_Full");
            ShortName = Language.CurrentShips.GetValue(LoadedNameType + "_Short");
            StoreDescription = Language.CurrentShips.GetValue(LoadedDescriptionType + "_Desc");
            if (IsOfficialMobileMilitary ||
                InstaKillsCloakedShips ||
                InstaKillsLowerShips ||
                ShipType == global::ShipType.Mine ||
                InstaKillsWarheads) {
                WaveName = Language.CurrentShips.GetValue(LoadedDescriptionType + "_Wave");
            }
            // The addendum's full text is put in front of TypeName, its short text is appended to
            // ShortName and its full text is appended to StoreDescription.
            if (NameAddendumTextType != ForegroundObjectType.None) {
                TypeName = Language.CurrentShips.GetValue(NameAddendumTextType + "_Full") + TypeName;
                ShortName += Language.CurrentShips.GetValue(NameAddendumTextType + "_Short");
                StoreDescription += Language.CurrentShips.GetValue(NameAddendumTextType + "_Full");
            }
            if (LoadButtonText) {
                ButtonText = Language.CurrentShips.GetValue(LoadedNameType + "_But");
            }
            // A null key skips the lookup; the alert text comes from the general language table
            // rather than the ship table.
            if (AlertLocaKeyForWhenOnHumanPlanet != null) {
                AlertLocaValueForWhenOnHumanPlanet = Language.Current.GetValue(AlertLocaKeyForWhenOnHumanPlanet);
            }
        }
        if (BuyText == string.Empty) {
            BuyText = Type.ToString();
        }
        // The capturable note is added only when the owning player is AI. PlayerNumber is checked
        // for being non-negative before it is used to index players, so negative player numbers
        // never reach the index.
        if (IsCapturedOnPlanetOwnershipChange &&
            PlayerAutoTargetLevel == global::PlayerAutoTargetLevel.None &&
            PlayerNumber >= 0 &&
            Game.Instance.players[PlayerNumber].Type == PlayerType.AI) {
            StoreDescription += Language.CurrentShips.GetValue("CapturableShip");
        }
        // The first matching rule wins: attacking movers are mobile military; immobile attackers,
        // mines, turrets, heavy defenses and force fields are fixed military; unarmed movers are
        // mobile non-military; and everything else is fixed non-military. E.g. a mine with
        // AttackPower 0 and MoveSpeed 0 is fixed military.
        if (AttackPower > 0 && MoveSpeed > 0) {
            SummaryIconType = global::SummaryIconType.MobileMilitary;
        }
        else if ((AttackPower > 0 || ShipType == global::ShipType.Mine || IsTurret ||
             ShipType == global::ShipType.Heavy_Defense || ShipType == global::ShipType.Force_Field) && MoveSpeed <= 0) {
            SummaryIconType = global::SummaryIconType.FixedMilitary;
        }
        else if (AttackPower <= 0 && MoveSpeed > 0) {
            SummaryIconType = global::SummaryIconType.MobileNonMilitary;
        }
        else {
            SummaryIconType = global::SummaryIconType.FixedNonMilitary;
        }
        // Uses MaxHealth after the mobile-military multiplier above.
        if (MaxHealth >= 1000000) {
            IsImmuneToBlades = true;
        }
        switch ((ShipType)ShipType) {
            case global::ShipType.Heavy_Defense:
                ImmuneToMunitionsBoosting = true;
                ImmuneToShieldBoosting = true;
                break;
            case global::ShipType.Launched_Missile:
                ImmuneToMunitionsBoosting = true;
                break;
        }
        // The caps only ever lower the boost. Turrets also become immune to shield boosting,
        // electric shots and blades, and starships become immune to shield boosting.
        if (IsTurret) {
            if (MaximumPersonalMunitionsBoost > FInt.FromParts(0, 400)) {
                MaximumPersonalMunitionsBoost = FInt.FromParts(0, 400);
            }
            ImmuneToShieldBoosting = true;
            ImmuneToElectricShots = true;
            IsImmuneToBlades = true;
        }
        if (IsStarship) {
            if (MaximumPersonalMunitionsBoost > FInt.FromParts(0, 200)) {
                MaximumPersonalMunitionsBoost = FInt.FromParts(0, 200);
            }
            ImmuneToShieldBoosting = true;
        }
        // Only filled when still None: enemies see a cloaked type as ShipType.Cloaked unless it is
        // immune to tachyon beams, while its own team always sees the real ShipType.
        if (IntelShipTypeEnemyTeam == global::ShipType.None) {
            if (HasCloaking && !IsImmuneToTachyonBeams) {
                IntelShipTypeEnemyTeam = global::ShipType.Cloaked;
            }
            else {
                IntelShipTypeEnemyTeam = ShipType;
            }
        }
        if (IntelShipTypeMyTeam == global::ShipType.None) {
            IntelShipTypeMyTeam = ShipType;
        }
        // Sets at most one shot category flag, and blade and beam weapon shots also become
        // uncounterable. Shot types not listed leave every category flag as it was.
        switch (ShotType) {
            case ForegroundObjectType.ShotBlades: {
                ShotIsBlades = true;
                ShotCanBeCountered = false;
                break;
            }
            case ForegroundObjectType.ShotImpulseReactive: {
                ShotIsImpulseReactive = true;
                break;
            }
            case ForegroundObjectType.ShotBeamWeapon: {
                ShotIsBeamWeapon = true;
                ShotCanBeCountered = false;
                break;
            }
            case ForegroundObjectType.ShotRailgun: {
                ShotIsRailgun = true;
                break;
            }
            case ForegroundObjectType.ShotMissile:
            case ForegroundObjectType.ShotArmorPiercingMissleFast:
            case ForegroundObjectType.ShotMLRSMissile:
            case ForegroundObjectType.ShotArmorPiercingMissle: {
                ShotIsMissile = true;
                break;
            }
            case ForegroundObjectType.ShotNegativeEnergy: {
                ShotIsDarkMatter = true;
                break;
            }
            case ForegroundObjectType.ShotBasicLazer:
            case ForegroundObjectType.ShotDoubleLazer:
            case ForegroundObjectType.ShotFastLazer: {
                ShotIsLazer = true;
                break;
            }
            case ForegroundObjectType.ShotElectric:
            case ForegroundObjectType.ShotLightning:
            case ForegroundObjectType.ShotTranslocationLightning: {
                ShotIsElectric = true;
                break;
            }
            case ForegroundObjectType.ShotDouble:
            case ForegroundObjectType.ShotTiny:
            case ForegroundObjectType.ShotTinyRapid:
            case ForegroundObjectType.ShotStar:
            case ForegroundObjectType.ShotShotgun:
            case ForegroundObjectType.ShotBasic: {
                ShotIsShell = true;
                break;
            }
            case ForegroundObjectType.ShotGrenade:
            case ForegroundObjectType.ShotGrenadeII:
            case ForegroundObjectType.ShotGrenadeIII:
            case ForegroundObjectType.ShotGrenadeIV:
            case ForegroundObjectType.ShotGrenadeV:
            case ForegroundObjectType.ExplosionGrenade:
            case ForegroundObjectType.ExplosionLightningBall:
            case ForegroundObjectType.ExplosionTazerLightningBall:
            case ForegroundObjectType.ShotFlakGrenadeII:
            case ForegroundObjectType.ShotFlakGrenadeIII:
            case ForegroundObjectType.ShotFlakGrenadeIV:
            case ForegroundObjectType.ShotFlakGrenadeV:
            case ForegroundObjectType.ShotFlakGrenade: {
                ShotIsAreaOfEffect = true;
                break;
            }
        }
        // Level 5 types, every starship and golems become immune to nuclear explosions and EMPs.
        // The AbsorbsEMPs check runs afterwards and clears EMP immunity, so absorbing wins.
        switch (ShipLevel) {
            case 5: {
                IsImmuneToNuclearExplosions = true;
                ImmuneToEMPs = true;
                break;
            }
        }
        if (IsStarship ||
            ShipType == global::ShipType.Golem ||
            ShipType == global::ShipType.BrokenGolem) {
            IsImmuneToNuclearExplosions = true;
            ImmuneToEMPs = true;
        }
        if (AbsorbsEMPs) {
            ImmuneToEMPs = false;
        }
        // The sniper and very-long-range flags are decided on the raw range, before the 3000
        // padding below: 18000 is not very long range yet ends up as 21000. Ion and mass driver
        // snipers are not blockable.
        if (AttackRange > 10000000) {
            ShotIsSniper = true;
            if (ShotType != ForegroundObjectType.ShotIon && ShotType != ForegroundObjectType.ShotMassDriver) {
                ShotIsSniperBlockable = true;
            }
        }
        if (AttackRange >= 20000) {
            ShotIsVeryLongRange = true;
        }
        // Padding applies only to attacking types without blades or an explosion range that are
        // below the sniper threshold, e.g. 5000 becomes 8000.
        if (!ShotIsBlades &&
            (AttackPower > 0 && ExplosionRange <= 0) && AttackRange < 10000000) {
            AttackRange += 3000;
        }
        // Types that auto-target the closest unit use their seek range; others use the padded
        // range plus 2000, e.g. 8000 gives 10000. Either way the floor is 1500, so a seek range of
        // 0 still yields 1500.
        if (AutoTargetsClosest) {
            AttackRangeOuter = TargetSeekRange;
        }
        else {
            AttackRangeOuter = AttackRange + 2000;
        }
        if (AttackRangeOuter < 1500)
        {
            AttackRangeOuter = 1500;
        }
        // The guard range extends the outer range by 14000, e.g. 10000 gives 24000. The
        // outer-and-radius value adds the unit radius, and its tenfold copy is only multiplied
        // while at or below 1000000, e.g. 10050 gives 100500.
        AttackRangeGuardOuter = (AttackRangeOuter + 11000) + 3000;
        AttackRangeOuterAndRadius = AttackRangeOuter + LoneUnitRadius;
        if (AttackRangeOuterAndRadius > 1000000) {
            AttackRangeOuterAndRadius10X = AttackRangeOuterAndRadius;
        }
        else {
            AttackRangeOuterAndRadius10X = AttackRangeOuterAndRadius * 10;
        }
        // A quarter of the padded range, e.g. 8000 gives 2000; the non-blade aggregate radius
        // below shifts right by two and gives the same 2000 for positive ranges.
        AttackRangeQuarter = ((FInt)AttackRange / 4).IntValue;
        // Blade users instead scale the aggregate radius with the bumped MoveSpeed (410 gives
        // 82000) and roll copied lists. Types with no range get zero, and only snipers include
        // everything on the planet.
        if (ShotIsBlades) {
            AggregateTargettingInclusionRadius = 200 * MoveSpeed;
            AggregateTargettingRollsCopiedLists = true;
        }
        else if (AttackRange > 0) {
            AggregateTargettingInclusionRadius = AttackRange >> 2;
        }
        else {
            AggregateTargettingInclusionRadius = 0;
        }
        AggregateTargettingIncludesAllOnPlanet = AttackRange > 10000000;
        // Cached radius values: radius times pi (100 gives 314), radius times 100, and radius
        // doubled.
        LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = ((FInt)LoneUnitRadius * Mat.PI).ToInt();
        LoneUnitRadiusTimes100 = LoneUnitRadius * 100;
        LoneUnitRadius2X = LoneUnitRadius + LoneUnitRadius;
        // Only fills a radius that is still zero, and the first matching ability in this order
        // wins: a type that fires counter missiles gets 6000 even if it also has a tractor beam.
        // Tachyon ranges of 100000 or more are skipped, and starships with none of these abilities
        // get 300.
        if (CounterShooterRadius == 0) {
            if (FiresCounterMissiles) {
                CounterShooterRadius = 6000;
            }
            else if (FiresCounterDarkMatterFlares) {
                CounterShooterRadius = 8000;
            }
            else if (FiresCounterSniperFlares) {
                CounterShooterRadius = 4000;
            }
            else if (ReducesLazers) {
                CounterShooterRadius = 1000;
            }
            else if (AttractsAllIncomingShots) {
                CounterShooterRadius = 9000;
            }
            else if (AttractsAllIncomingMissiles) {
                CounterShooterRadius = 9000;
            }
            else if (TachyonBeamRange > 0 && TachyonBeamRange < 100000) {
                CounterShooterRadius = TachyonBeamRange;
            }
            else if (TractorBeamRange > 0) {
                CounterShooterRadius = TractorBeamRange;
            }
            else if (MaxForceFieldRadius > 0) {
                CounterShooterRadius = MaxForceFieldRadius;
            }
            else if (GravitationalBeamRange > 0) {
                CounterShooterRadius = GravitationalBeamRange;
            }
            else if (CloakingBoostRange > 0) {
                CounterShooterRadius = CloakingBoostRange;
            }
            if (IsStarship &&
                CounterShooterRadius == 0) {
                CounterShooterRadius = 300;
            }
        }
        // Golems and broken golems do not automatically assist construction.
        switch ((ShipType)ShipType) {
            case global::ShipType.Golem:
            case global::ShipType.BrokenGolem: {
                AIAutomaticallyAssistsConstruction = false;
                break;
            }
        }
        if (MunitionsBoostRange > 0) {
            // A munitions boost range of 100000 or more forces the area to 1. Other ranges are divided
            // by 100 before squaring so the fixed-point product stays small; a range of 1000 gives
            // 10*10*pi, or 314.
            if (MunitionsBoostRange >= 100000) {
                MunitionsBoostCircularArea = 1;
            }
            else {
                FInt temp;
                temp = (FInt)MunitionsBoostRange / 100;
                MunitionsBoostCircularArea = (temp * temp * Mat.PI).IntValue;
            }
        }
        // Same formula as the munitions area but without the 100000 cutoff, e.g. 500 gives 5*5*pi,
        // about 78.
        if (ShieldBoostRange > 0) {
            FInt temp;
            temp = (FInt)ShieldBoostRange / 100;
            ShieldBoostCircularArea = (temp * temp * Mat.PI).IntValue;
        }
        // Cloaked types can be insta-killed for their cloaking unless they are immune to
        // insta-kill or invincible.
        CanBeCloakingInstaKilled = HasCloaking &&
            !ImmuneToBeingInstaKilled &&
            !IsInvincible;

        InstaKillShipLevel = (ImmuneToBeingInstaKilled || IsInvincible) ? 1000 : ShipLevel;

        // Starships start at 500 and the switch can override it: cloaker starships get 600 and
        // enclave starships 9000, while other starships reach the default branch, which raises
        // only immobile types to 10000. Heavy defenses, transports and golems get 10000 when
        // immobile and 800 when moving.
        if (IsStarship) {
            CollisionPriority = 500;
        }
        switch ((ShipType)ShipType) {
            case global::ShipType.Command_Station:
            case global::ShipType.Command_Station_Core:
            case global::ShipType.Force_Field:
                CollisionPriority = 10000;
                break;
            case global::ShipType.RallyPost:
                CollisionPriority = 900;
                break;
            case global::ShipType.Heavy_Defense:
            case global::ShipType.Transport:
            case global::ShipType.Golem:
                if (MoveSpeed <= 0) {
                    CollisionPriority = 10000;
                }
                else {
                    CollisionPriority = 800;
                }
                break;
            case global::ShipType.Cloaker_Starship:
                CollisionPriority = 600;
                break;
            case global::ShipType.Munitions:
                CollisionPriority = 200;
                break;
            case global::ShipType.Engineer:
                CollisionPriority = 100;
                break;
            case global::ShipType.Resource:
            case global::ShipType.Sensor:
            case global::ShipType.Launched_Missile:
            case global::ShipType.Colony_Ship:
            case global::ShipType.Advanced_Research:
                CollisionPriority = 50;
                break;
            case global::ShipType.EnclaveStarship:
                CollisionPriority = 9000;
                break;
            default: {
                if (MoveSpeed <= 0) {
                    CollisionPriority = 10000;
                }
                break;
            }
        }

        // Applied after the ShipType switch, so the mobile repair station's 850 replaces whatever
        // priority its ShipType gave it.
        switch (Type) {
            case ForegroundObjectType.MobileRepairStation: {
                CollisionPriority = 850;
                break;
            }
        }
        // This first ship-cap computation runs before ship modules clear UsesShipCap further down;
        // the call at the end of the constructor sees that change.
        ResetInternalValues();
        ComputeEffectiveShipCap();
        // Positive levels scale linearly: level 2 gives build 26 and kill 54, and a starship
        // multiplies both by 6 to 156 and 324. Ion cannons also multiply by 6, heavy defenses and
        // force fields by 3, and scouts by FromParts(0, 500).
        if (ShipLevel > 0) {
            BuildScore = 13 * ShipLevel;
            KillScore = 27 * ShipLevel;
            if (IsStarship) {
                BuildScore *= 6;
                KillScore *= 6;
            }
            switch ((ShipType)ShipType) {
                case global::ShipType.Ion_Cannon:
                    BuildScore *= 6;
                    KillScore *= 6;
                    break;
                case global::ShipType.Heavy_Defense:
                case global::ShipType.Force_Field:
                    BuildScore *= 3;
                    KillScore *= 3;
                    break;
                case global::ShipType.Scout: {
                    BuildScore = ((FInt)BuildScore * FInt.FromParts(0, 500)).IntValue;
                    KillScore = ((FInt)KillScore * FInt.FromParts(0, 500)).IntValue;
                    break;
                }
            }
            if (ShipCapMultiplier != Mat.One) {
                if (BuildScore != 0) {
                    BuildScore = ((FInt)BuildScore * ShipCapMultiplier).IntValue;
                    if (BuildScore == 0) {
                        BuildScore = 1;
                    }
                }
                if (KillScore != 0) {
                    KillScore = ((FInt)KillScore * ShipCapMultiplier).IntValue;
                    if (KillScore == 0) {
                        KillScore = 1;
                    }
                }
            }
        }
        else {
            // Level-0 types take fixed scores by ShipType; any other ShipType leaves the scores as
            // they were, and a score that is still zero throws below.
            switch ((ShipType)ShipType) {
                case global::ShipType.Remains: {
                    BuildScore = 1;
                    KillScore = 1;
                    break;
                }
                case global::ShipType.Mine: {
                    BuildScore = 4;
                    KillScore = 12;
                    break;
                }
                case global::ShipType.Constructor:
                case global::ShipType.Sensor: {
                    BuildScore = 11;
                    KillScore = (11 * 3);
                    break;
                }
                case global::ShipType.Colony_Ship:
                case global::ShipType.Resource:
                case global::ShipType.Engineer:
                case global::ShipType.Transport:
                case global::ShipType.Command_Post: {
                    BuildScore = (9 * 2);
                    KillScore = 73;
                    break;
                }
                case global::ShipType.Gate:
                case global::ShipType.Advanced_Research: {
                    BuildScore = 109;
                    KillScore = 356;
                    break;
                }
                case global::ShipType.Command_Station:
                case global::ShipType.Heavy_Defense:
                case global::ShipType.Data_Center:
                case global::ShipType.Advanced_Factory:
                case global::ShipType.Launched_Missile:
                case global::ShipType.Force_Field: {
                    BuildScore = (203 * 1);
                    KillScore = 701;
                    break;
                }
                case global::ShipType.BrokenGolem:
                case global::ShipType.Doomsday: {
                    BuildScore = 1201;
                    KillScore = 3414;
                    break;
                }
                case global::ShipType.Golem: {
                    BuildScore = 8201;
                    KillScore = 16414;
                    break;
                }
                case global::ShipType.RallyPost: {
                    BuildScore = 1;
                    KillScore = 1;
                    break;
                }
            }
        }
        // Types with CanUseNeinzulRegenerator or IsMercenaryShip keep a tenth of each nonzero
        // score with a floor of 1, e.g. 156 gives 15 and 5 gives 1.
        if (CanUseNeinzulRegenerator || IsMercenaryShip) {
            if (BuildScore != 0) {
                BuildScore /= 10;
                if (BuildScore == 0) {
                    BuildScore = 1;
                }
            }
            if (KillScore != 0) {
                KillScore /= 10;
                if (KillScore == 0) {
                    KillScore = 1;
                }
            }
        }
        // Listed mobile military, starships and experimentals can be transported.
        if (DatabaseContent.MobileMilitaryShipTypes.ContainsKey((ShipType)ShipType) ||
            IsStarship || ShipType == global::ShipType.Experimental) {
            CanBeTransported = true;
        }
        // Validation runs only after every score adjustment, so a score reduced by scaling is
        // already floored at 1 and cannot trip it.
        if (BuildScore == 0) {
            throw new Exception("BuildScore not set for " + Type);
        }
        if (KillScore == 0) {
            throw new Exception("KillScore not set for " + Type);
        }
        // Warnings only. SelfBuildTime is halved near the end of the constructor, after these
        // checks, so they see the configured value.
        if (BuiltViaDirectPlacement &&
            SelfBuildTime <= 0) {
            Debug.Log("SelfBuildTime not set for " + Type + ", which IS built via direct placement.");
        }
        if (!BuiltViaDirectPlacement &&
            SelfBuildTime > 0) {
            Debug.Log("SelfBuildTime set for " + Type + ", which is NOT built via direct placement.");
        }
        // MoveSpeed is still exactly zero here for immobile types because the +10 bump skipped
        // them.
        if (MoveSpeed == 0) {
            EngineHealth = 200000000;
        }
        // Pause rules run in sequence and later ones overwrite earlier ones: turrets and starships
        // can pause; the listed structural ShipTypes can pause except the listed device Types;
        // extended mobile military and energy reactors can pause; and afterwards any non-starship
        // with buy categories cannot.
        if (IsTurret || IsStarship) {
            CanPauseProduction = true;
        }
        switch ((ShipType)ShipType) {
            case global::ShipType.Heavy_Defense:
            case global::ShipType.Engineer:
            case global::ShipType.Golem:
            case global::ShipType.BrokenGolem:
            case global::ShipType.Force_Field: {
                switch (Type) {
                    case ForegroundObjectType.RadarJammer: //foregroundtype, not ship type
                    case ForegroundObjectType.RadarJammerII:
                    case ForegroundObjectType.PlanetaryShieldBooster:
                    case ForegroundObjectType.PlanetaryShieldInhibitor:
                    case ForegroundObjectType.BlackHoleMachine:
                    case ForegroundObjectType.HarvesterExoShield:
                    case ForegroundObjectType.AttritionEmitter:
                        CanPauseProduction = false;
                        break;
                    default: {
                        CanPauseProduction = true;
                        break;
                    }
                }
                break;
            }
            default: {
                if (IsExtendedMobileMilitary) {
                    CanPauseProduction = true;
                }
                else {
                    switch (Type) {
                        case ForegroundObjectType.EnergyReactor:
                        case ForegroundObjectType.EnergyReactorII:
                        case ForegroundObjectType.EnergyReactorIII: {
                            CanPauseProduction = true;
                            break;
                        }
                    }
                }
                break; }
        }
        // Shot-reflection immunity goes to starships, to golems, and to any type that GetIsImmune
        // reports as immune against itself.
        if (IsStarship) {
            IsImmuneToShotReflection = true;
        }
        if (ShipType == global::ShipType.Golem) {
            IsImmuneToShotReflection = true;
        }
        if (ForegroundUnitType.GetIsImmune(this, this)) {
            IsImmuneToShotReflection = true;
        }
        // Omission from the attack strength export only accumulates: each check below can set it
        // and nothing in the constructor clears it, so only extended mobile military that pass
        // every test stay in the export.
        switch ((ShipType)ShipType) {
            case global::ShipType.Astro_Train:
            case global::ShipType.Command_Post:
            case global::ShipType.Golem:
            case global::ShipType.BrokenGolem:
            case global::ShipType.Command_Station:
            case global::ShipType.Heavy_Defense:
            case global::ShipType.Command_Station_Core:
            case global::ShipType.Avenger: {
                IsOmittedFromAttackStrengthExport = true;
                break;
            }
        }
        if (IsStarship ||
            IsTurret) {
            IsOmittedFromAttackStrengthExport = true;
        }
        if (!IsExtendedMobileMilitary) {
            IsOmittedFromAttackStrengthExport = true;
        }
        if (IsImmuneToTachyonBeams && HasCloaking) {
            IsOmittedFromAttackStrengthExport = true;
        }
        if ((MaxHealth >= 200000000) ||
            IsInvincible) {
            IsOmittedFromAttackStrengthExport = true;
        }
        if ((ShipType == global::ShipType.Mine) ||
            (ShipType == global::ShipType.Remains)) {
            IsOmittedFromAttackStrengthExport = true;
        }
        // E.g. a level 5 starship computes 6 and is capped to 5, a level 2 turret gets 3, and
        // level 0 stays 0.
        if (RelativeShipLevel < 0) {
            RelativeShipLevel = ShipLevel;
            if (RelativeShipLevel > 0) {
                if (IsStarship || IsTurret) {
                    RelativeShipLevel++;
                }
                if (RelativeShipLevel > 5) {
                    RelativeShipLevel = 5;
                }
            }
        }
        // Overrides every earlier pause decision for non-starships that have buy categories.
        if (BuyCategories.Length > 0 && !IsStarship) {
            CanPauseProduction = false;
        }
        // Command stations, command posts and station cores become guarded units.
        switch ((ShipType)ShipType) {
            case global::ShipType.Command_Station:
            case global::ShipType.Command_Post:
            case global::ShipType.Command_Station_Core: {
                IsGuardedUnit = true;
                break;
            }
        }
        // Paralysis immunity by ShipType; in the default branch, starships and tractor-beam users
        // are immune too.
        switch ((ShipType)ShipType) {
            case global::ShipType.Command_Station:
            case global::ShipType.Resource:
            case global::ShipType.Sensor:
            case global::ShipType.Heavy_Defense:
            case global::ShipType.Mine:
            case global::ShipType.Gate:
            case global::ShipType.Astro_Train:
            case global::ShipType.Command_Post:
            case global::ShipType.Data_Center:
            case global::ShipType.Doomsday:
            case global::ShipType.Transport:
            case global::ShipType.Golem:
            case global::ShipType.BrokenGolem:
            case global::ShipType.Launched_Missile:
            case global::ShipType.Force_Field:
            case global::ShipType.Constructor:
            case global::ShipType.RallyPost: {
                IsImmuneToParalysisAttacks = true;
                break;
            }
            default: {
                if (IsStarship) {
                    IsImmuneToParalysisAttacks = true;
                }
                else if (TractorBeamRange > 0) {
                    IsImmuneToParalysisAttacks = true;
                }
                break;
            }
        }
        // Mines and remains ignore force fields and cannot be protected.
        switch ((ShipType)ShipType) {
            case global::ShipType.Mine:
            case global::ShipType.Remains: {
                IsImmuneToForceFields = true;
                CanBeProtected = false;
                break;
            }
        }
        switch ((ShipType)ShipType) {
            case global::ShipType.Remains: {
                CanGive = false;
                break;
            }
        }
        // Astro trains and golems ignore black hole machines.
        switch ((ShipType)ShipType) {
            case ShipType.Astro_Train:
            case ShipType.Golem:
                IsImmuneToBlackHoleMachines = true;
                break;
        }
        // Alien starships and the listed Zenith and Zenith-derived Types replace the default
        // explosion list with a single green explosion.
        if (ShipType == global::ShipType.Alien_Starship) {
            SelfExplosionTypes = new[] {
                ForegroundObjectType.ExplosionLargeGreen
            };
        }
        else {
            switch (Type) {
                case ForegroundObjectType.ZenithElectricBomber:
                case ForegroundObjectType.ZenithElectricBomberII:
                case ForegroundObjectType.ZenithElectricBomberIII:
                case ForegroundObjectType.ZenithElectricBomberIV:
                case ForegroundObjectType.CoreZenithElectricBomber:
                case ForegroundObjectType.ZenithMirror:
                case ForegroundObjectType.ZenithMirrorII:
                case ForegroundObjectType.ZenithMirrorIII:
                case ForegroundObjectType.ZenithMirrorIV:
                case ForegroundObjectType.CoreZenithMirror:
                case ForegroundObjectType.ZenithParalyzer:
                case ForegroundObjectType.ZenithParalyzerII:
                case ForegroundObjectType.ZenithParalyzerIII:
                case ForegroundObjectType.ZenithParalyzerIV:
                case ForegroundObjectType.CoreZenithParalyzer:
                case ForegroundObjectType.ZenithChameleon:
                case ForegroundObjectType.ZenithChameleonII:
                case ForegroundObjectType.ZenithChameleonIII:
                case ForegroundObjectType.ZenithChameleonIV:
                case ForegroundObjectType.CoreZenithChameleon:
                case ForegroundObjectType.ZenithPolarizer:
                case ForegroundObjectType.ZenithPolarizerII:
                case ForegroundObjectType.ZenithPolarizerIII:
                case ForegroundObjectType.ZenithPolarizerIV:
                case ForegroundObjectType.CoreZenithPolarizer:
                case ForegroundObjectType.ZenithBeamFrigate:
                case ForegroundObjectType.ZenithBeamFrigateII:
                case ForegroundObjectType.ZenithBeamFrigateIII:
                case ForegroundObjectType.ZenithBeamFrigateIV:
                case ForegroundObjectType.CoreZenithBeamFrigate:
                case ForegroundObjectType.ZenithViralShredder:
                case ForegroundObjectType.ZenithViralShredderII:
                case ForegroundObjectType.ZenithViralShredderIII:
                case ForegroundObjectType.ZenithViralShredderIV:
                case ForegroundObjectType.CoreZenithBombardmentFabricator:
                case ForegroundObjectType.CoreZenithElectricBomberFabricator:
                case ForegroundObjectType.CoreZenithMirrorFabricator:
                case ForegroundObjectType.CoreZenithParalyzerFabricator:
                case ForegroundObjectType.CoreZenithBeamFrigateFabricator:
                case ForegroundObjectType.CoreZenithChameleonFabricator:
                case ForegroundObjectType.CoreZenithPolarizerFabricator:
                case ForegroundObjectType.ZenithPowerGenerator:
                case ForegroundObjectType.ZenithBombardment:
                case ForegroundObjectType.ZenithBombardmentII:
                case ForegroundObjectType.ZenithBombardmentIII:
                case ForegroundObjectType.ZenithBombardmentIV:
                case ForegroundObjectType.CoreZenithBombardment:
                case ForegroundObjectType.ZenithAutoBomb:
                case ForegroundObjectType.ZenithAutoBombII:
                case ForegroundObjectType.ZenithAutoBombIII:
                case ForegroundObjectType.ZenithAutoBombIV:
                case ForegroundObjectType.ZenithReserveShipsI:
                case ForegroundObjectType.ZenithReserveShipsII:
                case ForegroundObjectType.ZenithReserveShipsIII:
                case ForegroundObjectType.ZenithReserveShipsIV:
                case ForegroundObjectType.ZenithReserveShipsV:
                case ForegroundObjectType.AICoreZenithBombardGuardPost:
                case ForegroundObjectType.AICoreZenithFortressGuardPost:
                case ForegroundObjectType.ZenithSpaceTimeManipulator:
                case ForegroundObjectType.ZenithTradeShip:
                case ForegroundObjectType.MercenaryZenithBeamFrigate:
                    SelfExplosionTypes = new[] {
                        ForegroundObjectType.ExplosionLargeGreen
                    };
                    break;
            }
        }
        // Types that drop something on death are immune to reclamation; types with a radius of 120
        // or more, and force fields, are immune to translocation.
        if (DropsOnDeath != ForegroundObjectType.None) {
            IsImmuneToReclamation = true;
        }
        if (LoneUnitRadius >= 120 || ShipType == global::ShipType.Force_Field) {
            IsImmuneToTranslocation = true;
        }
        if (NumberTractorBeams > 0) {
            DoesTryTractorBeams = true;
        }
        // Support units that rebuild, clean up, repair or engineer hide at the nearest command
        // post. Those units, plus boosters, tachyon emitters and command stations, set
        // DoesTryOtherFind.
        if (RebuildsShips ||
            CleansUpRemains ||
            RepairsAllNearby ||
            EngineeringRange > 0) {
            AIHidesAtNearestCommandPost = true;
        }
        if (ShieldBoostRange > 0 ||
            MunitionsBoostRange > 0 ||
            CloakingBoostRange > 0 ||
            TachyonBeamRange > 0 ||
            RebuildsShips ||
            CleansUpRemains ||
            RepairsAllNearby ||
            EngineeringRange > 0 ||
            ShipType == global::ShipType.Command_Station) {
            DoesTryOtherFind = true;
        }
        // Danger follows attack power, except that mines, astro trains and remains are never
        // counted as dangerous.
        if (AttackPower <= 0) {
            IsDangerousShip = false;
        }
        else {
            switch ((ShipType)ShipType) {
                case global::ShipType.Mine:
                case global::ShipType.Astro_Train:
                case global::ShipType.Remains: {
                    IsDangerousShip = false;
                    break;
                }
            }
        }
        // The deceleration table needs at least twice the bumped MoveSpeed entries, e.g. a speed
        // of 510 needs a length of 1020, or construction throws.
        if ((MoveSpeed + MoveSpeed) > DatabaseContent.DecelerationRangeTable1.Length) {
            throw new Exception("DecelerationRangeTable too small for ship speed: " + MoveSpeed + "!");
        }
        // Cold storage is cleared by three independent checks and is never set back to true here.
        if (AlwaysGetsProcessed ||
            EngineeringRange > 0 ||
            AIUsesNonCombatTactics ||
            IsRegenerator ||
            HasInterplanetaryEffect ||
            RebuildsShips ||
            RepairsAllNearby ||
            IsWarpGateReinforce ||
            IsWarpGateWave ||
            SpeedBoostCount > 0 ||
            TachyonBeamRange > 0 ||
            InstaKillsCloakedShips) {
            CanBePutInColdStorage = false; //special units
        }
        switch ((ShipType)ShipType) {
            case global::ShipType.Command_Station:
            case global::ShipType.Command_Post:
            case global::ShipType.Remains:
            case global::ShipType.Command_Station_Core:
            case global::ShipType.ShipModule: {
                CanBePutInColdStorage = false;
                break;
            }
        }
        switch (Type) {
            case ForegroundObjectType.AICarrier:
            case ForegroundObjectType.AICarrierII:
            case ForegroundObjectType.AICarrierIII:
            case ForegroundObjectType.AICarrierIV:
            case ForegroundObjectType.AICarrierV:
            case ForegroundObjectType.PlanetaryCloaker:
            case ForegroundObjectType.AttritionEmitter:
            case ForegroundObjectType.AlarmPost:
            case ForegroundObjectType.AlarmPostSpecialForces:
            case ForegroundObjectType.SpecialForcesCommandPost:
            case ForegroundObjectType.AstroTrainStation:
            case ForegroundObjectType.AITroopAccelerator:
            case ForegroundObjectType.GravityDrillStation:
            case ForegroundObjectType.AICoProcessor:
            case ForegroundObjectType.AIBarracks: {
                CanBePutInColdStorage = false;
                break;
            }
        }
        // Golems patrol at random, and so do starships unless they are roaming enclaves,
        // preservation wardens or use AI subroutine logic.
        switch ((ShipType)ShipType) {
            case global::ShipType.Golem: {
                PatrolsAtRandomWhenNoTargets = true;
                break;
            }
        }
        if (IsStarship && !IsRoamingEnclave && !IsPreservationWarden && !UsesAISubroutineLogic) {
            PatrolsAtRandomWhenNoTargets = true;
        }
        // Extended mobile military that do not begin as planetary roamers are only put in cold
        // storage while guarding.
        if (IsExtendedMobileMilitary && !BeginsAsPlanetaryRoamer) {
            IsColdStorageOnlyWhenGuard = true;
        }
        // Types with at least 1000000000 health and any auto-target level other than None drop to
        // DirectOnly.
        if (MaxHealth >= 1000000000 && PlayerAutoTargetLevel != global::PlayerAutoTargetLevel.None) {
            PlayerAutoTargetLevel = global::PlayerAutoTargetLevel.DirectOnly;
        }
        // Ship modules have MoveSpeed forced to 0 here, after speed-based steps such as the
        // summary icon, collision priority and engine health have already used the loaded speed.
        // Area and line damage immunity applies only when the module does not create a force
        // field.
        if (ShipType == global::ShipType.ShipModule) {
            IsOmittedFromAttackStrengthExport = true;
            IsOmittedFromPlanetarySummaryGuide = true;
            IsImmuneToReclamation = true;
            ImmuneToBeingInstaKilled = true;
            IsImmuneToTractorBeams = true;
            IsImmuneToAreaOfEffectDamage = !CreatesForceField;
            IsImmuneToLineAttackDamage = !CreatesForceField;
            MoveSpeed = 0;
            UsesShipCap = false;
            CanBeRepaired = true;
        }
        // Only a non-null attachment array that has entries turns off construction assistance
        // under fire.
        if (ShipAttachmentPoints != null && ShipAttachmentPoints.Length > 0) {
            CanReceiveConstructionAssistanceUnderFire = false;
        }
        if (ShipType == global::ShipType.Constructor) {
            CannotBePlacedInIconGroup = true;
        }
        if (CreatesForceField) {
            IsImmuneToTractorBeams = true;
        }
        if (AIHuntsHumanHomeCommandStations || UsesAISubroutineLogic) {
            AIUniqueBehavior = true;
        }
        if (ShipType == global::ShipType.Command_Station) {
            RetryProtectionsImmediatelyAfterLosingForcefieldProtections = true;
        }
        if (HasCloaking && MoveSpeed == 0) {
            IsDestroyedWithConstructionOfEnemyCommandStation = true;
        }
        // Runs after every flag above is settled, so fire-power setup sees the final derived
        // values.
        InitializeBasicFirePower();
        // Linear search through each eligible category's sub-types; the flag is only cleared when
        // Type is absent from all of them, and an empty category collection also clears it.
        if (IsEligibleForConstructionTemplates) {
            bool found = false;
            foreach (BuyCategory category in buyCategoriesEligibleForConstructionTemplates) {
                List<ForegroundObjectType> typesInCategory = DatabaseContent.BuyCategories[category].SubTypes;
                for (int i = 0; i < typesInCategory.Count; i++) {
                    if (typesInCategory[i] == Type) {
                        found = true;
                        break;
                    }
                }
                if (found) {
                    break;
                }
            }
            if (!found) {
                IsEligibleForConstructionTemplates = false;
            }
        }
        // Ship modules also override the absolute AI per-planet cap and are left out of collision
        // checks.
        if (ShipType == global::ShipType.ShipModule) {
            OverridesAbsoluteAIPerPlanetShipCap = true;
        }
        if (ShipType == global::ShipType.ShipModule) {
            ShouldNeverBeConsideredForCollisionChecks = true;
        }
        // Preservation wardens, roaming enclaves, ship modules and Neinzul habitats are never
        // scrapped by the AI.
        if (IsPreservationWarden ||
            IsRoamingEnclave ||
            ShipType == global::ShipType.ShipModule ||
            ShipType == global::ShipType.NeinzulHabitat) {
            AIWillNeverScrap = true;
        }
        // Aggregated shortcut flags. In the target-list case, && binds tighter than ||, so
        // explosion range and ExplosionsEqualsDeath count only when the type does not auto-target
        // the closest unit.
        HasExoticMoveCase =
            ShotIsBeamWeapon ||
            ShotIsRailgun ||
            SelfAttritionIfNotNearThisType != ForegroundObjectType.None ||
            ShotIsBlades ||
            ExplosionsEqualsDeath;
        HasExoticRunNextCycleCase =
            AICoordinatorPoints > 0 ||
            IsScout ||
            BaseKnowledgeProduction > 0 ||
            ShipAttachmentPoints != null ||
            TransportCapacity > 0 ||
            AutoCreatesOutsidePossibilities != null ||
            AutoCreatesShipsOfThisTechLevelForHybridHives != 0 ||
            UsesAISubroutineLogic ||
            AbstractedAutoFactoryBuildPointsPerShip > 0 ||
            IsRoamingEnclave ||
            IsPreservationWarden;
        HasExoticCheckForTargetListUpdateCase =
            ExplosionRange > 0 && !AutoTargetsClosest ||
            ExplosionsEqualsDeath && !AutoTargetsClosest ||
            HasCloaking ||
            ShotIsBlades ||
            MustBeManuallyTargeted;
        HasAnUncommonAutotargetingComparisonCase =
            ShotIsBlades ||
            InstaKillsCloakedShips ||
            InstaKillsLowerShips ||
            AttackParalysisSeconds > 0 ||
            AlwaysPrefersStarships;
        // The hull type is derived only when it was loaded as None. IsTurret overrides any
        // mapping, so HeavyBeamTurret and Flak_Turret, which reach the empty branch, still end up
        // as Turret; the other empty-branch types stay None and are logged.
        if (HullType == HullType.None) {
            switch ((ShipType)ShipType) {
                case global::ShipType.Lazer_Gatling:
                case global::ShipType.Deflector:
                case global::ShipType.Infiltrator:
                case global::ShipType.Autocannon:
                case global::ShipType.MicroFighter:
                case global::ShipType.YounglingCommando: {
                        HullType = HullType.Swarmer;
                        break;
                    }

                case global::ShipType.Raider:
                case global::ShipType.Sniper:
                case global::ShipType.Parasite:
                case global::ShipType.Plane:
                case global::ShipType.Teleport_Raider:
                case global::ShipType.Raid_Starship:
                case global::ShipType.Leech_Starship: {
                        HullType = HullType.UltraLight;
                        break;
                    }

                case global::ShipType.Cutlass:
                case global::ShipType.ZenithAutoBomb:
                case global::ShipType.ZenithChameleon:
                case global::ShipType.ZenithViralShredder:
                case global::ShipType.AcidSprayer:
                case global::ShipType.YounglingNanoswarm: {
                        HullType = HullType.CloseCombat;
                        break;
                    }
                case global::ShipType.Fighter:
                case global::ShipType.Anti_Armor:
                case global::ShipType.Spider: {
                        HullType = HullType.Light;
                        break;
                    }

                case global::ShipType.MLRS:
                case global::ShipType.Teleport_Station:
                case global::ShipType.SentinelFrigate:
                case global::ShipType.ZenithParalyzer: {
                        HullType = HullType.Medium;
                        break;
                    }

                case global::ShipType.Tank:
                case global::ShipType.Bomber:
                case global::ShipType.Bomber_Starship:
                case global::ShipType.YounglingTiger: {
                        HullType = HullType.Polycrystal;
                        break;
                    }

                case global::ShipType.Armored:
                case global::ShipType.Shield:
                case global::ShipType.Bulletproof:
                case global::ShipType.Fleet_Starship:
                case global::ShipType.ZenithElectricBomber: {
                        HullType = HullType.Heavy;
                        break;
                    }

                case global::ShipType.Alien_Starship:
                case global::ShipType.ZenithMirror:
                case global::ShipType.ZenithPolarizer:
                case global::ShipType.ImpulseReactionEmitter:
                case global::ShipType.YounglingVulture: {
                        HullType = HullType.Neutron;
                        break;
                    }

                case global::ShipType.Scout:
                case global::ShipType.Scout_Starship: {
                        HullType = HullType.Scout;
                        break;
                    }

                case global::ShipType.Raptor:
                case global::ShipType.EtherJet:
                case global::ShipType.Vampire:
                case global::ShipType.Eye_Bot:
                case global::ShipType.Munitions:
                case global::ShipType.Cloaker_Starship:
                case global::ShipType.ShieldBooster: {
                        HullType = HullType.Refractive;
                        break;
                    }

                case global::ShipType.Electric_Shuttle:
                case global::ShipType.ZenithBeamFrigate:
                case global::ShipType.YounglingWeasel: {
                        HullType = HullType.Composite;
                        break;
                    }

                case global::ShipType.Cruiser:
                case global::ShipType.Dreadnought:
                case global::ShipType.ZenithBombardment:
                case global::ShipType.GrenadeLauncher: {
                        HullType = HullType.Artillery;
                        break;
                    }

                case global::ShipType.Golem:
                case global::ShipType.BrokenGolem:
                case global::ShipType.ExperimentalStarship:
                case global::ShipType.SubroutineAvatar:
                case global::ShipType.EnclaveStarship: {
                        HullType = HullType.UltraHeavy;
                        break;
                    }

                // Modules that create a force field get a structural hull; all other modules get a
                // turret hull.
                case global::ShipType.ShipModule: {
                        if (CreatesForceField) {
                            HullType = HullType.Structural;
                        }
                        else {
                            HullType = HullType.Turret;
                        }
                        break;
                    }

                case global::ShipType.Command_Station:
                case global::ShipType.Command_Station_Core: {
                        HullType = HullType.CommandGrade;
                        break;
                    }

                case global::ShipType.Remains: {
                        HullType = HullType.Structural;
                        break;
                    }

                case global::ShipType.Launched_Missile: {
                        HullType = HullType.Composite;
                        break;
                    }
                case global::ShipType.DysonSpawn:
                case global::ShipType.HeavyBeamTurret:
                case global::ShipType.Avenger:
                case global::ShipType.Flak_Turret:
                case global::ShipType.SubroutineFacility:
                case global::ShipType.RegenChamber:
                case global::ShipType.SpecialWeapon:
                case global::ShipType.Civilian:
                case global::ShipType.NeinzulHabitat: {
                        break;
                    }
            }
            if (IsTurret) {
                HullType = HullType.Turret;
            }
            if (HullType == HullType.None) {
                Debug.Log("No Armor Type Defined For " + Type);
            }
        }
        // Warning only; the energy use is left unchanged.
        if (EnergyUse > 999999) {
            Debug.Log(Type + " Energy use greater than 999999 -- inadvisable");
        }
        // Integer halving of longer build times, e.g. 10 gives 5 and 5 gives 2; values of 4 or
        // less stay as they are.
        if (SelfBuildTime > 4) {
            SelfBuildTime = (SelfBuildTime / 2);
        }
        // Unit-scale alternates are computed, the current scale is applied with true, and then the
        // ship cap is recomputed so it reflects the ship-module UsesShipCap change and anything
        // the scale update altered.
        ComputeUnitScaleAlternates();
        UpdateForCurrentUnitScale(true);
        ComputeEffectiveShipCap();
    }
    #endregion
}
