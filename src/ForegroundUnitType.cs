/*
 * Holds the per-type settings of a foreground unit as plain fields and two constants, with no
 * methods or constructor in this partial part. Other code reads and writes the public fields
 * directly, so nothing here checks ranges, enforces order or validates values. Each field without
 * an initializer starts at the default of its type: zero for ints, false for bools, and null for
 * strings, arrays, lists and the dictionary. The System.Collections.Generic import supplies the
 * List and Dictionary types used by the private text lines and the difficulty mappings.
 */
using System.Collections.Generic;

public partial class ForegroundUnitType
{
    /// <summary>
    /// Being a public const, the value 1100 is copied into every compiled use, so code in another
    /// assembly keeps the old number until that assembly is rebuilt.
    /// </summary>
    public const int MAXIMUM_PER_SECOND_COST_TO_ALLOW_AUTO_ASSIST_SELF_BUILD = 1100;
    /// <summary>
    /// With no access modifier this const is private, so only members of ForegroundUnitType can
    /// read it, in this partial part or any other part.
    /// </summary>
    const int ImpulseReactiveShotMaximumMultiplier = 2500;

    public ForegroundObjectType Type;
    public ShipType ShipType;
    public ShipType IntelShipTypeEnemyTeam;
    public ShipType IntelShipTypeMyTeam;
    public int PlayerNumber;
    public int MoveSpeed;
    public int AttackRangeOuter;
    public int AttackRangeGuardOuter;

    /// <summary>
    /// The plain value and its 10X companion are stored separately, and nothing in this class
    /// computes either one from AttackRangeOuter. Whatever sets one of them has to set the other as
    /// well, or the two will disagree.
    /// </summary>
    public int AttackRangeOuterAndRadius;
    public int AttackRangeOuterAndRadius10X;

    public int AggregateTargettingInclusionRadius;
    public bool AggregateTargettingIncludesAllOnPlanet;
    public bool AggregateTargettingRollsCopiedLists;
    public int TargetSeekRange;
    public int RetreatRange;
    public int NuclearExplosionAfterSeconds;
    public int AttackHealthPercentageMultiplier;

    /// <summary>
    /// LoneUnitRadius and the three fields after it are independent ints with no link in this
    /// class. Changing the radius leaves the 2X, times-100 and area values as they were.
    /// </summary>
    public int LoneUnitRadius;
    public int LoneUnitRadius2X;
    public int LoneUnitRadiusTimes100;
    public int LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
    public int ClosesAttackDistanceTo;
    public int ShieldRating;

    public int ArmorRating;
    /// <summary>
    /// This is a stored int, not computed when read, so it keeps its old value if ArmorRating is
    /// later changed without updating it.
    /// </summary>
    public int SquareRootOfArmorRating;
    public HullType HullType;
    public int MaxHealth;
    public int MinRegenerationHealth;
    public int StartingHealth;


    public int MineDamage;


    public int BuildScore;
    public int KillScore;
    public int KillNegativeAIProgression;
    public int PositiveAIProgressionOnDeath;
    public int PositiveAIProgressionOnDeathAIOnly;
    public int AIWaveBonus;
    public int AIReinforceBonus;
    public bool OnlyAppliesAIReinforceBonusOnceForThisType;
    public bool IsMercenaryShip;
    public bool IsSupportShip;
    public int AIReinforcesWhenEntersAIPlanet;
    public int TransportCapacity;
    public int TransportUnloadsPerGameSecond;
    /// <summary>
    /// The explicit false is the same as the bool default, so this initializer gives the value the
    /// field would have anyway; the other "= false" fields below behave the same way.
    /// </summary>
    public bool CannotScrapOnEnemyPlanet = false;
    public int EngineeringRange;
    public int SecondaryEngineeringRange;
    public bool RequiresConstructionModuleFactory;
    public GameImage NicheImage;
    public int NicheImageYOffsetOnFullsize;
    public bool CanBeTransported;
    public bool ShowIconOnIntelSummary;
    public bool SkipsDamageSmoke;
    public bool InterferesWithSupply;
    public bool OmitMarkNumerals;
    public bool AIAlwaysChoosesStronglyDefendedTarget;
    public bool AITreatsCommandStationAsHighestPriority;
    public bool AIUniqueBehavior;
    public bool AIDoNotAttackIfItCanHitYou;
    public bool BlocksShipsFromEnteringTransport;
    public int AIStrongestAgainstPriority;
    public bool RequiresSupply;
    public bool RequiresProximityOfAIWarpGate;
    public bool RequiresSupplyToOperate;
    public bool IsUnaffectedByNegativeEnergy;
    public bool CanPauseProduction;
    public bool AIIsIrreplaceable;
    public bool AIIsIrreplaceableNonAIPlanetOnly = false;
    public bool AIAttacksForceFields;
    public bool AIHuntsHumanHomeCommandStations;
    public bool AIWillNeverScrap;
    public bool OverridesAbsoluteAIPerPlanetShipCap;
    public int AICoordinatorPoints;
    public AICoordinatorType AICoordinatorType;
    public bool UsesAISubroutineLogic;
    public AISubroutineType DefaultSubroutine;
    public bool RetryProtectionsImmediatelyAfterLosingForcefieldProtections;

