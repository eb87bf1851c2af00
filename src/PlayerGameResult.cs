/*
 * Captures one game's outcome from the local player's side and derives a comparable score from it.
 * The public constructor reads the Player array once. It sums the local player and every other
 * human into team totals, records up to two AI slots and compares average human and AI handicaps.
 * AdjustedScore then combines those fields with the copied game options into a single int.
 * WriteStateToStringBuilder and DeserializeFromString store the fields as '³'-separated text with
 * the options state string last, and PlayerProfile.LogGameResult uses AdjustedScore to keep the
 * best result per map seed.
 */
using System.Text;

public class PlayerGameResult
{
	public int MapSeed;

	public CurrentOptions Options;

	public int TotalTeamScore;

	public int TotalPlayerScore;

	public int TotalPlayers;

	public int TotalGameTime;

	public string PlayerNames = string.Empty;

	public bool IsVictory;

	public bool IsGameOver;

	public int PlayerKillToLossRatio;

	public int TeamKillToLossRatio;

	public int TotalPlayerKills;

	/// <summary>
	/// The first AI found fills slot 1 and every later AI overwrites slot 2. With three or more
	/// AIs, slot 2 holds the last one; with one AI or none, the unfilled slots keep these defaults.
	/// </summary>
	public AIType AIType1 = AIType.Fortress_Baron;

	public AIType AIType2 = AIType.Fortress_Baron;

	public ForegroundObjectType MostBuiltPlayerShip;

	public int MostBuiltPlayerShipCount;

	public FInt AIDifficulty1 = Mat.One;

	public FInt AIDifficulty2 = Mat.One;

	public FInt HandicapDiff = Mat.Zero;

	/// <summary>
	/// Used by DeserializeFromString; it creates Options so that ReadStateString has an instance to
	/// fill.
	/// </summary>
	private PlayerGameResult()
	{
		Options = new CurrentOptions();
	}

	public PlayerGameResult(int MapSeed, CurrentOptions InGameOptions, Player[] Players, int LocalPlayer, int GameSecond, bool IsGameOver)
	{
		this.MapSeed = MapSeed;
		Options = new CurrentOptions();
		// Options is a new CurrentOptions filled from InGameOptions' state string, not the same
		// object.
		Options.ReadStateString(InGameOptions.CreateStateString(), false);
		Player player = Players[LocalPlayer];
		PlayerNames = player.Name;
		TotalGameTime = GameSecond;
		TotalPlayerScore = player.Score;
		// Team score starts from the local player and gains each other human's score in the loop
		// below.
		TotalTeamScore = player.Score;
		PlayerKillToLossRatio = player.Stats.KillToLossRatio;
		// Defeat starts as the local player having no command ship home, and any other human who
		// has one clears it.
		bool isDefeated = player.CommandShipsHome.Count == 0;
		TotalPlayerKills = player.Stats.TotalShipsKilled;
		// Picks the type with the strictly highest build count, so on a tie the type enumerated
		// first wins. With no builds the count stays 0 and MostBuiltPlayerShip keeps its default
		// enum value.
		foreach (System.Collections.Generic.KeyValuePair<ForegroundObjectType, int> shipsBuilt in player.Stats.ShipsBuilt)
		{
			if (shipsBuilt.Value > MostBuiltPlayerShipCount)
			{
				MostBuiltPlayerShipCount = shipsBuilt.Value;
				MostBuiltPlayerShip = shipsBuilt.Key;
			}
		}
		FInt playerHandicap = (FInt)player.Handicap;
		TotalPlayers = 1;
		FInt aiHandicap = Mat.Zero;
		int aiCount = 0;
		int teamKills = player.Stats.TotalShipsKilled;
		int teamLosses = player.Stats.TotalShipsLost;
		bool isFirstAI = true;
		foreach (Player otherPlayer in Players)
		{
			// Skips the local player by comparing Number with the LocalPlayer array index, so this
			// relies on the local player's Number equalling its position in Players.
			if (otherPlayer.Number == LocalPlayer)
			{
				continue;
			}
			// Players of any type other than Player or AI are ignored in every total.
			if (otherPlayer.Type == PlayerType.Player)
			{
				playerHandicap += (FInt)otherPlayer.Handicap;
				TotalPlayers++;
				teamKills += otherPlayer.Stats.TotalShipsKilled;
				teamLosses += otherPlayer.Stats.TotalShipsLost;
				TotalTeamScore += otherPlayer.Score;
				PlayerNames = PlayerNames + ", " + otherPlayer.Name;
				if (otherPlayer.CommandShipsHome.Count > 0)
				{
					isDefeated = false;
				}
			}
			else if (otherPlayer.Type == PlayerType.AI)
			{
				aiHandicap += (FInt)otherPlayer.Handicap;
				aiCount++;
				if (isFirstAI)
				{
					isFirstAI = false;
					AIType1 = otherPlayer.AIType;
					AIDifficulty1 = otherPlayer.AIDifficulty;
				}
				else
				{
					AIType2 = otherPlayer.AIType;
					AIDifficulty2 = otherPlayer.AIDifficulty;
				}
			}
		}
		// TotalPlayers is at least 1 here, and the AI average is taken only when an AI exists.
		// Example: humans with handicaps 4 and 2 average 3, and one AI with handicap 1 gives
		// HandicapDiff 2.
		playerHandicap /= TotalPlayers;
		if (aiCount > 0)
		{
			aiHandicap /= aiCount;
		}
		HandicapDiff = playerHandicap - aiHandicap;
		// Victory means any counted human still has a command ship home, whether or not the game
		// is over.
		IsVictory = !isDefeated;
		this.IsGameOver = IsGameOver;
		// With no losses the ratio is fixed at 100. Otherwise it is kills over losses times 100 in
		// FInt, so 30 kills and 20 losses give 150.
		if (teamLosses == 0)
		{
			TeamKillToLossRatio = 100;
		}
		else
		{
			TeamKillToLossRatio = ((FInt)teamKills / (FInt)teamLosses * 100).IntValue;
		}
	}

