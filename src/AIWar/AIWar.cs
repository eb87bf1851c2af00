/*
 * Builds lookup tables for AI types and AI plots, holding a difficulty tier, an expansion number,
 * a display name and a sort key for each. Each Initialize call runs its body once. It builds one
 * data object per enum value up to Length, stores it in a dictionary and a list, and sorts the
 * list. FillWorkingList then filters the sorted AI type list into the shared WorkingList. It
 * filters by trial mode, by expansion status and enabled expansions, by per-game disabled types,
 * and by the caller's tier flags. Constructors read Game.ExpansionStatuses and the Language
 * tables, so those must be ready before either Initialize runs.
 */
using System;
using System.Collections.Generic;
using AIWar;

namespace AIWar
{
	#region AITypeData

	/// <summary>
	/// Holds the display data for one AI type. A type can carry both a tier and IsTechnologist; for
	/// example, Raid_Engine gets expansion 1, IsTechnologist and IsHarder.
	/// </summary>
	public class AITypeData
	{
		#region Instance Variables

		public AIType AIType;

		public string Name = "";

		/// <summary>
		/// Zero means base game; a positive value is used as an index into Game.ExpansionStatuses.
		/// </summary>
		public int AssociatedExpansion = 0;

		public bool IsEasier = false;

		public bool IsModerate = false;

		public bool IsHarder = false;

		public bool IsTechnologist = false;

		public bool IsRandom = false;

		public bool IsAvailableInTrial = false;

		/// <summary>
		/// Sort key in which random choices (0, 5, 6, 10, 11, 15, 16) sit between the tiers (1, 7,
		/// 12). So Random_Easier comes first and Random_Moderate_And_Easier comes just before the
		/// moderate types.
		/// </summary>
		public int OrderIndex = 0;

		#endregion Instance Variables

		#region Constructor

		public AITypeData(AIType Type)
		{
			this.AIType = Type;

			// Types not listed keep AssociatedExpansion at 0.
			switch (this.AIType)
			{
				// Expansion 1

				case AIType.Raid_Engine:
				case AIType.Alarmist:
				case AIType.Camouflager:
				case AIType.Experimentalist:
				case AIType.StarfleetCommander:
				case AIType.ZenithDescendant:
				case AIType.Golemite:
				case AIType.SpeedRacer:
				case AIType.Peacemaker:
				case AIType.RadarJammer:
				case AIType.OneWayDoormaster:
				case AIType.TagTeamer:
				case AIType.ShieldNinny:
				case AIType.GravDriller:
                    AssociatedExpansion = 1;
					break;
				
				// Expansion 2

				case AIType.NeinzulClusterBomber:
				case AIType.NeinzulViralEnthusiast:
				case AIType.NeinzulNester:
				case AIType.NeinzulYoungster:
				case AIType.SupportCorps:
				case AIType.WarpJumper:
                    AssociatedExpansion = 2;
					break;
			}

			switch (this.AIType)
			{
				case AIType.Technologist_Homeworlder:
				case AIType.Technologist_Raider:
				case AIType.Technologist_Parasite:
				case AIType.Technologist_Turtle:
				case AIType.Technologist_Sledge_Hammer:
				case AIType.The_Core:
				case AIType.Raid_Engine:
                    IsTechnologist = true;
					break;
			}
			
			// Each non-random type must fall into exactly one tier, or the default throws and
			// Initialize fails. In this switch only the easier tier is marked available in trial.
			switch (this.AIType)
			{
				case AIType.Entrenched_Homeworlder:
				case AIType.Fortress_Baron:
                case AIType.Sledge_Hammer:
				case AIType.Turtle:
				case AIType.Train_Master:
				case AIType.Mine_Enthusiast:
				case AIType.The_Tank:
                case AIType.ZenithDescendant:
				case AIType.OneWayDoormaster:
				case AIType.ShieldNinny:
				case AIType.GravDriller:
				case AIType.NeinzulViralEnthusiast:
				case AIType.SupportCorps:
                    IsEasier = true;
					IsAvailableInTrial = true;
					break;

				case AIType.Vicious_Raider:
				case AIType.Assassin:
				case AIType.Bully:
				case AIType.Mad_Bomber:
				case AIType.Feeding_Parasite:
				case AIType.Stealth_Master:
				case AIType.Teleporter_Turtle:
				case AIType.Counter_Spy:
				case AIType.Backdoor_Hacker:
				case AIType.Camouflager:
				case AIType.Experimentalist:
				case AIType.StarfleetCommander:
				case AIType.SpeedRacer:
				case AIType.Peacemaker:
				case AIType.TagTeamer:
				case AIType.NeinzulClusterBomber:
				case AIType.NeinzulYoungster:
                    IsModerate = true;
					break;

				case AIType.Technologist_Homeworlder:
				case AIType.Technologist_Raider:
				case AIType.Special_Forces_Captain:
                case AIType.Scorched_Earth:
				case AIType.Shadow_Master:
                case AIType.Attritioner:
                case AIType.Technologist_Parasite:
				case AIType.Technologist_Turtle:
				case AIType.Technologist_Sledge_Hammer:
				case AIType.The_Core:
				case AIType.Raid_Engine:
				case AIType.Alarmist:
				case AIType.Golemite:
				case AIType.RadarJammer:
				case AIType.NeinzulNester:
				case AIType.WarpJumper:
					IsHarder = true;
					break;

				case AIType.Random_Easier:
				case AIType.Random_Moderate:
				case AIType.Random_Harder:
				case AIType.Random_All:
				case AIType.Random_Moderate_And_Easier:
				case AIType.Random_Harder_Non_Technologist:
				case AIType.Random_All_Non_Technologist:
                    IsRandom = true;
					break;
				
				default:
					throw new Exception(AIType + " is not assigned a difficulty.");
			}

			// Base types stay Available. An expansion number outside the status array counts as
			// Missing instead of throwing.
			ExpansionsStatus eps = ExpansionsStatus.Available;

			if (AssociatedExpansion != 0)
			{
				if (AssociatedExpansion >= 0 && AssociatedExpansion < Game.ExpansionStatuses.Length)
				{
					eps = Game.ExpansionStatuses[AssociatedExpansion];
				}
				else
				{
					eps = ExpansionsStatus.Missing;
				}
			}

			// Types from an expansion that is not present get the enum name plus an asterisk
			// instead of a localized lookup.
			if (eps == ExpansionsStatus.Available || eps == ExpansionsStatus.TrialOnly)
			{
				Name = Language.CurrentAITypes.GetValue(this.AIType.ToString());
			}
			else
			{
				Name = this.AIType + "*";
			}

			switch (this.AIType)
			{
				case AIType.Random_Easier:
					OrderIndex = 0;
					IsAvailableInTrial = true;
					break;

				case AIType.Random_Moderate:
					OrderIndex = 5;
					break;

				case AIType.Random_Moderate_And_Easier:
					OrderIndex = 6;
					break;

				case AIType.Random_Harder:
					OrderIndex = 10;
					break;

				case AIType.Random_Harder_Non_Technologist:
					OrderIndex = 11;
					break;

				case AIType.Random_All_Non_Technologist:
					OrderIndex = 15;
					break;

				case AIType.Random_All:
					OrderIndex = 16;
					break;

				// The tier flags are mutually exclusive from the switch above, so exactly one
				// branch sets the index to 1, 7 or 12.
				default:
					if (IsEasier)
					{
						OrderIndex = 1;
					}
					if (IsModerate)
					{
						OrderIndex = 7;
					}
					if (IsHarder)
					{
						OrderIndex = 12;
					}
					break;
			}
		}

