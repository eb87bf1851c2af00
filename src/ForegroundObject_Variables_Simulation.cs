using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is the main game object class. It is instanced for every active object in a game.
/// </summary>
public partial class ForegroundObject {

    #region privates, which would likely never be accessed by outside code so they don't need comments
    //displayable
    private bool isSelected;
    //simulation
    private int health = 1;
    #endregion

    #region public variables, no properties

    #region animation, transitory graphics, and appearance stuff
    public FarZoomIcon CurrentFarZoomIcon;
    /// <summary>
    /// This is the center of the object on the current "playing field," that being the current planet being displayed. You should never move this directly, you should always move it through the SetPosition() function.
    /// </summary>
    private ZenmevelPoint locationCenter;
    public ZenmevelPoint WorkingScreenCenter;
    /// <summary>
    /// This is the IconGroup that the object currently uses.
    /// </summary>
    public IconGroup WorkingIconGroup;
    /// <summary>
    /// The current rotation.
    /// </summary>
    public float rotationDegreesNonSim = 0;
    /// <summary>
    /// The current animation state.
    /// </summary>
    public ForegroundObjectAnimator Animator;
    /// <summary>
    /// If this is true, the AI mainloop should consider this object ready to be revisited, even if the normal recalculation countdown has not fully elapsed yet.
    /// </summary>
    public bool IsAIRefreshNeeded = true;
    #endregion


    #region generic ForegroundObject properties and actions (like move, etc)
    public ForegroundObjectType Type;
    public ActionStatus ActionStatus;
    public ForegroundUnitType UnitData;
    #endregion


    #region Resources, Erchius Minerals, Non-regenerating ability consumption

    /// <summary>
    /// This is used for any object whose resources can run out, or whose abilities can be consumed.
    /// </summary>
    public bool IsResourceExhausted = false;
    #endregion


    #region Self-building
    public bool IsSelfBuilding;
    public bool IsBeingInstaKilled;
    #endregion


    #region AI Stuff
    public AIBehaviorType AIBehaviorType;
    public int LastAISyncCycle;
    public bool IsSettledAtLocation;
    public bool HasCheckedDestination;
    public bool IsAttackMoving;
    public bool IsFreeRoaming;
    public bool IsAutoExploring;
    public ZenmevelPoint GatherPoint = ZenmevelPoint.Create(0, 0);
    public ZenmevelPoint AttackMovePoint = ZenmevelPoint.Create(0, 0);
    public ZenmevelPoint WaitPoint = ZenmevelPoint.Create(0, 0);
    #endregion


    #region counters and records
    public int ExistedSinceGameSecond;
    public int LastDamagedByMineGameSecond;
    public int LastHomeHitSoundGameSecond;
    public int LastShotFiredGameSecond;
    public int LastRebuildGameSecond;
    //how long is this unit frozen for?
    public int ParalysisSeconds;
    public int InvisibilityCloakFailCount;
    public int[] PlayerReclamationAmounts;
    #endregion


    #region Circles (like circles names and graphics used for range, stealth, etc)
    public Circle FarZoomCircle;
    public Circle LoneUnitRadiusCircle;
    #endregion


    #region cloaking
    public bool IsCamouflaged;
    public GameImage CamouflageImage;
    private int cloakingRechargeSeconds;
    private int cloakingPartialSeconds;
    public CloakingLevel CloakingLevel;
    #endregion


    #region Player, PlayerColor, FoldoutFlags, etc
    private int playerNumber;
    public Player Player;
    public Planet ColdStoragePlanet;
    public Planet CurrentPlanet;
    public PlanetUnitRollup CurrentRollup;
    public bool HasBeenRemoved;
    #endregion


    #region AI Cycle Data
    public int HealthRemainingBeforeAIProgressIncrease;
    public int HealthPercentAsInteger;
    public int CurrentForceFieldRadius;
    /// <summary>
    /// Intended for units that can carry passengers. The units inside are unaware of the world until they are released.
    /// </summary>
    public List<ForegroundObjectType> BarracksContainedUnits;
    /// <summary>
    /// If this object is a build queue station, like a shipyard, and its build queue actually has things in it, this will be true.
    /// </summary>
    public bool HasAssistableBuildQueue;
    public List<UnitCommand> CurrentCommands;
    public ForegroundObject ObjectThatTriggeredAreaDamage;
    //We always want to know about every single incoming shot on an object, even if the object is not owned by us, because we may need to chase or auto-retreat
    public int TargetedBy;
    public List<OtherObject> TargetedByShots;

    public int NonSniperIncomingShotDamage;
    public int SniperIncomingShotDamage;
    public int IncomingEngineDamage;
    #endregion


    #region Player wants to override AI target picking
    /// <summary>
    /// This is a "magical" target, where if the player clicks on an object we set it as the target this object should be focused on.
    /// </summary>
    public ForegroundObject ObjectToKill;
    #endregion


