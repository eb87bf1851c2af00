/*
 * Holds the central state of a running match in one partial class, reached through the static
 * Instance. That state covers UI styles and buttons, planets, players, selection, zoom, timing
 * statistics, loading, update and export bookkeeping, and flags shared as statics. Foreground
 * objects live in a dictionary keyed by object number, and TryGetFgObject is the lookup that turns
 * a number into an object or null. DoFullAISync discards every pending AI command, then queues the
 * whole game state in a fixed order: unit scale, planets, units, then players. Completion markers
 * between those groups let the receiver tell the phases apart, and the queue is flushed at the
 * end. SendAIVoiceCommand does not act directly but hands a game command to RequestGameCommand.
 */
using System;

using System.IO;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics;

public partial class Game
{
    /// <summary>
    /// Sizes the three expansion arrays further down as MaxExpansionNumber + 1, so with the value 2
    /// they hold three entries and indices 0 through 2 are valid.
    /// </summary>
    public const int MaxExpansionNumber = 2;

    /// <summary>
    /// Style codes are plain ints from 0 to 9 with no gaps or repeats, so a style is compared by
    /// value and any new style needs an unused number.
    /// </summary>
    public const int STYLE_SINGLE_SELECT_DROPDOWN = 0;
    public const int STYLE_CUSTOM_BUTTON = 1;
	public const int STYLE_FREESTANDING_LARGE_BUTTON = 2;
	public const int STYLE_FREESTANDING_SMALL_BUTTON = 3;
    public const int STYLE_PANEL_TRANS = 4;
    public const int STYLE_PANEL_YELLOW = 5;
    public const int STYLE_PANEL_TEXT = 6;
    public const int STYLE_PANEL_DARKNESS = 7;
    public const int STYLE_BUTTON_HIGHLIGHTED = 8;
    public const int STYLE_SINGLE_SELECT_LABEL = 9;
    public const int MAX_INPROGRESS_WWW = 12;