	/// <summary>
	/// Integer score per second of game time, raised to at least 1: 5000 points over 1000 seconds
	/// gives 5, and 500 over 1000 gives 0, which becomes 1. Zero or negative time returns the raw
	/// score instead.
	/// </summary>
	public int PScoreOverTime
	{
		get
		{
			if (TotalGameTime <= 0)
			{
				return TotalPlayerScore;
			}
			int scorePerSecond = TotalPlayerScore / TotalGameTime;
			if (scorePerSecond < 1)
			{
				scorePerSecond = 1;
			}
			return scorePerSecond;
		}
	}

	/// <summary>
	/// Works in long so the chain of multipliers can grow past int range before the final clamp;
	/// only an upper clamp to int.MaxValue is applied.
	/// </summary>
	public int AdjustedScore
	{
		get
		{
			long score = PScoreOverTime * 10;
			if (PlayerKillToLossRatio > 0)
			{
				// The ratio divided by 50 is capped at 400 and used only above 10, scaling the
				// score by factor/10. A ratio of 1000 gives factor 20 and doubles the score, while
				// any ratio below 550 changes nothing.
				int ratioFactor = PlayerKillToLossRatio / 50;
				if (ratioFactor > 400)
				{
					ratioFactor = 400;
				}
				if (ratioFactor > 10)
				{
					score *= ratioFactor;
					score /= 10L;
				}
			}
			// Adds one point per five minutes of play, but only from ten minutes on; 3600 seconds
			// gives 12.
			int timeBonus = TotalGameTime / 60 / 5;
			if (timeBonus > 1)
			{
				score += timeBonus;
			}
			// Without cheats, a victory adds 300 and the total is then multiplied by 75. With
			// cheats, the total is divided by 1000 and floored at 1, so 500 becomes 1.
			if (!Options.HasUsedCheats && IsVictory)
			{
				score += 300L;
			}
			if (!Options.HasUsedCheats)
			{
				score *= 75L;
			}
			else
			{
				score /= 1000L;
				if (score < 1)
				{
					score = 1L;
				}
			}
			score *= AIDifficulty1.IntValue;
			score *= AIDifficulty2.IntValue;
			// Fog types not listed leave the score unchanged.
			switch (Options.FowType)
			{
			case FogOfWarType.None:
				score /= 4L;
				break;
			case FogOfWarType.PlanetOwnershipAlwaysVisible:
				score /= 2L;
				break;
			case FogOfWarType.Extra:
				score *= 2L;
				break;
			}
			// The wave modifiers are checked in this order and only the first one present applies;
			// the two modifiers below stack with them and with each other.
			if (Options.AIMods.ContainsKey(AIModifier.NoWaves))
			{
				score /= 50L;
			}
			else if (Options.AIMods.ContainsKey(AIModifier.HalfWaves))
			{
				score /= 25L;
			}
			else if (Options.AIMods.ContainsKey(AIModifier.DoubleWaves))
			{
				score *= 25L;
			}
			if (Options.AIMods.ContainsKey(AIModifier.NuclearCommandStations))
			{
				score = score * 3 / 2;
			}
			if (Options.AIMods.ContainsKey(AIModifier.Schizophrenic))
			{
				score = score * 7 / 6;
			}
			// A positive handicap difference turns the score into score times 100 over the
			// difference, so a difference of 4 multiplies it by 25. A negative difference
			// multiplies the score by its magnitude over 100, so -200 doubles it.
			if (HandicapDiff.IntValue > 0)
			{
				score = score * 100 / HandicapDiff.IntValue;
			}
			else if (HandicapDiff < 0)
			{
				score = score * -HandicapDiff.IntValue / 100;
			}
			// Games shorter than 3600 seconds are capped at 100000 before the int clamp.
			if (TotalGameTime < 3600 && score > 100000)
			{
				score = 100000L;
			}
			if (score > int.MaxValue)
			{
				return int.MaxValue;
			}
			return (int)score;
		}
	}