    #region Target-picking Long-term variables, like when the object was last given a target
    public int LastTargetSetGameSecond = 0;
    public int LastTotalIncomingShotDamageSetGameSecond = 0;
    public int HasBeenFiringAtSameTargetSinceSecond;
    /// <summary>
    /// If this unit has checked for targets more than once and found none, it will set this flag so that the AI stops trying anything but the extremely light version of target picking. In addition to saving some AI horsepower, this also has the beneficial effect of letting a unit come to a settled position and avoid wasteful movement back and forth.
    /// </summary>
    public bool FailedToFindAttackTarget;
    public bool ObjectToKillSetByPlayer = false;
    public bool ShouldChaseObjectToKill = false;
    public ForegroundObjectType PreferredTargetType;
    public ForegroundUnitType PreferredTargetUnitType;
    #endregion


    #region Target-picking algorithm variables
    public List<ForegroundObject> BestObjectsToKillWorking = null;
    public List<ForegroundObject> BestObjectsToKillAll = null;
    /// <summary>
    /// An unsorted list of all objects in range to shoot
    /// </summary>
    public List<ForegroundObject> BestObjectsToKillInRange = null;

    public bool IntentionallyOverkilling = false;

    public bool IntentionallyOverkillingEngines = false;

    /// <summary>
    /// This is simply an object whose target records we should pull from.
    /// </summary>
    public ForegroundObject AggregateTargettingDataSource;
    /// <summary>
    /// When this object's aggregate targetting records are updated
    /// </summary>
    public int LastAggregateTargetCopyGameSecond;
    /// <summary>
    /// How many other objects are subscribed to this object's aggregate targetting data
    /// </summary>
    public int AggregateTargettingDataSubscriberCount;

    public int AggregateTargettingRollAmount_All;
    public int AggregateTargettingRollAmount_InRange;

    public FastForegroundObjectDump IsPotentialLeaderInThisAggregateTargettingList;
    public ForegroundObject CoordinatingShip;
    /// <summary>
    /// The list of ships that it is currently coordinating (creating an aggregate target group for)
    /// </summary>
    public List<ForegroundObject> CoordinatedShips;
    public bool IsPreferredInCoordinationGroup;
    public bool WorkingIsEligibleForCoordinationGroup;
    public int LastGameSecondCoordinationGroupReanalyzed;
    #endregion


    #region subroutines and roles (player-AI scripted behaviors beyond normal attack)
    public AISubroutineType SubroutineType;
    public int SubroutineMaturityExperiencePoints;
    public int LastGameSecond_SubroutineMaturityExperienceIncrement;
    public List<AISubroutineMissionDescription> SubroutineMissions;
    #endregion


    #region AI Location Cache For Munitions/Tachyon/Armor/Cloak Beams, Munition Boost Tracking, etc
    /// <summary>
    /// This is for armor beams, beam repairs, etc
    /// </summary>
    public List<ForegroundObject> ObjectsShotSoFarInCycle;
    public List<ForegroundObject> TachyonBeamObjects;
    public List<ForegroundObject> CloakingBoostObjects;
    public List<ForegroundObject> MultiRepairObjects;
    /// <summary>
    /// Link to objects that are targeting this object with munition beams
    /// </summary>
    public List<ForegroundObject> MunitionsBoostObjects;
    /// <summary>
    /// Link to objects that have targeted this object with remembered armor beams
    /// </summary>
    public List<ForegroundObject> ArmorBoostObjects;
    /// <summary>
    /// The last object to buff this guy with munitions.
    /// </summary>
    public ForegroundObject LastMunitionsBoostedBy;
    public int InternalArmorBoostedCount;
    public int EffectiveArmorBoostedCount;
    public int CloakingBoostedCount;
    #endregion


    #region transporting
    public List<ForegroundObject> TransportObjects;
    public List<TransportUnloadQueueItem> TransportUnloadQueue;
    public bool Unloading;
    public int LastTransportUnloadGameSecond;

    public ForegroundObject ObjectToTransport;
    /// <summary>
    /// The object being transported by this object, if it is a transport ship or whatnot
    /// </summary>
    private ForegroundObject transportingObject;
    #endregion


    #region tractor beams
    /// <summary>
    /// If this is a tractor unit, this is the list of units it is holding on to
    /// </summary>
    public List<ForegroundObject> TractorBeamObjects;

    /// <summary>
    /// Link to object that is holding this object by tractor beam
    /// </summary>
    public ForegroundObject HeldByTractorBeam;
    #endregion


    #region construction beams v3, beam repair / shield boost v3, etc.
    public List<ForegroundObject> AssistingObjects;

    private ForegroundObject objectToAssist;

    public bool IsInAssistanceRange;
    public bool IsFailingToAssist;
    public bool ObjectToAssistSetByPlayer = false;
    #endregion


