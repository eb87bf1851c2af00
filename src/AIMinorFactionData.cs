using System;
using System.Collections.Generic;

/// <summary>
/// Static Class to store references for all standard Minor Faction Options
/// </summary>
public class AIMinorFactionData
{

    #region Static Repository Data

    /// <summary>
    /// List of all data items
    /// </summary>
    public static List<AIMinorFactionData> WorkingList = new List<AIMinorFactionData>();
    /// <summary>
    /// The full, sorted set of every minor faction, built once by Initialize. WorkingList is the
    /// subset offered in the current game, rebuilt by FillWorkingList.
    /// </summary>
    public static List<AIMinorFactionData> List = new List<AIMinorFactionData>();
    public static Dictionary<AIMinorFaction, AIMinorFactionData> Dictionary = new Dictionary<AIMinorFaction, AIMinorFactionData>();

    /// <summary>
    /// Initialize checks this flag, so repeat calls do not add duplicate entries to List. A second
    /// Dictionary assignment would overwrite silently rather than throw.
    /// </summary>
    static bool HasInitialized = false;

    #endregion

    /// <summary>
    /// Initialize Screen Data
    /// </summary>
    public static void Initialize()
    {
        // Data for minor factions is effectively constant
        if (HasInitialized == true)
            return;
        // The flag is set before the build loop, so a second call during or after the build
        // returns at once.
        HasInitialized = true;

        AIMinorFactionData selection;
        // This loop expects HumanMarauders to be the first enum value and Length the sentinel
        // after the last one. Any value outside that range gets no entry.
        for (AIMinorFaction iCase = AIMinorFaction.HumanMarauders; iCase < AIMinorFaction.Length; iCase++)
        {
            selection = new AIMinorFactionData(iCase);
            List.Add(selection);
            Dictionary[iCase] = selection;
        }

        //Order by Expansion Number, then Display Name
        SortListOfMinorFactions(List);
    }//end Initialize

    /// <summary>
    /// Sorts in place by expansion number, so base-game factions (0) come first. Ties are ordered
    /// by the localized Name, so the order can change with the language.
    /// </summary>
    private static void SortListOfMinorFactions(List<AIMinorFactionData> ListToSort)
    {
        ListToSort.Sort(delegate(AIMinorFactionData s1, AIMinorFactionData s2)
        {
            int val = s1.AssociatedExpansion.CompareTo(s2.AssociatedExpansion);
            if (val != 0)
                return val;
            return s1.Name.CompareTo(s2.Name);
        });
    }

    /// <summary>
    /// Game.Instance.Options must exist before this is called. Initialize must already have filled
    /// List, or the result is empty.
    /// </summary>
    public static void FillWorkingList()
    {
        WorkingList.Clear();
        foreach (AIMinorFactionData item in List)
        {
            // IsEnabled looks only at the global expansion status. The check that follows also
            // requires the expansion to be switched on for this game's options.
            if (item.IsEnabled == false)
                continue;
            //If this option requires an expansion pack that is not enabled, skip it
            if ((item.AssociatedExpansion > 0) && (Game.Instance.Options.EnabledExpansions.ContainsKey(item.AssociatedExpansion) == false))
                continue;
            WorkingList.Add(item);
        }
        SortListOfMinorFactions(WorkingList);
    }

    #region Instance Data

    /// <summary>
    /// Core data describing the option that is being described by this Data Object
    /// </summary>
    public AIMinorFaction Type = AIMinorFaction.Length;

    /// <summary>
    /// Core data: Text Name of option
    /// </summary>
    public string Name = string.Empty;

    /// <summary>
    /// Core data: Description of option
    /// </summary>
    public string Description = string.Empty;

    /// <summary>
    /// If > 0, then this minor faction requires an expansion.
    /// </summary>
    public int AssociatedExpansion;

    public bool IsEnabled
    {
        get
        {
            // Base-game entries (0) never touch ExpansionStatuses. Any nonzero number must be a
            // key in that table.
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

    public AIMinorFactionData(AIMinorFaction Type)
    {
        this.Type = Type;

        // Factions not listed here keep AssociatedExpansion at 0 and are treated as base game.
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

        ExpansionsStatus eStatus = ExpansionsStatus.Available;
        if (AssociatedExpansion != 0)
            eStatus = Game.ExpansionStatuses[AssociatedExpansion];

        // Both Available and TrialOnly get localized text. Only NotAvailable falls through to the
        // placeholder.
        if (eStatus != ExpansionsStatus.Missing)
        {
            this.Name = Language.CurrentMinorFactions.GetValue(this.Type.ToString());
            this.Description = Language.CurrentMinorFactions.GetValue(Type + "_Desc");
        }
        else
        {
            // The placeholder is the raw enum name with "*" appended, for example
            // "ZenithTraders*". It is used for both Name and Description.
            this.Name = this.Type + "*";
            this.Description = this.Name;
        }
    }

    #endregion

}
