/*
 * Decides what the AI players send against the humans and how they refill their own planets, then
 * turns those choices into game commands. CreateSchizophrenicWaves and CreateStandardWaves pick
 * target and source planets. They build a list of unit types through CreateMixedWaveToPlanet or
 * CreateHomogenousWaveToPlanet and pass the tallied wave to SendWave. The reinforcement paths
 * instead buy units in place through AIBuyShipsFromList and AIBuyShip. FindDistancesFromPlanets
 * writes WorkingDistanceFromTargetPlanet on every planet, and the path finders and the
 * nearby-entry search read it. Every choice draws on the shared AILoop.Instance.AIRandom, so the
 * order of random calls decides the outcome.
 */
namespace AIWar
{
	using System;
	using System.Collections.Generic;


	/// <summary>
	/// All members are static. Working state lives on the planets and rollups (the Working* fields)
	/// and in a few static buffers, so each call overwrites what an earlier call left there.
	/// </summary>
	public class AIRouting
	{
		public static bool LOG_ROUTING = false;
		/// <summary>
		/// Scratch tally used only by GetMajorityObjectTypeGuarding. It is cleared at the start of
		/// each call, so its contents mean something only during that call.
		/// </summary>
		private static Dictionary<ForegroundObjectType, int> guardingObjectTypes = new Dictionary<ForegroundObjectType, int>();

		/// <summary>
		/// Sends difficulty-scaled mixed waves, about one for every two human home planets.
		/// Example: 5 human homes give 5 / 2 = 2 waves, and difficulty 9 adds two more for 4. Every
		/// wave is built with IsFirst true, so each gets its own first-wave extras such as
		/// starships and anti-starship units. When no target qualifies, it falls back to
		/// SendReinforcements with the player's last reinforcement count.
		/// </summary>
		public static void CreateSchizophrenicWaves( int PlayerNumber, int WaveArrivalTime, int AIProgressionLevel, int AITechLevel, FInt WaveSize, ForegroundObjectType ForcedType, Dictionary<AIModifier, bool> AiMods)
		{
			AIPlayer player = AILoop.Instance.players[PlayerNumber];
			if ( player == null )
				return;
			// These are stored before the player type is checked. LastWaveTechLevel feeds the
			// starship threshold in later wave and command-post building.
			player.LastWaveTechLevel = AITechLevel;
			player.LastAIProgress = AIProgressionLevel;

			if ( player == null || player.Type != PlayerType.AI )
				return;

			int numberOfWavesToSend = AILoop.Instance.HumanHomePlanetCount / 2;

			if ( numberOfWavesToSend < 1 )
				numberOfWavesToSend = 1;

			// Difficulty 8, 9 and 10 each add one wave, so difficulty 10 sends three more than the
			// base.
			if ( player.AIDifficulty >= 8 )
				++numberOfWavesToSend;
			if ( player.AIDifficulty >= 9 )
				++numberOfWavesToSend;
			if ( player.AIDifficulty >= 10 )
				++numberOfWavesToSend;

			Dictionary<AIPlanet, List<AIPlanet>> validEntryPoints = FindValidEnemyPlanetEntryPoints( player ); //Will be used several times over, probably.
			// Keys are enemy-held target planets, and each value lists the planets a wave may
			// emerge from. The CrossPlanetWaves modifier skips this branch and goes to the nearby
			// search instead.
			if (validEntryPoints.Count > 0 && !AiMods.ContainsKey( AIModifier.CrossPlanetWaves ) )
			{
				List<AIPlanet> keys = new List<AIPlanet>();
				foreach ( AIPlanet planet in validEntryPoints.Keys )
					keys.Add( planet );
				Configuration.Randomize( keys, AILoop.Instance.AIRandom );
				Configuration.Randomize( keys, AILoop.Instance.AIRandom );
				Configuration.Randomize( keys, AILoop.Instance.AIRandom );
				while ( numberOfWavesToSend > 0 )
				{
					// Targets are drawn with replacement, so one planet can receive several of
					// these waves. The key is passed as ToPlanet and the chosen entry as
					// FromPlanet.
					AIPlanet fromPlanet = keys[AILoop.Instance.AIRandom.Next( 0, keys.Count )];
					List<AIPlanet> possibleVentsFrom = validEntryPoints[fromPlanet];
					Configuration.Randomize( possibleVentsFrom, AILoop.Instance.AIRandom );
					Configuration.Randomize( possibleVentsFrom, AILoop.Instance.AIRandom );
					Configuration.Randomize( possibleVentsFrom, AILoop.Instance.AIRandom );
					CreateMixedWaveToPlanet( player, fromPlanet, possibleVentsFrom[AILoop.Instance.AIRandom.Next( 0, possibleVentsFrom.Count )], WaveArrivalTime, false, AIProgressionLevel, AITechLevel, WaveSize, true, ForcedType );
					--numberOfWavesToSend;
				}
				return;
			}
			bool SentToSystem = false;
			// Reached when the adjacent-entry branch did not run. At difficulty 6 and up, or with
			// the modifier, waves emerge directly on the nearest wave-gate planets, with the same
			// planet as source and target.
			if ( player.AIDifficulty >= 6 || AiMods.ContainsKey( AIModifier.CrossPlanetWaves ) )
			{
				List<AIPlanet> nearbyValidPlanetEntryPoints = FindValidNearbyEnemyPlanetEntryPoints( player );
				if ( nearbyValidPlanetEntryPoints.Count > 0 )
				{
					SentToSystem = true;
					while ( numberOfWavesToSend  > 0 )
					{
						AIPlanet planet = nearbyValidPlanetEntryPoints[AILoop.Instance.AIRandom.Next( 0, nearbyValidPlanetEntryPoints.Count )];
						CreateMixedWaveToPlanet( player, planet, planet, WaveArrivalTime, false, AIProgressionLevel, AITechLevel, WaveSize, true, ForcedType );
						--numberOfWavesToSend;	
					}
				}
			}

			// Reached when no wave was placed. The strength goes into reinforcements instead,
			// using the count stored by the last SendReinforcements call.
			if ( !SentToSystem )
				SendReinforcements( PlayerNumber, WaveArrivalTime, AIProgressionLevel, AITechLevel, player.LastNumberOfReinforcements, true );
		}

		/// <summary>
		/// Chooses targets the same way as CreateSchizophrenicWaves, but sends one homogeneous wave
		/// per human home planet. Example: 3 human homes at difficulty 10 give 3 + 3 = 6 waves. A
		/// forced unit type cuts this to a single wave that carries only that type.
		/// </summary>
		public static void CreateStandardWaves( int PlayerNumber, int WaveArrivalTime, int AIProgressionLevel, int AITechLevel, FInt WaveSize, ForegroundObjectType ForcedType, Dictionary<AIModifier, bool> AiMods )
		{
			AIPlayer player = AILoop.Instance.players[PlayerNumber];
			if ( player == null )
				return;
			player.LastWaveTechLevel = AITechLevel;
			player.LastAIProgress = AIProgressionLevel;

			if ( player == null || player.Type != PlayerType.AI )
				return;

			int numberOfWavesToSend = AILoop.Instance.HumanHomePlanetCount;

			if ( numberOfWavesToSend < 1 )
				numberOfWavesToSend = 1;

			if ( player.AIDifficulty >= 8 )
				++numberOfWavesToSend;
			if ( player.AIDifficulty >= 9 )
				++numberOfWavesToSend;
			if ( player.AIDifficulty >= 10 )
				++numberOfWavesToSend;

			if ( ForcedType != ForegroundObjectType.None )
				numberOfWavesToSend = 1;

			Dictionary<AIPlanet, List<AIPlanet>> validEntryPoints = FindValidEnemyPlanetEntryPoints( player ); //Will be used several times over, probably.
			if ( validEntryPoints.Count > 0 && !AiMods.ContainsKey(AIModifier.CrossPlanetWaves))
			{
				List<AIPlanet> keys = new List<AIPlanet>();
				foreach ( AIPlanet planet in validEntryPoints.Keys )
					keys.Add( planet );
				Configuration.Randomize( keys, AILoop.Instance.AIRandom );
				Configuration.Randomize( keys, AILoop.Instance.AIRandom );
				Configuration.Randomize( keys, AILoop.Instance.AIRandom );
				while ( numberOfWavesToSend > 0 )
				{
					AIPlanet fromPlanet = keys[AILoop.Instance.AIRandom.Next( 0, keys.Count )];
					List<AIPlanet> possibleVentsFrom = validEntryPoints[fromPlanet];
					Configuration.Randomize( possibleVentsFrom, AILoop.Instance.AIRandom );
					Configuration.Randomize( possibleVentsFrom, AILoop.Instance.AIRandom );
					Configuration.Randomize( possibleVentsFrom, AILoop.Instance.AIRandom );
					CreateHomogenousWaveToPlanet( player, fromPlanet, possibleVentsFrom[AILoop.Instance.AIRandom.Next( 0, possibleVentsFrom.Count )], WaveArrivalTime, AIProgressionLevel, AITechLevel, WaveSize, ForcedType );
					--numberOfWavesToSend;
				}
				return;
			}
			bool SentToSystem = false;
			if ( player.AIDifficulty >= 6 || AiMods.ContainsKey(AIModifier.CrossPlanetWaves) )
			{
				List<AIPlanet> nearbyValidPlanetEntryPoints = FindValidNearbyEnemyPlanetEntryPoints( player );
				if ( nearbyValidPlanetEntryPoints.Count > 0 )
				{
					SentToSystem = true;
					while ( numberOfWavesToSend > 0 )
					{
						AIPlanet planet = nearbyValidPlanetEntryPoints[AILoop.Instance.AIRandom.Next( 0, nearbyValidPlanetEntryPoints.Count )];
						CreateHomogenousWaveToPlanet( player, planet, planet, WaveArrivalTime, AIProgressionLevel, AITechLevel, WaveSize, ForcedType );
						--numberOfWavesToSend;	
					}
				}
			}

			if ( !SentToSystem )
				SendReinforcements( PlayerNumber, WaveArrivalTime, AIProgressionLevel, AITechLevel, player.LastNumberOfReinforcements, true );
		}

		//This is still REALLY resource-intensive.
		private static Dictionary<AIPlanet,List<AIPlanet>> FindValidEnemyPlanetEntryPoints( AIPlayer Player )
		{
			// Maps each attackable planet to its possible wave sources. A planet qualifies when a
			// player not on this AI's team holds it (a negative controller means nobody), this AI
			// sees at least one enemy unit there, and no enemy warp jammer is present. The planet
			// itself becomes a source through its own wave gates or when the AI is a WarpJumper.
			// Each adjacent same-team planet with wave gates is also added, except for WarpJumper.
			// A planet with no source gets no entry.
			Dictionary<AIPlanet, List<AIPlanet>> results = new Dictionary<AIPlanet, List<AIPlanet>>();

			// These AI types never launch waves. The empty result sends both wave creators down
			// their fallback branches.
			if ( Player.AIType == AIType.Turtle ||
				Player.AIType == AIType.ShieldNinny ||
				Player.AIType == AIType.Teleporter_Turtle ||
				Player.AIType == AIType.Technologist_Turtle ||
				Player.AIType == AIType.SupportCorps ) //No waves
				return results;

			foreach ( AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values )
			{
				if ( !AIPlayer.AreSameTeam( planet.ControllingPlayer, Player.Number ) && planet.ControllingPlayer >= 0 )
				{ //It's not controlled by the player, or their ally
					// Visibility and jammers are judged from this AI's own rollup of the planet.
					AIUnitRollup startHere = planet.Units[Player.Number];
					if ( startHere.EnemyUnits.Count == 0 )
						continue; //Don't attack what you can't see.
					if ( startHere.EnemyWarpJammers.Count > 0 )
						continue;

					//Additional player-type specific checks
					switch ( Player.AIType )
					{
						// Bully considers only planets of the lowest-scoring player and Assassin
						// only those of the highest-scoring one. The continue drops the planet
						// entirely.
						case AIType.Bully:
							if ( planet.ControllingPlayer != AILoop.Instance.PlayerWithMinScore )
								continue;
							break;
						case AIType.Assassin:
							if ( planet.ControllingPlayer != AILoop.Instance.PlayerWithMaxScore )
								continue;
							break;
					}
					//End player checks

					//For any planet, it is valid to go here if not run by a player
					if ( startHere.WarpGatesWave.Count > 0 || Player.AIType == AIType.WarpJumper )
					{
						if ( !results.ContainsKey( planet ) )
							results[planet] = new List<AIPlanet>();
						results[planet].Add( planet );
					}

					//Now we need to check any linked AI planet entrances
					foreach ( AIPlanet adjacent in planet.LinkedPlanets )
					{
						// Only same-team neighbours can act as sources, and only when this
						// player's rollup of them lists wave gates.
						if ( !AIPlayer.AreSameTeam( adjacent.ControllingPlayer, Player.Number ) )
							continue;
						AIUnitRollup endHere = adjacent.Units[Player.Number];
						if ( endHere.WarpGatesWave.Count == 0 )
							continue;
						if (Player.AIType == AIType.WarpJumper) //Jumpers cannot use other planet warp gates, only their own
							continue;
						if ( !results.ContainsKey( planet ) )
							results[planet] = new List<AIPlanet>();
						results[planet].Add( adjacent );
					}
				}
			}
			return results;
		}

