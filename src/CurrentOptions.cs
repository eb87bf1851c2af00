/*
 * Holds the option set for one game, turns it into a comma-separated state string and back,
 * derives difficulty values from the current players and planets, and builds localized lists of
 * disabled ship types and expansions. CreateStateString and ReadStateString share one layout of 29
 * fields, indexes 0 to 28, and the static helpers at the end pack each list option into a single
 * field. ReadStateString assigns the simple fields first, then rebuilds the dictionaries, then
 * applies the carriers flag and may refresh the lobby. CalculateNonSerializedMembers fills the
 * difficulty fields from Game.Instance, since the state string does not carry them.
 */
using System;
using System.Collections.Generic;

public partial class CurrentOptions
{
    /// <summary>
    /// Written at index 17. When a state string has no index 17, this keeps its current value
    /// instead of being reset.
    /// </summary>
    public bool ParasitesSkipShipCap;

    public bool UseShipCap = true;
    public int AutoAIProgressAmount = 1;
    public int AutoAIProgressMinutes = 30;
    public int OriginalStartingHumanPlayers = 1;
    /// <summary>
    /// Unknown is also what ReadStateString assigns when index 19 is absent.
    /// </summary>
    public MapStyle MapStyle = MapStyle.Unknown;
    /// <summary>
    /// Only the keys of these dictionaries are written. On reading, each listed key is stored with
    /// the value true.
    /// </summary>
    public Dictionary<AIModifier, bool> AIMods = new Dictionary<AIModifier, bool>();
    /// <summary>
    /// GetPlayerHasPlot uses this for player number 8, and it is carried at index 24.
    /// SecondAIPlayerPlots serves player 9 at index 25.
    /// </summary>
    public Dictionary<AIPlot, bool> FirstAIPlayerPlots = new Dictionary<AIPlot, bool>();
    public Dictionary<AIPlot, bool> SecondAIPlayerPlots = new Dictionary<AIPlot, bool>();
    public Dictionary<AIMinorFaction, bool> AIMinorFactions = new Dictionary<AIMinorFaction, bool>();
    /// <summary>
    /// Keyed by expansion number. GetExpansionsString lists every key whatever its bool value.
    /// </summary>
    public Dictionary<int, bool> EnabledExpansions = new Dictionary<int, bool>();
    public FogOfWarType FowType = FogOfWarType.Full;
    /// <summary>
    /// Index 26. Unlike MapStyle or GameOverSecond, it keeps its current value when the field is
    /// absent.
    /// </summary>
    public bool ShowsNonScoutedWormholeLinks = true;
    public ShipDifficulty AvailableShips;
    public CombatStyle CurrentCombatStyle;
    public bool HasCloaking = true;
    public bool HasTeleporting = true;
    public bool HasHeavyDefense = true;
    public bool HasMines = true;
    public bool HasParasites = true;
    public bool HasStarships = true;
    public bool HasTurrets = true;
    public bool HasTractorBeams = true;
    public bool EnableCheats;
    /// <summary>
    /// -1 is also the value assigned when index 20 is absent.
    /// </summary>
    public int GameOverSecond = -1;
    public bool HasUsedCheats;
    /// <summary>
    /// This field and the next three are outputs of CalculateNonSerializedMembers and are not part
    /// of the state string.
    /// </summary>
    public int TotalHumanPlayerPlusExtraHomeworldsCount = 1;
    public FInt TotalSpecialDifficultyModifier = Mat.One;
    public FInt SquareRootOfTotalSpecialDifficultyModifier = Mat.One;
    public int TotalNonObstaclePlanets;
    /// <summary>
    /// SetStartingData fills these from DefaultData when they are null. The state string stores
    /// only the mode or type as an integer, which is looked up again on reading.
    /// </summary>
    public PerformanceModeData Performance;
    public UnitCapScaleData UnitCapScale;

    public CurrentOptions()
    {
        // Replaces the initializer value of 1 for OriginalStartingHumanPlayers with a live count.
        // That count is 0 when no game or player list exists yet.
        this.SetStartingData();
    }

