/*
 * Stores one player profile: name, colour, the best game result per map seed and achievement
 * completion times. LogGameResult feeds BestMapResults by comparing AdjustedScore.
 * WriteStateToStringBuilder and DeserializeFromString round-trip the profile as five '°'-separated
 * sections, with the two dictionaries written as '±'-separated entries of key '²' value. Each best
 * result is nested in PlayerGameResult's own '³'-separated format. CompletedAchievementsSteam is
 * neither written nor read by these methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PlayerProfile
{
	public int ProfileIndex;

	public string PlayerName = string.Empty;

	public Color PreferredColor = ColorMath.Blue;

	public Dictionary<int, PlayerGameResult> BestMapResults = new Dictionary<int, PlayerGameResult>();

	public Dictionary<AchievementType, DateTime> CompletedAchievements = new Dictionary<AchievementType, DateTime>();

	public Dictionary<AchievementType, bool> CompletedAchievementsSteam = new Dictionary<AchievementType, bool>();

	private PlayerProfile()
	{
	}

	public PlayerProfile(int ProfileIndex, string PlayerName, Color PreferredColor)
	{
		this.ProfileIndex = ProfileIndex;
		this.PlayerName = PlayerName;
		this.PreferredColor = PreferredColor;
	}

	/// <summary>
	/// Replaces the stored result unless the stored one scores strictly higher, so a tie keeps the
	/// newer result; stored 900 against new 900 stores the new one.
	/// </summary>
	public void LogGameResult(PlayerGameResult Result)
	{
		if (BestMapResults.ContainsKey(Result.MapSeed))
		{
			PlayerGameResult playerGameResult = BestMapResults[Result.MapSeed];
			if (playerGameResult.AdjustedScore > Result.AdjustedScore)
			{
				return;
			}
		}
		BestMapResults[Result.MapSeed] = Result;
	}

	public override string ToString()
	{
		// A reference comparison with the current profile decides whether four spaces and the
		// localized Current label are appended.
		return PlayerName + ((this == Game.Instance.GameSettings.CurrentProfile) ? ("    " + Language.Current.GetValue("Current")) : string.Empty);
	}

	/// <summary>
	/// Sections are index, name, colour, results and achievements. The last section has no trailing
	/// '°', so an empty achievements dictionary still yields an empty parts[4].
	/// </summary>
	public void WriteStateToStringBuilder(StringBuilder Builder)
	{
		Builder.Append(ProfileIndex.ToString()).Append('°');
		// Sanitizing overwrites PlayerName itself before it is written.
		PlayerName = Configuration.GetSanitizedStringForStringBasedSerialization(PlayerName);
		Builder.Append(PlayerName).Append('°');
		Builder.Append(ColorMath.SerializeToInt(PreferredColor).ToString()).Append('°');
		bool isFirst = true;
		foreach (KeyValuePair<int, PlayerGameResult> bestMapResult in BestMapResults)
		{
			if (isFirst)
			{
				isFirst = false;
			}
			else
			{
				Builder.Append('±');
			}
			Builder.Append(bestMapResult.Key.ToString() + '²');
			bestMapResult.Value.WriteStateToStringBuilder(Builder);
		}
		Builder.Append('°');
		isFirst = true;
		foreach (KeyValuePair<AchievementType, DateTime> completedAchievement in CompletedAchievements)
		{
			if (isFirst)
			{
				isFirst = false;
			}
			else
			{
				Builder.Append('±');
			}
			// ToBinary pairs with DateTime.FromBinary on reading, which keeps the DateTime's Kind.
			Builder.Append(((int)completedAchievement.Key).ToString() + '²').Append(completedAchievement.Value.ToBinary().ToString());
		}
	}

	public static PlayerProfile DeserializeFromString(string SerializedString)
	{
		PlayerProfile playerProfile = new PlayerProfile();
		string[] parts = SerializedString.Split('°');
		playerProfile.ProfileIndex = Convert.ToInt32(parts[0]);
		playerProfile.PlayerName = parts[1];
		playerProfile.PreferredColor = ColorMath.DeserializeFromInt(Convert.ToInt32(parts[2]));
		// An empty or whitespace section means its dictionary was empty, so parsing is skipped.
		if (parts[3].Trim().Length > 0)
		{
			string[] results = parts[3].Split('±');
			string[] resultParts;
			foreach (string resultEntry in results)
			{
				// Entries are split on '²', so a nested result containing '²' would lose the rest
				// of its text.
				resultParts = resultEntry.Split('²');
				int key = Convert.ToInt32(resultParts[0]);
				PlayerGameResult value = PlayerGameResult.DeserializeFromString(resultParts[1]);
				// Add throws ArgumentException if a key repeats.
				playerProfile.BestMapResults.Add(key, value);
			}
		}
		if (parts[4].Trim().Length > 0)
		{
			string[] achievements = parts[4].Split('±');
			string[] achievementParts;
			foreach (string achievementEntry in achievements)
			{
				achievementParts = achievementEntry.Split('²');
				AchievementType key2 = (AchievementType)Convert.ToInt32(achievementParts[0]);
				DateTime value2 = DateTime.FromBinary(Convert.ToInt64(achievementParts[1]));
				playerProfile.CompletedAchievements.Add(key2, value2);
			}
		}
		return playerProfile;
	}
}
