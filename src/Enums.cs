public enum GalaxyDisplayFilter
{
	All,
	My,
	Allied,
	MyAndAllied,
	MobileMilitary,

	/// <summary>
	/// Length is a count, not a filter; it holds the number of filters before it and is for sizing
	/// arrays and bounding cycling loops, so new filters go above it.
	/// </summary>
	Length
}

public enum GalaxyDisplayMode
{
	Normal,
	My_Ships,
	Allied_Ships,
	My_And_Allied_Ships,
	Resources_Used,
	Metal_Used,
	Crystal_Used,
	Knowledge_Found,
	My_Science_Labs,
	Scouts_And_Missiles, 
	Last_Scouted,
	Starships,
	All_Constructors,
	Incoming_Waves,
	Hostile_Wormholes,
	Unexplored_Wormholes, 
	Detected_Hybrids,
	Detected_HybridFacilities,

	/// <summary>
	/// Length equals the number of display modes above it; adding a mode before it changes the
	/// count that arrays and loops over this enum depend on.
	/// </summary>
	Length
}

public enum GameButtonCategory
{
	None,
	/// <summary>
	/// Categories are numbered from None at zero; Length gives the number of categories.
	/// </summary>
	Global, //controls menus, production queues, or other things that aren't reliant upon targeting a specific object
	BuyOrTech, //the fakeout TypeButton - displaying item or techs that the player has already bought
	BuyQueue, //right-clicking an item in the production queue
	ShipSpecific, //hovering over a ship when it already has a selection

	Length
}

public enum GameButtonRenderStatus
{
	/// <summary>
	/// This enum has no Length member, so code cannot get a member count from it the way it can for
	/// the other enums here.
	/// </summary>
	Normal,
	Light,
	Red,
	Maroon,
    DisabledFull,
    DisabledLight,
    LightHardpointBuy,
    AdvancedLightHardpointBuy,
    MediumHardpointBuy,
    HeavyHardpointBuy,
}

public enum GameButtonType
{
	None,
	Tech,
	Buy,
	BuyType,
	TechType,
	Reactors,
	ShipColony,
	ShipCommand,
	ShipEngineer,
	ShipMobileBuilder,
	ShipScience,
	ShipSpaceDock,
	ShipScouts,
	LowPower,
	TechTypeCategory,
	BuyTypeCategory,
	Give,
	BuyQueueType,
	BuyQueuePlayPause,
	BuyQueueItemDisplay,
	BuyTypeOmni,
	ProductionPlayPause,
	ShipManufactory,
	BuyQueueReset,
	Unload,
	ConstructorQueue,
	Scroll,
	OpenStatsWindow,
	OpenPerPlayerControlsWindow,
	SwitchBetweenGalaxyAndPlanetView,

	Length
}

