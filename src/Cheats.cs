/*
 * Turns console text into cheats and console commands. CheckCheat runs where the text is typed: it
 * lowercases the text, checks it against localized strings and, for accepted entries, queues an
 * ExecuteCheat game command that carries the local player, the current planet and the text.
 * RunCheat then applies that text using the player number and planet it is given. BuyShip and
 * BuyShipMinorFaction add further AIBuyShip commands, and only from the host. The match lists in
 * CheckCheat and the branch chain in RunCheat must name the same strings, and any entry matched by
 * prefix in one must also be handled by prefix in the other.
 */
using System;
/// <summary>
/// This represents anything you can type into the in-game console!
/// </summary>
public class Cheats
{ // Cheats

    #region constructor
    /// <summary>
    /// Constructor, basic
    /// </summary>
    public Cheats()
    {

    } // ctor
    #endregion

    #region CheckCheat

    /// <summary>
    /// Returns true if the text input is a valid cheat.  Right now that includes console-only commands and cheats.
    /// 
    /// If this does return true, you should close the console dialog.
    /// </summary>
    public static bool CheckCheat(string Text)
    {
        // Without a current planet there is no planet number to put in the command, so every
        // entry, commands included, is refused and the console stays open.
        if (Game.Instance.CurrentPlanet == null)
        {
            return false;
        }
        // Lowercasing makes typing case-insensitive, but the matching below uses == and
        // StartsWith, which are case-sensitive, so only localized values that are themselves all
        // lowercase can ever match.
        Text = Text.ToLower();
        // Console commands carry the "cmd:" prefix and skip the EnableCheats check below; all
        // other text is treated as a cheat.
        bool isCommand = Text.StartsWith("cmd:"); ;
        // The current planet and local player are captured here and packed into the command, so
        // RunCheat works with the values from the moment of typing.
        int planetNumber = Game.Instance.CurrentPlanet.PlanetNumber;
        int playerNumber = Game.Instance.LocalPlayerNumber;
        if (isCommand)
        { // if clause
            // These four commands change game options, so they go through RequestGameCommand like
            // cheats instead of being applied directly on this machine.
            if (Text == Language.Current.GetValue("Cmd_ActivateExpansion1")
              || Text == Language.Current.GetValue("Cmd_ActivateExpansion2")
              || Text == Language.Current.GetValue("Cmd_AddPlotAvenger1")
              || Text == Language.Current.GetValue("Cmd_AddPlotAvenger2"))
            { // right style command
                GameCommand command = GameCommand.Create(GameCommandType.ExecuteCheat, false);
                command.Fill(playerNumber, planetNumber, Text);
                Game.Instance.RequestGameCommand(command);
                return true;
            } // right style command
            else if (Text == Language.Current.GetValue("Cmd_ToggleHud"))
            { // turn off HUD
                // Toggling the HUD affects only this client and sends no command; it still returns
                // true so the console closes.
                Game.Instance.IsHUDEnabled = !Game.Instance.IsHUDEnabled;
                return true;
            } // turn off hud
        } // if clause
        else
        { // cheats
            // With cheats disabled in the options, any non-command text is rejected before the
            // lists are checked.
            if (!Game.Instance.Options.EnableCheats)
            {
                return false;
            }
            // Three entries use StartsWith so that a comma-separated argument can follow the cheat
            // text, for example the knowledge cheat followed by ",500"; RunCheat splits on commas
            // to read it. All other entries need an exact match. The expansion entries at the end
            // are accepted only when key 1 exists in EnabledExpansions, which is the same test
            // RunCheat applies.
            if (Text.StartsWith(Language.Current.GetValue("Cheat_P10000Knowledge"))
                || Text == Language.Current.GetValue("Cheat_P100000Metal")
                || Text == Language.Current.GetValue("Cheat_P100000Crystal")
                || Text == Language.Current.GetValue("Cheat_IVBomberStarship")
                || Text == Language.Current.GetValue("Cheat_M100AIProgress")
                || Text.StartsWith(Language.Current.GetValue("Cheat_P100AIProgress"))
                || Text == Language.Current.GetValue("Cheat_NuclearMissiles")
                || Text == Language.Current.GetValue("Cheat_ArmoredMissiles")
                || Text == Language.Current.GetValue("Cheat_CoreLeeches")
                || Text == Language.Current.GetValue("Cheat_IVFighters")
                || Text == Language.Current.GetValue("Cheat_IVBombers")
                || Text == Language.Current.GetValue("Cheat_IVCruisers")
                || Text == Language.Current.GetValue("Cheat_CoreCruisers")
                || Text == Language.Current.GetValue("Cheat_ScoutAllPlanets")
                || Text == Language.Current.GetValue("Cheat_IIEngineers")
                || Text == Language.Current.GetValue("Cheat_IIReactors")
                || Text == Language.Current.GetValue("Cheat_NoShipCaps")
                || Text == Language.Current.GetValue("Cheat_NoParasitingCaps")
                || Text == Language.Current.GetValue("Cheat_AdvancedFat")
                || Text == Language.Current.GetValue("Cheat_CoreOfTheStar")
                || Text == Language.Current.GetValue("Cheat_ActivateTheOmega")
                || Text == Language.Current.GetValue("Cheat_Arena")
                || Text == Language.Current.GetValue("Cheat_SpawnAngryColonists")
                || Text == Language.Current.GetValue("Cheat_SpawnVagabonds")
                || Text == Language.Current.GetValue("Cheat_SpawnTheConners")
                || Text == Language.Current.GetValue("Cheat_ImmediatelySpawnCPA")
                || Text.StartsWith(Language.Current.GetValue("Cheat_ImmediatelySpawnWave"))
                || Text == Language.Current.GetValue("Cheat_ImmediatelySpawnMassiveCPA")
                || Text == Language.Current.GetValue("Cheat_ForceNormalMarauderSpawn")
                || Text == Language.Current.GetValue("Cheat_ForceNormalResistanceSpawn")
                || (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
                    (Text == Language.Current.GetValue("Cheat_BustedTeensy")
                  || Text == Language.Current.GetValue("Cheat_Teensy")
                  || Text == Language.Current.GetValue("Cheat_BustedOhm")
                  || Text == Language.Current.GetValue("Cheat_Ohm")
                  || Text == Language.Current.GetValue("Cheat_BustedShinra")
                  || Text == Language.Current.GetValue("Cheat_Shinra")
                  || Text == Language.Current.GetValue("Cheat_BustedCurse")
                  || Text == Language.Current.GetValue("Cheat_Curse")
                  || Text == Language.Current.GetValue("Cheat_BustedTroll")
                  || Text == Language.Current.GetValue("Cheat_Troll")
                  || Text == Language.Current.GetValue("Cheat_BustedAndTheHegemon")
                  || Text == Language.Current.GetValue("Cheat_AndTheHegemon")
                  || Text == Language.Current.GetValue("Cheat_BustedZombieBots")
                  || Text == Language.Current.GetValue("Cheat_ZombieBots")
                  || Text == Language.Current.GetValue("Cheat_GoGoTradePact")
                  || Text == Language.Current.GetValue("Cheat_SpawnMiners")
                  || Text == Language.Current.GetValue("Cheat_CallingMrMiles")
                  || Text == Language.Current.GetValue("Cheat_InvokeUnicron")))
              )
            { // right style cheat
                // Accepted cheats are not applied here. They are sent as the same ExecuteCheat
                // command used for the commands above, and RunCheat does the work.
                GameCommand command = GameCommand.Create(GameCommandType.ExecuteCheat, false);
                command.Fill(playerNumber, planetNumber, Text);
                Game.Instance.RequestGameCommand(command);
                return true;
            } // right style cheat
        } // cheats
        // Reached for unknown "cmd:" text and for cheat text that matches none of the lists; false
        // tells the caller to leave the console open.
        return false;
    }
    #endregion

