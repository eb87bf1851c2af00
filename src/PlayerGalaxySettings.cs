/// <summary>
/// Holds a player's galaxy-wide toggles and four auto-build counts, and turns them into one
/// comma-separated line and back. SerializeToString and DeserializeFromString share a fixed layout
/// of 22 fields at indices 0 to 21. Booleans pass through Configuration.WriteBool and
/// Configuration.ReadBool, and the four integers at indices 3 to 6 pass through ToString and
/// Convert.ToInt32. The two methods are a pair: a field added, removed or moved in one must change
/// the same way in the other, or every later field is read into the wrong member.
/// </summary>
public class PlayerGalaxySettings
{
	public bool PauseAllConstructors;

	public bool IsShipMovementGrouped;

	public bool AllowTeamControlOfShips;

	public int AutoBuildEngineerI;

	public int AutoBuildEngineerII;

	public int AutoBuildEngineerIII;

	public int AutoBuildRebuilder;

	public bool AutoFRDMilitary;

	public bool AutoFRDEngineers;

	public bool FRDLimitedTo80000;

	public bool EngineersDoNotAutoAssistAllies;

	public bool EngineersDoNotAutoAssistQueues;

	public bool MakeFormationOffsetsSticky;

	public bool NoEvadeBehaviorOnFriendlyPlanets;

	public bool MRSRepairedShipsStayAtMRS;

	public bool EngineersPreferNonMilitary;

	public bool DisableAutoManufactoryManagement;

	public bool SniperFocusFire;

	public bool NonSniperFocusFire;

	public bool NoRallyingToAlliedRallyPost;

	public bool ReclaimedShipsRallyToRallyPost;

	public bool EngineersDoNotAutoAssistLowPowerShips;

	/// <summary>
	/// Writes the fields in declaration order with a comma after every field but the last, so
	/// splitting the result yields exactly 22 parts; with default values the four integer slots at
	/// positions 3 to 6 read 0,0,0,0.
	/// </summary>
	public string SerializeToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(Configuration.WriteBool(PauseAllConstructors)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(IsShipMovementGrouped)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(AllowTeamControlOfShips)).Append(",");
		stringBuilder.Append(AutoBuildEngineerI.ToString()).Append(",");
		stringBuilder.Append(AutoBuildEngineerII.ToString()).Append(",");
		stringBuilder.Append(AutoBuildEngineerIII.ToString()).Append(",");
		stringBuilder.Append(AutoBuildRebuilder.ToString()).Append(",");
		stringBuilder.Append(Configuration.WriteBool(AutoFRDMilitary)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(AutoFRDEngineers)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(FRDLimitedTo80000)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(EngineersDoNotAutoAssistAllies)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(EngineersDoNotAutoAssistQueues)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(MakeFormationOffsetsSticky)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(NoEvadeBehaviorOnFriendlyPlanets)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(MRSRepairedShipsStayAtMRS)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(EngineersPreferNonMilitary)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(DisableAutoManufactoryManagement)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(SniperFocusFire)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(NonSniperFocusFire)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(NoRallyingToAlliedRallyPost)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(ReclaimedShipsRallyToRallyPost)).Append(",");
		stringBuilder.Append(Configuration.WriteBool(EngineersDoNotAutoAssistLowPowerShips));
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Builds a new instance rather than updating an existing one, and reads purely by position. A
	/// string with fewer than 22 parts throws IndexOutOfRangeException, and extra parts are
	/// ignored. A non-numeric value at index 3 to 6 throws FormatException, and a null string fails
	/// at Split.
	/// </summary>
	public static PlayerGalaxySettings DeserializeFromString(string data)
	{
		PlayerGalaxySettings playerGalaxySettings = new PlayerGalaxySettings();
		// No escaping is done, so no written value may contain a comma.
		string[] parts = data.Split(',');
		playerGalaxySettings.PauseAllConstructors = Configuration.ReadBool(parts[0]);
		playerGalaxySettings.IsShipMovementGrouped = Configuration.ReadBool(parts[1]);
		playerGalaxySettings.AllowTeamControlOfShips = Configuration.ReadBool(parts[2]);
		// Indices 3 to 6 hold the integers; Convert.ToInt32 accepts any value in int range, with
		// no further bounds check.
		playerGalaxySettings.AutoBuildEngineerI = System.Convert.ToInt32(parts[3]);
		playerGalaxySettings.AutoBuildEngineerII = System.Convert.ToInt32(parts[4]);
		playerGalaxySettings.AutoBuildEngineerIII = System.Convert.ToInt32(parts[5]);
		playerGalaxySettings.AutoBuildRebuilder = System.Convert.ToInt32(parts[6]);
		playerGalaxySettings.AutoFRDMilitary = Configuration.ReadBool(parts[7]);
		playerGalaxySettings.AutoFRDEngineers = Configuration.ReadBool(parts[8]);
		playerGalaxySettings.FRDLimitedTo80000 = Configuration.ReadBool(parts[9]);
		playerGalaxySettings.EngineersDoNotAutoAssistAllies = Configuration.ReadBool(parts[10]);
		playerGalaxySettings.EngineersDoNotAutoAssistQueues = Configuration.ReadBool(parts[11]);
		playerGalaxySettings.MakeFormationOffsetsSticky = Configuration.ReadBool(parts[12]);
		playerGalaxySettings.NoEvadeBehaviorOnFriendlyPlanets = Configuration.ReadBool(parts[13]);
		playerGalaxySettings.MRSRepairedShipsStayAtMRS = Configuration.ReadBool(parts[14]);
		playerGalaxySettings.EngineersPreferNonMilitary = Configuration.ReadBool(parts[15]);
		playerGalaxySettings.DisableAutoManufactoryManagement = Configuration.ReadBool(parts[16]);
		playerGalaxySettings.SniperFocusFire = Configuration.ReadBool(parts[17]);
		playerGalaxySettings.NonSniperFocusFire = Configuration.ReadBool(parts[18]);
		playerGalaxySettings.NoRallyingToAlliedRallyPost = Configuration.ReadBool(parts[19]);
		playerGalaxySettings.ReclaimedShipsRallyToRallyPost = Configuration.ReadBool(parts[20]);
		playerGalaxySettings.EngineersDoNotAutoAssistLowPowerShips = Configuration.ReadBool(parts[21]);
		return playerGalaxySettings;
	}
}