    /// <summary>
    /// Recomputes the derived difficulty values from the live players and planets, so
    /// Game.Instance.players and planets must be populated.
    /// </summary>
    public void CalculateNonSerializedMembers()
    {
        int HumanPlayerCount = 0;
        // Starts at 1, so with no AI players, or only AIs below difficulty 1, the linear branch
        // below gives 1 × 0.150 = 0.15.
        FInt MaxAIDifficulty = Mat.One;
        foreach ( Player CurrentPlayer in Game.Instance.players )
        {
            // A player with a Score above 1 counts as human even when its Type is not Player.
            if ( CurrentPlayer.Type == PlayerType.Player || CurrentPlayer.Score > 1 )
                HumanPlayerCount++;
            // Only AI-type players raise the maximum. The highest single difficulty decides the
            // modifier, not an average.
            if ( CurrentPlayer.Type == PlayerType.AI && CurrentPlayer.AIDifficulty > MaxAIDifficulty )
                MaxAIDifficulty = CurrentPlayer.AIDifficulty;
        }

        // Reset here because the loop only increments, so a repeated call would otherwise add to
        // the previous total.
        TotalNonObstaclePlanets = 0;
        int CurrentlyOwnedNonObstaclePlanets = 0;
        foreach ( Planet CurrentPlanet in Game.Instance.planets )
        {
            // Obstacles are excluded from both the total and the owned count.
            if ( CurrentPlanet.IsObstacle )
                continue;
            TotalNonObstaclePlanets++;
            // Original home planets count as owned even after losing their controller.
            if ( CurrentPlanet.WasOriginallyHomePlanet || ( CurrentPlanet.ControllingPlayer >= 0 && CurrentPlanet.ControllingPlayer < 8 ) )
                CurrentlyOwnedNonObstaclePlanets++;
        }

        // Owned planets minus two is taken as a floor for the player count. For example, 6 owned
        // planets give 4, which overrides a lower direct count.
        int FormulaDerivedHumanPlayerCount = CurrentlyOwnedNonObstaclePlanets - 2;

        // A tie keeps the direct count. For example, 2 humans and 3 owned planets give a formula
        // value of 1, so the result is 2. With no owned planets the formula gives -2 and the
        // direct count wins.
        if ( HumanPlayerCount >= FormulaDerivedHumanPlayerCount )
            this.TotalHumanPlayerPlusExtraHomeworldsCount = HumanPlayerCount;
        else
            this.TotalHumanPlayerPlusExtraHomeworldsCount = FormulaDerivedHumanPlayerCount;

        FInt DifficultyModifierToUse;
        // Below 7 the modifier scales linearly, so difficulty 6 gives 6 × 0.150 = 0.9. From 7
        // upward it steps to 1, 1.5, 2 and 3.
        if ( MaxAIDifficulty < ( FInt )7 )
            DifficultyModifierToUse = MaxAIDifficulty * FInt.FromParts( 0, 150 );
        else if ( MaxAIDifficulty < ( FInt )8 )
            DifficultyModifierToUse = Mat.One;
        else if ( MaxAIDifficulty < ( FInt )9 )
            DifficultyModifierToUse = FInt.FromParts( 1, 500 );
        else if ( MaxAIDifficulty < ( FInt )10 )
            DifficultyModifierToUse = ( FInt )2;
        else
            DifficultyModifierToUse = ( FInt )3;

        // For example, 4 players at difficulty 9 give 4 × 2 = 8, and the square root is about
        // 2.83.
        this.TotalSpecialDifficultyModifier = this.TotalHumanPlayerPlusExtraHomeworldsCount * DifficultyModifierToUse;
        // Mat.Sqrt works on the FInt product. For 1 player at a difficulty from 7 up to but not
        // including 8, the product is 1 and so is its root.
        this.SquareRootOfTotalSpecialDifficultyModifier = Mat.Sqrt( this.TotalSpecialDifficultyModifier );
    }

    public bool GetPlayerHasPlot( int PlayerNumber, AIPlot Plot )
    {
        // Only player numbers 8 and 9 have plots. Every other number returns false.
        if ( PlayerNumber < 8 )
            return false;
        
        // ContainsKey guards the indexer, so a plot absent from the dictionary returns false
        // instead of throwing. A plot stored as false also returns false.
        if ( PlayerNumber == 8 )
            return FirstAIPlayerPlots.ContainsKey( Plot ) && FirstAIPlayerPlots[ Plot ];
        
        if ( PlayerNumber == 9 )
            return SecondAIPlayerPlots.ContainsKey( Plot ) && SecondAIPlayerPlots[ Plot ];

        // Reached for player numbers above 9.
        return false;
    }