    #region RunCheat
    /// <summary>
    /// Runs a confirmed cheat or console command.  Called from our matching Command object in the Simulation.  Remember to run the exact
    /// same command on all clients!
    /// </summary>
    public static void RunCheat(string Text, int PlayerNumber, Planet Planet)
    { // RunCheat
        // The player comes from the number carried in the command, not from the local player, so
        // resource changes land on whoever typed the cheat.
        Player player = Game.Instance.players[PlayerNumber];
        // Ships are placed at a fixed point unless the planet's orbital command station exists and
        // is on the issuer's team; in that case they appear at its center.
        ZenmevelPoint placementLocation = ZenmevelPoint.Create(500, 500);
        if(Planet.OrbitalCommandStation != null &&
            Player.AreSameTeam(Planet.OrbitalCommandStation.PlayerNumber, PlayerNumber))
        {
            placementLocation = Planet.OrbitalCommandStation.LocationCenter;
        }
        
        // Commands and cheats are split by the same prefix test used in CheckCheat.
        bool isCommand = Text.StartsWith("cmd:");
        if (isCommand)
        {
            if (Text == Language.Current.GetValue("Cmd_ActivateExpansion1"))
            {
                // Only the host saves to Autosave_Conversion.sav and loads that file back at once;
                // other clients only set the flag. The expansion 2 branch below does the same with
                // key 2.
                Game.Instance.Options.EnabledExpansions[1] = true;
                if (Game.Instance.IsGameHost)
                {
                    string fileName = Configuration.GetLocalApplicationDataFolder() + "/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame(fileName, true);
                    Game.Instance.DoLoadGame(fileName);
                }
            }
            else if (Text == Language.Current.GetValue("Cmd_ActivateExpansion2"))
            {
                Game.Instance.Options.EnabledExpansions[2] = true;
                if (Game.Instance.IsGameHost)
                {
                    string fileName = Configuration.GetLocalApplicationDataFolder() + "/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame(fileName, true);
                    Game.Instance.DoLoadGame(fileName);
                }
            }
            else if (Text == Language.Current.GetValue("Cmd_AddPlotAvenger1"))
            {
                // The plot commands only set an option flag for the first or second AI player;
                // nothing is spawned here.
                Game.Instance.Options.FirstAIPlayerPlots[AIPlot.Avenger] = true;
            }
            else if (Text == Language.Current.GetValue("Cmd_AddPlotAvenger2"))
            {
                Game.Instance.Options.SecondAIPlayerPlots[AIPlot.Avenger] = true;
            }
            else
            {
                // An unknown command is reported through DebugText instead of throwing, unlike an
                // unknown cheat at the end of the method.
                Game.Instance.DebugText = "Unrecognized command: " + Text;
            }
        }
        else
        {
            // Set before any branch runs, so the game is marked even if the cheat's argument later
            // fails to parse or the cheat does nothing.
            Game.Instance.Options.HasUsedCheats = true;
            // The exact match must come before the prefix test below. Otherwise the bare cheat
            // would fall into the comma branch, split into one part and change nothing.
            if (Text == Language.Current.GetValue("Cheat_P10000Knowledge"))
            {
                player.StoredKnowledge += 10000;
            }
            else if(Text.StartsWith(Language.Current.GetValue("Cheat_P10000Knowledge")))
            {
                // Only the form "<cheat>,<amount>" is read; more or fewer commas do nothing.
                string[] args = Text.Split(',');
                if(args.Length == 2)
                { // right length
                    try { 
                        int amount = Convert.ToInt32(args[1]);
                        // The amount is clamped to [-50000, 50000], so ",80000" adds 50000 and
                        // ",-90000" subtracts 50000. A non-numeric or overflowing amount makes
                        // Convert.ToInt32 throw; the exception is swallowed and knowledge is
                        // unchanged.
                        if(amount < -50000)
                            amount = -50000;
                        else if(amount > 50000)
                            amount = 50000;
                        player.StoredKnowledge += amount;
                    } catch(Exception) { }
                } // right length
            }
            else if (Text == Language.Current.GetValue("Cheat_P100000Metal"))
            {
                player.StoredMetal += 100000;
            }
            else if (Text == Language.Current.GetValue("Cheat_P100000Crystal"))
            {
                player.StoredCrystal += 100000;
            }
            else if (Text == Language.Current.GetValue("Cheat_IVBomberStarship"))
            {
                BuyShip(ForegroundObjectType.BomberStarshipIV,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Text == Language.Current.GetValue("Cheat_M100AIProgress"))
            {
                // AI progress is changed through the static Player.IncrementAIProgression, not
                // through the issuing player, with a localized reason text.
                Player.IncrementAIProgression(-100, Language.Current.GetValue("AIPChangeDescription_Cheat"));
            }
            else if (Text == Language.Current.GetValue("Cheat_P100AIProgress"))
            {
                Player.IncrementAIProgression(100, Language.Current.GetValue("AIPChangeDescription_Cheat"));
            }
            else if (Text.StartsWith(Language.Current.GetValue("Cheat_P100AIProgress")))
            {
                // Uses the same comma form as the knowledge cheat: the text must split into
                // exactly two parts, or nothing happens.
                string[] args = Text.Split(',');
                if (args.Length == 2)
                { // right length
                    try
                    {
                        int amount = Convert.ToInt32(args[1]);
                        // Clamped to [-2000, 2000], so ",5000" adds 2000 and ",-2500" subtracts
                        // 2000. Parse failures are caught and ignored.
                        if (amount < -2000)
                            amount = -2000;
                        else if (amount > 2000)
                            amount = 2000;
                        Player.IncrementAIProgression(amount, Language.Current.GetValue("AIPChangeDescription_Cheat"));
                    }
                    catch (Exception) { }
                } // right length
            }
            else if (Text == Language.Current.GetValue("Cheat_NuclearMissiles"))
            {
                // Each call queues its own purchase, so this cheat yields one missile of each of
                // the three tiers.
                BuyShip(ForegroundObjectType.NuclearMissile,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
                BuyShip(ForegroundObjectType.NuclearMissileII,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
                BuyShip(ForegroundObjectType.NuclearMissileIII,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if(Text == Language.Current.GetValue("Cheat_ArmoredMissiles"))
            {
                // Every iteration sends a separate AIBuyShip command. BuyShip returns at once on
                // clients that are not the host, so only the host's run of this loop queues the
                // five purchases.
                for (int i = 0; i < 5; i++)
                {
                    BuyShip(ForegroundObjectType.ArmoredMissile,
                        PlayerNumber, Planet.PlanetNumber, placementLocation);
                }
            }
            else if(Text == Language.Current.GetValue("Cheat_CoreLeeches"))
            {
                // Fifty separate purchases, all at placementLocation. The fighter, bomber and
                // cruiser cheats below follow the same pattern.
                for (int i = 0; i < 50; i++)
                {
                    BuyShip(ForegroundObjectType.CoreLeech,
                        PlayerNumber, Planet.PlanetNumber, placementLocation);
                }
            }
            else if(Text == Language.Current.GetValue("Cheat_IVFighters"))
            {
                for (int i = 0; i < 50; i++)
                {
                    BuyShip(ForegroundObjectType.FighterIV,
                        PlayerNumber, Planet.PlanetNumber, placementLocation);
                }
            }
            else if(Text == Language.Current.GetValue("Cheat_IVBombers"))
            {
                for (int i = 0; i < 50; i++)
                {
                    BuyShip(ForegroundObjectType.BomberIV,
                        PlayerNumber, Planet.PlanetNumber, placementLocation);
                }
            }
            else if(Text == Language.Current.GetValue("Cheat_IVCruisers"))
            {
                for (int i = 0; i < 50; i++)
                {
                    BuyShip(ForegroundObjectType.CruiserIV,
                        PlayerNumber, Planet.PlanetNumber, placementLocation);
                }
            }
            else if(Text == Language.Current.GetValue("Cheat_CoreCruisers"))
            {
                for (int i = 0; i < 50; i++)
                {
                    BuyShip(ForegroundObjectType.CoreBattleCruiser,
                        PlayerNumber, Planet.PlanetNumber, placementLocation);
                }
            }
            else if (Text == Language.Current.GetValue("Cheat_ScoutAllPlanets"))
            {
                // Marks every planet in the game as scouted at the current game second, not only
                // the issuer's.
                foreach (Planet p in Game.Instance.planets)
                {
                    p.LastScoutedGameSecond = Game.Instance.GameSecond;
                }
            }
            else if (Text == Language.Current.GetValue("Cheat_IIEngineers"))
            {
                for (int i = 0; i < 10; i++)
                {
                    BuyShip(ForegroundObjectType.EngineerDroneII,
                        PlayerNumber, Planet.PlanetNumber, placementLocation);
                }
            }
            else if (Text == Language.Current.GetValue("Cheat_IIReactors"))
            {
                for (int i = 0; i < 10; i++)
                {
                    // The expansion test is repeated on each of the ten iterations. With key 1
                    // present all ten purchases are ZenithPowerGenerator; otherwise they are
                    // EnergyReactorII.
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        BuyShip(ForegroundObjectType.ZenithPowerGenerator,
                            PlayerNumber, Planet.PlanetNumber, placementLocation);
                    }
                    else
                    {
                        BuyShip(ForegroundObjectType.EnergyReactorII,
                            PlayerNumber, Planet.PlanetNumber, placementLocation);
                    }
                }
            }
            else if(Text == Language.Current.GetValue("Cheat_NoShipCaps"))
            {
                // This and the parasite cheat only change Game.Instance.Options, not the issuing
                // player.
                Game.Instance.Options.UseShipCap = false;
            }
            else if(Text == Language.Current.GetValue("Cheat_NoParasitingCaps"))
            {
                Game.Instance.Options.ParasitesSkipShipCap = true;
            }
            else if(Text == Language.Current.GetValue("Cheat_AdvancedFat"))
            {
                BuyShip(ForegroundObjectType.AdvancedFactory,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if(Text == Language.Current.GetValue("Cheat_CoreOfTheStar"))
            {
                BuyShip(ForegroundObjectType.CoreStarship,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if(Text == Language.Current.GetValue("Cheat_ActivateTheOmega"))
            {
                BuyShip(ForegroundObjectType.OmegaDrive,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if(Text == Language.Current.GetValue("Cheat_Arena"))
            {
                // Besides making the issuer omnipotent, this turns off ship caps, researches the
                // techs, unlocks every bonus ship type, and then makes every AI-type player
                // omnipotent as well.
                player.IsOmnipotent = true;
                Game.Instance.Options.UseShipCap = false;
                // Loops every tech from UnlockSensor up to, but not including, Length, so it
                // depends on that enum order.
                for (TechType type = TechType.UnlockSensor; type < TechType.Length; type++)
                {
                    player.ResearchTech(type, true);
                }
                foreach (ShipType shipType in DatabaseContent.AllBonusShipTypes)
                {
                    player.UnlockBonusShipType(shipType);
                }
                foreach (Player p in Game.Instance.players)
                {
                    if (p.Type == PlayerType.AI)
                    {
                        p.IsOmnipotent = true;
                    }
                }
            }
            else if(Text == Language.Current.GetValue("Cheat_SpawnAngryColonists"))
            {
                // Each spawn cheat switches on its minor faction option first and then has
                // players[8] spawn on this planet.
                Game.Instance.Options.AIMinorFactions[AIMinorFaction.HumanColonyRebellions] = true;
                Game.Instance.players[8].SpawnRebelColony(Planet);
            }
            else if(Text == Language.Current.GetValue("Cheat_SpawnVagabonds"))
            {
                int amount = 100;
                Game.Instance.Options.AIMinorFactions[AIMinorFaction.HumanMarauders] = true;
                // amount starts at 100 and is passed both by reference and by value; any change
                // the call makes to it is not read afterwards.
                Game.Instance.players[8].SpawnMarauders(Planet, ref amount, amount, 80000);
            }
            else if(Text == Language.Current.GetValue("Cheat_SpawnTheConners"))
            {
                int amount = 100;
                Game.Instance.Options.AIMinorFactions[AIMinorFaction.HumanResistanceFighters] = true;
                Game.Instance.players[8].SpawnResistanceFighters(Planet, ref amount, amount, 80000);
            }
            else if(Text == Language.Current.GetValue("Cheat_ImmediatelySpawnCPA"))
            {
                // These cheats only set flags on players[8]; no spawn happens inside RunCheat.
                Game.Instance.players[8].ForceCPAOnNextCheck = true;
            }
            else if(Text.StartsWith(Language.Current.GetValue("Cheat_ImmediatelySpawnWave")))
            {
                // The forced-wave flag is set even when the arguments are missing or bad; only the
                // wave's type and size depend on the parse below.
                Game.Instance.players[8].ForceWaveOnNextCheck = true;
                string[] args = Text.Split(',');
                // Arguments are read only in the form "<cheat>,<type>,<amount>". Any other comma
                // count leaves ForceWaveFGObjectType and ForceWaveAmount as they were.
                if(args.Length == 3)
                {
                    ForegroundObjectType waveType = ForegroundObjectType.None;
                    int amount = -1;
                    string strWaveType = args[1].Trim();
                    string strAmount = args[2].Trim();
                    bool hasWaveType = false;
                    bool hasAmount = false;
                    // "any" counts as a valid type while waveType stays None, so ",any,20" forces
                    // a wave of 20 with no fixed type.
                    if (strWaveType.Equals("any", StringComparison.InvariantCultureIgnoreCase))
                    {
                        hasWaveType = true;
                    }
                    else
                    {
                        try
                        { // try parse
                            // Type names are parsed ignoring case. An unknown name throws, the
                            // UnitTypes lookup can throw too, and both cases leave hasWaveType
                            // false. A found entry that is null is also rejected.
                            waveType =
                                (ForegroundObjectType)Enum.Parse(
                                    typeof(ForegroundObjectType), strWaveType, true);
                            ForegroundUnitType foundType =
                                Game.Instance.players[8].UnitTypes[waveType];
                            if (foundType != null)
                            {
                                hasWaveType = true;
                            }
                        }
                        catch (Exception)
                        {
                            hasWaveType = false;
                        }
                    }

                    // The amount is parsed only after the type has been accepted.
                    if (hasWaveType)
                    { // now try getting amount
                        try
                        {
                            amount = Convert.ToInt32(strAmount);
                            hasAmount = true;
                        }
                        catch(Exception)
                        {
                            hasAmount = false;
                        }
                    }
                    // Both parts must parse. Otherwise the forced type and amount are reset to
                    // None and -1, so stale values from an earlier wave cheat do not remain.
                    if (hasWaveType && hasAmount)
                    {
                        Game.Instance.players[8].ForceWaveFGObjectType = waveType;
                        Game.Instance.players[8].ForceWaveAmount = amount;
                    }
                    else
                    {
                        Game.Instance.players[8].ForceWaveFGObjectType = 
                            ForegroundObjectType.None;
                        Game.Instance.players[8].ForceWaveAmount = -1;
                    }
                }
            }
            else if(Text == Language.Current.GetValue("Cheat_ImmediatelySpawnMassiveCPA"))
            {
                // The massive variant sets the same next-check flag as the normal one, plus
                // ForceMassiveCPA.
                Game.Instance.players[8].ForceCPAOnNextCheck = true;
                Game.Instance.players[8].ForceMassiveCPA = true;
            }
            else if(Text == Language.Current.GetValue("Cheat_ForceNormalMarauderSpawn"))
            {
                Game.Instance.players[8].ForceMarauderSpawnOnNextCheck = true;        
            }
            else if(Text == Language.Current.GetValue("Cheat_ForceNormalResistanceSpawn"))
            {
                Game.Instance.players[8].ForceResistanceSpawnOnNextCheck = true;
            }

            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_BustedTeensy"))
            {
                // Each expansion cheat repeats the ContainsKey(1) test. Without key 1 these texts
                // fall through to the final else and throw.
                BuyShip(ForegroundObjectType.BlackWidowGolemBroken,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_Teensy"))
            {
                BuyShip(ForegroundObjectType.BlackWidowGolem,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_BustedOhm"))
            {
                BuyShip(ForegroundObjectType.ArmoredGolemBroken,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_Ohm"))
            {
                BuyShip(ForegroundObjectType.ArmoredGolem,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_BustedShinra"))
            {
                BuyShip(ForegroundObjectType.ArtilleryGolemBroken,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_Shinra"))
            {
                BuyShip(ForegroundObjectType.ArtilleryGolem,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_BustedCurse"))
            {
                BuyShip(ForegroundObjectType.CursedGolemBroken,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_Curse"))
            {
                BuyShip(ForegroundObjectType.CursedGolem,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_BustedTroll"))
            {
                BuyShip(ForegroundObjectType.RegeneratorGolemBroken,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_Troll"))
            {
                BuyShip(ForegroundObjectType.RegeneratorGolem,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_BustedAndTheHegemon"))
            {
                BuyShip(ForegroundObjectType.HiveGolemBroken,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_AndTheHegemon"))
            {
                BuyShip(ForegroundObjectType.HiveGolem,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_BustedZombieBots"))
            {
                BuyShip(ForegroundObjectType.BotnetGolemBroken,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_ZombieBots"))
            {
                BuyShip(ForegroundObjectType.BotnetGolem,
                    PlayerNumber, Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_GoGoTradePact"))
            {
                // The trade ship is bought for player 8 through the minor-faction purchase, after
                // the faction option is switched on, as that method's summary advises.
                Game.Instance.Options.AIMinorFactions[AIMinorFaction.ZenithTraders] = true;
                BuyShipMinorFaction(ForegroundObjectType.ZenithTradeShip, 8,
                    Planet.PlanetNumber, placementLocation);
            }
            else if(Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_SpawnMiners"))
            {
                Game.Instance.Options.AIMinorFactions[AIMinorFaction.ZenithMiners] = true;
                Game.Instance.players[8].SpawnMiningGolem(Planet);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_CallingMrMiles"))
            {
                Game.Instance.Options.AIMinorFactions[AIMinorFaction.ZenithDysonSphere] = true;
                // Unlike the trade ship, this golem and the next one are bought for player 0.
                BuyShipMinorFaction(ForegroundObjectType.DysonSphereGolem, 0,
                    Planet.PlanetNumber, placementLocation);
            }
            else if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) &&
              Text == Language.Current.GetValue("Cheat_InvokeUnicron"))
            {
                Game.Instance.Options.AIMinorFactions[AIMinorFaction.ZenithDevourer] = true;
                BuyShipMinorFaction(ForegroundObjectType.DevourerGolem, 0,
                    Planet.PlanetNumber, placementLocation);
            }
            else
            {
                // Any cheat text that reaches RunCheat but matches no branch throws, so
                // CheckCheat's lists must stay in step with this chain.
                throw new Exception("Unrecognized cheat: " + Text);
            }
        }
    } // RunCheat
    #endregion

    #region BuyShip
    /// <summary>
    /// Issue a manual request to the Game Commander to buy a ship.
    /// </summary>
    public static void BuyShip(ForegroundObjectType BuyType, int PlayerNumber,
        int PlanetNumber, ZenmevelPoint PlacementLocation)
    { // BuyShip
        // Only the host issues the purchase; on other clients this method does nothing.
        if(!Game.Instance.IsGameHost)
            return;
        GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
        // Fill packs -1, the type as an int, the player, the planet, the placement X and Y, and
        // -33. BuyShipMinorFaction differs only by passing -97 as the last value.
        command.Fill(-1, (int)BuyType, PlayerNumber, PlanetNumber, 
            PlacementLocation.X, PlacementLocation.Y, -33);
        Game.Instance.RequestGameCommand(command);
    } // BuyShip
    #endregion

    #region BuyShipMinorFaction

    /// <summary>
    /// This will cause the CommandCompletion to manually buy a ship, finishing
    /// up under minor faction WITHOUT CHECKING TO SEE IF IT SHOULD.  Probably the
    /// safest way to do this, and consistent, actually, is to set the minor faction
    /// active value to true.  If you don't do this, the AI may well end up repairing
    /// the new ship and paying for its upkeep.  Perhaps this is desirable in certain
    /// situations?  Whatever.
    /// </summary>
    public static void BuyShipMinorFaction(ForegroundObjectType BuyType, int PlayerNumber,
    int PlanetNumber, ZenmevelPoint PlacementLocation)
    { // BuyShipMinorFaction
        // Host-only, like BuyShip.
        if (!Game.Instance.IsGameHost)
            return;
        GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
        // The last value, -97, is the only thing that separates this request from a normal BuyShip
        // purchase.
        command.Fill(-1, (int)BuyType, PlayerNumber, PlanetNumber,
            PlacementLocation.X, PlacementLocation.Y, -97);
        Game.Instance.RequestGameCommand(command);
    } // BuyShipMinorFaction
    #endregion
} // Cheats
