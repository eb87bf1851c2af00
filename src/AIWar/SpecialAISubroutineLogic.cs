/*
 * Runs the per-frame main-thread logic for AI subroutine objects: charging spawners and
 * construction modules, spawning drones for hybrid hives, and maturing subroutine avatars. Charge
 * builds by 4 per call, or 8 on a full cold storage planet, and the object acts when it reaches
 * its threshold. Spawning and placement commands are requested only on the game host, but charges
 * are reset on every machine. The avatar logic forwards to the construction module logic while the
 * avatar's head mission is a build or colonize mission on its current planet.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    public static partial class SpecialAISubroutineLogic
    {
        public const bool USE_TESTING_VALUES_FOR_HYBRIDS = false;

        /// <summary>
        /// Static scratch lists rebuilt on each hybrid-hive spawn, so this logic must not run for
        /// two spawners at once.
        /// </summary>
        static readonly List<ShipType> CheckForSpawn_PossibleSpawnShipTypes = new List<ShipType>();
        static readonly List<ForegroundUnitType> CheckForSpawn_PossibleSpawnTypes = new List<ForegroundUnitType>();
        static readonly List<ForegroundUnitType> CheckForSpawn_PossibleMkISpawnTypes = new List<ForegroundUnitType>();
        static readonly List<ForegroundUnitType> CheckForSpawn_PossibleMkIISpawnTypes = new List<ForegroundUnitType>();
        static readonly List<ForegroundUnitType> CheckForSpawn_PossibleMkIIISpawnTypes = new List<ForegroundUnitType>();

        /// <summary>
        /// Handles two kinds of spawner. Auto-create factories only accumulate charge here. Hybrid
        /// hive spawners, once charged, request one drone for each allied hive on the planet that
        /// has room.
        /// </summary>
        public static void ProcessSpawnerMainThreadLogic( ForegroundObject Spawner )
        {
            // The first branch covers types with a non-empty outside-possibility list and no
            // abstracted points per ship. Once their charge reaches the threshold, this method
            // does nothing more for them.
            if( Spawner.UnitData.AutoCreatesOutsidePossibilities != null &&
               Spawner.UnitData.AbstractedAutoFactoryBuildPointsPerShip <= 0 &&
               Spawner.UnitData.AutoCreatesOutsidePossibilities.Length >= 1 && Spawner.UnitData.AutoCreatesOutsidePossibilities[ 0 ] != ForegroundObjectType.None
                )
            {
                //Drone, builder, and module factories
                if( Spawner.BuildPointsGathered < Spawner.UnitData.AutoCreateAtBuildPointCount )
                {
                    if( Spawner.CurrentPlanet != null && Spawner.CurrentPlanet.IsFullColdStorage )
                        Spawner.BuildPointsGathered += 8;
                    else
                        Spawner.BuildPointsGathered += 4;
                    // Returning right after charging means even the threshold check waits for a
                    // later call.
                    return;
                }
            }
            else if( Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives != 0 )
            {
                //Hybrid Hive making ships of the stated tech level (which are also separate ForegroundUnitTypes...sigh)
                if( Spawner.CurrentRollup == null || Spawner.Player == null )
                    return;

                // Example: with a threshold of 40, charging takes 10 calls normally and 5 on a
                // full cold storage planet.
                if( Spawner.BuildPointsGathered < Spawner.UnitData.AutoCreateAtBuildPointCount )
                {
                    if( Spawner.CurrentPlanet != null && Spawner.CurrentPlanet.IsFullColdStorage )
                        Spawner.BuildPointsGathered += 8;
                    else
                        Spawner.BuildPointsGathered += 4;
                    return;
                }

                // With 100 or more enemy military non-mine units on the planet, this returns
                // without resetting the charge. The spawner therefore stays charged and can spawn
                // as soon as the count drops.
                if (Spawner.CurrentRollup.EnemyMilitaryNonMines.Count >= 100)
                    return;

                // Non-host machines and planets without allied hybrid hives skip spawning but
                // still reach the reset at the end, keeping the charge counter in step across
                // machines.
                if (Spawner.CurrentRollup.AlliedHybridHives.Count > 0 && Game.Instance.IsGameHost)
                {
                    //get all the possible ship spawn possibilities
                    CheckForSpawn_PossibleSpawnShipTypes.Clear();
                    // Fighter, Bomber and Cruiser are always eligible. Bonus ship types are added
                    // only when the player's unlocked flag is true.
                    CheckForSpawn_PossibleSpawnShipTypes.Add(ShipType.Fighter);
                    CheckForSpawn_PossibleSpawnShipTypes.Add(ShipType.Bomber);
                    CheckForSpawn_PossibleSpawnShipTypes.Add(ShipType.Cruiser);
                    foreach (KeyValuePair<ShipType, bool> entry in Spawner.Player.UnlockedBonusShipTypes)
                    {
                        if (entry.Value)
                            CheckForSpawn_PossibleSpawnShipTypes.Add(entry.Key);
                    }

                    //now do the complicated task of get ALL ships from the player matching those, as well... ugh.
                    CheckForSpawn_PossibleSpawnTypes.Clear();
                    CheckForSpawn_PossibleMkISpawnTypes.Clear();
                    CheckForSpawn_PossibleMkIISpawnTypes.Clear();
                    CheckForSpawn_PossibleMkIIISpawnTypes.Clear();
                    for (int i = 0; i < CheckForSpawn_PossibleSpawnShipTypes.Count; i++)
                    {
                        ShipType shipType = CheckForSpawn_PossibleSpawnShipTypes[i];
                        // Walks every ForegroundObjectType value from Fighter up to, but not
                        // including, 858, keeping those in the player's UnitTypes whose ShipType
                        // matches.
                        for (ForegroundObjectType type = ForegroundObjectType.Fighter; (int)type < 858; type = (ForegroundObjectType)((int)type + 1))
                        {
                            if (Spawner.Player.UnitTypes.ContainsKey(type))
                            {
                                ForegroundUnitType CheckType = Spawner.Player.UnitTypes[type];
                                if (CheckType.ShipType == shipType)
                                {
                                    // One pass fills four lists. The first holds ships of exactly
                                    // the spawner's tech level. The per-mark lists hold level-1,
                                    // level-2 and level-3 ships, each only when the spawner's
                                    // level is at least that mark.
                                    if (CheckType.ShipLevel == Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives)
                                    {
                                        CheckForSpawn_PossibleSpawnTypes.Add(CheckType);
                                    }
                                    if (Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives >= 1 && CheckType.ShipLevel == 1)
                                    {
                                        CheckForSpawn_PossibleMkISpawnTypes.Add(CheckType);
                                    }
                                    if (Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives >= 2 && CheckType.ShipLevel == 2)
                                    {
                                        CheckForSpawn_PossibleMkIISpawnTypes.Add(CheckType);
                                    }
                                    if (Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives >= 3 && CheckType.ShipLevel == 3)
                                    {
                                        CheckForSpawn_PossibleMkIIISpawnTypes.Add(CheckType);
                                    }
                                 }
                            }
                        }
                    }

                    // The early return skips the reset below, so the charge is zeroed here first,
                    // matching the non-host machines.
                    if (CheckForSpawn_PossibleSpawnTypes.Count <= 0)
                    {
                        Spawner.BuildPointsGathered = Mat.Zero;
                        return; //nothing of that tech level possible
                    }

                    //apply the subroutine's persona to determine which type of ship to create drones for
                    foreach (ForegroundObject Object in Spawner.CurrentRollup.AlliedHybridHives)
                    {
                        // Each allied hive chooses its own list by its subroutine maturity, so
                        // hives of different maturity on the same planet can get drones of
                        // different levels.
                        AISubroutineTypeData Data = AISubroutineTypeData.Dictionary[Object.SubroutineType];

                        // A hive counts as on a wormhole when its first queued command is a
                        // Wormhole command.
                        bool IsOnWormhole = Object.CurrentCommands != null &&
                            Object.CurrentCommands.Count > 0 &&
                            Object.CurrentCommands[0].Type == UnitCommandType.Wormhole;

                        ForegroundObjectType UnitSpawnType = ForegroundObjectType.None;

                        List<ForegroundUnitType> possibleSpawnTypes = null;
                        //Hybrids will spawn drones from a ship of a certain tech level (parameterized in their spawn data)
                        //This will typically be 1 greater than the matching tech level of the hive's matching Subroutine, and max at 3
                        //Except Subroutine MkIIIs which will thereby spawn Mk IVs.  These can only do so when not next to a planet that could spawn relevant data
                        if (Data.MaturityLevel >= Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives)
                        {
                            if (Data.MaturityLevel == Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives
                                || (IsOnWormhole == false && Data.MaturityLevel > Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives)
                                )
                            {
                                possibleSpawnTypes = CheckForSpawn_PossibleSpawnTypes;
                            }
                        }
                        else
                        {
                            if (Data.MaturityLevel == 1 && Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives >= 1)
                                possibleSpawnTypes = CheckForSpawn_PossibleMkISpawnTypes;
                            else if (Data.MaturityLevel == 2 && Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives >= 2)
                                possibleSpawnTypes = CheckForSpawn_PossibleMkIISpawnTypes;
                            else if (Data.MaturityLevel == 3 && Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives >= 3)
                                possibleSpawnTypes = CheckForSpawn_PossibleMkIIISpawnTypes;
                        }
                        if (possibleSpawnTypes != null)
                        {
                            // Player 8 reads FirstAIPlayerPlots and every other player number
                            // reads SecondAIPlayerPlots.
                            Dictionary<AIPlot, bool> dictionary = (Object.PlayerNumber == 8) ? Game.Instance.Options.FirstAIPlayerPlots : Game.Instance.Options.SecondAIPlayerPlots;
                            // PickUnitTypeForDrone may return null or a type of None. Either way
                            // no drone is requested for this hive.
                            ForegroundUnitType baseUnitTypeToBeCreated = Data.PickUnitTypeForDrone(possibleSpawnTypes, dictionary);
                            if (baseUnitTypeToBeCreated != null)
                            {
                                UnitSpawnType = baseUnitTypeToBeCreated.Type;
                                if (UnitSpawnType != ForegroundObjectType.None)
                                {
                                    // A hive with no coordinated-ship list counts as empty. Drones
                                    // stop once the count reaches MaximumCoordinatedDrones.
                                    if (Object.CoordinatedShips == null || Object.CoordinatedShips.Count < Data.MaximumCoordinatedDrones)
                                    {
                                        GameCommand comm = GameCommand.Create(GameCommandType.AutoCreateDroneForHybridHive, false);
                                        comm.Fill(-1, Spawner.FGObjectNumber, (int)UnitSpawnType, Object.FGObjectNumber);
                                        Game.Instance.RequestGameCommand(comm);
                                    }
                                }
                            }
                        }
                    }//end foreach object

                }//end timer to check for creation

                // Reached by every path that passed the charge and enemy checks, including
                // non-host machines, so one charge yields at most one round of drone requests.
                Spawner.BuildPointsGathered = Mat.Zero;
            }//end if hybrid hive of this tech level
        }//end logic method

        /// <summary>
        /// Adds 100 maturity experience per interval of more than 10 game seconds and swaps the
        /// avatar to a matured subroutine type when the threshold is met. It then charges the
        /// avatar's construction modules while a build or colonize mission targets the planet it is
        /// on.
        /// </summary>
        public static void ProcessSubroutineAvatarMainThreadLogic(ForegroundObject SubroutineAvatar)
        {
            // Avatars without a subroutine type do nothing, and neither does any avatar while the
            // unit relative chart is being exported.
            if (SubroutineAvatar == null || SubroutineAvatar.SubroutineType == AISubroutineType.None || Game.Instance.IsExportingUnitRelativeChart)
                return;

            //Increment maturity level
            if ((Game.Instance.GameSecond - SubroutineAvatar.LastGameSecond_SubroutineMaturityExperienceIncrement) > 10)
            {
                // At maturity level 5 or higher only the timestamp advances, so experience stops
                // accumulating.
                AISubroutineTypeData Data = AISubroutineTypeData.Dictionary[SubroutineAvatar.SubroutineType];
                if (Data.MaturityLevel >= 5)
                    SubroutineAvatar.LastGameSecond_SubroutineMaturityExperienceIncrement = Game.Instance.GameSecond;
                else
                {
                    // Example: with a requirement of 1000, ten increments of 100 reach it, taking
                    // at least 110 game seconds because each gap must exceed 10.
                    SubroutineAvatar.SubroutineMaturityExperiencePoints += 100;
                    SubroutineAvatar.LastGameSecond_SubroutineMaturityExperienceIncrement = Game.Instance.GameSecond;

                    //Check to mature the type
                    if (Data.CanMature && SubroutineAvatar.SubroutineMaturityExperiencePoints >= Data.RequiredMaturityExperiencePointsForMaturingOutOfThisType)
                    {
                        Dictionary<AIPlot, bool> dictionary = (SubroutineAvatar.PlayerNumber == 8) ? Game.Instance.Options.FirstAIPlayerPlots : Game.Instance.Options.SecondAIPlayerPlots;
                        // The target type depends on the AI player's plots, using
                        // FirstAIPlayerPlots for player 8 and SecondAIPlayerPlots otherwise. A
                        // result of None, or of the same type, leaves the avatar unchanged with
                        // its experience kept.
                        AISubroutineType newSubroutineType = Data.GetTypeToMatureTo(dictionary);
                        if (SubroutineAvatar.SubroutineType != newSubroutineType && newSubroutineType != AISubroutineType.None)
                        {
                            SubroutineAvatar.SubroutineType = newSubroutineType;
                            // Maturing resets experience and clears the mission queue, since
                            // missions were planned for the old type's capabilities.
                            SubroutineAvatar.SubroutineMaturityExperiencePoints = 0;
                            SubroutineAvatar.SubroutineMissions?.Clear();
                            // Only the host flags the avatar for an AI refresh.
                            if (Game.Instance.IsGameHost)
                            {
                                SubroutineAvatar.IsAIRefreshNeeded = true;
                            }
                        }
                    }
                }
            }

            //Consider building installations / construction modules
            if (SubroutineAvatar.CurrentPlanet != null
                && SubroutineAvatar.SubroutineMissions != null
                && SubroutineAvatar.SubroutineMissions.Count > 0
                && SubroutineAvatar.SubroutineMissions[0].MissionLocationPlanetNumber == SubroutineAvatar.CurrentPlanet.PlanetNumber)
            {
                // Only build and colonize missions whose location is the avatar's current planet
                // charge modules, so a unit traveling to its build planet builds nothing on the
                // way.
                if (SubroutineAvatar.SubroutineMissions[0].MissionType == AISubroutineMission.BuildDefensiveStructure
                    || SubroutineAvatar.SubroutineMissions[0].MissionType == AISubroutineMission.BuildSubroutineFacility
                    || SubroutineAvatar.SubroutineMissions[0].MissionType == AISubroutineMission.ColonizePlanet)
                {
                    foreach (ForegroundObject Module in SubroutineAvatar.Modules)
                    {
                        if (Module == null)
                            continue;
                        // Modules without a charge time are skipped here, and
                        // ProcessConstructionModuleMainThreadLogic repeats the same guard.
                        if (Module.UnitData.ConstructionModuleChargeTime <= 0)
                            continue;

                        ProcessConstructionModuleMainThreadLogic(Module);
                    }
                }
            }
        }//end method

        /// <summary>
        /// Charges a construction module by 4, or 8 on a full cold storage planet. At the charge
        /// time, the host requests placement of one result set near a chosen point, and every
        /// machine removes the module and resets its charge.
        /// </summary>
        public static void ProcessConstructionModuleMainThreadLogic( ForegroundObject ConstructionModule )
        {
            // A module with zero or negative charge time never charges or fires.
            if (ConstructionModule.UnitData.ConstructionModuleChargeTime <= 0)
                return;

            //Recharge the construction module...
            if( ConstructionModule.CurrentPlanet != null && ConstructionModule.CurrentPlanet.IsFullColdStorage )
                ConstructionModule.BuildPointsGathered += 8;
            else
                ConstructionModule.BuildPointsGathered += 4;

            // Example: a charge time of 100 takes 25 calls normally and 13 on a full cold storage
            // planet.
            if( ConstructionModule.BuildPointsGathered >= ConstructionModule.UnitData.ConstructionModuleChargeTime )
            {

                //Get it to pop out the stuff!
                if( Game.Instance.IsGameHost )
                {
                    //Get all the objects we need to pop out
                    ForegroundObjectType[] ObjectsToPopOut;
                    // A single result set is used directly. Otherwise one is drawn with
                    // Configuration.PermanentRandom from all the sets.
                    if( ConstructionModule.UnitData.ConstructionModulePossibleResults.Length == 1 )
                        ObjectsToPopOut = ConstructionModule.UnitData.ConstructionModulePossibleResults[ 0 ];
                    else
                        ObjectsToPopOut = ConstructionModule.UnitData.ConstructionModulePossibleResults[ Configuration.PermanentRandom.Next( 0, ConstructionModule.UnitData.ConstructionModulePossibleResults.Length ) ];

                    // OffsetRadius comes from the first object in the set, taking the first
                    // positive value among force field radius and counter shooter radius, then
                    // attack range. It stays 0 when the set is empty or the type is unknown, so
                    // the wormhole-pair test below can never pass.
                    int OffsetRadius = 0;
                    //Figure out the radius of their protective bubbles
                    if( ObjectsToPopOut.Length > 0 && DatabaseContent.UnitTypes.ContainsKey( ObjectsToPopOut[ 0 ] ) )
                    {
                        ForegroundUnitType baseUnitTypeToBeCreated = DatabaseContent.UnitTypes[ ObjectsToPopOut[ 0 ] ];
                        if( baseUnitTypeToBeCreated.MaxForceFieldRadius > 0 )
                            OffsetRadius = baseUnitTypeToBeCreated.MaxForceFieldRadius;
                        else if( baseUnitTypeToBeCreated.CounterShooterRadius > 0 )
                            OffsetRadius = baseUnitTypeToBeCreated.CounterShooterRadius;
                        else
                            OffsetRadius = baseUnitTypeToBeCreated.AttackRange;
                    }

                    //Place the stuff somewhere
                    ZenmevelPoint destination = ZenmevelPoint.Create( 0, 0 );
                    // Placement preference: the midpoint of the first pair of distinct wormholes
                    // closer than OffsetRadius, then the planet's OrbitalCommandStation location,
                    // then the fixed point (4000, 4000).
                    bool DestinationSet = false;
                    if( ConstructionModule.CurrentPlanet != null && ConstructionModule.CurrentRollup != null )
                    {
                        //Find a wormhole... we prefer ones with other wormholes near it, so you see hives being spawned in the middle of other wormholes, etc
                        foreach( OtherObject Wormhole in ConstructionModule.CurrentPlanet.FgWormholes )
                        {
                            foreach( OtherObject OtherWormhole in ConstructionModule.CurrentPlanet.FgWormholes )
                            {
                                if( ( Wormhole != OtherWormhole ) && ( Mat.VeryBasicWrongRange( Wormhole.LocationCenter, OtherWormhole.LocationCenter ) < OffsetRadius ) )
                                {
                                    // Shifting the coordinate sum right by one halves it. For
                                    // example, X values 1000 and 3000 give a midpoint X of 2000.
                                    destination.X = ( Wormhole.LocationCenter.X + OtherWormhole.LocationCenter.X ) >> 1;
                                    destination.Y = ( Wormhole.LocationCenter.Y + OtherWormhole.LocationCenter.Y ) >> 1;
                                    DestinationSet = true;
                                    break;
                                }
                            }
                            // Stops the outer loop after the first qualifying pair so that the
                            // chosen midpoint is not overwritten.
                            if( DestinationSet )
                                break;
                        }//end foreach wormhole
                        //No wormhole next to another wormhole, okay then put it near the OCS
                        if( !DestinationSet && ConstructionModule.CurrentPlanet.OrbitalCommandStation != null )
                        {
                            destination = ConstructionModule.CurrentPlanet.OrbitalCommandStation.LocationCenter;
                            DestinationSet = true;
                        }
                    }
                    if( !DestinationSet )
                    {
                        destination.X = 4000;
                        destination.Y = 4000;
                    }

                    //Issue commands to place it
                    foreach( ForegroundObjectType ObjectType in ObjectsToPopOut )
                    {
                        GameCommand comm = GameCommand.Create( GameCommandType.PlaceNewShip, false );
                        // Every object in the set is placed at the same destination point, for the
                        // module's owner and current planet.
                        comm.Fill( -1, -1, (int)ObjectType, ConstructionModule.PlayerNumber, ConstructionModule.CurrentPlanet.PlanetNumber, destination.X, destination.Y, 0, 0, 0 );
                        Game.Instance.RequestGameCommand( comm );
                    }
                }//end if we're the host and should be issueing the PlaceNewShip commands we need

                // The module is consumed by firing, and both this and the reset run on all
                // machines, not only on the host.
                ConstructionModule.SetToBeRemoved( true, false );
                ConstructionModule.BuildPointsGathered = Mat.Zero;
            }
        }//end method
    }
}
