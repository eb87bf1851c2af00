/*
 * Orders selected ships through chains of wormholes and finds planet-to-planet routes over the
 * galaxy's link graph. It also holds main-form helpers for the cursor position, game-over state,
 * hiding windows, run status and the per-tick loop. The route finders first run a MapGenerator
 * distance pass from the start planet. They then walk backward from the destination along
 * LinkedPlanets, reading the per-planet distance and friendly-path values that pass leaves behind,
 * so those values must be refreshed immediately before each walk. The nearest-planet searches call
 * FindShortestPathBetweenPlanetsSim once per candidate and keep every path tied for fewest hops.
 * They pick among ties with per-method counters, which ReinitializeRawIndicesPostFullSync resets.
 * Some methods return shared working lists that their next call clears, so a caller must copy a
 * result it wants to keep.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Diagnostics.CodeAnalysis;

using AIWar.Windows;

namespace AIWar
{
    /// <summary>
    /// A partial class representing the structure containing data for running the current 
    /// AI War game.
    /// </summary>
    public partial class Game : Form
    {
        /// <summary>
        /// Builds one SetWormholePath game command for the selected local units on CurrentPlanet
        /// and hands it to RequestGameCommand instead of ordering the units directly. If no unit
        /// qualifies, nothing is sent.
        /// </summary>
        void SendWormholeCommand( Planet DestinationPlanet, bool IsImplicitWormholeChoice )
        {
            List<ForegroundObject> SelectedShips = CurrentPlanet.FgPlayerUnits;

            // Shift is read once, before any filtering, and travels in the command as 1 or 0 in
            // the fourth numeric slot.
            bool isShiftDown = DirectInputWrapper.KeyDownShift;
            List<ForegroundObject> NewCurrentMovers = new List<ForegroundObject>();
            // -1 means no group speed cap. It stays -1 when movement is ungrouped or when no mover
            // has a usable speed, and that -1 is sent as is.
            int SlowestSpeed = -1;

            // Holding G inverts the player's grouping setting for this one order: a grouped
            // setting with G held gives an ungrouped move, and the reverse.
            bool groupMovers = players[LocalPlayerNumber].IsShipMovementGrouped;
            if ( DirectInputWrapper.KeyDownG )
                groupMovers = !groupMovers;

            foreach ( ForegroundObject ship in SelectedShips )
            {
                // Only units that are both selected and selectable are considered; every other
                // unit on the planet is ignored.
                if ( ship.IsSelected && ship.CanBeSelected )
                {
                    // An unknown destination still admits scouts but no other unit, so an order to
                    // an unknown planet with only non-scouts selected sends nothing.
                    if ( DestinationPlanet.KnownToHumans() || ship.UnitData.IsScout )
                    {
                        NewCurrentMovers.Add( ship );
                        // Units slower than 1, and units that teleport, still move but never set
                        // the group's speed cap.
                        if ( groupMovers && ship.UnitData.MoveSpeed >= 1 && !ship.UnitData.UsesTeleportation )
                        {
                            // A value of zero or less means no speed has been recorded yet.
                            // Example: qualifying speeds 40, 25 and 60 leave SlowestSpeed at 25.
                            if ( SlowestSpeed <= 0 )
                                SlowestSpeed = ship.UnitData.MoveSpeed;
                            else if ( ship.UnitData.MoveSpeed < SlowestSpeed )
                                SlowestSpeed = ship.UnitData.MoveSpeed;
                        }
                    }
                }
            }

            // V takes precedence over Alt when both are held, giving 2; Alt alone gives 1; neither
            // gives 0.
            int wormholeOverride = DirectInputWrapper.KeyDownV ? 2 : DirectInputWrapper.KeyDownAlt ? 1 : 0; //1 means are they holding alt; 2 means are they holding v

            StringBuilder sb = new StringBuilder( NewCurrentMovers.Count * 7 ); //6-7 characters for each number string averaged to make it easy to initialize the string builder
            // Commas go only between numbers, so movers numbered 12, 7 and 30 produce "12,7,30".
            bool foundFirst = false;
            foreach ( ForegroundObject obj in NewCurrentMovers )
            {
                if ( foundFirst )
                    sb.Append( "," );
                foundFirst = true;
                sb.Append( obj.FGObjectNumber );
            }

            // An empty string means no unit passed the filters above.
            if ( sb.Length > 0 )
            {
                //we got something
                GameCommand gc = GameCommand.Create( GameCommandType.SetWormholePath, false );
                // The destination is encoded as "A" plus its planet number, so planet 14 becomes
                // "A14". The ints that follow are the override mode, the shift flag, the slowest
                // speed and the implicit flag, in that order.
                gc.Fill( sb, "A" + DestinationPlanet.PlanetNumber, wormholeOverride, isShiftDown ? 1 : 0, SlowestSpeed, IsImplicitWormholeChoice ? 1 : 0 );
                RequestGameCommand( gc );
            }
        }
        /// <summary>
        /// Returns the hops from StartPlanet to DestPlanet, excluding the start and ending with the
        /// destination, or an empty list when no valid route is found. Friendliness is judged for
        /// the local player through the non-sim distance pass.
        /// </summary>
        public List<Planet> FindShortestPathBetweenPlanetsNonSim( Planet StartPlanet, Planet DestPlanet, bool PreferFriendliness, bool RequireVisibility )
        { //only used for visual rendering
            List<Planet> Result = new List<Planet>();

            // Adjacent planets skip the distance pass and return just [DestPlanet]. If visibility
            // is required and the link can't be seen, the code falls through to the full search.
            if ( DestPlanet.LinkedPlanets.Contains( StartPlanet ) )
            {
                //they're already next door, use that
                if ( !RequireVisibility || StartPlanet.HumansCanSeeLinkTo( DestPlanet ) )
                {
                    Result.Add( DestPlanet );
                    return Result;
                }
            }

            // Must run before the walk, which compares DistanceFromOtherPlanet and
            // HasFriendlyPathToOtherPlanet on neighbors as measured from this start.
            MapGenerator.FindDistancesFromOtherPlanetsNonSim( Instance.LocalPlayerNumber, PreferFriendliness, RequireVisibility, new[] { StartPlanet } );

            // The walk runs from the destination back toward the start, so Result fills
            // destination-first and is reversed afterward.
            Planet CurrentPlanet = DestPlanet;
            Result.Add( DestPlanet );
            while ( CurrentPlanet != StartPlanet )
            {
                Planet NextPlanet = null;
                // Chooses one neighbor per step. The first visible neighbor is the default, and
                // StartPlanet is taken outright when found after that default. A neighbor with a
                // friendly path replaces a default without one if it isn't already on the route.
                // Otherwise a neighbor nearer the start than the current planet wins, unless that
                // would give up a friendly-path pick for one without.
                foreach ( Planet otherPlanet in CurrentPlanet.LinkedPlanets )
                {
                    if ( RequireVisibility && !CurrentPlanet.HumansCanSeeLinkTo( otherPlanet ) )
                        continue;

                    // The first visible neighbor is only a fallback; later neighbors in the loop
                    // can still replace it.
                    if ( NextPlanet == null )
                    {
                        NextPlanet = otherPlanet;
                        continue;
                    }
                    // Picking the start ends the neighbor scan, and the while test then ends the
                    // walk.
                    if ( otherPlanet == StartPlanet )
                    {
                        //never prefer the start, it's our destination
                        NextPlanet = otherPlanet;
                        break;
                    }
                    // The Result.Contains check keeps the friendly-path preference from steering
                    // back onto a planet already on the route.
                    if ( otherPlanet.HasFriendlyPathToOtherPlanet && !NextPlanet.HasFriendlyPathToOtherPlanet && !Result.Contains( otherPlanet ) )
                    {
                        NextPlanet = otherPlanet;
                        continue;
                    }
                    if ( otherPlanet.DistanceFromOtherPlanet < CurrentPlanet.DistanceFromOtherPlanet )
                    {
                        if ( !NextPlanet.HasFriendlyPathToOtherPlanet || otherPlanet.HasFriendlyPathToOtherPlanet )
                        {
                            NextPlanet = otherPlanet;
                            continue;
                        }
                    }
                }
                // Stops when no visible neighbor exists, or when the pick is already on the route,
                // which would otherwise loop forever. In either case the list never reaches
                // StartPlanet.
                if ( NextPlanet == null || Result.Contains( NextPlanet ) )
                    break; //there is no way from here to the start. stop looking.
                CurrentPlanet = NextPlanet;
                Result.Add( NextPlanet );
            }
            // Reversing puts the list in travel order: a walk of D, C, B, S becomes S, B, C, D.
            Result.Reverse();

            if ( Result.Count > 0 )
            {
                // A completed walk ends at the start, which is dropped so the list begins at the
                // first hop: S, B, C, D becomes B, C, D.
                if ( Result[0] == StartPlanet )
                {
                    Result.RemoveAt( 0 );
                }
                else
                {
                    // An incomplete walk is discarded here only when visibility is required.
                    // Otherwise the partial list reaches the link check below, which empties it
                    // unless its first entry links directly to StartPlanet.
                    if ( RequireVisibility )
                    {
                        Result.Clear();
                        return Result;
                    }
                }
                if ( Result.Count > 0 )
                {
                    // Each consecutive pair, beginning with StartPlanet, must be directly linked;
                    // a single gap clears the whole result.
                    Planet pathCurrent = StartPlanet;
                    foreach ( Planet pathStep in Result )
                    {
                        if ( !pathCurrent.LinkedPlanets.Contains( pathStep ) )
                        {
                            Result.Clear();
                            return Result;
                        }
                        pathCurrent = pathStep;
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Same backward walk as the non-sim finder, but the distance pass uses
        /// PlayerToCheckFriendlinessFor, and RequireFriendliness adds a team filter. Note the
        /// parameter order here: RequireVisibility comes before PreferFriendliness.
        /// </summary>
        public List<Planet> FindShortestPathBetweenPlanetsSim( Planet StartPlanet, Planet DestPlanet, int PlayerToCheckFriendlinessFor, bool RequireVisibility, bool PreferFriendliness, bool RequireFriendliness )
        {
            List<Planet> Result = new List<Planet>();

            if ( DestPlanet.LinkedPlanets.Contains( StartPlanet ) )
            {
                //they're already next door, use that
                if ( !RequireVisibility || StartPlanet.HumansCanSeeLinkTo( DestPlanet ) )
                {
                    Result.Add( DestPlanet );
                    return Result;
                }
            }

            // The distance pass judges friendliness for the given player rather than the local
            // one.
            MapGenerator.FindDistancesFromOtherPlanetsSim( PlayerToCheckFriendlinessFor, PreferFriendliness, RequireVisibility, new[] { StartPlanet } );

            Planet CurrentPlanet = DestPlanet;
            Result.Add( DestPlanet );
            while ( CurrentPlanet != StartPlanet )
            {
                Planet NextPlanet = null;
                foreach ( Planet otherPlanet in CurrentPlanet.LinkedPlanets )
                {
                    if ( RequireVisibility && !CurrentPlanet.HumansCanSeeLinkTo( otherPlanet ) )
                        continue;

                    // The team test checks CurrentPlanet's station against StartPlanet's, not the
                    // neighbor's. When it fails, every neighbor is skipped, NextPlanet stays null
                    // and the walk stops short.
                    if ( RequireFriendliness && ( CurrentPlanet.OrbitalCommandStation == null || StartPlanet.OrbitalCommandStation == null || !Player.AreSameTeam( CurrentPlanet.OrbitalCommandStation.PlayerNumber, StartPlanet.OrbitalCommandStation.PlayerNumber ) ) )
                        continue;

                    if ( NextPlanet == null )
                    {
                        NextPlanet = otherPlanet;
                        continue;
                    }
                    if ( otherPlanet == StartPlanet )
                    {
                        //never prefer the start, it's our destination
                        NextPlanet = otherPlanet;
                        break;
                    }
                    if ( otherPlanet.HasFriendlyPathToOtherPlanet && !NextPlanet.HasFriendlyPathToOtherPlanet && !Result.Contains( otherPlanet ) )
                    {
                        NextPlanet = otherPlanet;
                        continue;
                    }
                    if ( otherPlanet.DistanceFromOtherPlanet < CurrentPlanet.DistanceFromOtherPlanet )
                    {
                        if ( !NextPlanet.HasFriendlyPathToOtherPlanet || otherPlanet.HasFriendlyPathToOtherPlanet )
                        {
                            NextPlanet = otherPlanet;
                            continue;
                        }
                    }
                }
                if ( NextPlanet == null || Result.Contains( NextPlanet ) )
                    break; //there is no way from here to the start. stop looking.
                CurrentPlanet = NextPlanet;
                Result.Add( NextPlanet );
            }
            Result.Reverse();

            if ( Result.Count > 0 )
            {
                if ( Result[0] == StartPlanet )
                {
                    Result.RemoveAt( 0 );
                }
                else
                {
                    if ( RequireVisibility )
                    {
                        Result.Clear();
                        return Result;
                    }
                }
                if ( Result.Count > 0 )
                {
                    Planet pathCurrent = StartPlanet;
                    foreach ( Planet pathStep in Result )
                    {
                        if ( !pathCurrent.LinkedPlanets.Contains( pathStep ) )
                        {
                            Result.Clear();
                            return Result;
                        }
                        pathCurrent = pathStep;
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Takes the last hop of the chosen path as the target. An empty path gives null, including
        /// when the ship already stands on a friendly planet.
        /// </summary>
        public Planet GetNearestFriendlyPlanetSimOnly( ForegroundObject Ship, bool RequireVisibility )
        {
            //returns null if no friendly planet found
            List<Planet> Path = GetPathToNearestFriendlyPlanetSimOnly( Ship, RequireVisibility );
            if ( Path.Count == 0 )
                return null;
            else
                return Path[Path.Count - 1];
        }

        /// <summary>
        /// Tries every planet controlled by the ship's team and keeps the paths tied for fewest
        /// hops. It returns one of them by a rotating counter rather than a random draw, so
        /// repeated calls cycle through the ties. Unlike the two searches below, it has no
        /// single-result shortcut, so the counter advances on every successful call.
        /// </summary>
        public List<Planet> GetPathToNearestFriendlyPlanetSimOnly( ForegroundObject Ship, bool RequireVisibility )
        {
            // A ship that isn't on a planet has no route.
            if ( Ship.CurrentPlanet == null )
                return new List<Planet>();

            //if we're already there, use that!
            if ( Player.AreSameTeam( Ship.PlayerNumber, Ship.CurrentPlanet.ControllingPlayer ) )
                return new List<Planet>();

            // The working set is a shared field reset on each call. It holds references to freshly
            // built path lists, so the returned list is not cleared by later calls.
            WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Clear();
            List<Planet> MinassignedWorkingPath = null; //this will be the lowest of all those we assign into the working path
            foreach ( Planet planet in planets )
            {
                if ( !Player.AreSameTeam( Ship.PlayerNumber, planet.ControllingPlayer ) )
                    continue;

                // Friendly routes are preferred but not required, and visibility follows the
                // caller's flag.
                List<Planet> requestedWorkingPath = Instance.FindShortestPathBetweenPlanetsSim( Ship.CurrentPlanet, planet, Ship.PlayerNumber, RequireVisibility, true, false );
                if ( requestedWorkingPath.Count == 0 )
                    continue;
                // Ranking is by hop count only. For example, paths of 3, 2 and 2 hops leave the
                // two 2-hop paths in the set.
                if ( MinassignedWorkingPath == null )
                {
                    //we'll always go with our first result
                    MinassignedWorkingPath = requestedWorkingPath;
                    WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Add( requestedWorkingPath );//FIRST
                }
                else if ( MinassignedWorkingPath.Count > requestedWorkingPath.Count )
                {
                    //we went with a shorter path than our previous assignment
                    MinassignedWorkingPath = requestedWorkingPath;
                    WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Clear();
                    WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Add( requestedWorkingPath );
                }
                else if ( MinassignedWorkingPath.Count == requestedWorkingPath.Count )
                {
                    //uh-oh! We've got a tie.
                    //this means we need to track the planets in a set, then randomize
                    WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Add( requestedWorkingPath );
                }
            }
            if ( WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Count <= 0 ) //none found
                return new List<Planet>();

            // The counter wraps to 0 after passing 1000, so it stays within 0 to 1000. With 3 tied
            // paths, a counter of 5 picks index 2.
            nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly++;
            if ( nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly > 1000 )
                nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly = 0;
            return WorkingSet_GetPathToNearestFriendlyPlanetSimOnly[( nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly ) % WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Count];
        }
        /// <summary>
        /// Searches only planets not yet known to humans, with no visibility or friendliness
        /// limits, and returns one of the paths tied for fewest hops.
        /// </summary>
        public List<Planet> GetPathToNearestUnexploredPlanetSimOnly( ForegroundObject Ship )
        {
            // A ship that isn't on a planet has no route.
            if ( Ship.CurrentPlanet == null )
                return new List<Planet>();
            List<Planet> MinAssignedWorkingPath = null; //this will be the lowest of all those we assign into the working path
            WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Clear();
            foreach ( Planet planet in planets )
            {
                if ( planet.KnownToHumans() )
                    continue;
                // No visibility, friendliness preference or friendliness requirement applies,
                // because the targets are unexplored.
                List<Planet> requestedWorkingPath = Instance.FindShortestPathBetweenPlanetsSim( Ship.CurrentPlanet, planet, Ship.PlayerNumber, false, false, false );
                if ( requestedWorkingPath.Count == 0 )
                    continue;
                if ( MinAssignedWorkingPath == null )
                {
                    //we'll always go with our first result
                    MinAssignedWorkingPath = requestedWorkingPath;
                    WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Add( requestedWorkingPath );//FIRST
                }
                else if ( MinAssignedWorkingPath.Count > requestedWorkingPath.Count )
                {
                    //we went with a shorter path than our previous assignment
                    MinAssignedWorkingPath = requestedWorkingPath;
                    WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Clear();
                    WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Add( requestedWorkingPath );
                }
                else if ( MinAssignedWorkingPath.Count == requestedWorkingPath.Count )
                {
                    //uh-oh! We've got a tie.
                    //this means we need to track the planets in a set, then randomize
                    MinAssignedWorkingPath = requestedWorkingPath;
                    WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Add( requestedWorkingPath );
                }
            }
            if ( WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Count == 0 )
                return new List<Planet>();
            // A lone result is returned without advancing the counter, so rotation moves only on
            // real ties.
            if ( WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Count == 1 ) //something - no randomness needed
                return WorkingSet_GetPathToNearestUnexploredPlanetSimOnly[0];
            // The counter wraps after 1000 just like the friendly-planet search; with 2 ties, a
            // counter of 7 picks index 1.
            nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly++;
            if ( nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly > 1000 )
                nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly = 0;
            return WorkingSet_GetPathToNearestUnexploredPlanetSimOnly[( nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly ) % WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Count];
        }
        /// <summary>
        /// Finds the nearest planet among PlanetList. RequireFriendliness is passed as both the
        /// prefer and the require flag, then checked again hop by hop.
        /// </summary>
        public List<Planet> GetPathToNearestPlanetInListSim( ForegroundObject Ship, List<Planet> PlanetList, bool RequireFriendliness )
        {
            if ( Ship.CurrentPlanet == null )
                return new List<Planet>();
            List<Planet> MinAssignedWorkingPath = null; //this will be the lowest of all those we assign into the working path
            WorkingSet_GetPathToNearestPlanetInList.Clear();
            foreach ( Planet planet in PlanetList )
            {
                List<Planet> requestedWorkingPath = Instance.FindShortestPathBetweenPlanetsSim( Ship.CurrentPlanet, planet, Ship.PlayerNumber, false, RequireFriendliness, RequireFriendliness );
                if ( requestedWorkingPath.Count == 0 )
                    continue;
                // Every hop on the path, the destination included, must have a command station
                // belonging to the ship's team. One stationless or foreign hop drops the
                // candidate, and a null Ship.Player rejects all of them.
                if ( RequireFriendliness )
                {
                    //these planet pathfinding passes don't end where we say - it's just that start is where we can pathfind to and they are equal, though not exact.  it's probably the wrong planet.  however, if it's ALL friendly...
                    bool allFriendly = true;
                    foreach ( Planet p in requestedWorkingPath )
                    {
                        if ( Ship.Player == null || p.OrbitalCommandStation == null || !Player.AreSameTeam( Ship.PlayerNumber, p.OrbitalCommandStation.PlayerNumber ) )
                            allFriendly = false;
                    }
                    if ( !allFriendly )
                        continue;
                }
                //at this point it's valid, and may win
                if ( MinAssignedWorkingPath == null )
                {
                    //we'll always go with our first result
                    MinAssignedWorkingPath = requestedWorkingPath;
                    WorkingSet_GetPathToNearestPlanetInList.Add( requestedWorkingPath );//FIRST
                }
                else if ( MinAssignedWorkingPath.Count > requestedWorkingPath.Count )
                {
                    //we went with a shorter path than our previous assignment
                    MinAssignedWorkingPath = requestedWorkingPath;
                    WorkingSet_GetPathToNearestPlanetInList.Clear();
                    WorkingSet_GetPathToNearestPlanetInList.Add( requestedWorkingPath );
                }
                else if ( MinAssignedWorkingPath.Count == requestedWorkingPath.Count )
                {
                    //uh-oh! We've got a tie.
                    //this means we need to track the planets in a set, then randomize
                    MinAssignedWorkingPath = requestedWorkingPath;
                    WorkingSet_GetPathToNearestPlanetInList.Add( requestedWorkingPath );
                }
            }
            if ( WorkingSet_GetPathToNearestPlanetInList.Count == 0 )
                return new List<Planet>();
            // A lone result is returned without touching the counter; only ties rotate.
            if ( WorkingSet_GetPathToNearestPlanetInList.Count == 1 ) //something - no randomness needed
                return WorkingSet_GetPathToNearestPlanetInList[0];
            // Same wrap-at-1000 rotation as the other searches, kept in its own counter so each
            // search cycles independently.
            nextRawIndex_GetPathToNearestPlanetInListSim++;
            if ( nextRawIndex_GetPathToNearestPlanetInListSim > 1000 )
                nextRawIndex_GetPathToNearestPlanetInListSim = 0;
            return WorkingSet_GetPathToNearestPlanetInList[( nextRawIndex_GetPathToNearestPlanetInListSim ) % WorkingSet_GetPathToNearestPlanetInList.Count];
        }
        /// <summary>
        /// Returns the planets in the stalest scouting bracket present. Never-scouted planets
        /// (LastScoutedGameSecond below 0) come first, then planets unscouted for at least 18000,
        /// 3600, 1800 and 300 seconds. Finding a staler bracket clears what was gathered so far. If
        /// no planet is at least 300 seconds stale, the result is empty. The returned list is a
        /// shared field rebuilt on each call.
        /// </summary>
        public List<Planet> GetTemporaryListOfPlanetsInLeastScoutedTimeBracket()
        {
            Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
            WorkingSet_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
            bool hasYetToBeResolved = false; //if true, this stores planets that have never been scouted at all.  this trumps anything else
            bool bronzeAge = false; //5 hour unscouted
            bool ironAge = false; //1 hour unscouted
            bool steelAge = false; //30 min unscouted
            bool atomicAge = false; //5 min unscouted
            int howLongAgo;
            foreach ( Planet planet in planets )
            {
                // Seconds since the last scouting. Example: at GameSecond 7200, a planet scouted
                // at 3000 gives 4200, which is at least 3600 but below 18000, so it falls in the
                // 3600 bracket.
                howLongAgo = Instance.GameSecond - planet.LastScoutedGameSecond;
                if ( hasYetToBeResolved )
                {
                    if ( planet.LastScoutedGameSecond < 0 )
                        Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add( planet );
                }
                else
                {
                    // The first never-scouted planet discards every timed entry; from then on only
                    // other never-scouted planets are added.
                    if ( planet.LastScoutedGameSecond < 0 )
                    {
                        hasYetToBeResolved = true;
                        Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
                        Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add( planet );
                    }
                    else if ( bronzeAge )
                    {
                        // Once the 18000 bracket is active, planets that are less stale are
                        // skipped rather than added.
                        if ( howLongAgo >= 18000 )
                            Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add( planet );
                    }
                    else
                    {
                        if ( howLongAgo >= 18000 )
                        {
                            bronzeAge = true;
                            Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
                            Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add( planet );
                        }
                        else if ( ironAge )
                        {
                            if ( howLongAgo >= 3600 )
                                Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add( planet );
                        }
                        else
                        {
                            if ( howLongAgo >= 3600 )
                            {
                                ironAge = true;
                                Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
                                Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add( planet );
                            }
                            else if ( steelAge )
                            {
                                if ( howLongAgo >= 1800 )
                                    Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add( planet );
                            }
                            else
                            {
                                if ( howLongAgo >= 1800 )
                                {
                                    steelAge = true;
                                    Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
                                    Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add( planet );
                                }
                                else if ( atomicAge )
                                {
                                    if ( howLongAgo >= 300 )
                                        Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add( planet );
                                }
                                else
                                {
                                    if ( howLongAgo >= 300 )
                                    {
                                        atomicAge = true;
                                        Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
                                        Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add( planet );
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket;
        }
        /// <summary>
        /// Flood-fills outward from the ship's planet across planets whose command station is on
        /// the ship's team, stopping at any other planet. It can then drop planets whose knowledge
        /// is used up, keep only the nearest ones, or cut the result to one. The returned list is a
        /// shared field rebuilt on each call.
        /// </summary>
        public List<Planet> GetFriendlyPlanetsConnectedToThisByFriendlyPlanets( ForegroundObject Ship, bool OnlyReturnPlanetsWithKnowledgeLeft, bool OnlyReturnNearestSetOfEquallyNearPlanets, bool OnlyReturnAtMostOnePlanet )
        {
            // With no planet or no player there is nothing to flood from.
            if ( Ship.CurrentPlanet == null || Ship.Player == null )
                return new List<Planet>();

            WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Clear();
            WorkingDiscardedSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Clear();
            // Seeding with the ship's planet means that if that planet isn't friendly, it is
            // removed on the first pass and the result is empty.
            WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add( Ship.CurrentPlanet );
            Planet currentPlanet;
            //populate our list of friendly planets
            for ( int i = 0; i < WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Count; i++ )
            {
                currentPlanet = WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets[i];
                //add to our discarded everything unfriendly - don't retrace this planet
                if ( currentPlanet.OrbitalCommandStation == null || !Player.AreSameTeam( Ship.PlayerNumber,  currentPlanet.OrbitalCommandStation.PlayerNumber ) )
                {
                    WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.RemoveAt( i );
                    i--;
                    WorkingDiscardedSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add( currentPlanet );
                    continue;
                }
                //it's friendly - add all the planets that link to it
                foreach ( Planet otherPlanet in currentPlanet.LinkedPlanets )
                {
                    if ( !WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Contains( otherPlanet ) && !WorkingDiscardedSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Contains( otherPlanet ) )
                        WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add( otherPlanet );
                }
            }
            // Drops planets whose knowledge value in the ship player's KnowledgeFromPlanets
            // dictionary has reached 3000. Planets missing from the dictionary are kept.
            if ( OnlyReturnPlanetsWithKnowledgeLeft ) //remove anything with 3000 knowledge
            {
                for ( int i = 0; i < WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Count; i++ )
                {
                    currentPlanet = WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets[i];
                    if ( Ship.Player.KnowledgeFromPlanets.ContainsKey( currentPlanet.PlanetNumber ) && Ship.Player.KnowledgeFromPlanets[currentPlanet.PlanetNumber] >= 3000 )
                    {
                        WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.RemoveAt( i );
                        i--;
                    }
                }
            }
            //at this point we have a back up list that has all the friendly planets that this ship is connected to
            if ( OnlyReturnNearestSetOfEquallyNearPlanets )
            { //goes down the lowest number of steps
                List<Planet> requestedWorkingPath;
                List<Planet> MinAssignedWorkingPath = null;
                WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Clear();
                foreach ( Planet planet in WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets )
                {
                    // If the ship's planet survived the filters, it is still at index 0, so it
                    // wins alone on the first iteration with no path search.
                    if ( planet == Ship.CurrentPlanet )
                    {
                        WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Clear();
                        WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add( planet );
                        break;
                    }
                    // Visibility is required, and friendliness is both preferred and required.
                    requestedWorkingPath = Instance.FindShortestPathBetweenPlanetsSim( Ship.CurrentPlanet, planet, Ship.PlayerNumber, true, true, true );
                    if ( requestedWorkingPath.Count == 0 )
                        continue;
                    // Keeps every planet tied for fewest hops; a strictly shorter path replaces
                    // the whole set.
                    if ( MinAssignedWorkingPath == null ) //this means we found our first path
                    {
                        MinAssignedWorkingPath = requestedWorkingPath; //this is our base assignment / first entry that we shoot for
                        WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add( planet );
                    }
                    else
                    {
                        if ( MinAssignedWorkingPath.Count > requestedWorkingPath.Count ) //we found a new shortest one
                        {
                            MinAssignedWorkingPath = requestedWorkingPath;
                            WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Clear();
                            WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add( planet );
                        }
                        else if ( MinAssignedWorkingPath.Count == requestedWorkingPath.Count ) //we found a tie for shortest one
                        {
                            MinAssignedWorkingPath = requestedWorkingPath;
                            WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add( planet );
                        }
                    }
                }
                // The working set is refilled with only the nearest planets, so the return below
                // hands back the same shared list.
                WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Clear();
                WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.AddRange( WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets );
            }
            // Keeps the first entry, the earliest in flood order, rather than a random pick.
            if ( OnlyReturnAtMostOnePlanet && WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Count > 1 )
            {
                Planet pickMe = WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets[0];
                WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Clear();
                WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add( pickMe );
            }
            return WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets;
        }
        /// <summary>
        /// Resets the three tie-rotation counters to 0. Because each counter is incremented before
        /// use, the next tied call picks index 1 modulo the tie count.
        /// </summary>
        public static void ReinitializeRawIndicesPostFullSync()
        {
            nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly = 0;
            nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly = 0;
            nextRawIndex_GetPathToNearestPlanetInListSim = 0;
        }
        /// <summary>
        /// Queues one Wormhole unit command per planet, in path order, each with the
        /// NearestEntrance override and -1 as its third value. The paths returned above already
        /// leave out the starting planet.
        /// </summary>
        public void SetWormholePathForShip( ForegroundObject Ship, List<Planet> Path )
        {
            foreach ( Planet p in Path )
            {
                UnitCommand uc = UnitCommand.Create( UnitCommandType.Wormhole );
                uc.Fill( p.PlanetNumber, (int)WormholeOverrideType.NearestEntrance, -1 );
                Ship.AddCommand( uc, false, false );
            }
        }
        /// <summary>
        /// Switches the viewed planet. oldPlanet is captured before SetCurrentPlanet so that
        /// wormhole arrivals can center on the wormhole leading back to the planet just left.
        /// </summary>
        void SetPlanet( Planet NewPlanet, bool IsFromWormhole, bool RestoreOldSettings )
        {
            Planet oldPlanet = CurrentPlanet;

            //attempt to disable clicking other windows from translating to their planets
            if ( oldPlanet != NewPlanet )
                SkipNextMouseUp = true;

            // Context menus are hidden on a planet change or when leaving galaxy view, even if the
            // planet stays the same.
            if ( oldPlanet != NewPlanet || ShowGalaxyView ) //need to re-check the IsEnabled on these
                FloatingInGameDisplay.HideAllContextMenus();

            SetCurrentPlanet( NewPlanet, RestoreOldSettings );

            ShowGalaxyView = false;

            // Wormhole arrivals center on the wormhole from the old planet. Otherwise, a planet
            // with no saved local positions centers on friendly units, and one with saved
            // positions keeps the view that was restored.
            if ( IsFromWormhole )
                SetViewportCenteredOnWormhole( oldPlanet );
            else if ( !NewPlanet.HasLastLocalPlayerPositions )
                SetViewportCenteredOnFriendlyUnits();
        }

        /// <summary>
        /// Converts the screen cursor to client coordinates, then applies the view scale. A
        /// disposed form yields (-1, -1) instead of throwing.
        /// </summary>
        public void SetCursorPosition()
        {
            try
            {
                Point p = PointToClient( Cursor.Position );
                CursorPosition = AddPointScale( ZenmevelPoint.Create( p.X, p.Y ) );
            }
            catch ( ObjectDisposedException )
            {
                CursorPosition = ZenmevelPoint.Create( -1, -1 );
            }
        }
        /// <summary>
        /// Same conversion as SetCursorPosition but unscaled and not stored; a disposed form again
        /// gives (-1, -1).
        /// </summary>
        public ZenmevelPoint CursorPositionNoScale
        {
            get
            {
                try
                {
                    Point p = PointToClient( Cursor.Position );
                    return ZenmevelPoint.Create( p.X, p.Y );
                }
                catch ( ObjectDisposedException )
                {
                    return ZenmevelPoint.Create( -1, -1 );
                }
            }
        }
        /// <summary>
        /// Forwards keys to DirectInputWrapper as a key-down only when keyData has no bits outside
        /// Keys.Enter's value. Enter with Shift, Ctrl or Alt is therefore not forwarded. Base
        /// processing runs in every case.
        /// </summary>
        protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
        {
            if ( ( keyData | Keys.Enter ) == Keys.Enter || ( keyData | Keys.Return ) == Keys.Return )
            {
                DirectInputWrapper.Instance_KeyDown( this, new KeyEventArgs( keyData ) );
            }
            return base.ProcessCmdKey( ref msg, keyData );
        }
        /// <summary>
        /// Only the host hands out object numbers; a client call throws. Numbers come from
        /// pre-incrementing, so a counter at 41 returns 42.
        /// </summary>
        public int GetNextFGObjectNumber()
        {
            if ( !IsGameHost )
                throw new Exception( "Desync will be caused -- GetNextFGObjectNumber called on client!" );
            GlobalLastFGObjectNumber++;
            return GlobalLastFGObjectNumber;
        }
        /// <summary>
        /// Once GameOverSecond is set (0 or more), the shown time freezes there; until then it
        /// follows GameSecond.
        /// </summary>
        public int GameSecondDisplay
        {
            get
            {
                if ( Options.GameOverSecond >= 0 )
                    return Options.GameOverSecond;
                return GameSecond;
            }
        }
        /// <summary>
        /// Does nothing when the value is unchanged. Clearing the flag only resets the music flag
        /// and leaves GameOverSecond set, so GameSecondDisplay stays frozen.
        /// </summary>
        public void SetIsGameOver( bool value )
        {
            if ( value == IsGameOver )
                return; //no action needed if it's already the desired value
            IsGameOver = value;
            HasGameOverMusicFinished = false;
            if ( IsGameOver )
            {
                // On game over, fog of war is turned off and AI players are reinitialized.
                Options.FowType = FogOfWarType.None;
                foreach ( Player player in Instance.players )
                {
                    if ( player.Type == PlayerType.AI )
                        player.InitializeAIType( false ); //easy way to wipe out any new stuff that a work in progress AI did while the game over screen was up
                }
                // Only the first game over records the second; later toggles keep the original
                // value.
                if ( Options.GameOverSecond < 0 )
                    Options.GameOverSecond = GameSecond;

                Achievement.CheckAllEndGameCompletion();
            }
        }
        /// <summary>
        /// Hides each listed window, then schedules the tip window's display, then pulls the main
        /// form forward.
        /// </summary>
        public void HideAllWindows()
        {
            FindLANGames.Instance.Hide();
            InGameMenu.Instance.Hide();
            Lobby.Instance.Hide();
            ServerConnect.Instance.Hide();
            Settings.Instance.Hide();
            StartGame.Instance.Hide();
            GotoServerManually.Instance.Hide();
            LoadingWindow.Instance.Hide();
            SendInGameMessage.Instance.Hide();
            EditPlanetNotes.Instance.Hide();
            StatsDisplay.Instance.Hide();
            Tutorials.Instance.Hide();
            ViewControls.Instance.Hide();
            EditProfile.Instance.Hide();
            ListProfiles.Instance.Hide();
            LoadGame.Instance.Hide();
            SaveGame.Instance.Hide();
            ModelessMessage.Instance.Hide();
            ModelessConfirm.Instance.Hide();
            ModelessConfirmLarge.Instance.Hide();
            LicenseKey.Instance.Hide();
            GameEditPlayers.Instance.Hide();
            HighScores.Instance.Hide();
            ListAchievements.Instance.Hide();
            ExpansionKeys.Instance.Hide();
            TipWindow.Instance.Hide();
            Updates.Instance.Hide();

            // The tip window is hidden first and then given a scheduled display tagged
            // "HideAllWindows".
            TipWindow.Instance.SetScheduledDisplay( new ScheduledTipData( true, "HideAllWindows", null ) );

            Focus(); //try pulling the main window to the front
            BringToFront();
        }
        /// <summary>
        /// Entering or leaving the main menu resets the input mode to normal and clears the
        /// selection rectangle to the all -1 value. Other status changes only store the new status.
        /// </summary>
        public void SetRunStatus( RunStatus Status, bool ShowWindows )
        {
            RunStatus oldStatus = this.RunStatus;
            this.RunStatus = Status;
            if ( oldStatus == RunStatus.MainMenu || Status == RunStatus.MainMenu )
            {
                InputMode = InputMode.Normal;
                SelectionRectangle = ZenmevelRectangle.Create( -1, -1, -1, -1 );
            }
        }
        public void ResetLatency()
        {
            ConsecutiveTurnCount = 0;
        }
        private void TryConnection( object sender, EventArgs e )
        {
        }
        /// <summary>
        /// Builds a tab-separated report with one line per planet index: the number, the name when
        /// a planet exists at that index, and the processing ticks. Lines are sorted by ticks
        /// descending, with ties by index ascending. Example: ticks [5, 9, 5] give lines for 1, 0
        /// and 2.
        /// </summary>
        private string LastProcessingTimesByPlanetSortedDescending
        {
            get
            {
                List<RefPair<int, long>> unsortedTimeList = new List<RefPair<int, long>>();
                int planetNumber;
                long processingTimeInTicks;
                for ( planetNumber = 0; planetNumber < lastProcessingTimeByPlanet.Length; planetNumber++ )
                {
                    processingTimeInTicks = lastProcessingTimeByPlanet[planetNumber];
                    unsortedTimeList.Add( new RefPair<int, long>( planetNumber, processingTimeInTicks ) );
                }
                unsortedTimeList.Sort( ( Left, Right ) => Left.RightItem > Right.RightItem ? -1 : Right.RightItem > Left.RightItem ? 1 : Left.LeftItem > Right.LeftItem ? 1 : Right.LeftItem > Left.LeftItem ? -1 : 0 );
                StringBuilder sb = new StringBuilder();
                foreach ( RefPair<int, long> pair in unsortedTimeList )
                {
                    sb.Append( pair.LeftItem ).Append( "\t" );
                    // The name column is left out when the index is past the planets list or its
                    // entry is null, so a line can have two or three fields.
                    if ( Instance.planets.Count > pair.LeftItem && Instance.planets[pair.LeftItem] != null )
                        sb.Append( Instance.planets[pair.LeftItem].Name ).Append( "\t" );
                    sb.Append( pair.RightItem ).Append( Environment.NewLine );
                }
                return sb.ToString();
            }
        }

        #region run cycle
        /// <summary>
        /// Runs GameSpeed simulation cycles per tick. The IsRunningCycle flag makes a call that
        /// arrives while a run is still active return immediately.
        /// </summary>
        void gameLoop()
        {
            //this loop will wait until the last one has stopped running before running again.
            //If the game is running low on ticks per second, this will self-adjust
            //so the game always is running at the same speed.

            if ( IsRunningCycle )
                return; //skip if something really slowed our timer and we got behind

            IsRunningCycle = true;

            // Only the first cycle renders and handles scrolling and input. GameSpeed 3 gives
            // (true, true) followed by two (false, false) calls, and GameSpeed 0 or less runs
            // none.
            for ( int i = 0; i < GameSpeed; i++ )
            {
                RunNextCycle( i == 0, i == 0 );
            }

            IsRunningCycle = false;
        }
        void RunNextCycle( bool DoRendering, bool DoScrollingAndInput )
        {
        }
        #endregion
        #region don't do this stuff on the first turn
        /// <summary>
        /// Moves a planet's moving objects and then its resources, but only on full-run turns.
        /// Objects flagged ToBeRemoved are collected in removingOther instead of being taken out of
        /// the lists being walked by index.
        /// </summary>
        public void RunOther( Planet planet, bool isFullMoveTurnOther )
        {

            List<OtherObject> ObjectsToRun = planet.FgOtherMoving;
            // Moving objects are tallied only on full-statistics turns, and resources are never
            // counted.
            if ( IsFullStatisticsAndColdStorageTurn )
                NumberOtherMovingObjects += ObjectsToRun.Count;
            if ( DoFullRunOnCurrentTurn )
            {
                for ( int i = 0; i < ObjectsToRun.Count; i++ )
                {
                    OtherObject g = ObjectsToRun[i];
                    g.MoveOther( false );
                    // Animation is refreshed only for animators that aren't type-based, and only
                    // when a UI exists.
                    if ( g.Animator != null && !g.Animator.IsTypeBasedAnimator && !IsUILess )
                        g.Animator.SetAnimation();
                    if ( g.ToBeRemoved )
                        removingOther.Add( g );
                }
            }
            // Resources go through the same move-and-remove pass without any animation update.
            ObjectsToRun = planet.FgResources;
            if ( DoFullRunOnCurrentTurn )
            {
                for ( int i = 0; i < ObjectsToRun.Count; i++ )
                {
                    OtherObject g = ObjectsToRun[i];
                    g.MoveOther( false );
                    if ( g.ToBeRemoved )
                        removingOther.Add( g );
                }
            }
        #endregion
        }
    }
}
