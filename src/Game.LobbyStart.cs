/*
 * Builds a new game from the lobby's choices as a chain of numbered steps, running one step per
 * call of ContinueStartingGameFromLobby as chosen by CurrentMultiStageProcessStep, with a progress
 * message set after each. Step 0 copies lobby controls into GameSettings and players and places
 * human home planets. Later steps place the two AI players in slots 8 and 9, hand the rest of the
 * map to them, and set their strengths, tech and units. StartGameFromLobby_mapRandom and the two
 * AI home planet fields carry state between calls and are cleared on success or failure.
 * DoSaveGame syncs, then writes the global message log to a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using UnityEngine;

public partial class Game{

	/// <summary>
	/// Does not advance the step itself. Returns true after a step completes, and false when the
	/// running process is not StartGameFromLobby, after step 23, or when a step throws.
	/// </summary>
	private bool ContinueStartingGameFromLobby()
	{
		if (CurrentMultiStageProcess != MultiStageProcessType.StartGameFromLobby)
			return false;

		GameSettings gameSettings = Game.Instance.GameSettings;
		LobbyOptions lobbyOptions = LobbyOptions.Instance;
		LobbyPlayer lobbyPlayer = LobbyPlayer.Instance;

		try
		{
			switch (CurrentMultiStageProcessStep)
			{
				//----------------------
				case 0:
					// Removes from Options.AIMinorFactions each faction type that is in List but
					// missing from the freshly filled WorkingList.
					AIMinorFactionData.FillWorkingList();
					foreach (AIMinorFactionData t in AIMinorFactionData.List)
					{
						if (AIMinorFactionData.WorkingList.Contains(t))
							continue;
						if (Game.Instance.Options.AIMinorFactions.ContainsKey(t.Type))
							Game.Instance.Options.AIMinorFactions.Remove(t.Type);
					}
					// From here to the end of the copying, lobby controls go into the GameSettings
					// "Last" fields. Those fields are written to disk further down by SaveToDisk.
					gameSettings.LastNumberOfPlanets = lobbyOptions.NumberOfPlanetsSelect.GetSelectedItem();
					gameSettings.LastMapStyle = lobbyOptions.MapStyleSelect.GetSelectedItem().Style;
					// Convert.ToInt32 throws on text that is not a whole number. The catch below
					// then reports the failure as step 0.
					gameSettings.LastMapSeed = Convert.ToInt32(lobbyOptions.MapSeedTextbox.GetText());
					gameSettings.LastShipDifficulty = lobbyOptions.ShipDifficultySelect.GetSelectedItem().Type;
					tempOptionalShipCategoryDatas.Clear();
					tempOptionalShipCategoryDatas.AddRange(lobbyOptions.OptionalShipCategoryToggleSet.GetSelectedItems());
					// Each optional ship category flag is true only when that category's data
					// entry is among the selected toggles.
					gameSettings.LastHasCloaking = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Cloaking]);
					gameSettings.LastHasHeavyDefense = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[OptionalShipCategory.HeavyDefense]);
					gameSettings.LastHasMines = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Mines]);
					gameSettings.LastHasParasites = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Parasites]);
					gameSettings.LastHasStarships = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Starships]);
					gameSettings.LastHasTeleporting = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Teleporting]);
					gameSettings.LastHasTractorBeams = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[OptionalShipCategory.TractorBeams]);
					gameSettings.LastHasTurrets = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[OptionalShipCategory.Turrets]);
					gameSettings.LastCombatStyle = lobbyOptions.CombatStyleSelect.GetSelectedItem().Type;
					gameSettings.LastUnitCapScaleType = lobbyOptions.UnitCapScaleSelect.GetSelectedItem().Type;
					gameSettings.LastPerformanceMode = lobbyOptions.PerformanceModeSelect.GetSelectedItem().Mode;
					gameSettings.LastFowType = lobbyOptions.FogOfWarTypeSelect.GetSelectedItem().Type;
					gameSettings.LastEnableCheats = lobbyOptions.EnableCheatsToggle.GetIsOn();
					gameSettings.LastShowsNonScoutedWormholeLinks = lobbyOptions.ShowUnexploredPlanetsToggle.GetIsOn();
					// Each dictionary is cleared before refilling, because Dictionary.Add throws
					// on a key that is already present.
					gameSettings.LastAIMinorFactions.Clear();
					foreach (AIMinorFactionData t in lobbyOptions.MinorFactionToggleSet.GetSelectedItems())
					{
						gameSettings.LastAIMinorFactions.Add(t.Type, true);
					}
					gameSettings.LastAIMods.Clear();
					foreach (AIModifierData t in lobbyOptions.AIModifierToggleSet.GetSelectedItems())
					{
						gameSettings.LastAIMods.Add(t.Type, true);
					}
					gameSettings.LastAutoAIProgressAmount = lobbyOptions.AutoAIProgressAmountSelect.GetSelectedItem();
					gameSettings.LastAutoAIProgressMinutes = lobbyOptions.AutoAIProgressIntervalSelect.GetSelectedItem();
					gameSettings.LastFirstAIPlayerPlots.Clear();
					foreach (AIPlotData t in lobbyOptions.FirstAIPlayerPlotsToggleSet.GetSelectedItems())
					{
						gameSettings.LastFirstAIPlayerPlots.Add(t.AIPlot, true);
					}
					gameSettings.LastSecondAIPlayerPlots.Clear();
					foreach (AIPlotData t in lobbyOptions.SecondAIPlayerPlotsToggleSet.GetSelectedItems())
					{
						gameSettings.LastSecondAIPlayerPlots.Add(t.AIPlot, true);
					} //End of copying data from the lobby options GUIButtons to the data fields...

					// Human control sets map to players[i] by index, and AI control sets map to
					// players[8 + i]. Slots 0 to 7 are therefore human seats, and 8 and 9 are the
					// two AIs. Seats whose type is not Player get the name "???".
					for (int i = 0; i < lobbyPlayer.HumanPlayerControlSets.Count; ++i)
					{
						Player player = Game.Instance.players[i];
						LobbyHumanPlayerControlSet controlSet = lobbyPlayer.HumanPlayerControlSets[i];
						player.Color = controlSet.PlayerColorSelect.GetSelectedItem();
						player.Handicap = controlSet.PlayerHandicapSelect.GetSelectedItem();
						if (player.Type != PlayerType.Player)
						{
							player.Name = "???";
						}
					}
					for (int i = 0; i < lobbyPlayer.AIPlayerControlSets.Count; ++i)
					{
						Player player = Game.Instance.players[8 + i];
						LobbyAIPlayerControlSet controlSet = lobbyPlayer.AIPlayerControlSets[i];
						player.Color = controlSet.PlayerColorSelect.GetSelectedItem();
						player.Handicap = controlSet.PlayerHandicapSelect.GetSelectedItem();
						player.AIType = controlSet.PlayerAITypeSelect.GetSelectedItem().AIType;
						player.AIDifficulty = controlSet.PlayerAIDifficultySelect.GetSelectedItem();
						player.Type = PlayerType.AI;
					}

					// Only the first two AI control sets are saved, so at least two must exist.
					// Difficulty is stored as the selection index, while the players above receive
					// the selected value.
					gameSettings.LastAI1Color = lobbyPlayer.AIPlayerControlSets[0].PlayerColorSelect.GetSelectedItem();
					gameSettings.LastAI1Difficulty = lobbyPlayer.AIPlayerControlSets[0].PlayerAIDifficultySelect.GetIndexOfSelection();
					gameSettings.LastAI1Handicap = lobbyPlayer.AIPlayerControlSets[0].PlayerHandicapSelect.GetSelectedItem();
					gameSettings.LastAI1Type = lobbyPlayer.AIPlayerControlSets[0].PlayerAITypeSelect.GetSelectedItem().AIType;

					gameSettings.LastAI2Color = lobbyPlayer.AIPlayerControlSets[1].PlayerColorSelect.GetSelectedItem();
					gameSettings.LastAI2Difficulty = lobbyPlayer.AIPlayerControlSets[1].PlayerAIDifficultySelect.GetIndexOfSelection();
					gameSettings.LastAI2Handicap = lobbyPlayer.AIPlayerControlSets[1].PlayerHandicapSelect.GetSelectedItem();
					gameSettings.LastAI2Type = lobbyPlayer.AIPlayerControlSets[1].PlayerAITypeSelect.GetSelectedItem().AIType;


					#region Find home planets
					{
						List<Planet> validPlanetList = new List<Planet>();
						int maxDist = 0;
						foreach (Planet planet in Game.Instance.planets)
						{
							if (planet.IsValidStartingPosition)
								validPlanetList.Add(planet);
							if (planet.DistanceFromFirstPlanet > maxDist)
								maxDist = planet.DistanceFromFirstPlanet;
						}
						// Each human player gets a home only if no valid starting planet is
						// already under its control. Draws are repeated until one lands on a
						// planet that is uncontrolled and not an obstacle. These draws use
						// Configuration.PermanentRandom, not StartGameFromLobby_mapRandom.
						foreach (Player player in Game.Instance.players)
						{
							if (player.Type != PlayerType.Player)
								continue;
							bool hasAPlanet = false;
							foreach (Planet planet in validPlanetList)
							{
								if (planet.ControllingPlayer == player.Number)
								{
									hasAPlanet = true;
									break;
								}
							}
							if (hasAPlanet)
								continue;

							while (true)
							{
								Planet planet = validPlanetList[Configuration.PermanentRandom.Next(0, validPlanetList.Count)];
								if (planet.ControllingPlayer >= 0)
									continue;
								if (planet.IsObstacle)
									continue;
								planet.SetControllingPlayer(player.Number);

								break;
							}
						}
					}

					#endregion

					gameSettings.SaveToDisk();

					CurrentOptions Options = Game.Instance.Options;
					Options.HasUsedCheats = false;
					Options.ParasitesSkipShipCap = false;
					Options.UseShipCap = true;
					// Choosing the AdvancedSubroutines plot for an AI also switches on the plain
					// Subroutines plot for that AI in Options.
					if (gameSettings.LastFirstAIPlayerPlots.ContainsKey(AIPlot.EXP2_AdvancedSubroutines) && gameSettings.LastFirstAIPlayerPlots[AIPlot.EXP2_AdvancedSubroutines])
						Options.FirstAIPlayerPlots[AIPlot.EXP2_Subroutines] = true;

					if (gameSettings.LastSecondAIPlayerPlots.ContainsKey(AIPlot.EXP2_AdvancedSubroutines) && gameSettings.LastSecondAIPlayerPlots[AIPlot.EXP2_AdvancedSubroutines])
						Options.SecondAIPlayerPlots[AIPlot.EXP2_Subroutines] = true;

					// Runs after the option flags above change, so the derived members match them.
					Options.CalculateNonSerializedMembers();

					// Tells the other connections that the host is now generating the game.
					NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_GameBeingGeneratedByHost, string.Empty);
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_2");
					break;
				//----------------------
				case 1:
					// Database content is updated in four stages, one per call, across steps 1 to
					// 4.
					DatabaseContent.Update(1);
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_3");
					break;
				case 2:
					DatabaseContent.Update(2);
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_4");
					break;
				case 3:
					DatabaseContent.Update(3);
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_5");
					break;
				case 4:
					DatabaseContent.Update(4);
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_6");
					break;
				case 5:
					// Resets every player's unit types before SetStartingData applies the starting
					// options.
					foreach (Player player in Game.Instance.players)
					{
						player.ResetUnitTypes();
					}
					Game.Instance.Options.SetStartingData();
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_7");
					break;
				//----------------------
				case 6:
					Game.Instance.players[8].InitializeAIType(true);
					Game.Instance.players[9].InitializeAIType(true);

					// Alternate planet names are drawn from a separate MersenneTwister seeded with
					// MapRandomSeed. The names therefore depend only on that seed and on planet
					// order, not on how far StartGameFromLobby_mapRandom has advanced.
					MersenneTwister mapRandomAlt = new MersenneTwister(Game.Instance.MapRandomSeed);
					Planet.PrepareAltNamesList();
					foreach (Planet planet in planets)
					{
						planet.SetAltNameFromList(mapRandomAlt);
					}

					// GameRandom and StartGameFromLobby_mapRandom are now the same object, so
					// discarding 100 values also advances GameRandom.
					Game.Instance.GameRandom = StartGameFromLobby_mapRandom;

					for (int j = 0; j < 100; ++j)
					{
						StartGameFromLobby_mapRandom.Next();
					}

					// A Train_Master AI gets the AstroTrains plot switched on in the plot set that
					// belongs to its slot.
					if (Game.Instance.players[8].AIType == AIType.Train_Master)
					{
						Game.Instance.players[8].ResetUnitTypes(); // only resets AI 1 player
						Game.Instance.Options.FirstAIPlayerPlots[AIPlot.AstroTrains] = true;
					}
					if (Game.Instance.players[9].AIType == AIType.Train_Master)
					{
						Game.Instance.players[9].ResetUnitTypes(); // only resets AI 2 player
						Game.Instance.Options.SecondAIPlayerPlots[AIPlot.AstroTrains] = true;
					}

					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_8");
					break;
				//----------------------
				case 7:
					#region Set player home planets
					// Slots 0 to 7 hold human players, and only humans own planets at this point.
					// Each planet they control is marked as its owner's original home planet.
					foreach (Planet planet in planets)
					{
						if (planet.ControllingPlayer < 0 || planet.ControllingPlayer >= 8)
							continue;
						planet.PlayerHomePlanet = planet.ControllingPlayer;
						planet.WasOriginallyHomePlanet = true;
					}
					#endregion
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_9");
					break;
				//----------------------
				case 8:
					#region Put AI player home planets on the galaxy edge
					{
						// Planets are split into human-controlled ones and all the rest. Distances
						// are then computed relative to the human planets.
						List<Planet> validPlanets = new List<Planet>();
						List<Planet> invalidPlanets = new List<Planet>();
						foreach (Planet planet in Game.Instance.planets)
						{
							if (planet.ControllingPlayer >= 0 && planet.ControllingPlayer < 8)
								validPlanets.Add(planet);
							else
								invalidPlanets.Add(planet);
						}

						MapGenerator.FindDistancesFromOtherPlanetsNeutral(validPlanets.ToArray());
						// Starts from invalidPlanets[0] even if it is an obstacle or owned, and
						// replaces it only with a free, non-obstacle planet whose
						// DistanceFromOtherPlanet is strictly larger. The step needs at least two
						// non-human planets, because invalidPlanets[1] is read below.
						Planet HomePlanet = invalidPlanets[0];
						foreach (Planet planet in invalidPlanets)
						{
							if (planet.IsObstacle)
								continue;
							if (planet.ControllingPlayer >= 0)
								continue;
							if (planet.DistanceFromOtherPlanet > HomePlanet.DistanceFromOtherPlanet)
								HomePlanet = planet;
						}
						StartGameFromLobby_firstAIHomePlanet = HomePlanet;
						StartGameFromLobby_firstAIHomePlanet.SetControllingPlayer(8);
						StartGameFromLobby_firstAIHomePlanet.PlayerHomePlanet = StartGameFromLobby_firstAIHomePlanet.ControllingPlayer;
						StartGameFromLobby_firstAIHomePlanet.WasOriginallyHomePlanet = true;

						//re-calculate distances from new player selection
						Planet[] planets2 = new Planet[validPlanets.Count + 1];
						planets2[0] = StartGameFromLobby_firstAIHomePlanet;
						for (int i = 0; i < validPlanets.Count; ++i)
						{
							planets2[i + 1] = validPlanets[i];
						}
						MapGenerator.FindDistancesFromOtherPlanetsNeutral(planets2);

						HomePlanet = invalidPlanets[1];
						foreach (Planet planet in invalidPlanets)
						{
							if (planet.IsObstacle)
								continue;
							if (planet.ControllingPlayer >= 0)
								continue;
							if (planet.DistanceFromOtherPlanet > HomePlanet.DistanceFromOtherPlanet)
								HomePlanet = planet;
						}
						StartGameFromLobby_secondAIHomePlanet = HomePlanet;
						StartGameFromLobby_secondAIHomePlanet.SetControllingPlayer(9);
						StartGameFromLobby_secondAIHomePlanet.PlayerHomePlanet = StartGameFromLobby_secondAIHomePlanet.ControllingPlayer;
						StartGameFromLobby_secondAIHomePlanet.WasOriginallyHomePlanet = true;
					}


					Game.Instance.Options.CalculateNonSerializedMembers();
					#endregion
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_10");
					break;
				//----------------------
				case 9:
					#region Set remaining non-player planets to AI
					// Every still-uncontrolled planet goes to AI 8 or 9. A coin flip picks the
					// first AI, and counter sets the length of the opening run. For example, with
					// counter = 2, planets A, B and C go to the first AI, D to the other, E back
					// to the first, and so on, alternating from then on.
					bool currentlyAI1 = StartGameFromLobby_mapRandom.Next(0, 2) == 1;
					int counter = StartGameFromLobby_mapRandom.Next(0, 10);
					foreach (Planet planet in planets)
					{
						if (planet.ControllingPlayer >= 0)
							continue;

						planet.SetControllingPlayer(currentlyAI1 ? 8 : 9);

						if (counter > 0)
						{
							--counter;
						}
						else
						{
							currentlyAI1 = !currentlyAI1;
						}
					}
					#endregion
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_11");
					break;
				//----------------------
				case 10:
					#region
					// Needs the two AI home planets chosen in step 8. Each call rates every planet
					// owned by that home planet's controller.
					CalculateAIStrengthsForPlanetOwnerSimOnly(StartGameFromLobby_firstAIHomePlanet);
					CalculateAIStrengthsForPlanetOwnerSimOnly(StartGameFromLobby_secondAIHomePlanet);
					#endregion

					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_12");
					break;
				//----------------------
				case 11:
					#region
					// Marks as core the neighbours of each AI home planet that are AI-owned and
					// not home planets themselves. After step 9 every planet has an owner, so the
					// ControllingPlayer check only skips human planets.
					foreach (Planet planet in StartGameFromLobby_firstAIHomePlanet.LinkedPlanets)
					{
						if (planet.PlayerHomePlanet >= 0)
							continue;
						if (planet.ControllingPlayer < 8)
							continue;
						planet.IsCoreAIPlanet = true;
					}

					foreach (Planet planet in StartGameFromLobby_secondAIHomePlanet.LinkedPlanets)
					{
						if (planet.PlayerHomePlanet >= 0)
							continue;
						if (planet.ControllingPlayer < 8)
							continue;
						planet.IsCoreAIPlanet = true;
					}
					#endregion

					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_13");
					break;
				//----------------------
				case 12:
					Dictionary<Planet, bool> tlPlanets = new Dictionary<Planet, bool>();
					Dictionary<Planet, bool> defPlanets = new Dictionary<Planet, bool>();
					#region Give AI planets with random defensive attack bonus and tech
					// Both counts come from the highest difficulty among AI players. For
					// difficulty 7, high tech is 7 + 2 = 9 and defense is 28. With 120 planets the
					// multiplier is 2, giving 18 and 56. With 40 planets it is 0.25, giving 2.25
					// and 7 before IntValue. With exactly 80 planets the counts stay unchanged.
					FInt maxDifficulty = Mat.Zero;
					foreach (Player player in Game.Instance.players)
					{
						if (player.Type != PlayerType.AI)
							continue;
						if (player.AIDifficulty > maxDifficulty)
							maxDifficulty = player.AIDifficulty;
					}
					int numWithHighTech = maxDifficulty.IntValue;
					FInt defPlanetMult = maxDifficulty * 4;
					int numWithDefense = defPlanetMult.IntValue;
					if (maxDifficulty > 3)
						numWithHighTech += 2;
					if (maxDifficulty >= 9)
						numWithHighTech += 2;

					if (Game.Instance.GameSettings.LastNumberOfPlanets > 80)
					{
						FInt mult = (FInt)Game.Instance.GameSettings.LastNumberOfPlanets / (FInt)60;
						numWithHighTech = (numWithHighTech * mult).IntValue;
						numWithDefense = (numWithDefense * mult).IntValue;
					}
					else if (Game.Instance.GameSettings.LastNumberOfPlanets < 80)
					{
						FInt mult = (FInt)Game.Instance.GameSettings.LastNumberOfPlanets / (FInt)160;
						numWithHighTech = (numWithHighTech * mult).IntValue;
						numWithDefense = (numWithDefense * mult).IntValue;
					}

					bool nearAITerritory = false;
					int counter2 = 0;

					// Draws random planets, skipping repeats, human planets, home planets,
					// obstacles and any planet linked to an AI home (PlayerHomePlanet >= 8).
					// counter2 is shared with the next loop, so both loops together make at most
					// 10000 draws and can stop short of their targets.
					while (tlPlanets.Count < numWithHighTech && counter2 < 10000)
					{
						++counter2;
						Planet currentPlanet = planets[StartGameFromLobby_mapRandom.Next(0, planets.Count)];
						if (tlPlanets.ContainsKey(currentPlanet))
							continue;
						if (currentPlanet.ControllingPlayer < 8)
							continue;
						if (currentPlanet.PlayerHomePlanet >= 0)
							continue;
						if (currentPlanet.IsObstacle)
							continue;

						nearAITerritory = false;
						foreach (Planet linkedPlanet in currentPlanet.LinkedPlanets)
						{
							if (linkedPlanet.PlayerHomePlanet >= 8)
							{
								nearAITerritory = true;
								break;
							}
						}
						if (nearAITerritory)
							continue;

						tlPlanets.Add(currentPlanet, true);

						// High-tech planets get an upgrade amount of 2.
						currentPlanet.AIUpgradeTechLevelAmount = 2;
					}

					nearAITerritory = false;
					while (defPlanets.Count < numWithDefense && counter2 < 10000)
					{
						++counter2;
						Planet currentPlanet = planets[StartGameFromLobby_mapRandom.Next(0, planets.Count)];
						if (tlPlanets.ContainsKey(currentPlanet) || defPlanets.ContainsKey(currentPlanet))
							continue;
						if (currentPlanet.ControllingPlayer < 8)
							continue;
						if (currentPlanet.PlayerHomePlanet >= 0)
							continue;
						if (currentPlanet.IsObstacle)
							continue;

						// Stricter than the first loop: it skips planets linked to any home
						// planet, human or AI. Planets already in tlPlanets are excluded above, so
						// their amount of 2 is never lowered to 1.
						nearAITerritory = false;
						foreach (Planet linkedPlanet in currentPlanet.LinkedPlanets)
						{
							if (linkedPlanet.PlayerHomePlanet >= 0)
							{
								nearAITerritory = true;
								break;
							}
						}
						if (nearAITerritory)
							continue;

						defPlanets.Add(currentPlanet, true);

						currentPlanet.AIUpgradeTechLevelAmount = 1;
					}
					#endregion
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_14");
					break;
				case 13:
					// Adds junk to the map as its own step, before any starting units are created.
					Game.Instance.PopulateJunk(false, 1);

					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_15");
					break;
				//----------------------
				case 14:
					// Creates starting units on human home planets (slots 0 to 7). AI planets get
					// theirs in step 19.
					foreach (Planet planet in planets)
					{
						if (planet.PlayerHomePlanet < 0 || planet.PlayerHomePlanet >= 8)
							continue;
						AIStartup.CreateStartingUnits(planet.PlayerHomePlanet, planet, StartGameFromLobby_mapRandom, false, false);
					}

					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_16");
					break;
				//----------------------
				case 15:
					foreach (Planet planet in planets)
					{
						if (planet.PlayerHomePlanet < 0)
							continue;
						Player pl = Game.Instance.players[planet.PlayerHomePlanet];
						// A planet with a preset bonus ship type grants it and skips every random
						// unlock below.
						if (planet.StartingBonusShipType != ShipType.None)
						{
							pl.UnlockBonusShipType(planet.StartingBonusShipType);
						}
						else
						{
							// Advances the random PlanetNumber times, so each home planet's draws
							// differ by planet number.
							for (int j = 0; j < planet.PlanetNumber; ++j)
							{
								StartGameFromLobby_mapRandom.Next();
							}
							if (Game.TestAIType != ShipType.None)
							{
								pl.UnlockBonusShipType(Game.TestAIType);
							}
							else
							{
								// Keeps picking random bonus ship types until UnlockBonusShipType
								// returns true.
								while (!pl.UnlockBonusShipType(DatabaseContent.AllBonusShipTypes[StartGameFromLobby_mapRandom.Next(0, DatabaseContent.AllBonusShipTypes.Length)]))
								{

								}

								// Grants fixed extra ship and core bonus types that depend on the
								// AI type. The_Core unlocks every core bonus type.
								if (pl.Type == PlayerType.AI)
								{
									switch (pl.AIType)
									{
										case AIType.Feeding_Parasite:
										case AIType.Technologist_Parasite:
											pl.UnlockBonusShipType(ShipType.Parasite);
											pl.UnlockBonusShipType(ShipType.Vampire);
											pl.UnlockCoreBonusType(ForegroundObjectType.CoreLeech);
											pl.UnlockCoreBonusType(ForegroundObjectType.CoreDemonHand);
											break;
										case AIType.Stealth_Master:
										case AIType.Shadow_Master:
											pl.UnlockBonusShipType(ShipType.Plane);
											pl.UnlockBonusShipType(ShipType.Raptor);
											pl.UnlockBonusShipType(ShipType.Autocannon);
											pl.UnlockBonusShipType(ShipType.EtherJet);
											pl.UnlockCoreBonusType(ForegroundObjectType.CoreAstroPlane);
											pl.UnlockCoreBonusType(ForegroundObjectType.CorePredator);
											break;
										case AIType.Technologist_Raider:
										case AIType.Vicious_Raider:
											pl.UnlockBonusShipType(ShipType.Raider);
											pl.UnlockCoreBonusType(ForegroundObjectType.CoreRaider);
											break;
										case AIType.Mad_Bomber:
											pl.UnlockBonusShipType(ShipType.Cutlass);
											pl.UnlockCoreBonusType(ForegroundObjectType.CoreBomber);
											break;
										case AIType.Teleporter_Turtle:
											pl.UnlockBonusShipType(ShipType.Teleport_Raider);
											pl.UnlockBonusShipType(ShipType.Teleport_Station);
											break;
										case AIType.The_Tank:
											pl.UnlockBonusShipType(ShipType.Tank);
											pl.UnlockBonusShipType(ShipType.Armored);
											pl.UnlockCoreBonusType(ForegroundObjectType.CoreArmorShip);
											break;
										case AIType.The_Core:
											foreach (ForegroundObjectType fgo in DatabaseContent.CoreBonusTypes)
											{
												pl.UnlockCoreBonusType(fgo);
											}
											break;
										case AIType.ZenithDescendant:
											pl.UnlockBonusShipType(ShipType.ZenithAutoBomb);
											pl.UnlockBonusShipType(ShipType.ZenithBeamFrigate);
											pl.UnlockBonusShipType(ShipType.ZenithBombardment);
											pl.UnlockBonusShipType(ShipType.ZenithChameleon);
											pl.UnlockBonusShipType(ShipType.ZenithElectricBomber);
											pl.UnlockBonusShipType(ShipType.ZenithMirror);
											pl.UnlockBonusShipType(ShipType.ZenithParalyzer);
											pl.UnlockBonusShipType(ShipType.ZenithPolarizer);
											pl.UnlockBonusShipType(ShipType.ZenithViralShredder);
											break;
										case AIType.NeinzulYoungster:
											pl.UnlockBonusShipType(ShipType.YounglingCommando);
											pl.UnlockBonusShipType(ShipType.YounglingTiger);
											pl.UnlockBonusShipType(ShipType.YounglingVulture);
											pl.UnlockBonusShipType(ShipType.YounglingWeasel);
											pl.UnlockBonusShipType(ShipType.YounglingNanoswarm);
											break;
									}
								}

								// Adds random core bonus types until the player has at least two.
								while (pl.UnlockedCoreBonusTypes.Count < 2)
								{
									pl.UnlockCoreBonusType(DatabaseContent.CoreBonusTypes[StartGameFromLobby_mapRandom.Next(0, DatabaseContent.CoreBonusTypes.Length)]);
								}
								// AI players at difficulty 7 or higher get one more random bonus
								// ship type.
								if (pl.Type == PlayerType.AI && pl.AIDifficulty >= 7)
								{
									while (!pl.UnlockBonusShipType(DatabaseContent.AllBonusShipTypes[StartGameFromLobby_mapRandom.Next(0, DatabaseContent.AllBonusShipTypes.Length)]))
									{

									}
								}
							}
						}
					}
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_17");
					break;
				//----------------------
				case 16:
					// Runs after the unlocks of step 15, resetting unit types for every player.
					foreach (Player pl in Game.Instance.players)
					{
						pl.ResetUnitTypes();
					}
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_18");
					break;
				//----------------------
				case 17:
					// Sets the tech level of each AI-owned planet (controller 8 or above) using
					// the shared map random.
					foreach (Planet planet in planets)
					{
						if (planet.ControllingPlayer < 8)
							continue;
						AIStartup.SetAITechLevel(planet.ControllingPlayer, planet, StartGameFromLobby_mapRandom);
					}

					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_19");
					break;
				//----------------------
				case 18:
					foreach (Player player in Game.Instance.players)
					{
						if (player.Type != PlayerType.AI)
							continue;
						// Checks capturable population once per AI player.
						AIStartup.CheckCapturablePopulation(player, StartGameFromLobby_mapRandom);
					}
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_20");
					break;
				//----------------------
				case 19:
					foreach (Planet planet in planets)
					{
						if (planet.ControllingPlayer < 8)
							continue;
						// Creates starting units on every AI-owned planet, home or not.
						AIStartup.CreateStartingUnits(planet.ControllingPlayer, planet, StartGameFromLobby_mapRandom, false, false);
					}
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_21");
					break;
				//----------------------
				case 20:
					// Fills command posts using the same map random, so the results follow its
					// state after all earlier draws.
					AIStartup.PopulateCommandPosts(StartGameFromLobby_mapRandom);
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_22");
					break;
				//----------------------
				case 21:
					//Close the open seats
					foreach (Player player in Game.Instance.players)
					{
						// Seats still open are closed now that the game is starting.
						if (player.Type == PlayerType.Open)
						{
							player.Type = PlayerType.Closed;
						}
					}

					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_23");
					break;
				//----------------------
				case 22:
					// Leaves the lobby state before the full sync is sent.
					Game.Instance.InLobby = false;

					Game.Instance.DoFullSync(false, false, true, true, -1);
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_24");
					break;
				//----------------------
				case 23:
					// Clears the per-run fields and returns false, which ends the process with the
					// success message.
					StartGameFromLobby_mapRandom = null;
					StartGameFromLobby_firstAIHomePlanet = null;
					StartGameFromLobby_secondAIHomePlanet = null;
					CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_Successful");
					return false;
			}
		}
		catch (Exception e)
		{
			// A failure at any step clears the same fields. The popup shows the step number with
			// the exception text.
			StartGameFromLobby_mapRandom = null;
			StartGameFromLobby_firstAIHomePlanet = null;
			StartGameFromLobby_secondAIHomePlanet = null;
			ShowModelessPopup(Language.Current.GetValue("MultiStage_StartGameFromLobby_Failed") + " (" + CurrentMultiStageProcessStep + ")", e.ToString());
			return false;
		}
		return true;
	}

	/// <summary>
	/// Computes DistanceFromOtherPlanet for the human-controlled planets, then rates each planet
	/// owned by OwnerPlanet's controller. AIStrengthLevel = 100 - min(100, max(2, maxDist -
	/// distance) / maxDist * 100). With maxDist 10, a planet at distance 10 gives 2 → 20 → 80, and
	/// one at distance 1 gives 9 → 90 → 10.
	/// </summary>
	public void CalculateAIStrengthsForPlanetOwnerSimOnly(Planet OwnerPlanet)
	{
		List<Planet> PlanetsTemp = new List<Planet>();
		foreach (Planet planet in Game.Instance.planets)
		{
			if (planet.ControllingPlayer >= 0 && planet.ControllingPlayer < 8)
				PlanetsTemp.Add(planet);
		}
		int playerNum = OwnerPlanet.ControllingPlayer;
		Player player = Game.Instance.players[playerNum];
		List<Planet> planets = Game.Instance.planets;

		MapGenerator.FindDistancesFromOtherPlanetsSim(OwnerPlanet.ControllingPlayer, false, false, PlanetsTemp.ToArray());

		// maxDist is the largest distance among this owner's planets only.
		int maxDist = 0;
		foreach (Planet planet in planets)
		{
			if (planet.ControllingPlayer != playerNum)
				continue;
			if (maxDist < planet.DistanceFromOtherPlanet)
				maxDist = planet.DistanceFromOtherPlanet;
		}
		int strengthLevel = 0;
		foreach (Planet planet in planets)
		{
			if (planet.ControllingPlayer != playerNum)
				continue;
			strengthLevel = maxDist - planet.DistanceFromOtherPlanet;
			if (strengthLevel < 2)
				strengthLevel = 2;
			planet.AIStrengthLevel = ((FInt)strengthLevel / (FInt)maxDist * 100).IntValue;
			if (planet.AIStrengthLevel > 100)
				planet.AIStrengthLevel = 100;
			planet.AIStrengthLevel = 100 - planet.AIStrengthLevel;
		}
	}

	public void DoSaveGame(string Filename, bool ShowDialogs)
	{
		// Syncs first, then writes the global message log as the save file's content.
		DoFullSync(true, false, ShowDialogs, false, -1);

		try
		{
			string dirname = Path.GetDirectoryName(Filename);
			if (!Directory.Exists(dirname))
			{
				Directory.CreateDirectory(dirname);
			}
			// Deletes any existing file so that AppendAllText writes a fresh file rather than
			// adding to old content.
			if (File.Exists(Filename))
			{
				File.Delete(Filename);
			}
			File.AppendAllText(Filename, NetworkServerWrapper.Instance.GlobalMessageLog.ToString());
		}
		catch (Exception e)
		{
			// A failed write only shows a popup. The log reset, result logging and menu hiding
			// below still run.
			ShowModelessPopup(Language.Current.GetValue("SaveFailedT"), Language.Current.GetValue("SaveFailed1") + "\n" + e);
		}
		// Replaces a non-empty log with an empty one, whether or not the write succeeded.
		if (NetworkServerWrapper.Instance.GlobalMessageLog.Length > 0)
		{
			NetworkServerWrapper.Instance.GlobalMessageLog = new System.Text.StringBuilder();
		}
		LogGameResult();

		InGameMenu.Instance.ShouldBeDrawnNextGUIFrame = false;
		SaveGameMenu.Instance.ShouldBeDrawnNextGUIFrame = false;
	}

}