    /// <summary>
    /// Names come out in the fixed order of the checks below. With every type enabled, the result
    /// is an empty string.
    /// </summary>
    public string GetDisabledShipTypesString()
    {
        string Result = string.Empty;
        if ( !HasCloaking )
            AppendShipType(ref Result,  "TCloaking" );
        if ( !HasTeleporting )
            AppendShipType(ref Result,  "TTeleporting" );
        if ( !HasHeavyDefense )
            AppendShipType(ref Result,  "THeavyDefense" );
        if ( !HasMines )
            AppendShipType(ref Result,  "TMines" );
        if ( !HasParasites )
            AppendShipType(ref Result,  "TParasites" );
        if ( !HasStarships )
            AppendShipType(ref Result,  "TStarships" );
        if ( !HasTurrets )
            AppendShipType(ref Result,  "TTurrets" );
        if ( !HasTractorBeams )
            AppendShipType(ref Result,  "TTractorBeams" );
        return Result;
    }
    /// <summary>
    /// Joins the localized names with ", ", and puts none before the first.
    /// </summary>
    private void AppendShipType( ref string FullString, string TypeName )
    {
        if ( FullString != string.Empty )
            FullString += ", ";
        FullString += Language.Current.GetValue( TypeName );
    }
    public string GetExpansionsString()
    {
        string Result = string.Empty;
        // Every key is listed whether its value is true or false, in dictionary order.
        foreach ( int ExpansionNumber in this.EnabledExpansions.Keys )
        {
            if ( Result != string.Empty )
                Result += ", ";
            // The key is built from the number, so expansion 2 is looked up as
            // "Expansion2NamePart".
            Result += Language.Current.GetValue( "Expansion" + ExpansionNumber + "NamePart" );
        }
        return Result;
    }

    /// <summary>
    /// Also called when reading an old state string that lacks the starting-player field.
    /// </summary>
    public void SetStartingData()
    {
        // Reset before counting, so the result is 0 when there is no game instance or player list.
        this.OriginalStartingHumanPlayers = 0;
        if ( Game.Instance != null && Game.Instance.players != null )
        {
            foreach ( Player Player in Game.Instance.players )
            {
                // Null slots in the player list are skipped.
                if ( Player == null )
                    continue;

                // Only PlayerType.Player counts here. CalculateNonSerializedMembers also counts
                // players with a Score above 1.
                if ( Player.Type == PlayerType.Player )
                    this.OriginalStartingHumanPlayers++;
            }
        }
        // Only null values are replaced, so a value that is already set is kept.
        if ( this.Performance == null )
            this.Performance = PerformanceModeData.DefaultData;
        if ( this.UnitCapScale == null )
            this.UnitCapScale = UnitCapScaleData.DefaultData;
    }

