// Stand-in for the store platform's Steamworks service, written for this project: it answers that the
// platform is not running, so every caller takes its own path for a game started off the platform.
// Nothing here unlocks a licence or purchase check.

public static class Steamworks
{
	public static void Initialize()
	{
	}

	public static void Shutdown()
	{
	}

	public static bool IsRunning
	{
		get { return false; }
	}

	/// <summary>
	/// Empty for a start that does not go through the platform. A start as the platform's version
	/// (the "steam" argument) needs the platform, which is not running: that start is refused.
	/// </summary>
	public static string RunningCheck()
	{
		foreach (string arg in System.Environment.GetCommandLineArgs())
		{
			if (arg == "steam")
				return "The platform is not running.";
		}
		return string.Empty;
	}

	public static bool IsOverlayActive
	{
		get { return false; }
	}

	public static bool IsRunningAchievements
	{
		get { return false; }
	}

	public static void SetAchievement(string Name)
	{
	}

	public static void FinishSetAchievements()
	{
	}

	public static void LogScoreToLeaderboard(string Leaderboard, int Score)
	{
	}

	/// <summary>
	/// No one is signed in.
	/// </summary>
	public static string PersonaName
	{
		get { return string.Empty; }
	}
}
