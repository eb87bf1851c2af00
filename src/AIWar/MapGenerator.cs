/*
 * Builds a whole galaxy map from a seed and writes it into Game.Instance. The constructor clears
 * the game and places planets with a routine chosen by MapStyle. It then reworks the link graph:
 * it drops links that pass through other planets, joins unreachable planets to a starting planet,
 * adds hub links and trims crowded planets. Last, it marks up to eight starting positions, names
 * every planet and gives each starting position its own bonus ship type. Every routine shares the
 * placement fields (lastPoint, randPoint, planetNumber, hitCount) and one MersenneTwister seeded
 * with MapSeed, so a seed gives the same map only while the sequence of random draws stays the
 * same. The static FindDistances methods run layered breadth-first passes over
 * Game.Instance.planets and store hop counts on each planet, and EnsureAllPlanetsConnectedTo
 * relies on them to find unreachable planets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AIWar
{
    /// <summary>
    /// All generation happens inside the constructor, so building an instance replaces the current
    /// map. Nothing is meant to be called on the object afterwards.
    /// </summary>
    public class MapGenerator
    {
        /// <summary>
        /// Anchor that candidates are offset from. Each routine that offsets from it assigns it
        /// first, so the initial (-1,-1) never serves as an anchor.
        /// </summary>
        private ZenmevelPoint lastPoint = ZenmevelPoint.Create(-1,-1);
        /// <summary>
        /// Passed as the last argument of Game.Instance.AddPlanet. It is reset to 1 before every
        /// candidate, and only asteroid belts and interstellar gas draw another value for it from
        /// mapRandom.
        /// </summary>
        private int imageTypeAddendum = 1;
        
        /// <summary>
        /// Scratch result of the latest Mat.ApproxDistanceBetweenPointsFast call in the spacing
        /// loops. It is only compared, never kept between candidates.
        /// </summary>
        private int distanceBetween;
        /// <summary>
        /// Running minimum in the nearest-planet scans of RenderMethodOriginal and
        /// PreRenderObstacles. It is reset to 1000000 before each scan so the first qualifying
        /// planet always replaces it.
        /// </summary>
        private int minDistanceBetween;
        /// <summary>
        /// Nearest link candidate found by RenderMethodOriginal for the point being tested.
        /// Realistic styles link the new planet to it.
        /// </summary>
        private Planet shortestDistPlanet;
        /// <summary>
        /// Receives the previous value of shortestDistPlanet each time a closer candidate turns up,
        /// so it is the prior minimum in scan order and not always the second nearest planet.
        /// </summary>
        private Planet shortestDistPlanet2;
        /// <summary>
        /// Receives the previous value of shortestDistPlanet2 on each new minimum, so it lags one
        /// step further behind in scan order.
        /// </summary>
        private Planet shortestDistPlanet3;
        /// <summary>
        /// Same list object as Game.Instance.planets at construction time. The placement loops read
        /// newly added planets back from it, for example planets[planets.Count - 1] as the last one
        /// placed.
        /// </summary>
        private List<Planet> planets;
        /// <summary>
        /// Candidate position under test. It is overwritten for every attempt and becomes lastPoint
        /// only when a planet is actually placed there.
        /// </summary>
        private ZenmevelPoint randPoint;
        /// <summary>
        /// Obstacle planets collected by PreRenderObstacles and RenderMethodOriginal, then passed
        /// to EnsureAllPlanetsConnectedTo.
        /// </summary>
        private List<Planet> obstacles = new List<Planet>();
        /// <summary>
        /// Number handed to the next AddPlanet call. It equals how many planets this generator has
        /// placed and bounds every placement loop against NumberOfPlanets.
        /// </summary>
        private int planetNumber;
        /// <summary>
        /// Set when the current candidate is too close to a planet or its link would cross one. A
        /// hit stops that attempt from placing anything.
        /// </summary>
        private bool hadHit;
        /// <summary>
        /// Consecutive rejected candidates, reset to 0 only when a planet is placed. Being a field,
        /// a streak carries over from one routine call to the next, so a later call can reach its
        /// limit sooner.
        /// </summary>
        private int hitCount;
        /// <summary>
        /// Type chosen for the planet about to be added. The placement routines redraw it until it
        /// is not one of the three obstacle types, and obstacle routines set it directly.
        /// </summary>
        private PlanetType pType;
        private Planet p;
        /// <summary>
        /// The only random source in the class. Every draw, from coordinates to names and bonus
        /// ships, advances this one sequence.
        /// </summary>
        private MersenneTwister mapRandom;
        /// <summary>
        /// Exclusive upper bound for random X coordinates and inclusive clamp for X. The lower
        /// bound used everywhere is 40.
        /// </summary>
        public const int GALAXY_MAP_MAX_X_BASE_COORDINATE = 984;
        /// <summary>
        /// Exclusive upper bound for random Y coordinates and inclusive clamp for Y. The lower
        /// bound is 40 as for X.
        /// </summary>
        public const int GALAXY_MAP_MAX_Y_BASE_COORDINATE = 726;
        /// <summary>
        /// Extra margin for obstacles near the map edge: 70 for a black hole, 190 for an asteroid
        /// belt, 40 for interstellar gas, 0 otherwise. It narrows the clamp box by that much on
        /// every side.
        /// </summary>
        private int extraOffset;
        /// <summary>
        /// In RenderMethodOriginal, only planets with fewer links than this may be picked as
        /// nearest link candidates. It is drawn once per map in the constructor.
        /// </summary>
        private int maxPlanetLinks;
        /// <summary>
        /// Chooses between BaseGalaxyRotation and Mat.Zero for the planet just added. The placement
        /// routines clear it for non-obstacles, so only obstacles keep their random rotation there.
        /// </summary>
        private bool rotates;
        private int MapSeed;
        private int NumberOfPlanets;
        private MapStyle Style;
        private bool IsFirstOnClient;

        /// <summary>
        /// The steps run in a fixed order: clear, place planets by style, remove blocked links,
        /// choose a starting planet, connect, add hub links, trim links, reconnect, compute
        /// distances, mark starts, add bonus links, name, assign bonus ships. Moving any step that
        /// draws from mapRandom changes the maps every seed produces.
        /// </summary>
        public MapGenerator(int MapSeed, int NumberOfPlanets, MapStyle Style, bool IsFirstOnClient)
        {
            this.MapSeed = MapSeed;
            this.NumberOfPlanets = NumberOfPlanets;
            this.Style = Style;
            this.IsFirstOnClient = IsFirstOnClient;
            // Taken before ClearEntireGame, so it is the list object Game.Instance held when the
            // constructor began.
            planets = Game.Instance.planets;
            // Clears the existing game with both flags false, so planetNumber 0 and an empty list
            // line up at the start.
            Game.Instance.ClearEntireGame(false,false);
            // Seeded once per map. Identical MapSeed, NumberOfPlanets and Style values reproduce
            // the map only while the sequence of draws below stays the same.
            mapRandom = new MersenneTwister(MapSeed);
            // Sets the link cap used by RenderMethodOriginal. A later draw from 0..100 that lands
            // below 5 raises it by one.
            maxPlanetLinks = mapRandom.Next(3, 4);
            if (mapRandom.Next(0, 100) < 5)
                maxPlanetLinks++;

            // These flags switch post-placement steps on or off per style. Each case of the switch
            // turns off the steps that would undo the links its layout builds on purpose.
            bool DEBUG_shouldConnectToHubs = true;
            bool DEBUG_shouldLimitOutgoingLinks = true;
            bool DEBUG_shouldCleanupCrossedLines = true;
            bool DEBUG_shouldEnsureAllPlanetsConnectedTo = true;
            bool DEBUG_shouldRecalculateDistances = true;

            // Counts RenderMethodTree calls that returned false. The Tree and Spokes loops stop
            // once it reaches 100.
            int numberOfAllowedFailures = 0;
            switch (Style)
            {
                // Scattered styles use RenderMethodOriginal. Reconnected planets get their
                // distance as the parent's value plus one rather than a full recount.
                case MapStyle.Simple:
                case MapStyle.Realistic:
                    DEBUG_shouldRecalculateDistances = false;
                    RenderMethodOriginal();
                    break;
                // Hub styles keep their crowded hubs, so the step that trims planets with more
                // than 4 links is skipped.
                case MapStyle.Simple_Hubs:
                case MapStyle.Realistic_Hubs:
                    DEBUG_shouldRecalculateDistances = false;
                    DEBUG_shouldLimitOutgoingLinks = false;
                    RenderMethodOriginal();
                    break;
                // Tree: obstacles go down first. Then repeated bursts of RenderMethodTree grow
                // branches off the most recently placed planet.
                case MapStyle.EXP1_Tree:
                    DEBUG_shouldConnectToHubs = false;
                    DEBUG_shouldLimitOutgoingLinks = false;
                    PreRenderObstacles();
                    // PreRenderObstacles has advanced planetNumber once per obstacle, so this
                    // records how many obstacles were placed before the bursts begin.
                    int oldPlanetNumber = planetNumber;
                    while (planetNumber < NumberOfPlanets + oldPlanetNumber && numberOfAllowedFailures < 100)
                    {
                        // Each burst starts from a fresh random anchor. The first child is offset
                        // from there but still linked back to lastPlanet, and the link must pass
                        // the crossing test in RenderMethodTree.
                        lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE),
                            mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                        Planet lastPlanet = null;
                        while (lastPlanet == null)
                        {
                            if (planets.Count > 0)
                            {
                                lastPlanet = planets[planets.Count - 1]; //Last generated planet
                                // An obstacle cannot be a parent. When the newest planet is one,
                                // RenderMethodTree(1, 0, null) places an unlinked seed planet and
                                // the loop looks again.
                                if (lastPlanet.IsObstacle)
                                    lastPlanet = null;
                            }
                            else
                            {
                                lastPlanet = null;
                            }
                            if (lastPlanet == null)
                            {
                                if (!RenderMethodTree(1, 0, null))
                                    numberOfAllowedFailures++;

                            }
                        }
                        // 2 to 7 children per burst, each allowed a depth of 2 to 17 further
                        // levels, in the usual case where Next leaves out its upper bound.
                        if (!RenderMethodTree(mapRandom.Next(2, 8),mapRandom.Next(2,18), lastPlanet))
                            numberOfAllowedFailures++;

                    }
                    break;
                // Spokes uses the same loop as Tree but with 5 to 19 direct children per burst.
                // Inside RenderMethodTree the Spokes style also lets each child sprout 0 to 11
                // children of its own.
                case MapStyle.EXP1_Spokes:
                    DEBUG_shouldConnectToHubs = false;
                    DEBUG_shouldLimitOutgoingLinks = false;
                    PreRenderObstacles();
                     oldPlanetNumber = planetNumber;
                    while (planetNumber < NumberOfPlanets + oldPlanetNumber && numberOfAllowedFailures < 100)
                    {
                        lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE),
                            mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                        Planet lastPlanet = null;
                        while (lastPlanet == null)
                        {
                            if (planets.Count > 0)
                            {
                                lastPlanet = planets[planets.Count - 1]; //Last generated planet
                                if (lastPlanet.IsObstacle)
                                    lastPlanet = null;
                            }
                            else
                            {
                                lastPlanet = null;
                            }
                            if (lastPlanet == null)
                            {
                                if (!RenderMethodTree(1,  0, null))
                                    numberOfAllowedFailures++;
                            }
                        }
                        if (!RenderMethodTree(mapRandom.Next(5,20),mapRandom.Next(0,1), lastPlanet))
                            numberOfAllowedFailures++;

                    }
                    break;
                // Snake builds one long chain. RenderMethodLine keeps going until the planet
                // budget is spent or it hits 500 consecutive rejections.
                case MapStyle.EXP1_Snake:
                    DEBUG_shouldConnectToHubs = false;
                    DEBUG_shouldLimitOutgoingLinks = false;
                    PreRenderObstacles();
                 oldPlanetNumber = planetNumber;
                    while (planetNumber < NumberOfPlanets + oldPlanetNumber)
                    {
                        lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE),
                            mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                        Planet lastPlanet = null;
                        while (lastPlanet == null)
                        {
                            if (planets.Count > 0)
                            {
                                lastPlanet = planets[planets.Count - 1]; //Last generated planet
                                if (lastPlanet.IsObstacle)
                                    lastPlanet = null;
                            }
                            else
                            {
                                lastPlanet = null;
                            }
                            if (lastPlanet == null)
                            {
                                // With a null parent the first planet of the chain has no incoming
                                // link. Every later one links to the one before it.
                                RenderMethodLine(lastPlanet, 0);
                            }
                        }
                        RenderMethodLine(lastPlanet, 0);
                    }
                    break;
                // Vines is a chain like Snake whose BranchesEvery value of 4 to 9 makes
                // RenderMethodLine start side branches.
                case MapStyle.EXP1_Vines:
                    DEBUG_shouldConnectToHubs = false;
                    DEBUG_shouldLimitOutgoingLinks = false;
                    PreRenderObstacles();
                 oldPlanetNumber = planetNumber;
                    while (planetNumber < NumberOfPlanets + oldPlanetNumber)
                    {
                        lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE),
                            mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                        Planet lastPlanet = null;
                        while (lastPlanet == null)
                        {
                            if (planets.Count > 0)
                            {
                                lastPlanet = planets[planets.Count - 1]; //Last generated planet
                                if (lastPlanet.IsObstacle)
                                    lastPlanet = null;
                            }
                            else
                            {
                                lastPlanet = null;
                            }
                            if (lastPlanet == null)
                            {
                                RenderMethodLine(lastPlanet, mapRandom.Next(4,10));
                            }
                        }
                        RenderMethodLine(lastPlanet, mapRandom.Next(4, 10));
                    }
                    break;
                // Grid places planets in rows 48 apart and links near neighbours inside
                // RenderMethodGrid.
                case MapStyle.EXP1_Grid:
                    DEBUG_shouldConnectToHubs = false;
                    DEBUG_shouldLimitOutgoingLinks = false;
                    PreRenderObstacles();
                    RenderMethodGrid();
                    break;
                // Concentric circles build their own ring and radial links. Crossed-line removal
                // and the connectivity passes are turned off so those links stay as built.
                case MapStyle.EXP2_ConcentricCircles:
                    DEBUG_shouldConnectToHubs = false;
                    DEBUG_shouldLimitOutgoingLinks = false;
                    DEBUG_shouldCleanupCrossedLines = false;
                    DEBUG_shouldEnsureAllPlanetsConnectedTo = false;
                    RenderMethodConcentricCircles();
                    break;
                // The X layout links each node to its parent when it is placed, so the same later
                // steps are turned off.
                case MapStyle.EXP2_XShaped:
                    DEBUG_shouldConnectToHubs = false;
                    DEBUG_shouldLimitOutgoingLinks = false;
                    DEBUG_shouldCleanupCrossedLines = false;
                    DEBUG_shouldEnsureAllPlanetsConnectedTo = false;
                    RenderMethodXShaped();
                    break;
            }


            // With no planets there is nothing to link, name or mark. The constructor returns
            // before MapRandomSeed is stored.
            if (planets.Count == 0)
                return;
            
            //Fix all crossed lines 

            if (DEBUG_shouldCleanupCrossedLines)
            {
                // Reused for each planet. The blocked links are gathered first and removed in a
                // second loop, so planet.LinkedPlanets is not changed while it is being iterated.
                List<Planet> crossedPlanets = new List<Planet>();
                foreach (Planet planet in planets)
                {
                    crossedPlanets.Clear();
                    // finds all crossed lines before removing them. This avoids removing crossed lines such as 4 -> 5 and 5 -> 4 
                    // which are not really crossed lines. This also speeds up the process
                    foreach (Planet linkedPlanet in planet.LinkedPlanets)
                    {
                        if (linkedPlanet.PlanetNumber > planet.PlanetNumber)
                        {
                            continue;//This prevents planets already fixed from generating more unneccesary crossed lines
                        }

                        foreach (Planet obstacle in planets)
                        {
                            if (obstacle == planet || obstacle == linkedPlanet)
                                continue;
                            // A link is blocked when any third planet, obstacles included, has its
                            // GalaxyBlockingRadius circle hit by the segment between the two
                            // original centers. One blocking planet is enough, hence the break.
                            if (Mat.LineIntersectsCircle(linkedPlanet.GalaxyLocationOriginalCenter,
                                planet.GalaxyLocationOriginalCenter, obstacle.GalaxyLocationOriginalCenter,
                                obstacle.GalaxyBlockingRadius))
                            {
                                crossedPlanets.Add(linkedPlanet);
                                break;
                            }
                        }
                    }
                    foreach (Planet linkedPlanet in crossedPlanets)
                    {
                        // Drops the blocked link from this planet's list. The linked planet's own
                        // list is handled through RemoveLinkedPlanet itself.
                        planet.RemoveLinkedPlanet(linkedPlanet);
                    }
                }
            }
                #region StartingPlanet

                //Figuring out starting planets
                //Choose the last non-obstacle planet that has links, otherwise the last non-obstacle planet
                Planet StartingPlanet = null;
                for (int index = planets.Count - 1; index >= 0; index--)
                {
                    Planet pos = planets[index];
                    if (!pos.IsObstacle && pos.LinkedPlanets.Count > 0)
                    {
                        StartingPlanet = pos;
                        break;
                    }
                }
                
                // Fallback for maps where every non-obstacle planet lost or never had links, such
                // as a scattered Simple map before the hub pass. It stays null only if every
                // planet is an obstacle.
                if (StartingPlanet == null)
                {
                    for (int index = planets.Count - 1; index >= 0; index--)
                    {
                        Planet pos = planets[index];
                        if (!pos.IsObstacle)
                        {
                            StartingPlanet = pos;
                            break;
                        }
                    }
                }

            #endregion
            #region Connect to Hubs
            // First connectivity pass, with ForceLink false. A planet that cannot reach
            // StartingPlanet gets a link only if a candidate passes the crossing test for its
            // style.
            if (DEBUG_shouldEnsureAllPlanetsConnectedTo)
                EnsureAllPlanetsConnectedTo(obstacles, StartingPlanet, Style, false, DEBUG_shouldRecalculateDistances);
            Planet closestConnectable;
            bool crossedLinks = false;
            // A hub target may already have at most this many links: normally 1, or 2 when the
            // draw from 0..100 is below 1.
            int maxLinksBetweenPlanets = 1;
            if (mapRandom.Next(0, 100) < 1)
                maxLinksBetweenPlanets++;
            //Connect to Hubs
            if (DEBUG_shouldConnectToHubs)
            {
                // In hub styles, every non-obstacle planet with at most 4 links gets one more
                // link. In other styles only planets with 0 or 1 link do, which closes off dead
                // ends.
                foreach (Planet pos in planets)
                {
                    if (Style == MapStyle.Simple_Hubs || Style == MapStyle.Realistic_Hubs)
                    {
                        if (pos.LinkedPlanets.Count > 4 || pos.IsObstacle)
                            continue;
                    }
                    else
                    {
                        if (pos.LinkedPlanets.Count > 1 || pos.IsObstacle)
                            continue;
                    }
                    closestConnectable = null;
                    //Get the closest planet that can be linked without crossing
                    foreach (Planet pos2 in planets)
                    {
                        // Candidates must be non-obstacles other than pos and not already over
                        // maxLinksBetweenPlanets links, so new hub links spread over lightly
                        // linked planets.
                        if (pos2.IsObstacle || pos2.LinkedPlanets.Count > maxLinksBetweenPlanets || pos2 == pos)
                        {
                            continue;
                        }
                        // WorkingInt is per-planet scratch space. It holds the distance to pos
                        // only until the next loop overwrites it.
                        pos2.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(pos2.GalaxyLocationOriginalCenter, pos.GalaxyLocationOriginalCenter);

                        // The crossing scan is costly, so it only runs for a candidate closer than
                        // the best accepted so far. A closer candidate that is blocked leaves the
                        // earlier one in place.
                        if (closestConnectable == null || closestConnectable.WorkingInt > pos2.WorkingInt)
                        {
                            crossedLinks = false;
                            foreach (Planet pos3 in planets)
                            {
                                if (pos3 == pos || pos3 == pos2)
                                    continue;
                                if (Mat.LineIntersectsCircle(pos2.GalaxyLocationOriginalCenter,
                                    pos.GalaxyLocationOriginalCenter, pos3.GalaxyLocationOriginalCenter,
                                    pos3.GalaxyBlockingRadius))
                                {
                                    crossedLinks = true;
                                    break;
                                }
                            }
                            if (!crossedLinks)
                            {
                                closestConnectable = pos2;
                            }
                        }
                    }

                    if (closestConnectable != null)
                    {
                        // If every candidate is blocked or too busy, pos keeps its current links.
                        closestConnectable.AddLinkedPlanet(pos);
                    }
                }
            }
            #endregion
            #region Limit outgoing links
            //Make sure that each planet does not have too many outgoing links
            if (DEBUG_shouldLimitOutgoingLinks)
            {
                // Covers non-hub styles with link limiting on. A planet with more than 4 links
                // drops its link to the first neighbour that also has more than 4, so a link
                // between two quiet planets is never removed here.
                bool limitFound = true;
                while (limitFound)
                {
                    limitFound = false;
                    //Find planet that does not obide by the limitations
                    foreach (Planet planet in planets)
                    {
                        if (planet.LinkedPlanets.Count > 4 && !planet.IsObstacle)
                        {
                            Planet planet2 = null;

                            //Drop the link to a linked planet that also has too many links
                            foreach (Planet linkedPlanet in planet.LinkedPlanets)
                            {
                                if (linkedPlanet.LinkedPlanets.Count > 4)
                                {
                                    planet2 = linkedPlanet;
                                    break;
                                }
                            }
                            // Removal goes through the crowded neighbour, so the link between two
                            // crowded planets is the one that disappears.
                            if (planet2 != null)
                                planet2.RemoveLinkedPlanet(planet);
                        }
                    }
                }
            }

            // Second pass, with ForceLink true. A planet still unreachable after trimming is
            // linked to the least-linked reachable planet even if that link crosses another
            // planet.
            if (DEBUG_shouldEnsureAllPlanetsConnectedTo)
                EnsureAllPlanetsConnectedTo(obstacles, StartingPlanet, Style, true, DEBUG_shouldRecalculateDistances);

            #endregion
            #region Planet Distance

            //Find the distance from each planet to the next
            FindDistancesFromFirstPlanet(StartingPlanet);

            #endregion

            // Counts starting positions marked so far. It starts at 1 for StartingPlanet itself
            // and the walk below stops at 8. The distances used in the fallback come from the
            // FindDistancesFromFirstPlanet call above.
            int numProblems = 1;
            #region Starting Planet Positions/Bonus Ship
            //Choose starting planets
            switch (Style)
            {
                case MapStyle.EXP2_ConcentricCircles:
                case MapStyle.EXP2_XShaped:
                    {
                        // For these layouts, when the draw from 0..100 is below 33 the start moves
                        // to the first non-obstacle planet in the list. That is normally the
                        // planet PlacePlanet put at the map center first.
                        if (mapRandom.Next(0, 100) < 33)
                    {
                        foreach (Planet pos in planets)
                        {
                            if (pos.IsObstacle)
                                continue;
                            StartingPlanet = pos;
                            break;
                        }
                    }
                    }
                    break;
                default:
                    {
                    }
                    break;
            }
            if (StartingPlanet != null)
                StartingPlanet.IsValidStartingPosition = true;
            Planet previousPlanetA = StartingPlanet;
            // Walks outward from StartingPlanet. Each step marks every unmarked non-obstacle
            // neighbour, then moves to the marked neighbour with the most links. Example: a start
            // with 3 fresh neighbours raises numProblems from 1 to 4, then the walk continues from
            // the busiest of them.
            for (; numProblems < 8 && StartingPlanet != null; StartingPlanet = previousPlanetA)
            {
                previousPlanetA = null;
                foreach (Planet pos2 in StartingPlanet.LinkedPlanets)
                {
                    if (numProblems >= 8)
                        break;
                    if (pos2.IsValidStartingPosition || pos2.IsObstacle)
                        continue;
                    pos2.IsValidStartingPosition = true;
                    numProblems++;

                    if (previousPlanetA == null || pos2.LinkedPlanets.Count > previousPlanetA.LinkedPlanets.Count)
                        previousPlanetA = pos2;
                }
                // Dead end, with no fresh neighbour marked. The walk jumps to the unmarked
                // non-obstacle planet with the lowest DistanceFromFirstPlanet and goes on from
                // there. When none is left, previousPlanetA stays null and the loop ends.
                if (previousPlanetA == null)
                {
                    foreach (Planet pos3 in Game.Instance.planets)
                    {
                        if (pos3.IsObstacle || pos3.IsValidStartingPosition)
                            continue;
                        if (previousPlanetA == null || pos3.DistanceFromFirstPlanet < previousPlanetA.DistanceFromFirstPlanet)
                            previousPlanetA = pos3;
                    }
                    if (previousPlanetA != null)
                    {
                        previousPlanetA.IsValidStartingPosition = true;
                        numProblems++;
                    }
                }
            }
            #endregion

            #region StartingBonusShip
            // Bonus links, which run only in styles that allow hub links. Each starting position
            // with at most 3 links (6 in hub styles) gets one link to a non-starting planet that
            // does not cross another planet.
            if (DEBUG_shouldConnectToHubs)
            {
                    foreach (Planet pos in planets)
                    {
                        if (Style == MapStyle.Simple_Hubs || Style == MapStyle.Realistic_Hubs)
                        {
                            if (pos.LinkedPlanets.Count > 6 || !pos.IsValidStartingPosition)
                                continue;
                        }
                        else if (pos.LinkedPlanets.Count > 3 || !pos.IsValidStartingPosition)
                            continue;

                        Planet validCandidate = null;
                        //Get the weakest, then closest, planet that can be linked without crossing
                        foreach (Planet pos2 in planets)
                        {
                            if (pos2.IsObstacle || pos2 == pos || pos2.IsValidStartingPosition)
                            {
                                continue;
                            }
                            pos2.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(pos2.GalaxyLocationOriginalCenter,
                                pos.GalaxyLocationOriginalCenter);

                            // Candidates are ranked first by lower AIStrengthLevel, then by
                            // shorter distance. Example: levels 2 and 1 pick the level-1 planet
                            // even if it is farther away; equal levels pick the nearer one.
                            if (validCandidate == null || validCandidate.AIStrengthLevel > pos2.AIStrengthLevel ||
                                (validCandidate.AIStrengthLevel == pos2.AIStrengthLevel &&
                                 validCandidate.WorkingInt > pos2.WorkingInt))
                            {
                                crossedLinks = false;
                                foreach (Planet pos3 in planets)
                                {
                                    if (pos3 == pos || pos3 == pos2 )
                                        continue;
                                    if (Mat.LineIntersectsCircle(pos2.GalaxyLocationOriginalCenter,
                                        pos.GalaxyLocationOriginalCenter, pos3.GalaxyLocationOriginalCenter,
                                        pos3.GalaxyBlockingRadius))
                                    {
                                        crossedLinks = true;
                                        break;
                                    }
                                }
                                if (!crossedLinks)
                                {
                                    validCandidate = pos2;
                                    
                                }
                            }
                        }

                        if (validCandidate != null)
                        {
                            // If every candidate is blocked, the starting position gets no bonus
                            // link.
                            validCandidate.AddLinkedPlanet(pos);
                        }
                    }
            }
            #endregion
            #region Names 
            // Names are drawn after all link decisions, so the random sequence that picks names
            // depends on every earlier placement and link draw.
            foreach (Planet pos in planets)
            {
                pos.SetRandomName(mapRandom);
            }
            #endregion
            #region StartingBonusShip
            //Assign a human favor bonus to each starting planet
            Dictionary<ShipType, bool> usedTypes = new Dictionary<ShipType, bool>();
            ShipType tryType = ShipType.None;
            DatabaseContent.RecalculateCurrentBonusShipTypes();
            foreach (Planet pos in planets)
            {
                if (pos.IsValidStartingPosition)
                {
                    // The redraw loop ends only once it finds a type that is neither used nor
                    // disabled. CurrentBonusShipTypes must therefore hold enough such types for
                    // every starting position, up to eight.
                    tryType = DatabaseContent.CurrentBonusShipTypes[mapRandom.Next(0, DatabaseContent.CurrentBonusShipTypes.Count)];
                    while (usedTypes.ContainsKey(tryType) ||
                           DatabaseContent.IsShipTypeDisabled(tryType, false, false))
                    {
                        tryType = DatabaseContent.CurrentBonusShipTypes[mapRandom.Next(0, DatabaseContent.CurrentBonusShipTypes.Count)];
                    }
                    usedTypes[tryType] = true;
                    pos.StartingBonusShipType = tryType;
                }
            }
            #endregion

            // Stores the seed so the map can be rebuilt by running this generator again with the
            // same inputs.
            Game.Instance.MapRandomSeed = MapSeed;
            // A client that is not the host and generates its first map asks for planet control
            // state instead of relying on what it generated.
            if (IsFirstOnClient && !Game.Instance.IsGameHost)
                Game.Instance.QueryAllPlanetControl();
        }
        
        /// <summary>
        /// Lays planets out in rows: each candidate sits 48 to the right of the last placed one.
        /// After 8 consecutive rejections the anchor jumps to a random point, and after more than
        /// 500 the routine stops placing. Then each planet links to its nearest neighbours.
        /// </summary>
        private void RenderMethodGrid()
        {
            lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE),
                mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
            while (planetNumber < NumberOfPlanets)
            {
                // Past the right edge, X returns to 40 and the anchor moves down one row of 48.
                // Past the bottom edge, the candidate goes back to the top-left corner at (40,40).
                randPoint = ZenmevelPoint.Create(lastPoint.X + 48, lastPoint.Y);
                if (randPoint.X > GALAXY_MAP_MAX_X_BASE_COORDINATE)
                {
                    randPoint.X = 40;
                    lastPoint.Y += 48;
                }
                if (randPoint.Y > GALAXY_MAP_MAX_Y_BASE_COORDINATE)
                {
                    randPoint.Y = 40;
                    randPoint.X = 40;
                }
                hadHit = false;
                imageTypeAddendum = 1;
                if (!hadHit)
                {
                    distanceBetween = 0;
                    int minDist;
                    foreach (Planet pos in planets)
                    {
                        //Bring the planets closer together
                        minDist = pos.GalaxyPlacementRadius + 24;
                        distanceBetween =
                            Mat.ApproxDistanceBetweenPointsFast(randPoint,
                                pos.GalaxyLocationOriginalCenter, minDist);
                        if (distanceBetween < minDist)
                        {
                            hadHit = true;
                            hitCount++;
                            break;
                        }
                    }
                }
                if (hadHit)
                {
                    if (hitCount > 500)
                    {
                        break;
                    }
                    else if (hitCount > 8)
                    {
                        lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE),
                            mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                    }
                }
                else
                {
                    rotates = true;
                    pType = PlanetType.BlackHole;
                    // Keeps drawing until the type is none of the three obstacle types, so grid
                    // cells hold only regular planets.
                    while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt ||
                           pType == PlanetType.InterstellarGas)
                        pType = (PlanetType) mapRandom.Next(1, 17);
                    p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);
                    if (!p.IsObstacle)
                    {
                        rotates = false;
                    }
                    p.BaseGalaxyRotation = Mat.DegreesToRadiansF((FInt)mapRandom.Next(0, 360));
                    p.GalaxyRotation = rotates ? p.BaseGalaxyRotation : Mat.Zero;

                    lastPoint = randPoint;
                    planetNumber++;
                    hitCount = 0;
                   
                }
            }
            {
                // A copy of the planet list, re-sorted by distance for each planet in turn, so the
                // outer loop over planets is not disturbed by the sort.
                List<Planet> otherPlanet = new List<Planet>();
                foreach (Planet planet in planets)
                    otherPlanet.Add(planet);
                foreach (Planet planet2 in planets)
                {
                    foreach (Planet planet in otherPlanet)
                    {
                        if(planet != planet2)
                        planet.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(planet2.GalaxyLocationOriginalCenter, planet.GalaxyLocationOriginalCenter);
                    }
                    otherPlanet.Sort(delegate(Planet p1, Planet p2)
                                         {
                                             return p1.WorkingInt.CompareTo(p2.WorkingInt);
                                         }
                        );

                    foreach (Planet planet in otherPlanet)
                    {
                        // Links run in order of distance and stop at the first planet beyond 200,
                        // or beyond 40 that already has more than 5 links. Example: a row
                        // neighbour 48 away is linked unless it already has more than 5 links.
                        if (planet.WorkingInt > 40 && planet.LinkedPlanets.Count > 5 || planet.WorkingInt > 200)
                            break;
                        planet2.AddLinkedPlanet(planet);
                    }
                }
            }
        }
        
        /// <summary>
        /// Grows a chain: each new planet sits 48 from lastPoint in a random direction, within the
        /// map box, and links to the one before. BranchesEvery 0 means no branches. Stops when
        /// planetNumber reaches NumberOfPlanets or after more than 500 consecutive rejections.
        /// </summary>
        private void RenderMethodLine(Planet LastPlanet, int BranchesEvery)
        {
            int countTillBranch = 0;
            while (planetNumber < NumberOfPlanets)
            {
                int xOffset, yOffset;
                //Get an offset from the last point
                FInt angle = (FInt)mapRandom.Next(0, 360);
                FInt xOffsetF = 48 * Mat.Cos(Mat.PI * angle / 180);
                xOffset = xOffsetF.IntValue;
                yOffset = (48 * Mat.Sin(Mat.PI * angle / 180)).IntValue;

                randPoint = ZenmevelPoint.Create(lastPoint.X + xOffset,
                    lastPoint.Y + yOffset);
                hadHit = false;
                imageTypeAddendum = 1;

                #region Boundary checking

                // Clamping pulls off-map candidates onto the border instead of dropping them, so
                // chains near an edge pile up along it until the spacing check rejects them.
                if (randPoint.X < 40)
                    randPoint.X = 40;
                if (randPoint.X > GALAXY_MAP_MAX_X_BASE_COORDINATE)
                    randPoint.X = GALAXY_MAP_MAX_X_BASE_COORDINATE;
                if (randPoint.Y < 40)
                    randPoint.Y = 40;
                if (randPoint.Y > GALAXY_MAP_MAX_Y_BASE_COORDINATE)
                    randPoint.Y = GALAXY_MAP_MAX_Y_BASE_COORDINATE;

                #endregion

                distanceBetween = 0;
                {
                    foreach (Planet planetGen in planets)
                    {
                        //Bring the planets closer together
                        distanceBetween =
                            Mat.ApproxDistanceBetweenPointsFast(randPoint, planetGen.GalaxyLocationOriginalCenter);
                        // Rejected when within 24 beyond an existing planet's
                        // GalaxyPlacementRadius. This keeps chain links at about the 48 step
                        // length.
                        if (distanceBetween < planetGen.GalaxyPlacementRadius + 24)
                        {
                            hadHit = true;
                            hitCount++;
                            break;
                        }
                    }
                }
                {
                    // The link from the chain's last planet to the candidate must not cut through
                    // any other planet's blocking circle. LastPlanet itself is left out of that
                    // check.
                    if (!hadHit && LastPlanet != null)
                    {
                        foreach (Planet planetGen in planets)
                        {
                            if (planetGen == LastPlanet)
                                continue;
                            if (Mat.LineIntersectsCircle(LastPlanet.GalaxyLocationOriginalCenter,
                                randPoint, planetGen.GalaxyLocationOriginalCenter,
                                planetGen.GalaxyBlockingRadius))
                            {
                                hadHit = true;
                                hitCount++;
                                break;
                            }
                        }
                    }
                }
                if (hadHit)
                {
                    if (hitCount > 500)
                    {
                        break;
                    }
                    else if (hitCount > 8)
                    {
                        // After more than 8 rejections in a row, the chain jumps to a random
                        // anchor. The next planet is still linked to LastPlanet, so long links can
                        // appear here.
                        lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE),
                            mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                    }
                }
                else
                {
                    rotates = true;
                    pType = PlanetType.BlackHole;
                    while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt ||
                           pType == PlanetType.InterstellarGas)
                        pType = (PlanetType) mapRandom.Next(1, 17);
                    p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);
                    if (!p.IsObstacle)
                    {
                        rotates = false;
                    }
                    p.BaseGalaxyRotation = Mat.DegreesToRadiansF((FInt)mapRandom.Next(0, 360));
                    p.GalaxyRotation = rotates ? p.BaseGalaxyRotation : Mat.Zero;

                    lastPoint = randPoint;
                    
                    planetNumber++;
                    hitCount = 0;
                    if (LastPlanet != null)
                    {
                        LastPlanet.AddLinkedPlanet(p);
                    }
                    // The new planet becomes the parent of the next one, which is what turns
                    // single placements into a chain.
                    LastPlanet = p;
                    countTillBranch++;
                    if (BranchesEvery > 0)
                    {
                        // countTillBranch is never reset. Once BranchesEvery planets have been
                        // placed in this call, every further placement starts a RenderMethodTree
                        // branch of 1 to BranchesEvery - 1 children with no deeper levels. The
                        // branch moves lastPoint, so the chain resumes from where the branch
                        // ended.
                        if (countTillBranch >= BranchesEvery)
                        {
                            if (planetNumber < NumberOfPlanets)
                                RenderMethodTree(mapRandom.Next(1, BranchesEvery), 0, p);
                        }
                    }
                        

                }
            }
            
        }

        /// <summary>
        /// Places up to Branches children around lastPoint, each linked from LastPlanet. Each child
        /// then recurses with DepthRemaining - 1. Returns true when the children are placed or the
        /// planet budget runs out, and false after more than 1000 consecutive rejections.
        /// </summary>
        private bool RenderMethodTree(int Branches, int DepthRemaining, Planet LastPlanet)
        {
            int count = 0;
            while (count < Branches)
            {
                // Checked before every child, so a branch stops at once when another branch or
                // recursion has used up NumberOfPlanets.
                if (planetNumber >= NumberOfPlanets)
                    return true;
                int xOffset, yOffset;
                //Get an offset from the last point
                FInt angle = (FInt)mapRandom.Next(0, 360);
                FInt xOffsetF = 48 * Mat.Cos(Mat.PI * angle / 180);
                xOffset = xOffsetF.IntValue;
                yOffset = (48*Mat.Sin(Mat.PI*angle/180) ).IntValue;

                randPoint = ZenmevelPoint.Create(lastPoint.X + xOffset,
                    lastPoint.Y + yOffset);
                hadHit = false;
                imageTypeAddendum = 1;

                #region Boundary checking

                if (randPoint.X < 40)
                    randPoint.X = 40;
                if (randPoint.X > GALAXY_MAP_MAX_X_BASE_COORDINATE)
                    randPoint.X = GALAXY_MAP_MAX_X_BASE_COORDINATE;
                if (randPoint.Y < 40)
                    randPoint.Y = 40;
                if (randPoint.Y > GALAXY_MAP_MAX_Y_BASE_COORDINATE)
                    randPoint.Y = GALAXY_MAP_MAX_Y_BASE_COORDINATE;

                #endregion

                distanceBetween = 0;
                {int minDist;
                    foreach (Planet planetGen in planets)
                    {
                        //Bring the planets closer together
                        minDist = planetGen.GalaxyPlacementRadius + 24;
                        distanceBetween =
                            Mat.ApproxDistanceBetweenPointsFast(randPoint, planetGen.GalaxyLocationOriginalCenter,minDist);
                        if (distanceBetween < minDist)
                        {
                            hadHit = true;
                            hitCount++;
                            break;
                        }
                    }
                }
                {
                    // With a null LastPlanet, as for seed planets, only spacing is checked because
                    // there is no link to test.
                    if (!hadHit && LastPlanet != null)
                    {
                        foreach (Planet planetGen in planets)
                        {
                            if (planetGen == LastPlanet)
                                continue;
                            if (Mat.LineIntersectsCircle(LastPlanet.GalaxyLocationOriginalCenter,
                                randPoint, planetGen.GalaxyLocationOriginalCenter,
                                planetGen.GalaxyBlockingRadius))
                            {
                                hadHit = true;
                                hitCount++;
                                break;
                            }
                        }
                    }
                }
                if (hadHit)
                {
                    // Recursive calls ignore this false result. Only the constructor's top-level
                    // calls count it toward numberOfAllowedFailures.
                    if (hitCount > 1000)
                    {
                        return false;
                    }
                    else if (hitCount > 4)
                    {
                        lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE),
                            mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                    }
                }
                else
                {
                    rotates = true;
                    pType = PlanetType.BlackHole;
                    while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt ||
                           pType == PlanetType.InterstellarGas)
                        pType = (PlanetType)mapRandom.Next(1, 17);
                    p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);
                    if (!p.IsObstacle)
                    {
                        rotates = false;
                    }
                    p.BaseGalaxyRotation = Mat.DegreesToRadiansF((FInt)mapRandom.Next(0, 360));
                    p.GalaxyRotation = rotates ? p.BaseGalaxyRotation : Mat.Zero;

                    lastPoint = randPoint;

                    planetNumber++;
                    hitCount = 0;
                    if (LastPlanet != null)
                    {
                        LastPlanet.AddLinkedPlanet(p);
                    }
                    count++;
                    // Each child grows 2 to 4 of its own children, or 0 to 11 in Spokes. Recursion
                    // changes lastPoint, so the next sibling is offset from wherever the last
                    // descendant landed, not from LastPlanet.
                    if (planetNumber < NumberOfPlanets && DepthRemaining > 0)
                    {
                        if (Style == MapStyle.EXP1_Spokes)
                            RenderMethodTree(mapRandom.Next(0, 12),DepthRemaining - 1, p);
                        else
                            RenderMethodTree(mapRandom.Next(2, 5), DepthRemaining - 1, p);
                    }
                    
                }
            }

            return true;
        }

        /// <summary>
        /// Builds rings around a center planet at (512,383). Each ring is a closed cycle of at
        /// least 8 planets. One first-ring planet links to the center, and a few radial links join
        /// each ring to the next.
        /// </summary>
        private void RenderMethodConcentricCircles()
        {
            int numberOfCircles;
            // More planets give more rings. From 41 planets on, the count is a random draw, for
            // example 3 or 4 for 41 to 50 planets.
            if (NumberOfPlanets <= 10)
                numberOfCircles = 1;
            else if (NumberOfPlanets <= 20)
                numberOfCircles = 2;
            else if (NumberOfPlanets <= 30)
                numberOfCircles = 3;
            else if (NumberOfPlanets <= 40)
                numberOfCircles = 3;
            else if (NumberOfPlanets <= 50)
                numberOfCircles = mapRandom.NextWithInclusiveUpperBound(3, 4);
            else if (NumberOfPlanets <= 60)
                numberOfCircles = mapRandom.NextWithInclusiveUpperBound(4, 5);
            else if (NumberOfPlanets <= 70)
                numberOfCircles = mapRandom.NextWithInclusiveUpperBound(5, 6);
            else if (NumberOfPlanets <= 80)
                numberOfCircles = mapRandom.NextWithInclusiveUpperBound(5, 7);
            else if (NumberOfPlanets <= 90)
                numberOfCircles = mapRandom.NextWithInclusiveUpperBound(5, 7);
            else if (NumberOfPlanets <= 100)
                numberOfCircles = mapRandom.NextWithInclusiveUpperBound(6, 8);
            else if (NumberOfPlanets <= 110)
                numberOfCircles = mapRandom.NextWithInclusiveUpperBound(6, 8);
		    else
                numberOfCircles = mapRandom.NextWithInclusiveUpperBound(6, 8);

            int BaseMinDist;
            int BaseMaxDist;
            // More rings means tighter spacing between them: 7 or more rings step 38 to 46 outward
            // each, while 1 or 2 rings step 120 to 150.
            if (numberOfCircles >= 7)
            {
                BaseMinDist = 38;
                BaseMaxDist = 46;
            }
            else if (numberOfCircles == 6)
            {
               BaseMinDist = 46;
               BaseMaxDist = 54;
            }
            else if (numberOfCircles == 5)
            {
                BaseMinDist = 54;
                BaseMaxDist = 62;
            }
            else if (numberOfCircles == 4)
            {
                BaseMinDist = 70;
                BaseMaxDist = 85;
            }
            else if (numberOfCircles == 3)
            {
                BaseMinDist = 95;
                BaseMaxDist = 110;
            }
            else
            {
                BaseMinDist = 120;
                BaseMaxDist = 150;
            }

            // The shift puts the distances in the raw units added to currentCircleSize.RawValue
            // below.
            BaseMinDist = BaseMinDist << 12;
            BaseMaxDist = BaseMaxDist << 12;

            // The center planet takes one slot, so only NumberOfPlanets - 1 are spread over the
            // rings.
            int TotalPlanetNodes = NumberOfPlanets - 1;
            int[] NumberPerCircle = new int[numberOfCircles];
            
            for (int l = 0; l < numberOfCircles; l++)
            {
                // Every ring gets 8 planets, even if that goes past NumberOfPlanets. Example: 5
                // planets means one ring, and 9 planets are still placed.
                NumberPerCircle[l] = 8;
                TotalPlanetNodes -= NumberPerCircle[l];
            }

            // Spare planets go out in rounds from the outermost ring inward. Ring l takes 0 to l +
            // 1 per round, capped by what is left. Example: 3 rings and 5 spare planets means the
            // outer ring draws 0 to 3 first, and rounds repeat until all are given out.
            while (TotalPlanetNodes > 0)
            {
                //Distribute the remaining planets from the outer circle inwards
                for (int l = numberOfCircles - 1; l >= 0; l--)
                {
                    if (TotalPlanetNodes <=0)
                        break;
                    int min = 0;
                    int max;

                        max = l + 1;

                        if(max > TotalPlanetNodes)
                            max = TotalPlanetNodes;

                        int added = mapRandom.NextWithInclusiveUpperBound(min, max);
                        NumberPerCircle[l] += added;
                        TotalPlanetNodes -= added;
                }
            }

            //                     Circle, Number
            Dictionary<int, List<Planet>> planetsPerCircle = new Dictionary<int, List<Planet>>();
            // The center is fixed rather than random, and every ring is measured from it.
            ZenmevelPoint centerPoint = ZenmevelPoint.Create(512, 383);
            //Place the very center planet
            Planet centerPlanet = PlacePlanet(centerPoint);
            FInt currentCircleSize = Mat.Zero;
            for (int l = 0; l < numberOfCircles; l++)
            {
                // Radii add up: each ring lies one random step outside the previous one, not at a
                // fixed multiple of the step.
                currentCircleSize.RawValue += mapRandom.NextWithInclusiveUpperBound(BaseMinDist, BaseMaxDist);

                planetsPerCircle[l] = new List<Planet>();
                Planet firstPlanet = null;
                Planet lastPlanet = null;
                for (int index = 0; index < NumberPerCircle[l]; index++)
                {
                    // Even angular spacing: with 8 planets the angles are 0, 45, 90 and so on up
                    // to 315 degrees.
                    FInt degreesFromCurrentPoint = (FInt)360 / (FInt)NumberPerCircle[l] * (FInt)index;

                    ZenmevelPoint nextPoint = Mat.GetPointFromCircleCenter(centerPoint, currentCircleSize, degreesFromCurrentPoint);
                    Planet planet = PlacePlanet(nextPoint);
                    planetsPerCircle[l].Add(planet);
                    
                    //Link to last planet in circle
                    if (lastPlanet != null)
                    {
                        lastPlanet.AddLinkedPlanet(planet);
                    }
                    
                    //Make sure we do this after the link to last planet
                    if (firstPlanet == null)
                        firstPlanet = planet;

                    lastPlanet = planet;
                }

                //Close the circle by linking the last planet to the first
                if (lastPlanet != null && firstPlanet != null)
                    lastPlanet.AddLinkedPlanet(firstPlanet);

            }


            //Link a random planet of the first circle to the center
            if (planetsPerCircle.Count > 0 && planetsPerCircle[0] != null && planetsPerCircle[0].Count > 0)
            {
                int randomIndex;
                if (planetsPerCircle[0].Count == 1)
                    randomIndex = 0;
                else
                    randomIndex = mapRandom.Next(0, planetsPerCircle[0].Count);

                Planet planetInCei = planetsPerCircle[0][randomIndex];
                if (centerPlanet != null && planetInCei != null)
                {
                    centerPlanet.AddLinkedPlanet(planetInCei);
                    // Taken out of the first ring's list so the planet joined to the center cannot
                    // also get a radial link outward.
                    planetsPerCircle[0].Remove(planetInCei);
                }

            }
            //Add links to match up disjointed nodes
            for (int circle = 0; circle < numberOfCircles - 1; circle++)
            {
                // Lists are consumed as radial links are made. A planet used as a destination here
                // is missing later when its ring becomes the source.
                List<Planet> sourcePlanets = planetsPerCircle[circle];
                List<Planet> destPlanets = planetsPerCircle[circle+1];

                int planetsForSourcePlanets = 2;
                // At most 40 percent of the smaller list, rounded down, but never fewer than 2.
                // Example: 7 sources and 10 destinations give a cap of 2, so exactly 2 links are
                // made.
                int maxPlanetsForSourcePlanets = (sourcePlanets.Count*4)/10;
                if (maxPlanetsForSourcePlanets > (destPlanets.Count*4)/10)
                    maxPlanetsForSourcePlanets = (destPlanets.Count*4)/10;

                int maxLinksAllowed;
                if (planetsForSourcePlanets >= maxPlanetsForSourcePlanets)
                    maxLinksAllowed = planetsForSourcePlanets;
                else
                    maxLinksAllowed = mapRandom.NextWithInclusiveUpperBound(planetsForSourcePlanets,maxPlanetsForSourcePlanets);


                for (int linkCount = 0; linkCount < maxLinksAllowed; linkCount++)
                {
                    if (sourcePlanets.Count == 0)
                        break;
                    Planet n;
                    if(sourcePlanets.Count == 1)
                        n = sourcePlanets[0];
                    else
                        n = sourcePlanets[mapRandom.Next(0, sourcePlanets.Count)];

                    // The nearest remaining planet on the next ring is picked, so radial links
                    // stay short and roughly straight.
                    Planet selected = null;
                    int minDist = 0;
                    foreach (Planet planet in destPlanets)
                    {
                        int curDist = Mat.ApproxDistanceBetweenPointsFast(n.GalaxyLocationOriginalCenter,
                            planet.GalaxyLocationOriginalCenter);
                        if (selected == null || curDist < minDist)
                        {
                            selected = planet;
                            minDist = curDist;
                        }
                    }
                    if (selected != null)
                    {
                        n.AddLinkedPlanet(selected);
                        planetsPerCircle[circle].Remove(n);
                        sourcePlanets.Remove(n);
                        //Make sure we do not assign double links here
                        planetsPerCircle[circle + 1].Remove(selected);
                        destPlanets.Remove(selected);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a regular planet at an exact spot without spacing or crossing checks. The
        /// fixed-shape layouts depend on it for exact placement. Unlike the other placement code it
        /// does not touch lastPoint.
        /// </summary>
        private Planet PlacePlanet(ZenmevelPoint Location)
        {
            rotates = true;

            imageTypeAddendum = 1;

            pType = PlanetType.BlackHole;

            // Keeps drawing types until Planet.IsTypeObstacle rejects the type, so only
            // non-obstacle types are placed here.
            while (Planet.IsTypeObstacle(pType))
                pType = (PlanetType) mapRandom.Next(1, 17);

            Planet p = Game.Instance.AddPlanet(planetNumber, Location.X, Location.Y, pType, imageTypeAddendum);

            if (!p.IsObstacle)
            {
                rotates = false;
            }

            p.BaseGalaxyRotation = Mat.DegreesToRadiansF((FInt)mapRandom.Next(0, 360));
            p.GalaxyRotation = rotates ? p.BaseGalaxyRotation : Mat.Zero;
            planetNumber++;

            return p;
        }

        /// <summary>
        /// Builds a tree in layers from a center planet. Each layer's step length is taken from
        /// distances in turn. Each node sends children out at even angles, skipping the direction
        /// back to its parent, until NumberOfPlanets - 1 more planets are spent.
        /// </summary>
        private void RenderMethodXShaped()
        {
            List<Pair<Planet, int>> previousPlanets = new List<Pair<Planet,int>>();
            ZenmevelPoint centerPoint = ZenmevelPoint.Create(512,383);
            Planet centerPlanet = PlacePlanet(centerPoint);
            // The starting angle of -45 puts the center's four children at 45, 135, 225 and 315
            // degrees, the diagonals of the X.
            previousPlanets.Add(Pair<Planet, int>.Create(centerPlanet, -45));

            int TotalPlanetNodes = NumberOfPlanets - 1;

            int step = 0;
            int distance;

            // Step lengths shrink by layer: 242 for the center's children, then 121, 45, 22 and
            // 11.
            int[] distances = new int[5] {242, 121,45, 22, 11};
            while (TotalPlanetNodes > 0)
            {
                distance = distances[step];

                step++;
                List<Pair<Planet, int>> plhan = new List<Pair<Planet,int>>();
                //Step through inner circle

                foreach (Pair<Planet, int> p in previousPlanets)
                {
                    
                    if (TotalPlanetNodes <= 0)
                        break;
                    Planet curPlanet = p.LeftItem;
                    int angle = p.RightItem;
                    int axisCount;

                    int planetDistCountMax;
                    

                    // Only the center has no links yet. It spreads 4 children over the full 360
                    // degrees.
                    if (curPlanet.LinkedPlanets.Count == 0)
                    {
                        planetDistCountMax = 4;
                        axisCount = 360/planetDistCountMax;
                    }
                    else
                    {
                        // Other nodes take 4 to 6 children when at least 5 planets remain, 2 when
                        // 3 or 4 remain, and 1 otherwise.
                        if(TotalPlanetNodes >= 5)
                        {
                            int rand = mapRandom.Next(0,100);
                            if(rand > 80)
                                planetDistCountMax = 6;
                            else if(rand > 50)
                                planetDistCountMax = 5;
                            else
                                planetDistCountMax = 4;
                            
                        }
                        else if(TotalPlanetNodes >= 3)
                        {
                            planetDistCountMax = 2;
                        }
                        else
                            planetDistCountMax = 1;

                        // Dividing by n + 1 leaves one unused slot, at angle + 360, which points
                        // back at the parent. Example: 4 children and a back angle of 225 give
                        // children at 297, 369 wrapped to 9, 81 and 153 degrees.
                        axisCount = 360/(planetDistCountMax + 1);
                    }
                    int curPlanetCount = planetDistCountMax;
                    bool isWithinTotal = false;

                    for (int count = 0; count < planetDistCountMax; count++)
                    {
                        int nodeAngle = angle + axisCount*(count + 1);
                        // Only one wrap is needed because angle is below 360 and each added step
                        // is at most 360.
                        if (nodeAngle > 360)
                            nodeAngle -= 360;

                        FInt angleRad = Mat.DegreesToRadiansF((FInt)nodeAngle);

                        ZenmevelPoint pP = 
                            ZenmevelPoint.Create(
                                curPlanet.GalaxyLocationOriginal.X + (Mat.Cos(angleRad)*distance).IntValue,
                                curPlanet.GalaxyLocationOriginal.Y + (Mat.Sin(angleRad)*distance).IntValue
                                );

                        Planet node = XShapedMap_PlaceNewNodeAndTryToPlaceConnectingNode(pP, ref TotalPlanetNodes, curPlanet, ref curPlanetCount, ref isWithinTotal, step);

                        // Stores the direction that points back toward curPlanet, so that child's
                        // own children avoid it.
                        int newAngle = nodeAngle + 180;
                        if (newAngle >= 360) newAngle -= 360;
                        plhan.Add(Pair<Planet, int>.Create(node, newAngle));
                        // Set by the helper when the budget runs out or this node has placed
                        // enough bridged children. The remaining child slots are skipped.
                        if (isWithinTotal)
                            break;
                    }
                }

                previousPlanets = plhan;
            }
        }

        /// <summary>
        /// Places one child and links it to its parent, with bridge planets in between when budget
        /// allows. At depth 1, with 2 or more planets left, it adds two bridges at a third and two
        /// thirds of the way. At depth 2 it adds one at the midpoint, and from depth 3 it links
        /// directly. Every planet placed is taken off NumberOfPlanetsToAllocate.
        /// </summary>
        private Planet XShapedMap_PlaceNewNodeAndTryToPlaceConnectingNode(ZenmevelPoint PointForNewNode, ref int NumberOfPlanetsToAllocate, Planet UnbloomedNode, ref int SubNodesToPlace, ref bool DoneWithThisNode, int DepthOfQuadTree)
        {
            Planet newNode = PlacePlanet(PointForNewNode);
            NumberOfPlanetsToAllocate--;
            if (NumberOfPlanetsToAllocate <= 0)
            {
                UnbloomedNode.AddLinkedPlanet(newNode);
                DoneWithThisNode = true;
            }
            else if (DepthOfQuadTree >= 3)
            {
                UnbloomedNode.AddLinkedPlanet(newNode);
            }
            else
            {
                if (DepthOfQuadTree == 1 && NumberOfPlanetsToAllocate >= 2)
                {
                    // Integer weighting along the segment. Example: parent X 512 and child X 683
                    // give 1024/3 + 683/3 = 341 + 227 = 568. The second bridge below gets 170 +
                    // 455 = 625.
                    ZenmevelPoint point2 = ZenmevelPoint.Create( (UnbloomedNode.GalaxyLocationOriginal.X*2)/3 + newNode.GalaxyLocationOriginal.X/3, (UnbloomedNode.GalaxyLocationOriginal.Y*2)/3 + newNode.GalaxyLocationOriginal.Y/3);
                    Planet connector1 = PlacePlanet(point2);
                    UnbloomedNode.AddLinkedPlanet(connector1);

                    ZenmevelPoint point3 = ZenmevelPoint.Create(UnbloomedNode.GalaxyLocationOriginal.X/3 + (newNode.GalaxyLocationOriginal.X*2)/3, UnbloomedNode.GalaxyLocationOriginal.Y/3 + (newNode.GalaxyLocationOriginal.Y*2)/3);
                    Planet connector2 = PlacePlanet(point3);
                    connector1.AddLinkedPlanet(connector2);
                    connector2.AddLinkedPlanet(newNode);
                    NumberOfPlanetsToAllocate -= 2;
                }
                else
                {
                    ZenmevelPoint point1 = ZenmevelPoint.Create((UnbloomedNode.GalaxyLocationOriginal.X + newNode.GalaxyLocationOriginal.X)/2, (UnbloomedNode.GalaxyLocationOriginal.Y + newNode.GalaxyLocationOriginal.Y)/2);
                    Planet connector = PlacePlanet(point1);
                    UnbloomedNode.AddLinkedPlanet(connector);
                    connector.AddLinkedPlanet(newNode);
                    NumberOfPlanetsToAllocate--;
                }
                if (NumberOfPlanetsToAllocate <= 0)
                {
                    DoneWithThisNode = true;
                }
                else
                {
                    // Only bridged children count against SubNodesToPlace. A directly linked child
                    // at depth 3 or more never ends the loop this way.
                    SubNodesToPlace--;
                    if (SubNodesToPlace <= 0)
                    {
                        DoneWithThisNode = true;
                    }
                }
            }
            return newNode;
        }


        /// <summary>
        /// Places obstacles before regular planets. The draw chances scale with NumberOfPlanets:
        /// for a 100-planet map a black hole is tried about 10 times in 100. Each obstacle placed
        /// raises NumberOfPlanets by one, so obstacles do not eat into the requested count.
        /// </summary>
        private void PreRenderObstacles()
        {
            bool setBlackHole = false;
            bool setAsteroidBelt = false;
            bool setInterstellarGas = false;

            int numberOfBlackHolesToGenerate = 0;
            int numberOfAsteroidBeltsToGenerate = 0;
            int numberOfInterstellarGassesToGenerate = 0;

            int consecutiveFailedSpotTries = 0;
            while (true)
            {
                hadHit = false;
                imageTypeAddendum = 1;
                // Quotas: up to 2 black holes, 1 asteroid belt and 4 interstellar gas clouds. The
                // counters rise when a kind is chosen, before its spot is tested, so a rejected
                // spot still uses up that kind's quota.
                setBlackHole = numberOfBlackHolesToGenerate <= 1 && mapRandom.Next(0, NumberOfPlanets) <= 9;
                setAsteroidBelt = !setBlackHole && numberOfAsteroidBeltsToGenerate == 0 && mapRandom.Next(0, NumberOfPlanets) <= 18;
                setInterstellarGas = !setBlackHole && !setAsteroidBelt && numberOfInterstellarGassesToGenerate <= 3 && mapRandom.Next(0, NumberOfPlanets) <= 56;

                extraOffset = setBlackHole? 70: setAsteroidBelt? 190: setInterstellarGas? 40 : 0;
                
                if (setBlackHole)
                {
                    pType = PlanetType.BlackHole;
                    numberOfBlackHolesToGenerate++;
                }
                else if (setAsteroidBelt)
                {
                    pType = PlanetType.AsteroidBelt;
                    imageTypeAddendum = mapRandom.Next(1, 9);
                    numberOfAsteroidBeltsToGenerate++;
                    rotates = false;
                }
                else if (setInterstellarGas)
                {
                    pType = PlanetType.InterstellarGas;
                    imageTypeAddendum = mapRandom.Next(1, 2);
                    numberOfInterstellarGassesToGenerate++;
                }
                else
                {
                    // No kind was chosen on this draw. The routine ends after more than 200 such
                    // draws in a row, which happens quickly once every quota is used up.
                    consecutiveFailedSpotTries++;
                    if (consecutiveFailedSpotTries > 200)
                        return;
                    continue;
                }
                consecutiveFailedSpotTries = 0;

                randPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE),
                    mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));

                #region Boundary checking

                // Large obstacles are kept away from the edges. Example: an asteroid belt's
                // extraOffset of 190 confines X to 230 through 794 and Y to 230 through 536.
                if (randPoint.X < 40 + extraOffset)
                    randPoint.X = 40 + extraOffset;
                if (randPoint.X > GALAXY_MAP_MAX_X_BASE_COORDINATE - extraOffset)
                    randPoint.X = GALAXY_MAP_MAX_X_BASE_COORDINATE - extraOffset;
                if (randPoint.Y < 40 + extraOffset)
                    randPoint.Y = 40 + extraOffset;
                if (randPoint.Y > GALAXY_MAP_MAX_Y_BASE_COORDINATE - extraOffset)
                    randPoint.Y = GALAXY_MAP_MAX_Y_BASE_COORDINATE - extraOffset;

                #endregion

                if (!hadHit)
                {
                    distanceBetween = 0;
                    minDistanceBetween = 1000000;
                    foreach (Planet pos in planets)
                    {
                        //Bring the planets closer together
                        int minDist = pos.GalaxyPlacementRadius + (setBlackHole ? 120 : setAsteroidBelt ? 80 : setInterstellarGas ? 30 : 24);
                        distanceBetween =
                            Mat.ApproxDistanceBetweenPointsFast(randPoint, pos.GalaxyLocationOriginalCenter, minDist);
                        if (distanceBetween < minDist)
                        {
                            hadHit = true;
                            hitCount++;
                            break;
                        }
                    }
                }
                if (hadHit)
                {
                    // More than 1000 rejected spots in a row end obstacle placement altogether,
                    // even if quotas remain.
                    if (hitCount > 1000)
                    {
                        return;
                    }
                }
                else
                {
                    rotates = true;
                    p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);
                    p.BaseGalaxyRotation = Mat.DegreesToRadiansF((FInt)mapRandom.Next(0, 360));
                    p.GalaxyRotation = rotates ? p.BaseGalaxyRotation : Mat.Zero;
                    lastPoint = randPoint;
                    planetNumber++;
                    hitCount = 0;
                    obstacles.Add(p);
                    // Raising the target keeps the requested number of regular planets available
                    // to the routine that runs next.
                    NumberOfPlanets++;
                }
            }
        }

        /// <summary>
        /// Scattered placement. It switches between runs of fully random spots and runs of 48-step
        /// moves from the last planet, each run lasting a random number of placements. Obstacles
        /// are mixed in along the way. Realistic styles link each new planet to nearby planets as
        /// it is placed, and the other styles are linked by proximity at the end.
        /// </summary>
        private void RenderMethodOriginal()
        {
            int repeatCount = 0;
            bool smallRange = false;
            bool setBlackHole = false;
            bool setAsteroidBelt = false;
            bool setInterstellarGas = false;

            int numberOfBlackHolesToGenerate = 0;
            int numberOfAsteroidBeltsToGenerate = 0;
            int numberOfInterstellarGassesToGenerate = 0;

            while (planetNumber < NumberOfPlanets)
            {
                // In a short-range run the candidate stays one 48 step from the last planet, which
                // produces local clusters. Otherwise it can land anywhere on the map.
                if (smallRange)
                {
                    int xOffset, yOffset;
                    //Get an offset from the last point
                    FInt angle = (FInt)mapRandom.Next(0, 360);
                    FInt xOffsetF = 48*Mat.Cos(Mat.PI*angle/180);
                    xOffset = xOffsetF.IntValue;
                    yOffset = (48 * Mat.Sin(Mat.PI * angle / 180)).IntValue;

                    randPoint = ZenmevelPoint.Create(lastPoint.X + xOffset,
                                                  lastPoint.Y + yOffset );
                } else
                    randPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE),
                        mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                hadHit = false;
                imageTypeAddendum = 1;
                // Same quotas and odds as in PreRenderObstacles. The counters here rise only when
                // the obstacle is actually placed.
                setBlackHole = numberOfBlackHolesToGenerate <= 1 && mapRandom.Next(0, NumberOfPlanets) <= 9;
                setAsteroidBelt = !setBlackHole && numberOfAsteroidBeltsToGenerate == 0 && mapRandom.Next(0, NumberOfPlanets) <= 18;
                setInterstellarGas = !setBlackHole && !setAsteroidBelt && numberOfInterstellarGassesToGenerate <= 3 && mapRandom.Next(0, NumberOfPlanets) <= 56;

                extraOffset = setBlackHole ? 70 : setAsteroidBelt ? 190 : setInterstellarGas ? 40 : 0;

                #region Boundary checking

                if (randPoint.X < 40 + extraOffset)
                    randPoint.X = 40 + extraOffset;
                if (randPoint.X > GALAXY_MAP_MAX_X_BASE_COORDINATE - extraOffset)
                    randPoint.X = GALAXY_MAP_MAX_X_BASE_COORDINATE - extraOffset;
                if (randPoint.Y < 40 + extraOffset)
                    randPoint.Y = 40 + extraOffset;
                if (randPoint.Y > GALAXY_MAP_MAX_Y_BASE_COORDINATE - extraOffset)
                    randPoint.Y = GALAXY_MAP_MAX_Y_BASE_COORDINATE - extraOffset;

                #endregion

                shortestDistPlanet = null;
                shortestDistPlanet2 = null;
                shortestDistPlanet3 = null;
                if (!hadHit)
                {
                    distanceBetween = 0;
                    minDistanceBetween = 1000000;
                    // A single scan checks spacing and also collects nearest link candidates. A
                    // hit stops the scan, so candidates found before it are simply left unused.
                    foreach (Planet pos in planets)
                    {
                        //Bring the planets closer together
                        int minDist = pos.GalaxyPlacementRadius + (setBlackHole ? 120 : setAsteroidBelt ? 80 : setInterstellarGas ? 30 : 24);
                        distanceBetween =
                            Mat.ApproxDistanceBetweenPointsFast(randPoint, pos.GalaxyLocationOriginalCenter, minDist);
                        if (distanceBetween < minDist)
                        {
                            hadHit = true;
                            hitCount++;
                            break;
                        }
                        else if (distanceBetween < minDistanceBetween && !pos.IsObstacle && pos.LinkedPlanets.Count < maxPlanetLinks)
                        {
                            minDistanceBetween = distanceBetween;
                            shortestDistPlanet3 = shortestDistPlanet2;
                            shortestDistPlanet2 = shortestDistPlanet;
                            shortestDistPlanet = pos;
                        }
                    }
                }
                if (hadHit)
                {
                    // A short-range run that fails more than 1000 times in a row switches to
                    // random spots. hitCount keeps counting, so the 100000 cap still applies after
                    // the switch.
                    if (smallRange)
                    {	
                        if (hitCount > 1000)
                        {
                            smallRange = false;
                        }
                    }
                    else
                    {
                        if (hitCount > 100000)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    rotates = true;
                    if (setBlackHole)
                    {
                        pType = PlanetType.BlackHole;
                        numberOfBlackHolesToGenerate++;
                    }
                    else if (setAsteroidBelt)
                    {
                        pType = PlanetType.AsteroidBelt;
                        imageTypeAddendum = mapRandom.Next(1, 9);
                        numberOfAsteroidBeltsToGenerate++;
                        rotates = false;
                    }
                    else if (setInterstellarGas)
                    {
                        pType = PlanetType.InterstellarGas;
                        imageTypeAddendum = mapRandom.Next(1, 2);
                        numberOfInterstellarGassesToGenerate++;
                    }
                    else
                    {
                        pType = PlanetType.BlackHole;
                        while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt ||
                               pType == PlanetType.InterstellarGas)
                            pType = (PlanetType) mapRandom.Next(1, 17);
                    }
                    p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);
                    
                        if (!p.IsObstacle)
                        {
                            rotates = false;
                        }

                    p.BaseGalaxyRotation = Mat.DegreesToRadiansF((FInt)mapRandom.Next(0, 360));
                    p.GalaxyRotation = rotates ? p.BaseGalaxyRotation : Mat.Zero;

                    lastPoint = randPoint;

                    planetNumber++;
                    repeatCount--;
                    hitCount = 0;
                    // When a run ends, a new run of 1 to 15 placements begins. It is short-range
                    // when the draw from 0..100 is at most 30.
                    if (repeatCount <= 0)
                    {
                        smallRange = mapRandom.Next(0, 100) <= 30;
                        repeatCount = mapRandom.Next(1, 16);
                    }
                    if (p.IsObstacle)
                    {
                        obstacles.Add(p);
                        // Obstacles placed here also raise NumberOfPlanets, so they do not count
                        // toward the requested regular planets.
                        NumberOfPlanets++;
                    }
                    else if (Style== MapStyle.Realistic || Style == MapStyle.Realistic_Hubs)
                    {
                        // Realistic styles link the new planet to its nearest qualifying planet at
                        // once, and may add the other two candidates depending on their draws.
                        if (shortestDistPlanet != null)
                        {
                            p.AddLinkedPlanet(shortestDistPlanet);
                            if (shortestDistPlanet2 != null && mapRandom.Next(0, 1) > 0)
                            {
                                p.AddLinkedPlanet(shortestDistPlanet2);
                            }
                            if (shortestDistPlanet3 != null && mapRandom.Next(0, 2) > 0)
                            {
                                p.AddLinkedPlanet(shortestDistPlanet3);
                            }
                        }
                    }
                }
            }

            // Proximity linking for every scattered style except Realistic. Each planet links to
            // the nearest planets within 100, in distance order. Simple stops at 4 tries or 5
            // links, and the hub styles stop at 8 tries or 8 links.
            if (Style == MapStyle.Simple || Style == MapStyle.Simple_Hubs || Style == MapStyle.Realistic_Hubs)
            {
                List<Planet> tempPlanet = new List<Planet>();
                foreach (Planet planet in planets)
                    tempPlanet.Add(planet);
                foreach (Planet planet2 in planets)
                {
                    if (Style == MapStyle.Simple)
                    {
                        if (planet2.LinkedPlanets.Count >= 5)
                            continue;
                    }
                    else
                    {
                        if (planet2.LinkedPlanets.Count >= 8)
                        {
                            continue;
                        }
                    }

                    foreach (Planet planet in tempPlanet)
                    {
                        if(planet != planet2)
                        planet.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(planet2.GalaxyLocationOriginalCenter, planet.GalaxyLocationOriginalCenter);
                    }
                    // tempPlanet is re-sorted for each planet2 in turn, so the iteration over
                    // planets is not disturbed.
                    tempPlanet.Sort(delegate(Planet p1, Planet p2)
                                        {
                                            return p1.WorkingInt.CompareTo(p2.WorkingInt);
                                        }
                        );

                    int maxToPick = 0;
                    foreach (Planet planet in tempPlanet)
                    {

                        maxToPick++;
                        if (Style == MapStyle.Simple)
                        {
                            if (maxToPick > 4)
                                break;
                            if (planet2.LinkedPlanets.Count >= 5)
                            {
                                break;
                            }

                        }
                        else
                        {
                            if (maxToPick > 8 || planet2.LinkedPlanets.Count >= 8)
                            {
                                break;
                            }
                        }
                        // The list is sorted by distance, so once one planet is beyond 100 all the
                        // rest are too.
                        if (planet.WorkingInt > 100)
                            break;
                        planet2.AddLinkedPlanet(planet);
                    }
                }
            }
        }

        /// <summary>
        /// Breadth-first hop counts from the given start planets to every planet, written to
        /// DistanceFromOtherPlanet. Planets never reached keep -1. Obstacles can receive a distance
        /// but are never expanded from, so paths do not pass through them.
        /// </summary>
        public static void FindDistancesFromOtherPlanetsNeutral(params Planet[] StartingPlanets)
        {
            List<Planet> AllPlanets = Game.Instance.planets;

            foreach (Planet planet in AllPlanets)
            {
                planet.DistanceFromOtherPlanet = -1;
                planet.HasFriendlyPathToOtherPlanet = false;
            }

            foreach (Planet planet in StartingPlanets)
            {
                planet.DistanceFromOtherPlanet = 0;
                planet.HasFriendlyPathToOtherPlanet = true;
            }
            int distanceAllowed = 0;
            // Starting at 1 forces the first layer, and minimumDistance makes at least three
            // layers run even if an early layer finds nothing new.
            int numberOfNodesFound = 1;
            int minimumDistance = distanceAllowed + 3;

            //Use a weighted move map to figure out which planets are closest to players (HQ or last known planet control)
            while (numberOfNodesFound > 0 || distanceAllowed < minimumDistance)
            {
                distanceAllowed++;
                numberOfNodesFound = 0;
                //Make your move map
                foreach (Planet p in AllPlanets)
                {
                    if (!p.IsObstacle)
                    {
                        if (p.DistanceFromOtherPlanet == distanceAllowed - 1)
                        {
                            //Move Map Entries you can move to: 1 distance
                            foreach (Planet linkedPlanet in p.LinkedPlanets)
                            {
                                if (linkedPlanet.DistanceFromOtherPlanet < 0)
                                {
                                    
                                    linkedPlanet.DistanceFromOtherPlanet = distanceAllowed;
                                    numberOfNodesFound++;
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same layered search as the neutral version. The sources are every planet whose
        /// ControllingPlayer is below 8, and only those are flagged HasFriendlyPathToOtherPlanet.
        /// </summary>
        public static void FindDistancesFromNonAIPlanetsSim()
        {
            List<Planet> AllPlanets = Game.Instance.planets;

            foreach (Planet planet in AllPlanets)
            {
                if (planet.ControllingPlayer < 8)
                {
                    planet.DistanceFromOtherPlanet = 0;
                    planet.HasFriendlyPathToOtherPlanet = true;
                }
                else
                {
                    planet.DistanceFromOtherPlanet = -1;
                    planet.HasFriendlyPathToOtherPlanet = false;
                }
                
            }
            int distanceAllowed = 0;
            int numberOfNodesFound = 1;
            int minimumDistance = distanceAllowed + 3;
        //Use a weighted move map to figure out which planets are closest to players (HQ or last known planet control)
            while (numberOfNodesFound > 0 || distanceAllowed < minimumDistance)
            {
                distanceAllowed++;
                numberOfNodesFound = 0;
                //Make your move map
                foreach (Planet p in AllPlanets)
                {
                    if (!p.IsObstacle)
                    {

                        if (p.DistanceFromOtherPlanet == distanceAllowed - 1)
                        {
                            //Move Map Entries you can move to: 1 distance
                            foreach (Planet linkedPlanet in p.LinkedPlanets)
                            {
                                if (linkedPlanet.DistanceFromOtherPlanet < 0)
                                {

                                    linkedPlanet.DistanceFromOtherPlanet = distanceAllowed;
                                    numberOfNodesFound++;
                                }

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Two-pass hop counts from StartingPlanets. The first pass moves only through planets that
        /// are unowned or on PlayerToCheckFriendlinessFor's team when PreferFriendliness is set,
        /// and flags them HasFriendlyPathToOtherPlanet. The second pass reaches the rest through
        /// any owner without setting the flag. RequireVisibility leaves out planets not
        /// KnownToHumans.
        /// </summary>
        public static void FindDistancesFromOtherPlanetsNonSim(int PlayerToCheckFriendlinessFor, bool PreferFriendliness, bool RequireVisibility, params Planet[] StartingPlanets)
        {
            // A PlayerToCheckFriendlinessFor of 8 or more turns the visibility filter off.
            if (RequireVisibility && PlayerToCheckFriendlinessFor >= 8)
                RequireVisibility = false;
            List<Planet> AllPlanets = Game.Instance.planets;

            foreach (Planet planet in AllPlanets)
            {
                planet.DistanceFromOtherPlanet = -1;
                planet.HasFriendlyPathToOtherPlanet = false;

            }

            foreach (Planet planet in StartingPlanets)
            {
                planet.DistanceFromOtherPlanet = 0;
                planet.HasFriendlyPathToOtherPlanet = true;
            }
            int distanceAllowed = 0;
            
            int numberOfNodesFound = 1;

            //First pass: only through unowned or allied planets when friendliness is preferred
            while (numberOfNodesFound > 0)
            {
                distanceAllowed++;
                numberOfNodesFound = 0;
                //Make your move map
                foreach (Planet p in AllPlanets)
                {
                    if (!p.IsObstacle)
                    {
                        if(RequireVisibility && !p.KnownToHumans())
                            continue;

                        // Both ends of a step must pass the ownership test. A ControllingPlayer of
                        // 0 or less counts as unowned.
                        if (!PreferFriendliness || p.ControllingPlayer <= 0 ||
                            Player.AreSameTeam(p.ControllingPlayer, PlayerToCheckFriendlinessFor))
                        {
                            if (p.DistanceFromOtherPlanet == distanceAllowed - 1)
                            {
                                //Move Map Entries you can move to: 1 distance
                                foreach (Planet linkedPlanet in p.LinkedPlanets)
                                {
                                    if(RequireVisibility && !linkedPlanet.KnownToHumans())
                                        continue;
                                    if (!PreferFriendliness || linkedPlanet.ControllingPlayer <= 0 ||
                                        Player.AreSameTeam(linkedPlanet.ControllingPlayer,
                                                           PlayerToCheckFriendlinessFor))
                                    {
                                        if (linkedPlanet.DistanceFromOtherPlanet < 0)
                                        {
                                            linkedPlanet.DistanceFromOtherPlanet = distanceAllowed;
                                            linkedPlanet.HasFriendlyPathToOtherPlanet = true;
                                            numberOfNodesFound++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //Second pass: reach the remaining planets regardless of ownership
            int minimumDistance = distanceAllowed + 3;
            distanceAllowed = 0;
            numberOfNodesFound = 1;
            // Distances from the first pass are kept. Only planets still at -1 get a value here,
            // counted in hops from their expanding neighbour.
            while (numberOfNodesFound > 0 || distanceAllowed < minimumDistance)
            {
                distanceAllowed++;
                numberOfNodesFound = 0;
                foreach (Planet p in AllPlanets)
                {
                    if (!p.IsObstacle)
                    {
                        if (RequireVisibility && !p.KnownToHumans())
                            continue;

                        if (p.DistanceFromOtherPlanet == distanceAllowed - 1)
                        {
                            foreach (Planet linkedPlanet in p.LinkedPlanets)
                            {
                                if (RequireVisibility && !linkedPlanet.KnownToHumans())
                                    continue;
                                if (linkedPlanet.DistanceFromOtherPlanet < 0)
                                {
                                    linkedPlanet.DistanceFromOtherPlanet = distanceAllowed;
                                    numberOfNodesFound++;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same two-pass algorithm and rules as FindDistancesFromOtherPlanetsNonSim, applied to the
        /// same Planet fields.
        /// </summary>
        public static void FindDistancesFromOtherPlanetsSim(int PlayerToCheckFriendlinessFor, bool PreferFriendliness, bool RequireVisibility, params Planet[] StartingPlanets)
        {
            if (RequireVisibility && PlayerToCheckFriendlinessFor >= 8)
                RequireVisibility = false;
            List<Planet> AllPlanets = Game.Instance.planets;

            foreach (Planet planet in AllPlanets)
            {
                planet.DistanceFromOtherPlanet = -1;
                planet.HasFriendlyPathToOtherPlanet = false;

            }

            foreach (Planet planet in StartingPlanets)
            {
                planet.DistanceFromOtherPlanet = 0;
                planet.HasFriendlyPathToOtherPlanet = true;
            }
            int distanceAllowed = 0;
            
            int numberOfNodesFound = 1;

            //First pass: only through unowned or allied planets when friendliness is preferred
            while (numberOfNodesFound > 0)
            {
                distanceAllowed++;
                numberOfNodesFound = 0;
                //Make your move map
                foreach (Planet p in AllPlanets)
                {
                    if (!p.IsObstacle)
                    {
                        if(RequireVisibility && !p.KnownToHumans())
                            continue;

                        if (!PreferFriendliness || p.ControllingPlayer <= 0 ||
                            Player.AreSameTeam(p.ControllingPlayer, PlayerToCheckFriendlinessFor))
                        {
                            if (p.DistanceFromOtherPlanet == distanceAllowed - 1)
                            {
                                //Move Map Entries you can move to: 1 distance
                                foreach (Planet linkedPlanet in p.LinkedPlanets)
                                {
                                    if(RequireVisibility && !linkedPlanet.KnownToHumans())
                                        continue;
                                    if (!PreferFriendliness || linkedPlanet.ControllingPlayer <= 0 ||
                                        Player.AreSameTeam(linkedPlanet.ControllingPlayer,
                                                           PlayerToCheckFriendlinessFor))
                                    {
                                        if (linkedPlanet.DistanceFromOtherPlanet < 0)
                                        {
                                            linkedPlanet.DistanceFromOtherPlanet = distanceAllowed;
                                            linkedPlanet.HasFriendlyPathToOtherPlanet = true;
                                            numberOfNodesFound++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //Second pass: reach the remaining planets regardless of ownership
            int minimumDistance = distanceAllowed + 3;
            distanceAllowed = 0;
            numberOfNodesFound = 1;
            while (numberOfNodesFound > 0 || distanceAllowed < minimumDistance)
            {
                distanceAllowed++;
                numberOfNodesFound = 0;
                foreach (Planet p in AllPlanets)
                {
                    if (!p.IsObstacle)
                    {
                        if (RequireVisibility && !p.KnownToHumans())
                            continue;

                        if (p.DistanceFromOtherPlanet == distanceAllowed - 1)
                        {
                            foreach (Planet linkedPlanet in p.LinkedPlanets)
                            {
                                if (RequireVisibility && !linkedPlanet.KnownToHumans())
                                    continue;
                                if (linkedPlanet.DistanceFromOtherPlanet < 0)
                                {
                                    linkedPlanet.DistanceFromOtherPlanet = distanceAllowed;
                                    numberOfNodesFound++;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Breadth-first hop counts from StartingPlanet into DistanceFromFirstPlanet, expanding
        /// only from non-obstacles. Planets never reached keep -1. A null start returns before
        /// anything is reset, so the old values remain.
        /// </summary>
        public static void FindDistancesFromFirstPlanet(Planet StartingPlanet)
        {
            if (StartingPlanet == null)
                return;
            List<Planet> AllPlanets = Game.Instance.planets;

            foreach (Planet planet in AllPlanets)
            {
                planet.DistanceFromFirstPlanet = -1;

            }

            StartingPlanet.DistanceFromFirstPlanet = 0;
            int distanceAllowed = 0;
            
            int numberOfNodesFound = 1;

            //Use a weighted move map to figure out which planets are closest to the starting planet
            while (numberOfNodesFound > 0)
            {
                distanceAllowed++;
                numberOfNodesFound = 0;
                //Make your move map
                foreach (Planet p in AllPlanets)
                {
                    if (!p.IsObstacle)
                    {
                        if (p.DistanceFromFirstPlanet == distanceAllowed - 1)
                        {
                            //Move Map Entries you can move to: 1 distance
                            foreach (Planet linkedPlanet in p.LinkedPlanets)
                            {
                                if (linkedPlanet.DistanceFromFirstPlanet < 0)
                                {
                                    linkedPlanet.DistanceFromFirstPlanet = distanceAllowed;
                                    numberOfNodesFound++;
                                }

                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Links each non-obstacle planet that ConnectedTo cannot reach into the reachable part of
        /// the map. Realistic styles choose the nearest reachable planet whose link crosses
        /// nothing. Simple, Simple_Hubs, Spokes and Tree choose the least-linked such planet. With
        /// ForceLink, a planet still without a match takes the least-linked reachable planet,
        /// crossing or not.
        /// </summary>
        public static void EnsureAllPlanetsConnectedTo(List<Planet> Obstacles, Planet ConnectedTo, MapStyle Style, bool ForceLink, bool Recalculate)
        {
            List<Planet> AllPlanets = Game.Instance.planets;

            // Unreachable planets are found by their distance of -1. Planets earlier in the list
            // that get linked keep their distances current through the updates further down.
            FindDistancesFromFirstPlanet(ConnectedTo);

            Planet firstPlanet;

            bool crossedLinks = false;

            foreach (Planet setA in AllPlanets)
            {
                //Only planets that are not reachable and are not obstacles
                if (setA.DistanceFromFirstPlanet < 0 && !setA.IsObstacle)
                {
                    firstPlanet = null;
                    //Realistic: link to the closest connected planet without crossing lines
                    if (Style == MapStyle.Realistic || Style == MapStyle.Realistic_Hubs)
                    {
                        foreach (Planet setB in AllPlanets)
                        {
                            if (setB.IsObstacle || setB.DistanceFromFirstPlanet < 0 || setB == setA)
                                continue;
                            setB.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(setA.GalaxyLocationOriginalCenter,
                                                                     setB.GalaxyLocationOriginalCenter);

                            if (firstPlanet == null || firstPlanet.WorkingInt > setB.WorkingInt)
                            {
                                //check to see that the line being created does not cross over any other lines
                                crossedLinks = false;
                                foreach (Planet p3 in AllPlanets)
                                {
                                    if (p3 == setA || p3 == setB)
                                        continue;
                                    if (
                                        Mat.LineIntersectsCircle(setB.GalaxyLocationOriginalCenter,
                                                                 setA.GalaxyLocationOriginalCenter, p3.GalaxyLocationOriginalCenter,
                                                                 p3.GalaxyBlockingRadius))
                                    {
                                        crossedLinks = true;
                                        break;
                                    }
                                }
                                if (!crossedLinks)
                                {
                                    firstPlanet = setB;
                                }

                            }
                        }
                    }
                    else
                    {
                        switch (Style)
                        {
                            case MapStyle.Simple:
                            case MapStyle.Simple_Hubs:
                            case MapStyle.EXP1_Spokes:
                            case MapStyle.EXP1_Tree:
                                // Distances are recounted here because a planet linked earlier in
                                // this loop may have made setA reachable. Such a planet is
                                // skipped.
                                FindDistancesFromFirstPlanet(ConnectedTo);
                                if (setA.DistanceFromFirstPlanet >= 0)
                                    continue;
                                foreach (Planet setB in AllPlanets)
                                {
                                    if (setB.IsObstacle || setB.DistanceFromFirstPlanet < 0)
                                        continue;
                                    if (setB == setA)
                                        continue;
                                    // The least-linked candidate wins, which spreads new links
                                    // over quiet planets. Ties keep the first one found in list
                                    // order.
                                    if (firstPlanet == null || firstPlanet.LinkedPlanets.Count > setB.LinkedPlanets.Count)
                                    {
                                        crossedLinks = false;
                                        foreach (Planet p3 in AllPlanets)
                                        {
                                            if (p3 == setA || p3 == setB)
                                                continue;
                                            if (
                                                Mat.LineIntersectsCircle(setB.GalaxyLocationOriginalCenter,
                                                                         setA.GalaxyLocationOriginalCenter, p3.GalaxyLocationOriginalCenter,
                                                                         p3.GalaxyBlockingRadius))
                                            {
                                                crossedLinks = true;
                                                break;
                                            }
                                        }
                                        if (!crossedLinks)
                                        {
                                            firstPlanet = setB;
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    // Styles outside both branches never get a candidate, so only ForceLink can
                    // link them.
                    if (firstPlanet == null)
                    {
                        if (ForceLink)
                        {
                            // Fallback without the crossing test. The planet may end up linked
                            // through another planet's blocking circle.
                            foreach (Planet setB in AllPlanets)
                            {
                                if (setB.IsObstacle || setB.DistanceFromFirstPlanet < 0 || setB == setA)
                                    continue;
                                if (firstPlanet == null || firstPlanet.LinkedPlanets.Count > setB.LinkedPlanets.Count)
                                {
                                    
                                    firstPlanet = setB;
                                }
                            }
                        }
                    }
                    if (firstPlanet != null)
                    {
                        firstPlanet.AddLinkedPlanet(setA);
                        // A full recount also marks planets that were reachable only through setA.
                        // The cheaper parent + 1 update leaves them at -1, so they are linked on
                        // their own if they come later in the list.
                        if (Recalculate)
                            FindDistancesFromFirstPlanet(ConnectedTo);
                        else
                        {
                            setA.DistanceFromFirstPlanet = firstPlanet.DistanceFromFirstPlanet + 1;
                        }
                    }
                    else
                    {
                        setA.DistanceFromFirstPlanet = -1;
                    }
                }
                
            }
        }
        
    }
}