    /// <summary>
    /// Maps each foreground object's number to the object. The field is readonly, so the dictionary
    /// instance can never be swapped, but entries can still be added and removed. TryGetFgObject
    /// reads it, and DoFullAISync walks every value in it.
    /// </summary>
    public readonly Dictionary<int, ForegroundObject> globalFgObjectsInternal = new Dictionary<int,ForegroundObject>();
    public List<string> ingameMusicList = new List<string>();
    public List<string> ingameMusicRemainingList = new List<string>();
    public List<string> titleMusicList = new List<string>();
    public List<string> titleMusicRemainingList = new List<string>();
    public string victoryMusic = string.Empty, defeatMusic = string.Empty;
    public GameMusic currentMusic;
    public int MapRandomSeed = -1;
    public int BaseStarfieldStyle = 1;
    public int IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = -1;
   	public List<GameButton[]> ButtonRows;
    public GameButton[] GlobalButtonRow;
    public int ButtonSelectedIndex = 0;
    public GameButton ProductionPlayPauseButton;
    public GameButton GiveButton;
    public GameButton UnloadButton;
    public GameButton BuyTechButton;
    public GameListbox PopupListbox;
    public List<GameSmallButton> SmallButtons = new List<GameSmallButton>();
    public List<GameSmallButton> GalaxySmallButtons = new List<GameSmallButton>();
    /// <summary>
    /// These two flags are static, so every Game instance, including one that has replaced
    /// Instance, sees the same values.
    /// </summary>
    public static bool IsFirstOnGUICallOfGUIFrame = false;
    public static bool IsLastOnGUICallBeforeActualRepaint = false;
    /// <summary>
    /// The zoom, priority and other small buttons are static and start as null, so code that
    /// reaches them before they are assigned gets null.
    /// </summary>
    public static GameSmallButton zoom0 = null;
    public static GameSmallButton zoom1 = null;
    public static GameSmallButton zoom2 = null;
    public static GameSmallButton zoom3 = null;
    public static GameSmallButton priority0 = null;
    public static GameSmallButton priority1 = null;
    public static GameSmallButton priority2 = null;
    public static GameSmallButton priority3 = null;
    public static GameSmallButton priority4 = null;
    public static GameSmallButton priority5 = null;
    public static GameSmallButton priority6 = null;
    public static GameSmallButton priority7 = null;
    public static GameSmallButton priority8 = null;
    public static GameSmallButton priority9 = null;
    public static GameSmallButton notes = null;
    public static GameSmallButton combat = null;
    public static GameSmallButton flare = null;
    public static GameSmallButton flareGalaxy = null;
    public static GameSmallButton message = null;
    public static GameSmallButton messageGalaxy = null;
    public static GameSmallButton dispGalaxy = null;
    public static GameSmallButton filterGalaxy = null;
    public List<Planet> planets;
    public List<Planet> HoverPlanetPath = new List<Planet>();
    public int LastCurrentPlanetShipTypesGameSecond = -1;
    /// <summary>
    /// Set only by DoFullAISync, which copies GameSecond into it at the very start of each sync.
    /// </summary>
    private int LastFullAISyncGameSecond = 0;
    public int LastPausedPlanetarySummaryUpdateRealMillisecond = -1001;
    public int LastScoreGameSecond = -1;
    public TechType LastTechType = TechType.CategoryIIthruIII;
    public Dictionary<string, BuyCategory> LastBuyGroupCategories = new Dictionary<string, BuyCategory>();
    public Player[] players;
    public int LastBarracksPlanetIndexSim = -1;
    public List<NextTurnData> NextTurns = new List<NextTurnData>();
    public List<JournalEntry> JournalEntries;
    public int Turn = 1;
    public bool DoFullRunOnCurrentTurn = true;
    public int ShowGuideForMark = -1;
    public bool ShowScore = true, IsGameHost = false;
    public int GameVersionInternal = 1;
    public int CurrentAISyncCycle = 1;
    public int GlobalShipCount = 0;
    public int OverallShipCap = 100;
    /// <summary>
    /// Each of these DateTime.Now initializers runs once per constructed Game, so all of these
    /// timestamps start at the moment that instance was created.
    /// </summary>
    public DateTime LastTurnEnd = DateTime.Now;
    public DateTime LastTriedReconnect = DateTime.Now;
    public System.DateTime MaxProcessCycleTime = DateTime.Now;
    public System.DateTime MaxMoveOtherCycleTime = DateTime.Now;
    public System.DateTime MaxCollisionCycleTime = DateTime.Now;
    public System.DateTime MaxMusicCycleTime = DateTime.Now;
    public System.DateTime MaxRenderTime = DateTime.Now;
    public Dictionary<string, bool> licenseKeys = new Dictionary<string, bool>();
    private bool hasLoadedFirstCriticalData = false;
    public List<GameCommand> ServerCommands = new List<GameCommand>();
    public UnityRenderer renderer = new UnityRenderer();
    public List<UnityEngine.GameObject> audioObjects = new List<UnityEngine.GameObject>();
    public Stopwatch turnSWFull = new Stopwatch();
    public Stopwatch turnSWPart = new Stopwatch();

    private Planet currentPlanet = null;

    /// <summary>
    /// Read-only view of currentPlanet, so outside code can read the current planet but only
    /// members of this class can change it.
    /// </summary>
    public Planet CurrentPlanet
    {
        get
        {
            return currentPlanet;
        }
    }
    private Planet currentPlanetLobby = null;
    private Planet hoverPlanet = null;
    public ZenmevelPoint LastShipPlacementModePoint = ZenmevelPoint.Create(0, 0);
    public DateTime LastShipPlacementModeTime = DateTime.Now;
    public bool LastShipPlacementModeRed = false;
    public string LastShipPlacementModeRedReason = string.Empty;
    public OtherObject LastShipPlacementModeHarvestPoint = null;
    public List<ForegroundObject> selectedObjs = new List<ForegroundObject>();

