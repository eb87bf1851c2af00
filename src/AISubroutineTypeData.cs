using System;
using System.Collections.Generic;

/// <summary>
/// Contains all data about an <see cref="AISubroutineType">AI subroutine type</see>.
/// </summary>
/// <remarks>
/// When a planet is chosen for the AI to control, each of those is initially
/// assigned the subroutine type <see cref="Neophyte"/>. Upon meeting the necessary
/// requirements, the subroutine type will mature into either <see cref="Attacker"/>,
/// <see cref="Defender"/>, or <see cref="Builder"/>.
/// </remarks>
public class AISubroutineTypeData
{
    /// <summary>
    /// Provides the highest possible value for <see cref="MaturityLevel"/>.
    /// </summary>
    public const int MAX_MATURITY_LEVEL = 5;


    /// <summary>
    /// The display name of the AI subroutine type.
    /// </summary>
    public readonly string Name = string.Empty;
    /// <summary>
    /// The AI subroutine type represented by this <see cref="AISubroutineTypeData"/> instance.
    /// </summary>
    public readonly AISubroutineType AISubroutineType = AISubroutineType.Length;
    /// <summary>
    /// The plot expansion associated with this AI subroutine type. If zero, no plot expansion
    /// needs to be installed before the player can encounter a planet controlled with an AI subroutine in this subroutine type.
    /// </summary>
    public readonly int AssociatedExpansion;
    /// <summary>
    /// Returns <c>true</c> if subroutines of this type can mature out of it, i.e. if
    /// <see cref="RequiredMaturityExperiencePointsForMaturingOutOfThisType"/> is not negative one.
    /// </summary>
    public bool CanMature { get { return RequiredMaturityExperiencePointsForMaturingOutOfThisType != -1; } }
    /// <summary>
    /// The position of this AI subroutine type in lists of AI subroutine types, useful for sorting.
    /// </summary>
    public readonly int OrderIndex;
    /// <summary>
    /// The level of maturity of this subroutine; this value is equal to four for <see cref="Annihilator"/>,
    /// <see cref="Ninja"/>, <see cref="Admiral"/>, <see cref="Champion"/>, <see cref="Architect"/> and <see cref="Matron"/>, three for
    /// <see cref="Captain"/>, <see cref="Besieger"/>, <see cref="Stalwart"/>, <see cref="Craftsman"/> and <see cref="Nurturer"/>,
    /// two for <see cref="Attacker"/>, <see cref="Defender"/>, and <see cref="Builder"/>,
    /// five for <see cref="MasterBuilder"/> and <see cref="Queen"/>, and one for <see cref="Neophyte"/>.
    /// </summary>
    public readonly int MaturityLevel;
    /// <summary>
    /// Returns <c>true</c> if this <see cref="AISubroutineTypeData"/> has at least one entry in <see cref="MissionPossibilityTable"/> that has a
    /// non-zero value for <see cref="MissionPossibilityTableEntry.ChanceOfPickingEntry"/>.
    /// </summary>
    public bool GetCanTakeMissionsOfType(AISubroutineMission MissionType, List<AIPlot> EnabledPlots)
    {
        // Any one matching entry is enough to allow the mission. Besides the zero-weight check,
        // the entry's RequiredPlot must be in EnabledPlots.
        foreach (MissionPossibilityTableEntry Entry in MissionPossibilityTable)
        {
            if (Entry.MissionType == MissionType && Entry.ChanceOfPickingEntry > 0 && EnabledPlots.Contains(Entry.RequiredPlot))
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Returns an <see cref="AISubroutineType"/> value randomly selected from <see cref="MaturationPossibilityTable"/>.
    /// </summary>
    /// <param name="EnabledPlots">A dictionary of plots that can be used to unlock mutation possibilities.
    /// Mutation into new forms can only occur when the plot for the new form is <c>true</c>.</param>
    public AISubroutineType GetTypeToMatureTo(Dictionary<AIPlot, bool> EnabledPlots)
    {
        // Weighted choice over the maturation entries whose RequiredPlot is present and true in
        // EnabledPlots.
        int ChanceTotal = 0;
        AISubroutineType OnlyEligibleType = AISubroutineType.None;

        foreach (MaturationPossibilityTableEntry Entry in MaturationPossibilityTable)
        {
            if (EnabledPlots.ContainsKey(Entry.RequiredPlot) && EnabledPlots[Entry.RequiredPlot])
            {
                // Keeps the first eligible entry, which is returned directly when the weights
                // total exactly 1.
                if (OnlyEligibleType == AISubroutineType.None)
                {
                    OnlyEligibleType = Entry.TypeToMatureInto;
                }

                ChanceTotal += Entry.ChanceOfPickingEntry;
            }
        }

        // No eligible entry, or only zero weights, means no maturation, so None is returned.
        if (ChanceTotal <= 0)
        {
            return AISubroutineType.None;
        }
        else if (ChanceTotal == 1)
        {
            return OnlyEligibleType;
        }

        // GameRandom.Next returns 0 to ChanceTotal minus 1. For Neophyte, with weights 40/30/30,
        // draws 0 to 40 give Attacker, 41 to 70 give Defender and 71 to 99 give Builder.
        int RandomNumber = Game.Instance.GameRandom.Next(0, ChanceTotal);
        foreach (MaturationPossibilityTableEntry Entry in MaturationPossibilityTable)
        {
            // Must apply the same plot filter as the first pass, so the cumulative sum matches
            // ChanceTotal.
            if (EnabledPlots.ContainsKey(Entry.RequiredPlot) && EnabledPlots[Entry.RequiredPlot])
            {
                RandomNumber -= Entry.ChanceOfPickingEntry;
                if (RandomNumber <= 0)
                {
                    return Entry.TypeToMatureInto;
                }
            }
        }

        // Reached only if the walk ends without the running sum reaching the drawn number.
        return AISubroutineType.None;
    }
    /// <summary>
    /// Returns <c>true</c> if this <see cref="AISubroutineTypeData"/> has at least one entry in
    /// <see cref="ModuleAutoBuildPossibilityTable"/> for <paramref name="ModuleType"/> whose required plot is enabled.
    /// </summary>
    public bool GetCanBuildModuleOfType(ForegroundObjectType ModuleType, List<AIPlot> EnabledPlots)
    {
        // Matches on type and enabled plot only. Weights, tech levels and factory levels are not
        // checked here, unlike in GetModuleToBuild.
        foreach (ModuleAutoBuildPossibilityTableEntry Entry in ModuleAutoBuildPossibilityTable)
        {
            if (Entry.TypeToBuild == ModuleType && EnabledPlots.Contains(Entry.RequiredPlot))
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Scratch list shared by every instance and cleared on each call. Calls to GetModuleToBuild
    /// must not overlap. The returned value is copied out of the list before the next call clears
    /// it.
    /// </summary>
    private static List<ModuleAutoBuildPossibilityTableEntry> GetModuleToBuild_EligibleEntries = new List<ModuleAutoBuildPossibilityTableEntry>();
    /// <summary>
    /// Selects an <see cref="AISubroutineTypeData.ModuleAutoBuildPossibilityTable"/> entry to select, resulting in the subroutine
    /// building a module based on factors including the required plot and maximum tech level of <paramref name="ModulesPossibleForSlot"/>,
    /// and returns a value equal to the module type that the <see cref="AISubroutineTypeData.ModuleAutoBuildPossibilityTable"/> entry
    /// contains.
    /// </summary>
    /// <param name="ModulesPossibleForSlot">A list that includes every module type that can be built by the module slot in question
    /// the returned value will be parsed from.</param>
    /// <param name="EnabledPlots">A list of plots that can unlock new buildable module for the module slot in question,
    /// in addition to modules in <paramref name="ModulesPossibleForSlot"/>.</param>
    /// <param name="LevelOfEquipmentFactoryAvailable">The maximum tech level of the
    /// <see cref="EquipmentFactoryModule">EquipmentFactoryModule</see> available to the AI, to determine whether modules that
    /// require such a module can be built.</param>
    /// <param name="LevelOfConstructionFactoryAvailable">The maximum tech level of the
    /// <see cref="DefenseConstructionModule">DefenseConstructionModule</see> available to the AI, to determine whether modules that
    /// require such a module can be built.</param>
    public ForegroundObjectType GetModuleToBuild(ForegroundObjectType[] ModulesPossibleForSlot, List<AIPlot> EnabledPlots, int LevelOfEquipmentFactoryAvailable, int LevelOfConstructionFactoryAvailable)
    {
        // Clears entries left over from the previous call, since the list is static.
        GetModuleToBuild_EligibleEntries.Clear();

        int OptimalTechLevel;
        // Only modules at the highest reachable tech level stay in the pool. Starting at 0 means
        // that level-0 modules are accepted until a higher level is found.
        int HighestTechLevelFound = 0;
        ForegroundUnitType UnitType;
        int ChanceTotal = 0;
        foreach (ModuleAutoBuildPossibilityTableEntry Entry in ModuleAutoBuildPossibilityTable)
        {
            if (EnabledPlots.Contains(Entry.RequiredPlot))
            {
                // An entry enters the pool once for each time its type appears in
                // ModulesPossibleForSlot. A duplicated slot type therefore adds its weight twice.
                foreach (ForegroundObjectType Type in ModulesPossibleForSlot)
                {
                    if (Type == Entry.TypeToBuild && DatabaseContent.UnitTypes.ContainsKey(Entry.TypeToBuild))
                    {
                        UnitType = DatabaseContent.UnitTypes[Entry.TypeToBuild];

                        // The factory that caps a module's tech level depends on
                        // RequiresConstructionModuleFactory: the construction factory level if it
                        // is set, otherwise the equipment factory level.
                        OptimalTechLevel = ((UnitType.RequiresConstructionModuleFactory ? LevelOfConstructionFactoryAvailable : LevelOfEquipmentFactoryAvailable));
                        // Modules above the factory level available to the AI are skipped.
                        if (UnitType.ModuleTechLevel > OptimalTechLevel)
                        {
                            continue;
                        }
                        else if (UnitType.ModuleTechLevel < HighestTechLevelFound)
                        {
                            continue;
                        }
                        else if (UnitType.ModuleTechLevel > HighestTechLevelFound)
                        {
                            GetModuleToBuild_EligibleEntries.Clear();
                            ChanceTotal = 0;
                            HighestTechLevelFound = UnitType.ModuleTechLevel;
                        }

                        GetModuleToBuild_EligibleEntries.Add(Entry);
                        ChanceTotal += Entry.ChanceOfPickingEntry;
                    }
                }
            }
        }

        // Returns None when no entry matches an enabled plot, the slot, the unit database and the
        // factory levels.
        if (GetModuleToBuild_EligibleEntries.Count <= 0)
        {
            return ForegroundObjectType.None;
        }
        else if (GetModuleToBuild_EligibleEntries.Count == 1)
        {
            return GetModuleToBuild_EligibleEntries[0].TypeToBuild;
        }


        // Draws 0 to ChanceTotal minus 1, then walks the pool in insertion order, which is table
        // order. MachineGunModuleII and LaserCannonModuleII at weight 50 each give a total of 100;
        // draws 0 to 50 pick the first one.
        int RandomNumber = AILoop.Instance.AIRandom.Next(0, ChanceTotal);
        foreach (ModuleAutoBuildPossibilityTableEntry Entry in GetModuleToBuild_EligibleEntries)
        {
            RandomNumber -= Entry.ChanceOfPickingEntry;
            if (RandomNumber <= 0)
            {
                return Entry.TypeToBuild;
            }
        }

        // Reached only if the walk ends without the running sum reaching the drawn number, for
        // example when every weight in the pool is 0.
        return ForegroundObjectType.None;
    }
    /// <summary>
    /// Scratch buffer shared by every instance. Slot i holds the weight of list entry i, so
    /// PickUnitTypeForDrone cannot take a list longer than 922 entries without an index exception.
    /// Calls must not overlap, because they share the buffer.
    /// </summary>
    private static int[] PickUnitTypeForDrone_ChanceByListIndex = new int[922];
    /// <summary>
    /// Returns a value based on <see cref="DronePreferenceTable"/> and the result of
    /// <see cref="ForegroundActorData.CanUseNeinzulRegenerator"/>,
    /// denoting how often a subroutine of this type picks the unit type described by <paramref name="UnitData"/>
    /// when the build a drone.
    /// </summary>
    /// <param name="UnitData">The unit type for which to calculate preferability.</param>
    /// <param name="EnabledPlots">The plots for which the prefereence may depend on, per
    /// <see cref="DronePreferenceTable">DronePreferenceTableEntry.RequiredPlot</see>.</param>
    private int GetPreferabilityOfDroneType(ForegroundUnitType UnitData, Dictionary<AIPlot, bool> EnabledPlots)
    {
        // These ship types always get weight 0 and are never picked as drones, whatever the tables
        // say.
        switch (UnitData.ShipType)
        {
            case ShipType.Cutlass:
            case ShipType.Vampire:
            case ShipType.ZenithAutoBomb:
            case ShipType.ZenithViralShredder:
                return 0;
        }

        // Any unit type with CanUseNeinzulRegenerator also gets weight 0, and this check comes
        // before the preference table.
        if (UnitData.CanUseNeinzulRegenerator)
        {
            return 0;
        }
        else
        {
            // The first table entry matching the ship type decides the weight. Later entries for
            // the same ship type are never read.
            foreach (DronePreferenceTableEntry DronePreferenceEntry in DronePreferenceTable)
            {
                if (DronePreferenceEntry.DroneShipType == UnitData.ShipType)
                {
                    // A matching entry whose plot is missing from the dictionary or is false gives
                    // 0. It does not fall back to the defaults below.
                    if (!EnabledPlots.ContainsKey(DronePreferenceEntry.RequiredPlot) || !EnabledPlots[DronePreferenceEntry.RequiredPlot])
                    {
                        return 0;
                    }
                    else
                    {
                        return DronePreferenceEntry.ChanceOfPickingEntry;
                    }
                }
            }




            // Ship types with no table entry get a default weight: 10 for these three and 100 for
            // everything else. Against a table weight of 1000, a preferred ship is ten times as
            // likely as an ordinary one.
            switch (UnitData.ShipType)
            {
                case ShipType.ZenithElectricBomber:
                case ShipType.SentinelFrigate:
                case ShipType.ZenithBeamFrigate:
                    return 10;
                default:
                    return 100;
            }
        }
    }
    /// <summary>
    /// Chooses a <see cref="ForegroundUnitType"/> to be used as a drone from <paramref name="UnitTypesToChooseFrom"/>,
    /// with more preferable unit types having better odds of being picked.
    /// </summary>
    /// <param name="UnitTypesToChooseFrom">A list of unit types to pick one from, determine how likely it is to be picked.</param>
    /// <param name="EnabledPlots">The plots for which the preference of unit types (<see cref="ForegroundUnitType"/>) by this <see cref="AISubroutineTypeData">class</see>
    /// may depend on, per <see cref="DronePreferenceTable">DronePreferenceTableEntry.RequiredPlot</see>.</param>
    public ForegroundUnitType PickUnitTypeForDrone(List<ForegroundUnitType> UnitTypesToChooseFrom, Dictionary<AIPlot, bool> EnabledPlots)
    {
        int ChanceTotal = 0;
        ForegroundUnitType OnlyEligibleType = null;
        for (int i = 0; i < UnitTypesToChooseFrom.Count; ++i)
        {
            // Weights are stored per index so the second pass can reuse them without calling
            // GetPreferabilityOfDroneType again.
            PickUnitTypeForDrone_ChanceByListIndex[i] = GetPreferabilityOfDroneType(UnitTypesToChooseFrom[i], EnabledPlots);
            ChanceTotal += PickUnitTypeForDrone_ChanceByListIndex[i];
            // This records the first candidate in the list, whether or not its weight is zero.
            if (OnlyEligibleType == null)
            {
                OnlyEligibleType = UnitTypesToChooseFrom[i];
            }
        }

        // No candidate has a positive weight, for example an empty list or only excluded ship
        // types, so no drone type is picked and null is returned.
        if (ChanceTotal <= 0)
        {
            return null;
        }
        else if (ChanceTotal == 1)
        {
            return OnlyEligibleType;
        }

        // Draws from Configuration.PermanentRandom, unlike maturation (Game.Instance.GameRandom)
        // and module choice (AILoop.Instance.AIRandom).
        int RandomNumber = Configuration.PermanentRandom.Next(0, ChanceTotal);
        for (int i = 0; i < UnitTypesToChooseFrom.Count; ++i)
        {
            // Cumulative walk: an entry is returned once the running sum of weights exceeds the
            // drawn number. Zero-weight entries never take a turn of their own here. With weights
            // 100, 0 and 10 (total 110, draw 0 to 109), draws 0 to 99 return the first entry and
            // 100 to 109 return the third.
            RandomNumber -= PickUnitTypeForDrone_ChanceByListIndex[i];
            if (RandomNumber < 0)
            {
                return UnitTypesToChooseFrom[i];
            }
        }

        // Reached only if the walk ends without the running sum exceeding the drawn number.
        return null;
    }

    /// <summary>
    /// Describes a mission type that subroutines of this type can take.
    /// </summary>
    private class MissionPossibilityTableEntry
    {
        /// <summary>
        /// The mission type that this entry allows.
        /// </summary>
        public readonly AISubroutineMission MissionType;
        /// <summary>
        /// The greater the value of this, the more likely it is that this mission type is chosen.
        /// </summary>
        public readonly int ChanceOfPickingEntry;
        /// <summary>
        /// The plot to be <c>true</c> for this mission type to be possible.
        /// </summary>
        public readonly AIPlot RequiredPlot;

        public MissionPossibilityTableEntry(AISubroutineMission MissionType, int ChanceOfPickingEntry, AIPlot RequiredPlot) : base()
        {
            this.MissionType = MissionType;
            this.ChanceOfPickingEntry = ChanceOfPickingEntry;
            this.RequiredPlot = RequiredPlot;
        }
    }
    /// <summary>
    /// Describes conditions for this <see cref="AISubroutineTypeData"/> being
    /// assigned to an AI subroutine that has just matured.
    /// </summary>
    /// <remarks>
    /// If there is more than one entry in this <see cref="MaturationPossibilityTable"/> listing whose
    /// <see cref="RequiredPlot"/> is <c>true</c> and whose <see cref="ChanceOfPickingEntry"/> is
    /// greater than zero, then one will be randomly selected as the type to mature into. Otherwise,
    /// mutation will be prevented until the respective plot is unlocked.
    /// </remarks>
    private class MaturationPossibilityTableEntry
    {
        /// <summary>
        /// The <see cref="AISubroutineType">subroutine type</see> to mutate into if the conditions for this
        /// <see cref="MaturationPossibilityTableEntry"/> are met.
        /// </summary>
        public readonly AISubroutineType TypeToMatureInto;
        /// <summary>
        /// The greater the value of this, the more likely it is that this is the
        /// <see cref="AISubroutineType">AI subroutine type</see> chosen to mature into (assuming the conditions of this module aren't blocked).
        /// </summary>
        public readonly int ChanceOfPickingEntry;
        /// <summary>
        /// The plot to be <c>true</c> for mutation into the <see cref="AISubroutineType">subroutine type</see>
        /// this entry represents to be possible.
        /// </summary>
        public readonly AIPlot RequiredPlot;

        public MaturationPossibilityTableEntry(AISubroutineType TypeToMatureInto, int ChanceOfPickingEntry, AIPlot RequiredPlot) : base()
        {
            this.TypeToMatureInto = TypeToMatureInto;
            this.ChanceOfPickingEntry = ChanceOfPickingEntry;
            this.RequiredPlot = RequiredPlot;
        }
    }
    /// <summary>
    /// Describes circumstances in which an <see cref="AISubroutineType">AI subroutine type</see>
    /// that owns a module slot of a particular kind chooses a module to build for itself.
    /// </summary>
    private class ModuleAutoBuildPossibilityTableEntry
    {
        /// <summary>
        /// The type of module to add to the pool of <see cref="ForegroundObjectType">module building options</see> for the respective
        /// <see cref="ModuleSlot">module slot</see>.
        /// </summary>
        public readonly ForegroundObjectType TypeToBuild;
        /// <summary>
        /// The greater the value of this, the more likely it is that this is the <see cref="ForegroundObjectType">module</see> chosen to build within
        /// the respective slot (assuming the conditions of this module aren't blocked).
        /// </summary>
        public readonly int ChanceOfPickingEntry;
        /// <summary>
        /// The plot to be <c>true</c> for the module specified by <see cref="TypeToBuild"/> to be a possible result.
        /// </summary>
        public readonly AIPlot RequiredPlot;


        public ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType TypeToBuild, int ChanceOfPickingEntry, AIPlot RequiredPlot) : base()
        {
            this.TypeToBuild = TypeToBuild;
            this.ChanceOfPickingEntry = ChanceOfPickingEntry;
            this.RequiredPlot = RequiredPlot;
        }
    }
    /// <summary>
    /// Describes the preference for building a particular unit as a drone. More than one entry can exist in the table per
    /// <see cref="AISubroutineType">AI subroutine type</see>, one for each preferred unit type.
    /// </summary>
    private class DronePreferenceTableEntry
    {
        public readonly ShipType DroneShipType;
        public readonly int ChanceOfPickingEntry;
        public readonly AIPlot RequiredPlot;

        public DronePreferenceTableEntry(ShipType DroneShipType, int ChanceOfPickingEntry, AIPlot RequiredPlot) : base()
        {
            this.DroneShipType = DroneShipType;
            this.ChanceOfPickingEntry = ChanceOfPickingEntry;
            this.RequiredPlot = RequiredPlot;
        }
    }


    /// <summary>
    /// A list of values denoting mission types that can be taken by subroutines of this type.
    /// </summary>
    private readonly List<MissionPossibilityTableEntry> MissionPossibilityTable = new List<MissionPossibilityTableEntry>();
    private readonly List<MaturationPossibilityTableEntry> MaturationPossibilityTable = new List<MaturationPossibilityTableEntry>();
    /// <summary>
    /// A list of values denoting module types that can be built by subroutines of this type.
    /// </summary>
    private readonly List<ModuleAutoBuildPossibilityTableEntry> ModuleAutoBuildPossibilityTable = new List<ModuleAutoBuildPossibilityTableEntry>();
    private readonly List<DronePreferenceTableEntry> DronePreferenceTable = new List<DronePreferenceTableEntry>();
    /// <summary>
    /// The maximum number of drones a subroutine of this type coordinates, after scaling for the unit cap.
    /// </summary>
    public int MaximumCoordinatedDrones;
    /// <summary>
    /// Stores the value for <see cref="MaximumCoordinatedDrones"/> before scaling for <see cref="UnitCapScaleType"/>.
    /// </summary>
    private readonly int NonScaledMaximumCoordinatedDrones;
    /// <summary>
    /// The number of <see cref="AISubroutine.Experience">experience points</see> a subroutine that matured into this type
    /// must accumulate before maturing out of this type. If this is set to negative one, maturation will not be possible from this subroutine type.
    /// </summary>
    public readonly int RequiredMaturityExperiencePointsForMaturingOutOfThisType = -1;
    /// <summary>
    /// Stores <see cref="AISubroutineTypeData">AI subroutine types</see> sorted by <see cref="OrderIndex"/> and then by <see cref="Name"/>.
    /// To get an <see cref="AISubroutineTypeData"/> corresponding to a specific subroutine type, use the indexer of the <see cref="Dictionary"/> list.
    /// </summary>
    public static readonly List<AISubroutineTypeData> ListOfAll = new List<AISubroutineTypeData>();
    /// <summary>
    /// Maps each <see cref="AISubroutineType"/> to the <see cref="AISubroutineTypeData"/> instance that contains information
    /// about the respective subroutine type.
    /// </summary>
    public static readonly Dictionary<AISubroutineType, AISubroutineTypeData> Dictionary = new Dictionary<AISubroutineType, AISubroutineTypeData>();

    /// <summary>
    /// Initializes this <see cref="AISubroutineTypeData"/> as the set of information for the <see cref="AISubroutine">subroutine</see>
    /// that has the specified <paramref name="Type"/>.
    /// </summary>
    /// <param name="Type">The specific <see cref="AISubroutineType"/> described by this <see cref="AISubroutineTypeData"/>.</param>
    public AISubroutineTypeData(AISubroutineType Type)
    {
        this.AISubroutineType = Type;

        // Status stays Disabled unless AssociatedExpansion is non-zero and its status is read from
        // Game.ExpansionStatuses.
        ExpansionsStatus Status = ExpansionsStatus.Missing;
        AssociatedExpansion = 2;
        if (AssociatedExpansion != 0)
        {
            Status = Game.ExpansionStatuses[AssociatedExpansion];
        }


        if (Status != ExpansionsStatus.Missing)
        {
            // The localized key is built from the enum name, so renaming an enum member requires a
            // matching language entry.
            Name = Language.Current.GetValue("AISubroutineType_Name_" + AISubroutineType);
        }
        else
        {
            // When the expansion is disabled, the raw enum name is shown with an asterisk instead
            // of localized text.
            Name = AISubroutineType.ToString() + "*";
        }
        // OrderIndex is taken from the enum value, so reordering the enum reorders ListOfAll.
        OrderIndex = (int)AISubroutineType;

        // Types without a case here, such as None, keep the defaults: empty tables, MaturityLevel
        // 0, a drone limit of 0 and a required experience of -1, so CanMature is false.
        switch (AISubroutineType)
        {
            case AISubroutineType.Neophyte:
                MaturityLevel = 1;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.DefendPlanet, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 12;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));

                // USE_TESTING_VALUES_FOR_HYBRIDS switches every threshold to 100 experience.
                // Otherwise each type uses its own value.
                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 21000;

                // Weights 40/30/30 out of 100 give a Neophyte 40% odds of becoming an Attacker and
                // 30% each for Defender and Builder, with every outcome behind EXP2_Subroutines.
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Attacker, 40, AIPlot.EXP2_Subroutines));
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Defender, 30, AIPlot.EXP2_Subroutines));
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Builder, 30, AIPlot.EXP2_Subroutines));

                break;


            case AISubroutineType.Attacker:
                MaturityLevel = 2;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.AttackPlanet, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 16;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_AdvancedSubroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines));

                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 39000;

                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Captain, 30, AIPlot.EXP2_Subroutines));
                // Captain 30 and Besieger 70 out of 100.
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Besieger, 70, AIPlot.EXP2_Subroutines));
                break;

            case AISubroutineType.Captain:
                MaturityLevel = 3;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.AttackPlanet, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 20;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_AdvancedSubroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines));

                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 66000;

                // A single successor with weight 1 takes the GetTypeToMatureTo shortcut with no
                // random draw.
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Admiral, 1, AIPlot.EXP2_Subroutines));
                break;

            case AISubroutineType.Admiral:
                MaturityLevel = 4;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.AttackPlanet, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 28;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_AdvancedSubroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines));
                // Admiral sets no experience threshold, so it keeps -1 and cannot mature further.
                break;

            case AISubroutineType.Besieger:
                MaturityLevel = 3;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.AttackPlanet, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 20;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_AdvancedSubroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines));

                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 78000;

                // Both successors require EXP2_AdvancedSubroutines. Without that plot
                // GetTypeToMatureTo returns None and the Besieger stays as it is.
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Annihilator, 50, AIPlot.EXP2_AdvancedSubroutines));
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Ninja, 50, AIPlot.EXP2_AdvancedSubroutines));


                // Weight 1000 against the default 100 makes these ship types ten times as likely
                // per candidate as ordinary drones.
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.Bomber, 1000, AIPlot.EXP2_Subroutines));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBombardment, 1000, AIPlot.EXP2_Subroutines));
                break;
            case AISubroutineType.Annihilator:
                MaturityLevel = 4;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.AttackPlanet, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 20;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines));

                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.Bomber, 1000, AIPlot.EXP2_Subroutines));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBombardment, 1000, AIPlot.EXP2_Subroutines));
                // Annihilator, like Ninja below, has no maturation table and keeps the -1
                // threshold, so it is a final type.
                break;
            case AISubroutineType.Ninja:
                MaturityLevel = 4;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.AttackPlanet, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 20;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_AdvancedSubroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines));

                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.Bomber, 1000, AIPlot.EXP2_Subroutines));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBombardment, 1000, AIPlot.EXP2_Subroutines));
                break;

            case AISubroutineType.Defender:
                MaturityLevel = 2;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.DefendPlanet, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 20;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines));

                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 30000;

                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Stalwart, 1, AIPlot.EXP2_Subroutines));
                break;
            case AISubroutineType.Stalwart:
                MaturityLevel = 3;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.DefendPlanet, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 28;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines));

                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 57000;

                // Champion becomes reachable only once EXP2_AdvancedSubroutines is enabled.
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Champion, 1, AIPlot.EXP2_AdvancedSubroutines));
                break;
            case AISubroutineType.Champion:
                MaturityLevel = 4;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.DefendPlanet, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 32;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines));
                break;

            case AISubroutineType.Builder:
                MaturityLevel = 2;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 20;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                // With weight 1 against 50 for the weapons, the construction module competes only
                // when it reaches the highest tech level in the pool for its slot.
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModule, 1, AIPlot.EXP2_Subroutines));

                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 27000;

                // Craftsman 75 and Nurturer 25 out of 100.
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Craftsman, 75, AIPlot.EXP2_Subroutines));
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Nurturer, 25, AIPlot.EXP2_Subroutines));
                break;
            case AISubroutineType.Craftsman:
                MaturityLevel = 3;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 24;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleII, 1, AIPlot.EXP2_Subroutines));

                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 54000;

                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Architect, 1, AIPlot.EXP2_Subroutines));
                break;
            case AISubroutineType.Architect:
                MaturityLevel = 4;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 24;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleIII, 1, AIPlot.EXP2_Subroutines));

                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 81000;

                // MasterBuilder sits at maturity level 5, equal to MAX_MATURITY_LEVEL, and needs
                // EXP2_AdvancedSubroutines.
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.MasterBuilder, 1, AIPlot.EXP2_AdvancedSubroutines));
                break;
            case AISubroutineType.MasterBuilder:
                MaturityLevel = 5;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 28;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleIII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleIV, 1, AIPlot.EXP2_Subroutines));
                break;

            case AISubroutineType.Nurturer:
                MaturityLevel = 3;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.BuildSubroutineFacility, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 28;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleII, 1, AIPlot.EXP2_Subroutines));

                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 54000;

                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Matron, 1, AIPlot.EXP2_Subroutines));
                break;
            case AISubroutineType.Matron:
                MaturityLevel = 4;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.BuildSubroutineFacility, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 32;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleIII, 1, AIPlot.EXP2_Subroutines));

                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 81000;

                // Queen, also at level 5, is only reachable with EXP2_AdvancedSubroutines enabled.
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Queen, 1, AIPlot.EXP2_AdvancedSubroutines));
                break;

            case AISubroutineType.Queen:
                MaturityLevel = 5;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.BuildSubroutineFacility, 1, AIPlot.EXP2_Subroutines));

                MaximumCoordinatedDrones = 36;

                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModule, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleIII, 1, AIPlot.EXP2_Subroutines));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleIV, 1, AIPlot.EXP2_Subroutines));
                break;
        }

        // Must stay after the switch so it captures the per-type limit. UpdateForScale always
        // derives its result from this stored value.
        NonScaledMaximumCoordinatedDrones = MaximumCoordinatedDrones;
    }
    private static bool HasInitialized = false;
    /// <summary>
    /// Generates the list of known <see cref="AISubroutineTypeData"/> instances to be stored
    /// in <see cref="AISubroutineTypeData.ListOfAll"/>.
    /// </summary>
    public static void Initialize()
    {
        // Guard so that repeated calls do not add duplicate entries to ListOfAll or rebuild
        // Dictionary.
        if (HasInitialized)
        {
            return;
        }
        HasInitialized = true;

        AISubroutineTypeData NewEntry;

        // Iterates every enum value from None up to, but not including, Length. None therefore
        // gets an entry with default data.
        for (AISubroutineType Type = AISubroutineType.None; Type < AISubroutineType.Length; ++Type)
        {
            NewEntry = new AISubroutineTypeData(Type);
            ListOfAll.Add(NewEntry);
            // The indexer assignment overwrites the entry instead of throwing if the same key
            // appears twice.
            Dictionary[Type] = NewEntry;
        }

        // Sorting happens after all entries exist. Dictionary lookups do not depend on list order.
        SortList(ListOfAll);
    }
    /// <summary>
    /// Sorts a given list of <see cref="AISubroutineTypeData">AI subroutine type data</see> by <see cref="OrderIndex">position</see>
    /// and then alphabetically by <see cref="Name"/>.
    /// </summary>
    private static void SortList(List<AISubroutineTypeData> ListToSort)
    {
        // Orders by OrderIndex first and uses Name only to break ties. OrderIndex is the enum
        // value, so in practice the order follows the enum.
        ListToSort.Sort(delegate (AISubroutineTypeData s1, AISubroutineTypeData s2)
        {
            int CompareDirect = s1.OrderIndex.CompareTo(s2.OrderIndex);
            if (CompareDirect != 0)
            {
                return CompareDirect;
            }

            return s1.Name.CompareTo(s2.Name);
        });
    }
    /// <summary>
    /// Recomputes every MaximumCoordinatedDrones from NonScaledMaximumCoordinatedDrones, so calling
    /// it again does not compound the scaling. It only affects entries already in ListOfAll, so it
    /// must run after Initialize.
    /// </summary>
    public static void UpdateForScale()
    {
        foreach (AISubroutineTypeData SubroutineTypeData in ListOfAll)
        {
            // Any scale type not listed here leaves MaximumCoordinatedDrones at whatever value it
            // last had. This is the constructor value if UpdateForScale has never scaled it.
            switch (Game.Instance.Options.UnitCapScale.Type)
            {
                case UnitCapScaleType.Low:
                    // Low keeps a quarter of the base limit, rounded down by the shift. For
                    // example 28 becomes 7 and 12 becomes 3.
                    SubroutineTypeData.MaximumCoordinatedDrones = (SubroutineTypeData.NonScaledMaximumCoordinatedDrones >> 2);
                    break;
                case UnitCapScaleType.Normal:
                    // Normal keeps half of the base limit, rounded down. For example 28 becomes 14
                    // and 12 becomes 6.
                    SubroutineTypeData.MaximumCoordinatedDrones = (SubroutineTypeData.NonScaledMaximumCoordinatedDrones >> 1);
                    break;
                case UnitCapScaleType.High:
                    // High uses the base limit as set in the constructor.
                    SubroutineTypeData.MaximumCoordinatedDrones = SubroutineTypeData.NonScaledMaximumCoordinatedDrones;
                    break;
            }
        }
    }
}
