using System;
using System.Collections.Generic;

/// <summary>
/// Static Class to store references for all standard Combat Style Options
/// </summary>
public class CombatStyleData
{

	#region Instance Data

	/// <summary>
	/// Core data describing the option that is being described by this Data Object
	/// </summary>
	public readonly CombatStyle Type;

	/// <summary>
	/// Core data: Text Name of option
	/// </summary>
	public readonly string Text = string.Empty;

	/// <summary>
	/// Core data: Description of option
	/// </summary>
	public readonly string Description = string.Empty;

	/// <summary>
	/// The localization keys are chosen by hand, not built from the enum name. A new CombatStyle
	/// needs its own case.
	/// </summary>
	public CombatStyleData(CombatStyle Type)
	{
		this.Type = Type;

		switch (Type)
		{
		case CombatStyle.Normal:
			this.Text = Language.Current.GetValue("NormalSpeed");
			this.Description = Language.Current.GetValue("NLobbyCombatNormal");
			break;
		case CombatStyle.FastAndDangerous:
			Text = Language.Current.GetValue("FastAndDangerous");
			Description = Language.Current.GetValue("NLobbyCombatFast");
			break;
		case CombatStyle.Blitz:
			Text = Language.Current.GetValue("Blitz");
			Description = Language.Current.GetValue("NLobbyCombatBlitz");
			break;
		// Any value without a case gets the literal "Missing Loca" for both Text and Description.
		default:
			Text = "Missing Loca";
			Description = Text;
			break;
		}
	}

	#endregion
	#region Static Repository Data

	/// <summary>
	/// Dictionary for lookup access to combat styles
	/// </summary>
	public static readonly Dictionary<CombatStyle, CombatStyleData> Dictionary = new Dictionary<CombatStyle, CombatStyleData>();

	/// <summary>
	/// Ordered List of combat styles
	/// </summary>
	public static readonly List<CombatStyleData> List = new List<CombatStyleData>();

	/// <summary>
	/// Initialize Screen Data
	/// </summary>
	public static void Initialize()
	{
		//Get All the standard Combat Style Options
		CombatStyleData entry;
		// Only Normal..Blitz is built. Blitz must stay the last value.
		for (CombatStyle iCase = CombatStyle.Normal; iCase <= CombatStyle.Blitz; iCase++)
		{
			entry = new CombatStyleData(iCase);
			List.Add(entry);
			Dictionary.Add(iCase, entry);
		}
	}



	#endregion

}