    /// <summary>
    /// Fixed arrays of 1032 flags, valid for indices 0 through 1031. They are readonly, so the
    /// arrays are never replaced, only their elements change.
    /// </summary>
    public readonly bool[] selectedObjIconsMy = new bool[1032];
    public readonly bool[] selectedObjIconsAllies = new bool[1032];
    public Dictionary<int, bool> selectedObjControlGroups = new Dictionary<int, bool>();
    /// <summary>
    /// Static logging switches that start off and are shared by every Game instance.
    /// </summary>
    public static bool DESYNC_LOG=false;
    public static bool COMMAND_LOG=false;
    public Dictionary<Planet, List<Planet>> lastPlanetPaths;
    public int LastPlanetPathsGameSecond = 0;
    public string NextDebugText = string.Empty, DebugText = string.Empty;
    public bool HasToggledCombatStyle = false;
    public bool IsHUDEnabled = true;
    public static bool IS_STEAM_VERSION = false;
    public static bool IsTrialMode = false, IsExpansionTrial = false;
    public static bool IsUILess = false;
    public int LastResourceGameSecondSim, LastBarracksGameSecondSim;
    public int LastLocalPlayerHomeHit = -1;
    public FInt MaxZoom = FInt.FromParts(0, 8);
    public static GameImage knowledgeImageSmall = null;
    public static GameImage metalImageSmall = null;
    public static GameImage aiLevelImageSmall = null;
    public static GameImage crystalImageSmall = null;
    private static GameImage[] energyImages = null;
    private static Counter energyImageCounter = new Counter(3.0f, 0, 3, false, true);
    public static int currentEnergyImage = 0;
    public static GameImage gameLogo = null, zenmevelLogo = null, vendorLogo = null;
    public int LastScoreY = 700;
    public int ActualWidth, ActualHeight;
    private int LastWidth, LastHeight;
    /// <summary>
    /// Built from exactly two colors, Firebrick and DarkOrange, and shared statically by all
    /// instances.
    /// </summary>
    public static ColorCycle attritionColors = new ColorCycle(new UnityEngine.Color[] {ColorMath.Firebrick, ColorMath.DarkOrange});
    private static GameImage[] gatherPointImages = null;
    private static int currentGatherPointImage = 0;
    private static Counter gatherPointCounter = new Counter(10.0f, 0, 4, true, true);
    public static MiniMap miniMap = null;
    public static ResourceDisplay resourceDisplay = null;
    public static ScoreDisplay scoreDisplay = null;
    public static PlanetarySummary planetarySummary = null;
    public static MissionSummary missionSummary = null;
    public static int MAX_RELATIVE_TIME = 250;
    /// <summary>
    /// These working lists and their index counters are static, so one set is shared by every Game
    /// instance and every caller. The lists are readonly references that are reused in place rather
    /// than reallocated.
    /// </summary>
    private static readonly List<List<Planet>> WorkingSet_GetPathToNearestFriendlyPlanetSimOnly = new List<List<Planet>>();
    private static int nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly = 0;
    private static readonly List<List<Planet>> WorkingSet_GetPathToNearestUnexploredPlanetSimOnly = new List<List<Planet>>();
    private static int nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly = 0;
    private static readonly List<List<Planet>> WorkingSet_GetPathToNearestPlanetInList = new List<List<Planet>>();
    private static int nextRawIndex_GetPathToNearestPlanetInListSim = 0;
    private static readonly List<Planet> Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket = new List<Planet>();
    private static readonly List<Planet> WorkingSet_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket = new List<Planet>();
    private static readonly List<Planet> WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets = new List<Planet>();
    private static readonly List<Planet> WorkingDiscardedSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets = new List<Planet>();
    private static readonly List<Planet> WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets = new List<Planet>();
    public GalaxyDisplayMode GalaxyDisplay;
    public GalaxyDisplayFilter GalaxyFilter;
    public MiniMapDisplayMode MiniMapDisplay;
    public List<IncomingWaveInfo> incomingWaveInfo = new List<IncomingWaveInfo>();
    public List<InboundWave> InboundWaves;
    public List<InboundWave> InboundWavesSorted;
    public readonly List<int> EnemyAttackingPlanetIDsNonSim = new List<int>();
    public MersenneTwister GameRandom;
    public int LocalPlayerNumber;
    private List<TextLine> workingLines = new List<TextLine>();
    private List<int> workingInts = new List<int>();
    private List<ForegroundObject> workingForegoundObjects = new List<ForegroundObject>();
    public ForegroundObject buildingObject;
    public int relatedPlayer;
    private System.DateTime lastDebugTextTime = DateTime.Now;
    private string lastDebugText = string.Empty;
    public bool DebugOutputOn = false, NetworkOutputOn = false;
    public bool IsRendering = false;
    /// <summary>
    /// Zoom starts at Mat.One while the target zoom and its speed start at Mat.Zero.
    /// </summary>
    private FInt zoom = Mat.One;
    private FInt targetZoom = Mat.Zero;
    private FInt targetZoomSpeed = Mat.Zero;
    public FInt StartingScenicZoom = FInt.FromParts(0, 8);
    public FInt WidthScale = Mat.One;
    public FInt WidthScaleF = Mat.One;
    public FInt WidthScaleFGalaxy = Mat.One;
    public FInt WidthScaleFGalaxyLobby = Mat.One;
    public FInt HeightScaleF = Mat.One;
    public FInt HeightScaleFGalaxy = Mat.One;
    public FInt HeightScaleFGalaxyLobby = Mat.One;
    public bool ShowGalaxyView = false, CanTech = false, CanBuy = false, CanUnload = false, CanGive = false;
    public bool SelectedChanged = false, ShipPauseChanged = false;
    public bool IsMouseDownGalaxyView = false;
    private List<string> WorkingStringItemsToRemove = new List<string>();
    public DateTime LastPingSent = DateTime.Now;
    public DateTime LastPingRecieved = DateTime.Now;
    public CurrentOptions Options = new CurrentOptions();
    public ZenmevelPoint[] CircularShipPostionOffsets = ShapeMoveFunctions.WormholeExitOffsets;
    public int LastMessageYOffset = 0;
    public int LastWaveInfoGameSecond;
    public ForegroundObject objectWithCursorOver = null;
    public bool ShowAllSelectionCircles = false;
    public bool ShowEnergyDisplay = false;
    public bool ShowShipTargetingInfoDisplay = false;
    public int SelectionRectangleAllMy = 0, SelectionRectangleAllAllied = 0, SelectionRectangleAllEnemy = 0;
    public int SelectionRectangleMilitaryMy = 0, SelectionRectangleMilitaryAllied = 0, SelectionRectangleMilitaryEnemy = 0;
    public FoWVisibilityType currentVis;
    public int BaseInfoY = 0;
    public bool HadButtonMouseOver = false;
    public GameButtonWindow HighestVisibleGameButton = null;
    public int PlayerTotalPlanetCountSim, EnemyAttackingPlanetCountSim, PlayerMilitaryCountSim, EnemyThreateningCountSim, EnemyAttackingCountSim, EnemyWaveCountSim;
    public ConstructionTemplate ShipPlacementConstructionTemplate = null;
    public ConstructionTemplate DefaultSinglePlacementConstructionTemplate = null;
    public ForegroundUnitType FindShipType;
    public bool IsFindByShipShipType = false;
    public ShipType FindShipShipType;
    public bool SkipNextMouseUp = false;
    public int PutIntoColdStorageCycle = 0;
    public Planet PlanetCurrentlyBeingDragged = null;
    public bool IsMouseDownLeftOnEmpty = false;
    public readonly List<ForegroundObject> removingFG = new List<ForegroundObject>();
    public readonly List<OtherObject> removingOther = new List<OtherObject>();
    public bool IsDrawingMinimap = false;