    public bool IsStackedOnPriorBuyEntry;
    public bool PrioritizesEngineDamage = false;
    public bool PrioritizesStructuralDamageOverEngineDamage = false;


    public bool IsTurret;
    public bool IsStarship;
    public bool CountsAsStarshipForAutotargetingPurposes = false;

    public bool IsUnableToHitFleetShips = false;
    public bool IsMajorWeapon;
    public bool IsModuleWorthDestroying = false;

    public bool PatrolsAtRandomWhenNoTargets = false;
    public bool AlwaysPrefersStarships = false;

    /// <summary>
    /// The Base and Effective production fields are kept separately, and this class does not
    /// recompute an Effective value when its Base value changes.
    /// </summary>
    public int EnergyProduction;
    public int BaseMetalProduction;
    public int EffectiveMetalProduction;
    public int MetalCost;
    public int BaseCrystalProduction;
    public int EffectiveCrystalProduction;
    public int CrystalCost;
    public int MetalCostStringWidth;
    public int CrystalCostStringWidth;
    public int BaseKnowledgeProduction;
    public bool CanGatherKnowledgeOnEnemyPlanet = false;
    public int EffectiveKnowledgeProduction;

    public int RegenPerSecond;
    /// <summary>
    /// Like the paired range fields, this 10X value is its own field and is not derived from
    /// RegenPerSecond here.
    /// </summary>
    public int RegenPerSecond10X;
    public int InternalRegenSecondsToTake;
    public bool RequiresFriendlyPlanetWithSupplyToRegen;

    public int NumberSecondaryShots;
    public int NumberTractorBeams;
    public int GravitationalBeamRange;
    public int GravitationalBeamMaxSpeed;
    public bool HalvesEnemyMoveSpeed = false;
    public bool PreventsEnemyTeleportation = false;
    public int InvisibilityCloakTimer;

    public int TractorBeamRange;

    public int TachyonBeamRange;

    public int MunitionsBoostRange;
    /// <summary>
    /// The circular-area field is not computed from MunitionsBoostRange in this class, so code that
    /// sets the range must set the area too; ShieldBoostCircularArea stands in the same relation to
    /// ShieldBoostRange.
    /// </summary>
    public int MunitionsBoostCircularArea;

    public int SimultaneousMunitionsBoostCap;

    public int ShieldBoostRange;
    public int ShieldBoostCircularArea;

    public int CloakingBoostRange;


    public bool HasSuperCloakingBooster = false;

    public bool ReflectsIncomingAttacks = false;


    public bool ImmuneToSpeedBoosting = false;

    public bool AIIsActiveGuard;
    public int SpeedBoostCount;
    public int ExplosionRange;
    public int TachyonSecondsOnDeath;
    public int AttackParalysisSeconds;
    public int AreaOfEffectPlanetChargeTime;
    public AreaOfEffectStaggerType AreaOfEffectPlanetChargeStaggerType;
    public ForegroundObjectType SelfAttritionIfNotNearThisType;
    public int SelfAttritionHealthAmount;
    public bool IsSelfAttritionPreventer = false;
    public int AssociatedExpansion;

    public ForegroundObjectType ExplosionType;
    public ForegroundObjectType SimulationType;

    public ForegroundObjectType LoadedNameType;
    public ForegroundObjectType LoadedDescriptionType;
    public ForegroundObjectType NameAddendumTextType;
    public ForegroundObjectType BuildLimitedToType;

