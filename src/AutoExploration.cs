/*
 * Picks movement orders for ships that explore on their own, under a budget of ten counted checks
 * per game second held in two static fields. Scouts get a wormhole path to the nearest unexplored
 * planet, then to a planet in the least-scouted time bracket, and otherwise stop auto-exploring. A
 * moving unit with base knowledge production waits until it is at a planet whose command station
 * is on its team. Past a knowledge threshold it is sent on to another friendly planet; below it,
 * with no force field protecting it and no queued commands, it is steered toward a strong force
 * field or the command station.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;

public static class AutoExploration {

    private const int MAX_AUTO_EXPLORE_CHECKS_PER_GAME_SECOND = 10;

    static int AutoExploreChecksThisGameSecond = 0;
    static int GameSecondOfLastAutoExploreCheck = 0;
    public static void CheckForNewAutoExplorationCommandsSimOnly(ForegroundObject ship) {

        // Returns early only when the budget is used up and the game second has not moved on;
        // after ten counted checks in second 5, the next call in second 5 returns, while the first
        // call in second 6 goes on and resets the counter below.
        if (Game.Instance.GameSecond <= GameSecondOfLastAutoExploreCheck && AutoExploreChecksThisGameSecond >= MAX_AUTO_EXPLORE_CHECKS_PER_GAME_SECOND)
            return;
        if (Game.Instance.GameSecond != GameSecondOfLastAutoExploreCheck) {
            GameSecondOfLastAutoExploreCheck = Game.Instance.GameSecond;
            AutoExploreChecksThisGameSecond = 0;
        }

        if (ship.CurrentCommands != null && ship.CurrentCommands.Count > 0 && ship.CurrentCommands[0].Type == UnitCommandType.Wormhole)
            return; //do not bother to check if we are in between points and following a wormhole path

        if (ship.UnitData.IsScout) {
            // Only branches that ask for a path or scan force fields add to the counter, so calls
            // that return early or wait cost nothing from the budget.
            AutoExploreChecksThisGameSecond++;
            List<Planet> unexploredPlanets = Game.Instance.GetPathToNearestUnexploredPlanetSimOnly(ship);
            if (unexploredPlanets.Count != 0) {
                Game.Instance.SetWormholePathForShip(ship, unexploredPlanets);
            } else {
                //see if there's anything too old somewhere
                List<Planet> leastScouted = Game.Instance.GetTemporaryListOfPlanetsInLeastScoutedTimeBracket();
                if (leastScouted.Count>0) {
                    List<Planet> nonSelf = Game.Instance.GetPathToNearestPlanetInListSim(ship, leastScouted, false);
                    if (nonSelf.Count != 0) {
                        Game.Instance.SetWormholePathForShip(ship, nonSelf);
                        return;
                    }
                }
                // Reached only when neither the unexplored search nor the least-scouted list gave
                // a path, so the scout is switched off for auto-exploration.
                ship.IsAutoExploring = false;
            }
        } else if (ship.UnitData.BaseKnowledgeProduction > 0 && ship.UnitData.MoveSpeed > 0) {
            //then this is a historian
            if (ship.CurrentPlanet == null || ship.Player == null || ship.CurrentPlanet.OrbitalCommandStation == null ||
                !Player.AreSameTeam(ship.PlayerNumber, ship.CurrentPlanet.OrbitalCommandStation.PlayerNumber)) {
                //don't do anything, wait until it's in a nice spot
            } else {
                // ContainsKey is tested first, so a planet with no knowledge entry counts as below
                // the threshold instead of indexing a missing key.
                if (ship.Player.KnowledgeFromPlanets.ContainsKey(ship.CurrentPlanet.PlanetNumber) &&
                    ship.Player.KnowledgeFromPlanets[ship.CurrentPlanet.PlanetNumber] >= 3000) {
                    //now, send this one to another local planet
                    AutoExploreChecksThisGameSecond++;
                    List<Planet> planets = Game.Instance.GetFriendlyPlanetsConnectedToThisByFriendlyPlanets(ship, true, true, true);
                    // An empty path leaves the ship where it is, and no other destination is
                    // tried.
                    List<Planet> nonSelf = Game.Instance.GetPathToNearestPlanetInListSim(ship, planets, true);
                    if (nonSelf.Count != 0) {
                        Game.Instance.SetWormholePathForShip(ship, nonSelf);
                    }
                } else {
                    //make sure it is not driving into enemy territory
                    if (ship.ProtectingForceField == null) {
                        // Only a ship with no queued commands is steered, so orders it already has
                        // are never overridden here.
                        if (ship.CurrentCommands == null || ship.CurrentCommands.Count == 0) {
                            // endPoint starts as the point built from (0,0); the steps below test
                            // it with Mat.IsPointEmpty to tell whether a target has been chosen
                            // yet.
                            ZenmevelPoint endPoint = ZenmevelPoint.Create(0,0);
                            if (ship.CurrentPlanet.OrbitalCommandStation.ProtectingStrongForceField != null) {
                                // The station's strong force field becomes the target unless the
                                // ship already has a strong force field protecting it and lies
                                // within this field's maximum radius of its center.
                                if (ship.ProtectingStrongForceField == null ||
                                    Mat.VeryBasicWrongRange(ship.LocationCenter, ship.CurrentPlanet.OrbitalCommandStation.ProtectingStrongForceField.LocationCenter) >
                                     ship.CurrentPlanet.OrbitalCommandStation.ProtectingStrongForceField.UnitData.MaxForceFieldRadius)
                                    endPoint = ship.CurrentPlanet.OrbitalCommandStation.ProtectingStrongForceField.LocationCenter;
                            } else if (ship.CurrentRollup != null && ship.CurrentRollup.AlliedForceFields.Count > 0) {
                                AutoExploreChecksThisGameSecond++;
                                ForegroundObject candidate = null;
                                int candidateRange = 0;
                                int candidateRange2;
                                foreach (ForegroundObject candidate2 in ship.CurrentRollup.AlliedForceFields) {
                                    //a historian doesn't have enough protection for a weak/ship-mounted force field...
                                    if (candidate2.UnitData.IsWeakForceField ||
                                        candidate2.UnitData.IsShipBasedForceField)
                                        continue;
                                    candidateRange2 = Mat.VeryBasicWrongRange(candidate2.LocationCenter, ship.CurrentPlanet.OrbitalCommandStation.LocationCenter);
                                    // Keeps the larger range, so the chosen field is the eligible
                                    // one farthest from the command station; with eligible fields
                                    // at ranges 1000 and 4000, the second wins.
                                    if (candidate == null || candidateRange < candidateRange2) {
                                        candidateRange = candidateRange2;
                                        candidate = candidate2;
                                    }
                                }
                                if (candidate != null) {
                                    if (ship.ProtectingStrongForceField == null ||
                                        Mat.VeryBasicWrongRange(ship.LocationCenter, candidate.LocationCenter) >
                                         candidate.UnitData.MaxForceFieldRadius)
                                        endPoint = candidate.LocationCenter;
                                }
                            }
                            // Fallback when no target was set, including when the ship was already
                            // inside the chosen field: the station's strong field center, or else
                            // the station itself.
                            if (Mat.IsPointEmpty(endPoint)) {
                                if (ship.CurrentPlanet != null && ship.CurrentPlanet.OrbitalCommandStation != null) {
                                    if (ship.CurrentPlanet.OrbitalCommandStation.ProtectingStrongForceField != null)
                                        endPoint = ship.CurrentPlanet.OrbitalCommandStation.ProtectingStrongForceField.LocationCenter;
                                    else
                                        endPoint = ship.CurrentPlanet.OrbitalCommandStation.LocationCenter;
                                }
                            }
                            if (!Mat.IsPointEmpty(endPoint)) {
                                ZenmevelPoint checker;
                                // Measuring from the current destination when there is one keeps a
                                // ship that is already headed near endPoint from being re-ordered.
                                if (Mat.IsPointEmpty(ship.DestinationPoint))
                                    checker = ship.LocationCenter;
                                else
                                    checker = ship.DestinationPoint;
                                // Re-routes only when farther than 2500 from endPoint, so a ship
                                // parked 1000 from it is left alone.
                                if (Mat.VeryBasicWrongRange(endPoint, checker) > 2500) {
                                    ship.ClearCommands(true, false, false);
                                    ship.SetDestination(endPoint, false, false);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Resets the per-second budget so a new game does not inherit the last game's counter or game
    /// second.
    /// </summary>
    public static void ReinitializeForNewGame() {
        GameSecondOfLastAutoExploreCheck = 0;
        AutoExploreChecksThisGameSecond = 0;
    }
}