    private int viewportX, viewportY;
    private int viewportWidth, viewportHeight;//scaled width and height

    private int viewportBaseWidth, viewportBaseHeight;//unscaled width and height
    private int viewportCenterX, viewportCenterY;//scaled x and y centers
    private System.Diagnostics.Stopwatch swProcessing = new System.Diagnostics.Stopwatch();
    private System.Diagnostics.Stopwatch debugTimer = new System.Diagnostics.Stopwatch();
    private long[] lastProcessingTimeByPlanet = new long[500];
    public float GameDeltaTime, RealDeltaTime;
    /// <summary>
    /// Sprite fields named for the powers of two from 2 to 1024; they are unassigned here and stay
    /// null until set.
    /// </summary>
    public SpriteObject sn2, sn4, sn8, sn16,sn32,sn64,sn128,sn256,sn512,sn1024;
    public UnityEngine.Shader ssNormal, ssAdditive, ssPartialBlend, ssMultiplicative, ssInverseAdditive, ssAdditiveDouble, ssExperimental;
    public UnityEngine.GameObject audioObj;
    private readonly ZenmevelCharacterBuffer tempGameCommandBuffer = new ZenmevelCharacterBuffer();
    private readonly ZenmevelCharacterBuffer tempNextTurnDataBuffer = new ZenmevelCharacterBuffer();
    public bool CanDoFullInputCheck = true;
    /// <summary>
    /// One flag per KeyBind value, because the array length is the int value of KeyBind.Length, so
    /// any KeyBind below Length is a valid index.
    /// </summary>
    public bool[] ActiveKeyBinds = new bool[(int)KeyBind.Length];
    public List<KeyBind> KeyBindsActivatedByGUIAliasLastFrame = new List<KeyBind>();
    /// <summary>
    /// Sized to KeyCode_MAX_VALUE + 1 so the largest key code is itself a valid index. The const is
    /// declared a few lines below, which is allowed because consts are compile-time values and not
    /// ordered initializers.
    /// </summary>
    public bool[] ActiveKeyboardKeyCodes = new bool[(int)KeyCode_MAX_VALUE + 1];
    private bool isTargetZooming = false;
    private bool isCenterZooming = false;
    /// <summary>
    /// Upper bound used to size ActiveKeyboardKeyCodes, so any key code above this value would fall
    /// outside that array.
    /// </summary>
    public const UnityEngine.KeyCode KeyCode_MAX_VALUE = UnityEngine.KeyCode.Joystick3Button19;
    public int PlanetPriorityLevel = -1;
    private InputMode inputMode = InputMode.Normal;
    public ZenmevelRectangle SelectionRectangle = ZenmevelRectangle.Create(-1, -1, -1, -1);
    public ZenmevelPoint SelectionOrigin = ZenmevelPoint.Create(0, 0);
    public ZenmevelPoint SelectedCenter = ZenmevelPoint.Create(0, 0);
    public const int MOUSE_BUTTON_LEFT = 0, MOUSE_BUTTON_RIGHT = 1, MOUSE_BUTTON_MIDDLE = 2; //see Input.GetMouseButton on unity
    private ZenmevelPoint lastMiddleDragPoint = ZenmevelPoint.Create(-1000, -1000);
    public ZenmevelPoint nonCenterZoomScreenPoint;
    private DateTime lastZoomTime = DateTime.Now;
    public int lastZoomTableIncrements = -1;
    /// <summary>
    /// Static dictionaries keyed by KeyBind, so the press times they hold are shared across every
    /// Game instance.
    /// </summary>
    private static Dictionary<KeyBind, DateTime> lastButtonDownFirst = new Dictionary<KeyBind, DateTime>();
    private static Dictionary<KeyBind, DateTime> nextToLastButtonDownFirst = new Dictionary<KeyBind, DateTime>();
    private List<ForegroundObject> oldOnScreenFGList = new List<ForegroundObject>();
    private List<OtherObject> oldOnScreenOtherList = new List<OtherObject>();
    public FInt[] zoomTable;
    private float accumulatedCheckZoomTicks = 0.0f;
    private bool lastZoomOut = false;
    /// <summary>
    /// Divides the const GameVersion by 1000.0 and keeps three decimals, so 4000 becomes 4.000.
    /// ToString uses the current culture, so the decimal separator follows the machine's locale.
    /// Because GameVersion is a const, it is already known when this static initializer runs, even
    /// though it is declared lower down.
    /// </summary>
    public static string GameVersionString = (((double)GameVersion) / 1000.0).ToString("0.000");
    public int ProcessCycle = 0;
    public int CurrentCyclesPerTurn = 0;
    public bool WasMusicJustEnabled = false;