/// <summary>
/// These values identify commands exchanged between networked players, so each member's integer
/// position must stay fixed; inserting or reordering shifts every later value and breaks agreement
/// between peers.
/// </summary>
public enum GameCommandType
{
	None,
	SetAttackTarget,
	AddInboundWave,
	BuyUnits,
	SetMoveDestination,
	ResearchTech,
	GiveUnits,
	AdjustBuyQueue,
	SetControlGroup,
	SetWormholePath,
	PlaceNewShip,
	SetGatherPoint,
	SetBuyQueueLooping,
	SetBuyQueueEnabled,
	ScrapUnits,
	SetAssistTarget,
	AIBuyShip,
	/// <summary>
	/// This slot is kept as a placeholder so that the members after it keep their numbers; removing
	/// it would shift them all down by one.
	/// </summary>
	Unused111,
	SetAICapturablePopulation,
	SetPlanetPriority,
    CreateFlare,
    RebuildShip,
    DoAutosave,
    ClearBuyQueue,
    SetTransportTarget,
    UnloadTransport,
    SetPlanetNotes,
    ExecuteCheat,
    SetWaitPoint,
    SetPlanetName,
    PlayAIVoiceCommandServer,
    PlayAIVoiceCommandClient,
    StopUnit,
    ReclaimUnits,
    AllocateFgObjectNumber,
    MetamorphoseUnit,
    ReplicateUnit,
    UnsetControlGroup,
    AutoCreateUnitInside,
    SetFormation,
    ArcMove,
    SetAutoExplore,
    UpdateAlternateGalaxyLayout,
    GiveResources,
    /// <summary>
    /// Members are numbered by position, so this one is 45 and the next is 46; new commands belong
    /// only at the end.
    /// </summary>
    ClearWaitPoint, //DO NOT REORDER ANYTHING, I MEAN IT
    AutoCreateUnitOutside,
    AutoCreateDroneForHybridHive,
    AppendAISubroutineMission,
    RemoveFirstAISubroutineMission,
    PrependAISubroutineMission,
    ClearAISubroutineMissions,
    AIReplaceModule,
    OrderCoordinatedUnitsToAttackTarget,
    AICreateBarracks,
    CancelUnload,
    SyncPlayerGlobalSettings,
    SyncPlayerPlanetSettings,
    ChangePerformanceProfile,
    SyncPlayerLocalData,
}

public enum GameSmallButtonSize
{
	Normal,
	Half,
}

public enum GameSmallButtonType
{
	None,
	Zoom0,
	Zoom1,
	Zoom2,
	Zoom3,
	Priority0,
	Priority1,
	Priority2,
	Priority3,
	Priority4,
	Priority5,
	Priority6,
	Priority7,
	Priority8,
	Priority9,
	Flare,
	FlareGalaxy,
	DisplayGalaxy, 
	FindGalaxy,
	DisplayMinimap,
	FilterGalaxy,
	NotesGalaxy,
	Map,
	MinimapPlus,
	MinimapMinus,
}

public enum HullType
{
	/// <summary>
	/// None is zero and means no hull, so a default-initialized field reads as hull-less rather
	/// than as Scout.
	/// </summary>
	None, //doesn't actually have a hull

	Scout,
	Light,
    Medium,
    Heavy,
    Artillery,
    Neutron,
    Swarmer,
	UltraLight,
	CloseCombat,
	CommandGrade,
	Refractive,
	Composite,
	Turret,
	UltraHeavy,
	Structural,
	Polycrystal,
	
	/// <summary>
	/// Length counts the sixteen real hulls plus None, which is 17 values in total.
	/// </summary>
	Length
}


public enum InputContext
{
    AnyTime,
    InGame,
    GalaxyView,
    PlanetView,
    WithSelection,
    ContextMenu_SpecialUnload,
    ContextMenu_Selection_TopLevel,
    ContextMenu_SpecialMove,
    ContextMenu_MapButton,

    /// <summary>
    /// Length counts the contexts and can size per-context tables; new contexts go above it.
    /// </summary>
    Length
}

public enum InputContextRelationship
{
    None,
    Overrides,
    /// <summary>
    /// This is kept as spelled; renaming it breaks every reference to it.
    /// </summary>
    OverridedBy,
}

public enum InputMode
{
	None,
	Normal,
	ShipPlacement,
	PlanetPriority,
	Flare,
	FindShips,
	PlanetNotes,
}

public enum JournalEntryType
{
    GAME_INTRODUCTION,
    SUGGESTED_MISSION,
    AI_HOME_COMMAND_STATION_DESTROYED,
    EPILOGUE,
}