		#endregion Constructor

		#region Static

		/// <summary>
		/// Sorted master list, built once and read by FillWorkingList.
		/// </summary>
		private static List<AITypeData> List = new List<AITypeData>();

		/// <summary>
		/// The same list object is cleared and refilled on every FillWorkingList call, so any
		/// reference held elsewhere sees the new contents.
		/// </summary>
		public static List<AITypeData> WorkingList = new List<AITypeData>();

		public static Dictionary<AIType, AITypeData> Dictionary = new Dictionary<AIType, AITypeData>();

		private static bool HasInitialized = false;
		
		/// <summary>
		/// Names are computed only in constructors, so a later language change is not reflected,
		/// because repeat calls return at once.
		/// </summary>
		public static void Initialize()
		{
			if (HasInitialized)
			{
				return;
			}
			HasInitialized = true;

			// The loop stops before Length, which is a count and not an AI type, so it gets no
			// data.
			for (AIType t = AIType.Entrenched_Homeworlder; t < AIType.Length; t++)
			{
				AITypeData aitd = new AITypeData(t);
				List.Add(aitd);
				Dictionary[t] = aitd;
			}

			SortListOfAITypes(List);
		}

		/// <summary>
		/// Orders by OrderIndex, then non-technologists before technologists (false sorts before
		/// true), then by Name.
		/// </summary>
		private static void SortListOfAITypes(List<AITypeData> ListToSort)
		{
			ListToSort.Sort(delegate(AITypeData s1, AITypeData s2)
			{
				int val = s1.OrderIndex.CompareTo(s2.OrderIndex);
				if (val != 0)
				{
					return val;
				}
				val = s1.IsTechnologist.CompareTo(s2.IsTechnologist);
				if (val != 0)
				{
					return val;
				}
				val = s1.Name.CompareTo(s2.Name);
				return val;
			});
		}
		
