using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Where the program reads its data and writes its settings, saves and logs, plus small helpers
/// shared by the whole program: shuffling, the bool and time formats of the text files, the value
/// lists the settings and lobby controls offer, and the placement collision tests.
/// </summary>
public static class Configuration
{
    /// <summary>
    /// The data folder (language files, sounds, music, saves), always ending in '/'. Game sets it
    /// from Application.dataPath when it loads its first data.
    /// </summary>
    public static string CurrentDirectory = string.Empty;
    /// <summary>
    /// CurrentDirectory without its RuntimeData part: the folder the updater files sit in.
    /// </summary>
    public static string CurrentBaseDirectory = string.Empty;

    private static string localApplicationDataFolder = string.Empty;

    /// <summary>
    /// Random numbers that never take part in the shared simulation, so they may differ from
    /// machine to machine: seeded from the clock once a run.
    /// </summary>
    public static MersenneTwister PermanentRandom = new MersenneTwister( (int)( DateTime.Now.Ticks & int.MaxValue ) );
    /// <summary>
    /// The base seed of this run, drawn once; the host sends it to the other machines.
    /// </summary>
    public static int RandomSeedBase = PermanentRandom.Next( 1, int.MaxValue );

    /// <summary>
    /// Size in pixels of one tile of the tiled menu images.
    /// </summary>
    public const int BaseImagePartSize = 256;

    /// <summary>
    /// Colours as ARGB ints, as the older display layer's menus draw with them: the named
    /// System.Drawing colours, and the floating displays' box and divider with ColorMath's alpha.
    /// </summary>
    public static readonly int ColorWhite = System.Drawing.Color.White.ToArgb();
    public static readonly int ColorGreen = System.Drawing.Color.Green.ToArgb();
    public static readonly int ColorRed = System.Drawing.Color.Red.ToArgb();
    public static readonly int ColorFloatingDisplayBox = System.Drawing.Color.FromArgb( 80, System.Drawing.Color.Gray ).ToArgb();
    public static readonly int ColorFloatingDisplayHeaderDivider = System.Drawing.Color.FromArgb( 80, System.Drawing.Color.White ).ToArgb();

    private static System.Drawing.Graphics generalGraphics;
    /// <summary>
    /// A Graphics on a one-pixel bitmap, made once, for measuring text outside a paint event.
    /// </summary>
    public static System.Drawing.Graphics GetGeneralGraphics()
    {
        if ( generalGraphics == null )
            generalGraphics = System.Drawing.Graphics.FromImage( new System.Drawing.Bitmap( 1, 1 ) );
        return generalGraphics;
    }

    public static readonly int[] ValidVolumes = Range( 0, 100, 1 );
    public static readonly int[] ValidZoomIncrements = Range( 5, 40, 1 );
    public static readonly int[] ValidZoomSpeeds = Range( 1, 20, 1 );
    public static readonly int[] ValidPanSpeeds = Range( 1, 10, 1 );
    public static readonly int[] ValidFarZoomThresholds = Range( 1, 40, 1 );
    public static readonly int[] ValidIconGroupingDistances = Range( 0, 30, 2 );
    /// <summary>
    /// -30 to +30 percent; 0 sits in the middle, at index 30.
    /// </summary>
    public static readonly int[] ValidPlayerHandicaps = Range( -30, 30, 1 );
    public static readonly int[] ValidPlanetCounts = Range( 10, 120, 10 );
    public static readonly int[] ValidAutoAIProgressAmounts = Range( 0, 10, 1 );
    public static readonly int[] ValidAutoAIProgressIntervals = new int[] { 5, 10, 15, 20, 30, 45, 60 };

    private static int[] Range( int From, int To, int Step )
    {
        List<int> values = new List<int>();
        for ( int value = From; value <= To; value += Step )
            values.Add( value );
        return values.ToArray();
    }

