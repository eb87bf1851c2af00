using System;
using System.Collections.Generic;

public static class SpecialAISubroutineLogic
{
    public static readonly bool USE_TESTING_VALUES_FOR_HYBRIDS = false;
    private static readonly List<ShipType> CheckForSpawn_PossibleSpawnShipTypes = new List<ShipType>();
    private static readonly List<ForegroundUnitType> CheckForSpawn_PossibleSpawnTypes = new List<ForegroundUnitType>();
    private static readonly List<ForegroundUnitType> CheckForSpawn_PossibleMkISpawnTypes = new List<ForegroundUnitType>();
    private static readonly List<ForegroundUnitType> CheckForSpawn_PossibleMkIISpawnTypes = new List<ForegroundUnitType>();
    private static readonly List<ForegroundUnitType> CheckForSpawn_PossibleMkIIISpawnTypes = new List<ForegroundUnitType>();
    private static readonly HybridOngoingMissionDataTable OngoingHybridMissionData = new HybridOngoingMissionDataTable();
    private static readonly List<ForegroundObjectType> IssueAnyCommandsNecessaryToFurtherMission_PossibleModuleTypesToBuild = new List<ForegroundObjectType>();

    /// <summary>
    /// Maintains a table of the initial missions for hybrids, keyed by experience level.
    /// </summary>
    public static Dictionary<int, List<AISubroutineMissionDescription>> InitialMissionTable = null;

    private static readonly List<RefPair<AIPlanet, int>> PlanMission_PotentialDefendPlanets = new List<RefPair<AIPlanet, int>>();
    private static readonly List<RefPair<AIPlanet, int>> PlanMission_PotentialAttackPlanets = new List<RefPair<AIPlanet, int>>();
    private static readonly List<RefPair<AIPlanet, int>> PlanMission_PotentialRecolonizePlanets = new List<RefPair<AIPlanet, int>>();
    private static readonly List<RefPair<AIPlanet, int>> PlanMission_PotentialBuildDefensiveStructuresPlanets = new List<RefPair<AIPlanet, int>>();
    private static readonly List<RefPair<AIPlanet, int>> PlanMission_PotentialBuildHybridFacilitiesPlanets = new List<RefPair<AIPlanet, int>>();

    private static readonly ForegroundObjectType[] DroneSpawners = new ForegroundObjectType[] {ForegroundObjectType.SubroutineMkIDroneSpawner,
                                                                                                ForegroundObjectType.SubroutineMkIIDroneSpawner,
                                                                                                ForegroundObjectType.SubroutineMkIIIDroneSpawner,
                                                                                                ForegroundObjectType.SubroutineMkIVDroneSpawner};
    private static readonly ForegroundObjectType[] EquipmentModuleFactories = new ForegroundObjectType[] {ForegroundObjectType.SubroutineMkIEquipmentModuleFactory,
                                                                                                ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory,
                                                                                                ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory,
                                                                                                ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory};
    private static readonly ForegroundObjectType[] ConstructionModuleFactories = new ForegroundObjectType[] {ForegroundObjectType.SubroutineMkIConstructionModuleFactory,
                                                                                                ForegroundObjectType.SubroutineMkIIConstructionModuleFactory,
                                                                                                ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory,
                                                                                                ForegroundObjectType.SubroutineMkIVConstructionModuleFactory};

    /// <summary>
    /// This is called for each spawner of subroutine ships on the AI team's melee player during CoreLogicPerFrame
    /// </summary>
    /// <param name="Spawner"></param>
    public static void ProcessSpawnerMainThreadLogic(ForegroundObject Spawner)
    {
        // A spawner only takes this branch when it names at least one outside product and the
        // abstracted per-ship build points are not used. A first entry of None sends it to the
        // hybrid-hive branch or nowhere.
        if (Spawner.UnitData.AutoCreatesOutsidePossibilities != null
            && Spawner.UnitData.AbstractedAutoFactoryBuildPointsPerShip <= 0
            && Spawner.UnitData.AutoCreatesOutsidePossibilities.Length >= 1
            && Spawner.UnitData.AutoCreatesOutsidePossibilities[0] != ForegroundObjectType.None)
        {
            // This is a Drone Spawner or Equipment Module Constructor.

            if (Spawner.InternalBuildPoints < Spawner.UnitData.AutoCreateAtBuildPointCount)
            {
                // Build points charge at 20 per call, or 40 on a planet in full cold storage. For
                // example, with AutoCreateAtBuildPointCount of 400, charging takes 20 calls
                // normally and 10 in cold storage.
                if (Spawner.CurrentPlanet != null && Spawner.CurrentPlanet.IsFullColdStorage)
                {
                    Spawner.InternalBuildPoints += 40;
                }
                else
                {
                    Spawner.InternalBuildPoints += 20;
                }
                // The charging call does nothing else. Production is checked only on a later call
                // once the threshold is reached.
                return;
            }

            // With no rollup, or 100 or more enemy military non-mines present, points stay full
            // and production waits. Spawning resumes on the first call after the condition clears.
            if (Spawner.CurrentRollup == null || Spawner.CurrentRollup.EnemyMilitaryNonMines.Count >= 100)
            {
                return;
            }

            // Check whether the Subroutine spawner's producing subroutines are at the soft cap for number of subroutines of that particular type
            int SubroutineSoftCap;
            // The testing flag replaces the whole planet-based cap with a fixed 25, including the
            // hard cap.
            if (SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS)
            {
                SubroutineSoftCap = 25;
            }
            else
            {
                // The base cap is planets times the difficulty modifier divided by 4, in
                // fixed-point. With 80 non-obstacle planets and a modifier of 1, it comes to 20.
                SubroutineSoftCap = ((FInt)Game.Instance.Options.TotalNonObstaclePlanets
                                        * Game.Instance.Options.TotalSpecialDifficultyModifier
                                        / (FInt)4).IntValue;
                // The hard cap is fixed from the base value before any per-spawner bonus. In the
                // example above it is 80.
                int hardCap = SubroutineSoftCap * 4;
                if (Spawner.Player != null && Spawner.Player.UnitTypeCounts.ContainsKey(Spawner.Type))
                {
                    // Each spawner of this type the player owns adds 2 times the modifier. With 10
                    // spawners and a modifier of 1, the cap rises from 20 to 40, and the hard cap
                    // of 80 is reached at 30 spawners.
                    SubroutineSoftCap += (FInt.FromParts(2, 0) * Spawner.Player.UnitTypeCounts[Spawner.Type] * Game.Instance.Options.TotalSpecialDifficultyModifier).IntValue;
                }
                if (SubroutineSoftCap > hardCap)
                {
                    SubroutineSoftCap = hardCap;
                }
            }
            // The count checked is of the product type, not of the spawner type. A player with
            // none of the product yet is always under the cap.
            if (!Spawner.Player.UnitTypeCounts.ContainsKey(Spawner.UnitData.AutoCreatesOutsidePossibilities[0])
                    || Spawner.Player.UnitTypeCounts[Spawner.UnitData.AutoCreatesOutsidePossibilities[0]] < SubroutineSoftCap)
            {
                // Only the host issues the creation command. Every peer still zeroes the build
                // points below, so all peers stay in step.
                if (Game.Instance.IsGameHost)
                {
                    GameCommand createUnit = GameCommand.Create( GameCommandType.AutoCreateUnitOutside, false );
                    createUnit.Fill( -1, Spawner.FGObjectNumber );
                    Game.Instance.RequestGameCommand( createUnit );
                }
                // Points reset only when production was allowed. At the cap, points stay full, and
                // the spawner retries on every call without recharging.
                Spawner.InternalBuildPoints = 0;
            }
        }
        else if (Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives != 0)
        {
            // Both values are required below, so this spawner kind does nothing without them, not
            // even charge.
            if (Spawner.CurrentRollup == null || Spawner.Player == null)
            {
                return;
            }

            if (Spawner.InternalBuildPoints < Spawner.UnitData.AutoCreateAtBuildPointCount)
            {
                if (Spawner.CurrentPlanet != null && Spawner.CurrentPlanet.IsFullColdStorage)
                {
                    Spawner.InternalBuildPoints += 40;
                }
                else
                {
                    Spawner.InternalBuildPoints += 20;
                }
                return;
            }

            // Unlike the branch above, this check comes after charging, so points stay full while
            // the planet is crowded.
            if (Spawner.CurrentRollup.EnemyMilitaryNonMines.Count >= 100)
            {
                return;
            }
            
            // With no allied hive on the planet, or on a non-host, no drones are requested, but
            // the build points are still reset at the end of this branch.
            if (Spawner.CurrentRollup.AlliedHybridHives.Count > 0
                    && Game.Instance.IsGameHost)
            {
                // Check out whether we can use any ship types whatsoever. If we can't, skip it, because this will be a huge waste of time.
                CheckForSpawn_PossibleSpawnShipTypes.Clear();
                // Fighter, Bomber and Cruiser are always candidates. Bonus ship types are added
                // only if the player has unlocked them.
                CheckForSpawn_PossibleSpawnShipTypes.Add(ShipType.Fighter);
                CheckForSpawn_PossibleSpawnShipTypes.Add(ShipType.Bomber);
                CheckForSpawn_PossibleSpawnShipTypes.Add(ShipType.Cruiser);
                foreach (var pair in Spawner.Player.UnlockedBonusShipTypes)
                {
                    if(pair.Value)
                    {
                        CheckForSpawn_PossibleSpawnShipTypes.Add(pair.Key);
                    }
                }

                // Assign the possible types to spawn
                CheckForSpawn_PossibleSpawnTypes.Clear();
                // The exact-tech-level list and the MkI to MkIII lists are rebuilt on every spawn.
                // The lists are shared statics, so this code must run on one thread only.
                CheckForSpawn_PossibleMkISpawnTypes.Clear();
                CheckForSpawn_PossibleMkIISpawnTypes.Clear();
                CheckForSpawn_PossibleMkIIISpawnTypes.Clear();
                ForegroundUnitType unitType;
                foreach(ShipType shipType in CheckForSpawn_PossibleSpawnShipTypes)
                {
                    // This scans every object type from Fighter up to Max for each ship type. The
                    // enum order of Fighter and Max therefore bounds which units can be drones.
                    for(ForegroundObjectType type = ForegroundObjectType.Fighter; type < ForegroundObjectType.Length; type++)
                    {
                        if(Spawner.Player.UnitTypes.ContainsKey(type))
                        {
                            unitType = Spawner.Player.UnitTypes[type];
                            if(unitType.ShipType == shipType)
                            {
                                if(unitType.ShipLevel == Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives)
                                {
                                    CheckForSpawn_PossibleSpawnTypes.Add(unitType);
                                }
                                // A spawner of tech level N fills the lower-level lists only for
                                // levels up to N. For example, a level 2 spawner fills the MkI and
                                // MkII lists and leaves MkIII empty.
                                if(Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives >= 1 && unitType.ShipLevel == 1)
                                {
                                    CheckForSpawn_PossibleMkISpawnTypes.Add(unitType);
                                }
                                if(Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives >= 2 && unitType.ShipLevel == 2)
                                {
                                    CheckForSpawn_PossibleMkIISpawnTypes.Add(unitType);
                                }
                                if(Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives >= 3 && unitType.ShipLevel == 3)
                                {
                                    CheckForSpawn_PossibleMkIIISpawnTypes.Add(unitType);
                                }
                            }
                        }
                    }
                }
                // If nothing matches the spawner's own level exactly, no hive is served, even one
                // that would have used a lower-level list. The points are reset first, as on a
                // non-host.
                if(CheckForSpawn_PossibleSpawnTypes.Count <= 0)
                {
                    Spawner.InternalBuildPoints = 0;
                    return;
                }

                foreach (ForegroundObject hiveMaster in Spawner.CurrentRollup.AlliedHybridHives)
                {
                    AISubroutineTypeData aiSubroutineTypeData = AISubroutineTypeData.Dictionary[hiveMaster.SubroutineType];
                    bool isWormhole = hiveMaster.CurrentCommands != null && hiveMaster.CurrentCommands.Count > 0 && hiveMaster.CurrentCommands[0].Type == UnitCommandType.Wormhole;

                    // Set up our possibility array for later processing based on which list is correct to base it on
                    List<ForegroundUnitType> chosenPossibleSpawnTypes = null;
                    // A hive at or above the spawner's level draws from the exact-level list. A
                    // higher-maturity hive does so only when it is not heading into a wormhole.
                    if (aiSubroutineTypeData.MaturityLevel >= Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives)
                    {
                        // A higher-maturity hive whose first command is Wormhole gets no list here
                        // and is skipped. The else-if chain below covers only hives below the
                        // spawner's level.
                        if (aiSubroutineTypeData.MaturityLevel == Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives || 
                                (!isWormhole && aiSubroutineTypeData.MaturityLevel > Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives))
                        {
                            chosenPossibleSpawnTypes = CheckForSpawn_PossibleSpawnTypes;
                        }
                    }
                    else if (aiSubroutineTypeData.MaturityLevel == 1 && Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives >= 1)
                    {
                        chosenPossibleSpawnTypes = CheckForSpawn_PossibleMkISpawnTypes;
                    }
                    else if(aiSubroutineTypeData.MaturityLevel == 2 && Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives >= 2)
                    {
                        chosenPossibleSpawnTypes = CheckForSpawn_PossibleMkIISpawnTypes;
                    }
                    else if(aiSubroutineTypeData.MaturityLevel == 3 && Spawner.UnitData.AutoCreatesShipsOfThisTechLevelForHybridHives >= 3)
                    {
                        chosenPossibleSpawnTypes = CheckForSpawn_PossibleMkIIISpawnTypes;
                    }
                    // Skip if this is a caller for the wrong tech level, or one we aren't supposed to be currently calling for
                    if (chosenPossibleSpawnTypes == null) continue;

                    // Player 8 uses the first AI player's plots, and every other player number
                    // uses the second.
                    Dictionary<AIPlot, bool> targetPlots = hiveMaster.PlayerNumber == 8 ? Game.Instance.Options.FirstAIPlayerPlots : Game.Instance.Options.SecondAIPlayerPlots;

                    ForegroundUnitType unitTypeToBuild = aiSubroutineTypeData.PickUnitTypeForDrone(chosenPossibleSpawnTypes, targetPlots);
                    if (unitTypeToBuild == null)
                    {
                        continue;
                    }
                    ForegroundObjectType chosenType = unitTypeToBuild.Type;
                    if (chosenType != ForegroundObjectType.None)
                    {
                        // Drones are requested only while the hive is under its coordinated-drone
                        // maximum. A hive with a null list counts as empty.
                        if (hiveMaster.CoordinatedShips == null || hiveMaster.CoordinatedShips.Count < aiSubroutineTypeData.MaximumCoordinatedDrones)
                        {
                            GameCommand spawnDrone = GameCommand.Create(GameCommandType.AutoCreateDroneForHybridHive, false);
                            // The command carries the spawner, the chosen type and the receiving
                            // hive, so each hive gets at most one drone per spawn cycle.
                            spawnDrone.Fill( -1, Spawner.FGObjectNumber, (int)chosenType, hiveMaster.FGObjectNumber );
                            Game.Instance.RequestGameCommand( spawnDrone );
                        }
                    }
                }
            }

            // This is reached after spawning or after every hive was skipped, and it starts a new
            // charge cycle.
            Spawner.InternalBuildPoints = 0;
        }
    }