    public int LoadingItems = 0, LoadingHighPriorityItems = 0;
    public static int numberOfFrames = 0;
    public static float AverageFramesPerSecond = 0;
    /// <summary>
    /// Four slots for frame counts, indices 0 through 3.
    /// </summary>
    public static int[] FramesPerSecond = new int[4];
    public static int lastUpdateSecond=0;

    public bool RelativeStrengthsSameLevel = false;
    private bool isUnitRelativeExportActive = false;
    private bool isCheckingUnitRelativeExport = false;
    public bool IsExportingUnitRelativeChart = false;
    private List<ForegroundUnitType[]> UnitTypesToExport = new List<ForegroundUnitType[]>();
    private Player[] relativeExportPlayers;
    private List<UnitRelativeStrengthResult> UnitRelativeStrengthResults = new List<UnitRelativeStrengthResult>();
    private List<ForegroundObject> UnitRelativeObjectsToRemove = new List<ForegroundObject>();
    private int unitTypesForExportIndex = -1, unitTypesForExportTimer = 0;
    private int ShipsAdded1 = 0, ShipsAdded2 = 0;
    private string UnitTypesCoreFilename = string.Empty;
    private int UnitTypesForExportCount = 0, UnitTypesExportedCount = 0;
    private int UnitTypesNumberOfCores = 0, UnitTypesCoreIndex = 0;
    private bool UnitRelativeHasFinished = false;

