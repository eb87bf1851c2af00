/*
 * Holds one planet of the galaxy: its map position and any alternate layout positions, its owner
 * and the owner each player last saw, the units and objects present, and its links to other
 * planets. The constructor (when DoFullInit is set) and ReadStateString both finish with
 * InitializeDependentVariables, which loads the images and builds the per-player PlanetUnitRollup
 * slots that most queries read. A planet built without that step is not ready for those queries.
 * Each frame UpdateNonSim turns stored coordinates into screen coordinates, and the galaxy
 * renderers, GetPlanetSummary and the layout tools read that result. CreateStateString and
 * ReadStateString exchange state as one '|'-separated string whose field positions must match, and
 * ClearAllReferencesToTheHeap empties the instance.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// This encapsulates information about a planet.  The main game database has a list of them.
/// </summary>
public partial class Planet
{
    /// <summary>
    /// Render fills this two-entry array on first use; the destroyed branch picks one of the two
    /// images from the bits of PlanetNumber.
    /// </summary>
    public static GameImage[] ExplodedPlanetImages = null; //this is a static to simplify string copies ever frame.  Applies to all instances.
    /// <summary>
    /// Render loads this the first time it draws a planet that holds a planetary cloaker; after
    /// that every planet reuses the same image.
    /// </summary>
    public static GameImage CloakedPlanetImage = null; //this is a static to simplify string copies ever frame.  Applies to all instances.
    /// <summary>
    /// RenderGalaxyView draws GalaxyImage (or GalaxyHomeImage for home command stations) tinted
    /// with the threat colour, then the matching mask tinted with the owner colour. These statics
    /// are read without a null check, so they must be assigned before the galaxy map draws a planet
    /// that has a command station.
    /// </summary>
    public static GameImage GalaxyImage = null; //this is a static to simplify string copies ever frame.  Applies to all instances.
    public static GameImage GalaxyMaskImage = null; //this is a static to simplify string copies ever frame.  Applies to all instances.
    public static GameImage GalaxyHomeImage = null; //this is a static to simplify string copies ever frame.  Applies to all instances.
    public static GameImage GalaxyHomeMaskImage = null; //this is a static to simplify string copies ever frame.  Applies to all instances.
    /// <summary>
    /// Drawn for planets with no orbital command station or no known owner, and in the lobby.
    /// </summary>
    public static GameImage GalaxySmallImage = null; //this is a static to simplify string copies ever frame.  Applies to all instances.
    public static GameImage ShipIconImage = null;
    public static GameImage ShipIconBorderImage = null;
    public static GameImage StarshipIconImage = null;
    public static GameImage StarshipIconBorderImage = null;
    /// <summary>
    /// RenderGalaxyView also uses this as the marker drawn 10 units right and 10 up from a planet
    /// that has Notes, tinted yellow or orange by Circle.UseAltColorForBuilding.
    /// </summary>
    public static GameImage WarpIconImage = null; //this is a static to simplify string copies ever frame.  Applies to all instances.
    public static GameImage WarpIconBorderImage = null;
    public static GameImage WarpAndShipIconImage = null;
    public static GameImage WarpAndShipIconBorderImage = null;
    public static GameImage WarpAndStarshipIconImage = null;
    public static GameImage WarpAndStarshipIconBorderImage = null;
    /// <summary>
    /// Radius in screen units around a planet's galaxy-map centre; when the mouse is within it,
    /// RenderGalaxyView sets ShowGalaxyTextAbove.
    /// </summary>
    public static int GalaxyRadius = 12; //static to allow quick adjustments

    #region static vars shared across planet instances
    /// <summary>
    /// Scratch tallies that GetPlanetSummary clears and refills once each for own, allied and enemy
    /// ships. The dictionary finds a row by type; the list holds the same rows so they can be
    /// sorted. Both must be cleared together or rows would be counted twice. Being static, they are
    /// shared by every planet.
    /// </summary>
    private static Dictionary<ShipType, ShipCountData> WorkingShipCountData = new Dictionary<ShipType,ShipCountData>();
    private static List<ShipCountData> WorkingShipCountList = new List<ShipCountData>();
    private static Dictionary<int, ShipLevelCountData> WorkingShipLevelCountData = new Dictionary<int, ShipLevelCountData>();
    private static List<ShipLevelCountData> WorkingShipLevelCountList = new List<ShipLevelCountData>();
    /// <summary>
    /// A convenience to allow the same syllables to be used by programmatically-created
    /// planets in tutorial scenarios etc.
    /// </summary>
    public static string[] PlanetNameSyllables = new string[]
    {
        "xi",
        "xu",
        "nu",
        "wa",
        "ne",
        "ver",
        "nei",
        "sho",
        "shu",
        "chu",
        "chr",
        "isi",
        "ini",
        "ar",
        "qa",
        "qu",
        "tin",
        "to",
        "ock",
        "tic",
        "shlo",
        "urn",
        "burn",
        "fen",
        "fu",
        "fi",
        "ifi",
        "iji",
        "onno",
        "has",
        "ha",
        "he",
        "has",
        "ges",
        "gar",
        "gin",
        "fo",
        "quon",
        "er",
        "plu",
        "udon",
        "rex",
        "ly",
        "asi",
        "asno",
        "zup",
        "zor",
        "wep",
        "wig",
        "gin",
        "jo",
        "ban",
        "la",
        "lo",
        "lin",
        "lik",
        "gor",
        "da",
        "do",
        "di",
        "de",
        "du",
        "de",
        "au",
        "ai",
        "ao",
        "ae",
        "ra",
        "re",
        "rae",
        "ri",
        "ro",
        "yo",
        "yi",
        "ye",
        "yae",
        "uo",
        "mb",
        "so",
        "si",
        "se",
        "suo",
        "sa",
        "co",
        "cu",
        "ci",
        "ce",
        "cen",
        "me",
        "ma",
        "mu",
        "mi",
        "bu",
        "ba",
        "bo",
        "bi",
        "vil",
        "kin",
        "kil",
        "swo",
        "mel",
        "mic",
        "mik",
        "mich",
        "mar",
        "et",
        "des",
        "tol",
        "mond",
        "vin",
        "var",
        "char",
        "as",
        "os",
        "is",
        "ael",
        "ca",
        "rin",
        "ther",
        "vold",
        "lu",
        "lau",
        "le",
        "afr",
        "dor",
        "dic",
        "sic",
        "suc",
        "ra",
        "rib",
        "ro",
        "po",
        "ow",
        "tune",
        "ick",
        "loc",
        "sek",
        "aeo",
        "eliu",
        "lar",
        "geo",
        "or",
        "gio",
        "ios",
        "sav",
        "dis",
        "bul",
        "par",
        "isa",
        "aid",
        "din",
        "ash",
        "oor",
        "ori",
        "rew",
        "an",
        "dre",
        "tho",
        "mas",
        "ark",
        "lea",
        "ach",
        "zon",
        "ama",
        "ja",
        "jer",
        "ji",
        "je",
        "jo",
        "ju",
        "ko",
        "ka",
        "ku",
        "ki",
        "ke",
        "na",
        "ni",
        "nu",
        "no",
        "pi",
        "ip",
        "pe",
        "pu",
        "ta",
        "us",
        "ur",
        "uz",
        "uv",
        "ub",
        "un",
        "um",
        "ul",
        "uh",
        "va",
        "ve",
        "vi",
        "vu",
        "vo",
        "wi",
        "wo",
        "za",
        "zi",
        "hag",
        "rev",
        "enan",
        "tus",
        "qui",
        "tch",
        "haa",
        "gen",
        "ti",
        "pih",
        "phi",
        "il",
        "pan",
        "dem",
        "ic",
        "kal",
        "zar",
        "ius",
        "cau",
        "tio",
        "cha",
        "aos",
        "adm",
        "mir",
        "ral",
    };

    /// <summary>
    /// Raw lines of altplanetnames.txt. PrepareAltNamesList reads the file only while this is still
    /// null, then keeps it for the rest of the process.
    /// </summary>
    static string[] AllAltPlanetNames = null; //allows a text file to replace normal planet names.  Useful for professional X universes
    /// <summary>
    /// Working pool rebuilt by each PrepareAltNamesList call. SetAltNameFromList removes each name
    /// it hands out, so no name repeats until the pool is rebuilt.
    /// </summary>
    public static List<string> CurrentAltPlanetNames = null; //allows a text file to replace normal planet names.  Useful for professional X universes

    /// <summary>
    /// A convenience to allow the same set of colors to be used by programmatically-created
    /// planets in tutorial scenarios etc.
    /// </summary>
    public static Color[] PlanetColors = new Color[]
    {
        ColorMath.YellowGreen,
        ColorMath.White,
        ColorMath.Turquoise,
        ColorMath.Tan,
        ColorMath.Thistle,
        ColorMath.Tomato,
        ColorMath.RosyBrown,
        ColorMath.Salmon ,
        ColorMath.SandyBrown,
        ColorMath.SeaGreen,
        ColorMath.PaleVioletRed,
        ColorMath.Orchid,

        //pale
        ColorMath.FromRGB(142, 187, 142),
        ColorMath.FromRGB(78, 117, 71),
        ColorMath.FromRGB(170, 175, 123),
        ColorMath.FromRGB(124, 119, 173),
        ColorMath.FromRGB(125, 76, 108),
        ColorMath.FromRGB(185, 139, 170),
        ColorMath.FromRGB(70, 115, 98),
        ColorMath.FromRGB(59, 67, 97),
        ColorMath.FromRGB(100, 61, 71),
        ColorMath.FromRGB(194, 154, 164),
        ColorMath.FromRGB(170, 112, 105),
    };

    /// <summary>
    /// Static, so every planet shares it. SetNextColor continues from whichever index any planet
    /// took last, and this gives consecutive planets consecutive colours.
    /// </summary>
    private static int LastSetColorIndex = 0;
    /// <summary>
    /// Brightness offset for the pulsing cloaked and destroyed images, shared by all planets. Each
    /// Render call on such a planet steps it, so the pulse runs faster when more of them are drawn
    /// in one frame.
    /// </summary>
    public static int DestroyedOffset = 0;
    public static bool IsDestroyedOffsetCountingUp = true;
    public int StarfieldStyle = 1;

    /// <summary>
    /// Number of alternate layout slots. It bounds the layout index in
    /// DisplayOnly_MoveAlternateLayoutPositionTo and also ends the Units fill loop in
    /// InitializeDependentVariables.
    /// </summary>
    public const int DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS = 10;
    /// <summary>
    /// Slots stay at the zero point until InitializeDependentVariables copies
    /// GalaxyLocationOriginalCenter into each zero slot. CreateStateString saves only slots that
    /// differ from both values.
    /// </summary>
    public ZenmevelPoint[] DisplayOnly_AlternateGalaxyLayoutLocationCenters = new ZenmevelPoint[DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS]; //empty if not in use.
    /// <summary>
    /// Galaxy coordinates, not screen ones. The constructor adds 16 to the given corner, so a
    /// corner of (100, 200) gives a centre of (116, 216).
    /// </summary>
    public ZenmevelPoint GalaxyLocationOriginalCenter;
    /// <summary>
    /// UpdatePositionNonSim rewrites this every frame from the original centre or from the selected
    /// alternate slot, converted to screen units. The layout tools also write trial positions into
    /// it while they search.
    /// </summary>
    public ZenmevelPoint DisplayOnly_EffectiveGalaxyLocationCenter; //the presence of a second monitor means that we need to be able to bring back the galaxy height/width being relative to the UI of this particular window
    /// <summary>
    /// Callers divide this by the current galaxy scale before use. With a scale of 2 the margin
    /// becomes 22 units on each low edge.
    /// </summary>
    private const int DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET = 44; //the galaxy map is clipped by the UI at different views or resolution combos - make no mistake, this is clipping, not cleaning up wild center points that jump outside the viewport

    /// <summary>
    /// Ten colours indexed directly by a planet priority, so a priority must lie in 0–9 before it
    /// is shown in the summary or on the map.
    /// </summary>
    public static Color[] PlanetPriorityColorsInner = new Color[]
    {
        ColorMath.FromRGB(148,148,218),
        ColorMath.FromRGB(141,141,225),
        ColorMath.FromRGB(127,127,239),

        ColorMath.FromRGB(101,178,87),
        ColorMath.FromRGB(83,205,61),
        ColorMath.FromRGB(64,234,32),

        ColorMath.FromRGB(165,134,61),
        ColorMath.FromRGB(194,145,32),
        ColorMath.FromRGB(226,157,0),
        ColorMath.FromRGB(226,89,0),
    };

    /// <summary>
    /// Written as the last field of the state string. ReadStateString treats a missing field as
    /// version 0, and any version below 2 gets the 16-unit corner-to-centre shift.
    /// </summary>
    public const int PLANET_DATA_VERSION = 2; //used to manage legacy data

    public int PlanetNumber;
    public bool IsValidStartingPosition;
    public bool HasFriendlyPathToOtherPlanet;
    public int AIStrengthLevel;
    public int AIStrengthLevelFinal;
    public int AIOriginalTechLevel;
    public int AIDefensiveLevel;
    public int AIUpgradeTechLevelAmount;
    public bool IsCoreAIPlanet;
    public bool WasOriginallyHomePlanet;
    public PlanetType Type;
    /// <summary>
    /// InitializeType sets this only for gas giants, ringed types and the listed moon types. While
    /// it is null, Render draws nothing for the planet.
    /// </summary>
    public GameImage PlanetImage; //resolved at runtime, not serialized
    public float PlanetRotationDegrees;
    public float GalaxyRotationDegrees;
    public bool ShowGalaxyTextAbove;
    public bool UsesDiffuseColor;
    public bool IsObstacle; //true for gas clouds, asteroid fields, and black holes
    /// <summary>
    /// DestroyPlanet sets this only when the planet itself is destroyed. It stops the spin in
    /// UpdateNonSim and is saved in the state string.
    /// </summary>
    public bool IsDestroyed; //changes image, shows on galaxy
    /// <summary>
    /// -1 means the distance has not been worked out.
    /// </summary>
    public int DistanceFromFirstPlanet = -1;
    public int DistanceFromOtherPlanet = -1;
    /// <summary>
    /// Galaxy-map image loaded by InitializeDependentVariables from "GalaxyView/&lt;Type&gt;", or
    /// from the numbered variant path if that image is missing.
    /// </summary>
    public GameImage Image;
    /// <summary>
    /// -1 means the planet is no one's home. Code tests "&gt;= 0" to treat it as a home: the AI
    /// tech icon uses level 5, the AI control command carries the flag, and old saves derive
    /// WasOriginallyHomePlanet from it.
    /// </summary>
    public int PlayerHomePlanet = -1;
    public string Notes = string.Empty;
    /// <summary>
    /// When this is not None, RenderGalaxyView loads the ship's icon and border images on its first
    /// draw and shows them on lobby maps.
    /// </summary>
    public ShipType StartingBonusShipType;
    public GameImage StartingBonusShipTypeImage; //this is a duplicate of the Command Station image so we can show it with the correct
    public GameImage StartingBonusShipTypeBorderImage; //this is a duplicate of the Command Station image so we can show it with the correct
    /// <summary>
    /// With ShowsNonScoutedWormholeLinks off, this flag alone decides KnownToHumans, and both ends
    /// need it before a link line is drawn.
    /// </summary>
    public bool HasEverBeenSeen;

    /// <summary>
    /// Cached width of name
    /// </summary>
    public int NameWidth;

    /// <summary>
    /// Assign through Name so that NameWidth is measured; only ClearAllReferencesToTheHeap writes
    /// the field directly.
    /// </summary>
    private string name = string.Empty;
    /// <summary>
    /// Tint for the planet image. SetRandomColor and SetNextColor change it only when
    /// UsesDiffuseColor is set, and it is saved as an int.
    /// </summary>
    public Color Diffuse = ColorMath.White;

    public int WorkingInt = -1;

    /// <summary>
    /// When true, RenderGalaxyView skips the planet's owner icon for that frame, so the icon
    /// flickers while the local player is under fire.
    /// </summary>
    private bool IsFiredOnDrawSkip = false;
    /// <summary>
    /// Game second of the last attack on the local player here; -1 means never. The flicker runs
    /// for 30 game seconds after it.
    /// </summary>
    public int LocalPlayerLastFiredOn = -1;
    /// <summary>
    /// UpdateNonSim calls Update on this each frame during the fired-on window and sets the skip
    /// flag whenever the result is 1 or more.
    /// </summary>
    private Counter firedOnCounter = new Counter(3f, 0, 2, false, true);
    public int LocalPlayerLastInstaKilled = -1;
    public ForegroundObjectType LocalPlayerLastInstaKilledByType = ForegroundObjectType.None;
    public int LastLocalPlayerCommandHit = -1;
    public bool HasLastLocalPlayerPositions;
    /// <summary>
    /// -1 means never scouted. The summary and map treat values above 0 as scouted, and for planets
    /// not held by the local team they hide units whose ExistedSinceGameSecond is later than this.
    /// </summary>
    public int LastScoutedGameSecond = -1;
    /// <summary>
    /// When set, the galaxy icon switches to the command-station images. DestroyPlanet removes it
    /// when asked to and when it is not immune to nuclear explosions.
    /// </summary>
    public ForegroundObject OrbitalCommandStation;

    /// <summary>
    /// A single list reused across calls. GetPlanetSummary clears and refills it, so callers always
    /// receive the same instance and must not keep an old copy.
    /// </summary>
    private List<TextLine> planetSummary;
    /// <summary>
    /// Variant number in the fallback galaxy image path "GalaxyView/&lt;Type&gt;/&lt;addendum&gt;";
    /// it is saved and restored.
    /// </summary>
    public int ImageTypeAddendum = 1;
    public ZenmevelPoint LastLocalPlayerViewportCenter = ZenmevelPoint.Create(0, 0); //not serialized, set in game
    public FInt LastLocalPlayerZoom = Mat.Zero; //not serialized, set in game
    /// <summary>
    /// -1 means no owner. SetControllingPlayer runs the side effects of a change; ReadStateString
    /// writes the value directly.
    /// </summary>
    public int ControllingPlayer = -1;
    /// <summary>
    /// Indexed by the viewing player's number, each entry is the owner that viewer last saw; -1
    /// means unknown.
    /// </summary>
    public int[] LastKnownControllingPlayers = new int[10];
    /// <summary>
    /// DoNuclearExplosion sets this to 255.
    /// </summary>
    public int WhiteoutAmount = 0;
    /// <summary>
    /// Counts shown over the planet in find-ships input mode; the transport count appears in
    /// brackets.
    /// </summary>
    public int FindCount;
    public int TransportFindCount;
    public bool IsFullColdStorage;
    public int[] GameSecondOfLastViolentUnitDeathByControllingPlayer = new int[10];

    /// <summary>
    /// Holds exactly the FgPlayerUnits and FgColdStorageUnits instances, so every loop over it
    /// visits both lists, and only those two.
    /// </summary>
    public List<ForegroundObject>[] AllUnitLists;
    public List<ForegroundObject> FgPlayerUnits;
    public List<ForegroundObject> FgColdStorageUnits;
    public List<ForegroundObject> FgColdStorageDangerousUnits;
    public List<ForegroundObject> FgColdStorageExtendedMobileMilitary;
    /// <summary>
    /// One rollup per player number. Slots 0–7 each get their own; slots 8 and 9 share one rollup
    /// built for player 8.
    /// </summary>
    public PlanetUnitRollup[] Units = new PlanetUnitRollup[10];

    public List<ForegroundObject> FgMetalHarvesters;
    public List<ForegroundObject> FgMetalProducers;
    public List<ForegroundObject> FgCrystalHarvesters;
    public List<ForegroundObject> FgCrystalProducers;

    public List<ForegroundObject> FgHarvesters;
    public List<ForegroundObject> FgEnergyProducers;
    public List<ForegroundObject> FgEnergyReactorsI, FgEnergyReactorsII, FgEnergyReactorsIII; //set via debug keypress only

    /// <summary>
    /// Unlike most lists here, this and the Counter lists are made at declaration rather than in
    /// the constructor.
    /// </summary>
    public List<ForegroundObject> ForceFieldGenerators = new List<ForegroundObject>();
    public List<ForegroundObject> FgPlanetaryCloakers;

    public List<ForegroundObject> FgWarpGates;
    public List<ForegroundObject> FgWarpGatesWave;
    public List<ForegroundObject> FgWarpGatesReinforce; //in addition to the wave - a sub-type

    public List<ForegroundObject> FgAlarms;
    public List<ForegroundObject> FgMiningGolems;
    public List<ForegroundObject> FgRebellingColonies;
    public List<ForegroundObject> FgTraders;
    public List<ForegroundObject> FgDevourers;
    public List<ForegroundObject> FgEventFlareCreators;
    public List<ForegroundObject> FgWarpJammers;

    public List<ForegroundObject> FgGravitations;
    public List<ForegroundObject> FgGravityDrills;

    public List<ForegroundObject> CounterMissiles = new List<ForegroundObject>();
    public List<ForegroundObject> CounterNegativeEnergy = new List<ForegroundObject>();
    public List<ForegroundObject> CounterSniper = new List<ForegroundObject>();

    public List<ForegroundObject> CommandPosts;
    public List<ForegroundObject> FgCapturablesBad;
    public List<ForegroundObject> FgCapturablesGood;
    public List<ForegroundObject> FgFoldouts;
    public List<ForegroundObject> FgAIWormholes;

    public List<ForegroundObject> FgAICommandShieldingGuardPosts;
    public List<ForegroundObject> FgAIBarracks;

    public List<OtherObject> FgOther;
    public List<OtherObject> FgOtherMoving;
    public List<OtherObject> FgOtherShotsExplosions;

    public List<OtherObject> FgEnergyCapsules;
    public List<OtherObject> FgCrystalDeposits;
    public List<OtherObject> FgWormholes;
    public List<OtherObject> FgResources;

    /// <summary>
    /// Per-animator icon tallies that GetPlanetSummary rebuilds. Each index finds an entry, and the
    /// list beside it keeps the same entries for sorting. The bottom pair holds command stations,
    /// command posts and guardians; the top pair holds every other icon unit.
    /// </summary>
    public Dictionary<ForegroundObjectAnimator, ForegroundObjectAnimatorDisplay> IntelSummaryTopIndex = new Dictionary<ForegroundObjectAnimator, ForegroundObjectAnimatorDisplay>();
    public List<ForegroundObjectAnimatorDisplay> IntelSummaryTopList = new List<ForegroundObjectAnimatorDisplay>();
    public Dictionary<ForegroundObjectAnimator, ForegroundObjectAnimatorDisplay> IntelSummaryBottomIndex = new Dictionary<ForegroundObjectAnimator, ForegroundObjectAnimatorDisplay>();
    public List<ForegroundObjectAnimatorDisplay> IntelSummaryBottomList = new List<ForegroundObjectAnimatorDisplay>();

    public List<string> PresenceAlertLocaValues = new List<string>();
    /// <summary>
    /// AddLinkedPlanet and RemoveLinkedPlanet keep this symmetric with the other planet's list.
    /// </summary>
    public List<Planet> LinkedPlanets = new List<Planet>();
    /// <summary>
    /// ReadStateString also adds each wave it reads to Game.Instance.InboundWaves, so one wave
    /// object is in both lists.
    /// </summary>
    public List<InboundWave> InboundWaves = new List<InboundWave>();
    /// <summary>
    /// Per-player counter, clamped so it never goes below zero.
    /// </summary>
    private int[] playerIncomingWaveCount = new int[10];
    /// <summary>
    /// GetPlanetSummary returns the existing list when this is at or beyond the current GameSecond.
    /// </summary>
    private int LastSummaryGenerationSecond = -1;
    /// <summary>
    /// Per-player priority; -1 means none. Values index PlanetPriorityColorsInner, so they must be
    /// 0–9.
    /// </summary>
    public int[] PlanetPriorities = new int[10];
    /// <summary>
    /// Number of the player who set the matching priority. The summary shows the priority line only
    /// when both values are 0 or more.
    /// </summary>
    public int[] PlanetPriorityLastSetBy = new int[10];
    public List<Flare> Flares = new List<Flare>();

    /// <summary>
    /// Picks the colour of the find count in find-ships mode.
    /// </summary>
    public bool IsFindSelected = true;    
    /// <summary>
    /// Spin in degrees per second of smoothDeltaTime. InitializeType overrides this default for the
    /// image-bearing types.
    /// </summary>
    public float RotationSpeed = 0.72f;
    public int AttackingShipsNonSim;

    /// <summary>
    /// ReadStateString fills this from saved numbers. It does not fill LinkedPlanets, so the ids
    /// are turned into planet links elsewhere.
    /// </summary>
    public List<int> LinkedPlanetIds = new List<int>();
    #endregion

/// <summary>
/// Goes ahead only when Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer equals
/// Game.Instance.LocalPlayerNumber. It then moves the planet in that layout slot with network sync
/// turned on, and otherwise does nothing.
/// </summary>
public void DisplayOnly_MoveAlternateLayoutPositionTo(ZenmevelPoint NewPoint)
    {
        if (Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer != Game.Instance.LocalPlayerNumber)
            return;
        DisplayOnly_MoveAlternateLayoutPositionTo(Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer, NewPoint , true);
    }
    /// <summary>
    /// Checks the slot index, skips a point equal on both axes to the stored one, and rejects
    /// points outside the clipped map. It then stores the point and, if asked, queues a command.
    /// The command sends coordinates multiplied by the galaxy scale: (300, 200) at scale 2 goes out
    /// as (600, 400). Saved layouts use the same scaled form.
    /// </summary>
    public void DisplayOnly_MoveAlternateLayoutPositionTo(int LayoutIndex, ZenmevelPoint NewPoint, bool NeedsSyncAcrossNetwork)
    {
        if (LayoutIndex < 0 || LayoutIndex >= DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS)
            return;

        //we do NOT want to update the location center if it is the same on both axes.  That works
        //fine unless we return to the basic layout, in which case we get redundant calls to
        //RecalculateAdjustedLinesEndpointsForGalaxyViewAlternateLayout.  See FindShipsNGUI.cs for this
        //prevention - we don't want to mess with the equality test there, since in principle it ought to work.
        if (DisplayOnly_AlternateGalaxyLayoutLocationCenters[LayoutIndex].X == NewPoint.X &&
            DisplayOnly_AlternateGalaxyLayoutLocationCenters[LayoutIndex].Y == NewPoint.Y)
            return;

        // Margin in galaxy units: 44 screen units divided by the scale, so 22 at a scale of 2.
        int widthClippingOffset = (DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET / Game.Instance.WidthScaleFGalaxy).IntValue;
        int heightClippingOffset = (DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET / Game.Instance.HeightScaleFGalaxy).IntValue;
        // A rejected point leaves the stored centre unchanged, and no command is sent.
        if (!DisplayOnly_IsPointWithinGalaxyMapBounds(NewPoint, widthClippingOffset, heightClippingOffset))
        {
            return;
        }

        DisplayOnly_AlternateGalaxyLayoutLocationCenters[LayoutIndex] = NewPoint;

        // With false the change stays local and no command is queued.
        if (!NeedsSyncAcrossNetwork)
            return;

        // The command carries the layout index, the planet number and the scaled X and Y, in that
        // order.
        var com = GameCommand.Create(GameCommandType.UpdateAlternateGalaxyLayout, false);
        com.Fill(LayoutIndex, PlanetNumber, (NewPoint.X * Game.Instance.WidthScaleFGalaxy).IntValue, (NewPoint.Y * Game.Instance.HeightScaleFGalaxy).IntValue);        
        Game.Instance.RequestGameCommand(com);
    }

    /// <summary>
    /// Inclusive bounds check. X must lie from widthClippingOffset to widthClippingOffset +
    /// 984/scale, and Y from heightClippingOffset to heightClippingOffset + 726/scale. At scale 1
    /// that gives 44–1028 across and 44–770 down.
    /// </summary>
    private static bool DisplayOnly_IsPointWithinGalaxyMapBounds(ZenmevelPoint PointToCheck, int widthClippingOffset, int heightClippingOffset)
    {
        if (PointToCheck.X < widthClippingOffset || PointToCheck.Y < heightClippingOffset) return false;
        if (PointToCheck.X > widthClippingOffset + (984 / Game.Instance.WidthScaleFGalaxy)) return false;
        if (PointToCheck.Y > heightClippingOffset + (726 / Game.Instance.HeightScaleFGalaxy)) return false;

        return true;
    }

    /// <summary>
    /// Returns true as soon as any other non-obstacle planet's effective centre is closer than 20
    /// by the approximate distance. Obstacles and the planet itself are skipped, and no planets
    /// means false.
    /// </summary>
    private bool DisplayOnly_IsWithinCollisionRadiusOfOthers()
    {
        foreach (Planet planet in Game.Instance.planets)
        {
            if (planet.IsObstacle)
                continue;
            if (planet == this)
                continue;

            if (Mat.ApproxDistanceBetweenPointsFast(DisplayOnly_EffectiveGalaxyLocationCenter, planet.DisplayOnly_EffectiveGalaxyLocationCenter, 40) < 20)
                return true;
        }
        return false;
    }

    /// <summary>
    /// True when any segment crosses a circle of radius 20 around this planet's effective centre;
    /// an empty set gives false.
    /// </summary>
    private bool DisplayOnly_IsWithinCollisionRadiusOfAnyLineInSet(List<RefPair<ZenmevelPoint, ZenmevelPoint>> Lines)
    {
        foreach (RefPair<ZenmevelPoint, ZenmevelPoint> line in Lines)
        {
            if (Mat.LineIntersectsCircle(line.LeftItem, line.RightItem, DisplayOnly_EffectiveGalaxyLocationCenter, 20))
                return true;
        }
        return false;
    }
    
    /// <summary>
    /// Walks outward breadth-first from this planet and re-places linked planets that have at most
    /// two links, so chains fold in beside the planet they hang from. Each new spot is tested
    /// against the map bounds, the other planets and the current link lines. Each accepted spot is
    /// stored in the alternate layout through the public mover, which checks the bounds again and
    /// syncs the move. The same layout-in-use check as the public mover applies.
    /// </summary>
    public void DisplayOnly_AlternateLayoutOperation_PullInChains()
    {
        if (Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer != Game.Instance.LocalPlayerNumber)
            return;
        int widthClippingOffset = (DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET / Game.Instance.WidthScaleFGalaxy).IntValue;
        int heightClippingOffset = (DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET / Game.Instance.HeightScaleFGalaxy).IntValue;

        List<Planet> workingChildren = new List<Planet>();
        List<Planet> alreadyProcessed = new List<Planet>();
        workingChildren.Add(this);
        while (workingChildren.Count > 0)
        {
            Planet parent = workingChildren[0];
            // Reset for each parent but shared by that parent's children, so each later sibling
            // starts its search where the previous one ended.
            int planetPlacementDistance = 40;

            // Gathered once per parent, so the lines reflect positions as they stood before this
            // parent's children moved.
            List<RefPair<ZenmevelPoint, ZenmevelPoint>> collisionLines = DisplayOnly_GetCurrentCollisionLines();
            
            foreach (Planet planet in parent.LinkedPlanets)
            {
                // Planets with more than two links are hubs. They are neither moved nor queued, so
                // the walk stops at them. The start planet is only ever a parent and never moves.
                if (planet.LinkedPlanets.Count > 2)
                    continue;
                if (alreadyProcessed.Contains(planet))
                    continue;

                DisplayOnly_PlacePlanetOnRandomPointAtRadius(parent, planet, planetPlacementDistance);

                // The radius grows after every placement, by a random step from Next(1, 4), so
                // failed tries spiral outward rather than repeat the same ring.
                planetPlacementDistance += Configuration.PermanentRandom.Next(1, 4);
                int loopCounter = 0;
                while (!DisplayOnly_IsPointWithinGalaxyMapBounds(planet.DisplayOnly_EffectiveGalaxyLocationCenter, widthClippingOffset, heightClippingOffset) || 
                    planet.DisplayOnly_IsWithinCollisionRadiusOfOthers() ||
                    planet.DisplayOnly_IsWithinCollisionRadiusOfAnyLineInSet(collisionLines))
                {
                    DisplayOnly_PlacePlanetOnRandomPointAtRadius(parent, planet, planetPlacementDistance);

                    planetPlacementDistance += Configuration.PermanentRandom.Next(1, 4);
                    loopCounter++;
                    // After 10000 failed tries the last spot is kept even if it overlaps; the
                    // mover below still refuses it if it is out of bounds.
                    if (loopCounter > 10000)
                        break;
                }
                // Goes through the public overload, which applies the layout-in-use check, the
                // bounds check and the network sync.
                planet.DisplayOnly_MoveAlternateLayoutPositionTo(planet.DisplayOnly_EffectiveGalaxyLocationCenter);
                workingChildren.Add(planet);
            }

            // The parent leaves the queue after all its children are queued and is marked
            // processed, so later parents never move it again.
            workingChildren.Remove(parent);
            alreadyProcessed.Add(parent);
        }
    }

    /// <summary>
    /// Passing Radius as both the minimum and the maximum puts the planet exactly Radius away from
    /// the stationary planet's effective centre.
    /// </summary>
    private void DisplayOnly_PlacePlanetOnRandomPointAtRadius(Planet StationaryPlanet, Planet PlanetToPlace, int Radius)
    {
        PlanetToPlace.DisplayOnly_EffectiveGalaxyLocationCenter = Mat.GetRandomPointFromCircleCenter(Configuration.PermanentRandom, StationaryPlanet.DisplayOnly_EffectiveGalaxyLocationCenter, Radius, Radius);
    }

    /// <summary>
    /// Footprint for placement by type: 40 for interstellar gas, 80 for asteroid belts, 130 for
    /// other obstacles (black holes) and 34 for ordinary planets. Each value is larger than the
    /// matching GalaxyBlockingRadius.
    /// </summary>
    public int GalaxyPlacementRadius
    {
        get
        {
            if (IsObstacle)
            {
                if (Type == PlanetType.InterstellarGas)
                    return 40; //had to special case these, since they are the same size as a black hole
                else if (Type == PlanetType.AsteroidBelt)
                    return 80;
                else
                    return 130;
            }
            return 34;
        }
    }
    /// <summary>
    /// Blocking radius by type: 25 for gas, 70 for asteroid belts, 110 for other obstacles and 10
    /// for ordinary planets.
    /// </summary>
    public int GalaxyBlockingRadius
    {
        get
        {
            if (IsObstacle)
            {
                if (Type == PlanetType.InterstellarGas)
                    return 25;
                else if (Type == PlanetType.AsteroidBelt)
                    return 70;
                else
                    return 110;
            }
            return 10;
        }
    }

    /// <summary>
    /// Builds one segment for each entry in each planet's LinkedPlanets, from the planet's
    /// effective centre to the linked planet's effective centre. The result feeds the line check in
    /// the chain layout.
    /// </summary>
    private static List<RefPair<ZenmevelPoint,ZenmevelPoint>> DisplayOnly_GetCurrentCollisionLines()
    {
        List<RefPair<ZenmevelPoint, ZenmevelPoint>> collisionLines = new List<RefPair<ZenmevelPoint, ZenmevelPoint>>();

        foreach (Planet currentPlanet in Game.Instance.planets)
        {
            foreach (Planet planet in currentPlanet.LinkedPlanets)
            {
                // The segment's ends hold the effective centres as they are at this moment, so
                // they are screen positions after the last UpdatePositionNonSim.
                RefPair<ZenmevelPoint, ZenmevelPoint> desiredPair = new RefPair<ZenmevelPoint, ZenmevelPoint>(currentPlanet.DisplayOnly_EffectiveGalaxyLocationCenter, planet.DisplayOnly_EffectiveGalaxyLocationCenter);
                foreach (RefPair<ZenmevelPoint, ZenmevelPoint> currentLine in collisionLines)
                {
                    if (desiredPair.LeftItem.X == currentLine.LeftItem.X && desiredPair.LeftItem.Y == currentLine.LeftItem.Y &&
                        desiredPair.RightItem.X == currentLine.RightItem.X && desiredPair.RightItem.Y == currentLine.RightItem.Y)
                        continue;
                }
                collisionLines.Add(desiredPair);
            }
        }

        return collisionLines;
    }

    /// <summary>
    /// Builds all unit and object lists empty and sets the per-player arrays to -1. When DoFullInit
    /// is false, images and rollups wait for a later InitializeDependentVariables call, as made by
    /// ReadStateString.
    /// </summary>
    public Planet(int PlanetNumber, int GalaxyNonCenterX, int GalaxyNonCenterY, PlanetType Type, int ImageTypeAddendum, bool DoFullInit)
    {
        this.Type = Type;
        this.ImageTypeAddendum = ImageTypeAddendum;
        // The inputs are the top-left corner of a 32-unit cell; adding 16 stores its centre.
        GalaxyLocationOriginalCenter = ZenmevelPoint.Create(GalaxyNonCenterX + 16, GalaxyNonCenterY + 16);

        FgPlayerUnits = new List<ForegroundObject>();
        FgColdStorageUnits = new List<ForegroundObject>();
        FgColdStorageDangerousUnits = new List<ForegroundObject>();
        FgColdStorageExtendedMobileMilitary = new List<ForegroundObject>();

        FgMetalHarvesters = new List<ForegroundObject>();
        FgMetalProducers = new List<ForegroundObject>();
        FgCrystalHarvesters = new List<ForegroundObject>();
        FgCrystalProducers = new List<ForegroundObject>();

        FgHarvesters = new List<ForegroundObject>();
        FgEnergyProducers = new List<ForegroundObject>();
        FgEnergyReactorsI = new List<ForegroundObject>();
        FgEnergyReactorsII = new List<ForegroundObject>();
        FgEnergyReactorsIII = new List<ForegroundObject>();

        FgPlanetaryCloakers = new List<ForegroundObject>();

        FgWarpGates = new List<ForegroundObject>();
        FgWarpGatesWave = new List<ForegroundObject>();
        FgWarpGatesReinforce = new List<ForegroundObject>();

        FgAlarms = new List<ForegroundObject>();
        FgMiningGolems = new List<ForegroundObject>();
        FgRebellingColonies = new List<ForegroundObject>();
        FgTraders = new List<ForegroundObject>();
        FgDevourers = new List<ForegroundObject>();
        FgEventFlareCreators = new List<ForegroundObject>();
        FgWarpJammers = new List<ForegroundObject>();

        FgGravitations = new List<ForegroundObject>();
        FgGravityDrills = new List<ForegroundObject>();
        FgCapturablesBad = new List<ForegroundObject>();
        FgCapturablesGood = new List<ForegroundObject>();
        CommandPosts = new List<ForegroundObject>();
        FgFoldouts = new List<ForegroundObject>();
        FgAIWormholes = new List<ForegroundObject>();

        FgAICommandShieldingGuardPosts = new List<ForegroundObject>();
        FgAIBarracks = new List<ForegroundObject>();

        this.PlanetNumber = PlanetNumber;

        FgOther = new List<OtherObject>();
        FgOtherMoving = new List<OtherObject>();
        FgOtherShotsExplosions = new List<OtherObject>();

        FgEnergyCapsules = new List<OtherObject>();
        FgCrystalDeposits = new List<OtherObject>();

        FgWormholes = new List<OtherObject>();
        FgResources = new List<OtherObject>();

        // The array references the two list instances just created, so clearing or filling
        // FgPlayerUnits shows through AllUnitLists at once.
        AllUnitLists = new List<ForegroundObject>[]
        {
            FgPlayerUnits,
            FgColdStorageUnits,
        };
        // All three arrays have 10 entries, so one loop over LastKnownControllingPlayers.Length
        // sets every slot of each to -1, meaning unknown or unset.
        for ( int i = 0; i < LastKnownControllingPlayers.Length; i ++ )
        {
            LastKnownControllingPlayers[i] = -1;
            PlanetPriorities[i] = -1;
            PlanetPriorityLastSetBy[i] = -1;
        }

        // Without this call the Units slots stay null, and anything reading Units[n] fails until
        // InitializeDependentVariables runs.
        if ( DoFullInit )
        {
            this.InitializeDependentVariables();
        }
    }
    /// <summary>
    /// Predicts AI reinforcement. The first AI player must own, on its team, a reinforce warp gate
    /// here; without one the answer is false. It is then true if that AI's rollup lists enemy major
    /// weapons, or if enemy starships × 25 plus other enemy units reach 50, here or on any linked
    /// planet. It is also true if any linked planet is not held by the AI team. Example: 1 starship
    /// plus 25 units gives 50, so true; 49 units alone gives false.
    /// </summary>
    public bool IsLikelyToReinforce
    {
        get
        {
            // The first player of type AI in the players list; its rollup and team decide every
            // test below.
            Player analPlayer = null;
            foreach (Player player in Game.Instance.players)
            { 
                if (player.Type == PlayerType.AI)
                {
                    analPlayer = player;
                    break;
                }
            }

            // Computed but not used by the tests that follow.
            bool hasAIControl = false;
            if (ControllingPlayer >= 0)
            {
                Player controllingPlayer = Game.Instance.players[ControllingPlayer];
                hasAIControl = controllingPlayer.Type == PlayerType.AI;
            }

            // The rollup seen from the AI's side, so its Enemy lists hold what opposes the AI.
            PlanetUnitRollup thisTeamRollup = this.Units[analPlayer.Number];
            
            bool hasWave = false;
            foreach (ForegroundObject gate in FgWarpGatesReinforce)
            { 
                if (Player.AreSameTeam(gate.PlayerNumber, analPlayer.Number))
                {
                    hasWave = true;
                    break;
                }
            }
            if (!hasWave)
                return false;

            if (thisTeamRollup.EnemyMajorWeapons.Count > 0)
                return true;
            int totalHereJustAIHere = thisTeamRollup.EnemyStarships.Count * 25 + thisTeamRollup.EnemyUnits.Count;
            if (totalHereJustAIHere >= 50)
                return true;

            // Linked planets are checked with the same thresholds, so a strong force next door
            // also counts.
            foreach (Planet linked in LinkedPlanets)
            {
                if (!Player.AreSameTeam(linked.ControllingPlayer, analPlayer.Number))
                    return true;

                thisTeamRollup = linked.Units[analPlayer.Number];
                if (thisTeamRollup.EnemyMajorWeapons.Count > 0)
                    return true;
                totalHereJustAIHere = thisTeamRollup.EnemyStarships.Count * 25 + thisTeamRollup.EnemyUnits.Count;
                if (totalHereJustAIHere >= 50)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// The option shows every link; without it, both planets must have been seen.
    /// </summary>
    public static bool HumansCanSeeLinkTo(Planet planet, Planet otherPlanet)
    {
        if (Game.Instance.Options.ShowsNonScoutedWormholeLinks)
            return true;

        return planet.HasEverBeenSeen && otherPlanet.HasEverBeenSeen;
    }
    public bool HumansCanSeeLinkTo(Planet otherPlanet)
    {
        return HumansCanSeeLinkTo(this, otherPlanet);
    }

    /// <summary>
    /// Same rule for one planet: the option, or HasEverBeenSeen.
    /// </summary>
    public bool KnownToHumans()
    {
        if (Game.Instance.Options.ShowsNonScoutedWormholeLinks)
            return true;
   
        return HasEverBeenSeen;
    }

    public string Name
    {
        get
        {
            return name;
        }
        // Measures the text in the MediumInfo font once per assignment, so every name change needs
        // Game.Instance.renderer to be available.
        set
        {
            name = value;
            NameWidth = Game.Instance.renderer.MeasureGUIText(name, FontType.MediumInfo).Width; //this way it won't have to do it every draw
        }
    }

    /// <summary>
    /// Uses the owner the local player last saw, not the live owner. White stands for "unknown",
    /// and RenderGalaxyView tests for white to decide whether to draw the owner icon.
    /// </summary>
    public Color ControllingPlayerColor
    {
        get
        {
            int candidateCPlayer = LastKnownControllingPlayers[Game.Instance.LocalPlayerNumber];
            if (candidateCPlayer < 0)
                return ColorMath.White;
            else
                return Game.Instance.players[candidateCPlayer].Color;
        }
    }

    /// <summary>
    /// Changes the owner and runs the side effects: AI guard orders may be dropped, each viewer's
    /// last-known owner is updated, capturable units pass to the new owner, the AI loop is told,
    /// and lobby readiness is reset. Setting the current owner again, or any owner on an obstacle,
    /// does nothing.
    /// </summary>
    public void SetControllingPlayer(int PlayerField)
    {
        if (PlayerField == ControllingPlayer)
            return; //already good!

        if (IsObstacle)
            return; //do not permit obstacle control

        int oldController = ControllingPlayer;
        ControllingPlayer = PlayerField;
 
        // If the old owner's number is 8 or higher, there is a 50% chance that every AI unit here
        // drops its guard target.
        if (oldController >= 8 && Game.Instance.GameRandom.Next(0, 100) < 50)
        { 
            //forget guard targets here
            foreach (ForegroundObject unit in FgPlayerUnits)
            { 
                if (unit.Player == null || unit.Player.Type != PlayerType.AI)
                    continue;
                if (unit.GuardingObject != null)
                    unit.SetGuardingObject(null, true);
            }
        }

        // Updates each viewer index i. In the lobby an owner in 0–7 is shown to everyone.
        // Otherwise a viewer learns the change when fog is neither Full nor Extra, when its team
        // has a non-blind ship here, or when it is on the old owner's team. Viewers who meet none
        // of these keep the stale value.
        for (int i = 0; i < LastKnownControllingPlayers.Length; i++)
        {
            if (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame && ControllingPlayer >= 0 && ControllingPlayer < 8)
                LastKnownControllingPlayers[i] = ControllingPlayer;
            else if ((Game.Instance.Options.FowType != FogOfWarType.Full && 
                Game.Instance.Options.FowType != FogOfWarType.Extra) ||  
                DoesPlayersTeamHaveNonBlindShipHere(i) ||
                Player.AreSameTeam(oldController, i))
                LastKnownControllingPlayers[i] = ControllingPlayer;
        }

        // Units of a type captured on an ownership change pass to the new controller: they leave
        // the old owner's and the planet's lists, take the new owner's unit data and join again.
        // A type that unlocks a ship type draws a bonus type of the game's expansions that the new
        // owner lacks, as the start planets get theirs, and a type that replicates gives each
        // other human player one of its own.
        if (ControllingPlayer >= 0)
        {
            Player capturer = Game.Instance.players[ControllingPlayer];
            // ToArray takes a snapshot, because each captured unit is taken off this planet and
            // put back, which changes FgPlayerUnits during the loop.
            foreach (ForegroundObject unit in FgPlayerUnits.ToArray())
            {
                // Units the new owner already has, and types not captured on an ownership change,
                // stay as they are.
                if (unit.PlayerNumber == ControllingPlayer || !unit.UnitData.IsCapturedOnPlanetOwnershipChange)
                    continue;
                unit.Player.RemoveShip(unit);
                unit.SetCurrentPlanet(null, false, true);
                unit.PlayerNumber = ControllingPlayer;
                // The unit takes the capturer's unit data for its type, so the capturer's upgrades
                // and stats apply from now on.
                unit.UnitData = capturer.UnitTypes[unit.Type];
                unit.SetCurrentPlanet(this, false, true);
                capturer.AddShip(unit);
                // Picks random bonus types again and again until UnlockBonusShipType accepts one.
                if (unit.UnitData.UnlocksShipTypeOnCapture)
                    while (!capturer.UnlockBonusShipType(DatabaseContent.CurrentBonusShipTypes[Game.Instance.GameRandom.Next(0, DatabaseContent.CurrentBonusShipTypes.Count)])) ;
                // Replication happens only when a human captures the unit. Each other human player
                // gets one of the same type at the unit's position.
                if (unit.UnitData.ReplicatesForEachHumanPlayerWhenCaptured && capturer.Type == PlayerType.Player)
                    foreach (Player p in Game.Instance.players)
                        if (p != capturer && p.Type == PlayerType.Player)
                            Cheats.BuyShip(unit.Type, p.Number, PlanetNumber, unit.LocationCenter);
            }
        }

        // Tells the AI the planet number, the new owner, and whether this is a home planet.
        AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.PlanetControl, PlanetNumber, ControllingPlayer, this.PlayerHomePlanet >= 0));

        if (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame)
            LobbyPlayer.Instance.ClearPlayerReadiness();
    }

    /// <summary>
    /// A negative player number gives false. No upper check is made, so the number must be below
    /// 10.
    /// </summary>
    public bool DoesPlayersTeamHaveNonBlindShipHere(int PlayerNumber)
    {
        if (PlayerNumber < 0)
            return false;
        return Units[PlayerNumber].HumanAlliedNonBlind.Count > 0;
    }

    public bool DoesPlayerHaveShipHere(int PlayerNumber)
    {
        if (PlayerNumber < 0)
            return false;
        return Units[PlayerNumber].Units.Count > 0;
    }

    public bool DoesAnotherTeamHaveDangerousShipHere(int PlayerNumber)
    {
        if (PlayerNumber < 0)
            return false;
        // Cold-storage dangerous units count for every player, whatever their side.
        return Units[PlayerNumber].EnemyDangerousUnits.Count + FgColdStorageDangerousUnits.Count > 0;
    }

    /// <summary>
    /// Same count as DoesAnotherTeamHaveDangerousShipHere, as a number; 0 for a negative player.
    /// RenderGalaxyView shows it under the planet.
    /// </summary>
    public int GetDangerousEnemyShipCount(int PlayerNumber)
    {
        if ( PlayerNumber < 0 )
            return 0;
        return Units[ PlayerNumber ].EnemyDangerousUnits.Count + this.FgColdStorageDangerousUnits.Count;
    }

    /// <summary>
    /// Ensures that both sides have the same info.  We do this instead of linkedPlanetIds so we never forget one
    /// </summary>
    public void AddLinkedPlanet( Planet p )
	{
		// Obstacles are never linked and self-links are refused. Contains checks stop duplicates,
		// so linking twice or from either end leaves exactly one entry on each side.
		if (this.IsObstacle || p.IsObstacle || this == p)
			return; //don't let an infinite loop of links happen :)
		if ( !p.LinkedPlanets.Contains( this ) )
			p.LinkedPlanets.Add( this );
		if ( !this.LinkedPlanets.Contains( p ) )
			this.LinkedPlanets.Add( p );
	}

    /// <summary>
    /// Removes the link from both sides; a link that is missing on either side is simply skipped
    /// there.
    /// </summary>
    public void RemoveLinkedPlanet(Planet p)
    {
        if (p.LinkedPlanets.Contains(this))
            p.LinkedPlanets.Remove(this);
        if (this.LinkedPlanets.Contains(p))
            this.LinkedPlanets.Remove(p);
    }

    /// <summary>
    /// Basic warp detectors here let the map count inbound waves.
    /// </summary>
    public bool DoesPlayersTeamHaveWarpDetectorHere( int PlayerNumber )
	{
        if (PlayerNumber < 0)
            return false;
        return Units[PlayerNumber].AlliedWarpDetectors.Count > 0;
	}

    public bool DoesPlayersTeamHaveAdvancedWarpDetectorHere(int PlayerNumber)
    {
        if (PlayerNumber < 0)
            return false;
        return Units[PlayerNumber].AlliedAdvancedWarpDetectors.Count > 0;
    }

    /// <summary>
    /// Clamps at zero: a decrement from 0 gives -1, which resets to 0, so extra decrements never
    /// build up a debt.
    /// </summary>
    public void IncrementPlayerIncomingWaveCount( int PlayerNumber, bool IsPositive )
    {
        if (IsPositive)
            this.playerIncomingWaveCount[PlayerNumber]++;
        else
            this.playerIncomingWaveCount[PlayerNumber]--;

        if (this.playerIncomingWaveCount[PlayerNumber] < 0)
            this.playerIncomingWaveCount[PlayerNumber] = 0;
    }

    public bool DoesPlayerHaveIncomingWaveHere(int PlayerNumber)
    {
        return this.playerIncomingWaveCount[PlayerNumber] > 0;
    }

	/// <summary>
    /// This is not threadsafe - you MUST call this from the UI thread.
    /// </summary>
    public List<TextLine> GetPlanetSummary(UnityRenderer R)
    {
        // Made on first use and then reused for every call.
        if (planetSummary == null)
            planetSummary = new List<TextLine>();
        if (LastSummaryGenerationSecond >= Game.Instance.GameSecond)
            return planetSummary;

        IntelSummaryTopIndex.Clear();
        IntelSummaryTopList.Clear();
        IntelSummaryBottomIndex.Clear();
        IntelSummaryBottomList.Clear();

        planetSummary.Clear();
        // True when the local team owns the planet. Most choices below change on it: fuller enemy
        // intel, income in place of scouting age, and harvester counts.
        bool doILikeThisPlanet = Player.AreSameTeam(ControllingPlayer, Game.Instance.LocalPlayerNumber);
        // Owning the planet counts as having seen it, even if it was never scouted.
        bool hasThereEverBeenSeen = LastScoutedGameSecond > 0 || doILikeThisPlanet;
        // With LastScoutedGameSecond at -1 this is GameSecond + 1, but it is only shown when the
        // planet has been seen.
        int elapsedSeconds = Game.Instance.GameSecond - LastScoutedGameSecond;

        // The key "Nm" marks the name line; the icon rows are inserted right after it at index 1.
        planetSummary.Add(new TextLine("Nm", Language.Current.GetValue("PlanetIntel1") + Name + Language.Current.GetValue("PlanetIntel2"), FontType.MediumTooltip, ColorMath.A150Gray, 450));
        if (Notes != string.Empty)
        {
            planetSummary.Add(new TextLine(string.Empty, Language.Current.GetValue("PlanetNotes"), FontType.MediumTooltip, ColorMath.White, 450));
            planetSummary.Add(new TextLine(string.Empty, Notes, FontType.SmallInfo, ColorMath.White, 450));
        }

        #region My Ships
        WorkingShipCountData.Clear();
        WorkingShipCountList.Clear();
        List<ForegroundObject> workingListInstance = null;
        for (int listOfList = 0; listOfList < AllUnitLists.Length; listOfList++)
        {
            workingListInstance = AllUnitLists[listOfList];

            foreach (ForegroundObject planetObject in workingListInstance)
            {
                // Own units only: minor factions, dead units, units to be removed and icon units
                // are left out. Icon units are tallied separately further down.
                if (planetObject.PlayerNumber != Game.Instance.LocalPlayerNumber ||
                    planetObject.ActionStatus == ActionStatus.MinorFaction ||
                    planetObject.Health <= 0 ||
                    planetObject.ToBeRemoved ||
                    planetObject.UnitData.ShowIconOnIntelSummary)
                    continue;

                // Rows are keyed by IntelShipTypeMyTeam, so several unit types can share one row
                // and one count.
                if (WorkingShipCountData.ContainsKey(planetObject.UnitData.IntelShipTypeMyTeam))
                    WorkingShipCountData[planetObject.UnitData.IntelShipTypeMyTeam].ShipCount++;
                else
                {
                    ShipCountData row = new ShipCountData(planetObject.UnitData.IntelShipTypeMyTeam);
                    WorkingShipCountData[planetObject.UnitData.IntelShipTypeMyTeam] = row;
                    WorkingShipCountList.Add(row);
                }
            }
        }

        // Sorting by display string keeps the order alphabetical and stable from one refresh to
        // the next.
        WorkingShipCountList.Sort(delegate(ShipCountData s1, ShipCountData s2) { return s1.ShipTypeString.CompareTo(s2.ShipTypeString); });
        string yourMobileMilitaryString = string.Empty;
        string yourStationsAndOtherStuffString = string.Empty;

        int currentRowMM = 0;
        int currentRowSA = 0;
        // Rows go either to the mobile-military string or to the other string, four entries per
        // line. Five rows A–E come out as "A    B    C    D" on one line and "E" on the next.
        foreach (ShipCountData row in WorkingShipCountList)
        {
            if (DatabaseContent.MobileMilitaryShipTypes.ContainsKey(row.ShipType))
            { 
                if (yourMobileMilitaryString != string.Empty)
                {
                    if (currentRowMM == 4)
                    {
                        currentRowMM = 0;
                        yourMobileMilitaryString += "\n";
                    }
                    else
                        yourMobileMilitaryString += "    ";
                }
                yourMobileMilitaryString += row.ShipTypeString + ": " + row.ShipCount;
                currentRowMM++;
            }
            else
            {
                if (yourStationsAndOtherStuffString != string.Empty)
                {
                    if (currentRowSA == 4)
                    {
                        currentRowSA = 0;
                        yourStationsAndOtherStuffString += "\n";
                    }
                    else
                        yourStationsAndOtherStuffString += "    ";
                }
                yourStationsAndOtherStuffString += row.ShipTypeString + ": " + row.ShipCount;
                currentRowSA++;
            }
        }

        // The blank TinyBold line is a spacer. The header is added once, whichever of the two
        // strings exists.
        if (yourMobileMilitaryString != string.Empty)
        {
            planetSummary.Add(new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black));
            planetSummary.Add(new TextLine(string.Empty, Language.Current.GetValue("YourShips"), FontType.MediumTooltip, ColorMath.YouBlue, 450)); 
            planetSummary.Add(new TextLine(string.Empty, yourMobileMilitaryString, FontType.MediumSmallerInfo, ColorMath.YouBlue, 450));
        }
        if (yourStationsAndOtherStuffString != string.Empty)
        {
            // Add the header here only if the mobile-military block above did not already add it.
            if (yourMobileMilitaryString == string.Empty)
            {
                planetSummary.Add(new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black));
                planetSummary.Add(new TextLine(string.Empty, Language.Current.GetValue("YourShips"), FontType.MediumTooltip, ColorMath.YouBlue, 450)); 
            }
            planetSummary.Add(new TextLine(string.Empty, yourStationsAndOtherStuffString, FontType.MediumSmallerInfo, ColorMath.YouBlue, 450));
        }
        #endregion

        #region Allied Ships
        // Allied tally: minor-faction units count only when their stance is PlayerAlly. Other
        // units must be on the local team but not belong to the local player.
        WorkingShipCountData.Clear();
        WorkingShipCountList.Clear();
        workingListInstance = null;
        MinorFactionStance minorFactionStance;
        for (int listOfList = 0; listOfList < AllUnitLists.Length; listOfList++)
        {
            workingListInstance = AllUnitLists[listOfList];

            foreach (ForegroundObject planetObject in workingListInstance)
            {
                if (planetObject.Health <= 0 ||
                    planetObject.ToBeRemoved ||
                    planetObject.UnitData.ShowIconOnIntelSummary)
                    continue;
                // Minor factions are judged by stance, not by player number.
                if (planetObject.ActionStatus == ActionStatus.MinorFaction)
                {
                    minorFactionStance = planetObject.UnitData.MinorFactionStance;
                    if (minorFactionStance != MinorFactionStance.PlayerAlly)
                        continue;
                }
                else if (planetObject.PlayerNumber == Game.Instance.LocalPlayerNumber ||!Player.AreSameTeam(planetObject.PlayerNumber, Game.Instance.LocalPlayerNumber))
                    continue;

                if (WorkingShipCountData.ContainsKey(planetObject.UnitData.IntelShipTypeMyTeam))
                    WorkingShipCountData[planetObject.UnitData.IntelShipTypeMyTeam].ShipCount++;
                else
                {
                    ShipCountData row = new ShipCountData(planetObject.UnitData.IntelShipTypeMyTeam);
                    WorkingShipCountData[planetObject.UnitData.IntelShipTypeMyTeam] = row;
                    WorkingShipCountList.Add(row);
                }
            }
        }

        WorkingShipCountList.Sort(delegate(ShipCountData s1, ShipCountData s2) { return s1.ShipTypeString.CompareTo(s2.ShipTypeString); });
        string alliedMobileMilitaryString = string.Empty;
        string alliedStationsAndOtherStuffString = string.Empty;

        currentRowMM = 0;
        currentRowSA = 0;
        foreach (ShipCountData row in WorkingShipCountList)
        {
            if (DatabaseContent.MobileMilitaryShipTypes.ContainsKey(row.ShipType))
            { 
                if (alliedMobileMilitaryString != string.Empty)
                {
                    if (currentRowMM == 4)
                    {
                        currentRowMM = 0;
                        alliedMobileMilitaryString += "\n";
                    }
                    else
                        alliedMobileMilitaryString += "    ";
                }
                alliedMobileMilitaryString += row.ShipTypeString + ": " + row.ShipCount;
                currentRowMM++;
            }
            else
            {
                if (alliedStationsAndOtherStuffString != string.Empty)
                {
                    if (currentRowSA == 4)
                    {
                        currentRowSA = 0;
                        alliedStationsAndOtherStuffString += "\n";
                    }
                    else
                        alliedStationsAndOtherStuffString += "    ";
                }
                alliedStationsAndOtherStuffString += row.ShipTypeString + ": " + row.ShipCount;
                currentRowSA++;
            }
        }

        if (alliedMobileMilitaryString != string.Empty)
        {
            planetSummary.Add(new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black));
            planetSummary.Add(new TextLine(string.Empty, Language.Current.GetValue("AlliedShips"), FontType.MediumTooltip, ColorMath.AlliesYellow, 450));
            planetSummary.Add(new TextLine(string.Empty, alliedMobileMilitaryString, FontType.MediumSmallerInfo, ColorMath.AlliesYellow, 450));
        }
        if (alliedStationsAndOtherStuffString != string.Empty)
        {
            if (alliedMobileMilitaryString == string.Empty)
            {
                planetSummary.Add(new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black));
                planetSummary.Add(new TextLine(string.Empty, Language.Current.GetValue("AlliedShips"), FontType.MediumTooltip, ColorMath.AlliesYellow, 450));
            }
            planetSummary.Add(new TextLine(string.Empty, alliedStationsAndOtherStuffString, FontType.MediumSmallerInfo, ColorMath.AlliesYellow, 450));
        }
        #endregion

        #region Enemy Ships
        // Enemy tallies run only if the planet was scouted or is owned. Otherwise the strings stay
        // empty and "Unscouted" is shown below.
        string enemyMobileMilitaryString = string.Empty;
        string enemyStationsAndOtherStuffString = string.Empty;
        string enemyLevels = string.Empty;
        bool intelisViable = false;
        if (hasThereEverBeenSeen || doILikeThisPlanet)
        {
            intelisViable = true;

            // Once the local player's rollup lists an enemy planetary cloaker, every enemy unit
            // shows as Cloaked rather than by its type.
            bool knowsOfPowerRipples = (Units[Game.Instance.LocalPlayerNumber].EnemyPlanetaryCloakers.Count > 0);
            WorkingShipCountData.Clear();
            WorkingShipCountList.Clear();
            workingListInstance = null;
            for (int listOfList = 0; listOfList < AllUnitLists.Length; listOfList++)
            {
                workingListInstance = AllUnitLists[listOfList];
                
                foreach (ForegroundObject planetObject in workingListInstance)
                {
                    // && binds tighter than ||: units newer than the last scout are hidden only
                    // when the planet is not ours, while dead, removed and icon units are always
                    // skipped.
                    if (!doILikeThisPlanet && planetObject.ExistedSinceGameSecond > LastScoutedGameSecond ||
                        planetObject.Health <= 0 ||
                        planetObject.ToBeRemoved ||
                        planetObject.UnitData.ShowIconOnIntelSummary)
                        continue;
                    if (planetObject.ActionStatus == ActionStatus.MinorFaction)
                    {
                        minorFactionStance = planetObject.UnitData.MinorFactionStance;
                        if (minorFactionStance == MinorFactionStance.PlayerAlly)
                            continue;
                    }
                    else if (Player.AreSameTeam(planetObject.PlayerNumber, Game.Instance.LocalPlayerNumber))
                            continue;


                    // Units immune to tachyon beams always show as PermaCloaked, even after
                    // cloakers are known. Others show as Cloaked when cloakers are known, and
                    // otherwise under their enemy-facing intel type.
                    ShipType typeToShow;
                    if (planetObject.UnitData.IsImmuneToTachyonBeams)
                        typeToShow = ShipType.PermaCloaked;
                    else
                        typeToShow = knowsOfPowerRipples ? ShipType.Cloaked : planetObject.UnitData.IntelShipTypeEnemyTeam;

                    if (WorkingShipCountData.ContainsKey(typeToShow))
                        WorkingShipCountData[typeToShow].ShipCount++;
                    else
                    {
                        ShipCountData row = new ShipCountData(typeToShow);
                        WorkingShipCountData[typeToShow] = row;
                        WorkingShipCountList.Add(row);
                    }

                }
            }
            
            WorkingShipCountList.Sort(delegate(ShipCountData s1, ShipCountData s2) { return s1.ShipTypeString.CompareTo(s2.ShipTypeString); });
            currentRowMM = 0;
            currentRowSA = 0;
            foreach (ShipCountData row in WorkingShipCountList)
            {
                if (DatabaseContent.MobileMilitaryShipTypes.ContainsKey(row.ShipType))
                {
                    if (enemyMobileMilitaryString != string.Empty)
                    {
                        if (currentRowMM == 4)
                        {
                            currentRowMM = 0;
                            enemyMobileMilitaryString += "\n";
                        }
                        else
                            enemyMobileMilitaryString += "    ";
                    }
                    enemyMobileMilitaryString += row.ShipTypeString + ": " + row.ShipCount;
                    currentRowMM++;
                }
                else
                {
                    if (enemyStationsAndOtherStuffString != string.Empty)
                    {
                        if (currentRowSA == 4)
                        {
                            currentRowSA = 0;
                            enemyStationsAndOtherStuffString += "\n";
                        }
                        else
                            enemyStationsAndOtherStuffString += "    ";
                    }
                    enemyStationsAndOtherStuffString += row.ShipTypeString + ": " + row.ShipCount;
                    currentRowSA++;
                }
            }


            // The level tally filters differently: it skips only same-team, too-new, dead and
            // removed units, so icon units count here even though they are left out of the type
            // rows.
            WorkingShipLevelCountData.Clear();
            WorkingShipLevelCountList.Clear();
            workingListInstance = null;
            for (int listOfList = 0; listOfList < AllUnitLists.Length; listOfList++)
            {
                workingListInstance = AllUnitLists[listOfList];

                foreach (ForegroundObject planetObject in workingListInstance)
                {
                    if (Player.AreSameTeam(planetObject.PlayerNumber, Game.Instance.LocalPlayerNumber) ||
                        (!doILikeThisPlanet && planetObject.ExistedSinceGameSecond > LastScoutedGameSecond) ||
                        planetObject.Health <= 0 || 
                        planetObject.ToBeRemoved)
                        continue;
                    
                    if (WorkingShipLevelCountData.ContainsKey(planetObject.UnitData.ShipLevel))
                        WorkingShipLevelCountData[planetObject.UnitData.ShipLevel].ShipCount++;
                    else
                    {
                        ShipLevelCountData row = new ShipLevelCountData(planetObject.UnitData.ShipLevel);
                        WorkingShipLevelCountData[planetObject.UnitData.ShipLevel] = row;
                        WorkingShipLevelCountList.Add(row);
                    }

                }
            }

            // Highest level first, six entries per line. Each entry is ShipLevelString followed
            // directly by the count.
            WorkingShipLevelCountList.Sort(delegate(ShipLevelCountData s1, ShipLevelCountData s2) { return s2.ShipLevel.CompareTo(s1.ShipLevel); }); //yes, compare reversed properly here
            int currentRowSL = 0;
            foreach (ShipLevelCountData row in WorkingShipLevelCountList)
            {
                if (enemyLevels != string.Empty)
                {
                    if (currentRowSL == 6)
                    {
                        currentRowSL = 0;
                        enemyLevels += "\n";
                    }
                    else
                        enemyLevels += "    ";
                }
                enemyLevels += row.ShipLevelString + row.ShipCount;
                currentRowSL ++;
            }
        }
        // Icon units are tallied only when some ship text exists or the planet is ours, and
        // cloaked icon units are never shown.
        if (yourMobileMilitaryString != string.Empty || yourStationsAndOtherStuffString != string.Empty ||
            alliedMobileMilitaryString != string.Empty || alliedStationsAndOtherStuffString != string.Empty ||
            enemyMobileMilitaryString != string.Empty || enemyStationsAndOtherStuffString != string.Empty ||
            doILikeThisPlanet)
        {
            List<ForegroundObject> workingList = null;

            for (int listOfList = 0; listOfList < AllUnitLists.Length; listOfList++)
            {
                workingList = AllUnitLists[listOfList];
                
                foreach (ForegroundObject planetObject in workingList)
                {
                    if (!planetObject.UnitData.ShowIconOnIntelSummary || planetObject.CloakingLevel != CloakingLevel.None)
                        continue;
                    // Command stations, command posts, core stations and guardians go to the
                    // bottom row; every other icon unit goes to the top row, grouped by animator.
                    switch (planetObject.UnitData.ShipType)
                    {
                        case ShipType.Command_Station:
                        case ShipType.Command_Post:
                        case ShipType.Command_Station_Core:
                        case ShipType.Guardian:
                            if (IntelSummaryBottomIndex.ContainsKey(planetObject.Animator))
                                IntelSummaryBottomIndex[planetObject.Animator].Count++;
                            else
                            {
                                IntelSummaryBottomIndex[planetObject.Animator] = 
                                    new ForegroundObjectAnimatorDisplay(
                                        planetObject.Animator,
                                        planetObject.UnitData.NicheImage, 
                                        planetObject.UnitData.NicheImageYOffsetOnFullsize,
                                        planetObject.PlayerColor, planetObject.UnitData.ShortName);
                                IntelSummaryBottomList.Add(IntelSummaryBottomIndex[planetObject.Animator]);
                            }
                            break;
                        default:
                            if (IntelSummaryTopIndex.ContainsKey(planetObject.Animator))
                                IntelSummaryTopIndex[planetObject.Animator].Count++;
                            else
                            {
                                IntelSummaryTopIndex[planetObject.Animator] = 
                                    new ForegroundObjectAnimatorDisplay(
                                        planetObject.Animator,
                                        planetObject.UnitData.NicheImage,
                                        planetObject.UnitData.NicheImageYOffsetOnFullsize,
                                        planetObject.PlayerColor, 
                                        planetObject.UnitData.ShortName);
                                IntelSummaryTopList.Add(IntelSummaryTopIndex[planetObject.Animator]);
                            }
                            break;
                    }
                }
            }

        }
        // The enemy header appears whenever there is enemy text or the planet is not ours. If
        // intel was never possible it reads "Unscouted"; if it was, and nothing was found, it
        // reads "EnemyNone".
        if (enemyMobileMilitaryString != string.Empty || enemyStationsAndOtherStuffString != string.Empty || !doILikeThisPlanet)
        {
            planetSummary.Add(new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black));
            planetSummary.Add(new TextLine(string.Empty, Language.EnemyShips, FontType.MediumTooltip, ColorMath.EnemyRed, 450));
            if (!intelisViable)
            {
                enemyMobileMilitaryString = Language.Current.GetValue("Unscouted");
                enemyStationsAndOtherStuffString = string.Empty;
            }
            else if (enemyMobileMilitaryString == string.Empty && enemyStationsAndOtherStuffString == string.Empty)
                enemyMobileMilitaryString = Language.Current.GetValue("EnemyNone");

            if (enemyMobileMilitaryString != string.Empty)
                planetSummary.Add(new TextLine(string.Empty, enemyMobileMilitaryString, FontType.MediumSmallerInfo, ColorMath.EnemyRed, 450));
            if (enemyStationsAndOtherStuffString != string.Empty)
                planetSummary.Add(new TextLine(string.Empty, enemyStationsAndOtherStuffString, FontType.MediumSmallerInfo, ColorMath.EnemyRed, 450));
            if (enemyLevels != string.Empty)
            {
                planetSummary.Add(new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black));
                planetSummary.Add(new TextLine(string.Empty, Language.Current.GetValue("EnemyShipLevels"), FontType.MediumTooltip, ColorMath.EnemyRed, 450));
                planetSummary.Add(new TextLine(string.Empty, enemyLevels, FontType.MediumSmallerInfo, ColorMath.EnemyRed, 450));
            }
        }
        #endregion

        planetSummary.Add(new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black));
        // Planets not ours show how long ago they were scouted, coloured by age. Owned planets
        // show income in its place.
        if (!doILikeThisPlanet)
        {
            // The age is formatted by TimeSpan: 45 seconds shows as 00:00:45 in light orange.
            // Under 30 seconds is light green and 300 or more is light red.
            planetSummary.Add(new TextLine(string.Empty, Language.Current.GetValue("LastScouted1")+(!hasThereEverBeenSeen ? Language.Current.GetValue("LastScouted2A") : TimeSpan.FromSeconds(elapsedSeconds).ToString()+Language.Current.GetValue("LastScouted2B")), FontType.MediumTooltip, elapsedSeconds < 30 ? ColorMath.LightGreen : elapsedSeconds < 300 ? ColorMath.LightOrange : ColorMath.LightRed, 450));
        }
        else
        {
            // Sums what the local player's producers made last time, counting only producers with
            // the buy queue enabled and leaving minor factions out. Non-negative totals get a "+"
            // prefix, and the numbers use group separators, such as +1,250.
            int metal = 0, crystal = 0, energy = 0;
            foreach (ForegroundObject harvester in FgMetalProducers)
            { 
                if (harvester.PlayerNumber == Game.Instance.LocalPlayerNumber &&
                    harvester.ActionStatus != ActionStatus.MinorFaction &&
                    harvester.IsBuyQueueEnabled)
                    metal += harvester.LastMetalProduced;
            }
            foreach (ForegroundObject harvester in FgCrystalProducers)
            { 
                if (harvester.PlayerNumber == Game.Instance.LocalPlayerNumber &&
                    harvester.ActionStatus != ActionStatus.MinorFaction &&
                    harvester.IsBuyQueueEnabled)
                    crystal += harvester.LastCrystalProduced;
            }
            foreach (ForegroundObject harvester in FgEnergyProducers)
            { 
                if (harvester.PlayerNumber == Game.Instance.LocalPlayerNumber &&
                    harvester.ActionStatus != ActionStatus.MinorFaction &&
                    harvester.IsBuyQueueEnabled)
                    energy += harvester.LastEnergyProduced;
            }
            planetSummary.Add(new TextLine(string.Empty, Language.Current.GetValue("YourIncome1")+(metal >= 0 ? "+" : string.Empty)+metal.ToString("#,##0")+Language.Current.GetValue("YourIncome2") + (crystal >= 0 ? "+" : string.Empty)+crystal.ToString("#,##0")+ Language.Current.GetValue("YourIncome3") + (energy >= 0 ? "+" : string.Empty)+energy.ToString("#,##0")+Language.Current.GetValue("YourIncome4"), FontType.MediumTooltip, ColorMath.White, 450));
            
        }
        // The reinforcement line appears only when KnownToHumans holds. Orange text means
        // reinforcement is likely; green means an enemy-held planet with no sign of it.
        bool facilityIsThere = IsLikelyToReinforce;
        //show the AI reinforcement string if there's a enemy facility, or we don't know about it, or our own text says so
        if (facilityIsThere || (ControllingPlayer >= 0 && !doILikeThisPlanet)) //-1 means no controlling Player yet, probably!
        {
            if (KnownToHumans())
                planetSummary.Add(new TextLine(string.Empty, Language.Current.GetValue("AIReinforcement1")+ (facilityIsThere ? Language.Current.GetValue("AIReinforcement2A") : Language.Current.GetValue("AIReinforcement2B")), FontType.MediumTooltip, facilityIsThere ? ColorMath.LightOrange : ColorMath.LightGreen, 450));
        }
        // Supply status comes from the local player's rollup and is shown only for planets known
        // to humans.
        bool suppliedIsTrue = this.Units[Game.Instance.LocalPlayerNumber].PlanetHasSupply;
        if (KnownToHumans())
            planetSummary.Add(new TextLine(string.Empty, Language.Current.GetValue("PlayerSupply1")+(suppliedIsTrue ? Language.Current.GetValue("PlayerSupply2A") :Language.Current.GetValue("PlayerSupply2B")), FontType.MediumTooltip, suppliedIsTrue ? ColorMath.LightGreen : ColorMath.LightOrange, 450));

        
        // The colour comes from PlanetPriorityColorsInner[priority], so a stored priority above 9
        // would fall outside the table.
        int priority = PlanetPriorities[Game.Instance.LocalPlayerNumber];
        int lastSetBy = PlanetPriorityLastSetBy[Game.Instance.LocalPlayerNumber];
        if ( priority >= 0 && lastSetBy >= 0 )
            planetSummary.Add(new TextLine(string.Empty, Language.Current.GetValue("PlanetPriority1")+priority+Language.Current.GetValue("PlanetPriority2") + Game.Instance.players[lastSetBy].Name+Language.Current.GetValue("PlanetPriority3"), FontType.MediumTooltip, PlanetPriorityColorsInner[priority], 450));


        // Shows the knowledge the local player has taken from this planet against a fixed 3000.
        planetSummary.Add(new TextLine(string.Empty, Language.Current.GetValue("KnowledgeFound1") + Game.Instance.players[ Game.Instance.LocalPlayerNumber ].GetKnowledgeFromPlanet( PlanetNumber ).ToString( "#,##0" ) + Language.Current.GetValue("KnowledgeFound2") + 3000.ToString("#,##0") + Language.Current.GetValue("KnowledgeFound3"), FontType.MediumTooltip, ColorMath.White, 450));
        
        // Counts the local player's reactors of each tier. The reactor line is always added, even
        // when all three counts are 0.
        string reactorTextString = string.Empty;
        int reactorCountI = 0, reactorCountII = 0, reactorCountIII = 0;
        foreach (ForegroundObject reactor in FgEnergyReactorsI)
        { 
            if ( reactor.PlayerNumber == Game.Instance.LocalPlayerNumber )
                reactorCountI ++;
        }
        foreach (ForegroundObject reactor in FgEnergyReactorsII)
        { 
            if ( reactor.PlayerNumber == Game.Instance.LocalPlayerNumber )
                reactorCountII ++;
        }
        foreach (ForegroundObject reactor in FgEnergyReactorsIII)
        { 
            if ( reactor.PlayerNumber == Game.Instance.LocalPlayerNumber )
                reactorCountIII++;
        }

            reactorTextString = Language.Current.GetValue("TotalResources4");
            reactorTextString += reactorCountI + Language.Current.GetValue("TotalResources4E1");
            reactorTextString += ",    ";
            reactorTextString += reactorCountII + Language.Current.GetValue("TotalResources4E2");
            reactorTextString += ",    ";
            reactorTextString += reactorCountIII + Language.Current.GetValue("TotalResources4E3");
        planetSummary.Add(new TextLine(string.Empty, reactorTextString, FontType.MediumTooltip, ColorMath.White, 450));

        // Owners see harvesters against targets, as in "2/3", for metal and crystal. Others see
        // only the target totals once scouted, or "UnknownResources" before that.
        if (doILikeThisPlanet)
        {
            planetSummary.Add(new TextLine(string.Empty, Language.Current.GetValue("TotalResources1") + Language.Current.GetValue("TotalResources2")+FgMetalHarvesters.Count + "/" + FgEnergyCapsules.Count+Language.Current.GetValue("TotalResources3")+FgCrystalHarvesters.Count + "/" + FgCrystalDeposits.Count, FontType.MediumTooltip, ColorMath.White, 450));
        }
        else
        {
            planetSummary.Add(new TextLine(string.Empty, Language.Current.GetValue("TotalResources1") + (!hasThereEverBeenSeen ? Language.Current.GetValue("UnknownResources") : Language.Current.GetValue("TotalResources2")+FgEnergyCapsules.Count+Language.Current.GetValue("TotalResources3")+FgCrystalDeposits.Count), FontType.MediumTooltip, ColorMath.White, 450));
        }

        // The bottom row is inserted at index 1 first. The top row, inserted at index 1 after it,
        // pushes it down, so the final order is name, top icons, bottom icons. Both rows put five
        // entries per line, written as "ShortName xCount".
        if (IntelSummaryBottomList.Count > 0)
        {
            IntelSummaryBottomList.Sort(delegate(ForegroundObjectAnimatorDisplay s1, ForegroundObjectAnimatorDisplay s2) { return s1.ShortName.CompareTo(s2.ShortName); });
            string work = string.Empty;
            int rowWork = 0;
            foreach (ForegroundObjectAnimatorDisplay animAndCount in IntelSummaryBottomList)
            {
                if (work != string.Empty)
                {
                    if (rowWork == 5)
                    {
                        rowWork = 0;
                        work += "\n";
                    }
                    else
                        work += "      ";
                }
                work += animAndCount.ShortName + " x" + animAndCount.Count;
                rowWork ++;
            }
            if (work != string.Empty)
                planetSummary.Insert( 1, new TextLine("ISB", work, FontType.MediumSmallerInfo, ColorMath.LightViolet, 450));
        }

        if (IntelSummaryTopList.Count > 0)
        {
            IntelSummaryTopList.Sort(delegate(ForegroundObjectAnimatorDisplay s1, ForegroundObjectAnimatorDisplay s2) { return s1.ShortName.CompareTo(s2.ShortName); });
            string work = string.Empty;
            int rowWork = 0;
            foreach (ForegroundObjectAnimatorDisplay animAndCount in IntelSummaryTopList )
            {
                if (work != string.Empty)
                {
                    if (rowWork == 5)
                    {
                        rowWork = 0;
                        work += "\n";
                    }
                    else
                        work += "      ";
                }
                work += animAndCount.ShortName + " x" + animAndCount.Count;
                rowWork ++;
            }
            if (work != string.Empty)
                planetSummary.Insert( 1, new TextLine("IST", work, FontType.MediumSmallerInfo, ColorMath.LightViolet, 450));
        }

        return planetSummary;
    }

    /// <summary>
    /// Finishes setup after the constructor or ReadStateString: type data, galaxy image, default
    /// layout slots and the ten per-player rollups. Units must be filled before any query that
    /// reads Units[n].
    /// </summary>
    private void InitializeDependentVariables()
    {
        InitializeType();

        // Tries the plain type path first. If no image is found there, it falls back to the
        // numbered variant path built from ImageTypeAddendum.
        this.Image = Game.Instance.GetGameImage(@"GalaxyView/"+Type);
        if (this.Image == null)
            this.Image = Game.Instance.GetGameImage( @"GalaxyView/" + Type+"/"+ImageTypeAddendum);

        // Slots never given a layout position start at the original centre, so switching to an
        // unused layout leaves the planet where it was.
        for (int i = 0; i < DisplayOnly_AlternateGalaxyLayoutLocationCenters.Length; i++)
            if (DisplayOnly_AlternateGalaxyLayoutLocationCenters[i] == Mat.ZeroPoint)
                DisplayOnly_AlternateGalaxyLayoutLocationCenters[i] = GalaxyLocationOriginalCenter;

        for ( int i = 0; i < 8; i ++ )
            Units[i] = new PlanetUnitRollup( i, this );

        // Slots 8 up to DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS (10), that is 8 and 9, share this
        // one rollup built for player 8; the map's hybrid counts read it through Units[8].
        PlanetUnitRollup debris = new PlanetUnitRollup(8, this);
        for (int i = 8; i < DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS; i ++ )
            Units[i] = debris;
    }

    /// <summary>
    /// DestroyPlanetItself strips deposits, other objects, harvesters and possibly the command
    /// station, then marks the planet destroyed. DestroyShips removes units that are neither
    /// invincible nor nuke-immune; unless overridden, advanced research stations and factories
    /// survive. The explosion effect is separate.
    /// </summary>
    public void DestroyPlanet( bool DestroyPlanetItself, bool DoNuclearExplosion, bool DestroyShips, bool OverrideShipTypeDestructionAvoidance, bool DestroyCommandStation )
    {
        if ( DestroyPlanetItself )
        {
            // Each loop takes element 0 until the list is empty, so it relies on the remove call
            // taking the object out of this list; otherwise the loop would not end.
            while (FgOther.Count > 0)
                Game.Instance.RemoveOtherObject(FgOther[0]);
            while (FgCrystalDeposits.Count > 0)
                Game.Instance.RemoveOtherObject(FgCrystalDeposits[0] );
            while ( FgEnergyCapsules.Count > 0 )
                Game.Instance.RemoveOtherObject(FgEnergyCapsules[0]);
            while ( FgCrystalHarvesters.Count > 0 )
                Game.Instance.RemoveFgObject( this.FgCrystalHarvesters[0], true);
            while ( FgMetalHarvesters.Count > 0 )
                Game.Instance.RemoveFgObject( this.FgMetalHarvesters[0], true );
            // The command station goes only when it exists, is not immune to nuclear explosions,
            // and DestroyCommandStation is set.
            if ( OrbitalCommandStation != null && !this.OrbitalCommandStation.UnitData.IsImmuneToNuclearExplosions && DestroyCommandStation )
                Game.Instance.RemoveFgObject( this.OrbitalCommandStation, true );
        }
        if (DestroyShips)
        {
            List<ForegroundObject> workingList = null;
            for (int listOfLists = 0; listOfLists < AllUnitLists.Length; listOfLists++)
            { 
                workingList = AllUnitLists[listOfLists];
                // i moves forward only past units that survive. A removed unit leaves the list, so
                // the next unit slides into slot i.
                int i = 0;
                while (workingList.Count > i)
                {
                    ForegroundObject unit = workingList[i];
                    
                    //always immune
                    if (unit.UnitData.IsInvincible || unit.UnitData.IsImmuneToNuclearExplosions)
                    {
                        i++;
                        continue;
                    }


                    if ( OverrideShipTypeDestructionAvoidance )
                        Game.Instance.RemoveFgObject( unit, true );
                    else
                    {
                        switch ( unit.Type )
                        {
                            case ForegroundObjectType.AdvancedResearchStation:
                            case ForegroundObjectType.AdvancedFactory:
                            case ForegroundObjectType.AdvancedFactoryCore:
                                i++; //always immune
                                break;
                            default:
                                Game.Instance.RemoveFgObject( unit, true );
                                break;
                        }
                    }
                }
            }
        }
        // Set after the removals, so the loops above still see the planet as intact.
        if ( DestroyPlanetItself )
            IsDestroyed = true;
        if ( DoNuclearExplosion )
            this.DoNuclearExplosion();
    }

    /// <summary>
    /// Plays both explosion sounds and sets WhiteoutAmount to its full 255.
    /// </summary>
    public void DoNuclearExplosion()
    {
        Game.Instance.PlaySound( "NuclearExplosion", SoundType.Explosion );
        Game.Instance.PlaySound( "NuclearExplosion2", SoundType.Explosion );
        WhiteoutAmount = 255;
    }

    /// <summary>
    /// Picks the planet image, spin speed and tint flag by type. Types not listed keep a null
    /// PlanetImage, the default speed and no tint. It also sets the obstacle flag and a random
    /// starting spin angle.
    /// </summary>
    private void InitializeType()
    {
        switch ( Type )
        {
            case PlanetType.GasGiant:
                PlanetImage = Game.Instance.GetGameImage( @"Planets/GasGiant" );
                RotationSpeed = 1.52f;
                UsesDiffuseColor = true;
                break;
            case PlanetType.Rings:
            case PlanetType.TethysRings:
            case PlanetType.IKP_VulcanDiamond:
                PlanetImage = Game.Instance.GetGameImage( @"Planets/" + Type );
                RotationSpeed = 0.52f;
                UsesDiffuseColor = true;
                break;
            case PlanetType.Dione:
            case PlanetType.Europa:
            case PlanetType.Iapetus:
            case PlanetType.Neptune:
            case PlanetType.Pluto:
            case PlanetType.IKP_RockyDarkMoon:
            case PlanetType.IKP_ForestCracked:
            case PlanetType.IKP_GasClouds:
            case PlanetType.IKP_RockyIcy:
                PlanetImage = Game.Instance.GetGameImage( @"Planets/" + Type );
                RotationSpeed = 0.92f;
                UsesDiffuseColor = true;
                break;
            default:
                break;
        }

        // IsObstacle comes only from the type, so changing Type later needs this run again to keep
        // them in step.
        IsObstacle = IsTypeObstacle( Type );

        PlanetRotationDegrees = Configuration.PermanentRandom.Next( 0, 360 );
    }

    /// <summary>
    /// Only black holes, asteroid belts and interstellar gas are obstacles. Obstacles cannot be
    /// owned or linked, and the map draws them without owner icons.
    /// </summary>
    public static bool IsTypeObstacle( PlanetType Type )
    {
        switch ( Type )
        {
            case PlanetType.BlackHole:
            case PlanetType.AsteroidBelt:
            case PlanetType.InterstellarGas:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Joins Random.Next(2, 4) random syllables, cleans up repeated letters, and capitalises the
    /// first letter. With the two syllables "ha" and "as" the raw "haas" becomes "has" and then
    /// "Has".
    /// </summary>
    public void SetRandomName(MersenneTwister Random)
    {
        int count = Random.Next(2, 4);
        Name = string.Empty;
        for (int i = 0; i < count; i++)
        {
            Name += Planet.PlanetNameSyllables[Random.Next(0, Planet.PlanetNameSyllables.Length)];
        }
        // The replacements run left to right in this order, so each one sees the output of the
        // ones before it.
        Name = Name.Replace("ss", "s").Replace("ff", "f").Replace("aa", "a").Replace("ii", "i").Replace("ee", "e")
            .Replace("ooo", "oo").Replace("eao", "eo").Replace("aea", "ea").Replace("aoo", "ao");
        // Substring(0, 1) needs a name of at least one character; every syllable has one, so the
        // joined name always does.
        Name = Name.Substring(0, 1).ToUpper() + Name.Substring(1);
    }

    /// <summary>
    /// Reads the optional altplanetnames.txt file from the current directory
    /// </summary>
    public static void PrepareAltNamesList()
    {
        if (AllAltPlanetNames == null)
        {
            string filePath = Configuration.CurrentDirectory + @"altplanetnames.txt";
            if (System.IO.File.Exists(filePath))
            {
                try
                {
                    AllAltPlanetNames = System.IO.File.ReadAllLines(filePath);
                }
                catch { }
            }
        }

        // The same list instance is kept and refilled, so references held elsewhere see the new
        // contents.
        if (CurrentAltPlanetNames != null)
            CurrentAltPlanetNames.Clear();
        else
            CurrentAltPlanetNames = new List<string>();

        if (AllAltPlanetNames != null)
        {
            foreach (string rawName in AllAltPlanetNames)
            {
                if (rawName == string.Empty || rawName == null)
                    continue;

                //no more than 30 chars
                if (rawName.Length > 30)
                    CurrentAltPlanetNames.Add(rawName.Substring(0, 30));
                else
                    CurrentAltPlanetNames.Add(rawName);
            }
        }
    }

    /// <summary>
    /// Gives the planet a random unused name from the pool and removes it from there. Obstacles,
    /// and calls made while the pool is empty or not yet built, leave the name unchanged.
    /// </summary>
    public void SetAltNameFromList(MersenneTwister Rand)
    {
        if (IsObstacle || CurrentAltPlanetNames == null || CurrentAltPlanetNames.Count < 1)
            return;

        int index = Rand.Next(0, CurrentAltPlanetNames.Count);
        Name = CurrentAltPlanetNames[index];
        CurrentAltPlanetNames.RemoveAt(index);
    }

    /// <summary>
    /// Only tinted types take a colour. The chosen index is also stored in the shared
    /// LastSetColorIndex, so a later SetNextColor continues from it.
    /// </summary>
    public void SetRandomColor(MersenneTwister Random)
    {
        if (!UsesDiffuseColor)
            return;
        LastSetColorIndex = Random.Next(0, Planet.PlanetColors.Length);
        Diffuse = Planet.PlanetColors[LastSetColorIndex];
    }

    /// <summary>
    /// Moves to the next colour with wrap-around: index 22, the last of 23, goes to 0
    /// (YellowGreen).
    /// </summary>
    public void SetNextColor()
    {
        if (!UsesDiffuseColor)
            return;
        LastSetColorIndex++;
        if (LastSetColorIndex >= Planet.PlanetColors.Length)
            LastSetColorIndex = 0;
        Diffuse = Planet.PlanetColors[LastSetColorIndex];
    }

    /// <summary>
    /// Passes null as the argument to every alarm on the planet.
    /// </summary>
    public void TriggerAlarms()
    {
        foreach (ForegroundObject fo in FgAlarms)
        {
            fo.TriggerAlarm( null );
        }
    }


    /// <summary>
    /// Draws the planet behind the battle view with parallax. The viewport centre is shifted by
    /// 60000 and divided by 40, then mapped into a sprite space about 3000 wide that shrinks with
    /// zoom. Example: viewport centre (0, 0), zoom 0.5, screen 1920×1080 gives x = 1500 and a size
    /// of 2400, so the planet lands at (960, 540). Moving the viewport 4000 units right shifts it
    /// only 80 pixels left.
    /// </summary>
    public void Render(UnityRenderer R)
    {
        if (this.PlanetImage == null)
            return;
        if (Game.Instance.GameSettings.DisablePlanetDisplay)
            return;

        int SpritePixelSize = 3000;

        int x = (Game.Instance.ViewportCenterX + 60000) / 40;
        int y = (Game.Instance.ViewportCenterY + 60000) / 40;

        int R_size = System.Math.Max(Game.Instance.ViewportBaseWidth, Game.Instance.ViewportBaseHeight);
        // Zoom moves the size only 40% of the way: a zoom of 0.5 gives 1 − 0.5 × 0.4 = 0.8.
        float zoomFactor = 1f - (1f - Game.Instance.Zoom.ToFloatNonSim()) * 0.4f;
        // Multiplying by 3000/R_size in fixed point brings R_size to about 3000 whatever the
        // screen size.
        R_size = (( FInt ) R_size * (( FInt ) SpritePixelSize / ( FInt ) R_size)).IntValue;
        R_size = Mathf.RoundToInt(R_size * zoomFactor);

        int DrawX = SpritePixelSize - x;
        int DrawY = SpritePixelSize - y;

        // Half of the overhang beyond the viewport, so that the sprite space is centred on the
        // screen.
        int R_X = (R_size - Game.Instance.ViewportBaseWidth) / 2;
        int R_Y = (R_size - Game.Instance.ViewportBaseHeight) / 2;
        DrawX = (( FInt ) DrawX * (( FInt ) R_size / ( FInt ) SpritePixelSize)).IntValue;
        DrawY = (( FInt ) DrawY * (( FInt ) R_size / ( FInt ) SpritePixelSize)).IntValue;

        //relative center is our own map x,y, offset by the overall map viewport offset
        int relCenterX = DrawX - R_X;
        int relCenterY = DrawY - R_Y;

        if (ExplodedPlanetImages == null)
        {
            ExplodedPlanetImages = new GameImage[2];
            ExplodedPlanetImages[0] = Game.Instance.GetGameImage(@"Planets/ExplodedState");
            ExplodedPlanetImages[1] = Game.Instance.GetGameImage(@"Planets/IKP_ExplodedState");
        }
        // The 0.4 scale applies to whichever image is drawn below and is turned off at the end.
        R.RenderScaleMMultiplier = 0.4f;
        R.UseRenderScaleMultiplier = true;
        // The cloaked look wins over the destroyed one, but not in the wormholes-only view.
        if (this.FgPlanetaryCloakers.Count > 0 && Game.Instance.currentVis != FoWVisibilityType.WormholesOnly)
        {
            if (CloakedPlanetImage == null)
                CloakedPlanetImage = Game.Instance.GetGameImage(@"Planets/IKP_Cloaked");

            // Counts up by 4 past 70 and then down by 3 to 0, and the image tint is 255 minus that
            // offset.
            if (IsDestroyedOffsetCountingUp)
            {
                DestroyedOffset += 4;
                if (DestroyedOffset > 70)
                    IsDestroyedOffsetCountingUp = false;
            }
            else
            {
                DestroyedOffset -= 3;
                if (DestroyedOffset <= 0)
                {
                    DestroyedOffset = 0;
                    IsDestroyedOffsetCountingUp = true;
                }
            }

            Color dstOff = ColorMath.FromRGB(255 - DestroyedOffset, 255 - DestroyedOffset, 255 - DestroyedOffset);
            R.DrawImage(CloakedPlanetImage, relCenterX, relCenterY, dstOff, ShaderType.Normal, this.PlanetRotationDegrees, DrawFrom.CenterScreen);
        }
        else if (IsDestroyed)
        {
            if (ExplodedPlanetImages == null)
            {
                ExplodedPlanetImages = new GameImage[2];
                ExplodedPlanetImages[0] = Game.Instance.GetGameImage(@"Planets/ExplodedState");
                ExplodedPlanetImages[1] = Game.Instance.GetGameImage(@"Planets/IKP_ExplodedState");
            }

            if (IsDestroyedOffsetCountingUp)
            {
                DestroyedOffset += 4;
                if (DestroyedOffset > 100)
                    IsDestroyedOffsetCountingUp = false;
            }
            else
            {
                DestroyedOffset -= 4;
                if (DestroyedOffset <= 0)
                {
                    DestroyedOffset = 0;
                    IsDestroyedOffsetCountingUp = true;
                }
            }

            // Bitwise AND with the length 2 gives 0 or 2, and 2 is then clamped to 1. Planet 5
            // (binary 101) gives image 0; planets 3 and 6 give 2, which becomes image 1.
            int imageIndex = this.PlanetNumber & ExplodedPlanetImages.Length;
            if (imageIndex >= ExplodedPlanetImages.Length)
                imageIndex = ExplodedPlanetImages.Length - 1;
            GameImage workingImage = ExplodedPlanetImages[imageIndex];

            Color dstOff = ColorMath.FromRGB(255 - DestroyedOffset, 255 - DestroyedOffset, 255 - DestroyedOffset);
            R.DrawImage(workingImage, relCenterX, relCenterY, dstOff, ShaderType.Normal, this.PlanetRotationDegrees, DrawFrom.CenterScreen);
        }
        else
        {
            R.DrawImage(this.PlanetImage, relCenterX, relCenterY, this.UsesDiffuseColor ? Diffuse : ColorMath.White, ShaderType.Normal, this.PlanetRotationDegrees, DrawFrom.CenterScreen);
        }

        R.UseRenderScaleMultiplier = false;
    }

    /// <summary>
    /// Draws this planet's link lines and its highlight circle on the galaxy map. Obstacles draw
    /// nothing. The lobby uses live owners, and the game uses the owners the local player last saw.
    /// </summary>
    public void RenderGalaxyViewCircle(UnityRenderer R, bool IsForLobby)
    {
        if (this.IsObstacle)
            return;
        ZenmevelPoint screenLocation = this.DisplayOnly_EffectiveGalaxyLocationCenter;
        int pl = IsForLobby ? ControllingPlayer : LastKnownControllingPlayers[Game.Instance.LocalPlayerNumber];

        bool IHaveThisPlanet = Player.AreSameTeam(ControllingPlayer, Game.Instance.LocalPlayerNumber);
        bool IAmSupplied = IsForLobby ? false : Units[Game.Instance.LocalPlayerNumber].PlanetHasSupply;
        bool LCPlanetSupplied = IAmSupplied && IHaveThisPlanet;

        Color greenie;
        int posC;
        bool showingGreen = false;
        foreach (Planet linkedPlanet in LinkedPlanets )
        {
            // Each link is drawn only from its higher-numbered end, so a pair gives one line, not
            // two.
            if (linkedPlanet.PlanetNumber > PlanetNumber)
                continue; //skip it, we've already rendered it the other way
            if (IsForLobby)
                posC = linkedPlanet.ControllingPlayer;
            else
                posC = linkedPlanet.LastKnownControllingPlayers[Game.Instance.LocalPlayerNumber];

            if(this.HumansCanSeeLinkTo(linkedPlanet))
            { 
                showingGreen = false;
                if (IAmSupplied && linkedPlanet.Units[ Game.Instance.LocalPlayerNumber ].PlanetHasSupply)
                { 
                    if (LCPlanetSupplied || Player.AreSameTeam( posC, Game.Instance.LocalPlayerNumber ))
                        showingGreen = true;
                }
                // Line colour by ownership. Starting from this planet when ours: ally–neutral,
                // ally–ally or ally–enemy. When the far end is ours: ally–neutral or ally–enemy,
                // depending on whether this planet has a known owner. Either end being known but
                // not ours gives enemy–enemy; otherwise the line stays empty.
                greenie = ColorMath.GalaxyLineEmpty;
                
                if (IHaveThisPlanet)
                {
                    if ( posC < 0)
                        greenie = ColorMath.GalaxyLineAllyNeutral;
                    else if (Player.AreSameTeam( posC, Game.Instance.LocalPlayerNumber ))
                        greenie = ColorMath.GalaxyLineAllyAlly;
                    else if ( posC >= 0 )
                        greenie = ColorMath.GalaxyLineAllyEnemy;
                }
                else
                {
                    if (Player.AreSameTeam( posC, Game.Instance.LocalPlayerNumber ))
                    {
                        if ( pl < 0 )
                            greenie = ColorMath.GalaxyLineAllyNeutral;
                        else
                            greenie = ColorMath.GalaxyLineAllyEnemy;
                    }
                    else if (posC >= 0 || pl >= 0)
                        greenie = ColorMath.GalaxyLineEnemyEnemy;
                }

                R.DrawLineAngled( screenLocation.X, screenLocation.Y, linkedPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.X, linkedPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.Y, showingGreen ? 2 : 2, greenie, ShaderType.AdditiveDouble, null, DrawIn.ScreenUnits );
            }
        }
        // The planet now being viewed gets a full white circle. In the lobby, valid start
        // positions get a smaller circle in the owner colour at 40% alpha.
        if (Game.Instance.CurrentPlanet == this)
        {
            Circle.Sizes[20].Render(R, screenLocation, ColorMath.White, true, DrawFrom.CenterScreen);
        }
        else if (IsForLobby && IsValidStartingPosition)
        {
            Circle.Sizes[20].RenderScaled(R, screenLocation,  ColorMath.FromAlphaAndColor( ControllingPlayerColor, 0.4f ), true, 0.8f, DrawFrom.CenterScreen); 
        }
    }

    #region Non Sim Update
    /// <summary>
    /// Per-frame visual update: planet spin, galaxy icon spin, the screen position, and the
    /// fired-on flicker flag. It uses frame time, not simulation time.
    /// </summary>
    public void UpdateNonSim()
    {
        if ( !IsDestroyed )
        {
            // At 360 the angle snaps to 0 rather than wrapping, so 359.9 plus a step becomes
            // exactly 0.
            PlanetRotationDegrees += RotationSpeed * Time.smoothDeltaTime;
            if ( PlanetRotationDegrees >= 360 )
                PlanetRotationDegrees = 0;
        }
        // Asteroid belts stay at 0, black holes turn at 0.72 degrees per second, interstellar gas
        // keeps its angle, and non-obstacles turn at 4 degrees per second.
        if (IsObstacle)
        {
            if (Type == PlanetType.AsteroidBelt)
                GalaxyRotationDegrees = 0;
            else if (Type == PlanetType.BlackHole)
                GalaxyRotationDegrees += 0.72f * Time.smoothDeltaTime;
        }
        else
            GalaxyRotationDegrees += 4 * Time.smoothDeltaTime;
        if (GalaxyRotationDegrees >= 360)
            GalaxyRotationDegrees = 0;

        UpdatePositionNonSim();

        if (!Game.Instance.GameSettings.ReduceVisualStimulation)
        {
            // The flicker applies only within 30 game seconds after the local player was fired on
            // here, and never with reduced visual stimulation on.
            if (Game.Instance.GameSecond - LocalPlayerLastFiredOn < 30 && LocalPlayerLastFiredOn >= 0)
            {
                //skip every other rendering frame
                if (firedOnCounter.Update() >= 1)
                    IsFiredOnDrawSkip = true;
                else
                    IsFiredOnDrawSkip = false;
            }
            else
                IsFiredOnDrawSkip = false;
        }
    }

    /// <summary>
    /// Picks the original centre (when the layout index in use is -1) or the selected alternate
    /// slot, then converts it into screen units. In game this is 15 + X/scale, so X = 500 at scale
    /// 2 gives 265. In the lobby it is (X − 30)/lobby scale, and Y also gets
    /// DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS added.
    /// </summary>
    public void UpdatePositionNonSim()
    {
        if (Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer == -1)
            this.DisplayOnly_EffectiveGalaxyLocationCenter = this.GalaxyLocationOriginalCenter;
        else
            this.DisplayOnly_EffectiveGalaxyLocationCenter =
                DisplayOnly_AlternateGalaxyLayoutLocationCenters[Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer];

        if (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame)
            this.DisplayOnly_EffectiveGalaxyLocationCenter =
                ZenmevelPoint.Create(((this.DisplayOnly_EffectiveGalaxyLocationCenter.X-30) / Game.Instance.WidthScaleFGalaxyLobby).IntValue,
                                  DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS + ((this.DisplayOnly_EffectiveGalaxyLocationCenter.Y-30) / Game.Instance.HeightScaleFGalaxyLobby).IntValue);
        else
            this.DisplayOnly_EffectiveGalaxyLocationCenter = ZenmevelPoint.Create(15 + ((DisplayOnly_EffectiveGalaxyLocationCenter.X / Game.Instance.WidthScaleFGalaxy).IntValue),
                                                                               15 + ((DisplayOnly_EffectiveGalaxyLocationCenter.Y / Game.Instance.HeightScaleFGalaxy).IntValue));
    }
    #endregion
    
    /// <summary>
    /// Draws one planet on the galaxy map or lobby map: flares, the base image, the owner or bonus
    /// icon, the notes marker, priority and tech-level marks, the danger count, and one count
    /// chosen by the galaxy display mode and filter. Its tints read warp detection, incoming waves
    /// and the reinforcement prediction.
    /// </summary>
    public void RenderGalaxyView(UnityRenderer R, bool IsForLobby)
    {
        
        // Bonus icons are loaded on the first draw and then kept. Icons larger than 32 are swapped
        // for their "32" variants.
        if (StartingBonusShipType != ShipType.None && StartingBonusShipTypeImage == null)
        {
            string initialS = DatabaseContent.FgBonusPrototypes[StartingBonusShipType].Animator.FarZoomImageName;
            this.StartingBonusShipTypeImage = Game.Instance.GetGameImage(initialS+"/Icon");
            this.StartingBonusShipTypeBorderImage = Game.Instance.GetGameImage(initialS + "/Border");

            if (StartingBonusShipTypeImage != null && StartingBonusShipTypeImage.ImageSize > 32)
            { 
                this.StartingBonusShipTypeImage = Game.Instance.GetGameImage(initialS + "/Icon32");
                this.StartingBonusShipTypeBorderImage = Game.Instance.GetGameImage(initialS + "/Border32");
            }

            // A bonus type with no icon image at all stops rendering with an exception naming the
            // type.
            if (StartingBonusShipTypeImage == null)
                throw new Exception("Lobby image for " + StartingBonusShipType + " is null!");
        }

        // Planets unknown to humans are hidden, except on lobby maps when they carry a bonus ship.
        // Obstacles are never drawn in the lobby.
        if ((!KnownToHumans() && !(StartingBonusShipType != ShipType.None && IsForLobby)))
            return;
        if (IsForLobby && IsObstacle)
            return;

        ZenmevelPoint screenLocation = this.DisplayOnly_EffectiveGalaxyLocationCenter;

        if (this.FgEventFlareCreators != null && FgEventFlareCreators.Count > 0)
        { 
            R.DrawImage(Flare.flareImages[3],screenLocation.X,screenLocation.Y, DrawFrom.CenterScreen);
        }
        // Draws at most one flare: the first one sent by the local player's team.
        if (this.Flares != null)
            foreach (Flare flare in this.Flares)
            {
                if (!Player.AreSameTeam(flare.FromPlayer, Game.Instance.LocalPlayerNumber))
                    continue;
                flare.RenderGalaxy(R);
                break;
            }
        // Only obstacles use the galaxy spin angle for the base image; other planets draw it
        // upright.
        if (Image != null)
            R.DrawImage(this.Image, screenLocation.X, screenLocation.Y, this.Diffuse, this.Image.PreferredShader, IsObstacle ? GalaxyRotationDegrees : 0, DrawFrom.CenterScreen);

        // Waves are counted only with a warp detector on the local team. Cross-planet attacks are
        // left out. The total adds up the types of every wave, and soonestWave keeps the smallest
        // emerge second.
        int totalIncomingWaves = 0;
        bool canSeeInboundWaves = DoesPlayersTeamHaveWarpDetectorHere(Game.Instance.LocalPlayerNumber);
        int soonestWave = -1;
        foreach (InboundWave wave in InboundWaves)
        {
            if (wave.IsCrossPlanetAttack)
                continue;

            if (canSeeInboundWaves)
            {
                totalIncomingWaves += wave.TypesToAdd.Count;
                if (soonestWave == -1 || soonestWave > wave.GameSecondToEmerge)
                    soonestWave = wave.GameSecondToEmerge;
            }
        }

        bool willReinforce = !IsForLobby && IsLikelyToReinforce;

        // White by default, red for likely reinforcement, then incoming waves override with black
        // (alt building colour) or red. The tint is used only for planets known to humans.
        Color normalize = ColorMath.White;
        if (willReinforce && KnownToHumans())
            normalize = ColorMath.Red;
        if (totalIncomingWaves > 0 && KnownToHumans())
        { 
            if ( Circle.UseAltColorForBuilding )
                normalize = ColorMath.Black;
            else
                normalize = ColorMath.Red;
        }
        if (!IsObstacle)
        {
            if (IsForLobby)
                ShowGalaxyTextAbove = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.ScreenPoint, screenLocation, GalaxyRadius) <= Planet.GalaxyRadius;
            else
                ShowGalaxyTextAbove = Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.ScreenPoint, screenLocation, GalaxyRadius ) <= Planet.GalaxyRadius;
            
            // The whole owner or bonus icon block is skipped on flicker frames.
            if (!IsFiredOnDrawSkip)
            {
                if (StartingBonusShipTypeImage != null && IsForLobby)
                {
                    Color pColor = ControllingPlayerColor;
                    R.DrawImage(StartingBonusShipTypeImage, screenLocation.X, screenLocation.Y, pColor, ShaderType.Normal, 0, DrawFrom.CenterScreen);
                    R.DrawImage(StartingBonusShipTypeBorderImage, screenLocation.X, screenLocation.Y, ColorMath.Yellow, ShaderType.Normal, 0, DrawFrom.CenterScreen);
                }
                else if (OrbitalCommandStation != null && ControllingPlayerColor != ColorMath.White)
                { 
                    bool isHome = this.OrbitalCommandStation.Type == ForegroundObjectType.AIHomeCommandStation || this.OrbitalCommandStation.Type == ForegroundObjectType.OrbitalCommandStationHome;
                    GameImage toRender = IsForLobby ? GalaxyImage : isHome ? GalaxyHomeImage : GalaxyImage;
                    //effectively, our idea is to have the mask not tinted at all in the galaxy map itself, and only
                    //tinted in the lobby screen, with an interior transparency tweak
                    // single player with customized
                    // single player galaxy map
                    // single player lobby screen
                    // multiplayer galaxy map
                    // and multiplayer lobby screen
                    R.DrawImage(toRender, screenLocation.X, screenLocation.Y, normalize, toRender.PreferredShader, GalaxyRotationDegrees, DrawFrom.CenterScreen);
                    toRender = IsForLobby ? GalaxyMaskImage : isHome ? GalaxyHomeMaskImage : GalaxyMaskImage;
                    R.DrawImage(toRender, screenLocation.X, screenLocation.Y, ControllingPlayerColor, toRender.PreferredShader, GalaxyRotationDegrees, DrawFrom.CenterScreen);
                }
                else
                {
                    GameImage toRender = IsForLobby ? GalaxySmallImage : GalaxySmallImage;
                    R.DrawImage(toRender, screenLocation.X, screenLocation.Y, (IsForLobby && !IsValidStartingPosition) ? ColorMath.White : normalize, toRender.PreferredShader, GalaxyRotationDegrees, DrawFrom.CenterScreen);
                }
            }
            
            if (Notes != string.Empty && !IsForLobby)
            {
                R.DrawImage(WarpIconImage,screenLocation.X+10,screenLocation.Y-10, Circle.UseAltColorForBuilding ? ColorMath.Yellow : ColorMath.Orange,ShaderType.AdditiveDouble,GalaxyRotationDegrees, DrawFrom.CenterScreen);    
            }
            int myPriority = PlanetPriorities[Game.Instance.LocalPlayerNumber];
            if (!IsForLobby)
            {
                // Intel marks need a past scout, or fog set to None or to planet ownership always
                // visible.
                bool canIntel = LastScoutedGameSecond > 0 || Game.Instance.Options.FowType == FogOfWarType.None || Game.Instance.Options.FowType == FogOfWarType.PlanetOwnershipAlwaysVisible;

                if (myPriority >= 0)
                    R.DrawDelayedGUITextAutosized( Language.Current.GetValue("CursorPriority") + myPriority, screenLocation.X - 22, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, PlanetPriorityColorsInner[myPriority], FontType.TinyBold, DrawIn.ScreenUnits, 6 );

                // The tech icon is for planets owned by player 8 or above, or, in tutorials, by
                // any player above 0. It shows when the original tech level is above 2, when
                // upgrades exist, or for home planets, which always use level 5.
                if (ControllingPlayer >= 8 || 
                    Game.Instance.CurrentTutorial != null && ControllingPlayer > 0 )
                {
                    if ( canIntel )
                    {
                        if (this.AIOriginalTechLevel > 2 || AIUpgradeTechLevelAmount > 0 || PlayerHomePlanet >= 0)
                        {
                            int levelIndex = AIOriginalTechLevel;
                            if (this.PlayerHomePlanet >= 0)
                                levelIndex = 5;
                            GameImage levelImage = ForegroundObject.ShipLevelImages[levelIndex];
                            R.DrawImage(levelImage, screenLocation.X - 16, screenLocation.Y - 4, DrawFrom.UpperLeftScreen);
                        }
                    }
                }
          
                PlanetUnitRollup planetRollup = Units[Game.Instance.LocalPlayerNumber];
                bool hasAtLeastOneOfMy = Player.AreSameTeam(ControllingPlayer, Game.Instance.LocalPlayerNumber);
                // The danger count shows only where the local team owns the planet or has scouts
                // present.
                if ( hasAtLeastOneOfMy || planetRollup.HumanAlliedScouts.Count > 0)
                {
                    int totalOfInterestHere = GetDangerousEnemyShipCount(Game.Instance.LocalPlayerNumber);
                    if (totalOfInterestHere > 0)
                        R.DrawDelayedGUITextAutosized(totalOfInterestHere.ToString(), screenLocation.X, screenLocation.Y + 10, 1000, AnchorLocation.Down, ColorMath.LightRed, FontType.SmallInfo, DrawIn.ScreenUnits, 6);
                }

                if (Game.Instance.InputMode == InputMode.FindShips)
                {
                    if ( this.FindCount > 0 || this.TransportFindCount > 0 )
                        R.DrawDelayedGUITextAutosized( FindCount + (TransportFindCount > 0 ? " (" + TransportFindCount + ")" : string.Empty), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, IsFindSelected ? Circle.UseAltColorForBuilding ? ColorMath.LightGreen : ColorMath.White : Circle.UseAltColorForBuilding ? ColorMath.White : ColorMath.LightOrange, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
                }
                else
                {
                    // hereNotRestrictedYouCountCounter is the allies' share: 12 non-blind team
                    // units of which 5 are mine leaves 7 allied.
                    int myPlayer = Game.Instance.LocalPlayerNumber;
                    int hereRestrictedCounter = planetRollup.Units.Count;
                    int hereNotRestrictedYouCountCounter = planetRollup.HumanAlliedNonBlind.Count - hereRestrictedCounter;

                    GalaxyDisplayFilter worker = Game.Instance.GalaxyFilter;
                    // limitPlease stays true for the All filter. Allied requires a teammate's
                    // planet that is not mine, MyAndAllied requires the team's planet, and My
                    // requires my planet. MobileMilitary swaps both counters for mobile-military
                    // ones and then acts as All.
                    bool limitPlease = true;
                    bool limitToMobileMilitaryOnly = false;
                    switch (worker)
                    { 
                        case GalaxyDisplayFilter.Allied:
                            limitPlease = ControllingPlayer != Game.Instance.LocalPlayerNumber && Player.AreSameTeam(ControllingPlayer, Game.Instance.LocalPlayerNumber);
                            break;
                        case GalaxyDisplayFilter.MyAndAllied:
                            limitPlease = Player.AreSameTeam(ControllingPlayer, Game.Instance.LocalPlayerNumber);
                            break;
                        case GalaxyDisplayFilter.My:
                            limitPlease = ControllingPlayer == Game.Instance.LocalPlayerNumber;
                            break;
                        case GalaxyDisplayFilter.MobileMilitary:
                            limitToMobileMilitaryOnly = true;
                            hereRestrictedCounter = planetRollup.HumanMyUnofficialMobileMilitary.Count;
                            hereNotRestrictedYouCountCounter = planetRollup.HumanAlliedUnofficialMobileMilitary.Count - hereRestrictedCounter;
                            worker = GalaxyDisplayFilter.All; //set it to reduce the number of permutations
                            break;
                    }

                    switch (Game.Instance.GalaxyDisplay)
                    {
                        case GalaxyDisplayMode.My_Ships:
                            {
                                // Cargo inside the team's transports adds a bracketed count of my
                                // ships only, shown as "5 (2)".
                                int transportPartCounter = 0;
                                //even if we have alliedness turned off, we still limit ourself to myself only
                                foreach (ForegroundObject transport in planetRollup.HumanAlliedTransports)
                                {
                                    if (transport.TransportObjects == null)
                                        continue;
                                    foreach (ForegroundObject inner in transport.TransportObjects)
                                    {
                                        if (limitToMobileMilitaryOnly && !inner.UnitData.IsUnofficialMobileMilitary)
                                            continue;
                                        if (inner.PlayerNumber == myPlayer)
                                            transportPartCounter++;
                                        //I am specifically not allowing you to know if "allied" players are inside, here.
                                    }
                                }
                                if (hereRestrictedCounter > 0 || transportPartCounter > 0)
                                    R.DrawDelayedGUITextAutosized(hereRestrictedCounter + (transportPartCounter > 0 ? " (" + transportPartCounter + ")" : string.Empty), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.YouBlue, FontType.SmallInfo, DrawIn.ScreenUnits, 6);
                            }
                            break;
                        case GalaxyDisplayMode.Allied_Ships:
                            {
                                // Counts the allies' cargo, never mine.
                                int transportPartCounter = 0;
                                foreach (ForegroundObject transport in planetRollup.HumanAlliedTransports)
                                {
                                    if (transport.TransportObjects == null)
                                        continue;
                                    foreach (ForegroundObject inner in transport.TransportObjects)
                                    {
                                        if (limitToMobileMilitaryOnly && !inner.UnitData.IsUnofficialMobileMilitary)
                                            continue;
                                        //I am specifically not allowing you to know if YOUR ships are inside, here.
                                        if (inner.PlayerNumber != myPlayer)
                                            transportPartCounter++;
                                    }
                                }
                                if (hereNotRestrictedYouCountCounter > 0 || transportPartCounter > 0)
                                    R.DrawDelayedGUITextAutosized(hereNotRestrictedYouCountCounter + (transportPartCounter > 0 ? " (" + transportPartCounter + ")" : string.Empty), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.AlliesYellow, FontType.SmallInfo, DrawIn.ScreenUnits, 6);
                            }
                            break;
                        case GalaxyDisplayMode.My_And_Allied_Ships:
                            {
                                int transportPartCounter = 0;
                                foreach (ForegroundObject transport in planetRollup.HumanAlliedTransports)
                                {
                                    if (transport.TransportObjects == null)
                                        continue;
                                    foreach (ForegroundObject inner in transport.TransportObjects)
                                    {
                                        if (limitToMobileMilitaryOnly && !inner.UnitData.IsUnofficialMobileMilitary)
                                            continue;
                                            transportPartCounter++;
                                    }
                                }
                                if ( hereNotRestrictedYouCountCounter > 0 || hereRestrictedCounter > 0 || transportPartCounter > 0)
                                    R.DrawDelayedGUITextAutosized(( hereNotRestrictedYouCountCounter + hereRestrictedCounter ) + (transportPartCounter > 0 ? " (" + transportPartCounter + ")" : string.Empty), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, hereRestrictedCounter == 0 ? ColorMath.AlliesYellow : ColorMath.YouBlue, FontType.SmallInfo, DrawIn.ScreenUnits, 6);
                            }
                            break;
                        case GalaxyDisplayMode.Scouts_And_Missiles:
                            {
                                // Starts from the team's scouts; My keeps mine only, and Allied
                                // takes mine away.
                                int counter = planetRollup.HumanAlliedMobileScouts.Count;
                                switch (worker)
                                { 
                                    case GalaxyDisplayFilter.My:
                                        counter = planetRollup.HumanMyMobileScouts.Count;
                                        break;
                                    case GalaxyDisplayFilter.Allied:
                                        counter -= planetRollup.HumanMyMobileScouts.Count;
                                        break;
                                }
                                    
                                if (counter > 0)
                                    R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountScouts")+counter.ToString(), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.Gold, FontType.SmallInfo, DrawIn.ScreenUnits, 6);
                            }
                            break;
                        case GalaxyDisplayMode.My_Science_Labs:
                            {
                                // Counts only science labs, and only my own, including those
                                // carried in transports.
                                int transportPartCounter = 0;
                                //even if we have alliedness turned off, we still limit ourself to myself only
                                foreach (ForegroundObject transport in planetRollup.HumanAlliedTransports)
                                {
                                    if (transport.TransportObjects == null)
                                        continue;
                                    foreach (ForegroundObject inner in transport.TransportObjects)
                                    {
                                        if (inner.UnitData.ShipType != ShipType.Science)
                                            continue;
                                        if (inner.PlayerNumber == myPlayer)
                                            transportPartCounter++;
                                    }
                                }
                                if (planetRollup.HumanMyScienceLabs.Count > 0 || transportPartCounter > 0)
                                    R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountScienceLabs")+planetRollup.HumanMyScienceLabs.Count + (transportPartCounter > 0 ? " (" + transportPartCounter + ")" : string.Empty), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.Gold, FontType.SmallInfo, DrawIn.ScreenUnits, 6);
                            }
                            break;
                        case GalaxyDisplayMode.Starships:
                            {
                                int transportPartCounter = 0;
                                //even if we have alliedness turned off, we still limit ourself to myself only
                                foreach (ForegroundObject transport in planetRollup.HumanAlliedTransports)
                                {
                                    if (transport.TransportObjects == null)
                                        continue;
                                    foreach (ForegroundObject inner in transport.TransportObjects)
                                    {
                                        if (!inner.UnitData.IsStarship)
                                            continue;
                                        if (inner.PlayerNumber == myPlayer)
                                            transportPartCounter++;
                                    }
                                }
                                // Uses the same My/Allied adjustment as scouts, plus my starships
                                // carried in transports.
                                int counter = planetRollup.HumanAlliedStarships.Count;
                                switch (worker)
                                { 
                                    case GalaxyDisplayFilter.My:
                                        counter = planetRollup.HumanMyStarships.Count;
                                        break;
                                    case GalaxyDisplayFilter.Allied:
                                        counter -= planetRollup.HumanMyStarships.Count;
                                        break;
                                }
                                if (counter > 0 || transportPartCounter > 0)
                                    R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountStarship")+counter + (transportPartCounter > 0 ? " (" + transportPartCounter + ")" : string.Empty), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.Gold, FontType.SmallInfo, DrawIn.ScreenUnits, 6);
                            }
                            break;
                        case GalaxyDisplayMode.All_Constructors:
                            {
                                int counter = planetRollup.HumanAlliedConstructors.Count;
                                switch (worker)
                                { 
                                    case GalaxyDisplayFilter.My:
                                        counter = planetRollup.HumanMyConstructors.Count;
                                        break;
                                    case GalaxyDisplayFilter.Allied:
                                        counter -= planetRollup.HumanMyConstructors.Count;
                                        break;
                                }
                                if (counter > 0)
                                    R.DrawDelayedGUITextAutosized( Language.Current.GetValue("CountConstructors")+counter.ToString(), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.Gold, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
                            }
                            break;
                        // Owners see harvesters/targets in green when limitPlease allows. Others
                        // see only the target total in orange, once scouted and under the All
                        // filter.
                        case GalaxyDisplayMode.Resources_Used:
                            if (hasAtLeastOneOfMy)
                            {
                                if ( limitPlease )
                                { 
                                    int resourceMotherfuckerH = FgMetalHarvesters.Count + FgCrystalHarvesters.Count;
                                    int resourceMotherfuckerT = FgEnergyCapsules.Count + FgCrystalDeposits.Count;
                                    R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountResources")+resourceMotherfuckerH + "/" + resourceMotherfuckerT, screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.LightGreen, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
                                }
                            }
                            else if ( LastScoutedGameSecond > 0 && worker == GalaxyDisplayFilter.All)
                            {
                                int resourceMotherfuckerT = FgEnergyCapsules.Count + FgCrystalDeposits.Count;
                                R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountResources")+resourceMotherfuckerT, screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.LightOrange, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
                            }
                            break;
                        // On the metal view, harvesters are shown against energy capsules, and
                        // scouted non-owned planets show the capsule count.
                        case GalaxyDisplayMode.Metal_Used:
                            if ( hasAtLeastOneOfMy )
                            {
                                if (limitPlease)
                                { 
                                    int resourceMotherfuckerH = FgMetalHarvesters.Count;
                                    int resourceMotherfuckerT = FgEnergyCapsules.Count;
                                    R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountMetal")+resourceMotherfuckerH + "/" + resourceMotherfuckerT, screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.LightGreen, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
                                }
                            }
                            else if ( LastScoutedGameSecond > 0 && worker == GalaxyDisplayFilter.All)
                            {
                                int resourceMotherfuckerT = FgEnergyCapsules.Count;
                                R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountMetal")+resourceMotherfuckerT, screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.LightOrange, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
                            }
                            break;
                        // Same as the metal case for crystal, except that the non-owned branch
                        // also requires limitPlease.
                        case GalaxyDisplayMode.Crystal_Used:
                            if ( hasAtLeastOneOfMy )
                            {
                                if (limitPlease)
                                { 
                                    int resourceMotherfuckerH = FgCrystalHarvesters.Count;
                                    int resourceMotherfuckerT = FgCrystalDeposits.Count;
                                    R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountCrystal")+resourceMotherfuckerH + "/" + resourceMotherfuckerT, screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.LightGreen, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
                                }
                            }
                            else if ( LastScoutedGameSecond > 0 && worker == GalaxyDisplayFilter.All && limitPlease )
                            {
                                int resourceMotherfuckerT = FgCrystalDeposits.Count;
                                R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountCrystal")+resourceMotherfuckerT, screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.LightOrange, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
                            }
                            break;
                        // Shown when knowledge was gained here, the planet is ours, or the local
                        // side has units here.
                        case GalaxyDisplayMode.Knowledge_Found:
                            {
                                int yourKnowledgeHere = Game.Instance.players[Game.Instance.LocalPlayerNumber].GetKnowledgeFromPlanet(PlanetNumber);
                                if (yourKnowledgeHere > 0 || hasAtLeastOneOfMy || hereRestrictedCounter > 0 || hereNotRestrictedYouCountCounter > 0)
                                    R.DrawDelayedGUITextAutosized(yourKnowledgeHere.ToString(), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.LightSkyBlue, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
                            }
                            break;
                        // Shows the age of the last scout, but only for scouted planets not held
                        // by the local team.
                        case GalaxyDisplayMode.Last_Scouted:
                            if (LastScoutedGameSecond > 0 && !Player.AreSameTeam(ControllingPlayer, Game.Instance.LocalPlayerNumber)) 
                            {
                                int elapsedSeconds = Game.Instance.GameSecond - LastScoutedGameSecond;
                                R.DrawDelayedGUITextAutosized(TimeSpan.FromSeconds(elapsedSeconds).ToString(), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, elapsedSeconds < 30 ? ColorMath.LightGreen : elapsedSeconds < 300 ? ColorMath.LightOrange : ColorMath.LightOrange, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
                            }
                            break;
                        // Hidden under the NoWaveWarnings modifier. The time to the soonest wave
                        // is clamped at 0 before it is formatted as minutes.
                        case GalaxyDisplayMode.Incoming_Waves:
                            if (totalIncomingWaves > 0 && !Game.Instance.Options.AIMods.ContainsKey(AIModifier.NoWaveWarnings))
                            {
                                if ( hasAtLeastOneOfMy || canSeeInboundWaves)
                                {
                                    int sw = soonestWave - Game.Instance.GameSecond;
                                    R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountWaves")+totalIncomingWaves + "\n "+Configuration.ToMinutesString(sw > 0 ? sw : 0), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.LightOrange, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
                                }
                            }
                            break;
                        case GalaxyDisplayMode.Hostile_Wormholes:
                            int cPlayer = Game.Instance.LocalPlayerNumber;
                            bool onMyTeam = Player.AreSameTeam(ControllingPlayer, cPlayer);
                            // Counts for scouted planets under the All filter, or for team planets
                            // that pass the filter. The text is red on our planets and green
                            // elsewhere.
                            if ((LastScoutedGameSecond > 0 && worker == GalaxyDisplayFilter.All) ||
                                (onMyTeam && limitPlease))
                            {
                                int counter = 0;
                                if ( FgWarpJammers.Count == 0 ) //a warp jammer completely disables warp waves, quite needlessly
                                { 
                                    // Counts visible linked planets that have wave warp gates.
                                    foreach ( Planet linked in LinkedPlanets )
                                    {
                                        if (HumansCanSeeLinkTo(linked) && linked.FgWarpGatesWave.Count > 0 )
                                            counter ++;
                                    }
                                    // Only if no linked planet counted are this planet's own
                                    // WormholeAI wave gates counted.
                                    if ( FgWarpGatesWave.Count > 0 && counter == 0)
                                    {
                                        foreach (ForegroundObject obj in FgWarpGatesWave)
                                        {
                                            if (obj.Type == ForegroundObjectType.WormholeAI)
                                                counter++;
                                        }
                                    }
                                }
                                if (counter > 0)
                                    R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountWormholes")+counter.ToString(), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, onMyTeam ? ColorMath.Red : ColorMath.LightGreen, FontType.SmallInfo, DrawIn.ScreenUnits, 6);
                            }
                            break;
                        // Counts links that humans cannot yet see, but only from planets known to
                        // humans.
                        case GalaxyDisplayMode.Unexplored_Wormholes:
                            if (worker == GalaxyDisplayFilter.All || limitPlease)
                            {
                                int counter = 0;
                                if (this.KnownToHumans())
                                { 
                                    foreach (Planet linked in LinkedPlanets)
                                    {
                                        if (!HumansCanSeeLinkTo(linked))
                                            counter ++;
                                    }
                                    if (counter > 0)
                                        R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountWormholes")+counter.ToString(), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.LightGreen, FontType.SmallInfo, DrawIn.ScreenUnits, 6);
                                }
                            }
                            break;
                        // Looking needs fog other than Extra, or the planet now being viewed owned
                        // by the team, or scouts here. Under any fog other than None, non-blind
                        // units here are also required. The count is read from slot 8's rollup.
                        case GalaxyDisplayMode.Detected_Hybrids:
                            bool canLook = Game.Instance.Options.FowType != FogOfWarType.Extra ||
                                           Player.AreSameTeam(Game.Instance.CurrentPlanet.ControllingPlayer, myPlayer) ||
                                           this.Units[myPlayer].HumanAlliedScouts.Count > 0;
                            if (canLook && Game.Instance.Options.FowType != FogOfWarType.None)
                            {
                                canLook = this.Units[myPlayer].HumanAlliedNonBlind.Count > 0;
                            }
                            if (canLook)
                            {
                                PlanetUnitRollup debris = this.Units[8];

                                int counter = 0;
                                if (debris != null && debris.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineAvatar))
                                    counter += debris.ShipTypeCounts[ForegroundObjectType.SubroutineAvatar];
                                if (counter > 0)
                                    R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountHybrids")+counter.ToString(), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.Gold, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
                            }
                            break;
                        case GalaxyDisplayMode.Detected_HybridFacilities:
                            canLook = Game.Instance.Options.FowType != FogOfWarType.Extra ||
                                           Player.AreSameTeam(Game.Instance.CurrentPlanet.ControllingPlayer, myPlayer) ||
                                           this.Units[myPlayer].HumanAlliedScouts.Count > 0;
                            if (canLook && Game.Instance.Options.FowType != FogOfWarType.None)
                            {
                                canLook = this.Units[myPlayer].HumanAlliedNonBlind.Count > 0;
                            }
                            if (canLook)
                            {
                                PlanetUnitRollup debris = this.Units[8];

                                int counter = 0;
                                if (debris != null && debris.ShipShipTypeCounts.ContainsKey(ShipType.SubroutineFacility))
                                    counter += debris.ShipShipTypeCounts[ShipType.SubroutineFacility];
                                if (counter > 0)
                                    R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountHybridFacilities")+counter.ToString(), screenLocation.X - 3, screenLocation.Y - 16, 1000, AnchorLocation.DownLeft, ColorMath.Gold, FontType.SmallInfo, DrawIn.ScreenUnits, 6 );
                            }
                            break;
                    }
                }
            }
        }
    }

    #region Serialization
    /// <summary>
    /// Writes the planet as '|'-separated fields, with lists inside a field joined by ':'. Field 23
    /// is always "0" and field 29 is the data version. ReadStateString reads by position, so new
    /// fields must go at the end and both methods must change together.
    /// </summary>
    public string CreateStateString()
    {
        string lastKnownControllingPlayersString = string.Empty;
        // Writes all 10 viewers' last-known owners, as in "-1:3:-1:...".
        for (int i = 0; i < LastKnownControllingPlayers.Length; i++)
        {
            if (lastKnownControllingPlayersString != string.Empty)
                lastKnownControllingPlayersString += ":";
            lastKnownControllingPlayersString += LastKnownControllingPlayers[i];
        }

        string linkedPlanetsString = string.Empty;
        foreach ( Planet planet in LinkedPlanets )
        {
            if (linkedPlanetsString != string.Empty)
                linkedPlanetsString += ":";
            linkedPlanetsString += planet.PlanetNumber;
        }

        string inboundWavesString = string.Empty;
        // Each wave writes its own comma-separated form, and the waves are joined with ':'.
        foreach ( InboundWave wave in InboundWaves )
        {
            if (inboundWavesString != string.Empty)
                inboundWavesString += ":";
            inboundWavesString += wave.GetCommaString();
        }

        string planetPrioritiesString = string.Empty;
        foreach (int item in PlanetPriorities)
        {
            if (planetPrioritiesString != string.Empty)
                planetPrioritiesString += ":";
            planetPrioritiesString += item;
        }

        string planetPrioritiesLastSetByString = string.Empty;
        foreach (int item in PlanetPriorityLastSetBy)
        { 
            if (planetPrioritiesLastSetByString != string.Empty)
                planetPrioritiesLastSetByString += ":";
            planetPrioritiesLastSetByString += item;
        }

        string flareString = string.Empty;
        foreach (Flare item in Flares)
        { 
            if (flareString != string.Empty)
                flareString += ":";
            flareString += item.CreateStateString();
        }

        // Only slots that moved away from both the zero point and the original centre are saved,
        // each as "index;x,y" scaled back up by the galaxy scale. Slot 3 at (300, 200) with scale
        // 2 saves as "3;600,400".
        string myLayout							= string.Empty;
        for ( int i = 0; i < DisplayOnly_AlternateGalaxyLayoutLocationCenters.Length; i ++ )
        {
            if (DisplayOnly_AlternateGalaxyLayoutLocationCenters[i] == Mat.ZeroPoint ||
                DisplayOnly_AlternateGalaxyLayoutLocationCenters[i] == this.GalaxyLocationOriginalCenter)
                continue;
            
            int primal, second;
            FInt primalF = (DisplayOnly_AlternateGalaxyLayoutLocationCenters[i].X * Game.Instance.WidthScaleFGalaxy);
            primal = primalF.IntValue;
            FInt secondF = (DisplayOnly_AlternateGalaxyLayoutLocationCenters[i].Y * Game.Instance.HeightScaleFGalaxy);
            second = secondF.IntValue;
            if (myLayout != string.Empty)
                myLayout += ":";
            myLayout += i + ";" + primal + "," + second;
        }
        // Bools are written as "True" or "False", which Convert.ToBoolean reads back. Notes are
        // GZip-compressed by Compressor before writing.
        return "" + PlanetNumber +
            "|" + GalaxyLocationOriginalCenter.X + "|" + GalaxyLocationOriginalCenter.Y +
            "|" + (int)Type +
            "|" + ColorMath.SerializeToInt(Diffuse) +
            "|" + ControllingPlayer +
            "|" + Name +
            "|" + lastKnownControllingPlayersString +
            "|" + linkedPlanetsString +
            "|" + DistanceFromFirstPlanet +
            "|" + PlayerHomePlanet +
            "|" + AIStrengthLevel +
            "|" + IsCoreAIPlanet +
            "|" + AIStrengthLevelFinal +
            "|" + inboundWavesString +
            "|" + AIOriginalTechLevel +
            "|" + AIUpgradeTechLevelAmount +
            "|" + LastScoutedGameSecond +
            "|" + planetPrioritiesString +
            "|" + planetPrioritiesLastSetByString +
            "|" + flareString +
            "|" + IsDestroyed +
            "|" + ImageTypeAddendum +
            "|" + "0" + // unused
            "|" + WasOriginallyHomePlanet +
            "|" + Compressor.CompressStringGZip(Notes, false) +
            "|" + AIDefensiveLevel +
            "|" + HasEverBeenSeen +
            "|" + myLayout +
            "|" + PLANET_DATA_VERSION;
    }

    /// <summary>
    /// Restores fields written by CreateStateString. Older, shorter strings get defaults for any
    /// fields they lack. Linked planets come back only as ids. Waves also go into the game's list.
    /// It ends with InitializeDependentVariables, so images and rollups are rebuilt.
    /// </summary>
    public void ReadStateString(string StateString)
    {
        // An empty string changes nothing, and InitializeDependentVariables is not called either.
        if (StateString == string.Empty)
            return;

        string[] parameters = StateString.Split('|');

        // Strings without the version field count as version 0.
        int version = 0;
        if ( parameters.Length > 29 )
            version = Convert.ToInt32( parameters[29] );

        PlanetNumber = Convert.ToInt32(parameters[0]);
        GalaxyLocationOriginalCenter.X = Convert.ToInt32(parameters[1]);
        GalaxyLocationOriginalCenter.Y = Convert.ToInt32(parameters[2]);
        if ( version < 2 ) //value changed!
        {
            // Older saves stored the cell corner, so a saved (100, 200) loads as the centre (116,
            // 216), as the constructor would give.
            GalaxyLocationOriginalCenter.X += 16;
            GalaxyLocationOriginalCenter.Y += 16;
        }
        this.Type = (PlanetType)Convert.ToInt32(parameters[3]);
        this.Diffuse = ColorMath.DeserializeFromInt(Convert.ToInt32(parameters[4]));
        this.ControllingPlayer = Convert.ToInt32(parameters[5]);
        // Assigning through Name also measures NameWidth, so the renderer must be available during
        // load.
        this.Name = parameters[6];
        if (parameters.Length > 7 && parameters[7].Length > 0)
        {
            string[] playerPairs = parameters[7].Split(':');
            // Fills only as many slots as were saved; the rest keep their current values.
            for (int i = 0; i < playerPairs.Length; i++ )
            {
                LastKnownControllingPlayers[i] = Convert.ToInt32( playerPairs[i] );
            }
        }
        if (parameters.Length > 8 && parameters[8].Length > 0)
        {
            string[] planetReferencePairs = parameters[8].Split(':');
            for (int i = 0; i < planetReferencePairs.Length; i++)
            {
                LinkedPlanetIds.Add(Convert.ToInt32(planetReferencePairs[i]));
            }
        }

        // Fields 9 and 10 are read without a length check, so every string must have at least 11
        // fields.
        DistanceFromFirstPlanet = Convert.ToInt32(parameters[9]);
        this.PlayerHomePlanet = Convert.ToInt32(parameters[10]);
        if (parameters.Length > 11)
            AIStrengthLevel = Convert.ToInt32(parameters[11]);
        if (parameters.Length > 12)
            IsCoreAIPlanet = Convert.ToBoolean(parameters[12]);
        if (parameters.Length > 13)
            AIStrengthLevelFinal = Convert.ToInt32(parameters[13]);
        //parameters[14] is all InboundWaves, deserialize below!
        if (parameters.Length > 15)
            AIOriginalTechLevel = Convert.ToInt32(parameters[15]);
        if (parameters.Length > 16)
            AIUpgradeTechLevelAmount = Convert.ToInt32(parameters[16]);
        if (parameters.Length > 17)
            LastScoutedGameSecond = Convert.ToInt32(parameters[17]);
        // Waves that ReadCommaString returns as null are dropped.
        if (parameters.Length > 14 && parameters[14].Length > 0)
        {
            string[] wavePairs = parameters[14].Split(':');
            InboundWave wave = null;
            for (int i = 0; i < wavePairs.Length; i++)
            {
                wave = InboundWave.ReadCommaString( wavePairs[i] );
                if ( wave != null )
                {
                    InboundWaves.Add( wave );
                    Game.Instance.InboundWaves.Add( wave );
                }
            }
        }
        if (parameters.Length > 18 && parameters[18].Length > 0)
        {
            string[] playerPairs = parameters[18].Split(':');
            for (int i = 0; i < playerPairs.Length; i++)
            {
                PlanetPriorities[i] = Convert.ToInt32( playerPairs[i] );
            }
        }
        if (parameters.Length > 19 && parameters[19].Length > 0)
        {
            string[] playerPairs = parameters[19].Split(':');
            for (int i = 0; i < playerPairs.Length; i++)
            {
                PlanetPriorityLastSetBy[i] = Convert.ToInt32( playerPairs[i] );
            }
        }
        if (parameters.Length > 20 && parameters[20].Length > 0)
        {
            string[] sets = parameters[20].Split(':');
            foreach (string set in sets)
            {
                Flares.Add(Flare.ReadFromStateString(set, this));
            }
        }
        if (parameters.Length > 21)
            IsDestroyed = Convert.ToBoolean(parameters[21]);
        if (parameters.Length > 22)
            ImageTypeAddendum = Convert.ToInt32(parameters[22]);

        // Galaxy spin is not saved, so each load starts at a fresh random angle.
        GalaxyRotationDegrees = Configuration.PermanentRandom.Next(0, 360);

        // Without field 24, a planet counts as originally a home when it is a home now.
        if (parameters.Length > 24)
            WasOriginallyHomePlanet = Convert.ToBoolean(parameters[24]);
        else
            WasOriginallyHomePlanet = this.PlayerHomePlanet >= 0;

        // Field 25 is decompressed back into Notes; without it, Notes is empty.
        if (parameters.Length > 25)
            Notes = Compressor.DecompressStringGZip(parameters[25], false);
        else
            Notes = string.Empty;

        if (parameters.Length > 26)
            AIDefensiveLevel = Convert.ToInt32(parameters[26]);
        else
            AIDefensiveLevel = 7; //max back then, 10

	    if ( parameters.Length > 27 )
            HasEverBeenSeen = Convert.ToBoolean(parameters[27]);
        else
            HasEverBeenSeen = false;

        // Each "index;x,y" entry is divided by the current galaxy scale, undoing the scaling done
        // when it was saved.
        if (parameters.Length > 28 && parameters[28].Length > 0)
        {
            string[] sets = parameters[28].Split(':');
            foreach (string set in sets)
            {
                string[] fields = set.Split(';');
                int index = Convert.ToInt32(fields[0]);
                string[] positions = fields[1].Split(',');
                DisplayOnly_AlternateGalaxyLayoutLocationCenters[index] = 
                    ZenmevelPoint.Create(
                        Convert.ToInt32(positions[0]),
                        Convert.ToInt32(positions[1]));

                DisplayOnly_AlternateGalaxyLayoutLocationCenters[index].X = (DisplayOnly_AlternateGalaxyLayoutLocationCenters[index].X / Game.Instance.WidthScaleFGalaxy).IntValue;
                DisplayOnly_AlternateGalaxyLayoutLocationCenters[index].Y = (DisplayOnly_AlternateGalaxyLayoutLocationCenters[index].Y / Game.Instance.HeightScaleFGalaxy).IntValue;
            }
        }

        if (Type == PlanetType.BlackHole)
            GalaxyRotationDegrees = Configuration.PermanentRandom.Next(0, 360);

        InitializeDependentVariables();
    }
    #endregion

    #region clash cleanup
    /// <summary>
    /// Nulls out or zeroes nearly every field and list, and clears the rollups, so the planet no
    /// longer holds its units, links or images. After this call, methods that read these lists or
    /// arrays find them null.
    /// </summary>
    public void ClearAllReferencesToTheHeap()
    {
        AIDefensiveLevel = 0;
        AIOriginalTechLevel = 0;
        AIStrengthLevel = 0;
        AIStrengthLevelFinal = 0;
        AIUpgradeTechLevelAmount = 0;
        if (AllUnitLists != null)
        {
            for (int i = 0; i < AllUnitLists.Length; i ++ )
            {
                SafelyClearList(AllUnitLists[i]);
                AllUnitLists[i] = null;
            }
        }

        AllUnitLists = null;
        AttackingShipsNonSim = 0;
        this.SafelyClearList( CommandPosts );
        CommandPosts = null;
        ControllingPlayer = 0;
        this.SafelyClearList( CounterMissiles );
        CounterMissiles = null;
        this.SafelyClearList( CounterNegativeEnergy );
        CounterNegativeEnergy = null;
        this.SafelyClearList( CounterSniper );
        CounterSniper = null;
        Diffuse = Color.black;
        if ( this.DisplayOnly_AlternateGalaxyLayoutLocationCenters != null )
            for ( int i = 0; i < this.DisplayOnly_AlternateGalaxyLayoutLocationCenters.Length; i ++ )
            {
                this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[i].X = 0;
                this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[i].Y = 0;
            }
        DisplayOnly_AlternateGalaxyLayoutLocationCenters = null;
        DisplayOnly_EffectiveGalaxyLocationCenter.X = 0;
        DisplayOnly_EffectiveGalaxyLocationCenter.Y = 0;
        DistanceFromFirstPlanet = 0;
        DistanceFromOtherPlanet = 0;
        this.SafelyClearList( FgAIBarracks );
        FgAIBarracks = null;
        this.SafelyClearList( FgAICommandShieldingGuardPosts );
        FgAICommandShieldingGuardPosts = null;
        this.SafelyClearList( FgAIWormholes );
        FgAIWormholes = null;
        this.SafelyClearList( FgAlarms );
        FgAlarms = null;
        this.SafelyClearList( FgCapturablesBad );
        FgCapturablesBad = null;
        this.SafelyClearList( FgCapturablesGood );
        FgCapturablesGood = null;
        this.SafelyClearList( FgColdStorageDangerousUnits );
        FgColdStorageDangerousUnits = null;
        this.SafelyClearList( FgColdStorageExtendedMobileMilitary );
        FgColdStorageExtendedMobileMilitary = null;
        this.SafelyClearList( FgColdStorageUnits );
        FgColdStorageUnits = null;
        this.SafelyClearList( FgCrystalDeposits );
        FgCrystalDeposits = null;
        this.SafelyClearList( FgCrystalHarvesters );
        FgCrystalHarvesters = null;
        this.SafelyClearList( FgCrystalProducers );
        FgCrystalProducers = null;
        this.SafelyClearList( FgDevourers );
        FgDevourers = null;
        this.SafelyClearList( FgEnergyCapsules );
        FgEnergyCapsules = null;
        this.SafelyClearList( FgEnergyProducers );
        FgEnergyProducers = null;
        this.SafelyClearList( FgEnergyReactorsI );
        FgEnergyReactorsI = null;
        this.SafelyClearList( FgEnergyReactorsII );
        FgEnergyReactorsII = null;
        this.SafelyClearList( FgEnergyReactorsIII );
        FgEnergyReactorsIII = null;
        this.SafelyClearList( FgEventFlareCreators );
        FgEventFlareCreators = null;
        this.SafelyClearList( FgFoldouts );
        FgFoldouts = null;
        this.SafelyClearList( FgGravitations );
        FgGravitations = null;
        this.SafelyClearList( FgGravityDrills );
        FgGravityDrills = null;
        this.SafelyClearList( FgHarvesters );
        FgHarvesters = null;
        this.SafelyClearList( FgMetalHarvesters );
        FgMetalHarvesters = null;
        this.SafelyClearList( FgMetalProducers );
        FgMetalProducers = null;
        this.SafelyClearList( FgMiningGolems );
        FgMiningGolems = null;
        this.SafelyClearList( FgOther );
        FgOther = null;
        this.SafelyClearList( FgOtherMoving );
        FgOtherMoving = null;
        this.SafelyClearList( FgPlanetaryCloakers );
        FgPlanetaryCloakers = null;
        this.SafelyClearList( FgPlayerUnits );
        FgPlayerUnits = null;
        this.SafelyClearList( FgRebellingColonies );
        FgRebellingColonies = null;
        this.SafelyClearList( FgResources );
        FgResources = null;
        this.SafelyClearList( FgTraders );
        FgTraders = null;
        this.SafelyClearList( FgWarpGates );
        FgWarpGates = null;
        this.SafelyClearList( FgWarpGatesReinforce );
        FgWarpGatesReinforce = null;
        this.SafelyClearList( FgWarpGatesWave );
        FgWarpGatesWave = null;
        this.SafelyClearList( FgWarpJammers );
        FgWarpJammers = null;
        this.SafelyClearList( FgWormholes );
        FgWormholes = null;
        FindCount = 0;
        firedOnCounter = null;
        this.SafelyClearList( Flares );
        Flares = null;
        this.SafelyClearList( ForceFieldGenerators );
        ForceFieldGenerators = null;
        GalaxyLocationOriginalCenter.X = 0;
        GalaxyLocationOriginalCenter.Y = 0;
        GalaxyRotationDegrees = 0;
        this.SafelyClearArray( GameSecondOfLastViolentUnitDeathByControllingPlayer );
        GameSecondOfLastViolentUnitDeathByControllingPlayer = null;
        HasEverBeenSeen = false;
        HasFriendlyPathToOtherPlanet = false;
        HasLastLocalPlayerPositions = false;
        Image = null;
        ImageTypeAddendum = 0;
        this.SafelyClearList( InboundWaves );
        InboundWaves = null;
        this.SafelyClearDictionary( IntelSummaryBottomIndex );
        IntelSummaryBottomIndex = null;
        this.SafelyClearList( IntelSummaryBottomList );
        IntelSummaryBottomList = null;
        this.SafelyClearDictionary( IntelSummaryTopIndex );
        IntelSummaryTopIndex = null;
        this.SafelyClearList( IntelSummaryTopList );
        IntelSummaryTopList = null;
        IsCoreAIPlanet = false;
        IsDestroyed = false;
        IsFindSelected = false;
        IsFiredOnDrawSkip = false;
        IsFullColdStorage = false;
        IsObstacle = false;
        IsValidStartingPosition = false;
        this.SafelyClearArray( LastKnownControllingPlayers );
        LastKnownControllingPlayers = null;
        LastLocalPlayerCommandHit = 0;
        LastLocalPlayerViewportCenter.X = 0;
        LastLocalPlayerViewportCenter.Y = 0;
        LastLocalPlayerZoom = Mat.Zero;
        LastScoutedGameSecond = 0;
        LastSummaryGenerationSecond = 0;
        this.SafelyClearList( LinkedPlanetIds );
        LinkedPlanetIds = null;
        this.SafelyClearList( LinkedPlanets );
        LinkedPlanets = null;
        LocalPlayerLastFiredOn = 0;
        LocalPlayerLastInstaKilled = 0;
        LocalPlayerLastInstaKilledByType = ForegroundObjectType.None;
        // Written directly, so NameWidth is not measured again.
        name = null;
        NameWidth = 0;
        Notes = null;
        OrbitalCommandStation = null;
        PlanetImage = null;
        PlanetNumber = 0;
        this.SafelyClearArray( PlanetPriorities );
        PlanetPriorities = null;
        this.SafelyClearArray( PlanetPriorityLastSetBy );
        PlanetPriorityLastSetBy = null;
        PlanetRotationDegrees = 0;
        this.SafelyClearList( planetSummary );
        planetSummary = null;
        PlayerHomePlanet = 0;
        this.SafelyClearArray( playerIncomingWaveCount );
        playerIncomingWaveCount = null;
        this.SafelyClearList( PresenceAlertLocaValues );
        PresenceAlertLocaValues = null;
        RotationSpeed = 0;
        ShowGalaxyTextAbove = false;
        StarfieldStyle = 0;
        StartingBonusShipType = ShipType.None;
        StartingBonusShipTypeBorderImage = null;
        StartingBonusShipTypeImage = null;
        TransportFindCount = 0;
        Type = PlanetType.None;
        // Slots 8 and 9 refer to one shared rollup, so it receives ClearAllReferencesToTheHeap
        // twice.
        this.SafelyClearArray( Units );
        Units = null;
        UsesDiffuseColor = false;
        WasOriginallyHomePlanet = false;
        WhiteoutAmount = 0;
        WorkingInt = 0;
    }

    /// <summary>
    /// Clears every non-null rollup and nulls its slot; the array itself keeps its length.
    /// </summary>
    private void SafelyClearArray( PlanetUnitRollup[] Array )
    {
        if ( Array != null )
        {
            for ( int i = 0 ; i < Array.Length ; i++ )
            {
                if ( Array[i] != null )
                {
                    Array[i].ClearAllReferencesToTheHeap();
                    Array[i] = null;
                }
            }
        }
    }


    /// <summary>
    /// These overloads set each entry to null (or 0) but keep Count; the caller then drops the list
    /// itself.
    /// </summary>
    private void SafelyClearList( List<string> List )
    {
        if ( List != null )
        {
            for ( int i = 0 ; i < List.Count ; i++ )
            {
                List[i] = null;
            }
        }
    }
    private void SafelyClearList( List<TextLine> List )
    {
        if ( List != null )
        {
            for ( int i = 0 ; i < List.Count ; i++ )
            {
                List[i] = null;
            }
        }
    }
    private void SafelyClearList( List<Planet> List )
    {
        if ( List != null )
        {
            for ( int i = 0 ; i < List.Count ; i++ )
            {
                List[i] = null;
            }
        }
    }
    private void SafelyClearList( List<int> List )
    {
        if ( List != null )
        {
            for ( int i = 0 ; i < List.Count ; i++ )
            {
                List[i] = 0;
            }
        }
    }
    private void SafelyClearList( List<ForegroundObjectAnimatorDisplay> List )
    {
        if ( List != null )
        {
            for ( int i = 0 ; i < List.Count ; i++ )
            {
                List[i] = null;
            }
        }
    }

    /// <summary>
    /// The keys are copied to an array first, so the loop can write values without enumerating the
    /// dictionary while it changes. The dictionary is emptied at the end.
    /// </summary>
    private void SafelyClearDictionary( Dictionary<ForegroundObjectAnimator,ForegroundObjectAnimatorDisplay> Dictionary )
    {
       
        if ( Dictionary != null )
        {
            ForegroundObjectAnimator[] arrayVersion = new ForegroundObjectAnimator[Dictionary.Keys.Count];
            Dictionary.Keys.CopyTo( arrayVersion , 0);
            for ( int i = 0 ; i < arrayVersion.Length ; i++ )
            {
                Dictionary[arrayVersion[i]] = null;
            }
            Dictionary.Clear();
        }
    }
    private void SafelyClearList( List<InboundWave> List )
    {
        if ( List != null )
        {
            for ( int i = 0 ; i < List.Count ; i++ )
            {
                List[i] = null;
            }
        }
    }

    private void SafelyClearList( List<Flare> List )
    {
        if ( List != null )
        {
            for ( int i = 0 ; i < List.Count ; i++ )
            {
                List[i] = null;
            }
        }
    }

    /// <summary>
    /// Zeroes each entry but keeps the array.
    /// </summary>
    private void SafelyClearArray( int[] Array )
    {
        if ( Array != null )
        {
            for ( int i = 0 ; i < Array.Length ; i++ )
            {
                Array[i] = 0;
            }
        }
    }

    private void SafelyClearList( List<OtherObject> List )
    {
        if ( List != null )
        {
            for ( int i = 0 ; i < List.Count ; i++ )
            {
                List[i] = null;
            }
        }
    }

    private void SafelyClearList( List<ForegroundObject> List )
    {
        if ( List != null )
        {
            for ( int i = 0 ; i < List.Count ; i++ )
            {
                List[i] = null;
            }
        }
    }


    #endregion
}
