/// <summary>
/// Holds four per-planet auto-build counts and converts them to a comma-separated line and back, in
/// the fixed order I, II, III, Rebuilder.
/// </summary>
public class PlayerPlanetSettings
{
	public int AutoBuildEngineerI;

	public int AutoBuildEngineerII;

	public int AutoBuildEngineerIII;

	public int AutoBuildRebuilder;

	public string SerializeToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(AutoBuildEngineerI.ToString()).Append(",");
		stringBuilder.Append(AutoBuildEngineerII.ToString()).Append(",");
		stringBuilder.Append(AutoBuildEngineerIII.ToString()).Append(",");
		stringBuilder.Append(AutoBuildRebuilder.ToString());
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Reading is by position, so fewer than four parts throws IndexOutOfRangeException and
	/// non-numeric parts throw FormatException.
	/// </summary>
	public static PlayerPlanetSettings DeserializeFromString(string Data)
	{
		PlayerPlanetSettings playerPlanetSettings = new PlayerPlanetSettings();
		string[] parts = Data.Split(',');
		playerPlanetSettings.AutoBuildEngineerI = System.Convert.ToInt32(parts[0]);
		playerPlanetSettings.AutoBuildEngineerII = System.Convert.ToInt32(parts[1]);
		playerPlanetSettings.AutoBuildEngineerIII = System.Convert.ToInt32(parts[2]);
		playerPlanetSettings.AutoBuildRebuilder = System.Convert.ToInt32(parts[3]);
		return playerPlanetSettings;
	}
}