    public bool IsFullStatisticsAndColdStorageTurn = false;
    public List<GameCommand> ClientRequestedCommands = new List<GameCommand>();
    public List<string> ServerReceivingDataLog = new List<string>();
    public StringBuilder ClientReceivingDataLog = new StringBuilder();
    public StringBuilder ClientServerReceivingDataLog = new StringBuilder();
    public StringBuilder ClientMessagesSentToServer = new StringBuilder();
    /// <summary>
    /// Static counters, so they count across every Game instance rather than per match.
    /// </summary>
    private static int RedundantCommandCount=0, CommandSentCount = 0, AICommandSentCount = 0;
    /// <summary>
    /// Static and readonly, so one working list is shared by every instance and reused in place.
    /// </summary>
    private static readonly List<OptionalShipCategoryData> tempOptionalShipCategoryDatas = new List<OptionalShipCategoryData>();
    public MultiStageProcessType CurrentMultiStageProcess, LastGUIMultiStageProcess;
    public int CurrentMultiStageProcessStep = -1, LastGUIMultiStageProcessStep = -1;
    public string CurrentMultiStageProcessMessage = string.Empty;
    public bool MustFullSyncAfterLoad = false;
    public string LoadingGameFilename=string.Empty;
    public string[] LoadingGameMessages=null;
    public int LoadingVersionInternal;
    public int MessageParsingIndex=0;
    /// <summary>
    /// Private state for starting a game from the lobby: a map random generator and two AI home
    /// planets, all null until assigned.
    /// </summary>
    private MersenneTwister StartGameFromLobby_mapRandom=null;
    private Planet StartGameFromLobby_firstAIHomePlanet=null, StartGameFromLobby_secondAIHomePlanet=null;
    public bool HasStartedInit = false;
    /// <summary>
    /// Static step counter, so its progress is shared across Game instances rather than reset by
    /// constructing a new one.
    /// </summary>
    private static int ContinueInitializeGame_DatabaseUpdateStep = 0;
    private readonly ZenmevelCharacterBuffer SendTurnStarting_commandBuffer = new ZenmevelCharacterBuffer();
    public static string[] VendorLines;
    public static string VendorCode = string.Empty;
    public static string VendorURL = "http://www.gamestore.example/store.php";
    public static bool DEBUG_MODE = true;
    public static string StartingDirectory = string.Empty;
    public static bool IsSecondGameOnMachine = false;
    public bool IsSteamVersion = false;
    public bool IsTrialModeBaseGame = false;

    public int LastGameSecondCheckedPerGameSecondEvents;
    public bool IsSimulatingFirstCycleOfThisGameSecond = false;
    public int GameSecond = 0;
    public int GameSecondCycleCount = 0;
    public int NextServerGameSecond = 0;
    public int ProcessingTurn = 0;

    private System.DateTime LastServerPing = System.DateTime.Now;
    public List<VersionData> OfficialUpdates = new List<VersionData>();
    public List<VersionData> BetaUpdates = new List<VersionData>();

    public Dictionary<string, GameImage> LoadingGameImages = new Dictionary<string, GameImage>();
    public Dictionary<string, GameImage> GameImages = new Dictionary<string, GameImage>();
    public Dictionary<string, GameSoundGroup> Sounds = new Dictionary<string, GameSoundGroup>();
    public ProducerConsumerQueue QueueToMainThread = new ProducerConsumerQueue();
    public List<UnityEngine.WWW> inProgressWWWs = new List<UnityEngine.WWW>();
    public GameSettings GameSettings;
    public UnityEngine.GameObject MainCameraObject;
    public UnityEngine.Camera MainCameraCamera;
    public UnityEngine.Transform MainCameraTransform;

    public static int FalsePlayerCount = 0;

    private StringBuilder imagesNotFoundList = new System.Text.StringBuilder();
    public bool TestMode = false;

    public bool IsMenuShowing = false, ShowMenuRegardlessOfWindowState = false;

    public int GameSpeed = 0;

    public static ShipType TestAIType = ShipType.None;

    public Thread MainThread;

    private bool platformSupportsInGameResolutionChanges = false, haveCalculated_platformSupportsInGameResolutionChanges = false;
    private bool isCheckingForUpdate = false;
    private bool hasExternalBeenRun = false;
    private bool hasExternalImporterBeenRun = false;
    public string UpdateCacheFolder = string.Empty;
    public string UpdaterFile = string.Empty;
    public string UpdaterArguments = string.Empty;
    public bool UpdaterNoShell = false;
    public bool HasCanceledUpdate = false;
    public List<VersionData> UpdatesToDownload = new List<VersionData>();
    public List<VersionData> DownloadedUpdates = new List<VersionData>();
    public UnityEngine.WWW UpdateWWW;
    private bool HasCheckedForTagTeamerAI = false;
    private bool RawHasTagTeamerAI = false;
    public Direction gameStartDirection;

