/*
 * Builds a galaxy map from a seed. It places planets through Game.Instance.AddPlanet in one of
 * several layouts, links them into a graph, and then repairs, trims and labels that graph. The
 * constructor does all the work in a fixed order: clear the game, seed mapRandom, run the layout
 * routine for the chosen MapStyle, drop links blocked by other planets, pick an anchor planet,
 * reconnect anything cut off, add extra links, compute hop distances, mark up to eight contiguous
 * starting planets, then name planets and hand out bonus ship types. The layout routines share
 * cursor and counter fields (lastPoint, planetNumber, hitCount, NumberOfPlanets) instead of
 * passing them, so the order in which they are called matters. Every random choice in the shown
 * code is drawn from the one seeded mapRandom, so reordering, adding or removing draws changes the
 * map that a given seed yields. The static FindDistances methods are breadth-first hop counts over
 * LinkedPlanets that also work on a finished map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each instance generates one map, entirely inside its constructor; the instance fields are
/// scratch state for that run, shared by the private layout routines.
/// </summary>
public class MapGenerator
{
    /// <summary>
    /// Right and bottom placement limits; together with the lower bound of 40 used throughout,
    /// random draws and clamps keep planet centers within 40..984 on X and 40..726 on Y, before any
    /// obstacle-specific inset.
    /// </summary>
    public const int GALAXY_MAP_MAX_X_BASE_COORDINATE = 984;
    public const int GALAXY_MAP_MAX_Y_BASE_COORDINATE = 726;
      
    /// <summary>
    /// distanceBetween holds the last distance measured in a collision scan; minDistanceBetween is
    /// the running best in RenderMethodOriginal's nearest-candidate search.
    /// </summary>
    private int distanceBetween, minDistanceBetween;
    /// <summary>
    /// Link candidates for RenderMethodOriginal: each time a closer linkable planet turns up, the
    /// previous best moves to the second slot and the second to the third. The constructor and
    /// EnsureAllPlanetsConnectedTo declare locals with the same name, which hide this field there.
    /// </summary>
    private Planet shortestDistPlanet, shortestDistPlanet2, shortestDistPlanet3;
    private List<Planet> planets;
    /// <summary>
    /// randPoint is the location under test; lastPoint is the cursor that the walking routines step
    /// 48 units from. Both successful placements and the random jumps after repeated collisions
    /// move it, and it is shared across routines and recursive calls.
    /// </summary>
    private ZenmevelPoint randPoint, lastPoint = ZenmevelPoint.Create(-1, -1);
    /// <summary>
    /// planetNumber is both the id passed to AddPlanet and the count of planets placed so far,
    /// obstacles included; imageTypeAddendum is reset to 1 before each placement, and only obstacle
    /// placement changes it.
    /// </summary>
    private int planetNumber, imageTypeAddendum = 1;
    private bool hadHit;
    /// <summary>
    /// Consecutive failed placements; it is reset to 0 on every successful placement, and each
    /// routine gives up past its own threshold (500, 1000 or 100000).
    /// </summary>
    private int hitCount; 
    private PlanetType pType;
    private Planet p;
    /// <summary>
    /// Source of randomness for layout, names and bonus ships; seeded from MapSeed in the
    /// constructor.
    /// </summary>
    private MersenneTwister mapRandom;
    /// <summary>
    /// Obstacle planets placed by PreRenderObstacles or RenderMethodOriginal, handed to
    /// EnsureAllPlanetsConnectedTo.
    /// </summary>
    private List<Planet> obstacles = new List<Planet>();
    private int extraOffset;
    /// <summary>
    /// A planet needs fewer links than this to be picked as a link candidate in
    /// RenderMethodOriginal.
    /// </summary>
    private int maxPlanetLinks;
    private bool rotates;

    private int MapSeed;
    /// <summary>
    /// Placement cap checked by every layout routine. PreRenderObstacles and RenderMethodOriginal
    /// raise it by one per obstacle, so obstacles don't use up the count of ordinary planets.
    /// </summary>
    private int NumberOfPlanets;
    private MapStyle Style;
    private bool IsFirstOnClient;
    /// <summary>
    /// Runs the whole generation. Obstruction pruning has to come before the anchor is chosen, and
    /// distances have to be computed before starting positions are spread, because the spreading
    /// fallback picks planets by DistanceFromFirstPlanet.
    /// </summary>
    public MapGenerator(int MapSeed, int NumberOfPlanets, MapStyle Style, bool IsFirstOnClient)
    {
        this.MapSeed = MapSeed;
        this.NumberOfPlanets = NumberOfPlanets;
        this.Style = Style;
        this.IsFirstOnClient = IsFirstOnClient;

        // Captured before ClearEntireGame; the layout routines read it to test new points against
        // planets already placed.
        planets = Game.Instance.planets;
        Game.Instance.ClearEntireGame(false, false);
        
        // Seeding here, before any draw, lets a MapSeed reproduce the same sequence of rolls.
        // maxPlanetLinks takes the first draws, then a roll under 5 on Next(0, 100) raises it by
        // one.
        mapRandom = new MersenneTwister( MapSeed );
        maxPlanetLinks = mapRandom.Next(3, 4);
        if (mapRandom.Next(0, 100) < 5)
            maxPlanetLinks++;
        
        // What the flags switch off further down: travelToSource gates the pass that removes links
        // between two heavily linked planets; travelToDest gates both nearest-neighbor link
        // passes; ensureLinksExist gates obstruction pruning and the first reconnection;
        // recalcLinks gates the forced reconnection; obstaclesArentSource is passed as
        // EnsureAllPlanetsConnectedTo's Recalculate argument.
        bool travelToSource = true;
        bool travelToDest = true;
        bool ensureLinksExist = true;
        bool recalcLinks = true;
        bool obstaclesArentSource = true;
        // The Simple and Realistic families scatter planets with RenderMethodOriginal. The EXP1
        // styles place obstacles first and then grow chains, trees or a grid. The EXP2 styles
        // build a fixed geometric graph and skip every later link repair.
        switch (Style)
        {
            case MapStyle.Simple:
            case MapStyle.Realistic:
                obstaclesArentSource = false;
                RenderMethodOriginal();
                break;
            case MapStyle.Simple_Hubs:
            case MapStyle.Realistic_Hubs:
                obstaclesArentSource = false;
                travelToSource = false;
                RenderMethodOriginal();
                break;
            case MapStyle.EXP1_Tree:
                travelToSource = false;
                travelToDest = false;
                // Obstacles go in first, so the tree growth below has to route around them; this
                // also raises NumberOfPlanets by the number of obstacles placed.
                PreRenderObstacles();
                // Records the planet count after the obstacles, so the loop target below is
                // measured from that point.
                int realPlanetNumberBefore = planetNumber;
                int failCount = 0;
                // Each pass starts a fresh burst at a random point; failCount ends the loop after
                // 100 bursts that ran into RenderMethodTree's collision limit.
                while (planetNumber < NumberOfPlanets + realPlanetNumberBefore && failCount < 100)
                {
                    lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));

                    Planet lastPlanet = null;
                    // The tree must hang off the latest ordinary planet. When the list is empty or
                    // ends with an obstacle, a lone root is placed with RenderMethodTree(1, 0,
                    // null) and the check repeats.
                    while (lastPlanet == null)
                    {
                        if (planets.Count > 0)
                        {
                            lastPlanet = planets[planets.Count - 1];
                            if (lastPlanet.IsObstacle)
                                lastPlanet = null;
                        }
                        else
                            lastPlanet = null;
                        if (lastPlanet == null)
                        {
                            bool result = RenderMethodTree(1, 0, null);
                            if (!result)
                                failCount++;
                        }
                    }

                    // Branch count and depth are drawn here; each branch recurses inside
                    // RenderMethodTree until its depth or the planet cap runs out.
                    if (!RenderMethodTree(mapRandom.Next(2, 8), mapRandom.Next(2, 18), lastPlanet))
                        failCount++;
                }
                break;
            case MapStyle.EXP1_Spokes:
                travelToSource = false;
                travelToDest = false;
                PreRenderObstacles();
                realPlanetNumberBefore = planetNumber;
                failCount = 0;
                while (planetNumber < NumberOfPlanets + realPlanetNumberBefore && failCount < 100)
                {
                    lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));

                    Planet lastPlanet = null;
                    while (lastPlanet == null)
                    {
                        if (planets.Count > 0)
                        {
                            lastPlanet = planets[planets.Count - 1];
                            if (lastPlanet.IsObstacle)
                                lastPlanet = null;
                        }
                        else
                            lastPlanet = null;
                        if (lastPlanet == null)
                        {
                            bool result = RenderMethodTree(1, 0, null);
                            if (!result)
                                failCount++;
                        }
                    }

                    // Spokes use many first-level branches and a depth drawn from Next(0, 1);
                    // inside RenderMethodTree the Spokes style also draws its sub-branch counts
                    // from Next(0, 12).
                    if (!RenderMethodTree(mapRandom.Next(5, 20), mapRandom.Next(0, 1), lastPlanet))
                        failCount++;
                }
                break;
            case MapStyle.EXP1_Snake:
                travelToSource = false;
                travelToDest = false;
                PreRenderObstacles();
                realPlanetNumberBefore = planetNumber;
                // Snake grows plain chains with no side trees, since BranchesEvery is 0.
                while (planetNumber < NumberOfPlanets + realPlanetNumberBefore)
                {
                    lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));

                    Planet lastPlanet = null;
                    while (lastPlanet == null)
                    {
                        if (planets.Count > 0)
                        {
                            lastPlanet = planets[planets.Count - 1];
                            if (lastPlanet.IsObstacle)
                                lastPlanet = null;
                        }
                        else
                            lastPlanet = null;
                        // With no ordinary planet to attach to, the chain starts unlinked from
                        // lastPoint.
                        if (lastPlanet == null)
                            RenderMethodLine(lastPlanet, 0);
                    }

                    // Chains on from the latest planet; RenderMethodLine keeps stepping until the
                    // cap is reached or it has failed more than 500 times in a row.
                    RenderMethodLine(lastPlanet, 0);
                }
                break;
            case MapStyle.EXP1_Vines:
                travelToSource = false;
                travelToDest = false;
                PreRenderObstacles();
                realPlanetNumberBefore = planetNumber;
                while (planetNumber < NumberOfPlanets + realPlanetNumberBefore)
                {
                    lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));

                    Planet lastPlanet = null;
                    while (lastPlanet == null)
                    {
                        if (planets.Count > 0)
                        {
                            lastPlanet = planets[planets.Count - 1];
                            if (lastPlanet.IsObstacle)
                                lastPlanet = null;
                        }
                        else
                            lastPlanet = null;
                        if (lastPlanet == null)
                        {
                            // Vines are chains that sprout a small tree every BranchesEvery
                            // placements, a count drawn here per chain.
                            RenderMethodLine(lastPlanet, mapRandom.Next(4, 10));
                        }
                    }

                    RenderMethodLine(lastPlanet, mapRandom.Next(4, 10));
                }
                break;
            case MapStyle.EXP1_Grid:
                travelToSource = false;
                travelToDest = false;
                PreRenderObstacles();
                // RenderMethodGrid fills cells until planetNumber reaches NumberOfPlanets, which
                // already includes the obstacles; cells that collide with an obstacle are skipped.
                RenderMethodGrid();
                break;
            case MapStyle.EXP2_ConcentricCircles:
                travelToSource = false;
                travelToDest = false;
                ensureLinksExist = false;
                recalcLinks = false;
                // Concentric and X layouts build their own complete link graph, so obstruction
                // pruning and both reconnection passes are switched off for them.
                RenderMethodConcentricCircles();
                break;
            case MapStyle.EXP2_XShaped:
                travelToSource = false;
                travelToDest = false;
                ensureLinksExist = false;
                recalcLinks = false;
                RenderMethodXShaped();
                break;
        }

        if ( planets.Count == 0 )
            return;//must have been cancelled, so just return out from this whole process
        
        // Drops every link whose straight segment passes through a third planet's blocking radius,
        // so no lane crosses another planet; obstacles count as blockers here too.
        if (ensureLinksExist)
        {
            //this pass removes links that are obstructed by other planets
            List<Planet> linksToRemove = new List<Planet>();
            // A link is tested only from the planet with the higher PlanetNumber, the side on
            // which the linked planet's number is not greater.
            foreach (Planet lastPlanet2 in planets)
            {
                linksToRemove.Clear();
                foreach (Planet linkedPlanet in lastPlanet2.LinkedPlanets)
                {
                    if (linkedPlanet.PlanetNumber > lastPlanet2.PlanetNumber)
                    { }   //we will check us from the perspective of the other one later
                    else
                    {
                        // Every other planet is a possible blocker; the first one found is enough
                        // to mark the link for removal.
                        foreach (Planet thirdPlanet in planets)
                        {
                            if (thirdPlanet == lastPlanet2 || thirdPlanet == linkedPlanet)
                                continue;//ignore us or the linked one while we go through this to see if we encounter an obstacle
                            else
                            {
                                if (Mat.LineIntersectsCircle(linkedPlanet.GalaxyLocationOriginalCenter, lastPlanet2.GalaxyLocationOriginalCenter, thirdPlanet.GalaxyLocationOriginalCenter, thirdPlanet.GalaxyBlockingRadius) )
                                {
                                    linksToRemove.Add(linkedPlanet);
                                    break;//no need to keep looking for this obstructing planet
                                }
                            }
                        }
                    }
                }
                // Removal waits until the enumeration of LinkedPlanets above has finished, since
                // foreach does not allow the collection it walks to change.
                foreach (Planet linkedPlanet in linksToRemove)
                {
                    lastPlanet2.RemoveLinkedPlanet(linkedPlanet);
                }
            }
        }
        
        // Picks the anchor for connectivity and distances: the last ordinary planet in the list
        // that already has a link. It stays null only if every planet is an obstacle.
        Planet lastPlanet3 = null;
        for (int j = planets.Count - 1; j >= 0; j--)
        {
            if (planets[j].IsObstacle == false)//we're searching backwards, so this will be AFTER no obstacles
            {
                if (planets[j].LinkedPlanets.Count > 0)
                {
                    lastPlanet3 = planets[j];
                    break;
                }
            }
        }
        // Fallback for a map whose ordinary planets have no links at all: the last ordinary planet
        // in the list.
        if (lastPlanet3 == null)
        {
            for (int j = planets.Count - 1; j >= 0; j--)
            {
                if (planets[j].IsObstacle == false)
                {
                    lastPlanet3 = planets[j];
                    break;
                }
            }
        }

        // First reconnection: ForceLink is false, so a cut-off planet is only linked along an
        // unobstructed segment.
        if (ensureLinksExist)
        {
            EnsureAllPlanetsConnectedTo(obstacles, lastPlanet3, Style, false, obstaclesArentSource);
        }

        Planet shortestDistPlanet;
        bool hadIntersectionIssue = false;
        // Caps the link count a planet may have to receive an extra link in the pass below; a roll
        // under 1 on Next(0, 100) raises it to 2.
        int acceptableMaxLinks = 1;
        if (mapRandom.Next(0, 100) < 1)
            acceptableMaxLinks++;
        //pass two is to help {<----o---->} situations with collision detection and such
        //we only do it for planets with just the one link
        if (travelToDest)
        {
            // Gives each lightly linked ordinary planet (at most one link, or at most four in hub
            // styles) one more link to the nearest ordinary planet that has at most
            // acceptableMaxLinks links and can be reached by an unobstructed straight segment.
            foreach (Planet lastPlanet2 in planets)
            {
                if (Style == MapStyle.Simple_Hubs || Style == MapStyle.Realistic_Hubs)
                {
                    if (lastPlanet2.LinkedPlanets.Count > 4 || lastPlanet2.IsObstacle)
                        continue;
                }
                else
                {
                    if (lastPlanet2.LinkedPlanets.Count > 1 || lastPlanet2.IsObstacle)
                        continue;
                }

                shortestDistPlanet = null;
                foreach (Planet planetToConsider in planets)
                {
                    if (planetToConsider.IsObstacle || planetToConsider.LinkedPlanets.Count > acceptableMaxLinks || planetToConsider == lastPlanet2)
                        continue;
                    // WorkingInt is shared scratch on Planet. It is written here for each
                    // candidate before the comparison, so the best-so-far planet's value is still
                    // its distance to lastPlanet2.
                    planetToConsider.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(planetToConsider.GalaxyLocationOriginalCenter, lastPlanet2.GalaxyLocationOriginalCenter);

                    // Only a strictly closer candidate triggers the obstruction scan, so on a tie
                    // the earlier planet is kept.
                    if (shortestDistPlanet == null || shortestDistPlanet.WorkingInt > planetToConsider.WorkingInt)
                    {
                        //make sure there isn't an intersecting planet
                        hadIntersectionIssue = false;
                        foreach (Planet otherPlanet in planets)
                        {
                            if (otherPlanet == lastPlanet2 || otherPlanet == planetToConsider)
                                continue;
                            if (Mat.LineIntersectsCircle(planetToConsider.GalaxyLocationOriginalCenter, lastPlanet2.GalaxyLocationOriginalCenter, otherPlanet.GalaxyLocationOriginalCenter, otherPlanet.GalaxyBlockingRadius))
                            {
                                hadIntersectionIssue = true;
                                break;//only one such planet is required to horribly mess things up
                            }
                        }
                        if (!hadIntersectionIssue)
                        {
                            shortestDistPlanet = planetToConsider;
                        }
                    }
                }
                // The chosen planet adds the link toward the lone planet; planets that find no
                // target keep their links unchanged.
                if (shortestDistPlanet != null)
                {
                    shortestDistPlanet.AddLinkedPlanet(lastPlanet2);
                }
            }
        }

        //now we remove links that go to planets with more than a certain number of links
        if (travelToSource)
        {
            bool nonesError = true;
            while (nonesError)
            {
                nonesError = false;
                // For each ordinary planet with more than 4 links, the first neighbor that also
                // has more than 4 links loses its link to it, thinning links between two hubs.
                foreach (Planet lastPlanet2 in planets)
                {
                    if (lastPlanet2.LinkedPlanets.Count <= 4 || lastPlanet2.IsObstacle)
                        continue;
                    shortestDistPlanet = null;
                    // Only the first such neighbor is unlinked per planet in this pass.
                    foreach (Planet planetToConsider in lastPlanet2.LinkedPlanets)
                    {
                        if (planetToConsider.LinkedPlanets.Count <= 4)
                            continue;
                        shortestDistPlanet = planetToConsider;
                        break;
                    }
                    // The neighbor removes lastPlanet2 from its own links.
                    if (shortestDistPlanet != null)
                        shortestDistPlanet.RemoveLinkedPlanet(lastPlanet2);
                }
            }
        }

        //pass three ensures that we didn't end up disconnected with certain planets
        //that require intersections to get to
        if (recalcLinks)
        {
            // Second reconnection: with ForceLink true, a planet cut off by the passes above is
            // linked to the least-linked reachable planet even when the segment crosses another
            // planet.
            EnsureAllPlanetsConnectedTo(obstacles, lastPlanet3, Style, true, obstaclesArentSource);
        }
        //now find all of the distances from the first planet
        FindDistancesFromFirstPlanet(lastPlanet3);

        //last, but super important: we have to check that the planets are correctly labeled
        //as valid starting positions, and do it along a way that's contiguous
        int validStartingPositionCount = 1;
        Planet lastPlanet4;
        // EXP2 maps begin spreading starting positions from the first ordinary planet in list
        // order on a roll under 33 of Next(0, 100); otherwise, and for every other style, they
        // begin from the anchor.
        switch (Style)
        {
            case MapStyle.EXP2_ConcentricCircles:
            case MapStyle.EXP2_XShaped:
                if (mapRandom.Next(0, 100) < 33)
                {
                    lastPlanet4 = lastPlanet3;
                    foreach (Planet p in planets)
                    {
                        if (!p.IsObstacle)
                        {
                            lastPlanet4 = p;
                            break;
                        }
                    }
                }
                else
                    lastPlanet4 = lastPlanet3;
                break;
            default:
                lastPlanet4 = lastPlanet3;
                break;
        }
        // The first start is marked here, which is why the count above begins at 1.
        if (lastPlanet4 != null)
            lastPlanet4.IsValidStartingPosition = true;
        Planet nextPlanetToCheck = lastPlanet4;
        // Each round marks the unmarked ordinary neighbors of the current planet, up to 8 starts
        // in total, then moves to the newly marked neighbor with the most links, so the starts
        // form a connected patch.
        while (validStartingPositionCount < 8 && lastPlanet4 != null)//max 8 starts available
        {
            nextPlanetToCheck = null;
            foreach (Planet linkedPlanet in lastPlanet4.LinkedPlanets)
            {
                if (validStartingPositionCount >= 8)
                    break;
                if (!linkedPlanet.IsValidStartingPosition && !linkedPlanet.IsObstacle)
                {
                    linkedPlanet.IsValidStartingPosition = true;
                    validStartingPositionCount++;
                    if (nextPlanetToCheck == null || linkedPlanet.LinkedPlanets.Count > nextPlanetToCheck.LinkedPlanets.Count)
                        nextPlanetToCheck = linkedPlanet;
                }
            }
            // When no new neighbor was available, the unmarked ordinary planet with the smallest
            // DistanceFromFirstPlanet is marked instead and becomes the next center. When none is
            // left, lastPlanet4 becomes null and the loop ends.
            if (nextPlanetToCheck == null)
            {
                foreach (Planet p in Game.Instance.planets)
                {
                    if (p.IsObstacle || p.IsValidStartingPosition)
                        continue;
                    if (nextPlanetToCheck == null || p.DistanceFromFirstPlanet < nextPlanetToCheck.DistanceFromFirstPlanet)
                        nextPlanetToCheck = p;
                }
                if (nextPlanetToCheck != null)
                {
                    nextPlanetToCheck.IsValidStartingPosition = true;
                    validStartingPositionCount++;
                }
            }
            lastPlanet4 = nextPlanetToCheck;
        }

        //pass three is to help {<----o---->} situations with collision detection and such
        //we only do it for planets with just the one link AND IS VALID STARTING POSITION
        if (travelToDest)
        {
            // Gives each starting planet (at most 3 links, or at most 6 in hub styles) one more
            // link to an ordinary planet that is not a start, as long as the segment between them
            // is unobstructed.
            foreach (Planet lastPlanet2 in planets)
            {
                if (Style == MapStyle.Simple_Hubs || Style == MapStyle.Realistic_Hubs)
                {
                    if (lastPlanet2.LinkedPlanets.Count > 6 || !lastPlanet2.IsValidStartingPosition)
                        continue;
                }
                else
                {
                    if (lastPlanet2.LinkedPlanets.Count > 3 || !lastPlanet2.IsValidStartingPosition)
                        continue;
                }

                shortestDistPlanet = null;
                foreach (Planet planetToConsider in planets)
                {
                    // Targets must be ordinary and not themselves starts, so this pass links the
                    // start area outward.
                    if (planetToConsider.IsObstacle || planetToConsider == lastPlanet2 || planetToConsider.IsValidStartingPosition)
                        continue;
                    planetToConsider.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(planetToConsider.GalaxyLocationOriginalCenter, lastPlanet2.GalaxyLocationOriginalCenter);

                    // Lower AIStrengthLevel wins outright; equal levels fall back to distance.
                    // Example: a candidate with level 2 at 300 away loses to one with level 1 at
                    // 900 away, and between two level-1 candidates the closer one wins.
                    if (shortestDistPlanet == null || shortestDistPlanet.AIStrengthLevel > planetToConsider.AIStrengthLevel ||
                        (shortestDistPlanet.AIStrengthLevel == planetToConsider.AIStrengthLevel && shortestDistPlanet.WorkingInt > planetToConsider.WorkingInt))
                    {
                        //make sure there isn't an intersecting planet
                        hadIntersectionIssue = false;
                        foreach (Planet otherPlanet in planets)
                        {
                            if (otherPlanet == lastPlanet2 || otherPlanet == planetToConsider)
                                continue;
                            if (Mat.LineIntersectsCircle(planetToConsider.GalaxyLocationOriginalCenter, lastPlanet2.GalaxyLocationOriginalCenter, otherPlanet.GalaxyLocationOriginalCenter, otherPlanet.GalaxyBlockingRadius))
                            {
                                hadIntersectionIssue = true;
                                break;//only one such planet is required to horribly mess things up
                            }
                        }
                        if (!hadIntersectionIssue)
                        {
                            shortestDistPlanet = planetToConsider;
                        }
                    }
                }
                // As in the earlier pass, the chosen planet adds the link to the start.
                if (shortestDistPlanet != null)
                {
                    shortestDistPlanet.AddLinkedPlanet(lastPlanet2);
                }
            }
        }
        
        //assign the next name
        foreach (Planet p in planets)
        {
            // Names also come from mapRandom, so they depend on the seed and on every draw made
            // before this point.
            p.SetRandomName(mapRandom);
        }

        //assign the currently bonus ship types to planet starts
        Dictionary<ShipType, bool> used = new Dictionary<ShipType, bool>();
        // Records bonus types already handed out, so no two starting planets share one.
        ShipType type = ShipType.None;
        DatabaseContent.RecalculateCurrentBonusShipTypes();
        foreach (Planet p in planets)
        {
            if (!p.IsValidStartingPosition)
                continue;
            // Picks at random from the current bonus list and redraws until the type is neither
            // used nor disabled; the loop only finishes while the list holds enough enabled types
            // for every starting planet (up to 8).
            type = DatabaseContent.CurrentBonusShipTypes[mapRandom.Next(0, DatabaseContent.CurrentBonusShipTypes.Count)];
            while (used.ContainsKey(type) || DatabaseContent.IsShipTypeDisabled(type, false, false))
            {
                //force another one
                type = DatabaseContent.CurrentBonusShipTypes[mapRandom.Next(0, DatabaseContent.CurrentBonusShipTypes.Count)];
            }
            used[type] = true;
            p.StartingBonusShipType = type;
        }

        //finish default game information storages
        Game.Instance.MapRandomSeed = MapSeed;

        // Only the first generation on a client that is not the host asks the host for planet
        // control; the host and later runs skip it.
        if (IsFirstOnClient && !Game.Instance.IsGameHost)
            Game.Instance.QueryAllPlanetControl();//on a client, request all of the planets from the server

    }
    
    /// <summary>
    /// Lays planets out on a 48-unit lattice from a random start, moving right and wrapping at the
    /// edges, then links each planet to nearby ones by distance. Only ordinary planet types are
    /// placed here.
    /// </summary>
    private void RenderMethodGrid()
    {
        lastPoint = ZenmevelPoint.Create( mapRandom.Next( 40, GALAXY_MAP_MAX_X_BASE_COORDINATE ), mapRandom.Next( 40, GALAXY_MAP_MAX_Y_BASE_COORDINATE ) );
        while (planetNumber < NumberOfPlanets)
        {
            // The next cell is 48 units to the right of lastPoint. Past the right edge, X wraps to
            // 40 and lastPoint moves down a row of 48; past the bottom, both coordinates wrap to
            // 40.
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
                foreach (Planet p in planets)
                {
                    int checkRadius = p.GalaxyPlacementRadius + 24;
                    // A cell counts as taken when it lies within another planet's placement radius
                    // plus 24.
                    distanceBetween = Mat.ApproxDistanceBetweenPointsFast(randPoint, p.GalaxyLocationOriginalCenter, checkRadius);
                    if (distanceBetween < checkRadius)
                    {
                        hadHit = true;
                        hitCount++;
                        break;
                    }
                }
            }

            if (hadHit)
            {
                // More than 500 misses in a row ends the grid; after more than 8, the cursor jumps
                // to a random spot to get out of a filled region.
                if (hitCount > 500)
                    break;

                //pick a point elsewhere, just for the lulz
                if (hitCount > 8)
                    lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));

            }
            else
            {
                rotates = true;
                pType = PlanetType.BlackHole;
                // Rerolls until the type is not one of the three obstacle types.
                while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt || pType == PlanetType.InterstellarGas)
                    pType = (PlanetType)mapRandom.Next(1, 17);
                // Grid planets get no link when placed; the pass after the loop makes all of the
                // links.
                p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum );
                if (!p.IsObstacle)
                    rotates = false;

                // The value is unused, but the draw advances mapRandom; removing it would shift
                // every later roll and change the map produced for a seed.
                mapRandom.Next(0, 360);

                lastPoint = randPoint;
                planetNumber++;
                hitCount = 0;
            }
        }

        //do a final pass to set up all of the connections
        List<Planet> others = new List<Planet>();
        // A separate list, so it can be re-sorted by distance for each planet without reordering
        // the list being enumerated.
        foreach (Planet p in planets)
        {
            others.Add(p);
        }
        foreach (Planet p in planets)
        {
            foreach (Planet o in others)
            {
                if (o == p)
                    continue;
                o.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(p.GalaxyLocationOriginalCenter, o.GalaxyLocationOriginalCenter);
            }
            // Nearest first, by WorkingInt, which the loop above set to each planet's distance
            // from p.
            others.Sort(delegate(Planet p1, Planet p2) { return p1.WorkingInt.CompareTo(p2.WorkingInt); });
            foreach (Planet o in others)
            {
                // Links planets in order of distance until one is more than 200 away, or more than
                // 40 away while already having more than 5 links. Example: a neighbor 48 away that
                // already has 6 links ends the scan for p.
                if (o.WorkingInt > 40 && o.LinkedPlanets.Count > 5 )
                    break;//off to save time
                if (o.WorkingInt > 200)
                    break;//off to save time
                p.AddLinkedPlanet(o);
            }
        }
    }

    /// <summary>
    /// Grows a chain from lastPoint, stepping 48 units in a random direction per planet and linking
    /// each new planet to the one before; when BranchesEvery is positive, small trees sprout along
    /// the way. It stops when planetNumber reaches NumberOfPlanets or after more than 500 failed
    /// tries in a row.
    /// </summary>
    private void RenderMethodLine(Planet LastPlanet, int BranchesEvery)
    {
        int sinceLastBranch = 0;
        while (true)
        {
            if (planetNumber >= NumberOfPlanets)
                return;
            // The roll is in whole degrees and PI * roll / 180 turns it into radians, so roll 0
            // gives an offset of (48, 0) and roll 90 gives about (0, 48).
            FInt roll = (FInt)mapRandom.Next(0, 360);
            int xOffset = ( 48 * Mat.Cos( Mat.PI * roll / 180 ) ).IntValue;
            int yOffset = ( 48 * Mat.Sin( Mat.PI * roll / 180 ) ).IntValue;
            randPoint = ZenmevelPoint.Create(lastPoint.X + xOffset, lastPoint.Y + yOffset);
            hadHit = false;
            imageTypeAddendum = 1;
            // Clamping to the map box can make the step shorter than 48; the collision test below
            // judges the clamped point.
            if (randPoint.X < 40)
                 randPoint.X = 40;
            if (randPoint.X > GALAXY_MAP_MAX_X_BASE_COORDINATE)
                randPoint.X = GALAXY_MAP_MAX_X_BASE_COORDINATE;
            if (randPoint.Y < 40)
                randPoint.Y = 40;
            if (randPoint.Y > GALAXY_MAP_MAX_Y_BASE_COORDINATE)
                randPoint.Y = GALAXY_MAP_MAX_Y_BASE_COORDINATE;

            if (!hadHit)
            {
                distanceBetween = 0;
                // Rejects a point within any planet's placement radius plus 24 of its center.
                foreach (Planet p in planets)
                {
                    distanceBetween = Mat.ApproxDistanceBetweenPointsFast(randPoint, p.GalaxyLocationOriginalCenter);
                    if (distanceBetween < p.GalaxyPlacementRadius + 24)
                    {
                        hadHit = true;
                        hitCount++;
                        break;
                    }
                }
            }
            // Also rejects a point whose link back to LastPlanet would pass through another
            // planet's blocking radius, so each lane in the chain is unobstructed at the time it
            // is made.
            if (!hadHit && LastPlanet != null)
            {
                foreach (Planet p in planets)
                {
                    if (p == LastPlanet)
                        continue;
                    if (Mat.LineIntersectsCircle(LastPlanet.GalaxyLocationOriginalCenter, randPoint, p.GalaxyLocationOriginalCenter, p.GalaxyBlockingRadius))
                    {
                        hadHit = true;
                        hitCount++;
                        break;
                    }
                }
            }


            // A failure keeps lastPoint and just draws a new angle; after more than 8 in a row the
            // cursor jumps to a random spot, so the next link from LastPlanet can be a long one.
            if (hadHit)
            {
                if (hitCount > 500)
                    break;

                //pick a point elsewhere, just for the lulz
                if (hitCount > 8)
                    lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
            }
            else
            {
                rotates = true;
                pType = PlanetType.BlackHole;
                while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt || pType == PlanetType.InterstellarGas)
                    pType = (PlanetType)mapRandom.Next(1, 17);
                p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);
                if (!p.IsObstacle)
                    rotates = false;

                mapRandom.Next(0, 360);

                // The new planet becomes the cursor, so the next step is measured from it.
                lastPoint = randPoint;
                planetNumber++;
                hitCount = 0;

                // LastPlanet moves on to the new planet, so the next step links to it and the
                // chain stays a path.
                if (LastPlanet != null)
                    LastPlanet.AddLinkedPlanet(p);
                LastPlanet = p;

                sinceLastBranch++;
                // Branch size is drawn from Next(1, BranchesEvery), and depth 0 keeps the tree to
                // one level. Afterward lastPoint is wherever the tree last placed, while
                // LastPlanet is still this planet, so the chain resumes from the tree's end but
                // links back here.
                if (BranchesEvery > 0 && sinceLastBranch >= BranchesEvery)
                {
                    if (planetNumber < NumberOfPlanets)
                        RenderMethodTree(mapRandom.Next(1, BranchesEvery), 0, p);
                }
            }
        }
    }

    /// <summary>
    /// Places Branches planets, each linked to LastPlanet when there is one, and recurses from each
    /// new planet while DepthRemaining is above 0. Returns false after more than 1000 failed
    /// placements in a row; returns true when the branches are placed or the planet cap is reached,
    /// including at once when Branches is 0.
    /// </summary>
    private bool RenderMethodTree(int Branches, int DepthRemaining, Planet LastPlanet)
    {
        int remainingBranches = Branches;
        // remainingBranches drops only on a successful placement, so a failed try retries the same
        // branch.
        while (remainingBranches > 0)
        {
            if (planetNumber >= NumberOfPlanets)
                return true;

            FInt roll = (FInt)mapRandom.Next(0, 360);
            int xOffset = (48 * Mat.Cos(Mat.PI * roll / 180)).IntValue;
            int yOffset = (48 * Mat.Sin(Mat.PI * roll / 180)).IntValue;
            // lastPoint is a shared field that recursive calls move, so each sibling steps from
            // the latest planet placed anywhere below, not from LastPlanet. Its link still goes to
            // LastPlanet, and the lane test below checks that longer segment.
            randPoint = ZenmevelPoint.Create(lastPoint.X + xOffset, lastPoint.Y + yOffset);
            hadHit = false;
            imageTypeAddendum = 1;
            if (randPoint.X < 40)
                randPoint.X = 40;
            if (randPoint.X > GALAXY_MAP_MAX_X_BASE_COORDINATE)
                randPoint.X = GALAXY_MAP_MAX_X_BASE_COORDINATE;
            if (randPoint.Y < 40)
                randPoint.Y = 40;
            if (randPoint.Y > GALAXY_MAP_MAX_Y_BASE_COORDINATE)
                randPoint.Y = GALAXY_MAP_MAX_Y_BASE_COORDINATE;

            if (!hadHit)
            {
                distanceBetween = 0;
                foreach (Planet p in planets)
                {
                    int checkRadius = p.GalaxyPlacementRadius + 24;
                    distanceBetween = Mat.ApproxDistanceBetweenPointsFast(randPoint, p.GalaxyLocationOriginalCenter, checkRadius);
                    if (distanceBetween < checkRadius)
                    {
                        hadHit = true;
                        hitCount++;
                        break;
                    }
                }
            }
            if (!hadHit && LastPlanet != null)
            {
                foreach (Planet p in planets)
                {
                    if (p == LastPlanet)
                        continue;
                    if (Mat.LineIntersectsCircle(LastPlanet.GalaxyLocationOriginalCenter, randPoint, p.GalaxyLocationOriginalCenter, p.GalaxyBlockingRadius))
                    {
                        hadHit = true;
                        hitCount++;
                        break;
                    }
                }
            }


            // Compared with RenderMethodLine, this jumps to a random spot sooner (after more than
            // 4 misses) but tolerates more misses overall (1000). hitCount is a field, so misses
            // from a recursive call that gave up carry into the caller's count.
            if (hadHit)
            {
                if (hitCount > 1000)
                    return false;
                //pick a point elsewhere, just for the lulz
                if (hitCount > 4)
                    lastPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
            }
            else
            {
                rotates = true;
                pType = PlanetType.BlackHole;
                while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt || pType == PlanetType.InterstellarGas)
                    pType = (PlanetType)mapRandom.Next(1, 17);
                p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);
                if (!p.IsObstacle)
                    rotates = false;

                mapRandom.Next(0, 360);

                // The new planet's position becomes the cursor for the next sibling and for the
                // recursion below.
                lastPoint = randPoint;
                planetNumber++;
                hitCount = 0;

                // Each placed planet is linked to the planet it branches from.
                if (LastPlanet != null)
                    LastPlanet.AddLinkedPlanet(p);
                remainingBranches--;
                // Spokes draw sub-branch counts from Next(0, 12) and other trees from Next(2, 5);
                // a count of 0 makes the recursive call return at once without placing anything.
                if (planetNumber < NumberOfPlanets && DepthRemaining > 0)
                {
                    if (Style == MapStyle.EXP1_Spokes)
                        RenderMethodTree(mapRandom.Next(0, 12), DepthRemaining - 1, p);
                    else
                        RenderMethodTree(mapRandom.Next(2, 5), DepthRemaining - 1, p);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Places a central planet, then rings of planets at growing radii. Each ring is linked into a
    /// loop, the center is linked to one planet on the innermost ring, and a few links join each
    /// ring to the next. No obstacles are placed.
    /// </summary>
    private void RenderMethodConcentricCircles()
    {
        int circleCount;
        // Ring count grows with NumberOfPlanets and is partly random above 40; for example, 55
        // planets give 4 or 5 rings.
        if (NumberOfPlanets <= 10)
            circleCount = 1;
        else if (NumberOfPlanets <= 20)
            circleCount = 2;
        else if (NumberOfPlanets <= 30)
            circleCount = 3;
        else if (NumberOfPlanets <= 40)
            circleCount = 3;
        else if (NumberOfPlanets <= 50)
            circleCount = mapRandom.NextWithInclusiveUpperBound(3, 4);
        else if (NumberOfPlanets <= 60)
            circleCount = mapRandom.NextWithInclusiveUpperBound(4, 5);
        else if (NumberOfPlanets <= 70)
            circleCount = mapRandom.NextWithInclusiveUpperBound(5, 6);
        else if (NumberOfPlanets <= 80)
            circleCount = mapRandom.NextWithInclusiveUpperBound(5, 7);
        else if (NumberOfPlanets <= 90)
            circleCount = mapRandom.NextWithInclusiveUpperBound(5, 7);
        else if (NumberOfPlanets <= 100)
            circleCount = mapRandom.NextWithInclusiveUpperBound(6, 8);
        else if (NumberOfPlanets <= 110)
            circleCount = mapRandom.NextWithInclusiveUpperBound(6, 8);
        else
            circleCount = mapRandom.NextWithInclusiveUpperBound(6, 8);

        int minCircleSpacing, maxCircleSpacing;
        // Fewer rings get wider spacing; with 3 rings each gap is 95 to 110, so the outer ring
        // lies at most 330 from the center.
        if (circleCount >= 7)
        {
            minCircleSpacing = 38;
            maxCircleSpacing = 46;
        }
        else if (circleCount == 6)
        {
            minCircleSpacing = 46;
            maxCircleSpacing = 54;
        }
        else if (circleCount == 5)
        {
            minCircleSpacing = 54;
            maxCircleSpacing = 62;
        }
        else if (circleCount == 4)
        {
            minCircleSpacing = 70;
            maxCircleSpacing = 85;
        }
        else if (circleCount == 3)
        {
            minCircleSpacing = 95;
            maxCircleSpacing = 110;
        }
        else
        {
            minCircleSpacing = 120;
            maxCircleSpacing = 150;
        }
        // The shift puts the spacing into the raw scale in which totalRadius.RawValue is
        // accumulated below; 95 becomes 95 << 12 = 389120.
        minCircleSpacing = minCircleSpacing << 12;
        maxCircleSpacing = maxCircleSpacing << 12;


        //now discover the count per circle
        int remainingPlanets = NumberOfPlanets - 1;//central planet counts for one
        // Each ring starts with 8 planets, even when that exceeds the NumberOfPlanets - 1 left
        // after the center.
        int[] perCircle = new int[circleCount];
        for (int i = 0; i < circleCount; i++)
        {
            perCircle[i] = 8;//all of them start at 8 per circle
            remainingPlanets -= perCircle[i];
        }
        // Leftover planets are dealt in sweeps from the outer ring inward; ring i can take 0 to i
        // + 1 per sweep, capped by what is left. Example: 30 planets and 3 rings leave 29 - 24 =
        // 5, and a sweep can give ring 2 up to 3, ring 1 up to 2 and ring 0 up to 1, repeating
        // until none remain.
        while (remainingPlanets > 0)
        {
            for (int i = circleCount - 1; i >= 0; i--)
            {
                if (remainingPlanets <= 0)
                    break;

                int min = 0;
                int max = i + 1;
                if (max > remainingPlanets)
                    max = remainingPlanets;

                int take = mapRandom.NextWithInclusiveUpperBound(min, max);
                perCircle[i] += take;
                remainingPlanets -= take;
            }
        }

        // Fixed center point; ring radii are measured from it.
        ZenmevelPoint center = ZenmevelPoint.Create(512, 383);

        //first place the center
        Planet central = PlacePlanet(center);

        FInt totalRadius = Mat.Zero;
        List<Planet>[] perCircles = new List<Planet>[circleCount];
        for (int i = 0; i < circleCount; i++)
        {
            // Each ring adds a fresh spacing to the radius, so the gaps between rings vary.
            totalRadius.RawValue += mapRandom.NextWithInclusiveUpperBound(minCircleSpacing, maxCircleSpacing);
            perCircles[i] = new List<Planet>();

            //place each of these things around-center
            Planet first = null;
            Planet last = null;
            for (int j = 0; j < perCircle[i]; j++)
            {
                // Planets are spread evenly: with 12 on a ring the step is 30 degrees and planet j
                // sits at 30 * j.
                FInt degree = ((FInt)360 / (FInt)perCircle[i]) * (FInt)j;
                ZenmevelPoint newCenter = Mat.GetPointFromCircleCenter(center, totalRadius, degree);
                Planet added = PlacePlanet(newCenter);
                perCircles[i].Add(added);
                // Each planet links to the one placed before it; the link after the loop closes
                // the ring from the last planet back to the first.
                if (last != null)
                    last.AddLinkedPlanet(added);
                if (first == null)
                    first = added;
                last = added;
            }

            //connect the ends to finish the circle
            if (last != null && first != null)
                last.AddLinkedPlanet(first);
        }

        //HACK: need to ensure that the central one gets connected
        if (perCircles.Length > 0)
        {
            // From here on perCircles also serves as the pool of ring planets still free for extra
            // links; the planet picked for the center is removed so it is not used for a link
            // outward as well.
            if (perCircles[0] != null)
            {
                if (perCircles[0].Count > 0)
                {
                    int connect;
                    if (perCircles[0].Count == 1)
                        connect = 0;
                    else
                        connect = mapRandom.Next(0, perCircles[0].Count);
                    Planet other = perCircles[0][connect];
                    if (central != null && other != null)
                    {
                        central.AddLinkedPlanet(other);
                        perCircles[0].Remove(other);
                    }
                }
            }
        }

        //now we need to connect each circle
        for (int i = 0; i < circleCount - 1; i++)
        {
            List<Planet> currentCircle = perCircles[i];
            List<Planet> nextCircle = perCircles[i + 1];
            int minConnections = 2;
            // Links between ring i and ring i + 1 number at least 2 and at most 40% of the smaller
            // pool, rounded down. Example: pools of 11 and 16 give 4 and 6, so 2 to 4 links; pools
            // under 5 give a maximum under 2, so exactly 2 are tried.
            int maxConnections = currentCircle.Count * 4 / 10;
            if (maxConnections > nextCircle.Count * 4 / 10)
                maxConnections = nextCircle.Count * 4 / 10;
            int connections;
            if (minConnections >= maxConnections)
                connections = minConnections;
            else
            {
                connections = mapRandom.NextWithInclusiveUpperBound(minConnections, maxConnections);
            }

            // Stops early once the inner pool runs out.
            for (int j = 0; j < connections; j++)
            {
                if (currentCircle.Count == 0)
                    break;

                Planet thisOne;
                if (currentCircle.Count == 1)
                    thisOne = currentCircle[0];
                else
                    thisOne = currentCircle[mapRandom.Next(0, currentCircle.Count)];
                // Links a random free planet on the inner ring to the nearest free planet on the
                // outer ring, then removes both from their pools, so the outer planet is not
                // picked again when its own ring links outward.
                Planet nearest = null;
                int nearestValue = 0;
                for (int k = 0; k < nextCircle.Count; k++)
                {
                    Planet check = nextCircle[k];
                    int dist = Mat.ApproxDistanceBetweenPointsFast(thisOne.GalaxyLocationOriginalCenter, check.GalaxyLocationOriginalCenter);
                    if (nearest == null || dist < nearestValue)
                    {
                        nearest = check;
                        nearestValue = dist;
                    }
                }
                if (nearest != null)
                {
                    thisOne.AddLinkedPlanet(nearest);
                    perCircles[i].Remove(thisOne);
                    currentCircle.Remove(thisOne);
                    perCircles[i + 1].Remove(nearest);
                    nextCircle.Remove(nearest);
                }

            }
        }
    }

    /// <summary>
    /// Adds one ordinary planet at Location with a random non-obstacle type and advances
    /// planetNumber. Unlike the walking routines, it does not move lastPoint, touch hitCount or
    /// check for collisions.
    /// </summary>
    private Planet PlacePlanet(ZenmevelPoint Location)
    {
        rotates = true;
        imageTypeAddendum = 1;
        pType = PlanetType.BlackHole;
        while (Planet.IsTypeObstacle(pType) )
            pType = (PlanetType)mapRandom.Next(1, 17);

        Planet newP = Game.Instance.AddPlanet(planetNumber, Location.X, Location.Y, pType, imageTypeAddendum);
        if (!newP.IsObstacle)
            rotates = false;

        // Unused draw that keeps the sequence of mapRandom rolls in step with the other placement
        // routines; removing it changes every later roll.
        mapRandom.Next(0, 360);

        planetNumber++;
        return newP;
    }

    /// <summary>
    /// Builds a radial tree from the center: the root gets 4 children in an X, and each later node
    /// gets 1 to 6 children fanned away from its parent, with the distance to children shrinking
    /// per level (242, 121, 45, 22, 11). Links at levels 1 and 2 get intermediate planets inserted
    /// along them.
    /// </summary>
    private void RenderMethodXShaped()
    {
        //the node list contains enough information about the node as well, which depth of the tree it is on, so we can do traits for that maybe
        List<Pair<Planet, int>> nodes = new List<Pair<Planet, int>>();
        //begin with the central node
        ZenmevelPoint center = ZenmevelPoint.Create(512, 383);
        Planet central = PlacePlanet(center);
        // Each queued node carries the angle pointing back to its parent; the root's -45 places
        // its four children at 45, 135, 225 and 315 degrees, the four arms of the X.
        nodes.Add(Pair<Planet, int>.Create(central, -45));

        // The center counts against the budget; the helper below decrements it for every node and
        // intermediate it places.
        int remainingPlanets = NumberOfPlanets - 1;//always one for the central start
        int level = 0;
        int radiusFromPrevious;
        //this is the distance from the previous node to each of the new ones, per depth
        int[] circleConfig = new int[] { 242, 121, 45, 22, 11 };
        // One pass per tree level: each node queued by the previous level is expanded in order
        // until the planet budget runs out, and newNodes becomes the next level's queue.
        while (remainingPlanets > 0)
        {
            // level is read before it is incremented, so level 1 children sit 242 from the center
            // and level 2 children 121 from their parent.
            radiusFromPrevious = circleConfig[level];
            level++;

            List<Pair<Planet, int>> newNodes = new List<Pair<Planet, int>>();
            foreach (Pair<Planet, int> node in nodes)
            {
                if (remainingPlanets <= 0)
                    break;
                Planet previous = node.LeftItem;
                int angleFromParent = node.RightItem;
                int linkedNodes;
                Planet firstLinked;
                int deltaX, deltaY;
                int nodeCountAtThisDepth;
                // Only the root has no links when it is expanded, since every later node is linked
                // when placed; the root's children are spaced 360 / 4 = 90 degrees apart.
                if (previous.LinkedPlanets.Count == 0)
                {
                    firstLinked = null;
                    deltaX = 0;
                    deltaY = 0;
                    linkedNodes = 4;
                    nodeCountAtThisDepth = 360 / linkedNodes;
                }
                else
                {
                    firstLinked = previous.LinkedPlanets[0];
                    deltaX = firstLinked.GalaxyLocationOriginalCenter.X - previous.GalaxyLocationOriginalCenter.X;
                    deltaY = firstLinked.GalaxyLocationOriginalCenter.Y - previous.GalaxyLocationOriginalCenter.Y;
                    // With 5 or more planets left, a roll picks 4 (most likely), 5 or 6 children;
                    // with 3 or 4 left it picks 2, otherwise 1.
                    if (remainingPlanets >= 5)
                    {
                        int roll = mapRandom.Next(0, 100);
                        if (roll > 80)
                            linkedNodes = 6;
                        else if (roll > 50)
                            linkedNodes = 5;
                        else
                            linkedNodes = 4;
                    }
                    else if (remainingPlanets >= 3)
                        linkedNodes = 2;
                    else
                        linkedNodes = 1;
                    // Divides the circle into linkedNodes + 1 slots so one slot stays on the
                    // parent's side; the children take the other slots.
                    nodeCountAtThisDepth = (360 / (linkedNodes + 1) );
                }
                int checkIfNotAllowed = linkedNodes;
                bool allDone = false;
                for (int j = 0; j < linkedNodes; j++)
                {
                    // Example: back angle 225 with 4 children gives a step of 72 and angles 297,
                    // 369 (becoming 9), 81 and 153, none pointing at the parent. The sum stays
                    // below 720, so one subtraction is enough.
                    int angle = angleFromParent + (nodeCountAtThisDepth * (j+1));
                    if (angle > 360)
                        angle -= 360;
                    FInt angleRad = Mat.DegreesToRadiansF( (FInt)angle );
                    // The child lies radiusFromPrevious away from the parent's center along that
                    // angle.
                    ZenmevelPoint point = ZenmevelPoint.Create(previous.GalaxyLocationOriginalCenter.X + (Mat.Cos(angleRad) * radiusFromPrevious).IntValue, previous.GalaxyLocationOriginalCenter.Y + (Mat.Sin(angleRad) * radiusFromPrevious).IntValue);

                    Planet thisNode = XShapedMap_PlaceNewNodeAndTryToPlaceConnectingNode(point, ref remainingPlanets, previous, ref checkIfNotAllowed, ref allDone, level);

                    // The reverse direction, child back to parent, becomes the child's back angle
                    // for the next level.
                    int angleCheck = angle + 180;
                    if (angleCheck >= 360)
                        angleCheck -= 360;
                    newNodes.Add(Pair<Planet, int>.Create(thisNode, angleCheck));
                    // allDone ends this parent once the budget or its remaining child count is
                    // spent.
                    if (allDone)
                        break;
                }
            }

            nodes = newNodes;

        }

    }

    /// <summary>
    /// Places the node, and the initial charge down the pathway of the quad tree to the maximum depth
    /// </summary>
    private Planet XShapedMap_PlaceNewNodeAndTryToPlaceConnectingNode(ZenmevelPoint PointForNewNode, ref int NumberOfPlanetsToAllocate, Planet UnbloomedNode, ref int SubNodesToPlace, ref bool DoneWithThisNode, int DepthOfQuadTree)
    {
        // Places the outer node first, then links it to UnbloomedNode directly when the budget has
        // just run out or at depth 3 and beyond, and otherwise through one or two new intermediate
        // planets on the straight segment between them.
        Planet p = PlacePlanet(PointForNewNode);

        NumberOfPlanetsToAllocate--;

        // The last planet of the map is linked directly, and the caller's loop is told to stop.
        if (NumberOfPlanetsToAllocate <= 0)
        {
            UnbloomedNode.AddLinkedPlanet(p);
            DoneWithThisNode = true;
        }
        else if (DepthOfQuadTree >= 3)
        {
            UnbloomedNode.AddLinkedPlanet(p);
        }
        else 
        { 
            // Level-1 links are long (242), so when at least 2 planets remain they get two
            // intermediates at one third and two thirds of the way. Example: parent (512, 383) and
            // child (683, 554) give (568, 439) and (625, 496) with integer division.
            if (DepthOfQuadTree == 1 && NumberOfPlanetsToAllocate >= 2)
            { 
                ZenmevelPoint newCenter = ZenmevelPoint.Create((UnbloomedNode.GalaxyLocationOriginalCenter.X * 2 / 3) + p.GalaxyLocationOriginalCenter.X / 3, (UnbloomedNode.GalaxyLocationOriginalCenter.Y * 2 / 3) + p.GalaxyLocationOriginalCenter.Y / 3);
                Planet mid = PlacePlanet(newCenter);
                UnbloomedNode.AddLinkedPlanet(mid);

                ZenmevelPoint newCenter2 = ZenmevelPoint.Create(UnbloomedNode.GalaxyLocationOriginalCenter.X / 3 + (p.GalaxyLocationOriginalCenter.X * 2 / 3), UnbloomedNode.GalaxyLocationOriginalCenter.Y / 3 + (p.GalaxyLocationOriginalCenter.Y * 2 / 3));
                Planet mid2 = PlacePlanet(newCenter2);
                mid.AddLinkedPlanet(mid2);
                mid2.AddLinkedPlanet(p);

                NumberOfPlanetsToAllocate = NumberOfPlanetsToAllocate - 2;
            }
            else 
            { 
                //we are at the midpoint
                ZenmevelPoint newCenter = ZenmevelPoint.Create((UnbloomedNode.GalaxyLocationOriginalCenter.X + p.GalaxyLocationOriginalCenter.X) / 2, (UnbloomedNode.GalaxyLocationOriginalCenter.Y + p.GalaxyLocationOriginalCenter.Y) / 2);
                // Otherwise a single planet at the midpoint splits the link.
                Planet mid = PlacePlanet(newCenter);
                UnbloomedNode.AddLinkedPlanet(mid);
                mid.AddLinkedPlanet(p);

                NumberOfPlanetsToAllocate = NumberOfPlanetsToAllocate - 1;
            }

            // If the intermediates used up the budget, this parent is finished; otherwise its
            // remaining child count drops by one.
            if (NumberOfPlanetsToAllocate <= 0)
            {
                DoneWithThisNode = true;
            }
            else 
            { 
                SubNodesToPlace = SubNodesToPlace - 1;

                if (SubNodesToPlace <= 0)
                    DoneWithThisNode = true;
            }
        }

        // Returns the outer node, which the caller queues for further growth; the intermediates
        // never get children.
        return p;


    }

    /// <summary>
    /// Scatters black holes, asteroid belts and interstellar gas before any ordinary planet exists:
    /// at most 2 black holes, 1 belt and 4 gas clouds, each less likely the larger NumberOfPlanets
    /// is. It returns after 200 rolls in a row that pick no type, or stops after more than 1000
    /// failed placements in a row.
    /// </summary>
    private void PreRenderObstacles()
    {
        bool isBlackHole = false;
        bool isAsteroidBelt = false;
        bool isInterstellarGas = false;
        int blackHoleCount = 0, asteroidBeltCount = 0, interstellarGasCount = 0;
        int noTypeCount = 0;
        while (true)
        {
            hadHit = false;
            imageTypeAddendum = 1;
            isBlackHole = false;
            isAsteroidBelt = false;
            isInterstellarGas = false;
            // Types are tried in order: black hole, then belt, then gas, each needing its own roll
            // against NumberOfPlanets under its threshold; gas has the highest threshold.
            if (blackHoleCount <= 1 && mapRandom.Next(0, NumberOfPlanets) <= 9 )
                isBlackHole = true;
            else if ( !isBlackHole && asteroidBeltCount == 0 && mapRandom.Next(0, NumberOfPlanets) <= 18) //only want one of those - they're very long
                isAsteroidBelt = true;
            else if (!isBlackHole && !isAsteroidBelt && interstellarGasCount <= 3 && mapRandom.Next(0, NumberOfPlanets) <= 56) //4 is sufficient
                isInterstellarGas = true;

            // Keeps large obstacles away from the edges: the point is pulled in by 70 for a black
            // hole, 190 for a belt and 40 for gas. Example: a belt drawn at X 900 ends up at 984 -
            // 190 = 794.
            extraOffset = isBlackHole ? 70 : isAsteroidBelt ? 190 : isInterstellarGas ? 40 : 0;
            if (isBlackHole)
            {
                pType = PlanetType.BlackHole;
                blackHoleCount++;
            }
            else if (isAsteroidBelt)
            {
                pType = PlanetType.AsteroidBelt;
                imageTypeAddendum = mapRandom.Next(1, 9);
                asteroidBeltCount++;
                rotates = false;
            }
            else if (isInterstellarGas)
            {
                pType = PlanetType.InterstellarGas;
                imageTypeAddendum = mapRandom.Next(1, 2);
                interstellarGasCount++;
            }
            else
            {
                noTypeCount++;
                // Once every cap is reached no roll can pick a type, so this counter is what ends
                // the loop; any roll that picks a type resets it.
                if (noTypeCount > 200)
                    return;
                continue;
            }

            noTypeCount = 0;
            
            // Every try uses a fresh random point; obstacles are not stepped from lastPoint.
            randPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
            if (randPoint.X < 40 + extraOffset)
                 randPoint.X = 40 + extraOffset;
            if (randPoint.X > GALAXY_MAP_MAX_X_BASE_COORDINATE - extraOffset)
                randPoint.X = GALAXY_MAP_MAX_X_BASE_COORDINATE - extraOffset;
            if (randPoint.Y < 40 + extraOffset)
                randPoint.Y = 40 + extraOffset;
            if (randPoint.Y > GALAXY_MAP_MAX_Y_BASE_COORDINATE - extraOffset)
                randPoint.Y = GALAXY_MAP_MAX_Y_BASE_COORDINATE - extraOffset;

            if (!hadHit)
            {
                distanceBetween = 0;
                minDistanceBetween = 1000000;
                int checkRadius;
                foreach (Planet p in planets)
                {
                    // The clearance is the other planet's placement radius plus 120 for a black
                    // hole, 80 for a belt or 30 for gas.
                    checkRadius = p.GalaxyPlacementRadius + (isBlackHole ? 120 : isAsteroidBelt ? 80 : isInterstellarGas ? 30 : 24);
                    distanceBetween = Mat.ApproxDistanceBetweenPointsFast(randPoint, p.GalaxyLocationOriginalCenter, checkRadius);

                    if (distanceBetween < checkRadius)
                    {
                        hadHit = true;
                        hitCount++;
                        break;
                    }
                }
            }

            if (hadHit)
            {
                // Too many misses in a row abandons obstacle placement altogether.
                if (hitCount > 1000)
                {
                    break;
                }
            }
            else
            {
                rotates = true;
                // Belts and gas keep the imageTypeAddendum rolled above; black holes use the reset
                // value of 1.
                p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);

                mapRandom.Next(0, 360);

                lastPoint = randPoint;
                planetNumber++;
                hitCount = 0;
                obstacles.Add(p);
                // Since planetNumber and the cap each rose by one, the number of ordinary planets
                // still to place is unchanged.
                NumberOfPlanets++;//the array is a little unstable when being generated, so bump this up to compensate
            }
        }
    }

    /// <summary>
    /// Scatters planets across the map, alternating between runs that step 48 units from the last
    /// planet (tight) and runs at random spots, and mixes obstacles in as it goes. Realistic styles
    /// link each new ordinary planet when it is placed; Simple, Simple_Hubs and Realistic_Hubs then
    /// run a nearest-neighbor link pass at the end.
    /// </summary>
    private void RenderMethodOriginal()
    {
        // The first planet is always placed at a random spot, since makeTight starts false; after
        // it, branches drops to -1 and a mode and run length are drawn.
        int branches = 0;
        bool makeTight = false;
        bool isBlackHole = false;
        bool isAsteroidBelt = false;
        bool isInterstellarGas = false;
        int blackHoleCount = 0, asteroidBeltCount = 0, interstellarGasCount = 0;
        while (planetNumber < NumberOfPlanets)
        {
            int checkRadius;
            // Tight mode steps 48 units in a random direction from lastPoint, the last placed
            // planet; otherwise the point can be anywhere in the map box.
            if (makeTight)
            {
                FInt roll = (FInt)mapRandom.Next(0, 360);
                int xOffset = (48 * Mat.Cos(Mat.PI * roll / 180)).IntValue;
                int yOffset = (48 * Mat.Sin(Mat.PI * roll / 180)).IntValue;
                randPoint = ZenmevelPoint.Create(lastPoint.X + xOffset, lastPoint.Y + yOffset);
            }
            else
            {
                randPoint = ZenmevelPoint.Create(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
            }
            hadHit = false;
            imageTypeAddendum = 1;
            isBlackHole = false;
            isAsteroidBelt = false;
            isInterstellarGas = false;
            // The obstacle roll happens on every try, placed or not, but the counts rise only on
            // success, so the 2, 1 and 4 caps count placed obstacles.
            if (blackHoleCount <= 1 && mapRandom.Next(0, NumberOfPlanets) <= 9)
                isBlackHole = true;
            else if (!isBlackHole && asteroidBeltCount == 0 && mapRandom.Next(0, NumberOfPlanets) <= 18) //only want one of those - they're very long
                isAsteroidBelt = true;
            else if (!isBlackHole && !isAsteroidBelt && interstellarGasCount <= 3 && mapRandom.Next(0, NumberOfPlanets) <= 56) //4 is sufficient
                isInterstellarGas = true;

            extraOffset = isBlackHole ? 70 : isAsteroidBelt ? 190 : isInterstellarGas ? 40 : 0;
            if (randPoint.X < 40 + extraOffset)
                 randPoint.X = 40 + extraOffset;
            if (randPoint.X > GALAXY_MAP_MAX_X_BASE_COORDINATE - extraOffset)
                randPoint.X = GALAXY_MAP_MAX_X_BASE_COORDINATE - extraOffset;
            if (randPoint.Y < 40 + extraOffset)
                randPoint.Y = 40 + extraOffset;
            if (randPoint.Y > GALAXY_MAP_MAX_Y_BASE_COORDINATE - extraOffset)
                randPoint.Y = GALAXY_MAP_MAX_Y_BASE_COORDINATE - extraOffset;



            // The candidate slots are cleared for each try; the collision scan below fills them.
            shortestDistPlanet = null;
            shortestDistPlanet2 = null;
            shortestDistPlanet3 = null;
            if (!hadHit)
            {
                distanceBetween = 0;
                minDistanceBetween = 1000000;
                foreach (Planet p in planets)
                {
                    checkRadius = p.GalaxyPlacementRadius + (isBlackHole ? 120 : isAsteroidBelt ? 80 : isInterstellarGas ? 30 : 24);
                    distanceBetween = Mat.ApproxDistanceBetweenPointsFast(randPoint, p.GalaxyLocationOriginalCenter, checkRadius);

                    if (distanceBetween < checkRadius)
                    {
                        hadHit = true;
                        hitCount++;
                        break;
                    }
                    // Candidates must be ordinary and have fewer than maxPlanetLinks links. A new
                    // record pushes the older ones down, so shortestDistPlanet is the nearest and
                    // the other two are earlier, farther record holders, not necessarily the
                    // second and third nearest.
                    if (distanceBetween < minDistanceBetween && !p.IsObstacle && p.LinkedPlanets.Count < maxPlanetLinks)
                    {
                        minDistanceBetween = distanceBetween;
                        shortestDistPlanet3 = shortestDistPlanet2;
                        shortestDistPlanet2 = shortestDistPlanet;
                        shortestDistPlanet = p;
                    }
                }
            }

            // Tight runs switch to random spots after more than 1000 misses in a row; random spots
            // give up only after more than 100000.
            if (hadHit)
            {
                if (makeTight)
                {
                    if (hitCount > 1000)
                        makeTight = false;
                }
                else if (hitCount > 100000)
                {
                    //out of space; bail.
                    break;
                }
            }
            else
            {
                rotates = true;
                if (isBlackHole)
                {
                    pType = PlanetType.BlackHole;
                    blackHoleCount++;
                }
                else if (isAsteroidBelt)
                {
                    pType = PlanetType.AsteroidBelt;
                    imageTypeAddendum = mapRandom.Next(1, 9);
                    asteroidBeltCount++;
                    rotates = false;
                }
                else if (isInterstellarGas)
                {
                    pType = PlanetType.InterstellarGas;
                    imageTypeAddendum = mapRandom.Next(1, 2);
                    interstellarGasCount++;
                }
                else
                {
                    pType = PlanetType.BlackHole;
                    while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt || pType == PlanetType.InterstellarGas)
                        pType = (PlanetType)mapRandom.Next(1, 17);
                }
                p = Game.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);
                if (!p.IsObstacle)
                    rotates = false;

                // The unused draw keeps the mapRandom sequence the same, so the seed still maps to
                // the same layout.
                mapRandom.Next(0, 360);

                lastPoint = randPoint;
                planetNumber++;
                branches--;
                hitCount = 0;
                // When a run is used up, a roll of 30 or less on Next(0, 100) picks a tight run,
                // and a new run length is drawn.
                if (branches <= 0)
                {
                    makeTight = mapRandom.Next(0, 100) <= 30;
                    branches = mapRandom.Next(1, 16);
                }

                // Obstacles get no links here and raise NumberOfPlanets, so they don't count
                // toward the ordinary planets.
                if (p.IsObstacle)
                {
                    obstacles.Add(p);
                    NumberOfPlanets++;//the array is a little unstable when being generated, so bump this up to compensate
                }
                else if (Style == MapStyle.Realistic || Style == MapStyle.Realistic_Hubs)
                {
                    // Realistic styles link the new planet to its nearest candidate and, depending
                    // on further rolls, to the earlier record holders.
                    if (shortestDistPlanet != null)
                        p.AddLinkedPlanet(shortestDistPlanet);
                    if (shortestDistPlanet2 != null && mapRandom.Next(0, 1) > 0)
                        p.AddLinkedPlanet(shortestDistPlanet2);
                    if (shortestDistPlanet3 != null && mapRandom.Next(0, 2) > 0)
                        p.AddLinkedPlanet(shortestDistPlanet3);
                }
            }
        }


        //this section makes 'hub' links more frequently to closer planets
        if (Style == MapStyle.Simple || Style == MapStyle.Simple_Hubs || Style == MapStyle.Realistic_Hubs)
        {
            //do a final pass to set up all of the connections
            List<Planet> others = new List<Planet>();
            foreach (Planet p in planets)
            {
                others.Add(p);
            }
            // Simple tops each planet up to 5 links from at most the 4 nearest planets within 100;
            // hub styles go up to 8 links from at most the 8 nearest.
            foreach (Planet p in planets)
            {
                if (Style == MapStyle.Simple)
                {
                    if (p.LinkedPlanets.Count >= 5)
                        continue;
                }
                else
                {
                    if (p.LinkedPlanets.Count >= 8)
                        continue;
                }
                foreach (Planet o in others)
                {
                    if (o == p)
                        continue;
                    o.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(p.GalaxyLocationOriginalCenter, o.GalaxyLocationOriginalCenter);
                }
                // Re-sorted for each planet by WorkingInt, the distance to p just computed.
                others.Sort(delegate(Planet p1, Planet p2) { return p1.WorkingInt.CompareTo(p2.WorkingInt); });
                int on = 0;
                foreach (Planet o in others)
                {
                    on++;
                    if (Style == MapStyle.Simple)
                    {
                        if (on > 4 || p.LinkedPlanets.Count >= 5)
                            break;//off to save time
                    }
                    else
                    {
                        if (on > 8 || p.LinkedPlanets.Count >= 8)
                            break;//off to save time
                    }
                    // In sorted order, the first planet more than 100 away ends the scan.
                    if (o.WorkingInt > 100)
                        break;//off to save time
                    p.AddLinkedPlanet(o);
                }
            }
        }
    }

    /// <summary>
    /// Calculates the distance from planets to the specified starting planets. This pass only looks
    /// at neutral planets, so it's not terribly useful for multiplayer gameplay.
    /// </summary>
    public static void FindDistancesFromOtherPlanetsNeutral(params Planet[] StartingPlanets)
    {
        // Breadth-first hop count from StartingPlanets over LinkedPlanets, stored in
        // DistanceFromOtherPlanet; unreached planets keep -1. Each level is found by rescanning
        // every planet for those at currentSearch - 1, so each level costs a full scan.
        List<Planet> planets = Game.Instance.planets;
        foreach (Planet p in planets)
        {
            p.DistanceFromOtherPlanet = -1;
            p.HasFriendlyPathToOtherPlanet = false;
        }
        foreach (Planet p in StartingPlanets)
        {
            p.DistanceFromOtherPlanet = 0;
            p.HasFriendlyPathToOtherPlanet = true;
        }
        int currentSearch = 0;
        int workingCount = 1;
        // With stopAt at 3, at least three levels are scanned even when an early level adds
        // nothing.
        int stopAt = currentSearch + 3;//the +3 is important; sometimes you can miss things if you don't check a bit past end

        //the -1 check is to make it so that it always does at least one pass, in case we've in the meantime linked the arrays
        currentSearch = 0;
        workingCount = 1;
        // Runs while the last level found something, and in any case until stopAt.
        while (workingCount > 0 || currentSearch < stopAt)
        {
            currentSearch++;
            workingCount = 0;
            foreach (Planet p in planets)
            {
                // Obstacles are never expanded from, but a linked obstacle still gets a distance,
                // which ends that branch.
                if (p.IsObstacle)
                    continue;
                if (p.DistanceFromOtherPlanet == currentSearch - 1)
                {
                    foreach (Planet linked in p.LinkedPlanets)
                    {
                        // Only unset planets get a value, so each keeps the first, smallest level
                        // that reaches it.
                        if (linked.DistanceFromOtherPlanet < 0 )
                        {
                            linked.DistanceFromOtherPlanet = currentSearch;
                            workingCount++;
                        }
                    }
                }
            }
        }
    }

    

    /// <summary>
    /// Calculates the distance from planets to the planets not owned by the AIs
    /// </summary>
    public static void FindDistancesFromNonAIPlanetsSim()
    {
        // The same hop count, but seeded from every planet whose ControllingPlayer is below 8
        // rather than from a given list; those seeds also get HasFriendlyPathToOtherPlanet.
        List<Planet> planets = Game.Instance.planets;
        foreach (Planet p in planets)
        {
            if (p.ControllingPlayer < 8)
            {
                p.DistanceFromOtherPlanet = 0;
                p.HasFriendlyPathToOtherPlanet = true;
            }
            else
            {
                p.DistanceFromOtherPlanet = -1;
                p.HasFriendlyPathToOtherPlanet = false;
            }
        }
        int currentSearch = 0;
        int workingCount = 1;
        int stopAt = currentSearch + 3;//the +3 is important; sometimes you can miss things if you don't check a bit past end

        //the -1 check is to make it so that it always does at least one pass, in case we've in the meantime linked the arrays
        currentSearch = 0;
        workingCount = 1;
        while (workingCount > 0 || currentSearch < stopAt)
        {
            currentSearch++;
            workingCount = 0;
            foreach (Planet p in planets)
            {
                if (p.IsObstacle)
                    continue;
                if (p.DistanceFromOtherPlanet == currentSearch - 1)
                {
                    foreach (Planet linked in p.LinkedPlanets)
                    {
                        if (linked.DistanceFromOtherPlanet < 0 )
                        {
                            linked.DistanceFromOtherPlanet = currentSearch;
                            workingCount++;
                        }
                    }
                }
            }
        }
    }

    
    /// <summary>
    /// Calculates the distance from planets to the specified starting planets, 
    /// taking into account friendlyness. This does this twice so it can
    /// look for paths that are friendly first and then ones that are just traveled to.
    /// </summary>
    public static void FindDistancesFromOtherPlanetsNonSim(int PlayerToCheckFriendlinessFor, bool PreferFriendliness, bool RequireVisibility, params Planet[] StartingPlanets)
    {
        // Visibility is applied only for players numbered below 8.
        if ( RequireVisibility && PlayerToCheckFriendlinessFor >= 8 )
            RequireVisibility = false;
        List<Planet> planets = Game.Instance.planets;
        foreach (Planet p in planets)
        {
            p.DistanceFromOtherPlanet = -1;
            p.HasFriendlyPathToOtherPlanet = false;
        }
        foreach (Planet p in StartingPlanets)
        {
            p.DistanceFromOtherPlanet = 0;
            p.HasFriendlyPathToOtherPlanet = true;
        }
        int currentSearch = 0;
        int workingCount = 1;
        // First phase: a level-by-level search that, when PreferFriendliness is set, neither
        // expands from nor steps onto planets owned (ControllingPlayer above 0) by another team.
        // Every planet reached here gets HasFriendlyPathToOtherPlanet.
        while (workingCount > 0)
        {
            currentSearch++;
            workingCount = 0;
            foreach (Planet p in planets)
            {
                if (p.IsObstacle)
                    continue;
                if (RequireVisibility)
                {
                    if ( !p.KnownToHumans() )
                        continue;
                }

                // This also applies to the starting planets, so a start owned by another team does
                // not expand in this phase.
                if ( PreferFriendliness &&
                     p.ControllingPlayer > 0 &&
                     !Player.AreSameTeam( p.ControllingPlayer, PlayerToCheckFriendlinessFor ) )
                    continue;//only the first pass does this stuff

                if (p.DistanceFromOtherPlanet == currentSearch - 1)
                {
                    foreach (Planet linked in p.LinkedPlanets)
                    {
                        if (RequireVisibility)
                        {
                            if ( !linked.KnownToHumans() )
                                continue;
                        }

                        if (PreferFriendliness && linked.ControllingPlayer > 0 && !Player.AreSameTeam(linked.ControllingPlayer, PlayerToCheckFriendlinessFor))
                            continue;//only the first pass does this stuff

                        if (linked.DistanceFromOtherPlanet < 0)
                        {
                            linked.DistanceFromOtherPlanet = currentSearch;
                            linked.HasFriendlyPathToOtherPlanet = true;
                            workingCount++;
                        }
                        
                    }
                }
            }
        }

        // The second phase restarts at level 0 and finds nothing new on early levels, since the
        // first phase already set them; stopping no sooner than the last first-phase level + 3
        // keeps it scanning past the deepest level already set.
        int stopAt = currentSearch + 3;//the +3 is important; sometimes you can miss things if you don't check a bit past end

        //the -1 check is to make it so that it always does at least one pass, in case we've in the meantime linked the arrays
        currentSearch = 0;
        workingCount = 1;
        // Second phase: ignores ownership and fills in planets the first phase could not reach,
        // counting on from the levels already set, without setting HasFriendlyPathToOtherPlanet.
        // Example: a hostile planet next to a level-2 planet gets 3 here, and its flag stays
        // false.
        while (workingCount > 0 || currentSearch < stopAt)
        {
            currentSearch++;
            workingCount = 0;
            foreach (Planet p in planets)
            {
                if (p.IsObstacle)
                    continue;

                if (RequireVisibility)
                {
                    if (!p.KnownToHumans())
                        continue;
                }
                
                if (p.DistanceFromOtherPlanet == currentSearch - 1)
                {
                    foreach (Planet linked in p.LinkedPlanets)
                    {
                        if (RequireVisibility)
                        {
                            if ( !linked.KnownToHumans() )
                                continue;
                        }

                        if (linked.DistanceFromOtherPlanet < 0 )
                        {
                            linked.DistanceFromOtherPlanet = currentSearch;
                            workingCount++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Calculates the distance from planets to the specified starting planets,
    /// taking into account friendlyness. This does this twice so it can
    /// look for paths that are friendly first and then ones that are just traveled to.
    /// </summary>
    public static void FindDistancesFromOtherPlanetsSim(int PlayerToCheckFriendlinessFor, bool PreferFriendliness, bool RequireVisibility, params Planet[] StartingPlanets)
    {
        // Follows the same two phases as FindDistancesFromOtherPlanetsNonSim, step for step.
        if ( RequireVisibility && PlayerToCheckFriendlinessFor >= 8 )
            RequireVisibility = false;
        List<Planet> planets = Game.Instance.planets;
        foreach (Planet p in planets)
        {
            p.DistanceFromOtherPlanet = -1;
            p.HasFriendlyPathToOtherPlanet = false;
        }
        foreach (Planet p in StartingPlanets)
        {
            p.DistanceFromOtherPlanet = 0;
            p.HasFriendlyPathToOtherPlanet = true;
        }
        int currentSearch = 0;
        int workingCount = 1;
        while (workingCount > 0)
        {
            currentSearch++;
            workingCount = 0;
            foreach (Planet p in planets)
            {
                if (p.IsObstacle)
                    continue;
                if (RequireVisibility)
                {
                    if ( !p.KnownToHumans() )
                        continue;
                }

                if ( PreferFriendliness &&
                     p.ControllingPlayer > 0 &&
                     !Player.AreSameTeam( p.ControllingPlayer, PlayerToCheckFriendlinessFor ) )
                    continue;//only the first pass does this stuff

                if (p.DistanceFromOtherPlanet == currentSearch - 1)
                {
                    foreach (Planet linked in p.LinkedPlanets)
                    {
                        if (RequireVisibility)
                        {
                            if (!linked.KnownToHumans())
                                continue;
                        }

                        if (PreferFriendliness && linked.ControllingPlayer > 0 && !Player.AreSameTeam(linked.ControllingPlayer, PlayerToCheckFriendlinessFor))
                            continue;//only the first pass does this stuff

                        if (linked.DistanceFromOtherPlanet < 0)
                        {
                            linked.DistanceFromOtherPlanet = currentSearch;
                            linked.HasFriendlyPathToOtherPlanet = true;
                            workingCount++;
                        }
                    }
                }
            }
        }

        int stopAt = currentSearch + 3;//the +3 is important; sometimes you can miss things if you don't check a bit past end

        //the -1 check is to make it so that it always does at least one pass, in case we've in the meantime linked the arrays
        currentSearch = 0;
        workingCount = 1;
        while (workingCount > 0 || currentSearch < stopAt)
        {
            currentSearch++;
            workingCount = 0;
            foreach (Planet p in planets)
            {
                if (p.IsObstacle)
                    continue;

                if (RequireVisibility)
                {
                    if (!p.KnownToHumans())
                        continue;
                }

                if (p.DistanceFromOtherPlanet == currentSearch - 1)
                {
                    foreach (Planet linked in p.LinkedPlanets)
                    {
                        if (RequireVisibility)
                        {
                            if ( !linked.KnownToHumans() )
                                continue;
                        }

                        if (linked.DistanceFromOtherPlanet < 0)
                        {
                            linked.DistanceFromOtherPlanet = currentSearch;
                            workingCount++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Calculates the distance from planets to the specified starting planet, using current links.
    /// </summary>
    public static void FindDistancesFromFirstPlanet(Planet StartingPlanet)
    {
        // With no start, the previous DistanceFromFirstPlanet values are left as they were.
        if (StartingPlanet == null)
            return;

        //first, set all planets to a distance of -1 from the start.
        List<Planet> planets = Game.Instance.planets;
        // Level-by-level search into DistanceFromFirstPlanet with no minimum number of levels;
        // with a single start, the first level that adds nothing is also the end of what is
        // reachable.
        foreach (Planet p in planets)
            p.DistanceFromFirstPlanet = -1;
        StartingPlanet.DistanceFromFirstPlanet = 0;
        //now, populate the distances
        int currentSearch = 0;
        int workingCount = 1;
        while (workingCount > 0)
        {
            currentSearch++;
            workingCount = 0;
            foreach (Planet p in planets)
            {
                // Obstacles get a distance when reached but are never expanded from, so paths
                // never run through them.
                if (p.IsObstacle)
                    continue;
                if (p.DistanceFromFirstPlanet == currentSearch - 1)
                {
                    foreach (Planet linked in p.LinkedPlanets)
                    {
                        if (linked.DistanceFromFirstPlanet < 0 )
                        {
                            linked.DistanceFromFirstPlanet = currentSearch;
                            workingCount++;
                        }
                    }
                }
            }
        }
    }
    

    /// <summary>
    /// Ensures all planets can travel to ConnectedTo (which should be the central-most planet)
    /// through some means, even if it means going through an obstacle (since maps may not be randomly generated)
    /// </summary>
    public static void EnsureAllPlanetsConnectedTo( List<Planet> Obstacles, Planet ConnectedTo, MapStyle Style, bool ForceLink, bool Recalculate )
    {
        // Links every ordinary planet that has no path to ConnectedTo onto the reachable set, one
        // planet at a time in list order.
        List<Planet> planets = Game.Instance.planets;
        // Reachability is read from DistanceFromFirstPlanet, where -1 means cut off from
        // ConnectedTo; with a null ConnectedTo, the values from the last search stay.
        FindDistancesFromFirstPlanet(ConnectedTo);
        Planet shortestDistPlanet;
        bool hadIntersectionIssue = false;
        foreach (Planet disconnected in planets)
        {
            if (disconnected.DistanceFromFirstPlanet >= 0 || disconnected.IsObstacle )
                continue;
            else
            {
                shortestDistPlanet = null;
                // Realistic styles pick the nearest reachable ordinary planet whose segment to the
                // cut-off planet is unobstructed.
                if (Style == MapStyle.Realistic || Style == MapStyle.Realistic_Hubs)
                {
                    foreach (Planet planetToConsider in planets)
                    {
                        if (planetToConsider.IsObstacle || planetToConsider.DistanceFromFirstPlanet < 0 || planetToConsider == disconnected)
                            continue;
                        planetToConsider.WorkingInt = Mat.ApproxDistanceBetweenPointsFast(disconnected.GalaxyLocationOriginalCenter, planetToConsider.GalaxyLocationOriginalCenter);

                        if (shortestDistPlanet == null || shortestDistPlanet.WorkingInt > planetToConsider.WorkingInt)
                        {
                            //make sure there isn't an intersecting planet
                            hadIntersectionIssue = false;
                            foreach (Planet otherPlanet in planets)
                            {
                                if (otherPlanet == disconnected || otherPlanet == planetToConsider)
                                    continue;
                                if (Mat.LineIntersectsCircle(planetToConsider.GalaxyLocationOriginalCenter, disconnected.GalaxyLocationOriginalCenter, otherPlanet.GalaxyLocationOriginalCenter, otherPlanet.GalaxyBlockingRadius))
                                {
                                    hadIntersectionIssue = true;
                                    break;//only one such planet is required to horribly mess things up
                                }
                            }
                            if (!hadIntersectionIssue)
                            {
                                shortestDistPlanet = planetToConsider;
                            }
                        }

                    }
                }
                else if (Style == MapStyle.Simple || Style == MapStyle.Simple_Hubs || Style == MapStyle.EXP1_Spokes || Style == MapStyle.EXP1_Tree)
                {
                    // Simple, hub, Spokes and Tree styles refresh distances first, since a link
                    // made for an earlier planet may already have reached this one, then pick the
                    // reachable ordinary planet with the fewest links and a clear segment. Styles
                    // not named in either branch pick nothing here.
                    FindDistancesFromFirstPlanet(ConnectedTo);//we need to do this, because we're using a semi-volatile list technique below
                    if (disconnected.DistanceFromFirstPlanet >= 0)
                        continue;//was linked while we were doing one of the other planet links
                    foreach (Planet planetToConsider in planets)
                    {
                        if (planetToConsider.IsObstacle || planetToConsider.DistanceFromFirstPlanet < 0 || planetToConsider == disconnected )
                            continue;
                        // On equal link counts, the earlier planet in list order is kept.
                        if (shortestDistPlanet == null || shortestDistPlanet.LinkedPlanets.Count > planetToConsider.LinkedPlanets.Count)
                        {
                            //make sure there isn't an intersecting planet
                            hadIntersectionIssue = false;
                            foreach (Planet otherPlanet in planets)
                            {
                                if (otherPlanet == disconnected || otherPlanet == planetToConsider)
                                    continue;
                                if (Mat.LineIntersectsCircle(planetToConsider.GalaxyLocationOriginalCenter, disconnected.GalaxyLocationOriginalCenter, otherPlanet.GalaxyLocationOriginalCenter, otherPlanet.GalaxyBlockingRadius))
                                {
                                    hadIntersectionIssue = true;
                                    break;//only one such planet is required to horribly mess things up
                                }
                            }
                            if (!hadIntersectionIssue)
                            {
                                shortestDistPlanet = planetToConsider;
                            }
                        }

                    }
                }
                // ForceLink falls back to the reachable ordinary planet with the fewest links,
                // ignoring obstructions.
                if (shortestDistPlanet == null && ForceLink)
                {
                    foreach (Planet planetToConsider in planets)
                    {
                        if (planetToConsider.IsObstacle || planetToConsider.DistanceFromFirstPlanet < 0 || planetToConsider == disconnected)
                            continue;
                        if (shortestDistPlanet == null || shortestDistPlanet.LinkedPlanets.Count > planetToConsider.LinkedPlanets.Count)
                        {
                            shortestDistPlanet = planetToConsider;
                        }

                    }
                }
                if (shortestDistPlanet != null)
                {
                    shortestDistPlanet.AddLinkedPlanet(disconnected);
                    // Recalculate refreshes all distances, so planets hanging off the newly linked
                    // one count as reachable too. Otherwise only the linked planet gets the
                    // target's distance + 1; the rest of its cut-off group stays at -1 and may get
                    // links of its own.
                    if ( Recalculate )
                        FindDistancesFromFirstPlanet(ConnectedTo);//we need to do this, because we're using a semi-volatile list technique above
                    else
                        disconnected.DistanceFromFirstPlanet = shortestDistPlanet.DistanceFromFirstPlanet + 1;
                }
                else
                {
                    // With no target found, the planet stays cut off at -1.
                    disconnected.DistanceFromFirstPlanet = -1;
                }

            }
        }
    }

}
