using System;
using System.Collections.Generic;

namespace AIWar
{
    public partial class AIStartup
    {
        #region Placing units
        /// <summary>
        /// Orders one unit for a player on a planet, the same order the AI sends during play: the
        /// guard value is the object number of the unit the new one guards, -1 for none, or -97
        /// for a minor-faction unit. With ExecuteImmediately the order is carried out at once on
        /// this machine (the host setting up the map, before the game runs), with an object number
        /// taken here, so code that follows sees the new unit; otherwise it is queued for the next
        /// turn.
        /// </summary>
        private static void AIBuyShip(ForegroundObjectType Type, int PlayerNumber, int PlanetNumber, ZenmevelPoint Location, int GuardValue, bool ExecuteImmediately)
        {
            GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
            if (ExecuteImmediately)
            {
                command.Fill(Game.Instance.GetNextFGObjectNumber(), (int)Type, PlayerNumber, PlanetNumber, Location.X, Location.Y, GuardValue);
                command.Execute();
            }
            else
            {
                command.Fill(-1, (int)Type, PlayerNumber, PlanetNumber, Location.X, Location.Y, GuardValue);
                Game.Instance.RequestGameCommand(command);
            }
        }

        /// <summary>
        /// Marks a capturable type as placed (or not) for an AI player. The key is saved with the
        /// player, so a later check of the population does not place the type again. It is set
        /// here at once, because later blocks of the same check read it, and the same value goes
        /// to every machine as a SetAICapturablePopulation order, so a save made on any of them
        /// keeps it.
        /// </summary>
        private static void SetAICapture(Player player, ForegroundObjectType Type, bool Value)
        {
            player.AIUnitCapturablePopulation[Type] = Value;
            GameCommand command = GameCommand.Create(GameCommandType.SetAICapturablePopulation, false);
            command.Fill(player.Number, (int)Type, Value);
            Game.Instance.RequestGameCommand(command);
        }

        /// <summary>
        /// Where a structure on a planet goes: a random existing command post, or the command
        /// station when the planet has no posts.
        /// </summary>
        private static ZenmevelPoint GetStructurePlacement(Planet p, MersenneTwister mapRandom)
        {
            if (p.CommandPosts.Count == 0)
                return p.OrbitalCommandStation.LocationCenter;
            return p.CommandPosts[mapRandom.Next(0, p.CommandPosts.Count)].LocationCenter;
        }

        /// <summary>
        /// Refills Candidates, in the order of Planets, with the planets that can take a good
        /// capturable: a real planet with a command station that holds no good capturable yet, so
        /// these structures spread over the map instead of piling onto one planet.
        /// </summary>
        private static void FillViableGoodCapturablesLocation(List<Planet> Candidates, List<Planet> Planets)
        {
            Candidates.Clear();
            foreach (Planet p in Planets)
            {
                if (p.IsObstacle || p.OrbitalCommandStation == null)
                    continue;
                if (p.FgCapturablesGood.Count > 0)
                    continue;
                Candidates.Add(p);
            }
        }

        /// <summary>
        /// Places one type of structure for an AI player, once per player (the type's key in
        /// AIUnitCapturablePopulation). At least MinimumCount are placed, each on a different
        /// planet at least MinimumHopsFromHumans hops from the human planets; every other such
        /// planet then gets one with a chance of 1 in OneInChance. Planets come from Candidates
        /// (refilled from myPlanets) when given, otherwise from myPlanets, and need a command
        /// station. ExcludeHomeAndCore keeps the structure off home and core planets. When the
        /// minimum cannot be met, IgnorePlanetRangeLimits lets the hop rule drop step by step down
        /// to any planet, and a planet may then take a second one unless OnlyOnePerPlanet.
        /// The type's key is not set here: CheckCapturablePopulation sets the keys of its whole
        /// list at its very end, so a type handed in more than once (the distribution nodes) gets
        /// every roll, and the blocks between can still place the same type.
        /// </summary>
        private static void SmallChanceToRandomlyAdd(ForegroundObjectType Type, List<Planet> myPlanets, List<Planet> humanPlanets, MersenneTwister mapRandom, Player player,
            int MinimumCount, int MinimumHopsFromHumans, int OneInChance, bool IgnorePlanetRangeLimits, List<Planet> Candidates, bool ExcludeHomeAndCore, bool OnlyOnePerPlanet)
        {
            if (player.AIUnitCapturablePopulation.ContainsKey(Type))
                return;
            MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
            Configuration.Randomize(myPlanets, mapRandom);
            Configuration.Randomize(myPlanets, mapRandom);
            Configuration.Randomize(myPlanets, mapRandom);
            List<Planet> planets = myPlanets;
            if (Candidates != null)
            {
                FillViableGoodCapturablesLocation(Candidates, myPlanets);
                planets = Candidates;
            }

            Dictionary<Planet, bool> used = new Dictionary<Planet, bool>();
            int placed = 0;
            int hops = MinimumHopsFromHumans;
            bool isFirstPass = true;
            // Each pass looks at every planet once; the first pass also rolls the small chance
            // for the planets beyond the minimum.
            while (true)
            {
                int placedBefore = placed;
                foreach (Planet p in planets)
                {
                    if (p.OrbitalCommandStation == null)
                        continue;
                    if (ExcludeHomeAndCore && (p.PlayerHomePlanet >= 0 || p.IsCoreAIPlanet))
                        continue;
                    if (p.DistanceFromOtherPlanet < hops)
                        continue;
                    if (used.ContainsKey(p) && (isFirstPass || OnlyOnePerPlanet))
                        continue;
                    if (placed >= MinimumCount)
                    {
                        if (!isFirstPass)
                            break;
                        if (OneInChance <= 0 || mapRandom.Next(0, OneInChance) != 0)
                            continue;
                    }
                    AIBuyShip(Type, player.Number, p.PlanetNumber, GetStructurePlacement(p, mapRandom), -1, true);
                    used[p] = true;
                    placed++;
                }
                isFirstPass = false;
                if (placed >= MinimumCount || !IgnorePlanetRangeLimits)
                    break;
                // Nothing more fits even at any distance.
                if (hops <= 0 && placed == placedBefore)
                    break;
                if (hops > 0)
                    hops--;
            }
        }

