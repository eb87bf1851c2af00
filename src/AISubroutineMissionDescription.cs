public class AISubroutineMissionDescription
{
	public readonly AISubroutineMission MissionType;

	public readonly ForegroundObjectType ObjectTypeToConstruct; //Set to NumForegroundTypes if not targeting a ship or building.

	public readonly int MissionLocationPlanetNumber = -1; //Set to negative if not targeting an existing ship or shuffle target(construction location obviously can't be included this way).
	
	public AISubroutineMissionDescription(AISubroutineMission MissionType, int MissionLocationPlanetNumber, ForegroundObjectType ObjectTypeToConstruct)
	{
		this.MissionType = MissionType;
		this.MissionLocationPlanetNumber = MissionLocationPlanetNumber;
		this.ObjectTypeToConstruct = ObjectTypeToConstruct;
	}

	public AISubroutineMissionDescription(string Source)
	{
		// Expects exactly the three fields written by SerializeToString, in the same order; fewer
		// parts throw, extra parts are ignored.
		string[] Parsed = Source.Split(new char[]{','});
		MissionType = (AISubroutineMission)System.Convert.ToInt32(Parsed[0]);
		MissionLocationPlanetNumber = System.Convert.ToInt32(Parsed[1]);
		ObjectTypeToConstruct = (ForegroundObjectType)System.Convert.ToInt32(Parsed[2]);
	}
	
	public string SerializeToString()
    {
		// Enums are written as their integer values, so renumbering either enum changes the
		// meaning of stored strings, e.g. "3,-1,7".
		return (int)MissionType + "," + MissionLocationPlanetNumber + "," + (int)ObjectTypeToConstruct;
	}

}
