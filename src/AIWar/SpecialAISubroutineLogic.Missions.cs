/*
 * Plans, tracks and carries out the mission queues of subroutine-controlled AI units. On each
 * pass, BuildCurrentOngoingMissionData first sorts every unit whose head mission is AttackPlanet
 * into a table keyed by target planet, split by where the unit stands relative to that target.
 * PlanAndExecuteMissions then runs for each unit: it plans a mission when the queue is empty,
 * drops head missions that CheckForMissionCompletion or IssueAnyCommandsNecessaryToFurtherMission
 * report as over, and otherwise stops at the first live mission. Attack missions read the shared
 * table so that at most one group targeting order and one group wormhole order go out per target
 * each pass. New missions come from a weighted random draw over candidate planets scored by
 * AssignPlanetPriority.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    public static partial class SpecialAISubroutineLogic
    {
        public static Dictionary<int, List<AISubroutineMissionDescription>> InitialMissionTable = null;

        #region BuildCurrentOngoingMissionData
        /// <summary>
        /// Per-planet scratch table for attack grouping, indexed directly by planet number. The
        /// entries and their lists are allocated once and reused on every pass, so rebuilding the
        /// table allocates nothing after the first use of each slot.
        /// </summary>
        private class HybridOngoingMissionDataTable
        {
            /// <summary>
            /// Planet numbers index the array with no bounds translation, so every
            /// MissionLocationPlanetNumber passed in must lie in 0..499 or the lookup throws.
            /// </summary>
            private const int MAX_PLANET_NUMBER = 500; //just a reasonable default to be decently fast; but we probably shouldn't have more than 500 planets, right?
            private HybridOngoingMissionDataTableEntry[] entries = new HybridOngoingMissionDataTableEntry[MAX_PLANET_NUMBER];
            /// <summary>
            /// Fills every slot up front so that GetHasDataFor and GetDataFor never meet a null
            /// entry.
            /// </summary>
            public HybridOngoingMissionDataTable()
            {
                for (int i = 0; i < entries.Length; i++)
                {
                    entries[i] = new HybridOngoingMissionDataTableEntry();
                }
            }
            /// <summary>
            /// Only clears the IsInitialized flags. Each entry's lists keep their old contents
            /// until the next GetDataFor on that slot wipes them, so stale units are never read as
            /// long as callers check GetHasDataFor first.
            /// </summary>
            public void Clear()
            {
                foreach (HybridOngoingMissionDataTableEntry entry in entries)
                {
                    entry.IsInitialized = false;
                }
            }
            /// <summary>
            /// Lets a reader ask whether any unit targeted this planet during the current build
            /// without creating an empty entry. Calling GetDataFor would mark the slot initialized
            /// as a side effect.
            /// </summary>
            public bool GetHasDataFor(int PlanetNumber)
            {
                return entries[PlanetNumber].IsInitialized;
            }
            /// <summary>
            /// Returns the live entry and never null. On the first request for a slot since Clear,
            /// it empties the lists and resets the per-pass flags. Later requests in the same pass
            /// return the accumulated entry untouched.
            /// </summary>
            public HybridOngoingMissionDataTableEntry GetDataFor(int PlanetNumber)
            {
                entries[PlanetNumber].EnsureInitializedForNewData();
                return entries[PlanetNumber];
            }
        }//end class

        /// <summary>
        /// Groups attack-mission units for one target planet. Every unit lands in
        /// UnitsWithAttackMission. A unit with a current planet also lands in exactly one of
        /// OnTarget, OnAdjacent or OnDistant. Units on an adjacent planet are further split into
        /// AtWormhole or NotAtWormhole.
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
            /// <summary>
            /// These flags make each group order (wormhole traversal, attack target) go out at most
            /// once per target per pass, even though every grouped unit runs the same mission code.
            /// They reset only when the entry is reinitialized after a Clear.
            /// </summary>
            public bool AlreadyGaveWormholeTraversalOrderThisIteration;
            public bool AlreadyGaveTargetingOrderThisIteration;
            /// <summary>
            /// Reuses existing lists with Clear rather than reallocating them. The early return
            /// keeps a second call in the same pass from wiping units already added.
            /// </summary>
            public void EnsureInitializedForNewData()
            {
                if (IsInitialized)
                    return;
                if (UnitsWithAttackMission == null) UnitsWithAttackMission = new List<AIUnit>(); else UnitsWithAttackMission.Clear();
                if (UnitsWithAttackMissionOnDistantPlanet == null) UnitsWithAttackMissionOnDistantPlanet = new List<AIUnit>(); else UnitsWithAttackMissionOnDistantPlanet.Clear();
                if (UnitsWithAttackMissionOnAdjacentPlanet == null) UnitsWithAttackMissionOnAdjacentPlanet = new List<AIUnit>(); else UnitsWithAttackMissionOnAdjacentPlanet.Clear();
                if (UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet == null) UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet = new List<AIUnit>(); else UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet.Clear();
                if (UnitsWithAttackMissionAtWormholeOnAdjacentPlanet == null) UnitsWithAttackMissionAtWormholeOnAdjacentPlanet = new List<AIUnit>(); else UnitsWithAttackMissionAtWormholeOnAdjacentPlanet.Clear();
                if (UnitsWithAttackMissionOnTargetPlanet == null) UnitsWithAttackMissionOnTargetPlanet = new List<AIUnit>(); else UnitsWithAttackMissionOnTargetPlanet.Clear();
                AlreadyGaveWormholeTraversalOrderThisIteration = false;
                AlreadyGaveTargetingOrderThisIteration = false;
                IsInitialized = true;
            }
        }//end class

        /// <summary>
        /// A single static instance shared by every unit's mission processing.
        /// BuildCurrentOngoingMissionData must run before the units' PlanAndExecuteMissions calls
        /// in a pass, or the attack logic sees the previous pass's groupings and flags.
        /// </summary>
        private static readonly HybridOngoingMissionDataTable OngoingHybridMissionData = new HybridOngoingMissionDataTable();

        /// <summary>
        /// Rebuilds the attack-grouping table from scratch. It scans each planet's rollups for
        /// players 8 and 9 only, so units of any other player number are never grouped.
        /// </summary>
        public static void BuildCurrentOngoingMissionData(Dictionary<int, AIPlanet> GlobalPlanetsDictionary)
        {
            // Clear comes first so that targets no longer attacked by anyone report no data
            // instead of last pass's lists.
            OngoingHybridMissionData.Clear();
            foreach (KeyValuePair<int, AIPlanet> KVP in GlobalPlanetsDictionary)
            {
                AIPlanet planet = KVP.Value;
                // A rollup slot may be null when that player has no units on the planet, hence the
                // check before each inner call.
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
        /// <summary>
        /// Files each qualifying unit under the planet named by its head mission. Only the first
        /// queued mission counts, so a unit with an attack mission further back in its queue is not
        /// grouped.
        /// </summary>
        private static void BuildCurrentOngoingMissionData_Inner(AIUnitRollup rollup)
        {
            foreach (AIUnit AIUnit in rollup.UnitsWithUniqueBehavior)
            {
                // Units with no subroutine type or an empty queue are ignored, as are head
                // missions other than AttackPlanet.
                if (AIUnit.SubroutineType == AISubroutineType.None)
                    continue;
                if (AIUnit.SubroutineMissions == null || AIUnit.SubroutineMissions.Count <= 0)
                    continue;
                AISubroutineMissionDescription currentMission = AIUnit.SubroutineMissions[0];
                if (currentMission.MissionType != AISubroutineMission.AttackPlanet)
                    continue;
                // Creates the target's entry on first use this pass. That is why GetHasDataFor
                // later becomes true only for planets some unit is actively attacking.
                HybridOngoingMissionDataTableEntry data = OngoingHybridMissionData.GetDataFor(currentMission.MissionLocationPlanetNumber);
                data.UnitsWithAttackMission.Add(AIUnit);
                // A unit already on the target goes only into OnTargetPlanet. A unit with a null
                // current planet reaches neither branch and is counted only in
                // UnitsWithAttackMission.
                if (AIUnit.CurrentPlanet != null && AIUnit.CurrentPlanet.PlanetNumber == currentMission.MissionLocationPlanetNumber)
                    data.UnitsWithAttackMissionOnTargetPlanet.Add(AIUnit);
                else if (AIUnit.CurrentPlanet != null) //and we don't know if it's at a wormhole on that planet yet... that's what the rest of this loop is for
                {
                    // Looks for a wormhole on the unit's current planet whose LinkedPlanetID
                    // equals the target number. Finding one means the unit is one jump from the
                    // target.
                    AIPlanet.AIPlanetWormhole wormhole = null;
                    foreach (AIPlanet.AIPlanetWormhole AWormhole in AIUnit.CurrentPlanet.Wormholes)
                    {
                        if (AWormhole.LinkedPlanetID == currentMission.MissionLocationPlanetNumber)
                        {
                            wormhole = AWormhole;
                            break;
                        }
                    }
                    // With no direct link the unit counts as distant. The attack code uses that
                    // count to hold adjacent units back until distant ones arrive.
                    if (wormhole != null)
                    {
                        data.UnitsWithAttackMissionOnAdjacentPlanet.Add(AIUnit);
                        // 5000 is the same threshold the attack logic uses for "close enough to
                        // the wormhole". Changing one without the other would make units wait
                        // forever or jump early.
                        if (Mat.VeryBasicWrongRange( AIUnit.LocationCenter, wormhole.LocationCenter ) <= 5000)
                            data.UnitsWithAttackMissionAtWormholeOnAdjacentPlanet.Add(AIUnit);
                        else
                            data.UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet.Add(AIUnit);
                    }
                    else
                        data.UnitsWithAttackMissionOnDistantPlanet.Add(AIUnit);
                }
            }
        }//end BuildCurrentOngoingMissionData
        #endregion


        #region PlanAndExecuteMissions
        static readonly List<ForegroundObjectType> IssueAnyCommandsNecessaryToFurtherMission_PossibleModuleTypesToBuild = new List<ForegroundObjectType>();
        /// <summary>
        /// Runs one unit's mission queue for this pass. It plans a mission if the queue is empty,
        /// then walks the head of the queue, dropping every mission that is complete or that
        /// IssueAnyCommandsNecessaryToFurtherMission gives up on. It stops at the first mission
        /// still being worked.
        /// </summary>
        public static void PlanAndExecuteMissions( AIUnit SubroutineControlledUnit )
        {

            // A unit between planets, with no current planet, does nothing this pass.
            if (SubroutineControlledUnit.CurrentPlanet == null)
                return;//nothing to do

            // The unit's own player rollup on its current planet. The mission helpers use it for
            // counts, enemies and command stations, and they dereference it, so a null rollup ends
            // the call here.
            AIUnitRollup Rollup = SubroutineControlledUnit.CurrentPlanet.Units[ SubroutineControlledUnit.PlayerNumber ];
            if (Rollup == null)
            {
                return;
            }

            //Do missions
            if (SubroutineControlledUnit.SubroutineMissions == null)
            {
                // Lazily creates the queue so the Count checks below never meet null.
                SubroutineControlledUnit.SubroutineMissions = new List<AISubroutineMissionDescription>();
            }
            // PlanNewMission may add nothing, for example when no candidate planet scores above
            // zero. The following Count check then skips execution for this pass.
            if (SubroutineControlledUnit.SubroutineMissions.Count <= 0)
            {
                PlanNewMission( SubroutineControlledUnit, Rollup );
            }
            // Planning happens only before the loop. If every mission is dropped during the loop,
            // the queue stays empty until the next call.
            if (SubroutineControlledUnit.SubroutineMissions.Count > 0)
            {
                // Because each removal decrements i before continue, i is 0 at every iteration. So
                // the loop only ever examines the head, and RemoveAt(0) always removes the mission
                // just checked. Trace: complete head at i=0 → remove, i=-1 → ++ to 0 → next head.
                for (int i = 0; i < SubroutineControlledUnit.SubroutineMissions.Count; i++)
                {
                    AISubroutineMissionDescription currentMission = SubroutineControlledUnit.SubroutineMissions[i];
                    if ( CheckForMissionCompletion( SubroutineControlledUnit, currentMission ) )
                    {
                        // The local removal and the requested RemoveFirstAISubroutineMission
                        // command always come together, so the queue stays in step with the
                        // game-side copy of this unit's missions.
                        SubroutineControlledUnit.SubroutineMissions.RemoveAt( 0 );
                        --i;
                        GameCommand comm = GameCommand.Create( GameCommandType.RemoveFirstAISubroutineMission, true );
                        comm.Fill( SubroutineControlledUnit.FGObjectNumber );
                        AILoop.Instance.RequestCommand( comm );

                        continue;
                    }

                    // A true result here means the mission cannot proceed, for example no path or
                    // no facility anywhere. It is dropped the same way as a completed one.
                    if ( IssueAnyCommandsNecessaryToFurtherMission( SubroutineControlledUnit, currentMission, Rollup ) )
                    {
                        SubroutineControlledUnit.SubroutineMissions.RemoveAt( 0 );
                        --i;
                        GameCommand comm = GameCommand.Create( GameCommandType.RemoveFirstAISubroutineMission, true );
                        comm.Fill( SubroutineControlledUnit.FGObjectNumber );
                        AILoop.Instance.RequestCommand( comm );

                        continue;
                    }

                    // The head mission is live and has been given its orders for this pass, so
                    // later queued missions wait.
                    break;
                }
            }
        }

		/// <summary>
		/// Returns true when the mission should leave the queue, whether it succeeded or became
		/// pointless. Unknown mission types count as complete so they never block a queue.
		/// </summary>
		private static bool CheckForMissionCompletion(AIUnit SubroutineControlledUnit, AISubroutineMissionDescription Mission)
	    {
	        AISubroutineTypeData SubroutineTypeData = AISubroutineTypeData.Dictionary[SubroutineControlledUnit.SubroutineType];
	        List<AIPlot> EnabledPlots = AILoop.Instance.players[SubroutineControlledUnit.PlayerNumber].EnabledPlots;
	        // Each case block declares its own CheckPlanet inside braces so the name can be reused
	        // across cases.
	        switch (Mission.MissionType)
	        {
	            // Done once the unit coordinates at least MaximumCoordinatedDrones ships. This is
	            // the full maximum, while PlanNewMission starts this mission only below half of
	            // it.
	            case AISubroutineMission.ReplenishDrones:
	                if (SubroutineControlledUnit.NumberOfCoordinatedShips < SubroutineTypeData.MaximumCoordinatedDrones) //Adjust this if hybrid ships stop constantly making more drones...it's being used for birthing AIUnits for now
	                    return false;
	                return true;

	            // Done when no module slot has a better buildable module, using the same count
	            // PlanNewMission uses to decide on a refit.
	            case AISubroutineMission.RefitModules:
	                int NumberOfModuleSlotsInNeedOfRefit = GetNumberOfModuleSlotsInNeedOfRefit( SubroutineControlledUnit, SubroutineTypeData, EnabledPlots );
	                if (NumberOfModuleSlotsInNeedOfRefit > 0)
	                    return false;
	                return true;

	            // Over when the target no longer exists, is unowned (ControllingPlayer below 0),
	            // or is already held by this unit's team.
	            case AISubroutineMission.AttackPlanet:
	                {
	                    AIPlanet CheckPlanet = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
	                    if (CheckPlanet == null)
	                        return true;
	                    if (CheckPlanet.ControllingPlayer < 0)
	                        return true;
	                    if (AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, CheckPlanet.ControllingPlayer))
	                        return true;
	                }
	                // Integer test for health below 80% of maximum. With MaxHealth 1000, Health
	                // 799 gives 3995 < 4000 (abort to repair), while Health 800 gives 4000, which
	                // is not less, so the mission continues.
	                if (SubroutineControlledUnit.Health * 5 < SubroutineControlledUnit.UnitType.MaxHealth * 4)
	                    return true;//Repair needed
	                // An empty module in slot 4 also ends the attack. The length check keeps units
	                // with fewer than five slots from throwing.
	                if (SubroutineControlledUnit.ModuleTypes != null && SubroutineControlledUnit.ModuleTypes.Length > 4 && SubroutineControlledUnit.ModuleTypes[4] == ForegroundObjectType.None)
	                    return true;//Needs replenishing
	                return false;

	            // The three friendly-planet missions end when the planet is gone, unowned, or
	            // owned by another team, which is the mirror image of the attack test. They also
	            // end when the same 80% health test fails.
	            case AISubroutineMission.DefendPlanet:
	            case AISubroutineMission.BuildSubroutineFacility:
	            case AISubroutineMission.BuildDefensiveStructure:
	                {
	                    AIPlanet CheckPlanet = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
	                    if (CheckPlanet == null)
	                        return true;
	                    if (CheckPlanet.ControllingPlayer < 0)
	                        return true;
	                    if (!AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, CheckPlanet.ControllingPlayer))
	                        return true;
	                }
	                if (SubroutineControlledUnit.Health * 5 < SubroutineControlledUnit.UnitType.MaxHealth * 4)
	                    return true;//Repair needed
	                return false;
	            // Colonizing ends only when the planet is gone or this team controls it. There is
	            // no health check here.
	            case AISubroutineMission.ColonizePlanet:
	                {
	                    AIPlanet CheckPlanet = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
	                    if (CheckPlanet == null)
	                        return true;
	                    // ControllingPlayer may be negative here, so the outcome depends on how
	                    // AIPlayer.AreSameTeam treats a negative player number.
	                    if (AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, CheckPlanet.ControllingPlayer))
	                        return true;
	                }
	                return false;
	            // Unrecognised mission types count as complete so the loop in
	            // PlanAndExecuteMissions moves past them.
	            default:
	                return true;
	        }
	    }

        /// <summary>
        /// Issues this pass's orders for the head mission. It returns true only when the mission
        /// should be abandoned, meaning no reachable facility, no path, or no target planet;
        /// otherwise it returns false. Several cases share one pattern: look for a suitable
        /// facility on this planet among both AI players' rollups, act locally if one is found,
        /// else path toward the nearest one.
        /// </summary>
        private static bool IssueAnyCommandsNecessaryToFurtherMission(AIUnit SubroutineControlledUnit, AISubroutineMissionDescription Mission, AIUnitRollup Rollup)
        {
            AISubroutineTypeData SubroutineTypeData = AISubroutineTypeData.Dictionary[SubroutineControlledUnit.SubroutineType];
            List<AIPlot> EnabledPlots = AILoop.Instance.players[SubroutineControlledUnit.PlayerNumber].EnabledPlots;
            switch (Mission.MissionType)
            {
                // Needs a drone spawner. If one of an acceptable mark is on this planet, the unit
                // parks by a command station. Otherwise it travels to a planet that has one.
                case AISubroutineMission.ReplenishDrones:
                    int PreferredSpawnerPreferenceOrder = 1;
                    // Preference order 1 is the first choice for this maturity level, for example
                    // Mk II for a maturity-2 unit. The travel loop below raises the order when no
                    // path exists.
                    ForegroundObjectType preferredSpawner = GetPreferredFacilityType(SubroutineTypeData.MaturityLevel, PreferredSpawnerPreferenceOrder, DroneSpawners);
                    // The other AI player's rollup on the same planet, 9 when this is 8 and 8
                    // otherwise. A facility owned by either player counts for the team.
                    AIUnitRollup OtherPlayerRollup = null;
                    if (Rollup != null)
                    {
                        if (Rollup.PlayerNumber == 8)
                            OtherPlayerRollup = Rollup.Planet.Units[ 9 ];
                        else
                            OtherPlayerRollup = Rollup.Planet.Units[ 8 ];
                    }
                    // ContainsKey is checked before indexing because ShipTypeCounts only holds
                    // types that are present. A zero count also counts as absent.
                    bool DoesTeamHaveSpawner = ( Rollup != null && Rollup.ShipTypeCounts.ContainsKey( preferredSpawner ) && Rollup.ShipTypeCounts[ preferredSpawner ] > 0 ) ||
                        ( OtherPlayerRollup != null && OtherPlayerRollup.ShipTypeCounts.ContainsKey( preferredSpawner ) && OtherPlayerRollup.ShipTypeCounts[ preferredSpawner ] > 0 );
                    if( !DoesTeamHaveSpawner )
                    {
                        //Can only use lateral substitutes
                        if (preferredSpawner == ForegroundObjectType.SubroutineMkIDroneSpawner || preferredSpawner == ForegroundObjectType.SubroutineMkIIDroneSpawner || preferredSpawner == ForegroundObjectType.SubroutineMkIIIDroneSpawner)
                            DoesTeamHaveSpawner = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIVDroneSpawner) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIVDroneSpawner] > 0) ||
                                (OtherPlayerRollup != null && OtherPlayerRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIVDroneSpawner) && OtherPlayerRollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIVDroneSpawner] > 0);
                    }
                    if (!DoesTeamHaveSpawner)
                    {
                        //Can also use downward substitutes
                        if (preferredSpawner == ForegroundObjectType.SubroutineMkIDroneSpawner || preferredSpawner == ForegroundObjectType.SubroutineMkIIDroneSpawner)
                            DoesTeamHaveSpawner = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIIDroneSpawner) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIIDroneSpawner] > 0) ||
                                (OtherPlayerRollup != null && OtherPlayerRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIIDroneSpawner) && OtherPlayerRollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIIDroneSpawner] > 0);
                    }
                    if (!DoesTeamHaveSpawner)
                    {
                        if (preferredSpawner == ForegroundObjectType.SubroutineMkIDroneSpawner)
                            DoesTeamHaveSpawner = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIDroneSpawner) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIDroneSpawner] > 0) ||
                                    (OtherPlayerRollup != null && OtherPlayerRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIDroneSpawner) && OtherPlayerRollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIDroneSpawner] > 0);
                    }

                    // The spawner is on this planet, so the unit waits near a command station. The
                    // mission ends through CheckForMissionCompletion once the drone count reaches
                    // the maximum.
                    if (DoesTeamHaveSpawner)
                    {
                        MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                    }
                    else
                    {
                        // Only a null NextWormholePathPlanet starts a new search. When it equals
                        // the current planet the unit is left untouched for this pass, and while a
                        // path is set the unit keeps following it.
                        if (SubroutineControlledUnit.NextWormholePathPlanet == null || SubroutineControlledUnit.NextWormholePathPlanet == SubroutineControlledUnit.CurrentPlanet)
                        {
                            if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                            {
                                //find something to act as a spawner and head towards that.. lather, rinse, etc
                                while (true)
                                {
                                    // Tries at most four preference orders. Each miss raises the
                                    // order and re-derives the spawner type, and a miss at order 4
                                    // abandons the mission. Example for maturity 3: Mk III, Mk IV,
                                    // Mk II, then Mk I.
                                    List<AIPlanet> Path = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(SubroutineControlledUnit.CurrentPlanet, preferredSpawner, true, true, 100);
                                    if (Path.Count > 0)
                                    {
                                        AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(Path), true);
                                        break;
                                    }
                                    else if (PreferredSpawnerPreferenceOrder >= 4)
                                        return true;//If we're on our way to the fourth preference for hive creation, then at least we've at least proven there isn't a spawn facility in this AI team's territory, so ditch the mission
                                    // The local-substitute checks above are not rerun for the new
                                    // type; only the path search uses it.
                                    ++PreferredSpawnerPreferenceOrder;
                                    preferredSpawner = GetPreferredFacilityType(SubroutineTypeData.MaturityLevel, PreferredSpawnerPreferenceOrder, DroneSpawners);
                                }
                            }
                        }
                    }
                    return false;

                // Needs an equipment module factory. The local check and travel loop mirror
                // ReplenishDrones, but a factory on this planet triggers module replacement
                // commands instead of waiting.
                case AISubroutineMission.RefitModules:
                    int PreferredModuleFactoryPreferenceOrder = 1;
                    ForegroundObjectType preferredModuleFactory = GetPreferredFacilityType(SubroutineTypeData.MaturityLevel, PreferredModuleFactoryPreferenceOrder, EquipmentModuleFactories);
                    OtherPlayerRollup = null;
                    if (Rollup != null)
                    {
                        if (Rollup.PlayerNumber == 8)
                            OtherPlayerRollup = Rollup.Planet.Units[9];
                        else
                            OtherPlayerRollup = Rollup.Planet.Units[8];
                    }
                    bool DoesTeamHaveModuleFactory;
                    // With 100 or more enemy units on the planet, the factory is treated as absent
                    // no matter what is present, so the unit heads for another factory planet
                    // instead of refitting here.
                    if (Rollup.EnemyUnits.Count >= 100)
                    {
                        DoesTeamHaveModuleFactory = false;//Don't make more, ever, if there's already 100 enemies on there
                    }
                    else 
                    {
                        DoesTeamHaveModuleFactory = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(preferredModuleFactory) && Rollup.ShipTypeCounts[preferredModuleFactory] > 0) ||
                                       (OtherPlayerRollup != null && OtherPlayerRollup.ShipTypeCounts.ContainsKey(preferredModuleFactory) && OtherPlayerRollup.ShipTypeCounts[preferredModuleFactory] > 0);
                        if (!DoesTeamHaveModuleFactory)
                        {
                            //Can only use lateral substitutes
                            if (preferredModuleFactory == ForegroundObjectType.SubroutineMkIEquipmentModuleFactory || preferredModuleFactory == ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory || preferredModuleFactory == ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory)
                                DoesTeamHaveModuleFactory = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory] > 0) ||
                                    (OtherPlayerRollup != null && OtherPlayerRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory) && OtherPlayerRollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory] > 0);
                        }
                        if (!DoesTeamHaveModuleFactory)
                        {
                            //Can also use downward substitutes
                            if (preferredModuleFactory == ForegroundObjectType.SubroutineMkIEquipmentModuleFactory || preferredModuleFactory == ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory)
                                DoesTeamHaveModuleFactory = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory] > 0) ||
                                    (OtherPlayerRollup != null && OtherPlayerRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory) && OtherPlayerRollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory] > 0);
                        }
                        if (!DoesTeamHaveModuleFactory)
                        {
                            if (preferredModuleFactory == ForegroundObjectType.SubroutineMkIEquipmentModuleFactory)
                                DoesTeamHaveModuleFactory = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory] > 0) ||
                                        (OtherPlayerRollup != null && OtherPlayerRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory) && OtherPlayerRollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory] > 0);
                        }
                    }

                    // For each attachment point, skip slots whose current module's tech level
                    // already reaches the unit's maturity. Otherwise ask the subroutine data for a
                    // module and request a swap if it differs.
                    if( DoesTeamHaveModuleFactory )
                    {
                        // Iterates by attachment point count while indexing ModuleTypes, so both
                        // arrays are expected to be the same length.
                        for( int i = 0; i < SubroutineControlledUnit.UnitType.ShipAttachmentPoints.Length; ++i )
                        {
                            ForegroundObjectType CurrentModuleType = SubroutineControlledUnit.ModuleTypes[ i ];
                            ForegroundUnitType CurrentModuleTypeData;
                            if( DatabaseContent.UnitTypes.ContainsKey( CurrentModuleType ) )
                            {
                                CurrentModuleTypeData = DatabaseContent.UnitTypes[ CurrentModuleType ];
                                // A slot whose type has no database entry, such as an empty one,
                                // is never skipped and always gets a replacement attempt.
                                if( CurrentModuleTypeData.ModuleTechLevel >= SubroutineTypeData.MaturityLevel )
                                    continue;
                            }
                            else
                                CurrentModuleTypeData = null;

                            ShipAttachmentPoint AttachmentPoint = SubroutineControlledUnit.UnitType.ShipAttachmentPoints[ i ];
                            // The returned module may be None or equal the current one; neither
                            // produces a command, which keeps repeated passes from re-requesting
                            // the same swap.
                            ForegroundObjectType ModuleToUpgradeTo = SubroutineTypeData.GetModuleToBuild( AttachmentPoint.AllowedObjectTypes, EnabledPlots, SubroutineTypeData.MaturityLevel, 0 );

                            if( ModuleToUpgradeTo != ForegroundObjectType.None && ModuleToUpgradeTo != CurrentModuleType )
                            {
                                GameCommand comm = GameCommand.Create( GameCommandType.AIReplaceModule, true );
                                // Argument order: -1, then the unit's object number, slot index,
                                // old module type and new module type, each as int.
                                comm.Fill( -1, SubroutineControlledUnit.FGObjectNumber, i, (int)CurrentModuleType, (int)ModuleToUpgradeTo );
                                AILoop.Instance.RequestCommand( comm );
                            }
                        }
                    }
                    else
                    {
                        if (SubroutineControlledUnit.NextWormholePathPlanet == null || SubroutineControlledUnit.NextWormholePathPlanet == SubroutineControlledUnit.CurrentPlanet)
                        {
                            if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                            {
                                //find something to act as a spawner and head towards that.. lather, rinse, etc
                                while (true)
                                {
                                    List<AIPlanet> Path = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(SubroutineControlledUnit.CurrentPlanet, preferredModuleFactory, true, true, 100);
                                    if (Path.Count > 0)
                                    {
                                        AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(Path), true);
                                        break;
                                    }
                                    else if (PreferredModuleFactoryPreferenceOrder >= 4)
                                        return true;//If we're on our way to the fourth preference for hive creation, then at least we've at least proven there isn't a spawn facility in this AI team's territory, so ditch the mission
                                    ++PreferredModuleFactoryPreferenceOrder;
                                    preferredModuleFactory = GetPreferredFacilityType(SubroutineTypeData.MaturityLevel, PreferredModuleFactoryPreferenceOrder, EquipmentModuleFactories);
                                }
                            }
                        }
                    }

                    return false;

                // Attack flow: on the target, pick a priority target for the whole group. On a
                // distant planet, path to one jump short. On an adjacent planet, gather at the
                // linking wormhole and cross together once every adjacent attacker has arrived.
                case AISubroutineMission.AttackPlanet:
                    //get planet to attack
					AIPlanet planetToAttack = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                    HybridOngoingMissionDataTableEntry missionDataForthisPlanet = null;
                    // The HasData check avoids GetDataFor creating a fresh, empty entry. Such an
                    // entry would also reset the per-pass flags of a target nobody else is grouped
                    // on.
                    if (OngoingHybridMissionData.GetHasDataFor(Mission.MissionLocationPlanetNumber))
                        missionDataForthisPlanet = OngoingHybridMissionData.GetDataFor(Mission.MissionLocationPlanetNumber); //note this can be null
					
					// The missing-planet exit comes after the table lookup but before any use of
					// planetToAttack.
					if(planetToAttack == null)
						return true;

                    // Orders are only issued when the table has an entry for the target. A unit
                    // that reached the target after the table was built waits for the next pass.
                    if (SubroutineControlledUnit.CurrentPlanet == planetToAttack)
                    {
                        if (missionDataForthisPlanet != null)
                        {
                            // Three passes pick the target in priority order: an enemy
                            // OrbitalCommandStationHome, then an AdvancedFactory among enemy
                            // irreplaceables, then any enemy command station. None of the loops
                            // break, so within a pass the last matching object wins.
                            AIUnit targetToAttack = null;
                            //if the planet is attacked, try to attack enemy command stations
                            foreach (AIUnit otherObject in Rollup.AllCommandStations)
                            {
                                if (otherObject.Type == ForegroundObjectType.OrbitalCommandStationHome &&
                                    AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, otherObject.PlayerNumber) == false)
                                {
                                    targetToAttack = otherObject;
                                }
                            }
                            if (targetToAttack == null)
                            {
                                //failing that, if there are irreplaceable factories present, destroy one of them first
                                foreach (AIUnit otherObject in Rollup.EnemyIrreplaceables)
                                {
                                    if (otherObject.Type == ForegroundObjectType.AdvancedFactory)
                                        targetToAttack = otherObject;
                                }
                            }
                            if (targetToAttack == null)
                            {
                                //failing that, if there are any other command stations, destroy one of them first
                                foreach (AIUnit otherObject in Rollup.AllCommandStations)
                                {
                                    if (otherObject.UnitType.ShipType == ShipType.Command_Station &&
                                        AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, otherObject.PlayerNumber) == false)
                                    {
                                        targetToAttack = otherObject;
                                    }
                                }
                            }

                            // One unit's call issues the attack for every grouped unit on the
                            // target planet. The flag then stops the rest of the group from
                            // reissuing it this pass. If Attack returns false, the next unit in
                            // the pass tries again.
                            if (targetToAttack != null && !missionDataForthisPlanet.AlreadyGaveTargetingOrderThisIteration)
                            {
                                if (AITactics.Attack(missionDataForthisPlanet.UnitsWithAttackMissionOnTargetPlanet, targetToAttack.FGObjectNumber, 0, true, 1, true, true))
                                    missionDataForthisPlanet.AlreadyGaveTargetingOrderThisIteration = true;
                            }
                        }
                    }
                    else
                    {
                        // As in the other cases, the arrival test runs only when no wormhole path
                        // is set. A path that ends on the current planet leaves the unit idle for
                        // this pass.
                        if (SubroutineControlledUnit.NextWormholePathPlanet == null || SubroutineControlledUnit.NextWormholePathPlanet == SubroutineControlledUnit.CurrentPlanet)
                        {
                            if (SubroutineControlledUnit.NextWormholePathPlanet == null && SubroutineControlledUnit.CurrentPlanet != null)
                            {
                                //Check if there's an adjacent planet
                                AIPlanet.AIPlanetWormhole wormhole = null;
                                // Null wormhole entries are skipped here. Matching uses the
                                // LinkedPlanet reference, while the grouping table matched on
                                // LinkedPlanetID.
                                foreach (AIPlanet.AIPlanetWormhole AWormhole in SubroutineControlledUnit.CurrentPlanet.Wormholes)
                                {
                                    if (AWormhole != null && AWormhole.LinkedPlanet == planetToAttack)
                                    {
                                        wormhole = AWormhole;
                                        break;
                                    }
                                }
                                // Not adjacent: the path's final planet is removed, so the unit
                                // stops one step early and the adjacent-planet gathering below
                                // takes over on a later pass. An empty path abandons the mission.
                                if (wormhole == null)
                                {
                                    //no wormhole directly connecting
                                    List<AIPlanet> Path = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet, planetToAttack, false, true, true);
                                    if (Path.Count <= 0)
                                    {
                                        return true; //Already there
                                    }
                                    // When the path has a single planet, removing it leaves
                                    // nothing and no movement order is given.
                                    Path.RemoveAt( Path.Count - 1 );
                                    //If we're not there, go there then next mission.
                                    if (Path.Count > 0)
                                        AITactics.SetWormholePath( SubroutineControlledUnit, AIRouting.ConvertPathToString( Path ), true );
                                }
                                else if (missionDataForthisPlanet != null)
                                {
                                    //There are other attackers coming... hmm...
                                    if (missionDataForthisPlanet.UnitsWithAttackMissionOnDistantPlanet.Count > 0)
                                    {
                                        //wait until they're closer
                                        MoveTowardsCommandStationIfApplicable( SubroutineControlledUnit, Rollup, true );
                                    }
                                    else
                                    {
                                        // Gathering: while any attacker is still distant, the unit
                                        // waits by a command station. Otherwise it moves to within
                                        // 5000 of the wormhole. Once it is there and no attacker
                                        // on any adjacent planet is away from its wormhole, one
                                        // call sends every at-wormhole attacker through at once,
                                        // using the target's planet number as the path string, and
                                        // the flag blocks repeats this pass.
                                        bool IsCloseEnoughToWormhole = Mat.VeryBasicWrongRange( SubroutineControlledUnit.LocationCenter, wormhole.LocationCenter ) <= 5000;
                                        if( !IsCloseEnoughToWormhole )
                                        {
                                            //If not already heading there
                                            bool IsAlreadyHeadingThere = !Mat.IsPointEmpty( SubroutineControlledUnit.DestinationPoint ) && Mat.VeryBasicWrongRange( SubroutineControlledUnit.DestinationPoint, wormhole.LocationCenter ) <= 5000;
                                            // Skipping when the current destination is already
                                            // within 5000 of the wormhole avoids reissuing the
                                            // same move every pass.
                                            if( !IsAlreadyHeadingThere )
                                            {
                                                //then go there while the others gather.
                                                AITactics.Move( SubroutineControlledUnit, wormhole.LocationCenter, 0 );
                                            }
                                        }

                                        //other attackers are here and I'm at the wormhole... as are all of the others except me, so lets just join in
                                        if (IsCloseEnoughToWormhole && missionDataForthisPlanet.UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet.Count <= 0
                                            && !missionDataForthisPlanet.AlreadyGaveWormholeTraversalOrderThisIteration)
                                        {
                                            //we have all of them, go!
                                            if (AITactics.SetWormholePath(missionDataForthisPlanet.UnitsWithAttackMissionAtWormholeOnAdjacentPlanet, Mission.MissionLocationPlanetNumber.ToString(), true))
                                                missionDataForthisPlanet.AlreadyGaveWormholeTraversalOrderThisIteration = true;
                                        }

                                        //waiting for the others to largely catch up
                                    }
                                }
                            }
                        }
                    }
                    return false;//Doing our stuff

                // Defending means traveling to the planet and then idling near a command station.
                // The mission ends only through CheckForMissionCompletion.
                case AISubroutineMission.DefendPlanet:
                    AIPlanet planetToDefend = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                    if (planetToDefend == null)
                        return true;
                    if (SubroutineControlledUnit.CurrentPlanet == planetToDefend)
                    {
                        MoveTowardsCommandStationIfApplicable( SubroutineControlledUnit, Rollup, true );
                    }
                    else
                    {
                        if ( SubroutineControlledUnit.NextWormholePathPlanet == null || SubroutineControlledUnit.NextWormholePathPlanet == SubroutineControlledUnit.CurrentPlanet)
                        {
                            if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                            {
                                // Unlike the attack path, this one is used as returned, so the
                                // unit travels all the way to the planet itself.
                                List<AIPlanet> Path = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet, planetToDefend, false, true, false);
                                if (Path.Count <= 0)
                                {
                                    return true; //Already there
                                }
                                //If we're not there, go there then next mission.
                                AITactics.SetWormholePath( SubroutineControlledUnit, AIRouting.ConvertPathToString( Path ), true );
                            }
                        }
                    }
                    return false;//Doing our stuff

                // Both build missions share one flow. Without a module in slot 11, the unit first
                // gets one from a construction module factory, by local swap or by travel. With
                // one, it travels to the mission planet and idles near a command station there.
                case AISubroutineMission.BuildSubroutineFacility:
                case AISubroutineMission.BuildDefensiveStructure:
                    // Slot 11 is indexed without a length check, so the unit type is expected to
                    // have at least twelve module slots.
                    if (SubroutineControlledUnit.ModuleTypes[ 11 ] == ForegroundObjectType.None)
                    {
                        //Don't have a construction module... find a construction facility to replace us, preferably
                        int PreferredModuleFactoryPreferenceOrderForConstruction = 1;
                        // The factory search follows the same preference and substitute scheme as
                        // the drone and equipment cases, using the ConstructionModuleFactories
                        // table.
                        ForegroundObjectType preferredModuleFactoryForConstruction = GetPreferredFacilityType(SubroutineTypeData.MaturityLevel, PreferredModuleFactoryPreferenceOrderForConstruction, ConstructionModuleFactories);
                        OtherPlayerRollup = null;
                        if (Rollup != null)
                        {
                            if (Rollup.PlayerNumber == 8)
                                OtherPlayerRollup = Rollup.Planet.Units[9];
                            else
                                OtherPlayerRollup = Rollup.Planet.Units[8];
                        }
                        bool DoesTeamHaveConstructionModule;
                        // The same 100-enemy cutoff as the refit case forces travel instead of a
                        // local swap.
                        if (Rollup.EnemyUnits.Count >= 100)
                        {
                            DoesTeamHaveConstructionModule = false;//Don't make more, ever, if there's already 100 enemies on there
                        }
                        else 
                        {
                            DoesTeamHaveConstructionModule = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(preferredModuleFactoryForConstruction) && Rollup.ShipTypeCounts[preferredModuleFactoryForConstruction] > 0) ||
                                (OtherPlayerRollup != null && OtherPlayerRollup.ShipTypeCounts.ContainsKey(preferredModuleFactoryForConstruction) && OtherPlayerRollup.ShipTypeCounts[preferredModuleFactoryForConstruction] > 0);
                            if (!DoesTeamHaveConstructionModule)
                            {
                                //Can only use lateral substitutes
                                if (preferredModuleFactoryForConstruction == ForegroundObjectType.SubroutineMkIConstructionModuleFactory || preferredModuleFactoryForConstruction == ForegroundObjectType.SubroutineMkIIConstructionModuleFactory || preferredModuleFactoryForConstruction == ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory)
                                    DoesTeamHaveConstructionModule = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIVConstructionModuleFactory) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIVConstructionModuleFactory] > 0) ||
                                        (OtherPlayerRollup != null && OtherPlayerRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIVConstructionModuleFactory) && OtherPlayerRollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIVConstructionModuleFactory] > 0);
                            }
                            if (!DoesTeamHaveConstructionModule)
                            {
                                //Can also use downward substitutes
                                if (preferredModuleFactoryForConstruction == ForegroundObjectType.SubroutineMkIConstructionModuleFactory || preferredModuleFactoryForConstruction == ForegroundObjectType.SubroutineMkIIConstructionModuleFactory)
                                    DoesTeamHaveConstructionModule = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory] > 0) ||
                                        (OtherPlayerRollup != null && OtherPlayerRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory) && OtherPlayerRollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory] > 0);
                            }
                            if (!DoesTeamHaveConstructionModule)
                            {
                                if (preferredModuleFactoryForConstruction == ForegroundObjectType.SubroutineMkIConstructionModuleFactory)
                                    DoesTeamHaveConstructionModule = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIConstructionModuleFactory) && Rollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIConstructionModuleFactory] > 0) ||
                                        (OtherPlayerRollup != null && OtherPlayerRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.SubroutineMkIIConstructionModuleFactory) && OtherPlayerRollup.ShipTypeCounts[ForegroundObjectType.SubroutineMkIIConstructionModuleFactory] > 0);
                            }
                        }

                        // When a factory is present, every slot below the maturity tech level is
                        // offered a replacement, not only slot 11.
                        if (DoesTeamHaveConstructionModule)
                        {
                            for (int i = 0; i < SubroutineControlledUnit.UnitType.ShipAttachmentPoints.Length; ++i)
                            {
                                ForegroundObjectType CurrentModuleType = SubroutineControlledUnit.ModuleTypes[i];
                                ForegroundUnitType CurrentModuleTypeData;
                                if (DatabaseContent.UnitTypes.ContainsKey(CurrentModuleType))
                                {
                                    CurrentModuleTypeData = DatabaseContent.UnitTypes[CurrentModuleType];
                                    if (CurrentModuleTypeData.ModuleTechLevel >= SubroutineTypeData.MaturityLevel)
                                        continue;
                                }
                                else
                                    CurrentModuleTypeData = null;

                                ShipAttachmentPoint AttachmentPoint = SubroutineControlledUnit.UnitType.ShipAttachmentPoints[i];
                                ForegroundObjectType ModuleToUpgradeTo = SubroutineTypeData.GetModuleToBuild(AttachmentPoint.AllowedObjectTypes, EnabledPlots, 0, SubroutineTypeData.MaturityLevel);

                                if (ModuleToUpgradeTo != ForegroundObjectType.None && ModuleToUpgradeTo != CurrentModuleType)
                                {
                                    GameCommand comm = GameCommand.Create(GameCommandType.AIReplaceModule, true);
                                    comm.Fill(-1, SubroutineControlledUnit.FGObjectNumber, i, (int)CurrentModuleType, (int)ModuleToUpgradeTo );
                                    AILoop.Instance.RequestCommand(comm);
                                }
                            }
                        }
                        else
                        {
                            // No factory locally: the same four-step preference path search as the
                            // other cases, abandoning the mission when even order 4 has no path.
                            if (SubroutineControlledUnit.NextWormholePathPlanet == null || SubroutineControlledUnit.NextWormholePathPlanet == SubroutineControlledUnit.CurrentPlanet)
                            {
                                if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                                {
                                    //find something to act as a spawner and head towards that.. lather, rinse, etc
                                    while (true)
                                    {
                                        List<AIPlanet> Path = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(SubroutineControlledUnit.CurrentPlanet, preferredModuleFactoryForConstruction, true, true, 100);
                                        if (Path.Count > 0)
                                        {
                                            AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(Path), true);
                                            break;
                                        }
                                        else if (PreferredModuleFactoryPreferenceOrderForConstruction >= 4)
                                            return true;//If we're on our way to the fourth preference for hive creation, then at least we've at least proven there isn't a spawn facility in this AI team's territory, so ditch the mission
                                        ++PreferredModuleFactoryPreferenceOrderForConstruction;
                                        preferredModuleFactoryForConstruction = GetPreferredFacilityType(SubroutineTypeData.MaturityLevel, PreferredModuleFactoryPreferenceOrderForConstruction, ConstructionModuleFactories);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Has the slot-11 module, so it travels to the build planet. The build
                        // itself happens in ProcessSubroutineAvatarMainThreadLogic while the unit
                        // sits on the mission planet.
                        AIPlanet planetToBuildAt = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                        if (planetToBuildAt == null)
                            return true;

                        // Waits near a command station until CheckForMissionCompletion ends the
                        // mission, for example when the planet changes hands or the unit's health
                        // falls below 80%.
                        if (SubroutineControlledUnit.CurrentPlanet == planetToBuildAt)
                        {
                            MoveTowardsCommandStationIfApplicable( SubroutineControlledUnit, Rollup, true );
                        }
                        else
                        {
                            if ( SubroutineControlledUnit.NextWormholePathPlanet == null || SubroutineControlledUnit.NextWormholePathPlanet == SubroutineControlledUnit.CurrentPlanet)
                            {
                                if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                                {
                                    List<AIPlanet> Path = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet, planetToBuildAt, false, true, false);
                                    if (Path.Count <= 0)
                                    {
                                        return true; //Already there
                                    }
                                    //If we're not there, go there then next mission.
                                    AITactics.SetWormholePath( SubroutineControlledUnit, AIRouting.ConvertPathToString( Path ), true );
                                }
                            }
                        }
                    }
                    return false;//Doing our stuff

                // Colonizing needs ColonizerModule in slot 11. It is obtained only from a
                // FacilityConstructionModuleIV on this planet or the nearest planet that has one.
                // There is no preference ladder and no substitutes.
                case AISubroutineMission.ColonizePlanet:
                    if (SubroutineControlledUnit.ModuleTypes[11] != ForegroundObjectType.ColonizerModule)
                    {
                        //Don't have a Colonizer Module... find a medium Mk IV construction facility to replace us, preferably
                        ForegroundObjectType preferredModuleFactoryForConstruction = ForegroundObjectType.FacilityConstructionModuleIV;
                        OtherPlayerRollup = null;
                        if (Rollup != null)
                        {
                            if (Rollup.PlayerNumber == 8)
                                OtherPlayerRollup = Rollup.Planet.Units[9];
                            else
                                OtherPlayerRollup = Rollup.Planet.Units[8];
                        }
                        bool DoesTeamHaveConstructionModule;
                        // The 100-enemy cutoff applies here too, forcing travel even when the
                        // facility is present.
                        if (Rollup.EnemyUnits.Count >= 100)
                        {
                            DoesTeamHaveConstructionModule = false;//Don't make more, ever, if there's already 100 enemies on there
                        }
                        else
                        {
                            DoesTeamHaveConstructionModule = (Rollup != null && Rollup.ShipTypeCounts.ContainsKey(preferredModuleFactoryForConstruction) && Rollup.ShipTypeCounts[preferredModuleFactoryForConstruction] > 0) ||
                                (OtherPlayerRollup != null && OtherPlayerRollup.ShipTypeCounts.ContainsKey(preferredModuleFactoryForConstruction) && OtherPlayerRollup.ShipTypeCounts[preferredModuleFactoryForConstruction] > 0);
                        }

                        // Only slot 11 is swapped, directly to ColonizerModule, unlike the build
                        // case, which offers replacements for all slots.
                        if (DoesTeamHaveConstructionModule)
                        {
                            GameCommand comm = GameCommand.Create(GameCommandType.AIReplaceModule, true);
                            comm.Fill(-1, SubroutineControlledUnit.FGObjectNumber, 11, (int)SubroutineControlledUnit.ModuleTypes[11], (int)ForegroundObjectType.ColonizerModule);
                            AILoop.Instance.RequestCommand(comm);
                        }
                        else
                        {
                            if (SubroutineControlledUnit.NextWormholePathPlanet == null || SubroutineControlledUnit.NextWormholePathPlanet == SubroutineControlledUnit.CurrentPlanet)
                            {
                                if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                                {
                                    //find something to act as a spawner and head towards that.. lather, rinse, etc
                                    List<AIPlanet> Path = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(SubroutineControlledUnit.CurrentPlanet, preferredModuleFactoryForConstruction, true, true, 100);
                                    // A single search with no fallback: if no planet with the
                                    // facility can be reached, the colonize mission is dropped.
                                    if (Path.Count > 0)
                                    {
                                        AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(Path), true);
                                    }
                                    else
                                        return true;//There are none, just abandon this mission
                                }
                            }
                        }
                    }
                    else
                    {
                        // With the module fitted, travel mirrors the build missions. The module
                        // work itself runs in ProcessSubroutineAvatarMainThreadLogic once on the
                        // planet.
                        AIPlanet planetToBuildAt = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                        if (planetToBuildAt == null)
                            return true;

                        if (SubroutineControlledUnit.CurrentPlanet == planetToBuildAt)
                        {
                            MoveTowardsCommandStationIfApplicable( SubroutineControlledUnit, Rollup, true );
                        }
                        else
                        {
                            if ( SubroutineControlledUnit.NextWormholePathPlanet == null || SubroutineControlledUnit.NextWormholePathPlanet == SubroutineControlledUnit.CurrentPlanet)
                            {
                                if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                                {
                                    List<AIPlanet> Path = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet, planetToBuildAt, false, true, false);
                                    if (Path.Count <= 0)
                                    {
                                        return true; //Already there
                                    }
                                    //If we're not there, go there then next mission.
                                    AITactics.SetWormholePath( SubroutineControlledUnit, AIRouting.ConvertPathToString( Path ), true );
                                }
                            }
                        }
                    }
                    return false;//Doing our stuff

                // Unknown mission types report false here, but CheckForMissionCompletion already
                // removes them earlier in the same loop iteration.
                default:
                    return false;
            }
        }


        /// <summary>
        /// Shared static scratch lists refilled by every PlanNewMission call. They avoid per-call
        /// allocation but make PlanNewMission unsafe to run on two units at once. Each pair holds a
        /// planet and its accumulated score.
        /// </summary>
        static readonly List<RefPair<AIPlanet, int>> PlanMission_PotentialDefendPlanets = new List<RefPair<AIPlanet, int>>();
        static readonly List<RefPair<AIPlanet, int>> PlanMission_PotentialAttackPlanets = new List<RefPair<AIPlanet, int>>();
        static readonly List<RefPair<AIPlanet, int>> PlanMission_PotentialRecolonizePlanets = new List<RefPair<AIPlanet, int>>();
        static readonly List<RefPair<AIPlanet, int>> PlanMission_PotentialBuildDefensiveStructuresPlanets = new List<RefPair<AIPlanet, int>>();
        static readonly List<RefPair<AIPlanet, int>> PlanMission_PotentialBuildHybridFacilitiesPlanets = new List<RefPair<AIPlanet, int>>();

        static readonly ForegroundObjectType[] DroneSpawners = { ForegroundObjectType.SubroutineMkIDroneSpawner, ForegroundObjectType.SubroutineMkIIDroneSpawner,
                                                                   ForegroundObjectType.SubroutineMkIIIDroneSpawner, ForegroundObjectType.SubroutineMkIVDroneSpawner };

        static readonly ForegroundObjectType[] EquipmentModuleFactories = { ForegroundObjectType.SubroutineMkIEquipmentModuleFactory, ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory,
                                                                   ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory, ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory };

        static readonly ForegroundObjectType[] ConstructionModuleFactories = { ForegroundObjectType.SubroutineMkIConstructionModuleFactory, ForegroundObjectType.SubroutineMkIIConstructionModuleFactory,
                                                                   ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory, ForegroundObjectType.SubroutineMkIVConstructionModuleFactory };

        /// <summary>
        /// Adds at most one mission per call. Refit comes first, then drone replenishment, then a
        /// weighted random pick among attack, defend, colonize, fortify and facility-build
        /// candidates.
        /// </summary>
        private static void PlanNewMission( AIUnit SubroutineControlledUnit, AIUnitRollup Rollup)
        {
            AISubroutineTypeData SubroutineTypeData = AISubroutineTypeData.Dictionary[SubroutineControlledUnit.SubroutineType];
            List<AIPlot> EnabledPlots = AILoop.Instance.players[SubroutineControlledUnit.PlayerNumber].EnabledPlots;

            // Half the maximum, via a right shift. With a maximum of 9 this gives 4, so the
            // ReplenishDrones mission starts only at 3 or fewer coordinated ships and then runs
            // until all 9 exist.
            int MaintainDroneCount = SubroutineTypeData.MaximumCoordinatedDrones >> 1;

            //Stop doing things if modules need maintenance
            int NumberOfModuleSlotsInNeedOfRefit = GetNumberOfModuleSlotsInNeedOfRefit( SubroutineControlledUnit, SubroutineTypeData, EnabledPlots );
            // Any slot with a better buildable module preempts every other mission, so a unit
            // keeps refitting before it attacks or defends.
            if (NumberOfModuleSlotsInNeedOfRefit > 0)
            {
                SubroutineControlledUnit.AppendMission( new AISubroutineMissionDescription( AISubroutineMission.RefitModules, -1, ForegroundObjectType.None ) );
                return;
            }

            //Keep drone count up
            if (SubroutineControlledUnit.NumberOfCoordinatedShips < MaintainDroneCount) //Adjust this if hybrid ships stop constantly making more drones...it's being used for birthing AIUnits for now
            {
                // The -1 location and None type mark a mission that is not tied to a planet.
                SubroutineControlledUnit.AppendMission( new AISubroutineMissionDescription( AISubroutineMission.ReplenishDrones, -1, ForegroundObjectType.None ) );
                return;
            }

            //Figure out what sort of things this Subroutine is capable of doing
            bool IsCapableOfAttackMission = SubroutineTypeData.GetCanTakeMissionsOfType(AISubroutineMission.AttackPlanet, EnabledPlots);
            // Capability is decided per mission type against the player's enabled plots. A false
            // flag keeps the matching candidate list empty.
            bool IsCapableOfDefenseMission = SubroutineTypeData.GetCanTakeMissionsOfType(AISubroutineMission.DefendPlanet, EnabledPlots);
            bool IsCapableOfColonizeMission = SubroutineTypeData.GetCanTakeMissionsOfType(AISubroutineMission.ColonizePlanet, EnabledPlots);
            bool IsCapableOfInstallationBuildMission = SubroutineTypeData.GetCanTakeMissionsOfType(AISubroutineMission.BuildDefensiveStructure, EnabledPlots);
            bool IsCapableOfFacilityBuildMission = SubroutineTypeData.GetCanTakeMissionsOfType(AISubroutineMission.BuildSubroutineFacility, EnabledPlots);

            // Passed to AssignPlanetPriority; while false, every candidate planet holding an
            // AdvancedFactory gets the large bonus.
            bool AreReplaceableMkIVFactoriesAvailableOutsideHomeSystems = false; //This will cease Mk IV factories being a priority to kill for efficiency reasons; may change later 

            // Score weights used by AssignPlanetPriority: 1000 for an AdvancedFactory, 100 per
            // counted neighbour, 20 per harvester.
            int PriorityForMkIVCapacity = 1000;
            int PriorityForEachThreatenedPlanetAdjacent = 100;
            int PriorityForEachResourcePointOnPlanet = 20;

            //Clear out and rebuild the potential planet lists for required purpose
            PlanMission_PotentialDefendPlanets.Clear();
            // All five lists are cleared before refilling because they are static and still hold
            // the previous call's candidates.
            PlanMission_PotentialAttackPlanets.Clear();
            PlanMission_PotentialRecolonizePlanets.Clear();
            PlanMission_PotentialBuildDefensiveStructuresPlanets.Clear();
            PlanMission_PotentialBuildHybridFacilitiesPlanets.Clear();
            // Obstacle planets are never candidates. The remaining planets are split three ways:
            // this team's, another player's (ControllingPlayer 0 or above), and unowned.
            foreach (KeyValuePair<int, AIPlanet> aiPlanet in AILoop.Instance.globalPlanetsInternal)
            {
                AIPlanet Planet = aiPlanet.Value;
                if (Planet.IsObstacle)
                    continue;

                // A friendly planet qualifies only if at least one linked planet is held by a
                // different side. It is then added at most once to each list the unit is capable
                // of, so one frontier planet can hold up to three shares of the draw.
                if (AIPlayer.AreSameTeam(Rollup.PlayerNumber, Planet.ControllingPlayer))
                {
                    //Defend missions and fortifications exist exclusively on owned planets

                    if (IsCapableOfDefenseMission || IsCapableOfInstallationBuildMission || IsCapableOfFacilityBuildMission)
                    {
                        foreach (AIPlanet aIPlanet in Planet.LinkedPlanets)
                        {
                            if (!AIPlayer.AreSameTeam(Planet.ControllingPlayer, aIPlanet.ControllingPlayer))
                            {
                                if ( IsCapableOfDefenseMission )
                                    PlanMission_PotentialDefendPlanets.Add(RefPair<AIPlanet, int>.Create(Planet, 0));
                                if ( IsCapableOfInstallationBuildMission )
                                    PlanMission_PotentialBuildDefensiveStructuresPlanets.Add( RefPair<AIPlanet, int>.Create( Planet, 0 ) );
                                // When facility building is not possible, this break ends the
                                // neighbour scan after adding to the other lists, so the same
                                // planet is never added twice.
                                if ( !IsCapableOfFacilityBuildMission )
                                    break;

                                PlanMission_PotentialBuildHybridFacilitiesPlanets.Add( RefPair<AIPlanet, int>.Create( Planet, 0 ) );
                                break;
                            }
                        }
                    }
                }
                else if (Planet.ControllingPlayer >= 0) //so this is an enemy planet
                {
                    //Attack missions are available on all enemy planets that are touching previously known planets

                    if (IsCapableOfAttackMission)
                    {
                        // Enemy planets qualify when at least one neighbour belongs to a different
                        // side from that planet's owner, including unowned neighbours. The planet
                        // is added once.
                        foreach( AIPlanet aIPlanet in Planet.LinkedPlanets )
                        {
                            if( !AIPlayer.AreSameTeam( Planet.ControllingPlayer, aIPlanet.ControllingPlayer ) )
                            {
                                PlanMission_PotentialAttackPlanets.Add( RefPair<AIPlanet, int>.Create( Planet, 0 ) );
                                break;
                            }
                        }
                    }
                }
                else //Unowned planet
                {
                    //Colonization missions can only be performed on planets that were previously owned or are adjacent to previously owned planets
                    if (IsCapableOfColonizeMission && !Planet.WasOriginallyHomePlanet)
                    {
                        // Unowned planets that were not originally home planets qualify when at
                        // least one linked planet belongs to the planning team.
                        foreach (AIPlanet linkedPlanet in Planet.LinkedPlanets)
                        {
                            if (AIPlayer.AreSameTeam(Rollup.PlayerNumber, linkedPlanet.ControllingPlayer))
                            {
                                PlanMission_PotentialRecolonizePlanets.Add(RefPair<AIPlanet, int>.Create(Planet, 0));
                                break;
                            }
                        }
                    }
                }
            }//end foreach planet we might do something with
           
            //scoring each potential planet for usefulness
            int TotalPotentialPlanets_Attack = 0;
            // Every candidate starts at 0 and gains its AssignPlanetPriority score, which is
            // always at least 1. A non-empty list therefore always contributes a positive total.
            foreach (RefPair<AIPlanet, int> PossiblePlanet in PlanMission_PotentialAttackPlanets)
            {
                PossiblePlanet.RightItem += AssignPlanetPriority(Rollup.PlayerNumber,
                                                                 AreReplaceableMkIVFactoriesAvailableOutsideHomeSystems,
                                                                 PriorityForMkIVCapacity,
                                                                 PriorityForEachThreatenedPlanetAdjacent,
                                                                 PriorityForEachResourcePointOnPlanet,
                                                                 PossiblePlanet.LeftItem);
                TotalPotentialPlanets_Attack += PossiblePlanet.RightItem;
            }

            int TotalPotentialPlanets_Defend = 0;
            foreach (RefPair<AIPlanet, int> PossiblePlanet in PlanMission_PotentialDefendPlanets)
            {
                PossiblePlanet.RightItem += AssignPlanetPriority(Rollup.PlayerNumber,
																	 AreReplaceableMkIVFactoriesAvailableOutsideHomeSystems,
																	 PriorityForMkIVCapacity,
																	 PriorityForEachThreatenedPlanetAdjacent,
																	 PriorityForEachResourcePointOnPlanet,
																	 PossiblePlanet.LeftItem);
                TotalPotentialPlanets_Defend += PossiblePlanet.RightItem;
			}

            int TotalPotentialPlanets_Colonize = 0;
            foreach (RefPair<AIPlanet, int> PossiblePlanet in PlanMission_PotentialRecolonizePlanets)
            {
                PossiblePlanet.RightItem += AssignPlanetPriority(Rollup.PlayerNumber,
																 AreReplaceableMkIVFactoriesAvailableOutsideHomeSystems,
																 PriorityForMkIVCapacity,
																 PriorityForEachThreatenedPlanetAdjacent,
																 PriorityForEachResourcePointOnPlanet,
																 PossiblePlanet.LeftItem);
                TotalPotentialPlanets_Colonize += PossiblePlanet.RightItem;
			}

            int TotalPotentialPlanets_InstallDefense = 0;
            foreach (RefPair<AIPlanet, int> PossiblePlanet in PlanMission_PotentialBuildDefensiveStructuresPlanets)
            {
                PossiblePlanet.RightItem += AssignPlanetPriority(Rollup.PlayerNumber,
																 AreReplaceableMkIVFactoriesAvailableOutsideHomeSystems,
																 PriorityForMkIVCapacity,
																 PriorityForEachThreatenedPlanetAdjacent,
																 PriorityForEachResourcePointOnPlanet,
																 PossiblePlanet.LeftItem);
                TotalPotentialPlanets_InstallDefense += PossiblePlanet.RightItem;
			}

            int TotalPotentialPlanets_BuildFacilities = 0;
            foreach (RefPair<AIPlanet, int> PossiblePlanet in PlanMission_PotentialBuildHybridFacilitiesPlanets)
            {
                PossiblePlanet.RightItem += AssignPlanetPriority(Rollup.PlayerNumber,
                                                                 AreReplaceableMkIVFactoriesAvailableOutsideHomeSystems,
                                                                 PriorityForMkIVCapacity,
                                                                 PriorityForEachThreatenedPlanetAdjacent,
                                                                 PriorityForEachResourcePointOnPlanet,
                                                                 PossiblePlanet.LeftItem);
                TotalPotentialPlanets_BuildFacilities += PossiblePlanet.RightItem;
            }
            
            // The grand total is the width of the random range. Zero means every list is empty and
            // no mission is queued, so the unit idles until a later call.
            int TotalPotentialPlanets = TotalPotentialPlanets_BuildFacilities + TotalPotentialPlanets_InstallDefense + TotalPotentialPlanets_Colonize + TotalPotentialPlanets_Attack + TotalPotentialPlanets_Defend;
            if (TotalPotentialPlanets <= 0)
                return; //nothing to be done


            //Pick something to do and add it as a mission in the queue
            int randomNumber = AILoop.Instance.AIRandom.Next(0, TotalPotentialPlanets);
            // Walks the lists in a fixed order (attack, defend, colonize, fortify, facility),
            // subtracting each weight from the draw. Example: attack scores 121 and 1, defend 101,
            // total 223. A draw of 50 gives 50-121 = -71, which selects the first attack planet,
            // while a draw of 150 passes both attack entries (150-121-1 = 28) and selects the
            // defend planet (28-101 = -73).
            foreach (RefPair<AIPlanet, int> PotentialPlanet in PlanMission_PotentialAttackPlanets)
            {
                randomNumber -= PotentialPlanet.RightItem;
                // Once a list has picked, planning stops, so only one mission is appended.
                if (randomNumber <= 0)
                {
                    SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMission.AttackPlanet, PotentialPlanet.LeftItem.PlanetNumber, ForegroundObjectType.None));
                    return;
                }
            }
            foreach (RefPair<AIPlanet, int> PotentialPlanet in PlanMission_PotentialDefendPlanets)
            {
                randomNumber -= PotentialPlanet.RightItem;
                if (randomNumber <= 0)
                {
                    SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMission.DefendPlanet, PotentialPlanet.LeftItem.PlanetNumber, ForegroundObjectType.None));
                    return;
                }
            }
            foreach (RefPair<AIPlanet, int> PotentialPlanet in PlanMission_PotentialRecolonizePlanets)
            {
                randomNumber -= PotentialPlanet.RightItem;
                if (randomNumber <= 0)
                {
                    SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMission.ColonizePlanet, PotentialPlanet.LeftItem.PlanetNumber, ForegroundObjectType.None));
                    return;
                }
            }
            foreach (RefPair<AIPlanet, int> PotentialPlanet in PlanMission_PotentialBuildDefensiveStructuresPlanets)
            {
                randomNumber -= PotentialPlanet.RightItem;
                if (randomNumber <= 0)
                {
                    SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMission.BuildDefensiveStructure, PotentialPlanet.LeftItem.PlanetNumber, ForegroundObjectType.None));
                    return;
                }
            }
            foreach (RefPair<AIPlanet, int> PotentialPlanet in PlanMission_PotentialBuildHybridFacilitiesPlanets)
            {
                randomNumber -= PotentialPlanet.RightItem;
                if (randomNumber <= 0)
                {
                    SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMission.BuildSubroutineFacility, PotentialPlanet.LeftItem.PlanetNumber, ForegroundObjectType.None));
                    // The last list ends with break rather than return; both leave the method.
                    break;
                }
            }
        }
        #endregion
        #region helpers
        /// <summary>
        /// Counts slots for which some allowed module is buildable by this subroutine and has a
        /// database entry, does not require a construction module factory, and has a higher tech
        /// level than the current module. Each slot counts at most once. A slot whose current type
        /// has no database entry counts as soon as any qualifying module exists.
        /// </summary>
        static private int GetNumberOfModuleSlotsInNeedOfRefit(AIUnit SubroutineControlledUnit, AISubroutineTypeData subroutineTypeData, List<AIPlot> EnabledPlots)
        {
            int NumberOfModuleSlotsInNeedOfRefit = 0;
            for ( int i = 0; i < SubroutineControlledUnit.ModuleTypes.Length; ++i )
            {
                ForegroundObjectType CurrentModuleType = SubroutineControlledUnit.ModuleTypes[ i ];
                ForegroundUnitType CurrentModuleTypeData;
                // An empty slot or unknown type yields null data. That makes any qualifying
                // candidate an upgrade in the comparison below.
                if( DatabaseContent.UnitTypes.ContainsKey( CurrentModuleType ) )
                    CurrentModuleTypeData = DatabaseContent.UnitTypes[ CurrentModuleType ];
                else
                    CurrentModuleTypeData = null;
                // ShipAttachmentPoints is indexed by the ModuleTypes position, so both arrays are
                // expected to line up slot for slot.
                ShipAttachmentPoint AttachmentPoint = SubroutineControlledUnit.UnitType.ShipAttachmentPoints[ i ];

                foreach( ForegroundObjectType CheckBuildType in AttachmentPoint.AllowedObjectTypes )
                {
                    if( subroutineTypeData.GetCanBuildModuleOfType( CheckBuildType, EnabledPlots ) && DatabaseContent.UnitTypes.ContainsKey( CheckBuildType ) )
                    {
                        ForegroundUnitType ModuleTypeData = DatabaseContent.UnitTypes[ CheckBuildType ];
                        // Modules that need a construction module factory never trigger a refit
                        // here. Slots whose only upgrades need one are not counted.
                        if( ModuleTypeData.RequiresConstructionModuleFactory == false )//no refinement upgrades, allow those to be added later
                        {
                            // Example: current tech 1 and a candidate of tech 2 counts the slot
                            // and stops scanning it; a current tech of 2 against that candidate
                            // does not.
                            if( CurrentModuleTypeData == null || CurrentModuleTypeData.ModuleTechLevel < ModuleTypeData.ModuleTechLevel )
                            {
                                ++NumberOfModuleSlotsInNeedOfRefit;
                                break;
                            }
                        }
                    }
                }
            }
            return NumberOfModuleSlotsInNeedOfRefit;
        }

        /// <summary>
        /// Sends the unit toward the first command station on its planet, own player first and then
        /// the other AI player. It does nothing while the unit already has a destination, or while
        /// it is attacking and the flag asks to respect that.
        /// </summary>
        static private void MoveTowardsCommandStationIfApplicable( AIUnit SubroutineControlledUnit, AIUnitRollup Rollup, bool CancelOrderIfCurrentlyAttackingSomething)
        {
            if (CancelOrderIfCurrentlyAttackingSomething && SubroutineControlledUnit.ObjectToKill != null)
                return;
            // Only an empty DestinationPoint lets a new move go out, so existing movement orders
            // are never overridden.
            if (Mat.IsPointEmpty(SubroutineControlledUnit.DestinationPoint))
            {
                AIUnitRollup AnotherPlayerRollup = null;
                if (Rollup != null)
                {
                    if (Rollup.PlayerNumber == 8)
                        AnotherPlayerRollup = Rollup.Planet.Units[ 9 ];
                    else
                        AnotherPlayerRollup = Rollup.Planet.Units[ 8 ];
                }

                // Only the first entry of CommandStations is considered. If the own rollup has
                // none, the other AI player's list is tried.
                AIUnit CommandStation = null;
                if( Rollup.CommandStations != null && Rollup.CommandStations.Count > 0 )
                    CommandStation = Rollup.CommandStations[0];

                if (CommandStation == null && AnotherPlayerRollup.CommandStations != null && AnotherPlayerRollup.CommandStations.Count > 0)
                    CommandStation = AnotherPlayerRollup.CommandStations[0];
                //Don't do it if it's very close anyway
                if (CommandStation != null && AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, CommandStation.PlayerNumber) && Mat.VeryBasicWrongRange(SubroutineControlledUnit.LocationCenter, CommandStation.LocationCenter) > 4000)
                {
                    // The move is issued only for a same-team station farther than 4000 away, so
                    // units already near it are not sent repeatedly.
                    AITactics.Move(SubroutineControlledUnit, CommandStation.LocationCenter, 0);
                }
            }
        }

        /// <summary>
        /// Maps maturity and preference order to one of the four Mk I–IV entries of a facility
        /// table such as DroneSpawners.
        /// </summary>
        static private ForegroundObjectType GetPreferredFacilityType(int SeekerMaturityLevel, int PreferenceOrder, ForegroundObjectType[] FacilityTypeArray)
        {
            return FacilityTypeArray[GetPreferredFacilityTypeIndex(SeekerMaturityLevel, PreferenceOrder)];
        }

        /// <summary>
        /// Returns 0..3. Orders outside 1..4 and maturities outside 1..5 fall back to 0 (Mk I). For
        /// maturity 2, orders 1 to 4 give 1, 2, 3, 0, meaning Mk II, then Mk III, then Mk IV, then
        /// Mk I.
        /// </summary>
        static private int GetPreferredFacilityTypeIndex( int SeekerMaturityLevel, int PreferenceOrder )
        {
            switch (SeekerMaturityLevel)
            {
                case 1:// SubroutineMkI
                    switch (PreferenceOrder)
                    {
                        case 1: return 0; //Mk I
                        case 2: return 1; //Mk II
                        case 3: return 2; //Mk III
                        case 4: return 3; //Mk IV
                        default: return 0;
                    }
                case 2:// SubroutineMkII
                    switch (PreferenceOrder)
                    {
                        case 1: return 1; //Mk II (Locals)
                        case 2: return 2; //Mk III (use more advanced tech to make lower tech - helps the player kill more at once)
                        case 3: return 3; //Mk IV (use even more advanced tech to make lower tech - helps the player kill even more at once)
                        case 4: return 0; //Mk I (use lower tech locally if we must just to avoid not being able to acquire)
                        default: return 0;
                    }
                case 3:// SubroutineMkIII
                    switch (PreferenceOrder)
                    {
                        case 1: return 2; //Mk III (Locals)
                        case 2: return 3; //Mk IV
                        case 3: return 1; //Mk II (use lower tech locally if we must just to avoid not being able to acquire)
                        case 4: return 0; //Mk I (use lower tech locally if we must just to avoid not being able to acquire)
                        default: return 0;
                    }
                // Maturity 4 and 5 share a descending order from Mk IV down to Mk I.
                case 4:
                case 5:// SubroutineMkIV and later
                    switch (PreferenceOrder)
                    {
                        case 1: return 3; //Mk IV (Locals)
                        case 2: return 2; //Mk III
                        case 3: return 1; //Mk II 
                        case 4: return 0; //Mk I
                        default: return 0;
                    }
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Scores one candidate planet as a sum that is always at least 1. The sum adds a bonus
        /// when the target rollup holds an AdvancedFactory, a per-neighbour bonus, and a
        /// per-harvester bonus. Example with the caller's weights: one AdvancedFactory, two counted
        /// neighbours and three harvesters give 1 + 1000 + 200 + 60 = 1261.
        /// </summary>
        static private int AssignPlanetPriority(int PlanningUnitPlayerNumber, bool DoesOpponentTeamHaveReplaceableMkIVCapacity, int PriorityValueForIrreplaceableMkIVCapacity, int PriorityValuePerIncreaseInThreatenedPlanetCount, int PriorityValuePerResourcePoint, AIPlanet Planet)
        {
            //Double-purpose loop calculation
            AIUnitRollup TargetRollup = null;
            // The target rollup is the owner's units on the planet. For an unowned planet, or an
            // owner with no units there, it falls back to the planning player's own rollup.
            if (Planet.ControllingPlayer >= 0)
                TargetRollup = Planet.Units[Planet.ControllingPlayer];
            AIUnitRollup PlanningRollup = Planet.Units[PlanningUnitPlayerNumber];

            if (TargetRollup == null)
                TargetRollup = PlanningRollup;

            int Priority = 1;
            //Mk IV Capacity
            if (!DoesOpponentTeamHaveReplaceableMkIVCapacity)
            {
                if (TargetRollup.GetNumberShipsOfType(ForegroundObjectType.AdvancedFactory) > 0)
                    Priority += PriorityValueForIrreplaceableMkIVCapacity;
            }


            //Danger zone measurements
            //Threatened Planets
            int ThreatenedPlanetCount = 0;
            // Counts linked planets on the same side as this planet whose own neighbours are all
            // on their side too. A linked planet that touches any other side is not counted.
            foreach (AIPlanet aIPlanet in Planet.LinkedPlanets)
            {
                if (AIPlayer.AreSameTeam(Planet.ControllingPlayer, aIPlanet.ControllingPlayer))
                {
                    //It's our planet... but is it adjacent to something that isn't our planet?
                    bool IsAdjacentToEnemyPlanet = false;
                    foreach (AIPlanet aIPlanet2 in aIPlanet.LinkedPlanets)
                    {
                        if (!AIPlayer.AreSameTeam(aIPlanet.ControllingPlayer, aIPlanet2.ControllingPlayer))
                        {
                            IsAdjacentToEnemyPlanet = true;
                            break;
                        }
                    }
                    if (!IsAdjacentToEnemyPlanet)
                        ++ThreatenedPlanetCount;
                }
            }
            Priority += PriorityValuePerIncreaseInThreatenedPlanetCount * ThreatenedPlanetCount;


            //Resources
            int ResourcePoints = 0;
            // Six harvester types are summed by count. Types missing from ShipTypeCounts add
            // nothing, so a planet with no harvesters adds 0 here.
            if (TargetRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.MetalHarvester))
                ResourcePoints += TargetRollup.ShipTypeCounts[ForegroundObjectType.MetalHarvester];
            if (TargetRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.MetalHarvesterII))
                ResourcePoints += TargetRollup.ShipTypeCounts[ForegroundObjectType.MetalHarvesterII];
            if (TargetRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.MetalHarvesterIII))
                ResourcePoints += TargetRollup.ShipTypeCounts[ForegroundObjectType.MetalHarvesterIII];
            if (TargetRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.CrystalHarvester))
                ResourcePoints += TargetRollup.ShipTypeCounts[ForegroundObjectType.CrystalHarvester];
            if (TargetRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.CrystalHarvesterII))
                ResourcePoints += TargetRollup.ShipTypeCounts[ForegroundObjectType.CrystalHarvesterII];
            if (TargetRollup.ShipTypeCounts.ContainsKey(ForegroundObjectType.CrystalHarvesterIII))
                ResourcePoints += TargetRollup.ShipTypeCounts[ForegroundObjectType.CrystalHarvesterIII];

            Priority += PriorityValuePerResourcePoint * ResourcePoints;


            return Priority;
        }
        #endregion
    }
}