    /// <summary>
    /// The per-user folder for settings, logs, screenshots and unit data, inside the user's home
    /// (the local application data folder), named after this program, ending in '/'. It is
    /// created, with its Data folder for the unit data files, the first time it is asked for.
    /// </summary>
    public static string GetLocalApplicationDataFolder()
    {
        if ( localApplicationDataFolder == string.Empty )
        {
            string folder = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ),
                typeof( Configuration ).Assembly.GetName().Name );
            Directory.CreateDirectory( Path.Combine( folder, "Data" ) );
            localApplicationDataFolder = folder.Replace( "\\", "/" ) + "/";
        }
        return localApplicationDataFolder;
    }

    /// <summary>
    /// Shuffles the list in place with the given generator, so the same seed gives the same order
    /// on every machine.
    /// </summary>
    public static void Randomize<T>( IList<T> List, MersenneTwister Random )
    {
        for ( int i = List.Count - 1; i > 0; i-- )
        {
            int j = Random.Next( 0, i + 1 );
            T swap = List[i];
            List[i] = List[j];
            List[j] = swap;
        }
    }

    /// <summary>
    /// "1" or "0": free of every separator the settings and save strings use.
    /// </summary>
    public static string WriteBool( bool Value )
    {
        return Value ? "1" : "0";
    }
    public static bool ReadBool( string Value )
    {
        return Value.Trim() == "1";
    }

    /// <summary>
    /// The items' texts joined by Delimiter: { 3, 5 } and "," give "3,5".
    /// </summary>
    public static string ConvertCollectionToDelimitedString<T>( IEnumerable<T> Collection, string Delimiter )
    {
        return string.Join( Delimiter, Collection );
    }

    /// <summary>
    /// Takes out the characters that the profile, game result and settings strings split on, so a
    /// player's text can't break them apart.
    /// </summary>
    public static string GetSanitizedStringForStringBasedSerialization( string Text )
    {
        if ( Text == null )
            return string.Empty;
        StringBuilder builder = new StringBuilder( Text.Length );
        foreach ( char c in Text )
        {
            switch ( c )
            {
                case '°':
                case '±':
                case '²':
                case '³':
                case '|':
                case ':':
                case '\r':
                case '\n':
                    break;
                default:
                    builder.Append( c );
                    break;
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Seconds as minutes and seconds: 125 gives "2:05".
    /// </summary>
    public static string ToMinutesString( int Seconds )
    {
        return ( Seconds / 60 ).ToString() + ":" + ( Seconds % 60 ).ToString( "00" );
    }

    /// <summary>
    /// Seconds as hours, minutes and seconds: 3725 gives "1:02:05".
    /// </summary>
    public static string ToTimespanString( int Seconds )
    {
        return ( Seconds / 3600 ).ToString() + ":" + ( ( Seconds / 60 ) % 60 ).ToString( "00" ) + ":" + ( Seconds % 60 ).ToString( "00" );
    }

    /// <summary>
    /// A stamp that can be part of a file name: 2024-01-31_13-05-09.
    /// </summary>
    public static string GetFormattedDateTimeStamp( DateTime Time )
    {
        return Time.ToString( "yyyy-MM-dd_HH-mm-ss" );
    }

    /// <summary>
    /// Returns the first unit of the list that a unit of the given radius placed at Center would
    /// overlap, or null. Units being removed are skipped unless IncludeObjectsToBeRemoved is set.
    /// A unit only blocks when its collision priority is at least the placed one's (lower ones
    /// move out of the way) or it is of the same type; with SameTeamOnly, units of other teams
    /// never block.
    /// </summary>
    public static ForegroundObject ObjectCollidesWithList( ZenmevelPoint Center, int Radius, List<ForegroundObject> Objects, bool SameTeamOnly,
        int PlayerNumber, ForegroundObjectType Type, int CollisionPriority, bool IncludeObjectsToBeRemoved )
    {
        for ( int i = 0; i < Objects.Count; i++ )
        {
            ForegroundObject obj = Objects[i];
            if ( obj.ToBeRemoved && !IncludeObjectsToBeRemoved )
                continue;
            if ( SameTeamOnly && !Player.AreSameTeam( obj.PlayerNumber, PlayerNumber ) )
                continue;
            if ( obj.Type != Type && obj.UnitData.CollisionPriority < CollisionPriority )
                continue;
            int reach = Radius + obj.UnitData.LoneUnitRadius;
            if ( Mat.ApproxDistanceBetweenPointsFast( Center, obj.LocationCenter, reach ) < reach )
                return obj;
        }
        return null;
    }

    /// <summary>
    /// Returns the first unit of the list whose center is closer than Radius plus Distance to
    /// Center, or null.
    /// </summary>
    public static ForegroundObject ObjectCollidesWithList( ZenmevelPoint Center, int Radius, List<ForegroundObject> Objects, int Distance, bool IncludeObjectsToBeRemoved )
    {
        int reach = Radius + Distance;
        for ( int i = 0; i < Objects.Count; i++ )
        {
            ForegroundObject obj = Objects[i];
            if ( obj.ToBeRemoved && !IncludeObjectsToBeRemoved )
                continue;
            if ( Mat.ApproxDistanceBetweenPointsFast( Center, obj.LocationCenter, reach ) < reach )
                return obj;
        }
        return null;
    }

    /// <summary>
    /// Returns the first object of the list (capsules, deposits, wormholes) whose center is closer
    /// than Radius plus Distance to Center, or null.
    /// </summary>
    public static OtherObject ObjectCollidesWithList( ZenmevelPoint Center, int Radius, List<OtherObject> Objects, int Distance, bool IncludeObjectsToBeRemoved )
    {
        int reach = Radius + Distance;
        for ( int i = 0; i < Objects.Count; i++ )
        {
            OtherObject obj = Objects[i];
            if ( obj.ToBeRemoved && !IncludeObjectsToBeRemoved )
                continue;
            if ( Mat.ApproxDistanceBetweenPointsFast( Center, obj.LocationCenter, reach ) < reach )
                return obj;
        }
        return null;
    }

    /// <summary>
    /// True when a unit of the list stands exactly at Location, as a harvester does on its
    /// capsule or deposit.
    /// </summary>
    public static bool ObjectInListHasCenterAtLocation( ZenmevelPoint Location, List<ForegroundObject> Objects )
    {
        for ( int i = 0; i < Objects.Count; i++ )
        {
            ZenmevelPoint center = Objects[i].LocationCenter;
            if ( center.X == Location.X && center.Y == Location.Y )
                return true;
        }
        return false;
    }
}