    #region special AI timekeepers for various ship/unit components
    /// <summary>
    /// If this is a Neinzul regenerator, we should not go searching for other Neinzul Regenerators for a little bit if our initial check in tells us there are none to upgrade to
    /// </summary>
    private int FindNeinzulRegenerator_EarliestGameSecondToRetry;
    /// <summary>
    /// If this object is flying toward a wormhole, this is the wormhole
    /// </summary>
    private OtherObject targetWormhole;
    private int lastObjectToMoveTowardsGameSecond;
    /// <summary>
    /// If this object is chasing something, this is frequently reset by finding the most ideal location around the hit radius of the object it is chasing.
    /// </summary>
    private OtherObject lastObjectToMoveTowards;
    #endregion


    #region guarding
    public List<ForegroundObject> GuardingObjects;
    public ForegroundObject ProtectingExoShield;
    /// <summary>
    /// Used for guard unit AI
    /// </summary>
    public ForegroundObject GuardingObject;
    #endregion


    #region building queue rebuilt every AI cycle
    private ForegroundObjectType nextBuildType;
    /// <summary>
    /// This allows retrieving the current build type without having to go build it again first, such as for getting its build icon.
    /// </summary>
    public ForegroundUnitType NextBuildUnitData;
    private GameImage BuildImage;
    #endregion


    #region force field + other protection map AI cache
    public bool IsForceFieldOn;
    /// <summary>
    /// This is used for showing a special little "we're having issues with maintaining force fields" marker on any status panel slots we have set to show an object that might be generating force, or power for force. Very much a niche thing, but when you're maxing out power its not always clear why things aren't able to turn on their force fields.
    /// </summary>
    public bool PlayerHasNegativeEnergy;

    public ForegroundObject ProtectingForceField;
    public ForegroundObject ProtectingStrongForceField;
    public ForegroundObject ProtectingCounterMissile;
    public ForegroundObject ProtectingCounterDarkMatter;
    public ForegroundObject ProtectingCounterSniper;
    public ForegroundObject ProtectingLaserReducer;
    public ForegroundObject ProtectingCounterAll;
    public ForegroundObject ProtectingDecoyMissile;
    #endregion


    #region buy queue
    public List<BuyQueueItem> BuyQueue;
    public bool IsBuyQueueLooping;
    #endregion


    #region control groups
    public ControlGroupTracker ControlGroup;
    #endregion


    #region Misc simulation stuff
    public int GroupIdentifierField = -1;
    public bool IsMoving;
    public int MoveSpeed = 4;
    public FInt LastAttackModifier = Mat.Zero;
    public int LastMovedX;
    public int LastMovedY;
    public int RechargeSeconds;
    public int FullRechargeSeconds;
    public FInt PerSecondMetalGathered = Mat.Zero;
    public FInt PerSecondCrystalGathered = Mat.Zero;
    public int InternalBuildPoints;
    private FInt storedBuildMetal = Mat.Zero;
    private FInt storedBuildCrystal = Mat.Zero;
    public int NextBuildFGObjectNumber;
    public bool WasScrapped = false;
    public bool IsFadingOut;
    public int FadeInAmount = 255;
    public int WorkingHitPercent = 0;
    public int WorkingRange = 0;
    public int WorkingQuadRange = 0;
    public int WorkingDistance = 0;
    public int WorkingDistanceComparator = 0;
    public int WorkingDamage = 0;
    public int WorkingDamage10X = 0;
    public FInt WorkingShotsToKill = Mat.Zero;
    public int WorkingCollisionPointX = 0;
    public int WorkingCollisionPointY = 0;
    public FInt WorkingHealthPercent = Mat.Zero;
    public ZenmevelPoint WorkingDestination = ZenmevelPoint.Create(0, 0);
    public ForegroundObject WorkingTargetOfParentOrCoordinatorShip;
    public bool DidRender;
    public bool IsViableTarget;
    public bool WorkingToBeSkipped = false;
    public OtherObject FadingOutToWormhole;
    public string DebugText = string.Empty;
    private int engineDamage;
    private int damagedMoveSpeed;
    public int OverridingSpeed = 0;
    public int LastSpeedCap;
    public int FormationOffsetX;
    public int FormationOffsetY;
    public FInt EngineHealthRemaining = Mat.One;
    /// <summary>
    /// Sentinel engine health, far above any normal value.
    /// </summary>
    public const int INFINITE_ENGINE_HEALTH = 200000000;
    public int CurrentAcceleration = 1;
    public ZenmevelPoint DestinationPoint = ZenmevelPoint.Create(0, 0);
    public int LastPerPlanetTimerStarted;
    public int EffectiveMoveSpeed;
    public int EffectiveAcceleration;
    public bool ToBeRemoved;