    public const int SCREEN_WIDTH = 800, SCREEN_HEIGHT = 600;

    /// <summary>
    /// All three expansion arrays have MaxExpansionNumber + 1 entries, one per expansion index from
    /// 0 up to the maximum. The string and image arrays start with null in every slot.
    /// </summary>
    public static ExpansionsStatus[] ExpansionStatuses = new ExpansionsStatus[MaxExpansionNumber+1];
    public static string[] ExpansionVersions = new string[MaxExpansionNumber + 1];
    public static GameImage[] ExpansionLogos = new GameImage[MaxExpansionNumber + 1];

    /// <summary>
    /// Replaces DebugText only. NextDebugText is left unchanged.
    /// </summary>
    public void SetDebugText(string Text)
    {
        DebugText = Text;
    }

    /// <summary>
    /// A private cap of 32, visible only inside this class.
    /// </summary>
    private const int MAX_ONSCREEN_ALERTS = 32;
    public bool IsApplicationExiting = false;


    /// <summary>
    /// Source value for GameVersionString, which shows it divided by 1000.
    /// </summary>
    public const int GameVersion = 4000;
    /// <summary>
    /// Allowed screen size ranges: height from 600 to 6000 and width from 1024 to 6000. The minimum
    /// width is larger than SCREEN_WIDTH.
    /// </summary>
    public const int MIN_HEIGHT = 600, MAX_HEIGHT = 6000;
    public const int MIN_WIDTH = 1024, MAX_WIDTH = 6000;

    /// <summary>
    /// Layer numbers fit Unity's 0 to 31 layer range, with LAYER_HIDDEN using the highest layer,
    /// 31.
    /// </summary>
    public const int LAYER_NORMAL = 20, LAYER_CLIPPED_TO_GAMEPLAY = 21, LAYER_SECONDARY = 26, LAYER_HIDDEN = 31;
    public ZenmevelPoint SnappedCursorPosition;
    public bool IsRunningCycle = false;
    public int missingTurnCount = 0, maxMissingTurnCount = 0;
    public int LastAutoSaveGameSecond = 0, LastAchievementsGameSecond = 0;
    public int CollisionsSoFar = 0;
    public bool IsPausing = false;
    private int NumberOtherMovingObjects = 0;
    public int NumberAIGuardingShips = 0, NumberAISpecialForcesShips = 0, NumberAIFreeShips = 0, NumberAIColdStorageShips = 0;
    public int GlobalLastFGObjectNumber = 0;
    public int LastAICommand;
    public int ConsecutiveTurnCount = 0;
    public int ServerNextGameSpeedOffset = 0;
    public int AddedNetworkCycles = 0;
    public bool WaitingOnNextTurn = false;
    public bool DisconnectedFromServer = false;
    public bool FreezeGameLoop = false;
    public int NumberOutstandingCollisions = 0;
    public int NumberAIAstroTrains = 0, NumberAIAstroTrainsMoving = 0;
    public int LastProcessCycleMS = 0, MaxProcessCycleMS = 0, MaxProcessCycleCycle = 0, LastMoveOtherCycleMS = 0, MaxMoveOtherCycleMS = 0;
    public int LastCollisionCycleMS = 0, MaxCollisionCycleMS = 0, LastMusicCycleMS = 0, MaxMusicCycleMS = 0;
    public int TotalTurnProcessCycleMS = 0, AvgTurnProcessCycleMS = 0;
    public int LastRenderMS = 0, MaxRenderMS = 0, LastCommandMS = 0, MaxCommandMS = 0;
    public int TotalTurnRenderMS = 0, AvgTurnRenderMS = 0, LastTurnFullMS = 0, MaxTurnFullMS = 0, LastTurnPartMS = 0, MaxTurnPartMS = 0;
    public Tutorial CurrentTutorial = null;
    public RunStatus RunStatus;
    public bool InLobby = false, IsGameOver = false, HasGameOverMusicFinished = false;
    public int NumberOfHumanControlledExtractors, LastNumberOfHumanControlledExtractors;
    private bool debugMeasureTimePerPlanet=false;