public enum KeyBind
{
    None,
    ShowInGameMenu,
    Debug,
    SimSpeedPlus,
    SimSpeedMinus,
    Ctrl,
    OpenChatPopup,
    SwitchBetweenPlanetAndGalaxyView,
    Alt,
    Shift,
    SmoothZoomIn,
    SmoothZoomOut,
    ZoomToPredefinedLevel1,
    ZoomToPredefinedLevel2,
    ZoomToPredefinedLevel3,
    ZoomToPredefinedLevel4,
    ScrollUp,
    ScrollDown,
    ScrollLeft,
    ScrollRight,
    ShowRanges,
    SuppressShowRangesFilter,
    DisplayShowRangesAtCursor,
    ActivateSelectionFilter_UKB1,
    FilterMarkLevel0_UKB1,
    FilterMarkLevel1_UKB1,
    FilterMarkLevel2_UKB1,
    FilterMarkLevel3_UKB1,
    FilterMarkLevel4_UKB1,
    FilterMarkLevel5_UKB1,
    FilterHasEngineDamage_UKB1,
    ReverseEngineDamageFilter_UKB1,
    FilterLessThanThirdHealth_UKB1,
    FilterLessThanTwoThirdsHealth_UKB1,
    /// <summary>
    /// This member must stay because removing it would renumber every binding after it.
    /// </summary>
    CenterOnSelection_UKB1, //this is supposed to be aliased to something else, so it can NOT be changed by player, nor should it be removed. It's just here because of weirdness in the keybind system.
    InitiateTogglePauseGame,
    InitiateTogglePauseGameAlias,
    SelectFirstIdleShipInSelection,
    TakeScreenshot,

    //begin megablock
    ControlGroup_0,
    ControlGroup_1,
    ControlGroup_2,
    ControlGroup_3,
    ControlGroup_4,
    ControlGroup_5,
    ControlGroup_6,
    ControlGroup_7,
    ControlGroup_8,
    ControlGroup_9, //end megablock

    MakeControlGroupAssignmentAdditive,
    MakeControlGroupAssignmentExclusive,
    RemoveFromControlGroup,
    MakeControlGroupSelectionSubtractive,
    MakeControlGroupSelectionAdditive,
    MakeControlGroupSelectionUseOmittedUnitsInstead,


    //begin megablock
    SetPriorityTo_0,
    SetPriorityTo_1,
    SetPriorityTo_2,
    SetPriorityTo_3,
    SetPriorityTo_4,
    SetPriorityTo_5,
    SetPriorityTo_6,
    SetPriorityTo_7,
    SetPriorityTo_8,
    SetPriorityTo_9, //end megablock

    OpenPlanetNotes,
    StartFlare,
    GoToMostRecentFlare,

    //begin megablock
    SetGalaxyFilterTo_All,
    SetGalaxyDisplayModeTo_Normal,
    SetGalaxyFilterTo_Allied,
    SetGalaxyDisplayModeTo_AlliedShips,
    SetGalaxyDisplayModeTo_KnowledgeFound,
    SetGalaxyFilterTo_MyAndAllied,
    SetGalaxyDisplayModeTo_MyAndAlliedShips,
    SetGalaxyFilterTo_MobileMilitary,
    SetGalaxyFilterTo_My,
    SetGalaxyDisplayModeTo_MyShips,
    SetGalaxyDisplayModeTo_ResourcesUsed,
    SetGalaxyDisplayModeTo_MetalUsed,
    SetGalaxyDisplayModeTo_CrystalUsed,
    SetGalaxyDisplayModeTo_MyScienceLabs,
    SetGalaxyDisplayModeTo_ScoutsAndMissiles,
    SetGalaxyDisplayModeTo_LastScouted,
    SetGalaxyDisplayModeTo_Starships,
    SetGalaxyDisplayModeTo_IncomingWaves,
    SetGalaxyDisplayModeTo_HostileWormholes,
    SetGalaxyDisplayModeTo_UnexploredWormholes,
    SetGalaxyDisplayModeTo_AllConstructors,
    SetGalaxyDisplayModeTo_HybridHives,
    SetGalaxyDisplayModeTo_HybridFacilities, //end megablock