        /// <summary>
        /// Places TargetedNumber structures for an AI player, each of a type drawn from Options,
        /// the way the advanced factories are placed: first on planets at least
        /// MinimumHopsFromHumans hops from the humans that are neither home nor core, one per
        /// planet; then, while the target is not met and IgnorePlanetRangeLimits allows, the hop
        /// rule drops one step a pass down to any planet with a command station.
        /// </summary>
        private static void PopulateFromList(Player player, MersenneTwister mapRandom, List<ForegroundObjectType> Options, List<Planet> humanPlanets, List<Planet> myPlanets,
            int TargetedNumber, int MinimumHopsFromHumans, bool IgnorePlanetRangeLimits)
        {
            if (Options == null || Options.Count == 0 || TargetedNumber <= 0)
                return;
            MapGenerator.FindDistancesFromOtherPlanetsSim(player.Number, false, false, humanPlanets.ToArray());
            Configuration.Randomize(myPlanets, mapRandom);
            Configuration.Randomize(myPlanets, mapRandom);
            Configuration.Randomize(myPlanets, mapRandom);

            int made = 0;
            foreach (Planet p in myPlanets)
            {
                if (p.OrbitalCommandStation != null && p.DistanceFromOtherPlanet >= MinimumHopsFromHumans && p.PlayerHomePlanet < 0 && !p.IsCoreAIPlanet)
                {
                    AIBuyShip(Options[mapRandom.Next(0, Options.Count)], player.Number, p.PlanetNumber, GetStructurePlacement(p, mapRandom), -1, true);
                    made++;
                    if (made >= TargetedNumber)
                        return;
                }
            }
            if (!IgnorePlanetRangeLimits)
                return;

            int lastCount = -1;
            int distLevel = MinimumHopsFromHumans - 1;
            while (made < TargetedNumber && lastCount != made)
            {
                Configuration.Randomize(myPlanets, mapRandom);
                Configuration.Randomize(myPlanets, mapRandom);
                Configuration.Randomize(myPlanets, mapRandom);
                if (distLevel <= 0)
                    lastCount = made;
                foreach (Planet p in myPlanets)
                {
                    if (p.OrbitalCommandStation == null)
                        continue;
                    if (distLevel > 0 && (p.DistanceFromOtherPlanet < distLevel || p.PlayerHomePlanet >= 0 || p.IsCoreAIPlanet))
                        continue;
                    AIBuyShip(Options[mapRandom.Next(0, Options.Count)], player.Number, p.PlanetNumber, GetStructurePlacement(p, mapRandom), -1, true);
                    made++;
                    if (made >= TargetedNumber)
                        return;
                }
                distLevel--;
            }
        }
        #endregion

        #region Game start
        /// <summary>
        /// Sets the mark level a computer-owned planet starts at: the owner's AI tech level raised
        /// by the planet's upgrade amount (1 for defence planets, 2 for high-tech planets), at
        /// most 5. Home and core planets are always level 5. The level does not depend on chance,
        /// so nothing is drawn from mapRandom here.
        /// </summary>
        public static void SetAITechLevel(int PlayerNumber, Planet planet, MersenneTwister mapRandom)
        {
            if (planet == null || PlayerNumber < 0 || PlayerNumber >= Game.Instance.players.Length)
                return;
            Player player = Game.Instance.players[PlayerNumber];
            int level = player.AITechLevel + planet.AIUpgradeTechLevelAmount;
            if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)
                level = 5;
            if (level > 5)
                level = 5;
            if (level < 1)
                level = 1;
            planet.AIOriginalTechLevel = level;
        }