    public bool ToBeRegeneratedOnAnotherPlanet;
    public bool IsDestinationAIBlocking;
    public bool IsDestinationSetByPlayer;
    /// <summary>
    /// Filled during loading and resolved into Modules afterwards.
    /// </summary>
    public int[] LoadingState_ShipAttachmentPointToFGObjectMappings;
    public ForegroundObject[] Modules;
    public ForegroundObjectType[] LastModuleTypeToAttachmentPointMappings;
    public ForegroundObject ParentShip;
    private int FullRecalculateSkipCount;
    private int NumberGameCommandsOnLastMove;
    private ZenmevelPoint lastDest;
    public bool MayEmitSmoke_Display;
    private int lastPerSecondRecalculations;
    public int NextCircularShipPlacementOffsetIndex;
    public int LastGameSecondReset_NextCircularShipPlacementOffsetIndex;
    public int LastCommandStationLogicSecond;
    public bool NeedsToRetryProtectionsRegardlessOfPerformanceImpact;
    private int GameSecondWhenTargetListWasReceived;
    private bool WorkingIsNotOverkill = false;
    public bool useAggressiveFocusFiringAlgorithm;
    private int GameSecondOfLast_CheckIfIShouldStopChasing;
    public bool IWasChasingSomethingLastTimeIChecked;
    private int LastChaseObjectToKillGameSecond;
    private int LastChaseObjectToKillHitPercent;
    public bool CursorIsOver;
    private int lastCursorIsOverTurn;
    /// <summary>
    /// -10 makes the first foldout check due right away, given the 10-second interval.
    /// </summary>
    private int gameSecondLastCheckedFoldouts = -10;
    private PerformanceMode lastPerformanceMode = PerformanceMode.ExtremelyLow;
    #endregion


    #region loading
    /// <summary>
    /// These are used during the loading stage to keep track of object linkages, which are done backwards such that the guarding object is looked up from the guard object upwards. Instead of doing a bruteforce check on every guarding thing in the game, we want to only look up objects that are already being guarded upwards.
    /// </summary>
    public bool LoadedGuardingIsObjectCoordinator;
    public int[] LoadedTractorBeamObjects;
    public UnitCommand[] LoadedUnitCommands;
    public int[] LoadedTransportObjects;
    public Planet LoadedPlanet;
    #endregion

    #endregion

    #region public variables with getter/setter properties
    #region Simulation
    private FInt rotationRadians = Mat.Zero;
    public int FGObjectNumber = -1;
    /// <summary>
    /// -60 starts the unit as if it were last angered or alerted long ago, so timers keyed on
    /// recent seconds do not fire at game start.
    /// </summary>
    public int LastAngeredGameSecond = -60;
    public int LastAlertedGameSecond = -60;
    public int LastEnergyCycle = -1;
    public int PutIntoColdStorageCycle = -1;
    public int LastMetalProduced = -1;
    public int LastCrystalProduced = -1;
    public int LastEnergyProduced = -1;
    public bool TriggerRemovalEvents = true;
    private Color playerColor = ColorMath.White;
    private Color playerColorFullTrans = ColorMath.White;
    private Color playerColorMidTrans = ColorMath.White;
    private Color playerColorPartTrans = ColorMath.White;
    #endregion


    #region health, engine, munitions and buy queue
    public int HealthAfterSniperShots = 100000;
    public int HealthAfterNonSniperShots = 100000;
    public int EngineHealthAfterShots = 100000;
    public FInt EngineHealthPercentageAfterShots = Mat.One;
    public FInt InternalMunitionsBoostedAmount = Mat.Zero;
    public FInt EffectiveMunitionsBoostedAmount = Mat.Zero;
    private bool isBuyQueueEnabled = true;
    public bool HasSupply = true;
    #endregion


    #region Beam Weapon Info, which may well be unused now
    public List<ZenmevelPoint> ExtraBeamWeaponPoints;
    public ZenmevelPoint BeamWeaponPoint = ZenmevelPoint.Create(0, 0);
    public FInt BeamWeaponSecondsRemaining = Mat.Zero;

    #endregion


    #region Sorry guys, I really don't know why I have had trouble with commenting these
    public int LastOtherTargetSearchCycle = -1;
    public int LastTractorTargetSearchCycle = -1;
    public int LastProtectionsTargetSearchCycle = -1;
    #endregion


    #region Fields/Player Targetting
    #region Loaded object numbers
    public int LoadedObjectToKillNumber = -1;
    public int LoadedObjectToAssistNumber = -1;
    public int LoadedGuardingObjectNumber = -1;
    public int LoadedObjectToTransportNumber = -1;
    #endregion
    #endregion

    #endregion


    #region static variables
    //variables that are not inside instances, but are instead used globally (static)
    private const int GAME_SECONDS_BETWEEN_FOLDOUT_CHECKS = 10;
    public const int MAX_COLLISION_RANGE = 20000;
    private const int OLD_TARGET_LIST_THRESHOLD_IN_SECONDS = 10;
    /// <summary>
    /// 33554431 is 2^25 - 1. Keeping damage at or below it leaves headroom when it is multiplied,
    /// as in WorkingDamage10X.
    /// </summary>
    private const int MaximumWorkingDamageValueToMultiply = 33554431;
    private const int PREFER_SHIP_1 = -1;
    private const int PREFER_SHIP_2 = 1;
    private const int PREFER_NEITHER_SHIP = 0;
    private const int ProcessMinorFactionNeinzulEnclaveMainThreadLogic_RetreatThresholdPercent = 75;
    /// <summary>
    /// The text written in place of a null object reference.
    /// </summary>
    private const string SERIALIZED_NULL = "-1";
    public const int FgVersionToWrite = 6;