		/// <summary>
		/// Each flag turned off excludes the types that carry it. TechnologistOnly overrides the
		/// rest and keeps only technologists. Otherwise one disabled flag is enough to drop a type:
		/// Raid_Engine with Harder true but Technologist false is dropped.
		/// </summary>
		public static void FillWorkingList(bool Easier, bool Moderate, bool Harder, bool Technologist, bool TechnologistOnly, bool Random)
		{
			WorkingList.Clear();
			// Only meaningful for expansion types and reset before each use there.
			bool isIncluded = false;

			foreach (AITypeData aitData in List)
			{
				if (Game.IsTrialMode && !aitData.IsAvailableInTrial)
				{
					continue;
				}
				// An expansion type stays only if its status is Available or TrialOnly and the
				// expansion is enabled in the options. An out-of-range expansion number drops it.
				if (aitData.AssociatedExpansion > 0)
				{
					isIncluded = false;
					if (aitData.AssociatedExpansion < Game.ExpansionStatuses.Length) 
					{
						ExpansionsStatus eps = Game.ExpansionStatuses[aitData.AssociatedExpansion];
						if ((eps == ExpansionsStatus.TrialOnly) || (eps == ExpansionsStatus.Available)) 
						{
							isIncluded = true;
						}
					}
					if (!isIncluded || !Game.Instance.Options.EnabledExpansions.ContainsKey(aitData.AssociatedExpansion))
					{
						continue;
					}
				}

				// Per-game exclusions apply after the expansion checks, to every type.
				if (Game.Instance.GameSettings.IsAITypeDisabled(aitData.AIType))
				{
					continue;
				}
				if (TechnologistOnly)
				{
					if (!aitData.IsTechnologist)
					{
						continue;
					}
				}
				else if ((!Easier && aitData.IsEasier) || (!Moderate && aitData.IsModerate) || (!Harder && aitData.IsHarder) || (!Technologist && aitData.IsTechnologist) || (!Random && aitData.IsRandom))
				{
					continue;
				}
				WorkingList.Add(aitData);
			}
			SortListOfAITypes(WorkingList);
		}

		#endregion Static
	}

	#endregion AITypeData

	#region AIPlotData
	
	/// <summary>
	/// Holds the display data for one AI plot.
	/// </summary>
	public class AIPlotData
	{
		#region Instance Variables

		/// <summary>
		/// Length is only a placeholder until the constructor assigns the real plot.
		/// </summary>
		public AIPlot AIPlot = AIPlot.Length;

		public string Name = "";

		public string Description = "";

		public int AssociatedExpansion = 0;

		public int OrderIndex = 0;

		#endregion Instance Variables

		#region Constructor

		public AIPlotData(AIPlot Type)
		{
			this.AIPlot = Type;

			// Defender and WrathOfNature get -1. Being nonzero and failing the range check, they
			// always end up Missing and are named with an asterisk.
			switch (this.AIPlot)
			{
				case AIPlot.Defender:
				case AIPlot.WrathOfNature:
					AssociatedExpansion = -1;
					break;

				case AIPlot.Avenger:
					AssociatedExpansion = 0;
					break;

				case AIPlot.EXP2_Subroutines:
				case AIPlot.EXP2_AdvancedSubroutines:
					AssociatedExpansion = 2;
					break;
			}

			// The Missing default is always overwritten when the expansion is non-zero, so only
			// base plots end up Available here.
			ExpansionsStatus eps = AssociatedExpansion == 0 ? ExpansionsStatus.Available : ExpansionsStatus.Missing;
			if (AssociatedExpansion != 0)
			{
				if (AssociatedExpansion >= 0 && AssociatedExpansion < Game.ExpansionStatuses.Length)
				{
					eps = Game.ExpansionStatuses[AssociatedExpansion];
				}
				else
				{
					eps = ExpansionsStatus.Missing;
				}
			}

			if (eps == ExpansionsStatus.Available || eps == ExpansionsStatus.TrialOnly)
			{
				Name = Language.CurrentAIPlots.GetValue(AIPlot.ToString());
				// The description key is the enum name with "_Desc" appended. When the expansion
				// is absent, the description is just the starred name.
				Description = Language.CurrentAIPlots.GetValue(AIPlot + "_Desc");
			}
			else
			{
				Name = AIPlot + "*";
				Description = Name;
			}

			// Plots are ordered by enum value. Each value gives a distinct index, so the name
			// comparison in SortList never decides the order.
			OrderIndex = (int) AIPlot;
		}

		#endregion Constructor

		#region Static

		public static Dictionary<AIPlot, AIPlotData> Dictionary = new Dictionary<AIPlot, AIPlotData>();

		public static List<AIPlotData> ListOfAll = new List<AIPlotData>();

		private static bool HasInitialized = false;

		public static void Initialize()
		{
			if (HasInitialized)
			{
				return;
			}
			HasInitialized = true;

			// Starts at Avenger and stops before Length, so Length gets no entry.
			for (AIPlot t = AIPlot.Avenger; t < AIPlot.Length; t++)
			{
				AIPlotData aipd = new AIPlotData(t);
				ListOfAll.Add(aipd);
				Dictionary[t] = aipd;
			}

			SortList(ListOfAll);
		}

		private static void SortList(List<AIPlotData> ListToSort)
		{
			ListToSort.Sort(delegate(AIPlotData s1, AIPlotData s2)
			{
				int val = s1.OrderIndex.CompareTo(s2.OrderIndex);
				if (val != 0)
				{
					return val;
				}
				val = s1.Name.CompareTo(s2.Name);
				return val;
			});
		}

		#endregion Static
	}

	#endregion AIPlotData
}
