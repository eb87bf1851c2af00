/*
 * Keeps each player profile's best game result per map seed and the achievements it has earned,
 * and builds those results from a finished game's players. PlayerGameResult's constructor reduces
 * the player array to totals, averaged handicaps and the two AI slots, and its AdjustedScore
 * property turns them into the single number that LogGameResult compares. Both classes write the
 * same data two ways: through ISerializable, with a stored version number that lets older data
 * load with defaults, and as separator-delimited text where each result is nested inside its
 * profile's text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace AIWar {
	[Serializable]
	public class PlayerProfile : ISerializable {
		private const short SERIALIZATION_VERSION = 3;

		public int ProfileIndex;
		private readonly short loadedSerializationVersion;
		public string PlayerName = "";
		public int PreferredColor = Configuration.ColorBlue;
		/// <summary>
		/// Keyed by map seed, with at most one result per seed, the one kept by LogGameResult.
		/// </summary>
		public Dictionary<int, PlayerGameResult> BestMapResults = new Dictionary<int, PlayerGameResult>();
		public Dictionary<AchievementType, DateTime> CompletedAchievements = new Dictionary<AchievementType, DateTime>();
		public Dictionary<AchievementType, bool> CompletedAchievementsSteam = new Dictionary<AchievementType, bool>();

		public PlayerProfile(int ProfileIndex, string PlayerName, int PreferredColor) {
			this.ProfileIndex = ProfileIndex;
			this.PlayerName = PlayerName;
			this.PreferredColor = PreferredColor;
		}

		/// <summary>
		/// Replaces the stored result unless the stored one has a strictly higher AdjustedScore, so
		/// an equal score also replaces it. The first result for a seed is always stored.
		/// </summary>
		public void LogGameResult(PlayerGameResult Result) {
			if (BestMapResults.ContainsKey(Result.MapSeed)) {
				PlayerGameResult ExistingResult = BestMapResults[Result.MapSeed];
				if (ExistingResult.AdjustedScore > Result.AdjustedScore) {
					return;
				}
			}
			BestMapResults[Result.MapSeed] = Result;
		}

		public override string ToString() {
			// Appends four spaces and the localized "Current" label only when this profile is the
			// game's current profile.
			return PlayerName + (this == Game.Instance.GameSettings.CurrentProfile ? "    " + Language.Current.GetValue("Current") : "");
		}

		#region serialization

		/// <summary>
		/// GetInt16 throws when the key is absent, and the catch turns that into version 0. Data
		/// older than version 2 or 3 leaves BestMapResults or CompletedAchievements as the empty
		/// dictionaries from their initializers.
		/// </summary>
		protected PlayerProfile(SerializationInfo Info, StreamingContext Stream) {
			try {
				loadedSerializationVersion = Info.GetInt16("SERIALIZATION_VERSION");
			}
			catch {
				loadedSerializationVersion = 0;
			}

			ProfileIndex = Info.GetInt32("ProfileIndex");
			PlayerName = Info.GetString("PlayerName");
			PreferredColor = Info.GetInt32("PreferredColor");

			if (loadedSerializationVersion >= 2) {
				BestMapResults = (Dictionary<int, PlayerGameResult>)Info.GetValue("BestMapResults", typeof(Dictionary<int, PlayerGameResult>));
			}

			if (loadedSerializationVersion >= 3) {
				CompletedAchievements = (Dictionary<AchievementType, DateTime>)Info.GetValue("CompletedAchievements", typeof(Dictionary<AchievementType, DateTime>));
			}
		}

		/// <summary>
		/// Always writes the current version number and every versioned field, so the loading
		/// constructor reads it all back.
		/// </summary>
		public void GetObjectData(SerializationInfo Info, StreamingContext Stream) {
			Info.AddValue("SERIALIZATION_VERSION", SERIALIZATION_VERSION);

			Info.AddValue("ProfileIndex", ProfileIndex);
			Info.AddValue("PlayerName", PlayerName);
			Info.AddValue("PreferredColor", PreferredColor);
			Info.AddValue("BestMapResults", BestMapResults, typeof(Dictionary<int, PlayerGameResult>));
			Info.AddValue("CompletedAchievements", CompletedAchievements, typeof(Dictionary<AchievementType, DateTime>));
		}

		#endregion

		#region string serialization

		/// <summary>
		/// Writes index, name, color, map results and achievements separated by '°', with no
		/// separator after the last section. Entries inside a section are split by '±', and key
		/// from value by '²'. Each result's own '³'-separated text is nested in its entry. An empty
		/// dictionary leaves an empty section.
		/// </summary>
		public void WriteStateToStringBuilder(StringBuilder Builder) {
			Builder.Append(ProfileIndex.ToString()).Append('°');

			// Stores the sanitized name back into PlayerName, so writing also changes the profile
			// in memory.
			PlayerName = Configuration.GetSanitizedStringForStringBasedSerialization(PlayerName);
			Builder.Append(PlayerName).Append('°');
			Builder.Append(PreferredColor.ToString()).Append('°');

			bool IsFirst = true;
			foreach (KeyValuePair<int, PlayerGameResult> Pair in BestMapResults) {
				if (IsFirst) {
					IsFirst = false;
				} else {
					Builder.Append('±');
				}
				Builder.Append(Pair.Key.ToString() + '²');
				Pair.Value.WriteStateToStringBuilder(Builder);
			}
			Builder.Append('°');

			IsFirst = true;
			foreach (KeyValuePair<AchievementType, DateTime> Pair in CompletedAchievements) {
				if (IsFirst) {
					IsFirst = false;
				} else {
					Builder.Append('±');
				}
				// The achievement is written as its integer value, and the date as
				// DateTime.ToBinary's long.
				Builder.Append(((int)Pair.Key).ToString() + '²').Append(Pair.Value.ToBinary().ToString());
			}
		}

		#endregion
	}

	[Serializable]
	public class PlayerGameResult : ISerializable {
		private const short SERIALIZATION_VERSION = 4;

		public int MapSeed;
		public CurrentOptions Options;
		public int TotalTeamScore;
		public int TotalPlayerScore;
		/// <summary>
		/// Integer score per unit of game time, never below 1 once time is positive. Example: 36000
		/// points over 3600 seconds gives 10, while 100 points over 3600 rounds to 0 and is raised
		/// to 1. When the time is zero or negative, the raw total is returned.
		/// </summary>
		public int PScoreOverTime {
			get {
				if (TotalGameTime <= 0) {
					return TotalPlayerScore;
				}
				int Score = TotalPlayerScore / TotalGameTime;
				if (Score < 1) {
					Score = 1;
				}
				return Score;
			}
		}

		/// <summary>
		/// Built in a long to limit overflow and clamped to Int32.MaxValue at the end. Example with
		/// no cheats, a victory, no modifiers and no fog change: PScoreOverTime 10 gives 100. A
		/// PlayerKillToLossRatio of 1000 gives bonus 20, making 200. 3600 seconds gives a time
		/// bonus of 12, making 212. The win adds 300 for 512, and ×75 gives 38400. Difficulties 7
		/// and 7 then give 1881600.
		/// </summary>
		public int AdjustedScore {
			get {
				long Score = (long) PScoreOverTime * 10;
				// best kill-to-loss ratio improves your score
				int KillToLossBonus;
				if (PlayerKillToLossRatio > 0) {
					// The bonus only applies from a ratio of 550 (bonus 11) upward. It multiplies
					// by bonus/10, at most ×40.
					KillToLossBonus = PlayerKillToLossRatio / 50;
					if (KillToLossBonus > 400) {
						KillToLossBonus = 400;
					}
					if (KillToLossBonus > 10) {
						Score *= KillToLossBonus;
						Score /= 10;
					}
				}

				int TimeBonus = TotalGameTime / 60 / 5;
				if (TimeBonus > 1) {
					Score += TimeBonus;
				}

				// victory improves your score
				if (!Options.HasUsedCheats && IsVictory) {
					Score += 300;
				}

				if (!Options.HasUsedCheats) {
					Score *= 75;
				} else {
					// A game where cheats were used gets no victory bonus and is shrunk by 1000
					// instead of grown by 75, with a floor of 1.
					Score /= 1000;
					if (Score < 1) {
						Score = 1;
					}
				}

				// difficulty improves your score
				Score *= AIDifficulty1.IntValue;
				Score *= AIDifficulty2.IntValue;

				// different FoW settings yield different scores

				switch (this.Options.FowType) {
					case FogOfWarType.None:
						Score /= 4;
						break;
					case FogOfWarType.PlanetOwnershipAlwaysVisible:
						Score /= 2;
						break;
					case FogOfWarType.Extra:
						Score *= 2;
						break;
				}

				// Only the first matching wave modifier in this order applies. The nuclear and
				// schizophrenic multipliers stack with it and with each other.
				if (Options.AIMods.ContainsKey(AIModifier.NoWaves)) {
					Score /= 50;
				} else if (Options.AIMods.ContainsKey(AIModifier.HalfWaves)) {
					Score /= 25;
				} else if (Options.AIMods.ContainsKey(AIModifier.DoubleWaves)) {
					Score *= 25;
				}
				if (Options.AIMods.ContainsKey(AIModifier.NuclearCommandStations)) {
					Score = (Score * 3) / 2;
				}
				if (Options.AIMods.ContainsKey(AIModifier.Schizophrenic)) {
					Score = (Score * 7) / 6;
				}

				// A positive difference of at least one scales the score by 100/diff. A negative one scales it by
				// |diff|/100, both on the integer part of the FInt.
				if (this.HandicapDiff.IntValue > 0) {
					Score *= 100;
					Score /= this.HandicapDiff.IntValue;
				} else if (this.HandicapDiff < 0) {
					Score *= 0 - this.HandicapDiff.IntValue;
					Score /= 100;
				}

				// Games shorter than 60*60 units of TotalGameTime are capped at 100000.
				if ((this.TotalGameTime < 60 * 60) && (Score > 100000)) {
					Score = 100000;
				}

				if (Score > Int32.MaxValue) {
					return Int32.MaxValue;
				}

				return (int) Score;
			}
		}

		public string PlayerNames = "";

		public int TotalPlayers;
		public int TotalGameTime;
		public bool IsVictory;
		public bool IsGameOver;

		public AIType AIType1 = AIType.Fortress_Baron;
		public AIType AIType2 = AIType.Fortress_Baron;
		public FInt AIDifficulty1 = Mat.One;
		public FInt AIDifficulty2 = Mat.One;
		public FInt HandicapDiff = Mat.Zero;

		public int PlayerKillToLossRatio;
		public int TeamKillToLossRatio;
		public int TotalPlayerKills;

		public ForegroundObjectType MostBuiltPlayerShip;
		public int MostBuiltPlayerShipCount;

		private readonly short loadedSerializationVersion;

		/// <summary>
		/// Reads the local player at index LocalPlayer, then compares that index against each
		/// player's Number to skip the same player in the loop.
		/// </summary>
		public PlayerGameResult(int MapSeed, CurrentOptions InGameOptions, Player[] Players, int LocalPlayer, int GameSecond,
			bool IsGameOver) {
			this.MapSeed = MapSeed;
			this.Options = new CurrentOptions();
			// Copies the options through their state string, so later changes to the in-game
			// options object do not reach this record.
			this.Options.ReadStateString(InGameOptions.CreateStateString(), false);

			var mainPlayer = Players[LocalPlayer];

			this.PlayerNames = mainPlayer.Name;
			this.TotalGameTime = GameSecond;
			this.TotalPlayerScore = mainPlayer.Score;
			this.TotalTeamScore = mainPlayer.Score;
			this.PlayerKillToLossRatio = mainPlayer.Stats.KillToLossRatio;

			// Starts true when the local player has no home command ships. Any other human player
			// that still has one clears it, so a victory means at least one human player survived.
			bool IsDead = mainPlayer.CommandShipsHome.Count == 0;
			this.TotalPlayerKills = mainPlayer.Stats.TotalShipsKilled;

			// Calculate most built player ship
			foreach (var Pair in mainPlayer.Stats.ShipsBuilt) {
				// The comparison is strict and starts from 0, so ties keep the first ship type
				// seen. If no count is positive, the type stays at its default.
				if (Pair.Value > this.MostBuiltPlayerShipCount) {
					this.MostBuiltPlayerShipCount = Pair.Value;
					this.MostBuiltPlayerShip = Pair.Key;
				}
			}

			FInt PlayerHandicap = (FInt)mainPlayer.Handicap;
			TotalPlayers = 1;
			FInt AIHandicap = Mat.Zero;
			int TotalAIFactions = 0;
			int TotalShipsKilled = mainPlayer.Stats.TotalShipsKilled;
			int TotalShipsLost = mainPlayer.Stats.TotalShipsLost;
			bool IsFirstAiPlayer = true;

			// Human players add to the handicap, kills, losses, team score and name list. The
			// first AI fills slot 1, and each later AI overwrites slot 2, so with three AIs the
			// middle one is dropped.
			foreach (Player NextPlayer in Players) {
				if (NextPlayer.Number == LocalPlayer) {
					continue;
				}

				if (NextPlayer.Type == PlayerType.Player) {
					PlayerHandicap += (FInt)NextPlayer.Handicap;
					TotalPlayers++;

					TotalShipsKilled += NextPlayer.Stats.TotalShipsKilled;
					TotalShipsLost += NextPlayer.Stats.TotalShipsLost;

					TotalTeamScore += NextPlayer.Score;

					PlayerNames += ", " + NextPlayer.Name;

					if (NextPlayer.CommandShipsHome.Count > 0) {
						IsDead = false;
					}
				} else if (NextPlayer.Type == PlayerType.AI) {
					AIHandicap += (FInt)NextPlayer.Handicap;
					TotalAIFactions++;

					if (IsFirstAiPlayer) {
						IsFirstAiPlayer = false;

						this.AIType1 = NextPlayer.AIType;
						this.AIDifficulty1 = NextPlayer.AIDifficulty;
					} else {
						this.AIType2 = NextPlayer.AIType;
						this.AIDifficulty2 = NextPlayer.AIDifficulty;
					}
				}
			}

			// TotalPlayers is at least 1 from the local player, so this division is safe. The AI
			// average stays zero when there are no AI factions.
			PlayerHandicap /= TotalPlayers;
			if (TotalAIFactions > 0) {
				AIHandicap /= TotalAIFactions;
			}

			this.HandicapDiff = PlayerHandicap - AIHandicap;

			this.IsVictory = !IsDead;

			this.IsGameOver = IsGameOver;
			
			// The ratio is scaled by 100: 30 kills over 20 losses gives 150. No losses gives 100.
			if (TotalShipsLost == 0) {
				this.TeamKillToLossRatio = 100;
			} else {
				this.TeamKillToLossRatio =
					(((FInt)TotalShipsKilled / (FInt)TotalShipsLost) * 100).IntValue;
			}
		}

		#region serialization

		/// <summary>
		/// Fields added in versions 2, 3 and 4 are read only when the stored version reaches them.
		/// Otherwise they keep their zero or false defaults.
		/// </summary>
		protected PlayerGameResult(SerializationInfo Info, StreamingContext Stream) {
			//When a new version of the game is released that changes the profile entirely
			//we need to support the old one while we initialise the new one
			try {
				loadedSerializationVersion = Info.GetInt16("SERIALIZATION_VERSION");
			}
			catch {
				loadedSerializationVersion = 0;
			}

			MapSeed = Info.GetInt32("MapSeed");
			Options = new CurrentOptions();
			Options.ReadStateString(Info.GetString("Options"), false);
			PlayerNames = Info.GetString("PlayerNames");
			TotalTeamScore = Info.GetInt32("TotalTeamScore");
			TotalPlayerScore = Info.GetInt32("TotalPlayerScore");
			TotalPlayers = Info.GetInt32("TotalPlayers");
			TotalGameTime = Info.GetInt32("TotalGameTime");
			IsVictory = Info.GetBoolean("IsVictory");

			AIType1 = (AIType)Info.GetInt32("AIType1");
			AIType2 = (AIType)Info.GetInt32("AIType2");
			// FInt values are stored as their raw long and rebuilt from it with FInt.Create.
			AIDifficulty1 = FInt.Create(Info.GetInt64("AIDifficulty1"), false);
			AIDifficulty2 = FInt.Create(Info.GetInt64("AIDifficulty2"), false);
			HandicapDiff = FInt.Create(Info.GetInt64("HandicapDiff"), false);

			PlayerKillToLossRatio = Info.GetInt32("PlayerKillToLossRatio");
			TeamKillToLossRatio = Info.GetInt32("TeamKillToLossRatio");

			if (loadedSerializationVersion >= 2) {
				MostBuiltPlayerShip = (ForegroundObjectType)Info.GetInt32("MostBuiltPlayerShip");
				MostBuiltPlayerShipCount = Info.GetInt32("MostBuiltPlayerShipCount");
			}
			
			if (loadedSerializationVersion >= 3) {
				TotalPlayerKills = Info.GetInt32("TotalPlayerKills");
			}
			
			if (loadedSerializationVersion >= 4) {
				IsGameOver = Info.GetBoolean("IsGameOver");
			}
		}

		public void GetObjectData(SerializationInfo Info, StreamingContext Stream) {
			Info.AddValue("SERIALIZATION_VERSION", SERIALIZATION_VERSION);
			
			Info.AddValue("MapSeed", MapSeed);
			Info.AddValue("Options", Options.CreateStateString());
			Info.AddValue("PlayerNames", PlayerNames);
			Info.AddValue("TotalTeamScore", TotalTeamScore);
			Info.AddValue("TotalPlayerScore", TotalPlayerScore);
			Info.AddValue("TotalPlayers", TotalPlayers);
			Info.AddValue("TotalGameTime", TotalGameTime);
			Info.AddValue("IsVictory", IsVictory);

			Info.AddValue("AIType1", (int)AIType1);
			Info.AddValue("AIType2", (int)AIType2);
			Info.AddValue("AIDifficulty1", AIDifficulty1.RawValue);
			Info.AddValue("AIDifficulty2", AIDifficulty2.RawValue);
			Info.AddValue("HandicapDiff", HandicapDiff.RawValue);

			Info.AddValue("PlayerKillToLossRatio", PlayerKillToLossRatio);
			Info.AddValue("TeamKillToLossRatio", TeamKillToLossRatio);

			Info.AddValue("TotalPlayerKills", TotalPlayerKills);
			Info.AddValue("MostBuiltPlayerShip", (int)MostBuiltPlayerShip);
			Info.AddValue("MostBuiltPlayerShipCount", MostBuiltPlayerShipCount);

			Info.AddValue("IsGameOver", IsGameOver);
		}

		#endregion

		#region string serialization

		/// <summary>
		/// Writes every field separated by '³' in a fixed order, ending with the options state
		/// string, which has no trailing separator. Anything reading this text has to follow the
		/// same order.
		/// </summary>
		public void WriteStateToStringBuilder(StringBuilder Builder) {
			Builder.Append(Configuration.WriteBool(IsVictory)).Append('³');
			Builder.Append(Configuration.WriteBool(IsGameOver)).Append('³');

			Builder.Append(MapSeed.ToString()).Append('³');
			Builder.Append(TotalTeamScore.ToString()).Append('³');
			Builder.Append(TotalPlayerScore.ToString()).Append('³');
			Builder.Append(TotalPlayers.ToString()).Append('³');
			Builder.Append(TotalGameTime.ToString()).Append('³');
			Builder.Append(PlayerKillToLossRatio.ToString()).Append('³');
			Builder.Append(TeamKillToLossRatio.ToString()).Append('³');
			Builder.Append(TotalPlayerKills.ToString()).Append('³');
			Builder.Append(MostBuiltPlayerShipCount.ToString()).Append('³');
			Builder.Append(MapSeed.ToString()).Append('³');

			// Like the profile's name, the sanitized names replace the field itself.
			PlayerNames = Configuration.GetSanitizedStringForStringBasedSerialization(this.PlayerNames);
			Builder.Append(PlayerNames).Append('³');

			Builder.Append(((int)AIType1).ToString())
				.Append('³');
			Builder.Append(((int)AIType2).ToString())
				.Append('³');
			Builder.Append(((int)MostBuiltPlayerShip).ToString())
				.Append('³');

			Builder.Append(this.AIDifficulty1.RawValue.ToString())
				.Append('³');
			Builder.Append(this.AIDifficulty2.RawValue.ToString())
				.Append('³');
			Builder.Append(this.HandicapDiff.RawValue.ToString())
				.Append('³');

			Builder.Append(Options.CreateStateString());
		}

		#endregion
	}
}