    public MinorFactionStance MinorFactionStance;

    public bool IsMinorFactionMerchant;

    public bool ShouldNotBeAutoAssistedDuringSelfBuilding = false;
    public bool HasWarpDetection = false;
    public bool HasAdvancedWarpDetection;
    public bool IsInvincible;
    public bool ShowMinimumHoverInfo;
    public bool BuiltViaDirectPlacement;
    public bool CanAutoPlaceAtPlanet;

    public PlayerAutoTargetLevel PlayerAutoTargetLevel;

    public bool ImmuneToMunitionsBoosting;
    public bool ImmuneToShieldBoosting = false;
    public bool IsGeneralLowPriorityTarget;
    public bool VeryLowPriorityTarget;
    public bool AILowPriorityTarget;
    public bool IsAllProcessingSkipped = false;
    public bool IsSkippedFromEnemyUnitChecking;

    public bool UsesBasicSavegameFormat;
    public bool IsReclamator;
    public bool IsZombieReclamator;
    public bool IsUnableToHitNonReclaimableShips;
    public bool IsUnableToHitNonMobileMilitary;

    public bool IsUnableToHitCoreShips;

    public bool IsVampire;

    public bool IsRegenerator;

    public bool HasInterplanetaryEffect;


    public bool SkipFarZoomColorization;


    public bool RepairsAllNearby;
    public int SimultaneousRepairCap;
    public bool HasMineAvoidance;

    public bool UsesTeleportation;

    public bool AIAlwaysStrikeStrongestAgainst = false;

    public bool HasCloaking;
    public int CloakingBoosterCount;


    public bool IsOmittedFromAttackStrengthExport;
    public bool IsOmittedFromReferenceComparison;
    public bool IsOmittedFromPlanetarySummaryGuide;
    public bool IsInvisibleToTechPrototypeSelection;
    public bool IsSkippedInStrongWeakXML;
    /// <summary>
    /// Each IsImmuneTo flag is an independent bool, and no flag here implies or clears another.
    /// </summary>
    public bool IsImmuneToTractorBeams;
    public bool IsImmuneToTachyonBeams;
    public bool IsImmuneToReclamation;
    public bool CanUseNeinzulRegenerator;
    public bool IsImmuneToParalysisAttacks;
    public bool IsImmuneToForceFields;
    public bool IsImmuneToMissiles;
    public bool IsImmuneToDarkMatter;
    public bool IsImmuneToSnipers;
    public bool IsImmuneToBlades;
    public bool IsImmuneToAreaOfEffectDamage;
    public bool IsImmuneToLineAttackDamage;
    public bool IsImmuneToShotReflection;
    public bool IsImmuneToNuclearExplosions;
    public bool IsImmuneToBlackHoleMachines;
    public bool IsImmuneToTranslocation;

    public bool IsSelfDamaging;
    public bool IsGuardedUnit = false;
    public bool AbsorbsEMPs = false;
    public bool ImmuneToEMPs;
    public int EMPSecondsOnDeath;

    public bool SpawnsShipsOnDeath;
    public bool SpawnsResourcesOnDeath;

    public bool ExplosionsEqualsDeath = false;

    public bool IsDestroyedWithCommandStation;
    public bool IsDestroyedWithConstructionOfEnemyCommandStation;
    public int NuclearExplosionLevelOnDeath;

    public bool IsCapturedOnPlanetOwnershipChange;
    public bool ReplicatesForEachHumanPlayerWhenCaptured;
    public ForegroundObjectType FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured;
    public bool IsFoldout;

    public bool InstaKillsLowerShips;
    public bool InstaKillsCloakedShips;
    public bool InstaKillsWarheads = false;
    public bool UnlocksShipTypeOnCapture;

    public bool BeginsAsPlanetaryRoamer;
    public bool IsPlanetaryRoamer;
    public bool PenetrateHighShields;
    public int ArmorPiercing;

    public bool IsWarpGateWave;
    public bool IsWarpGateReinforce;

    public bool IsWarpJammer;
    public bool IsAtBottom = false;

    public bool IsOmittedFromControlGroupSelection;