    /// <summary>
    /// Index is the ship mark level, with "-" for level 0. ShipLevelColors is indexed in parallel,
    /// so both need six entries.
    /// </summary>
    public static string[] ShipLevelStrings = new string[] { "-", "I", "II", "III", "IV", "V" };

    public static Color[] ShipLevelColors = new Color[]{
        ColorMath.DarkSlateGray,
        ColorMath.DarkSlateBlue,
        ColorMath.DarkOliveGreen,
        ColorMath.DarkRed,
        ColorMath.Crimson,
        ColorMath.DarkMagenta
    };
    public static GameImage[] ShipLevelImages = null;
    public static List<GameImage> ShipLevelImagesToDraw = new List<GameImage>();
    public static GameImage[] ControlGroupImages = null;
    public static Dictionary<ForegroundObjectType, ForegroundObjectAnimator> TypeAnimators = new Dictionary<ForegroundObjectType, ForegroundObjectAnimator>();
    /// <summary>
    /// This is the list of every single FarZoomIcon in the game, which others reference.
    /// </summary>
    public static List<FarZoomIcon> AllFarZoomIcons = new List<FarZoomIcon>();

    /// <summary>
    /// These are all of the dynamically resizing icons used for the distant zoom-out view.
    /// </summary>
    public static Dictionary<Color, Dictionary<ForegroundObjectType, FarZoomIcon>> ColorTypeFarZoomIcons = new Dictionary<Color, Dictionary<ForegroundObjectType, FarZoomIcon>>();
    public static GameImage ForceFieldImage = null;
    public static GameImage CounterShotImage = null;
    public static GameImage EngineeringRangeImage = null;
    public static GameImage ShipBasedForceFieldImage = null;
    public static GameImage BeamRepairImage = null;
    public static GameImage BeamRepairFailureImage = null;
    public static GameImage BeamTractorImage = null;
    public static GameImage BeamTachyonImage = null;
    public static GameImage BeamCloakingBoostImage = null;
    public static GameImage BeamShieldBoostImage = null;
    public static GameImage BeamMunitionsBoostImage = null;
    public static GameImage BeamWeaponImage = null;
    public static GameImage BeamWeaponIImage = null;
    public static GameImage BeamWeaponIIImage = null;
    public static GameImage BeamWeaponIIIImage = null;
    public static GameImage BeamWeaponIVImage = null;
    public static GameImage BeamWeaponVImage = null;
    /// <summary>
    /// Shared scratch lists are reused across all objects to avoid allocation. They must not be
    /// used by two callers at once.
    /// </summary>
    private static readonly List<ForegroundObject> RemovalEventCleanup_PossibleExplosionDamageTargets = new List<ForegroundObject>();
    private static readonly List<ForegroundObject> workingUnits = new List<ForegroundObject>();
    /// <summary>
    /// Scratch array with 10 slots, shared by all objects.
    /// </summary>
    private static ForegroundObject[] workingPlayerHasThisFoldoutOnThisPlanet = new ForegroundObject[10];
    private static readonly List<ForegroundObject> sameDestinationObjects = new List<ForegroundObject>();
    private static readonly List<ForegroundObject> sameDestinationSet = new List<ForegroundObject>();
    private static readonly Dictionary<long, ZenmevelPoint> sameDestinationLastPoints = new Dictionary<long, ZenmevelPoint>();
    private static readonly List<ForegroundObject> objectsToRecheck = new List<ForegroundObject>();
    private static readonly List<ForegroundObject> objectsToMakeMove = new List<ForegroundObject>();
    private static readonly List<Planet> ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations = new List<Planet>();
    public static List<RangeData> attackRanges = new List<RangeData>();

    public static List<RangeData> attackRangesFilled = new List<RangeData>();
    private static int SkippedRanges = 0;
    private static int RangeCutoff = 5;
    #endregion


    #region constructors
    public ForegroundObject() {
        ExistedSinceGameSecond = 1;
    }

