/*
 * Turns typed text into game actions in two stages. CheckCheat takes the raw text and lowercases
 * it. If the text is a recognised "cmd:" command, or a recognised cheat while cheats are enabled,
 * it packs the local player number, the current planet number and the text into an ExecuteCheat
 * game command and passes it to Game.Instance.RequestGameCommand. RunCheat takes such text with a
 * player number and a planet and applies the effect: it changes stored resources, game options or
 * flags on Game.Instance.players[8], or grants ships. Ship grants go through BuyShip or
 * BuyShipMinorFaction, and only the game host turns those into AIBuyShip commands. Both methods
 * match text against the same Language.Current keys, so a key added to one must be added to the
 * other.
 */
using System;
using System.IO;

namespace AIWar
{
    public class Cheats
    {
        /// <summary>
        /// Returns true when the text was taken as a command or cheat and queued or applied, and
        /// false otherwise so the caller can treat it as ordinary text. Commands are accepted even
        /// with cheats disabled, while cheats need Options.EnableCheats.
        /// </summary>
        public static bool CheckCheat( string Text )
        {
            // Every queued command carries the current planet's number, so nothing is matched
            // while no planet is current.
            if ( Game.Instance.CurrentPlanet == null )
                return false;
            // All later comparisons use this lowercased form, and this same lowercased string is
            // what gets stored in the queued command.
            Text = Text.ToLower();
            // The "cmd:" prefix splits commands from cheats. Commands never reach the EnableCheats
            // check below.
            bool IsCommand = Text.StartsWith( "cmd:" );
            int Planet = Game.Instance.CurrentPlanet.PlanetNumber;
            int PlayerNumber = Game.Instance.LocalPlayerNumber;
            if ( IsCommand )
            {
                // Expansion activation and Avenger plot commands are not applied here but sent as
                // an ExecuteCheat command. The HUD toggle below is handled differently.
                if ( Text == Language.Current.GetValue( "Cmd_ActivateExpansion1" )
                    || Text == Language.Current.GetValue( "Cmd_ActivateExpansion2" )
                    || Text == Language.Current.GetValue( "Cmd_AddPlotAvenger1" )
                    || Text == Language.Current.GetValue( "Cmd_AddPlotAvenger2" ) )
                {
                    GameCommand NewCommand = GameCommand.Create( GameCommandType.ExecuteCheat );
                    // Fill stores the local player number, the current planet number and the text,
                    // in the same order as RunCheat's three parameters.
                    NewCommand.Fill( PlayerNumber, Planet, Text );
                    Game.Instance.RequestGameCommand( NewCommand );
                    return true;
                }
                else if ( Text == Language.Current.GetValue( "Cmd_ToggleHud" ) )
                {
                    // The HUD toggle only flips local display state at once and sends no command,
                    // so it never reaches RunCheat.
                    Game.Instance.IsHUDEnabled = !Game.Instance.IsHUDEnabled;
                    return true;
                }
            }
            else
            {
                // With cheats off, cheat text returns false and is left to the caller like any
                // other text.
                if ( !Game.Instance.Options.EnableCheats )
                    return false;
                // The knowledge, AI progress and wave cheats use StartsWith so they can carry
                // comma-separated parameters, for example the knowledge cheat followed by ",500";
                // their bare forms also match. The golem and minor-faction group is accepted only
                // when EnabledExpansions has key 1. ContainsKey tests that the key is present, not
                // its value, and the Cmd_ActivateExpansion1 command in RunCheat is what adds that
                // key.
                if ( Text.StartsWith( Language.Current.GetValue( "Cheat_P10000Knowledge" ) )//+10000 knowledge, or an amount given as extra parameter
                    || Text == Language.Current.GetValue( "Cheat_P100000Metal" ) //+100000 metal
                    || Text == Language.Current.GetValue( "Cheat_P100000Crystal" ) //same as above, but crystal
                    || Text == Language.Current.GetValue( "Cheat_IVBomberStarship" ) //IV bomber starship
                    || Text == Language.Current.GetValue( "Cheat_M100AIProgress" ) //-100 AI Progress
                    || Text.StartsWith( Language.Current.GetValue( "Cheat_P100AIProgress" ) ) //could be 100 AI Progress, but with the module being able to modify it.
                    || Text == Language.Current.GetValue( "Cheat_NuclearMissiles" ) //one of each of the 3 nuclear missiles (for dev testing)
                    || Text == Language.Current.GetValue( "Cheat_ArmoredMissiles" ) //5 Armored Missiles
                    || Text == Language.Current.GetValue( "Cheat_CoreLeeches" ) //a bunch of core leeches (for dev testing)
                    || Text == Language.Current.GetValue( "Cheat_IVFighters" ) //some IVs...
                    || Text == Language.Current.GetValue( "Cheat_IVBombers" ) //etc
                    || Text == Language.Current.GetValue( "Cheat_IVCruisers" )
                    || Text == Language.Current.GetValue( "Cheat_CoreCruisers" )
                    || Text == Language.Current.GetValue( "Cheat_ScoutAllPlanets" ) //remove the fog of war
                    || Text == Language.Current.GetValue( "Cheat_IIEngineers" ) //+10 ii engineers
                    || Text == Language.Current.GetValue( "Cheat_IIReactors" ) //+10 ii reactors
                    || Text == Language.Current.GetValue( "Cheat_NoShipCaps" ) //turns off the cap
                    || Text == Language.Current.GetValue( "Cheat_NoParasitingCaps" )
                    || Text == Language.Current.GetValue( "Cheat_AdvancedFat" ) //advanced factory
                    || Text == Language.Current.GetValue( "Cheat_CoreOfTheStar" ) //core starship
                    || Text == Language.Current.GetValue( "Cheat_ActivateTheOmega" ) //omega drive
                    || Text == Language.Current.GetValue( "Cheat_Arena" ) //gives you all techs and the ability to build whatever you want
                    || Text == Language.Current.GetValue( "Cheat_SpawnAngryColonists" ) //spawn angry colonists here
                    || Text == Language.Current.GetValue( "Cheat_SpawnVagabonds" ) //spawnMarauders
                    || Text == Language.Current.GetValue( "Cheat_SpawnTheConners" ) //spawnResistanceFighters
                    || Text == Language.Current.GetValue( "Cheat_ImmediatelySpawnCPA" ) //triggers the cpa check on the next update cycle
                    || Text.StartsWith( Language.Current.GetValue( "Cheat_ImmediatelySpawnWave" ) ) //triggers the wave check on the next update cycle, and you can specify how many objects with this type
                    || Text == Language.Current.GetValue( "Cheat_ImmediatelySpawnMassiveCPA" ) //triggers the CPA check AND makes it massive on the next update cycle
                    || Text == Language.Current.GetValue( "Cheat_ForceNormalMarauderSpawn" ) //one-time triggers the Marauder spawn check on the next update cycle
                    || Text == Language.Current.GetValue( "Cheat_ForceNormalResistanceSpawn" ) //one-time triggers the resistance spawn check on the next update cycle
                    || ( Game.Instance.Options.EnabledExpansions.ContainsKey( 1 ) &&
                        (
                            Text == Language.Current.GetValue( "Cheat_BustedTeensy" ) //black widow golem broken, for dev testing
                            || Text == Language.Current.GetValue( "Cheat_Teensy" ) //black widow golem
                            || Text == Language.Current.GetValue( "Cheat_BustedOhm" ) //armored golem broken, for dev testing
                            || Text == Language.Current.GetValue( "Cheat_Ohm" ) //armored golem
                            || Text == Language.Current.GetValue( "Cheat_BustedShinra" ) //artillery golem broken, for dev testing
                            || Text == Language.Current.GetValue( "Cheat_Shinra" ) //artillery golem
                            || Text == Language.Current.GetValue( "Cheat_BustedCurse" ) //cursed golem broken, for dev testing
                            || Text == Language.Current.GetValue( "Cheat_Curse" ) //cursed golem
                            || Text == Language.Current.GetValue( "Cheat_BustedTroll" ) //regenerator golem broken, for dev testing
                            || Text == Language.Current.GetValue( "Cheat_Troll" ) // regenerator golem
                            || Text == Language.Current.GetValue( "Cheat_BustedAndTheHegemon" ) //hive golem broken, for dev testing
                            || Text == Language.Current.GetValue( "Cheat_AndTheHegemon" ) //hive golem
                            || Text == Language.Current.GetValue( "Cheat_BustedZombieBots" ) //botnet golem broken, for dev testing
                            || Text == Language.Current.GetValue( "Cheat_ZombieBots" ) //botnet golem
                            || Text == Language.Current.GetValue( "Cheat_GoGoTradePact" ) //minor faction for free!
                            || Text == Language.Current.GetValue( "Cheat_SpawnMiners" ) //minor faction for free!
                            || Text == Language.Current.GetValue( "Cheat_CallingMrMiles" ) //minor faction for free!
                            || Text == Language.Current.GetValue( "Cheat_InvokeUnicron" ) //minor faction for free!
                        )
                    )
                )
                {
                    // Cheats use the same ExecuteCheat path as commands, carrying player, planet
                    // and lowercased text.
                    GameCommand NewCommand = GameCommand.Create( GameCommandType.ExecuteCheat );
                    NewCommand.Fill( PlayerNumber, Planet, Text );
                    Game.Instance.RequestGameCommand( NewCommand );
                    return true;
                }
            }

            // Unknown "cmd:" text and unknown cheats both end here with false and queue nothing.
            return false;
        }
        
