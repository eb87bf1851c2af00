using System;
using System.Collections.Generic;

/// <summary>
/// Static Class to store references for all standard Fog of War Cling Type Options
/// </summary>
public class FogOfWarTypeData
{

	#region Instance Data

	/// <summary>
	/// Core data describing the option that is being described by this Data Object
	/// </summary>
	public readonly FogOfWarType Type;

	/// <summary>
	/// Core data: Text for Menu Option
	/// </summary>
	public readonly string Text = string.Empty;

	/// <summary>
	/// Core data: Description for Menu Option
	/// </summary>
	public readonly string Description;

	/// <summary>
	/// Text is set for every value. Description is set only for the four listed types and stays
	/// null for anything else.
	/// </summary>
	public FogOfWarTypeData(FogOfWarType Type)
	{
		this.Type = Type;

		switch (Type)
		{
		case FogOfWarType.None:
			Text = Language.Current.GetValue("CompleteVis");
			Description = Language.Current.GetValue("NNoFog");
			break;
		case FogOfWarType.PlanetOwnershipAlwaysVisible:
			Text = Language.Current.GetValue("PlanetColorVis");
			Description = Language.Current.GetValue("NPartialFog");
			break;
		case FogOfWarType.Full:
			Text = Language.Current.GetValue("FullFogVis");
			Description = Language.Current.GetValue("NFullFog");
			break;
		case FogOfWarType.Extra:
			Text = Language.Current.GetValue("ExtraFogVis");
			Description = Language.Current.GetValue("NExtraFog");
			break;
		default:
			Text = string.Empty;
			break;
		}
	}

	#endregion
	#region Static Repository Data & Initialization

	/// <summary>
	/// Dictionary for lookup access to fog of war types
	/// </summary>
	public static readonly Dictionary<FogOfWarType, FogOfWarTypeData> Dictionary = new Dictionary<FogOfWarType, FogOfWarTypeData>();

	/// <summary>
	/// Ordered List of fog of war types
	/// </summary>
	public static readonly List<FogOfWarTypeData> List = new List<FogOfWarTypeData>();

	/// <summary>
	/// Initialize Static options for Fog of war
	/// </summary>
	public static void Initialize()
	{
		FogOfWarTypeData entry;
		// Only the range None..Extra is built. Extra must stay the last value for every type to
		// get an entry.
		for (FogOfWarType iCase = FogOfWarType.None; iCase <= FogOfWarType.Extra; iCase++)
		{
			entry = new FogOfWarTypeData(iCase);
			List.Add(entry);
			// Dictionary.Add throws on a repeated key, so calling Initialize twice throws.
			Dictionary.Add(iCase, entry);
		}
	}



	#endregion

}