    /// <summary>
    /// PlayerNumber is assigned before UnitData so the fallback lookup can use Player. With a
    /// negative player number, Player stays null and UnitData stays null unless one is passed in.
    /// </summary>
    public ForegroundObject(int FGObjectNumber, int X, int Y, int PlayerNumber, ForegroundObjectType Type, ActionStatus AStatus, bool DoFullInit, ForegroundUnitType UnitData) {
        this.Type = Type;
        this.ActionStatus = AStatus;
        this.PlayerNumber = PlayerNumber;
        this.FGObjectNumber = FGObjectNumber;
        // Creation second is clamped to at least 1, matching the default constructor.
        ExistedSinceGameSecond = Game.Instance.GameSecond;
        if (ExistedSinceGameSecond < 1)
            ExistedSinceGameSecond = 1;
        // Keeps the global counter at or above every number used, so new numbers do not collide
        // with loaded ones.
        if (this.FGObjectNumber > Game.Instance.GlobalLastFGObjectNumber)
            Game.Instance.GlobalLastFGObjectNumber = this.FGObjectNumber;
        if (UnitData != null)
            this.UnitData = UnitData;
        else if (this.Player != null && this.Player.UnitTypes.ContainsKey(this.Type))
            this.UnitData = this.Player.UnitTypes[this.Type];
        // Without a full init, X and Y are ignored and the position stays at its default until
        // set.
        if (DoFullInit)
            InitializeDependentVariables(X, Y);
    }
    #endregion


    #region position
    /// <summary>
    /// Force-field creators are bounded by the field square, 2 × CurrentForceFieldRadius per side,
    /// even while the field is off. Other objects are bounded by their animator image. This needs
    /// UnitData and, for non-field units, Animator to be set.
    /// </summary>
    public ZenmevelRectangle CalculateDisplayBounds() {
        if (UnitData.CreatesForceField) {
            int diameter = CurrentForceFieldRadius + CurrentForceFieldRadius;
            return ZenmevelRectangle.Create(LocationCenter.X - CurrentForceFieldRadius, LocationCenter.Y - CurrentForceFieldRadius, diameter, diameter);
        }
        GameImage image = Animator.Image;
        return ZenmevelRectangle.Create(LocationCenter.X - image.ImageHalfSize, LocationCenter.Y - image.ImageHalfSize, image.ImageSize, image.ImageSize);
    }