    public bool AIUsesNonCombatTactics;
    public bool AIClosesOnTargets;
    public bool MustBeManuallyTargeted;
    public bool MinorFactionGetsDistractedInFRD;
    public bool AlwaysDoesAtLeastOneDamage = false;
    public bool IsScout = false;
    public bool IsScoutForListings = false;
    public bool EvadeAtWormholeEnds = false;
    public bool IsBlind = false;
    public bool DoesNotShowOnPlanetarySummaryUnlessPlayerHasSomeVisibility = false;
    /// <summary>
    /// These three mobile-military flags are separate bools, and nothing in this class stops more
    /// than one of them from being true.
    /// </summary>
    public bool IsOfficialMobileMilitary = false;
    public bool IsExtendedMobileMilitary = false;
    public bool IsUnofficialMobileMilitary = false;

    public SummaryIconType SummaryIconType;
    public bool CollidesWithDestination;
    /// <summary>
    /// IsCapturableBad and IsCapturableGood are independent, so both or neither may be set.
    /// </summary>
    public bool IsCapturableBad;
    public bool IsCapturableGood;
    public bool CreatesEventFlare;
    public bool IsCapturableOnePerPlanet;

    public bool UsesCamouflageWhenNotMoving = false;
    public bool IsMinorFactionSelectable = false;
    public bool SkipDetailsExceptOfFirstIconInPlanetarySummary = false;

    public bool SkipNonDescriptionDetailsExceptOfFirstIconInPlanetarySummary = false;

    public int EngineDamageStrength;
    public int ReplicatesAtBuildPointCount;

    public int CounterShooterRadius;

    public int MaxForceFieldRadius;
    public int CollisionPriority;
    public bool AbsolutelyShouldNotMoveOnLoad;
    public bool RebuildsShips;
    public bool CleansUpRemains;
    public int BeamWeaponLevel;
    public bool BeamWeaponStrengthConsumedByDoingDamage;
    public bool DoesTryTractorBeams;
    public bool DoesTryOtherFind;
    public bool AIHidesAtNearestCommandPost;
    public bool AngersAICommandStations;
    public bool CanBeCloakingInstaKilled;
    public bool ShouldNeverBeConsideredForCollisionChecks;
    public bool HasAnUncommonAutotargetingComparisonCase;
    /// <summary>
    /// The effective and base caps are separate fields, so a change to BaseShipCap is not reflected
    /// in EffectiveShipCap by anything in this class.
    /// </summary>
    public int EffectiveShipCap;
    public int BaseShipCap;
    public bool UsesScaledShipCaps;

    public TechType Prerequisite;

    /// <summary>
    /// These arrays are null until something assigns them. Iterating one while it is unassigned
    /// throws NullReferenceException, while an empty array simply yields no items.
    /// </summary>
    public TechType[] AvailableTechTypes;

    public BuyCategory[] BuyCategories;

    public bool CopiesObjectToKillToProducedUnits;

    /// <summary>
    /// No length is fixed here. An index past the length of the array assigned elsewhere throws
    /// IndexOutOfRangeException, and reading it before assignment throws NullReferenceException.
    /// </summary>
    public FInt[] AttackAgainstHullTypeBonuses;

    /// <summary>
    /// The string fields start as null rather than empty, so code that calls methods on them must
    /// allow for null.
    /// </summary>
    public string TypeName;

    public string StoreDescription;

    public bool LoadButtonText;

    public bool RotatesToTarget;

    public bool NeverRotates;

    public ForegroundObjectType BecomesAtFullHealth;

    public ForegroundObjectType RebuildsInto;
    public ForegroundObjectType DropsOnDeath;

    public ForegroundObjectType AutoCreatesInside;
    /// <summary>
    /// The possibilities array may be null or empty, and any element may be whatever default value
    /// ForegroundObjectType has.
    /// </summary>
    public ForegroundObjectType[] AutoCreatesOutsidePossibilities;
    public int AutoCreatesShipsOfThisTechLevelForHybridHives;
    public int AutoCreateAtBuildPointCount;
    public int ConstructionModuleChargeBuildPoints;
    /// <summary>
    /// This is a jagged array, so the outer array and each inner array are separate objects. Inner
    /// arrays can differ in length or be null, so each one needs its own check before it is read.
    /// </summary>
    public ForegroundObjectType[][] ConstructionModulePossibleResults;
    public int AbstractedAutoFactoryBuildPointsPerShip;
    public int AbstractedAutoFactoryMaxShipsQuasiStored;
    public int AbstractedAutoFactoryMinimumShipsForSpawn;
    public int AbstractedAutoFactoryMaxBuildPointsStored;
    public bool AbstractedAutoFactoryUsesHeterogenousProduction;