        /// <summary>
        /// The buy category of ships of a mark level: I to IV, and the core category for level 5.
        /// </summary>
        private static BuyCategory GetShipCategoryForTechLevel(int TechLevel)
        {
            switch (TechLevel)
            {
                case 1: return BuyCategory.I;
                case 2: return BuyCategory.II;
                case 3: return BuyCategory.III;
                case 4: return BuyCategory.IV;
                default: return BuyCategory.Core;
            }
        }

        /// <summary>
        /// The buy category of the guardians that watch a station of a mark level.
        /// </summary>
        private static BuyCategory GetGuardianCategoryForTechLevel(int TechLevel)
        {
            switch (TechLevel)
            {
                case 1: return BuyCategory.AIGuardiansI;
                case 2: return BuyCategory.AIGuardiansII;
                case 3: return BuyCategory.AIGuardiansIII;
                case 4: return BuyCategory.AIGuardiansIV;
                default: return BuyCategory.AIGuardiansV;
            }
        }

        /// <summary>
        /// Gives a planet what its owner starts with there. Every owner gets its command station
        /// if the planet has none: a human player the home station, a computer player its home
        /// station on its home planet and an ordinary one elsewhere, at a random spot away from the
        /// planet's resources. A human player also gets a space dock at the station. A computer
        /// planet (outside the tutorial, whose lessons place their own) also gets a warp gate at
        /// the station when it is not the AI's home (the home has its backdoor wormhole, which
        /// CheckCapturablePopulation places), and guardians of its mark level guarding the
        /// station, as many as its startup difficulty, fewer on planets beside a human home, and no
        /// more than the two that may guard one object (ForegroundObject.DoRecalculations). With
        /// OnlyCommandStation nothing else is added. All placement draws come from mapRandom, so
        /// the same seed gives the same start.
        /// </summary>
        public static void CreateStartingUnits(int PlayerNumber, Planet planet, MersenneTwister mapRandom, bool IsTutorial, bool OnlyCommandStation)
        {
            if (planet == null || PlayerNumber < 0 || PlayerNumber >= Game.Instance.players.Length)
                return;
            Player player = Game.Instance.players[PlayerNumber];
            bool isAI = player.Type == PlayerType.AI;

            if (planet.OrbitalCommandStation == null)
            {
                ForegroundObjectType stationType;
                if (!isAI)
                    stationType = ForegroundObjectType.OrbitalCommandStationHome;
                else if (planet.PlayerHomePlanet == PlayerNumber)
                    stationType = ForegroundObjectType.AIHomeCommandStation;
                else
                    stationType = ForegroundObjectType.OrbitalCommandStation;
                AIBuyShip(stationType, PlayerNumber, planet.PlanetNumber, GetPointAwayFromResources(planet, mapRandom, 8000), -1, true);
            }
            if (OnlyCommandStation || planet.OrbitalCommandStation == null)
                return;
            ForegroundObject station = planet.OrbitalCommandStation;
            if (!isAI)
            {
                AIBuyShip(ForegroundObjectType.SpaceDock, PlayerNumber, planet.PlanetNumber, station.LocationCenter, -1, true);
                return;
            }
            if (IsTutorial)
                return;

            if (planet.PlayerHomePlanet != PlayerNumber)
                AIBuyShip(ForegroundObjectType.WarpGate, PlayerNumber, planet.PlanetNumber, station.LocationCenter, -1, true);

            Buy guardians;
            if (!player.AIBuyCategoriesBase.TryGetValue(GetGuardianCategoryForTechLevel(planet.AIOriginalTechLevel), out guardians) ||
                guardians.SubTypes.Count == 0)
                return;
            int count = player.StartupEffectiveAIDifficulty.IntValue;
            foreach (Planet linked in planet.LinkedPlanets)
            {
                if (linked.PlayerHomePlanet >= 0 && linked.PlayerHomePlanet < 8)
                {
                    count /= 3;
                    break;
                }
            }
            if (count < 1)
                count = 1;
            if (count > 2)
                count = 2;
            for (int i = 0; i < count; i++)
            {
                ForegroundObjectType type = guardians.SubTypes[mapRandom.Next(0, guardians.SubTypes.Count)];
                AIBuyShip(type, PlayerNumber, planet.PlanetNumber, station.LocationCenter, station.FGObjectNumber, true);
            }
        }

