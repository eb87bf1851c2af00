/*
 * Holds global and per-user preferences as public fields and properties, and persists them in two
 * forms. The binary form goes through ISerializable: GetObjectData writes every entry under the
 * current SERIALIZATION_VERSION, and the protected constructor reads back only the entries that
 * the stored version already contained. The text form is one "Name:value" line per setting, built
 * by WriteStateToStringBuilder, which SaveToDisk writes to a backup file and then to the primary
 * file. LoadFromDisk reads the primary file's bytes through Serializer.Deserialize and falls back
 * to the secondary file if that fails. The seven volume setters keep matching Effective* values in
 * step. The list of disabled AI types is read lazily from a text file beside the executable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.IO;

namespace AIWar
{
	/// <summary>
	/// Implementing ISerializable means the formatter calls the protected constructor and
	/// GetObjectData instead of copying fields by reflection. A field is therefore kept in the
	/// binary form only if both of those methods name it.
	/// </summary>
	[Serializable()]
	public class GameSettings : ISerializable
		//	Loads and saves a small set of global and user-specific preferences that are good to persist between
		//	games.  Make sure that when modifying this that it reads the file from an earlier version of the format,
		//	to preserve compatibility with people who are upgrading from earlier versions of the client.  Also make
		//	sure that the format's Serialization_Version property is up to date, and that when writing to the file,
		//	the settings in the file have the correct name.
	{
		/// <summary>
		/// Inserted between the local application data folder and "settings.dat" or "settings.bak"
		/// by the parameterless SaveToDisk. It is static, so one value applies to every instance.
		/// </summary>
		public static string FileAddendum = "";


		#region Constants
		/// <summary>
		/// Seeds three grouping fields: the distance itself (12), the leave-group threshold at
		/// twice the distance (24), and the jump-to-group threshold equal to it (12). The
		/// serialization constructor recomputes the same ratios from a stored distance.
		/// </summary>
		const int DEFAULT_ICON_GROUPING_DISTANCE = 12;

		/// <summary>
		/// The effective value that a volume of 0 maps to. Setters compute MIN_VOL * (1 - volume /
		/// 100), so 100 gives 0, 0 gives -5000 and 50 gives -2500.
		/// </summary>
		const double MIN_VOL = -5000;
		/// <summary>
		/// These defaults equal the initializers of the private volume fields below. The
		/// parameterless constructor assigns them through the properties, so the Effective* fields
		/// are derived as well.
		/// </summary>
		public const int MUSIC_DEFAULT = 90;
		public const int WEAPON_DEFAULT = 70;
		public const int EXPLOSION_DEFAULT = 80;
		public const int VOICE_DEFAULT = 98;
		public const int INTERFACE_DEFAULT = 95;
		public const int SHIPSOUNDS_DEFAULT = 70;
		public const int ALERTS_DEFAULT = 80;

		/// <summary>
		/// Written as a short by GetObjectData and as the first text line. When adding a binary
		/// entry, raise this value and guard its read in the serialization constructor with a
		/// "&gt;=" check on the new number.
		/// </summary>
		private const short SERIALIZATION_VERSION = 66;
		#endregion

		#region Fields

		/// <summary>
		/// Plain public flags. Each one persists only through the explicit entries in
		/// GetObjectData, the serialization constructor and WriteStateToStringBuilder.
		/// </summary>
		public bool DisableSound;
		public bool DisableMusic;
		public bool SortShipTextures;
		public bool UseSimpleRenderForFarZoom;
		public bool UseGameScale;
		public bool DisableCleartype;
		public bool DisableVeryFarZoom;
		public bool KeepPlayingMusicWhilePaused;
		public bool RestoreZoomWhenActivatingControlGroup;
		public bool ZoomInHotkeysCenterOnCursor;
		public bool SizeWindow;
		public bool ShowWindowToolbar;

		/// <summary>
		/// Stored as an int, and read back in binary form only from version 34 onward.
		/// </summary>
		public int ExtraTooltipFontSize;

		/// <summary>
		/// Field initializers also run before the serialization constructor's body, so a file older
		/// than version 15 leaves this at true rather than false.
		/// </summary>
		public bool ShowScoreByDefault = true;

		public bool ReversePanSpeed;
		public bool ReverseZoomSpeed;
		public bool AlwaysShowPlanetNames;
		public bool AlwaysDisplayWormholeNamesTopmost;
		public bool OmitMarkINumerals;
		public bool ShowIntelSummaryByCursor;

		public bool AlwaysShowSelectedUnitsHover;
		public bool ShowShipBarsInFarZoom;
		public bool HideShipRechargeBars;

		/// <summary>
		/// Same pattern as above: a file older than version 16 keeps this initializer value of
		/// true.
		/// </summary>
		public bool AllowEdgePanning = true;
		public bool ShowMinimapBoxOnTopOfShipBlips;

		/// <summary>
		/// Only the distance is stored. Both thresholds are derived: a distance of 15 gives a leave
		/// threshold of 30 and a jump threshold of 15.
		/// </summary>
		public int IconGroupingDistance = DEFAULT_ICON_GROUPING_DISTANCE;
		public int IconGroupingLeaveGroupThreshold = DEFAULT_ICON_GROUPING_DISTANCE * 2;
		public int IconGroupingJumpToGroupThreshold = DEFAULT_ICON_GROUPING_DISTANCE;

		public bool AutomaticallyCheckForUpdates = true;
		public bool UseTBSFriendlyPause = true;

		public bool SnapCursor = true;
		public int WindowWidth = 1024;
		public int WindowHeight = 768;

		/// <summary>
		/// After a binary load the list holds the stored profiles, while CurrentProfile stays null
		/// and only CurrentProfileIndex is restored.
		/// </summary>
		public List<PlayerProfile> PlayerProfiles = new List<PlayerProfile>();
		/// <summary>
		/// -1 stands for "no profile". GetObjectData writes CurrentProfile's own ProfileIndex, or
		/// -1 when it is null. The text form writes this field.
		/// </summary>
		public int CurrentProfileIndex = -1;
		public PlayerProfile CurrentProfile;

		/// <summary>
		/// The Last* fields remember the choices from the previous skirmish setup so they can be
		/// offered again.
		/// </summary>
		public int LastMapSeed;
		public int LastNumberOfPlanets;
		public FogOfWarType LastFowType = FogOfWarType.Full;
		/// <summary>
		/// Each dictionary maps an option to whether it was on. Both serialized forms keep the
		/// options through conversions: strings made by CurrentOptions in binary, and comma lists
		/// of the true keys in text.
		/// </summary>
		public Dictionary<AIModifier, bool> LastAIMods = new Dictionary<AIModifier, bool>();
		public Dictionary<AIPlot, bool> LastFirstAIPlayerPlots = new Dictionary<AIPlot, bool>();
		public Dictionary<AIPlot, bool> LastSecondAIPlayerPlots = new Dictionary<AIPlot, bool>();
		public Dictionary<AIMinorFaction, bool> LastAIMinorFactions = new Dictionary<AIMinorFaction, bool>();

		public ShipDifficulty LastShipDifficulty;
		public CombatStyle LastCombatStyle;
		public MapStyle LastMapStyle;

		/// <summary>
		/// The parameterless constructor overrides the minutes to 30. A binary file older than
		/// version 31 skips that constructor, so it keeps this initializer value of 5.
		/// </summary>
		public int LastAutoAIProgressAmount = 1;
		public int LastAutoAIProgressMinutes = 5;

		public bool LastHasAstroTrains = true;
		public bool LastHasCloaking = true;
		public bool LastHasTeleporting = true;
		public bool LastHasHeavyDefense = true;
		public bool LastHasMines = true;
		public bool LastHasParasites = true;
		public bool LastHasStarships = true;
		public bool LastHasTurrets = true;
		public bool LastHasTractorBeams = true;
		public bool LastShowsNonScoutedWormholeLinks = true;
		public bool LastShowSaveLoadDetails;
		public bool LastEnableCheats;

		/// <summary>
		///  The display mode that was seen last time the user was in a skirmish game
		/// </summary>
		public GalaxyDisplayMode LastGalaxyDisplay;
		/// <summary>
		/// The display filter that was used last time the user was in a skirmish game
		/// </summary>
		public GalaxyDisplayFilter LastGalaxyFilter;

		public int DefaultFrameSkip;

		public bool KeepAutosaves;
		/// <summary>
		/// Holds an int that the serialization constructor raises to the stored value when the
		/// stored value is larger. Files older than version 49 get the literal 1201 instead.
		/// </summary>
		public int ShowVersionWarning;
		public int AutosaveInterval = 10;

		/// <summary>
		/// Used whenever a binary file is older than version 2 and carries no NetworkPort entry.
		/// </summary>
		public int NetworkPort = 32320;
		/// <summary>
		/// Stored under the key "MTU" in the binary form and under "MaximumTransmissionUnit" in the
		/// text form.
		/// </summary>
		public int MaximumTransmissionUnit = 1400; // The default maximum size of a packet in bytes before it is sent early. Chosen to be less than the 1487 of Tunngle.
		public string LastManualServerIP = "";
		/// <summary>
		/// Both forms store this key passed through Compressor.CompressStringGZip. Binary files
		/// from version 21 up to 52 hold it uncompressed under "LicenseKey".
		/// </summary>
		public string LicenseKey = "";
		public string Language = "";

		/// <summary>
		/// Backing values for the volume properties. Write them through the properties so the
		/// Effective* fields follow. The text form writes these fields under their lower-case
		/// names.
		/// </summary>
		private int weaponVolume = 70;
		private int explosionVolume = 80;
		private int voiceVolume = 98;
		private int interfaceVolume = 95;
		private int shipSoundsVolume = 70;
		private int alertsVolume = 80;
		private int musicVolume = 90;

		/// <summary>
		/// Derived values, 0 until a volume setter runs. The serialization constructor calls the
		/// setters only for entries it actually reads.
		/// </summary>
		public int EffectiveWeaponVolume;
		public int EffectiveExplosionVolume;
		public int EffectiveVoiceVolume;
		public int EffectiveInterfaceVolume;
		public int EffectiveShipSoundsVolume;
		public int EffectiveAlertsVolume;
		public int EffectiveMusicVolume;

		/// <summary>
		/// Maps an int key to a license string. Both forms store each value compressed.
		/// </summary>
		public Dictionary<int, string> ExpansionLicenseKeys = new Dictionary<int, string>();
		/// <summary>
		/// Only entries whose value is true appear in the text form. The binary form stores the
		/// whole dictionary.
		/// </summary>
		public Dictionary<int, bool> ExpansionsDisabled = new Dictionary<int, bool>();

		/// <summary>
		/// ARGB int of the third-to-last entry of Player.AvailableColors, so that array needs at
		/// least three colors. The second AI uses the second-to-last entry.
		/// </summary>
		public int LastAI1Color = Player.AvailableColors[Player.AvailableColors.Length - 3].ToArgb();
		public AIType LastAI1Type = AIType.Random_Easier;
		public int LastAI1Difficulty = 6;
		public int LastAI1Handicap = 0;

		public int LastAI2Color = Player.AvailableColors[Player.AvailableColors.Length - 2].ToArgb();
		public AIType LastAI2Type = AIType.Random_Easier;
		public int LastAI2Difficulty = 6;
		public int LastAI2Handicap = 0;

		/// <summary>
		/// ZoomLevel, PanLevel and ShowIconsAt are the raw slider values. BaseZoomSpeed,
		/// BasePanSpeed and ShowIconsAtLevel turn them into FInt values.
		/// </summary>
		public int ZoomLevel = 4;
		public int PanLevel = 4;
		public int ShowIconsAt = 21;
		public bool DisableStarfields;
		public bool DisablePlanetDisplay;
		public bool DisableJunkRockDisplay;
		public int NebulaDetail = 100;
		public bool DisableSpecialEffectBlending;
		public bool UseSimpleShotEffects;
		public bool HideShots;
		public bool HideExplosions;
		public bool DisableExplosionDebris;
		public bool DisableDamagedShipSmoke;
		public bool DisableBoostLines;
		public bool DisableForceFieldRotation;
		public bool SkipBatchNetworkSending;
		public bool CombinePlanetarySummaryIconColors;
		public bool HidePlanetarySummaryIconCounts;
		public NebulaType NebulaType = NebulaType.Realistic2;
		public StarfieldType StarfieldType = StarfieldType.Colored;
		public int MinimapSize = 1;
		public NetworkSyncSize NetworkSyncSize = NetworkSyncSize.NOver1200;

		/// <summary>
		/// Readonly, so the reference is never replaced; the serialization constructor adds to it
		/// from version 65. GetObjectData stores the templates as one '|'-separated string.
		/// </summary>
		public readonly List<ConstructionTemplate> ConstructionTemplates = new List<ConstructionTemplate>();

		public string LastFoundAIWarVersion = "";
		public string LastFoundBetaVersion = "";
		public string LastFoundZenithVersion = "";

		/// <summary>
		/// Null until the first IsAITypeDisabled call. It is never serialized, so it is rebuilt
		/// from the text file in each process.
		/// </summary>
		private List<AIType> DisabledAITypes;
		/// <summary>
		/// Readonly and assigned only by the serialization constructor. It stays 0 on instances
		/// made by the parameterless constructor.
		/// </summary>
		private readonly short loadedSerializationVersion;

		#endregion

		#region Volumes

		/// <summary>
		/// The getter returns the raw value. The setter also derives the effective value without
		/// clamping: 70 gives -1500, and 150 gives a factor of -0.5 and so +2500.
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
				// The 100d divisor forces floating-point division. Integer division would give 0
				// for every volume below 100.
				double volumeFactor = 1d - weaponVolume / 100d;
				EffectiveWeaponVolume = (int) Math.Round( MIN_VOL * volumeFactor );
			}
		}

		/// <summary>
		/// Same derivation as WeaponVolume: the default 80 gives a factor of 0.2 and an effective
		/// value of -1000.
		/// </summary>
		public int ExplosionVolume
		{
			get
			{
				return explosionVolume;
			}
			set
			{
				explosionVolume = value;
				double volumeFactor = 1d - explosionVolume / 100d;
				EffectiveExplosionVolume = (int) Math.Round( MIN_VOL * volumeFactor );
			}
		}

		/// <summary>
		/// Same derivation: the default 98 gives a factor of about 0.02, which rounds to an
		/// effective value of -100.
		/// </summary>
		public int VoiceVolume
		{
			get
			{
				return voiceVolume;
			}
			set
			{
				voiceVolume = value;
				double volumeFactor = 1d - voiceVolume / 100d;
				EffectiveVoiceVolume = (int) Math.Round( MIN_VOL * volumeFactor );
			}
		}

		/// <summary>
		/// Same derivation: the default 95 gives a factor of about 0.05, which rounds to -250.
		/// </summary>
		public int InterfaceVolume
		{
			get
			{
				return interfaceVolume;
			}
			set
			{
				interfaceVolume = value;
				double volumeFactor = 1d - interfaceVolume / 100d;
				EffectiveInterfaceVolume = (int) Math.Round( MIN_VOL * volumeFactor );
			}
		}

		/// <summary>
		/// Same derivation as WeaponVolume: the default 70 gives -1500.
		/// </summary>
		public int ShipSoundsVolume
		{
			get
			{
				return shipSoundsVolume;
			}
			set
			{
				shipSoundsVolume = value;
				double volumeFactor = 1d - shipSoundsVolume / 100d;
				EffectiveShipSoundsVolume = (int) Math.Round( MIN_VOL * volumeFactor );
			}
		}

		/// <summary>
		/// Same derivation: the default 80 gives -1000.
		/// </summary>
		public int AlertsVolume
		{
			get
			{
				return alertsVolume;
			}
			set
			{
				alertsVolume = value;
				double volumeFactor = 1d - alertsVolume / 100d;
				EffectiveAlertsVolume = (int) Math.Round( MIN_VOL * volumeFactor );
			}
		}

		/// <summary>
		/// Same derivation: the default 90 gives a factor just under 0.1, which rounds to -500. The
		/// binary form stores this volume from version 11, and the other six only from 47.
		/// </summary>
		public int MusicVolume
		{
			get
			{
				return musicVolume;
			}
			set
			{
				musicVolume = value;
				double volumeFactor = 1d - musicVolume / 100d;
				EffectiveMusicVolume = (int) Math.Round( MIN_VOL * volumeFactor );
			}
		}

		#endregion

		#region Disabled AI Types

		/// <summary>
		/// Runs its body at most once per instance. The list is assigned before the file check, so
		/// a missing file leaves an empty list and the file is not looked for again.
		/// </summary>
		private void PrepareDisabledAITypesList()
		{
			if ( DisabledAITypes != null )
				return;

			DisabledAITypes = new List<AIType>();
			// The file sits in the application's base directory, with one enum name per line.
			string path = AppDomain.CurrentDomain.BaseDirectory + "disabledaitypes.txt";
			if ( !File.Exists( path ) )
				return;

			try
			{
				// Each line must equal an AIType name exactly, with the same case and no
				// surrounding spaces, or it is ignored. A name listed twice is added twice, which
				// does not change the Contains result.
				foreach ( string line in File.ReadAllLines( path ) )
				{
					foreach ( AIType aiType in Enum.GetValues( typeof( AIType ) ) )
					{
						if ( line == aiType.ToString() )
							DisabledAITypes.Add( aiType );
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Loads the list on first use and then answers by list membership. An unlisted type, or a
		/// missing file, gives false.
		/// </summary>
		public bool IsAITypeDisabled( AIType aiType )
		{
			if ( DisabledAITypes == null )
				PrepareDisabledAITypesList();
			return DisabledAITypes.Contains( aiType );
		}

		#endregion

		#region Constructors

		// This is for the options menu.
		public FInt BaseZoomSpeed
		{
			get
			{
				// Scales linearly with ZoomLevel, one fixed FInt step per level, so the default
				// level 4 gives four steps.
				return ZoomLevel * FInt.FromParts( 0, 25 );
			}
		}

		public FInt BasePanSpeed
		{
			get
			{
				// An int product converted to FInt: the default PanLevel 4 gives 20.
				return PanLevel * 5;
			}
		}

		public FInt ShowIconsAtLevel
		{
			get
			{
				// Values up to 21 subtract a larger step per unit, and anything above 21 subtracts
				// a smaller step per unit. For example, 25 is split into an offset of 21 and a
				// bonus of 4.
				int ShowIconsAtOffset = ShowIconsAt;
				int ShowIconsAtBonus = ShowIconsAtOffset > 21 ? ShowIconsAtOffset - 21 : 0;
				if ( ShowIconsAtOffset > 21 )
					ShowIconsAtOffset = 21;
				return Mat.One - ( ShowIconsAtOffset * FInt.FromParts( 0, 33 ) ) - ( ShowIconsAtBonus * FInt.FromParts( 0, 4 ) );
			}
		}


		/// <summary>
		/// Used for fresh settings only. Binary deserialization goes through the protected
		/// constructor and does not run this body.
		/// </summary>
		public GameSettings()
		{
			// The seed is drawn from Configuration.PermanentRandom and never starts at 0 or below,
			// given the lower bound of 1.
			this.LastMapSeed = Configuration.PermanentRandom.Next( 1, 2000000001 );
			this.LastNumberOfPlanets = 80;
			this.LastFowType = FogOfWarType.Full;
			this.LastAIMods.Clear();
			this.LastFirstAIPlayerPlots.Clear();
			this.LastSecondAIPlayerPlots.Clear();
			this.LastAIMinorFactions.Clear();
			this.LastShipDifficulty = ShipDifficulty.Simple;
			this.LastCombatStyle = CombatStyle.Normal;
			this.LastMapStyle = MapStyle.Simple;

			LastAutoAIProgressAmount = 1;
			LastAutoAIProgressMinutes = 30;

			// Assigned through the properties rather than the backing fields so that every
			// Effective* value is derived too.
			WeaponVolume = WEAPON_DEFAULT;
			ExplosionVolume = EXPLOSION_DEFAULT;
			VoiceVolume = VOICE_DEFAULT;
			InterfaceVolume = INTERFACE_DEFAULT;
			ShipSoundsVolume = SHIPSOUNDS_DEFAULT;
			AlertsVolume = ALERTS_DEFAULT;
			MusicVolume = MUSIC_DEFAULT;
		}

		/// <summary>
		/// Returns one more than the highest ProfileIndex, never less than 1. An empty list gives
		/// 1, and profiles with indices 1 and 4 give 5.
		/// </summary>
		public int GetNextProfileIndex()
		{
			int HighestIndex = 0;
			foreach ( PlayerProfile Profile in PlayerProfiles )
			{
				if ( Profile.ProfileIndex > HighestIndex )
					HighestIndex = Profile.ProfileIndex;
			}
			return HighestIndex + 1;
		}

		/// <summary>
		/// Gives a fixed placeholder name while no profile is selected.
		/// </summary>
		public string CurrentPlayerName
		{
			get
			{
				if ( CurrentProfile == null )
					return "No Name Given!";
				else
					return CurrentProfile.PlayerName;
			}
		}

		/// <summary>
		/// Falls back to Configuration.ColorBlue while no profile is selected.
		/// </summary>
		public int CurrentPreferredColor
		{
			get
			{
				if ( CurrentProfile == null )
					return Configuration.ColorBlue;
				else
					return CurrentProfile.PreferredColor;
			}
		}
		#endregion


		#region Serialization

		/// <summary>
		/// Each block reads only entries that existed at the stored version. Asking
		/// SerializationInfo for a missing name throws, so every guard must match the version that
		/// introduced its entries. Fields that are not read keep their initializer values.
		/// </summary>
		protected GameSettings( SerializationInfo Info, StreamingContext Stream )
		{
			// Note that "SERIALIZATION_VERSION" is stored as a short.
			try
			{
				// A file without a version entry is treated as version 0. Only the unguarded reads
				// below, plus the legacy profile fields, apply to it.
				loadedSerializationVersion = Info.GetInt16( "SERIALIZATION_VERSION" );
			}
			catch
			{
				loadedSerializationVersion = 0;
			}
			
            // These four entries are read for every version, so every stored file must contain
            // them.
            DisableSound = Info.GetBoolean( "DisableSound" );
			DisableMusic = Info.GetBoolean( "DisableMusic" );
			LastMapSeed = Info.GetInt32( "LastMapSeed" );
			LastNumberOfPlanets = Info.GetInt32( "LastNumberOfPlanets" );

			if ( loadedSerializationVersion >= 2 )
				NetworkPort = Info.GetInt32( "NetworkPort" );

			if ( loadedSerializationVersion >= 3 )
				LastFowType = (FogOfWarType) Info.GetInt32( "LastFowType" );

			if ( loadedSerializationVersion >= 4 )
			{
				LastAI1Color = Info.GetInt32( "LastAI1Color" );
				LastAI1Type = (AIType) Info.GetInt32( "LastAI1Type" );
				LastAI1Difficulty = Info.GetInt32( "LastAI1Difficulty" );
				LastAI1Handicap = Info.GetInt32( "LastAI1Handicap" );
				LastAI2Color = Info.GetInt32( "LastAI2Color" );
				LastAI2Type = (AIType) Info.GetInt32( "LastAI2Type" );
				LastAI2Difficulty = Info.GetInt32( "LastAI2Difficulty" );
				LastAI2Handicap = Info.GetInt32( "LastAI2Handicap" );
			}

			if ( loadedSerializationVersion >= 5 )
			{
				this.LastAIMods.Clear();
				// The stored value is a string that CurrentOptions parses into the cleared
				// dictionary.
				CurrentOptions.GetAIModsFromString( this.LastAIMods, Info.GetString( "LastAIModifier" ) );
			}

			if ( loadedSerializationVersion >= 7 )
			{
				LastHasAstroTrains = Info.GetBoolean( "LastHasAstroTrains" );
				LastHasCloaking = Info.GetBoolean( "LastHasCloaking" );
				LastHasHeavyDefense = Info.GetBoolean( "LastHasHeavyDefense" );
				LastHasMines = Info.GetBoolean( "LastHasMines" );
				LastHasParasites = Info.GetBoolean( "LastHasParasites" );
				LastHasStarships = Info.GetBoolean( "LastHasStarships" );
				LastHasTurrets = Info.GetBoolean( "LastHasTurrets" );
			}

			if ( loadedSerializationVersion >= 8 )
				LastHasTractorBeams = Info.GetBoolean( "LastHasTractorBeams" );

			if ( loadedSerializationVersion >= 9 )
				LastManualServerIP = Info.GetString( "LastManualServerIP" );

			if ( loadedSerializationVersion >= 10 )
				DefaultFrameSkip = Info.GetInt32( "DefaultFrameSkip" );

			// Goes through the setter, so EffectiveMusicVolume is derived here. The other volumes
			// wait until version 47.
			if ( loadedSerializationVersion >= 11 )
				MusicVolume = Info.GetInt32( "MusicVolume" );

			if ( loadedSerializationVersion >= 12 )
				LastHasTeleporting = Info.GetBoolean( "LastHasTeleporting" );

            if ( loadedSerializationVersion >= 14 )
                LastShipDifficulty = (ShipDifficulty) Info.GetInt32( "LastShipDifficulty" );

            if ( loadedSerializationVersion >= 15 )
            {
                SortShipTextures = Info.GetBoolean( "SortShipTextures" );
                ShowScoreByDefault = Info.GetBoolean( "ShowScoreByDefault" );
            }
            if ( loadedSerializationVersion >= 16 )
                AllowEdgePanning = Info.GetBoolean( "AllowEdgePanning" );

			// CurrentProfile is left null; only the index is restored here.
			if ( loadedSerializationVersion >= 17 )
			{
				CurrentProfileIndex = Info.GetInt32( "CurrentProfileIndex" );
				PlayerProfiles = (List<PlayerProfile>) Info.GetValue( "PlayerProfiles", typeof( List<PlayerProfile> ) );
				CurrentProfile = null;
			}
			else
			{
				// Versions before 17 stored one name and color. They become a single profile whose
				// index comes from GetNextProfileIndex on the still-empty list, so it is 1.
				string PlayerName = Info.GetString( "PlayerName" );
				int PreferredColor = Info.GetInt32( "PreferredColor" );
				PlayerProfiles = new List<PlayerProfile>();
				PlayerProfiles.Add( new PlayerProfile( GetNextProfileIndex(), PlayerName, PreferredColor ) );
			}

			if ( loadedSerializationVersion >= 18 )
				LastGalaxyDisplay = (GalaxyDisplayMode) Info.GetInt32( "LastGalaxyDisplay" );

			if ( loadedSerializationVersion >= 19 )
				AutosaveInterval = Info.GetInt32( "AutosaveInterval" );

			if ( loadedSerializationVersion >= 20 )
				LastCombatStyle = (CombatStyle) Info.GetInt32( "LastCombatStyle" );

			if ( loadedSerializationVersion >= 22 )
				UseGameScale = Info.GetBoolean( "UseGameScale" );

			if ( loadedSerializationVersion >= 24 )
				KeepPlayingMusicWhilePaused = Info.GetBoolean( "KeepPlayingMusicWhilePaused" );

			if ( loadedSerializationVersion >= 25 )
			{
				SizeWindow = Info.GetBoolean( "SizeWindow" );
				SnapCursor = Info.GetBoolean( "SnapCursor" );
				ShowWindowToolbar = Info.GetBoolean( "ShowWindowToolbar" );
				WindowWidth = Info.GetInt32( "WindowWidth" );
				WindowHeight = Info.GetInt32( "WindowHeight" );
			}

			if ( loadedSerializationVersion >= 26 )
			{
				ReversePanSpeed = Info.GetBoolean( "ReversePanSpeed" );
				ReverseZoomSpeed = Info.GetBoolean( "ReverseZoomSpeed" );
				AlwaysShowPlanetNames = Info.GetBoolean( "AlwaysShowPlanetNames" );
				AlwaysDisplayWormholeNamesTopmost = Info.GetBoolean( "AlwaysDisplayWormholeNamesTopmost" );
			}

			if ( loadedSerializationVersion >= 28 )
				LastGalaxyFilter = (GalaxyDisplayFilter) Info.GetInt32( "LastGalaxyFilter" );

			if ( loadedSerializationVersion >= 29 )
				this.UseTBSFriendlyPause = Info.GetBoolean( "UseTBSFriendlyPause" );

			if ( loadedSerializationVersion >= 31 )
			{
				LastAutoAIProgressAmount = Info.GetInt32( "LastAutoAIProgressAmount" );
				LastAutoAIProgressMinutes = Info.GetInt32( "LastAutoAIProgressMinutes" );
			}

			if ( loadedSerializationVersion >= 32 )
				this.LastMapStyle = (MapStyle) Info.GetInt32( "LastMapStyle" );

			if ( loadedSerializationVersion >= 33 )
			{
				this.ZoomLevel = Info.GetInt32( "ZoomLevel" );
				this.PanLevel = Info.GetInt32( "PanLevel" );
			}

			if ( loadedSerializationVersion >= 34 )
			{
				OmitMarkINumerals = Info.GetBoolean( "OmitMarkINumerals" );
				ShowIntelSummaryByCursor = Info.GetBoolean( "ShowIntelSummaryByCursor" );
				ExtraTooltipFontSize = Info.GetInt32( "ExtraTooltipFontSize" );
			}

			if ( loadedSerializationVersion >= 35 )
				LastShowSaveLoadDetails = Info.GetBoolean( "LastShowSaveLoadDetails" );

			if ( loadedSerializationVersion >= 36 )
			{
				AlwaysShowSelectedUnitsHover = Info.GetBoolean( "AlwaysShowSelectedUnitsHover" );
				this.ShowIconsAt = Info.GetInt32( "ShowIconsAt" );
			}

			if ( loadedSerializationVersion >= 37 )
			{
				LastEnableCheats = Info.GetBoolean( "LastEnableCheats" );
			}

			if ( loadedSerializationVersion >= 38 )
			{
				ShowShipBarsInFarZoom = Info.GetBoolean( "ShowShipBarsInFarZoom" );
				HideShipRechargeBars = Info.GetBoolean( "HideShipRechargeBars" );
			}

			if ( loadedSerializationVersion >= 39 )
			{
				ShowMinimapBoxOnTopOfShipBlips = Info.GetBoolean( "ShowMinimapBoxOnTopOfShipBlips" );
			}

			if ( loadedSerializationVersion >= 40 )
			{
				RestoreZoomWhenActivatingControlGroup = Info.GetBoolean( "RestoreZoomWhenActivatingControlGroup" );
			}

			if ( loadedSerializationVersion >= 41 )
			{
				ZoomInHotkeysCenterOnCursor = Info.GetBoolean( "ZoomInHotkeysCenterOnCursor" );
			}

			if ( loadedSerializationVersion >= 42 )
			{
				Language = Info.GetString( "Language" );
			}

			if ( loadedSerializationVersion >= 43 )
			{
				NebulaDetail = Info.GetInt32( "NebulaDetail" );
				DisableStarfields = Info.GetBoolean( "DisableStarfields" );
				DisablePlanetDisplay = Info.GetBoolean( "DisablePlanetDisplay" );
				DisableJunkRockDisplay = Info.GetBoolean( "DisableJunkRockDisplay" );
				DisableSpecialEffectBlending = Info.GetBoolean( "DisableSpecialEffectBlending" );
				UseSimpleShotEffects = Info.GetBoolean( "UseSimpleShotEffects" );
				HideShots = Info.GetBoolean( "HideShots" );
				HideExplosions = Info.GetBoolean( "HideExplosions" );
			}

			if ( loadedSerializationVersion >= 44 )
			{
				CombinePlanetarySummaryIconColors = Info.GetBoolean( "CombinePlanetarySummaryIconColors" );
				// Passes the loaded flag straight to PlanetarySummary, so loading has an effect
				// beyond this object.
				PlanetarySummary.SetGroupTypeIntegers( CombinePlanetarySummaryIconColors );
				HidePlanetarySummaryIconCounts = Info.GetBoolean( "HidePlanetarySummaryIconCounts" );
			}

			if ( loadedSerializationVersion >= 45 )
				NebulaType = (NebulaType) Info.GetInt32( "NebulaType" );

			if ( loadedSerializationVersion >= 46 )
				StarfieldType = (StarfieldType) Info.GetInt32( "StarfieldType" );

			if ( loadedSerializationVersion >= 47 )
			{
				WeaponVolume = Info.GetInt32( "WeaponVolume" );
				ExplosionVolume = Info.GetInt32( "ExplosionVolume" );
				VoiceVolume = Info.GetInt32( "VoiceVolume" );
				InterfaceVolume = Info.GetInt32( "InterfaceVolume" );
				ShipSoundsVolume = Info.GetInt32( "ShipSoundsVolume" );
				AlertsVolume = Info.GetInt32( "AlertsVolume" );
			}


			if ( loadedSerializationVersion >= 48 )
			{
				DisableVeryFarZoom = Info.GetBoolean( "DisableVeryFarZoom" );
			}

			if ( loadedSerializationVersion >= 49 )
			{
				// Keeps the larger of the stored value and the current field. The field is 0 at
				// this point, so any positive stored value is taken.
				int VersionAtWrite = Info.GetInt32( "ShowVersionWarning" );
				if ( VersionAtWrite > ShowVersionWarning )
					ShowVersionWarning = VersionAtWrite;
			}
			else
			{
				// A fixed value is used for files from before this entry existed.
				ShowVersionWarning = 1201;
			}

			if ( loadedSerializationVersion >= 50 )
				MinimapSize = Info.GetInt32( "MinimapSize" );

			if ( loadedSerializationVersion >= 51 )
			{
				DisableExplosionDebris = Info.GetBoolean( "DisableExplosionDebris" );
				DisableDamagedShipSmoke = Info.GetBoolean( "DisableDamagedShipSmoke" );
				DisableForceFieldRotation = Info.GetBoolean( "DisableForceFieldRotation" );
			}

			if ( loadedSerializationVersion >= 52 )
			{
				NetworkSyncSize = (NetworkSyncSize) Info.GetInt32( "NetworkSyncSize" );
				SkipBatchNetworkSending = Info.GetBoolean( "SkipBatchNetworkSending" );
			}

			if ( loadedSerializationVersion >= 53 )
			{
				// From version 53 the key is stored compressed and must be decompressed. Versions
				// 21 to 52 hold it plain. Anything older leaves LicenseKey and
				// ExpansionLicenseKeys at their initializers.
				LicenseKey = Compressor.DecompressStringGZip( Info.GetString( "LicenseKeyCompressed" ) );
				ExpansionLicenseKeys = ( Dictionary<int, string> ) Info.GetValue( "ExpansionLicenseKeys", typeof( Dictionary<int, string> ) );
			} 
			else if ( loadedSerializationVersion >= 21 )
			{
				LicenseKey = Info.GetString( "LicenseKey" );
				ExpansionLicenseKeys = new Dictionary<int, string>();
			}

			if ( loadedSerializationVersion >= 54 )
			{
				// The whole dictionary is stored as an object from version 54. Older files get an
				// empty one.
				ExpansionsDisabled = ( Dictionary<int, bool> ) Info.GetValue( "ExpansionsDisabled", typeof( Dictionary<int, bool> ) );
			}
			else
			{
				ExpansionsDisabled = new Dictionary<int, bool>();
			}

			if ( loadedSerializationVersion >= 55 )
			{
				// Same pattern: the stored dictionary from version 55, or an empty one for older
				// files.
				LastAIMinorFactions = ( Dictionary<AIMinorFaction, bool> ) Info.GetValue( "LastAIMinorFactions", typeof( Dictionary<AIMinorFaction, bool> ) );
			}
			else
			{
				LastAIMinorFactions = new Dictionary<AIMinorFaction, bool>();
			}

			if ( loadedSerializationVersion >= 56 )
			{
				LastFoundAIWarVersion = Info.GetString( "LastFoundAIWarVersion" );
				LastFoundBetaVersion = Info.GetString( "LastFoundBetaVersion" );
				LastFoundZenithVersion = Info.GetString( "LastFoundZenithVersion" );
			}

			if ( loadedSerializationVersion >= 57 )
			{
				this.AutomaticallyCheckForUpdates = Info.GetBoolean( "AutomaticallyCheckForUpdates" );
			}

			if ( loadedSerializationVersion >= 58 )
			{
				this.UseSimpleRenderForFarZoom = Info.GetBoolean( "UseSimpleRenderForFarZoom" );
			}

			if ( loadedSerializationVersion >= 59 )
			{
				this.DisableBoostLines = Info.GetBoolean( "DisableBoostLines" );
			}

			if ( loadedSerializationVersion >= 60 )
			{
				// Only the distance is stored. The two thresholds are rebuilt as twice and once
				// that distance.
				this.IconGroupingDistance = Info.GetInt32( "IconGroupingDistance" );
				IconGroupingLeaveGroupThreshold = IconGroupingDistance * 2;
				IconGroupingJumpToGroupThreshold = IconGroupingDistance;
			}

			if ( loadedSerializationVersion >= 61 )
			{
				this.KeepAutosaves = Info.GetBoolean( "KeepAutosaves" );
			}

			if ( loadedSerializationVersion >= 62 )
			{
				// The binary key is "MTU", unlike the field name.
				MaximumTransmissionUnit = Info.GetInt32( "MTU" );
			}

			if ( loadedSerializationVersion >= 63 )
			{
				this.LastFirstAIPlayerPlots.Clear();
				// Each plot dictionary is cleared and then refilled from its own string by
				// CurrentOptions.
				CurrentOptions.GetAIPlotsFromString( this.LastFirstAIPlayerPlots, Info.GetString( "LastFirstAIPlayerPlots" ) );
				this.LastSecondAIPlayerPlots.Clear();
				CurrentOptions.GetAIPlotsFromString( this.LastSecondAIPlayerPlots, Info.GetString( "LastSecondAIPlayerPlots" ) );
			}
			if ( loadedSerializationVersion >= 64 )
				LastShowsNonScoutedWormholeLinks = Info.GetBoolean( "LastShowsNonScoutedWormholeLinks" );

			if ( loadedSerializationVersion >= 65 )
			{
				string templateString = Info.GetString( "ConstructionTemplatesString" );
				// GetObjectData ends every template with '|', so Split always yields a final empty
				// piece. Every piece is parsed, and only templates with at least one unit
				// placement are kept.
				string[] templateStrings = templateString.Split( '|' );
				foreach ( string builtTemplateString in templateStrings )
				{
					ConstructionTemplate template = ConstructionTemplate.ReadFromStateString( builtTemplateString );

					if ( template.UnitPlacements.Count > 0 )
						ConstructionTemplates.Add( template );
				}
			}

			if ( loadedSerializationVersion >= 66 )
				DisableCleartype = Info.GetBoolean( "DisableCleartype" );
		}

		/// <summary>
		/// Writes every entry at the current version. SerializationInfo is keyed by name, so the
		/// order of these calls does not matter, but every name must match the one the constructor
		/// reads.
		/// </summary>
		public void GetObjectData( SerializationInfo Info, StreamingContext Stream )
		{
			// Written from the short constant, so the constructor reads it back with GetInt16.
			Info.AddValue( "SERIALIZATION_VERSION", SERIALIZATION_VERSION );
			Info.AddValue( "DisableSound", DisableSound );
			Info.AddValue( "DisableMusic", DisableMusic );
			Info.AddValue( "SortShipTextures", SortShipTextures );
			Info.AddValue( "UseSimpleRenderForFarZoom", UseSimpleRenderForFarZoom );
			Info.AddValue( "UseGameScale", UseGameScale );
			Info.AddValue( "ShowScoreByDefault", ShowScoreByDefault );
			Info.AddValue( "AllowEdgePanning", AllowEdgePanning );
			Info.AddValue( "DisableVeryFarZoom", DisableVeryFarZoom );
			Info.AddValue( "IconGroupingDistance", IconGroupingDistance );
			Info.AddValue( "KeepPlayingMusicWhilePaused", KeepPlayingMusicWhilePaused );
			Info.AddValue( "AutomaticallyCheckForUpdates", AutomaticallyCheckForUpdates );
			Info.AddValue( "UseTBSFriendlyPause", UseTBSFriendlyPause );
			Info.AddValue( "DefaultFrameSkip", DefaultFrameSkip );
			// Written through the properties, which return the raw 0-100 style values, not the
			// Effective* numbers.
			Info.AddValue( "WeaponVolume", WeaponVolume );
			Info.AddValue( "ExplosionVolume", ExplosionVolume );
			Info.AddValue( "VoiceVolume", VoiceVolume );
			Info.AddValue( "InterfaceVolume", InterfaceVolume );
			Info.AddValue( "ShipSoundsVolume", ShipSoundsVolume );
			Info.AddValue( "AlertsVolume", AlertsVolume );
			Info.AddValue( "MusicVolume", MusicVolume );
			Info.AddValue( "AutosaveInterval", AutosaveInterval );
			// Stored under "LicenseKeyCompressed", the name that version 53 and later read.
			Info.AddValue( "LicenseKeyCompressed", Compressor.CompressStringGZip( LicenseKey ) );
			Info.AddValue( "ExpansionLicenseKeys", ExpansionLicenseKeys, typeof( Dictionary<int, string> ) );
			Info.AddValue( "ExpansionsDisabled", ExpansionsDisabled, typeof( Dictionary<int, bool> ) );
			Info.AddValue( "Language", Language );

			Info.AddValue( "LastAutoAIProgressAmount", LastAutoAIProgressAmount );
			Info.AddValue( "LastAutoAIProgressMinutes", LastAutoAIProgressMinutes );

			Info.AddValue( "LastShowSaveLoadDetails", LastShowSaveLoadDetails );
			Info.AddValue( "RestoreZoomWhenActivatingControlGroup", RestoreZoomWhenActivatingControlGroup );
			Info.AddValue( "ZoomInHotkeysCenterOnCursor", ZoomInHotkeysCenterOnCursor );

			Info.AddValue( "ShowVersionWarning", ShowVersionWarning );

			Info.AddValue( "SizeWindow", SizeWindow );
			Info.AddValue( "SnapCursor", SnapCursor );
			Info.AddValue( "ShowWindowToolbar", ShowWindowToolbar );
			Info.AddValue( "WindowWidth", WindowWidth );
			Info.AddValue( "WindowHeight", WindowHeight );

			Info.AddValue( "ZoomLevel", ZoomLevel );
			Info.AddValue( "PanLevel", PanLevel );
			Info.AddValue( "ShowIconsAt", ShowIconsAt );
			Info.AddValue( "ReversePanSpeed", ReversePanSpeed );
			Info.AddValue( "ReverseZoomSpeed", ReverseZoomSpeed );
			Info.AddValue( "AlwaysShowPlanetNames", AlwaysShowPlanetNames );
			Info.AddValue( "AlwaysDisplayWormholeNamesTopmost", AlwaysDisplayWormholeNamesTopmost );
			Info.AddValue( "OmitMarkINumerals", OmitMarkINumerals );
			Info.AddValue( "ShowIntelSummaryByCursor", ShowIntelSummaryByCursor );
			Info.AddValue( "AlwaysShowSelectedUnitsHover", AlwaysShowSelectedUnitsHover );
			Info.AddValue( "ShowShipBarsInFarZoom", ShowShipBarsInFarZoom );
			Info.AddValue( "HideShipRechargeBars", HideShipRechargeBars );
			Info.AddValue( "ExtraTooltipFontSize", ExtraTooltipFontSize );
			Info.AddValue( "ShowMinimapBoxOnTopOfShipBlips", ShowMinimapBoxOnTopOfShipBlips );

			Info.AddValue( "LastMapSeed", LastMapSeed );
			Info.AddValue( "LastNumberOfPlanets", LastNumberOfPlanets );
			Info.AddValue( "LastFowType", (int) LastFowType );
			// The AI modifiers go in as a string built by CurrentOptions, which the constructor
			// parses back from version 5.
			Info.AddValue( "LastAIModifier", CurrentOptions.GetStringFromAIMods( LastAIMods ) );
			Info.AddValue( "LastAIMinorFactions", LastAIMinorFactions, typeof( Dictionary<AIMinorFaction, bool> ) );
			Info.AddValue( "LastShipDifficulty", (int) LastShipDifficulty );
			Info.AddValue( "LastCombatStyle", (int) LastCombatStyle );
			Info.AddValue( "LastMapStyle", (int) LastMapStyle );
			Info.AddValue( "LastGalaxyDisplay", (int) LastGalaxyDisplay );
			Info.AddValue( "LastGalaxyFilter", (int) LastGalaxyFilter );

			Info.AddValue( "NetworkPort", NetworkPort );
			Info.AddValue( "LastManualServerIP", LastManualServerIP );

			Info.AddValue( "LastAI1Color", LastAI1Color );
			Info.AddValue( "LastAI1Type", (int) LastAI1Type );
			Info.AddValue( "LastAI1Difficulty", LastAI1Difficulty );
			Info.AddValue( "LastAI1Handicap", LastAI1Handicap );
			Info.AddValue( "LastAI2Color", LastAI2Color );
			Info.AddValue( "LastAI2Type", (int) LastAI2Type );
			Info.AddValue( "LastAI2Difficulty", LastAI2Difficulty );
			Info.AddValue( "LastAI2Handicap", LastAI2Handicap );

			Info.AddValue( "LastHasAstroTrains", LastHasAstroTrains );
			Info.AddValue( "LastHasCloaking", LastHasCloaking );
			Info.AddValue( "LastHasTeleporting", LastHasTeleporting );
			Info.AddValue( "LastHasHeavyDefense", LastHasHeavyDefense );
			Info.AddValue( "LastHasMines", LastHasMines );
			Info.AddValue( "LastHasParasites", LastHasParasites );
			Info.AddValue( "LastHasStarships", LastHasStarships );
			Info.AddValue( "LastHasTurrets", LastHasTurrets );
			Info.AddValue( "LastHasTractorBeams", LastHasTractorBeams );
			Info.AddValue( "LastEnableCheats", LastEnableCheats );

			Info.AddValue( "PlayerProfiles", PlayerProfiles, typeof( List<PlayerProfile> ) );
			// The index comes from the selected profile, or -1 when none is selected, rather than
			// from CurrentProfileIndex.
			Info.AddValue( "CurrentProfileIndex", CurrentProfile == null ? -1 : CurrentProfile.ProfileIndex );

			Info.AddValue( "NebulaDetail", NebulaDetail );
			Info.AddValue( "DisableStarfields", DisableStarfields );
			Info.AddValue( "DisablePlanetDisplay", DisablePlanetDisplay );
			Info.AddValue( "DisableJunkRockDisplay", DisableJunkRockDisplay );
			Info.AddValue( "DisableSpecialEffectBlending", DisableSpecialEffectBlending );
			Info.AddValue( "UseSimpleShotEffects", UseSimpleShotEffects );
			Info.AddValue( "HideShots", HideShots );
			Info.AddValue( "HideExplosions", HideExplosions );
			Info.AddValue( "DisableExplosionDebris", DisableExplosionDebris );
			Info.AddValue( "DisableDamagedShipSmoke", DisableDamagedShipSmoke );
			Info.AddValue( "DisableBoostLines", DisableBoostLines );
			Info.AddValue( "DisableForceFieldRotation", DisableForceFieldRotation );
			Info.AddValue( "CombinePlanetarySummaryIconColors", CombinePlanetarySummaryIconColors );
			Info.AddValue( "HidePlanetarySummaryIconCounts", HidePlanetarySummaryIconCounts );
			Info.AddValue( "NebulaType", (int) NebulaType );
			Info.AddValue( "StarfieldType", (int) StarfieldType );
			Info.AddValue( "MinimapSize", MinimapSize );
			Info.AddValue( "NetworkSyncSize", (int) NetworkSyncSize );
			Info.AddValue( "SkipBatchNetworkSending", SkipBatchNetworkSending );

			Info.AddValue( "LastFoundAIWarVersion", LastFoundAIWarVersion );
			Info.AddValue( "LastFoundBetaVersion", LastFoundBetaVersion );
			Info.AddValue( "LastFoundZenithVersion", LastFoundZenithVersion );
			Info.AddValue( "KeepAutosaves", KeepAutosaves );
			// Stored under the short key "MTU".
			Info.AddValue( "MTU", MaximumTransmissionUnit );

			Info.AddValue( "LastFirstAIPlayerPlots", CurrentOptions.GetStringFromAIPlots( this.LastFirstAIPlayerPlots ) );
			Info.AddValue( "LastSecondAIPlayerPlots", CurrentOptions.GetStringFromAIPlots( this.LastSecondAIPlayerPlots ) );
			Info.AddValue( "LastShowsNonScoutedWormholeLinks", LastShowsNonScoutedWormholeLinks );

			// Each template writes its own state, followed by '|' as a terminator, so the
			// constructor splits the string on that character.
			StringBuilder templatesBuilder = new StringBuilder();
			foreach ( ConstructionTemplate template in ConstructionTemplates )
			{
				template.WriteStateToStringBuilder( templatesBuilder );
				templatesBuilder.Append( '|' );
			}
			// The builder itself is added as the value, and the constructor reads it back with
			// GetString.
			Info.AddValue( "ConstructionTemplatesString", templatesBuilder );

			Info.AddValue( "DisableCleartype", DisableCleartype );
		}

		#endregion

		#region Save Methods - Note that after adding a setting add it to either SaveToDisk or LoadFromDisk
        /// <summary>
        /// Throws at once if the primary file is missing, without trying the secondary. If reading
        /// or deserializing the primary fails, its exception text is kept and the secondary is
        /// tried. A missing secondary throws naming that path, and a failing secondary throws with
        /// the primary's exception text.
        /// </summary>
        public static GameSettings LoadFromDisk( string PrimaryFilePath, string SecondaryFilePath )
		// Typically this is called after the game is de-serialized, so that the newest settings can override.
		{
			string path = PrimaryFilePath;
			if ( !System.IO.File.Exists( path ) )
				throw new Exception( path + " does not exist!" );

			string primaryPathException = "";

			try
			{
				byte[] bytes;
				// FileShare.ReadWrite allows the open even while another handle has the file open
				// for writing.
				using ( FileStream fileStream = new FileStream( path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
				{
					// The buffer is sized to the whole file, which is read and passed to
					// Serializer.Deserialize. The result is then cast to GameSettings.
					bytes = new byte[ fileStream.Length ];
					fileStream.Read( bytes, 0, bytes.Length );
					fileStream.Close();
				}
				return ( GameSettings ) Serializer.Deserialize( bytes );
			}
			catch ( Exception e )
			{
				primaryPathException = e.ToString();
			}

			path = SecondaryFilePath;
			if ( !System.IO.File.Exists( path ) )
				throw new Exception( path + " does not exist!" );

			try
			{
				byte[] bytes;
				using ( FileStream fileStream = new FileStream( path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
				{
					bytes = new byte[ fileStream.Length ];
					fileStream.Read( bytes, 0, bytes.Length );
					fileStream.Close();
				}
				return ( GameSettings ) Serializer.Deserialize( bytes );
			}
			catch
			{
				// Only the primary file's error text is passed on, not the secondary's.
				throw new Exception( primaryPathException );
			}
		}

		/// <summary>
		/// Builds both paths from the local application data folder and FileAddendum, then uses the
		/// two-path overload.
		/// </summary>
		public void SaveToDisk()
		{
			string path = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.dat";
			string backupPath = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.bak";
			SaveToDisk( path, backupPath );
		}

		/// <summary>
		/// The current primary file is renamed to the backup name, the new text is built, and then
		/// the backup and the primary are each deleted and rewritten with that text. Every file
		/// step swallows its own exceptions, so a save never throws here.
		/// </summary>
		public void SaveToDisk( string PrimaryFilePath, string SecondaryFilePath )
		{
			// First off, attempt to make a backup and then delete the original file.
			string primaryPath = PrimaryFilePath;
			string backupPath = SecondaryFilePath;
			try
			{
				if ( System.IO.File.Exists( primaryPath ) )
				{
					// File.Move fails when the destination exists, so any earlier backup is
					// removed first.
					if ( System.IO.File.Exists( backupPath ) )
						File.Delete( backupPath );
					File.Move( primaryPath, backupPath ); // This has been known to throw an exception, but the add in file stream shouldn't actually be deleted.
				}
			}
			catch { }

			// Next try to produce the state of everything to save to disk.
			StringBuilder newState = new StringBuilder();
			// The text is built once and written to both files, so on success the backup and
			// primary hold the same content.
			WriteStateToStringBuilder( newState );

			// Last, delete whatever was at the backup path, make a backup of the saved files, write to the original.
			try
			{
				if ( System.IO.File.Exists( backupPath ) )
					File.Delete( backupPath );
			}
			catch { }

			try
			{
				// AppendAllText creates the file when it is absent. After the delete above it
				// holds only the new text. If the delete failed, the text is added after the old
				// content.
				System.IO.File.AppendAllText( backupPath, newState.ToString() );
			}
			catch { }

			// Try to delete existing settings.
			try
			{
				if ( File.Exists( primaryPath ) )
					File.Delete( primaryPath );
			}
			catch { }

			try
			{
				// The primary is written last, so if this write fails the backup written just
				// before still holds the new state.
				System.IO.File.AppendAllText( primaryPath, newState.ToString() );
			}
			catch { }
		}

		/// <summary>
		/// Writes one "Name:value" line per setting. Bools go through Configuration.WriteBool,
		/// enums are written as their int values, and collections are written as single lines of
		/// joined items. Callers pass their own builder.
		/// </summary>
		public void WriteStateToStringBuilder( StringBuilder Builder )
		{
			Builder.AppendLine( "SERIALIZATION_VERSION:" + SERIALIZATION_VERSION );

			Builder.AppendLine( "DisableSound:" + Configuration.WriteBool( DisableSound ) );
			Builder.AppendLine( "DisableMusic:" + Configuration.WriteBool( DisableMusic ) );
			Builder.AppendLine( "SortShipTextures:" + Configuration.WriteBool( SortShipTextures ) );
			Builder.AppendLine( "UseSimpleRenderForFarZoom:" + Configuration.WriteBool( UseSimpleRenderForFarZoom ) );
			Builder.AppendLine( "UseGameScale:" + Configuration.WriteBool( UseGameScale ) );
			Builder.AppendLine( "DisableCleartype:" + Configuration.WriteBool( DisableCleartype ) );
			Builder.AppendLine( "ShowScoreByDefault:" + Configuration.WriteBool( ShowScoreByDefault ) );
			Builder.AppendLine( "AllowEdgePanning:" + Configuration.WriteBool( AllowEdgePanning ) );
			Builder.AppendLine( "DisableVeryFarZoom:" + Configuration.WriteBool( DisableVeryFarZoom ) );
			Builder.AppendLine( "KeepPlayingMusicWhilePaused:" + Configuration.WriteBool( KeepPlayingMusicWhilePaused ) );
			Builder.AppendLine( "AutomaticallyCheckForUpdates:" + Configuration.WriteBool( AutomaticallyCheckForUpdates ) );
			Builder.AppendLine( "UseTBSFriendlyPause:" + Configuration.WriteBool( UseTBSFriendlyPause ) );
			Builder.AppendLine( "RestoreZoomWhenActivatingControlGroup:" + Configuration.WriteBool( RestoreZoomWhenActivatingControlGroup ) );
			Builder.AppendLine( "ZoomInHotkeysCenterOnCursor:" + Configuration.WriteBool( ZoomInHotkeysCenterOnCursor ) );
			Builder.AppendLine( "SizeWindow:" + Configuration.WriteBool( SizeWindow ) );
			Builder.AppendLine( "SnapCursor:" + Configuration.WriteBool( SnapCursor ) );
			Builder.AppendLine( "ShowWindowToolbar:" + Configuration.WriteBool( ShowWindowToolbar ) );
			Builder.AppendLine( "ReversePanSpeed:" + Configuration.WriteBool( ReversePanSpeed ) );
			Builder.AppendLine( "ReverseZoomSpeed:" + Configuration.WriteBool( ReverseZoomSpeed ) );
			Builder.AppendLine( "AlwaysShowPlanetNames:" + Configuration.WriteBool( AlwaysShowPlanetNames ) );
			Builder.AppendLine( "AlwaysDisplayWormholeNamesTopmost:" + Configuration.WriteBool( AlwaysDisplayWormholeNamesTopmost ) );
			Builder.AppendLine( "OmitMarkINumerals:" + Configuration.WriteBool( OmitMarkINumerals ) );
			Builder.AppendLine( "ShowIntelSummaryByCursor:" + Configuration.WriteBool( ShowIntelSummaryByCursor ) );
			Builder.AppendLine( "AlwaysShowSelectedUnitsHover:" + Configuration.WriteBool( AlwaysShowSelectedUnitsHover ) );
			Builder.AppendLine( "ShowShipBarsInFarZoom:" + Configuration.WriteBool( ShowShipBarsInFarZoom ) );
			Builder.AppendLine( "HideShipRechargeBars:" + Configuration.WriteBool( HideShipRechargeBars ) );
			Builder.AppendLine( "ShowMinimapBoxOnTopOfShipBlips:" + Configuration.WriteBool( ShowMinimapBoxOnTopOfShipBlips ) );
			Builder.AppendLine( "LastShowSaveLoadDetails:" + Configuration.WriteBool( LastShowSaveLoadDetails ) );
			Builder.AppendLine( "LastHasAstroTrains:" + Configuration.WriteBool( LastHasAstroTrains ) );
			Builder.AppendLine( "LastHasCloaking:" + Configuration.WriteBool( LastHasCloaking ) );
			Builder.AppendLine( "LastHasTeleporting:" + Configuration.WriteBool( LastHasTeleporting ) );
			Builder.AppendLine( "LastHasHeavyDefense:" + Configuration.WriteBool( LastHasHeavyDefense ) );
			Builder.AppendLine( "LastHasMines:" + Configuration.WriteBool( LastHasMines ) );
			Builder.AppendLine( "LastHasParasites:" + Configuration.WriteBool( LastHasParasites ) );
			Builder.AppendLine( "LastHasStarships:" + Configuration.WriteBool( LastHasStarships ) );
			Builder.AppendLine( "LastHasTurrets:" + Configuration.WriteBool( LastHasTurrets ) );
			Builder.AppendLine( "LastHasTractorBeams:" + Configuration.WriteBool( LastHasTractorBeams ) );
			Builder.AppendLine( "LastEnableCheats:" + Configuration.WriteBool( LastEnableCheats ) );
			Builder.AppendLine( "LastShowsNonScoutedWormholeLinks:" + Configuration.WriteBool( LastShowsNonScoutedWormholeLinks ) );
			Builder.AppendLine( "KeepAutosaves:" + Configuration.WriteBool( KeepAutosaves ) );
			Builder.AppendLine( "DisableStarfields:" + Configuration.WriteBool( DisableStarfields ) );
			Builder.AppendLine( "DisablePlanetDisplay:" + Configuration.WriteBool( DisablePlanetDisplay ) );
			Builder.AppendLine( "DisableJunkRockDisplay:" + Configuration.WriteBool( DisableJunkRockDisplay ) );
			Builder.AppendLine( "DisableSpecialEffectBlending:" + Configuration.WriteBool( DisableSpecialEffectBlending ) );
			Builder.AppendLine( "UseSimpleShotEffects:" + Configuration.WriteBool( UseSimpleShotEffects ) );
			Builder.AppendLine( "HideShots:" + Configuration.WriteBool( HideShots ) );
			Builder.AppendLine( "HideExplosions:" + Configuration.WriteBool( HideExplosions ) );
			Builder.AppendLine( "DisableExplosionDebris:" + Configuration.WriteBool( DisableExplosionDebris ) );
			Builder.AppendLine( "DisableDamagedShipSmoke:" + Configuration.WriteBool( DisableDamagedShipSmoke ) );
			Builder.AppendLine( "DisableBoostLines:" + Configuration.WriteBool( DisableBoostLines ) );
			Builder.AppendLine( "DisableForceFieldRotation:" + Configuration.WriteBool( DisableForceFieldRotation ) );
			Builder.AppendLine( "SkipBatchNetworkSending:" + Configuration.WriteBool( SkipBatchNetworkSending ) );
			Builder.AppendLine( "CombinePlanetarySummaryIconColors:" + Configuration.WriteBool( CombinePlanetarySummaryIconColors ) );
			Builder.AppendLine( "HidePlanetarySummaryIconCounts:" + Configuration.WriteBool( HidePlanetarySummaryIconCounts ) );

			Builder.AppendLine( "WindowWidth:" + WindowWidth );
			Builder.AppendLine( "WindowHeight:" + WindowHeight );
			Builder.AppendLine( "ExtraTooltipFontSize:" + ExtraTooltipFontSize );
			Builder.AppendLine( "IconGroupingDistance:" + IconGroupingDistance );
			// The text form writes this field directly, while the binary form derives the index
			// from CurrentProfile.
			Builder.AppendLine( "CurrentProfileIndex:" + CurrentProfileIndex );
			Builder.AppendLine( "LastMapSeed:" + LastMapSeed );
			Builder.AppendLine( "LastNumberOfPlanets:" + LastNumberOfPlanets );
			Builder.AppendLine( "LastAutoAIProgressAmount:" + LastAutoAIProgressAmount );
			Builder.AppendLine( "LastAutoAIProgressMinutes:" + LastAutoAIProgressMinutes );
			Builder.AppendLine( "DefaultFrameSkip:" + DefaultFrameSkip );
			Builder.AppendLine( "AutosaveInterval:" + AutosaveInterval );
			Builder.AppendLine( "NetworkPort:" + NetworkPort );
			Builder.AppendLine( "MaximumTransmissionUnit:" + MaximumTransmissionUnit );

			// The backing fields are written, so the raw volumes are saved and not the Effective*
			// values.
			Builder.AppendLine( "weaponVolume:" + weaponVolume );
			Builder.AppendLine( "explosionVolume:" + explosionVolume );
			Builder.AppendLine( "voiceVolume:" + voiceVolume );
			Builder.AppendLine( "interfaceVolume:" + interfaceVolume );
			Builder.AppendLine( "shipSoundsVolume:" + shipSoundsVolume );
			Builder.AppendLine( "alertsVolume:" + alertsVolume );
			Builder.AppendLine( "musicVolume:" + musicVolume );

			Builder.AppendLine( "LastAI1Difficulty:" + LastAI1Difficulty );
			Builder.AppendLine( "LastAI1Handicap:" + LastAI1Handicap );
			Builder.AppendLine( "LastAI2Difficulty:" + LastAI2Difficulty );
			Builder.AppendLine( "LastAI2Handicap:" + LastAI2Handicap );

			Builder.AppendLine( "ZoomLevel:" + ZoomLevel );
			Builder.AppendLine( "PanLevel:" + PanLevel );
			Builder.AppendLine( "ShowIconsAt:" + ShowIconsAt );
			Builder.AppendLine( "NebulaDetail:" + NebulaDetail );
			Builder.AppendLine( "MinimapSize:" + MinimapSize );
			Builder.AppendLine( "ShowVersionWarning:" + ShowVersionWarning );
			Builder.AppendLine( "LastManualServerIP:" + LastManualServerIP );
			Builder.AppendLine( "Language:" + Language );
			Builder.AppendLine( "LastFoundAIWarVersion:" + LastFoundAIWarVersion );
			Builder.AppendLine( "LastFoundBetaVersion:" + LastFoundBetaVersion );
			Builder.AppendLine( "LastFoundZenithVersion:" + LastFoundZenithVersion );

			Builder.AppendLine( "LastFowType:" + ( (int) LastFowType ) );
			Builder.AppendLine( "LastShipDifficulty:" + ( (int) LastShipDifficulty ) );
			Builder.AppendLine( "LastCombatStyle:" + ( (int) LastCombatStyle ) );
			Builder.AppendLine( "LastMapStyle:" + ( (int) LastMapStyle ) );
			Builder.AppendLine( "LastGalaxyDisplay:" + ( (int) LastGalaxyDisplay ) );
			Builder.AppendLine( "LastGalaxyFilter:" + ( (int) LastGalaxyFilter ) );

			Builder.AppendLine( "LastAI1Type:" + ( (int) LastAI1Type ) );
			Builder.AppendLine( "LastAI2Type:" + ( (int) LastAI2Type ) );
			Builder.AppendLine( "NebulaType:" + ( (int) NebulaType ) );
			Builder.AppendLine( "StarfieldType:" + ( (int) StarfieldType ) );
			Builder.AppendLine( "NetworkSyncSize:" + ( (int) NetworkSyncSize ) );
			Builder.AppendLine( "LastAI1Color:" + LastAI1Color );
			Builder.AppendLine( "LastAI2Color:" + LastAI2Color );

			// Lists only the keys whose value is true. {2:true, 3:false, 5:true} gives
			// "ExpansionsDisabled:2,5", and an empty dictionary gives just the prefix.
			Builder.Append( "ExpansionsDisabled:" );
			// The bFirst flag puts a comma before every item except the first. The same pattern is
			// reused for each list below.
			bool bFirst = true;
			foreach ( KeyValuePair<int, bool> Disabled in ExpansionsDisabled )
			{
				if ( Disabled.Value )
				{
					if ( bFirst )
						bFirst = false;
					else
						Builder.Append( "," );
					Builder.Append( Disabled.Key.ToString() );
				}
			}
			Builder.AppendLine();

			Builder.Append( "LastAIMods:" );
			bFirst = true;
			foreach ( KeyValuePair<AIModifier, bool> Mod in LastAIMods )
			{
				if ( Mod.Value )
				{
					if ( bFirst )
						bFirst = false;
					else
						Builder.Append( "," );
					// Enum keys are written as ints, so reordering the enum's values would change
					// what these numbers mean.
					Builder.Append( ( (int) Mod.Key ).ToString() );
				}
			}
			Builder.AppendLine();

			Builder.Append( "LastFirstAIPlayerPlots:" );
			bFirst = true;
			foreach ( KeyValuePair<AIPlot, bool> Plot in LastFirstAIPlayerPlots )
			{
				if ( Plot.Value )
				{
					if ( bFirst )
						bFirst = false;
					else
						Builder.Append( "," );
					Builder.Append( ( (int) Plot.Key ).ToString() );
				}
			}
			Builder.AppendLine();

			Builder.Append( "LastSecondAIPlayerPlots:" );
			bFirst = true;
			foreach ( KeyValuePair<AIPlot, bool> Plot in LastSecondAIPlayerPlots )
			{
				if ( Plot.Value )
				{
					if ( bFirst )
						bFirst = false;
					else
						Builder.Append( "," );
					Builder.Append( ( (int) Plot.Key ).ToString() );
				}
			}
			Builder.AppendLine();

			Builder.Append( "LastAIMinorFactions:" );
			bFirst = true;
			foreach ( KeyValuePair<AIMinorFaction, bool> MinorFaction in LastAIMinorFactions )
			{
				if ( MinorFaction.Value )
				{
					if ( bFirst )
						bFirst = false;
					else
						Builder.Append( "," );
					Builder.Append( ( (int) MinorFaction.Key ).ToString() );
				}
			}
			Builder.AppendLine();

			// Each profile writes its own state, separated by '|'. The line is closed by the
			// AppendLine after the loop.
			Builder.Append( "PlayerProfiles:" );
			bFirst = true;
			foreach ( PlayerProfile Profile in PlayerProfiles )
			{
				if ( bFirst )
					bFirst = false;
				else
					Builder.Append( '|' );
				Profile.WriteStateToStringBuilder( Builder );
			}

			Builder.AppendLine();
			// The license key is written in its compressed form, as in the binary format.
			Builder.AppendLine( "LicenseKey:" + Compressor.CompressStringGZip( LicenseKey ) );
			Builder.Append( "ExpansionLicenseKeys:" );
			bFirst = true;
			foreach ( KeyValuePair<int, string> ExpansionLicense in ExpansionLicenseKeys )
			{
				if ( bFirst )
					bFirst = false;
				else
					Builder.Append( "|" );
				// Each pair is written as the key, a comma and the compressed value, and pairs are
				// joined by '|'. This is the last line and is not followed by AppendLine.
				Builder.Append( ExpansionLicense.Key.ToString() + "," + Compressor.CompressStringGZip( ExpansionLicense.Value ) );
			}
		}
		#endregion
	}
}
