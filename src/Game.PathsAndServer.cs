/*
 * Finds routes through the planet link graph for simulation-side ship orders, and handles the host
 * and client ends of the network message flow. FindShortestPathBetweenPlanetsSim is the core: the
 * nearest-friendly, nearest-unexplored and nearest-in-list searches call it once per candidate
 * planet, keep every path tied for fewest hops in a reused working list, and rotate through the
 * ties with a wrapping counter that ReinitializeRawIndicesPostFullSync resets. Several methods
 * return member lists that are cleared and refilled on the next call, so callers must copy any
 * result they keep. The network half checks incoming messages, answers or rebroadcasts them on the
 * host, and assigns object numbers to queued turn commands on the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using System.Text;
using Object = UnityEngine.Object;

public partial class Game
{
	/// <summary>
	/// Returns the hops from StartPlanet to DestPlanet, without the start and ending at the
	/// destination, or an empty list when no usable route is found. Example: links A–B–C, start A,
	/// destination C: the walk collects [C, B, A], reversal gives [A, B, C], and dropping A leaves
	/// [B, C], so Count equals the number of jumps. When StartPlanet equals DestPlanet the walk
	/// stops at once, the only entry is the start, and it is removed, so the result is empty.
	/// </summary>
	public List<Planet> FindShortestPathBetweenPlanetsSim(Planet StartPlanet, Planet DestPlanet, int PlayerToCheckFriendlinessFor, bool RequireVisibility, bool PreferFriendliness, bool RequireFriendliness)
	{
		List<Planet> path = new List<Planet>();
		// A direct link needs no distance pass, so the destination alone is returned.
		if (DestPlanet.LinkedPlanets.Contains(StartPlanet) && (!RequireVisibility || StartPlanet.HumansCanSeeLinkTo(DestPlanet)))
		{
			path.Add(DestPlanet);
			return path;
		}

		// The backward walk below reads DistanceFromOtherPlanet and HasFriendlyPathToOtherPlanet
		// on each planet, so this pass, seeded with StartPlanet, must run first.
		MapGenerator.FindDistancesFromOtherPlanetsSim(PlayerToCheckFriendlinessFor, PreferFriendliness, RequireVisibility, StartPlanet);
		Planet PlanetToCheck = DestPlanet;
		// The path is built backwards from the destination and reversed after the walk.
		path.Add(DestPlanet);
		Planet NextPlanet = null;
		while (PlanetToCheck != StartPlanet)
		{
			// Cleared on each step so that a planet with no usable link leaves it null and ends
			// the walk.
			NextPlanet = null;
			foreach (Planet CheckingLinkedPlanet in PlanetToCheck.LinkedPlanets)
			{
				if (RequireVisibility && !PlanetToCheck.HumansCanSeeLinkTo(CheckingLinkedPlanet))
					continue;

				// This test checks the current planet's station and the start planet's station,
				// not the neighbour's, so when it fails every link of the current planet is
				// skipped and the walk ends.
				if (RequireFriendliness && (PlanetToCheck.OrbitalCommandStation == null || StartPlanet.OrbitalCommandStation == null || !Player.AreSameTeam(PlanetToCheck.OrbitalCommandStation.PlayerNumber, StartPlanet.OrbitalCommandStation.PlayerNumber)))
					continue;

				if (NextPlanet == null)
				{
					// The first usable link is taken even if it is no nearer; later links can
					// replace it.
					NextPlanet = CheckingLinkedPlanet;
				}
				else
				{
					if (CheckingLinkedPlanet == StartPlanet)
					{
						// Reaching the start ends the search of this planet's links, since the
						// walk is complete.
						NextPlanet = CheckingLinkedPlanet;
						break;
					}

					// A neighbour on a friendly path replaces a current pick that is not, unless
					// the neighbour is already on the path.
					if (CheckingLinkedPlanet.HasFriendlyPathToOtherPlanet && !NextPlanet.HasFriendlyPathToOtherPlanet && !path.Contains(CheckingLinkedPlanet))
					{
						NextPlanet = CheckingLinkedPlanet;
					}
					else if (CheckingLinkedPlanet.DistanceFromOtherPlanet < PlanetToCheck.DistanceFromOtherPlanet && ((!NextPlanet.HasFriendlyPathToOtherPlanet || CheckingLinkedPlanet.HasFriendlyPathToOtherPlanet)))
					{
						// Otherwise a neighbour strictly nearer than the current planet wins,
						// provided the switch does not trade a friendly-path pick for one without
						// a friendly path.
						NextPlanet = CheckingLinkedPlanet;
					}
				}
			}

			// Refusing a planet already in the path stops the walk from looping between planets;
			// the walk then ends short of the start.
			if (NextPlanet != null && !path.Contains(NextPlanet))
			{
				PlanetToCheck = NextPlanet;
				path.Add(NextPlanet);
			}
			else
			{
				break;
			}
		} //while (there is a link still to be followed)

		path.Reverse();

		if (path.Count > 0)
		{
			// A complete walk ends at the start, which is removed so the list holds only the
			// planets to jump to.
			if (path[0] == StartPlanet)
			{
				path.RemoveAt(0);
			}
			else if (RequireVisibility)
			{
				// With visibility required, an incomplete walk yields no route at all.
				path.Clear();
				return path; //Can't count on FindDistanceFromOtherPlanetsSim to only report proper paths if RequireVisibility is on for now
			}

			//Some level of testing has been done on the branch above and it appears to work, but I'm
			//not confident about the path removal part. Put it one layer in so we at least get a list of paths.
			if (path.Count > 0)
			{
				//Check if these links are really going to work....
				Planet lastPlanet = StartPlanet; //Need to make this the start or "skip logic" will make the start planet invalid!
				// Each entry must be linked to the one before it, beginning from StartPlanet; any
				// break empties the whole result, so a returned path is always a followable chain
				// of links.
				foreach (Planet link in path)
				{
					if (!lastPlanet.LinkedPlanets.Contains(link))
					{
						path.Clear();
						return path;
					}
					else
					{
						lastPlanet = link;
					}
				}
			}
		}

		return path;
	}

    /// <summary>
    /// Uses the last entry of the path, which is the destination, or null when no friendly planet
    /// is reachable or the ship is already at one.
    /// </summary>
    public Planet GetNearestFriendlyPlanetSimOnly(ForegroundObject Ship, bool RequireVisibility)
    {
        List<Planet> path = GetPathToNearestFriendlyPlanetSimOnly(Ship, RequireVisibility);
        if (path.Count > 0)
            return path[path.Count - 1];
        else
            return null;
    }

    /// <summary>
    /// Returns an empty list when the ship has no planet or already sits on a planet controlled by
    /// its team. Otherwise every team-controlled planet is routed to with friendliness preferred,
    /// and one of the shortest paths is returned.
    /// </summary>
    public List<Planet> GetPathToNearestFriendlyPlanetSimOnly(ForegroundObject Ship, bool RequireVisibility)
    {
        if (Ship.CurrentPlanet == null)
        {
            return new List<Planet>();
        }

        //Already at a friendly planet
        if (Player.AreSameTeam(Ship.PlayerNumber, Ship.CurrentPlanet.ControllingPlayer))
        {
            return new List<Planet>();
        }

        // Holds every path tied for the fewest hops; a strictly shorter path clears it.
        WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Clear();
		List<Planet> NearestPath = null;
        foreach (Planet FriendlyPlanetToCheck in planets)
        {
            if (Player.AreSameTeam(Ship.PlayerNumber, FriendlyPlanetToCheck.ControllingPlayer))
            {
                List<Planet> path = Instance.FindShortestPathBetweenPlanetsSim(Ship.CurrentPlanet, FriendlyPlanetToCheck,
                    Ship.PlayerNumber, RequireVisibility, true, false);

				// Unreachable planets give empty paths and are skipped.
				if (path.Count == 0)
					continue;

                if (NearestPath == null)
                {
                    NearestPath = path;
                    WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Add(path);
                }
				else if (NearestPath.Count > path.Count)
				{
					NearestPath = path;
					WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Clear();
                    WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Add(path);
				}
				else if (NearestPath.Count == path.Count)
				{
					WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Add(path);
				}
            }
        }

		if (WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Count > 0)
        {
            // The counter advances before each pick, even when only one path is tied, and wraps to
            // 0 once it passes 1000. Example: three tied paths and a counter going from 4 to 5
            // pick index 5 % 3 = 2.
            nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly++;
            if (nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly > 1000)
            {
                nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly = 0;
            }
            // The returned list is the one FindShortestPathBetweenPlanetsSim built, so clearing
            // the working set on the next call does not empty it.
            return WorkingSet_GetPathToNearestFriendlyPlanetSimOnly[nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly % WorkingSet_GetPathToNearestFriendlyPlanetSimOnly.Count];
		}

        return new List<Planet>();  //No controlled planets!
    }

	/// <summary>
	/// Routes to every planet not yet known to humans, with no visibility or friendliness rules,
	/// and returns one of the shortest paths, or an empty list if the ship has no planet or none
	/// can be reached.
	/// </summary>
	public List<Planet> GetPathToNearestUnexploredPlanetSimOnly(ForegroundObject Ship)
	{
		if (Ship.CurrentPlanet == null)
		{
			return new List<Planet>();
		}

		List<Planet> NearestPath = null;
        WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Clear();
		foreach (Planet UnexploredPlanetToCheck in planets)
		{
			//Don't request visibility because it's not "explored" yet
			if (!UnexploredPlanetToCheck.KnownToHumans())
			{
				List<Planet> path = Instance.FindShortestPathBetweenPlanetsSim(Ship.CurrentPlanet, UnexploredPlanetToCheck,
                    Ship.PlayerNumber, false, false, false);

				if (path.Count == 0)
					continue;

				if (NearestPath == null)
				{
					NearestPath = path;
                    WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Add(path);
				}
				else if (NearestPath.Count > path.Count)
				{
					NearestPath = path;
                    WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Clear();
                    WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Add(path);
				}
				else if (NearestPath.Count == path.Count)
				{
					// Equal hop counts join the tie set; since the counts match, reassigning
					// NearestPath changes nothing in later comparisons.
					NearestPath = path;
                    WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Add(path);
				}
			}
		}

        if (WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Count == 0)
        {
            return new List<Planet>();
		}
        else if (WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Count == 1)
        {
            // Unlike the friendly search, a single candidate is returned without advancing the
            // rotation counter.
            return WorkingSet_GetPathToNearestUnexploredPlanetSimOnly[0];
		}
        else
        {
            nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly++;
            if (nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly > 1000)
            {
                nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly = 0;
            }
            return WorkingSet_GetPathToNearestUnexploredPlanetSimOnly[nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly % WorkingSet_GetPathToNearestUnexploredPlanetSimOnly.Count];
        }
	}

	/// <summary>
	/// Returns one of the shortest paths from the ship's planet to any planet in PlanetList. With
	/// RequireFriendliness the path search both prefers and requires friendliness, and the result
	/// is checked again here.
	/// </summary>
	public List<Planet> GetPathToNearestPlanetInListSim(ForegroundObject Ship, List<Planet> PlanetList, bool RequireFriendliness)
	{
		if (Ship.CurrentPlanet == null)
		{
			return new List<Planet>();
		}

        List<Planet> NearestPath = null;
        WorkingSet_GetPathToNearestPlanetInList.Clear();
		foreach (Planet PlanetToCheck in PlanetList)
		{
			List<Planet> Path = Game.Instance.FindShortestPathBetweenPlanetsSim(Ship.CurrentPlanet, PlanetToCheck, Ship.PlayerNumber, false, RequireFriendliness, RequireFriendliness);
            
			if (Path.Count == 0)
				continue;

			if (RequireFriendliness)
			{
                bool PathContainsEnemyPlanets = false;
                // Every planet on the path, destination included, must carry a station of the
                // ship's team.
                foreach (Planet ChainPlanet in Path)
                {
                    // A ship with no Player fails this test for every path, so with
                    // RequireFriendliness it always gets an empty list.
                    if (Ship.Player == null || ChainPlanet.OrbitalCommandStation == null ||
                        !Player.AreSameTeam(Ship.PlayerNumber, ChainPlanet.OrbitalCommandStation.PlayerNumber))
                    {
                        PathContainsEnemyPlanets = true;
                        break;
					}
				}

				if (PathContainsEnemyPlanets)
					continue; //Path goes through unexplored or enemy planets
			}

			if (NearestPath == null)
			{
				NearestPath = Path;
                WorkingSet_GetPathToNearestPlanetInList.Add(Path);
			}
			else if (NearestPath.Count > Path.Count)
			{
				NearestPath = Path;
                WorkingSet_GetPathToNearestPlanetInList.Clear();
                WorkingSet_GetPathToNearestPlanetInList.Add(Path);
			}
			else if (NearestPath.Count == Path.Count)
			{
				NearestPath = Path;
                WorkingSet_GetPathToNearestPlanetInList.Add(Path);
			}
		}

		if (WorkingSet_GetPathToNearestPlanetInList.Count == 0)
		{
			return new List<Planet>();
		}
        else if (WorkingSet_GetPathToNearestPlanetInList.Count == 1)
		{
            return WorkingSet_GetPathToNearestPlanetInList[0];
		}
        else
        {
		    nextRawIndex_GetPathToNearestPlanetInListSim++;
            if (nextRawIndex_GetPathToNearestPlanetInListSim > 1000)
            {
                nextRawIndex_GetPathToNearestPlanetInListSim = 0;
            }
		    return WorkingSet_GetPathToNearestPlanetInList[nextRawIndex_GetPathToNearestPlanetInListSim % WorkingSet_GetPathToNearestPlanetInList.Count];
        }
	}

	public List<Planet> GetTemporaryListOfPlanetsInLeastScoutedTimeBracket()
	{
		// The result is a member list that is cleared and refilled on every call, so callers must
		// copy it to keep it past the next call.
		Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
		WorkingSet_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
		//We want the AI to scout more often than before - too often produced using way too many ships.
		//Null planets are already being scouted. Unscouted planets have the highest priority.
		//Set 1: never scouted
		//Set 2: 5 hrs ago and older
		//Set 3: from 1 hr to 5 hrs ago
		//Set 4: from 30 mins to 1 hr ago
		//Set 5: from 5 to 30 mins ago
		bool IsSet1Active = false;
        bool IsSet2Active = false;
        bool IsSet3Active = false;
        bool IsSet4Active = false;
        bool IsSet5Active = false;
		int TimeSpanBetweenNowAndLastScouting;
		// Planets are read in one pass while tracking the highest-priority bracket seen so far; a
		// planet in a higher bracket clears the list and restarts it, and a planet below the
		// active bracket is skipped. Brackets in order are: never scouted (negative second), then
		// at least 18000, 3600, 1800 and 300 seconds since scouting.
		foreach (Planet UnScoutedPlanetToCheck in planets)
		{
			// Computed for every planet but only read when LastScoutedGameSecond is not negative,
			// since never-scouted planets are caught first.
			TimeSpanBetweenNowAndLastScouting = (Game.Instance.GameSecond - UnScoutedPlanetToCheck.LastScoutedGameSecond);
			
            if (IsSet1Active)
			{
				//Add this planet to the list if it has negative LastScoutedGameSecond
				if (UnScoutedPlanetToCheck.LastScoutedGameSecond < 0)
				{
                    Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(UnScoutedPlanetToCheck);
                }
			}
			else
			{
				// The never-scouted bracket outranks all others, so once active only planets with
				// a negative second are added.
				if (UnScoutedPlanetToCheck.LastScoutedGameSecond < 0)
				{
					IsSet1Active = true;
					Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
                    Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(UnScoutedPlanetToCheck);
                }
				else if (IsSet2Active)
				{
                    // While the 18000-second bracket is active, planets that are more recent are
                    // skipped, but a never-scouted planet still takes over through the test above.
                    if (TimeSpanBetweenNowAndLastScouting < 18000)
                    {
                        continue;
                    }
					else
					{
                        Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(UnScoutedPlanetToCheck);
                    }
				}
				else
				{
                    //planets scouted 5 hrs (18000 secs) ago and longer
                    if (TimeSpanBetweenNowAndLastScouting >= 18000)
                    {
						// Example: at second 20000, planets scouted at 19000, 10000 and 1000 have
						// spans 1000, 10000 and 19000; they open the 300, 3600 and 18000 brackets
						// in turn, each clearing the list, so only the last planet is returned.
						IsSet2Active = true;
						Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
                        Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(UnScoutedPlanetToCheck);
                    }
					else if (IsSet3Active)
					{
                        if (TimeSpanBetweenNowAndLastScouting < 3600)
						{
							continue;
						}
						else
						{
							Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(UnScoutedPlanetToCheck);
                        }
					}
					else
					{
                        //planets scouted 1 hr (3600 sec) ago and longer
                        if (TimeSpanBetweenNowAndLastScouting >= 3600)
                        {
							IsSet3Active = true;
							Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
                            Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(UnScoutedPlanetToCheck);
                        }
						else if (IsSet4Active)
						{
                            if (TimeSpanBetweenNowAndLastScouting < 1800)
							{
								continue;
							}
							else
							{
								Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(UnScoutedPlanetToCheck);
							}
						}
						else
						{
							if (TimeSpanBetweenNowAndLastScouting >= 1800)
							{
								IsSet4Active = true;
								Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
                                Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(UnScoutedPlanetToCheck);
                            }
							else if (IsSet5Active)
							{
                                if (TimeSpanBetweenNowAndLastScouting < 300)
								{
									continue;
								}
								else
								{
									Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(UnScoutedPlanetToCheck);
								}
							}
							else
							{
                                // Planets scouted fewer than 300 seconds ago never enter the
                                // result, so the list is empty when every planet was scouted that
                                // recently.
                                if (TimeSpanBetweenNowAndLastScouting >= 300)
								{
									IsSet5Active = true;
									Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Clear();
                                    Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket.Add(UnScoutedPlanetToCheck);
                                }
							}
						}
					}
				}
			}
		}
        
        return Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket;
	}

    //Contact determines Reveal which determines fog; so this cannot be only for owned planets
    //Should also not include station-less planets
    public List<Planet> GetFriendlyPlanetsConnectedToThisByFriendlyPlanets(ForegroundObject Ship, bool OnlyReturnPlanetsWithKnowledgeLeft, bool OnlyReturnNearestSetOfEquallyNearPlanets, bool OnlyReturnAtMostOnePlanet)
    {
        // An empty list is returned when the ship has no planet or no Player; the Player check
        // also guards the KnowledgeFromPlanets lookups below.
        if (Ship.CurrentPlanet == null || Ship.Player == null)
        {
            return new List<Planet>();
        }

        //OK so first we have to get every such planet.
        WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Clear();
        WorkingDiscardedSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Clear();
        // The working set doubles as the search queue: entries are read by index while new
        // neighbours are appended at its end.
        WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add(Ship.CurrentPlanet);
        //It starts at its own planet.
        //Then it searches outwards from its planet,
        //adding ALL friendly planets, OR IF THEY'RE NOT FRIENDLY, DISCARDING THEM AND TRAVELLING
        //ALONG TO THE OTHER SIDE, until all friendly planets are found.
        Planet planetBranch;
        // Each entry without a station of the ship's team is removed and moved to the discarded
        // set; a discarded planet's links are not queued, so the search spreads only through
        // planets whose station is on the ship's team. The ship's own planet is dropped the same
        // way if its station is not friendly.
        for (int i = 0; i < WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Count; i++)
        {
            planetBranch = WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets[i];
            
            //This went back in. We will discard planets and travel past them...
            if (planetBranch.OrbitalCommandStation == null ||
                !Player.AreSameTeam(Ship.PlayerNumber, planetBranch.OrbitalCommandStation.PlayerNumber))
            {
                WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.RemoveAt(i);
                // Removing shifts later entries down by one, so the index steps back to read the
                // entry that moved into this slot.
                i--;
                WorkingDiscardedSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add(planetBranch);
            }
            else
            {
                foreach (Planet LinkedPlanet in planetBranch.LinkedPlanets)
                {
                    // Checking both sets means each planet is queued at most once.
                    if (!WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Contains(LinkedPlanet) && !WorkingDiscardedSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Contains(LinkedPlanet))
                    {
                        WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add(LinkedPlanet);
                    }
                }
            }
        }

        if (OnlyReturnPlanetsWithKnowledgeLeft)
        {
            for (int i = 0; i < WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Count; i++)
            {
                planetBranch = WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets[i];
                // Planets whose knowledge value for this player has reached 3000 are removed;
                // planets with no entry in the dictionary stay.
                if (Ship.Player.KnowledgeFromPlanets.ContainsKey(planetBranch.PlanetNumber) && Ship.Player.KnowledgeFromPlanets[planetBranch.PlanetNumber] >= 3000)
                {
                    WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.RemoveAt(i);
                    i--;
                    continue;
                }
            }
        }

        if (OnlyReturnNearestSetOfEquallyNearPlanets)
        {
            List<Planet> NearestPath = null;
            List<Planet> Path = null;
            WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Clear();
            //AI ships should only go to the planet generated from above that is most near to this ship
            //It's a little silly due to poor design previously. Generate the list again so it has all the equidistant
            //planets.
            foreach (Planet PlanetToCheck in WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets)
            {
                // If the ship's own planet survived the filters it is always the first entry, so
                // the loop exits on its first pass and returns that planet alone.
                if (PlanetToCheck == Ship.CurrentPlanet)
                {
                    WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Clear();
                    WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add(PlanetToCheck);
                    break; //Early exit to get the planet the ship is currently at
                }

                // Paths here require visibility and friendliness; planets that cannot be reached
                // that way are dropped from the result.
                Path = Game.Instance.FindShortestPathBetweenPlanetsSim(Ship.CurrentPlanet, PlanetToCheck, Ship.PlayerNumber, true, true, true);
				if (Path.Count <= 0)
					continue;

                if (NearestPath == null)
                {
                    NearestPath = Path;
                    WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add(PlanetToCheck);
                }
                else if (NearestPath.Count > Path.Count)
                {
                    NearestPath = Path;
                    WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Clear();
                    WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add(PlanetToCheck);
                }
                else if (NearestPath.Count == Path.Count)
                {
                    NearestPath = Path;
                    WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add(PlanetToCheck);
                }
            }
            // The working set is replaced by the planets tied for fewest hops.
            WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Clear();
            WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.AddRange(WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets);
        }

        // Keeps only the first remaining entry, which after the nearest-set filter is the first of
        // the equally near planets in search order.
        if (OnlyReturnAtMostOnePlanet && WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Count > 1)
        {
            Planet PlanetToCheck = WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets[0];
            WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Clear();
            WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets.Add(PlanetToCheck);
        }
        
		// The result is a member list reused by the next call.
		return WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets;
    }

	/// <summary>
	/// Sets the three rotation counters back to 0, so the next tie-break picks after a full sync
	/// start from the same counter value.
	/// </summary>
	public static void ReinitializeRawIndicesPostFullSync()
	{
		nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly = 0;
		nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly = 0;
		nextRawIndex_GetPathToNearestPlanetInListSim = 0;
	}

    /// <summary>
    /// Queues one wormhole command per planet, in path order; a path from
    /// FindShortestPathBetweenPlanetsSim leaves out the starting planet, so each command targets
    /// the next jump.
    /// </summary>
    public void SetWormholePathForShip(ForegroundObject Ship, List<Planet> Path)
    {
        foreach (Planet PathLink in Path)
        {
            UnitCommand wormholecommand = UnitCommand.Create(UnitCommandType.Wormhole);
            wormholecommand.Fill(PathLink.PlanetNumber, 2, -1);
            Ship.AddCommand(wormholecommand, false, false);
        }
    }

    public void SetPlanet(Planet NewPlanet, bool IsFromWormhole, bool RestoreOldSettings)
    {
        // Read before SetCurrentPlanet changes it, because the wormhole centring below needs the
        // planet the view came from.
        Planet OldPlanet = CurrentPlanet;
        if (OldPlanet != NewPlanet)
        {
            SkipNextMouseUp = true; //When we switch to a new planet, we always skip the next mouse up card interaction until Game (or device) gets rebuilt
            //This prevents accidentally clicking stuff before we've drawn the new background, which caused null item clicks etc
            //Mouse down is ok still (I think)
        }

        // Runs also when the planet is unchanged but the galaxy view was showing, since leaving
        // either view can leave a stale context menu.
        if (OldPlanet != NewPlanet || ShowGalaxyView)
        {
            ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
            //Forcing it off higher up here because it can cause nulls if you click a blueprint before backing out or going
            //to the galaxy view (since those don't unload the background)
        }
        // The planet is switched before the galaxy view flag is cleared and before the viewport is
        // moved.
        SetCurrentPlanet(NewPlanet, RestoreOldSettings);
        ShowGalaxyView = false;
        if (IsFromWormhole)
        {
            SetViewportCenteredOnWormhole(OldPlanet);
        }
        else
        {
            // Without saved positions the view centres on friendly units; otherwise the viewport
            // is left as SetCurrentPlanet set it.
            if (!NewPlanet.HasLastLocalPlayerPositions)
            {
                SetViewportCenteredOnFriendlyUnits();
            }
        }
    }

    public void DoNetworkHandling()
    {
        // The host polls the server side; any other peer polls its client connection and the
        // discovery status.
        if (IsGameHost)
            NetworkServerWrapper.Instance.CheckServer();
        else
        {
            NetworkClientWrapper.Instance.CheckClient();
            NetworkClientWrapper.Instance.DiscoveryStatusCheck();
        }
    }
    
    public void ServerHasDisconnectedClient(int PlayerNumber, int ConnectionIndex)
    {
        switch (RunStatus)
        {
            case RunStatus.GameStart:
                // A negative player number means the connection never had a slot, so there is
                // nothing to reset.
                if (PlayerNumber < 0)
                    return;

                Player DepartedPlayer = players[PlayerNumber];
                // Before the game starts the slot is reset and the change is broadcast to all
                // players.
                DepartedPlayer.Reset(true);
                SendPlayerUpdate(PlayerNumber, -1, true);
                break;
            // During a running or paused game the player's state is left as it is.
            case RunStatus.Running:
            case RunStatus.Paused:
                break;
            default:
                // In any other status the player is only marked as disconnected.
                players[PlayerNumber].IsConnected = false;
                break;
        }
    }

    public string GetPlayerName(int PlayerNumber)
    {
        return players[PlayerNumber].Name;
    }

    public void ClientDisconnectedFromServer(string Message)
    {
        DisconnectedFromServer = true;

        // Decides whether to tear the session down: always before the game starts; while running
        // or paused only if the game loop is frozen or no turn has run yet; in any other status
        // never, though DisconnectedFromServer is still set.
        bool JustStopPlaying = false;
        switch (RunStatus)
        {
            case RunStatus.GameStart:
                JustStopPlaying = true;
                break;
            case RunStatus.Running:
            case RunStatus.Paused:
                if (FreezeGameLoop || ConsecutiveTurnCount <= 0)
                {
                    JustStopPlaying = true;
                }
                break;
        }
        if (JustStopPlaying)
        {
            // Teardown order: shut down the client, release the frozen loop, clear the game, hide
            // windows, show the main menu, then show the failure popup with the message.
            NetworkClientWrapper.Instance.ShutDown(false);
            FreezeGameLoop = false; //We're already spinlocking on DoGame; don't let that happen, but don't change anything else
            ClearEntireGame(true, true);
            HideAllWindows();
            MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;

            Game.Instance.ShowModelessPopup(Language.Current.GetValue("ConnectionFailedT"), Language.Current.GetValue("ConnectionFailed1") + "\n" + Message);
        }
    }

    public void ServerReceivingData(int ConnectionIndex, int FromPlayerNumber, NetworkMessageType Type, string Message)
    {
        try
        {
            // Any message from a known player number marks that player connected again.
            if (FromPlayerNumber >= 0 && FromPlayerNumber < players.Length)
            {
                //Mark as connected (for in-transition players such as those reconnecting)
                players[FromPlayerNumber].IsConnected = true;
            }
            switch (Type)
            {
                case NetworkMessageType.S_PlanetControlChangeRequest:
                    // Format is planet number and requested player, separated by a pipe. The
                    // change is announced only if the sender already controls the planet or nobody
                    // does; otherwise the request is dropped.
                    string[] data = Message.Split('|');
                    Planet Planet1 = planets[Convert.ToInt32(data[0])];
                    if (Planet1.ControllingPlayer == FromPlayerNumber || Planet1.ControllingPlayer < 0)
                    {
                        SendPlanetControlChangeNotice(Convert.ToInt32(data[0]), Convert.ToInt32(data[1]));
                    }
                    //Else who cares, they can try again when it's resolved :P
                    break;
                case NetworkMessageType.S_TurnStarting:
                    // Fields are score string, turn number, compressed command block that may be
                    // empty, and trial flag, in that order.
                    string[] receivedata = Message.Split('|');
                    if (receivedata[2] != string.Empty)
                    {
                        string uncommand = Compressor.DecompressStringGZip(receivedata[2], true);
                        // Each line of the decompressed block is one serialized command, queued in
                        // order.
                        string[] commands = uncommand.Split('\n');

                        foreach (string command in commands)
                        {
                            GameCommand newcommand = GameCommand.CreateFromStateString(command);
                            if (newcommand.Data != null && newcommand.Data != null)
                            {
                                switch (newcommand.Type)
                                {
                                    case GameCommandType.ReclaimUnits:
                                    case GameCommandType.AllocateFgObjectNumber:
                                    case GameCommandType.MetamorphoseUnit:
                                    case GameCommandType.ReplicateUnit:
                                    case GameCommandType.AutoCreateUnitInside:
                                    case GameCommandType.AutoCreateDroneForHybridHive:
                                    case GameCommandType.BuyUnits:
                                    case GameCommandType.AIReplaceModule:
                                    case GameCommandType.AICreateBarracks:
                                    case GameCommandType.PlaceNewShip:
                                    case GameCommandType.AIBuyShip:
                                    case GameCommandType.RebuildShip:
                                        // For commands that create objects the server overwrites
                                        // the first data field with a freshly allocated object
                                        // number, so numbers come from one place.
                                        newcommand.Data[0] = GetNextFGObjectNumber().ToString();
                                        break;

                                    case GameCommandType.AutoCreateUnitOutside:
                                    case GameCommandType.GiveUnits:
                                        // The first data field holds a count: values of -1 or more
                                        // get a single new number.
                                        int NewShipCount = newcommand.GetInt(0);
                                        if (NewShipCount >= -1)
                                        {
                                            newcommand.Data[0] = GetNextFGObjectNumber().ToString();
                                        }
                                        else
                                        {
                                            // Lower values request several numbers. Example: -3
                                            // runs the loop for j = 0, -1 and -2, giving three
                                            // numbers joined as "a,b,c".
                                            StringBuilder sb = new StringBuilder();

                                            bool isFirst = true;
                                            for (int j = 0; j > NewShipCount; j--)
                                            {
                                                if (isFirst)
                                                {
                                                    isFirst = false;
                                                }
                                                else
                                                {
                                                    sb.Append(",");
                                                }
                                                sb.Append(GetNextFGObjectNumber());
                                            }

                                            newcommand.Data[0] = sb.ToString();
                                        }
                                        break;
                                }

                                // Commands of other types are queued unchanged.
                                ServerCommands.Add(newcommand);
                            }
                        }
                    }

                    Player receivingPlayer = players[FromPlayerNumber];
                    receivingPlayer.LastScoreString = receivedata[0];
                    int receivedTurn = Convert.ToInt32(receivedata[1]);
                    // The last started turn only moves forward, so a late or repeated report
                    // cannot lower it.
                    if (receivedTurn > receivingPlayer.LastStartedTurn)
                    {
                        receivingPlayer.LastStartedTurn = receivedTurn;
                    }
                    receivingPlayer.IsLastStartedTurnSet = true;

                    //Here, they should also send whether they are a trial so all players have this updated

                    receivingPlayer.IsTrialPlayer = Convert.ToBoolean(receivedata[3]);
                    break;
                case NetworkMessageType.S_PingServer:
                    NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_PingResponse, string.Empty, FromPlayerNumber);
                    break;
                case NetworkMessageType.S_ReportPause:
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_ReportPause, Message);
                    break;
                case NetworkMessageType.S_RequestSpeedChange:
                    // Requests add up, so several clients asking in the same period change the
                    // offset by the sum.
                    ServerNextGameSpeedOffset += Convert.ToInt32(Message);
                    break;
                case NetworkMessageType.S_RequestNetworkChange:
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_SetNetworkChange, Message);
                    break;
                case NetworkMessageType.S_RequestFullSync:
                    //Send all the stuff the player or observer needs to catch up.
                    if (ConsecutiveTurnCount > 0)
                    {
                        // Once turns have run the sync is sent with -1; before any turn the
                        // requesting player's number is passed instead.
                        DoFullSync(false, false, true, false, -1);
                    }
                    else
                    {
                        //Request ownerships from the server
                        DoFullSync(false, false, true, false, FromPlayerNumber);
                    }

                    ResetLatency();
                    break;

                case NetworkMessageType.S_LobbyPlayerConnecting:
                    // The version reply carries the game version plus the enabled expansions,
                    // which are left empty while the lobby options window is drawn.
                    NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_LobbyVersionCheck,
                        GameVersion + "|" + (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame ? string.Empty : CurrentOptions.GetStringFromEnabledExpansions(Options.EnabledExpansions)), ConnectionIndex);
                    string[] datareceived = Message.Split('|');
                    // The third field is optional and defaults to an empty string when the message
                    // has only two.
                    AssignNumberToPlayer(ConnectionIndex, datareceived[0], Convert.ToBoolean(datareceived[1]),
                                          datareceived.Length > 2 ? datareceived[2] : string.Empty);
                    break;
                case NetworkMessageType.S_LobbyPlayerInit:
                    string[] details = Message.Split('|');
                    //Custom color, name, is trial player
                    players[FromPlayerNumber].Color = ColorMath.DeserializeFromInt(Convert.ToInt32(details[0]));
                    players[FromPlayerNumber].Name = details[1];
                    players[FromPlayerNumber].IsTrialPlayer = Convert.ToBoolean(details[2]);

                    string expansions = details[3];
                    players[FromPlayerNumber].AvailableExpansions.Clear();
                    // Expansion numbers are separated by dashes, so "2-5" marks entries 2 and 5;
                    // an empty field leaves every expansion cleared.
                    if (expansions.Length > 0)
                    {
                        string[] expansionnums = expansions.Split('-');
                        foreach (string expnum in expansionnums)
                        {
                            players[FromPlayerNumber].AvailableExpansions[Convert.ToInt32(expnum)] = true;
                        }
                    }
                    // The new player's details go to everyone, then every other player's details
                    // and the current map settings go to the new player only.
                    SendPlayerUpdate(FromPlayerNumber, -1, true);
                    for (int i = 0; i < players.Length; i++)
                    {
                        if (i == FromPlayerNumber)
                            continue;

                        SendPlayerUpdate(i, FromPlayerNumber, true);
                    }

                    SendLobbyMapUpdate(LobbyOptions.Instance.NumberOfPlanetsSelect.GetSelectedItem(), Convert.ToInt32(LobbyOptions.Instance.MapSeedTextbox.GetText()), LobbyOptions.Instance.MapStyleSelect.GetSelectedItem().Style, FromPlayerNumber, true);
                    break;
                case NetworkMessageType.S_LobbyPlayerUpdate:
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_LobbyPlayerUpdate, Message);
                    break;
                case NetworkMessageType.S_LobbyReadinessUpdate:
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_LobbyReadinessUpdate, Message);
                    break;
                case NetworkMessageType.S_LobbyChatMessage:
                    SendLobbyChat(Message, true);
                    break;
                case NetworkMessageType.S_ChatMessage:
                    SendIngameChat(Message, true);
                    break;
                case NetworkMessageType.S_LoadProgress:
                    //Push out to everyone who's not being waited on.
                    foreach (Player player in players)
                    {
                        //Server handles players being waited on, but clients need to know whether to repaint
                        //the screen, so include the message type.
                        if (player.IsBeingWaitedOn || !player.IsConnected)
                            continue;

                        // Progress is relayed only to connected players who are not being waited
                        // on.
                        NetworkServerWrapper.Instance.SendPerPlayerMessage(true, NetworkMessageType.C_LoadProgress, Message, player.Number);
                    }
                    break;
                case NetworkMessageType.S_LobbyQueryAllPlanetControl:
                    foreach (Planet planet in planets)
                    {
                        // Only controlled planets are sent, so uncontrolled planets produce no
                        // notice.
                        if (planet.ControllingPlayer >= 0)
                        {
                            SendPlanetControlChangeNotice(planet.PlanetNumber, planet.ControllingPlayer);
                        }
                    }
                    break;
                case NetworkMessageType.S_LobbyQueryAllData:
                    // Every player's details are sent, the requester's own included, followed by
                    // the map settings and game options.
                    for (int i = 0; i < players.Length; i++)
                    {
                        SendPlayerUpdate(i, FromPlayerNumber, true);
                    }
                    SendLobbyMapUpdate(LobbyOptions.Instance.NumberOfPlanetsSelect.GetSelectedItem(), Convert.ToInt32(LobbyOptions.Instance.MapSeedTextbox.GetText()), LobbyOptions.Instance.MapStyleSelect.GetSelectedItem().Style, FromPlayerNumber, true);
                    SendLobbyGameOptionsUpdate(FromPlayerNumber);
                    break;

                default:
                    // Unknown types are only recorded in DebugText.
                    DebugText = "Uknown server message type:" + Type + "|" + Message;
                    break;
            }
        }
        catch (Exception e)
        {
            // Any exception from the handling above, such as a malformed number or a missing
            // field, is recorded in DebugText and appended to a log file, so a bad message does
            // not propagate out of this method.
            DebugText = "ERROR! " + e.ToString();
            File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "ServerReceivingData.txt", DateTime.Now + "\n-----------------------------------" + e.ToString());
        }
    }

    public string GetDiscoveryStatus(string RemotePlayerName)
    {
        // While the lobby options window is drawn the status is always the lobby text.
        if (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame)
        {
            return Language.Current.GetValue("Lobby");
        }
        else
        {
            // Names are compared exactly; the first matching player who is being waited on or is
            // disconnected gives the waiting text.
            foreach (Player player in players)
            {
                if (player.Name == RemotePlayerName)
                {
                    if (player.IsBeingWaitedOn || !player.IsConnected)
                    {
                        return Language.Current.GetValue("WaitingForYou");
                    }
                }
            }
        }
        return Language.Current.GetValue("InProgress");
    }

    public void ClientReceivingEncodedData(string EncodedMessage)
	{
        // Messages are "type|detail"; anything empty or without a pipe is ignored.
        if (EncodedMessage == string.Empty || EncodedMessage.IndexOf("|") < 0)
        {
            return;
        }

        string messagetype = EncodedMessage.Substring(0, EncodedMessage.IndexOf("|"));
        // Only the first pipe splits the message, so "12|a|b" gives type "12" and detail "a|b".
        string detail = EncodedMessage.Substring(EncodedMessage.IndexOf("|") + 1);

		NetworkMessageType Type = NetworkMessageType.None;
        // A type prefix containing anything but digits drops the message.
        for (int i = 0; i < messagetype.Length; i++)
        {
            if (!Char.IsDigit(messagetype[i]))
            {
                return;
            }
        }

        int typeint = Convert.ToInt32(messagetype);
		// Type numbers above 255 are ignored.
		if (typeint > 255)
		{
            return;
		}

		// Example: "12|abc" reaches ClientReceivingData as type 12 with detail "abc".
		Type = (NetworkMessageType)typeint;
		ClientReceivingData(Type, detail);
	}
}
