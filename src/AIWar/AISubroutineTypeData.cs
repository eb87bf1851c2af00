/*
 * Builds one fixed data record for each AI subroutine type and answers AI questions about it:
 * which missions it may take, which module to auto-build in a slot, which drone ship type to
 * favour, and which type it matures into. The constructor fills four weighted tables from a switch
 * on the type. Each table entry carries a weight and a plot that must be enabled for the entry to
 * count. The query methods filter a table by the caller's enabled plots and then either test for a
 * match or make a weighted random pick. Initialize must run before the static ListOfAll and
 * Dictionary are read, and it builds every record only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AIWar
{
    /// <summary>
    /// Defines a subroutine type. These are used in adaptation data, but also just in general serve to distinguish between
    /// the different units. Each subroutine type is considered a standalone entity, kind of like attack group, but with
    /// no need for a specific attack group to be defined.
    /// </summary>
    public class AISubroutineTypeData
    {
        /// <summary>
        /// Matches the highest MaturityLevel the constructor assigns, which is 5 for MasterBuilder
        /// and Queen. Nothing in this class clamps MaturityLevel against it.
        /// </summary>
        public const int MAX_MATURITY_LEVEL = 5;

        /// <summary>
        /// The constructor sets this to 2 for every type. It is then used as the key into
        /// Game.ExpansionStatuses to decide how Name is built.
        /// </summary>
        public readonly int AssociatedExpansion;

        /// <summary>
        /// Replaced in the constructor by either a localized name or the raw enum name with an
        /// asterisk. The empty initializer is only the value before construction finishes.
        /// </summary>
        public readonly string Name = "";
        /// <summary>
        /// Length is a placeholder that the constructor overwrites straight away with the type it
        /// was given. Initialize never builds a record for Length itself, because its loop stops
        /// before it.
        /// </summary>
        public readonly AISubroutineType AISubroutineType = AISubroutineType.Length;

        /// <summary>
        /// Copied from the enum's integer value. It is the primary key used by SortList, so
        /// ListOfAll ends up in enum order.
        /// </summary>
        public readonly int OrderIndex;

        /// <summary>
        /// A value of -1 means this type has no maturation step, and CanMature reads it that way.
        /// Admiral, Annihilator, Ninja, Champion, MasterBuilder, Queen and every type outside the
        /// switch keep -1. Those types also have an empty maturation table.
        /// </summary>
        public readonly int RequiredMaturityExperiencePointsForMaturingOutOfThisType = -1;

        /// <summary>
        /// Stays 0 for types the constructor's switch does not handle, such as None. Handled types
        /// get a value from 1 to 5.
        /// </summary>
        public readonly int MaturityLevel;

        /// <summary>
        /// Stays 0 for unhandled types. Handled types get values from 10 (Neophyte) to 35 (Queen).
        /// </summary>
        public readonly int MaximumCoordinatedDrones;

        /// <summary>
        /// True exactly when the constructor assigned an experience threshold. For every handled
        /// type that gets one, the constructor also adds at least one maturation entry.
        /// </summary>
        public bool CanMature { get { return RequiredMaturityExperiencePointsForMaturingOutOfThisType != -1; } }

        /// <summary>
        /// Holds one entry per handled type in the constructor, always with weight 1. The entries
        /// are only tested by GetCanTakeMissionsOfType and are never rolled on.
        /// </summary>
        private readonly List<MissionPossibilityTableEntry> MissionPossibilityTable = new List<MissionPossibilityTableEntry>();
        /// <summary>
        /// Pairs a mission with a weight and the plot that must be enabled for the entry to apply.
        /// </summary>
        private class MissionPossibilityTableEntry
        {
            public AISubroutineMission MissionType;
            public int ChanceOfPickingEntry;
            public AIPlot RequiredPlot;

            public MissionPossibilityTableEntry(AISubroutineMission MissionType, int ChanceOfPickingEntry, AIPlot RequiredPlot)
            {
                this.MissionType = MissionType;
                this.ChanceOfPickingEntry = ChanceOfPickingEntry;
                this.RequiredPlot = RequiredPlot;
            }
        }
        /// <summary>
        /// Returns true if any entry names the mission, has a positive weight, and has its plot in
        /// EnabledPlots. A type with an empty table, such as None, always returns false.
        /// </summary>
        public bool GetCanTakeMissionsOfType(AISubroutineMission MissionType, List<AIPlot> EnabledPlots)
        {
            foreach (MissionPossibilityTableEntry Entry in MissionPossibilityTable)
            {
                // A weight of 0 excludes the entry even when its plot is enabled.
                // GetCanBuildModuleOfType has no matching weight check.
                if (Entry.MissionType == MissionType && Entry.ChanceOfPickingEntry > 0 && EnabledPlots.Contains(Entry.RequiredPlot))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each entry names the type this record can mature into, a relative weight, and the plot
        /// that gates it. GetTypeToMatureTo reads it as a weighted lottery.
        /// </summary>
        private readonly List<MaturationPossibilityTableEntry> MaturationPossibilityTable = new List<MaturationPossibilityTableEntry>();
        private class MaturationPossibilityTableEntry
        {
            public AISubroutineType TypeToMatureInto;
            public int ChanceOfPickingEntry;
            public AIPlot RequiredPlot;

            public MaturationPossibilityTableEntry(AISubroutineType TypeToMatureInto, int ChanceOfPickingEntry, AIPlot RequiredPlot)
            {
                this.TypeToMatureInto = TypeToMatureInto;
                this.ChanceOfPickingEntry = ChanceOfPickingEntry;
                this.RequiredPlot = RequiredPlot;
            }
        }
        /// <summary>
        /// Picks a maturation target by weighted roll over the entries whose plot is enabled. A
        /// plot only counts as enabled if it is a key in EnabledPlots with the value true. It
        /// returns None if no enabled entry carries weight, so a caller can see None even when
        /// CanMature is true, for example Stalwart while EXP2_AdvancedSubroutines is off.
        /// </summary>
        public AISubroutineType GetTypeToMatureTo(Dictionary<AIPlot, bool> EnabledPlots)
        {
            // The first pass sums the weights of enabled entries and remembers the first enabled
            // target. The second pass walks the same entries in the same order, so both passes
            // must apply the same plot test.
            int TotalChance = 0;
            // None doubles as the marker for "nothing found yet", so the first enabled entry's
            // target is captured exactly once.
            AISubroutineType FirstChoice = AISubroutineType.None;
            foreach (MaturationPossibilityTableEntry Entry in MaturationPossibilityTable)
            {
                // The ContainsKey check comes before the indexer, so a plot missing from the
                // dictionary is treated as disabled rather than throwing KeyNotFoundException.
                if (EnabledPlots.ContainsKey(Entry.RequiredPlot) && EnabledPlots[Entry.RequiredPlot])
                {
                    if (FirstChoice == AISubroutineType.None)
                        FirstChoice = Entry.TypeToMatureInto;
                    TotalChance += Entry.ChanceOfPickingEntry;
                }
            }

            // No enabled entries, or only zero weights, gives None before any random draw.
            if (TotalChance <= 0)
                return AISubroutineType.None;

            // A total of 1 covers the single-successor tables such as Defender to Stalwart or
            // Captain to Admiral. It returns the first enabled target without drawing from
            // GameRandom, so that generator's sequence does not advance.
            if (TotalChance == 1)
                return FirstChoice;

            // The roll runs from 0 to TotalChance - 1 and comes from the game-wide generator,
            // unlike the other two pickers in this class.
            int Roll = Game.Instance.GameRandom.Next(0, TotalChance);
            // Each enabled weight is subtracted in table order, and the first entry that brings
            // the roll to zero or below wins. For Neophyte with all three plots enabled,
            // TotalChance is 100. A roll of 60 gives 60-40=20, then 20-30=-10, so the result is
            // Defender. A roll of 85 gives 45, then 15, then -15, so the result is Builder.
            foreach (MaturationPossibilityTableEntry Entry in MaturationPossibilityTable)
            {
                if (EnabledPlots.ContainsKey(Entry.RequiredPlot) && EnabledPlots[Entry.RequiredPlot])
                {
                    Roll -= Entry.ChanceOfPickingEntry;
                    if (Roll <= 0)
                        return Entry.TypeToMatureInto;
                }
            }

            // Only reached if the second pass finds no entry that takes the roll to zero or below.
            return AISubroutineType.None;
        }

        /// <summary>
        /// A static scratch list shared by every instance and cleared at the start of each
        /// GetModuleToBuild call. Its contents are only meaningful until the next call.
        /// </summary>
        private static readonly List<ModuleAutoBuildPossibilityTableEntry> GetModuleToBuild_EligibleEntries = new List<ModuleAutoBuildPossibilityTableEntry>();
        /// <summary>
        /// Each entry names a module type, its relative weight, and the plot that gates it.
        /// Forcefield and construction modules carry weight 1, while machine gun and laser modules
        /// carry 50.
        /// </summary>
        private readonly List<ModuleAutoBuildPossibilityTableEntry> ModuleAutoBuildPossibilityTable = new List<ModuleAutoBuildPossibilityTableEntry>();
        private class ModuleAutoBuildPossibilityTableEntry
        {
            public ForegroundObjectType TypeToBuild;
            public int ChanceOfPickingEntry;
            public AIPlot RequiredPlot;

            public ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType TypeToBuild, int ChanceOfPickingEntry, AIPlot RequiredPlot)
            {
                this.TypeToBuild = TypeToBuild;
                this.ChanceOfPickingEntry = ChanceOfPickingEntry;
                this.RequiredPlot = RequiredPlot;
            }
        }
        /// <summary>
        /// A pure membership test: true if any entry for this module type has its plot in
        /// EnabledPlots. Weight and factory tech level are ignored here, so this can return true
        /// for a module that GetModuleToBuild would not choose.
        /// </summary>
        public bool GetCanBuildModuleOfType(ForegroundObjectType ModuleType, List<AIPlot> EnabledPlots)
        {
            foreach (ModuleAutoBuildPossibilityTableEntry Entry in ModuleAutoBuildPossibilityTable)
            {
                // Only the first matching entry is needed. An entry whose plot is disabled is
                // skipped, and the search continues in case a later entry for the same type has an
                // enabled plot.
                if (Entry.TypeToBuild == ModuleType && EnabledPlots.Contains(Entry.RequiredPlot))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Picks a module for a slot by weighted roll, but only among the allowed modules at the
        /// highest tech level the relevant factory can produce. An entry qualifies when its plot is
        /// enabled, its type appears in ModulesPossibleForSlot, it exists in
        /// DatabaseContent.UnitTypes, and its ModuleTechLevel does not exceed the factory level
        /// that applies. It returns ForegroundObjectType.None when nothing qualifies.
        /// </summary>
        public ForegroundObjectType GetModuleToBuild(ForegroundObjectType[] ModulesPossibleForSlot, List<AIPlot> EnabledPlots, int LevelOfEquipmentFactoryAvailable, int LevelOfConstructionFactoryAvailable)
        {
            // The shared list is cleared first so that entries left over from a previous call,
            // possibly made for another instance, are not mixed in.
            GetModuleToBuild_EligibleEntries.Clear();
            // Starting at 0 means modules with tech level 0 can qualify. A module with a negative
            // tech level never passes the >= test.
            int HighestPossibleTechLevelSoFar = 0;
            int ApplicableFactoryLevel;
            ForegroundUnitType ItemTypeEntry;
            int TotalChance = 0;
            // Table order is kept. Within the winning tech level, entries enter the eligible list
            // in table order, and the roll below walks them in that order.
            foreach (ModuleAutoBuildPossibilityTableEntry Entry in ModuleAutoBuildPossibilityTable)
            {
                if (EnabledPlots.Contains(Entry.RequiredPlot))
                {
                    // Every slot element is compared to the entry, so if a module type appears
                    // twice in ModulesPossibleForSlot, the entry is added twice and its weight
                    // counts twice.
                    foreach (ForegroundObjectType PossibleModule in ModulesPossibleForSlot)
                    {
                        // The ContainsKey check keeps the indexer below from throwing for a module
                        // type that has no unit data. Such entries are silently skipped.
                        if (PossibleModule == Entry.TypeToBuild &&
                            DatabaseContent.UnitTypes.ContainsKey(Entry.TypeToBuild))
                        {
                            ItemTypeEntry = DatabaseContent.UnitTypes[Entry.TypeToBuild];
                            // A module flagged RequiresConstructionModuleFactory is capped by the
                            // construction factory level. Every other module is capped by the
                            // equipment factory level.
                            ApplicableFactoryLevel = ItemTypeEntry.RequiresConstructionModuleFactory? LevelOfConstructionFactoryAvailable:LevelOfEquipmentFactoryAvailable;
                            // Modules the factory cannot yet make are dropped, and so are modules
                            // below the best tech level found so far.
                            if (ItemTypeEntry.ModuleTechLevel <= ApplicableFactoryLevel &&
                                ItemTypeEntry.ModuleTechLevel >= HighestPossibleTechLevelSoFar)
                            {
                                // A strictly higher tech level discards everything gathered so far
                                // and resets the weight total. For example, if a level-1 machine
                                // gun (50) is followed by a level-2 laser (50), the list ends as
                                // just the laser with a total of 50. If the two are seen in the
                                // other order, the level-1 entry fails the >= test and is never
                                // added.
                                if (ItemTypeEntry.ModuleTechLevel > HighestPossibleTechLevelSoFar)
                                {
                                    GetModuleToBuild_EligibleEntries.Clear();
                                    TotalChance = 0;
                                    HighestPossibleTechLevelSoFar = ItemTypeEntry.ModuleTechLevel;
                                }
                                // Entries at the same tech level accumulate, so two weight-50
                                // entries at the current best level give a total of 100.
                                GetModuleToBuild_EligibleEntries.Add(Entry);
                                TotalChance += Entry.ChanceOfPickingEntry;
                            }
                        }
                    }
                }
            }
            

            // Returns None when nothing qualified, for example when the factory levels are below
            // every candidate's tech level.
            if (GetModuleToBuild_EligibleEntries.Count <= 0)
                return ForegroundObjectType.None;

            // A single candidate is returned without drawing from AIRandom, so that generator's
            // sequence does not advance.
            if (GetModuleToBuild_EligibleEntries.Count == 1)
                return GetModuleToBuild_EligibleEntries[0].TypeToBuild;

            // This draw uses the AI loop's generator. The roll runs from 0 to TotalChance - 1.
            int Roll = AILoop.Instance.AIRandom.Next(0, TotalChance);
            // Weights are subtracted in list order, and the first entry that takes the roll to
            // zero or below is returned. With a machine gun (50) then a laser (50), a roll of 50
            // reaches 0 on the first entry and returns the machine gun. A roll of 51 reaches 1,
            // then -49, and returns the laser.
            foreach (ModuleAutoBuildPossibilityTableEntry Entry in GetModuleToBuild_EligibleEntries )
            {
                Roll -= Entry.ChanceOfPickingEntry;
                if (Roll <= 0)
                    return Entry.TypeToBuild;
            }

            return ForegroundObjectType.None;
        }

        /// <summary>
        /// Each entry overrides the default preference for one drone ship type under a plot. The
        /// constructor fills it only for Besieger, Annihilator and Ninja, each with Bomber and
        /// ZenithBombardment at 1000.
        /// </summary>
        private readonly List<DronePreferenceTableEntry> DronePreferenceTable = new List<DronePreferenceTableEntry>();
        private class DronePreferenceTableEntry
        {
            public ShipType DroneShipType;
            public int ChanceOfPickingEntry;
            public AIPlot RequiredPlot;

            public DronePreferenceTableEntry(ShipType DroneShipType, int ChanceOfPickingEntry, AIPlot RequiredPlot)
            {
                this.DroneShipType = DroneShipType;
                this.ChanceOfPickingEntry = ChanceOfPickingEntry;
                this.RequiredPlot = RequiredPlot;
            }
        }
        /// <summary>
        /// A static scratch array shared by all instances. Index i holds the weight of
        /// UnitTypesToChooseFrom[i] for the current call, so the candidate list must not be longer
        /// than this array.
        /// </summary>
        private static readonly int[] PickUnitTypeForDrone_ChanceByListIndex = new int[ 858 ];
        /// <summary>
        /// Returns a non-negative weight for one unit type. The hard-coded exclusions are applied
        /// first, then the first matching table entry, then the hard-coded defaults. The order
        /// matters: a table entry cannot bring back a ship type that the first switch or the
        /// regenerator check has already ruled out.
        /// </summary>
        private int GetPreferabilityOfDroneType(ForegroundUnitType UnitData, Dictionary<AIPlot, bool> EnabledPlots)
        {
            // Magic numbers and Dictionary preferences suck, but them's the breaks, for now.
            switch (UnitData.ShipType)
            {
                // These four ship types always get weight 0, whatever this record's table holds.
                case ShipType.Cutlass:
                case ShipType.Vampire:
                case ShipType.ZenithAutoBomb:
                case ShipType.ZenithViralShredder:
                    return 0; // Disabled
            }
            // Units that can use the Neinzul regenerator always get weight 0, and this check also
            // runs before the table lookup.
            if (UnitData.CanUseNeinzulRegenerator)
                return 0;
            // Only the first entry whose ship type matches is used. The loop returns from inside
            // in both outcomes.
            foreach (DronePreferenceTableEntry DronebEntry in DronePreferenceTable)
            {
                if (DronebEntry.DroneShipType == UnitData.ShipType)
                {
                    // A matching entry whose plot is missing or false returns 0, instead of
                    // falling through to the 10 or 100 defaults below. So a Besieger whose plot is
                    // off never takes a Bomber as a drone.
                    if (!EnabledPlots.ContainsKey(DronebEntry.RequiredPlot) || !EnabledPlots[DronebEntry.RequiredPlot])
                        return 0;
                    return DronebEntry.ChanceOfPickingEntry;
                }
            }
            // Types with no table entry get a reduced default of 10 for these three ship types.
            switch (UnitData.ShipType)
            {
                case ShipType.ZenithElectricBomber:
                case ShipType.SentinelFrigate:
                case ShipType.ZenithBeamFrigate:
                    return 10;
            }
            // Every other allowed type gets 100. Under a Besieger with the plot enabled, that
            // makes a Bomber ten times as likely as an ordinary unit, and an ordinary unit ten
            // times as likely as a ZenithBeamFrigate.
            return 100;
        }
        /// <summary>
        /// Picks one candidate by weighted roll on Configuration.PermanentRandom, or returns null
        /// when no candidate has weight. Weights come from GetPreferabilityOfDroneType for this
        /// record's type. For example, with candidates Bomber, an unlisted type and
        /// ZenithBeamFrigate under Besieger, the weights are 1000, 100 and 10, for a total of 1110.
        /// </summary>
        public ForegroundUnitType PickUnitTypeForDrone(List<ForegroundUnitType> UnitTypesToChooseFrom, Dictionary<AIPlot, bool> EnabledPlots)
        {
            // The first pass stores each weight in the shared array and sums them. The second pass
            // reads the same slots back, so both passes must use the same list in the same order.
            int TotalPreferability = 0;
            ForegroundUnitType FirstChoice = null;
            for (int i = 0; i < UnitTypesToChooseFrom.Count; i++)
            {
                // Only the first Count slots are written. Values left past that point from
                // earlier, longer lists are never read.
                PickUnitTypeForDrone_ChanceByListIndex[i] = GetPreferabilityOfDroneType(UnitTypesToChooseFrom[i], EnabledPlots);
                TotalPreferability += PickUnitTypeForDrone_ChanceByListIndex[i];
                // FirstChoice is element 0 of a non-empty list. It is used only by the total-of-1
                // shortcut below.
                if (FirstChoice == null)
                    FirstChoice = UnitTypesToChooseFrom[i];
            }

            // An empty list, or one where every candidate is weighted 0, gives null, so callers
            // must handle a null result.
            if (TotalPreferability <= 0)
                return null;

            // A total of 1 returns without drawing, which leaves PermanentRandom's sequence
            // untouched.
            if (TotalPreferability == 1)
                return FirstChoice;

            // Roll runs from 0 to TotalPreferability-1, and the first index whose running
            // subtraction goes below zero is returned, so a zero-weight entry is never picked.
            int Roll = Configuration.PermanentRandom.Next(0, TotalPreferability);
            // Tracing the 1110 example: a roll of 1000 leaves 0 after the Bomber, which is not
            // below zero, then -100 after the second candidate, so the unlisted type is chosen.
            // Any roll from 0 to 999 picks the Bomber.
            for (int i = 0; i < UnitTypesToChooseFrom.Count; i++)
            {
                Roll -= PickUnitTypeForDrone_ChanceByListIndex[i];
                if (Roll < 0)
                    return UnitTypesToChooseFrom[i];
            }

            return null;
        }
        /// <summary>
        /// Sets the name and order, then fills the per-type tables through the switch. Types the
        /// switch does not handle keep every default: no tables, MaturityLevel 0, and no
        /// maturation. The maturation chains are Neophyte to Attacker, Defender or Builder.
        /// Attacker leads to Captain then Admiral, or to Besieger then Annihilator or Ninja.
        /// Defender leads to Stalwart then Champion. Builder leads to Craftsman then Architect then
        /// MasterBuilder, or to Nurturer then Matron then Queen.
        /// </summary>
        public AISubroutineTypeData(AISubroutineType Type)
        {
            AISubroutineType = Type;
            AssociatedExpansion = 2;
            // The ternary's Available result applies only to expansion 0. With AssociatedExpansion
            // at 2, the status taken from the lines below is the one used.
            var howExpansionIsRequired = AssociatedExpansion == 0 ? ExpansionsStatus.Available : ExpansionsStatus.Missing;
            // An expansion missing from Game.ExpansionStatuses counts as Missing, so the indexer
            // is never hit with an absent key.
            if (AssociatedExpansion != 0)
                if (Game.ExpansionStatuses.ContainsKey(AssociatedExpansion))
                    howExpansionIsRequired = Game.ExpansionStatuses[AssociatedExpansion];
                else
                    howExpansionIsRequired = ExpansionsStatus.Missing;
            // Available or TrialOnly gives the localized name looked up under
            // "AISubroutineType_Name_" followed by the enum name. Any other status shows the raw
            // enum name with an asterisk, so the name differs with expansion state.
            if (howExpansionIsRequired == ExpansionsStatus.Available || howExpansionIsRequired == ExpansionsStatus.TrialOnly)
                Name = Language.Current.GetValue("AISubroutineType_Name_" + AISubroutineType.ToString());
            else
                Name = AISubroutineType.ToString() + "*";

            // Set before the switch and not changed in it. This is why SortList's primary order
            // follows the enum.
            OrderIndex = (int)AISubroutineType;

            switch (AISubroutineType)
            {
                // Every handled case adds exactly one mission entry with weight 1 and sets
                // MaximumCoordinatedDrones. Cases that can mature also set the experience
                // threshold and add at least one maturation entry.
                case AISubroutineType.Neophyte:
                    MaturityLevel = 1;
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.DefendPlanet, 1, AIPlot.EXP2_Subroutines));

                    MaximumCoordinatedDrones = 10;

                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));

                    // Together with the three entries below, this gives a 40/30/30 split over 100
                    // when EXP2_Subroutines is enabled. Because the threshold is not -1, CanMature
                    // is true.
                    RequiredMaturityExperiencePointsForMaturingOutOfThisType = 21000;
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Attacker, 40, AIPlot.EXP2_Subroutines));
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Defender, 30, AIPlot.EXP2_Subroutines));
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Builder, 30, AIPlot.EXP2_Subroutines));
                    break;
                case AISubroutineType.Attacker:
                    MaturityLevel = 2;
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.AttackPlanet, 1, AIPlot.EXP2_Subroutines));

                    MaximumCoordinatedDrones = 15;

                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                    // Only this tier-II forcefield needs EXP2_AdvancedSubroutines. The other
                    // Attacker modules need only EXP2_Subroutines, so this one drops out of
                    // GetModuleToBuild when advanced subroutines are off.
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_AdvancedSubroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines));

                    // Captain 30 and Besieger 70 share a total of 100, so a roll of 0 to 29 gives
                    // Captain.
                    RequiredMaturityExperiencePointsForMaturingOutOfThisType = 39000;
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Captain, 30, AIPlot.EXP2_Subroutines));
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

                    RequiredMaturityExperiencePointsForMaturingOutOfThisType = 66000;
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Admiral, 1, AIPlot.EXP2_Subroutines));
                    break;
                // Admiral sets no threshold and no maturation entries, so CanMature is false and
                // GetTypeToMatureTo always returns None for it.
                case AISubroutineType.Admiral:
                    MaturityLevel = 4;
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.AttackPlanet, 1, AIPlot.EXP2_Subroutines));
                    MaximumCoordinatedDrones = 25;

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
                    break;
                // Besieger is the only type that both matures and has a drone preference table.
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

                    RequiredMaturityExperiencePointsForMaturingOutOfThisType = 78000;
                    // Both successors need EXP2_AdvancedSubroutines. Without that plot, the total
                    // is 0 and GetTypeToMatureTo returns None despite the 78000 threshold.
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Annihilator, 50, AIPlot.EXP2_AdvancedSubroutines));
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Ninja, 50, AIPlot.EXP2_AdvancedSubroutines));
                    
                    // A weight of 1000 replaces the default 100 for these two ship types, and it
                    // only applies while EXP2_Subroutines is enabled in the caller's dictionary.
                    DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.Bomber, 1000, AIPlot.EXP2_Subroutines));
                    DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBombardment, 1000, AIPlot.EXP2_Subroutines));
                    
                    break;
                // Annihilator and Ninja are end types: neither sets a threshold, and both reuse
                // Besieger's drone preferences.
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
                // Defender's single successor has weight 1, which triggers the total-of-1 shortcut
                // in GetTypeToMatureTo.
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

                    RequiredMaturityExperiencePointsForMaturingOutOfThisType = 30000;
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Stalwart, 1, AIPlot.EXP2_Subroutines));
                    break;
                case AISubroutineType.Stalwart:
                    MaturityLevel = 3;
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.DefendPlanet, 1, AIPlot.EXP2_Subroutines));

                    MaximumCoordinatedDrones = 25;

                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines));

                    RequiredMaturityExperiencePointsForMaturingOutOfThisType = 57000;
                    // Champion is gated by EXP2_AdvancedSubroutines, so a Stalwart gets None from
                    // GetTypeToMatureTo unless that plot is enabled.
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Champion, 1, AIPlot.EXP2_AdvancedSubroutines));
                    break;
                case AISubroutineType.Champion:
                    MaturityLevel = 4;
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.DefendPlanet, 1, AIPlot.EXP2_Subroutines));

                    MaximumCoordinatedDrones = 30;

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
                // Builder-line types add DefenseConstructionModule entries with weight 1 alongside
                // weapon entries with weight 50. When they sit at the same tech level in a slot,
                // the weapon is far more likely to be chosen.
                case AISubroutineType.Builder:
                    MaturityLevel = 2;
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines));

                    MaximumCoordinatedDrones = 20;

                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModule, 1, AIPlot.EXP2_Subroutines));

                    // Craftsman 75 and Nurturer 25 share a total of 100, so a roll of 0 to 74
                    // gives Craftsman.
                    RequiredMaturityExperiencePointsForMaturingOutOfThisType = 27000;
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Craftsman, 75, AIPlot.EXP2_Subroutines));
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Nurturer, 25, AIPlot.EXP2_Subroutines));
                    break;
                case AISubroutineType.Craftsman:
                    MaturityLevel = 3;
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines));

                    MaximumCoordinatedDrones = 22;

                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModule, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleII, 1, AIPlot.EXP2_Subroutines));

                    RequiredMaturityExperiencePointsForMaturingOutOfThisType = 54000;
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

                    RequiredMaturityExperiencePointsForMaturingOutOfThisType = 81000;
                    // The final step of this chain needs EXP2_AdvancedSubroutines, the same as the
                    // Champion, Queen, Annihilator and Ninja steps.
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.MasterBuilder, 1, AIPlot.EXP2_AdvancedSubroutines));
                    break;
                case AISubroutineType.MasterBuilder:
                    MaturityLevel = 5;
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines));

                    MaximumCoordinatedDrones = 26;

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
                // Nurturer-line types take the BuildSubroutineFacility mission and add
                // FacilityConstructionModule entries in place of defense construction ones.
                case AISubroutineType.Nurturer:
                    MaturityLevel = 3;
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.BuildSubroutineFacility, 1, AIPlot.EXP2_Subroutines));

                    MaximumCoordinatedDrones = 25;

                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModule, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleII, 1, AIPlot.EXP2_Subroutines));

                    RequiredMaturityExperiencePointsForMaturingOutOfThisType = 54000;
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Matron, 1, AIPlot.EXP2_Subroutines));
                    break;
                case AISubroutineType.Matron:
                    MaturityLevel = 4;
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.BuildSubroutineFacility, 1, AIPlot.EXP2_Subroutines));

                    MaximumCoordinatedDrones = 30;

                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModule, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleII, 1, AIPlot.EXP2_Subroutines));
                    ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleIII, 1, AIPlot.EXP2_Subroutines));

                    RequiredMaturityExperiencePointsForMaturingOutOfThisType = 81000;
                    // Queen, like MasterBuilder, has MaturityLevel 5, which equals
                    // MAX_MATURITY_LEVEL.
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Queen, 1, AIPlot.EXP2_AdvancedSubroutines));
                    break;
                case AISubroutineType.Queen:
                    MaturityLevel = 5;
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMission.BuildSubroutineFacility, 1, AIPlot.EXP2_Subroutines));

                    MaximumCoordinatedDrones = 35;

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
        }

        /// <summary>
        /// Filled by Initialize in enum order and then sorted. It stays empty until Initialize has
        /// run.
        /// </summary>
        public static readonly List<AISubroutineTypeData> ListOfAll = new List<AISubroutineTypeData>();
        /// <summary>
        /// Keyed by type, with one entry per enum value from None up to but excluding Length. A
        /// lookup before Initialize, or for Length, throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<AISubroutineType, AISubroutineTypeData> Dictionary = new Dictionary<AISubroutineType, AISubroutineTypeData>();

        /// <summary>
        /// Guards Initialize so the static collections are filled only once. It is set before
        /// construction starts, so a constructor that throws still leaves it true.
        /// </summary>
        private static bool HasInitialized = false;
        /// <summary>
        /// Constructs a record for each enum value, stores it in both static collections, then
        /// sorts the list. Each constructor reads Game.ExpansionStatuses and Language.Current, so
        /// both must be ready before this runs.
        /// </summary>
        public static void Initialize()
        {
            if (HasInitialized)
                return;
            HasInitialized = true;

            AISubroutineTypeData NewData;
            // The loop uses integer stepping on the enum, so it visits every integer from None up
            // to Length. This assumes the enum values in that range are contiguous.
            for (AISubroutineType Type = AISubroutineType.None; Type < AISubroutineType.Length; Type += 1)
            {
                NewData = new AISubroutineTypeData(Type);
                AISubroutineTypeData.ListOfAll.Add(NewData);
                AISubroutineTypeData.Dictionary[Type] = NewData;
            }
            // Sorting happens after all records are added. Records created in this loop already
            // arrive in OrderIndex order, so the list's order is unchanged.
            SortList(ListOfAll);
        }

        /// <summary>
        /// Sorts by OrderIndex, then by Name. List.Sort is not stable, but equal keys cannot occur
        /// among records built by Initialize, because each has a distinct OrderIndex.
        /// </summary>
        private static void SortList(List<AISubroutineTypeData> ListToSort)
        {
            ListToSort.Sort(
                delegate(AISubroutineTypeData s1, AISubroutineTypeData s2) 
                {
                    int ByOrderIndex = s1.OrderIndex.CompareTo(s2.OrderIndex);
                    if (ByOrderIndex != 0)
                        return ByOrderIndex;
                    // The Name comparison only matters for records sharing an OrderIndex, which
                    // the Initialize loop does not produce. It uses string.CompareTo, so the
                    // comparison depends on the current culture.
                    return s1.Name.CompareTo(s2.Name);
                } );
        }
    }
}
