using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The game's unit database, built from the unit and tech types in four steps (Update): the buy
/// categories, the unit types with their prototypes, the techs, and the bonus ship types. The
/// loading screen runs the steps one per frame; a game start runs them again for its options.
/// </summary>
public static class DatabaseContent
{
    public const int NUMBER_OF_STEPS_IN_UPDATE = 4;

    /// <summary>
    /// The longest speed the deceleration tables cover; a unit type may move at most half of it.
    /// </summary>
    private const int DECELERATION_TABLE_LENGTH = 2001;

    /// <summary>
    /// The ships offered as bonus ship types: the "start-day only" unlocks of Tech (base game,
    /// then the first and second expansion).
    /// </summary>
    public static readonly ShipType[] AllBonusShipTypes = new ShipType[] {
        ShipType.Bulletproof, ShipType.Armored, ShipType.Anti_Armor, ShipType.MLRS, ShipType.Raider, ShipType.Parasite,
        ShipType.Raptor, ShipType.Sniper, ShipType.Tank, ShipType.Electric_Shuttle, ShipType.Cutlass, ShipType.Infiltrator,
        ShipType.Spider, ShipType.Lazer_Gatling, ShipType.Autocannon, ShipType.Deflector, ShipType.Plane, ShipType.Shield,
        ShipType.Teleport_Raider, ShipType.Teleport_Station, ShipType.MicroFighter, ShipType.EtherJet, ShipType.Vampire,
        ShipType.Eye_Bot, ShipType.Munitions,
        ShipType.ZenithBombardment, ShipType.ZenithAutoBomb, ShipType.GrenadeLauncher, ShipType.ZenithElectricBomber,
        ShipType.SentinelFrigate, ShipType.ZenithMirror, ShipType.ZenithParalyzer, ShipType.ShieldBooster,
        ShipType.ZenithBeamFrigate, ShipType.ZenithChameleon, ShipType.ZenithPolarizer, ShipType.ZenithViralShredder,
        ShipType.ImpulseReactionEmitter, ShipType.AcidSprayer,
        ShipType.YounglingCommando, ShipType.YounglingTiger, ShipType.YounglingVulture, ShipType.YounglingWeasel,
        ShipType.YounglingNanoswarm };
    public static readonly Dictionary<ShipType, bool> BonusShipTypeDictionary = new Dictionary<ShipType, bool>();
    /// <summary>
    /// The bonus ship types of the expansions the current game uses (RecalculateCurrentBonusShipTypes).
    /// </summary>
    public static readonly List<ShipType> CurrentBonusShipTypes = new List<ShipType>();
    /// <summary>
    /// The fleet ships: scouts, the fighter, bomber and cruiser triangle, and the bonus ships.
    /// ForegroundUnitType reads it while it is built.
    /// </summary>
    public static readonly Dictionary<ShipType, bool> MobileMilitaryShipTypes = new Dictionary<ShipType, bool>();
    /// <summary>
    /// The bonus ships of the "simple ships" choice (those of the base game); the "normal" choice
    /// adds ComplexShipTypeList (those of the expansions).
    /// </summary>
    public static readonly List<ShipType> SimpleShipTypeList = new List<ShipType>();
    public static readonly List<ShipType> ComplexShipTypeList = new List<ShipType>();
    /// <summary>
    /// The core ships that have a fabricator (Core...Fabricator) building them.
    /// </summary>
    public static readonly ForegroundObjectType[] CoreBonusTypes;

    public static readonly Dictionary<ForegroundObjectType, ForegroundUnitType> UnitTypes = new Dictionary<ForegroundObjectType, ForegroundUnitType>();
    public static readonly Dictionary<ForegroundObjectType, ForegroundObject> FgPrototypes = new Dictionary<ForegroundObjectType, ForegroundObject>();
    public static readonly Dictionary<ShipType, ForegroundObject> FgBonusPrototypes = new Dictionary<ShipType, ForegroundObject>();
    public static readonly Dictionary<ForegroundObjectType, OtherObject> OtherPrototypes = new Dictionary<ForegroundObjectType, OtherObject>();

    /// <summary>
    /// Removed planet objects waiting to be used again, and how many objects GetNewReusableObject
    /// made new and how many it took from here since the last game reset.
    /// </summary>
    public static readonly List<OtherObject> ReusableObjects = new List<OtherObject>();
    public static int NewReusableObjects;
    public static int ReusedObjects;