    /// <summary>
    /// This is called for each subroutine avatar during the AI core logic (so once per frame per such unit per AI Player)
    /// </summary>
    /// <param name="SubroutineAvatar"></param>
    public static void ProcessSubroutineAvatarMainThreadLogic(ForegroundObject SubroutineAvatar)
    {
        // If the Subroutine is currently running for export mode, don't add subroutine experience automatically
        if (SubroutineAvatar == null || SubroutineAvatar.SubroutineType == AISubroutineType.None || Game.Instance.IsExportingUnitRelativeChart)
        {
            // With the export flag set, the avatar gains no maturity and its construction modules
            // get no build points.
            return;
        }

        // Once more than ten game seconds have passed since the last increment, the avatar gets a new subroutine maturity XP tick
        if (Game.Instance.GameSecond - SubroutineAvatar.LastGameSecond_SubroutineMaturityExperienceIncrement > 10)
        {
            // An increment happens at most once every 11 or more game seconds, since the
            // difference must exceed 10.
            AISubroutineTypeData aiSubroutineTypeData = AISubroutineTypeData.Dictionary[SubroutineAvatar.SubroutineType];
            // If this subroutine is at the maximum maturity level, just stop gaining extra experience from existing
            if(aiSubroutineTypeData.MaturityLevel >= 5)
            {
                // At maturity 5 or above, only the timestamp advances, so experience never grows
                // past this level.
                SubroutineAvatar.LastGameSecond_SubroutineMaturityExperienceIncrement = Game.Instance.GameSecond;
            }
            // Give it an extra 100 experience
            else
            {
                // There are 100 points per increment. For example, a type requiring 1000 points
                // matures after 10 increments, roughly 110 or more game seconds.
                SubroutineAvatar.SubroutineMaturityExperiencePoints += 100;
                SubroutineAvatar.LastGameSecond_SubroutineMaturityExperienceIncrement = Game.Instance.GameSecond;

                // If the Subroutine can mature and has earned sufficient maturity experience to do so, swap its type to the next level up
                if(aiSubroutineTypeData.CanMature && SubroutineAvatar.SubroutineMaturityExperiencePoints >= aiSubroutineTypeData.RequiredMaturityExperiencePointsForMaturingOutOfThisType)
                {
                    Dictionary<AIPlot, bool> plots = SubroutineAvatar.PlayerNumber == 8 ? Game.Instance.Options.FirstAIPlayerPlots : Game.Instance.Options.SecondAIPlayerPlots;
                    // The target type depends on which plots the owning AI player has enabled.
                    // Player 8 reads the first plot set.
                    AISubroutineType typeToMatureTo = aiSubroutineTypeData.GetTypeToMatureTo(plots);
                    // When the target is the same type or Unknown, nothing changes and experience
                    // keeps accumulating. The check repeats on every later increment.
                    if(SubroutineAvatar.SubroutineType != typeToMatureTo && typeToMatureTo != AISubroutineType.None)
                    {
                        SubroutineAvatar.SubroutineType = typeToMatureTo;
                        // After maturing, the new type starts from zero experience, and the old
                        // missions are dropped so the new type plans afresh.
                        SubroutineAvatar.SubroutineMaturityExperiencePoints = 0;
                        if(SubroutineAvatar.SubroutineMissions != null)
                        {
                            SubroutineAvatar.SubroutineMissions.Clear();
                        }
                        if(Game.Instance.IsGameHost)
                        {
                            // Only the host flags the AI refresh, while all peers change the type
                            // itself.
                            SubroutineAvatar.IsAIRefreshNeeded = true;
                        }
                    }
                }
            }
        }

        // Construction modules charge only while the avatar is on the planet of its first mission.
        if (SubroutineAvatar.CurrentPlanet != null
                && SubroutineAvatar.SubroutineMissions != null && SubroutineAvatar.SubroutineMissions.Count > 0
                && SubroutineAvatar.SubroutineMissions[0].MissionLocationPlanetNumber == SubroutineAvatar.CurrentPlanet.PlanetNumber)
        {
            // Only do this on missions that build or colonize on the mission planet
            if(SubroutineAvatar.SubroutineMissions[0].MissionType == AISubroutineMission.BuildDefensiveStructure
                    || SubroutineAvatar.SubroutineMissions[0].MissionType == AISubroutineMission.BuildSubroutineFacility
                    || SubroutineAvatar.SubroutineMissions[0].MissionType == AISubroutineMission.ColonizePlanet)
            {
                // Each module that has a positive charge cost charges once per call, so several
                // modules on one avatar charge in parallel.
                foreach (ForegroundObject module in SubroutineAvatar.Modules)
                {
                    if (module != null && module.UnitData.ConstructionModuleChargeBuildPoints > 0)
                    {
                        ProcessConstructionModuleMainThreadLogic(module);
                    }
                }
            }
        }
    }