    /// <summary>
    /// Clamps each coordinate to ±2,000,000,000 before storing, then resolves force-field pushes
    /// and tractor drags. Every position change is meant to come through here so those rules always
    /// run; writing locationCenter directly skips them.
    /// </summary>
    public void SetPosition(int X, int Y) {
        // The ±2,000,000,000 bound leaves headroom under int range, so later offsets such as X +
        // deltaX or X - radius do not overflow at the edges.
        if (X < -2000000000)
            X = -2000000000;
        if (X > 2000000000)
            X = 2000000000;
        if (Y < -2000000000)
            Y = -2000000000;
        if (Y > 2000000000)
            Y = 2000000000;

        // The old position is kept for three things: the small-move test, the fallback spot when a
        // unit stays inside a field, and the delta applied to tractor-held units.
        int oldX = locationCenter.X;
        int oldY = locationCenter.Y;
        // Only a real change clears the settled flag. Calling this with the same coordinates
        // leaves IsSettledAtLocation as it was.
        if (locationCenter.X != X || locationCenter.Y != Y)
            IsSettledAtLocation = false;
        locationCenter.X = X;
        locationCenter.Y = Y;

        //keep out of enemy strong force fields
        if (CurrentPlanet != null && !UnitData.IsImmuneToForceFields && UnitData.ShipType != ShipType.ShipModule && PlayerNumber >= 0 && CurrentRollup != null) {
            List<ForegroundObject> enemyFields = CurrentRollup.EnemyStrongForceFields;
            if (enemyFields.Count > 0) {
                ZenmevelPoint newPoint = locationCenter;
                int fieldsHit = 0;
                int largestPush = 0;
                ForegroundObject lastFieldHit = null;
                ForegroundObject firstFieldHit = null;
                ZenmevelPoint fieldCenterSum = ZenmevelPoint.Create(0, 0);
                // A move under 1000 units (as measured by the fast range helper) counts as small.
                // For a small move, every overlapping field may push the unit in turn, and a
                // multi-field push that still ends inside a field falls back to the old position.
                bool isSmallMove = Mat.VeryBasicWrongRange(locationCenter.X, locationCenter.Y, oldX, oldY) < 1000;
                for (int i = 0; i < enemyFields.Count; i++) {
                    ForegroundObject field = enemyFields[i];
                    if (!field.IsForceFieldOn)
                        continue;
                    // Overlap uses the unit's lone radius plus the field radius. For example, a
                    // radius 300 unit and a radius 2000 field interact when their centres are
                    // within 2300.
                    int reach = UnitData.LoneUnitRadius + field.CurrentForceFieldRadius;
                    int distance = Mat.ApproxDistanceBetweenPointsFast(field.locationCenter, newPoint, reach);
                    if (distance > reach)
                        continue;
                    lastFieldHit = field;
                    // The first field hit always counts once. Later fields count only when their
                    // centre differs from the first field's centre, so stacked fields on one spot
                    // count once in fieldsHit and in the centre average.
                    if (firstFieldHit == null) {
                        firstFieldHit = field;
                        fieldsHit++;
                        fieldCenterSum.X += lastFieldHit.locationCenter.X;
                        fieldCenterSum.Y += lastFieldHit.locationCenter.Y;
                    }
                    if (lastFieldHit.locationCenter != firstFieldHit.locationCenter) {
                        fieldsHit++;
                        fieldCenterSum.X += lastFieldHit.locationCenter.X;
                        fieldCenterSum.Y += lastFieldHit.locationCenter.Y;
                    }
                    // Push is the overlap depth. With field radius 2000, unit radius 300 and
                    // distance 1800, the push is 2000 - 1800 + 300 = 500, which puts the unit
                    // exactly at the edge. Only the largest push seen is kept.
                    int push = field.CurrentForceFieldRadius - distance + UnitData.LoneUnitRadius;
                    if (largestPush < push)
                        largestPush = push;
                    // Each push starts again from locationCenter, not from the last pushed point,
                    // and uses the largest push so far. On a large move, only the first distinct
                    // field gets this direct push. Once a second distinct field is found, the loop
                    // stops and the averaged push below takes over.
                    if (fieldsHit == 1 || isSmallMove) {
                        if (fieldsHit > 1)
                            break;
                        ZenmevelPoint pushedPoint = locationCenter;
                        FInt angle = Mat.AngleBetweenPointsRadians(lastFieldHit.locationCenter, newPoint);
                        pushedPoint.Y += (largestPush * Mat.Sin(angle)).IntValue;
                        pushedPoint.X += (largestPush * Mat.Cos(angle)).IntValue;
                        newPoint = pushedPoint;
                    }
                }
                if (fieldsHit > 0) {
                    // When several distinct fields overlap, the unit is pushed away from the
                    // average of their centres by the largest single push. With fields at (0,0)
                    // and (1000,0), it is pushed away from (500,0).
                    if (fieldsHit > 1) {
                        fieldCenterSum.X /= fieldsHit;
                        fieldCenterSum.Y /= fieldsHit;
                        FInt angle = Mat.AngleBetweenPointsRadians(fieldCenterSum, locationCenter);
                        newPoint = ZenmevelPoint.Create(locationCenter.X + (largestPush * Mat.Cos(angle)).IntValue, locationCenter.Y + (largestPush * Mat.Sin(angle)).IntValue);
                        // An averaged push can land inside another field. For small moves, that
                        // cancels the whole move and returns the unit to where it was before this
                        // call.
                        if (isSmallMove) {
                            //if still inside a field, just stay where we were
                            for (int i = 0; i < enemyFields.Count; i++) {
                                ForegroundObject field = enemyFields[i];
                                if (!field.IsForceFieldOn)
                                    continue;
                                int reach = UnitData.LoneUnitRadius + field.CurrentForceFieldRadius;
                                if (Mat.ApproxDistanceBetweenPointsFast(field.locationCenter, newPoint, reach) > reach)
                                    continue;
                                newPoint.X = oldX;
                                newPoint.Y = oldY;
                                break;
                            }
                        }
                    }
                    // This assignment writes the field directly, so it does not recurse into
                    // SetPosition. The tractor drag below sees the final adjusted position.
                    locationCenter = newPoint;
                }
                // A unit whose explosion means its own death (for example, a mine-like unit) is
                // killed by touching any active enemy strong field, even after being pushed out.
                // The last field hit is recorded as the source of the damage.
                if (lastFieldHit != null && UnitData.ExplosionsEqualsDeath) {
                    ObjectThatTriggeredAreaDamage = lastFieldHit;
                    SetHealth(0, false, false, lastFieldHit);
                    SetToBeRemoved(true, false);
                }
            }
        }

        //push enemy mobile units out of our own force field
        if (UnitData.CreatesForceField && IsForceFieldOn && !UnitData.IsWeakForceField && CurrentRollup != null) {
            List<ForegroundObject> enemyMobile = CurrentRollup.EnemyMobile;
            for (int i = 0; i < enemyMobile.Count; i++) {
                ForegroundObject other = enemyMobile[i];
                if (other.UnitData.MoveSpeed <= 0 || other.UnitData.IsImmuneToForceFields)
                    continue;
                if (other.UnitData.CreatesForceField && !other.UnitData.IsWeakForceField)
                    continue;
                int reach = other.UnitData.LoneUnitRadius + CurrentForceFieldRadius;
                if (Mat.ApproxDistanceBetweenPointsFast(other.LocationCenter, LocationCenter, reach) > reach)
                    continue;
                // The enemy is placed on the field edge at full reach from the field centre, along
                // the line from centre to enemy. Setting other.locationCenter directly skips that
                // unit's own clamping, field checks and tractor drag.
                ZenmevelPoint pushedPoint = LocationCenter;
                // If the enemy sits exactly on the field centre, the angle comes only from the
                // angle helper's handling of equal points.
                FInt angle = Mat.AngleBetweenPointsRadians(pushedPoint, other.LocationCenter);
                pushedPoint.Y += (reach * Mat.Sin(angle)).IntValue;
                pushedPoint.X += (reach * Mat.Cos(angle)).IntValue;
                other.locationCenter = pushedPoint;
                if (other.UnitData.ExplosionsEqualsDeath) {
                    other.ObjectThatTriggeredAreaDamage = this;
                    other.SetHealth(0, false, false, this);
                    other.SetToBeRemoved(true, false);
                }
            }
        }

        //drag along whatever we hold in tractor beams
        if (TractorBeamObjects != null && TractorBeamObjects.Count > 0) {
            int deltaX = locationCenter.X - oldX;
            int deltaY = locationCenter.Y - oldY;
            for (int i = 0; i < TractorBeamObjects.Count; i++) {
                ForegroundObject held = TractorBeamObjects[i];
                // Held units on another planet are not dragged.
                if (held.CurrentPlanet == CurrentPlanet)
                    held.SetPosition(held.locationCenter.X + deltaX, held.locationCenter.Y + deltaY);
            }
        }
        // Set on every call, even when nothing moved.
        IsAIRefreshNeeded = true;
    }