    /// <summary>
    /// The field order must match the indexes in ReadStateString. Only commas separate the fields,
    /// and the list fields use '-' within one field.
    /// </summary>
    public string CreateStateString()
    {
        // Each helper returns an empty string for a null or empty dictionary. That empty field
        // still takes its comma slot, so the indexes after it do not shift.
        string AIModsString = GetStringFromAIMods( this.AIMods );
        string FirstAIPlotsString = GetStringFromAIPlots( this.FirstAIPlayerPlots );
        string SecondAIPlotsString = GetStringFromAIPlots( this.SecondAIPlayerPlots );
        string EnabledExpansionsString = GetStringFromEnabledExpansions( this.EnabledExpansions );
        string AIMinorFactionsString = GetStringFromAIMinorFactions( this.AIMinorFactions );
        // Index 7 always writes false. The reader still treats a true value there as an
        // AstroTrains plot for both AIs.
        return Configuration.WriteBool( this.UseShipCap ) + "," + this.AutoAIProgressAmount + "," + this.AutoAIProgressMinutes +
            "," +
            ( ( int )this.FowType ) + "," +
            AIModsString + "," +
            ( ( int )this.AvailableShips ) + "," + ( ( int )this.CurrentCombatStyle ) + "," + Configuration.WriteBool( false ) +
            "," + Configuration.WriteBool( this.HasCloaking ) + "," + Configuration.WriteBool( this.HasTeleporting ) + "," +
            Configuration.WriteBool( this.HasHeavyDefense ) + "," + Configuration.WriteBool( this.HasMines ) + "," +
            Configuration.WriteBool( this.HasParasites ) + "," + Configuration.WriteBool( this.HasStarships ) +
            "," + Configuration.WriteBool( this.HasTurrets ) + "," + Configuration.WriteBool( this.HasTractorBeams ) + "," +
            Configuration.WriteBool( this.EnableCheats ) + "," + Configuration.WriteBool( this.ParasitesSkipShipCap ) + "," +
            this.OriginalStartingHumanPlayers + "," + ( int )this.MapStyle + "," + this.GameOverSecond + "," + this.HasUsedCheats + "," +
            EnabledExpansionsString + "," + AIMinorFactionsString + "," + FirstAIPlotsString + "," + SecondAIPlotsString +
            "," + Configuration.WriteBool( this.ShowsNonScoutedWormholeLinks ) + "," +
            ( int )( this.Performance == null ? PerformanceModeData.Default : this.Performance.Mode ) + "," +
            ( int )( this.UnitCapScale.Type );
    }