    /// <summary>
    /// This is called for each construction module on a subroutine avatar whose first mission builds or colonizes on its current planet
    /// </summary>
    /// <param name="ConstructionModule"></param>
    public static void ProcessConstructionModuleMainThreadLogic(ForegroundObject ConstructionModule)
    {
        // Make sure the module has a configured cost before proceeding
        if (ConstructionModule.UnitData.ConstructionModuleChargeBuildPoints <= 0)
        {
            // This repeats the caller's check, so the method is also safe to call directly.
            return;
        }

        // Gain build points
        if (ConstructionModule.CurrentPlanet != null && ConstructionModule.CurrentPlanet.IsFullColdStorage)
        {
            ConstructionModule.InternalBuildPoints += 40;
        }
        else
        {
            ConstructionModule.InternalBuildPoints += 20;
        }

        // Reaching the cost consumes the module. The structure is placed, and the module is
        // removed and zeroed.
        if (ConstructionModule.InternalBuildPoints >= ConstructionModule.UnitData.ConstructionModuleChargeBuildPoints)
        {
            if (Game.Instance.IsGameHost)
            {
                // Randomly determine a new ship-structure to build given the possible options:
                ForegroundObjectType[] possibleResultsChoice;
                // Each entry of ConstructionModulePossibleResults is a group of types placed
                // together. With a single entry no random draw is made, which keeps
                // PermanentRandom's sequence unchanged.
                if (ConstructionModule.UnitData.ConstructionModulePossibleResults.Length == 1)
                {
                    possibleResultsChoice = ConstructionModule.UnitData.ConstructionModulePossibleResults[0];
                }
                else
                {
                    // Next(0, n) yields 0..n-1, so every group can be chosen.
                    possibleResultsChoice = ConstructionModule.UnitData.ConstructionModulePossibleResults[Configuration.PermanentRandom.Next(0, ConstructionModule.UnitData.ConstructionModulePossibleResults.Length)];
                }

                // Use the range of the structure being created as the distance within which wormhole pairs are used as the placement centerpoint
                int placementCenterpointOffset = 0;
                // Only the first type in the group sets the placement radius. The radius is its
                // force field radius, else its counter-shooter radius, else its attack range.
                if(possibleResultsChoice.Length > 0 && DatabaseContent.UnitTypes.ContainsKey(possibleResultsChoice[0]))
                {
                    ForegroundUnitType createdUnitType = DatabaseContent.UnitTypes[possibleResultsChoice[0]];
                    if(createdUnitType.MaxForceFieldRadius > 0)
                    {
                        placementCenterpointOffset = createdUnitType.MaxForceFieldRadius;
                    }
                    else if(createdUnitType.CounterShooterRadius > 0)
                    {
                        placementCenterpointOffset = createdUnitType.CounterShooterRadius;
                    }
                    else
                    {
                        placementCenterpointOffset = createdUnitType.AttackRange;
                    }
                }

                // Calculate the point the structures should be built at:
                ZenmevelPoint offsetBase = ZenmevelPoint.Create(0, 0);
                bool hasPlacementCenterpointOffset = false;
                // This looks for two wormholes on the planet that lie closer together than that
                // radius. Their midpoint becomes the placement point.
                if (ConstructionModule.CurrentPlanet != null && ConstructionModule.CurrentRollup != null)
                {
                    foreach (OtherObject wormhole1 in ConstructionModule.CurrentPlanet.FgWormholes)
                    {
                        foreach (OtherObject wormhole2 in ConstructionModule.CurrentPlanet.FgWormholes)
                        {
                            // Each unordered pair is visited twice. The first close pair found
                            // wins.
                            if (wormhole1 == wormhole2)
                            {
                                continue;
                            }
                            else
                            {
                                if (Mat.VeryBasicWrongRange(wormhole1.LocationCenter, wormhole2.LocationCenter) < placementCenterpointOffset)
                                {
                                    // Addition binds tighter than the shift, so this is (a + b) >>
                                    // 1. For example, X values of 1000 and 3000 give 2000.
                                    offsetBase.X = wormhole1.LocationCenter.X + wormhole2.LocationCenter.X >> 1;
                                    offsetBase.Y = wormhole1.LocationCenter.Y + wormhole2.LocationCenter.Y >> 1;
                                    hasPlacementCenterpointOffset = true;
                                    break;
                                }
                            }
                        }
                        if (hasPlacementCenterpointOffset)
                        {
                            break;
                        }
                    }
                    // Without a close wormhole pair, the planet's orbital command station is the
                    // placement point.
                    if (!hasPlacementCenterpointOffset && ConstructionModule.CurrentPlanet.OrbitalCommandStation != null)
                    {
                        offsetBase = ConstructionModule.CurrentPlanet.OrbitalCommandStation.LocationCenter;
                        hasPlacementCenterpointOffset = true;
                    }
                }

                // If there are no reference points present, use a fixed default point.
                if (!hasPlacementCenterpointOffset)
                {
                    // A planet with neither a close wormhole pair nor a command station places at
                    // 4000, 4000.
                    offsetBase.X = 4000;
                    offsetBase.Y = 4000;
                }

                // Every type in the chosen group is placed at the same point.
                foreach (ForegroundObjectType unitType in possibleResultsChoice)
                {
                    GameCommand spawnDrone = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                    spawnDrone.Fill(-1, -1,
                                    (int)unitType, ConstructionModule.PlayerNumber,
                                    ConstructionModule.CurrentPlanet.PlanetNumber,
                                    offsetBase.X,
                                    offsetBase.Y,
                                    0,
                                    0,
                                    0);
                    Game.Instance.RequestGameCommand(spawnDrone);
                }
            }

            // The module is removed on every peer. Only the host issues the placement commands.
            ConstructionModule.SetToBeRemoved(true, false);
            ConstructionModule.InternalBuildPoints = 0;
        }
    }

    /// <summary>
    /// Builds an easy reference to the ongoing attack missions of hybrids, per target planet, so later per-unit logic does not have to reiterate over
    /// the same data. Called once per iteration of the AI loop.
    /// </summary>
    /// <param name="GlobalPlanetsList"></param>
    public static void BuildCurrentOngoingMissionData(List<AIPlanet> GlobalPlanetsList)
    {
        // This resets every per-planet entry before rebuilding. Data from the previous iteration
        // must not leak into this one.
        OngoingHybridMissionData.Clear();
        foreach(AIPlanet planet in GlobalPlanetsList)
        {
            AIUnitRollup rollup;
            // Only the rollups of players 8 and 9 are scanned, so only their hybrids are tracked.
            rollup = planet.Units[8];
            if(rollup != null)
            {
                BuildCurrentOngoingMissionData_Inner(rollup);
            }
            rollup = planet.Units[9];
            if(rollup != null)
            {
                BuildCurrentOngoingMissionData_Inner(rollup);
            }
        }
    }

    /// <summary>
    /// This rebuilds the attack grouping for every planet. It reads the rollups of AI players 8
    /// and 9.
    /// </summary>
    public static void BuildCurrentOngoingMissionData(Dictionary<int, AIPlanet> GlobalPlanetsDictionary)
    {
        OngoingHybridMissionData.Clear();
        foreach (KeyValuePair<int, AIPlanet> KVP in GlobalPlanetsDictionary)
        {
            AIPlanet planet = KVP.Value;
            // The Units array must have indexes 8 and 9. Null rollups are skipped.
            AIUnitRollup rollup = planet.Units[8];
            if (rollup != null)
            {
                BuildCurrentOngoingMissionData_Inner(rollup);
            }
            rollup = planet.Units[9];
            if (rollup != null)
            {
                BuildCurrentOngoingMissionData_Inner(rollup);
            }
        }
    }

    private static void BuildCurrentOngoingMissionData_Inner(AIUnitRollup rollup)
    {
        AISubroutineMissionDescription mission;
        HybridOngoingMissionDataTableEntry ongoingData;
        AIPlanet.AIPlanetWormhole subroutinePlanetWormhole;
        foreach (AIUnit unit in rollup.UnitsWithUniqueBehavior)
        {
            // Don't even bother with units with no subroutine type
            if(unit.SubroutineType == AISubroutineType.None)
            {
                continue;
            }
            // Don't consider units without at least one mission
            if(unit.SubroutineMissions == null || unit.SubroutineMissions.Count <= 0)
            {
                continue;
            }

            // We only care about the hybrid's mission 0
            mission = unit.SubroutineMissions[0];
            // Only attack missions are tracked here
            if(mission.MissionType != AISubroutineMission.AttackPlanet)
            {
                continue;
            }

            ongoingData = OngoingHybridMissionData.GetDataFor(mission.MissionLocationPlanetNumber);
            ongoingData.UnitsWithAttackMission.Add(unit);
            // A unit is listed once on the target planet, once adjacent (split by the 5000
            // wormhole radius), or once as distant. Units with no current planet appear only in
            // UnitsWithAttackMission.
            if(unit.CurrentPlanet != null && unit.CurrentPlanet.PlanetNumber == mission.MissionLocationPlanetNumber)
            {
                ongoingData.UnitsWithAttackMissionOnTargetPlanet.Add(unit);
            }
            else if(unit.CurrentPlanet != null)
            {
                // Figure out which wormhole they need to use to get to the target, if it is adjacent
                subroutinePlanetWormhole = null;
                // Adjacent means a wormhole on the current planet links straight to the target.
                // The first such wormhole is used.
                foreach(AIPlanet.AIPlanetWormhole wormhole in unit.CurrentPlanet.Wormholes)
                {
                    if(wormhole.LinkedPlanetID == mission.MissionLocationPlanetNumber)
                    {
                        subroutinePlanetWormhole = wormhole;
                        break;
                    }
                }
                if(subroutinePlanetWormhole != null)
                {
                    ongoingData.UnitsWithAttackMissionOnAdjacentPlanet.Add(unit);
                    // Units within 5000 of the wormhole count as waiting at it
                    if(Mat.VeryBasicWrongRange(unit.LocationCenter, subroutinePlanetWormhole.LocationCenter) <= 5000)
                    {
                        ongoingData.UnitsWithAttackMissionAtWormholeOnAdjacentPlanet.Add(unit);
                    }
                    else
                    {
                        ongoingData.UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet.Add(unit);
                    }
                }
                else
                {
                    // If the unit is not on the target planet nor adjacent to it, then it is some distance away
                    ongoingData.UnitsWithAttackMissionOnDistantPlanet.Add(unit);
                }
            }
        }
    }

    /// <summary>
    /// This is called once per frame per AI Subroutine unit (with unique behavior) on the AI team; it plans new missions as needed, removes
    /// completed ones and issues the commands that further the current one.
    /// </summary>
    /// <param name="SubroutineControlledUnit"></param>
    public static void PlanAndExecuteMissions(AIUnit SubroutineControlledUnit)
    {
        if (SubroutineControlledUnit.CurrentPlanet == null)
        {
            return;
        }
        // The rollup is this unit's own player's units on its current planet. Without one, the
        // unit plans nothing.
        AIUnitRollup rollup = SubroutineControlledUnit.CurrentPlanet.Units[SubroutineControlledUnit.PlayerNumber];
        if (rollup == null)
        {
            return;
        }

        if(SubroutineControlledUnit.SubroutineMissions == null)
        {
            SubroutineControlledUnit.SubroutineMissions = new List<AISubroutineMissionDescription>();
        }
        // New missions are planned only when the list is empty. The planner may still add nothing,
        // in which case the loop below does nothing.
        if(SubroutineControlledUnit.SubroutineMissions.Count <= 0)
        {
            PlanNewMission(SubroutineControlledUnit, rollup);
        }

        // If there are any missions, remove the ones that are complete, and work on the first one that is not
        if(SubroutineControlledUnit.SubroutineMissions.Count > 0)
        {
            // A finished or abandoned mission is removed from the front, and the same index is
            // checked again. The loop stops at the first mission still in progress.
            for(int i = 0; i < SubroutineControlledUnit.SubroutineMissions.Count; ++i)
            {
                AISubroutineMissionDescription mission = SubroutineControlledUnit.SubroutineMissions[i];
                // First, check to see if the mission is complete
                if (CheckForMissionCompletion(SubroutineControlledUnit, mission))
                {
                    SubroutineControlledUnit.SubroutineMissions.RemoveAt(0);
                    --i;

                    // The removal is sent as a command as well, so the unit's mission list is kept
                    // in step outside this AI copy.
                    GameCommand rsasm = GameCommand.Create(GameCommandType.RemoveFirstAISubroutineMission, true);
                    rsasm.Fill(SubroutineControlledUnit.FGObjectNumber);
                    AILoop.Instance.RequestCommand(rsasm);
                }
                // Then, further the mission; this returns true if the mission has to be abandoned
                else if (IssueAnyCommandsNecessaryToFurtherMission(SubroutineControlledUnit, mission, rollup))
                {
                    SubroutineControlledUnit.SubroutineMissions.RemoveAt(0);
                    --i;

                    GameCommand rsasm = GameCommand.Create(GameCommandType.RemoveFirstAISubroutineMission, true);
                    rsasm.Fill(SubroutineControlledUnit.FGObjectNumber);
                    AILoop.Instance.RequestCommand(rsasm);
                }
                else
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns TRUE if the given mission is complete. Otherwise returns false.
    /// </summary>
    /// <param name="SubroutineControlledUnit"></param>
    /// <param name="Mission"></param>
    /// <returns></returns>
    private static bool CheckForMissionCompletion(AIUnit SubroutineControlledUnit, AISubroutineMissionDescription Mission)
    {
        AISubroutineTypeData aiSubroutineTypeData = AISubroutineTypeData.Dictionary[SubroutineControlledUnit.SubroutineType];

        List<AIPlot> enabledPlots = AILoop.Instance.players[SubroutineControlledUnit.PlayerNumber].EnabledPlots;

        switch (Mission.MissionType)
        {
            case AISubroutineMission.ReplenishDrones:
                // The mission ends once the coordinated drone count reaches the type's maximum.
                if (SubroutineControlledUnit.NumberOfCoordinatedShips < aiSubroutineTypeData.MaximumCoordinatedDrones)
                {
                    return false;
                }
                return true;
            case AISubroutineMission.RefitModules:
                // The mission ends once no slot has a better buildable module. Modules that need a
                // construction module factory are not counted.
                int numberOfSlotsInNeedOfRefit = GetNumberOfModuleSlotsInNeedOfRefit(SubroutineControlledUnit, aiSubroutineTypeData, enabledPlots);
                // If the unit needs more parts, then its mission is not complete
                if (numberOfSlotsInNeedOfRefit > 0)
                {
                    return false;
                }
                return true;
            case AISubroutineMission.AttackPlanet:
                AIPlanet planetToAttack = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                // If there is no planet here to attack, remove the mission
                if (planetToAttack == null)
                {
                    return true;
                }
                // If the planet is not controlled by anyone, remove the mission
                if (planetToAttack.ControllingPlayer < 0)
                {
                    return true;
                }
                // If the planet is now allied, kill the mission on this subroutine
                if (AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, planetToAttack.ControllingPlayer))
                {
                    return true;
                }

                // Once the unit has taken 20% damage, the mission ends
                if (SubroutineControlledUnit.Health * 5 < SubroutineControlledUnit.UnitData.MaxHealth * 4)
                {
                    return true;
                }

                // If the unit has lost the module in slot 4, the mission ends
                if (SubroutineControlledUnit.ModuleTypes != null
                        && SubroutineControlledUnit.ModuleTypes.Length > 4
                        && SubroutineControlledUnit.ModuleTypes[4] == ForegroundObjectType.None)
                {
                    return true;
                }
                return false;
            case AISubroutineMission.DefendPlanet:
            // Defend and both build missions end the same way: the planet is gone, unowned, or no
            // longer allied, or health is below 80 percent.
            case AISubroutineMission.BuildSubroutineFacility:
            case AISubroutineMission.BuildDefensiveStructure:
                AIPlanet planetToDefend = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                // If there is no planet here to defend, remove the mission
                if (planetToDefend == null)
                {
                    return true;
                }
                if (planetToDefend.ControllingPlayer < 0)
                {
                    return true;
                }
                // If the planet is no longer allied, kill the mission on this subroutine
                if (!AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, planetToDefend.ControllingPlayer))
                {
                    return true;
                }

                // Once they take 20% damage they get new missions
                if (SubroutineControlledUnit.Health * 5 < SubroutineControlledUnit.UnitData.MaxHealth * 4)
                {
                    return true;
                }
                return false;
            case AISubroutineMission.ColonizePlanet:
                AIPlanet planetToColonize = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                // If there is no planet here to colonize, remove the mission
                if (planetToColonize == null)
                {
                    return true;
                }
                // If the planet is now allied, kill the mission on this subroutine
                if (AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, planetToColonize.ControllingPlayer))
                {
                    return true;
                }
                return false;
            default:
                // Unknown mission types count as finished, so they are dropped on their first
                // check.
                return true;
        }
    }

