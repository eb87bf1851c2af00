/*
 * Decides and issues automatic movement orders for one ship during the simulation, under a
 * per-game-second budget of checks shared by all callers. The budget counter resets whenever the
 * game second changes, and only the branches that search paths or force fields add to it. Scouts
 * get a wormhole path to the nearest unexplored planet, or else to a planet in the least-scouted
 * time bracket, and stop auto-exploring when neither path exists. Moving knowledge producers
 * orbiting a same-team command station seek strong force-field cover while that planet's knowledge
 * is under 3000, and otherwise path to another connected friendly planet. ReinitializeForNewGame
 * clears the shared counters.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    public static class AutoExploration
    {
        /// <summary>
        /// Cap on counted checks within one game second, across every ship that calls in that
        /// second.
        /// </summary>
        private const int MAX_AUTO_EXPLORE_CHECKS_PER_GAME_SECOND = 10;
        /// <summary>
        /// Static, so this and the counter below are shared by all ships and survive between games
        /// until ReinitializeForNewGame runs.
        /// </summary>
        private static int GameSecondOfLastAutoExploreCheck = 0;
        private static int AutoExploreChecksThisGameSecond = 0;

        public static void CheckForNewAutoExplorationCommandsSimOnly( ForegroundObject ship )
        {
            // The cap applies only while the game second has not moved past the recorded one. For
            // example, after 10 counted checks in second 5, later calls in second 5 return here,
            // and the first call in second 6 passes and resets below.
            if (Game.Instance.GameSecond <= GameSecondOfLastAutoExploreCheck)
            {
                if (AutoExploreChecksThisGameSecond >= MAX_AUTO_EXPLORE_CHECKS_PER_GAME_SECOND)
                    return;
            }
            // Reached only when under the cap or in a different second. Any change of second
            // restarts the count at zero.
            if (Game.Instance.GameSecond != GameSecondOfLastAutoExploreCheck)
            {
                GameSecondOfLastAutoExploreCheck = Game.Instance.GameSecond;
                AutoExploreChecksThisGameSecond = 0;
            }

            // A ship whose first queued command is wormhole travel is left alone, and this costs
            // no budget.
            if(ship.CurrentCommands != null && ship.CurrentCommands.Count > 0 && ship.CurrentCommands[0].Type == UnitCommandType.Wormhole )
            {
                // don't interrupt in-progress wormhole travel.
            }
            else if (ship.UnitData.IsScout)
            {
                AutoExploreChecksThisGameSecond++;
                // An empty list means no unexplored planet could be reached.
                List<Planet> results = Game.Instance.GetPathToNearestUnexploredPlanetSimOnly(ship);
                if (results.Count != 0)
                    Game.Instance.SetWormholePathForShip(ship, results);
                else
                {
                    // Fallback when everything reachable is explored: revisit planets that have
                    // gone longest unscouted.
                    List<Planet> planets = Game.Instance.GetTemporaryListOfPlanetsInLeastScoutedTimeBracket();
                    if (planets.Count > 0)
                    {
                        results = Game.Instance.GetPathToNearestPlanetInListSim(ship, planets, false);
                        if (results.Count != 0)
                            Game.Instance.SetWormholePathForShip(ship, results);
                        else
                            ship.IsAutoExploring = false;
                    }
                    else
                        ship.IsAutoExploring = false;
                }
            }
            else if (ship.UnitData.BaseKnowledgeProduction > 0 && ship.UnitData.MoveSpeed > 0 )
            {
                if (ship.CurrentPlanet != null)
                {
                    if( ship.Player != null && ship.CurrentPlanet.OrbitalCommandStation != null
                        && Player.AreSameTeam(ship.PlayerNumber, ship.CurrentPlanet.OrbitalCommandStation.PlayerNumber) )
                    {
                        // A planet missing from the dictionary counts as no knowledge, so the ship
                        // stays and shelters. At 3000 or more the else branch moves it on.
                        if( !ship.Player.KnowledgeFromPlanets.ContainsKey(ship.CurrentPlanet.PlanetNumber)
                            || ship.Player.KnowledgeFromPlanets[ship.CurrentPlanet.PlanetNumber] < 3000 )
                        {
                            // if I have no commands and I'm not under the protection of a force field, I need to get one
                            if (ship.ProtectingForceField == null)
                            {
                                // Only idle ships get a shelter order, so orders already given are
                                // not overridden.
                                if (ship.CurrentCommands == null || ship.CurrentCommands.Count == 0)
                                {
                                    ZenmevelPoint destination = ZenmevelPoint.Create(0, 0);
                                    if (ship.CurrentPlanet.OrbitalCommandStation.ProtectingStrongForceField != null )
                                    {
                                        // Go to the station's strong field unless the ship already
                                        // has strong-field cover and is within that field's
                                        // radius.
                                        if (ship.ProtectingStrongForceField == null || Mat.VeryBasicWrongRange(ship.LocationCenter, ship.CurrentPlanet.OrbitalCommandStation.ProtectingStrongForceField.LocationCenter) > ship.CurrentPlanet.OrbitalCommandStation.ProtectingStrongForceField.UnitData.MaxForceFieldRadius )
                                            destination = ship.CurrentPlanet.OrbitalCommandStation.ProtectingStrongForceField.LocationCenter;
                                    }
                                    else if (ship.CurrentRollup != null && ship.CurrentRollup.AlliedForceFields.Count > 0)
                                    {
                                        AutoExploreChecksThisGameSecond++;
                                        ForegroundObject bestShield = null;
                                        int nextRange, bestShieldDistance = 0;
                                        foreach (ForegroundObject field in ship.CurrentRollup.AlliedForceFields)
                                        {
                                            // Weak and ship-based fields don't count as shelter
                                            // here.
                                            if( field.UnitData.IsWeakForceField || field.UnitData.IsShipBasedForceField )
                                                continue;
                                            nextRange = Mat.VeryBasicWrongRange(field.LocationCenter, ship.CurrentPlanet.OrbitalCommandStation.LocationCenter);
                                            // Keeps the candidate with the greatest range from the
                                            // command station.
                                            if (bestShield == null || bestShieldDistance < nextRange)
                                            {
                                                bestShieldDistance = nextRange;
                                                bestShield = field;
                                            }
                                        }
                                        if (bestShield != null)
                                        {
                                            if (ship.ProtectingStrongForceField == null || Mat.VeryBasicWrongRange(ship.LocationCenter, bestShield.LocationCenter) > bestShield.UnitData.MaxForceFieldRadius)
                                                destination = bestShield.LocationCenter;
                                        }
                                    }
                                    // If no field target was chosen, default to the station's
                                    // strong field, or failing that the station itself.
                                    if (Mat.IsPointEmpty(destination) && ship.CurrentPlanet != null && ship.CurrentPlanet.OrbitalCommandStation != null)
                                    {
                                        if (ship.CurrentPlanet.OrbitalCommandStation.ProtectingStrongForceField != null)
                                            destination = ship.CurrentPlanet.OrbitalCommandStation.ProtectingStrongForceField.LocationCenter;
                                        else
                                            destination = ship.CurrentPlanet.OrbitalCommandStation.LocationCenter;
                                    }

                                    if (!Mat.IsPointEmpty(destination))
                                    {
                                        // Compares against where the ship is already heading, or
                                        // where it stands if it has no destination.
                                        ZenmevelPoint moveTo = Mat.IsPointEmpty(ship.DestinationPoint) ? ship.LocationCenter : ship.DestinationPoint;
                                        // Re-orders only for a real change of target. A ship
                                        // already heading 2000 from the new point keeps its
                                        // course, while one 3000 away is redirected.
                                        if (Mat.VeryBasicWrongRange(destination, moveTo) > 2500)
                                        {
                                            // Clears the existing commands before giving the new
                                            // move order.
                                            ship.ClearCommands(true, false, false);
                                            ship.SetDestination(destination, false, false);
                                        }
                                    }

                                }
                            }
                        }
                        else
                        {
                            AutoExploreChecksThisGameSecond++;
                            // Candidate planets for the next stop once this planet's knowledge
                            // reaches 3000. If no path is found, the ship keeps its current state.
                            List<Planet> planets = Game.Instance.GetFriendlyPlanetsConnectedToThisByFriendlyPlanets(ship, true, true, true);
                            List<Planet> connectionPath = Game.Instance.GetPathToNearestPlanetInListSim(ship, planets, true);
                            if (connectionPath.Count != 0)
                                Game.Instance.SetWormholePathForShip(ship, connectionPath);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Call before a new game so a leftover count or a later game second from the last game
        /// cannot block checks.
        /// </summary>
        public static void ReinitializeForNewGame()
        {
            GameSecondOfLastAutoExploreCheck = 0;
            AutoExploreChecksThisGameSecond = 0;
        }
    }
}