    CenterOnFriendlyUnits,
    SelectCommandStationOrMobileBuilder,
    SelectScienceLab,
    SelectSpaceDockOrOtherQueueBuilder,
    SelectStarship,
    SelectScout,
    SelectEngineer,
    SelectNextIdleMilitaryUnit,
    SelectAllMilitaryUnits,
    SelectAllIdleMilitaryUnits,
    SelectionModifier_SelectAll,
    SelectionModifier_AddToSelection,
    CenterOnWormhole,
    CenterOnCrystalDeposit,
    CenterOnMetalDeposit,
    SelectHalfOfSelection,
    SelectThirdOfSelection,
    ToggleLowPowerMode,
    Stop,
    ShowUnitGuidesInsteadOfPlanetarySummary,
    ShowPlanetarySummaryInsteadOfUnitGuides,
    Scrap,
    AliasScrap,
    DebugOnlyExportUnitRelativeChart,
    DebugOnlyFreezeGameLoop,
    DebugOnlyExportExcelSecondaries,
    AssignToControlGroup_UKB1,
    AliasAssignToControlGroup,
    GroupMoveModifier,
    FormationMoveModifier,
    FreeRoamingDefenderMoveModifier,
    AttackMove_Modifier,
    WaypointMoveModifier,
    OpenMovementMenuModifier,
    ShowAllSelectionCircles,
    ShowEnergyDisplay,
    ShowShipTargetingInfoDisplay,
    OpenInGameStatsWindow,
    ShowAllMyShipPathLines,
    ShowWormholesOnTopOfShips,
    BuildModifier_AutoPlaceUnitsAtPlanet,
    BuildModifier_Build5,
    BuildModifier_Build10,
    ShowAllPlanetNames,
    GoThroughWormhole,
    SkipMilitaryRelatedExclusionWithDragSelection,
    ShowControlGroupAssignments,
    ShowAttackPowerModifiers,
    HideAllShipTextPopups,
    AliasSimSpeedPlus,
    AliasSimSpeedMinus,

    //begin megablock
    SpecialUnload_MakeUnload_All,
    SpecialUnload_MakeUnload_10,
    SpecialUnload_MakeUnload_50,
    SpecialUnload_CancelUnload, //end megablock

    UnloadAll,
    OpenSpecialUnload,
    CloseContextMenu,
    AdvanceTutorial,
    MakeMiddleMouseScrollingUseMiniMapScale,
    ToggleMinimap,
    OpenDefaultContextMenuWhenHeldWithRightClick,
    OpenDefaultContextMenu,
    OpenMoveContextMenu,
    SetAutoExplore,
    SetAutoGatherKnowledge,
    SelectionContextMenuTop_OpenMoveContextMenu,
    SelectionContextMenuTop_Stop,
    SelectionContextMenuTop_SetAutoExplore,
    SelectionContextMenuTop_SetAutoGatherKnowledge,
    SuppressContextMenuAutoClose,
    ContextMenu_Move_SetDestination,
    ContextMenu_Move_ToggleGroupMove,
    ContextMenu_Move_ToggleFormationMove,
    ContextMenu_Move_ToggleMoveStance,
    ContextMenu_Move_ToggleQueuedMove,
    ContextMenu_Move_Execute,
    ContextMenu_Move_ToggleTreatRightClickAsShiftExecute,
    ContextMenu_Move_ToggleRememberModes,
    ShowContextualHelpTooltip,
    AnswerConfirmPopupAffirmative,
    AnswerConfirmPopupNegative,
    SelectionContextMenuTop_OpenReferenceForShip,
    SelectionContextMenuTop_OpenReferenceForTarget,

    /// <summary>
    /// Length counts every binding above it and can size per-binding tables.
    /// </summary>
    Length
}

public enum KeyBindMappingType
{
	None,
    Keyboard,
    KeyboardModifier1,
    KeyboardModifier2,
    Mouse,
    Joystick,
}