	/// <summary>
	/// Appends 20 fields, each followed by '³' except the options state string, which goes last so
	/// that DeserializeFromString finds it at parts[19]. MapSeed is written at positions 2 and 11,
	/// and both slots must stay for the indices to line up.
	/// </summary>
	public void WriteStateToStringBuilder(StringBuilder Builder)
	{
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
		// Sanitizing reassigns PlayerNames itself, so writing also changes this object.
		PlayerNames = Configuration.GetSanitizedStringForStringBasedSerialization(PlayerNames);
		Builder.Append(PlayerNames).Append('³');
		Builder.Append(((int)AIType1).ToString()).Append('³');
		Builder.Append(((int)AIType2).ToString()).Append('³');
		Builder.Append(((int)MostBuiltPlayerShip).ToString()).Append('³');
		// FInt values are stored by RawValue and rebuilt with FInt.Create(raw, false), so both
		// sides must keep that pairing.
		Builder.Append(AIDifficulty1.RawValue.ToString()).Append('³');
		Builder.Append(AIDifficulty2.RawValue.ToString()).Append('³');
		Builder.Append(HandicapDiff.RawValue.ToString()).Append('³');
		Builder.Append(Options.CreateStateString());
	}

	public static PlayerGameResult DeserializeFromString(string SerializedString)
	{
		PlayerGameResult playerGameResult = new PlayerGameResult();
		// Reading is positional: fewer than 20 parts throws IndexOutOfRangeException, and an
		// options string containing '³' would be split and cut short at parts[19].
		string[] parts = SerializedString.Split('³');
		playerGameResult.IsVictory = Configuration.ReadBool(parts[0]);
		playerGameResult.IsGameOver = Configuration.ReadBool(parts[1]);
		playerGameResult.MapSeed = System.Convert.ToInt32(parts[2]);
		playerGameResult.TotalTeamScore = System.Convert.ToInt32(parts[3]);
		playerGameResult.TotalPlayerScore = System.Convert.ToInt32(parts[4]);
		playerGameResult.TotalPlayers = System.Convert.ToInt32(parts[5]);
		playerGameResult.TotalGameTime = System.Convert.ToInt32(parts[6]);
		playerGameResult.PlayerKillToLossRatio = System.Convert.ToInt32(parts[7]);
		playerGameResult.TeamKillToLossRatio = System.Convert.ToInt32(parts[8]);
		playerGameResult.TotalPlayerKills = System.Convert.ToInt32(parts[9]);
		playerGameResult.MostBuiltPlayerShipCount = System.Convert.ToInt32(parts[10]);
		playerGameResult.MapSeed = System.Convert.ToInt32(parts[11]);
		playerGameResult.PlayerNames = parts[12];
		playerGameResult.AIType1 = (AIType)System.Convert.ToInt32(parts[13]);
		playerGameResult.AIType2 = (AIType)System.Convert.ToInt32(parts[14]);
		playerGameResult.MostBuiltPlayerShip = (ForegroundObjectType)System.Convert.ToInt32(parts[15]);
		playerGameResult.AIDifficulty1 = FInt.Create(System.Convert.ToInt64(parts[16]), false);
		playerGameResult.AIDifficulty2 = FInt.Create(System.Convert.ToInt64(parts[17]), false);
		playerGameResult.HandicapDiff = FInt.Create(System.Convert.ToInt64(parts[18]), false);
		playerGameResult.Options.ReadStateString(parts[19], false);
		return playerGameResult;
	}
}