		//This is still REALLY resource-intensive.
		private static List<AIPlanet> FindValidNearbyEnemyPlanetEntryPoints( AIPlayer Player )
		{
			// Finds planets that have wave gates (any planet for WarpJumper) and sit nearest to a
			// planet whose controller number is below 8. Planets with enemy warp jammers are
			// skipped. Distances come from one multi-source fill started at all those end planets,
			// with player planets allowed. After sorting, every planet tied at the smallest
			// distance is kept. Farther ones are added until the list holds six, and the first
			// farther planet after that stops it. Example: distances 1,1,2,2,2,2,2,3 give the two
			// at 1 plus four at 2.
			List<AIPlanet> results = new List<AIPlanet>();

			if ( Player.AIType == AIType.Turtle ||
				Player.AIType == AIType.ShieldNinny ||
				Player.AIType == AIType.Teleporter_Turtle ||
				Player.AIType == AIType.Technologist_Turtle ||
				Player.AIType == AIType.SupportCorps ) //No waves
				return results;


			List<AIPlanet> validPlanets = new List<AIPlanet>();
			List<AIPlanet> validEndPlanets = new List<AIPlanet>();
			foreach ( AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values )
			{
				AIUnitRollup rollup = planet.Units[Player.Number];
				if ( rollup.EnemyWarpJammers.Count > 0 )
					continue;

				if ( rollup.WarpGatesWave.Count > 0 || Player.AIType == AIType.WarpJumper )
				{
					//For any planet, it is valid to go here if not run by a player
					validPlanets.Add( planet );
				}
				if ( planet.ControllingPlayer < 8 )
					validEndPlanets.Add( planet );
			}


			if ( validPlanets.Count > 0 )
			{
				FindDistancesFromPlanets( true, validEndPlanets.ToArray() );

				// Shuffling first leaves planets at equal distance in random order after the sort,
				// so which of them make the cut varies.
				Configuration.Randomize( validPlanets, AILoop.Instance.AIRandom );
				validPlanets.Sort( delegate( AIPlanet r1, AIPlanet r2 )
				{
					int result = r1.WorkingDistanceFromTargetPlanet.CompareTo( r2.WorkingDistanceFromTargetPlanet );
					return result;
				} );
				// The nearest distance. Every planet at this distance is kept, however many there
				// are.
				int max = validPlanets[0].WorkingDistanceFromTargetPlanet;

				foreach ( AIPlanet planet in validPlanets )
				{
					if ( planet.WorkingDistanceFromTargetPlanet > max && results.Count > 5 )
						break;
					results.Add( planet );
				}
			}

			return results;
		}

		//NOTE: This method is NOT for reinforcing cores!  Or the AI would instantly amass all of its ships in one place
		public static void SendReinforcements( int PlayerNumber, int ReinforcementsArrivalTime, int AIProgressionLevel, int AITechLevel, int NumberOfReinforcements, bool HasAlreadySentToWave )
		{
			// Spends NumberOfReinforcements successful SendReinforcementsToPlanet calls across
			// this AI's planets, highest threat first.
			AIPlayer player = AILoop.Instance.players[PlayerNumber];
			if ( player == null )
				return;
			// The count is saved before the type check so the wave creators can later fall back to
			// the same reinforcement size.
			player.LastNumberOfReinforcements = NumberOfReinforcements;
			player.LastAIProgress = AIProgressionLevel;
			if ( player == null || player.Type != PlayerType.AI )
				return;


			String DBgString = "";

			// For each planet, totals the BasicFirepowerRating of every existing player in slots 0
			// to 9 who is not on this AI's team. The total is stored on this AI's rollup and read
			// by the priority rules and the final command-post pass.
			foreach ( AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values)
			{
				AIUnitRollup rollup = planet.Units[PlayerNumber];
				rollup.WorkingEnemyFirepower = Mat.Zero;
				for ( int i = 0; i < 10; ++i )
				{
					if (AIPlayer.AreSameTeam( PlayerNumber, i ) )
						continue;
					AIPlayer alternativePlayer = AILoop.Instance.players[i];
					if ( alternativePlayer != null )
						rollup.WorkingEnemyFirepower += planet.Units[i].BasicFirepowerRating;
				}
			}

			List<AIPlanet> reinforcablePlanets = new List<AIPlanet>();
			List<AIPlanet> idealPlanets = new List<AIPlanet>();
			// Only planets with a reinforcement warp gate and at least one command station or
			// command post can be reinforced. Priority is reset to 0 even on planets that fail
			// this gate. Scoring: core +300, home +500, then +2000 when enemy firepower exceeds
			// 1.5 times this AI's own rating, otherwise +1000 when it exceeds 30000. Example: own
			// rating 10000 against enemy 16000 beats the 15000 threshold, so a home planet scores
			// 2500.
			foreach (AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values)
			{
				AIUnitRollup rollup = planet.Units[PlayerNumber];
				planet.WorkingReinforcePriority = 0;
				if ( rollup.WarpGatesReinforce.Count == 0 )
					continue;
				if ( rollup.CommandStations.Count == 0 && rollup.CommandPostsAll.Count == 0 )
					continue;
				// Planets flagged IsLikelyToReinforce form the list tried first. They are also in
				// the full list below.
				if (planet.IsLikelyToReinforce )
					idealPlanets.Add( planet );

				if ( planet.IsCoreAIPlanet )
					planet.WorkingReinforcePriority += 300;
				if ( planet.IsHomePlanet )
					planet.WorkingReinforcePriority += 500;
				
				if ( rollup.WorkingEnemyFirepower > (int)( Math.Round((int)rollup.BasicFirepowerRating * 1.5)) )
					planet.WorkingReinforcePriority += 2000;
				else if (rollup.WorkingEnemyFirepower >30000)
					planet.WorkingReinforcePriority += 1000;
				

				reinforcablePlanets.Add( planet );
			}

			// Nothing can be reinforced, so neither the loop nor the command-post pass runs.
			if (reinforcablePlanets.Count == 0)
			{
				return;
			}

			// Shuffling before the descending sort gives equal-priority planets a random order.
			Configuration.Randomize( idealPlanets, AILoop.Instance.AIRandom );
			Configuration.Randomize( reinforcablePlanets, AILoop.Instance.AIRandom );
			idealPlanets.Sort( ( r1, r2 ) => { int result = r2.WorkingReinforcePriority.CompareTo( r1.WorkingReinforcePriority ); return result; } );
			reinforcablePlanets.Sort( ( r1, r2 ) => { int result = r2.WorkingReinforcePriority.CompareTo( r1.WorkingReinforcePriority ); return result; } );

			if ( DBgString != "" )
				AILoop.Instance.SetDebugText( DBgString );

            // Cleared here and set by SendReinforcementsToPlanet, so after the loop the flag marks
            // which planets got a batch during this call.
            foreach (AIPlanet target in reinforcablePlanets)
			{
				target.Units[PlayerNumber].WorkingWasReinforced = false;
			}

            // j counts reinforcements still owed and drops only when a planet send succeeds.
            // oldNum2 holds j at the start of a pass, so a pass that achieved nothing can be
            // detected.
            int j = NumberOfReinforcements;
            int oldNum2 = j;
            bool bUsedValidList = false;
            bool bUsedAllList = false;
				
			int loopCounter = 0;
			List<AIPlanet> localReinforcableList = idealPlanets;
            // Passes repeat over the current list while reinforcements remain. A pass that sends
            // nothing widens the list: ideal planets first, then every reinforceable planet, then
            // team-held planets outside that list. When that last list also fails, the loop ends
            // with the rest unspent. The counter caps the loop at about 10000 passes.
            while (j > 0)
			{
				foreach ( AIPlanet target in localReinforcableList )
				{
					if (SendReinforcementsToPlanet( player, target, ReinforcementsArrivalTime, AIProgressionLevel, AITechLevel ))
						j--;
					if ( j <= 0 ) break;
					// Planets at the +2000 threat level get a second attempt within the same pass.
					if ( target.WorkingReinforcePriority >= 2000 )
					{
						if ( SendReinforcementsToPlanet( player, target, ReinforcementsArrivalTime, AIProgressionLevel, AITechLevel ) )
							j--;
						if ( j <= 0 ) break;
					}
				}

                //If we sent no reinforcements from the last pass, we should expand our search to pick targets from the list of ALL planets
                if (oldNum2 == j)
				{
                    if (bUsedAllList) break;
                    if (bUsedValidList)
					{
						List<AIPlanet> bestAvailablePlanets = new List<AIPlanet>();
						foreach ( AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values)
						{ //It's controlled by the player, or their ally
							// These planets failed the gate above. Inside
							// SendReinforcementsToPlanet, GetCanReinforce still decides whether
							// any of them can take a batch.
							if ( AIPlayer.AreSameTeam( planet.ControllingPlayer, player.Number ) && !reinforcablePlanets.Contains( planet ))
								bestAvailablePlanets.Add( planet );
						}
						bUsedAllList = true;
						Configuration.Randomize( bestAvailablePlanets, AILoop.Instance.AIRandom );
						Configuration.Randomize( bestAvailablePlanets, AILoop.Instance.AIRandom );
						Configuration.Randomize( bestAvailablePlanets, AILoop.Instance.AIRandom );
						localReinforcableList = bestAvailablePlanets;
					}
                    else
					{//On our first pass through, we should restrict to planets that need reinforcements
						localReinforcableList = reinforcablePlanets;
						bUsedValidList = true;
					}
				}
                oldNum2 = j;
				++loopCounter;
				if ( loopCounter > 10000 ) break;
			}
            // go ahead and send reinforcements to CPs of planets that didn't get sent reinforcements yet and are being attacked
				
			foreach ( AIPlanet target in reinforcablePlanets )
			{
				AIUnitRollup rollup = target.Units[PlayerNumber];
				// Planets the loop did not reinforce but that face at least 30000 enemy firepower
				// still get units, from their wormhole command posts only.
				if ( !rollup.WorkingWasReinforced && rollup.WorkingEnemyFirepower >= 30000 )
				{
					SendCommandPostReinforcements( player, target, AIProgressionLevel, AITechLevel, true );
				}
			}
		}

		/// <summary>
		/// Reinforces one planet if its rollup allows it, and reports whether it did. The number of
		/// mixed batches is 1 plus how far the planet's command posts and stations fall short of
		/// progression / 10, clamped to 3..11. Example: progression 75 gives 7, so 2 posts make 1 +
		/// 5 = 6 batches. The whole set, plus one SendCommandPostReinforcements call, repeats once
		/// per unit of the multiplied reinforce bonus. Only the very first batch is built with
		/// IsFirst.
		/// </summary>
		public static bool SendReinforcementsToPlanet( AIPlayer Player, AIPlanet Planet, int ReinforcementsArrivalTime, int AIProgressionLevel, int AITechLevel )
		{

			AIUnitRollup rollup = Planet.Units[Player.Number];
			if ( !rollup.GetCanReinforce( Player ) )
				return false;

			// Set before any units are chosen, so the final pass in SendReinforcements skips this
			// planet.
			rollup.WorkingWasReinforced = true;
			int numberOfWaves = 1;
			int techLevel = AIProgressionLevel / 10;
			if ( techLevel < 3 )
				techLevel = 3;
			if ( techLevel > 11 )
				techLevel = 11;
			int commandPosts = rollup.CommandPostsAll.Count + rollup.CommandStations.Count;
			if ( commandPosts < techLevel )
				numberOfWaves += ( techLevel - commandPosts );


			// Bonuses multiply rather than add: units with bonus 2 and 3 give 6 rounds. Types
			// flagged OnlyAppliesAIReinforceBonusOnceForThisType count once, however many units
			// share the type. A product below 1 is raised to 1, so at least one round runs.
			int commandPostAccelerates = 1;
			List<ForegroundObjectType> objsGoneBy = new List<ForegroundObjectType>( 11 );
			foreach ( AIUnit unit in rollup.ReinforceAccelerate )
			{
				if ( unit.UnitType.OnlyAppliesAIReinforceBonusOnceForThisType )
				{
					if ( objsGoneBy.Contains( unit.Type ) )
						continue; //we DO NOT want to repeat bonus applying for the same type
					objsGoneBy.Add( unit.Type );
				}

				commandPostAccelerates *= unit.UnitType.AIReinforceBonus;
			}

			if ( commandPostAccelerates > 1 && Game.Instance.TestMode )
				AILoop.Instance.SetDebugText( commandPostAccelerates + "X Reinforce at " + Planet.Name + " (" + rollup.ReinforceAccelerate.Count + ")" );
			if ( commandPostAccelerates < 1 )
				commandPostAccelerates = 1;


			bool first = true;
			for ( int i = 0; i < commandPostAccelerates; ++i )
			{
				for ( int j = 0; j < numberOfWaves; ++j )
				{
					CreateMixedWaveToPlanet( Player, Planet, Planet, ReinforcementsArrivalTime, true, AIProgressionLevel, AITechLevel, Mat.One, first, ForegroundObjectType.None );
					first = false;
				}
				SendCommandPostReinforcements( Player, Planet, AIProgressionLevel, AITechLevel, false );
			}
			return true;
		}