public enum ListboxItemType
{
	None,
	GotoShip,
	GiftShips,
	SelectShipType,
	ChangeGalaxyDisplay,
	GalaxyFindShipType,
	GalaxyFindShip,
	ChangeMinimapDisplay,
	ChangeGalaxyFilter,
	GalaxyFindMobileMilitary,
	GalaxyFindShipShipType,
	ExecuteDelegate,
}

public enum LobbyReadControlsIntoOptionsType
{
    None,
    All,
    MinorFactions,
    AIMods,
    AutoAIProgress,
    EnabledExpansions,
    Basics,
    AIPlots,
    OptionalShipCategories
}

public enum MapStyle
{
    Simple,
    Realistic,
    Simple_Hubs,
    Realistic_Hubs,
    EXP1_Tree,
    EXP1_Spokes,
    EXP1_Snake,
    EXP1_Vines,
    EXP1_Grid,
    EXP2_ConcentricCircles,
    EXP2_XShaped,
    Unknown,
}

public enum MiniMapDisplayMode
{
    Normal,
    MilitaryShips,
    ResourcesAndWormholes,
    EnemyShips,

    Length
}

public enum MinorFactionStance
{
    NeverAMinorFaction,
    EnemyToAll,
    PlayerAlly,
    AIAlly,
    AllyToAll,
}

public enum MultiStageProcessType
{
    None,
    GameInit,
    LoadSavegame,
    StartGameFromLobby,
}

public enum MusicType
{
    Title,
    Ingame,
    GameOver,
}

/// <summary>
/// The byte backing and explicit values fix each message's wire value at one byte, 0 to 255; keep
/// existing numbers unchanged and give new kinds unused values.
/// </summary>
public enum NetworkMessageType : byte
{
    None = 0,

    /// <summary>
    /// In these names the C_ and S_ prefixes mark which side handles the message, except in the
    /// sync group below, where either side may use it.
    /// </summary>
    C_LobbyPlayerNameCheck = 1,
    S_LobbyPlayerConnecting = 2,
    C_LobbyPlayerNumberAssigned = 3,
    C_LobbyGameIsFull = 4,
    S_LobbyPlayerInit = 5,
    C_LobbyPlayerUpdate = 6,
    S_LobbyPlayerUpdate = 7,
    C_LobbyMapUpdate = 8,
    S_LobbyChatMessage = 9,
    C_LobbyChatMessage = 10,
    C_LobbyVersionCheck = 11,

    S_LobbyQueryAllPlanetControl = 12,

    C_BeginGameFromLobby = 13,
    C_LobbyPlanetControlChange = 14,

    S_PlanetControlChangeRequest = 15,
    C_ForceDisconnect = 16,
    C_ReconnectPlayer = 17,

    //these are NOT just from C to S; these are just interfaces that either is expected to be able to make use of
    S_RequestFullSync = 18,
    C_ClearEntireGame = 19,
    C_SyncPlanet = 20,
    C_SyncForegroundObjects = 21,
    C_SyncPlayer = 22,
    C_SyncComplete = 23,

    S_RememberPlayerConnection = 24,

    C_TurnTimer = 25,
    S_TurnStarting = 26,

    C_LobbyReadinessUpdate = 27,
    S_LobbyReadinessUpdate = 28,

    S_ReportPause = 29,
    C_ReportPause = 30,

    S_ChatMessage = 31,
    C_ChatMessage = 32,

    C_LobbyGameOptionsUpdate = 33,

    C_FullSync = 34,

    S_RequestSpeedChange = 35,

    /// <summary>
    /// This value is kept reserved so that 36 is not reused for a different message.
    /// </summary>
    C_Unused = 36,

    S_PingServer = 37,
    C_PingResponse = 38,

    C_PreSync = 39,
    
    C_GameBeingGeneratedByHost = 40,

    S_RequestNetworkChange = 41,
    C_SetNetworkChange = 42,

    S_LoadProgress = 43,
    C_LoadProgress = 44,

    C_SyncJournalEntry = 45,