    /// <summary>
    /// Indexed by (int)ForegroundObjectType: true for the types that are units (that have unit data).
    /// </summary>
    public static bool[] FgObjectIsPlayerUnit = new bool[0];

    public static readonly Dictionary<TechType, Tech> TechPrototypes = new Dictionary<TechType, Tech>();
    /// <summary>
    /// The unit type and ship type that an "Unlock..." tech unlocks: UnlockFighterII gives FighterII.
    /// </summary>
    public static readonly Dictionary<TechType, ForegroundUnitType> TechUnitTypes = new Dictionary<TechType, ForegroundUnitType>();
    public static readonly Dictionary<TechType, ShipType> TechShipTypes = new Dictionary<TechType, ShipType>();

    public static readonly Dictionary<BuyCategory, Buy> BuyCategories = new Dictionary<BuyCategory, Buy>();

    /// <summary>
    /// By speed: the square of the distance a unit covers while it slows from that speed to 3, for
    /// units that slow by 1, 2 or 3 a cycle.
    /// </summary>
    public static readonly int[] DecelerationRangeTable1 = CreateDecelerationRangeTable( 1 );
    public static readonly int[] DecelerationRangeTable2 = CreateDecelerationRangeTable( 2 );
    public static readonly int[] DecelerationRangeTable3 = CreateDecelerationRangeTable( 3 );

    static DatabaseContent()
    {
        foreach ( ShipType type in AllBonusShipTypes )
        {
            BonusShipTypeDictionary[type] = true;
            MobileMilitaryShipTypes[type] = true;
        }
        MobileMilitaryShipTypes[ShipType.Scout] = true;
        MobileMilitaryShipTypes[ShipType.Fighter] = true;
        MobileMilitaryShipTypes[ShipType.Bomber] = true;
        MobileMilitaryShipTypes[ShipType.Cruiser] = true;

        List<ForegroundObjectType> coreTypes = new List<ForegroundObjectType>();
        foreach ( string name in Enum.GetNames( typeof( ForegroundObjectType ) ) )
        {
            if ( name.StartsWith( "Core" ) && !name.EndsWith( "Fabricator" ) && Enum.IsDefined( typeof( ForegroundObjectType ), name + "Fabricator" ) )
                coreTypes.Add( (ForegroundObjectType)Enum.Parse( typeof( ForegroundObjectType ), name ) );
        }
        CoreBonusTypes = coreTypes.ToArray();
    }

    private static int[] CreateDecelerationRangeTable( int SlowdownPerCycle )
    {
        int[] table = new int[DECELERATION_TABLE_LENGTH];
        for ( int speed = 0; speed < table.Length; speed++ )
        {
            long distance = 0;
            for ( int s = speed - SlowdownPerCycle; s > 3; s -= SlowdownPerCycle )
                distance += s;
            long squared = distance * distance;
            table[speed] = squared > int.MaxValue ? int.MaxValue : (int)squared;
        }
        return table;
    }

    /// <summary>
    /// Runs every step of the build at once.
    /// </summary>
    public static void Update()
    {
        for ( int step = 1; step <= NUMBER_OF_STEPS_IN_UPDATE; step++ )
            Update( step );
    }

    /// <summary>
    /// Runs one step of the build, 1 to NUMBER_OF_STEPS_IN_UPDATE.
    /// </summary>
    public static void Update( int Step )
    {
        switch ( Step )
        {
            case 1:
                UpdateBuyCategories();
                break;
            case 2:
                UpdateUnitTypes();
                break;
            case 3:
                UpdateTechs();
                break;
            case 4:
                UpdateBonusShipTypes();
                break;
        }
    }

