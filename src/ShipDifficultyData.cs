using System;
using System.Collections.Generic;

/// <summary>
/// Static Class to store references for all standard AI ship Difficulty Options
/// </summary>
public class ShipDifficultyData
{

	#region Instance Data

	/// <summary>
	/// Core data describing the option that is being described by this Data Object
	/// </summary>
	public readonly ShipDifficulty Type;

	/// <summary>
	/// Core data: Text for Menu Option
	/// </summary>
	public readonly string Text = string.Empty;

	/// <summary>
	/// Core data: Description for Menu Option
	/// </summary>
	public readonly string Description = string.Empty;

	/// <summary>
	/// The localization keys come from the enum name: Tough gives "ToughShips" and "NToughShips".
	/// Renaming an enum value means renaming both keys.
	/// </summary>
	public ShipDifficultyData(ShipDifficulty Type)
	{
		this.Type = Type;
		this.Text = Language.Current.GetValue(Type.ToString() + "Ships");
		this.Description = Language.Current.GetValue("N" + Type.ToString() + "Ships");
	}

	#endregion
	#region Static Repository Data & Initialization

	/// <summary>
	/// Dictionary for lookup access to ship difficulties
	/// </summary>
	public static readonly Dictionary<ShipDifficulty, ShipDifficultyData> Dictionary = new Dictionary<ShipDifficulty, ShipDifficultyData>();

	/// <summary>
	/// Ordered List of ship difficulties
	/// </summary>
	public static readonly List<ShipDifficultyData> List = new List<ShipDifficultyData>();
	/// <summary>
	/// This holds only Simple. It is filled in the same loop, so it shares instances with List.
	/// </summary>
	public static readonly List<ShipDifficultyData> TrialList = new List<ShipDifficultyData>();

	/// <summary>
	/// Initialize List and Dictionary
	/// </summary>
	public static void Initialize()
	{
		//Get All the standard ship difficulty options
		ShipDifficultyData entry;
		// The range Simple..Tough must stay contiguous. Calling Initialize twice throws in
		// Dictionary.Add.
		for (ShipDifficulty iCase = ShipDifficulty.Simple; iCase <= ShipDifficulty.Complex; iCase++)
		{
			entry = new ShipDifficultyData(iCase);
			List.Add(entry);
			Dictionary.Add(iCase, entry);
			//Always make Simple the only option for Trial Mode
			if (iCase == ShipDifficulty.Simple)
				TrialList.Add(entry);
		}
	}

	#endregion

}