        /// <summary>
        /// Applies a command or cheat given as text, for the given player at the given planet. An
        /// unrecognised command only sets Game.Instance.DebugText, but an unrecognised cheat throws
        /// an Exception. The text is compared as given, with no lowercasing here.
        /// </summary>
        public static void RunCheat( string Text, int PlayerNumber, Planet Planet )
        {
            // Players are indexed directly by PlayerNumber, so the number must be a valid index
            // into Game.Instance.players.
            Player player = Game.Instance.players[PlayerNumber];
            // Granted ships appear at (500, 500) unless the planet's orbital command station
            // belongs to the player or a teammate; in that case they appear at the station's
            // centre.
            ZenmevelPoint PlacementLocation = ZenmevelPoint.Create( 500, 500 );
            if ( Planet.OrbitalCommandStation != null
                && Player.AreSameTeam( Planet.OrbitalCommandStation.PlayerNumber, PlayerNumber ) )
               PlacementLocation = Planet.OrbitalCommandStation.LocationCenter;
            // Same prefix test as CheckCheat. Commands are handled first and return early.
            bool IsCommand = Text.StartsWith( "cmd:" );

            if ( IsCommand )
            {
                // Setting [1] also adds key 1, which the ContainsKey(1) checks elsewhere rely on.
                // Every machine that runs this sets the flag, but only the host saves to and
                // reloads from a fixed autosave file in the local application data Save folder, so
                // the loaded game starts with the expansion on.
                if ( Text == Language.Current.GetValue( "Cmd_ActivateExpansion1" ) )
                {
                    Game.Instance.Options.EnabledExpansions[1] = true;
                    if ( Game.Instance.IsGameHost )
                    {
                        string saveFilenameInResourcesFolder = Configuration.GetLocalApplicationDataFolder() + "\\Save\\Autosave_Conversion.sav";
                        Game.Instance.DoSaveGame( saveFilenameInResourcesFolder, true );
                        Game.Instance.DoLoadGame( saveFilenameInResourcesFolder );
                    }
                }
                else if ( Text == Language.Current.GetValue( "Cmd_ActivateExpansion2" ) )
                {
                    // Same save-and-reload sequence as the first expansion, but for key 2.
                    Game.Instance.Options.EnabledExpansions[2] = true;
                    if ( Game.Instance.IsGameHost )
                    {
                        string saveFilenameInResourcesFolder = Configuration.GetLocalApplicationDataFolder() + "\\Save\\Autosave_Conversion.sav";
                        Game.Instance.DoSaveGame( saveFilenameInResourcesFolder, true );
                        Game.Instance.DoLoadGame( saveFilenameInResourcesFolder );
                    }
                }
                else if ( Text == Language.Current.GetValue( "Cmd_AddPlotAvenger1" ) )
                {
                    // Only adds the Avenger plot to the first AI player's plot table. Nothing is
                    // respawned or reloaded.
                    Game.Instance.Options.FirstAIPlayerPlots[AIPlot.Avenger] = true;
                }
                else if ( Text == Language.Current.GetValue( "Cmd_AddPlotAvenger2" ) )
                {
                    Game.Instance.Options.SecondAIPlayerPlots[AIPlot.Avenger] = true;
                }
                else
                {
                    // Unknown commands are reported here instead of throwing, unlike unknown
                    // cheats at the end of this method.
                    Game.Instance.DebugText = "Unrecognized command: " + Text;
                }
                // Commands return before HasUsedCheats is set, so they never mark the game as
                // cheated.
                return;
            }

            // Set before any matching, so even text that later throws as an unrecognised cheat
            // marks the game as cheated.
            Game.Instance.Options.HasUsedCheats = true;
            // The exact match is tested first, so the bare cheat adds 10000. The StartsWith branch
            // below only sees text with something after the cheat string.
            if ( Text == Language.Current.GetValue( "Cheat_P10000Knowledge" ) )
            {
                player.StoredKnowledge += 10000;
            }
            else if ( Text.StartsWith( Language.Current.GetValue( "Cheat_P10000Knowledge" ) ) )
            {
                // Expects exactly one comma, "cheat,amount". "cheat,1000" splits into two pieces
                // and adds 1000, while text with extra commas does nothing. The amount is clamped
                // to plus or minus 50000, so 80000 adds 50000 and -70000 subtracts 50000.
                // Non-numeric or overflowing amounts make Convert.ToInt32 throw, which is caught,
                // and nothing changes.
                string[] pieces2 = Text.Split( ',' );
                if ( pieces2.Length == 2 )
                    try
                    {
                        int amt = Convert.ToInt32( pieces2[1] );
                        if ( amt < -50000 )
                            amt = -50000;
                        else if ( amt > 50000 )
                            amt = 50000;
                        player.StoredKnowledge += amt;
                    }
                    catch ( Exception ) { }
            }
            else if ( Text == Language.Current.GetValue( "Cheat_P100000Metal" ) )
            {
                player.StoredMetal += 100000;
            }
            else if ( Text == Language.Current.GetValue( "Cheat_P100000Crystal" ) ) //same as above, but crystal
            {
                player.StoredCrystal += 100000;
            }
            else if ( Text == Language.Current.GetValue( "Cheat_IVBomberStarship" ) )
            {
                BuyShip( ForegroundObjectType.BomberStarshipIV, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_M100AIProgress" ) )
            {
                // AI progress is changed through the static Player.IncrementAIProgression, not on
                // this player, with the localized cheat description as the reason.
                Player.IncrementAIProgression( -100, Language.Current.GetValue( "AIPChangeDescription_Cheat" ) );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_P100AIProgress" ) )
            {
                // The exact +100 form is tested before the parameterised form below, as with
                // knowledge.
                Player.IncrementAIProgression( 100, Language.Current.GetValue( "AIPChangeDescription_Cheat" ) );
            }
            else if ( Text.StartsWith( Language.Current.GetValue( "Cheat_P100AIProgress" ) ) )
            {
                // Same "cheat,amount" parsing as the knowledge cheat, but clamped to plus or minus
                // 2000. For example, "cheat,-5000" lowers AI progress by 2000, and a bad number is
                // caught and ignored.
                string[] pieces2 = Text.Split( ',' );
                if ( pieces2.Length == 2 )
                    try
                    {
                        int amt = Convert.ToInt32( pieces2[1] );
                        if ( amt < -2000 )
                            amt = -2000;
                        else if ( amt > 2000 )
                            amt = 2000;
                        Player.IncrementAIProgression( amt, Language.Current.GetValue( "AIPChangeDescription_Cheat" ) );
                    }
                    catch ( Exception ) { }
            }
            else if ( Text == Language.Current.GetValue( "Cheat_NuclearMissiles" ) )
            {
                // Grants one of each of the three nuclear missile types. Each BuyShip call queues
                // its own purchase.
                BuyShip( ForegroundObjectType.NuclearMissile, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                BuyShip( ForegroundObjectType.NuclearMissileII, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                BuyShip( ForegroundObjectType.NuclearMissileIII, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_ArmoredMissiles" ) )
            {
                // Five armored missiles, one BuyShip call each. The batch cheats below use 50 and
                // 10 the same way.
                for ( int i = 0; i < 5; i++ )
                {
                    BuyShip( ForegroundObjectType.ArmoredMissile, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cheat_CoreLeeches" ) )
            {
                for ( int i = 0; i < 50; i++ )
                {
                    BuyShip( ForegroundObjectType.CoreLeech, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cheat_IVFighters" ) )
            {
                for ( int i = 0; i < 50; i++ )
                {
                    BuyShip( ForegroundObjectType.FighterIV, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cheat_IVBombers" ) )
            {
                for ( int i = 0; i < 50; i++ )
                {
                    BuyShip( ForegroundObjectType.BomberIV, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cheat_IVCruisers" ) )
            {
                for ( int i = 0; i < 50; i++ )
                {
                    BuyShip( ForegroundObjectType.CruiserIV, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cheat_CoreCruisers" ) )
            {
                for ( int i = 0; i < 50; i++ )
                {
                    BuyShip( ForegroundObjectType.CoreBattleCruiser, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cheat_ScoutAllPlanets" ) )
            {
                // Marks every planet as scouted at the current game second. Only the timestamp
                // changes, and later game time can age it again.
                foreach ( Planet p in Game.Instance.planets )
                    p.LastScoutedGameSecond = Game.Instance.GameSecond;
            }
            else if ( Text == Language.Current.GetValue( "Cheat_IIEngineers" ) )
            {
                for ( int i = 0; i < 10; i++ )
                    BuyShip( ForegroundObjectType.EngineerDroneII, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_IIReactors" ) )
            {
                // Each of the 10 iterations picks ZenithPowerGenerator when expansion key 1 is
                // present, and EnergyReactorII otherwise.
                for ( int i = 0; i < 10; i++ )
                {
                    if ( Game.Instance.Options.EnabledExpansions.ContainsKey( 1 ) )
                        BuyShip( ForegroundObjectType.ZenithPowerGenerator, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                    else
                        BuyShip( ForegroundObjectType.EnergyReactorII, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cheat_NoShipCaps" ) )
            {
                // Options is the game-wide settings object, so this lifts the ship cap for
                // everyone, not only the cheating player.
                Game.Instance.Options.UseShipCap = false;
            }
            else if ( Text == Language.Current.GetValue( "Cheat_NoParasitingCaps" ) )
            {
                Game.Instance.Options.ParasitesSkipShipCap = true;
            }
            else if ( Text == Language.Current.GetValue( "Cheat_AdvancedFat" ) )
            {
                BuyShip( ForegroundObjectType.AdvancedFactory, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_CoreOfTheStar" ) )
            {
                BuyShip( ForegroundObjectType.CoreStarship, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_ActivateTheOmega" ) )
            {
                BuyShip( ForegroundObjectType.OmegaDrive, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_Arena" ) )
            {
                // Makes the player omnipotent, lifts the ship cap and researches every TechType
                // value from UnlockSensor up to but not including Length. It also unlocks all
                // bonus ship types and makes every AI-type player omnipotent as well, not only the
                // cheating player.
                player.IsOmnipotent = true;
                Game.Instance.Options.UseShipCap = false;
                for ( TechType tech = TechType.UnlockSensor; tech < TechType.Length; tech++ )
                {
                    player.ResearchTech( tech, true );
                }
                foreach (ShipType shipType in DatabaseContent.AllBonusShipTypes)
                    player.UnlockBonusShipType(shipType);
                
                foreach ( Player aiPlayer in Game.Instance.players )
                {
                    if ( aiPlayer.Type == PlayerType.AI )
                        aiPlayer.IsOmnipotent = true;
                }
            }
            else if ( Text == Language.Current.GetValue( "Cheat_SpawnAngryColonists" ) )
            {
                // The minor faction is switched on in Options before players[8] spawns the rebel
                // colony on this planet.
                Game.Instance.Options.AIMinorFactions[AIMinorFaction.HumanColonyRebellions] = true;
                Game.Instance.players[8].SpawnRebelColony( Planet );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_SpawnVagabonds" ) )
            {
                // target starts at 100 and is passed both by ref and as a plain value, so
                // SpawnMarauders may change it; the last argument is 80 * 1000 = 80000.
                int target = 100;
                Game.Instance.Options.AIMinorFactions[AIMinorFaction.HumanMarauders] = true;
                Game.Instance.players[8].SpawnMarauders( Planet, ref target, target, 80 * 1000 );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_SpawnTheConners" ) )
            {
                int target = 100;
                Game.Instance.Options.AIMinorFactions[AIMinorFaction.HumanResistanceFighters] = true;
                Game.Instance.players[8].SpawnResistanceFighters( Planet, ref target, target, 80 * 1000 );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_ImmediatelySpawnCPA" ) )
            {
                // Only sets a flag on players[8]; the effect happens when that player next runs
                // its check, not here.
                Game.Instance.players[8].ForceCPAOnNextCheck = true;
            }
            else if ( Text.StartsWith( Language.Current.GetValue( "Cheat_ImmediatelySpawnWave" ) ) )
            {
                // The force flag is set whatever follows. Optional parameters take the form
                // "cheat,type,amount" with exactly three comma-separated pieces; any other piece
                // count leaves the previous ForceWaveFGObjectType and ForceWaveAmount untouched.
                Game.Instance.players[8].ForceWaveOnNextCheck = true;
                string[] pieces = Text.Split( ',' );
                if ( pieces.Length == 3 )
                {
                    ForegroundObjectType type = ForegroundObjectType.None;
                    int amount = -1;
                    string txtType = pieces[1].Trim();
                    string txtAmount = pieces[2].Trim();
                    bool formatOK = false;
                    bool amountOK = false;
                    // "any" in any letter case keeps type at None and counts as a valid format.
                    // For example, "cheat,any,20" forces a wave with amount 20 and no fixed type.
                    if ( txtType.Equals( "any", StringComparison.InvariantCultureIgnoreCase ) )
                        formatOK = true;
                    else
                    {
                        try
                        {
                            // The type name is parsed case-insensitively. It is only accepted if
                            // players[8].UnitTypes gives a non-null entry for it, and any
                            // exception from parsing or lookup counts as a bad format.
                            type = (ForegroundObjectType)Enum.Parse( typeof( ForegroundObjectType ), txtType, true );
                            ForegroundUnitType enemyType = Game.Instance.players[8].UnitTypes[type];
                            if ( enemyType != null )
                                formatOK = true;
                        }
                        catch ( Exception )
                        {
                            formatOK = false;
                        }
                    }
                    // The amount is only parsed once the type passed, so a bad type never sets
                    // amountOK.
                    if ( formatOK )
                    {
                        try
                        {
                            amount = Convert.ToInt32( txtAmount );
                            amountOK = true;
                        }
                        catch ( Exception )
                        {
                            amountOK = false;
                        }
                    }
                    // Type and amount are stored only as a pair; if either is bad, both are reset
                    // to None and -1.
                    if ( formatOK && amountOK )
                    {
                        Game.Instance.players[8].ForceWaveFGObjectType = type;
                        Game.Instance.players[8].ForceWaveAmount = amount;
                    }
                    else
                    {
                        Game.Instance.players[8].ForceWaveFGObjectType = ForegroundObjectType.None;
                        Game.Instance.players[8].ForceWaveAmount = -1;
                    }
                }                
            }
            else if ( Text == Language.Current.GetValue( "Cheat_ImmediatelySpawnMassiveCPA" ) )
            {
                Game.Instance.players[8].ForceCPAOnNextCheck = true;
                Game.Instance.players[8].ForceMassiveCPA = true;
            }
            else if ( Text == Language.Current.GetValue( "Cheat_ForceNormalMarauderSpawn" ) )
            {
                Game.Instance.players[8].ForceMarauderSpawnOnNextCheck = true;
            }
            else if ( Text == Language.Current.GetValue( "Cheat_ForceNormalResistanceSpawn" ) )
            {
                Game.Instance.players[8].ForceResistanceSpawnOnNextCheck = true;
            }
            else if ( Game.Instance.Options.EnabledExpansions.ContainsKey( 1 ) )
            {
                if ( Text == Language.Current.GetValue( "Cheat_BustedTeensy" ) )
                {
                    BuyShip( ForegroundObjectType.BlackWidowGolemBroken, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_Teensy" ) )
                {
                    BuyShip( ForegroundObjectType.BlackWidowGolem, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_BustedOhm" ) )
                {
                    BuyShip( ForegroundObjectType.ArmoredGolemBroken, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_Ohm" ) )
                {
                    BuyShip( ForegroundObjectType.ArmoredGolem, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_BustedShinra" ) )
                {
                    BuyShip( ForegroundObjectType.ArtilleryGolemBroken, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_Shinra" ) )
                {
                    BuyShip( ForegroundObjectType.ArtilleryGolem, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_BustedCurse" ) )
                {
                    BuyShip( ForegroundObjectType.CursedGolemBroken, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_Curse" ) )
                {
                    BuyShip( ForegroundObjectType.CursedGolem, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_BustedTroll" ) )
                {
                    BuyShip( ForegroundObjectType.RegeneratorGolemBroken, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_Troll" ) )
                {
                    BuyShip( ForegroundObjectType.RegeneratorGolem, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_BustedAndTheHegemon" ) )
                {
                    BuyShip( ForegroundObjectType.HiveGolemBroken, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_AndTheHegemon" ) )
                {
                    BuyShip( ForegroundObjectType.HiveGolem, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_BustedZombieBots" ) )
                {
                    BuyShip( ForegroundObjectType.BotnetGolemBroken, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_ZombieBots" ) )
                {
                    BuyShip( ForegroundObjectType.BotnetGolem, PlayerNumber, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_GoGoTradePact" ) )
                {
                    Game.Instance.Options.AIMinorFactions[AIMinorFaction.ZenithTraders] = true;
                    // The trade ship is bought for player 8 and the Dyson and Devourer golems for
                    // player 0. All three use the minor-faction purchase, and each also switches
                    // its faction on in Options first.
                    BuyShipMinorFaction( ForegroundObjectType.ZenithTradeShip, 8, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_SpawnMiners" ) )
                {
                    Game.Instance.Options.AIMinorFactions[AIMinorFaction.ZenithMiners] = true;
                    // The mining golem is spawned by players[8] directly, not bought through a
                    // purchase command.
                    Game.Instance.players[8].SpawnMiningGolem( Planet );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_CallingMrMiles" ) )
                {
                    Game.Instance.Options.AIMinorFactions[AIMinorFaction.ZenithDysonSphere] = true;
                    BuyShipMinorFaction( ForegroundObjectType.DysonSphereGolem, 0, Planet.PlanetNumber, PlacementLocation );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_InvokeUnicron" ) )
                {
                    Game.Instance.Options.AIMinorFactions[AIMinorFaction.ZenithDevourer] = true;
                    BuyShipMinorFaction( ForegroundObjectType.DevourerGolem, 0, Planet.PlanetNumber, PlacementLocation );
                }
                else
                {
                    // Text that CheckCheat would have refused reaches these throws, so callers
                    // must not pass unchecked text.
                    throw new Exception( "Unrecognized cheat: " + Text );
                }
            }
            else
            {
                throw new Exception( "Unrecognized cheat: " + Text );
            }
        }

        /// <summary>
        /// Queues an AIBuyShip command for one ship of BuyType at the given location. On any
        /// machine that is not the host it returns at once, so only the host issues the purchase.
        /// </summary>
        public static void BuyShip( ForegroundObjectType BuyType, int PlayerNumber, int PlanetNumber, ZenmevelPoint PlacementLocation )
        {
            if ( !Game.Instance.IsGameHost )
                return;
            GameCommand NewCommand = GameCommand.Create( GameCommandType.AIBuyShip );
            NewCommand.Fill( -1, (int)BuyType, PlayerNumber, PlanetNumber, PlacementLocation.X, PlacementLocation.Y, -33 );
            Game.Instance.RequestGameCommand( NewCommand );
        }

        /// <summary>
        /// Same as BuyShip, including the host-only check, but the command's last value is -97
        /// instead of -33.
        /// </summary>
        public static void BuyShipMinorFaction(ForegroundObjectType BuyType, int PlayerNumber, int PlanetNumber, ZenmevelPoint PlacementLocation)
        {
            if (!Game.Instance.IsGameHost)
                return;
            GameCommand NewCommand = GameCommand.Create(GameCommandType.AIBuyShip);
            NewCommand.Fill(-1, (int)BuyType, PlayerNumber, PlanetNumber, PlacementLocation.X, PlacementLocation.Y, -97);
            Game.Instance.RequestGameCommand(NewCommand);
        }

    }
}
