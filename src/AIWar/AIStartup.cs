/*
 * Seeds one AI player's planets with their starting structures and units, and does nothing except
 * on the game host outside a tutorial. The work is split into sections. Each section is skipped
 * when the player's AIUnitCapturablePopulation already holds its key, and most end by calling
 * SetAICapture with that key, so a key marks a finished section rather than the type that was
 * built. Every purchase goes through AIBuyShip and every random choice draws from the shared
 * mapRandom, so results follow the seed and the exact order of draws. Scratch state carries across
 * sections: placement, first, the repeatedly shuffled planet lists, and DistanceFromOtherPlanet,
 * refreshed by FindDistancesFromOtherPlanetsSim.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AIWar
{
    public partial class AIStartup
    {
        /// <summary>
        /// Takes the AI player to populate and the map generator. It returns nothing and acts only
        /// through AIBuyShip and SetAICapture. Player numbers are compared with fixed values
        /// throughout: sections are gated on player 8 or player 9, and owner or home numbers from 0
        /// to 7 form the range collected as humanPlanets and tested for frontline neighbours.
        /// Because all randomness comes from mapRandom in a fixed order, inserting, removing or
        /// reordering any draw anywhere changes every later placement for the same seed.
        /// </summary>
        public static void CheckCapturablePopulation( Player player, MersenneTwister mapRandom )
        {
            // Clients and tutorials return before any draw is taken, so mapRandom is left
            // untouched on those paths.
            if (!Game.Instance.IsGameHost || Game.Instance.CurrentTutorial != null)
                return;

            // CapturableCategories refers to the same dictionary object as
            // player.AIBuyCategoriesBase. Only the mine-layer section reads it through this name;
            // every other section indexes AIBuyCategoriesBase directly.
            Dictionary<BuyCategory, Buy> CapturableCategories = player.AIBuyCategoriesBase;
            // Fixed at true, so the command-station block below always runs. The same value is
            // passed on to every SmallChanceToRandomlyAdd and PopulateFromList call.
            bool ignorePlanetRangeLimits = true;
            // aiPlanets gathers every planet whose owner is on this player's team, its own
            // included, and feeds the research-station passes. myPlanets holds only this player's
            // planets and is reshuffled by most sections. humanPlanets is handed to
            // FindDistancesFromOtherPlanetsSim before the distance filters.
            List<Planet> aiPlanets = new List<Planet>();
            List<Planet> myPlanets = new List<Planet>();
            List<Planet> humanPlanets = new List<Planet>();
            // Scratch list refilled by FillViableGoodCapturablesLocation before the passes that
            // iterate it. Calls that receive it later see whatever the most recent fill left, and
            // it stays empty if no fill ran during this call.
            List<Planet> candidateViableCapturables = new List<Planet>();

            // A single sweep sorts planets into the three lists. The tests are independent, so one
            // planet can appear in several lists: a planet owned by this player lands in myPlanets
            // and, if AreSameTeam holds for equal numbers, in aiPlanets too.
            foreach (Planet p in Game.Instance.planets)
            {
                if (p.ControllingPlayer == player.Number) myPlanets.Add(p);
                // Owners 0 through 7 form the human range. The same bounds reappear in the
                // frontline checks on PlayerHomePlanet further down.
                if (p.ControllingPlayer >= 0 && p.ControllingPlayer < 8) humanPlanets.Add(p);
                if (Player.AreSameTeam(p.ControllingPlayer, player.Number)) aiPlanets.Add(p);
            }

            // totalMetaLevel becomes the main scale for factories, labs, golems and fabricators.
            // It is derived from original home planets below, or taken from FalsePlayerCount.
            int totalMetaLevel = 0;
            // Starts at zero and ends as the highest AIDifficulty among all AI players, not only
            // this one. The first research-station pass reads it and skips its distance-2 station
            // when it reaches 7.
            FInt maxDifficultyLevel = Mat.Zero;

            foreach (Player p in Game.Instance.players)
            {
                if (p.Type == PlayerType.AI)
                {
                    if (p.AIDifficulty > maxDifficultyLevel)
                        maxDifficultyLevel = p.AIDifficulty;
                }
            }

            #region Universal Stuff
            #region General Stuff

            // Counts every planet flagged WasOriginallyHomePlanet, obstacles included.
            foreach (Planet p in Game.Instance.planets)
            {
                if (p.WasOriginallyHomePlanet) totalMetaLevel++;
            }

            totalMetaLevel -= 2; //Ignore the home planets for this
            // A positive FalsePlayerCount replaces the derived value outright. Otherwise a map
            // with four original home planets gives 4 - 2 = 2, and a map with only one gives -1.
            // Several caps below then work against a negative target, which some passes still meet
            // by buying one item before checking.
            if (Game.FalsePlayerCount > 0)
                totalMetaLevel = Game.FalsePlayerCount;

            // first is the retry flag of every rejection-sampling loop below, and placement is the
            // point handed to AIBuyShip. Both are shared by all sections and are reassigned before
            // each use, so no section relies on a value left by another.
            bool first = true;
            ZenmevelPoint placement = ZenmevelPoint.Create(0, 0);
            #endregion

            #region OCSs
            {
                // planetCount ignores obstacle planets. Besides feeding planetMod, it later gates
                // the devourer, trade-ship and Dyson golems (30 or more) and the rocketry silos
                // (20 or more).
                int planetCount = 0;
                foreach (Planet p in Game.Instance.planets)
                {
                    if (p.IsObstacle) continue;
                    planetCount++;
                }
                // planetMod shrinks counts on small maps. At 80 or more non-obstacle planets it
                // stays 1, while 40 planets give 40 / 80 = 0.5, which halves the science-lab and
                // data-center counts and the minimums passed to SmallChanceToRandomlyAdd.
                FInt planetMod = Mat.One;
                if (planetCount < 80)
                    planetMod = (FInt)planetCount / (FInt)80;
                if (ignorePlanetRangeLimits)
                {
                    foreach (Planet p in myPlanets)
                    {
                        #region Planets I own with no Command Station.  OCSs
                        // Only this player's planets that still lack an orbital command station
                        // get one here. Every later section skips planets whose
                        // OrbitalCommandStation is null, so which planets count as occupied is
                        // decided at this point.
                        if (p.OrbitalCommandStation == null)
                        {
                            first = true;
                            // FgResources acts as the obstacle set: the candidate point has to
                            // clear every entry in it.
                            List<OtherObject> otherObjects = p.FgResources;
                            int thisMinDistance = 0;
                            // Rejection sampling with no attempt limit. Each pass draws a point
                            // from Mat.GetRandomPointFromCircleCenter around the origin with
                            // bounds 600 and 51100, clears first, and sets it again if any
                            // resource is too close, so the loop ends only on a draw that clears
                            // them all.
                            while (first)
                            {
                                placement = Mat.GetRandomPointFromCircleCenter(mapRandom, ZenmevelPoint.Create(0, 0), 600, 51100);
                                first = false;

                                foreach (OtherObject o in otherObjects)
                                {
                                    // thisMinDistance stays 0 in this loop, so the distance ladder
                                    // always resolves to its first value, 8000. Any draw closer
                                    // than that to a resource, by the fast approximate distance,
                                    // is discarded and redrawn.
                                    if (Mat.ApproxDistanceBetweenPointsFast(o.LocationCenter, placement, -1) < (thisMinDistance < 3 ? 8000 : thisMinDistance < 5 ? 6000 : thisMinDistance < 10 ? 1200 : 600))
                                    {
                                        first = true;
                                        break;
                                    }
                                }
                            }
                            // The player's own home planet receives the home command station;
                            // every other owned planet gets an ordinary orbital command station at
                            // the sampled point.
                            if (p.PlayerHomePlanet == player.Number)
                            {
                                AIBuyShip(ForegroundObjectType.AIHomeCommandStation, player.Number, p.PlanetNumber, placement, -1, true);
                            }
                            else
                            {
                                AIBuyShip(ForegroundObjectType.OrbitalCommandStation, player.Number, p.PlanetNumber, placement, -1, true);
                            }
                        }
                        #endregion
                    }
                }

                #region SpC
                {
                    // Special-forces command posts, built once per player. The whole block is
                    // skipped when the player's capture population already has this key.
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.SpecialForcesCommandPost))
                    {
                        // Shuffling myPlanets with mapRandom decides which planets the capped
                        // budget below reaches first. Each shuffle consumes draws, which is why
                        // the count of shuffle calls cannot change without shifting everything
                        // placed afterwards.
                        Configuration.Randomize(myPlanets, mapRandom);
                        Configuration.Randomize(myPlanets, mapRandom);
                        Configuration.Randomize(myPlanets, mapRandom);
                        // planets.Count / 20 is integer division done before the FInt multiply.
                        // With 90 planets it gives 4, so difficulty 7 yields 28 posts. Any map
                        // under 20 planets gives 0, and the floor of 5 below then takes over.
                        int spCCount = (player.AIDifficulty * ((Game.Instance.planets.Count) / 20)).IntValue;
                        if (spCCount < 5) spCCount = 5;
                        int freeFromLoserPlanetLines = 0;
                        // tempPlanetCount starts at the number of owned planets but drops once per
                        // post bought, not per planet visited. It therefore falls faster than the
                        // planets still ahead, which pulls later planets back to one post each.
                        int tempPlanetCount = myPlanets.Count;
                        // Planets without a command station are passed over and cost neither
                        // budget nor draws.
                        foreach (Planet p in myPlanets)
                        {
                            if (p.OrbitalCommandStation != null)
                            {
                                // A planet takes two posts while the remaining budget exceeds
                                // tempPlanetCount, otherwise one. For example, a budget of 28 over
                                // 10 planets gives the first planets two each, until the falling
                                // counters cross.
                                freeFromLoserPlanetLines = (spCCount > tempPlanetCount ? 2 : 1);
                                // Rare bonus: a draw of 5 or less from Next(0, 1000) adds one more
                                // post here and raises the budget by one, so the extra post does
                                // not reduce what later planets receive.
                                if (mapRandom.Next(0, 1000) <= 5)
                                {
                                    freeFromLoserPlanetLines++;
                                    spCCount++;
                                }

                                #region Place
                                // Places this planet's share one post at a time. The overall
                                // budget is tested after every post, so a planet can end up with
                                // fewer posts than its share when the budget runs out.
                                while (freeFromLoserPlanetLines > 0)
                                {
                                    first = true;
                                    List<OtherObject> otherObjects = p.FgResources;
                                    // The command posts are read once per placed post. Rejection
                                    // below uses this list as it stands at that moment.
                                    List<ForegroundObject> commandPosts = p.CommandPosts;
                                    while (first)
                                    {
                                        // Candidates come from Mat.GetRandomPointFromCircleCenter
                                        // around the origin with bounds 45600 and 55100, a band
                                        // separate from the one used for the command stations.
                                        placement = Mat.GetRandomPointFromCircleCenter(mapRandom, ZenmevelPoint.Create(0, 0), 45600, 55100);
                                        //They can be bunched this time, since they will generally need multiple per planet if any.  But they should be away from the primary stuff...
                                        //Or other planets!

                                        first = false;

                                        foreach (OtherObject o in otherObjects)
                                        {
                                            // First rejection rule: within 600 of any resource.
                                            // The tests run in order and stop at the first
                                            // failure, each setting first again so another point
                                            // is drawn.
                                            if (Mat.ApproxDistanceBetweenPointsFast(o.LocationCenter, placement, 600) < 600)
                                            {
                                                first = true;
                                                break;
                                            }
                                        }

                                        if (!first)
                                        {
                                            // Second rule: within 4000 of this planet's orbital
                                            // command station, which is known to exist because the
                                            // enclosing test checked it.
                                            if (Mat.ApproxDistanceBetweenPointsFast(p.OrbitalCommandStation.LocationCenter, placement, 4000) < 4000)
                                            {
                                                first = true;
                                            }
                                        }

                                        if (!first)
                                        {
                                            // Third rule: within 4000 of any existing command post
                                            // on the planet.
                                            foreach (ForegroundObject cp in commandPosts)
                                            {
                                                if (Mat.ApproxDistanceBetweenPointsFast(cp.LocationCenter, placement, 4000) < 4000)
                                                {
                                                    first = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Buys the post at the accepted point; the per-planet share,
                                    // the overall budget and the planet counter then all drop by
                                    // one.
                                    AIBuyShip(ForegroundObjectType.SpecialForcesCommandPost, player.Number, p.PlanetNumber, placement, -1, true);
                                    freeFromLoserPlanetLines--;
                                    spCCount--;
                                    tempPlanetCount--;
                                    if (spCCount <= 0)
                                        break;
                                }
                                #endregion

                                // The inner break only leaves the post loop. This repeated test is
                                // what also ends the planet loop once the budget is spent, so
                                // remaining planets get no posts.
                                if (spCCount <= 0)
                                    break;
                            }
                        }

                        // Set even when nothing could be placed, for instance when no owned planet
                        // had a station, so the section is not retried.
                        SetAICapture(player, ForegroundObjectType.SpecialForcesCommandPost, true);
                    }
                }
                #endregion

                #region EvolvedCommands
                {
                    #region Build Evolved Commands
                    {
                        // Guard posts, run under the UnusedCommandPostOld key. That key only marks
                        // the section done; the built types come from the guard-post buy
                        // categories.
                        if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.UnusedCommandPostOld))
                        {
                            List<ForegroundObjectType> options = null;
                            // The base count per station is the integer part of the difficulty,
                            // capped at 7.
                            int guardsPerStation = player.AIDifficulty.IntValue;
                            if (guardsPerStation > 7)
                                guardsPerStation = 7;
                            // The core count is 1.5 times the base through Math.Round, which
                            // rounds halves to the even neighbour by default: base 7 gives 10.5 ->
                            // 10, and base 5 gives 7.5 -> 8.
                            int guardsPerStationCore = (int)Math.Round(guardsPerStation * 1.50);
                            int numToBuy = 0;
                            bool freeFromLoserPlanetLines = false;
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null)
                                {
                                    // The per-planet count scales the core count by
                                    // AIStrengthLevel read as a percentage, then is floored at the
                                    // base. For example, strength 150 with core 10 gives 15, while
                                    // strength 20 gives 2, which is raised to a base of 7.
                                    numToBuy = (int)Math.Round((p.AIStrengthLevel / 100.0) * guardsPerStationCore);
                                    if (numToBuy < guardsPerStation) numToBuy = guardsPerStation;
                                    // Core planets are set to exactly the core count, even if the
                                    // strength value was higher. Home planets are raised to it
                                    // only when below it, so a strong home planet keeps its larger
                                    // count.
                                    if (p.IsCoreAIPlanet || (p.PlayerHomePlanet >= 0 && numToBuy < guardsPerStationCore)) numToBuy = guardsPerStationCore;
                                    freeFromLoserPlanetLines = false;
                                    // Searches the linked planets for a home planet of owners 0 to
                                    // 7. Despite its name, the flag is true when such a neighbour
                                    // exists.
                                    foreach (Planet p2 in p.LinkedPlanets)
                                    {
                                        if (p2.PlayerHomePlanet >= 0 && p2.PlayerHomePlanet < 8)
                                        {
                                            freeFromLoserPlanetLines = true;
                                            break;
                                        }
                                    }
                                    // Frontline planets at difficulty below 10 that are neither
                                    // core, nor home, nor upgraded keep a third of their count by
                                    // integer division. 7 becomes 2, and a count of 2 becomes 0,
                                    // so those planets receive no guard post at all.
                                    if (freeFromLoserPlanetLines && player.AIDifficulty < 10 && !p.IsCoreAIPlanet && p.PlayerHomePlanet < 0 && p.AIUpgradeTechLevelAmount <= 0)
                                    {
                                        numToBuy /= 3; //Not as heavily defended!
                                    }
                                    options = null;
                                    // Picks the pool to draw from. Home planets take the core pool
                                    // and core planets the tier-V pool; the rest follow
                                    // AIOriginalTechLevel.
                                    if (p.PlayerHomePlanet >= 0)
                                    {
                                        options = player.AIBuyCategoriesBase[BuyCategory.AICoreGuardPosts].SubTypes;
                                    }
                                    else if (p.IsCoreAIPlanet)
                                    {
                                        options = player.AIBuyCategoriesBase[BuyCategory.AIGuardPostsV].SubTypes;
                                    }
                                    else
                                    {
                                        switch (p.AIOriginalTechLevel)
                                        {
                                            case 2:
                                                options = player.AIBuyCategoriesBase[BuyCategory.AIGuardPostsII].SubTypes;
                                                break;
                                            case 3:
                                                options = player.AIBuyCategoriesBase[BuyCategory.AIGuardPostsIII].SubTypes;
                                                break;
                                            case 4:
                                                options = player.AIBuyCategoriesBase[BuyCategory.AIGuardPostsIV].SubTypes;
                                                break;
                                            case 5:
                                                options = player.AIBuyCategoriesBase[BuyCategory.AIGuardPostsV].SubTypes;
                                                break;
                                            default://Should be 1
                                                options = player.AIBuyCategoriesBase[BuyCategory.AIGuardPostsI].SubTypes;
                                                break;
                                        }
                                    }
                                    // Falls back to the core pool whenever the branches above
                                    // leave options null.
                                    if (options == null)
                                    {
                                        options = player.AIBuyCategoriesBase[BuyCategory.AICoreGuardPosts].SubTypes;
                                    }

                                    // First pass: one post on each non-wormhole entry of
                                    // FgResources, in list order, until the count or the list runs
                                    // out. ii walks the list once and is never reset, so no
                                    // resource gets two posts from this pass.
                                    int ii = 0;
                                    List<OtherObject> otherObjects = p.FgResources;
                                    List<ForegroundObject> commandPosts;
                                    while (numToBuy > 0 && ii < otherObjects.Count)
                                    {
                                        if (otherObjects[ii].Type == ForegroundObjectType.Wormhole || otherObjects[ii].Type == ForegroundObjectType.WormholeAI)
                                        {
                                            // Skips a run of consecutive wormhole entries. If the
                                            // run reaches the end of the list, the pass ends,
                                            // since no resource is left to stand on.
                                            while (ii < otherObjects.Count && (otherObjects[ii].Type == ForegroundObjectType.Wormhole || otherObjects[ii].Type == ForegroundObjectType.WormholeAI))
                                            {
                                                ii++;
                                            }
                                            if (ii >= otherObjects.Count) break;
                                        }
                                        placement = otherObjects[ii].LocationCenter;
                                        // The type is drawn uniformly from the pool. Next(0,
                                        // Count) is used directly as a list index here and
                                        // throughout the method, which relies on its upper bound
                                        // being exclusive.
                                        AIBuyShip(options[mapRandom.Next(0, options.Count)], player.Number, p.PlanetNumber, placement, -1, true);
                                        ii++;
                                        numToBuy--;
                                    }
                                    // Posts left over once the resources run out are placed at
                                    // sampled points, but only on core, home or upgraded planets.
                                    // On any other planet the remainder is dropped without being
                                    // bought.
                                    if (p.IsCoreAIPlanet || p.PlayerHomePlanet >= 0 || p.AIUpgradeTechLevelAmount > 0)
                                    {
                                        while (numToBuy > 0)
                                        {
                                            first = true;
                                            // The resource and command-post lists are read again
                                            // before each leftover post.
                                            otherObjects = p.FgResources;
                                            commandPosts = p.CommandPosts;
                                            while (first)
                                            {
                                                // Same three rejection rules as the special-forces
                                                // posts (600 from resources, 4000 from the station
                                                // and from each command post), but sampled with
                                                // bounds 600 and 51100 like the command stations.
                                                placement = Mat.GetRandomPointFromCircleCenter(mapRandom, ZenmevelPoint.Create(0, 0), 600, 51100);
                                                first = false;

                                                foreach (OtherObject o in otherObjects)
                                                {
                                                    if (Mat.ApproxDistanceBetweenPointsFast(o.LocationCenter, placement, 600) < 600)
                                                    {
                                                        first = true;
                                                        break;
                                                    }
                                                }

                                                if (!first)
                                                {
                                                    if (Mat.ApproxDistanceBetweenPointsFast(p.OrbitalCommandStation.LocationCenter, placement, 4000) < 4000)
                                                    {
                                                        first = true;
                                                    }
                                                }

                                                if (!first)
                                                {
                                                    foreach (ForegroundObject cp in commandPosts)
                                                    {
                                                        if (Mat.ApproxDistanceBetweenPointsFast(cp.LocationCenter, placement, 4000) < 4000)
                                                        {
                                                            first = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            // A fresh pool draw for every leftover post, so one
                                            // planet can mix several guard-post types.
                                            AIBuyShip(options[mapRandom.Next(0, options.Count)], player.Number, p.PlanetNumber, placement, -1, true);
                                            numToBuy--;
                                        }
                                    }
                                }
                            }

                            // Set once after all planets, including when the player owns no planet
                            // with a station.
                            SetAICapture(player, ForegroundObjectType.UnusedCommandPostOld, true);
                        }
                    }
                    #endregion
                }
                #endregion

                #region Astrotrains
                {
                    // Astro-train stations. The key is set at the end of this block whether or not
                    // the AstroTrains plot is active for the player, so a player without the plot
                    // never gets another attempt at this section.
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.AstroTrainStation))
                    {
                        if (Game.Instance.Options.GetPlayerHasPlot(player.Number, AIPlot.AstroTrains))
                        {
                            // Shuffled before a capped pass, so the seed decides which planets
                            // carry stations.
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            // difficultyMult divides the planet count before the difficulty
                            // multiply, so larger values mean fewer stations. Raider-style types
                            // use 50, turtle-style types 20, the two racer types 5, Train_Master 1
                            // with two trains per station, and every other type keeps 30.
                            int difficultyMult = 30;
                            int trainsPerStation = 1;
                            switch (player.AIType)
                            {
                                case AIType.Vicious_Raider:
                                case AIType.Technologist_Raider:
                                case AIType.Mad_Bomber:
                                case AIType.Scorched_Earth:
                                case AIType.Attritioner:
                                case AIType.The_Tank:
                                case AIType.The_Core:
                                case AIType.NeinzulYoungster:
                                    difficultyMult = 50;
                                    break;
                                case AIType.Train_Master:
                                    difficultyMult = 1;
                                    trainsPerStation = 2;
                                    break;
                                case AIType.Experimentalist:
                                case AIType.Technologist_Sledge_Hammer:
                                case AIType.Entrenched_Homeworlder:
                                case AIType.Technologist_Homeworlder:
                                case AIType.Stealth_Master:
                                case AIType.Feeding_Parasite:
                                case AIType.Special_Forces_Captain:
                                case AIType.Counter_Spy:
                                case AIType.Shadow_Master:
                                    break;
                                case AIType.Turtle:
                                case AIType.Teleporter_Turtle:
                                case AIType.Peacemaker:
                                case AIType.Technologist_Turtle:
                                case AIType.ShieldNinny:
                                case AIType.GravDriller:
                                    difficultyMult = 20;
                                    break;
                                case AIType.StarfleetCommander:
                                case AIType.SpeedRacer:
                                    difficultyMult = 5;
                                    break;
                                case AIType.ZenithDescendant:
                                case AIType.Golemite:
                                default:
                                    break;
                            }

                            // Integer division comes first. 120 planets with mult 30 give 4, times
                            // difficulty 7 = 28 stations, while mult 50 gives 2 -> 14. Any result
                            // under 3 is raised to 3. Train_Master's mult of 1 gives planets times
                            // difficulty, which normally covers every owned planet with a station.
                            int astroTrainStationCount = (player.AIDifficulty * (Game.Instance.planets.Count / difficultyMult)).IntValue;
                            if (astroTrainStationCount < 3) astroTrainStationCount = 3;
                            // Train tier follows difficulty: 9 and up take pool III, 7 and 8 pool
                            // II, and lower levels pool I.
                            List<ForegroundObjectType> astroTrainTypes = player.AIBuyCategoriesBase[BuyCategory.AstroTrainsI].SubTypes;
                            if (player.AIDifficulty >= 9)
                                astroTrainTypes = player.AIBuyCategoriesBase[BuyCategory.AstroTrainsIII].SubTypes;
                            else if (player.AIDifficulty >= 7)
                                astroTrainTypes = player.AIBuyCategoriesBase[BuyCategory.AstroTrainsII].SubTypes;
                            foreach (Planet p in myPlanets)
                            {
                                // The budget is tested before each planet, and each planet holds
                                // at most one station, so the real count is also capped by planets
                                // with a command station.
                                if (astroTrainStationCount <= 0) break;
                                if (p.OrbitalCommandStation != null)
                                {
                                    first = true;
                                    List<OtherObject> otherObjects = p.FgResources;
                                    List<ForegroundObject> commandPosts = p.CommandPosts;
                                    while (first)
                                    {
                                        // Same band and rejection rules as the special-forces
                                        // posts; a planet already holding several posts has more
                                        // points rejected.
                                        placement = Mat.GetRandomPointFromCircleCenter(mapRandom, ZenmevelPoint.Create(0, 0), 45600, 55100);
                                        //They can be bunched this time, since they will generally need multiple per planet if any.  But they should be away from the primary stuff...
                                        //Or other planets!

                                        first = false;

                                        foreach (OtherObject o in otherObjects)
                                        {
                                            if (Mat.ApproxDistanceBetweenPointsFast(o.LocationCenter, placement, 600) < 600)
                                            {
                                                first = true;
                                                break;
                                            }
                                        }

                                        if (!first)
                                        {
                                            if (Mat.ApproxDistanceBetweenPointsFast(p.OrbitalCommandStation.LocationCenter, placement, 4000) < 4000)
                                            {
                                                first = true;
                                            }
                                        }

                                        if (!first)
                                        {
                                            foreach (ForegroundObject cp in commandPosts)
                                            {
                                                if (Mat.ApproxDistanceBetweenPointsFast(cp.LocationCenter, placement, 4000) < 4000)
                                                {
                                                    first = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Trains are bought at the station's own point, with one pool
                                    // draw per train: one train normally, two for Train_Master.
                                    AIBuyShip(ForegroundObjectType.AstroTrainStation, player.Number, p.PlanetNumber, placement, -1, true);
                                    for (int i = 0; i < trainsPerStation; i++)
                                    {
                                        AIBuyShip(astroTrainTypes[mapRandom.Next(0, astroTrainTypes.Count)], player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                    astroTrainStationCount--;
                                }
                            }
                        }

                        SetAICapture(player, ForegroundObjectType.AstroTrainStation, true);
                    }
                }
                #endregion

                #region R&T

                #region Place Mid Range Ones

                #region AdvancedFactories
                //AdvFacts (alone)
                {
                    // Advanced factories: a strict pass first, then a loop that relaxes the
                    // distance rule until the target is met or no planet can take more.
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.AdvancedFactory))
                    {
                        // Refreshes DistanceFromOtherPlanet against humanPlanets right before the
                        // distance filters below read it.
                        MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                        Configuration.Randomize(myPlanets, mapRandom);
                        Configuration.Randomize(myPlanets, mapRandom);
                        Configuration.Randomize(myPlanets, mapRandom);
                        // Refills candidateViableCapturables from the newly shuffled myPlanets.
                        // Both passes below walk that list, not myPlanets.
                        FillViableGoodCapturablesLocation(candidateViableCapturables, myPlanets);

                        // The target is totalMetaLevel, capped by the team's planet count and then
                        // by 4. For example, 2 meta levels on a 30-planet team gives 2, and 7 meta
                        // levels gives 4.
                        int targetedNumber = totalMetaLevel;
                        if (targetedNumber > aiPlanets.Count)
                            targetedNumber = aiPlanets.Count;
                        if (targetedNumber > 4)
                            targetedNumber = 4;
                        int factoriesMade = 0;

                        foreach (Planet p in candidateViableCapturables)
                        {
                            // Strict filter: at least 3 from the human planets, not a home planet
                            // and not a core planet.
                            if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 3 && p.PlayerHomePlanet < 0 && !p.IsCoreAIPlanet)
                            {
                                // Placement pattern used by most later sections: the orbital
                                // command station when the planet has no command posts, otherwise
                                // the location of one randomly drawn post. The post draw is
                                // skipped when there are none, so such planets use up one draw
                                // fewer.
                                if (p.CommandPosts.Count == 0)
                                    placement = p.OrbitalCommandStation.LocationCenter;
                                else
                                    placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                AIBuyShip(ForegroundObjectType.AdvancedFactory, player.Number, p.PlanetNumber, placement, -1, true);
                                factoriesMade++;
                                // The count is tested after the purchase, so one factory is bought
                                // whenever a planet qualifies, even when the target is 0 or
                                // negative.
                                if (factoriesMade >= targetedNumber)
                                    break;
                            }
                        }

                        //Guaranteed factories, gradually slim down our distance requirements...
                        int lastFactoryCount = -1;
                        // Relaxation trace. The first loop pass lowers distLevel to 1 and accepts
                        // distance 1 or more on non-home, non-core planets. The second lowers it
                        // to 0 and accepts any candidate with a station. From the third pass on,
                        // lastFactoryCount records the count before the pass, so the loop ends
                        // after a pass that buys nothing.
                        int distLevel = 2;
                        // Once distLevel is 0 or below, candidates are accepted again on every
                        // pass, so one planet can collect several factories before the target is
                        // met.
                        while (factoriesMade < targetedNumber && lastFactoryCount != factoriesMade)
                        {
                            // Reshuffled on every pass, so repeated passes spread in a different
                            // order.
                            Configuration.Randomize(candidateViableCapturables, mapRandom);
                            Configuration.Randomize(candidateViableCapturables, mapRandom);
                            Configuration.Randomize(candidateViableCapturables, mapRandom);
                            if (distLevel <= 0)
                                lastFactoryCount = factoriesMade; //Used to get out if we are already using this as our distance but still not getting enough
                            distLevel--;
                            foreach (Planet p in candidateViableCapturables)
                            {
                                if (p.OrbitalCommandStation != null)
                                {
                                    // With distLevel at 0 or below, only the station test above
                                    // still applies; home and core planets become eligible too.
                                    if ((distLevel <= 0 || (p.DistanceFromOtherPlanet >= distLevel && p.PlayerHomePlanet < 0 && !p.IsCoreAIPlanet)))
                                    {
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        AIBuyShip(ForegroundObjectType.AdvancedFactory, player.Number, p.PlanetNumber, placement, -1, true);
                                        factoriesMade++;
                                        if (factoriesMade >= targetedNumber)
                                            break;
                                    }
                                }
                            }
                        }

                        // Set after both passes, including the case where the target was already
                        // met by the first pass.
                        SetAICapture(player, ForegroundObjectType.AdvancedFactory, true);
                    }
                }
                #endregion

                #region Science Labs
                //SciLabs
                {
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.ScienceLab))
                    {
                        Configuration.Randomize(myPlanets, mapRandom);
                        Configuration.Randomize(myPlanets, mapRandom);
                        Configuration.Randomize(myPlanets, mapRandom);

                        // temp counts labs bought so far against the target below.
                        int temp = 0;
                        // totalMetaLevel scaled by planetMod and truncated: 4 x 0.5 = 2. The test
                        // after each purchase means at least one lab is bought if any owned planet
                        // has a station.
                        int numScienceLabs = (totalMetaLevel * planetMod).IntValue;

                        foreach (Planet p in myPlanets)
                        {
                            // No distance, home or core filter here; the shuffled order alone
                            // decides which stations receive labs.
                            if (p.OrbitalCommandStation != null)
                            {
                                if (p.CommandPosts.Count == 0)
                                    placement = p.OrbitalCommandStation.LocationCenter;
                                else
                                    placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                AIBuyShip(ForegroundObjectType.ScienceLab, player.Number, p.PlanetNumber, placement, -1, true);
                                temp++;
                                if (temp >= numScienceLabs) break;
                            }
                        }

                        SetAICapture(player, ForegroundObjectType.ScienceLab, true);
                    }
                }
                #endregion

                #region Data Centers
                //DatCens
                {
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.DataCenter))
                    {
                        // Refreshed again because the data-center filter reads
                        // DistanceFromOtherPlanet, and this section can run without the factory
                        // section before it.
                        MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                        Configuration.Randomize(myPlanets, mapRandom);
                        Configuration.Randomize(myPlanets, mapRandom);
                        Configuration.Randomize(myPlanets, mapRandom);

                        int temp = 0;
                        // Base count is 4 scaled by planetMod and truncated: 60 planets give 4 x
                        // 0.75 = 3, and under 20 planets it becomes 0, though the post-purchase
                        // test still lets one through.
                        int numDataCenters = (4 * planetMod).IntValue;

                        foreach (Planet p in myPlanets)
                        {
                            // Same strict filter as the factory's first pass: 3 or more from the
                            // human planets, not home, not core.
                            if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 3 && p.PlayerHomePlanet < 0 && !p.IsCoreAIPlanet)
                            {
                                if (p.CommandPosts.Count == 0)
                                    placement = p.OrbitalCommandStation.LocationCenter;
                                else
                                    placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                AIBuyShip(ForegroundObjectType.DataCenter, player.Number, p.PlanetNumber, placement, -1, true);
                                temp++;
                                if (temp >= numDataCenters) break;
                            }
                        }

                        // Percent chance per command post on core planets: 20 x planetMod, so 20
                        // on maps of 80 or more planets and 10 on a 40-planet map.
                        int chanceToDCCommandPosts = (20 * planetMod).IntValue;

                        foreach (Planet p in myPlanets)
                        {
                            // Only non-home core planets take part. Every one of their command
                            // posts rolls separately, with no cap on the total.
                            if (p.PlayerHomePlanet < 0 && p.IsCoreAIPlanet)
                            {
                                foreach (ForegroundObject o in p.CommandPosts)
                                {
                                    if (mapRandom.Next(0, 100) < chanceToDCCommandPosts)
                                    {
                                        // Placed at the post itself, passing the post's
                                        // FGObjectNumber where other purchases pass -1.
                                        AIBuyShip(ForegroundObjectType.DataCenter, player.Number, p.PlanetNumber, o.LocationCenter, o.FGObjectNumber, true);
                                        temp++;
                                    }
                                }
                            }
                        }

                        SetAICapture(player, ForegroundObjectType.DataCenter, true);
                    }
                }
                #endregion

                #region ARS
                //RarStas
                {
                    //These are not *quite* the farthest away, and also do not touch home planets or ancients
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.AdvancedResearchStation))
                    {
                        #region Earthmoon
                        //This guy needs to exactly 2 from anything, but not 3.  We'll do this first
                        if (player.Number == 9)
                        {
                            // The research stations below are placed only for player 9, yet the
                            // key is set after this block for any player reaching it.
                            MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                            Configuration.Randomize(aiPlanets, mapRandom);
                            Configuration.Randomize(aiPlanets, mapRandom);
                            Configuration.Randomize(aiPlanets, mapRandom);
                            // placedARSLocations is used as a set of planets holding a station
                            // from this block; it blocks repeat placements and lets the spread
                            // pass avoid neighbours.
                            Dictionary<Planet, bool> placedARSLocations = new Dictionary<Planet, bool>();
                            int countOfPlacedARSHere = 0;

                            // The candidate list is rebuilt from the shuffled team planets, not
                            // just this player's own.
                            FillViableGoodCapturablesLocation(candidateViableCapturables, aiPlanets);
                            // Only when every AI's difficulty is below 7: one station on the first
                            // candidate exactly 2 from the human planets, then the loop stops.
                            if (maxDifficultyLevel < 7) //Not for very hard games!
                            {
                                foreach (Planet p in candidateViableCapturables)
                                {
                                    if (p.DistanceFromOtherPlanet == 2)
                                    {
                                        placedARSLocations[p] = true;
                                        // The owner passed is a random player index from 8 up to
                                        // the end of the players array, not this player's number.
                                        AIBuyShip(ForegroundObjectType.AdvancedResearchStation, mapRandom.Next(8, Game.Instance.players.Length), p.PlanetNumber, placement, -1, true);
                                        countOfPlacedARSHere++;
                                        break;
                                    }
                                }
                            }
                        
                            // Spread pass: up to 5 stations in total, counting the one above, on
                            // candidates at distance 2 or more that are not home or core and have
                            // no linked planet already holding one.
                            bool hasARSLinks = false;
                            int targetedNumber = 5;
                            foreach (Planet p in candidateViableCapturables)
                            {
                                if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 2 && p.PlayerHomePlanet < 0 && !p.IsCoreAIPlanet && !placedARSLocations.ContainsKey(p))
                                {
                                    hasARSLinks = false;
                                    foreach (Planet p2 in p.LinkedPlanets)
                                    {
                                        if (placedARSLocations.ContainsKey(p2))
                                        {
                                            hasARSLinks = true;
                                            break;
                                        }
                                    }
                                    if (!hasARSLinks)
                                    {
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        placedARSLocations[p] = true;
                                        AIBuyShip(ForegroundObjectType.AdvancedResearchStation, mapRandom.Next(8, Game.Instance.players.Length), p.PlanetNumber, placement, -1, true);
                                        countOfPlacedARSHere++;
                                        if (countOfPlacedARSHere >= targetedNumber)
                                            break;
                                    }
                                }
                            }

                            // Fill pass, run only when the spread pass fell short. The neighbour
                            // rule is dropped but the distance floor rises to 3, and it again
                            // stops at 5 in total.
                            if (countOfPlacedARSHere < targetedNumber)
                            {
                                foreach (Planet p in candidateViableCapturables)
                                {
                                    if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 3 && p.PlayerHomePlanet < 0 && !p.IsCoreAIPlanet && !placedARSLocations.ContainsKey(p))
                                    {
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        placedARSLocations[p] = true;
                                        AIBuyShip(ForegroundObjectType.AdvancedResearchStation, mapRandom.Next(8, Game.Instance.players.Length), p.PlanetNumber, placement, -1, true);
                                        countOfPlacedARSHere++;
                                        if (countOfPlacedARSHere >= 5)
                                            break;
                                    }
                                }
                            }
                        }
                        #endregion
                        // Set for every player reaching this point, including those for which
                        // nothing above ran.
                        SetAICapture(player, ForegroundObjectType.AdvancedResearchStation, true);
                    }

                    #region AI RnT
                    // A second research-station allotment for player 9. It is not gated by a
                    // capture key and ends without a SetAICapture call.
                    if (player.Number == 9)
                    {
                        // Slot count: 5 minus the stations already held by all AI players. If any
                        // slots remain, the first human player's CommandShipsHome count (at least
                        // 1) is added and their UnlockedBonusShipTypes count subtracted. Example:
                        // AIs hold 2 -> 3, two command-ship homes -> 5, one unlocked bonus type ->
                        // 4.
                        int availableSlots = 5;
                        Player firstHuman = null;
                        foreach (Player p in Game.Instance.players)
                        {
                            // firstHuman is the first player of type Player in array order; only
                            // that player's counts feed the adjustment.
                            if (p.Type == PlayerType.Player && firstHuman == null)
                                firstHuman = p;
                            if (p.Type == PlayerType.AI && p.AdvancedResearchStations.Count > 0)
                                availableSlots -= p.AdvancedResearchStations.Count;
                        }
                        if (availableSlots > 0)
                        {
                            //We'd like at least 1 for each human player.  We have to compensate for any bonus ships we already have.  
                            int numHumans = firstHuman.CommandShipsHome.Count;
                            if (numHumans < 1) numHumans = 1;
                            availableSlots += numHumans;
                            availableSlots -= firstHuman.UnlockedBonusShipTypes.Count;
                        }

                        // Up to four passes, each looser than the one before, and each runs only
                        // while slots remain.
                        if (availableSlots > 0)
                        {
                            // A fresh set, separate from the one in the block above, so planets
                            // given a station there are not excluded here.
                            Dictionary<Planet, bool> placedARSLocations = new Dictionary<Planet, bool>();

                            bool hasARSLinks = false;
                            Configuration.Randomize(aiPlanets, mapRandom);
                            Configuration.Randomize(aiPlanets, mapRandom);
                            Configuration.Randomize(aiPlanets, mapRandom);
                            // Refilled from the newly shuffled team planets for the first pass.
                            FillViableGoodCapturablesLocation(candidateViableCapturables, aiPlanets);
                            foreach (Planet p in candidateViableCapturables)
                            {
                                // First pass: candidates 2 or more away, not home or core, with no
                                // neighbour already holding a station from this allotment.
                                if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 2 && p.PlayerHomePlanet < 0 && !p.IsCoreAIPlanet && !placedARSLocations.ContainsKey(p))
                                {
                                    hasARSLinks = false;
                                    foreach (Planet p2 in p.LinkedPlanets)
                                    {
                                        if (placedARSLocations.ContainsKey(p2))
                                        {
                                            hasARSLinks = true;
                                            break;
                                        }
                                    }
                                    if (!hasARSLinks)
                                    {
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        placedARSLocations[p] = true;
                                        AIBuyShip(ForegroundObjectType.AdvancedResearchStation, mapRandom.Next(8, Game.Instance.players.Length), p.PlanetNumber, placement, -1, true);
                                        availableSlots--;
                                        if (availableSlots <= 0)
                                            break;
                                    }
                                }
                            }

                            // Second pass over aiPlanets itself: distance 3 or more, not home or
                            // core, neighbours allowed.
                            if (availableSlots > 0)
                            {
                                Configuration.Randomize(aiPlanets, mapRandom);
                                Configuration.Randomize(aiPlanets, mapRandom);
                                Configuration.Randomize(aiPlanets, mapRandom);
                                foreach (Planet p in aiPlanets)
                                {
                                    if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 3 && p.PlayerHomePlanet < 0 && !p.IsCoreAIPlanet && !placedARSLocations.ContainsKey(p))
                                    {
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        placedARSLocations[p] = true;
                                        AIBuyShip(ForegroundObjectType.AdvancedResearchStation, mapRandom.Next(8, Game.Instance.players.Length), p.PlanetNumber, placement, -1, true);
                                        availableSlots--;
                                        if (availableSlots <= 0)
                                            break;
                                    }
                                }
                            }

                            // Third pass: any team planet with a station that has not received one
                            // from this allotment.
                            if (availableSlots > 0)
                            {
                                Configuration.Randomize(aiPlanets, mapRandom);
                                Configuration.Randomize(aiPlanets, mapRandom);
                                Configuration.Randomize(aiPlanets, mapRandom);
                                foreach (Planet p in aiPlanets)
                                {
                                    if (p.OrbitalCommandStation != null && !placedARSLocations.ContainsKey(p))
                                    {
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        placedARSLocations[p] = true;
                                        AIBuyShip(ForegroundObjectType.AdvancedResearchStation, mapRandom.Next(8, Game.Instance.players.Length), p.PlanetNumber, placement, -1, true);
                                        availableSlots--;
                                        if (availableSlots <= 0)
                                            break;
                                    }
                                }
                            }

                            // Last pass: sweeps all team planets with a station, repeats allowed.
                            // lastCount holds the slots at the start of each sweep, so a sweep
                            // that buys nothing ends the loop instead of spinning forever.
                            if (availableSlots > 0)
                            {
                                Configuration.Randomize(aiPlanets, mapRandom);
                                Configuration.Randomize(aiPlanets, mapRandom);
                                Configuration.Randomize(aiPlanets, mapRandom);
                                int lastCount = 0;
                                while (availableSlots > 0 && availableSlots != lastCount)
                                {
                                    lastCount = availableSlots;
                                    foreach (Planet p in aiPlanets)
                                    {
                                        if (p.OrbitalCommandStation != null)
                                        {
                                            if (p.CommandPosts.Count == 0)
                                                placement = p.OrbitalCommandStation.LocationCenter;
                                            else
                                                placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                            placedARSLocations[p] = true;
                                            AIBuyShip(ForegroundObjectType.AdvancedResearchStation, mapRandom.Next(8, Game.Instance.players.Length), p.PlanetNumber, placement, -1, true);
                                            availableSlots--;
                                            if (availableSlots <= 0)
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
                #endregion
                #region IonCannons
                //IonCans
                {
                    // Ion cannons under the IonCannonIII key, though tier II is built here as
                    // well; nothing is placed below difficulty 3.
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.IonCannonIII))
                    {
                        if (player.AIDifficulty >= 3)
                        {
                            // Cannon attempts per planet: 1, 2 at difficulty 9, 3 at difficulty
                            // 10.
                            int targetedPlanetsHere = 1;
                            if (player.AIDifficulty >= 9)
                                targetedPlanetsHere++;
                            if (player.AIDifficulty >= 10)
                                targetedPlanetsHere++;

                            bool freeFromLoserPlanetLines = false;
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null && p.ControllingPlayer == player.Number)
                                {
                                    freeFromLoserPlanetLines = false;
                                    foreach (Planet p2 in p.LinkedPlanets)
                                    {
                                        if (p2.PlayerHomePlanet >= 0 && p2.PlayerHomePlanet < 8)
                                        {
                                            freeFromLoserPlanetLines = true;
                                            break;
                                        }
                                    }
                                    // Planets linked to a home planet of owners 0 to 7 get no
                                    // cannons.
                                    if (!freeFromLoserPlanetLines)
                                    {
                                        // Each attempt draws its own location and chooses its tier
                                        // independently.
                                        for (int i = 0; i < targetedPlanetsHere; i++)
                                        {
                                            if (p.CommandPosts.Count == 0)
                                                placement = p.OrbitalCommandStation.LocationCenter;
                                            else
                                                placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                            // Tier III goes to home planets and to upgrade level
                                            // 2. Otherwise, core planets always take tier II, and
                                            // level-1 upgrades at difficulty 5 or more take it
                                            // when a draw exceeds 57 minus difficulty: at
                                            // difficulty 7 that is 51..99, 49 in 100. The draw is
                                            // taken only when the earlier conditions hold.
                                            // Anything else buys nothing on that attempt.
                                            if (p.PlayerHomePlanet >= 0 || p.AIUpgradeTechLevelAmount == 2)
                                            {
                                                AIBuyShip(ForegroundObjectType.IonCannonIII, player.Number, p.PlanetNumber, placement, -1, true);
                                            }
                                            else if (p.IsCoreAIPlanet || (p.AIUpgradeTechLevelAmount == 1 && player.AIDifficulty >= 5 && mapRandom.Next(0, 100) > 57 - player.AIDifficulty))
                                            {
                                                AIBuyShip(ForegroundObjectType.IonCannonII, player.Number, p.PlanetNumber, placement, -1, true);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        SetAICapture(player, ForegroundObjectType.IonCannonIII, true);
                    }
                }
                #endregion
                #endregion
                #endregion

                #region Place the local short range ones
                
                #region IonCannonsIVToVI
                {
                    // Tier IV cannons from difficulty 6, under their own key.
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.IonCannonIV))
                    {
                        if (player.AIDifficulty >= 6)
                        {
                            // The roll compares Next(0, 400) with difficulty x 10, inclusive:
                            // difficulty 6 passes on 0..60, 61 in 400, and difficulty 10 on 101 in
                            // 400.
                            int percent = (player.AIDifficulty * 10).IntValue;
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);

                            foreach (Planet p in myPlanets)
                            {
                                // The roll comes before the frontline test, so frontline planets
                                // still consume a draw even though they are then skipped.
                                if (p.OrbitalCommandStation != null && mapRandom.Next(0, 400) <= percent)
                                {
                                    bool freeFromLoserPlanetLines = false;
                                    foreach (Planet p2 in p.LinkedPlanets)
                                    {
                                        if (p2.PlayerHomePlanet >= 0 && p2.PlayerHomePlanet < 8)
                                        {
                                            freeFromLoserPlanetLines = true;
                                            break;
                                        }
                                    }
                                    if (!freeFromLoserPlanetLines)
                                    {
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        // One cannon per planet that passes both tests, placed by
                                        // the station-or-post rule.
                                        AIBuyShip(ForegroundObjectType.IonCannonIV, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.IonCannonIV, true);
                    }
                }

                {
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.IonCannonV))
                    {
                        // Tier V from difficulty 7.
                        if (player.AIDifficulty >= 7)
                        {
                            int percent = (player.AIDifficulty * 10).IntValue;
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);

                            foreach (Planet p in myPlanets)
                            {
                                // Next(0, 700) against difficulty x 10: 71 in 700 at difficulty 7,
                                // about one planet in ten.
                                if (p.OrbitalCommandStation != null && mapRandom.Next(0, 700) <= percent)
                                {
                                    bool freeFromLoserPlanetLines = false;
                                    foreach (Planet p2 in p.LinkedPlanets)
                                    {
                                        if (p2.PlayerHomePlanet >= 0 && p2.PlayerHomePlanet < 8)
                                        {
                                            freeFromLoserPlanetLines = true;
                                            break;
                                        }
                                    }
                                    if (!freeFromLoserPlanetLines)
                                    {
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        AIBuyShip(ForegroundObjectType.IonCannonV, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.IonCannonV, true);
                    }
                }
                {
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.IonCannonVI))
                    {
                        // Tier VI from difficulty 8.
                        if (player.AIDifficulty >= 8)
                        {
                            int percent = (player.AIDifficulty * 10).IntValue;
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);

                            foreach (Planet p in myPlanets)
                            {
                                // Next(0, 800) against difficulty x 10: 81 in 800 at difficulty 8,
                                // 101 in 800 at 10.
                                if (p.OrbitalCommandStation != null && mapRandom.Next(0, 800) <= percent)
                                {
                                    bool freeFromLoserPlanetLines = false;
                                    foreach (Planet p2 in p.LinkedPlanets)
                                    {
                                        if (p2.PlayerHomePlanet >= 0 && p2.PlayerHomePlanet < 8)
                                        {
                                            freeFromLoserPlanetLines = true;
                                            break;
                                        }
                                    }
                                    if (!freeFromLoserPlanetLines)
                                    {
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        AIBuyShip(ForegroundObjectType.IonCannonVI, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.IonCannonVI, true);
                    }
                }
                #endregion

                #region MRS
                {
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.MobileRepairStation))
                    {
                        // Mobile repair stations from difficulty 7.
                        if (player.AIDifficulty >= 7)
                        {
                            int percent = (player.AIDifficulty * 10).IntValue;
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);

                            foreach (Planet p in myPlanets)
                            {
                                // Next(0, 300) against difficulty x 10, inclusive: 71 in 300 at
                                // difficulty 7 and 101 in 300 at 10. No frontline rule applies.
                                if (p.OrbitalCommandStation != null && mapRandom.Next(0, 300) <= percent)
                                {
                                    if (p.CommandPosts.Count == 0)
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                    else
                                        placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                    AIBuyShip(ForegroundObjectType.MobileRepairStation, player.Number, p.PlanetNumber, placement, -1, true);
                                    // Each chosen planet receives the station plus 15 of one tug
                                    // type and 4 each of two more, 24 units at the same point.
                                    for (int i = 0; i < 15; i++)
                                    {
                                        AIBuyShip(ForegroundObjectType.SpaceTug33, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                    for (int i = 0; i < 4; i++)
                                    {
                                        AIBuyShip(ForegroundObjectType.SpaceTugStar33, player.Number, p.PlanetNumber, placement, -1, true);
                                        AIBuyShip(ForegroundObjectType.SpaceTugEngine66, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.MobileRepairStation, true);
                    }
                }
                #endregion

                #region Spider Turrets
                {
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.SpiderTurret))
                    {
                        // Spider turrets from difficulty 5.
                        if (player.AIDifficulty >= 5)
                        {
                            int percent = (player.AIDifficulty * 20).IntValue;
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);

                            foreach (Planet p in myPlanets)
                            {
                                // Next(0, 1200) against difficulty x 20: 101 in 1200 at difficulty
                                // 5, 201 in 1200 at 10.
                                if (p.OrbitalCommandStation != null && mapRandom.Next(0, 1200) <= percent)
                                {
                                    if (p.CommandPosts.Count == 0)
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                    else
                                        placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                    // Turret count is difficulty x 7, compared as FInt: 35 at
                                    // difficulty 5, all stacked at one point.
                                    for (int i = 0; i < player.AIDifficulty * 7; i++)
                                    {
                                        AIBuyShip(ForegroundObjectType.SpiderTurret, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.SpiderTurret, true);
                    }
                }
                #endregion

                #region Sniper Turrets
                {
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.SniperTurret))
                    {
                        if (player.AIDifficulty >= 5)
                        {
                            // Snipers use the same roll as spiders but a separate shuffle and
                            // separate draws, so one planet can get both, either or neither.
                            int percent = (player.AIDifficulty * 20).IntValue;
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);

                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null && mapRandom.Next(0, 1200) <= percent)
                                {
                                    if (p.CommandPosts.Count == 0)
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                    else
                                        placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                    // Difficulty x 12 snipers per chosen planet: 60 at difficulty
                                    // 5, 120 at 10.
                                    for (int i = 0; i < player.AIDifficulty * 12; i++)
                                    {
                                        AIBuyShip(ForegroundObjectType.SniperTurret, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.SniperTurret, true);
                    }
                }
                #endregion
                #endregion

                #region Heavy Defense
                #region Forcefields

                {
                    // Force fields need the heavy-defense option. The key is ForceFieldGenerator,
                    // while the built types are the AI force-field tiers chosen below.
                    if (Game.Instance.Options.HasHeavyDefense && !player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.ForceFieldGenerator))
                    {
                        if (player.AIDifficulty >= 3)
                        {
                            // numForceFields counts planets, not fields: difficulty 3 allows 6
                            // planets with 1 or 2 fields each.
                            int numForceFields = (player.AIDifficulty * 2).IntValue;
                            ForegroundObjectType type;
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            int forceFieldsOnPlanet = 0;

                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null)
                                {
                                    // Next(1, 3) yields 1 or 2, given the exclusive upper bound
                                    // the index draws rely on.
                                    forceFieldsOnPlanet = mapRandom.Next(1, 3);
                                    switch (p.AIOriginalTechLevel)
                                    {
                                        case 1:
                                            type = ForegroundObjectType.AIForceField;
                                            break;
                                        case 2:
                                            type = ForegroundObjectType.AIForceFieldII;
                                            break;
                                        default: //3
                                            type = ForegroundObjectType.AIForceFieldIII;
                                            break;
                                    }
                                    // Original home planets replace the tier with the core field.
                                    if (p.WasOriginallyHomePlanet)
                                    {
                                        type = ForegroundObjectType.CoreAIForceField;
                                    }
                                    // usedIndices keeps a planet's second field off the command
                                    // post used by the first. When every post is taken, the redraw
                                    // loop sets tempRand to -1 and the remaining fields are
                                    // dropped; with a single post, only one field is placed.
                                    Dictionary<int, bool> usedIndices = new Dictionary<int, bool>();
                                    int tempRand = 0;
                                    while (forceFieldsOnPlanet-- > 0)
                                    {
                                        // Without command posts both fields stack on the station,
                                        // since the used-index check applies only to posts.
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                        {
                                            tempRand = mapRandom.Next(0, p.CommandPosts.Count);
                                            while (usedIndices.ContainsKey(tempRand))
                                            {
                                                tempRand = mapRandom.Next(0, p.CommandPosts.Count);
                                                if (usedIndices.Count >= p.CommandPosts.Count)
                                                {
                                                    tempRand = -1;
                                                    break;
                                                }
                                            }
                                            if (tempRand < 0) break;
                                            usedIndices[tempRand] = true;
                                            placement = p.CommandPosts[tempRand].LocationCenter;
                                        }
                                        AIBuyShip(type, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                    // Decremented once per planet with a station, after its
                                    // fields, so the budget limits planets rather than fields.
                                    numForceFields--;
                                    if (numForceFields <= 0)
                                        break;
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.ForceFieldGenerator, true);
                    }
                }

                #endregion

                #region GravTurrs
                {
                    if (Game.Instance.Options.HasHeavyDefense && !player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.GravitationalTurret))
                    {
                        // Gravitational turrets: heavy defense and difficulty 7 or more, one
                        // planet per difficulty point, 1 or 2 turrets each, using the same
                        // post-picking rules as the force fields.
                        if (player.AIDifficulty >= 7)
                        {
                            int numGravitationalTurrets = player.AIDifficulty.IntValue;
                            ForegroundObjectType type;
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            int turretsOnPlanet = 0;

                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null)
                                {
                                    turretsOnPlanet = mapRandom.Next(1, 3);
                                    switch (p.AIOriginalTechLevel)
                                    {
                                        case 1:
                                            type = ForegroundObjectType.GravitationalTurret;
                                            break;
                                        case 2:
                                            type = ForegroundObjectType.GravitationalTurretII;
                                            break;
                                        default: //3
                                            type = ForegroundObjectType.GravitationalTurretIII;
                                            break;
                                    }
                                    // Original home planets are forced to tier III whatever their
                                    // tech level.
                                    if (p.WasOriginallyHomePlanet)
                                    {
                                        type = ForegroundObjectType.GravitationalTurretIII;
                                    }
                                    Dictionary<int, bool> usedIndices = new Dictionary<int, bool>();
                                    int tempRand = 0;
                                    while (turretsOnPlanet-- > 0)
                                    {
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                        {
                                            tempRand = mapRandom.Next(0, p.CommandPosts.Count);
                                            while (usedIndices.ContainsKey(tempRand))
                                            {
                                                tempRand = mapRandom.Next(0, p.CommandPosts.Count);
                                                if (usedIndices.Count >= p.CommandPosts.Count)
                                                {
                                                    tempRand = -1;
                                                    break;
                                                }
                                            }
                                            if (tempRand < 0) break;
                                            usedIndices[tempRand] = true;
                                            placement = p.CommandPosts[tempRand].LocationCenter;
                                        }
                                        AIBuyShip(type, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                    // Like the force fields, the budget falls per planet, so
                                    // difficulty 7 covers 7 planets and at most 14 turrets.
                                    numGravitationalTurrets--;
                                    if (numGravitationalTurrets <= 0)
                                        break;
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.GravitationalTurret, true);
                    }
                }
                #endregion

                #region Fortresses
                {
                    if (Game.Instance.Options.HasHeavyDefense && !player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.Fortress))
                    {
                        // Fortresses: heavy defense and difficulty 4 or more.
                        if (player.AIDifficulty >= 4)
                        {
                            // Percent for Next(0, 100), inclusive: 41 in 100 at difficulty 4, and
                            // at difficulty 10 every eligible planet passes.
                            int percent = (player.AIDifficulty * 10).IntValue;
                            ForegroundObjectType type;
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);

                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null)
                                {
                                    //Not based on num / etc.  Just purely by planet only
                                    switch (p.AIOriginalTechLevel)
                                    {
                                        // Levels 1 and 2 never get one and take no roll, because
                                        // the None test short-circuits first. Level 3 gets
                                        // Fortress, and every other level, 0 included, gets
                                        // FortressII.
                                        case 1:
                                        case 2:
                                            type = ForegroundObjectType.None;
                                            break;
                                        case 3:
                                            type = ForegroundObjectType.Fortress;
                                            break;
                                        default: //4 or higher, whatever
                                            type = ForegroundObjectType.FortressII;
                                            break;
                                    }

                                    if (type != ForegroundObjectType.None && mapRandom.Next(0, 100) <= percent)
                                    {
                                        // The home override applies only after a passed roll, so
                                        // an original home planet at level 1 or 2 still gets
                                        // nothing.
                                        if (p.WasOriginallyHomePlanet)
                                        {
                                            type = ForegroundObjectType.FortressII;
                                        }

                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        AIBuyShip(type, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.Fortress, true);
                    }
                }

                #endregion

                #endregion

                #region Tachyon Beam Emitter
                {
                    // Wormhole defenses under the TachyonBeamEmitter key: silos, turrets and mine
                    // fields at each wormhole. Runs at difficulty 4 or more, or for the
                    // Mine_Enthusiast type at any difficulty.
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.TachyonBeamEmitter))
                    {
                        if (player.AIDifficulty >= 4 || player.AIType == AIType.Mine_Enthusiast)
                        {
                            bool replaceWithEnthusiastTime = false;
                            foreach (Planet p in myPlanets)
                            {
                                // The ControllingPlayer test repeats what membership in myPlanets
                                // already implies.
                                if (p.OrbitalCommandStation != null && p.ControllingPlayer == player.Number)
                                {
                                    List<ForegroundObjectType> wormOptions;
                                    List<ForegroundObjectType> turrOptions;
                                    List<ForegroundObjectType> mineOptions;

                                    int minSilo;
                                    int maxSilo;
                                    int minTurr;
                                    int maxTurr;
                                    int minMine;
                                    int mineAmount;
                                    // buildMines is declared per planet and starts false. Only the
                                    // home/core and level-2 tiers set it true, and that choice
                                    // decides below whether a mined wormhole also gets silos and
                                    // turrets.
                                    bool buildMines = false;
                                    bool buildMilBase;
                                    // Percent chances: the first decides whether a wormhole is
                                    // defended at all, the second whether it gets a mine base.
                                    int percentageOfWormholeDefense = 100;
                                    int percentageOfTurretDefense = 30;

                                    // Four tiers by planet: home or core, upgrade level 2, upgrade
                                    // level 1, and the rest. Each sets the silo and turret pools,
                                    // the count ranges and the two percentages.
                                    if (p.PlayerHomePlanet >= 0 || p.IsCoreAIPlanet)
                                    {
                                        wormOptions = player.AIBuyCategoriesBase[BuyCategory.WormholeDefenseCore].SubTypes;
                                        turrOptions = player.AIBuyCategoriesBase[BuyCategory.TurretCore].SubTypes;
                                        // Home/core silos: minSilo is the integer effective
                                        // difficulty, and maxSilo is drawn once per planet from
                                        // that value up to just under twice it. Effective 8 gives
                                        // a minimum of 8 and a maximum between 8 and 15.
                                        minSilo = (player.StartupEffectiveAIDifficulty).IntValue;
                                        maxSilo = mapRandom.Next(minSilo, minSilo + player.StartupEffectiveAIDifficulty.IntValue);
                                        // minTurr scales AIDifficulty by a fixed FInt factor;
                                        // maxTurr is then drawn once per planet above it, by up to
                                        // the effective difficulty.
                                        minTurr = (player.AIDifficulty * FInt.FromParts(1, 500)).IntValue;
                                        maxTurr = mapRandom.Next(minTurr, minTurr + player.StartupEffectiveAIDifficulty.IntValue);
                                        minMine = player.StartupEffectiveAIDifficulty.IntValue;
                                        // mineAmount is the per-planet upper mine bound, drawn up
                                        // to 4 above minMine. The actual count per wormhole is
                                        // drawn later within that range.
                                        mineAmount = mapRandom.Next(minMine, minMine + 5);
                                        percentageOfWormholeDefense = 100;
                                        percentageOfTurretDefense = 30;
                                        buildMines = true;
                                    }
                                    else if (p.AIUpgradeTechLevelAmount == 2)
                                    {
                                        wormOptions = player.AIBuyCategoriesBase[BuyCategory.WormholeDefenseII].SubTypes;
                                        turrOptions = player.AIBuyCategoriesBase[BuyCategory.TurretIV].SubTypes;
                                        // Halved ranges: effective 8 gives minSilo 4 and maxSilo
                                        // drawn from 4 to 7.
                                        minSilo = (player.StartupEffectiveAIDifficulty / 2).IntValue;
                                        maxSilo = mapRandom.Next(minSilo, minSilo + (player.StartupEffectiveAIDifficulty / 2).IntValue);
                                        minTurr = (player.StartupEffectiveAIDifficulty / 2 * FInt.FromParts(1, 500)).IntValue;
                                        maxTurr = mapRandom.Next(minTurr, minTurr + (player.StartupEffectiveAIDifficulty / 2).IntValue);
                                        minMine = (player.StartupEffectiveAIDifficulty * FInt.FromParts(0, 800)).IntValue;
                                        mineAmount = mapRandom.Next(minMine, (minMine + 4));
                                        // 95 in 100 wormholes are defended and 20 in 100 get mines
                                        // on level-2 planets.
                                        percentageOfWormholeDefense = 95;
                                        percentageOfTurretDefense = 20;
                                        buildMines = true;
                                    }
                                    else if (p.AIUpgradeTechLevelAmount == 1)
                                    {
                                        wormOptions = player.AIBuyCategoriesBase[BuyCategory.WormholeDefenseI].SubTypes;
                                        turrOptions = player.AIBuyCategoriesBase[BuyCategory.TurretIII].SubTypes;
                                        // Thirds, truncated: effective 8 gives minSilo 2 and
                                        // maxSilo 2 or 3. buildMines stays false here, so a mine
                                        // base replaces the silos and turrets.
                                        minSilo = (player.StartupEffectiveAIDifficulty / 3).IntValue;
                                        maxSilo = mapRandom.Next(minSilo, minSilo + (player.StartupEffectiveAIDifficulty / 3).IntValue);
                                        minTurr = (player.StartupEffectiveAIDifficulty / 3 * FInt.FromParts(1, 500)).IntValue;
                                        maxTurr = mapRandom.Next(minTurr, minTurr + (player.StartupEffectiveAIDifficulty / 3).IntValue);
                                        minMine = (player.StartupEffectiveAIDifficulty * FInt.FromParts(0, 600)).IntValue;
                                        mineAmount = mapRandom.Next(minMine, (minMine + 3));
                                        percentageOfWormholeDefense = 80;
                                        percentageOfTurretDefense = 10;
                                    }
                                    else
                                    {
                                        // Unupgraded planets are defended only on a roll: at
                                        // difficulty 7 the draw must be 21 or less, 22 in 100.
                                        // Failing planets are skipped entirely.
                                        if (mapRandom.Next(0, 100) > player.AIDifficulty * 3) continue;
                                        wormOptions = player.AIBuyCategoriesBase[BuyCategory.WormholeDefenseI].SubTypes;
                                        turrOptions = player.AIBuyCategoriesBase[BuyCategory.TurretII].SubTypes;
                                        minSilo = (player.StartupEffectiveAIDifficulty / 4).IntValue;
                                        maxSilo = mapRandom.Next(minSilo, minSilo + (player.StartupEffectiveAIDifficulty / 4).IntValue);
                                        minTurr = (player.StartupEffectiveAIDifficulty / 4 * FInt.FromParts(1, 500)).IntValue;
                                        maxTurr = mapRandom.Next(minTurr, minTurr + (player.StartupEffectiveAIDifficulty / 4).IntValue);
                                        minMine = (player.StartupEffectiveAIDifficulty * FInt.FromParts(0, 400)).IntValue;
                                        mineAmount = mapRandom.Next(minMine, (minMine + 2));
                                        // On unupgraded planets only 30 in 100 wormholes are
                                        // defended, but 40 in 100 of those get mines.
                                        percentageOfWormholeDefense = 30;
                                        percentageOfTurretDefense = 40;
                                    }

                                    // The mine pool is shared by all tiers; only the counts
                                    // differ.
                                    mineOptions = player.AIBuyCategoriesBase[BuyCategory.Mines].SubTypes;

                                    // Mine_Enthusiast doubles both mine bounds; a range of 3 to 5
                                    // becomes 6 to 10.
                                    if (player.AIType == AIType.Mine_Enthusiast)
                                    {
                                        minMine *= 2;
                                        mineAmount *= 2;
                                    }

                                    // For AI types other than Mine_Enthusiast, a wormhole whose
                                    // roll exceeds percentageOfWormholeDefense is skipped before
                                    // its counts are drawn, so it consumes one draw only.
                                    foreach (OtherObject o in p.FgWormholes)
                                    {
                                        //Skip defense on some wormholes
                                        if (mapRandom.Next(0, 100) > percentageOfWormholeDefense)
                                        {
                                            //Special case!
                                            if (player.AIType == AIType.Mine_Enthusiast)
                                            {
                                                buildMines = false;
                                            }
                                            else continue;
                                        }

                                        placement = o.LocationCenter;

                                        // The +1 makes the planet's maximum reachable: a range of
                                        // 4 to 7 yields 4, 5, 6 or 7 silos at this wormhole.
                                        int thisSilo = mapRandom.Next(minSilo, maxSilo + 1);
                                        int thisTurr = mapRandom.Next(minTurr, maxTurr + 1);
                                        // Mine_Enthusiast always takes both the mine base and the
                                        // silo/turret branch; other types roll
                                        // percentageOfTurretDefense for the mine base.
                                        if (player.AIType == AIType.Mine_Enthusiast)
                                        {
                                            buildMilBase = true;
                                            buildMines = true;
                                        }
                                        else
                                        {
                                            //Some wormholes cannot get mines
                                            buildMilBase = (mapRandom.Next(0, 100) <= percentageOfTurretDefense);
                                        }
                                        // Unless both cloaking and mines are enabled, no wormhole
                                        // gets mines, and every defended wormhole takes the
                                        // silo-and-turret branch.
                                        if (!Game.Instance.Options.HasCloaking || !Game.Instance.Options.HasMines)
                                        {
                                            buildMilBase = false;
                                            buildMines = false;
                                        }

                                        // Silos and turrets are skipped only when a mine base is
                                        // chosen and buildMines is false. For other AI types that
                                        // means the level-1 and unupgraded tiers, where mines
                                        // replace them. Home/core and level-2 wormholes that win
                                        // the mine roll get both.
                                        if (!buildMilBase || buildMines)
                                        {
                                            if (wormOptions.Count > 0)
                                            {
                                                // One pool draw per silo, all placed on the
                                                // wormhole's own location.
                                                for (int i = 0; i < thisSilo; i++)
                                                {
                                                    AIBuyShip(wormOptions[mapRandom.Next(0, wormOptions.Count)], player.Number, p.PlanetNumber, placement, -1, true);
                                                }
                                            }
                                            else
                                                thisTurr += thisSilo; //No wormhole silos are made, so we need the defense instead!
                                            if (turrOptions.Count > 0)
                                            {
                                                ForegroundObjectType checkForTurret;
                                                for (int i = 0; i < thisTurr; i++)
                                                {
                                                    checkForTurret = turrOptions[mapRandom.Next(0, turrOptions.Count)];
                                                    // A drawn turret is bought only if the player has no
                                                    // UnitTypes entry for it or its AIPerPlanetShipCap
                                                    // is -1. Any other draw is dropped without a
                                                    // replacement, so fewer than thisTurr turrets may be
                                                    // placed.
                                                    if (!player.UnitTypes.ContainsKey(checkForTurret) ||
                                                        player.UnitTypes[checkForTurret].AIPerPlanetShipCap == -1) //We'll jump over per planet check
                                                    { 
                                                        AIBuyShip(checkForTurret, player.Number, p.PlanetNumber, placement, -1, true);
                                                    }
                                                }
                                            }
                                        }

                                        if (buildMilBase || replaceWithEnthusiastTime)
                                        {
                                            if (mineOptions.Count > 0)
                                            {
                                                // One mine type is drawn per wormhole and repeated.
                                                // The count is drawn from minMine to mineAmount
                                                // inclusive.
                                                ForegroundObjectType checkForMine = mineOptions[mapRandom.Next(0, mineOptions.Count)];
                                                int thisMine = mapRandom.Next(minMine, mineAmount + 1);
                                                if (!buildMilBase)
                                                { replaceWithEnthusiastTime = false; }
                                                for (int i = 0; i < thisMine; i++)
                                                {
                                                    AIBuyShip(checkForMine, player.Number, p.PlanetNumber, placement, -1, true);
                                                }
                                                if (player.AIType == AIType.Mine_Enthusiast)
                                                {
                                                    buildMines = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.TachyonBeamEmitter, true);
                    }
                }
                #endregion

                #region Wormhole command post
                {
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.WormholeCommandPost))
                    {
                        // Wormhole command posts: difficulty above 3, or one of five turtle-style
                        // types at any difficulty.
                        if (player.AIDifficulty > 3 || player.AIType == AIType.Turtle || player.AIType == AIType.ShieldNinny || player.AIType == AIType.GravDriller || player.AIType == AIType.Technologist_Turtle || player.AIType == AIType.Teleporter_Turtle)
                        {
                            int basePostsPerWormhole = 1;
                            // Base posts per wormhole: 1, or 2 for turtle-style types at
                            // difficulty 5 or more.
                            if (player.AIDifficulty >= 5)
                            {
                                switch (player.AIType)
                                {
                                    case AIType.Turtle:
                                    case AIType.Teleporter_Turtle:
                                    case AIType.Technologist_Turtle:
                                    case AIType.ShieldNinny:
                                    case AIType.GravDriller:
                                        basePostsPerWormhole = 2;
                                        break;
                                    default:
                                        break;
                                }
                            }

                            // Difficulty 8 or more adds one for every type, before the reset
                            // below.
                            if (player.AIDifficulty >= 8)
                                basePostsPerWormhole++;

                            // Raider-style types and a few others are forced back to 1, cancelling
                            // the difficulty bonus for them.
                            switch (player.AIType)
                            {
                                case AIType.Vicious_Raider:
                                case AIType.Technologist_Raider:
                                case AIType.Mad_Bomber:
                                case AIType.NeinzulYoungster:
                                case AIType.Experimentalist:
                                case AIType.StarfleetCommander:
                                case AIType.ZenithDescendant:
                                    basePostsPerWormhole = 1;
                                    break;
                                default:
                                    break;
                            }

                            int dupe = 0;
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null && p.ControllingPlayer == player.Number)
                                {
                                    // Per planet: the base, plus 3 on original home planets, plus
                                    // 1 on core planets. A turtle at difficulty 8 (base 3) on a
                                    // planet that is both gets 7 posts at each wormhole.
                                    dupe = basePostsPerWormhole;
                                    if (p.WasOriginallyHomePlanet)
                                        dupe += 3;
                                    if (p.IsCoreAIPlanet)
                                        dupe++;
                                    // No draws are made here, so this section does not shift the
                                    // random sequence.
                                    foreach (OtherObject o in p.FgWormholes)
                                    {
                                        placement = o.LocationCenter;
                                        for (int i = 0; i < dupe; i++)
                                        {
                                            AIBuyShip(ForegroundObjectType.WormholeCommandPost, player.Number, p.PlanetNumber, placement, -1, true);
                                        }
                                    }
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.WormholeCommandPost, true);
                    }
                }
                #endregion

                #region Mine Layers
                {
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.MineLayer))
                    {
                        // Rebuilder towers per planet: 3 at difficulty 10, 2 at 7 to 9, 1 at 4 to
                        // 6, none below. The section runs under the MineLayer key.
                        int towerAmount = (player.AIDifficulty >= 10 ? 3 :
                                (player.AIDifficulty >= 7 ? 2 :
                                (player.AIDifficulty >= 4 ? 1 : 0)));
                        if (towerAmount > 0)
                        {
                            foreach (Planet p in myPlanets)
                            {
                                // Only planets whose Units[0] lists enemy mines are chosen.
                                if (p.OrbitalCommandStation != null && p.Units[0].EnemyMines.Count != 0)
                                {
                                    placement = p.OrbitalCommandStation.LocationCenter;
                                    for (int i = 0; i < towerAmount; i++)
                                    {
                                        // The tower type is the first subtype of the
                                        // RemainsRebuilders category; every tower stacks at the
                                        // station.
                                        AIBuyShip(CapturableCategories[BuyCategory.RemainsRebuilders].SubTypes[0], player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.MineLayer, true);
                    }
                }
                #endregion
                #region Cloaking Towers etc
                {
                    // Stealth tachyon emitters when cloaking is enabled; the key is set whether or
                    // not the option is on.
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.StealthTachyonBeamEmitter))
                    {
                        if (Game.Instance.Options.HasCloaking)
                        {
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null && p.ControllingPlayer == player.Number)
                                {
                                    // Only home, core or upgraded planets, with one emitter placed
                                    // exactly on each wormhole.
                                    if (p.PlayerHomePlanet >= 0 || p.IsCoreAIPlanet || p.AIUpgradeTechLevelAmount > 0)
                                    {
                                        foreach (OtherObject o in p.FgWormholes)
                                        {
                                            AIBuyShip(ForegroundObjectType.StealthTachyonBeamEmitter, player.Number, p.PlanetNumber, o.LocationCenter, -1, true);
                                        }
                                    }
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.StealthTachyonBeamEmitter, true);
                    }
                }
                #endregion

                // noMorePlanetLimit lists types handed to SmallChanceToRandomlyAdd. The same list
                // is walked again at the very end to set each type's capture key.
                List<ForegroundObjectType> noMorePlanetLimit = new List<ForegroundObjectType>();
                #region Units without per planet limits
                {
                    // Six types are always present; twenty more are added when expansion 1 is
                    // enabled.
                    noMorePlanetLimit.Add(ForegroundObjectType.CaptiveHumanSettlement);
                    noMorePlanetLimit.Add(ForegroundObjectType.CounterSpy);
                    noMorePlanetLimit.Add(ForegroundObjectType.SuperFortress);
                    noMorePlanetLimit.Add(ForegroundObjectType.PlanetaryCloaker);
                    noMorePlanetLimit.Add(ForegroundObjectType.AttritionEmitter);
                    noMorePlanetLimit.Add(ForegroundObjectType.AITroopAccelerator);
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        noMorePlanetLimit.Add(ForegroundObjectType.RaidEngine);
                        noMorePlanetLimit.Add(ForegroundObjectType.AlarmPost);
                        noMorePlanetLimit.Add(ForegroundObjectType.AlarmPostSpecialForces);
                        noMorePlanetLimit.Add(ForegroundObjectType.ZenithPowerGenerator);
                        noMorePlanetLimit.Add(ForegroundObjectType.CoreWarheadInterceptor);
                        noMorePlanetLimit.Add(ForegroundObjectType.RadarJammer);
                        noMorePlanetLimit.Add(ForegroundObjectType.RadarJammerII);
                        noMorePlanetLimit.Add(ForegroundObjectType.PlanetaryShieldBooster);
                        noMorePlanetLimit.Add(ForegroundObjectType.PlanetaryShieldInhibitor);
                        noMorePlanetLimit.Add(ForegroundObjectType.InterplanetaryMunitionsBooster);
                        noMorePlanetLimit.Add(ForegroundObjectType.BlackHoleMachine);
                        noMorePlanetLimit.Add(ForegroundObjectType.GravityDrillStation);
                        noMorePlanetLimit.Add(ForegroundObjectType.ZenithReserveShipsI);
                        noMorePlanetLimit.Add(ForegroundObjectType.ZenithReserveShipsII);
                        noMorePlanetLimit.Add(ForegroundObjectType.ZenithReserveShipsIII);
                        noMorePlanetLimit.Add(ForegroundObjectType.ZenithReserveShipsIV);
                        noMorePlanetLimit.Add(ForegroundObjectType.ZenithReserveShipsV);
                        noMorePlanetLimit.Add(ForegroundObjectType.DistributionNode);
                        noMorePlanetLimit.Add(ForegroundObjectType.AICoProcessor);
                        noMorePlanetLimit.Add(ForegroundObjectType.AISuperTerminal);
                    }

                    // Shuffled so that the order of the SmallChanceToRandomlyAdd calls, and so the
                    // draws each one consumes, varies with the seed.
                    Configuration.Randomize(noMorePlanetLimit, mapRandom);
                    Configuration.Randomize(noMorePlanetLimit, mapRandom);
                    Configuration.Randomize(noMorePlanetLimit, mapRandom);

                    // Minimum counts scaled by planetMod and floored at 1. On a 40-planet map
                    // (0.5) they come to 2, 3, 4 and 6; on 80 or more, to 4, 6, 8 and 12.
                    int countSpyMin = (planetMod * 4).IntValue;
                    if (countSpyMin < 1) countSpyMin = 1;
                    int fortressMin = (planetMod * 6).IntValue;
                    if (fortressMin < 1) fortressMin = 1;
                    int cloakerMin = (planetMod * 8).IntValue;
                    if (cloakerMin < 1) cloakerMin = 1;
                    int superMin = (planetMod * 12).IntValue;
                    if (superMin < 1) superMin = 1;

                    // These calls run without any capture-key check. Several cases also need a
                    // difficulty or map size, and a skipped case still gets its key from the final
                    // loop.
                    foreach (ForegroundObjectType categoryType in noMorePlanetLimit)
                    {
                        switch (categoryType)
                        {
                            #region Human Settlement and Counter Spy
                            case ForegroundObjectType.CaptiveHumanSettlement:
                                // candidateViableCapturables passed here still holds whatever the
                                // most recent FillViableGoodCapturablesLocation call put in it,
                                // from the factory section or from the player-9 research stations.
                                // The counter-spy and distribution-node calls pass null instead.
                                SmallChanceToRandomlyAdd(ForegroundObjectType.CaptiveHumanSettlement, myPlanets, humanPlanets, mapRandom, player, 2, 2, 200, ignorePlanetRangeLimits, candidateViableCapturables, true, false);
                                break;
                            case ForegroundObjectType.CounterSpy:
                                SmallChanceToRandomlyAdd(ForegroundObjectType.CounterSpy, myPlanets, humanPlanets, mapRandom, player, 2, 2, 200, ignorePlanetRangeLimits, null, false, false);
                                break;
                            #endregion
                            #region SuperFortress
                            case ForegroundObjectType.SuperFortress:
                                SmallChanceToRandomlyAdd(ForegroundObjectType.SuperFortress, myPlanets, humanPlanets, mapRandom, player, 1, 2, 200, ignorePlanetRangeLimits, candidateViableCapturables, false, false);
                                break;
                            #endregion
                            #region Planetary Cloaker, Attrition Emitter
                            // Cloakers and attrition emitters need difficulty 4 or more; otherwise
                            // their cases buy nothing.
                            case ForegroundObjectType.PlanetaryCloaker:
                                if (player.AIDifficulty >= 4)
                                {
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.PlanetaryCloaker, myPlanets, humanPlanets, mapRandom, player, 2, 2, 200, ignorePlanetRangeLimits, candidateViableCapturables, false, false);
                                }
                                break;
                            case ForegroundObjectType.AttritionEmitter:
                                if (player.AIDifficulty >= 4)
                                {
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.AttritionEmitter, myPlanets, humanPlanets, mapRandom, player, 2, 2, 200, ignorePlanetRangeLimits, candidateViableCapturables, false, false);
                                }
                                break;
                            #endregion
                            #region Troop Accelerator
                            case ForegroundObjectType.AITroopAccelerator:
                                if (player.AIDifficulty >= 5)
                                {
                                    // Troop accelerators from difficulty 5, with the smallest
                                    // planetMod minimum.
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.AITroopAccelerator, myPlanets, humanPlanets, mapRandom, player, countSpyMin, 1, 150, ignorePlanetRangeLimits, candidateViableCapturables, false, false);
                                }
                                break;
                            #endregion
                            #region RaidEngine
                            case ForegroundObjectType.RaidEngine:
                                // Raid engines, alarm posts and special-forces alarm posts need
                                // difficulty 7 or more.
                                if (player.AIDifficulty >= 7)
                                {
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.RaidEngine, myPlanets, humanPlanets, mapRandom, player, cloakerMin, 2, 200, ignorePlanetRangeLimits, candidateViableCapturables, false, false);
                                }
                                break;
                            #endregion
                            #region Alarm Post
                            case ForegroundObjectType.AlarmPost:
                                if (player.AIDifficulty >= 7)
                                {
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.AlarmPost, myPlanets, humanPlanets, mapRandom, player, cloakerMin, 1, 200, ignorePlanetRangeLimits, candidateViableCapturables, false, false);
                                }
                                break;
                            #endregion
                            #region Special Forces Alarm Post, Power Generator, Core warhead interceptor
                            case ForegroundObjectType.AlarmPostSpecialForces:
                                if (player.AIDifficulty >= 7)
                                {
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.AlarmPostSpecialForces, myPlanets, humanPlanets, mapRandom, player, cloakerMin, 1, 200, ignorePlanetRangeLimits, candidateViableCapturables, false, false);
                                }
                                break;
                            case ForegroundObjectType.ZenithPowerGenerator:
                                // The power generator has no difficulty gate and passes 30 where
                                // most calls pass 200.
                                SmallChanceToRandomlyAdd(ForegroundObjectType.ZenithPowerGenerator, myPlanets, humanPlanets, mapRandom, player, countSpyMin, 2, 30, ignorePlanetRangeLimits, candidateViableCapturables, true, false);
                                break;
                            case ForegroundObjectType.CoreWarheadInterceptor:
                                SmallChanceToRandomlyAdd(ForegroundObjectType.CoreWarheadInterceptor, myPlanets, humanPlanets, mapRandom, player, cloakerMin, 1, 200, ignorePlanetRangeLimits, candidateViableCapturables, false, false);
                                // The interceptor case also feeds the orbital mass driver. That
                                // type is not in the list, so the final loop never sets its key.
                                SmallChanceToRandomlyAdd(ForegroundObjectType.OrbitalMassDriver, myPlanets, humanPlanets, mapRandom, player, cloakerMin, 1, 200, ignorePlanetRangeLimits, candidateViableCapturables, false, false);
                                break;
                            #endregion
                            #region RadarJammer
                            case ForegroundObjectType.RadarJammer:
                                // Radar jammers from difficulty 6, the second tier from difficulty
                                // 7.
                                if (player.AIDifficulty >= 6)
                                {
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.RadarJammer, myPlanets, humanPlanets, mapRandom, player, cloakerMin, 1, 200, ignorePlanetRangeLimits, candidateViableCapturables, false, false);
                                }
                                break;
                            #endregion
                            #region RadarJammer 2
                            case ForegroundObjectType.RadarJammerII:
                                if (player.AIDifficulty >= 7)
                                {
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.RadarJammerII, myPlanets, humanPlanets, mapRandom, player, countSpyMin, 1, 150, ignorePlanetRangeLimits, candidateViableCapturables, false, false);
                                }
                                break;
                            #endregion
                            #region Planetary Shield Booster and Inhibitor
                            case ForegroundObjectType.PlanetaryShieldBooster:
                                // Shield boosters and inhibitors need difficulty 5 or more.
                                if (player.AIDifficulty >= 5)
                                {
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.PlanetaryShieldBooster, myPlanets, humanPlanets, mapRandom, player, cloakerMin, 1, 200, ignorePlanetRangeLimits, candidateViableCapturables, false, false);
                                }
                                break;
                            case ForegroundObjectType.PlanetaryShieldInhibitor:
                                if (player.AIDifficulty >= 5)
                                {
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.PlanetaryShieldInhibitor, myPlanets, humanPlanets, mapRandom, player, cloakerMin, 1, 200, ignorePlanetRangeLimits, candidateViableCapturables, false, false);
                                }
                                break;
                            #endregion
                            #region Munitions Booster
                            case ForegroundObjectType.InterplanetaryMunitionsBooster:
                                if (player.AIDifficulty >= 7)
                                {
                                    // The only call here that passes true as the last argument.
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.InterplanetaryMunitionsBooster, myPlanets, humanPlanets, mapRandom, player, cloakerMin, 2, 200, ignorePlanetRangeLimits, candidateViableCapturables, false, true);
                                }
                                break;
                            #endregion
                            #region Black Hole
                            case ForegroundObjectType.BlackHoleMachine:
                                // Black hole machines from difficulty 5, gravity drill stations
                                // from difficulty 4.
                                if (player.AIDifficulty >= 5)
                                {
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.BlackHoleMachine, myPlanets, humanPlanets, mapRandom, player, cloakerMin, 1, 200, ignorePlanetRangeLimits, candidateViableCapturables, false, false);
                                }
                                break;
                            #endregion
                            #region Gravity Drill
                            case ForegroundObjectType.GravityDrillStation:
                                if (player.AIDifficulty >= 4)
                                {
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.GravityDrillStation, myPlanets, humanPlanets, mapRandom, player, countSpyMin, 1, 200, ignorePlanetRangeLimits, candidateViableCapturables, true, false);
                                }
                                break;
                            #endregion
                            #region Reserve Ship Base
                            case ForegroundObjectType.ZenithReserveShipsI:
                                SmallChanceToRandomlyAdd(ForegroundObjectType.ZenithReserveShipsI, myPlanets, humanPlanets, mapRandom, player, fortressMin, 1, 50, ignorePlanetRangeLimits, candidateViableCapturables, true, false);
                                break;
                            case ForegroundObjectType.ZenithReserveShipsII:
                                SmallChanceToRandomlyAdd(ForegroundObjectType.ZenithReserveShipsII, myPlanets, humanPlanets, mapRandom, player, countSpyMin, 1, 75, ignorePlanetRangeLimits, candidateViableCapturables, true, false);
                                break;
                            case ForegroundObjectType.ZenithReserveShipsIII:
                                SmallChanceToRandomlyAdd(ForegroundObjectType.ZenithReserveShipsIII, myPlanets, humanPlanets, mapRandom, player, countSpyMin, 1, 100, ignorePlanetRangeLimits, candidateViableCapturables, true, false);
                                break;
                            case ForegroundObjectType.ZenithReserveShipsIV:
                                SmallChanceToRandomlyAdd(ForegroundObjectType.ZenithReserveShipsIV, myPlanets, humanPlanets, mapRandom, player, countSpyMin, 1, 150, ignorePlanetRangeLimits, candidateViableCapturables, true, false);
                                break;
                            case ForegroundObjectType.ZenithReserveShipsV:
                                SmallChanceToRandomlyAdd(ForegroundObjectType.ZenithReserveShipsV, myPlanets, humanPlanets, mapRandom, player, countSpyMin, 1, 200, ignorePlanetRangeLimits, candidateViableCapturables, true, false);
                                break;
                            #endregion
                            #region Distribution Node
                            case ForegroundObjectType.DistributionNode:
                                // Distribution nodes get three separate calls with identical
                                // arguments.
                                SmallChanceToRandomlyAdd(ForegroundObjectType.DistributionNode, myPlanets, humanPlanets, mapRandom, player, superMin, 1, 40, ignorePlanetRangeLimits, null, false, false);
                                SmallChanceToRandomlyAdd(ForegroundObjectType.DistributionNode, myPlanets, humanPlanets, mapRandom, player, superMin, 1, 40, ignorePlanetRangeLimits, null, false, false);
                                SmallChanceToRandomlyAdd(ForegroundObjectType.DistributionNode, myPlanets, humanPlanets, mapRandom, player, superMin, 1, 40, ignorePlanetRangeLimits, null, false, false);
                                break;
                            #endregion
                            #region CO-Processor, Super Term
                            case ForegroundObjectType.AICoProcessor:
                                // Co-processors need 40 or more planets in total, obstacles
                                // included.
                                if (Game.Instance.planets.Count >= 40)
                                {
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.AICoProcessor, myPlanets, humanPlanets, mapRandom, player, 2, 1, 9, ignorePlanetRangeLimits, candidateViableCapturables, true, false);
                                }
                                break;
                            case ForegroundObjectType.AISuperTerminal:
                                // The super terminal also needs 40 planets and is offered only to
                                // player 8.
                                if (Game.Instance.planets.Count >= 40 && player.Number == 8)
                                {
                                    SmallChanceToRandomlyAdd(ForegroundObjectType.AISuperTerminal, myPlanets, humanPlanets, mapRandom, player, 1, 1, 20, ignorePlanetRangeLimits, candidateViableCapturables, true, false);
                                }
                                break;
                        #endregion
                        }
                    }

                    // Broken golems, expansion 1 only, built only for player 8. The key is set for
                    // any player reaching this block while the expansion is on.
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) && !player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.ArmoredGolemBroken))
                    {
                        if (player.Number == 8)
                        {
                            // Refreshed before the distance filter in the first golem pass.
                            MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);

                            // Seven broken-golem types to choose from; the list is reshuffled
                            // before every pick.
                            List<ForegroundObjectType> options = new List<ForegroundObjectType>();
                            options.Add(ForegroundObjectType.ArmoredGolemBroken);
                            options.Add(ForegroundObjectType.ArtilleryGolemBroken);
                            options.Add(ForegroundObjectType.BlackWidowGolemBroken);
                            options.Add(ForegroundObjectType.RegeneratorGolemBroken);
                            options.Add(ForegroundObjectType.CursedGolemBroken);
                            options.Add(ForegroundObjectType.HiveGolemBroken);
                            options.Add(ForegroundObjectType.BotnetGolemBroken);

                            // Three quarters of totalMetaLevel, integer-truncated, at least 3: 5
                            // gives 15 / 4 = 3, and 8 gives 6.
                            int minOfType = (totalMetaLevel * 3) / 4;
                            if (minOfType < 3) minOfType = 3;

                            int created = 0;
                            // lastBuilt and thisBuild both start as None, so the first redraw loop
                            // always runs at least once.
                            ForegroundObjectType lastBuilt = ForegroundObjectType.None;
                            ForegroundObjectType thisBuild = ForegroundObjectType.None;
                            foreach (Planet p in myPlanets)
                            {
                                // Strict pass: 3 or more from human planets, not home, not core.
                                if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 3 && p.PlayerHomePlanet < 0 && !p.IsCoreAIPlanet)
                                {
                                    Configuration.Randomize(options, mapRandom);
                                    Configuration.Randomize(options, mapRandom);
                                    Configuration.Randomize(options, mapRandom);
                                    if (p.CommandPosts.Count == 0)
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                    else
                                        placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                    // Redraws until the type differs from the previous golem, so
                                    // no two consecutive golems share a type, even across the two
                                    // passes.
                                    while (thisBuild == lastBuilt)
                                    {
                                        thisBuild = options[mapRandom.Next(0, options.Count)];
                                    }
                                    AIBuyShip(thisBuild, player.Number, p.PlanetNumber, placement, -1, true);
                                    lastBuilt = thisBuild;
                                    created++;
                                    if (created >= minOfType) break;
                                }
                            }

                            // Same relaxation as the advanced factories. Here, though, the middle
                            // pass tests only distance and home, so core planets can already
                            // qualify at distance 1.
                            int lastCount = -1;
                            int distLevel = 2;
                            while (created < minOfType && lastCount != created)
                            {
                                Configuration.Randomize(myPlanets, mapRandom);
                                Configuration.Randomize(myPlanets, mapRandom);
                                Configuration.Randomize(myPlanets, mapRandom);
                                if (distLevel <= 0)
                                    lastCount = created; //Used to get out if we are already using this as our distance but still not getting enough
                                distLevel--;
                                foreach (Planet p in myPlanets)
                                {
                                    if (p.OrbitalCommandStation != null)
                                    {
                                        // With distLevel at 0 or below any planet with a station
                                        // is accepted, and repeated passes can stack several
                                        // golems on one planet.
                                        if ((distLevel <= 0 || (p.DistanceFromOtherPlanet >= distLevel && p.PlayerHomePlanet < 0)))
                                        {
                                            Configuration.Randomize(options, mapRandom);
                                            Configuration.Randomize(options, mapRandom);
                                            Configuration.Randomize(options, mapRandom);
                                            if (p.CommandPosts.Count == 0)
                                                placement = p.OrbitalCommandStation.LocationCenter;
                                            else
                                                placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                            while (thisBuild == lastBuilt)
                                            {
                                                thisBuild = options[mapRandom.Next(0, options.Count)];
                                            }
                                            AIBuyShip(thisBuild, player.Number, p.PlanetNumber, placement, -1, true);
                                            lastBuilt = thisBuild;
                                            created++;
                                            if (created >= minOfType) break;
                                        }
                                    }
                                }
                            }
                        }

                        SetAICapture(player, ForegroundObjectType.ArmoredGolemBroken, true);
                    }
                }
                #endregion
                #region Per Faction Industry

                #region Armor Ships
                {
                    // Armor-ship fabricators, only for player 8.
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.CoreArmorShipFabricator))
                    {
                        if (player.Number == 8)
                        {
                            Dictionary<int, List<ForegroundObjectType>> armorShips = new Dictionary<int, List<ForegroundObjectType>>();
                            List<List<ForegroundObjectType>> armorShipCategory = new List<List<ForegroundObjectType>>();
                            // Scans every prototype for those whose LoadedNameType is this
                            // fabricator and whose BuildLimitedToType appears in the subtypes of
                            // its first buy category.
                            foreach (ForegroundObject fgPrototype in DatabaseContent.FgPrototypes.Values)
                            {
                                if (fgPrototype.UnitData != null && fgPrototype.UnitData.LoadedNameType == ForegroundObjectType.CoreArmorShipFabricator)
                                {
                                    Buy subOptions = DatabaseContent.BuyCategories[fgPrototype.UnitData.BuyCategories[0]];
                                    if (subOptions.SubTypes.Contains(fgPrototype.UnitData.BuildLimitedToType))
                                    {
                                        if (!armorShips.ContainsKey(fgPrototype.UnitData.AssociatedExpansion))
                                        {
                                            armorShips[fgPrototype.UnitData.AssociatedExpansion] = new List<ForegroundObjectType>();
                                            // armorShipCategory keeps one list per
                                            // AssociatedExpansion, in first-seen order. The
                                            // dictionary only serves to find an expansion's list
                                            // again.
                                            armorShipCategory.Add(armorShips[fgPrototype.UnitData.AssociatedExpansion]);
                                        }
                                        List<ForegroundObjectType> thisList = armorShips[fgPrototype.UnitData.AssociatedExpansion];
                                        thisList.Add(fgPrototype.Type);
                                    }
                                }
                            }

                            if (armorShipCategory.Count > 0)
                            {
                                // Shuffling the groups changes the order in which PopulateFromList
                                // consumes draws, not the share each group gets.
                                Configuration.Randomize(armorShipCategory, mapRandom);
                                Configuration.Randomize(armorShipCategory, mapRandom);
                                Configuration.Randomize(armorShipCategory, mapRandom);

                                // The target is meta x 2 x groups, capped at meta x 3 and at 16,
                                // then split evenly with a floor of 1. Meta 4 with 2 groups gives
                                // 16, capped to 12, so 6 per group.
                                int targetedNumber = totalMetaLevel * 2 * armorShipCategory.Count;
                                if (targetedNumber > totalMetaLevel * 3)
                                    targetedNumber = totalMetaLevel * 3;
                                if (targetedNumber > 16) targetedNumber = 16;
                                targetedNumber /= armorShipCategory.Count;
                                if (targetedNumber < 1) targetedNumber = 1;
                                foreach (List<ForegroundObjectType> options in armorShipCategory)
                                {
                                    // Each expansion group is populated separately with the same
                                    // per-group target.
                                    PopulateFromList(player, mapRandom, options, humanPlanets, myPlanets, targetedNumber, 3, ignorePlanetRangeLimits);
                                }
                            }
                        }
                        // Set for every player, including those other than 8, for whom nothing was
                        // built.
                        SetAICapture(player, ForegroundObjectType.CoreArmorShipFabricator, true);
                    }
                }
                #endregion

                #region Beam Ships
                {
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.BeamStarshipFabricator))
                    {
                        // Beam-starship fabricators, again only for player 8, grouped by expansion
                        // the same way.
                        if (player.Number == 8)
                        {
                            Dictionary<int, List<ForegroundObjectType>> beamShips = new Dictionary<int, List<ForegroundObjectType>>();
                            List<List<ForegroundObjectType>> beamShipCategory = new List<List<ForegroundObjectType>>();
                            foreach (ForegroundObject fgPrototype in DatabaseContent.FgPrototypes.Values)
                            {
                                if (fgPrototype.UnitData != null && fgPrototype.UnitData.LoadedNameType == ForegroundObjectType.BeamStarshipFabricator)
                                {
                                    Buy subOptions = DatabaseContent.BuyCategories[fgPrototype.UnitData.BuyCategories[0]];
                                    if (subOptions.SubTypes.Contains(fgPrototype.UnitData.BuildLimitedToType))
                                    {
                                        if (!beamShips.ContainsKey(fgPrototype.UnitData.AssociatedExpansion))
                                        {
                                            beamShips[fgPrototype.UnitData.AssociatedExpansion] = new List<ForegroundObjectType>();
                                            beamShipCategory.Add(beamShips[fgPrototype.UnitData.AssociatedExpansion]);
                                        }
                                        List<ForegroundObjectType> thisList = beamShips[fgPrototype.UnitData.AssociatedExpansion];
                                        thisList.Add(fgPrototype.Type);
                                    }
                                }
                            }

                            if (beamShipCategory.Count > 0)
                            {
                                Configuration.Randomize(beamShipCategory, mapRandom);
                                Configuration.Randomize(beamShipCategory, mapRandom);
                                Configuration.Randomize(beamShipCategory, mapRandom);

                                // totalMetaLevel capped at 5, split per group, with a floor of 1:
                                // meta 4 with 2 groups gives 2 each.
                                int targetedNumber = totalMetaLevel;
                                if (targetedNumber > 5)
                                    targetedNumber = 5;
                                targetedNumber /= beamShipCategory.Count;
                                if (targetedNumber < 1) targetedNumber = 1;
                                foreach (List<ForegroundObjectType> options in beamShipCategory)
                                {
                                    PopulateFromList(player, mapRandom, options, humanPlanets, myPlanets, targetedNumber, 5, ignorePlanetRangeLimits);
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.BeamStarshipFabricator, true);
                    }
                }
                #endregion

                #region Surveil Ships
                {
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.DecoyDroneFabricator))
                    {
                        // Decoy-drone fabricators, only for player 8; the variable names reuse the
                        // beam-ship ones.
                        if (player.Number == 8)
                        {
                            Dictionary<int, List<ForegroundObjectType>> beamShips = new Dictionary<int, List<ForegroundObjectType>>();
                            List<List<ForegroundObjectType>> beamShipCategory = new List<List<ForegroundObjectType>>();
                            foreach (ForegroundObject fgPrototype in DatabaseContent.FgPrototypes.Values)
                            {
                                if (fgPrototype.UnitData != null && fgPrototype.UnitData.LoadedNameType == ForegroundObjectType.DecoyDroneFabricator)
                                {
                                    Buy subOptions = DatabaseContent.BuyCategories[fgPrototype.UnitData.BuyCategories[0]];
                                    if (subOptions.SubTypes.Contains(fgPrototype.UnitData.BuildLimitedToType))
                                    {
                                        if (!beamShips.ContainsKey(fgPrototype.UnitData.AssociatedExpansion))
                                        {
                                            beamShips[fgPrototype.UnitData.AssociatedExpansion] = new List<ForegroundObjectType>();
                                            beamShipCategory.Add(beamShips[fgPrototype.UnitData.AssociatedExpansion]);
                                        }
                                        List<ForegroundObjectType> thisList = beamShips[fgPrototype.UnitData.AssociatedExpansion];
                                        thisList.Add(fgPrototype.Type);
                                    }
                                }
                            }

                            if (beamShipCategory.Count > 0)
                            {
                                Configuration.Randomize(beamShipCategory, mapRandom);
                                Configuration.Randomize(beamShipCategory, mapRandom);
                                Configuration.Randomize(beamShipCategory, mapRandom);

                                // Twice the meta level capped at 8, split per group, with a floor
                                // of 2: meta 3 with one group gives 6.
                                int targetedNumber = totalMetaLevel * 2;
                                if (targetedNumber > 8)
                                    targetedNumber = 8;
                                targetedNumber /= beamShipCategory.Count;
                                if (targetedNumber < 2) targetedNumber = 2;
                                foreach (List<ForegroundObjectType> options in beamShipCategory)
                                {
                                    PopulateFromList(player, mapRandom, options, humanPlanets, myPlanets, targetedNumber, 5, ignorePlanetRangeLimits);
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.DecoyDroneFabricator, true);
                    }
                }
                #endregion

                #region Equipment Modules
                {
                    // Mass drivers and interceptors, expansion 1 only, under the OrbitalMassDriver
                    // key.
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(1) && !player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.OrbitalMassDriver))
                    {
                        if (player.AIDifficulty >= 7)
                        {
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null && p.ControllingPlayer == player.Number)
                                {
                                    // Home and core planets at difficulty 7 or more get one of
                                    // each, every one at its own independently drawn location, so
                                    // both may land on the same post.
                                    if (p.PlayerHomePlanet >= 0 || p.IsCoreAIPlanet)
                                    {
                                        //2 Per planet
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        AIBuyShip(ForegroundObjectType.OrbitalMassDriver, player.Number, p.PlanetNumber, placement, -1, true);

                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        AIBuyShip(ForegroundObjectType.CoreWarheadInterceptor, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.OrbitalMassDriver, true);
                    }
                }
                #endregion

                #region Per Type Planets

                #region RockCapacitors
                {
                    // Homeworlder types scatter captive settlements over planets 2 or more from
                    // the human planets.
                    if (player.AIType == AIType.Entrenched_Homeworlder || player.AIType == AIType.Technologist_Homeworlder)
                    {
                        if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.CaptiveHumanSettlement))
                        {

                            MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);

                            // The count is the owned planet count times a fixed FInt factor times
                            // difficulty / 10. Because it is tested after each purchase, one
                            // settlement is bought whenever a planet qualifies.
                            int targetedNumber = (myPlanets.Count * FInt.FromParts(0, 500) * (player.AIDifficulty / (FInt)10)).IntValue;
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 2)
                                {
                                    if (p.CommandPosts.Count == 0)
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                    else
                                        placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                    AIBuyShip(ForegroundObjectType.CaptiveHumanSettlement, player.Number, p.PlanetNumber, placement, -1, true);
                                    targetedNumber--;
                                    if (targetedNumber <= 0)
                                        break;
                                }
                            }
                            // Set inside the AI-type test, so other AI types leave this key to the
                            // final loop.
                            SetAICapture(player, ForegroundObjectType.CaptiveHumanSettlement, true);
                        }
                    }
                }
                #endregion
                #region CounterSpies
                {
                    // Counter_Spy type: one counter spy on every owned planet with a station, with
                    // no distance filter and no cap.
                    if (player.AIType == AIType.Counter_Spy)
                    {
                        if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.CounterSpy))
                        {
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null)
                                {
                                    if (p.CommandPosts.Count == 0)
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                    else
                                        placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                    AIBuyShip(ForegroundObjectType.CounterSpy, player.Number, p.PlanetNumber, placement, -1, true);
                                }
                            }
                            SetAICapture(player, ForegroundObjectType.CounterSpy, true);
                        }
                    }
                }
                #endregion
                #region Super
                {
                    // Fortress_Baron type: super fortresses placed on the station itself, never on
                    // a post.
                    if (player.AIType == AIType.Fortress_Baron)
                    {
                        if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.SuperFortress))
                        {
                            MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            // Count from the owned planet count, a smaller fixed FInt factor and
                            // difficulty / 10, with at least one if any planet is 2 or more away.
                            int targetedNumber = (myPlanets.Count * FInt.FromParts(0, 200) * (player.AIDifficulty / (FInt)10)).IntValue;
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 2)
                                {
                                    placement = p.OrbitalCommandStation.LocationCenter;
                                    AIBuyShip(ForegroundObjectType.SuperFortress, player.Number, p.PlanetNumber, placement, -1, true);
                                    targetedNumber--;
                                    if (targetedNumber <= 0)
                                        break;
                                }
                            }
                            SetAICapture(player, ForegroundObjectType.SuperFortress, true);
                        }
                    }
                }
                #endregion
                #region PCloaker
                {
                    // Shadow_Master type: one planetary cloaker on every owned planet with a
                    // station.
                    if (player.AIType == AIType.Shadow_Master)
                    {
                        if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.PlanetaryCloaker))
                        {
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null)
                                {
                                    if (p.CommandPosts.Count == 0)
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                    else
                                        placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                    AIBuyShip(ForegroundObjectType.PlanetaryCloaker, player.Number, p.PlanetNumber, placement, -1, true);
                                }
                            }
                            SetAICapture(player, ForegroundObjectType.PlanetaryCloaker, true);
                        }
                    }
                }
                #endregion
                #region AttritionEmit
                {
                    // Attritioner type: one attrition emitter on every owned planet with a
                    // station.
                    if (player.AIType == AIType.Attritioner)
                    {
                        if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.AttritionEmitter))
                        {
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null)
                                {
                                    if (p.CommandPosts.Count == 0)
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                    else
                                        placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                    AIBuyShip(ForegroundObjectType.AttritionEmitter, player.Number, p.PlanetNumber, placement, -1, true);
                                }
                            }
                            SetAICapture(player, ForegroundObjectType.AttritionEmitter, true);
                        }
                    }
                }
                #endregion
                #region Backdoor Wormhols
                {
                    // Backdoor wormholes: every AI gets one at the station of its own home planet.
                    if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.WormholeAI))
                    {
                        foreach (Planet p in myPlanets)
                        {
                            if (p.OrbitalCommandStation != null && p.PlayerHomePlanet == player.Number)
                            {
                                placement = p.OrbitalCommandStation.LocationCenter;
                                AIBuyShip(ForegroundObjectType.WormholeAI, player.Number, p.PlanetNumber, placement, -1, true);
                            }
                        }
                        if (player.AIType == AIType.Backdoor_Hacker)
                        {
                            // Backdoor_Hacker also places one near each home planet held by owners
                            // 0 to 7. The wormhole belongs to this AI even though the planet does
                            // not.
                            foreach (Planet p in humanPlanets)
                            {
                                if (p.OrbitalCommandStation != null && p.PlayerHomePlanet >= 0)
                                {
                                    placement = p.OrbitalCommandStation.LocationCenter;
                                    // The point is drawn around that planet's station with bounds
                                    // 2000 and 8000, replacing the station point set just above.
                                    placement = Mat.GetRandomPointFromCircleCenter(mapRandom, placement, 2000, 8000);
                                    AIBuyShip(ForegroundObjectType.WormholeAI, player.Number, p.PlanetNumber, placement, -1, true);
                                }
                            }
                        }
                        SetAICapture(player, ForegroundObjectType.WormholeAI, true);
                    }
                }
                #endregion
                #region RaidEngine
                {
                    // The sections from here to the end of the per-type block need expansion 1.
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        if (player.AIType == AIType.Raid_Engine)
                        {
                            if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.RaidEngine))
                            {
                                Configuration.Randomize(myPlanets, mapRandom);
                                Configuration.Randomize(myPlanets, mapRandom);
                                Configuration.Randomize(myPlanets, mapRandom);
                                MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());

                                // Raid_Engine type: count from the owned planet count, a fixed
                                // FInt factor and difficulty / 10; engines sit on the station.
                                int targetedPlanets = (myPlanets.Count * FInt.FromParts(0, 950) * (player.AIDifficulty / (FInt)10)).IntValue;
                                foreach (Planet p in myPlanets)
                                {
                                    if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 2)
                                    {
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                        AIBuyShip(ForegroundObjectType.RaidEngine, player.Number, p.PlanetNumber, placement, -1, true);
                                        targetedPlanets--;
                                        if (targetedPlanets <= 0)
                                            break;
                                    }
                                }
                                SetAICapture(player, ForegroundObjectType.RaidEngine, true);
                            }
                        }
                    }
                }
                #endregion
                #region Alarm Posts
                {
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        // Alarmist type: every planet 2 or more away gets one post at its station.
                        if (player.AIType == AIType.Alarmist)
                        {
                            if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.AlarmPost))
                            {
                                MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                                foreach (Planet p in myPlanets)
                                {
                                    if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 2)
                                    {
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                        // The plain post on draws 0 to 80 (81 in 100), otherwise
                                        // the special-forces version.
                                        if (mapRandom.Next(0, 100) <= 80)
                                            AIBuyShip(ForegroundObjectType.AlarmPost, player.Number, p.PlanetNumber, placement, -1, true);
                                        else
                                            AIBuyShip(ForegroundObjectType.AlarmPostSpecialForces, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                }
                                SetAICapture(player, ForegroundObjectType.AlarmPost, true);
                            }
                        }
                    }
                }
                #endregion
                #region Golemite
                {
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        if (player.AIType == AIType.Golemite)
                        {
                            if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.ArmoredGolem))
                            {
                                List<ForegroundObjectType> options = new List<ForegroundObjectType>();
                                options.Add(ForegroundObjectType.ArmoredGolemAI);
                                options.Add(ForegroundObjectType.ArtilleryGolemAI);
                                options.Add(ForegroundObjectType.BlackWidowGolemAI);
                                options.Add(ForegroundObjectType.RegeneratorGolemAI);
                                options.Add(ForegroundObjectType.BotnetGolemAI);

                                // Golemite type: chance per planet is 10 x difficulty percent,
                                // taken only for planets that are neither home nor core.
                                int chancePerPlanet = (10 * player.AIDifficulty).IntValue;
                                int index = 0;
                                foreach (Planet p in myPlanets)
                                {
                                    if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 3)
                                    {
                                        // Home and core planets always qualify and take no chance
                                        // draw, thanks to short-circuit evaluation.
                                        if (p.PlayerHomePlanet >= 0 || p.IsCoreAIPlanet || mapRandom.Next(0, 100) <= chancePerPlanet)
                                        {
                                            // Half the golems sit on the station. The coin draw is
                                            // skipped when the planet has no posts.
                                            if (p.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 50)
                                                placement = p.OrbitalCommandStation.LocationCenter;
                                            else
                                                placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                            // Types cycle through the five options in list order,
                                            // wrapping back to the first, so the mix stays even
                                            // whatever the planet count.
                                            AIBuyShip(options[index], player.Number, p.PlanetNumber, placement, -1, true);
                                            index++;
                                            if (index >= options.Count)
                                                index = 0;
                                        }
                                    }
                                }
                                SetAICapture(player, ForegroundObjectType.ArmoredGolem, true);
                            }
                        }
                    }
                }
                #endregion
                #region RJ II
                {
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        if (player.AIType == AIType.RadarJammer)
                        {
                            if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.RadarJammerII))
                            {
                                foreach (Planet p in myPlanets)
                                {
                                    if (p.OrbitalCommandStation != null)
                                    {
                                        // RadarJammer type: one jammer II per planet with a
                                        // station, placed at the station on 30 in 100 draws,
                                        // otherwise on a random post.
                                        if (p.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 30)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        AIBuyShip(ForegroundObjectType.RadarJammerII, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                }
                                SetAICapture(player, ForegroundObjectType.RadarJammerII, true);
                            }
                        }
                    }
                }
                #endregion
                #region CoreWarhead More
                {
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        if (player.AIType == AIType.Peacemaker)
                        {
                            // Peacemaker type, under the CoreWarheadInterceptor key.
                            if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.CoreWarheadInterceptor))
                            {
                                foreach (Planet p in myPlanets)
                                {
                                    if (p.OrbitalCommandStation != null)
                                    {
                                        if (p.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 30)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        // One mass driver per planet, a second from difficulty 8,
                                        // then one interceptor, each at a freshly drawn point.
                                        AIBuyShip(ForegroundObjectType.OrbitalMassDriver, player.Number, p.PlanetNumber, placement, -1, true);
                                        if (player.AIDifficulty >= 8)
                                        {
                                            if (p.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 30)
                                                placement = p.OrbitalCommandStation.LocationCenter;
                                            else
                                                placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                            AIBuyShip(ForegroundObjectType.OrbitalMassDriver, player.Number, p.PlanetNumber, placement, -1, true);
                                        }
                                        if (p.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 30)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        AIBuyShip(ForegroundObjectType.CoreWarheadInterceptor, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                }
                                SetAICapture(player, ForegroundObjectType.CoreWarheadInterceptor, true);
                            }
                        }
                    }
                }
                #endregion
                #region Black Hole Machines
                {
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        // OneWayDoormaster type: one black hole machine per planet with a station.
                        if (player.AIType == AIType.OneWayDoormaster)
                        {
                            if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.BlackHoleMachine))
                            {
                                foreach (Planet p in myPlanets)
                                {
                                    if (p.OrbitalCommandStation != null)
                                    {
                                        if (p.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 30)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        AIBuyShip(ForegroundObjectType.BlackHoleMachine, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                }
                                SetAICapture(player, ForegroundObjectType.BlackHoleMachine, true);
                            }
                        }
                    }
                }
                #endregion
                #region PSB/PSI
                {
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        // ShieldNinny type: each planet gets either a booster or an inhibitor,
                        // with an even draw between the two.
                        if (player.AIType == AIType.ShieldNinny)
                        {
                            if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.PlanetaryShieldBooster))
                            {
                                List<ForegroundObjectType> options = new List<ForegroundObjectType>();
                                options.Add(ForegroundObjectType.PlanetaryShieldBooster);
                                options.Add(ForegroundObjectType.PlanetaryShieldInhibitor);
                                foreach (Planet p in myPlanets)
                                {
                                    if (p.OrbitalCommandStation != null)
                                    {
                                        if (p.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 30)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        AIBuyShip(options[mapRandom.Next(0, options.Count)], player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                }
                                SetAICapture(player, ForegroundObjectType.PlanetaryShieldBooster, true);
                            }
                        }
                    }
                }
                #endregion
                #region Grav Station
                {
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        // GravDriller type: drill stations on planets 2 or more away.
                        if (player.AIType == AIType.GravDriller)
                        {
                            if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.GravityDrillStation))
                            {
                                MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                                Configuration.Randomize(myPlanets, mapRandom);
                                Configuration.Randomize(myPlanets, mapRandom);
                                Configuration.Randomize(myPlanets, mapRandom);
                                // Count from the owned planet count, a fixed FInt factor and
                                // difficulty / 10, with at least one if any planet qualifies.
                                int targetedNumber = (myPlanets.Count * FInt.FromParts(0, 500) * (player.AIDifficulty / (FInt)10)).IntValue;
                                foreach (Planet p in myPlanets)
                                {
                                    if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 2)
                                    {
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        AIBuyShip(ForegroundObjectType.GravityDrillStation, player.Number, p.PlanetNumber, placement, -1, true);
                                        targetedNumber--;
                                        if (targetedNumber <= 0)
                                            break;
                                    }
                                }
                                SetAICapture(player, ForegroundObjectType.GravityDrillStation, true);
                            }
                        }
                    }
                }
                #endregion

                #endregion

                #endregion

                #region Lotsa Golems
                // Minor-faction golems, expansion 1 only.
                if (Game.Instance.Options.EnabledExpansions.ContainsKey(1))
                {
                    #region DevourerGolem
                    {
                        if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.DevourerGolem))
                        {
                            // Devourer golem: needs its minor faction, player 8 and 30 or more
                            // non-obstacle planets. Exactly one is bought.
                            if (Game.Instance.Options.AIMinorFactions.ContainsKey(AIMinorFaction.ZenithDevourer) && player.Number == 8 && planetCount >= 30)
                            {
                                MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                                Configuration.Randomize(myPlanets, mapRandom);
                                Configuration.Randomize(myPlanets, mapRandom);
                                Configuration.Randomize(myPlanets, mapRandom);
                                foreach (Planet p in myPlanets)
                                {
                                    if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 2)
                                    {
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        // Bought for player 0 with -97, where most purchases pass
                                        // this player and -1.
                                        AIBuyShip(ForegroundObjectType.DevourerGolem, 0, p.PlanetNumber, placement, -97, true);
                                        break;
                                    }
                                }
                            }
                            SetAICapture(player, ForegroundObjectType.DevourerGolem, true);
                        }
                    }
                    #endregion

                    #region ZenithTradeShip
                    {
                        if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.ZenithTradeShip))
                        {
                            // Trade ship: same gates with its own minor faction. One is bought for
                            // player 8 on the first shuffled planet with a station.
                            if (Game.Instance.Options.AIMinorFactions.ContainsKey(AIMinorFaction.ZenithTraders) && player.Number == 8 && planetCount >= 30)
                            {
                                Configuration.Randomize(myPlanets, mapRandom);
                                Configuration.Randomize(myPlanets, mapRandom);
                                Configuration.Randomize(myPlanets, mapRandom);
                                foreach (Planet p in myPlanets)
                                {
                                    if (p.OrbitalCommandStation != null)
                                    {
                                        if (p.CommandPosts.Count == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else
                                            placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        AIBuyShip(ForegroundObjectType.ZenithTradeShip, 8, p.PlanetNumber, placement, -97, true);
                                        break;
                                    }
                                }
                            }
                            SetAICapture(player, ForegroundObjectType.ZenithTradeShip, true);
                        }
                    }
                    #endregion

                    #region Dyson
                    {
                        if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.DysonSphereGolem))
                        {
                            // Dyson golem: same gates. The planet must be 3 or more away and
                            // neither home nor core.
                            if (Game.Instance.Options.AIMinorFactions.ContainsKey(AIMinorFaction.ZenithDysonSphere) && player.Number == 8 && planetCount >= 30)
                            {
                                MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                                Configuration.Randomize(myPlanets, mapRandom);
                                Configuration.Randomize(myPlanets, mapRandom);
                                Configuration.Randomize(myPlanets, mapRandom);
                                foreach (Planet p in myPlanets)
                                {
                                    if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 3 && p.PlayerHomePlanet < 0 && !p.IsCoreAIPlanet)
                                    {
                                        // Placed 80000 from the origin at a random whole-degree
                                        // angle from 0 to 359: x = 80000 cos, y = 80000 sin, each
                                        // truncated to an integer. The planet loop only decides
                                        // which planet holds it.
                                        int min = 80000;
                                        FInt angle = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
                                        placement = ZenmevelPoint.Create(0, 0);
                                        placement.Y += (min * Mat.Sin(angle)).IntValue;
                                        placement.X += (min * Mat.Cos(angle)).IntValue;
                                        AIBuyShip(ForegroundObjectType.DysonSphereGolem, 0, p.PlanetNumber, placement, -97, true);
                                        break;
                                    }
                                }
                            }
                            SetAICapture(player, ForegroundObjectType.DysonSphereGolem, true);
                        }
                    }
                    #endregion
                }
                #endregion

                #region Expansion 2

                #region Avatars

                {
                    // Subroutine structures need expansion 2 and the EXP2_Subroutines plot for
                    // this player's slot, read from FirstAIPlayerPlots for player 8 and
                    // SecondAIPlayerPlots for player 9.
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(2) && 
                            ((player.Number == 8 && Game.Instance.Options.FirstAIPlayerPlots.ContainsKey(AIPlot.EXP2_Subroutines) && Game.Instance.Options.FirstAIPlayerPlots[AIPlot.EXP2_Subroutines])
                            || (player.Number == 9 && Game.Instance.Options.SecondAIPlayerPlots.ContainsKey(AIPlot.EXP2_Subroutines) && Game.Instance.Options.SecondAIPlayerPlots[AIPlot.EXP2_Subroutines])))
                    {
                        if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.SubroutineAvatarSpawner))
                        {
                            ZenmevelPoint placement2;
                            ForegroundObjectType type;
                            ForegroundObjectType type2;
                            // babbleFactor is difficulty divided by a fixed FInt constant.
                            // totalBabbleCt multiplies it by the owned planet count and sets every
                            // per-mark budget below.
                            FInt babbleFactor = (player.AIDifficulty / FInt.FromParts(2, 750));
                            FInt totalBabbleCt = babbleFactor * myPlanets.Count;
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);

                            // max starts at the full planet count, so the spawner pass reaches
                            // every owned planet with a station and tech level 4 or more.
                            int max = myPlanets.Count;
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null && p.AIOriginalTechLevel >= 4)
                                {
                                    if (p.CommandPosts.Count == 0)
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                    else
                                        placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                    AIBuyShip(ForegroundObjectType.SubroutineAvatarSpawner, player.Number, p.PlanetNumber, placement, -1, true);
                                    max--;
                                    if (max <= 0) break;
                                }
                            }
                            // Set after the spawners; the three module rounds below still run in
                            // this same call.
                            SetAICapture(player, ForegroundObjectType.SubroutineAvatarSpawner, true);

                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);

                            // Four per-mark budgets as fixed fractions of totalBabbleCt, each
                            // raised to minBabbleCt: 4 at difficulty 9 or more, 3 at 8, 2 below.
                            int totalBabbleCtMk1 = (FInt.FromParts(0, 90) * totalBabbleCt).IntValue;
                            int totalBabbleCtMk2 = (FInt.FromParts(0, 80) * totalBabbleCt).IntValue;
                            int totalBabbleCtMk3 = (FInt.FromParts(0, 70) * totalBabbleCt).IntValue;
                            int totalBabbleCtMk4 = (FInt.FromParts(0, 60) * totalBabbleCt).IntValue;
                            int minBabbleCt = (player.AIDifficulty >= 9 ? 4 : player.AIDifficulty >= 8 ? 3 : 2);
                            if (totalBabbleCtMk1 < minBabbleCt) totalBabbleCtMk1 = minBabbleCt;
                            if (totalBabbleCtMk2 < minBabbleCt) totalBabbleCtMk2 = minBabbleCt;
                            if (totalBabbleCtMk3 < minBabbleCt) totalBabbleCtMk3 = minBabbleCt;
                            if (totalBabbleCtMk4 < minBabbleCt) totalBabbleCtMk4 = minBabbleCt;

                            foreach (Planet p in myPlanets)
                            {
                                // Planets below tech level 2 are skipped, even original home or
                                // core ones.
                                if (p.OrbitalCommandStation != null && p.AIOriginalTechLevel >= 2)
                                {
                                    // Two locations are drawn independently, so the pair of
                                    // structures may share a post.
                                    if (p.CommandPosts.Count == 0)
                                    {
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                        placement2 = placement;
                                    }
                                    else
                                    {
                                        placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        placement2 = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                    }
                                    type = ForegroundObjectType.None;
                                    type2 = ForegroundObjectType.None;
                                    // Slot mapping: original home or core planets take marks IV
                                    // and III, tech 2 takes mark I, tech 3 marks II and I, and
                                    // tech 4 or more marks III and II. A slot whose budget is
                                    // spent stays None and buys nothing. The home and core test
                                    // comes first, so a core planet at tech 2 still takes IV and
                                    // III.
                                    if (p.WasOriginallyHomePlanet || p.IsCoreAIPlanet)
                                    {
                                        if (totalBabbleCtMk4 > 0)
                                        {
                                            type = ForegroundObjectType.SubroutineMkIVDroneSpawner;
                                            totalBabbleCtMk4--;
                                        }
                                        if (totalBabbleCtMk3 > 0)
                                        {
                                            type2 = ForegroundObjectType.SubroutineMkIIIDroneSpawner;
                                            totalBabbleCtMk3--;
                                        }
                                    }
                                    else if (p.AIOriginalTechLevel == 2)
                                    {
                                        if (totalBabbleCtMk1 > 0)
                                        {
                                            type = ForegroundObjectType.SubroutineMkIDroneSpawner;
                                            totalBabbleCtMk1--;
                                        }
                                    }
                                    else if (p.AIOriginalTechLevel == 3)
                                    {
                                        if (totalBabbleCtMk2 > 0)
                                        {
                                            type = ForegroundObjectType.SubroutineMkIIDroneSpawner;
                                            totalBabbleCtMk2--;
                                        }
                                        if (totalBabbleCtMk1 > 0)
                                        {
                                            type2 = ForegroundObjectType.SubroutineMkIDroneSpawner;
                                            totalBabbleCtMk1--;
                                        }
                                    }
                                    else if (p.AIOriginalTechLevel >= 4)
                                    {
                                        if (totalBabbleCtMk3 > 0)
                                        {
                                            type = ForegroundObjectType.SubroutineMkIIIDroneSpawner;
                                            totalBabbleCtMk3--;
                                        }
                                        if (totalBabbleCtMk2 > 0)
                                        {
                                            type2 = ForegroundObjectType.SubroutineMkIIDroneSpawner;
                                            totalBabbleCtMk2--;
                                        }
                                    }
                                    if (type != ForegroundObjectType.None)
                                    {
                                        AIBuyShip(type, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                    if (type2 != ForegroundObjectType.None)
                                    {
                                        AIBuyShip(type2, player.Number, p.PlanetNumber, placement2, -1, true);
                                    }
                                }
                            }

                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);

                            // Budgets and floors are recomputed with the same fractions for the
                            // equipment-module round, so leftover counts from the drone round do
                            // not carry over.
                            totalBabbleCtMk1 = (FInt.FromParts(0, 90) * totalBabbleCt).IntValue;
                            totalBabbleCtMk2 = (FInt.FromParts(0, 80) * totalBabbleCt).IntValue;
                            totalBabbleCtMk3 = (FInt.FromParts(0, 70) * totalBabbleCt).IntValue;
                            totalBabbleCtMk4 = (FInt.FromParts(0, 60) * totalBabbleCt).IntValue;
                            minBabbleCt = (player.AIDifficulty >= 9 ? 4 : player.AIDifficulty >= 8 ? 3 : 2);
                            if (totalBabbleCtMk1 < minBabbleCt) totalBabbleCtMk1 = minBabbleCt;
                            if (totalBabbleCtMk2 < minBabbleCt) totalBabbleCtMk2 = minBabbleCt;
                            if (totalBabbleCtMk3 < minBabbleCt) totalBabbleCtMk3 = minBabbleCt;
                            if (totalBabbleCtMk4 < minBabbleCt) totalBabbleCtMk4 = minBabbleCt;

                            // Same slot mapping as the drone spawners, with equipment-module
                            // factories in each slot.
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null && p.AIOriginalTechLevel >= 2)
                                {
                                    if (p.CommandPosts.Count == 0)
                                    {
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                        placement2 = placement;
                                    }
                                    else
                                    {
                                        placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        placement2 = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                    }
                                    type = ForegroundObjectType.None;
                                    type2 = ForegroundObjectType.None;
                                    if (p.WasOriginallyHomePlanet || p.IsCoreAIPlanet)
                                    {
                                        if (totalBabbleCtMk4 > 0)
                                        {
                                            type = ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory;
                                            totalBabbleCtMk4--;
                                        }
                                        if (totalBabbleCtMk3 > 0)
                                        {
                                            type2 = ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory;
                                            totalBabbleCtMk3--;
                                        }
                                    }
                                    else if (p.AIOriginalTechLevel == 2)
                                    {
                                        if (totalBabbleCtMk1 > 0)
                                        {
                                            type = ForegroundObjectType.SubroutineMkIEquipmentModuleFactory;
                                            totalBabbleCtMk1--;
                                        }
                                    }
                                    else if (p.AIOriginalTechLevel == 3)
                                    {
                                        if (totalBabbleCtMk2 > 0)
                                        {
                                            type = ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory;
                                            totalBabbleCtMk2--;
                                        }
                                        if (totalBabbleCtMk1 > 0)
                                        {
                                            type2 = ForegroundObjectType.SubroutineMkIEquipmentModuleFactory;
                                            totalBabbleCtMk1--;
                                        }
                                    }
                                    else if (p.AIOriginalTechLevel >= 4)
                                    {
                                        if (totalBabbleCtMk3 > 0)
                                        {
                                            type = ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory;
                                            totalBabbleCtMk3--;
                                        }
                                        if (totalBabbleCtMk2 > 0)
                                        {
                                            type2 = ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory;
                                            totalBabbleCtMk2--;
                                        }
                                    }
                                    if (type != ForegroundObjectType.None)
                                    {
                                        AIBuyShip(type, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                    if (type2 != ForegroundObjectType.None)
                                    {
                                        AIBuyShip(type2, player.Number, p.PlanetNumber, placement2, -1, true);
                                    }
                                }
                            }

                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);

                            // Construction modules use smaller fractions and lower floors: 3, 2
                            // and 1 by the same difficulty steps.
                            totalBabbleCtMk1 = (FInt.FromParts(0, 45) * totalBabbleCt).IntValue;
                            totalBabbleCtMk2 = (FInt.FromParts(0, 40) * totalBabbleCt).IntValue;
                            totalBabbleCtMk3 = (FInt.FromParts(0, 35) * totalBabbleCt).IntValue;
                            totalBabbleCtMk4 = (FInt.FromParts(0, 30) * totalBabbleCt).IntValue;
                            minBabbleCt = (player.AIDifficulty >= 9 ? 3 : player.AIDifficulty >= 8 ? 2 : 1);
                            if (totalBabbleCtMk1 < minBabbleCt) totalBabbleCtMk1 = minBabbleCt;
                            if (totalBabbleCtMk2 < minBabbleCt) totalBabbleCtMk2 = minBabbleCt;
                            if (totalBabbleCtMk3 < minBabbleCt) totalBabbleCtMk3 = minBabbleCt;
                            if (totalBabbleCtMk4 < minBabbleCt) totalBabbleCtMk4 = minBabbleCt;

                            // Same planet filter and slot mapping, now for construction-module
                            // factories.
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null && p.AIOriginalTechLevel >= 2)
                                {
                                    if (p.CommandPosts.Count == 0)
                                    {
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                        placement2 = placement;
                                    }
                                    else
                                    {
                                        placement = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                        placement2 = p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
                                    }
                                    type = ForegroundObjectType.None;
                                    type2 = ForegroundObjectType.None;
                                    if (p.WasOriginallyHomePlanet || p.IsCoreAIPlanet)
                                    {
                                        if (totalBabbleCtMk4 > 0)
                                        {
                                            type = ForegroundObjectType.SubroutineMkIVConstructionModuleFactory;
                                            totalBabbleCtMk4--;
                                        }
                                        if (totalBabbleCtMk3 > 0)
                                        {
                                            type2 = ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory;
                                            totalBabbleCtMk3--;
                                        }
                                    }
                                    else if (p.AIOriginalTechLevel == 2)
                                    {
                                        if (totalBabbleCtMk1 > 0)
                                        {
                                            type = ForegroundObjectType.SubroutineMkIConstructionModuleFactory;
                                            totalBabbleCtMk1--;
                                        }
                                    }
                                    else if (p.AIOriginalTechLevel == 3)
                                    {
                                        if (totalBabbleCtMk2 > 0)
                                        {
                                            type = ForegroundObjectType.SubroutineMkIIConstructionModuleFactory;
                                            totalBabbleCtMk2--;
                                        }
                                        if (totalBabbleCtMk1 > 0)
                                        {
                                            type2 = ForegroundObjectType.SubroutineMkIConstructionModuleFactory;
                                            totalBabbleCtMk1--;
                                        }
                                    }
                                    else if (p.AIOriginalTechLevel >= 4)
                                    {
                                        if (totalBabbleCtMk3 > 0)
                                        {
                                            type = ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory;
                                            totalBabbleCtMk3--;
                                        }
                                        if (totalBabbleCtMk2 > 0)
                                        {
                                            type2 = ForegroundObjectType.SubroutineMkIIConstructionModuleFactory;
                                            totalBabbleCtMk2--;
                                        }
                                    }
                                    if (type != ForegroundObjectType.None)
                                    {
                                        AIBuyShip(type, player.Number, p.PlanetNumber, placement, -1, true);
                                    }
                                    if (type2 != ForegroundObjectType.None)
                                    {
                                        AIBuyShip(type2, player.Number, p.PlanetNumber, placement2, -1, true);
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                #region Neinzul
                {
                    // Neinzul structures, expansion 2 only. The locals below are shared by the
                    // four sections that follow.
                    if (Game.Instance.Options.EnabledExpansions.ContainsKey(2))
                    {
                        ForegroundObjectType type;
                        int num;
                        int temp;
                        int temp2;
                        int availableTechLevel;
                        bool freeFromLoserPlanetLines;

                        // NeinzulNester type: nests on planets 3 or more away.
                        if (player.AIType == AIType.NeinzulNester && !player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.NeinzulNest))
                        {
                            MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            // Count from the owned planet count, a fixed FInt factor and
                            // difficulty / 10, tested after each purchase.
                            int max = (myPlanets.Count * FInt.FromParts(0, 500) * (player.AIDifficulty / (FInt)10)).IntValue;
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 3)
                                {
                                    // Index over station, posts and wormholes. With 2 posts and 3
                                    // wormholes, num runs 0 to 5: 0 is the station, 1 and 2 are
                                    // posts 0 and 1, and 4 maps to wormhole 4 - 1 - 2 = 1.
                                    num = mapRandom.Next(0, 1 + p.CommandPosts.Count + p.FgWormholes.Count);
                                    if (num == 0)
                                        placement = p.OrbitalCommandStation.LocationCenter;
                                    else if (num <= p.CommandPosts.Count)
                                        placement = p.CommandPosts[num - 1].LocationCenter;
                                    else if (num <= p.CommandPosts.Count + p.FgWormholes.Count)
                                        placement = p.FgWormholes[num - 1 - p.CommandPosts.Count].LocationCenter;
                                    else
                                        placement = ZenmevelPoint.Create(4000, 4000);

                                    // Original home or core planets use level 5; others use their
                                    // tech level capped at 4, so only those planets reach the V
                                    // tier.
                                    if (p.WasOriginallyHomePlanet || p.IsCoreAIPlanet)
                                        availableTechLevel = 5;
                                    else
                                    {
                                        availableTechLevel = p.AIOriginalTechLevel;
                                        if (availableTechLevel > 4)
                                            availableTechLevel = 4;
                                    }
                                    // Levels outside 1 to 5, such as 0, fall to the basic nest.
                                    switch (availableTechLevel)
                                    {
                                        case 1:
                                            type = ForegroundObjectType.NeinzulNest;
                                            break;
                                        case 2:
                                            type = ForegroundObjectType.NeinzulNestII;
                                            break;
                                        case 3:
                                            type = ForegroundObjectType.NeinzulNestIII;
                                            break;
                                        case 4:
                                            type = ForegroundObjectType.NeinzulNestIV;
                                            break;
                                        case 5:
                                            type = ForegroundObjectType.NeinzulNestV;
                                            break;
                                        default:
                                            type = ForegroundObjectType.NeinzulNest;
                                            break;
                                    }
                                    AIBuyShip(type, player.Number, p.PlanetNumber, placement, -1, true);
                                    max--;
                                    if (max <= 0) break;
                                }
                            }
                            SetAICapture(player, ForegroundObjectType.NeinzulNest, true);
                        }
                        // NeinzulClusterBomber type: one cluster per planet 2 or more away, since
                        // max equals the planet count.
                        if (player.AIType == AIType.NeinzulClusterBomber && !player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.NeinzulCluster))
                        {
                            MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            int max = myPlanets.Count;
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 2)
                                {
                                    // temp chooses the kind: 0 (1 in 21) a privacy cluster on a
                                    // random wormhole, 1 to 10 a plain cluster, and 11 to 20 a
                                    // bomber cluster, both tiered by level.
                                    temp = mapRandom.Next(0, 21);
                                    if (temp == 0)
                                    {
                                        num = mapRandom.Next(0, p.FgWormholes.Count);
                                        placement = p.FgWormholes[num].LocationCenter;
                                        type = ForegroundObjectType.NeinzulPrivacyCluster;
                                    }
                                    else
                                    {
                                        num = mapRandom.Next(0, 1 + p.CommandPosts.Count + p.FgWormholes.Count);
                                        if (num == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else if (num <= p.CommandPosts.Count)
                                            placement = p.CommandPosts[num - 1].LocationCenter;
                                        else if (num <= p.CommandPosts.Count + p.FgWormholes.Count)
                                            placement = p.FgWormholes[num - 1 - p.CommandPosts.Count].LocationCenter;
                                        else
                                            placement = ZenmevelPoint.Create(4000, 4000);

                                        if (p.WasOriginallyHomePlanet || p.IsCoreAIPlanet)
                                            availableTechLevel = 5;
                                        else
                                        {
                                            availableTechLevel = p.AIOriginalTechLevel;
                                            if (availableTechLevel > 4)
                                                availableTechLevel = 4;
                                        }
                                        switch (availableTechLevel)
                                        {
                                            case 1:
                                                type = (temp <= 10 ? ForegroundObjectType.NeinzulCluster : ForegroundObjectType.NeinzulBomberCluster);
                                                break;
                                            case 2:
                                                type = (temp <= 10 ? ForegroundObjectType.NeinzulClusterII : ForegroundObjectType.NeinzulBomberClusterII);
                                                break;
                                            case 3:
                                                type = (temp <= 10 ? ForegroundObjectType.NeinzulClusterIII : ForegroundObjectType.NeinzulBomberClusterIII);
                                                break;
                                            case 4:
                                                type = (temp <= 10 ? ForegroundObjectType.NeinzulClusterIV : ForegroundObjectType.NeinzulBomberClusterIV);
                                                break;
                                            case 5:
                                                type = (temp <= 10 ? ForegroundObjectType.NeinzulClusterV : ForegroundObjectType.NeinzulBomberClusterV);
                                                break;
                                            default:
                                                type = (temp <= 10 ? ForegroundObjectType.NeinzulCluster : ForegroundObjectType.NeinzulBomberCluster);
                                                break;
                                        }
                                    }
                                    AIBuyShip(type, player.Number, p.PlanetNumber, placement, -1, true);
                                    max--;
                                    if (max <= 0) break;
                                }
                            }
                            SetAICapture(player, ForegroundObjectType.NeinzulCluster, true);
                        }
                        // NeinzulViralEnthusiast type: viral clusters on the wormholes of planets
                        // 2 or more away, tiered like the nests.
                        if (player.AIType == AIType.NeinzulViralEnthusiast && !player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.NeinzulViralCluster))
                        {
                            MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 2)
                                {
                                    if (p.WasOriginallyHomePlanet || p.IsCoreAIPlanet)
                                        availableTechLevel = 5;
                                    else
                                    {
                                        availableTechLevel = p.AIOriginalTechLevel;
                                        if (availableTechLevel > 4)
                                            availableTechLevel = 4;
                                    }
                                    switch (availableTechLevel)
                                    {
                                        case 1:
                                            type = ForegroundObjectType.NeinzulViralCluster;
                                            break;
                                        case 2:
                                            type = ForegroundObjectType.NeinzulViralClusterII;
                                            break;
                                        case 3:
                                            type = ForegroundObjectType.NeinzulViralClusterIII;
                                            break;
                                        case 4:
                                            type = ForegroundObjectType.NeinzulViralClusterIV;
                                            break;
                                        case 5:
                                            type = ForegroundObjectType.NeinzulViralClusterV;
                                            break;
                                        default:
                                            type = ForegroundObjectType.NeinzulViralCluster;
                                            break;
                                    }
                                    // The share of the planet's wormholes covered grows with
                                    // difficulty through fixed FInt factors, with at least one.
                                    temp = ((FInt.FromParts(0, 500) + FInt.FromParts(0, 500) * player.AIDifficulty / 10) * p.FgWormholes.Count).IntValue;
                                    if (temp < 1) temp = 1;
                                    // Capped by the wormhole count and placed on the first
                                    // wormholes in list order, with no draws.
                                    for (num = 0; num < temp && num < p.FgWormholes.Count; num++)
                                    {
                                        AIBuyShip(type, player.Number, p.PlanetNumber, p.FgWormholes[num].LocationCenter, -1, true);
                                    }
                                }
                            }
                            SetAICapture(player, ForegroundObjectType.NeinzulViralCluster, true);
                        }
                        // Regeneration chambers for every Neinzul-enabled AI, not tied to an AI
                        // type.
                        if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.NeinzulRegenerationChamber))
                        {
                            MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            Configuration.Randomize(myPlanets, mapRandom);
                            foreach (Planet p in myPlanets)
                            {
                                if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 2)
                                {
                                    // Skips planets whose ShipTypeCounts for this player already
                                    // show a chamber, and planets linked to such a planet, so
                                    // chambers are spaced at least two links apart by those
                                    // counts.
                                    if (!p.Units[player.Number].ShipTypeCounts.ContainsKey(ForegroundObjectType.NeinzulRegenerationChamber) || p.Units[player.Number].ShipTypeCounts[ForegroundObjectType.NeinzulRegenerationChamber] <= 0)
                                    {
                                        freeFromLoserPlanetLines = false;
                                        foreach (Planet p2 in p.LinkedPlanets)
                                        {
                                            if (p2.Units[player.Number].ShipTypeCounts.ContainsKey(ForegroundObjectType.NeinzulRegenerationChamber) && p2.Units[player.Number].ShipTypeCounts[ForegroundObjectType.NeinzulRegenerationChamber] > 0)
                                            {
                                                freeFromLoserPlanetLines = true;
                                                break;
                                            }
                                        }
                                        if (!freeFromLoserPlanetLines)
                                        {
                                            // Same station, post or wormhole index scheme as the
                                            // nests.
                                            num = mapRandom.Next(0, 1 + p.CommandPosts.Count + p.FgWormholes.Count);
                                            if (num == 0)
                                                placement = p.OrbitalCommandStation.LocationCenter;
                                            else if (num <= p.CommandPosts.Count)
                                                placement = p.CommandPosts[num - 1].LocationCenter;
                                            else if (num <= p.CommandPosts.Count + p.FgWormholes.Count)
                                                placement = p.FgWormholes[num - 1 - p.CommandPosts.Count].LocationCenter;
                                            else
                                                placement = ZenmevelPoint.Create(4000, 4000);
                                            AIBuyShip(ForegroundObjectType.NeinzulRegenerationChamber, player.Number, p.PlanetNumber, placement, -1, true);
                                        }
                                    }
                                }
                            }
                            SetAICapture(player, ForegroundObjectType.NeinzulRegenerationChamber, true);
                        }
                        // Rocketry silos: needs the minor faction, player 8 and 20 or more
                        // non-obstacle planets.
                        if (!player.AIUnitCapturablePopulation.ContainsKey(ForegroundObjectType.NeinzulMinorFactionSilo))
                        {
                            if (Game.Instance.Options.AIMinorFactions.ContainsKey(AIMinorFaction.NeinzulRocketryCorps) && player.Number == 8 && planetCount >= 20)
                            {
                                MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
                                Configuration.Randomize(myPlanets, mapRandom);
                                Configuration.Randomize(myPlanets, mapRandom);
                                Configuration.Randomize(myPlanets, mapRandom);
                                // Count is the owned planet count times a fixed FInt factor. Only
                                // planets 4 or more away that are neither home nor core qualify.
                                int max = (myPlanets.Count * FInt.FromParts(0, 160)).IntValue;
                                foreach (Planet p in myPlanets)
                                {
                                    if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= 4 && p.PlayerHomePlanet < 0 && !p.IsCoreAIPlanet)
                                    {
                                        num = mapRandom.Next(0, 1 + p.CommandPosts.Count + p.FgWormholes.Count);
                                        if (num == 0)
                                            placement = p.OrbitalCommandStation.LocationCenter;
                                        else if (num <= p.CommandPosts.Count)
                                            placement = p.CommandPosts[num - 1].LocationCenter;
                                        else if (num <= p.CommandPosts.Count + p.FgWormholes.Count)
                                            placement = p.FgWormholes[num - 1 - p.CommandPosts.Count].LocationCenter;
                                        else
                                            placement = ZenmevelPoint.Create(4000, 4000);

                                        // Home and core planets are filtered out above, so level 5
                                        // occurs here only for original home planets that no
                                        // longer count as home; it falls to the basic silo.
                                        if (p.WasOriginallyHomePlanet || p.IsCoreAIPlanet)
                                            availableTechLevel = 5;
                                        else
                                        {
                                            availableTechLevel = p.AIOriginalTechLevel;
                                            if (availableTechLevel > 4)
                                                availableTechLevel = 4;
                                        }
                                        switch (availableTechLevel)
                                        {
                                            case 1:
                                                type = ForegroundObjectType.NeinzulMinorFactionSilo;
                                                break;
                                            case 2:
                                                type = ForegroundObjectType.NeinzulMinorFactionSiloII;
                                                break;
                                            case 3:
                                                type = ForegroundObjectType.NeinzulMinorFactionSiloIII;
                                                break;
                                            case 4:
                                                // At level 4 the tier depends on difficulty. Below 8
                                                // it is always III. At difficulty 8, temp is 0 and
                                                // temp2 -10, so never V, IV when num < 10. At 9, V
                                                // on 0 to 9, IV on 10 to 19, III otherwise. At 10, V
                                                // on 0 to 19, IV on 20 to 29.
                                                temp = ((player.AIDifficulty - 8) * 10).IntValue;
                                                if (temp < 0)
                                                    type = ForegroundObjectType.NeinzulMinorFactionSiloIII;
                                                else
                                                {
                                                    temp2 = ((player.AIDifficulty - 9) * 10).IntValue;
                                                    num = mapRandom.Next(0, 100);
                                                    if (num < temp2 + 10)
                                                        type = ForegroundObjectType.NeinzulMinorFactionSiloV;
                                                    else if (num < temp + 10)
                                                        type = ForegroundObjectType.NeinzulMinorFactionSiloIV;
                                                    else
                                                        type = ForegroundObjectType.NeinzulMinorFactionSiloIII;
                                                }
                                                break;
                                            default:
                                                type = ForegroundObjectType.NeinzulMinorFactionSilo;
                                                break;
                                        }
                                        // Bought for player 8 with -97, whichever AI player is
                                        // running this method.
                                        AIBuyShip(type, 8, p.PlanetNumber, placement, -97, true);
                                        max--;
                                        if (max <= 0) break;
                                    }
                                }
                            }
                            // Set for every player reaching this point while expansion 2 is on,
                            // even when the gates above bought nothing.
                            SetAICapture(player, ForegroundObjectType.NeinzulMinorFactionSilo, true);
                        }
                    }
                }
                #endregion

                #endregion

                #region Beam Specific 75% Set Stuff

                // Sets the key of every listed type, whether or not its case above bought
                // anything, so none is offered again on a later call.
                foreach (ForegroundObjectType categoryType in noMorePlanetLimit)
                {
                    SetAICapture(player, categoryType, true);
                }
                #endregion
            }
            #endregion
            #endregion
        }
    }
}