    /// <summary>
    /// The fields after index 16 are read only when present, so shorter strings still load, with
    /// defaults for the missing fields.
    /// </summary>
    public void ReadStateString( string StateString, bool UpdateLobby )
    {
        // An empty string keeps all current values.
        if ( StateString == string.Empty )
            return;
        // Indexes 0 to 16 are read without a length check, so the string must hold at least 17
        // fields. A non-numeric value in an integer field makes Convert.ToInt32 throw a
        // FormatException.
        string[] SplitData = StateString.Split( ',' );
        this.UseShipCap = Configuration.ReadBool( SplitData[ 0 ] );
        this.AutoAIProgressAmount = Convert.ToInt32( SplitData[ 1 ] );
        this.AutoAIProgressMinutes = Convert.ToInt32( SplitData[ 2 ] );
        this.FowType = ( FogOfWarType )Convert.ToInt32( SplitData[ 3 ] );
        // Index 4 is skipped here and parsed further down, after AIMods is cleared.
        this.AvailableShips = ( ShipDifficulty )Convert.ToInt32( SplitData[ 5 ] );
        this.CurrentCombatStyle = ( CombatStyle )Convert.ToInt32( SplitData[ 6 ] );

        // Kept in a local until the plot dictionaries have been rebuilt.
        bool HasLegacyCarriersFlag = Configuration.ReadBool( SplitData[ 7 ] );
        this.HasCloaking = Configuration.ReadBool( SplitData[ 8 ] );
        this.HasTeleporting = Configuration.ReadBool( SplitData[ 9 ] );
        this.HasHeavyDefense = Configuration.ReadBool( SplitData[ 10 ] );
        this.HasMines = Configuration.ReadBool( SplitData[ 11 ] );
        this.HasParasites = Configuration.ReadBool( SplitData[ 12 ] );
        this.HasStarships = Configuration.ReadBool( SplitData[ 13 ] );
        this.HasTurrets = Configuration.ReadBool( SplitData[ 14 ] );
        this.HasTractorBeams = Configuration.ReadBool( SplitData[ 15 ] );
        this.EnableCheats = Configuration.ReadBool( SplitData[ 16 ] );
        if ( SplitData.Length > 17 )
            this.ParasitesSkipShipCap = Configuration.ReadBool( SplitData[ 17 ] );
        // Without index 18, the count is rebuilt from the live players. That call also fills a
        // null Performance or UnitCapScale.
        if ( SplitData.Length > 18 )
            this.OriginalStartingHumanPlayers = Convert.ToInt32( SplitData[ 18 ] );
        else
            this.SetStartingData();
        if ( SplitData.Length > 19 )
            this.MapStyle = ( MapStyle )Convert.ToInt32( SplitData[ 19 ] );
        else
            this.MapStyle = MapStyle.Unknown;
        if ( SplitData.Length > 20 )
            this.GameOverSecond = Convert.ToInt32( SplitData[ 20 ] );
        else
            this.GameOverSecond = -1;
        // This field is written with bool.ToString, not WriteBool, so it is read back with
        // Convert.ToBoolean.
        if ( SplitData.Length > 21 )
            this.HasUsedCheats = Convert.ToBoolean( SplitData[ 21 ] );
        else
            this.HasUsedCheats = this.EnableCheats;
        
        // Each dictionary is emptied even when its field is absent, so a shorter string leaves it
        // empty rather than keeping earlier entries.
        this.AIMods.Clear();
        // Index 4 holds the list of AI modifiers.
        if ( SplitData.Length > 4 )
            GetAIModsFromString( this.AIMods, SplitData[ 4 ] );

        this.EnabledExpansions.Clear();
        if ( SplitData.Length > 22 )
            GetEnabledExpansionsFromString( this.EnabledExpansions, SplitData[ 22 ] );

        this.AIMinorFactions.Clear();
        if ( SplitData.Length > 23 )
            GetAIMinorFactionsFromString( this.AIMinorFactions, SplitData[ 23 ] );

        this.FirstAIPlayerPlots.Clear();
        if ( SplitData.Length > 24 )
            GetAIPlotsFromString( this.FirstAIPlayerPlots, SplitData[ 24 ] );
        
        this.SecondAIPlayerPlots.Clear();
        if ( SplitData.Length > 25 )
            GetAIPlotsFromString( this.SecondAIPlayerPlots, SplitData[ 25 ] );

        if ( SplitData.Length > 26 )
            this.ShowsNonScoutedWormholeLinks = Configuration.ReadBool( SplitData[ 26 ] );

        // The integer is cast to PerformanceMode and looked up in PerformanceModeData.Dictionary,
        // so it must match an existing key. The same holds for UnitCapScaleData below.
        if ( SplitData.Length > 27 )
            this.Performance = PerformanceModeData.Dictionary[ (PerformanceMode)Convert.ToInt32( SplitData[ 27 ] ) ];
        else
            this.Performance = PerformanceModeData.DefaultData;

        if ( SplitData.Length > 28 )
            this.UnitCapScale = UnitCapScaleData.Dictionary[ (UnitCapScaleType)Convert.ToInt32( SplitData[ 28 ] ) ];
        else
            this.UnitCapScale = UnitCapScaleData.DefaultData;

        // Runs after the plot lists are rebuilt, so the Clear calls above do not drop these plots.
        if ( HasLegacyCarriersFlag )
        {
            // The indexer adds or overwrites, so a plot list that already holds AstroTrains does
            // not throw.
            this.FirstAIPlayerPlots[ AIPlot.AstroTrains ] = true;
            this.SecondAIPlayerPlots[ AIPlot.AstroTrains ] = true;
        }

        // Runs last, so the lobby is filled from the fully read options.
        if ( UpdateLobby )
            LobbyOptions.Instance.PopulateFromGameOptions();
    }

    /// <summary>
    /// Serializes only the keys as '-' joined integers, and skips None. Every key read back is set
    /// to true.
    /// </summary>
    public static string GetStringFromAIMods( Dictionary<AIModifier, bool> AIMods )
    {
        // A null dictionary, or one holding only None, gives an empty string. For example, the
        // keys None, 3 and 5 give "3-5".
        string Builder = string.Empty;
        if (AIMods != null)
        {
            foreach (AIModifier Mod in AIMods.Keys)
            {
                if (Mod == AIModifier.None)
                    continue;

                if (Builder != string.Empty)
                    Builder += "-";
                Builder += (int)Mod;
            }
        }
        return Builder;
    }
    /// <summary>
    /// Clears the target before filling it. For example, "3-5" gives modifiers 3 and 5 set to true.
    /// </summary>
    public static void GetAIModsFromString( Dictionary<AIModifier, bool> AIMods, string Data )
    {
        AIMods.Clear();
        if ( Data != string.Empty )
        {
            // Every part must be an integer, so an empty part, as in "3--5", makes Convert.ToInt32
            // throw.
            string[] Components = Data.Split( '-' );
            if ( Components.Length > 0 )
            {
                for ( int i = 0; i < Components.Length; i++ )
                {
                    AIModifier Mod = ( AIModifier )Convert.ToInt32( Components[ i ] );
                    if ( Mod == AIModifier.None )
                        continue;
                    // Duplicates such as "3-3" collapse into one entry through the indexer.
                    AIMods[ Mod ] = true;
                }
            }
        }
    }

