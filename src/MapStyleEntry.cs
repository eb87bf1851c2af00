using System;
using System.Collections.Generic;

/// <summary>
/// Static Class to store references for all standard Map Styles
/// </summary>
public class MapStyleEntry
{

	#region Instance Data

	/// <summary>
	/// Core data describing the option that is being described by this Data Object
	/// </summary>
	public MapStyle Style;

	/// <summary>
	/// Core data: Text Name of Map
	/// </summary>
	public string Text;

	/// <summary>
	/// Core data: Description of this map
	/// </summary>
	public string Description;

	/// <summary>
	/// If > 0, then this Map Style reqires an expansion to display the style.
	/// </summary>
	public int AssociatedExpansion;

	/// <summary>
	/// This matches AIMinorFactionData.IsEnabled: 0 means base game, and any nonzero number must be
	/// a key in ExpansionStatuses.
	/// </summary>
	public bool IsEnabled
	{
		get
		{
			if (AssociatedExpansion != 0)
			{
				ExpansionsStatus eStatus = Game.ExpansionStatuses[AssociatedExpansion];
				if ((eStatus == ExpansionsStatus.Available) || (eStatus == ExpansionsStatus.TrialOnly))
					return true;
				return false;
			}

			return true;
		}
	}


	public MapStyleEntry(MapStyle Style)
	{
		this.Style = Style;

		string enumName = this.Style.ToString();
		// The expansion number comes from the enum name. For example, "EXP2_XShaped" gives "EXP2",
		// which becomes "2" and then 2. A name that starts with "EXP" but has no number before "_"
		// makes Convert.ToInt32 throw.
		if (enumName.StartsWith("EXP"))
			this.AssociatedExpansion = Convert.ToInt32(enumName.Split('_')[0].Replace("EXP", string.Empty));
		
		ExpansionsStatus eStatus = ExpansionsStatus.Available;
		if (AssociatedExpansion != 0)
			eStatus = Game.ExpansionStatuses[AssociatedExpansion];

		if (eStatus != ExpansionsStatus.Missing)
		{
			this.Text = Language.CurrentMapStyles.GetValue(enumName);

			// Styles without a case here reuse the localized Text as their Description.
			switch (Style)
			{
				
			case MapStyle.Simple: this.Description = Language.Current.GetValue("NMapSimple"); break;
			case MapStyle.Simple_Hubs: this.Description = Language.Current.GetValue("NMapSimpleHubs"); break;
			case MapStyle.Realistic: this.Description = Language.Current.GetValue("NMapReal"); break;
			case MapStyle.Realistic_Hubs: this.Description = Language.Current.GetValue("NMapRealHubs"); break;

			case MapStyle.EXP1_Tree: this.Description = Language.Current.GetValue("NMapTree"); break;
			case MapStyle.EXP1_Spokes: this.Description = Language.Current.GetValue("NMapSpokes"); break;
			case MapStyle.EXP1_Snake: this.Description = Language.Current.GetValue("NMapSnake"); break;
			case MapStyle.EXP1_Vines: this.Description = Language.Current.GetValue("NMapVines"); break;
			case MapStyle.EXP1_Grid: this.Description = Language.Current.GetValue("NMapGrid"); break;

			case MapStyle.EXP2_ConcentricCircles: this.Description = Language.Current.GetValue("NMapConcentricCircles"); break;
			case MapStyle.EXP2_XShaped: this.Description = Language.Current.GetValue("NMapXShaped"); break;

				
			default: this.Description = this.Text; break;
			}
		}
		else
		{
			// The placeholder text is the enum name plus "*", for example "EXP1_Tree*".
			this.Text = enumName + "*";
			this.Description = enumName + "*";
		}
	}

	#endregion

	#region Static Repository Data & Initialization

	/// <summary>
	/// List of all data items
	/// </summary>
	public static readonly Dictionary<MapStyle, MapStyleEntry> Dictionary = new Dictionary<MapStyle,MapStyleEntry>();
	public static readonly List<MapStyleEntry> List = new List<MapStyleEntry>();
	
	/// <summary>
	/// Initialize Screen Data
	/// </summary>
	public static void Initialize()
	{
		MapStyleEntry sSelection;
		// The range Simple..EXP2_XShaped must stay contiguous, with EXP2_XShaped last. Calling
		// Initialize twice throws in Dictionary.Add.
		for (MapStyle iCase = MapStyle.Simple; iCase <= MapStyle.EXP2_XShaped; iCase++)
		{
			sSelection = new MapStyleEntry(iCase);
			List.Add(sSelection);
			Dictionary.Add(iCase, sSelection);
		}
	}

	#endregion

	/// <summary>
	/// ToString returns Text, so list controls can show this entry directly.
	/// </summary>
	public override string ToString()
	{
		return Text;
	}
}