        /// <summary>
        /// A random point of the planet, 600 to 51100 from its centre, at least MinDistance from
        /// every resource on it (the command station rule of CheckCapturablePopulation). After
        /// 1000 draws that all land too near a resource, the last one is taken.
        /// </summary>
        private static ZenmevelPoint GetPointAwayFromResources(Planet planet, MersenneTwister mapRandom, int MinDistance)
        {
            ZenmevelPoint placement = ZenmevelPoint.Create(0, 0);
            bool first = true;
            for (int attempt = 0; first && attempt < 1000; attempt++)
            {
                placement = Mat.GetRandomPointFromCircleCenter(mapRandom, ZenmevelPoint.Create(0, 0), 600, 51100);
                first = false;
                foreach (OtherObject o in planet.FgResources)
                {
                    if (Mat.ApproxDistanceBetweenPointsFast(o.LocationCenter, placement, MinDistance) < MinDistance)
                    {
                        first = true;
                        break;
                    }
                }
            }
            return placement;
        }

        /// <summary>
        /// Fills the guard posts of every computer-owned planet with ships: each post that has no
        /// guards yet gets ships of its planet's mark level (from the owner's buy category for that
        /// level) guarding it, as many as the owner's startup difficulty. Special forces posts are
        /// left empty; the AI fills those during play.
        /// </summary>
        public static void PopulateCommandPosts(MersenneTwister mapRandom)
        {
            foreach (Planet planet in Game.Instance.planets)
            {
                if (planet.ControllingPlayer < 0 || planet.ControllingPlayer >= Game.Instance.players.Length)
                    continue;
                Player player = Game.Instance.players[planet.ControllingPlayer];
                if (player.Type != PlayerType.AI)
                    continue;
                Buy ships;
                if (!player.AIBuyCategoriesBase.TryGetValue(GetShipCategoryForTechLevel(planet.AIOriginalTechLevel), out ships) || ships.SubTypes.Count == 0)
                    continue;
                int count = player.StartupEffectiveAIDifficulty.IntValue;
                if (count < 1)
                    count = 1;
                // AIBuyShip may add posts to the list, so the posts are taken first.
                List<ForegroundObject> posts = new List<ForegroundObject>(planet.CommandPosts);
                foreach (ForegroundObject post in posts)
                {
                    if (post.Type == ForegroundObjectType.SpecialForcesCommandPost || post.PlayerNumber != planet.ControllingPlayer)
                        continue;
                    if (post.GuardingObjects != null && post.GuardingObjects.Count > 0)
                        continue;
                    for (int i = 0; i < count; i++)
                    {
                        ForegroundObjectType type = ships.SubTypes[mapRandom.Next(0, ships.SubTypes.Count)];
                        AIBuyShip(type, player.Number, planet.PlanetNumber, post.LocationCenter, post.FGObjectNumber, true);
                    }
                }
            }
        }
        #endregion

        #region Loading older saves
        /// <summary>
        /// Removes what earlier versions placed more than once: a capturable that may stand only
        /// once on a planet keeps its first unit there, and the others are removed.
        /// </summary>
        public static void CleanupErroneousShipPopulationsFromPreviousVersions()
        {
            List<ForegroundObject> toRemove = new List<ForegroundObject>();
            Dictionary<ForegroundObjectType, bool> seen = new Dictionary<ForegroundObjectType, bool>();
            foreach (Planet planet in Game.Instance.planets)
            {
                seen.Clear();
                foreach (ForegroundObject unit in planet.FgPlayerUnits)
                {
                    if (unit.UnitData == null || !unit.UnitData.IsCapturableOnePerPlanet || unit.ToBeRemoved)
                        continue;
                    if (seen.ContainsKey(unit.Type))
                        toRemove.Add(unit);
                    else
                        seen[unit.Type] = true;
                }
            }
            foreach (ForegroundObject unit in toRemove)
            {
                unit.SetToBeRemoved(true, false);
                Game.Instance.RemoveFgObject(unit, false);
            }
        }

        /// <summary>
        /// Checks a non-computer player after a load: a home planet of the player that has lost
        /// its command station (which the game never leaves that way itself) gets the home station
        /// back. The check is the same for saves of every version.
        /// </summary>
        public static void CheckPlayerPopulation(Player player, int LoadingVersion)
        {
            if (player == null || !Game.Instance.IsGameHost)
                return;
            foreach (Planet planet in Game.Instance.planets)
            {
                if (planet.PlayerHomePlanet != player.Number || planet.OrbitalCommandStation != null)
                    continue;
                MersenneTwister placementRandom = new MersenneTwister(Game.Instance.MapRandomSeed + planet.PlanetNumber);
                CreateStartingUnits(player.Number, planet, placementRandom, false, true);
            }
        }
        #endregion
    }
}