    /// <summary>
    /// One unit type and one prototype for every object type that has unit data, and one
    /// prototype for every shot. Types whose data can't be built are left out.
    /// </summary>
    private static void UpdateUnitTypes()
    {
        UnitTypes.Clear();
        FgPrototypes.Clear();
        OtherPrototypes.Clear();
        Array types = Enum.GetValues( typeof( ForegroundObjectType ) );
        int maxType = 0;
        foreach ( ForegroundObjectType type in types )
            maxType = Math.Max( maxType, (int)type );
        FgObjectIsPlayerUnit = new bool[maxType + 1];

        int failedCount = 0;
        string firstFailure = string.Empty;
        foreach ( ForegroundObjectType type in types )
        {
            if ( type == ForegroundObjectType.None )
                continue;
            if ( type.ToString().StartsWith( "Shot" ) )
            {
                OtherPrototypes[type] = new OtherObject( 0, 0, null, type );
                continue;
            }
            ForegroundUnitType unitType;
            try
            {
                unitType = new ForegroundUnitType( type, -1, false );
            }
            catch ( Exception e )
            {
                if ( failedCount == 0 )
                    firstFailure = e.ToString();
                failedCount++;
                continue;
            }
            if ( !unitType.IsInitialized )
                continue;
            UnitTypes[type] = unitType;
            FgObjectIsPlayerUnit[(int)type] = true;
            ForegroundObject prototype = new ForegroundObject( -1, 0, 0, -1, type, ActionStatus.Normal, false, unitType );
            prototype.InitializeType();
            if ( !Game.IsUILess )
                prototype.LoneUnitRadiusCircle = Circle.Sizes[unitType.LoneUnitRadius];
            prototype.GroupIdentifierField = GroupIdentifier.GetGroupIdentifier( prototype );
            FgPrototypes[type] = prototype;
        }
        if ( failedCount > 0 )
            MainCameraLogic.Instance.LogWritten( "Unit data missing for " + failedCount + " object types; the first: " + firstFailure, string.Empty, UnityEngine.LogType.Error, null );
    }

    private static void UpdateTechs()
    {
        TechPrototypes.Clear();
        TechUnitTypes.Clear();
        TechShipTypes.Clear();
        foreach ( TechType type in Enum.GetValues( typeof( TechType ) ) )
        {
            Tech tech = new Tech( type );
            TechPrototypes[type] = tech;
            string name = type.ToString();
            if ( name.IndexOf( "Unlock" ) != 0 || !Enum.IsDefined( typeof( ForegroundObjectType ), name.Substring( 6 ) ) )
                continue;
            ForegroundObjectType unlockedType = (ForegroundObjectType)Enum.Parse( typeof( ForegroundObjectType ), name.Substring( 6 ) );
            ForegroundUnitType unitType;
            if ( !UnitTypes.TryGetValue( unlockedType, out unitType ) )
                continue;
            TechUnitTypes[type] = unitType;
            TechShipTypes[type] = unitType.ShipType;
        }
    }

    /// <summary>
    /// One entry per category, named after it, with the unit types that the type data puts in it,
    /// in the order of the data. All categories stay in the one default Group: the categories a
    /// builder offers are the tabs of its buy menu, which remembers the last one chosen. The ship
    /// types are set up first: the unit types read both.
    /// </summary>
    private static void UpdateBuyCategories()
    {
        ShipTypeData.Initialize();
        BuyCategories.Clear();
        foreach ( BuyCategory category in Enum.GetValues( typeof( BuyCategory ) ) )
        {
            Buy buy = new Buy();
            buy.Type = category;
            buy.Name = category.ToString();
            buy.ButtonText = category.ToString();
            BuyCategories[category] = buy;
        }
        foreach ( KeyValuePair<ForegroundObjectType, Dictionary<string, string>> pair in ForegroundUnitType.TypeData )
        {
            string categories;
            if ( !pair.Value.TryGetValue( ForegroundUnitType.IN_BUY_CATEGORIES_COLUMN, out categories ) )
                continue;
            foreach ( string category in categories.Split( ',' ) )
                BuyCategories[(BuyCategory)Enum.Parse( typeof( BuyCategory ), category )].SubTypes.Add( pair.Key );
        }
    }

    /// <summary>
    /// The bonus ships split by ship choice, and one prototype per bonus ship type: its lowest mark.
    /// </summary>
    private static void UpdateBonusShipTypes()
    {
        SimpleShipTypeList.Clear();
        ComplexShipTypeList.Clear();
        foreach ( ShipType type in AllBonusShipTypes )
        {
            if ( ShipTypeData.Dictionary[type].AssociatedExpansion == 0 )
                SimpleShipTypeList.Add( type );
            else
                ComplexShipTypeList.Add( type );
        }
        FgBonusPrototypes.Clear();
        foreach ( KeyValuePair<ForegroundObjectType, ForegroundObject> pair in FgPrototypes )
        {
            ForegroundUnitType unitType = pair.Value.UnitData;
            if ( !BonusShipTypeDictionary.ContainsKey( unitType.ShipType ) )
                continue;
            ForegroundObject existing;
            if ( FgBonusPrototypes.TryGetValue( unitType.ShipType, out existing ) && existing.UnitData.ShipLevel <= unitType.ShipLevel )
                continue;
            FgBonusPrototypes[unitType.ShipType] = pair.Value;
        }
        RecalculateCurrentBonusShipTypes();
    }