    private static bool IssueAnyCommandsNecessaryToFurtherMission(AIUnit SubroutineControlledUnit, AISubroutineMissionDescription Mission, AIUnitRollup Rollup)
    {
        AISubroutineTypeData aiSubroutineTypeData = AISubroutineTypeData.Dictionary[SubroutineControlledUnit.SubroutineType];

        List<AIPlot> enabledPlots = AILoop.Instance.players[SubroutineControlledUnit.PlayerNumber].EnabledPlots;

        switch (Mission.MissionType)
        {
            case AISubroutineMission.ReplenishDrones:
                // We try the preferred drone spawner type first, and then progressively less preferred ones until we find one or run out of options

                int attemptedDistrictsBuildCount = 1;
                // Preference 1 is the spawner tier that best matches this unit's maturity. The
                // retry loop below walks preferences 2 to 4.
                ForegroundObjectType droneSpawnerType = GetPreferredFacilityType(aiSubroutineTypeData.MaturityLevel, attemptedDistrictsBuildCount, DroneSpawners);

                // Structures of both AI teams on this planet count
                AIUnitRollup oppositeTeamRollup = null;
                if (Rollup != null)
                {
                    // Units[8] and Units[9] are the two AI players' rollups. Facilities of either
                    // player on this planet are accepted.
                    if (Rollup.PlayerNumber == 8)
                    {
                        oppositeTeamRollup = Rollup.Planet.Units[9];
                    }
                    else
                    {
                        oppositeTeamRollup = Rollup.Planet.Units[8];
                    }
                }

                bool wasFacilityTypeFound = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(droneSpawnerType) && Rollup.ShipTypeCounts[droneSpawnerType] > 0) ||
                        (oppositeTeamRollup != null && oppositeTeamRollup.ShipTypeCounts.ContainsKey(droneSpawnerType) && oppositeTeamRollup.ShipTypeCounts[droneSpawnerType] > 0);

                // Higher-tier spawners also serve
                if (!wasFacilityTypeFound && (droneSpawnerType == ForegroundObjectType.SubroutineMkIDroneSpawner
                    || droneSpawnerType == ForegroundObjectType.SubroutineMkIIDroneSpawner || droneSpawnerType == ForegroundObjectType.SubroutineMkIIIDroneSpawner))
                {
                    wasFacilityTypeFound = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIVDroneSpawner) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIVDroneSpawner] > 0) ||
                        (oppositeTeamRollup != null && oppositeTeamRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIVDroneSpawner) && oppositeTeamRollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIVDroneSpawner] > 0);
                }
                if (!wasFacilityTypeFound && (droneSpawnerType == ForegroundObjectType.SubroutineMkIDroneSpawner || droneSpawnerType == ForegroundObjectType.SubroutineMkIIDroneSpawner))
                {
                    wasFacilityTypeFound = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIIDroneSpawner) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIIDroneSpawner] > 0) ||
                        (oppositeTeamRollup != null && oppositeTeamRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIIDroneSpawner) && oppositeTeamRollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIIDroneSpawner] > 0);
                }
                if (!wasFacilityTypeFound && droneSpawnerType == ForegroundObjectType.SubroutineMkIDroneSpawner)
                {
                    wasFacilityTypeFound = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIDroneSpawner) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIDroneSpawner] > 0) ||
                        (oppositeTeamRollup != null && oppositeTeamRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIDroneSpawner) && oppositeTeamRollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIDroneSpawner] > 0);
                }

                if(wasFacilityTypeFound)
                {
                    // Walk toward the command station if present for safety
                    MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                }
                // Otherwise, head toward the nearest planet that has the desired structure type
                else if(SubroutineControlledUnit.NextWormholePathPlanet == null)
                {
                    while(true)
                    {
                        // Each loop pass searches for the current preference only. Higher-tier
                        // substitution applies only on the current planet.
                        List<AIPlanet> planets = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(SubroutineControlledUnit.CurrentPlanet, droneSpawnerType, true, true, 100);
                        if(planets.Count > 0)
                        {
                            // Set the wormhole path to go toward this planet
                            AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(planets), true);

                            break;
                        }

                        // After all four preferences find no reachable planet, the mission is
                        // abandoned.
                        if (attemptedDistrictsBuildCount >= 4)
                        {
                            // We couldn't find any drone spawners. Killing the mission
                            return true;
                        }

                        attemptedDistrictsBuildCount++;
                        droneSpawnerType = GetPreferredFacilityType(aiSubroutineTypeData.MaturityLevel, attemptedDistrictsBuildCount, DroneSpawners);
                    }
                }
                else
                {
                    // We are currently on a wormhole path, so don't mess with those. Do nothing this turn and let the hybrid keep moving to
                    //      their destination
                }
                break;
            case AISubroutineMission.RefitModules:
                // We try the preferred equipment module factory type first, and then progressively less preferred ones until we find one or run out of options

                int attemptedSlotsBuildCount = 1;
                ForegroundObjectType moduleFactoryType = GetPreferredFacilityType(aiSubroutineTypeData.MaturityLevel, attemptedSlotsBuildCount, EquipmentModuleFactories);

                // Structures of both AI teams on this planet count
                AIUnitRollup oppositeTeamRollup_slots = null;
                if (Rollup != null)
                {
                    if (Rollup.PlayerNumber == 8)
                    {
                        oppositeTeamRollup_slots = Rollup.Planet.Units[9];
                    }
                    else
                    {
                        oppositeTeamRollup_slots = Rollup.Planet.Units[8];
                    }
                }

                // If there are 100 or more enemy units on this planet, don't refit here
                bool noRefitNeededByFleet = Rollup.EnemyUnits.Count >= 100;

                bool wasFacilityTypeFound_slots = false;
                if (!noRefitNeededByFleet)
                {
                    wasFacilityTypeFound_slots = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(moduleFactoryType) && Rollup.ShipTypeCounts[moduleFactoryType] > 0) ||
                        (oppositeTeamRollup_slots != null && oppositeTeamRollup_slots.ShipTypeCounts.ContainsKey(moduleFactoryType) && oppositeTeamRollup_slots.ShipTypeCounts[moduleFactoryType] > 0);

                    // Higher-tier factories also serve
                    if (!wasFacilityTypeFound_slots && (moduleFactoryType == ForegroundObjectType.SubroutineMkIEquipmentModuleFactory
                        || moduleFactoryType == ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory || moduleFactoryType == ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory))
                    {
                        wasFacilityTypeFound_slots = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory] > 0) ||
                            (oppositeTeamRollup_slots != null && oppositeTeamRollup_slots.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory) && oppositeTeamRollup_slots.ShipTypeCounts[ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory] > 0);
                    }
                    if (!wasFacilityTypeFound_slots && (moduleFactoryType == ForegroundObjectType.SubroutineMkIEquipmentModuleFactory || moduleFactoryType == ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory))
                    {
                        wasFacilityTypeFound_slots = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory] > 0) ||
                            (oppositeTeamRollup_slots != null && oppositeTeamRollup_slots.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory) && oppositeTeamRollup_slots.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory] > 0);
                    }
                    if (!wasFacilityTypeFound_slots && moduleFactoryType == ForegroundObjectType.SubroutineMkIEquipmentModuleFactory)
                    {
                        wasFacilityTypeFound_slots = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory] > 0) ||
                            (oppositeTeamRollup_slots != null && oppositeTeamRollup_slots.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory) && oppositeTeamRollup_slots.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory] > 0);
                    }
                }

                if (wasFacilityTypeFound_slots)
                {
                    // Go ahead and replace any modules that are below the subroutine's maturity level
                    for (int chosenSlot = 0; chosenSlot < SubroutineControlledUnit.UnitData.ShipAttachmentPoints.Length; ++chosenSlot)
                    {
                        ForegroundObjectType existingModule = SubroutineControlledUnit.ModuleTypes[chosenSlot];
                        ForegroundUnitType existingModuleType = null;
                        // If the chosen existing module is at or above the AI's level, it shouldn't be replaced.
                        if(DatabaseContent.UnitTypes.ContainsKey(existingModule))
                        {
                            existingModuleType = DatabaseContent.UnitTypes[existingModule];
                            if(existingModuleType.ModuleTechLevel >= aiSubroutineTypeData.MaturityLevel)
                            {
                                continue;
                            }
                        }

                        ShipAttachmentPoint slot = SubroutineControlledUnit.UnitData.ShipAttachmentPoints[chosenSlot];
                        // Refits pass the maturity as the third argument and 0 as the fourth.
                        // Construction refits below pass them the other way round.
                        ForegroundObjectType moduleToBuild = aiSubroutineTypeData.GetModuleToBuild(slot.AllowedObjectTypes, enabledPlots, aiSubroutineTypeData.MaturityLevel, 0);

                        // Only build a module if one is desired and the slot does not already have the appropriate module installed
                        if(moduleToBuild != ForegroundObjectType.None && moduleToBuild != existingModule)
                        {
                            // A replacement command is sent on every call while the mission lasts.
                            // It ends when the refit count reaches zero.
                            GameCommand rsasm = GameCommand.Create(GameCommandType.AIReplaceModule, true);
                            rsasm.Fill(-1, SubroutineControlledUnit.FGObjectNumber, chosenSlot, (int)existingModule, (int)moduleToBuild);
                            AILoop.Instance.RequestCommand(rsasm);
                        }
                    }
                }
                // Otherwise, head toward the nearest planet that has the desired structure type
                else if(SubroutineControlledUnit.NextWormholePathPlanet == null)
                {
                    while(true)
                    {
                        List<AIPlanet> planets = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(SubroutineControlledUnit.CurrentPlanet, moduleFactoryType, true, true, 100);
                        if(planets.Count > 0)
                        {
                            // Set the wormhole path to go toward this planet
                            AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(planets), true);

                            break;
                        }

                        if (attemptedSlotsBuildCount >= 4)
                        {
                            // We couldn't find any equipment module factories. Killing the mission
                            return true;
                        }

                        attemptedSlotsBuildCount++;
                        moduleFactoryType = GetPreferredFacilityType(aiSubroutineTypeData.MaturityLevel, attemptedSlotsBuildCount, EquipmentModuleFactories);
                    }
                }
                else
                {
                    // We are currently on a wormhole path, so don't mess with those. Do nothing this turn and let the hybrid keep moving to
                    //      their destination
                }
                break;
            case AISubroutineMission.AttackPlanet:
                AIPlanet planetToAttack = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                HybridOngoingMissionDataTableEntry ongoingData = null;
                // GetDataFor is only called when the entry exists. Calling it otherwise would
                // reset an entry that no unit populated this iteration.
                if (OngoingHybridMissionData.GetHasDataFor(Mission.MissionLocationPlanetNumber))
                {
                    ongoingData = OngoingHybridMissionData.GetDataFor(Mission.MissionLocationPlanetNumber);
                }

                // Ensure we have a planet to attack
                if (planetToAttack == null)
                {
                    return true;
                }

                if(SubroutineControlledUnit.CurrentPlanet == planetToAttack)
                {
                    // Attack structures if the hybrid is on the target planet
                    AIUnit enemyCommandStation = null;

                    // The target order is an enemy home command station, then an enemy advanced
                    // factory, then any enemy command station. Within each group the last match is
                    // used.
                    foreach (AIUnit unit in Rollup.AllCommandStations)
                    {
                        if (unit.Type == ForegroundObjectType.OrbitalCommandStationHome
                                    && !AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, unit.PlayerNumber))
                        {
                            enemyCommandStation = unit;
                        }
                    }
                    if (enemyCommandStation == null)
                    {
                        foreach (AIUnit unit in Rollup.EnemyIrreplaceables)
                        {
                            if (unit.Type == ForegroundObjectType.AdvancedFactory)
                            {
                                enemyCommandStation = unit;
                            }
                        }
                    }
                    if (enemyCommandStation == null)
                    {
                        foreach (AIUnit unit in Rollup.AllCommandStations)
                        {
                            if (unit.UnitData.ShipType == ShipType.Command_Station
                                    && !AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, unit.PlayerNumber))
                            {
                                enemyCommandStation = unit;
                            }
                        }
                    }

                    // If there is a target, order all attackers on this planet to kill it, once per iteration
                    if (enemyCommandStation != null && ongoingData != null && !ongoingData.AlreadyGaveTargetingOrderThisIteration
                            && AITactics.Attack(ongoingData.UnitsWithAttackMissionOnTargetPlanet, enemyCommandStation.FGObjectNumber, 0, true, 1, true, true))
                    {
                        ongoingData.AlreadyGaveTargetingOrderThisIteration = true;
                    }
                }
                else if (SubroutineControlledUnit.NextWormholePathPlanet == null && SubroutineControlledUnit.CurrentPlanet != null)
                {
                    // Find the wormhole leading directly to the target planet, if any
                    AIPlanet.AIPlanetWormhole wormholeToTarget = null;
                    foreach (AIPlanet.AIPlanetWormhole wormhole in SubroutineControlledUnit.CurrentPlanet.Wormholes)
                    {
                        if (wormhole != null && wormhole.LinkedPlanet == planetToAttack)
                        {
                            wormholeToTarget = wormhole;
                            break;
                        }
                    }

                    // If the target is not adjacent, the unit travels along the shortest path, but
                    // not into the target.
                    if (wormholeToTarget == null)
                    {
                        List<AIPlanet> pathToTakenPlanet = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet, planetToAttack, false, true, true);

                        // If we can't reach the planet, kill the mission on this subroutine
                        if(pathToTakenPlanet.Count <= 0)
                        {
                            return true;
                        }
                        // Travel only up to the planet adjacent to the target, so the attackers can gather there
                        pathToTakenPlanet.RemoveAt(pathToTakenPlanet.Count - 1);
                        if (pathToTakenPlanet.Count > 0)
                        {
                            AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(pathToTakenPlanet), true);
                        }
                    }
                    else if (ongoingData != null)
                    {
                        // Attackers hold near their command station while any attacker is still on
                        // a distant planet. This lets the group enter together.
                        if (ongoingData.UnitsWithAttackMissionOnDistantPlanet.Count > 0)
                        {
                            // Wait near the command station until the distant attackers have arrived
                            MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                        }
                        else
                        {
                            // Within 5000 of the wormhole counts as gathered. This is the same
                            // radius used when the table was built.
                            bool isAtWormhole = Mat.VeryBasicWrongRange(SubroutineControlledUnit.LocationCenter, wormholeToTarget.LocationCenter) <= 5000;
                            if (!isAtWormhole)
                            {
                                // A destination already within 5000 of the wormhole means a move
                                // is already under way, so it is not reissued on every call.
                                bool isAlreadyMovingToWormhole = !Mat.IsPointEmpty(SubroutineControlledUnit.DestinationPoint)
                                        && Mat.VeryBasicWrongRange(SubroutineControlledUnit.DestinationPoint, wormholeToTarget.LocationCenter) <= 5000;
                                if (!isAlreadyMovingToWormhole)
                                {
                                    AITactics.Move(SubroutineControlledUnit, wormholeToTarget.LocationCenter, 0);
                                }
                            }
                            // Once every attacker on this planet has gathered at the wormhole, send them all through together, once per iteration
                            if (isAtWormhole && ongoingData.UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet.Count <= 0
                                    && !ongoingData.AlreadyGaveWormholeTraversalOrderThisIteration)
                            {
                                if (AITactics.SetWormholePath(ongoingData.UnitsWithAttackMissionAtWormholeOnAdjacentPlanet, Mission.MissionLocationPlanetNumber.ToString(), true))
                                {
                                    ongoingData.AlreadyGaveWormholeTraversalOrderThisIteration = true;
                                }
                            }
                        }
                    }
                }
                //else we are already moving along a wormhole path, so no further action is needed
                break;
            case AISubroutineMission.DefendPlanet:
                AIPlanet planetToDefend = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);

                // Ensure we have a planet to defend
                if (planetToDefend == null)
                {
                    return true;
                }

                if(SubroutineControlledUnit.CurrentPlanet == planetToDefend)
                {
                    // Move toward the command station if applicable, unless we are attacking something
                    MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                }
                else
                {
                    // If no move orders have been given yet, we should do so now
                    if(SubroutineControlledUnit.NextWormholePathPlanet == null)
                    {
                        // Defenders route all the way into the target planet, unlike attackers.
                        List<AIPlanet> pathToTakenPlanet = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet, planetToDefend, false, true, false);

                        // If we can't reach the planet, kill the mission on this subroutine
                        if(pathToTakenPlanet.Count <= 0)
                        {
                            return true;
                        }
                        AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(pathToTakenPlanet), true);
                    }
                }
                break;
            case AISubroutineMission.BuildSubroutineFacility:
            case AISubroutineMission.BuildDefensiveStructure:
                // Slot 11 is the construction module slot. While it is empty the unit first seeks
                // a construction module factory, and only then travels to the build planet.
                if (SubroutineControlledUnit.ModuleTypes[11] == ForegroundObjectType.None)
                {
                    int attemptedConstructionFactoryCount = 1;
                    ForegroundObjectType constructionFactoryType = GetPreferredFacilityType(aiSubroutineTypeData.MaturityLevel, attemptedConstructionFactoryCount, ConstructionModuleFactories);

                    // Structures of both AI teams on this planet count
                    AIUnitRollup oppositeTeamRollup_constructionModules = null;
                    if (Rollup != null)
                    {
                        if(Rollup.PlayerNumber == 8)
                        {
                            oppositeTeamRollup_constructionModules = Rollup.Planet.Units[9];
                        }
                        else
                        {
                            oppositeTeamRollup_constructionModules = Rollup.Planet.Units[8];
                        }
                    }

                    // If there are 100 or more enemy units on this planet, don't build here
                    bool noConstructionNeededByFleet = Rollup.EnemyUnits.Count >= 100;

                    bool wasFacilityTypeFound_constructionModules = false;
                    if (!noConstructionNeededByFleet)
                    {
                        wasFacilityTypeFound_constructionModules = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(constructionFactoryType) && Rollup.ShipTypeCounts[constructionFactoryType] > 0) ||
                            (oppositeTeamRollup_constructionModules != null && oppositeTeamRollup_constructionModules.ShipTypeCounts.ContainsKey(constructionFactoryType) && oppositeTeamRollup_constructionModules.ShipTypeCounts[constructionFactoryType] > 0);

                        // Higher-tier factories also serve
                        if (!wasFacilityTypeFound_constructionModules && (constructionFactoryType == ForegroundObjectType.SubroutineMkIConstructionModuleFactory
                            || constructionFactoryType == ForegroundObjectType.SubroutineMkIIConstructionModuleFactory || constructionFactoryType == ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory))
                        {
                            wasFacilityTypeFound_constructionModules = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIVConstructionModuleFactory) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIVConstructionModuleFactory] > 0) ||
                                (oppositeTeamRollup_constructionModules != null && oppositeTeamRollup_constructionModules.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIVConstructionModuleFactory) && oppositeTeamRollup_constructionModules.ShipTypeCounts[ForegroundObjectType.SubroutineMkIVConstructionModuleFactory] > 0);
                        }
                        if (!wasFacilityTypeFound_constructionModules && (constructionFactoryType == ForegroundObjectType.SubroutineMkIConstructionModuleFactory || constructionFactoryType == ForegroundObjectType.SubroutineMkIIConstructionModuleFactory))
                        {
                            wasFacilityTypeFound_constructionModules = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory] > 0) ||
                                (oppositeTeamRollup_constructionModules != null && oppositeTeamRollup_constructionModules.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory) && oppositeTeamRollup_constructionModules.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory] > 0);
                        }
                        if (!wasFacilityTypeFound_constructionModules && constructionFactoryType == ForegroundObjectType.SubroutineMkIConstructionModuleFactory)
                        {
                            wasFacilityTypeFound_constructionModules = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIConstructionModuleFactory) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIConstructionModuleFactory] > 0) ||
                                (oppositeTeamRollup_constructionModules != null && oppositeTeamRollup_constructionModules.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIConstructionModuleFactory) && oppositeTeamRollup_constructionModules.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIConstructionModuleFactory] > 0);
                        }
                    }
                    
                    if(wasFacilityTypeFound_constructionModules)
                    {
                        // Go ahead and replace any modules that are below the subroutine's maturity level
                        for (int chosenSlot = 0; chosenSlot < SubroutineControlledUnit.UnitData.ShipAttachmentPoints.Length; ++chosenSlot)
                        {
                            ForegroundObjectType existingModule = SubroutineControlledUnit.ModuleTypes[chosenSlot];
                            ForegroundUnitType existingModuleType = null;
                            // If the chosen existing module is at or above the AI's level, it shouldn't be replaced.
                            if(DatabaseContent.UnitTypes.ContainsKey(existingModule))
                            {
                                existingModuleType = DatabaseContent.UnitTypes[existingModule];
                                if(existingModuleType.ModuleTechLevel >= aiSubroutineTypeData.MaturityLevel)
                                {
                                    continue;
                                }
                            }

                            ShipAttachmentPoint slot = SubroutineControlledUnit.UnitData.ShipAttachmentPoints[chosenSlot];
                            // Construction refits pass 0 as the third argument and the maturity as
                            // the fourth.
                            ForegroundObjectType moduleToBuild = aiSubroutineTypeData.GetModuleToBuild(slot.AllowedObjectTypes, enabledPlots, 0, aiSubroutineTypeData.MaturityLevel);

                            // Only build a module if one is desired and the slot does not already have the appropriate module installed
                            if(moduleToBuild != ForegroundObjectType.None && moduleToBuild != existingModule)
                            {
                                GameCommand rsasm = GameCommand.Create(GameCommandType.AIReplaceModule, true);
                                rsasm.Fill(-1, SubroutineControlledUnit.FGObjectNumber, chosenSlot, (int)existingModule, (int)moduleToBuild);
                                AILoop.Instance.RequestCommand(rsasm);
                            }
                        }
                    }
                    // Otherwise, head toward the nearest planet that has the desired structure type
                    else if(SubroutineControlledUnit.NextWormholePathPlanet == null)
                    {
                        while(true)
                        {
                            AIPlanet currentPlanet = SubroutineControlledUnit.CurrentPlanet;
                            List<AIPlanet> planets = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(currentPlanet, constructionFactoryType, true, true, 100);
                            if (planets != null && planets.Count > 0)
                            {
                                // Set the wormhole path to go toward this planet
                                AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(planets), true);

                                break;
                            }

                            if (attemptedConstructionFactoryCount >= 4)
                            {
                                // We couldn't find any construction module factories. Killing the mission
                                return true;
                            }

                            attemptedConstructionFactoryCount++;
                            constructionFactoryType = GetPreferredFacilityType(aiSubroutineTypeData.MaturityLevel, attemptedConstructionFactoryCount, ConstructionModuleFactories);
                        }
                    }
                }
                else
                {
                    AIPlanet destinationPlanet = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);

                    if (destinationPlanet == null)
                    {
                        return true;
                    }

                    if(SubroutineControlledUnit.CurrentPlanet == destinationPlanet)
                    {
                        // Move toward the command station if applicable, unless we are attacking something
                        MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                    }
                    // If no move orders have been given yet, we should do so now
                    else if(SubroutineControlledUnit.NextWormholePathPlanet == null)
                    {
                        List<AIPlanet> pathToTakenPlanet = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet, destinationPlanet, false, true, false);

                        // If we can't reach the planet, kill the mission on this subroutine
                        if(pathToTakenPlanet.Count <= 0)
                        {
                            return true;
                        }
                        AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(pathToTakenPlanet), true);
                    }
                }
                break;
            case AISubroutineMission.ColonizePlanet:
                // Until slot 11 holds a colonizer module, the unit seeks a
                // FacilityConstructionModuleIV. There is no fallback tier.
                if (SubroutineControlledUnit.ModuleTypes[11] != ForegroundObjectType.ColonizerModule)
                {
                    ForegroundObjectType colonizerFactoryType = ForegroundObjectType.FacilityConstructionModuleIV;

                    // Structures of both AI teams on this planet count
                    AIUnitRollup oppositeTeamRollup_colonizerModules = null;
                    if (Rollup != null)
                    {
                        if(Rollup.PlayerNumber == 8)
                        {
                            oppositeTeamRollup_colonizerModules = Rollup.Planet.Units[9];
                        }
                        else
                        {
                            oppositeTeamRollup_colonizerModules = Rollup.Planet.Units[8];
                        }
                    }

                    // If there are 100 or more enemy units on this planet, don't build here
                    bool noConstructionNeededByFleet = Rollup.EnemyUnits.Count >= 100;

                    bool wasFacilityTypeFound_colonizerModules = noConstructionNeededByFleet ? false :
                        (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(colonizerFactoryType) && Rollup.ShipTypeCounts[colonizerFactoryType] > 0) ||
                        (oppositeTeamRollup_colonizerModules != null && oppositeTeamRollup_colonizerModules.ShipTypeCounts.ContainsKey(colonizerFactoryType) && oppositeTeamRollup_colonizerModules.ShipTypeCounts[colonizerFactoryType] > 0);

                    if (wasFacilityTypeFound_colonizerModules)
                    {
                        // Replace the module in slot 11 with a Colonizer Module
                        GameCommand rsasm = GameCommand.Create(GameCommandType.AIReplaceModule, true);
                        // The colonizer module always goes into slot 11, the same slot the
                        // construction branch checks.
                        rsasm.Fill( -1, SubroutineControlledUnit.FGObjectNumber, 11, (int)SubroutineControlledUnit.ModuleTypes[11], (int)ForegroundObjectType.ColonizerModule );
                        AILoop.Instance.RequestCommand(rsasm);
                    }
                    // Otherwise, head toward the nearest planet that has the desired structure type
                    else if(SubroutineControlledUnit.NextWormholePathPlanet == null)
                    {
                        while(true)
                        {
                            AIPlanet currentPlanet = SubroutineControlledUnit.CurrentPlanet;
                            // A single search is made. If no planet with that facility is
                            // reachable, the mission is abandoned at once.
                            List<AIPlanet> planets = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(currentPlanet, colonizerFactoryType, true, true, 100);
                            if (planets != null && planets.Count > 0)
                            {
                                // Set the wormhole path to go toward this planet
                                AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(planets), true);

                                break;
                            }
                            // We couldn't find any such factory. Killing the mission
                            return true;
                        }
                    }
                }
                else
                {
                    AIPlanet planetToColonize = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);

                    // Make sure the planet we want to move toward exists at all
                    if (planetToColonize == null)
                    {
                        return true;
                    }

                    if(SubroutineControlledUnit.CurrentPlanet == planetToColonize)
                    {
                        // Move toward the command station if applicable, unless we are attacking something
                        MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                    }
                    else
                    {
                        // If no move orders have been given yet, we should do so now
                        if(SubroutineControlledUnit.NextWormholePathPlanet == null)
                        {
                            List<AIPlanet> pathToTakenPlanet = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet, planetToColonize, false, true, false);

                            // If we can't reach the planet, kill the mission on this subroutine
                            if(pathToTakenPlanet.Count <= 0)
                            {
                                return true;
                            }
                            AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(pathToTakenPlanet), true);
                        }
                    }
                }
                break;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// Called when the unit has no missions; picks a refit or replenish mission if needed, and otherwise a weighted random planet mission
    /// </summary>
    /// <param name="SubroutineControlledUnit"></param>
    /// <param name="Rollup"></param>
    private static void PlanNewMission(AIUnit SubroutineControlledUnit, AIUnitRollup Rollup)
    {
        AISubroutineTypeData aiSubroutineTypeData = AISubroutineTypeData.Dictionary[SubroutineControlledUnit.SubroutineType];

        List<AIPlot> enabledPlots = AILoop.Instance.players[SubroutineControlledUnit.PlayerNumber].EnabledPlots;

        // Below half the maximum drone count, the unit replenishes its drones
        int refittableDroneCountMinThreshold = aiSubroutineTypeData.MaximumCoordinatedDrones >> 1;

        // Refit takes priority over replenishing, and both take priority over planet missions.
        // Only one mission is appended per call.
        int numberOfSlotsInNeedOfRefit = GetNumberOfModuleSlotsInNeedOfRefit(SubroutineControlledUnit, aiSubroutineTypeData, enabledPlots);
        if(numberOfSlotsInNeedOfRefit > 0)
        {
            SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMission.RefitModules, -1, ForegroundObjectType.None));
        }
        else if(SubroutineControlledUnit.NumberOfCoordinatedShips < refittableDroneCountMinThreshold)
        {
            SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMission.ReplenishDrones, -1, ForegroundObjectType.None));
        }
        else
        {
            bool canAttack = aiSubroutineTypeData.GetCanTakeMissionsOfType(AISubroutineMission.AttackPlanet, enabledPlots);
            bool canDefend = aiSubroutineTypeData.GetCanTakeMissionsOfType(AISubroutineMission.DefendPlanet, enabledPlots);
            bool canColonize = aiSubroutineTypeData.GetCanTakeMissionsOfType(AISubroutineMission.ColonizePlanet, enabledPlots);
            bool canBuildDefensiveStructures = aiSubroutineTypeData.GetCanTakeMissionsOfType(AISubroutineMission.BuildDefensiveStructure, enabledPlots);
            bool canBuildHybridFacilities = aiSubroutineTypeData.GetCanTakeMissionsOfType(AISubroutineMission.BuildSubroutineFacility, enabledPlots);

            // Weights used by AssignPlanetPriority: 1000 for a planet whose owner has an advanced
            // factory the opponents can't replace, 100 per qualifying linked planet, and 20 per
            // harvester.
            var addWeight = 1000;
            var subtractWeight = 100;
            var normalDefendWeightDivideByWhatever = 20;

            bool hasReplaceableMk4Units = false;
            // The flag is set if any opponent has unlocked the MkIV enclave starship tech. This
            // removes the 1000 bonus from every candidate.
            foreach (AIPlayer player in AILoop.Instance.players)
            {
                if (AIPlayer.AreSameTeam(Rollup.PlayerNumber, player.Number))
                {
                    continue;
                }
                // An opponent that has unlocked the MkIV Neinzul Enclave starship counts as having replaceable MkIV capacity
                if(player.UnlockedTechTypes.ContainsKey(TechType.UnlockNeinzulEnclaveStarshipIV))
                {
                    hasReplaceableMk4Units = true;
                }
            }

            PlanMission_PotentialDefendPlanets.Clear();
            PlanMission_PotentialAttackPlanets.Clear();
            PlanMission_PotentialRecolonizePlanets.Clear();
            PlanMission_PotentialBuildDefensiveStructuresPlanets.Clear();
            PlanMission_PotentialBuildHybridFacilitiesPlanets.Clear();
            foreach(AIPlanet planet in AILoop.Instance.globalPlanetsList)
            {
                // Obstacle planets never become candidates.
                if(planet.IsObstacle)
                {
                    continue;
                }
                // if planet belongs to the team and borders a non-allied planet
                //      it is a candidate for defend and build missions
                // else if planet belongs to another team and borders a planet not of its team
                //      it is a candidate for attack missions
                // else if planet belongs to nobody and touches a planet of our team
                //      it is a candidate for colonize missions
                if (AIPlayer.AreSameTeam(Rollup.PlayerNumber, planet.ControllingPlayer))
                {
                    if(!canDefend && !canBuildDefensiveStructures && !canBuildHybridFacilities)
                    {
                        continue;
                    }
                    foreach (AIPlanet linkedPlanet in planet.LinkedPlanets)
                    {
                        // A team planet qualifies once, on its first link to another team. The
                        // break stops duplicate entries.
                        if (!AIPlayer.AreSameTeam(planet.ControllingPlayer, linkedPlanet.ControllingPlayer))
                        {
                            if(canDefend)
                            {
                                PlanMission_PotentialDefendPlanets.Add(RefPair<AIPlanet, int>.Create(planet, 0));
                            }
                            if(canBuildDefensiveStructures)
                            {
                                PlanMission_PotentialBuildDefensiveStructuresPlanets.Add(RefPair<AIPlanet, int>.Create(planet, 0));
                            }
                            if(canBuildHybridFacilities)
                            {
                                PlanMission_PotentialBuildHybridFacilitiesPlanets.Add(RefPair<AIPlanet, int>.Create(planet, 0));
                            }
                            break;
                        }
                    }
                }
                else if (planet.ControllingPlayer >= 0)
                {
                    if(!canAttack)
                    {
                        continue;
                    }

                    foreach (AIPlanet linkedPlanet in planet.LinkedPlanets)
                    {
                        // An enemy planet qualifies as an attack target when it borders any planet
                        // of a different team than its owner.
                        if (!AIPlayer.AreSameTeam(planet.ControllingPlayer, linkedPlanet.ControllingPlayer))
                        {
                            PlanMission_PotentialAttackPlanets.Add(RefPair<AIPlanet, int>.Create(planet, 0));
                            break;
                        }
                    }
                }
                else
                {
                    if(!canColonize)
                    {
                        continue;
                    }
                    // If this planet was a home planet for a faction at game start, disallow it
                    if(planet.WasOriginallyHomePlanet)
                    {
                        continue;
                    }
                    foreach (AIPlanet linkedPlanet in planet.LinkedPlanets)
                    {
                        if (AIPlayer.AreSameTeam(Rollup.PlayerNumber, linkedPlanet.ControllingPlayer))
                        {
                            PlanMission_PotentialRecolonizePlanets.Add(RefPair<AIPlanet, int>.Create(planet, 0));
                            break;
                        }
                    }
                }
            }

            int sumOfPossibleAttackPlanets = 0;
            int sumOfPossibleDefendPlanets = 0;
            int sumOfPossibleRecolonizePlanets = 0;
            int sumOfPossibleBuildDefensiveStructuresPlanets = 0;
            int sumOfPossibleBuildHybridFacilitiesPlanets = 0;

            if(canAttack)
            {
                foreach (RefPair<AIPlanet, int> entry in PlanMission_PotentialAttackPlanets)
                {
                    // Every candidate starts at weight 0, so its weight is exactly the computed
                    // priority, which is at least 1.
                    entry.RightItem += AssignPlanetPriority(Rollup.PlayerNumber, hasReplaceableMk4Units, addWeight, subtractWeight, normalDefendWeightDivideByWhatever, entry.LeftItem);
                    sumOfPossibleAttackPlanets += entry.RightItem;
                }
            }
            if(canDefend)
            {
                foreach (RefPair<AIPlanet, int> entry in PlanMission_PotentialDefendPlanets)
                {
                    entry.RightItem += AssignPlanetPriority(Rollup.PlayerNumber, hasReplaceableMk4Units, addWeight, subtractWeight, normalDefendWeightDivideByWhatever, entry.LeftItem);
                    sumOfPossibleDefendPlanets += entry.RightItem;
                }
            }
            if(canColonize)
            {
                foreach (RefPair<AIPlanet, int> entry in PlanMission_PotentialRecolonizePlanets)
                {
                    entry.RightItem += AssignPlanetPriority(Rollup.PlayerNumber, hasReplaceableMk4Units, addWeight, subtractWeight, normalDefendWeightDivideByWhatever, entry.LeftItem);
                    sumOfPossibleRecolonizePlanets += entry.RightItem;
                }
            }
            if (canBuildDefensiveStructures)
            {
                foreach (RefPair<AIPlanet, int> entry in PlanMission_PotentialBuildDefensiveStructuresPlanets)
                {
                    entry.RightItem += AssignPlanetPriority(Rollup.PlayerNumber, hasReplaceableMk4Units, addWeight, subtractWeight, normalDefendWeightDivideByWhatever, entry.LeftItem);
                    sumOfPossibleBuildDefensiveStructuresPlanets += entry.RightItem;
                }
            }
            if (canBuildHybridFacilities)
            {
                foreach (RefPair<AIPlanet, int> entry in PlanMission_PotentialBuildHybridFacilitiesPlanets)
                {
                    entry.RightItem += AssignPlanetPriority(Rollup.PlayerNumber, hasReplaceableMk4Units, addWeight, subtractWeight, normalDefendWeightDivideByWhatever, entry.LeftItem);
                    sumOfPossibleBuildHybridFacilitiesPlanets += entry.RightItem;
                }
            }

            // Candidate lists of mission types the unit can't take stay empty, so they add nothing
            // to the total.
            int totalPriorityValue = sumOfPossibleAttackPlanets + sumOfPossibleDefendPlanets + sumOfPossibleRecolonizePlanets + sumOfPossibleBuildDefensiveStructuresPlanets + sumOfPossibleBuildHybridFacilitiesPlanets;
            if(totalPriorityValue <= 0)
            {
                // With no candidates the unit gets no mission. Planning repeats on the next call.
                return;
            }

            // Pick one candidate at random, weighted by its priority, across all candidate lists
            int randPriorityValue = AILoop.Instance.AIRandom.Next(0, totalPriorityValue);
            foreach (RefPair<AIPlanet, int> entry in PlanMission_PotentialAttackPlanets)
            {
                randPriorityValue -= entry.RightItem;

                if(randPriorityValue <= 0)
                {
                    SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMission.AttackPlanet, entry.LeftItem.PlanetNumber, ForegroundObjectType.None));
                    return;
                }
            }
            foreach (RefPair<AIPlanet, int> entry in PlanMission_PotentialDefendPlanets)
            {
                randPriorityValue -= entry.RightItem;

                if(randPriorityValue <= 0)
                {
                    SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMission.DefendPlanet, entry.LeftItem.PlanetNumber, ForegroundObjectType.None));
                    return;
                }
            }
            foreach (RefPair<AIPlanet, int> entry in PlanMission_PotentialRecolonizePlanets)
            {
                randPriorityValue -= entry.RightItem;

                if(randPriorityValue <= 0)
                {
                    SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMission.ColonizePlanet, entry.LeftItem.PlanetNumber, ForegroundObjectType.None));
                    return;
                }
            }
            foreach (RefPair<AIPlanet, int> entry in PlanMission_PotentialBuildDefensiveStructuresPlanets)
            {
                randPriorityValue -= entry.RightItem;

                if(randPriorityValue <= 0)
                {
                    SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMission.BuildDefensiveStructure, entry.LeftItem.PlanetNumber, ForegroundObjectType.None));
                    return;
                }
            }
            foreach (RefPair<AIPlanet, int> entry in PlanMission_PotentialBuildHybridFacilitiesPlanets)
            {
                randPriorityValue -= entry.RightItem;

                if(randPriorityValue <= 0)
                {
                    SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMission.BuildSubroutineFacility, entry.LeftItem.PlanetNumber, ForegroundObjectType.None));
                    return;
                }
            }
        }
    }

    private static int GetNumberOfModuleSlotsInNeedOfRefit(AIUnit SubroutineControlledUnit, AISubroutineTypeData subroutineTypeData, List<AIPlot> EnabledPlots)
    {
        // Determine how many module slots are in need of refit
        int numberOfSlotsInNeedOfRefit = 0;
        // A slot counts once if any buildable module for it has a higher tech level than the
        // installed one. An empty or unknown installed module counts whenever any buildable option
        // exists.
        for (int chosenSlot = 0; chosenSlot < SubroutineControlledUnit.ModuleTypes.Length; ++chosenSlot)
        {
            ForegroundObjectType installedModule = SubroutineControlledUnit.ModuleTypes[chosenSlot];
            ForegroundUnitType installedModuleType;
            if (DatabaseContent.UnitTypes.ContainsKey(installedModule))
            {
                installedModuleType = DatabaseContent.UnitTypes[installedModule];
            }
            else
            {
                installedModuleType = null;
            }

            // The slot index runs over ModuleTypes but reads ShipAttachmentPoints, so both arrays
            // must be at least as long.
            ShipAttachmentPoint slot = SubroutineControlledUnit.UnitData.ShipAttachmentPoints[chosenSlot];
            // Look through all slot options at the slot we chose. If a buildable option has a higher tech level than the installed module, the slot
            //      needs a refit
            foreach (ForegroundObjectType moduleToBuildType in slot.AllowedObjectTypes)
            {
                // If we are able to build a module of the chosen type based on our plot information, compare it to the installed one
                if (subroutineTypeData.GetCanBuildModuleOfType(moduleToBuildType, EnabledPlots))
                {
                    if (DatabaseContent.UnitTypes.ContainsKey(moduleToBuildType))
                    {
                        ForegroundUnitType moduleToBuildAsUnitType = DatabaseContent.UnitTypes[moduleToBuildType];
                        if(moduleToBuildAsUnitType.RequiresConstructionModuleFactory)
                        {
                            // Modules that need a construction module factory are never counted,
                            // so they never trigger a refit mission.
                            continue;
                        }
                        if ((installedModuleType == null) || (installedModuleType.ModuleTechLevel < moduleToBuildAsUnitType.ModuleTechLevel))
                        {
                            numberOfSlotsInNeedOfRefit++;
                            break;
                        }
                    }
                }
            }
        }

        return numberOfSlotsInNeedOfRefit;
    }

    /// <summary>
    /// This takes a little nudge towards an allied command station on the planet, if there is one
    /// </summary>
    /// <param name="SubroutineControlledUnit"></param>
    /// <param name="Rollup"></param>
    /// <param name="CancelOrderIfCurrentlyAttackingSomething"></param>
    private static void MoveTowardsCommandStationIfApplicable(AIUnit SubroutineControlledUnit, AIUnitRollup Rollup, bool CancelOrderIfCurrentlyAttackingSomething)
    {
        // With the flag set, a unit that has a kill target is not moved.
        if (!CancelOrderIfCurrentlyAttackingSomething || SubroutineControlledUnit.ObjectToKill == null)
        {
            // Only move if the unit has no destination point
            if (Mat.IsPointEmpty(SubroutineControlledUnit.DestinationPoint))
            {
                AIUnitRollup oppositeTeamRollup = null;
                if (Rollup != null)
                {
                    if (Rollup.PlayerNumber == 8)
                    {
                        oppositeTeamRollup = Rollup.Planet.Units[9];
                    }
                    else
                    {
                        oppositeTeamRollup = Rollup.Planet.Units[8];
                    }
                }

                AIUnit stationToGoTo = null;

                // The first station in this player's rollup is tried, then the first in the other
                // AI rollup. The unit moves only if that station is on its team.
                if (Rollup.CommandStations != null && Rollup.CommandStations.Count > 0)
                {
                    stationToGoTo = Rollup.CommandStations[0];
                }
                if (stationToGoTo == null && oppositeTeamRollup != null && oppositeTeamRollup.CommandStations != null && oppositeTeamRollup.CommandStations.Count > 0)
                {
                    stationToGoTo = oppositeTeamRollup.CommandStations[0];
                }

                // Move towards the command station if it is on our team
                if (stationToGoTo != null && AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, stationToGoTo.PlayerNumber)
                        // We don't want to repeatedly do this when already near the command station
                        && Mat.VeryBasicWrongRange(SubroutineControlledUnit.LocationCenter, stationToGoTo.LocationCenter) > 4000)
                {
                    AITactics.Move(SubroutineControlledUnit, stationToGoTo.LocationCenter, 0);
                }
            }
        }
    }

    /// <summary>
    /// This returns the type of facility the hybrid ship is asking for on which to rebuild itself and its modules
    /// </summary>
    /// <param name="SeekerMaturityLevel"></param>
    /// <param name="PreferenceOrder"></param>
    /// <param name="FacilityTypeArray"></param>
    /// <returns></returns>
    private static ForegroundObjectType GetPreferredFacilityType(int SeekerMaturityLevel, int PreferenceOrder, ForegroundObjectType[] FacilityTypeArray)
    {
        // The arrays must have 4 entries, ordered MkI to MkIV, matching the indices returned
        // below.
        return FacilityTypeArray[GetPreferredFacilityTypeIndex(SeekerMaturityLevel, PreferenceOrder)];
    }

    /// <summary>
    /// Arrays:     spawner OR module factory
    ///             this[Maturity I]        = MkI, MkII, MkIII, MkIV
    ///             this[Maturity II]       = MkII, MkIII, MkIV, MkI
    ///             this[Maturity III]      = MkIII, MkIV, MkII, MkI
    ///             this[Maturity IV and V] = MkIV, MkIII, MkII, MkI
    /// </summary>
    /// <param name="SeekerMaturityLevel"></param>
    /// <param name="PreferenceOrder"></param>
    /// <returns></returns>
    private static int GetPreferredFacilityTypeIndex(int SeekerMaturityLevel, int PreferenceOrder)
    {
        // Maturity 4 and 5 share the MkIV-first order. Any other maturity, or a preference outside
        // 1 to 4, yields index 0, the MkI facility.
        switch (SeekerMaturityLevel)
        {
            case 1:
                // All facility arrays have the index in the same place, so we just make one switch statement for all of them
                switch (PreferenceOrder)
                {
                    case 1:
                        return 0;
                    case 2:
                        return 1;
                    case 3:
                        return 2;
                    case 4:
                        return 3;
                    default:
                        return 0;
                }
            case 2:
                switch (PreferenceOrder)
                {
                    case 1:
                        return 1;
                    case 2:
                        return 2;
                    case 3:
                        return 3;
                    case 4:
                        return 0;
                    default:
                        return 0;
                }
            case 3:
                switch (PreferenceOrder)
                {
                    case 1:
                        return 2;
                    case 2:
                        return 3;
                    case 3:
                        return 1;
                    case 4:
                        return 0;
                    default:
                        return 0;
                }
            case 4:
            case 5:
                switch (PreferenceOrder)
                {
                    case 1:
                        return 3;
                    case 2:
                        return 2;
                    case 3:
                        return 1;
                    case 4:
                        return 0;
                    default:
                        return 0;
                }
        }

        // Safety
        return 0;
    }

    private static int AssignPlanetPriority(int PlanningUnitPlayerNumber, bool DoesOpponentTeamHaveReplaceableMkIVCapacity, int PriorityValueForIrreplaceableMkIVCapacity, int PriorityValuePerIncreaseInThreatenedPlanetCount, int PriorityValuePerResourcePoint, AIPlanet Planet)
    {
        AIUnitRollup teamRollup = null;
        // For an unowned planet the planning player's own rollup is used, so the factory and
        // harvester counts come from that player.
        if (Planet.ControllingPlayer >= 0)
        {
            teamRollup = Planet.Units[Planet.ControllingPlayer];
        }
        AIUnitRollup myPlayerRollup = Planet.Units[PlanningUnitPlayerNumber];

        if (teamRollup == null)
        {
            teamRollup = myPlayerRollup;
        }

        // The base of 1 keeps every candidate's weight positive, so each stays pickable.
        int priority = 1;
        if (!DoesOpponentTeamHaveReplaceableMkIVCapacity)
        {
            // Use the planet's controlling player team to determine replaceability
            if (teamRollup.GetNumberShipsOfType(ForegroundObjectType.AdvancedFactory) > 0)
            {
                priority += PriorityValueForIrreplaceableMkIVCapacity;
            }
        }

        int threatenedPlanetCount = 0;
        bool badPlanet = false;
        // Only linked planets of the owner's team count, and only those that themselves border no
        // other team. For example, 2 such links add 2 × 100 = 200.
        foreach (AIPlanet linkedPlanet in Planet.LinkedPlanets)
        {
            // Don't count enemy planets
            if (!AIPlayer.AreSameTeam(Planet.ControllingPlayer, linkedPlanet.ControllingPlayer))
            {
                continue;
            }
            // For each linked friendly planet, check whether it borders a planet of another team
            badPlanet = false;
            for (int i = 0; i < linkedPlanet.LinkedPlanets.Count; i++)
            {
                if (!AIPlayer.AreSameTeam(linkedPlanet.ControllingPlayer, linkedPlanet.LinkedPlanets[i].ControllingPlayer))
                {
                    badPlanet = true;
                    break;
                }
            }
            if (!badPlanet)
            {
                // Count the linked friendly planets that border no other team
                threatenedPlanetCount++;
            }
        }

        priority += PriorityValuePerIncreaseInThreatenedPlanetCount * threatenedPlanetCount;

        int resourceCount = 0;
        if (teamRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.MetalHarvester))
        {
            resourceCount += teamRollup.ShipTypeCounts[ForegroundObjectType.MetalHarvester];
        }
        if (teamRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.MetalHarvesterII))
        {
            resourceCount += teamRollup.ShipTypeCounts[ForegroundObjectType.MetalHarvesterII];
        }
        if (teamRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.MetalHarvesterIII))
        {
            resourceCount += teamRollup.ShipTypeCounts[ForegroundObjectType.MetalHarvesterIII];
        }
        if (teamRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.CrystalHarvester))
        {
            resourceCount += teamRollup.ShipTypeCounts[ForegroundObjectType.CrystalHarvester];
        }
        if (teamRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.CrystalHarvesterII))
        {
            resourceCount += teamRollup.ShipTypeCounts[ForegroundObjectType.CrystalHarvesterII];
        }
        if (teamRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.CrystalHarvesterIII))
        {
            resourceCount += teamRollup.ShipTypeCounts[ForegroundObjectType.CrystalHarvesterIII];
        }

        priority += PriorityValuePerResourcePoint * resourceCount;

        return priority;
    }

    /// <summary>
    /// Attack-mission summary for each target planet, indexed directly by planet number. It is
    /// rebuilt once per AI iteration by BuildCurrentOngoingMissionData and read per unit in
    /// IssueAnyCommandsNecessaryToFurtherMission.
    /// </summary>
    private class HybridOngoingMissionDataTable
    {
        /// <summary>
        /// Planet numbers must lie in 0..499. GetDataFor and GetHasDataFor index the array
        /// directly, so a larger or negative number throws.
        /// </summary>
        private const int MAX_PLANET_NUMBER = 500;
        HybridOngoingMissionDataTableEntry[] entries = new HybridOngoingMissionDataTableEntry[MAX_PLANET_NUMBER];

        public HybridOngoingMissionDataTable()
        {
            // Every slot gets an entry up front, so GetDataFor never has to allocate and never
            // returns null.
            for(int i = 0; i < entries.Length; ++i)
            {
                entries[i] = new HybridOngoingMissionDataTableEntry();
            }
        }

        public void Clear()
        {
            // Only the flags are reset here, and the lists keep their contents. They are emptied
            // lazily the next time GetDataFor touches that planet, so a planet no unit targets
            // costs nothing to clear.
            foreach(HybridOngoingMissionDataTableEntry entry in entries)
            {
                entry.IsInitialized = false;
            }
        }

        /// <summary>
        /// False for any planet that no tracked attack mission named since the last Clear. Callers
        /// check this before GetDataFor because GetDataFor always initializes the slot.
        /// </summary>
        public bool GetHasDataFor(int PlanetNumber) { return entries[PlanetNumber].IsInitialized; }
        public HybridOngoingMissionDataTableEntry GetDataFor(int PlanetNumber)
        {
            // The entry is reset the first time it is used in an iteration. Later calls in the
            // same iteration return the accumulated lists unchanged.
            entries[PlanetNumber].EnsureInitializedForNewData();
            return entries[PlanetNumber];
        }
    }

    /// <summary>
    /// The units attacking one planet, split by where they stand, plus once-per-iteration flags.
    /// These flags keep many attackers from each reissuing the same group order.
    /// </summary>
    private class HybridOngoingMissionDataTableEntry
    {
        public bool IsInitialized;
        public List<AIUnit> UnitsWithAttackMission;
        public List<AIUnit> UnitsWithAttackMissionOnDistantPlanet;
        public List<AIUnit> UnitsWithAttackMissionOnAdjacentPlanet;
        public List<AIUnit> UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet;
        public List<AIUnit> UnitsWithAttackMissionAtWormholeOnAdjacentPlanet;
        public List<AIUnit> UnitsWithAttackMissionOnTargetPlanet;
        public bool AlreadyGaveWormholeTraversalOrderThisIteration;
        public bool AlreadyGaveTargetingOrderThisIteration;

        public HybridOngoingMissionDataTableEntry()
        {
        }

        public void EnsureInitializedForNewData()
        {
            // An entry already used this iteration keeps its lists, so units added earlier in the
            // same build pass are not lost.
            if(IsInitialized)
            {
                return;
            }

            // Existing lists are cleared rather than replaced, which reuses their storage across
            // iterations.
            if(UnitsWithAttackMission == null) { UnitsWithAttackMission = new List<AIUnit>(); }
            else { UnitsWithAttackMission.Clear(); }
            if(UnitsWithAttackMissionOnDistantPlanet == null) { UnitsWithAttackMissionOnDistantPlanet = new List<AIUnit>(); }
            else { UnitsWithAttackMissionOnDistantPlanet.Clear(); }
            if(UnitsWithAttackMissionOnAdjacentPlanet == null) { UnitsWithAttackMissionOnAdjacentPlanet = new List<AIUnit>(); }
            else { UnitsWithAttackMissionOnAdjacentPlanet.Clear(); }
            if(UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet == null) { UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet = new List<AIUnit>(); }
            else { UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet.Clear(); }
            if(UnitsWithAttackMissionAtWormholeOnAdjacentPlanet == null) { UnitsWithAttackMissionAtWormholeOnAdjacentPlanet = new List<AIUnit>(); }
            else { UnitsWithAttackMissionAtWormholeOnAdjacentPlanet.Clear(); }
            if(UnitsWithAttackMissionOnTargetPlanet == null) { UnitsWithAttackMissionOnTargetPlanet = new List<AIUnit>(); }
            else { UnitsWithAttackMissionOnTargetPlanet.Clear(); }

            // The group orders may be given again once per new iteration.
            AlreadyGaveWormholeTraversalOrderThisIteration = false;
            AlreadyGaveTargetingOrderThisIteration = false;

            // Set last, so a later call in this iteration returns early.
            IsInitialized = true;
        }
    }
}