		/// <summary>
		/// Buys guards around each command post on a planet, with one AIBuyShipsFromList call per
		/// post; LimitToWormholesOnly restricts this to wormhole command posts. Each post's list
		/// holds random base ships, and each pick has an even chance of being the upgraded type
		/// already guarding the post. It may also get a turret and a mine, StarfleetCommander
		/// starships, an anti-starship unit, and experimental and support-corps ships, each gated
		/// by the rollup's caps.
		/// </summary>
		public static void SendCommandPostReinforcements( AIPlayer Player, AIPlanet Planet, int AIProgressionLevel, int TechLevel, bool LimitToWormholesOnly )
		{
			if ( Player.Number < 0 )
				return;//AI not instanced yet!

			AIUnitRollup rollup = Planet.Units[Player.Number];
			if ( !rollup.GetCanReinforce( Player ) )
				return;


			Dictionary<BuyCategory, Buy> buyCategories = Player.AIBuyCategoriesBase;
			List<ForegroundObjectType> b1, s1, t1, turrets, experimental, mines;
			// Two tech levels are kept. usableTechLevel goes from 1 to 2 for Technologist types or
			// difficulty 9 and up, and picks only the special-forces pool b1. TechLevel is raised
			// to the planet's original tech and forced to 5 on home and core planets; it picks the
			// turret, base-ship and starship pools and the wave multiplier.
			int usableTechLevel = TechLevel;
			if ( usableTechLevel == 1 && ( Player.AIType == AIType.Technologist_Homeworlder ||
										  Player.AIType == AIType.Technologist_Raider ||
									  Player.AIType == AIType.Technologist_Parasite ||
									  Player.AIType == AIType.Technologist_Turtle ||
									  Player.AIType == AIType.Technologist_Sledge_Hammer ||
										  Player.AIDifficulty >= 9 ) )
				usableTechLevel = 2;

			if ( Planet.AIOriginalTechLevel > TechLevel )
				TechLevel = Planet.AIOriginalTechLevel;

			if ( Planet.IsHomePlanet || Planet.IsCoreAIPlanet )
				TechLevel = 5;

		if ( usableTechLevel == 1)
				b1 = buyCategories[BuyCategory.I].SubTypes;
			else if ( usableTechLevel == 2)
				b1 = buyCategories[BuyCategory.II].SubTypes;
			else if ( usableTechLevel == 3)
				b1 = buyCategories[BuyCategory.III].SubTypes;
			else
				b1 = buyCategories[BuyCategory.IV].SubTypes;

			if ( TechLevel == 1 )
			{
				turrets= buyCategories[BuyCategory.TurretI].SubTypes;
				s1= buyCategories[BuyCategory.I].SubTypes;
				t1= buyCategories[BuyCategory.StarshipI].SubTypes;
			}
			else if ( TechLevel == 2 )
			{
				turrets = buyCategories[BuyCategory.TurretII].SubTypes;
				s1 = buyCategories[BuyCategory.II].SubTypes;
				t1 = buyCategories[BuyCategory.StarshipII].SubTypes;
			}
			else if ( TechLevel == 3 )
			{
				turrets = buyCategories[BuyCategory.TurretIII].SubTypes;
				s1 = buyCategories[BuyCategory.III].SubTypes;
				t1 = buyCategories[BuyCategory.StarshipIII].SubTypes;
			}
			else if ( TechLevel == 5 )
			{
				turrets = buyCategories[BuyCategory.TurretCore].SubTypes;
				s1 = buyCategories[BuyCategory.Core].SubTypes;
				t1 = buyCategories[BuyCategory.StarshipIV].SubTypes;
			}
			else
			{
				turrets = buyCategories[BuyCategory.TurretIV].SubTypes;
				s1 = buyCategories[BuyCategory.IV].SubTypes;
				t1 = buyCategories[BuyCategory.StarshipIV].SubTypes;
			}

			// With enemy snipers present and fewer than 20 counter-snipers, the whole turret pool
			// becomes counter-sniper turrets.
			if ( rollup.EnemySnipers.Count > 0 && rollup.CounterSnipers.Count < 20 )
				turrets = buyCategories[BuyCategory.TurretCounterSniper].SubTypes;

			experimental = buyCategories[BuyCategory.Experimental].SubTypes;
			mines = buyCategories[BuyCategory.Mines].SubTypes;
			// Turret and mine chances are percent rolls per command post. The default is a 35 in
			// 100 turret chance and no mines, and only Mine_Enthusiast gets a mine chance.
			int spawnTurretChance = 35;
			int spawnMineChance = 0;
			int mineCap = rollup.GetMineCap(Player, false);
			switch ( Player.AIType )
			{
				case AIType.Vicious_Raider:
				case AIType.Technologist_Raider:
				case AIType.Mad_Bomber:
				case AIType.Stealth_Master:
				case AIType.Shadow_Master:
				case AIType.Camouflager:
					spawnTurretChance = 0;
					break;
				case AIType.Sledge_Hammer:
				case AIType.Special_Forces_Captain:
				case AIType.Train_Master:
				case AIType.Technologist_Sledge_Hammer:
					spawnTurretChance = 40;
					break;
				case AIType.Alarmist:
				case AIType.Experimentalist:
				case AIType.StarfleetCommander:
				case AIType.ZenithDescendant:
				case AIType.SpeedRacer:
				case AIType.NeinzulYoungster:
					spawnTurretChance = 10;
					break;
				case AIType.Raid_Engine:
					spawnTurretChance = 90;
					break;
				case AIType.Fortress_Baron:
				case AIType.Scorched_Earth:
				case AIType.The_Tank:
				case AIType.The_Core:
				case AIType.Peacemaker:
				case AIType.RadarJammer:
				case AIType.OneWayDoormaster:
					spawnTurretChance = 60;
					break;
				case AIType.Mine_Enthusiast:
					spawnTurretChance = 60;
					spawnMineChance = 80;
					break;
				case AIType.Turtle:
				case AIType.Teleporter_Turtle:
				case AIType.Technologist_Turtle:
				case AIType.ShieldNinny:
				case AIType.GravDriller:
					spawnTurretChance = 80;
					break;
			}
			// Base ship count per post is progression / 270, at least 1; example: progression 540
			// gives 2. It is then scaled by the Mark multiplier for TechLevel 2 to 5, clamped to
			// 1..7, and adjusted for the AI type as a reinforcement.
			FInt wavesFInt = (FInt)AIProgressionLevel / (FInt)270;
			int numberOfWavesOfEachType = wavesFInt.IntValue;
			if ( numberOfWavesOfEachType < 1 )
				numberOfWavesOfEachType = 1;

			switch ( TechLevel )
			{
				case 2:
					FInt tempMul = (FInt)numberOfWavesOfEachType * ForegroundUnitType.MarkIIShipCapWaveMultiplier;
					numberOfWavesOfEachType = tempMul.IntValue;
					break;
				case 3:
					FInt tempMul2 = (FInt)numberOfWavesOfEachType * ForegroundUnitType.MarkIIIShipCapWaveMultiplier;
					numberOfWavesOfEachType = tempMul2.IntValue;
					break;
				case 4:
					FInt tempMul3 = (FInt)numberOfWavesOfEachType * ForegroundUnitType.MarkIVShipCapWaveMultiplier;
					numberOfWavesOfEachType = tempMul3.IntValue;
					break;
				case 5:
					FInt tempMul4 = (FInt)numberOfWavesOfEachType * ForegroundUnitType.MarkVShipCapWaveMultiplier;
					numberOfWavesOfEachType = tempMul4.IntValue;
					break;
			}

			int runnerCount = 0;
			if ( numberOfWavesOfEachType > 7 )
				numberOfWavesOfEachType = 7; //these AIs don't scale up above 7 waves

			if ( numberOfWavesOfEachType < 1 )
				numberOfWavesOfEachType = 1;//reset back to at least one

			numberOfWavesOfEachType = AdjustNumberShipsFromAIType( Player, Planet, numberOfWavesOfEachType, true );

			int antiStarshipChance = 0;

			// From difficulty 5, the anti-starship chance in percent is half the summed ship
			// levels of visible enemy starships times (difficulty - 4). Example: difficulty 7
			// against enemy starships of levels 2 and 4 gives 6 / 2 = 3, times 3 = 9 in 100.
			if (Player.AIDifficulty >= 5 && rollup.EnemyStarships.Count > 0)
			{
				int highestLevel = 0;
				foreach (AIUnit unit in rollup.EnemyStarships)
				{
					highestLevel += unit.UnitType.ShipLevel;
				}
				highestLevel /= 2;
				if (highestLevel > 0)
					antiStarshipChance = ((Player.AIDifficulty-4) * highestLevel).IntValue;
			}
			// Starship threshold: the higher of the planet's original tech and the last wave tech,
			// times 3, and times 10 more for StarfleetCommander. Before game second 2400 it is 0,
			// which turns the check off.
			int minTopTech = Planet.AIOriginalTechLevel;
			if ( Player.LastWaveTechLevel > minTopTech )
				minTopTech = Player.LastWaveTechLevel;
minTopTech *= 3;
if ( Player.AIType == AIType.StarfleetCommander )
	minTopTech *= 10;
			if ( AILoop.Instance.GameSecond < 2400 ) //40 min
				minTopTech = 0;
			// Only StarfleetCommander adds starships here. Below 20 ships per post it gets one
			// starship roll. Otherwise it counts down by 20 while the count stays at or above
			// zero, one roll per step, so 45 gives 3 rolls. The countdown also lowers
			// numberOfWavesOfEachType, which can leave no base ships for the posts.
			if ( rollup.MyStarships.Count < minTopTech && t1.Count > 0 && Player.AIType == AIType.StarfleetCommander )
			{
				if ( numberOfWavesOfEachType < 20 )
					++runnerCount;
				else
				{
					while ( numberOfWavesOfEachType >= 0 )
					{
						++runnerCount;
						numberOfWavesOfEachType -= 20;
					}
				}
			}

			List<ForegroundObjectType> allObjects = new List<ForegroundObjectType>();
			Dictionary<ForegroundObjectType, int> currentSpawnCountByType = new Dictionary<ForegroundObjectType, int>(); //MUST start at 1!  zero means "unlimited" in AI planet purchase types.
			// Shared by all command posts in this call, so turrets placed for one post lower the
			// allowance for the next.
			int currentTurretCap = rollup.GetTurretCap( Player, false );
			ForegroundObjectType testAgainst = ForegroundObjectType.None;
			// Each post's list is cleared and rebuilt, and the turret, mine and starship chances
			// are rolled separately per post.
			foreach ( AIUnit unit in rollup.CommandPostsAll )
			{
				if ( LimitToWormholesOnly && unit.Type != ForegroundObjectType.WormholeCommandPost )
					continue;
				allObjects.Clear();
				// Special-forces posts get three times as many ships, all drawn from the
				// usableTechLevel pool, with no guarding-type substitution.
				if ( unit.Type == ForegroundObjectType.SpecialForcesCommandPost )
				{
					if ( b1.Count > 0 ) for ( int i = 0; i < numberOfWavesOfEachType * 3; ++i ) allObjects.Add( b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )] );
				}
				else
				{
					if ( s1.Count > 0 )
					{
						// Looks up the most common mobile guard type at this post, upgraded to at
						// least TechLevel. When there is one, each base pick has an even chance of
						// being that type instead of a random one.
						testAgainst = GetMajorityObjectTypeGuarding( Player, unit, TechLevel );
						for ( int i = 0; i < numberOfWavesOfEachType; ++i )
						{
							if (testAgainst != ForegroundObjectType.None && AILoop.Instance.AIRandom.Next( 0, 100 ) >= 50 )
								allObjects.Add( testAgainst );
							else
								allObjects.Add( s1[AILoop.Instance.AIRandom.Next( 0, s1.Count )] );
						}
					}
				}

				// The roll must be below spawnTurretChance, so a higher value means more turrets.
				// For example, 35 gives a turret 35 times in 100 and 80 gives it 80 times in 100.
				if ( turrets.Count > 0 && spawnTurretChance > 0 && rollup.MyTurrets.Count < currentTurretCap && turrets.Count > 0 && AILoop.Instance.AIRandom.Next( 0, 100 ) < spawnTurretChance )
				{
					testAgainst = turrets[AILoop.Instance.AIRandom.Next( 0, turrets.Count )];
					// Per-type cap check; a cap of -1 means no limit. The running count starts at
					// the planet's current count of the type, or 1 if there is none. A cap of 0,
					// or a reached cap, makes continue jump to the next command post, so this post
					// buys nothing in this call. Example: cap 3 with 2 present counts up to 3 and
					// buys. A later post that rolls the same type finds 3 and skips.
					if ( Player.UnitTypes.ContainsKey( testAgainst ) && Player.UnitTypes[testAgainst].AIPerPlanetShipCap != -1 )
					{
						if ( Player.UnitTypes[testAgainst].AIPerPlanetShipCap == 0 )
							continue;
						if ( !currentSpawnCountByType.ContainsKey( testAgainst ) )
						{
							if ( rollup.ShipTypeCounts.ContainsKey( testAgainst ) ) currentSpawnCountByType[testAgainst] = rollup.ShipTypeCounts[testAgainst];
							else currentSpawnCountByType[testAgainst] = 1;
						}
						if ( currentSpawnCountByType[testAgainst] >= Player.UnitTypes[testAgainst].AIPerPlanetShipCap )
							continue;
						currentSpawnCountByType[testAgainst]++;
					}
					allObjects.Add( testAgainst );
					--currentTurretCap;
				}

				if ( mines.Count > 0 && spawnMineChance > 0 && rollup.MyMines.Count < mineCap && AILoop.Instance.AIRandom.Next( 0, 100 ) < spawnMineChance )
				{ //no per-type cap/limit on mines
					allObjects.Add( mines[AILoop.Instance.AIRandom.Next( 0, mines.Count )] );
					--mineCap;
				}

				if ( runnerCount > 0 )
				{
					for ( int i = 0; i < runnerCount; ++i )
					{
						if ( AILoop.Instance.AIRandom.Next( 0, 100 ) < 40 )
							allObjects.Add( t1[AILoop.Instance.AIRandom.Next( 0, t1.Count )] );
					}
				}

				if ( antiStarshipChance > 0 && rollup.AntiStarships.Count < rollup.CommandPostsAll.Count && AILoop.Instance.AIRandom.Next( 0, 100 ) < antiStarshipChance )
					allObjects.Add( ForegroundObjectType.AntiStarshipArachnid );

				if ( Player.AIType == AIType.Experimentalist && AILoop.Instance.AIRandom.Next( 0, 100 ) < 75 && experimental.Count > 0 && rollup.MyExperimental.Count < 300 )
					allObjects.Add( experimental[AILoop.Instance.AIRandom.Next( 0, experimental.Count )] );

				// Applies when this AI is in slot 8 or 9 and the other of those two slots holds a
				// SupportCorps AI. Each support-corps type then gets its own 20 in 100 chance
				// while this AI has fewer than 300 such ships here. s1 is overwritten, so later
				// posts in this call draw base ships from the support-corps pool.
				AIPlayer ArchonPlayer = null;

				if(Player.Number == 8)
					ArchonPlayer = AILoop.Instance.players[9];
				else if(Player.Number == 9)
					ArchonPlayer = AILoop.Instance.players[8];

				if(ArchonPlayer != null && ArchonPlayer.AIType == AIType.SupportCorps)
				{
					s1 = buyCategories[BuyCategory.SupportCorps].SubTypes;

					if(s1.Count > 0 && rollup.MySupportCorpsShips.Count < 300)
					{
						foreach(ForegroundObjectType t in s1)
							if(AILoop.Instance.AIRandom.Next(0, 100) < 20)
								allObjects.Add(t);
					}				
				}