    C_SyncOptions = 46,

    S_LobbyQueryAllData = 47,
}

public enum NetworkSyncSize
{
    One,
    OneHundred,
    OneThousand,
    
    /// <summary>
    /// Over these six members the number in each name drops by 400 at every step, from 2400 down to
    /// 400.
    /// </summary>
    NOver2400,
    NOver2000,
    NOver1600,
    NOver1200,
    NOver800,
    NOver400
}

public enum OptionalShipCategory
{
    Cloaking,
    Teleporting,
    HeavyDefense,
    Mines,
    Parasites,
    Starships,
    Turrets,
    TractorBeams,

    /// <summary>
    /// Length counts the eight optional categories, which can serve as bit or array indices for
    /// them.
    /// </summary>
    Length
}

public enum PerformanceMode
{
    Insane,
    VeryHigh,
    High,
    Average,
    Low,
    VeryLow,
    ExtremelyLow,
}

public enum PlanetType
{
    None,

    GasGiant,
    Rings,
    Dione,
    Europa,
    Iapetus,
    Neptune,
    TethysRings,
    BlackHole,
    AsteroidBelt,
    Pluto,
    InterstellarGas,
    IKP_RockyDarkMoon,
    IKP_VulcanDiamond,
    IKP_ForestCracked,
    IKP_GasClouds,
    IKP_RockyIcy,

    /// <summary>
    /// Length counts None plus the planet types, 17 values in total.
    /// </summary>
    Length
}

public enum PlanetarySummaryGroupType
{
	ALL,
	MINE,
	ALLIED,
	ENEMY,

    Length
}

public enum PlayerAutoTargetLevel
{
    /// <summary>
    /// Normal is zero, so an uninitialized setting means normal targeting, not None.
    /// </summary>
    Normal,
    None,
    DirectOnly,
}

public enum PlayerType
{
    Closed,
    Open,
    Player,
    AI
}

public enum RunStatus
{
    GameStart,
    Running,
    Paused
}

public enum ScrollingDirection
{
    None,
    Up,
    Down,
    Left,
    Right,
    /// <summary>
    /// Length follows None and the four directions, so it equals 5.
    /// </summary>
    Length
}

public enum ShaderType
{
	/// <summary>
	/// Should never be used. Used because enums can't be null.
	/// </summary>
	Invalid = 0,

	/// <summary>
	/// Black pixels will show through things. For use with things you don't want to appear at ALL on top of other things.
	/// </summary>
	Normal,

	/// <summary>
	/// White pixels will add to things behind these. For things that don't DISPLACE but instead ADD to what's behind (energy beams).
	/// </summary>
	Additive,

	/// <summary>
	/// White pixels partially show through. For things you can only partially see through EG preferred use for this is smoke
	/// </summary>
	PartialBlend,

	/// <summary>
	/// Black pixels keep things black, white is transparent. For using to "erase" or partially obscure - EG preferred use are shadows.
	/// </summary>
	Multiplicative,

	/// <summary>
	/// Black pixels will show through things, but take the "inverse" of the thing behind it. Hide, then draw effect, using an Additive tinted like the inverse of the background's original color. Used for effects you don't want to appear too muddy
	/// </summary>
	InverseAdditive,

	/// <summary>
	/// The biggest of the aberrations, this literally takes the color of ANYTHING behind this and doubles it, to a maximum of white. THis will make red into yellow, for instance
	/// </summary>
	AdditiveDouble,

	/// <summary>
	/// The biggest of ANY of the aberrations, this takes ANY brightness of the color behind this and amplifies it, no matter how bright to begin with. This currently deprecated, as it makes a pretty severe graphical slowdown on anything using it, and it makes even black show through
	/// </summary>
	Experimental,
}

public enum ShipDifficulty
{
    Simple,
    Normal,
    Complex
}