    public bool IsAngeredByScoutProximity;
    public bool IsAngeredByAllyDeathOnPlanetOrLinkedPlanet;
    public bool IsAngeredByAdjacentNonAIPlanet;
    public bool IsAlwaysAngry;
    public bool IsPreservationWarden;
    public bool IsRoamingEnclave;

    /// <summary>
    /// The alert key and value are two separate strings, both null by default; nothing here
    /// requires that one is set whenever the other is.
    /// </summary>
    public string AlertLocaKeyForWhenOnHumanPlanet;
    public string AlertLocaValueForWhenOnHumanPlanet;

    public bool IsForAILoop = false;

    public bool IsConsumedAfterBuy;
    public bool CreatesForceField;

    public bool IsShipBasedForceField;
    public bool IsWeakForceField;
    public bool IsVeryStrongForceField;
    public bool FiresCounterMissiles;
    public bool FiresCounterSniperFlares;
    public bool ReducesLazers;
    public bool AttractsAllIncomingShots;
    public bool AttractsAllIncomingMissiles;
    public bool ImmuneToElectricShots;
    public bool Bulletproof;
    public bool FiresCounterDarkMatterFlares;
    public bool AutoTargetsClosest;
    public bool IncludeSelfInStrongAgainst;
    public bool AttackMultipliedByTargetArmor;
    public bool ImmuneToBeingInstaKilled;
    public bool ProvidesSelfSupply;
    public bool ImmuneToMassDriver;
    public bool ShowRechargeCountdown;
    public bool AlwaysGetsProcessed;

    public bool SkipsMinorFactionFRD;

    public bool IsColdStorageOnlyWhenGuard;

    public AIType PlayerAIType;

    public bool SkipsDeceleration = false;
    /// <summary>
    /// Each ShotIs flag is its own bool, so nothing here prevents a shot type from being marked as
    /// several kinds at once.
    /// </summary>
    public bool ShotIsBlades;
    public bool ShotIsAreaOfEffect;
    public bool ShotIsMissile;
    public bool ShotIsDarkMatter;
    public bool ShotIsSniper;
    public bool ShotIsVeryLongRange;
    public bool ShotIsSniperBlockable;
    public bool ShotIsLazer;
    public bool ShotIsShell;
    public bool ShotIsElectric;
    public bool ShotIsBeamWeapon;
    public bool ShotIsRailgun;
    public bool ShotIsImpulseReactive;

    public ShipAttachmentPoint[] ShipAttachmentPoints;
    public bool IgnoresAttachmentPointOffset;

    public GameButtonRenderStatus BuyButtonBackgroundColor;
    public ModularShipTemplate[] ModularShipTemplates;
    /// <summary>
    /// Lookups in this dictionary rely on how FInt implements equality and hashing. Reading a
    /// missing key with the indexer throws KeyNotFoundException, whereas TryGetValue returns false
    /// instead.
    /// </summary>
    public Dictionary<FInt, int[]> DifficultyLevelToDefaultConfigurationListMappings;

    public bool CannotBePlacedInIconGroup = false;
    public bool HasExoticMoveCase = false;
    public bool HasExoticRunNextCycleCase = false;
    public bool HasExoticCheckForTargetListUpdateCase = false;
    public bool NeedToDisplayLocalPlayerShipCapOnBuyUI;

    /// <summary>
    /// These private counters and lists are not assigned in this part, so the counts start at 0 and
    /// both lists at null. Only members of this class, in any of its partial parts, can fill them.
    /// </summary>
    private int abilityCharacterCount;
    private int immunityCharacterCount;
    private List<TextLine> textLines;
    private List<TextLine> ignoredPlayerTextLines;


    public RelativeStrengths RelativeStrengths;
    public RelativeWeaknesses RelativeWeaknesses;

    /// <summary>
    /// With no modifier this array is private, and it stays null until a member of this class
    /// assigns it.
    /// </summary>
    UnitDataScaledStatisticsSet[] scaleAlternatives;

    /// <summary>
    /// Its capitalised name looks public, but with no access modifier it is private. It holds null
    /// until a member of this class assigns an array.
    /// </summary>
    int[] AttackPowers;

}