				// Ships are placed at the post's location and guard it through its object number.
				AIBuyShipsFromList( allObjects, Player, Planet.PlanetNumber, unit.LocationCenter, unit.FGObjectNumber );
			}
		}
		/// <summary>
		/// Finds the most common guard type around GuardedObject and raises it to at least
		/// MinShipLevel. Counted guards must be able to guard and move, must not be turrets, and
		/// must have a ship level above 0. The highest count wins; on a tie, the type the
		/// dictionary enumeration met first is kept. Upgrades follow Player.UpgradeType until the
		/// level is enough. An upgrade of None returns None, and an upgrade to the same type stops
		/// the loop and returns that type below MinShipLevel. No countable guards give None.
		/// </summary>
		public static ForegroundObjectType GetMajorityObjectTypeGuarding( AIPlayer Player, AIUnit GuardedObject, int MinShipLevel )
		{
			if ( GuardedObject.ObjectsGuardingThis == null || GuardedObject.ObjectsGuardingThis.Count == 0 )
				return ForegroundObjectType.None;
			guardingObjectTypes.Clear();
			foreach ( AIUnit unit in GuardedObject.ObjectsGuardingThis )
			{
				if ( unit.UnitType.CanGuard && unit.UnitType.MoveSpeed != 0 && !unit.UnitType.IsTurret && unit.UnitType.ShipLevel > 0 )
				{ //Otherwise it's never going to change anything, or there is no "upgrade" at all
					if ( guardingObjectTypes.ContainsKey( unit.Type) )
						guardingObjectTypes[unit.Type] = guardingObjectTypes[unit.Type] + 1;
					else
						guardingObjectTypes[unit.Type] = 1;
				}
				
			}
			ForegroundObjectType most = ForegroundObjectType.None;
			int mostCount = 0;
			foreach ( KeyValuePair<ForegroundObjectType,int> keyvalue in guardingObjectTypes )
			{
				if ( keyvalue.Value > mostCount )
				{
					most = keyvalue.Key;
					mostCount = keyvalue.Value;
				}
			}
			if (most != ForegroundObjectType.None) //Otherwise don't bother
			{
				ForegroundUnitType mostType = Player.UnitTypes[most];
				if ( mostType.ShipLevel >= MinShipLevel )
					return most;
				else
				{
					// Starts at a value other than most, so the loop's same-type test cannot stop
					// it before the first upgrade.
					ForegroundObjectType lastTested = ForegroundObjectType.Length;
					while ( mostType.ShipLevel < MinShipLevel &&
						lastTested != most )
					{
						lastTested = most;
						most = Player.UpgradeType( most );
						if ( most == ForegroundObjectType.None )
							return ForegroundObjectType.None;
						mostType = Player.UnitTypes[most];
					}
					
				}
			}
			return most;
		}

		/// <summary>
		/// Builds one mixed wave or reinforcement batch as a list of unit types; a forced type
		/// replaces all selection. The size comes from difficulty, a random term and progression.
		/// Reinforcements use the base buy categories and a shrunken size, while waves use the wave
		/// categories and extra difficulty bonuses. A random wave type (Normal, Bomber, Stealth or
		/// Parasite) picks the main pools, and IsFirst adds one-off extras. Reinforcements are
		/// bought on ToPlanet at once. Waves are shuffled, tallied per type into an InboundWave
		/// from FromPlanet to ToPlanet, and sent.
		/// </summary>
		public static void CreateMixedWaveToPlanet( AIPlayer Player, AIPlanet ToPlanet, AIPlanet FromPlanet, int GameSecondToEmerge, bool IsReinforcing, int AIProgressionLevel, int AITechLevel, FInt WaveSize, bool IsFirst, ForegroundObjectType ForcedType )
		{
			InboundWave wave = new InboundWave( FromPlanet.PlanetNumber, ToPlanet.PlanetNumber, GameSecondToEmerge, Player.PlayerNumber );
			AIUnitRollup toRollup = ToPlanet.Units[Player.Number];

			List<ForegroundObjectType> allObjects = new List<ForegroundObjectType>();
			if ( ForcedType != ForegroundObjectType.None )
			{
				allObjects.Add( ForcedType );
			}
			else
			{
				Dictionary<BuyCategory, Buy> buyCategories = null;
				if ( IsReinforcing )
					buyCategories = Player.AIBuyCategoriesBase;
				else
					buyCategories = Player.AIBuyCategoriesWave;
				// Reinforcements never use a tech level below the planet's original one.
				if ( IsReinforcing && ToPlanet.AIOriginalTechLevel > AITechLevel )
					AITechLevel = ToPlanet.AIOriginalTechLevel;

				// Progression bonuses by AI type: raiding types boost their waves and defensive
				// types boost their reinforcements.
				switch ( Player.AIType )
				{
					case AIType.Assassin:
					case AIType.Bully:
					case AIType.Raid_Engine:
						if ( !IsReinforcing ) AIProgressionLevel += 20;
						break;
					case AIType.Sledge_Hammer:
					case AIType.Technologist_Sledge_Hammer:
						if ( !IsReinforcing ) AIProgressionLevel += 30;
						break;
					case AIType.Turtle:
					case AIType.Technologist_Turtle:
					case AIType.Alarmist:
					case AIType.TagTeamer:
					case AIType.Teleporter_Turtle:
						if ( IsReinforcing ) AIProgressionLevel += 30;
						break;
					case AIType.Fortress_Baron:
					case AIType.Camouflager:
					case AIType.ShieldNinny:
						if ( IsReinforcing ) AIProgressionLevel += 20;
						break;
					case AIType.Experimentalist:
					case AIType.ZenithDescendant:
						if ( !IsReinforcing )
							AIProgressionLevel += 40;
						break;
				}
				if ( AIProgressionLevel < 1 )
					AIProgressionLevel = 1;

				// These four counters hold how many starships to add from the StarshipI, II, III
				// and IV (or Core) pools.
				int fortyEightFlaks = 0;
				int one20Flaks = 0;
				int two40Flaks = 0;
				int four80Flaks = 0;
				bool highTurrets = false;
FInt zeroFive = FInt.FromParts( 1, 500 ) * Player.AIDifficulty;
				// Random.Next excludes its upper bound, so the random term runs from 4 to
				// difficulty + 3; at difficulty 8 that is 4..11.
				zeroFive += AILoop.Instance.AIRandom.Next( 4, Player.AIDifficulty.IntValue + 1 + 3 );
// Base size is the difficulty term plus progression / 10 times difficulty / 10. Example:
// progression 200 at difficulty 8 adds 20 × 0.8 = 16 on top of the difficulty and random parts.
FInt progressFInt = ( zeroFive ) + ((FInt)(AIProgressionLevel) / (FInt)10) * ( Player.AIDifficulty / (FInt)10 );
				int numberOfWavesOfEachType = progressFInt.IntValue;

				// Reinforcements are scaled by the Mark multiplier for the tech level, cut to 7
				// percent with Math.Round (100 becomes 7), and capped at 35. For waves, difficulty
				// 8 adds progression / 10 again and difficulty 10 adds it once more. Example:
				// progression 200 adds 20 at difficulty 8 and 40 at difficulty 10, before the 250
				// cap.
				if ( IsReinforcing )
				{
					switch ( AITechLevel )
					{
						case 2:
							FInt tempMul = (FInt)numberOfWavesOfEachType * ForegroundUnitType.MarkIIShipCapWaveMultiplier;
							numberOfWavesOfEachType = tempMul.IntValue;
							break;
						case 3:
							FInt tempMul2 = (FInt)numberOfWavesOfEachType * ForegroundUnitType.MarkIIIShipCapWaveMultiplier;
							numberOfWavesOfEachType = tempMul2.IntValue;
							break;
						case 4:
							FInt tempMul3 = (FInt)numberOfWavesOfEachType * ForegroundUnitType.MarkIVShipCapWaveMultiplier;
							numberOfWavesOfEachType = tempMul3.IntValue;
							break;
						case 5:
							FInt tempMul4 = (FInt)numberOfWavesOfEachType * ForegroundUnitType.MarkVShipCapWaveMultiplier;
							numberOfWavesOfEachType = tempMul4.IntValue;
							break;
					}
					numberOfWavesOfEachType = (int)Math.Round( numberOfWavesOfEachType * 0.07 );
					if ( numberOfWavesOfEachType > 35 ) numberOfWavesOfEachType = 35;
				}
				else
				{
					if ( Player.AIDifficulty >= 8 )
					{
						numberOfWavesOfEachType += ( (FInt)AIProgressionLevel / (FInt)10 ).IntValue; //Add additional waves on higher AI difficulties
					}

					if ( Player.AIDifficulty >= 10 )
					{
						numberOfWavesOfEachType += ( (FInt)AIProgressionLevel / (FInt)10 ).IntValue;
					}

					if ( numberOfWavesOfEachType > 250 ) numberOfWavesOfEachType = 250;
				}
				numberOfWavesOfEachType = AdjustNumberShipsFromAIType( Player, ToPlanet, numberOfWavesOfEachType, IsReinforcing );
				if ( IsReinforcing )
				{
					// Reinforcements sourced from a core planet, or from a home planet whose
					// controller is 8 or above, use tech 4 and core turrets. The 20 percent
					// parasite share below depends on this flag.
					if ( FromPlanet.IsCoreAIPlanet || ( FromPlanet.IsHomePlanet && FromPlanet.ControllingPlayer >= 8 ) )
					{
						AITechLevel = 4;
						highTurrets = true;
					}
				}

				// Technologist types step up one tech level, capped at 4. This happens after the
				// core override, so it cannot push them past 4.
				switch ( Player.AIType )
				{
					case AIType.Technologist_Homeworlder:
					case AIType.Technologist_Raider:
					case AIType.Technologist_Parasite:
					case AIType.Technologist_Turtle:
					case AIType.Technologist_Sledge_Hammer:
						AITechLevel = AITechLevel + 1;
						if ( AITechLevel > 4 )
							AITechLevel = 4;
						break;
				}



				// Starship threshold: the higher of the target's original tech and the last wave
				// tech, times 3, or times 30 for StarfleetCommander. It becomes 1000 when the
				// target is not held by this AI's team. During the first 40 minutes of game time
				// it is 0, which turns the starship additions off.
				int minTopTech = ToPlanet.AIOriginalTechLevel;
				if ( Player.LastWaveTechLevel > minTopTech )
					minTopTech = Player.LastWaveTechLevel;
minTopTech *= 3;
if ( Player.AIType == AIType.StarfleetCommander )
	minTopTech *= 10;
				if ( !AIPlayer.AreSameTeam( ToPlanet.ControllingPlayer, Player.Number ) )
					minTopTech = 1000;
				if (AILoop.Instance.GameSecond < 40*60 )
					minTopTech = 0;
				if ( toRollup.MyStarships.Count < minTopTech )
				{
					// StarfleetCommander turns size into starships. Below 40 it first gains 40;
					// then every step of 20 while at or above 40 yields one starship of the
					// current tech. Example: 30 becomes 70, giving starships at 70 and 50 and
					// leaving 30.
					if ( Player.AIType == AIType.StarfleetCommander )
					{
						if ( numberOfWavesOfEachType < 40 )
							numberOfWavesOfEachType += 40; //Commander *only*
						while ( numberOfWavesOfEachType >= 40 )
						{
							switch ( AITechLevel )
							{
								case 1:
									++fortyEightFlaks;
									break;
								case 2:
									++one20Flaks;
									break;
								case 3:
									++two40Flaks;
									break;
								default:
									++four80Flaks;
									break;
							}
							numberOfWavesOfEachType -= 20;
						}
					}
					else if ( Player.AIDifficulty >= 5 )
					{
						// Other AIs from difficulty 5 roll up to attempts times at chance in 100,
						// stopping once n starships are granted. Example at progression 300: a
						// wave gets 3 attempts at 3 in 100 with room for 2 starships, and a
						// reinforcement gets 3 attempts at 1 in 100 with room for 1. A tech level
						// outside 1..4 uses up a slot without adding a starship.
						int attempts = AIProgressionLevel / 100;
						if ( attempts < 1 )
							attempts = 1;
						int chance = AIProgressionLevel / ( IsReinforcing ? 200 : 100 );
						if ( chance < 1 )
							chance = 1;
						for ( int n = ( IsReinforcing ? 1 : 2 ) + AIProgressionLevel / 600; attempts > 0 && n > 0; attempts-- ) //Force +1 per 600 progress
						{
							if ( AILoop.Instance.AIRandom.Next( 0, 100 ) < chance )
							{
								switch ( AITechLevel )
								{
									case 1:
										++fortyEightFlaks;
										break;
									case 2:
										++one20Flaks;
										break;
									case 3:
										++two40Flaks;
										break;
									case 4:
										++four80Flaks;
										break;
								}
								--n;
							}
						}
					}
					// Waves at difficulty 7 and up double whatever starships were granted.
					if ( Player.AIDifficulty >= 7 && !IsReinforcing )
					{
						fortyEightFlaks *= 2;
						one20Flaks *= 2;
						two40Flaks *= 2;
						four80Flaks *= 2;
					}
				}

				// Shares of the size given to forced extras, and the chances of the special wave
				// types as fractions; the AI-type switch then overrides them. Baron turrets exist
				// only for reinforcements. The parasite share exists only when highTurrets is set.
				double percentBaron = 0.01;
				double percentParasite = highTurrets ? 0.2 : 0.0;
				double percentBomber = 0.0;
				double percentStealth = 0.06;
				double percentImmobile = 0.03;
				double percentDefensive = 0.06;

				switch ( Player.AIType )
				{
					case AIType.Fortress_Baron:
					case AIType.Raid_Engine:
						percentBaron = 0.05;
						break;
					case AIType.Vicious_Raider:
						percentImmobile = 0.06;
						percentDefensive = 0.14;
						break;
					case AIType.Mad_Bomber:
						percentBomber = 0.4;
						percentDefensive = 0.3;
						break;
					case AIType.Turtle:
					case AIType.Teleporter_Turtle:
					case AIType.Technologist_Turtle:
					case AIType.ShieldNinny:
						percentBaron = 0.08;
						percentImmobile = 0;
						percentDefensive = 0;
						break;
					case AIType.Feeding_Parasite:
					case AIType.Technologist_Parasite:
						percentImmobile = 0.80;
						break;
					case AIType.Stealth_Master:
					case AIType.Shadow_Master:
						percentStealth = 0.8;
						break;
					case AIType.NeinzulYoungster: //No extras allowed, any existing wave special buys replaced with "Basic" type
						percentImmobile = 0;
						percentDefensive = 0;
						percentStealth = 0;
						break;
				}
				if ( !IsReinforcing ) percentBaron = 0;


				// Example: size 50 with Mad_Bomber's 0.4 gives 20 forced explosives. Math.Round
				// uses banker's rounding by default, so 2.5 becomes 2.
				int forcedBaron = (int)Math.Round( numberOfWavesOfEachType * percentBaron );
				int forcedBombers = (int)Math.Round( numberOfWavesOfEachType * percentBomber );
				int forcedParasite = (int)Math.Round( numberOfWavesOfEachType * percentParasite );
				// The rolls are chained. The defensive share decides a Bomber wave, stealth is
				// rolled only if that fails, and the immobile share is rolled last for a Parasite
				// wave. With the defaults 0.06, 0.06 and 0.03, a Bomber wave comes 6 times in 100
				// and a Stealth wave about 5.6 times in 100.
				AIWaveType waveType = AIWaveType.Normal;
				
				//Normal is always first, since that's the fall-through point
				if ( AILoop.Instance.AIRandom.Next( 0, 100 ) < percentDefensive * 100 )
					waveType = AIWaveType.Bomber;
				else if ( AILoop.Instance.AIRandom.Next( 0, 100 ) < percentStealth * 100 )
					waveType = AIWaveType.Stealth;
				else if ( AILoop.Instance.AIRandom.Next( 0, 100 ) < percentImmobile * 100 )
					waveType = AIWaveType.Parasite;

				Dictionary<ForegroundObjectType,int> currentSpawnCountByType = new Dictionary<ForegroundObjectType,int>();
				ForegroundObjectType objType2 = ForegroundObjectType.None;
				List<ForegroundObjectType> b1; int bCount;
				// Only the first wave or batch of a group gets engineers, remains rebuilders,
				// starships, anti-starship units and the Mad_Bomber and Experimentalist extras.
				// Later ones skip all of these, though the starship counters are still computed.
				if ( IsFirst ) //Only the first one gets this stuff
				{
					ForegroundObjectType engType = ForegroundObjectType.EngineerDrone;
					switch ( Player.AIType )
					{
						case AIType.Teleporter_Turtle:
							engType = buyCategories[BuyCategory.EngineersII].SubTypes[0];
							break;
						case AIType.Technologist_Homeworlder:
						case AIType.Technologist_Raider:
						case AIType.Technologist_Parasite:
						case AIType.Technologist_Turtle:
						case AIType.Technologist_Sledge_Hammer:
							engType = buyCategories[BuyCategory.EngineersIII].SubTypes[0];
							break;
					}

					// Core, home and upgraded target planets always get the tier III engineer,
					// overriding the AI-type choice.
					if ( ToPlanet.IsCoreAIPlanet || ToPlanet.IsHomePlanet || ToPlanet.AIUpgradeTechLevelAmount > 0 )
						engType = buyCategories[BuyCategory.EngineersIII].SubTypes[0];

					// Engineers (while fewer than 4) and remains rebuilders (while fewer than 2,
					// or fewer than 6 from difficulty 8) are added only for reinforcements at
					// difficulty 6 and up.
					if ( Player.AIDifficulty >= 6 )
					{
						if ( IsReinforcing )
						{
							if ( toRollup.Engineers.Count < 4 )
								allObjects.Add( engType );
							
							if ( toRollup.RemainsRebuilders.Count < 2 )
								allObjects.Add( buyCategories[BuyCategory.RemainsRebuilders].SubTypes[0] );
							else if ( Player.AIDifficulty >= 8 && toRollup.RemainsRebuilders.Count < 6 )
								allObjects.Add( buyCategories[BuyCategory.RemainsRebuilders].SubTypes[0] );
						}
					}

					if ( toRollup.MyStarships.Count < ( AITechLevel * 3 ) )
					{
						b1 = buyCategories[BuyCategory.StarshipI].SubTypes;
						while ( fortyEightFlaks > 0 && b1.Count > 0 )
						{
							allObjects.Add( b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )] );
							--fortyEightFlaks;
						}
						if ( fortyEightFlaks > 0 )
							numberOfWavesOfEachType += fortyEightFlaks * 10;

						b1 = buyCategories[BuyCategory.StarshipII].SubTypes;
						while ( one20Flaks > 0 && b1.Count > 0 )
						{
							allObjects.Add( b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )] );
							--one20Flaks;
						}
						if ( one20Flaks > 0 )
							numberOfWavesOfEachType += one20Flaks * 20;

						b1 = buyCategories[BuyCategory.StarshipIII].SubTypes;
						while ( two40Flaks > 0 && b1.Count > 0 )
						{
							allObjects.Add( b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )] );
							--two40Flaks;
						}
						if ( two40Flaks > 0 )
							numberOfWavesOfEachType += two40Flaks * 30;

						// Reinforcements to core or home targets draw the top tier from the core
						// starship pool.
						if ( IsReinforcing && ( ToPlanet.IsCoreAIPlanet || ToPlanet.IsHomePlanet ) )
							b1 = buyCategories[BuyCategory.StarshipCore].SubTypes;
						else
							b1 = buyCategories[BuyCategory.StarshipIV].SubTypes;

						while ( four80Flaks > 0 && b1.Count > 0 )
						{
							allObjects.Add( b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )] );
							--four80Flaks;
						}
						if ( four80Flaks > 0 )
							numberOfWavesOfEachType += four80Flaks * 40;
					}
					// The anti-starship chance in percent is the summed enemy starship level times
					// (difficulty - 4). Each enemy starship of level 3 or more adds level - 2
					// rolls to the base one. Example: difficulty 6 against levels 3 and 1 gives 4
					// × 2 = 8 in 100, rolled twice.
					int autoSpawnAntiStarship = 0;
					int numberOfAntiStarships = 1;
					if ( Player.AIDifficulty >= 5 && toRollup.EnemyStarships.Count > 0 )
					{
						int enemyStarshipLevel = 0;
						foreach ( AIUnit unit in toRollup.EnemyStarships )
						{
							enemyStarshipLevel += unit.UnitType.ShipLevel;
							if ( unit.UnitType.ShipLevel >= 3 )
								numberOfAntiStarships += ( unit.UnitType.ShipLevel - 2 );
						}
						if ( enemyStarshipLevel > 0 )
						{
							FInt autoSpawnAntiStarship_FInt = (FInt)( Player.AIDifficulty - 4 ) * enemyStarshipLevel;
							autoSpawnAntiStarship = autoSpawnAntiStarship_FInt.IntValue;
						}
						
					}
					if ( autoSpawnAntiStarship > 0 && toRollup.AntiStarships.Count < toRollup.CommandPostsAll.Count )
					{
						for ( int n = 0; n < numberOfAntiStarships; ++n )
						{
							if ( AILoop.Instance.AIRandom.Next( 0, 100 ) < autoSpawnAntiStarship )
								allObjects.Add( ForegroundObjectType.AntiStarshipArachnid );
						}
					}

					// The roll runs 0..99 and passes at 65 or below, which is 66 in 100.
					if ( Player.AIType == AIType.Mad_Bomber && AILoop.Instance.AIRandom.Next( 0, 100 ) <= 65 )
					{
						switch ( AITechLevel )
						{
							case 1:
								allObjects.Add( ForegroundObjectType.BomberStarship );
								break;
							case 2:
								allObjects.Add( ForegroundObjectType.BomberStarshipII );
								break;
							case 3:
								allObjects.Add( ForegroundObjectType.BomberStarshipIII );
								break;
							default:
							case 4:
								allObjects.Add( ForegroundObjectType.BomberStarshipIV );
								break;
						}
					}

					if ( Player.AIType == AIType.Experimentalist && AILoop.Instance.AIRandom.Next( 0, 100 ) < 80 ) //80%
					{
						b1 = buyCategories[BuyCategory.Experimental].SubTypes;
						if ( b1.Count > 0 && toRollup.MyExperimental.Count < 300 )
							allObjects.Add( b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )] );
					}
				}

				// Support-corps extras apply to every wave type except Stealth, with the same 20
				// in 100 chance per type and 300-ship limit as the command-post path.
				AIPlayer ArchonPlayer = null;

				if( Player.Number == 8)
					ArchonPlayer = AILoop.Instance.players[9];
				else if(Player.Number == 9)
					ArchonPlayer = AILoop.Instance.players[8];

				if(ArchonPlayer != null && ArchonPlayer.AIType == AIType.SupportCorps)
				{
					switch(waveType)
					{
						case AIWaveType.Normal:
						case AIWaveType.Parasite:
						case AIWaveType.Bomber:
								b1 = buyCategories[BuyCategory.SupportCorps].SubTypes;


								if(b1.Count > 0 && toRollup.MySupportCorpsShips.Count < 300)
								{
									foreach(ForegroundObjectType t in b1)
										if(AILoop.Instance.AIRandom.Next(0, 100) < 20)
											allObjects.Add(t);
								}			
								break;
						
					}
				}

				// The forced parasite share is drawn from the Core pool. If that pool is empty,
				// each unplaced one adds 3 to the size.
				b1 = buyCategories[BuyCategory.Core].SubTypes;
				while ( forcedParasite > 0 && b1.Count > 0 )
				{
					allObjects.Add( b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )] );
					--forcedParasite;
				}
				if ( forcedParasite > 0 )
					numberOfWavesOfEachType += forcedParasite * 3;

				//We can now iterate per wave type, since this is the point at which we called the Random 
				switch ( waveType )
				{
					// Bomber waves keep 10 percent as regular ships and take the rest from the
					// bomber pool of the tech level; example: size 50 gives 5 regular and 45
					// bombers. Bombers that meet an empty pool become regular ships.
					case AIWaveType.Bomber:
						int bomberRegularCount = (int)Math.Round( numberOfWavesOfEachType * 0.1 );
						int bomberCount = numberOfWavesOfEachType - bomberRegularCount;
						if ( AITechLevel == 1 )
							b1 = buyCategories[BuyCategory.BomberI].SubTypes;
						else if ( AITechLevel == 2 )
							b1 = buyCategories[BuyCategory.BomberII].SubTypes;
						else if ( AITechLevel == 3 )
							b1 = buyCategories[BuyCategory.BomberIII].SubTypes;
						else
							b1 = buyCategories[BuyCategory.BomberIV].SubTypes;
						while ( bomberCount > 0 && b1.Count > 0 )
						{
							--bomberCount;
							objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
							allObjects.Add( objType2 );
						}
						if ( bomberCount > 0 )
							bomberRegularCount += bomberCount;

						if ( AITechLevel == 1 )
							b1 = buyCategories[BuyCategory.I].SubTypes;
						else if ( AITechLevel == 2 )
							b1 = buyCategories[BuyCategory.II].SubTypes;
						else if ( AITechLevel == 3 )
							b1 = buyCategories[BuyCategory.III].SubTypes;
						else
							b1 = buyCategories[BuyCategory.IV].SubTypes;
						while ( bomberRegularCount > 0 && b1.Count > 0 )
						{
							--bomberRegularCount;
							objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
							allObjects.Add( objType2 );
						}
						break;
					// Stealth waves put the whole size into the stealth pool. Regular ships are
					// added only for what an empty stealth pool leaves over.
					case AIWaveType.Stealth:
						if ( AITechLevel == 1 )
							b1 = buyCategories[BuyCategory.StealthI].SubTypes;
						else  if ( AITechLevel == 2 )
							b1 = buyCategories[BuyCategory.StealthII].SubTypes;
						else if ( AITechLevel == 3 )
							b1 = buyCategories[BuyCategory.StealthIII].SubTypes;
						else
							b1 = buyCategories[BuyCategory.StealthIV].SubTypes;
						while ( numberOfWavesOfEachType > 0 && b1.Count > 0 )
						{
							--numberOfWavesOfEachType;
							objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
							allObjects.Add( objType2 );
						}

						bCount = numberOfWavesOfEachType;
						if ( AITechLevel == 1 )
							b1 = buyCategories[BuyCategory.I].SubTypes;
						else if ( AITechLevel == 2 )
							b1 = buyCategories[BuyCategory.II].SubTypes;
						else if ( AITechLevel == 3 )
							b1 = buyCategories[BuyCategory.III].SubTypes;
						else
							b1 = buyCategories[BuyCategory.IV].SubTypes;
						while ( bCount > 0 && b1.Count > 0 )
						{
							--bCount;
							objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
							allObjects.Add( objType2 );
						}
						break;
					// Same split as Stealth: the whole size goes to the parasite pool, and only
					// leftovers from an empty pool become regular ships.
					case AIWaveType.Parasite:
						if ( AITechLevel == 1 )
							b1 = buyCategories[BuyCategory.ParasiteI].SubTypes;
						else if ( AITechLevel == 2 )
							b1 = buyCategories[BuyCategory.ParasiteII].SubTypes;
						else if ( AITechLevel == 3 )
							b1 = buyCategories[BuyCategory.ParasiteIII].SubTypes;
						else
							b1 = buyCategories[BuyCategory.ParasiteIV].SubTypes;
						while ( numberOfWavesOfEachType > 0 && b1.Count > 0 )
						{
							--numberOfWavesOfEachType;
							objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
							allObjects.Add( objType2 );
						}

						bCount = numberOfWavesOfEachType;
						if ( AITechLevel == 1 )
							b1 = buyCategories[BuyCategory.I].SubTypes;
						else if ( AITechLevel == 2 )
							b1 = buyCategories[BuyCategory.II].SubTypes;
						else if ( AITechLevel == 3 )
							b1 = buyCategories[BuyCategory.III].SubTypes;
						else
							b1 = buyCategories[BuyCategory.IV].SubTypes;
						while ( bCount > 0 && b1.Count > 0 )
						{
							--bCount;
							objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
							allObjects.Add( objType2 );
						}
						break;
					case AIWaveType.Normal:
						// Normal waves subtract the forced extras from the size. forcedParasite is
						// already 0 here unless the Core pool was empty; in that case its count
						// was added to the size as 3 each and is subtracted once here.
						int regularNumber = numberOfWavesOfEachType - forcedBaron - forcedBombers - forcedParasite;
						// Baron turrets use the core pool when highTurrets is set, otherwise the
						// pool for the tech level. Counter-sniper turrets replace either one under
						// the same sniper rule as on command posts.
						if ( highTurrets )
							b1 = buyCategories[BuyCategory.TurretCore].SubTypes;
						else if ( AITechLevel == 4 )
							b1 = buyCategories[BuyCategory.TurretIV].SubTypes;
						else if ( AITechLevel == 3 )
							b1 = buyCategories[BuyCategory.TurretIII].SubTypes;
						else if ( AITechLevel == 2 )
							b1 = buyCategories[BuyCategory.TurretII].SubTypes;
						else //As set by start of the method, will be 1, 2, 3, or 4
							b1 = buyCategories[BuyCategory.TurretI].SubTypes;
						if ( toRollup.EnemySnipers.Count > 0 && toRollup.CounterSnipers.Count < 20 )
							b1 = buyCategories[BuyCategory.TurretCounterSniper].SubTypes;
						// Types that cannot be placed are noted, and once all of them are the loop ends.
						List<ForegroundObjectType> cappedTurretTypes = new List<ForegroundObjectType>();
						// Per-type cap tracking: the count starts at the planet's existing count
						// plus 1, or 1 when there is none, and rises on each repeat pick. Reaching
						// the cap, or a cap of 0, marks the type. Example: cap 4 with 2 present
						// gives 3 and is placed; the next pick of that type reaches 4 and is
						// marked. The loop ends when all barons are placed or the marked list is
						// as long as the pool, and the rest become regular ships.
						while ( forcedBaron > 0 && cappedTurretTypes.Count < b1.Count )
						{
							objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
							if ( Player.UnitTypes.ContainsKey( objType2 ) && Player.UnitTypes[objType2].AIPerPlanetShipCap != -1 )
							{
								if ( Player.UnitTypes[objType2].AIPerPlanetShipCap == 0 )
								{
									if ( !cappedTurretTypes.Contains( objType2 ) )
										cappedTurretTypes.Add( objType2 );
									continue;
								}
								if ( !currentSpawnCountByType.ContainsKey( objType2 ) )
								{
									if ( ToPlanet.Units[Player.Number].ShipTypeCounts.ContainsKey( objType2 ) )
										currentSpawnCountByType[objType2] = ToPlanet.Units[Player.Number].ShipTypeCounts[objType2] + 1;
									else
										currentSpawnCountByType[objType2] = 1;
								}
								else
									currentSpawnCountByType[objType2]++;
								if ( currentSpawnCountByType[objType2] >= Player.UnitTypes[objType2].AIPerPlanetShipCap )
								{
									if ( !cappedTurretTypes.Contains( objType2 ) )
										cappedTurretTypes.Add( objType2 );
									continue;
								}
							}
							--forcedBaron;
							allObjects.Add( objType2 );
						}
						if ( forcedBaron > 0 )
							regularNumber += forcedBaron;

						// Forced explosives come from the explosive pool for the tech level. Any
						// left over when that pool is empty become regular ships.
						if ( AITechLevel == 4 )
							b1 = buyCategories[BuyCategory.ExplosiveIV].SubTypes;
						else if ( AITechLevel == 3 )
							b1 = buyCategories[BuyCategory.ExplosiveIII].SubTypes;
						else if ( AITechLevel == 2 )
							b1 = buyCategories[BuyCategory.ExplosiveII].SubTypes;
						else //As set by start of the method, will be 1, 2, 3, or 4
							b1 = buyCategories[BuyCategory.ExplosiveI].SubTypes;
						while ( forcedBombers > 0 && b1.Count > 0 )
						{
							--forcedBombers;
							objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
							allObjects.Add( objType2 );
						}
						if ( forcedBombers > 0 )
							regularNumber += forcedBombers;

						// NeinzulYoungster replaces the regular pool with its own tier pools.
						if ( Player.AIType == AIType.NeinzulYoungster )
						{
							if ( AITechLevel == 1 )
								b1 = buyCategories[BuyCategory.NeinzulI].SubTypes;
							else if ( AITechLevel == 2 )
								b1 = buyCategories[BuyCategory.NeinzulII].SubTypes;
							else if ( AITechLevel == 3 )
								b1 = buyCategories[BuyCategory.NeinzulIII].SubTypes;
							else //As set by start of the method, will be 4
								b1 = buyCategories[BuyCategory.NeinzulIV].SubTypes;
						}
						else
						{
							if ( AITechLevel == 1 )
								b1 = buyCategories[BuyCategory.I].SubTypes;
							else if ( AITechLevel == 2 )
								b1 = buyCategories[BuyCategory.II].SubTypes;
							else if ( AITechLevel == 3 )
								b1 = buyCategories[BuyCategory.III].SubTypes;
							else //As set by start of the method, will be 4
								b1 = buyCategories[BuyCategory.IV].SubTypes;
						}
						while ( regularNumber > 0 && b1.Count > 0 )
						{
							objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
							--regularNumber;
							allObjects.Add( objType2 );
						}
						break;
					default:
						break;
				}
			}

			// Reinforcements are bought in place near the first command station, else the first
			// reinforcement warp gate, else the first command post. With none of these they go to
			// point 0,0 with guard number -1. The wave object built at the start is not sent.
			if ( IsReinforcing )
			{
				AIUnit placeNearUnit = null;
				ZenmevelPoint placementLocation = ZenmevelPoint.Create( 0, 0 );
				if ( toRollup.CommandStations.Count > 0 )
				{
					placeNearUnit = toRollup.CommandStations[0];
					placementLocation = placeNearUnit.LocationCenter;
				}
				else if ( toRollup.WarpGatesReinforce.Count > 0 )
				{
					placeNearUnit = toRollup.WarpGatesReinforce[0];
					placementLocation = placeNearUnit.LocationCenter;
				}
				else if ( toRollup.CommandPostsAll.Count > 0 )
				{
					placeNearUnit = toRollup.CommandPostsAll[0];
					placementLocation = placeNearUnit.LocationCenter;
				}
				AIBuyShipsFromList( allObjects, Player, ToPlanet.PlanetNumber, placementLocation, placeNearUnit == null ? -1 : placeNearUnit.FGObjectNumber );
				return;
			}

			// The shuffled list is tallied into per-type counts on the wave before it goes to
			// SendWave.
			Configuration.Randomize( allObjects, AILoop.Instance.AIRandom );
			foreach ( ForegroundObjectType objType in allObjects )
			{
				if ( !wave.Units.ContainsKey( objType ) )
					wave.Units[objType] = 1;
				else
					wave.Units[objType] = wave.Units[objType] + 1;
			}
			SendWave( wave, WaveSize );
		}

		/// <summary>
		/// Builds a wave like CreateMixedWaveToPlanet, but with no reinforcement mode or first-wave
		/// flag, so all extras are added every time. Each main pool draws one random type and
		/// repeats it for its whole count. Types marked not eligible for homogeneous waves are then
		/// removed, so the final size can shrink. Only Stealth and Parasite wave types are rolled,
		/// and Mad_Bomber's bomber share goes to forced explosives in a Normal wave.
		/// </summary>
		public static void CreateHomogenousWaveToPlanet( AIPlayer Player, AIPlanet ToPlanet, AIPlanet FromPlanet, int GameSecondToEmerge, int AIProgressionLevel, int AITechLevel, FInt WaveSize, ForegroundObjectType ForcedType )
		{
			InboundWave wave = new InboundWave( FromPlanet.PlanetNumber, ToPlanet.PlanetNumber, GameSecondToEmerge, Player.PlayerNumber );
			AIUnitRollup toRollup = ToPlanet.Units[Player.Number];

			List<ForegroundObjectType> allObjects = new List<ForegroundObjectType>();
			if ( ForcedType != ForegroundObjectType.None )
			{
				allObjects.Add( ForcedType );
			}
			else
			{
				ForegroundObjectType objType2;

				Dictionary<BuyCategory, Buy> buyCategories = Player.AIBuyCategoriesWave;

				switch ( Player.AIType )
				{
					case AIType.Assassin:
					case AIType.Bully:
						AIProgressionLevel += 20;
						break;
					case AIType.Sledge_Hammer:
					case AIType.Technologist_Sledge_Hammer:
						AIProgressionLevel += 30;
						break;
				}

				int fortyEightFlaks = 0;
				int one20Flaks = 0;
				int two40Flaks = 0;
				int four80Flaks = 0;
				bool highTurrets = false;
FInt zeroFive = FInt.FromParts( 1, 500 ) * Player.AIDifficulty;
				zeroFive += AILoop.Instance.AIRandom.Next( 4, Player.AIDifficulty.IntValue + 1 + 3 );
FInt progressFInt = ( zeroFive ) + ((FInt)(AIProgressionLevel) / (FInt)10) * ( Player.AIDifficulty / (FInt)10 );
				int numberOfWavesOfEachType = progressFInt.IntValue;

				if ( Player.AIDifficulty >= 8 )
				{
FInt numberOfWavesOfEachTypeTEMP = (FInt)AIProgressionLevel / (FInt)10;
					numberOfWavesOfEachType += numberOfWavesOfEachTypeTEMP.IntValue; //Add additional waves on higher AI difficulties
				}

				if ( Player.AIDifficulty >= 10 )
				{
FInt numberOfWavesOfEachTypeTEMP = (FInt)AIProgressionLevel / (FInt)10;
					numberOfWavesOfEachType += numberOfWavesOfEachTypeTEMP.IntValue;
				}

				if ( numberOfWavesOfEachType > 250 ) numberOfWavesOfEachType = 250;

				numberOfWavesOfEachType = AdjustNumberShipsFromAIType( Player, ToPlanet, numberOfWavesOfEachType, false );

				int minTopTech = ToPlanet.AIOriginalTechLevel;
				if ( Player.LastWaveTechLevel > minTopTech )
					minTopTech = Player.LastWaveTechLevel;
minTopTech *= 3;
 if ( Player.AIType == AIType.StarfleetCommander )
	 minTopTech *= 10;
				if ( !AIPlayer.AreSameTeam( ToPlanet.ControllingPlayer, Player.Number ) )
					minTopTech = 1000;
				if (AILoop.Instance.GameSecond < 40*60 )
					minTopTech = 0;
				if ( toRollup.MyStarships.Count < minTopTech )
				{
				if ( Player.AIType == AIType.StarfleetCommander )
					{
						if ( numberOfWavesOfEachType < 40 )
							numberOfWavesOfEachType += 40; //Commander *only*
						while ( numberOfWavesOfEachType >= 40 )
						{
							switch ( AITechLevel )
							{
								case 1:
									++fortyEightFlaks;
									break;
								case 2:
									++one20Flaks;
									break;
								case 3:
									++two40Flaks;
									break;
								default:
									++four80Flaks;
									break;
							}
							numberOfWavesOfEachType -= 20;
						}
					}
					else if ( Player.AIDifficulty >= 5 )
					{
						// Attempts here are progression / 40, so progression 300 gives 7 attempts
						// at 3 in 100, with room for 2 starships.
						int attempts = AIProgressionLevel / 40;
						if ( attempts < 1 )
							attempts = 1;
						int chance = AIProgressionLevel / 100;
						if ( chance < 1 )
							chance = 1;
						for ( int n = 2 + AIProgressionLevel / 600; attempts > 0 && n > 0; attempts-- ) //Force +1 per 600 progress
						{
							if ( AILoop.Instance.AIRandom.Next( 0, 100 ) < chance )
							{
								switch ( AITechLevel )
								{
									case 1:
										++fortyEightFlaks;
										break;
									case 2:
										++one20Flaks;
										break;
									case 3:
										++two40Flaks;
										break;
									case 4:
										++four80Flaks;
										break;
								}
								--n;
							}
						}
					}
					// This method only builds waves, so difficulty 7 and up always doubles the
					// starships.
					if ( Player.AIDifficulty >= 7 )
					{
						fortyEightFlaks *= 2;
						one20Flaks *= 2;
						two40Flaks *= 2;
						four80Flaks *= 2;
					}
				}

				double percentParasite = highTurrets ? 0.2 : 0.0;
				double percentBomber = 0.0;
				double percentStealth = 0.0;
				double percentImmobile = 0.0;

				switch ( Player.AIType )
				{
					case AIType.Vicious_Raider:
						percentImmobile = 0.06;
						break;
					case AIType.Mad_Bomber:
						percentBomber = 0.4;
						break;
					case AIType.Turtle:
					case AIType.Teleporter_Turtle:
					case AIType.Technologist_Turtle:
					case AIType.ShieldNinny:
						percentImmobile = 0;
						break;
					case AIType.Feeding_Parasite:
					case AIType.Technologist_Parasite:
						percentImmobile = 0.8;
						break;
					case AIType.Stealth_Master:
					case AIType.Shadow_Master:
						percentStealth = 0.8;
						break;
					case AIType.NeinzulYoungster: //No extras allowed, any existing wave special buys replaced with "Basic" type
						percentImmobile = 0;
						percentStealth = 0;
						break;
				}


				int forcedBombers = (int)Math.Round( numberOfWavesOfEachType * percentBomber );
				int forcedParasite = (int)Math.Round( numberOfWavesOfEachType * percentParasite );
				// Stealth is rolled first and Parasite only if it fails. No Bomber wave type is
				// rolled here.
				AIWaveType waveType = AIWaveType.Normal;
				
				//Normal is always first, since that's the fall-through point
				if ( AILoop.Instance.AIRandom.Next( 0, 100 ) < percentStealth * 100 )
					waveType = AIWaveType.Stealth;
				else if ( AILoop.Instance.AIRandom.Next( 0, 100 ) < percentImmobile * 100 )
					waveType = AIWaveType.Parasite;
				
				objType2 = ForegroundObjectType.None;

				// Starships go into every wave, with no limit from the target's starship count. An
				// empty pool adds 10, 20, 30 or 40 to the size per unplaced starship.
				List<ForegroundObjectType> b1 = buyCategories[BuyCategory.StarshipI].SubTypes;
				while ( fortyEightFlaks > 0 && b1.Count > 0 )
				{
					allObjects.Add( b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )] );
					--fortyEightFlaks;
				}
				if ( fortyEightFlaks > 0 )
					numberOfWavesOfEachType += fortyEightFlaks * 10;

				b1 = buyCategories[BuyCategory.StarshipII].SubTypes;
				while ( one20Flaks > 0 && b1.Count > 0 )
				{
					allObjects.Add( b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )] );
					--one20Flaks;
				}
				if ( one20Flaks > 0 )
					numberOfWavesOfEachType += one20Flaks * 20;

				b1 = buyCategories[BuyCategory.StarshipIII].SubTypes;
				while ( two40Flaks > 0 && b1.Count > 0 )
				{
					allObjects.Add( b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )] );
					--two40Flaks;
				}
				if ( two40Flaks > 0 )
					numberOfWavesOfEachType += two40Flaks * 30;

				b1 = buyCategories[BuyCategory.StarshipIV].SubTypes;

				while ( four80Flaks > 0 && b1.Count > 0 )
				{
					allObjects.Add( b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )] );
					--four80Flaks;
				}
				if ( four80Flaks > 0 )
					numberOfWavesOfEachType += four80Flaks * 40;

				// A single anti-starship roll, at a chance in percent of the summed enemy starship
				// levels times (difficulty - 4).
				int autoSpawnAntiStarship = 0;

				if ( Player.AIDifficulty >= 5 && toRollup.EnemyStarships.Count > 0 )
				{
					int enemyStarshipLevel = 0;
					foreach ( AIUnit unit in toRollup.EnemyStarships )
					{
						enemyStarshipLevel += unit.UnitType.ShipLevel;
					}
					if ( enemyStarshipLevel > 0 )
					{
						FInt autoSpawnAntiStarship_FInt = (FInt)( Player.AIDifficulty - 4 ) * enemyStarshipLevel;
						autoSpawnAntiStarship = autoSpawnAntiStarship_FInt.IntValue;
					}
				}
					if ( autoSpawnAntiStarship > 0 && toRollup.AntiStarships.Count < toRollup.CommandPostsAll.Count )
					{
						if ( AILoop.Instance.AIRandom.Next( 0, 100 ) < autoSpawnAntiStarship )
							allObjects.Add( ForegroundObjectType.AntiStarshipArachnid );
					}

				if ( Player.AIType == AIType.Mad_Bomber && AILoop.Instance.AIRandom.Next( 0, 100 ) <= 65 )
				{
					switch ( AITechLevel )
					{
						case 1:
							allObjects.Add( ForegroundObjectType.BomberStarship );
							break;
						case 2:
							allObjects.Add( ForegroundObjectType.BomberStarshipII );
							break;
						case 3:
							allObjects.Add( ForegroundObjectType.BomberStarshipIII );
							break;
						default:
						case 4:
							allObjects.Add( ForegroundObjectType.BomberStarshipIV );
							break;
					}
				}
				b1 = buyCategories[BuyCategory.Core].SubTypes;
				while ( forcedParasite > 0 && b1.Count > 0 )
				{
					allObjects.Add( b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )] );
					--forcedParasite;
				}
				if ( forcedParasite > 0 )
					numberOfWavesOfEachType += forcedParasite * 3;


				if ( Player.AIType == AIType.Experimentalist && AILoop.Instance.AIRandom.Next( 0, 100 ) < 80 ) //80%
				{
					List<ForegroundObjectType> b3 = buyCategories[BuyCategory.Experimental].SubTypes;
					if ( b3.Count > 0 && toRollup.MyExperimental.Count < 300 )
						allObjects.Add( b3[AILoop.Instance.AIRandom.Next( 0, b3.Count )] );
				}

				AIPlayer ArchonPlayer = null;

				if(Player.Number == 8)
					ArchonPlayer = AILoop.Instance.players[9];
				else if(Player.Number == 9)
					ArchonPlayer = AILoop.Instance.players[8];

				if(ArchonPlayer != null && ArchonPlayer.AIType == AIType.SupportCorps)
				{
					switch(waveType)
					{
						case AIWaveType.Normal:
						case AIWaveType.Parasite:
						case AIWaveType.Bomber:
								List<ForegroundObjectType> b3 = buyCategories[BuyCategory.SupportCorps].SubTypes;


								if(b3.Count > 0 && toRollup.MySupportCorpsShips.Count < 300)
								{
									foreach(ForegroundObjectType t in b3)
										if(AILoop.Instance.AIRandom.Next(0, 100) < 20)
											allObjects.Add(t);
								}			
								break;
						
					}
				}
				//We can now iterate per wave type, since this is the point at which we called the Random 
				int bCount;
				switch ( waveType )
				{
					case AIWaveType.Stealth:
						if ( AITechLevel == 1 )
							b1 = buyCategories[BuyCategory.StealthI].SubTypes;
						else  if ( AITechLevel == 2 )
							b1 = buyCategories[BuyCategory.StealthII].SubTypes;
						else if ( AITechLevel == 3 )
							b1 = buyCategories[BuyCategory.StealthIII].SubTypes;
						else
							b1 = buyCategories[BuyCategory.StealthIV].SubTypes;
						// One random type is drawn once and repeated for the whole count, which is
						// what makes the wave homogeneous.
						if ( b1.Count > 0 )
						{
							objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
							while ( numberOfWavesOfEachType > 0 )
							{
								--numberOfWavesOfEachType;
								allObjects.Add( objType2 );
							}
						}

						bCount = numberOfWavesOfEachType;
						if ( AITechLevel == 1 )
							b1 = buyCategories[BuyCategory.I].SubTypes;
						else if ( AITechLevel == 2 )
							b1 = buyCategories[BuyCategory.II].SubTypes;
						else if ( AITechLevel == 3 )
							b1 = buyCategories[BuyCategory.III].SubTypes;
						else
							b1 = buyCategories[BuyCategory.IV].SubTypes;
						if ( b1.Count <= 0 )
							break;
						objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
						while ( bCount > 0 )
						{
							--bCount;
							allObjects.Add( objType2 );
						}
						break;
					case AIWaveType.Parasite:
						if ( AITechLevel == 1 )
							b1 = buyCategories[BuyCategory.ParasiteI].SubTypes;
						else if ( AITechLevel == 2 )
							b1 = buyCategories[BuyCategory.ParasiteII].SubTypes;
						else if ( AITechLevel == 3 )
							b1 = buyCategories[BuyCategory.ParasiteIII].SubTypes;
						else
							b1 = buyCategories[BuyCategory.ParasiteIV].SubTypes;
						if ( b1.Count > 0 )
						{
							objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
							while ( numberOfWavesOfEachType > 0 && b1.Count > 0 )
							{
								--numberOfWavesOfEachType;
								allObjects.Add( objType2 );
							}
						}

						bCount = numberOfWavesOfEachType;
						if ( AITechLevel == 1 )
							b1 = buyCategories[BuyCategory.I].SubTypes;
						else if ( AITechLevel == 2 )
							b1 = buyCategories[BuyCategory.II].SubTypes;
						else if ( AITechLevel == 3 )
							b1 = buyCategories[BuyCategory.III].SubTypes;
						else
							b1 = buyCategories[BuyCategory.IV].SubTypes;
						if ( b1.Count <= 0 )
							break;
						objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
						while ( bCount > 0 )
						{
							--bCount;
							allObjects.Add( objType2 );
						}
						break;
					case AIWaveType.Normal:
						// Forced explosives and regular ships each repeat one drawn type.
						// forcedParasite is 0 here unless the Core pool was empty.
						int regularNumber = numberOfWavesOfEachType - forcedBombers - forcedParasite;

						if ( AITechLevel == 4 )
							b1 = buyCategories[BuyCategory.ExplosiveIV].SubTypes;
						else if ( AITechLevel == 3 )
							b1 = buyCategories[BuyCategory.ExplosiveIII].SubTypes;
						else if ( AITechLevel == 2 )
							b1 = buyCategories[BuyCategory.ExplosiveII].SubTypes;
						else //As set by start of the method, will be 1, 2, 3, or 4
							b1 = buyCategories[BuyCategory.ExplosiveI].SubTypes;
						if ( b1.Count > 0 )
						{
							objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
							while ( forcedBombers > 0 && b1.Count > 0 )
							{
								--forcedBombers;
								allObjects.Add( objType2 );
							}
						}
						if ( forcedBombers > 0 )
							regularNumber += forcedBombers;

						if ( Player.AIType == AIType.NeinzulYoungster )
						{
							if ( AITechLevel == 1 )
								b1 = buyCategories[BuyCategory.NeinzulI].SubTypes;
							else if ( AITechLevel == 2 )
								b1 = buyCategories[BuyCategory.NeinzulII].SubTypes;
							else if ( AITechLevel == 3 )
								b1 = buyCategories[BuyCategory.NeinzulIII].SubTypes;
							else //As set by start of the method, will be 4
								b1 = buyCategories[BuyCategory.NeinzulIV].SubTypes;
						}
						else
						{
							if ( AITechLevel == 1 )
								b1 = buyCategories[BuyCategory.I].SubTypes;
							else if ( AITechLevel == 2 )
								b1 = buyCategories[BuyCategory.II].SubTypes;
							else if ( AITechLevel == 3 )
								b1 = buyCategories[BuyCategory.III].SubTypes;
							else //As set by start of the method, will be 4
								b1 = buyCategories[BuyCategory.IV].SubTypes;
						}
						if ( b1.Count > 0 )
						{
							objType2 = b1[AILoop.Instance.AIRandom.Next( 0, b1.Count )];
							while ( regularNumber > 0 )
							{
								--regularNumber;
								allObjects.Add( objType2 );
							}
						}
						break;
					default:
						break;
				}
			}

			// Removes types flagged not eligible; the index steps back after RemoveAt so the
			// element that shifted into place is checked too. Types missing from Player.UnitTypes
			// are kept.
			for ( int t = 0; t < allObjects.Count; t++ )
			{
				ForegroundObjectType cObj = allObjects[t];

				if ( Player.UnitTypes.ContainsKey( cObj ) )
				{
					ForegroundUnitType ccType = Player.UnitTypes[cObj];

					if ( ccType.IsEligibleForHomogenousWave == false )
					{
						allObjects.RemoveAt( t );
						t--;
					}
				}
			}


			Configuration.Randomize( allObjects, AILoop.Instance.AIRandom );
			Dictionary<ForegroundObjectType, int> objectTypesToGroupTogether = new Dictionary<ForegroundObjectType, int>();
			foreach ( ForegroundObjectType objType in allObjects )
			{
				if ( !wave.Units.ContainsKey( objType ) )
					wave.Units[objType] = 1;
				else
					wave.Units[objType] = wave.Units[objType] + 1;
			}
			SendWave( wave, WaveSize );
		}
		/// <summary>
		/// Scales a ship count by an AI-type multiplier that differs for waves and reinforcements,
		/// and returns at least 1. A core or home planet counts as such only when its controller
		/// number is 8 or above. Example: a Mad_Bomber wave of 20 becomes 60 and a Vicious_Raider
		/// wave 40. A Mad_Bomber reinforcement away from a core or home planet returns 1 at once.
		/// AI types not listed keep the count unchanged.
		/// </summary>
		public static int AdjustNumberShipsFromAIType( AIPlayer player, AIPlanet planet, int NumberOfShips, bool IsForReinforcement)
		{
			FInt multiple = Mat.One;
			bool isCoreOrHomePlanet = planet.IsCoreAIPlanet || planet.IsHomePlanet;
			if ( planet.ControllingPlayer < 8 )
				isCoreOrHomePlanet = false;
			switch ( player.AIType )
			{
				//No change
				case AIType.Fortress_Baron:
				case AIType.Sledge_Hammer:
				case AIType.Turtle:
				case AIType.Technologist_Homeworlder:
				case AIType.Random_Moderate_And_Easier:
				case AIType.Golemite:
					break;
				case AIType.Assassin:
				case AIType.Bully:
				case AIType.Feeding_Parasite:
				case AIType.Technologist_Parasite:
				case AIType.SpeedRacer:
					if ( !IsForReinforcement )
						multiple = FInt.FromParts( 1, 500 );
					break;
				case AIType.Mad_Bomber:
					if ( IsForReinforcement )
					{
						if ( !isCoreOrHomePlanet )
							return 1;
						multiple = FInt.FromParts( 0, 250 );
					}
					else
						multiple = FInt.FromParts( 3, 0 );
					break;
				case AIType.Vicious_Raider:
				case AIType.Technologist_Raider:
				case AIType.Attritioner:
				case AIType.Experimentalist:
				case AIType.StarfleetCommander:
				case AIType.ZenithDescendant:
				case AIType.GravDriller:
					if ( IsForReinforcement )
						multiple = FInt.FromParts( 0, 300 );
					else
						multiple = FInt.FromParts( 2, 0 );
					break;
				case AIType.The_Tank:
				case AIType.The_Core:
					if ( IsForReinforcement )
						multiple = FInt.FromParts( 0, 300 );
					else
						multiple = FInt.FromParts( 0, 500 );
					break;
				case AIType.NeinzulYoungster:
					if ( IsForReinforcement )
						multiple = FInt.FromParts( 0, 250 );
					else
						multiple = FInt.FromParts( 1, 500 );
					break;
			}
			int number = ( NumberOfShips * multiple ).IntValue;
			if ( number < 1 )
				return 1;
			else
				return number;
		}

		/// <summary>
		/// Stamps the wave size and sends the wave as a comma string inside an AddInboundWave
		/// command. When the AI loop knows the target planet, the wave is also recorded on that
		/// planet's InboundWaves list.
		/// </summary>
		public static void SendWave( InboundWave Wave, FInt WaveSize )
		{
			if ( Wave == null )
				return;
			Wave.WaveSize = WaveSize;
			GameCommand GC = GameCommand.Create( GameCommandType.AddInboundWave, true );
			GC.Fill( new object[] { Wave.GetCommaString() } );
			AILoop.Instance.RequestCommand( GC );
			AIPlanet planet = AILoop.Instance.TryGetAIPlanet( Wave.ToPlanetNumber );
			if ( planet != null )
				planet.InboundWaves.Add( Wave );
		}

		/// <summary>
		/// Overload that treats both ends as hostile when player planets are blocked.
		/// </summary>
		public static List<AIPlanet> FindShortestPathBetweenPlanets( AIPlanet StartPlanet, AIPlanet DestPlanet, bool AllowPlayerPlanets )
		{
			return FindShortestPathBetweenPlanets( StartPlanet, DestPlanet, AllowPlayerPlanets, false, false );
		}
		/// <summary>
		/// Returns the planets visited after StartPlanet, ending with DestPlanet; the start is not
		/// included. Adjacent planets return at once. Otherwise a distance fill runs from
		/// DestPlanet, and the walk steps from each planet to any neighbour with a smaller
		/// non-negative distance. The list is empty when there is no such neighbour, when the start
		/// was never reached, or when start and destination are the same. Example: distances
		/// 3,2,1,0 along a chain give three planets.
		/// </summary>
		public static List<AIPlanet> FindShortestPathBetweenPlanets( AIPlanet StartPlanet, AIPlanet DestPlanet, bool AllowPlayerPlanets, bool IgnoreHostilityOfStartPlanet, bool IgnoreHostilityOfDestPlanet)
		{
			List<AIPlanet> path = new List<AIPlanet>();
			if ( StartPlanet.LinkedPlanets.Contains(DestPlanet) ) //Early bailout
			{
				path.Add( DestPlanet );
				return path;
			}
			// The start is passed as the ignored planet, so a hostile start can still get a
			// distance when player planets are blocked. Without that its distance stays -1 and the
			// walk fails at once.
			FindDistancesFromPlanets( AllowPlayerPlanets, IgnoreHostilityOfStartPlanet ? StartPlanet : null, IgnoreHostilityOfDestPlanet, DestPlanet );
			
			AIPlanet currentPlace = StartPlanet;
			AIPlanet lastPlace = currentPlace;
			while ( currentPlace != DestPlanet )
			{
				foreach ( AIPlanet nextPlanet in currentPlace.LinkedPlanets )
				{
					// -1 marks a planet the fill did not reach (a blocked player planet), not a close one.
					if ( nextPlanet.WorkingDistanceFromTargetPlanet >= 0 && nextPlanet.WorkingDistanceFromTargetPlanet < currentPlace.WorkingDistanceFromTargetPlanet )
					{
						currentPlace = nextPlanet;
						path.Add( nextPlanet );
						break;
					}
				}
				if ( currentPlace == lastPlace )
				{ //No route!
					path.Clear();
					return path;
				}
				lastPlace = currentPlace;
			}
			return path;
		}

		public static void FindDistancesFromPlanets( bool AllowPlayerPlanets, params AIPlanet[] StartingPlanets )
		{
			FindDistancesFromPlanets( AllowPlayerPlanets, null, false, StartingPlanets );
		}
		/// <summary>
		/// Scratch array that lists every planet in dictionary order for the fill. It is shared by
		/// all calls and sized for 500 planets.
		/// </summary>
		private static readonly AIPlanet[] workingPlanetArray_FindDistancesFromPlanets = new AIPlanet[500];
		/// <summary>
		/// Breadth-first fill of WorkingDistanceFromTargetPlanet from StartingPlanets, which all
		/// get 0; other planets start at -1 and keep it if unreached. Each generation scans every
		/// planet at the previous distance and labels its unlabelled neighbours, ending when a
		/// generation labels none. Obstacles can be labelled but never spread further. Without
		/// AllowPlayerPlanets, planets held by controllers 0 to 7 are skipped. Starting planets
		/// under IgnoreHostilityOfStartingPlanets and the single IgnoreHostilityOfThisPlanet are
		/// still labelled.
		/// </summary>
		public static void FindDistancesFromPlanets( bool AllowPlayerPlanets, AIPlanet IgnoreHostilityOfThisPlanet, bool IgnoreHostilityOfStartingPlanets, params AIPlanet[] StartingPlanets )
		{
			Dictionary<int, AIPlanet> globalPlanetsDictionary = AILoop.Instance.globalPlanetsInternal;
			int nextIndex = 0;
			// The reset runs before the start-list checks, so a call with no usable starting
			// planets still leaves every planet at -1.
			foreach ( AIPlanet p in globalPlanetsDictionary.Values )
			{
				workingPlanetArray_FindDistancesFromPlanets[nextIndex++] = p;
				p.WorkingDistanceFromTargetPlanet = -1;
			}

			if ( StartingPlanets.Length == 0 || StartingPlanets == null )
				return;

			bool foundAtLeastOne = false;
			foreach ( AIPlanet planet in StartingPlanets )
			{
				if ( planet != null ) //don't add nulls
				{
					planet.WorkingDistanceFromTargetPlanet = 0;
					foundAtLeastOne = true;
				}
			}
			if ( !foundAtLeastOne )
				return;

			// Example: from D, its neighbours get 1 and theirs get 2. A planet reachable only
			// through a blocked player planet stays at -1.
			int curGen = 0;
			int j = 1;
			while ( j > 0 )
			{
				++curGen;
				int prevGen = curGen - 1;
				j = 0;
				for( int k = 0; k < nextIndex; k++ )
				{
					AIPlanet nextParent = workingPlanetArray_FindDistancesFromPlanets[k];
					if ( nextParent.WorkingDistanceFromTargetPlanet != prevGen )
						continue;
					if ( nextParent.IsObstacle ) //Always unreachable.
						continue;
					for( int l = 0; l < nextParent.LinkedPlanets.Count; l++ )
					{ 
						AIPlanet planet = nextParent.LinkedPlanets[l];
						if ( planet.WorkingDistanceFromTargetPlanet >= 0 )
							continue;
						if ( !AllowPlayerPlanets )
						{
							//we don't allow starting planets to be blocked off by their own planet being hostile, or themselves occupying the planet, so check for that
							bool bOkay = false;
							if ( IgnoreHostilityOfStartingPlanets )
							{
								foreach ( AIPlanet realStart in StartingPlanets )
								{
									if ( realStart == planet )
									{
										bOkay = true;
										break;
									}
								}
							}
							if ( !bOkay && IgnoreHostilityOfThisPlanet == planet ) //if it's enemy ignore on this planet and this planet is the one
								bOkay = true;
							if ( !bOkay && planet.ControllingPlayer >= 0 && planet.ControllingPlayer < 8 )
								continue;
							//else we're okay, check the linked planet
						}
						planet.WorkingDistanceFromTargetPlanet = curGen;
						++j;
					}
				}
			}
		}

		/// <summary>
		/// Reused candidate list for the path search below, cleared at the start of each call.
		/// </summary>
		private static List<AIPlanet> FindShortestPathToPlanetWithAtLeastOneOfThisObjectType_temporaryPlanetList = new List<AIPlanet>();
		/// <summary>
		/// Adds each planet where the rollup of player 8 or 9 counts at least one unit of
		/// TypeToFind. Player 8's counts are checked first, so a planet is added at most once. A
		/// positive threshold skips planets where player 8's rollup sees at least that many enemy
		/// units; 0 or less disables it. The list is appended to, not cleared.
		/// </summary>
		public static void FillListOfPlanetsWithAtLeastOneOfThisObjectType( List<AIPlanet> ListToFill, ForegroundObjectType TypeToFind, int IgnorePlanetIfHasThisManyHostileShips )
		{
			Dictionary<ForegroundObjectType, int> shipTypeCounts;
			foreach ( AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values )
			{
				if ( IgnorePlanetIfHasThisManyHostileShips > 0 && planet.Units[8].EnemyUnits.Count >= IgnorePlanetIfHasThisManyHostileShips )
					continue;
				shipTypeCounts = planet.Units[8].ShipTypeCounts;
				if ( shipTypeCounts.ContainsKey( TypeToFind ) && shipTypeCounts[TypeToFind] > 0 )
					ListToFill.Add( planet );
				else
				{
					shipTypeCounts = planet.Units[9].ShipTypeCounts;
					if ( shipTypeCounts.ContainsKey( TypeToFind ) && shipTypeCounts[TypeToFind] > 0 )
						ListToFill.Add( planet );
				}
			}
		}

		public static List<AIPlanet> FindShortestPathToPlanetWithAtLeastOneOfThisObjectType( AIPlanet StartPlanet, ForegroundObjectType TypeToFind, bool PreferFriendlyPlanets)
		{
			return FindShortestPathToPlanetWithAtLeastOneOfThisObjectType( StartPlanet, TypeToFind, PreferFriendlyPlanets, false, 0 );
		}
		/// <summary>
		/// Returns the shortest route from StartPlanet to any planet that has the type, or null
		/// when no planet qualifies. With PreferFriendlyPlanets, routes avoiding player planets are
		/// tried first. A planet is friendly-reachable when its path is non-empty or it is the
		/// start itself. Such a route displaces any earlier unrestricted choice, and after that
		/// candidates compete only through friendly routes. Without one, each candidate's
		/// unrestricted route replaces the best so far when it is shorter.
		/// </summary>
		public static List<AIPlanet> FindShortestPathToPlanetWithAtLeastOneOfThisObjectType( AIPlanet StartPlanet, ForegroundObjectType TypeToFind, bool PreferFriendlyPlanets, bool IgnoreHostilityOfStartPlanet, int IgnorePlanetWithObjectIfMoreThanThisManyEnemies )
		{
			FindShortestPathToPlanetWithAtLeastOneOfThisObjectType_temporaryPlanetList.Clear();
			FillListOfPlanetsWithAtLeastOneOfThisObjectType( FindShortestPathToPlanetWithAtLeastOneOfThisObjectType_temporaryPlanetList, TypeToFind, IgnorePlanetWithObjectIfMoreThanThisManyEnemies );

			AIPlanet target = null;
			List<AIPlanet> shortestPath = null;
			bool solidPath = false;
			foreach ( AIPlanet planet in FindShortestPathToPlanetWithAtLeastOneOfThisObjectType_temporaryPlanetList )
			{
				bool shortestRouteForPlayer = false;
				List<AIPlanet> newPath;

				if ( PreferFriendlyPlanets )
				{ //We should start by seeing if a route exists that goes only over planets we already own.
					newPath = FindShortestPathBetweenPlanets( StartPlanet, planet, false, IgnoreHostilityOfStartPlanet, false );
					shortestRouteForPlayer = newPath.Count == 0 && StartPlanet != planet;
					if ( !shortestRouteForPlayer )
					{ //We found a route that only goes over our planets!  Shorter is also better
						if ( target == null || !solidPath || newPath.Count < shortestPath.Count )
						{
							target = planet;
							shortestPath = newPath;
							solidPath = true;
						}
					}
				}

				if ( PreferFriendlyPlanets && solidPath )
					continue; //That path is good

				//Just find a regular route otherwise
				newPath = FindShortestPathBetweenPlanets( StartPlanet, planet, true, false, false );
				if ( target == null || newPath.Count < shortestPath.Count )
				{
					target = planet;
					shortestPath = newPath;
					solidPath = false;
				}
			}

				return shortestPath;
		}

		/// <summary>
		/// Joins planet numbers with colons; planets 12, 7 and 3 give "12:7:3". A null or empty
		/// path gives an empty string.
		/// </summary>
		public static string ConvertPathToString( List<AIPlanet> Path )
		{
			string returnValue = "";
			if ( Path != null )
			{
				foreach ( AIPlanet planet in Path )
				{
					if ( returnValue != "" )
						returnValue += ":";
					returnValue += planet.PlanetNumber;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Buys every listed type on the planet. Ship-cap types whose multiplier is not 1 get extra
		/// copies appended, bringing their count up to the scaled count but never below the listed
		/// count; example: 4 copies at multiplier 3 add 8 more. The caller's list is changed in
		/// place and shuffled, then one AIBuyShip command is sent per entry.
		/// </summary>
		public static void AIBuyShipsFromList( List<ForegroundObjectType> ObjectsToBuild, AIPlayer Player, int PlanetNumber, ZenmevelPoint PlacementLocation, int GuardingObjectNumber )
		{
			Configuration.Randomize( ObjectsToBuild, AILoop.Instance.AIRandom );
			Dictionary<ForegroundObjectType, int> objTypeCounts = new Dictionary<ForegroundObjectType, int>();
			foreach ( ForegroundObjectType t in ObjectsToBuild )
			{
				if ( !objTypeCounts.ContainsKey( t ) )
					objTypeCounts[t] = 1;
				else
					objTypeCounts[t] = objTypeCounts[t] + 1;
			}

			foreach ( KeyValuePair<ForegroundObjectType, int> val in objTypeCounts )
			{
				int count = val.Value;
				ForegroundUnitType uniType = Player.UnitTypes[val.Key];
				if(uniType.UsesShipCap && uniType.ShipCapMultiplier != Mat.One)
				count = ((FInt)count * uniType.ShipCapMultiplier).IntValue;
				if ( count < 1 )
					count = 1;
				count -= val.Value;
				
				for ( int k = 0; k < count; k++ )
				{
					ObjectsToBuild.Add( val.Key );
				}
			}

			Configuration.Randomize( ObjectsToBuild, AILoop.Instance.AIRandom );

			foreach ( ForegroundObjectType buyThis in ObjectsToBuild )
			{
				AIBuyShip( buyThis, Player.Number, PlanetNumber, PlacementLocation, GuardingObjectNumber );
			}
		}

		/// <summary>
		/// Queues one purchase command with the type as an int, the owner, the planet, the
		/// placement point and the object to guard; callers pass -1 when there is nothing to guard.
		/// </summary>
		public static void AIBuyShip( ForegroundObjectType BuyType, int PlayerNumber, int PlanetNumber, ZenmevelPoint PlacementLocation, int GuardingObjectNumber )
		{
			GameCommand GC = GameCommand.Create( GameCommandType.AIBuyShip, true );
			GC.Fill( new object[] { -1, (int)BuyType, PlayerNumber, PlanetNumber, PlacementLocation.X, PlacementLocation.Y, GuardingObjectNumber } );
			AILoop.Instance.RequestCommand( GC );
		}

		/// <summary>
		/// Returns the command ID of the scrap command.
		/// </summary>
		public static int AIScrapShip( AIUnit Unit )
		{
			// The command's id is stored on the unit as LastAICommand before the request is
			// queued, and the same id is returned.
			GameCommand GC = GameCommand.Create( GameCommandType.ScrapUnits, true );
			GC.Fill( new object[] { Unit.FGObjectNumber } );
			Unit.LastAICommand = GC.AICommand;
			AILoop.Instance.RequestCommand( GC );
			return GC.AICommand;
		}

	}
}
