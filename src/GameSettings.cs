/*
 * Holds the player's options and the last game-setup choices, and stores them as "Name:value" text
 * lines in the local application data folder. WriteStateToStringBuilder builds the text for
 * settings.dat, and DeserializeFromLines turns those lines back into a fresh instance, so the key
 * strings on both sides must match. LoadFromDisk tries settings.dat, then settings.bak, then
 * defaults. It then derives the icon grouping thresholds, picks CurrentProfile and applies saved
 * input bindings over the defaults. SaveToDisk writes settings and bindings, each with a .bak
 * copy. The volume setters keep the Effective floats in step with their 0–100 integers and the
 * master volume.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;

/// <summary>
/// Every instance starts from the field initializers and then the constructor. DeserializeFromLines
/// creates one and overwrites only the fields named in the file, so a key missing from the file
/// leaves that field at its constructor value.
/// </summary>
public class GameSettings
{
    /// <summary>
    /// This is put in front of every settings file name, so separate sets of settings files can
    /// exist in the same folder.
    /// </summary>
    public static string FileAddendum = string.Empty;

    /// <summary>
    /// Each saved bool from here on appears twice below: as a WriteBool line in
    /// WriteStateToStringBuilder and as a ReadBool case in DeserializeFromLines. A new saved option
    /// needs both, under the same key string.
    /// </summary>
    public bool DisableHoldShiftToMultiPlace = false;

    public bool ShowScoreByDefault = true;
    public bool AllowEdgePanning = true;
	/// <summary>
	/// Both zoom defaults serve as field initializers for ZoomIncrements, MouseWheelZoomSpeed and
	/// KeyboardZoomSpeed further down.
	/// </summary>
	public const int DEFAULT_ZOOM_INCREMENTS = 20;
	public const int DEFAULT_ZOOM_SPEED = 10;
    private const int	DEFAULT_ICON_GROUPING_DISTANCE = 12;

    /// <summary>
    /// Only this distance is saved. After each load the two IconGrouping thresholds are recomputed
    /// from it, so a saved 15 gives a leave threshold of 30 and a jump threshold of 15.
    /// </summary>
    public int IconGroupingDistance = DEFAULT_ICON_GROUPING_DISTANCE;

    public bool TreatLeftAndRightModifiersAsSeparateKeys = false;

    public bool DisableSound = false;
    public bool DisableMusic = false;

    public bool SortShipTextures = false;

    public bool KeepPlayingMusicWhilePaused = true;
    public bool RestoreZoomWhenActivatingControlGroup = false;
    public bool ZoomInHotkeysCenterOnCursor = false;

    public bool AutomaticallyCheckForUpdates = true;
    public bool UseTBSFriendlyPause = true;
    /// <summary>
    /// SnapCursor is not among the saved keys, so every instance starts with it true.
    /// </summary>
    public bool SnapCursor = true;

    public bool SizeWindow = false;
    /// <summary>
    /// The 1024 × 768 initializers never survive construction. The constructor replaces them with
    /// the current screen resolution, and a saved WindowWidth or WindowHeight line then replaces
    /// that.
    /// </summary>
    public int WindowWidth = 1024;
    public int WindowHeight = 768;

    public bool IsFullscreen = true;
    /// <summary>
    /// The fullscreen size works the same way: screen resolution first, then the saved value if the
    /// file has one.
    /// </summary>
    public int FullscreenWidth = 1024;
    public int FullscreenHeight = 768;
    /// <summary>
    /// This field has no initializer. The constructor sets it from the current screen refresh rate,
    /// and a FullscreenPreferredRefreshRate line overrides it on load.
    /// </summary>
    public int FullscreenPreferredRefreshRate;

    /// <summary>
    /// The profiles are saved on a single line, each profile's own text joined by '|'. List order
    /// is the order written and read back, and it matters because LoadFromDisk falls back to the
    /// first profile.
    /// </summary>
    public List<PlayerProfile> PlayerProfiles = new List<PlayerProfile>();
    /// <summary>
    /// This field holds the saved index only while a file is being read. The writer does not use
    /// it; it writes CurrentProfile's ProfileIndex, or -1 when there is no profile. LoadFromDisk
    /// resets it to -1 once CurrentProfile is chosen.
    /// </summary>
    public int CurrentProfileIndex = -1;

    public bool ReversePanSpeed = false;
    public bool ReverseZoomSpeed = false;

    public bool AlwaysShowPlanetNames = false;
    public bool AlwaysDisplayWormholeNamesTopmost = false;
    public bool OmitMarkINumerals = false;

    public bool ShowIntelSummaryByCursor = false;

    public bool HideShipBarsInFarZoom = false;

    public bool ShowShipRechargeBars = false;
    public bool ShowMinimapBoxOnTopOfShipBlips = false;

    public int LastMapSeed = 0;

    public int LastNumberOfPlanets = 0;

    public FogOfWarType LastFowType = FogOfWarType.Full;

    /// <summary>
    /// Keys are enum members saved as their int values. Renumbering AIModifier, AIPlot or
    /// AIMinorFaction therefore changes which entries a saved file turns on.
    /// </summary>
    public Dictionary<AIModifier, bool> LastAIMods = new Dictionary<AIModifier, bool>();
    public Dictionary<AIPlot, bool> LastFirstAIPlayerPlots = new Dictionary<AIPlot, bool>();
    public Dictionary<AIPlot, bool> LastSecondAIPlayerPlots = new Dictionary<AIPlot, bool>();
    public Dictionary<AIMinorFaction, bool> LastAIMinorFactions = new Dictionary<AIMinorFaction, bool>();

    public ShipDifficulty LastShipDifficulty = ShipDifficulty.Simple;

    public CombatStyle LastCombatStyle = CombatStyle.Normal;
    public PerformanceMode LastPerformanceMode = PerformanceMode.High;

    public UnitCapScaleType LastUnitCapScaleType = UnitCapScaleData.Default;
    public MapStyle LastMapStyle = MapStyle.Simple;

    /// <summary>
    /// Neither field has an initializer, so both hold the zero value of their enum until a
    /// LastGalaxyDisplay or LastGalaxyFilter line is read.
    /// </summary>
    public GalaxyDisplayMode LastGalaxyDisplay;
    public GalaxyDisplayFilter LastGalaxyFilter;

    public bool LastShowSaveLoadByDate = false;

    public int LastAutoAIProgressAmount = 1;

    public int LastAutoAIProgressMinutes = 5;

    public bool LastHasCloaking = true;
    public bool LastHasTeleporting = true;
    public bool LastHasHeavyDefense = true;
    public bool LastHasMines = true;
    public bool LastHasParasites = true;
    public bool LastHasStarships = true;
    public bool LastHasTurrets = true;
    public bool LastHasTractorBeams = true;

    public bool LastEnableCheats = false;

    public bool LastShowsNonScoutedWormholeLinks = true;

    public bool KeepAutosaves = false;

    public int AutosaveInterval = 10;
	
	/// <summary>
	/// Volume defaults use a 0–100 scale. The setters divide by 100f and do not clamp, so 100 maps
	/// to 1.0 and a saved 150 would give 1.5.
	/// </summary>
	public const int MASTER_SOUND_DEFAULT = 100;
	public const int MUSIC_DEFAULT = 90;
	public const int WEAPON_DEFAULT = 70;
	public const int EXPLOSION_DEFAULT = 80;
	public const int VOICE_DEFAULT = 98;
	public const int INTERFACE_DEFAULT = 95;
	public const int SHIPSOUNDS_DEFAULT = 70;
	public const int ALERTS_DEFAULT = 80;
	
	/// <summary>
	/// The backing fields' own names are the keys on disk, in lower camel case such as
	/// masterSoundVolume:100. The reader assigns through the properties, so the Effective values
	/// are recomputed on load.
	/// </summary>
	private int masterSoundVolume = MASTER_SOUND_DEFAULT;
    private const double MIN_VOL = -5000;
    private int weaponVolume = WEAPON_DEFAULT;
    private int explosionVolume = EXPLOSION_DEFAULT;
    private int voiceVolume = VOICE_DEFAULT;
    private int interfaceVolume = INTERFACE_DEFAULT;
    private int shipSoundsVolume = SHIPSOUNDS_DEFAULT;
    private int alertsVolume = ALERTS_DEFAULT;
    private int musicVolume = MUSIC_DEFAULT;

    /// <summary>
    /// Difficulty and handicap are saved as plain ints under the same names. The reader does no
    /// range check, so any int in the file is kept.
    /// </summary>
    public int LastAI1Difficulty = 6;
    public int LastAI1Handicap = 0;
    /// <summary>
    /// The colors are taken from the end of Player.AvailableColors, so the array needs at least
    /// three entries.
    /// </summary>
    public Color LastAI1Color = Player.AvailableColors[Player.AvailableColors.Length - 3];
    /// <summary>
    /// The AI type is saved as the enum's int value, not its name.
    /// </summary>
    public AIType LastAI1Type = AIType.Random_Easier;

    public int LastAI2Difficulty = 6;
    public int LastAI2Handicap = 0;
    /// <summary>
    /// AI 2 defaults to the second-to-last color and AI 1 to the third-to-last, so the two defaults
    /// differ whenever those AvailableColors entries differ.
    /// </summary>
    public Color LastAI2Color = Player.AvailableColors[Player.AvailableColors.Length - 2];
    public AIType LastAI2Type = AIType.Random_Easier;
	
	public int ZoomIncrements = DEFAULT_ZOOM_INCREMENTS;
	/// <summary>
	/// WheelZoomSpeed reads this value and multiplies it by a fixed FInt step. KeyboardZoomSpeed is
	/// read the same way through KeyboardDirectZoomSpeed, with a smaller step.
	/// </summary>
	public int MouseWheelZoomSpeed = DEFAULT_ZOOM_SPEED;
	public int KeyboardZoomSpeed = DEFAULT_ZOOM_SPEED;
	
	/// <summary>
	/// BasePanSpeed multiplies this by 80. No bound is applied, so 0 gives a pan speed of 0.
	/// </summary>
	public int PanLevel = 4;
	
	/// <summary>
	/// ShowIconsAtLevel reads this value, and 21 is the point where each further step starts
	/// counting for less.
	/// </summary>
	public int ShowIconsAt = 21;
	
	public int NebulaDetail = 100;
	
	public int MinimapSize = 1;

    public bool DisableStarfields = false;
    public bool DisableNebulae = false;
    public bool DisablePlanetDisplay = false;
    public bool DisableJunkRockDisplay = false;

    public bool HideShots = false;
    public bool HideExplosions = false;
    public bool DisableDamagedShipSmoke = false;
    public bool DisableBoostLines = false;
    public bool DisableForceFieldRotation = false;

    /// <summary>
    /// The field has the same name as its enum type. C# resolves NetworkSyncSize.NOver1200 here,
    /// and the cast in DeserializeFromLines, to the type, so both compile as written.
    /// </summary>
    public NetworkSyncSize NetworkSyncSize = NetworkSyncSize.NOver1200;

    public bool SkipBatchNetworkSending = false;

    public bool ReduceVisualStimulation = false;

    public int ShowVersionWarning = 0;
    /// <summary>
    /// Readonly fixes only the list reference. DeserializeFromLines fills the list with Add, and
    /// the whole list is saved as one line joined by '|'.
    /// </summary>
    public readonly List<ConstructionTemplate> ConstructionTemplates = new List<ConstructionTemplate>();

    /// <summary>
    /// This value is neither written by WriteStateToStringBuilder nor read by DeserializeFromLines,
    /// so each instance starts at 0.4 whatever was set before.
    /// </summary>
    public float MouseDoubleClickThreshold = 0.4f;

    /// <summary>
    /// These version strings are saved after a ':' and read back as splat[1]. Any text after a
    /// second ':' in the value is lost on load.
    /// </summary>
    public string LastFoundAIWarVersion = string.Empty;
    public string LastFoundBetaVersion = string.Empty;
    public string LastFoundZenithVersion = string.Empty;

    /// <summary>
    /// The port and transmission unit are saved and loaded as plain ints. A non-numeric value in
    /// the file makes the whole settings file fail to load.
    /// </summary>
    public int NetworkPort = 32320;
    public int MaximumTransmissionUnit = 1400;
    public string UpdateListURL = "http://www.updates.example/dl/AIWarBetaUpdates2.xml";

    public string LastManualServerIP = string.Empty;

    /// <summary>
    /// Neither threshold is written to the file. The initializers, 24 and 12, equal 2 × 12 and 12
    /// for the default distance.
    /// </summary>
    public int IconGroupingLeaveGroupThreshold = 24;
    public int IconGroupingJumpToGroupThreshold = 12;

    public string LicenseKey = string.Empty;
    public string Language = string.Empty;
    /// <summary>
    /// Both maps are keyed by an int expansion number. ExpansionLicenseKeys is saved as
    /// key,compressedKey pairs, while ExpansionsDisabled keeps only its true entries across a save
    /// and load.
    /// </summary>
    public Dictionary<int, string> ExpansionLicenseKeys = new Dictionary<int, string>();
    public Dictionary<int, bool> ExpansionsDisabled = new Dictionary<int, bool>();

    /// <summary>
    /// Bindings starts from the default bindings. DeserializeInputBindingsStateFromLines reassigns
    /// only the binds that have a readable line, so any bind not in the file keeps its default.
    /// </summary>
    public InputBindings Bindings = InputBindings.CreateDefaultInputBindings();

    /// <summary>
    /// This is always masterSoundVolume / 100 and is updated only by the MasterSoundVolume setter.
    /// </summary>
    private float masterVolumeMultiplier = 1f;

    /// <summary>
    /// This value is not part of the saved text, so every instance starts with it.
    /// </summary>
    public FInt ScenicZoomSpeed = FInt.FromParts(0, 800);

    /// <summary>
    /// Reading returns the stored 0–100 integer. Assigning any value, even the current one,
    /// recomputes the multiplier and the six sound-effect Effective fields, but not
    /// EffectiveMusicVolume.
    /// </summary>
    public int MasterSoundVolume
    {
        get
        {
            return masterSoundVolume;
        }
        set
        {
            masterSoundVolume = value;
            // This must be set before the channel setters below run, because each of them reads
            // it. Master 100 gives 1.0 and master 0 gives 0, which silences every channel except
            // music.
            masterVolumeMultiplier = masterSoundVolume / 100f;
            // Reassigning each per-channel volume to itself reruns its setter, so its Effective
            // value picks up the new master multiplier. For example, master 50 and weapon 70 give
            // EffectiveWeaponVolume 0.7 × 0.5 = 0.35. Music is left out of this on purpose,
            // because its setter never reads the multiplier.
            WeaponVolume = WeaponVolume;
            ExplosionVolume = ExplosionVolume;
            VoiceVolume = VoiceVolume;
            InterfaceVolume = InterfaceVolume;
            ShipSoundsVolume = ShipSoundsVolume;
            AlertsVolume = AlertsVolume;
        }
    }

    /// <summary>
    /// Each sound-effect property follows this pattern. The setter stores the integer and
    /// recomputes its Effective field from it and the current master multiplier, so the Effective
    /// field stays correct as long as changes go through these setters.
    /// </summary>
    public int WeaponVolume
    {
        get
        {
            return weaponVolume;
        }
        set
        {
            weaponVolume = value;
            // Weapon 70 with master 80 gives 0.7 × 0.8 = 0.56.
            EffectiveWeaponVolume = weaponVolume / 100f * masterVolumeMultiplier;
        }
    }

    public int ExplosionVolume
    {
        get
        {
            return explosionVolume;
        }
        set
        {
            explosionVolume = value;
            // Explosion 80 with master 50 gives 0.8 × 0.5 = 0.4.
            EffectiveExplosionVolume = explosionVolume / 100f * masterVolumeMultiplier;
        }
    }

    public int VoiceVolume
    {
        get
        {
            return voiceVolume;
        }
        set
        {
            voiceVolume = value;
            // Voice 98 with master 100 gives 0.98, which is also the starting
            // EffectiveVoiceVolume.
            EffectiveVoiceVolume = voiceVolume / 100f * masterVolumeMultiplier;
        }
    }

    public int InterfaceVolume
    {
        get
        {
            return interfaceVolume;
        }
        set
        {
            interfaceVolume = value;
            // Interface 95 with master 20 gives 0.95 × 0.2 = 0.19.
            EffectiveInterfaceVolume = interfaceVolume / 100f * masterVolumeMultiplier;
        }
    }

    public int ShipSoundsVolume
    {
        get
        {
            return shipSoundsVolume;
        }
        set
        {
            shipSoundsVolume = value;
            // Any ship sounds value with master 0 gives 0, because the multiplier is 0.
            EffectiveShipSoundsVolume = shipSoundsVolume / 100f * masterVolumeMultiplier;
        }
    }

    public int AlertsVolume
    {
        get
        {
            return alertsVolume;
        }
        set
        {
            alertsVolume = value;
            // Alerts 80 with master 75 gives 0.8 × 0.75 = 0.6.
            EffectiveAlertsVolume = alertsVolume / 100f * masterVolumeMultiplier;
        }
    }

    public int MusicVolume
    {
        get
        {
            return musicVolume;
        }
        set
        {
            musicVolume = value;
            // Music volume does not use masterVolumeMultiplier. Changing the master volume never
            // changes EffectiveMusicVolume: music 90 always gives 0.9.
            EffectiveMusicVolume = musicVolume / 100f;
        }
    }

    /// <summary>
    /// These starting values match the defaults at a master multiplier of 1, for example 70 / 100 =
    /// 0.7.
    /// </summary>
    public float EffectiveWeaponVolume = WEAPON_DEFAULT / 100f;
    /// <summary>
    /// These are public fields that callers can also assign directly. Such a value lasts only until
    /// its channel setter or MasterSoundVolume runs again and recomputes it.
    /// </summary>
    public float EffectiveExplosionVolume = EXPLOSION_DEFAULT / 100f;
    public float EffectiveVoiceVolume = VOICE_DEFAULT / 100f;
    public float EffectiveInterfaceVolume = INTERFACE_DEFAULT / 100f;
    public float EffectiveShipSoundsVolume = SHIPSOUNDS_DEFAULT / 100f;
    public float EffectiveAlertsVolume = ALERTS_DEFAULT / 100f;
    /// <summary>
    /// Only the MusicVolume setter recomputes this field.
    /// </summary>
    public float EffectiveMusicVolume = MUSIC_DEFAULT / 100f;

    /// <summary>
    /// Null means the disabled list has not been read yet. After the first IsAITypeDisabled call it
    /// is a list, possibly empty, and never goes back to null, so later edits to the text file are
    /// not seen by this instance.
    /// </summary>
    private List<AIType> DisabledAITypes = null;

    private void PrepareDisabledAITypesList()
    {
        // The file is read only once; after that the cached list is reused. A missing or
        // unreadable file leaves the list empty, so no AI type counts as disabled. A line must
        // equal an enum name exactly to count.
        if (DisabledAITypes == null)
        {
            DisabledAITypes = new List<AIType>();
            // The file name is appended straight to CurrentDirectory, with no separator inserted.
            var path = Configuration.CurrentDirectory + "disabledaitypes.txt";
            if (File.Exists(path))
                try
                {
                    var lines = File.ReadAllLines(path);
                    // Each line is compared with the name of every AIType member, so the work
                    // grows as lines × members. A line that names no member adds nothing.
                    foreach (var line in lines)
                        foreach (AIType aiType in Enum.GetValues(typeof(AIType)))
                        {
                            // The comparison is ordinal and case-sensitive, so surrounding spaces
                            // or a different case stop a match. A repeated line adds the same type
                            // twice, which does not change what Contains returns.
                            if (line == aiType.ToString())
                                DisabledAITypes.Add(aiType);
                        }
                }
                catch { }
        }
    }

    /// <summary>
    /// The first call reads the file through PrepareDisabledAITypesList; later calls only search
    /// the cached list.
    /// </summary>
    public bool IsAITypeDisabled(AIType aiType)
    {
        if (DisabledAITypes == null)
            PrepareDisabledAITypesList();

        return DisabledAITypes.Contains(aiType);
    }

    public FInt WheelZoomSpeed
    {
        get
        {
            // The wheel setting scales FromParts(0, 300) per step, so the default 10 gives ten
            // times that value.
            return MouseWheelZoomSpeed * FInt.FromParts(0, 300);
        }
    }

    public FInt KeyboardDirectZoomSpeed
    {
        get
        {
            // The keyboard setting scales FromParts(0, 100) per step, a third of the wheel's step.
            return KeyboardZoomSpeed * FInt.FromParts(0, 100);
        }
    }

    public FInt BasePanSpeed
    {
        get
        {
            // PanLevel 4 gives 4 × 80 = 320.
            return PanLevel * (FInt)80;
        }
    }

    public FInt ShowIconsAtLevel
    {
        get
        {
            int level = ShowIconsAt;
            // A negative ShowIconsAt gives extra 0 and a negative level, so the result rises above
            // One. ShowIconsAt 10 gives One - 10 × FromParts(0, 33) with no extra term.
            int extra = level > 21 ? level - 21 : 0;
            if (level > 21)
                level = 21;
            // Up to 21 steps subtract FromParts(0, 33) each. Steps above 21 subtract only
            // FromParts(0, 4) each. For example, ShowIconsAt 25 gives One - 21 × FromParts(0, 33)
            // - 4 × FromParts(0, 4).
            return Mat.One - level * FInt.FromParts(0, 33) - extra * FInt.FromParts(0, 4);
        }
    }

    /// <summary>
    /// This runs for every instance, including the empty one DeserializeFromLines fills, so each
    /// value set here is the fallback for a key missing from the file. It reads Unity's
    /// Screen.currentResolution, so it needs the Unity runtime to be available.
    /// </summary>
    public GameSettings()
    {
		// Both fullscreen and window sizes start at the current screen resolution. Saved values,
		// when present, replace these.
		FullscreenWidth = Screen.currentResolution.width;
		FullscreenHeight = Screen.currentResolution.height;
		FullscreenPreferredRefreshRate = Screen.currentResolution.refreshRate;
        WindowWidth = Screen.currentResolution.width;
        WindowHeight = Screen.currentResolution.height;

        // Each new instance draws a fresh seed from Configuration.PermanentRandom, and a saved
        // LastMapSeed line replaces it on load.
        LastMapSeed = Configuration.PermanentRandom.Next(1, 2000000001);
        // This overrides the initializer of 0, so new settings start with 80 planets.
        LastNumberOfPlanets = 80;
        LastFowType = FogOfWarType.Full;
        LastAIMods.Clear();
        LastFirstAIPlayerPlots.Clear();
        LastSecondAIPlayerPlots.Clear();
        LastAIMinorFactions.Clear();
        LastShipDifficulty = ShipDifficulty.Simple;
        LastCombatStyle = CombatStyle.Normal;
        LastUnitCapScaleType = UnitCapScaleData.Default;
        LastPerformanceMode = PerformanceMode.High;
        LastMapStyle = MapStyle.Simple;
        LastAutoAIProgressAmount = 1;
        // This overrides the field initializer of 5, so new settings start at 30.
        LastAutoAIProgressMinutes = 30;
        
		// The setters compute the Effective values. The master volume is still at its default
		// here, so the multiplier is 1.
		WeaponVolume = WEAPON_DEFAULT;
        ExplosionVolume = EXPLOSION_DEFAULT;
        VoiceVolume = VOICE_DEFAULT;
        InterfaceVolume = INTERFACE_DEFAULT;
        ShipSoundsVolume = SHIPSOUNDS_DEFAULT;
        AlertsVolume = ALERTS_DEFAULT;
        MusicVolume = MUSIC_DEFAULT;
    }

    /// <summary>
    /// Returns one more than the largest ProfileIndex in use and ignores gaps. With no profiles it
    /// returns 1.
    /// </summary>
    public int GetNextProfileIndex()
    {
        int profileIndex = 0;
        foreach (PlayerProfile storedProfile in PlayerProfiles)
        {
            // Starting from 0 means profiles with an index of 0 or less never raise the result.
            // Indices 2 and 5 give 6.
            if (storedProfile.ProfileIndex > profileIndex)
                profileIndex = storedProfile.ProfileIndex;
        }
        return profileIndex + 1;
    }

    public string CurrentPlayerName
    {
        get
        {
            // With no profile selected, callers get this placeholder name rather than null.
            if (CurrentProfile == null)
                return "No Name Given!";
            else
                return CurrentProfile.PlayerName;
        }
    }

    public Color CurrentPreferredColor
    {
        get
        {
            // Blue is the fallback when no profile is selected.
            if (CurrentProfile == null)
                return ColorMath.Blue;
            else
                return CurrentProfile.PreferredColor;
        }
    }
    /// <summary>
    /// LoadFromDisk sets this from the saved index. On save its ProfileIndex is written as
    /// CurrentProfileIndex. When it is null, the two properties above fall back to a placeholder
    /// name and blue.
    /// </summary>
    public PlayerProfile CurrentProfile;

    /// <summary>
    /// The version is written as the first line of every settings file and kept in
    /// loadedSerializationVersion on load.
    /// </summary>
    private const short SERIALIZATION_VERSION = 67;

    /// <summary>
    /// This stays 0 for settings built from defaults or read from a file with no version line.
    /// </summary>
    private short loadedSerializationVersion = 0;

    #region Serialization

    /// <summary>
    /// Saves settings and input bindings to two separate file pairs with the same steps: move .dat
    /// to .bak, build the text, replace .bak with it, then replace .dat with it. Every file step
    /// has an empty catch, so a failure in one step is not reported and the later steps still run.
    /// </summary>
    public void SaveToDisk()
    {
        // FileAddendum is a prefix on the file name. With FileAddendum "test_", the files become
        // test_settings.dat and test_settings.bak in the same folder.
        string path = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.dat";
		string backupPath = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.bak";
		try
		{
			// The current file is moved to .bak before anything else. If the new state then fails
			// to serialize or write, the previous settings survive as the backup.
			if (File.Exists(path))
			{
				if (File.Exists(backupPath))
					File.Delete(backupPath);
				File.Move(path, backupPath);
			}
		}
		catch
		{
		}
		StringBuilder builder = new StringBuilder();
        // This call is outside any try. If it throws, SaveToDisk throws after the old settings.dat
        // has already become settings.bak, and LoadFromDisk then reads that backup.
        WriteStateToStringBuilder(builder);
		try
		{
			// The new text is written to the backup first and then to the main file. If writing
			// settings.dat fails, settings.bak still holds the current state, and LoadFromDisk
			// reads it. Each step has its own catch, so one failing step does not stop the later
			// ones.
			if (File.Exists(backupPath))
				File.Delete(backupPath);
		}
		catch
		{
		}
		try
		{
			// After the delete above, AppendAllText creates a new file that holds exactly the new
			// text.
			File.AppendAllText(backupPath, builder.ToString());
		}
		catch
		{
		}
		try
		{
			// The file is deleted before AppendAllText. Appending to an existing file would
			// otherwise leave the old content in front of the new.
			if (File.Exists(path))
				File.Delete(path);
		}
		catch
		{
		}
		try
		{
			File.AppendAllText(path, builder.ToString());
		}
		catch
		{
		}
		// The input bindings go through the same move, backup and write steps with their own pair
		// of files.
		string path2 = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "inputbindings.dat";
		string backupPath2 = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "inputbindings.bak";
		try
		{
			if (File.Exists(path2))
			{
				if (File.Exists(backupPath2))
					File.Delete(backupPath2);
				File.Move(path2, backupPath2);
			}
		}
		catch
		{
		}
		StringBuilder builder2 = new StringBuilder();
		// Builds one KeyBinding line per binding. This text is independent of settings.dat, and
		// LoadFromDisk loads it separately.
		WriteInputBindingsStateToStringBuilder(builder2);
		try
		{
			if (File.Exists(backupPath2))
				File.Delete(backupPath2);
		}
		catch
		{
		}
		try
		{
			File.AppendAllText(backupPath2, builder2.ToString());
		}
		catch
		{
		}
		try
		{
			if (File.Exists(path2))
				File.Delete(path2);
		}
		catch
		{
		}
		try
		{
			File.AppendAllText(path2, builder2.ToString());
		}
		catch
		{
		}
    }

    /// <summary>
    /// Produces one Name:value line per saved setting. DeserializeFromLines splits each line at ':'
    /// and matches Name in its switch, so line order does not matter to the reader, but every key
    /// string here must match a case there.
    /// </summary>
    public void WriteStateToStringBuilder(StringBuilder Builder)
    {
        // The version line is written first, before any setting.
        Builder.AppendLine("SERIALIZATION_VERSION:" + SERIALIZATION_VERSION.ToString());

        // Each bool goes out through Configuration.WriteBool and comes back through
        // Configuration.ReadBool, so both must agree on the text form.
        Builder.AppendLine("DisableSound:" + Configuration.WriteBool(DisableSound));
        Builder.AppendLine("DisableMusic:" + Configuration.WriteBool(DisableMusic));
        Builder.AppendLine("SortShipTextures:" + Configuration.WriteBool(SortShipTextures));
        Builder.AppendLine("ShowScoreByDefault:" + Configuration.WriteBool(ShowScoreByDefault));
        Builder.AppendLine("AllowEdgePanning:" + Configuration.WriteBool(AllowEdgePanning));
        Builder.AppendLine("KeepPlayingMusicWhilePaused:" + Configuration.WriteBool(KeepPlayingMusicWhilePaused));
        Builder.AppendLine("AutomaticallyCheckForUpdates:" + Configuration.WriteBool(AutomaticallyCheckForUpdates));
        Builder.AppendLine("UseTBSFriendlyPause:" + Configuration.WriteBool(UseTBSFriendlyPause));
        Builder.AppendLine("RestoreZoomWhenActivatingControlGroup:" + Configuration.WriteBool(RestoreZoomWhenActivatingControlGroup));
        Builder.AppendLine("ZoomInHotkeysCenterOnCursor:" + Configuration.WriteBool(ZoomInHotkeysCenterOnCursor));
        Builder.AppendLine("SizeWindow:" + Configuration.WriteBool(SizeWindow));
        Builder.AppendLine("ReversePanSpeed:" + Configuration.WriteBool(ReversePanSpeed));
        Builder.AppendLine("ReverseZoomSpeed:" + Configuration.WriteBool(ReverseZoomSpeed));
        Builder.AppendLine("AlwaysShowPlanetNames:" + Configuration.WriteBool(AlwaysShowPlanetNames));
        Builder.AppendLine("AlwaysDisplayWormholeNamesTopmost:" + Configuration.WriteBool(AlwaysDisplayWormholeNamesTopmost));
        Builder.AppendLine("OmitMarkINumerals:" + Configuration.WriteBool(OmitMarkINumerals));
        Builder.AppendLine("ShowIntelSummaryByCursor:" + Configuration.WriteBool(ShowIntelSummaryByCursor));
        Builder.AppendLine("HideShipBarsInFarZoom:" + Configuration.WriteBool(HideShipBarsInFarZoom));
        Builder.AppendLine("ShowShipRechargeBars:" + Configuration.WriteBool(ShowShipRechargeBars));
        Builder.AppendLine("ShowMinimapBoxOnTopOfShipBlips:" + Configuration.WriteBool(ShowMinimapBoxOnTopOfShipBlips));
        Builder.AppendLine("LastShowSaveLoadByDate:" + Configuration.WriteBool(LastShowSaveLoadByDate));
        Builder.AppendLine("LastHasCloaking:" + Configuration.WriteBool(LastHasCloaking));
        Builder.AppendLine("LastHasTeleporting:" + Configuration.WriteBool(LastHasTeleporting));
        Builder.AppendLine("LastHasHeavyDefense:" + Configuration.WriteBool(LastHasHeavyDefense));
        Builder.AppendLine("LastHasMines:" + Configuration.WriteBool(LastHasMines));
        Builder.AppendLine("LastHasParasites:" + Configuration.WriteBool(LastHasParasites));
        Builder.AppendLine("LastHasStarships:" + Configuration.WriteBool(LastHasStarships));
        Builder.AppendLine("LastHasTurrets:" + Configuration.WriteBool(LastHasTurrets));
        Builder.AppendLine("LastHasTractorBeams:" + Configuration.WriteBool(LastHasTractorBeams));
        Builder.AppendLine("LastEnableCheats:" + Configuration.WriteBool(LastEnableCheats));
        Builder.AppendLine("LastShowsNonScoutedWormholeLinks:" + Configuration.WriteBool(LastShowsNonScoutedWormholeLinks));
        Builder.AppendLine("KeepAutosaves:" + Configuration.WriteBool(KeepAutosaves));
        Builder.AppendLine("DisableStarfields:" + Configuration.WriteBool(DisableStarfields));
        Builder.AppendLine("DisableNebulae:" + Configuration.WriteBool(DisableNebulae));
        Builder.AppendLine("DisablePlanetDisplay:" + Configuration.WriteBool(DisablePlanetDisplay));
        Builder.AppendLine("DisableJunkRockDisplay:" + Configuration.WriteBool(DisableJunkRockDisplay));
        Builder.AppendLine("HideShots:" + Configuration.WriteBool(HideShots));
        Builder.AppendLine("HideExplosions:" + Configuration.WriteBool(HideExplosions));
        Builder.AppendLine("DisableDamagedShipSmoke:" + Configuration.WriteBool(DisableDamagedShipSmoke));
        Builder.AppendLine("DisableBoostLines:" + Configuration.WriteBool(DisableBoostLines));
        Builder.AppendLine("DisableForceFieldRotation:" + Configuration.WriteBool(DisableForceFieldRotation));
        Builder.AppendLine("SkipBatchNetworkSending:" + Configuration.WriteBool(SkipBatchNetworkSending));
        Builder.AppendLine("IsFullscreen:" + Configuration.WriteBool(IsFullscreen));
        Builder.AppendLine("ReduceVisualStimulation:" + Configuration.WriteBool(ReduceVisualStimulation));
        Builder.AppendLine("DisableHoldShiftToMultiPlace:" + Configuration.WriteBool(DisableHoldShiftToMultiPlace));
        Builder.AppendLine("TreatLeftAndRightModifiersAsSeparateKeys:" + Configuration.WriteBool(TreatLeftAndRightModifiersAsSeparateKeys));
        
		// Integers are written with ToString and read back with Convert.ToInt32.
		Builder.AppendLine("WindowWidth:" + WindowWidth.ToString());
        Builder.AppendLine("WindowHeight:" + WindowHeight.ToString());
        Builder.AppendLine("IconGroupingDistance:" + IconGroupingDistance.ToString());
        // With CurrentProfile null this writes -1. LoadFromDisk then falls back to the first
        // profile, if there is one.
        Builder.AppendLine("CurrentProfileIndex:" + (CurrentProfile == null ? -1 : CurrentProfile.ProfileIndex).ToString());
        Builder.AppendLine("LastMapSeed:" + LastMapSeed.ToString());
        Builder.AppendLine("LastNumberOfPlanets:" + LastNumberOfPlanets.ToString());
        Builder.AppendLine("LastAutoAIProgressAmount:" + LastAutoAIProgressAmount.ToString());
        Builder.AppendLine("LastAutoAIProgressMinutes:" + LastAutoAIProgressMinutes.ToString());
        Builder.AppendLine("AutosaveInterval:" + AutosaveInterval.ToString());
        Builder.AppendLine("NetworkPort:" + NetworkPort.ToString());
        Builder.AppendLine("MaximumTransmissionUnit:" + MaximumTransmissionUnit.ToString());
        // The address is written whole, ':' characters included. The reader's UpdateListURL case
        // takes everything after the first ':'.
        Builder.AppendLine("UpdateListURL:" + UpdateListURL);

		// The raw integer fields are saved, not the Effective floats. The setters rebuild the
		// floats when the file is read.
		Builder.AppendLine("masterSoundVolume:" + masterSoundVolume.ToString());
        Builder.AppendLine("weaponVolume:" + weaponVolume.ToString());
        Builder.AppendLine("explosionVolume:" + explosionVolume.ToString());
        Builder.AppendLine("voiceVolume:" + voiceVolume.ToString());
        Builder.AppendLine("interfaceVolume:" + interfaceVolume.ToString());
        Builder.AppendLine("shipSoundsVolume:" + shipSoundsVolume.ToString());
        Builder.AppendLine("alertsVolume:" + alertsVolume.ToString());
        Builder.AppendLine("musicVolume:" + musicVolume.ToString());

		Builder.AppendLine("LastAI1Difficulty:" + LastAI1Difficulty.ToString());
        Builder.AppendLine("LastAI1Handicap:" + LastAI1Handicap.ToString());
        Builder.AppendLine("LastAI2Difficulty:" + LastAI2Difficulty.ToString());
        Builder.AppendLine("LastAI2Handicap:" + LastAI2Handicap.ToString());

		Builder.AppendLine("ZoomIncrements:" + ZoomIncrements.ToString());
        // The key on disk is "ZoomSpeedNew", not the property name. The reader at the
        // "ZoomSpeedNew" case must use the same string.
        Builder.AppendLine("ZoomSpeedNew:" + MouseWheelZoomSpeed.ToString());
		Builder.AppendLine("KeyboardZoomSpeed:" + KeyboardZoomSpeed.ToString());
		Builder.AppendLine("PanLevel:" + PanLevel.ToString());
		Builder.AppendLine("ShowIconsAt:" + ShowIconsAt.ToString());
		Builder.AppendLine("NebulaDetail:" + NebulaDetail.ToString());
		Builder.AppendLine("MinimapSize:" + MinimapSize.ToString());
		
        Builder.AppendLine("ShowVersionWarning:" + ShowVersionWarning.ToString());
        Builder.AppendLine("FullscreenWidth:" + FullscreenWidth.ToString());
        Builder.AppendLine("FullscreenHeight:" + FullscreenHeight.ToString());
        Builder.AppendLine("FullscreenPreferredRefreshRate:" + FullscreenPreferredRefreshRate.ToString());

        // Strings are written as they are. A line break inside one would split it into two lines,
        // and the second part would be read as a separate line.
        Builder.AppendLine("LastManualServerIP:" + LastManualServerIP);

        Builder.AppendLine("Language:" + Language);
        Builder.AppendLine("LastFoundAIWarVersion:" + LastFoundAIWarVersion);
        Builder.AppendLine("LastFoundBetaVersion:" + LastFoundBetaVersion);
        Builder.AppendLine("LastFoundZenithVersion:" + LastFoundZenithVersion);

        // Enums are stored as their int values. Reordering or renumbering an enum's members
        // changes what saved files load as. Casting an unknown int back does not throw.
        Builder.AppendLine("LastFowType:" + ((int)LastFowType).ToString());
        Builder.AppendLine("LastShipDifficulty:" + ((int)LastShipDifficulty).ToString());
        Builder.AppendLine("LastCombatStyle:" + ((int)LastCombatStyle).ToString());
        Builder.AppendLine("LastUnitCapScaleType:" + ((int)LastUnitCapScaleType).ToString());
        Builder.AppendLine("LastPerformanceMode:" + ((int)LastPerformanceMode).ToString());
		Builder.AppendLine("LastMapStyle:" + ((int)LastMapStyle).ToString());
		Builder.AppendLine("LastGalaxyDisplay:" + ((int)LastGalaxyDisplay).ToString());
		Builder.AppendLine("LastGalaxyFilter:" + ((int)LastGalaxyFilter).ToString());

		Builder.AppendLine("LastAI1Type:" + ((int)LastAI1Type).ToString());
        Builder.AppendLine("LastAI2Type:" + ((int)LastAI2Type).ToString());

		Builder.AppendLine("NetworkSyncSize:" + ((int)NetworkSyncSize).ToString());

        // ColorMath.SerializeToInt packs each color, and ColorMath.DeserializeFromInt unpacks it
        // in the reader.
        Builder.AppendLine("LastAI1Color:" + ColorMath.SerializeToInt(LastAI1Color).ToString());
        Builder.AppendLine("LastAI2Color:" + ColorMath.SerializeToInt(LastAI2Color).ToString());

        // Only entries whose value is true are written, as comma-separated keys. On load every
        // listed key is added as true, so false entries do not survive a round trip.
        Builder.Append("ExpansionsDisabled:");
        // The first flag puts a comma before every entry except the first. A map of {2: true, 5:
        // false, 7: true} is written as ExpansionsDisabled:2,7. An empty or all-false map is
        // written as the name and colon alone.
        bool first = true;
        foreach (var pair in ExpansionsDisabled)
        {
            if (pair.Value == true)
            {
                if (first) { first = false; } else { Builder.Append(","); }
                Builder.Append(pair.Key.ToString());
            }
        }
        Builder.AppendLine();
        Builder.Append("LastAIMods:");
        first = true;
        foreach (var pair in LastAIMods)
        {
            if (pair.Value == true)
            {
                if (first) { first = false; } else { Builder.Append(","); }
                // AIModifier keys are written as ints, and the three lists below follow the same
                // pattern.
                Builder.Append(((int)pair.Key).ToString());
            }
        }
        Builder.AppendLine();
        Builder.Append("LastFirstAIPlayerPlots:");
        first = true;
        foreach (var pair in LastFirstAIPlayerPlots)
        {
            if (pair.Value == true)
            {
                if (first) { first = false; } else { Builder.Append(","); }
                Builder.Append(((int)pair.Key).ToString());
            }
        }
        Builder.AppendLine();
        Builder.Append("LastSecondAIPlayerPlots:");
        first = true;
        foreach (var pair in LastSecondAIPlayerPlots)
        {
            if (pair.Value == true)
            {
                if (first) { first = false; } else { Builder.Append(","); }
                Builder.Append(((int)pair.Key).ToString());
            }
        }
        Builder.AppendLine();
        Builder.Append("LastAIMinorFactions:");
        first = true;
        foreach (var pair in LastAIMinorFactions)
        {
            if (pair.Value == true)
            {
                if (first) { first = false; } else { Builder.Append(","); }
                Builder.Append(((int)pair.Key).ToString());
            }
        }
		Builder.AppendLine();
        Builder.Append("ConstructionTemplates:");

        first = true;
        foreach (var template in ConstructionTemplates)
        {
            // Templates are joined with '|', and the reader splits this line on '|' to get them
            // back.
            if (first) { first = false; } else { Builder.Append('|'); }

            // Each template appends its own text into the same builder. That text must contain no
            // '|' and no line break, or the reader would split it in the wrong places.
            template.WriteStateToStringBuilder(Builder);
        }

        Builder.AppendLine();

        Builder.Append("PlayerProfiles:");

        first = true;
        foreach (PlayerProfile profile in PlayerProfiles)
        {
            // Profiles are joined with '|' in the same way and split back on '|' when read.
            if (first) { first = false; } else { Builder.Append('|'); }

            // The same rule holds for profiles: a '|' or line break in a profile's text would
            // break the split on load.
            profile.WriteStateToStringBuilder(Builder);
        }

        Builder.AppendLine();
        // The license key is stored gzip-compressed through Compressor, and DecompressStringGZip
        // reverses it on load.
        Builder.AppendLine("LicenseKey:" + Compressor.CompressStringGZip(LicenseKey, false));

        // Each entry is written as key,compressedKey and entries are joined with '|'. This is the
        // last line of the file, so no line break follows it.
        Builder.Append("ExpansionLicenseKeys:");
        first = true;
        foreach (var pair in ExpansionLicenseKeys)
        {
            if (first) { first = false; } else { Builder.Append("|"); }
            // The reader splits each entry at ',' and uses parts 0 and 1, so the compressed text
            // must not contain ','.
            Builder.Append(pair.Key.ToString() + "," + Compressor.CompressStringGZip(pair.Value, false));
        }
    }

    /// <summary>
    /// Tries settings.dat, then settings.bak, then fresh defaults, so this never returns null.
    /// </summary>
    public static GameSettings LoadFromDisk()
    {
        // Null means nothing has loaded yet. DeserializeFromLines also returns null when any line
        // fails, which sends control on to the backup.
        GameSettings result = null;
        string path = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.dat";
        if (File.Exists(path))
        {
            try
            {
                string[] lines = File.ReadAllLines(path);

                result = DeserializeFromLines(lines);
            }
            catch (Exception exc)
            {
                // Errors reading the file are logged, and control falls through to the .bak
                // attempt.
                Debug.Log(exc);
            }
        }
		
		if (result == null)
		{
			path = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.bak";
			if (File.Exists(path))
			{
				try
				{
					string[] lines = File.ReadAllLines(path);

					result = DeserializeFromLines(lines);
				}
				catch (Exception exc)
				{
					Debug.Log(exc);
				}
			}
		}

        // With neither file usable, the constructor's defaults are used, including a fresh random
        // map seed.
        if (result == null)
            result = new GameSettings();

        // This runs on every load path, including when defaults are used.
        PlanetarySummary.SetGroupTypeIntegers(false);
        // The thresholds are always derived from IconGroupingDistance on load, never read from the
        // file. A distance of 12 gives leave 24 and jump 12.
        result.IconGroupingLeaveGroupThreshold = (result.IconGroupingDistance * 2);
        result.IconGroupingJumpToGroupThreshold = (result.IconGroupingDistance);

        result.CurrentProfile = null;
        // With profiles indexed 3 and 5 and a saved index of 5, profile 3 is taken first and then
        // replaced by 5. With a saved index of -1, profile 3 stays.
        foreach (PlayerProfile storedProfile in result.PlayerProfiles)
        {
            // The first profile is taken as a fallback. Any later profile whose ProfileIndex
            // matches replaces it. If several match, the last one wins. If there are no profiles,
            // CurrentProfile stays null.
            if (storedProfile.ProfileIndex == result.CurrentProfileIndex || result.CurrentProfile == null)
                result.CurrentProfile = storedProfile;
        }
        // The saved index is used only to pick CurrentProfile above. Resetting it to -1 means it
        // is not a live value after loading.
        result.CurrentProfileIndex = -1; // Only kept in profile data.
		
		// Input bindings load after the settings. They are applied to result.Bindings, which
		// already holds the defaults from the field initializer.
		path = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "inputbindings.dat";
		if (File.Exists(path))
		{
			try
			{
				string[] lines2 = File.ReadAllLines(path);
				
				// Unlike settings.dat, the .bak copy is read only when the .dat file does not
				// exist. If inputbindings.dat exists but cannot be read, the default bindings are
				// kept.
				result.DeserializeInputBindingsStateFromLines(lines2);
			}
			catch (Exception exc)
			{
				Debug.Log(exc);
			}
		}
		else
		{
			path = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "inputbindings.bak";
			if (File.Exists(path))
			{
				try
				{
					string[] lines2 = File.ReadAllLines(path);
					
					result.DeserializeInputBindingsStateFromLines(lines2);
				}
				catch (Exception exc)
				{
					Debug.Log(exc);
				}
			}
		}

        // The returned instance has CurrentProfile set when any profile exists, and
        // CurrentProfileIndex at -1.
        return result;
    }

    /// <summary>
    /// Starts from a new instance, so every field absent from Lines keeps its constructor or
    /// initializer value. A scalar key that appears twice ends with its last value. A list key that
    /// appears twice adds its entries again, and any repeated dictionary key then throws.
    /// </summary>
    public static GameSettings DeserializeFromLines(string[] Lines)
    {
        GameSettings result = new GameSettings();

        for (int i = 0; i < Lines.Length; ++i)
        {
            try
            {
                string line = Lines[i];

                // Split(':') cuts at every ':', and only parts 0 and 1 are used. A line such as
                // LastManualServerIP:a:b gives the name LastManualServerIP and the value a; only
                // UpdateListURL reads past that.
                string[] splat = line.Split(':');
                // Lines without a ':' are ignored. Unknown names fall through the switch without
                // error, so older or newer keys do not break loading.
                if (splat.Length < 2)
                    continue;
                string paramName = splat[0];
                string remaining = splat[1];

                switch (paramName)
                {
                    case "SERIALIZATION_VERSION":
                        // The loaded version is only recorded; no case below depends on it.
                        result.loadedSerializationVersion = Convert.ToInt16(remaining);
                        break;
                    case "DisableSound":
                        result.DisableSound = Configuration.ReadBool(remaining);
                        break;
                    case "DisableMusic":
                        result.DisableMusic = Configuration.ReadBool(remaining);
                        break;
                    case "SortShipTextures":
                        result.SortShipTextures = Configuration.ReadBool(remaining);
                        break;
                    case "ShowScoreByDefault":
                        result.ShowScoreByDefault = Configuration.ReadBool(remaining);
                        break;
                    case "AllowEdgePanning":
                        result.AllowEdgePanning = Configuration.ReadBool(remaining);
                        break;
                    case "KeepPlayingMusicWhilePaused":
                        result.KeepPlayingMusicWhilePaused = Configuration.ReadBool(remaining);
                        break;
                    case "AutomaticallyCheckForUpdates":
                        result.AutomaticallyCheckForUpdates = Configuration.ReadBool(remaining);
                        break;
                    case "UseTBSFriendlyPause":
                        result.UseTBSFriendlyPause = Configuration.ReadBool(remaining);
                        break;
                    case "RestoreZoomWhenActivatingControlGroup":
                        result.RestoreZoomWhenActivatingControlGroup = Configuration.ReadBool(remaining);
                        break;
                    case "ZoomInHotkeysCenterOnCursor":
                        result.ZoomInHotkeysCenterOnCursor = Configuration.ReadBool(remaining);
                        break;
                    case "SizeWindow":
                        result.SizeWindow = Configuration.ReadBool(remaining);
                        break;
                    case "ReversePanSpeed":
                        result.ReversePanSpeed = Configuration.ReadBool(remaining);
                        break;
                    case "ReverseZoomSpeed":
                        result.ReverseZoomSpeed = Configuration.ReadBool(remaining);
                        break;
                    case "AlwaysShowPlanetNames":
                        result.AlwaysShowPlanetNames = Configuration.ReadBool(remaining);
                        break;
                    case "AlwaysDisplayWormholeNamesTopmost":
                        result.AlwaysDisplayWormholeNamesTopmost = Configuration.ReadBool(remaining);
                        break;
                    case "OmitMarkINumerals":
                        result.OmitMarkINumerals = Configuration.ReadBool(remaining);
                        break;
                    case "ShowIntelSummaryByCursor":
                        result.ShowIntelSummaryByCursor = Configuration.ReadBool(remaining);
                        break;
                    case "HideShipBarsInFarZoom":
                        result.HideShipBarsInFarZoom = Configuration.ReadBool(remaining);
                        break;
                    case "ShowShipRechargeBars":
                        result.ShowShipRechargeBars = Configuration.ReadBool(remaining);
                        break;
                    case "ShowMinimapBoxOnTopOfShipBlips":
                        result.ShowMinimapBoxOnTopOfShipBlips = Configuration.ReadBool(remaining);
                        break;
                    case "LastShowSaveLoadByDate":
                        result.LastShowSaveLoadByDate = Configuration.ReadBool(remaining);
                        break;
                    case "LastHasCloaking":
                        result.LastHasCloaking = Configuration.ReadBool(remaining);
                        break;
                    case "LastHasTeleporting":
                        result.LastHasTeleporting = Configuration.ReadBool(remaining);
                        break;
                    case "LastHasHeavyDefense":
                        result.LastHasHeavyDefense = Configuration.ReadBool(remaining);
                        break;
                    case "LastHasMines":
                        result.LastHasMines = Configuration.ReadBool(remaining);
                        break;
                    case "LastHasParasites":
                        result.LastHasParasites = Configuration.ReadBool(remaining);
                        break;
                    case "LastHasStarships":
                        result.LastHasStarships = Configuration.ReadBool(remaining);
                        break;
                    case "LastHasTurrets":
                        result.LastHasTurrets = Configuration.ReadBool(remaining);
                        break;
                    case "LastHasTractorBeams":
                        result.LastHasTractorBeams = Configuration.ReadBool(remaining);
                        break;
                    case "LastEnableCheats":
                        result.LastEnableCheats = Configuration.ReadBool(remaining);
                        break;
                    case "LastShowsNonScoutedWormholeLinks":
                        result.LastShowsNonScoutedWormholeLinks = Configuration.ReadBool(remaining);
                        break;
                    case "KeepAutosaves":
                        result.KeepAutosaves = Configuration.ReadBool(remaining);
                        break;
                    case "DisableStarfields":
                        result.DisableStarfields = Configuration.ReadBool(remaining);
                        break;
                    case "DisableNebulae":
                        result.DisableNebulae = Configuration.ReadBool(remaining);
                        break;
                    case "DisablePlanetDisplay":
                        result.DisablePlanetDisplay = Configuration.ReadBool(remaining);
                        break;
                    case "DisableJunkRockDisplay":
                        result.DisableJunkRockDisplay = Configuration.ReadBool(remaining);
                        break;
                    case "HideShots":
                        result.HideShots = Configuration.ReadBool(remaining);
                        break;
                    case "HideExplosions":
                        result.HideExplosions = Configuration.ReadBool(remaining);
                        break;
                    case "DisableDamagedShipSmoke":
                        result.DisableDamagedShipSmoke = Configuration.ReadBool(remaining);
                        break;
                    case "DisableBoostLines":
                        result.DisableBoostLines = Configuration.ReadBool(remaining);
                        break;
                    case "DisableForceFieldRotation":
                        result.DisableForceFieldRotation = Configuration.ReadBool(remaining);
                        break;
                    case "SkipBatchNetworkSending":
                        result.SkipBatchNetworkSending = Configuration.ReadBool(remaining);
                        break;
                    case "IsFullscreen":
                        result.IsFullscreen = Configuration.ReadBool(remaining);
                        break;
                    case "ReduceVisualStimulation":
                        result.ReduceVisualStimulation = Configuration.ReadBool(remaining);
                        break;
                    case "DisableHoldShiftToMultiPlace":
                        result.DisableHoldShiftToMultiPlace = Configuration.ReadBool(remaining);
                        break;
                    case "TreatLeftAndRightModifiersAsSeparateKeys":
                        result.TreatLeftAndRightModifiersAsSeparateKeys = Configuration.ReadBool(remaining);
                        break;
                    case "WindowWidth":
                        // Convert.ToInt32 throws FormatException on text such as 12px and
                        // OverflowException on 3000000000. Surrounding spaces are accepted.
                        result.WindowWidth = Convert.ToInt32(remaining);
                        break;
                    case "WindowHeight":
                        result.WindowHeight = Convert.ToInt32(remaining);
                        break;
                    case "IconGroupingDistance":
                        result.IconGroupingDistance = Convert.ToInt32(remaining);
                        break;
                    case "CurrentProfileIndex":
                        // This value is kept only until LoadFromDisk uses it to choose
                        // CurrentProfile.
                        result.CurrentProfileIndex = Convert.ToInt32(remaining);
                        break;
                    case "LastMapSeed":
                        result.LastMapSeed = Convert.ToInt32(remaining);
                        break;
                    case "LastNumberOfPlanets":
                        result.LastNumberOfPlanets = Convert.ToInt32(remaining);
                        break;
                    case "LastAutoAIProgressAmount":
                        result.LastAutoAIProgressAmount = Convert.ToInt32(remaining);
                        break;
                    case "LastAutoAIProgressMinutes":
                        result.LastAutoAIProgressMinutes = Convert.ToInt32(remaining);
                        break;
                    case "AutosaveInterval":
                        result.AutosaveInterval = Convert.ToInt32(remaining);
                        break;
                    case "NetworkPort":
                        result.NetworkPort = Convert.ToInt32(remaining);
                        break;
                    case "MaximumTransmissionUnit":
                        result.MaximumTransmissionUnit = Convert.ToInt32(remaining);
                        break;
                    case "UpdateListURL":
                        // The address holds ':' itself, so the value is the rest of the line.
                        result.UpdateListURL = line.Substring(paramName.Length + 1);
                        break;
                    case "masterSoundVolume":
                        // The master setter recomputes every channel's Effective value. Channel
                        // lines that come after it then use the already-updated multiplier, so the
                        // result is the same in either order.
                        result.MasterSoundVolume = Convert.ToInt32(remaining);
                        break;
                    case "weaponVolume":
                        result.WeaponVolume = Convert.ToInt32(remaining);
                        break;
                    case "explosionVolume":
                        result.ExplosionVolume = Convert.ToInt32(remaining);
                        break;
                    case "voiceVolume":
                        result.VoiceVolume = Convert.ToInt32(remaining);
                        break;
                    case "interfaceVolume":
                        result.InterfaceVolume = Convert.ToInt32(remaining);
                        break;
                    case "shipSoundsVolume":
                        result.ShipSoundsVolume = Convert.ToInt32(remaining);
                        break;
                    case "alertsVolume":
                        result.AlertsVolume = Convert.ToInt32(remaining);
                        break;
                    case "musicVolume":
                        result.MusicVolume = Convert.ToInt32(remaining);
                        break;
                    case "LastAI1Difficulty":
                        result.LastAI1Difficulty = Convert.ToInt32(remaining);
                        break;
                    case "LastAI1Handicap":
                        result.LastAI1Handicap = Convert.ToInt32(remaining);
                        break;
                    case "LastAI2Difficulty":
                        result.LastAI2Difficulty = Convert.ToInt32(remaining);
                        break;
                    case "LastAI2Handicap":
                        result.LastAI2Handicap = Convert.ToInt32(remaining);
                        break;
                    case "ZoomIncrements":
                        result.ZoomIncrements = Convert.ToInt32(remaining);
                        break;
                    case "ZoomSpeedNew":
                        result.MouseWheelZoomSpeed = Convert.ToInt32(remaining);
                        break;
                    case "KeyboardZoomSpeed":
                        result.KeyboardZoomSpeed = Convert.ToInt32(remaining);
                        break;
                    case "PanLevel":
                        result.PanLevel = Convert.ToInt32(remaining);
                        break;
                    case "ShowIconsAt":
                        result.ShowIconsAt = Convert.ToInt32(remaining);
                        break;
                    case "NebulaDetail":
                        result.NebulaDetail = Convert.ToInt32(remaining);
                        break;
                    case "MinimapSize":
                        result.MinimapSize = Convert.ToInt32(remaining);
                        break;
                    case "ShowVersionWarning":
                        result.ShowVersionWarning = Convert.ToInt32(remaining);
                        break;
                    case "FullscreenWidth":
                        result.FullscreenWidth = Convert.ToInt32(remaining);
                        break;
                    case "FullscreenHeight":
                        result.FullscreenHeight = Convert.ToInt32(remaining);
                        break;
                    case "FullscreenPreferredRefreshRate":
                        result.FullscreenPreferredRefreshRate = Convert.ToInt32(remaining);
                        break;
                    case "LastManualServerIP":
                        // The text between the first and second ':' is kept. An empty value leaves
                        // an empty string.
                        result.LastManualServerIP = remaining;
                        break;
                    case "Language":
                        result.Language = remaining;
                        break;
                    case "LastFoundAIWarVersion":
                        result.LastFoundAIWarVersion = remaining;
                        break;
                    case "LastFoundBetaVersion":
                        result.LastFoundBetaVersion = remaining;
                        break;
                    case "LastFoundZenithVersion":
                        result.LastFoundZenithVersion = remaining;
                        break;
                    case "LastFowType":
                        // The int is cast without checking that it names a member of the enum, so
                        // an out-of-range number is stored as it is.
                        result.LastFowType = (FogOfWarType)Convert.ToInt32(remaining);
                        break;
                    case "LastShipDifficulty":
                        result.LastShipDifficulty = (ShipDifficulty)Convert.ToInt32(remaining);
                        break;
                    case "LastCombatStyle":
                        result.LastCombatStyle = (CombatStyle)Convert.ToInt32(remaining);
                        break;
                    case "LastUnitCapScaleType":
                        result.LastUnitCapScaleType = (UnitCapScaleType)Convert.ToInt32(remaining);
                        break;
                    case "LastPerformanceMode":
                        result.LastPerformanceMode = (PerformanceMode)Convert.ToInt32(remaining);
                        break;
                    case "LastMapStyle":
                        result.LastMapStyle = (MapStyle)Convert.ToInt32(remaining);
                        break;
					case "LastGalaxyDisplay":
						result.LastGalaxyDisplay = (GalaxyDisplayMode)Convert.ToInt32(remaining);
						break;
					case "LastGalaxyFilter":
						result.LastGalaxyFilter = (GalaxyDisplayFilter)Convert.ToInt32(remaining);
						break;
					case "LastAI1Type":
                        result.LastAI1Type = (AIType)Convert.ToInt32(remaining);
                        break;
                    case "LastAI2Type":
                        result.LastAI2Type = (AIType)Convert.ToInt32(remaining);
                        break;
                    case "NetworkSyncSize":
                        result.NetworkSyncSize = (NetworkSyncSize)Convert.ToInt32(remaining);
                        break;
                    case "LastAI1Color":
                        // A non-numeric value throws here before ColorMath is called.
                        result.LastAI1Color = ColorMath.DeserializeFromInt(Convert.ToInt32(remaining));
                        break;
                    case "LastAI2Color":
                        result.LastAI2Color = ColorMath.DeserializeFromInt(Convert.ToInt32(remaining));
                        break;
                    case "ExpansionsDisabled":
                        // An empty list is written as "ExpansionsDisabled:" with nothing after the
                        // colon. Without this check, Split would give one empty string and
                        // Convert.ToInt32 would throw.
                        if (remaining.Trim().Length > 0)
                        {
                            string[] splat2 = remaining.Split(',');
                            foreach (string numberString in splat2)
                            {
                                // Dictionary.Add throws on a key that is already there. A repeated
                                // number in this list goes to the catch below and drops the whole
                                // file.
                                result.ExpansionsDisabled.Add(Convert.ToInt32(numberString), true);
                            }
                        }
                        break;
                    case "LastAIMods":
                        if (remaining.Trim().Length > 0)
                        {
                            // A number that parses but names no AIModifier member still becomes a
                            // key with the value true.
                            string[] splat2 = remaining.Split(',');
                            foreach (string numberString in splat2)
                            {
                                result.LastAIMods.Add((AIModifier)Convert.ToInt32(numberString), true);
                            }
                        }
                        break;
                    case "LastFirstAIPlayerPlots":
                        if (remaining.Trim().Length > 0)
                        {
                            string[] splat2 = remaining.Split(',');
                            foreach (string numberString in splat2)
                            {
                                result.LastFirstAIPlayerPlots.Add((AIPlot)Convert.ToInt32(numberString), true);
                            }
                        }
                        break;
                    case "LastSecondAIPlayerPlots":
                        if (remaining.Trim().Length > 0)
                        {
                            string[] splat2 = remaining.Split(',');
                            foreach (string numberString in splat2)
                            {
                                result.LastSecondAIPlayerPlots.Add((AIPlot)Convert.ToInt32(numberString), true);
                            }
                        }
                        break;
                    case "LastAIMinorFactions":
                        if (remaining.Trim().Length > 0)
                        {
                            string[] splat2 = remaining.Split(',');
                            foreach (string numberString in splat2)
                            {
                                result.LastAIMinorFactions.Add((AIMinorFaction)Convert.ToInt32(numberString), true);
                            }
                        }
                        break;
                    case "ConstructionTemplates":
                        // A line over 50000 characters is skipped, so no templates load and the
                        // rest of the file still reads. Here continue moves to the next line of
                        // the file; it does not leave the switch.
                        if (remaining.Length > 50000)
                            continue;
                        if (remaining.Trim().Length > 0)
                        {
                            string[] splat2 = remaining.Split('|');
                            foreach (string templateString in splat2)
                            {
                                // Each part is appended, so the list keeps any templates already
                                // present; a new instance starts with none.
                                result.ConstructionTemplates.Add(ConstructionTemplate.ReadFromStateString(templateString));
                            }
                        }
                        break;
                    // Each '|'-separated part is passed whole to
                    // PlayerProfile.DeserializeFromString.
                    case "PlayerProfiles":
                        if (remaining.Trim().Length > 0)
                        {
                            string[] splat2 = remaining.Split('|');
                            foreach (string profileString in splat2)
                            {
                                // Profiles are appended in file order, and that order decides
                                // which profile LoadFromDisk falls back to for CurrentProfile.
                                result.PlayerProfiles.Add(PlayerProfile.DeserializeFromString(profileString));
                            }
                        }
                        break;
                    case "LicenseKey":
                        // Decompression reverses the CompressStringGZip call in the writer. An
                        // exception from it drops the whole file, like any other bad line.
                        result.LicenseKey = Compressor.DecompressStringGZip(remaining, false);
                        break;
                    case "ExpansionLicenseKeys":
                        if (remaining.Trim().Length > 0)
                        {
                            string[] splat3 = remaining.Split('|');
                            foreach (string dataString in splat3)
                            {
                                // An entry with no ',' makes dataStrings[1] throw, and an
                                // expansion number repeated across entries makes Add throw. Either
                                // one drops the file.
                                string[] dataStrings = dataString.Split(',');
                                // The first comma-separated part is the expansion number and the
                                // second is the compressed key.
                                result.ExpansionLicenseKeys.Add(Convert.ToInt32(dataStrings[0]), Compressor.DecompressStringGZip(dataStrings[1], false));
                            }
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                // The GS1 prefix marks errors from this reader; the input bindings reader uses
                // IB1.
                MainCameraLogic.Instance.LogWritten("GS1: " + exc.ToString(), exc.StackTrace, LogType.Error, exc);
                // One bad line throws away the whole file, not just that setting. Returning null
                // makes LoadFromDisk try settings.bak next and then fall back to defaults. Any
                // parse error here therefore costs every saved setting in this file.
                return null;
            }
        }

        // This is reached only when every line parsed or was skipped.
        return result;
    }

    #endregion
    #region InputBindings Serialization
	
	/// <summary>
	/// Writes one line per entry in Bindings.Bindings, shaped as
	/// KeyBinding:bind|key|mod1|mod2|mouse|joystick. The line uses enum member names rather than
	/// numbers.
	/// </summary>
	private void WriteInputBindingsStateToStringBuilder(StringBuilder Builder)
	{
		foreach (var pair in Bindings.Bindings)
		{
			Builder.Append("KeyBinding:");
			Builder.Append(pair.Key.ToString());
			if (pair.Value != null)
			{
				// The order of the five codes here is the order in which the reader passes them to
				// ReassignBinding.
				Builder.Append("|").Append(pair.Value.KeyboardKey.ToString());
				Builder.Append("|").Append(pair.Value.KeyboardModifierKey1.ToString());
				Builder.Append("|").Append(pair.Value.KeyboardModifierKey2.ToString());
				Builder.Append("|").Append(pair.Value.MouseKey.ToString());
				Builder.Append("|").Append(pair.Value.JoystickKey.ToString());
			}
			else
			{
				// An unbound action is still written with five "None" fields. The reader always
				// expects six '|'-separated parts: the bind name plus five key codes.
				Builder.Append("|").Append("None");
				Builder.Append("|").Append("None");
				Builder.Append("|").Append("None");
				Builder.Append("|").Append("None");
				Builder.Append("|").Append("None");
			}
			Builder.AppendLine();
		}
	}
	
	/// <summary>
	/// Applies each readable KeyBinding line to this instance's Bindings, and other names fall
	/// through the switch. Unlike DeserializeFromLines, a bad line is logged and skipped rather
	/// than ending the read.
	/// </summary>
	private void DeserializeInputBindingsStateFromLines(string[] Lines)
	{

		for (int i = 0; i < Lines.Length; ++i)
		{
			try
			{
				string line = Lines[i];

				string[] splat = line.Split(':');
				// A line with no ':' makes splat[1] throw. The outer catch logs it and moves on to
				// the next line instead of aborting.
				string paramName = splat[0];
				string remaining = splat[1];

				switch (paramName)
				{
					case "KeyBinding":
						// Each binding has its own catch, so an unknown enum name or a short line
						// skips only that binding. The defaults from CreateDefaultInputBindings
						// stay in place for it.
						try
						{
							string[] splat2 = remaining.Split('|');
							// The names written by ToString are parsed back with Enum.Parse, so
							// renaming a KeyBind or KeyCode member makes older saved lines fail to
							// parse.
							KeyBind bind = (KeyBind)Enum.Parse(typeof(KeyBind), splat2[0]);
							// Enum.Parse here is case-sensitive and also accepts a numeric string,
							// so a line holding a number instead of a name still parses.
							KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), splat2[1]);
							KeyCode key2 = (KeyCode)Enum.Parse(typeof(KeyCode), splat2[2]);
							KeyCode key3 = (KeyCode)Enum.Parse(typeof(KeyCode), splat2[3]);
							KeyCode key4 = (KeyCode)Enum.Parse(typeof(KeyCode), splat2[4]);
							KeyCode key5 = (KeyCode)Enum.Parse(typeof(KeyCode), splat2[5]);
							// ReassignBinding runs only after all six parts parse, so a failed
							// line leaves that bind untouched.
							Bindings.ReassignBinding(bind, key, key2, key3, key4, key5);
						}
						catch
						{
						}
						break;
				}
			}
			catch (Exception exc)
			{
				// This catch is reached for lines without ':', including blank lines, because
				// splat[1] is out of range for them.
				MainCameraLogic.Instance.LogWritten("IB1: " + exc.ToString(), exc.StackTrace, LogType.Error, exc);
			}
		}
	}

    #endregion
}
