/*
 * Carries a player's frame rate, viewed planet, viewport centre and zoom as one comma-separated
 * line. The fields are written in the order frame rate, planet, X, Y, zoom and read back by the
 * same indices. The frame rate is kept as text and copied through unchanged.
 */
using System.Text;

public class PlayerSyncedLocalData
{
	public const int ALIAS_VIEWING_GALAXY_MAP = -10;

	public string AverageFramesPerSecond = "0";

	public int PlanetNumber = -1;

	public FInt ZoomLevel = Mat.One;

	public int ViewportCenterX;

	public int ViewportCenterY;

	public string SerializeToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(AverageFramesPerSecond).Append(",");
		stringBuilder.Append(PlanetNumber.ToString()).Append(",");
		stringBuilder.Append(ViewportCenterX.ToString()).Append(",");
		stringBuilder.Append(ViewportCenterY.ToString()).Append(",");
		stringBuilder.Append(ZoomLevel.ToString());
		return stringBuilder.ToString();
	}

	public static PlayerSyncedLocalData DeserializeFromString(string Data)
	{
		PlayerSyncedLocalData playerSyncedLocalData = new PlayerSyncedLocalData();
		string[] parts = Data.Split(',');
		// The frame rate string goes in verbatim, so a comma inside it would shift every later
		// index.
		playerSyncedLocalData.AverageFramesPerSecond = parts[0];
		playerSyncedLocalData.PlanetNumber = System.Convert.ToInt32(parts[1]);
		playerSyncedLocalData.ViewportCenterX = System.Convert.ToInt32(parts[2]);
		playerSyncedLocalData.ViewportCenterY = System.Convert.ToInt32(parts[3]);
		playerSyncedLocalData.ZoomLevel = FInt.Create(System.Convert.ToInt32(parts[4]), false);
		return playerSyncedLocalData;
	}
}
