/*
 * Builds display data for AI minor factions and map styles, and marks entries tied to expansions
 * the player can't use; the file also holds small holders for dropdown text and ship tallies.
 * Initialize creates one AIMinorFactionData per enum value into the static List and Dictionary.
 * FillWorkingList later filters List into WorkingList by enabled flag, expansion status and game
 * options. The constructors read Game.ExpansionStatuses and the Language tables once, so later
 * changes to either don't update an existing Name or Text. An entry whose expansion isn't
 * Available or TrialOnly shows its raw enum name with an asterisk instead of localized text.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
	public class AIMinorFactionData
	{
		public static List<AIMinorFactionData> WorkingList = new List<AIMinorFactionData>(); // Available within the player's current set of available expansions		
		public static List<AIMinorFactionData> List = new List<AIMinorFactionData>();
		public static Dictionary<AIMinorFaction, AIMinorFactionData> Dictionary = new Dictionary<AIMinorFaction, AIMinorFactionData>();
		/// <summary>
		/// Guards Initialize against repeat calls, which would append duplicate entries to List
		/// even though Dictionary would only be overwritten.
		/// </summary>
		private static Boolean HasInitialized = false;

		public AIMinorFactionData(AIMinorFaction Type)
		{
			this.Type = Type;

			// Factions not named here keep AssociatedExpansion 0, meaning base game, and are
			// treated as Available.
			switch (this.Type)
			{
				case AIMinorFaction.ZenithTraders:
				case AIMinorFaction.ZenithMiners:
				case AIMinorFaction.ZenithDysonSphere:
				case AIMinorFaction.ZenithDevourer:
					AssociatedExpansion = 1;
					break;
				case AIMinorFaction.NeinzulRocketryCorps:
				case AIMinorFaction.NeinzulPreservationWardens:
				case AIMinorFaction.NeinzulRoamingEnclaves:
					AssociatedExpansion = 2;
					break;
			}

			ExpansionsStatus Status = ExpansionsStatus.Available;
			if (AssociatedExpansion != 0)
			{
				// An expansion number absent from ExpansionStatuses counts as Missing.
				if (Game.ExpansionStatuses.ContainsKey(AssociatedExpansion))
					Status = Game.ExpansionStatuses[AssociatedExpansion];
				else
					Status = ExpansionsStatus.Missing;
			}

			if (Status == ExpansionsStatus.Available || Status == ExpansionsStatus.TrialOnly)
				Name = Language.CurrentMinorFactions.GetValue(Type.ToString());
			else
				Name = Type + "*";
		}

		public String Name = "";
		public AIMinorFaction Type = AIMinorFaction.Length;
		public Int32 AssociatedExpansion;
		public Boolean IsEnabled = true;

		public static void Initialize()
		{
			if (HasInitialized)
				return;
			HasInitialized = true;

			// Steps through each integer value from HumanMarauders up to, but not including, the
			// Length sentinel.
			for (AIMinorFaction Option = AIMinorFaction.HumanMarauders; Option < AIMinorFaction.Length; Option = (AIMinorFaction)((Int32)Option + 1))
			{
				AIMinorFactionData Faction = new AIMinorFactionData(Option);
				List.Add(Faction);
				Dictionary[Option] = Faction;
			}

			SortListOfMinorFactions(List);
		}

		private static void SortListOfMinorFactions(List<AIMinorFactionData> ListToSort)
		{
			// Orders by expansion number first (0, then 1, then 2) and by Name within each group.
			ListToSort.Sort(
						delegate(AIMinorFactionData s1, AIMinorFactionData s2)
						{
							Int32 Result = s1.AssociatedExpansion.CompareTo(s2.AssociatedExpansion);
							if (Result != 0)
								return Result;
							// Unavailable factions carry a "Type*" name, so they sort by enum name
							// rather than by localized text.
							return s1.Name.CompareTo(s2.Name);
						}
					);
		}

		public static void FillWorkingList()
		{
			// Rebuilt from scratch on each call, and reads List, so it stays empty until
			// Initialize has run.
			WorkingList.Clear();

			Boolean ExpCheck = false;
			foreach (AIMinorFactionData Data in List)
			{
				if (Data.IsEnabled == false)
					continue;

				if (Data.AssociatedExpansion > 0)
				{
					// Reset for each faction so a previous faction's result can't carry over.
					ExpCheck = false;
					if (Game.ExpansionStatuses.ContainsKey(Data.AssociatedExpansion))
					{
						ExpansionsStatus Status = Game.ExpansionStatuses[Data.AssociatedExpansion];
						if (Status == ExpansionsStatus.TrialOnly || Status == ExpansionsStatus.Available)
							ExpCheck = true;
					}

					// The expansion must be owned (Available or TrialOnly) and also switched on in
					// the game options; for example, expansion 2 marked Available but missing from
					// EnabledExpansions is skipped.
					if (ExpCheck == false || Game.Instance.Options.EnabledExpansions.ContainsKey(Data.AssociatedExpansion) == false)
						continue;
				}

				WorkingList.Add(Data);
			}

			SortListOfMinorFactions(WorkingList);
		}
	}

	public class ShipTypeText
	{
		public ShipType Type;
		public String Text;

		public ShipTypeText(ShipType Type, String Text)
		{
			this.Type = Type;
			this.Text = Text;
		}
	}

	public class MapStyleEntry
	{
		public MapStyle Style;
		public Int32 AssociatedExpansion;
		public String Text;
		public Boolean IsEnabled = true;

		public MapStyleEntry(MapStyle Style)
		{
			this.Style = Style;

			String Value = this.Style.ToString();
			// The number between "EXP" and the first underscore becomes the expansion: "EXP1_Foo"
			// gives "EXP1", then "1", then 1. Convert.ToInt32 throws if that part isn't numeric.
			if (Value.StartsWith("EXP"))
				AssociatedExpansion = Convert.ToInt32(Value.Split('_')[0].Replace("EXP", ""));

			ExpansionsStatus Status = ExpansionsStatus.Available;
			if (AssociatedExpansion != 0)
			{
				if (Game.ExpansionStatuses.ContainsKey(AssociatedExpansion))
					Status = Game.ExpansionStatuses[AssociatedExpansion];
				else
					Status = ExpansionsStatus.Missing;
			}

			if (Status == ExpansionsStatus.Available || Status == ExpansionsStatus.TrialOnly)
				Text = Language.CurrentMapStyles.GetValue(Value);
			else
			{
				Text = Value + "*";
				// Unlike minor factions, unavailable map styles start disabled.
				IsEnabled = false;
			}
		}

		public override String ToString()
		{
			return Text;
		}
	}

	public class DropdownText
	{
		public int Value;
		public String Text;

		public DropdownText(int Value, String Text)
		{
			this.Value = Value;
			this.Text = Text;
		}

		public override String ToString()
		{
			return this.Text;
		}
	}

	public class ShipCountData
	{
		public ShipType ShipType;
		public String ShipTypeString;
		public Int32 ShipCount;

		public ShipCountData(ShipType ShipType)
		{
			this.ShipType = ShipType;
			// Throws if ShipTypeData.Dictionary has no entry for the type. ShipCount starts at 1,
			// so creating the tally counts the first ship.
			ShipTypeString = ShipTypeData.Dictionary[this.ShipType].Name;
			ShipCount = 1;
		}
	}

	public class ShipLevelCountData
	{
		public Int32 ShipLevel;
		public String ShipLevelString;
		public Int32 ShipCount;

		public ShipLevelCountData(Int32 ShipLevel)
		{
			this.ShipLevel = ShipLevel;
			ShipCount = 1;
			// Levels outside 0 to 5 leave ShipLevelString null.
			switch (this.ShipLevel)
			{
				case 0:
					ShipLevelString = Language.Current.GetValue("EnemyOther");
					break;
				case 1:
					ShipLevelString = Language.Current.GetValue("EnemyMarkI");
					break;
				case 2:
					ShipLevelString = Language.Current.GetValue("EnemyMarkII");
					break;
				case 3:
					ShipLevelString = Language.Current.GetValue("EnemyMarkIII");
					break;
				case 4:
					ShipLevelString = Language.Current.GetValue("EnemyMarkIV");
					break;
				case 5:
					ShipLevelString = Language.Current.GetValue("EnemyMarkV");
					break;
			}
		}
	}
}