public enum ShipType
{
    None,
    Scout,
    Fighter,
    Raider,
    Constructor,
    Colony_Ship,
    Sniper_Turret,
    Cruiser,
    Tank,
    Command_Station,
    Scout_Starship,
    Resource,
    Sensor,
    Lazer_Gatling,
    Bomber,
    Heavy_Defense,
    Sniper,
    Mine,
    Engineer,
    Gate,
    Armored,
    Anti_Armor,
    Parasite,
    MLRS,
    Raptor,
    Astro_Train,
    Command_Post,
    Plane,
    Shield,
    Data_Center,
    Cutlass,
    Deflector,
    Doomsday,
    Infiltrator,
    Spider,
    Autocannon,
    Teleport_Raider,
    Teleport_Station,
    Bulletproof,
    Electric_Shuttle,
    Advanced_Research,
    Advanced_Factory,
    Ion_Cannon,
    Remains,
    Cloaked,
    MicroFighter,
    EtherJet,
    Vampire,
    Eye_Bot,
    Munitions,
    Metal,
    Crystal,
    Manufactory,
    Energy,
    Science,
    Train_Station,
    Captive_Settlement,
    Counter_Spy,
    SuperFortress,
    Planetary_Cloaker,
    Attrition_Emitter,
    Troop_Accelerator,
    Launched_Missile,
    Force_Field,
    Tractor_Beam,
    Raid_Starship,
    Fleet_Starship,
    Alien_Starship,
    Dreadnought,
    Bomber_Starship,
    Starship_All,
    Turret_All,
    Basic_Turret,
    MLRS_Turret,
    Missile_Turret,
    Laser_Turret,
    Lightning_Turret,
    Counter_Turret,
    Grav_Turret,
    Transport,
    ZenithBombardment,
    ZenithAutoBomb,
    GrenadeLauncher,
    Golem,
    BrokenGolem,
    AlarmPost,
    AlarmPostSpecial,
    RaidEngine,
    Cloaker_Starship,
    ZenithElectricBomber,
    SentinelFrigate,
    Command_Station_Core,
    ZenithMirror,
    ZenithParalyzer,
    ShieldBooster,
    ZenithBeamFrigate,
    ZenithChameleon,
    ZenithPolarizer,
    ZenithViralShredder,
    ImpulseReactionEmitter,
    AcidSprayer,
    FabricatorCore,
    PermaCloaked,
    RallyPost,
    FabricatorExperimental,
    FabricatorExperimentalStarship,
    ExperimentalStarship,
    Experimental,
    ZenithSpaceTime,
    RadarJammer,
    PlanetShieldBooster,
    PlanetShieldInhibitor,
    BlackHoleMachine,
    GravityDrill,
    InterplanetaryMunitions,
    ZenithReserve,
    DistributionNode,
    AISuperTerminal,
    AICoProcessor,
    ControlNode,
    Marauder,
    ResistanceFighter,
    Leech_Starship,
    DysonSpawn,
    ShipModule,
    HeavyBeamTurret,
    Avenger,
    Flak_Turret,
    SubroutineAvatar,
    SubroutineFacility,
    YounglingCommando,
    YounglingTiger,
    EnclaveStarship,
    RegenChamber,
    YounglingVulture,
    YounglingWeasel,
    SpecialWeapon,
    Civilian,
    NeinzulHabitat,
    YounglingNanoswarm,
    Barracks,
    Guardian,
    AIEye,
    AIHunterKiller,
    Carrier,

    /// <summary>
    /// Length is placed after the last ship type and marks the number of values; new types go
    /// directly above it.
    /// </summary>
    Length
}

public enum SoundType
{
    Weapon,
    Explosion,
    Voice,
    Interface,
    ShipSounds,
    Alerts
}

public enum SpecialShader
{
    None,
    UV,
}

public enum SummaryIconType
{
    None,

    FixedNonMilitary,
    MobileNonMilitary,
    FixedMilitary,
    MobileMilitary,
}
