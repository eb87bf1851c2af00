/*
 * Gathers allied mobile military units into a coordinating ship's group, ranking unit types
 * through a priority table that the static constructor builds once. ReanalyzeCoordinatedGroup
 * first drops members that are removed, dead or too slow. It then sorts the rollup's allied list
 * by priority, highest first, and recruits unassigned units until the coordinator's point count is
 * reached. All scratch values live in shared static fields, so calls must not overlap. While
 * DisableAIUnitCoordinationGroupRebalancing keeps its initial true value, a call only records the
 * game second.
 */
using System;
using System.Collections.Generic;
namespace AIWar {
    public static class AIUnitCoordination {
        public const int GAME_SECONDS_BETWEEN_COORDINATED_GROUP_REANALYSIS = 10;
        private const int STARTING_COORDINATED_SHIP_DUMP_SIZE = 50;
        private const int EFFECTIVE_MOVE_SPEED_OFFSET_TO_JOIN = 5;
        private const int EFFECTIVE_MOVE_SPEED_OFFSET_TO_LEAVE = -5;
        private const int THRESHOLD_BETWEEN_ELIGIBLE_AND_PREFERRED = 10000;
        private const int THRESHOLD_BETWEEN_INELIGIBLE_AND_ELIGIBLE = 0;
        public static bool UseAIUnitCoordination = false;
        private static bool DisableAIUnitCoordinationGroupRebalancing = true;
        private static List<ForegroundObject> tempUnitList;
        private static int tempUnitIndex;
        private static ForegroundObject tempUnit;
        /// <summary>
        /// Rows are coordinator types and columns are object types. A cell of 0 means that type may
        /// never join. Only the PreferHeavyAssaultUnits row gets nonzero cells: five bomber types,
        /// each above 10000.
        /// </summary>
        private static int[,] objectTypePrioritiesByCoordinatorType = new int[3, 858];
        private static int tempCoordinatorTypeAsInt;
        static AIUnitCoordination() {
            int result;
            // Both loops step the enums by int cast up to the array bounds, so every cell is
            // written, and is 0 unless a case below matches.
            for (AICoordinatorType step = AICoordinatorType.None; (int)step < objectTypePrioritiesByCoordinatorType.GetLength(0); step = (AICoordinatorType)((int)step + 1)) {
                for (ForegroundObjectType next = ForegroundObjectType.None; (int)next < objectTypePrioritiesByCoordinatorType.GetLength(1); next = (ForegroundObjectType)((int)next + 1)) {
                    result = 0;
                    switch (step) {
                        case AICoordinatorType.PreferHeavyAssaultUnits: {
                            switch (next) {
                                case ForegroundObjectType.Bomber: {
                                    result = 10600;
                                    break;
                                }
                                case ForegroundObjectType.BomberII: {
                                    result = 10700;
                                    break;
                                }
                                case ForegroundObjectType.BomberIII: {
                                    result = 10800;
                                    break;
                                }
                                case ForegroundObjectType.CoreBomber: {
                                    result = 11000;
                                    break;
                                }
                                case ForegroundObjectType.BomberIV: {
                                    result = 10900;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    objectTypePrioritiesByCoordinatorType[(int)(step), (int)(next)] = result;
                }
            }
        }
        public static void ReanalyzeCoordinatedGroup(ForegroundObject coordinator) {
            if (DisableAIUnitCoordinationGroupRebalancing) {
                coordinator.LastGameSecondCoordinationGroupReanalyzed = Game.Instance.GameSecond;
                return ;
            }
            // The timestamp is not updated on these early exits.
            if ((coordinator.UnitData.AICoordinatorPoints <= 0) || (coordinator.UnitData.AICoordinatorType == AICoordinatorType.None)) {
                return ;
            }
            if (((coordinator.CurrentRollup == null) || (coordinator.CurrentPlanet == null)) || (coordinator.Player == null)) {
                return ;
            }
            if (coordinator.CoordinatedShips == null) {
                coordinator.CoordinatedShips = new List<ForegroundObject>(50);
            }
            for (tempUnitIndex = 0; tempUnitIndex < coordinator.CoordinatedShips.Count; ++tempUnitIndex) {
                tempUnit = coordinator.CoordinatedShips[tempUnitIndex];
                // A member leaves only when it is more than 5 slower. With coordinator speed 100,
                // a member at 94 is dropped and one at 95 stays.
                if ((tempUnit.ToBeRemoved || (tempUnit.Health <= 0)) || (tempUnit.EffectiveMoveSpeed < (coordinator.EffectiveMoveSpeed - 5))) {
                    tempUnit.RemoveFromCoordination();
                    // Stepping the index back means the element that now sits in this slot is
                    // checked next, in case the removal shortened this list.
                    --tempUnitIndex;
                }
            }
            if (coordinator.CoordinatedShips.Count < coordinator.UnitData.AICoordinatorPoints) {
                tempCoordinatorTypeAsInt = (int)(coordinator.UnitData.AICoordinatorType);
                tempUnitList = coordinator.CurrentRollup.AlliedMobileMilitary;
                // Comparing s2 against s1 sorts by descending priority. The rollup's shared list
                // is reordered in place.
                tempUnitList.Sort(
                    delegate(ForegroundObject s1, ForegroundObject s2) {
                        return objectTypePrioritiesByCoordinatorType[tempCoordinatorTypeAsInt, (int)(s2.Type)].CompareTo(objectTypePrioritiesByCoordinatorType[tempCoordinatorTypeAsInt, (int)(s1.Type)]);
                    }
                );
                for (tempUnitIndex = 0; (tempUnitIndex < tempUnitList.Count) && (coordinator.CoordinatedShips.Count < coordinator.UnitData.AICoordinatorPoints); ++tempUnitIndex) {
                    tempUnit = tempUnitList[tempUnitIndex];
                    // To join, a unit needs a speed at least 5 above the coordinator's: 105 for a
                    // coordinator at 100. Together with the leave rule, this gives a band in which
                    // members neither join nor leave. Zero-priority types are skipped even when
                    // slots remain.
                    if ((!(tempUnit.ToBeRemoved || (tempUnit.Health <= 0)) && (tempUnit.EffectiveMoveSpeed >= (coordinator.EffectiveMoveSpeed + 5))) && ((tempUnit.CoordinatingShip == null) && (objectTypePrioritiesByCoordinatorType[tempCoordinatorTypeAsInt, (int)(tempUnit.Type)] > 0))) {
                        tempUnit.AssignToCoordinator(coordinator);
                        tempUnit.IsPreferredInCoordinationGroup = true;
                    }
                }
            }
            // Callers can compare this with GAME_SECONDS_BETWEEN_COORDINATED_GROUP_REANALYSIS to
            // pace the next call.
            coordinator.LastGameSecondCoordinationGroupReanalyzed = Game.Instance.GameSecond;
        }
    }
}