    /// <summary>
    /// The value of each entry is ignored, so a plot stored as false is written and read back as
    /// true.
    /// </summary>
    public static string GetStringFromAIPlots( Dictionary<AIPlot, bool> AIPlots )
    {
        // No key is skipped here, unlike in the AI modifier writer. For example, the keys 2 and 7
        // give "2-7".
        string Builder = string.Empty;
        if (AIPlots != null)
        {
            foreach (AIPlot Plot in AIPlots.Keys)
            {
                if (Builder != string.Empty)
                    Builder += "-";
                Builder += (int)Plot;
            }
        }
        return Builder;
    }
    /// <summary>
    /// Clears the target, so an empty Data leaves it empty. "2-7" sets plots 2 and 7 to true, and a
    /// repeated number yields a single entry.
    /// </summary>
    public static void GetAIPlotsFromString( Dictionary<AIPlot, bool> AIPlots, string Data )
    {
        AIPlots.Clear();
        if ( Data != string.Empty )
        {
            string[] Components = Data.Split( '-' );
            if ( Components.Length > 0 )
            {
                for ( int i = 0; i < Components.Length; i++ )
                {
                    AIPlot Plot = ( AIPlot )Convert.ToInt32( Components[ i ] );
                    AIPlots[ Plot ] = true;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same '-' joined key format as the plot writer. A null or empty dictionary gives an
    /// empty string.
    /// </summary>
    public static string GetStringFromAIMinorFactions( Dictionary<AIMinorFaction, bool> AIMinorFactions )
    {
        string Builder = string.Empty;
        if ( AIMinorFactions != null )
        {
            foreach ( AIMinorFaction Faction in AIMinorFactions.Keys )
            {
                if ( Builder != string.Empty )
                    Builder += "-";
                Builder += ( int )Faction;
            }
        }
        return Builder;
    }
    /// <summary>
    /// Works like GetAIPlotsFromString: each listed number becomes a key set to true, and any
    /// non-numeric part throws.
    /// </summary>
    public static void GetAIMinorFactionsFromString( Dictionary<AIMinorFaction, bool> AIMinorFactions, string Data )
    {
        AIMinorFactions.Clear();
        if ( Data != string.Empty )
        {
            string[] Components = Data.Split( '-' );
            if ( Components.Length > 0 )
            {
                for ( int i = 0; i < Components.Length; i++ )
                {
                    AIMinorFaction Faction = ( AIMinorFaction )Convert.ToInt32( Components[ i ] );
                    AIMinorFactions[ Faction ] = true;
                }
            }
        }
    }

    /// <summary>
    /// For example, the keys {1, 2} are written as "1-2".
    /// </summary>
    public static string GetStringFromEnabledExpansions( Dictionary<int, bool> EnabledExpansions )
    {
        // Keys come out in the dictionary's enumeration order, the same order GetExpansionsString
        // uses for display.
        string Builder = string.Empty;
        if ( EnabledExpansions != null )
        {
            foreach ( int ExpansionNumber in EnabledExpansions.Keys )
            {
                if ( Builder != string.Empty )
                    Builder += "-";
                Builder += ExpansionNumber;
            }
        }
        return Builder;
    }
    /// <summary>
    /// Numbers are not checked against any list of known expansions. "1-2" gives keys 1 and 2, both
    /// true.
    /// </summary>
    public static void GetEnabledExpansionsFromString( Dictionary<int, bool> EnabledExpansions, string Data )
    {
        EnabledExpansions.Clear();
        if ( Data != string.Empty )
        {
            string[] Components = Data.Split( '-' );
            if ( Components.Length > 0 )
            {
                for ( int i = 0; i < Components.Length; i++ )
                {
                    int ExpansionNumber = Convert.ToInt32( Components[ i ] );
                    EnabledExpansions[ ExpansionNumber ] = true;
                }
            }
        }
    }
}