    public static bool ApplicationHasFocus = true;
    public static int OnGUICallsSinceApplicationLastGotFocus = 0;
    /// <summary>
    /// Static initializers run in text order and this is the last static field, so the static
    /// fields above it are already set when this first Game is built. Building it runs every
    /// instance field initializer, including the DateTime.Now calls and new collections.
    /// </summary>
    public static Game Instance = new Game();

    /// <summary>
    /// Makes each newly constructed Game the global Instance.
    /// </summary>
    public Game()
    {
        // The most recently constructed Game always wins. Creating a second one redirects every
        // Instance reference, while the static fields stay shared between the two.
        Instance = this;
    }

    /// <summary>
    /// Looks up a foreground object by number. Any negative number returns null without touching
    /// the dictionary, and a number that is not present also returns null, so callers cannot tell
    /// an invalid number from a removed object. Example: -1 gives null straight away, and 7 gives
    /// null unless globalFgObjectsInternal holds key 7.
    /// </summary>
    public ForegroundObject TryGetFgObject(int FgObjectNumber)
    {
        if (FgObjectNumber < 0)
            return null;
        ForegroundObject fg;
        if (this.globalFgObjectsInternal.TryGetValue(FgObjectNumber, out fg))
            return fg;
        return null;
    }

    /// <summary>
    /// Sends the complete game state to the AI loop after throwing away every command already
    /// pending, so the AI rebuilds its view from this sync alone. The order is unit scale, every
    /// planet, a planet-complete marker, every foreground object, every player, and then a
    /// full-complete marker, followed by flushing both queues.
    /// </summary>
    public void DoFullAISync()
    {
        try
        {
            // Recorded before any work, so the timestamp changes even if a later step throws.
            LastFullAISyncGameSecond = GameSecond;
            // The acquired command collection is cleared and then released, and this release must
            // follow the acquire. Together with the next lines, this drops both acquired and
            // queued commands, so nothing stale is sent ahead of the sync.
            AILoop.Instance.AcquireAICommands(true, 10000).Clear();
            AILoop.Instance.ReleaseAICommands(true);
            AILoop.Instance.QueuedCommands.Clear();
            // The first queued item, so the AI receives the unit cap scale type before any planet
            // or unit data.
            AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.SyncUnitScale, new UnitCapScaleData(Instance.Options.UnitCapScale.Type)));

            // Every planet's state is queued in list order. The PlanetSyncComplete marker after
            // the loop tells the AI that all planets have arrived before any unit data follows.
            for (int i = 0; i < this.planets.Count; i++)
            {
                AIPlanet.SendStateToAI(this.planets[i]);
            }
            AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.PlanetSyncComplete));


            // For each object, mission data is queued before state. The refresh flag is then
            // cleared because the object's full state has just been sent.
            foreach (ForegroundObject fg in this.globalFgObjectsInternal.Values)
            {
                AIUnit.SendMissionDataToAI(fg);
                AIUnit.SendStateToAI(fg);
                fg.IsAIRefreshNeeded = false;
            }

            // After units, each player's buy types and then plots are queued, using the global
            // Instance's players rather than this object's field.
            foreach (Player p in Instance.players)
            {
                p.SendBuyTypesToAI();
                p.SendPlotsToAI();
            }

            // The final marker is queued after every planet, unit and player. Only then are the
            // queued commands and the queued unit updates flushed, with true and false passed
            // respectively.
            AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.FullSyncComplete));
            AILoop.Instance.SendAllQueuedAICommands(true);
            AILoop.Instance.SendAllQueuedAIUnitUpdates(false);
        }
        catch (Exception e)
        {
            // Any failure is rethrown as a plain Exception whose message is the original's full
            // ToString text, stack trace included. The original is not attached as InnerException,
            // and its specific exception type is lost to callers.
            throw new Exception(e.ToString());
        }
    }

    /// <summary>
    /// Does not play anything itself. It wraps the voice command's int value in a
    /// PlayAIVoiceCommandServer game command, created with the flag false, and passes it to
    /// RequestGameCommand.
    /// </summary>
    public void SendAIVoiceCommand(AIVoiceCommand Command)
    {
        GameCommand gc = GameCommand.Create(GameCommandType.PlayAIVoiceCommandServer, false);
        gc.Fill((int)Command);
        this.RequestGameCommand(gc);
        return;
    }


}