    /// <summary>
    /// The bonus ship types whose expansion the current game uses.
    /// </summary>
    public static void RecalculateCurrentBonusShipTypes()
    {
        CurrentBonusShipTypes.Clear();
        foreach ( ShipType type in AllBonusShipTypes )
        {
            if ( !IsShipTypeDisabled( type, true, false ) )
                CurrentBonusShipTypes.Add( type );
        }
    }

    /// <summary>
    /// True when the current game leaves this ship type out: its expansion is not enabled (unless
    /// IgnoreExpansions), or the chosen set of available ships does not hold it (unless
    /// IgnoreAvailableShips; only bonus ships are ever left out that way).
    /// </summary>
    public static bool IsShipTypeDisabled( ShipType Type, bool IgnoreAvailableShips, bool IgnoreExpansions )
    {
        CurrentOptions options = Game.Instance.Options;
        if ( !IgnoreExpansions )
        {
            int expansion = ShipTypeData.Dictionary[Type].AssociatedExpansion;
            if ( expansion > 0 && !options.EnabledExpansions.ContainsKey( expansion ) )
                return true;
        }
        if ( !IgnoreAvailableShips && BonusShipTypeDictionary.ContainsKey( Type ) )
        {
            switch ( options.AvailableShips )
            {
                case ShipDifficulty.Simple:
                    return !SimpleShipTypeList.Contains( Type );
                case ShipDifficulty.Normal:
                    return !SimpleShipTypeList.Contains( Type ) && !ComplexShipTypeList.Contains( Type );
            }
        }
        return false;
    }

    /// <summary>
    /// A new object for a planet (a resource, a shot, an explosion), placed and listed on it. A
    /// removed object from ReusableObjects is used again when there is one.
    /// </summary>
    public static OtherObject GetNewReusableObject( int X, int Y, Planet Planet, ForegroundObjectType Type )
    {
        int count = ReusableObjects.Count;
        if ( count > 0 )
        {
            OtherObject obj = ReusableObjects[count - 1];
            ReusableObjects.RemoveAt( count - 1 );
            obj.Reinitialize( X, Y, Planet, Type );
            ReusedObjects++;
            return obj;
        }
        NewReusableObjects++;
        return new OtherObject( X, Y, Planet, Type );
    }

    /// <summary>
    /// Takes back an object that has been removed from its planet, for GetNewReusableObject to hand
    /// out again.
    /// </summary>
    public static void ReplaceReusableObject( OtherObject Obj )
    {
        ReusableObjects.Add( Obj );
    }

    /// <summary>
    /// Writes the main numbers of every unit type to a spreadsheet in the user's data folder.
    /// </summary>
    public static void ExportExcelSecondaries( bool ShowWhenDone )
    {
        ExcelDataTable table = new ExcelDataTable();
        table.TableName = "Secondaries";
        ExcelDataRow header = table.AddRow();
        foreach ( string column in new string[] { "Type", "ShipType", "ShipLevel", "MaxHealth", "ArmorRating", "AttackPower", "MoveSpeed" } )
            header.AddCell( column, string.Empty );
        foreach ( ForegroundUnitType unitType in UnitTypes.Values )
        {
            ExcelDataRow row = table.AddRow();
            row.AddCell( unitType.Type.ToString(), string.Empty );
            row.AddCell( unitType.ShipType.ToString(), string.Empty );
            row.AddCell( unitType.ShipLevel.ToString(), string.Empty );
            row.AddCell( unitType.MaxHealth.ToString(), string.Empty );
            row.AddCell( unitType.ArmorRating.ToString(), string.Empty );
            row.AddCell( unitType.AttackPower.ToString(), string.Empty );
            row.AddCell( unitType.MoveSpeed.ToString(), string.Empty );
        }
        string folder = Configuration.GetLocalApplicationDataFolder() + "Data/";
        Directory.CreateDirectory( folder );
        ExcelExport.ExportExcel( folder + "Secondaries.xls", table );
        if ( ShowWhenDone )
            Game.Instance.ShowModelessPopup( string.Empty, folder + "Secondaries.xls" );
    }
}