    public ZenmevelPoint LocationCenter {
        get {
            return locationCenter;
        }
        set {
            SetPosition(value.X, value.Y);
        }
    }

    /// <summary>
    /// Two same-team units that both collide with their destination treat the lower
    /// FGObjectNumber's unit as already standing at its destination. This spreads formations out
    /// before arrival. Only the lower-numbered side of a pair uses this, so the relation is
    /// asymmetric. Units that are not moving, have an empty destination, or face a directly placed
    /// unit use their current position.
    /// </summary>
    public ZenmevelPoint GetCollisionLocationCenter(ForegroundObject OtherObject) {
        if (UnitData.CollidesWithDestination && OtherObject.UnitData.CollidesWithDestination && !OtherObject.UnitData.BuiltViaDirectPlacement &&
            EffectiveMoveSpeed > 0 && !Mat.IsPointEmpty(DestinationPoint) && FGObjectNumber < OtherObject.FGObjectNumber &&
            global::Player.AreSameTeam(OtherObject.PlayerNumber, PlayerNumber))
            return DestinationPoint;
        return LocationCenter;
    }
    #endregion


    #region All of this is through properties
    public FInt RotationRadians {
        get {
            return rotationRadians;
        }
        set {
            // The raw fixed-point value is compared so the float degrees copy is only recomputed
            // on a real change. rotationDegreesNonSim is for display only and is kept in sync by
            // this setter.
            if (rotationRadians.RawValue == value.RawValue)
                return;
            rotationRadians = value;
            rotationDegreesNonSim = (float)value.ToFloatNonSimRadiansToDegrees();
        }
    }

    public int CloakingRechargeSeconds {
        get { return cloakingRechargeSeconds; }
        set {
            // An AI refresh is requested only when the value crosses between zero and positive,
            // and only for units that can cloak or are cloak-boosted. Counting down from 5 to 4
            // does not trigger one.
            if (cloakingRechargeSeconds > 0 != value > 0) {
                if (UnitData.HasCloaking || CloakingBoostedCount > 0) {
                    IsAIRefreshNeeded = true;
                }
            }
            cloakingRechargeSeconds = value;
        }
    }
    public int CloakingPartialSeconds {
        get { return cloakingPartialSeconds; }
        set {
            // Same zero/positive crossing rule as CloakingRechargeSeconds.
            if (cloakingPartialSeconds > 0 != value > 0) {
                if (UnitData.HasCloaking || CloakingBoostedCount > 0) {
                    IsAIRefreshNeeded = true;
                }
            }
            cloakingPartialSeconds = value;
        }
    }
    #endregion


    public int PlayerNumber {
        get {
            return playerNumber;
        }
        // A negative number is stored without touching Player or colour, so Player keeps any
        // earlier value or stays null. A non-negative number must be a valid index into
        // Game.Instance.players.
        set {
            playerNumber = value;
            if (value < 0)
                return;
            Player = Game.Instance.players[playerNumber];
            // The colour is set through the property so the translucent variants are rebuilt.
            this.PlayerColor = this.Player.Color;
            IsAIRefreshNeeded = true;
        }
    }
    public Color PlayerColor {
        get {
            return playerColor;
        }
        set {
            // Returns early when the colour is unchanged. For a minor faction, the stored colour
            // is always white whatever value is passed in. The three variants use alphas 50, 100
            // and 200.
            if (playerColor == value)
                return;
            //pretty arbitrary, yeah...
            if (ActionStatus == ActionStatus.MinorFaction) {
                playerColor = ColorMath.White;
            } else {
                playerColor = value;
            }
            this.playerColorFullTrans = ColorMath.FromARGB(50, playerColor);
            this.playerColorMidTrans = ColorMath.FromARGB(100, playerColor);
            this.playerColorPartTrans = ColorMath.FromARGB(200, playerColor);
        }
    }
}
