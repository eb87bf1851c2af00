/*
 * Runs the in-game statistics window as a set of tabs: scores and performance, a galaxy summary,
 * an objectives list, chat, a reference table of combat matchups, and several live grids for
 * resource flow, military, economy, technology, ships per player and ship types per player.
 * SubclassInit builds every tab's controls once inside a unioned area and files each control under
 * its tab in tabSpecificControls, so SwitchToTab can hide everything and then show one tab.
 * SubclassPreShow refills the dropdowns and picks the opening tab. SubclassPreRender runs per
 * frame and rebuilds only the current tab, at most once per game second or when a dirty flag is
 * set. Each grid keeps a list of comparer delegates: clicking a header moves that column's
 * comparer to the front and flips its direction, and the remaining comparers break ties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This is a singleton, i.e. global variable instance -- to access it, use InGameStatsWindow.Instance
/// </summary>
public class InGameStatsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Built when the type is first used; because the constructor is private, this is the only
    /// instance the shown code creates.
    /// </summary>
    public static InGameStatsWindow Instance = new InGameStatsWindow();
    
    /// <summary>
    /// Restored into WorkingObjectiveColor whenever a new game starts, so colour changes made while
    /// objectives are built do not carry over between games.
    /// </summary>
    private static readonly Color defaultWorkingObjectiveColor = ColorMath.White;

    /// <summary>
    /// The tab SubclassPreShow opens when no other tab has been requested through Show.
    /// </summary>
    private const StatsWindowTab DEFAULT_TAB = StatsWindowTab.Scores;
    /// <summary>
    /// SubclassInit creates tab buttons in enum order and starts a second button row when it
    /// reaches this value. Scores through Reference therefore sit on the first row and
    /// StatsMilitary through StatsTypesByPlayer on the second. Reordering the enum changes which
    /// row a button lands on.
    /// </summary>
    private const StatsWindowTab START_OF_SECOND_TAB_ROW = StatsWindowTab.StatsMilitary;
    private const FontType defaultWorkingObjectiveFontType = FontType.MediumInfo;
    /// <summary>
    /// Page size of the reference grid, counted in data rows below the header. For example, 50
    /// matchups give 50/23 = 2 full pages plus a remainder, so 3 pages.
    /// </summary>
    private const int MAX_ROWS_PER_PAGE = 23;

    //An enum to pull out the individual tabs we wish to show
    public enum StatsWindowTab
    {
        /// <summary>
        /// Each value's integer indexes tabButtons, and its name builds the language key
        /// "StatsWindowTab_Name_" + name. Renaming or reordering a value therefore changes both the
        /// button slot and the caption lookup.
        /// </summary>
        Scores,
        GalaxyStats,
        Objectives,
        Chat,
        Reference,

        StatsMilitary,
        StatsEconomy,
        StatsTechnology,

        ResourceFlowBreakout,
        StatsShipsByPlayer,
        StatsTypesByPlayer,

        /// <summary>
        /// A sentinel, not a tab. It sizes tabButtons and bounds the button-creation loop, so no
        /// button is made for it.
        /// </summary>
        Length
    }

    /// <summary>
    /// Starts at Scores, the enum default, until SwitchToTab changes it. SubclassPreRender checks
    /// this value to decide which tab's data to rebuild.
    /// </summary>
    public StatsWindowTab CurrentTab;

    //The tab we're working on right now
    private StatsWindowTab tabCurrentlyAddingControlsTo = StatsWindowTab.Scores;

    //Put them into a lookup list so we can hide/show them
    private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)StatsWindowTab.Length];
    /// <summary>
    /// Filled only during SubclassInit. ShowElementsForTab indexes it with no ContainsKey check, so
    /// any tab passed to SwitchToTab must have had StartAddingControlsToTab called for it. Each of
    /// the eleven tabs does in SubclassInit.
    /// </summary>
    private Dictionary<StatsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<StatsWindowTab, List<AbstractZenmevelControl>>();

    //For the live data grids
    private int gameSecondOfLastLiveDataGridUpdate = -1;

    //For the explicit open
    private StatsWindowTab externallyRequestedTab = StatsWindowTab.Scores;

    //Resource Flow Breakout Tab
    private ZenmevelLabel liveDataGridPlayerLabel;
    /// <summary>
    /// One player picker shared by the resource-flow, ships-by-player and types-by-player tabs. It
    /// is created after the unioned area, so it is not in tabSpecificControls and
    /// ShowElementsForTab toggles it directly. SubclassPreShow fills it, and a new game clears it
    /// to null.
    /// </summary>
    private ZenmevelSingleSelectDropdown<Player> liveDataGridPlayerSelect;
    /// <summary>
    /// Rebuilt from scratch on each game-second refresh while the resource-flow tab is showing.
    /// Between refreshes it holds the last snapshot.
    /// </summary>
    private readonly List<ResourceFlowBreakoutLineItem> resourceFlowData = new List<ResourceFlowBreakoutLineItem>();
    /// <summary>
    /// Comparers in priority order. Index 0 is the primary sort key and later entries only break
    /// ties. It is empty until a header is clicked, and a new game clears it.
    /// </summary>
    private readonly List<ResourceFlowBreakoutLineItemComparer> resourceFlowDataSorters = new List<ResourceFlowBreakoutLineItemComparer>();
    /// <summary>
    /// Row 0 is the header and data rows start at 1. Refreshes add rows when more are needed but
    /// never remove them; surplus rows are just blanked.
    /// </summary>
    private ZenmevelGrid resourceFlowBreakoutGrid;

    /// <summary>
    /// The order of these values is the ascending order of the Reason column sort. Each name also
    /// builds the language key "ResourceFlowReason_" + name for the displayed text.
    /// </summary>
    private enum ResourceFlowReason
    {
        NormalOperation,
        LowPowerOperation,
        BuyQueue,
        SelfBuilding,
        Assisting,
        Repairing
    }

    /// <summary>
    /// An immutable snapshot of one object's resource flow, taken at refresh time. Later changes to
    /// the object do not show until the next rebuild.
    /// </summary>
    private class ResourceFlowBreakoutLineItem
    {
        public readonly int PlanetNumber;
        public readonly string PlanetName;
        public readonly int FGObjectNumber;
        public readonly ForegroundObjectType FGObjectType;
        public readonly string FGObjectShortName;
        public readonly ResourceFlowReason Reason;
        public readonly FInt MetalRate;
        public readonly FInt CrystalRate;
        public readonly int EnergyRate;

        /// <summary>
        /// Energy is derived from the unit type rather than measured. With the buy queue enabled, a
        /// producer shows production minus use (20 produced, 5 used gives 15) and a non-producer
        /// shows negative use (uses 8 gives -8). With the buy queue disabled, the low-power use is
        /// shown negated.
        /// </summary>
        private ResourceFlowBreakoutLineItem(Planet Planet, ForegroundObject ForegroundObject, ResourceFlowReason Reason, FInt MetalRate, FInt CrystalRate)
        {
            // An object with no current planet still gets a row, labelled "(None)" with planet
            // number -1, so name sorting still has a string to compare.
            if (Planet == null)
            {
                this.PlanetNumber = -1;
                this.PlanetName = "(None)";
            }
            else
            {
                this.PlanetNumber = Planet.PlanetNumber;
                this.PlanetName = Planet.Name;
            }
            // The ForegroundObject is dereferenced without a check, so every caller must pass a
            // non-null object.
            this.FGObjectNumber = ForegroundObject.FGObjectNumber;
            this.FGObjectType = ForegroundObject.Type;
            this.FGObjectShortName = ForegroundObject.UnitData.TypeName;
            this.Reason = Reason;
            this.MetalRate = MetalRate;
            this.CrystalRate = CrystalRate;
            if (ForegroundObject.IsBuyQueueEnabled)
            {
                if (ForegroundObject.UnitData.EnergyProduction > 0)
                    this.EnergyRate = ForegroundObject.UnitData.EnergyProduction - ForegroundObject.UnitData.EnergyUse;
                else
                    this.EnergyRate = -ForegroundObject.UnitData.EnergyUse;
            }
            else
                this.EnergyRate = -ForegroundObject.UnitData.LowPowerEnergyUse;
        }

        /// <summary>
        /// The only way to build a line item, since the constructor is private. It is passed as-is
        /// to the resource-flow list during SubclassPreRender.
        /// </summary>
        public static ResourceFlowBreakoutLineItem Create(Planet Planet, ForegroundObject ForegroundObject, ResourceFlowReason Reason, FInt MetalRate, FInt CrystalRate)
        {
            return new ResourceFlowBreakoutLineItem(Planet, ForegroundObject, Reason, MetalRate, CrystalRate);
        }

        /// <summary>
        /// Sorts with string.CompareTo, which uses the current culture's ordering. Each Descending
        /// variant swaps the operands instead of negating the result.
        /// </summary>
        public static int CompareBy_PlanetName_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Left.PlanetName.CompareTo(Right.PlanetName);
        }
        /// <summary>
        /// Swapping Left and Right reverses the order while keeping equal names equal, so later
        /// comparers in the chain can still break the tie.
        /// </summary>
        public static int CompareBy_PlanetName_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Right.PlanetName.CompareTo(Left.PlanetName);
        }

        /// <summary>
        /// Sorts by the unit type name captured when the row was created.
        /// </summary>
        public static int CompareBy_ForegroundObjectShortName_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Left.FGObjectShortName.CompareTo(Right.FGObjectShortName);
        }
        public static int CompareBy_ForegroundObjectShortName_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Right.FGObjectShortName.CompareTo(Left.FGObjectShortName);
        }

        /// <summary>
        /// Compares the enum's underlying integers, so the order follows the declaration order of
        /// ResourceFlowReason.
        /// </summary>
        public static int CompareBy_Reason_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Left.Reason.CompareTo(Right.Reason);
        }
        public static int CompareBy_Reason_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Right.Reason.CompareTo(Left.Reason);
        }

        /// <summary>
        /// Compares the raw integer representation of the FInt values instead of converting them to
        /// a floating-point type.
        /// </summary>
        public static int CompareBy_MetalRate_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            FInt leftRate = Left.MetalRate;
            return leftRate.RawValue.CompareTo(Right.MetalRate.RawValue);
        }
        /// <summary>
        /// Operands swapped on the raw values gives the descending order.
        /// </summary>
        public static int CompareBy_MetalRate_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            FInt rightRate = Right.MetalRate;
            return rightRate.RawValue.CompareTo(Left.MetalRate.RawValue);
        }

        /// <summary>
        /// Same raw-value comparison as the metal rate, applied to crystal.
        /// </summary>
        public static int CompareBy_CrystalRate_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            FInt leftRate = Left.CrystalRate;
            return leftRate.RawValue.CompareTo(Right.CrystalRate.RawValue);
        }
        public static int CompareBy_CrystalRate_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            FInt rightRate = Right.CrystalRate;
            return rightRate.RawValue.CompareTo(Left.CrystalRate.RawValue);
        }

        /// <summary>
        /// EnergyRate is a plain int, so int.CompareTo is used directly.
        /// </summary>
        public static int CompareBy_EnergyRate_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Left.EnergyRate.CompareTo(Right.EnergyRate);
        }
        public static int CompareBy_EnergyRate_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Right.EnergyRate.CompareTo(Left.EnergyRate);
        }
    }
    /// <summary>
    /// The sorter lists hold static method groups of this type. UpdateComparerList finds an entry
    /// by delegate equality, which matches delegates that wrap the same method.
    /// </summary>
    private delegate int ResourceFlowBreakoutLineItemComparer(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right);

    #region Scores Tab
    /// <summary>
    /// The Scores tab's seven per-column lists are parallel: index i in each list is one row and
    /// shows player slot i. SubclassInit creates ten rows.
    /// </summary>
    private readonly List<ZenmevelLabel> scoresPlayerNameLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerScoreLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerScoreRawLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerColorLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerStatusLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerFPSLabels = new List<ZenmevelLabel>();
    /// <summary>
    /// Buttons rather than labels, so clicking a player's current location jumps the camera there.
    /// </summary>
    private readonly List<ZenmevelButton> scoresPlayerCurrentlyViewingButtons = new List<ZenmevelButton>();
    /// <summary>
    /// Set by other code. When true on the host, a human player's status line also shows the last
    /// turn that player started.
    /// </summary>
    public bool WaitingForPlayersMessageIsShowing;
    #endregion

    #region Galaxy Stats Tab
    /// <summary>
    /// Its entire text is rebuilt on each prerender while the GalaxyStats tab is current.
    /// </summary>
    private ZenmevelLabel galaxyStatsLabel;
    #endregion

    #region Performance stats tab
    /// <summary>
    /// Text and colour are set on every prerender from the current run scale, whichever tab is
    /// showing.
    /// </summary>
    private ZenmevelLabel gameSpeedLabel;
    private ZenmevelLabel gameSpeedAnalysisLabel;
    private ZenmevelLabel performanceModeLabel;
    /// <summary>
    /// Lists PerformanceModeData.List. PrepareForShowingScoresTab selects the active mode in it.
    /// </summary>
    private ZenmevelSingleSelectDropdown<PerformanceModeData> performanceModeSelect;
    #endregion

    #region Objectives tab
    /// <summary>
    /// Holds headers, objective lines and spacers. Each line's click and mouseover behaviour is
    /// stored on the TextLine itself.
    /// </summary>
    private ZenmevelButtonTextlineSet objectivesTextlineSet;
    /// <summary>
    /// Set whenever the Objectives tab prerenders, so other code can tell the player has opened it.
    /// </summary>
    public bool HasViewedObjectives;
    /// <summary>
    /// Set on each prerender while another tab is current and cleared after one rebuild on the
    /// Objectives tab. The list is therefore rebuilt once each time the tab is entered, not every
    /// frame.
    /// </summary>
    private bool objectivesNeedsRefresh;
    /// <summary>
    /// Reset by each section header and set by each line added. This is how a section with no
    /// entries gets its "category complete" line.
    /// </summary>
    private bool haveAddedObjective;
    /// <summary>
    /// Current indent depth while objectives are written. Headers raise it and
    /// EndCurrentObjectivesSection lowers it, so begins and ends must balance.
    /// </summary>
    private int objectiveNestingLevel;
    /// <summary>
    /// Font used by the AddObjectiveLine overloads that take none explicitly.
    /// </summary>
    private FontType WorkingObjectiveFontType = FontType.MediumInfo;
    private Color WorkingObjectiveColor = defaultWorkingObjectiveColor;
    /// <summary>
    /// Points at the line or header just added, so the tooltip and click setters that follow know
    /// which line to decorate.
    /// </summary>
    private TextLine lastAddedObjectiveTextLine;
    #endregion

    #region Chat tab
    /// <summary>
    /// Rebuilt from the GUI manager's local message list when new chat has arrived and the Chat tab
    /// is current.
    /// </summary>
    private ZenmevelButtonTextlineSet chatTextlineSet;
    /// <summary>
    /// Cleared and focused each time the Chat tab is shown, and cleared again after a send.
    /// </summary>
    private ZenmevelTextbox chatTextbox;
    private ZenmevelButton chatSendButton;
    /// <summary>
    /// Set by other code when a chat line arrives. It is consumed only while the Chat tab is
    /// current, so messages that arrive elsewhere show on the next visit.
    /// </summary>
    public bool ChatLineHasComeInSinceLastLogDisplay;
    #endregion

    #region Reference tab
    #region Reference tab controls.
    /// <summary>
    /// The "my" side of every matchup row. Changing it marks the reference data dirty.
    /// </summary>
    private ZenmevelSingleSelectDropdown<ForegroundUnitType> referenceUnitTypeSelect;
    private ZenmevelSingleSelectDropdown<ReferenceMarkFilter> referenceMarkFilterSelect;
    private ZenmevelSingleSelectDropdown<ReferenceScopeFilter> referenceScopeFilterSelect;
    private ZenmevelSingleSelectDropdown<ReferenceCategoryFilter> referenceCategoryFilterSelect;
    /// <summary>
    /// Decides whether each side counts as one ship or a full ship cap in the matchup maths and
    /// labels.
    /// </summary>
    private ZenmevelSingleSelectDropdown<ReferenceComparisonType> referenceComparisonTypeSelect;
    /// <summary>
    /// Row 0 is the header. Data rows 1 to 23 are reused for every page.
    /// </summary>
    private ZenmevelGrid referencePossibleOpponentsGrid;
    private ZenmevelLabel referenceSelectedShipStatsLabel;
    /// <summary>
    /// Zero-based page index. A data refresh resets it to 0, and the arrow buttons move it within 0
    /// to page count minus 1.
    /// </summary>
    private int currentPageOfReferenceResults;
    /// <summary>
    /// Ceiling of the item count divided by MAX_ROWS_PER_PAGE; 0 when there are no items.
    /// </summary>
    private int currentNumberOfReferencePages;
    /// <summary>
    /// The paging buttons and label are created after the unioned area. ShowElementsForTab shows
    /// them only on the Reference tab.
    /// </summary>
    private ZenmevelButton previousReferencePageButton;
    private ZenmevelButton nextReferencePageButton;
    private ZenmevelLabel pagingDescriptionLabel;
    #endregion

    /// <summary>
    /// A one-shot request. SubclassPreShow selects this unit type in the reference dropdown and
    /// then resets the field to None.
    /// </summary>
    public ForegroundObjectType ReferenceTabShouldUseThisTypeOnNextOpen = ForegroundObjectType.None;

    #region Reference tab options.
    /// <summary>
    /// The ShipsInMySelection through HostileShipsInTheGalaxy entries read live game state in
    /// FillEligibleForegroundObjectTypes. Names also build the "ReferenceScope_" language keys, and
    /// Length bounds the dropdown list.
    /// </summary>
    private enum ReferenceScopeFilter
    {
        NoFilter,
        ShipsInMySelection,
        MyShipsOnThisPlanet,
        FriendlyShipsOnThisPlanet,
        HostileShipsOnThisPlanet,
        MyShipsInTheGalaxy,
        FriendlyShipsInTheGalaxy,
        HostileShipsInTheGalaxy,
        ShipsICanBuild,
        ShipsICanBuildOrUnlock,
        Length
    }

    /// <summary>
    /// MarkI to MarkV match ShipLevel 1 to 5, and NoMarkShips matches ShipLevel 0 in
    /// RefreshPossibleOpponentsData.
    /// </summary>
    private enum ReferenceMarkFilter
    {
        NoFilter,
        MarkIShips,
        MarkIIShips,
        MarkIIIShips,
        MarkIVShips,
        MarkVShips,
        NoMarkShips,

        Length
    }

    /// <summary>
    /// Applied after the mark and scope filters. Names build the "ReferenceCategory_" language
    /// keys.
    /// </summary>
    private enum ReferenceCategoryFilter
    {
        NoFilter,
        NonCombatants,
        NonWarheadCombatants,
        FleetShips,
        Starships,
        Turrets,
        Warheads,

        Length
    }

    /// <summary>
    /// The first word names the selected unit's side and the second the opponent's. "Cap" makes
    /// that side count as its EffectiveShipCap, but only if the unit uses a ship cap.
    /// </summary>
    private enum ReferenceComparisonType
    {
        OneVsOne,
        CapVsOne,
        OneVsCap,
        CapVsCap,

        Length
    }
    #endregion

    #region Reference tab data grid line items.
    /// <summary>
    /// The declaration order makes an ascending result sort list wins first, then draws, then
    /// losses. Names also build the "ReferenceComparisonResultType_" language keys.
    /// </summary>
    private enum ReferenceComparisonResultType
    {
        Win,
        Draw,
        Loss
    }

    /// <summary>
    /// One row of the reference grid: the selected unit ("My") against one eligible opponent type,
    /// seen in both directions. A struct, so every copy taken from the list is independent.
    /// </summary>
    private struct ReferenceCombatMatchupLineItem
    {
        public ForegroundObjectType MyType;
        public string MyTypeShortName;
        public int MyShipCount;
        public ForegroundObjectType OpponentType;
        public string OpponentTypeShortName;
        public int OpponentShipCount;

        public bool MyCanHitOpponent;
        public int MyShotsPerSalvo;
        public FInt MyShotsPerSecond;
        public FInt MyToOpponent_Multiplier;
        public int MyToOpponent_ActualDamage;
        public int MyToOpponent_ShotsToKill;
        public FInt MyToOpponent_SecondsToKill;

        public bool OpponentCanHitMy;
        public int OpponentShotsPerSalvo;
        public FInt OpponentShotsPerSecond;
        public FInt OpponentToMy_Multiplier;
        public int OpponentToMy_ActualDamage;
        public int OpponentToMy_ShotsToKill;
        public FInt OpponentToMy_SecondsToKill;

        public ReferenceComparisonResultType ResultType;

        /// <summary>
        /// Fills both directions with the same formulas, roles swapped. Damage each way comes from
        /// the target's prototype given the attacker. A damage of zero is raised to 1 so divisions
        /// stay defined. A side that cannot hit, or has a zero recharge time, gets -1 for shots per
        /// second and seconds to kill; a side that cannot hit also gets -1 shots to kill. The
        /// result compares the two kill times.
        /// </summary>
        public static ReferenceCombatMatchupLineItem Create(ForegroundUnitType MyUnitData, ForegroundUnitType OpponentUnitData, ReferenceComparisonType ComparisonType)
        {
            ReferenceCombatMatchupLineItem Result = new ReferenceCombatMatchupLineItem();

            #region my stuff.
            Result.MyType = MyUnitData.Type;
            // A side counts as a single ship if the unit ignores ship caps or the comparison puts
            // "One" on that side. For example, CapVsOne against a capped unit with an effective
            // cap of 30 gives a count of 30 and the label "Name (30)".
            if (!MyUnitData.UsesShipCap || ComparisonType == ReferenceComparisonType.OneVsOne || ComparisonType == ReferenceComparisonType.OneVsCap)
            {
                Result.MyTypeShortName = MyUnitData.TypeName;
                Result.MyShipCount = 1;
            }
            else
            {
                Result.MyTypeShortName = MyUnitData.TypeName + " (" + MyUnitData.EffectiveShipCap + ")";
                Result.MyShipCount = MyUnitData.EffectiveShipCap;
            }
            #endregion

            #region opponent stuff.
            Result.OpponentType = OpponentUnitData.Type;
            // Mirror of the rule above for the opponent: only OneVsCap and CapVsCap use its cap.
            if (!OpponentUnitData.UsesShipCap || ComparisonType == ReferenceComparisonType.OneVsOne || ComparisonType == ReferenceComparisonType.CapVsOne)
            {
                Result.OpponentTypeShortName = OpponentUnitData.TypeName;
                Result.OpponentShipCount = 1;
            }
            else
            {
                Result.OpponentTypeShortName = OpponentUnitData.TypeName + " (" + OpponentUnitData.EffectiveShipCap + ")";
                Result.OpponentShipCount = OpponentUnitData.EffectiveShipCap;
            }
            #endregion

            // Indexed without a ContainsKey check, so both unit types must have prototypes.
            // Callers take them from FgPrototypes.
            ForegroundObject MyFgType = DatabaseContent.FgPrototypes[MyUnitData.Type];
            ForegroundObject OpponentFgType = DatabaseContent.FgPrototypes[OpponentUnitData.Type];

            #region my stuff again.
            // UnhittableTypes is indexed by the target type's integer value. True there means the
            // attacker cannot damage that target at all.
            Result.MyCanHitOpponent = !MyUnitData.UnhittableTypes[(int) OpponentUnitData.Type];
            if (Result.MyCanHitOpponent)
            {
                // Called on the target with the attacker as argument. The opposite direction below
                // reverses the roles.
                Result.MyToOpponent_Multiplier = OpponentUnitData.GetAttackBonusAgainstThis(MyUnitData);
                Result.MyToOpponent_ActualDamage = OpponentFgType.GetAttackPowerAgainstThis(MyFgType);
                // Raising zero damage to 1 avoids division by zero. A unit that can hit but does
                // no damage therefore needs as many shots as the target has health.
                if (Result.MyToOpponent_ActualDamage == 0)
                    Result.MyToOpponent_ActualDamage = 1;
                // Ceiling of health divided by damage per shot. For example, 1000 health against
                // 300 damage gives 3.33, which rounds up to 4 shots.
                Result.MyToOpponent_ShotsToKill = (int)Math.Ceiling(((FInt)OpponentUnitData.MaxHealth / (FInt)Result.MyToOpponent_ActualDamage).ToDoubleNonSim());
                // Each beam fires the primary shot plus each secondary shot. For example, 2 beams
                // with 1 secondary shot give 2 × 2 = 4 shots per salvo.
                Result.MyShotsPerSalvo = MyUnitData.BeamWeaponWidthInBeams * (1 + MyUnitData.NumberSecondaryShots);
                // A zero recharge time would divide by zero, so that case takes the -1 sentinel
                // branch instead.
                if (MyUnitData.AttackRechargeSeconds != 0)
                {
                    // Shots per second for the whole group. For example, 4 shots per salvo × 1
                    // ship / 2 s recharge gives 2.
                    Result.MyShotsPerSecond = (FInt)(Result.MyShotsPerSalvo * Result.MyShipCount) / (FInt)MyUnitData.AttackRechargeSeconds;
                    // Keeps the divisor of the next line from being zero.
                    if (Result.MyShotsPerSecond == Mat.Zero)
                        Result.MyShotsPerSecond = Mat.One;
                    // Shots needed for all opposing ships divided by the group's fire rate. For
                    // example, 4 shots × 1 ship / 2 per second gives 2 seconds.
                    Result.MyToOpponent_SecondsToKill = (FInt)(Result.MyToOpponent_ShotsToKill * Result.OpponentShipCount) / Result.MyShotsPerSecond;
                }
                else
                {
                    // -1 marks "no value". The display leaves such cells blank and the comparers
                    // sort them last.
                    Result.MyShotsPerSecond = Mat.NegativeOne;
                    Result.MyToOpponent_SecondsToKill = Mat.NegativeOne;
                }
            }
            else
            {
                // With no hits possible, shots to kill is -1 and the multiplier and damage are
                // zero, so these rows show 0 for damage and blanks for the kill figures.
                Result.MyShotsPerSalvo = 0;
                Result.MyShotsPerSecond = Mat.NegativeOne;
                Result.MyToOpponent_Multiplier = Mat.Zero;
                Result.MyToOpponent_ActualDamage = 0;
                Result.MyToOpponent_ShotsToKill = -1;
                Result.MyToOpponent_SecondsToKill = Mat.NegativeOne;
            }
            #endregion

            #region opponents stuff.
            // Mirror of the block above: the opponent attacking the selected unit.
            Result.OpponentCanHitMy = !OpponentUnitData.UnhittableTypes[(int) MyUnitData.Type];
            if (Result.OpponentCanHitMy)
            {
                // Roles swapped: the selected unit's data is asked for the opponent's bonus
                // against it.
                Result.OpponentToMy_Multiplier = MyUnitData.GetAttackBonusAgainstThis(OpponentUnitData);
                Result.OpponentToMy_ActualDamage = MyFgType.GetAttackPowerAgainstThis(OpponentFgType);
                if (Result.OpponentToMy_ActualDamage == 0)
                    Result.OpponentToMy_ActualDamage = 1;
                Result.OpponentToMy_ShotsToKill = (int)Math.Ceiling(((FInt)MyUnitData.MaxHealth / (FInt)Result.OpponentToMy_ActualDamage).ToDoubleNonSim());
                Result.OpponentShotsPerSalvo = OpponentUnitData.BeamWeaponWidthInBeams * (1 + OpponentUnitData.NumberSecondaryShots);
                if (OpponentUnitData.AttackRechargeSeconds != 0)
                {
                    Result.OpponentShotsPerSecond = (FInt)(Result.OpponentShotsPerSalvo * Result.OpponentShipCount) / (FInt)OpponentUnitData.AttackRechargeSeconds;
                    if (Result.OpponentShotsPerSecond == Mat.Zero)
                        Result.OpponentShotsPerSecond = Mat.One;
                    Result.OpponentToMy_SecondsToKill = (FInt)(Result.OpponentToMy_ShotsToKill * Result.MyShipCount) / Result.OpponentShotsPerSecond;
                }
                else
                {
                    Result.OpponentShotsPerSecond = Mat.NegativeOne;
                    Result.OpponentToMy_SecondsToKill = Mat.NegativeOne;
                }
            }
            else
            {
                Result.OpponentShotsPerSalvo = 0;
                Result.OpponentShotsPerSecond = Mat.NegativeOne;
                Result.OpponentToMy_Multiplier = Mat.Zero;
                Result.OpponentToMy_ActualDamage = 0;
                Result.OpponentToMy_ShotsToKill = -1;
                Result.OpponentToMy_SecondsToKill = Mat.NegativeOne;
            }
            #endregion

            #region resultType.
            // Zero or less means "cannot kill". If neither side can kill it is a draw, and if only
            // the opponent can it is a loss.
            if (Result.MyToOpponent_SecondsToKill <= Mat.Zero)
            {
                if (Result.OpponentToMy_SecondsToKill <= Mat.Zero)
                    Result.ResultType = ReferenceComparisonResultType.Draw;
                else
                    Result.ResultType = ReferenceComparisonResultType.Loss;
            }
            else
            {
                // Only the selected unit can kill, so it is a win.
                if (Result.OpponentToMy_SecondsToKill <= Mat.Zero)
                    Result.ResultType = ReferenceComparisonResultType.Win;
                else
                {
                    // Both can kill, so the shorter time wins. For example, 2 s against 5 s is a
                    // win and equal times are a draw.
                    if (Result.MyToOpponent_SecondsToKill == Result.OpponentToMy_SecondsToKill)
                        Result.ResultType = ReferenceComparisonResultType.Draw;
                    else if (Result.MyToOpponent_SecondsToKill < Result.OpponentToMy_SecondsToKill)
                        Result.ResultType = ReferenceComparisonResultType.Win;
                    else
                        Result.ResultType = ReferenceComparisonResultType.Loss;
                }
            }
            #endregion

            return Result;
        }

        /// <summary>
        /// Sorts by the opponent's label, which includes " (cap)" when the cap applies, with
        /// culture-sensitive string comparison.
        /// </summary>
        public static int CompareBy_Opponent_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.OpponentTypeShortName.CompareTo(Right.OpponentTypeShortName);
        }
        public static int CompareBy_Opponent_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.OpponentTypeShortName.CompareTo(Left.OpponentTypeShortName);
        }
        
        /// <summary>
        /// Compares FInt values through their own CompareTo.
        /// </summary>
        public static int CompareBy_MyToOpponent_Multiplier_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.MyToOpponent_Multiplier.CompareTo(Right.MyToOpponent_Multiplier);
        }
        public static int CompareBy_MyToOpponent_Multiplier_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.MyToOpponent_Multiplier.CompareTo(Left.MyToOpponent_Multiplier);
        }

        /// <summary>
        /// Plain int comparison of the damage per shot.
        /// </summary>
        public static int CompareBy_MyToOpponent_ActualDamage_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.MyToOpponent_ActualDamage.CompareTo(Right.MyToOpponent_ActualDamage);
        }
        public static int CompareBy_MyToOpponent_ActualDamage_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.MyToOpponent_ActualDamage.CompareTo(Left.MyToOpponent_ActualDamage);
        }
        
        /// <summary>
        /// -1 ("cannot hit") is pushed to the end in both directions. Ascending [3, -1, 1] becomes
        /// [1, 3, -1], and the descending variant gives [3, 1, -1]. Two -1 values compare equal
        /// through the final CompareTo.
        /// </summary>
        public static int CompareBy_MyToOpponent_ShotsToKill_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.MyToOpponent_ShotsToKill == -1 && Right.MyToOpponent_ShotsToKill != -1)
                return 1;
            if (Right.MyToOpponent_ShotsToKill == -1 && Left.MyToOpponent_ShotsToKill != -1)
                return -1;
            return Left.MyToOpponent_ShotsToKill.CompareTo(Right.MyToOpponent_ShotsToKill);
        }
        /// <summary>
        /// Same handling of the -1 sentinel as the ascending variant. Only real values are
        /// reversed.
        /// </summary>
        public static int CompareBy_MyToOpponent_ShotsToKill_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.MyToOpponent_ShotsToKill == -1 && Right.MyToOpponent_ShotsToKill != -1)
                return 1;
            if (Right.MyToOpponent_ShotsToKill == -1 && Left.MyToOpponent_ShotsToKill != -1)
                return -1;
            return Right.MyToOpponent_ShotsToKill.CompareTo(Left.MyToOpponent_ShotsToKill);
        }

        /// <summary>
        /// Mat.NegativeOne marks "no kill time" and is pushed after real times, whichever way the
        /// column is sorted.
        /// </summary>
        public static int CompareBy_MyToOpponent_SecondsToKill_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.MyToOpponent_SecondsToKill == Mat.NegativeOne && Right.MyToOpponent_SecondsToKill != Mat.NegativeOne)
                return 1;
            if (Right.MyToOpponent_SecondsToKill == Mat.NegativeOne && Left.MyToOpponent_SecondsToKill != Mat.NegativeOne)
                return -1;
            return Left.MyToOpponent_SecondsToKill.CompareTo(Right.MyToOpponent_SecondsToKill);
        }
        /// <summary>
        /// Sentinel rows stay last while real times run from largest to smallest.
        /// </summary>
        public static int CompareBy_MyToOpponent_SecondsToKill_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.MyToOpponent_SecondsToKill == Mat.NegativeOne && Right.MyToOpponent_SecondsToKill != Mat.NegativeOne)
                return 1;
            if (Right.MyToOpponent_SecondsToKill == Mat.NegativeOne && Left.MyToOpponent_SecondsToKill != Mat.NegativeOne)
                return -1;
            return Right.MyToOpponent_SecondsToKill.CompareTo(Left.MyToOpponent_SecondsToKill);
        }

        /// <summary>
        /// The order follows ReferenceComparisonResultType: Win, Draw, Loss.
        /// </summary>
        public static int CompareBy_ResultType_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.ResultType.CompareTo(Right.ResultType);
        }
        public static int CompareBy_ResultType_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.ResultType.CompareTo(Left.ResultType);
        }
        
        /// <summary>
        /// The opponent-to-me columns reuse the same comparison patterns as the my-to-opponent
        /// columns.
        /// </summary>
        public static int CompareBy_OpponentToMy_Multiplier_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.OpponentToMy_Multiplier.CompareTo(Right.OpponentToMy_Multiplier);
        }
        public static int CompareBy_OpponentToMy_Multiplier_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.OpponentToMy_Multiplier.CompareTo(Left.OpponentToMy_Multiplier);
        }
        
        public static int CompareBy_OpponentToMy_ActualDamage_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.OpponentToMy_ActualDamage.CompareTo(Right.OpponentToMy_ActualDamage);
        }
        public static int CompareBy_OpponentToMy_ActualDamage_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.OpponentToMy_ActualDamage.CompareTo(Left.OpponentToMy_ActualDamage);
        }
        
        /// <summary>
        /// Uses the same -1-last rule as the my-to-opponent shots column.
        /// </summary>
        public static int CompareBy_OpponentToMy_ShotsToKill_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.OpponentToMy_ShotsToKill == -1 && Right.OpponentToMy_ShotsToKill != -1)
                return 1;
            if (Right.OpponentToMy_ShotsToKill == -1 && Left.OpponentToMy_ShotsToKill != -1)
                return -1;
            return Left.OpponentToMy_ShotsToKill.CompareTo(Right.OpponentToMy_ShotsToKill);
        }
        public static int CompareBy_OpponentToMy_ShotsToKill_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.OpponentToMy_ShotsToKill == -1 && Right.OpponentToMy_ShotsToKill != -1)
                return 1;
            if (Right.OpponentToMy_ShotsToKill == -1 && Left.OpponentToMy_ShotsToKill != -1)
                return -1;
            return Right.OpponentToMy_ShotsToKill.CompareTo(Left.OpponentToMy_ShotsToKill);
        }

        /// <summary>
        /// NegativeOne sorts last in both directions, as in the my-to-opponent version.
        /// </summary>
        public static int CompareBy_OpponentToMy_SecondsToKill_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.OpponentToMy_SecondsToKill == Mat.NegativeOne && Right.OpponentToMy_SecondsToKill != Mat.NegativeOne)
                return 1;
            if (Right.OpponentToMy_SecondsToKill == Mat.NegativeOne && Left.OpponentToMy_SecondsToKill != Mat.NegativeOne)
                return -1;
            return Left.OpponentToMy_SecondsToKill.CompareTo(Right.OpponentToMy_SecondsToKill);
        }
        public static int CompareBy_OpponentToMy_SecondsToKill_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.OpponentToMy_SecondsToKill == Mat.NegativeOne && Right.OpponentToMy_SecondsToKill != Mat.NegativeOne)
                return 1;
            if (Right.OpponentToMy_SecondsToKill == Mat.NegativeOne && Left.OpponentToMy_SecondsToKill != Mat.NegativeOne)
                return -1;
            return Right.OpponentToMy_SecondsToKill.CompareTo(Left.OpponentToMy_SecondsToKill);
        }
    }
    /// <summary>
    /// The reference grid's sorter list stores delegates of this type, and the reference
    /// UpdateComparerList overload is chosen by it.
    /// </summary>
    private delegate int ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right);
    /// <summary>
    /// The full filtered matchup list for every page. The display shows a 23-row slice starting at
    /// the current page.
    /// </summary>
    private readonly List<ReferenceCombatMatchupLineItem> referencePossibleOpponentsData = new List<ReferenceCombatMatchupLineItem>();
    /// <summary>
    /// Primary sort key at index 0. SubclassInit seeds it with ascending opponent name, and a new
    /// game clears it.
    /// </summary>
    private readonly List<ReferenceCombatMatchupLineItemComparer> referencePossibleOpponentsSorters = new List<ReferenceCombatMatchupLineItemComparer>();
    /// <summary>
    /// A reusable scratch list, cleared and refilled by each data refresh so no new list is
    /// allocated.
    /// </summary>
    private readonly List<ForegroundObjectType> RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes = new List<ForegroundObjectType>();
    /// <summary>
    /// A data refresh reruns all filters and matchup maths, resets paging, and refreshes the
    /// display too.
    /// </summary>
    private bool referencePossibleOpponentsDataNeedsRefresh;
    /// <summary>
    /// Set by sort or page changes. It re-sorts the existing data and redraws the visible page
    /// without recomputing matchups.
    /// </summary>
    private bool referencePossibleOpponentsDisplayNeedsRefresh;
    #endregion
    #endregion

    #region Stats Military Tab
    #region Stats Military Grid: Data And Comparers
    /// <summary>
    /// A per-player copy of the Player.Stats counters, taken at refresh time so sorting and drawing
    /// read a stable snapshot.
    /// </summary>
    private struct StatsMilitaryLineItem
    {
        //name
        public PlayerType PlayerType;
        public string PlayerName;
        //kill-to-loss ratio
        public int KillToLossRatio;
        public int TotalShipsKilled;    //kills
        public int TotalShipsLost;      //losses
        public int TotalShipsBuilt;
        public int PercentSurvivingShips; //survival rate
        public int TotalShipsSold;
        public int TotalShipsGiven;
        public int TotalShipsReceived;
        public int TotalShipsReclaimed;     //reclaim count
        public int MilitaryShipsBuilt;
        public int MilitaryShipsKilled;
        public int MilitaryShipsLost;
        public int DefensiveShipsBuilt;
        public int DefensiveShipsKilled;
        public int DefensiveShipsLost;
        public int EconomicShipsBuilt;
        public int EconomicShipsKilled;
        public int EconomicShipsLost;

        /// <summary>
        /// A plain field-by-field copy. AI rows still copy every field, but the grid replaces
        /// several of them with N/A when drawing.
        /// </summary>
        public static StatsMilitaryLineItem Create(Player Player)
        {
            StatsMilitaryLineItem Result = new StatsMilitaryLineItem();

            Result.PlayerType = Player.Type;
            Result.PlayerName = Player.Name;
            //kill-to-loss ratio
            Result.KillToLossRatio = Player.Stats.KillToLossRatio;
            Result.TotalShipsKilled = Player.Stats.TotalShipsKilled;
            Result.TotalShipsLost = Player.Stats.TotalShipsLost;
            Result.TotalShipsBuilt = Player.Stats.TotalShipsBuilt;
            Result.PercentSurvivingShips = Player.Stats.PercentSurvivingShips;
            Result.TotalShipsSold = Player.Stats.TotalShipsSold;
            Result.TotalShipsGiven = Player.Stats.TotalShipsGiven;
            Result.TotalShipsReceived = Player.Stats.TotalShipsReceived;
            Result.TotalShipsReclaimed = Player.Stats.TotalShipsReclaimed;
            Result.MilitaryShipsBuilt = Player.Stats.MilitaryShipsBuilt;
            Result.MilitaryShipsKilled = Player.Stats.MilitaryShipsKilled;
            Result.MilitaryShipsLost = Player.Stats.MilitaryShipsLost;
            Result.DefensiveShipsBuilt = Player.Stats.DefensiveShipsBuilt;
            Result.DefensiveShipsKilled = Player.Stats.DefensiveShipsKilled;
            Result.DefensiveShipsLost = Player.Stats.DefensiveShipsLost;
            Result.EconomicShipsBuilt = Player.Stats.EconomicShipsBuilt;
            Result.EconomicShipsKilled = Player.Stats.EconomicShipsKilled;
            Result.EconomicShipsLost = Player.Stats.EconomicShipsLost;

            return Result;
        }
    }

    private delegate int StatsMilitaryLineItemComparer(StatsMilitaryLineItem Left, StatsMilitaryLineItem Right);
    
    private readonly List<StatsMilitaryLineItem> statsMilitaryData = new List<StatsMilitaryLineItem>();
    private readonly List<StatsMilitaryLineItemComparer> statsMilitarySorters = new List<StatsMilitaryLineItemComparer>();
    #endregion

    #region Grid: Own Control
    private ZenmevelGrid statsMilitaryGrid;
    #endregion
    #endregion

    #region Stats Economy Tab
    #region Stats Economy Grid: Data / Comparers
    /// <summary>
    /// Totals use long. The net values are computed here as gathered minus spent and can be
    /// negative when more was spent than gathered.
    /// </summary>
    private struct StatsEconomyLineItem
    {
        //name
        public PlayerType PlayerType;
        public string PlayerName;
        public long MetalGatheredTotal;             //metal gathered
        public long MetalSpentTotal;                //metal spent
        public long MetalNet;                       //metal total
        public int BestMetalRate;                  //metal parts/s
        public int LastMetalHarvesterCount; //metal harvesters
        public long CrystalGatheredTotal;           //crystal gathered
        public long CrystalSpentTotal;              //crystal spent
        public long CrystalNet;                     //crystal total
        public int BestCrystalRate;                //crystal parts/s
        public int LastCrystalHarvesterCount;//crystal harvesters
        public long KnowledgeGathered;
        public long KnowledgeSpent;
        public long KnowledgeNet;
        public int BestKnowledgeRate;

        /// <summary>
        /// The harvester counts come from the Player object itself rather than Player.Stats.
        /// </summary>
        public static StatsEconomyLineItem Create(Player Player)
        {
            StatsEconomyLineItem Result = new StatsEconomyLineItem();

            Result.PlayerType = Player.Type;
            Result.PlayerName = Player.Name;
            Result.MetalGatheredTotal = Player.Stats.MetalGatheredTotal;
            Result.MetalSpentTotal = Player.Stats.MetalSpentTotal;
            Result.MetalNet = Player.Stats.MetalGatheredTotal - Player.Stats.MetalSpentTotal;
            Result.BestMetalRate = Player.Stats.BestMetalRate;
            Result.LastMetalHarvesterCount = Player.LastMetalHarvesterCount;
            Result.CrystalGatheredTotal = Player.Stats.CrystalGatheredTotal;
            Result.CrystalSpentTotal = Player.Stats.CrystalSpentTotal;
            Result.CrystalNet = Player.Stats.CrystalGatheredTotal - Player.Stats.CrystalSpentTotal;
            Result.BestCrystalRate = Player.Stats.BestCrystalRate;
            Result.LastCrystalHarvesterCount = Player.LastCrystalHarvesterCount;
            Result.KnowledgeGathered = Player.Stats.KnowledgeGathered;
            Result.KnowledgeSpent = Player.Stats.KnowledgeSpent;
            Result.KnowledgeNet = Player.Stats.KnowledgeGathered - Player.Stats.KnowledgeSpent;
            Result.BestKnowledgeRate = Player.Stats.BestKnowledgeRate;

            return Result;
        }
    }

    private delegate int StatsEconomyLineItemComparer(StatsEconomyLineItem Left, StatsEconomyLineItem Right);
    private readonly List<StatsEconomyLineItem> statsEconomyData = new List<StatsEconomyLineItem>();
    private readonly List<StatsEconomyLineItemComparer> statsEconomySorters = new List<StatsEconomyLineItemComparer>();
    #endregion

    #region Grid: Own Controls
    private ZenmevelGrid statsEconomyGrid;
    #endregion
    #endregion

    #region Stats Technology Tab
    #region Stats Technology Grid: Data And Comparers
    /// <summary>
    /// One tech and the time at which each player unlocked it. -1 marks a player who has not
    /// unlocked it, and the grid shows -1 as a blank cell.
    /// </summary>
    private struct StatsTechnologyLineItem
    {
        public string TechName;
        public int[] TechUnlockTimes;            //time since game start when tech is complete

        /// <summary>
        /// The array has one slot per player in the array passed in. Each slot is written at that
        /// player's Number, not at the loop index.
        /// </summary>
        public static StatsTechnologyLineItem Create(Tech Tech, Player[] PlayerArray)
        {
            StatsTechnologyLineItem Result = new StatsTechnologyLineItem();

            Result.TechName = Tech.NameFull;
            Result.TechUnlockTimes = new int[PlayerArray.Length];
            for (int i = 0; i < Result.TechUnlockTimes.Length; i++)
            {
                Player Player = PlayerArray[i];
                if (Player.Stats.TechTimes.ContainsKey(Tech.Type))
                    Result.TechUnlockTimes[Player.Number] = Player.Stats.TechTimes[Tech.Type];
                else
                    Result.TechUnlockTimes[Player.Number] = -1;
            }

            return Result;
        }
    }

    #region Comparison functions.
    private delegate int StatsTechnologyLineItemComparer(StatsTechnologyLineItem Left, StatsTechnologyLineItem Right);
    private readonly List<StatsTechnologyLineItem> statsTechnologyData = new List<StatsTechnologyLineItem>();
    private readonly List<StatsTechnologyLineItemComparer> statsTechnologySorters = new List<StatsTechnologyLineItemComparer>();
    #endregion
    #endregion

    #region Grid: Own Controls
    private ZenmevelGrid statsTechnologyGrid;
    #endregion
    #endregion

    #region Stats Ships By Player Tab
    #region Stats Ships By Player Grid: Data And Comparers
    /// <summary>
    /// Counts for one unit type and one player. A type missing from a stats dictionary counts as
    /// zero.
    /// </summary>
    private struct StatsShipsByPlayerLineItem
    {
        public string ObjectTypeName;
        public int Built;
        public int Killed;
        public int Lost;
        public int KilledBy;

        public static StatsShipsByPlayerLineItem Create(ForegroundUnitType UnitType, Player Player)
        {
            StatsShipsByPlayerLineItem Result = new StatsShipsByPlayerLineItem();

            Result.ObjectTypeName = UnitType.TypeName;
            if (Player.Stats.ShipsBuilt.ContainsKey(UnitType.Type))
                Result.Built = Player.Stats.ShipsBuilt[UnitType.Type];
            else
                Result.Built = 0;
            if (Player.Stats.ShipsKilled.ContainsKey(UnitType.Type))
                Result.Killed = Player.Stats.ShipsKilled[UnitType.Type];
            else
                Result.Killed = 0;
            if (Player.Stats.ShipsLost.ContainsKey(UnitType.Type))
                Result.Lost = Player.Stats.ShipsLost[UnitType.Type];
            else
                Result.Lost = 0;
            if (Player.Stats.ShipsKilledBy.ContainsKey(UnitType.Type))
                Result.KilledBy = Player.Stats.ShipsKilledBy[UnitType.Type];
            else
                Result.KilledBy = 0;

            return Result;
        }
    }

    #region Comparison functions.
    private delegate int StatsShipsByPlayerLineItemComparer(StatsShipsByPlayerLineItem Left, StatsShipsByPlayerLineItem Right);
    private readonly List<StatsShipsByPlayerLineItem> statsShipsByPlayerData = new List<StatsShipsByPlayerLineItem>();
    private readonly List<StatsShipsByPlayerLineItemComparer> statsShipsByPlayerSorters = new List<StatsShipsByPlayerLineItemComparer>();
    #endregion

    #region Grid: Own Controls
    private ZenmevelGrid statsShipsByPlayerGrid;
    #endregion
    #endregion
    #endregion

    #region Stats Types By Player Tab
    #region Stats Types By Player Grid: Data & Comparers
    /// <summary>
    /// A class rather than a struct because SubclassPreRender adds to rows while they sit in a
    /// list. With a struct, statsTypesByPlayerData[i].AddDataFrom would change a copy and the list
    /// would keep the old totals.
    /// </summary>
    private class StatsTypesByPlayerLineItem
    {
        public string ShipTypeName;
        public ShipType ShipType;
        public int Built;
        public int Killed;
        public int Lost;
        public int KilledBy;

        /// <summary>
        /// Only sets the ShipType group and zeroed counters. The caller adds the first unit type's
        /// numbers with AddDataFrom.
        /// </summary>
        public static StatsTypesByPlayerLineItem Create(ForegroundUnitType UnitType)
        {
            StatsTypesByPlayerLineItem Result = new StatsTypesByPlayerLineItem();

            Result.ShipTypeName = ShipTypeData.Dictionary[UnitType.ShipType].Name;
            Result.ShipType = UnitType.ShipType;
            Result.Built = 0;
            Result.Killed = 0;
            Result.Lost = 0;
            Result.KilledBy = 0;

            return Result;
        }

        /// <summary>
        /// Adds one unit type's counters to this ShipType group. Dictionary keys that are missing
        /// add nothing.
        /// </summary>
        public void AddDataFrom(ForegroundUnitType UnitType, Player Player)
        {
            if (Player.Stats.ShipsBuilt.ContainsKey(UnitType.Type))
                Built += Player.Stats.ShipsBuilt[UnitType.Type];
            if (Player.Stats.ShipsKilled.ContainsKey(UnitType.Type))
                Killed += Player.Stats.ShipsKilled[UnitType.Type];
            if (Player.Stats.ShipsLost.ContainsKey(UnitType.Type))
                Lost += Player.Stats.ShipsLost[UnitType.Type];
            if (Player.Stats.ShipsKilledBy.ContainsKey(UnitType.Type))
                KilledBy += Player.Stats.ShipsKilledBy[UnitType.Type];
        }
    }

    #region Comparison functions.
    private delegate int StatsTypesByPlayerLineItemComparer(StatsTypesByPlayerLineItem Left, StatsTypesByPlayerLineItem Right);
    private readonly List<StatsTypesByPlayerLineItem> statsTypesByPlayerData = new List<StatsTypesByPlayerLineItem>();
    private readonly List<StatsTypesByPlayerLineItemComparer> statsTypesByPlayerSorters = new List<StatsTypesByPlayerLineItemComparer>();
    #endregion
    #endregion

    #region Grid: Own Controls
    private ZenmevelGrid statsTypesByPlayerGrid;
    #endregion
    #endregion

    /// <summary>
    /// A bottom-tier window that cannot be dragged and hides the game HUD while it is shown.
    /// </summary>
    private InGameStatsWindow() : base(WindowOrderTier.Bottom)
    {
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }

    /// <summary>
    /// Clears per-game state so nothing from the previous game is shown. Setting the dropdown items
    /// to null drops references to old players and unit types, and the dirty flags are cleared
    /// because there is nothing to show until SubclassPreShow fills things in. Only the
    /// resource-flow and reference sorter lists are cleared here, so the other grids keep their
    /// sort order.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        if (this.liveDataGridPlayerSelect != null)
            this.liveDataGridPlayerSelect.SetItems(null);
        if (this.referenceUnitTypeSelect != null)
            this.referenceUnitTypeSelect.SetItems(null);
        WaitingForPlayersMessageIsShowing = false;
        ChatLineHasComeInSinceLastLogDisplay = false;
        ReferenceTabShouldUseThisTypeOnNextOpen = ForegroundObjectType.None;
        gameSecondOfLastLiveDataGridUpdate = -1;
        this.resourceFlowData.Clear();
        this.resourceFlowDataSorters.Clear();
        objectivesNeedsRefresh = false;
        haveAddedObjective = false;
        objectiveNestingLevel = 0;
        lastAddedObjectiveTextLine = null;
        WorkingObjectiveFontType = FontType.MediumInfo;
        WorkingObjectiveColor = defaultWorkingObjectiveColor;
        referencePossibleOpponentsDataNeedsRefresh = false;
        referencePossibleOpponentsDisplayNeedsRefresh = false;
        referencePossibleOpponentsData.Clear();
        referencePossibleOpponentsSorters.Clear();
    }

    /// <summary>
    /// Changes tab only when the target differs, unless IsForPreShow is true. SubclassPreShow
    /// passes true so the highlight and visibility are reapplied every time the window opens, even
    /// on the same tab.
    /// </summary>
    private void SwitchToTab(StatsWindowTab NewTab, bool IsForPreShow)
    {
        if (this.CurrentTab != NewTab || IsForPreShow)
        {
            // Clears the highlight from the button of the tab being left before CurrentTab moves
            // on.
            this.tabButtons[(int)this.CurrentTab].RevertTextColorToDefault();
            this.tabButtons[(int)this.CurrentTab].Style = null;

            this.CurrentTab = NewTab;

            // The yellow text and highlighted style mark the newly current tab.
            this.tabButtons[(int)this.CurrentTab].TextColor = ColorMath.Yellow;
            this.tabButtons[(int)this.CurrentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[Game.STYLE_BUTTON_HIGHLIGHTED];

            // Hides every tab's controls, then shows the new tab's. The -1 game second makes the
            // next prerender rebuild a live grid even within the same game second.
            HideAllTabSpecificElements();
            gameSecondOfLastLiveDataGridUpdate = -1;    //force refresh
            // Closes an open dropdown so a list expanded on the old tab does not remain on screen
            // over the new one.
            ZenmevelGUIManager.Instance.CloseExpandedDropdown();
            ShowElementsForTab(CurrentTab);
        }
    }

    /// <summary>
    /// Must be called before the AddControlToCurrentTab calls for a tab. It creates the tab's
    /// control list if needed and starts a new alternate layout in the unioned area, so this tab's
    /// controls share space with the other tabs'.
    /// </summary>
    private void StartAddingControlsToTab(StatsWindowTab Tab)
    {
        this.tabCurrentlyAddingControlsTo = Tab;

        if (!this.tabSpecificControls.ContainsKey(this.tabCurrentlyAddingControlsTo))
            this.tabSpecificControls.Add(this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());

        this.StartNewAlternateContentForUnionedArea();
    }

    /// <summary>
    /// Only records the control for showing and hiding. The preceding AddLabel, AddButton or other
    /// Add call has already placed it.
    /// </summary>
    private void AddControlToCurrentTab(AbstractZenmevelControl Control)
    {
        this.tabSpecificControls[this.tabCurrentlyAddingControlsTo].Add(Control);
    }

    /// <summary>
    /// Hides every control of every tab. ShowElementsForTab then makes one tab's controls visible
    /// again.
    /// </summary>
    private void HideAllTabSpecificElements()
    {
        foreach (KeyValuePair<StatsWindowTab, List<AbstractZenmevelControl>> kvp in this.tabSpecificControls)
            foreach (AbstractZenmevelControl control in kvp.Value)
                control.IsVisible = false;
    }

    /// <summary>
    /// Shows everything recorded for the tab, then applies per-tab adjustments. The order matters:
    /// the Scores call must come after the loop because the loop has just made the disabled player
    /// rows visible again.
    /// </summary>
    private void ShowElementsForTab(StatsWindowTab Tab)
    {
        List<AbstractZenmevelControl> Controls = this.tabSpecificControls[Tab];

        foreach (AbstractZenmevelControl Control in Controls)
            Control.IsVisible = true;

        // Re-hides the rows of disabled player slots and refreshes names and colours.
        if (Tab == StatsWindowTab.Scores)
            PrepareForShowingScoresTab();

        // Starts each visit to the Chat tab with an empty, focused textbox in a focused window.
        if (Tab == StatsWindowTab.Chat)
        {
            this.chatTextbox.SetText(string.Empty);
            this.chatTextbox.SetFocus();
            this.SetFocus();
        }

        
        // These controls sit outside the unioned area and so are not in any tab's list. Their
        // visibility is set here for every tab switch.
        previousReferencePageButton.IsVisible = Tab == StatsWindowTab.Reference;
        pagingDescriptionLabel.IsVisible = Tab == StatsWindowTab.Reference;
        nextReferencePageButton.IsVisible = Tab == StatsWindowTab.Reference;

        // The player picker is shown only on the three tabs that report on one chosen player.
        switch (Tab)
        {
            case StatsWindowTab.ResourceFlowBreakout:
            case StatsWindowTab.StatsShipsByPlayer:
            case StatsWindowTab.StatsTypesByPlayer:
                liveDataGridPlayerLabel.IsVisible = true;
                liveDataGridPlayerSelect.IsVisible = true;
                break;
            default:
                liveDataGridPlayerLabel.IsVisible = false;
                liveDataGridPlayerSelect.IsVisible = false;
                break;
        }
    }

    /// <summary>
    /// Only records the request and asks for the window to be drawn. The tab is applied in
    /// SubclassPreShow. Requesting Scores is the same as requesting nothing, since Scores marks "no
    /// request".
    /// </summary>
    public void Show(StatsWindowTab Tab)
    {
        this.ShouldBeDrawnNextGUIFrame = true;

        this.externallyRequestedTab = Tab;
    }

    #region Subclass Init
    /// <summary>
    /// Builds the whole window once: a row of tab buttons, the unioned area holding every tab's
    /// layout, and a row of shared controls, then sizes the window. Calling order matters, because
    /// StartAddingControlsToTab decides which tab each following AddControlToCurrentTab call files
    /// a control under.
    /// </summary>
    protected override void SubclassInit()
    {
        //Initialize the buttons for our stats window.
        BeginRow();
        // One 120×26 button per tab in enum order, wrapped onto a second row at
        // START_OF_SECOND_TAB_ROW.
        for (StatsWindowTab Tab = 0; (int) Tab < (int)StatsWindowTab.Length; Tab++)
        {
            if (Tab == START_OF_SECOND_TAB_ROW)
            {
                EndRow();
                BeginRow();
            }

            // The anonymous delegate captures a variable, and a for-loop variable is shared across
            // iterations. Without this copy every button would switch to the final value, Length.
            StatsWindowTab TabForDelegate = Tab;
            this.tabButtons[(int)Tab] = AddButton(120, 26, Language.Current.GetValue("StatsWindowTab_Name_" + Tab.ToString()),
                delegate
                {
                    SwitchToTab(TabForDelegate, false);
                } );
        }
        EndRow();
        // Ends the tab-button section so the unioned area starts on its own below.
        this.EndLayoutHorizontalSectionAndStartAnother();

        #region unioned area
        /** Begin the unioned area. What matter more than anything to know here is that
         *  every basic thing you would pass to a layout (like LayoutHorizontalSection)
         *  instead becomes a call to add the value to both versions, so you can make two
         *  types of layouts in the same area, allowing for a tab system inside a single window.
         *  It may seem as if we add the same elements to the window twice but that is not the case.   **/
        BeginUnionedArea();

        //------ resource flow breakout
        StartAddingControlsToTab(StatsWindowTab.ResourceFlowBreakout);
        //breakout of the current metal and crystal throughput, per object type, and whether it's due to buy queue or self-building 
        AddControlToCurrentTab(resourceFlowBreakoutGrid = this.AddZenmevelGrid(600, 450));

        //------The resource flow breakout grid.
        ZenmevelGridColumnDefinition column4;

        // Six columns, matching the six cells each data row is given and the six header cells
        // below.
        column4 = this.resourceFlowBreakoutGrid.AddColumn();
        column4.MinimumWidth = 155;
        column4.MaximumWidth = 135;
        column4 = this.resourceFlowBreakoutGrid.AddColumn();
        column4.MinimumWidth = 155;
        column4.MaximumWidth = 135;
        column4 = this.resourceFlowBreakoutGrid.AddColumn();
        column4.MinimumWidth = 155;
        column4.MaximumWidth = 135;
        column4 = this.resourceFlowBreakoutGrid.AddColumn();
        column4.MinimumWidth = 155;
        column4.MaximumWidth = 135;
        column4 = this.resourceFlowBreakoutGrid.AddColumn();
        column4.MinimumWidth = 155;
        column4.MaximumWidth = 135;
        column4 = this.resourceFlowBreakoutGrid.AddColumn();
        column4.MinimumWidth = 155;
        column4.MaximumWidth = 135;
        // The fixed header row stays at index 0. Data refreshes clear and write only from row 1
        // on.
        ZenmevelGridRow row4 = this.resourceFlowBreakoutGrid.AddRow();
        row4.MinimumHeight = 20;
        row4.MaximumHeight = 60;
        ZenmevelGridCell cellResourceFlowPlanet = row4.AddCell(Language.Current.GetValue("ResourceFlowBreakoutGrid_Header_Planet"), true);
        // The ResourceFlowBreakoutLineItem method groups convert only to the resource-flow
        // comparer delegate. That picks the UpdateComparerList overload for this grid's sorter
        // list.
        cellResourceFlowPlanet.ClickDelegate = delegate
        {
            this.UpdateComparerList(ResourceFlowBreakoutLineItem.CompareBy_PlanetName_Ascending, ResourceFlowBreakoutLineItem.CompareBy_PlanetName_Descending);
        };
        ZenmevelGridCell cellResourceFlowName = row4.AddCell(Language.Current.GetValue("ResourceFlowBreakoutGrid_Header_ForegroundObject"), true);
        cellResourceFlowName.ClickDelegate = delegate
        {
            this.UpdateComparerList(ResourceFlowBreakoutLineItem.CompareBy_ForegroundObjectShortName_Ascending, ResourceFlowBreakoutLineItem.CompareBy_ForegroundObjectShortName_Descending);
        };
        ZenmevelGridCell cellResourceFlowReason = row4.AddCell(Language.Current.GetValue("ResourceFlowBreakoutGrid_Header_Reason"), true);
        cellResourceFlowReason.ClickDelegate = delegate
        {
            this.UpdateComparerList(ResourceFlowBreakoutLineItem.CompareBy_Reason_Ascending, ResourceFlowBreakoutLineItem.CompareBy_Reason_Descending);
        };
        ZenmevelGridCell cellResourceFlowMetalRate = row4.AddCell(Language.Current.GetValue("ResourceFlowBreakoutGrid_Header_MetalRate"), true);
        cellResourceFlowMetalRate.ClickDelegate = delegate
        {
            this.UpdateComparerList(ResourceFlowBreakoutLineItem.CompareBy_MetalRate_Ascending, ResourceFlowBreakoutLineItem.CompareBy_MetalRate_Descending);
        };
        ZenmevelGridCell cellResourceFlowCrystalRate = row4.AddCell(Language.Current.GetValue("ResourceFlowBreakoutGrid_Header_CrystalRate"), true);
        cellResourceFlowCrystalRate.ClickDelegate = delegate
        {
            this.UpdateComparerList(ResourceFlowBreakoutLineItem.CompareBy_CrystalRate_Ascending, ResourceFlowBreakoutLineItem.CompareBy_CrystalRate_Descending);
        };
        ZenmevelGridCell cellResourceFlowEnergyRate = row4.AddCell(Language.Current.GetValue("ResourceFlowBreakoutGrid_Header_EnergyRate"), true);
        cellResourceFlowEnergyRate.ClickDelegate = delegate
        {
            this.UpdateComparerList(ResourceFlowBreakoutLineItem.CompareBy_EnergyRate_Ascending, ResourceFlowBreakoutLineItem.CompareBy_EnergyRate_Descending);
        };

        //------ Galaxy stats
        StartAddingControlsToTab(StatsWindowTab.GalaxyStats);
        // Empty until the first prerender on the GalaxyStats tab writes the summary text.
        this.AddControlToCurrentTab(this.galaxyStatsLabel = this.AddLabel(900, 400, string.Empty));

        //------ Scores
        StartAddingControlsToTab(StatsWindowTab.Scores);
        BeginRow();
        // Header labels. The widths match the data labels in each row below so the columns line
        // up.
        AddControlToCurrentTab(this.AddLabel(250, 20, Language.Current.GetValue("Scores_Header_PlayerName")));
        AddControlToCurrentTab(this.AddLabel(100, 20, Language.Current.GetValue("Scores_Header_Score")));
        AddControlToCurrentTab(this.AddLabel(100, 20, Language.Current.GetValue("Scores_Header_Score_Raw")));
        AddControlToCurrentTab(this.AddLabel(60, 20, Language.Current.GetValue("Scores_Header_Color")));
        AddControlToCurrentTab(this.AddLabel(50, 20, Language.Current.GetValue("Scores_Header_FPS")));
        AddControlToCurrentTab(this.AddLabel(100, 20, Language.Current.GetValue("Scores_Header_CurrentlyViewing")));
        AddControlToCurrentTab(this.AddLabel(370, 20, Language.Current.GetValue("Scores_Header_Status")));
        EndRow();

        // Ten rows, one per player slot 0 to 9. The refresh code reads
        // Game.Instance.players[0..9], so the players array needs at least ten entries.
        for (int i = 0; i < 10; i++)
        {
            BeginRow();
            ZenmevelLabel tempLabel = this.AddLabel(250, 20, string.Empty);
            AddControlToCurrentTab(tempLabel);
            this.scoresPlayerNameLabels.Add(tempLabel);

            tempLabel = this.AddLabel(100, 20, string.Empty);
            AddControlToCurrentTab(tempLabel);
            this.scoresPlayerScoreLabels.Add(tempLabel);

            tempLabel = this.AddLabel(100, 20, string.Empty);
            AddControlToCurrentTab(tempLabel);
            this.scoresPlayerScoreRawLabels.Add(tempLabel);

            tempLabel = this.AddLabel(60, 20, string.Empty);
            AddControlToCurrentTab(tempLabel);
            this.scoresPlayerColorLabels.Add(tempLabel);

            tempLabel = this.AddLabel(50, 20, string.Empty);
            AddControlToCurrentTab(tempLabel);
            this.scoresPlayerFPSLabels.Add(tempLabel);

            int indexForDelegate = i;
            // Clicking moves the local view to what that player is looking at. A PlanetNumber of
            // -10 means the galaxy view. Otherwise the index must be in range and the planet must
            // be neither an obstacle nor unknown to humans, and then the view copies that player's
            // planet, centre and zoom and leaves the galaxy view.
            ZenmevelButton tempButton = this.AddButton(100, 20, string.Empty,
                delegate
                {
                    // indexForDelegate is a per-iteration copy, so each button reads its own
                    // player slot.
                    Player Player = Game.Instance.players[indexForDelegate];

                    // Only switches if not already in the galaxy view, since the call toggles
                    // between the two views.
                    if ( Player.SyncedLocalData.PlanetNumber == -10 )
                    {
                        if ( !Game.Instance.ShowGalaxyView )
                            Game.Instance.SwitchBetweenPlanetAndGalaxyView();
                    }
                    else
                    {
                        int PlanetNumber = Player.SyncedLocalData.PlanetNumber;
                        // Out-of-range numbers do nothing, so a stale or unset planet number
                        // cannot index past the planet list.
                        if (0 <= PlanetNumber && PlanetNumber < Game.Instance.planets.Count)
                        {
                            Planet SelectedPlanet = Game.Instance.planets[PlanetNumber];
                
                            if ( !SelectedPlanet.IsObstacle && SelectedPlanet.KnownToHumans() )
                            {
                                Game.Instance.SetCurrentPlanet(SelectedPlanet, true);
                                Game.Instance.SetViewportCenter(Player.SyncedLocalData.ViewportCenterX, Player.SyncedLocalData.ViewportCenterY);
                                Game.Instance.SetZoomWithSpeed(Player.SyncedLocalData.ZoomLevel, true, false, Mat.Zero);

                                // The galaxy view is toggled off last so the planet view opens on
                                // the mirrored position.
                                if ( Game.Instance.ShowGalaxyView )
                                    Game.Instance.SwitchBetweenPlanetAndGalaxyView();
                            }
                        }
                    }
                });
            AddControlToCurrentTab(tempButton);
            scoresPlayerCurrentlyViewingButtons.Add(tempButton);

            tempLabel = this.AddLabel(370, 20, string.Empty);
            AddControlToCurrentTab(tempLabel);
            this.scoresPlayerStatusLabels.Add(tempLabel);

            EndRow();
        }

        // An empty label used as vertical space between the player rows and the performance
        // controls.
        AddControlToCurrentTab(this.AddLabel(20, 30, string.Empty));

        BeginRow();
        AddControlToCurrentTab(this.gameSpeedLabel = this.AddLabel(150, 20, string.Empty));
        AddControlToCurrentTab(this.gameSpeedAnalysisLabel = this.AddLabel(550, 20, string.Empty));
        EndRow();
        AddControlToCurrentTab(this.performanceModeLabel = this.AddLabel(700, 20, string.Empty));
        BeginRow();
        // No change handler is set. The choice takes effect only through the Apply button.
        AddControlToCurrentTab(this.performanceModeSelect = this.AddSingleSelect(300, 26, PerformanceModeData.List,
            null, (PerformanceModeData Item) => { return Item.Text; }));
        // Hovering a mode adds its description to the next tooltip.
        this.performanceModeSelect.SetItemMouseoverDelegate((PerformanceModeData Item) =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.Description,
                TooltipLinePriorityType.DropdownItem);
        });
        // Sends a ChangePerformanceProfile game command instead of changing options directly.
        // Nothing is sent if nothing valid is selected, or if the selected mode is already the
        // current one.
        AddControlToCurrentTab(this.AddButton(150, 26, Language.Current.GetValue("Apply"),
			() =>
			{
				PerformanceModeData Selected = this.performanceModeSelect.GetSelectedItem();
				if (Selected != null && PerformanceModeData.List.Contains(Selected))
				{
					if (Game.Instance.Options.Performance == null || Game.Instance.Options.Performance.Mode != Selected.Mode)
					{
						GameCommand Base = GameCommand.Create(GameCommandType.ChangePerformanceProfile, false);
						Base.Fill((int)Selected.Mode);
						Game.Instance.RequestGameCommand(Base);
					}
				}
			}));
        EndRow();

        StartAddingControlsToTab(StatsWindowTab.Objectives);
        // Clicking an objective runs the click delegate stored on its TextLine. The content
        // delegate shows DrawnText followed by AddedText in the line's colour and font.
        AddControlToCurrentTab(this.objectivesTextlineSet = this.AddButtonTextlineSet(400, 300, null,
            delegate(TextLine Item, bool IsDoubleClick)
            {
                if (Item.ClickDelegate != null)
                    Item.ClickDelegate();
            },
            delegate (TextLine Item)
            {
                ZenmevelGUIContent Result = ZenmevelGUIContent.GetNextFree();

                Result.Text = Item.DrawnText + Item.AddedText;
                Result.TextMainColor = Item.InnerColor;
                Result.TextFont = Item.DrawnFontType;

                return Result;
            }));
        // Tooltips come from the mouseover delegate each objective line carries.
        this.objectivesTextlineSet.SetItemMouseoverDelegate(delegate (TextLine Item)
        {
            if (Item.MouseoverDelegate != null)
                Item.MouseoverDelegate();
        });
        this.objectivesTextlineSet.AlwaysShowScrollbar = false;
        this.objectivesTextlineSet.CenterTextHorizontally = false;
        this.objectivesTextlineSet.SetGetGUIStyleForItemDelegate(delegate (TextLine a)
        {
            return MainCameraLogic.Instance.CurrentSkin.customStyles[Game.STYLE_CUSTOM_BUTTON];
        });

        StartAddingControlsToTab(StatsWindowTab.Chat);
        // The click handler is null, so chat lines are display-only. They are drawn the same way
        // as objectives.
        AddControlToCurrentTab(this.chatTextlineSet = this.AddButtonTextlineSet(400, 300, null, null,
            delegate (TextLine Item)
            {
                ZenmevelGUIContent Result = ZenmevelGUIContent.GetNextFree();

                Result.Text = Item.DrawnText + Item.AddedText;
                Result.TextMainColor = Item.InnerColor;
                Result.TextFont = Item.DrawnFontType;

                return Result;
            }));
        this.chatTextlineSet.AlwaysShowScrollbar = false;
        this.chatTextlineSet.CenterTextHorizontally = false;
        this.chatTextlineSet.SetGetGUIStyleForItemDelegate(delegate (TextLine a)
        {
            return MainCameraLogic.Instance.CurrentSkin.customStyles[Game.STYLE_CUSTOM_BUTTON];
        });
        BeginRow();
        // The textbox and Send button start above the chat log. Later sizing in SubclassInit moves
        // them down to the close button's row.
        AddControlToCurrentTab(this.chatTextbox = this.AddTextbox(500, 26, string.Empty));
        AddControlToCurrentTab(this.chatSendButton = this.AddButton(100, 26, Language.Current.GetValue("Send"),
            delegate
            {
                SendChat();
            }));
        EndRow();

        #region reference tab
        StartAddingControlsToTab(StatsWindowTab.Reference);

        #region selectors
        BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(150, 40, Language.Current.GetValue("Reference_referenceUnitTypeSelect")));
        // Selecting a unit marks the data dirty, so the next prerender on the Reference tab
        // recomputes every matchup. The label shows the ship cap only in CapVsOne or CapVsCap
        // mode, matching the rule Create uses for the selected unit's count. The comparison
        // dropdown is created further down, but this label delegate only runs at draw time, by
        // which point it exists.
        this.AddControlToCurrentTab(this.referenceUnitTypeSelect = this.AddSingleSelect(350, 26, null,
            delegate (ForegroundUnitType a)
            {
                this.referencePossibleOpponentsDataNeedsRefresh = true;
            },
            delegate (ForegroundUnitType Item)
            {
                if (Item.UsesShipCap)
                {
                    switch (this.referenceComparisonTypeSelect.GetSelectedItem())
                    {
                        case ReferenceComparisonType.CapVsOne:
                        case ReferenceComparisonType.CapVsCap:
                            return Item.TypeName + " (" + Item.EffectiveShipCap + ")";
                        case ReferenceComparisonType.OneVsOne:
                        case ReferenceComparisonType.OneVsCap:
                            //don't append cap, since it's irrelevant here.
                            break;
                    }
                }
                return Item.TypeName;
            }));
        // Hovering shows the local player's own version of the unit type when it has one,
        // otherwise the database prototype.
        this.referenceUnitTypeSelect.SetItemMouseoverDelegate((ForegroundUnitType Item) =>
        {
            Player ourPlayerObj = Game.Instance.players[Game.Instance.LocalPlayerNumber];
            if (ourPlayerObj.UnitTypes.ContainsKey(Item.Type))
                BuyTypeDetailWindow.Instance.Item = ourPlayerObj.UnitTypes[Item.Type];
            else
                BuyTypeDetailWindow.Instance.Item = Item;
        });
        // Keeps the long unit list's expanded dropdown above the middle of the screen.
        this.referenceUnitTypeSelect.RestrictExpandedDropdownToBeAboveThisY = Game.Instance.ActualHeight / 2;
        this.AddControlToCurrentTab(this.AddLabel(20, 20, string.Empty));
        //list of ReferenceComparisonTypes
        List<ReferenceComparisonType> referenceComparisonTypeList = new List<ReferenceComparisonType>();
        // Lists every comparison type from 0 up to the Length sentinel, in declaration order.
        for (int i = 0; i < (int)ReferenceComparisonType.Length; i++)
            referenceComparisonTypeList.Add((ReferenceComparisonType) i);
        //referenceComparisonTypeSelect
        this.AddControlToCurrentTab(this.AddLabel(80, 40, Language.Current.GetValue("Reference_referenceComparisonTypeSelect")));
        // Changing the comparison type changes ship counts and labels, so the data is marked
        // dirty.
        this.AddControlToCurrentTab(this.referenceComparisonTypeSelect = this.AddSingleSelect(200, 26, referenceComparisonTypeList,
            delegate (ReferenceComparisonType a)
            {
                this.referencePossibleOpponentsDataNeedsRefresh = true;
            },
            delegate (ReferenceComparisonType Item)
            {
                return Language.Current.GetValue("ReferenceComparisonType_" + Item.ToString());
            }));
        // Default: single ship against single ship.
        this.referenceComparisonTypeSelect.SetSelectedItem(ReferenceComparisonType.OneVsOne);
        EndRow();

        
        BeginRow();
        //list of ReferenceMarkFilters
        List<ReferenceMarkFilter> referenceMarkFilterList = new List<ReferenceMarkFilter>();
        // Builds the mark filter choices the same way, from 0 to Length.
        for (int i = 0; i < (int)ReferenceMarkFilter.Length; i++)
            referenceMarkFilterList.Add((ReferenceMarkFilter) i);
        //referenceMarkFilterSelect
        this.AddControlToCurrentTab(this.AddLabel(50, 40, Language.Current.GetValue("Reference_referenceMarkFilterSelect")));
        this.AddControlToCurrentTab(this.referenceMarkFilterSelect = this.AddSingleSelect(200, 26, referenceMarkFilterList,
            delegate (ReferenceMarkFilter a)
            {
                this.referencePossibleOpponentsDataNeedsRefresh = true;
            },
            delegate (ReferenceMarkFilter Item)
            {
                return Language.Current.GetValue("ReferenceMarkFilter_" + Item.ToString());
            }));
        // No mark filtering by default.
        this.referenceMarkFilterSelect.SetSelectedItem(ReferenceMarkFilter.NoFilter);
        this.AddControlToCurrentTab(this.AddLabel(20, 20, string.Empty));
        //list of ReferenceCategoryFilters
        List<ReferenceCategoryFilter> referenceCategoryFilterList = new List<ReferenceCategoryFilter>();
        for (int i = 0; i < (int)ReferenceCategoryFilter.Length; i++)
            referenceCategoryFilterList.Add((ReferenceCategoryFilter) i);
        //referenceCategoryFilterSelect
        this.AddControlToCurrentTab(this.AddLabel(55, 40, Language.Current.GetValue("Reference_referenceCategoryFilterSelect")));
        this.AddControlToCurrentTab(this.referenceCategoryFilterSelect = this.AddSingleSelect(200, 26, referenceCategoryFilterList,
            delegate (ReferenceCategoryFilter a)
            {
                this.referencePossibleOpponentsDataNeedsRefresh = true;
            },
            delegate (ReferenceCategoryFilter Item)
            {
                return Language.Current.GetValue("ReferenceCategory_" + Item.ToString());
            }));
        // By default the reference table shows only armed units that are not launched missiles.
        this.referenceCategoryFilterSelect.SetSelectedItem(ReferenceCategoryFilter.NonWarheadCombatants);
        this.AddControlToCurrentTab(this.AddLabel(20, 20, string.Empty));
        //list of ReferenceScopeFilters
        List<ReferenceScopeFilter> referenceScopeFilterList = new List<ReferenceScopeFilter>();
        for (int i = 0; i < (int)ReferenceScopeFilter.Length; i++)
            referenceScopeFilterList.Add((ReferenceScopeFilter) i);
        //referenceScopeFilterSelect
        this.AddControlToCurrentTab(this.AddLabel(50, 40, Language.Current.GetValue("Reference_referenceScopeSelect")));
        this.AddControlToCurrentTab(this.referenceScopeFilterSelect = this.AddSingleSelect(200, 26, referenceScopeFilterList,
            delegate (ReferenceScopeFilter a)
            {
                this.referencePossibleOpponentsDataNeedsRefresh = true;
            },
            delegate(ReferenceScopeFilter Item)
            {
                return Language.Current.GetValue("ReferenceScope_" + Item.ToString());
            }));
        // By default it shows only types the local player can currently build.
        this.referenceScopeFilterSelect.SetSelectedItem(ReferenceScopeFilter.ShipsICanBuild);
        EndRow();
        #endregion

        #region the grid.
        // Only column 0 reacts to clicks and mouseovers; both handlers return early for other
        // columns and the header.
        AddControlToCurrentTab(referencePossibleOpponentsGrid = this.AddZenmevelGrid(600, 450));        
        this.referencePossibleOpponentsGrid.OverallClickDelegate = this.ReferenceGridOverallClickHandler;
        this.referencePossibleOpponentsGrid.OverallMouseoverDelegate = this.ReferenceGridOverallMouseoverHandler;
        //we know for sure there are 10 columns.
        ZenmevelGridColumnDefinition column3;
        // Ten columns, matching the ten cells written per row: opponent, four my-to-opponent
        // figures, result, and four opponent-to-my figures.
        column3 = this.referencePossibleOpponentsGrid.AddColumn();
        column3.MinimumWidth = 160;
        column3.MaximumWidth = 300;
        column3 = this.referencePossibleOpponentsGrid.AddColumn();
        column3.MinimumWidth = 40;
        column3.MaximumWidth = 135;
        column3 = this.referencePossibleOpponentsGrid.AddColumn();
        column3.MinimumWidth = 40;
        column3.MaximumWidth = 135;
        column3 = this.referencePossibleOpponentsGrid.AddColumn();
        column3.MinimumWidth = 40;
        column3.MaximumWidth = 135;
        column3 = this.referencePossibleOpponentsGrid.AddColumn();
        column3.MinimumWidth = 40;
        column3.MaximumWidth = 135;
        column3 = this.referencePossibleOpponentsGrid.AddColumn();
        column3.MinimumWidth = 40;
        column3.MaximumWidth = 135;
        column3 = this.referencePossibleOpponentsGrid.AddColumn();
        column3.MinimumWidth = 40;
        column3.MaximumWidth = 135;
        column3 = this.referencePossibleOpponentsGrid.AddColumn();
        column3.MinimumWidth = 40;
        column3.MaximumWidth = 135;
        column3 = this.referencePossibleOpponentsGrid.AddColumn();
        column3.MinimumWidth = 40;
        column3.MaximumWidth = 135;
        column3 = this.referencePossibleOpponentsGrid.AddColumn();
        column3.MinimumWidth = 40;
        column3.MaximumWidth = 135;
        //create our header, because this is fixed.  
        ZenmevelGridRow row3 = this.referencePossibleOpponentsGrid.AddRow();
        // A header row taller than data rows, so two-line captions fit.
        row3.MinimumHeight = 20;
        row3.MaximumHeight = 60;
        //name sorting would be easy.
        ZenmevelGridCell cellReferencePossibleOpponentsOpponent = row3.AddCell(Language.Current.GetValue("ReferencePossibleOpponentsGrid_Header_Opponent"), true);
        // A click on a header routes through the reference overload of UpdateComparerList, because
        // these method groups match only that delegate type.
        cellReferencePossibleOpponentsOpponent.ClickDelegate = delegate
        {
            this.UpdateComparerList(ReferenceCombatMatchupLineItem.CompareBy_Opponent_Ascending, ReferenceCombatMatchupLineItem.CompareBy_Opponent_Descending);
        };
        //multiplier my to opponent sorting would be easy.
        ZenmevelGridCell cellReferencePossibleOpponentsMyToOpponent_Multiplier = row3.AddCell(Language.Current.GetValue("ReferencePossibleOpponentsGrid_Header_MyToOpponent_Multiplier"), true);
        cellReferencePossibleOpponentsMyToOpponent_Multiplier.ClickDelegate = delegate
        {
            this.UpdateComparerList(ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_Multiplier_Ascending, ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_Multiplier_Descending);
        };
        //actual damage my to opponent sorting would be easy.
        ZenmevelGridCell cellReferencePossibleOpponentsMyToOpponent_ActualDamage = row3.AddCell(Language.Current.GetValue("ReferencePossibleOpponentsGrid_Header_MyToOpponent_ActualDamage"), true);
        cellReferencePossibleOpponentsMyToOpponent_ActualDamage.ClickDelegate = delegate
        {
            this.UpdateComparerList(ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_ActualDamage_Ascending, ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_ActualDamage_Descending);
        };
        //shots to kill my to opponent sorting would be easy.
        ZenmevelGridCell cellReferencePossibleOpponentsMyToOpponent_ShotsToKill = row3.AddCell(Language.Current.GetValue("ReferencePossibleOpponentsGrid_Header_MyToOpponent_ShotsToKill"), true);
        cellReferencePossibleOpponentsMyToOpponent_ShotsToKill.ClickDelegate = delegate
        {
            this.UpdateComparerList(ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_ShotsToKill_Ascending, ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_ShotsToKill_Descending);
        };
        //seconds to kill my to opponent sorting would be easy.
        ZenmevelGridCell cellReferencePossibleOpponentsMyToOpponent_SecondsToKill = row3.AddCell(Language.Current.GetValue("ReferencePossibleOpponentsGrid_Header_MyToOpponent_SecondsToKill"), true);
        cellReferencePossibleOpponentsMyToOpponent_SecondsToKill.ClickDelegate = delegate
        {
            this.UpdateComparerList(ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_SecondsToKill_Ascending, ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_SecondsToKill_Descending);
        };
        //result type column (win/draw/loss)
        ZenmevelGridCell cellReferencePossibleOpponent_ResultType = row3.AddCell(Language.Current.GetValue("ReferencePossibleOpponentsGrid_Header_ResultType"), true);
        cellReferencePossibleOpponent_ResultType.ClickDelegate = delegate
        {
            this.UpdateComparerList(ReferenceCombatMatchupLineItem.CompareBy_ResultType_Ascending, ReferenceCombatMatchupLineItem.CompareBy_ResultType_Descending);
        };
        //multiplier opponent to my sorting would be easy.
        ZenmevelGridCell cellReferencePossibleOpponentsOpponentToMy_Multiplier = row3.AddCell(Language.Current.GetValue("ReferencePossibleMyGrid_Header_OpponentToMy_Multiplier"), true);
        cellReferencePossibleOpponentsOpponentToMy_Multiplier.ClickDelegate = delegate
        {
            this.UpdateComparerList(ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_Multiplier_Ascending, ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_Multiplier_Descending);
        };
        //actual damage opponent to my sorting would be easy.
        ZenmevelGridCell cellReferencePossibleOpponentsOpponentToMy_ActualDamage = row3.AddCell(Language.Current.GetValue("ReferencePossibleMyGrid_Header_OpponentToMy_ActualDamage"), true);
        cellReferencePossibleOpponentsOpponentToMy_ActualDamage.ClickDelegate = delegate
        {
            this.UpdateComparerList(ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_ActualDamage_Ascending, ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_ActualDamage_Descending);
        };
        //shots to kill opponent to my sorting would be easy.
        ZenmevelGridCell cellReferencePossibleOpponentsOpponentToMy_ShotsToKill = row3.AddCell(Language.Current.GetValue("ReferencePossibleMyGrid_Header_OpponentToMy_ShotsToKill"), true);
        cellReferencePossibleOpponentsOpponentToMy_ShotsToKill.ClickDelegate = delegate
        {
            this.UpdateComparerList(ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_ShotsToKill_Ascending, ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_ShotsToKill_Descending);
        };
        //seconds to kill opponent to my sorting would be easy.
        ZenmevelGridCell cellReferencePossibleOpponentsOpponentToMy_SecondsToKill = row3.AddCell(Language.Current.GetValue("ReferencePossibleMyGrid_Header_OpponentToMy_SecondsToKill"), true);
        cellReferencePossibleOpponentsOpponentToMy_SecondsToKill.ClickDelegate = delegate
        {
            this.UpdateComparerList(ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_SecondsToKill_Ascending, ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_SecondsToKill_Descending);
        };

        //since our default comparer ends up being the same, anyhow.
        UpdateComparerList(ReferenceCombatMatchupLineItem.CompareBy_Opponent_Ascending, ReferenceCombatMatchupLineItem.CompareBy_Opponent_Descending);
        #endregion

        //Display our selected ship's stats
        AddControlToCurrentTab(this.referenceSelectedShipStatsLabel = AddLabel(20, 40, string.Empty));

        #endregion

        #region stats military tab
        // The military grid has 22 columns: name, nine totals, then three groups of built, killed
        // and lost, each group preceded by a blank separator column.
        StartAddingControlsToTab(StatsWindowTab.StatsMilitary);

        //Production and Ship Statistics Graph
        AddControlToCurrentTab(statsMilitaryGrid = this.AddZenmevelGrid(600, 450));
        
        //ID: 0
        //name
        //1 kills-losses - show green when number of kills is higher.
        //2 kills - all time
        //3 losses - all time
        //4 built - how many built
        //5 survived - how many from built are still alive
        //6 sold - how many from built were sold/reclaimed
        //7 given - how many from built were given away to someone else
        //8 received - how many left over that were received from others
        //9 reclaimed - how many have been reclaimed
        //military fleet
        //10 built - prod
        //11 killed - kills
        //12 lost - losses
        //defensive ships
        //13 built - prod
        //14 killed - kills
        //15 lost - losses
        //economic ships
        //16 built - prod
        //17 killed - kills
        //18 lost - losses
        for (int i = 0; i < 22; i++)
        {
            // Every column gets the same width range. The cell count per row must stay 22 to
            // match.
            ZenmevelGridColumnDefinition column;
            column = this.statsMilitaryGrid.AddColumn();
            column.MinimumWidth = 20;
            column.MaximumWidth = 120;
        }
        ZenmevelGridRow row = this.statsMilitaryGrid.AddRow();
        row.MinimumHeight = 20;
        row.MaximumHeight = 60;
        //name
        ZenmevelGridCell cellMilitaryName = row.AddCell(Language.StatPlayer, true);
        // Header captions in the same order as the cells written by the military refresh.
        ZenmevelGridCell cellMilitaryRatio = row.AddCell(Language.Current.GetValue("StatKillToLoss"), true);
        ZenmevelGridCell cellMilitaryKills = row.AddCell(Language.Current.GetValue("StatNKilled"), true);
        ZenmevelGridCell cellMilitaryLosses = row.AddCell(Language.Current.GetValue("StatNLost"), true);
        ZenmevelGridCell cellMilitaryBuilt = row.AddCell(Language.Current.GetValue("StatNBuilt"), true);
        ZenmevelGridCell cellMilitarySurvived = row.AddCell(Language.Current.GetValue("StatPSurviving"), true);
        ZenmevelGridCell cellMilitarySold = row.AddCell(Language.Current.GetValue("StatNScrap"), true);
        ZenmevelGridCell cellMilitaryGiven = row.AddCell(Language.Current.GetValue("StatNGiven"), true);
        ZenmevelGridCell cellMilitaryReceived = row.AddCell(Language.Current.GetValue("StatNReceived"), true);
        ZenmevelGridCell cellMilitaryReclaimed = row.AddCell(Language.Current.GetValue("StatNReclaimed"), true);
        // Blank header cells match the single-space separator cells the refresh writes in data
        // rows.
        row.AddCell(string.Empty, true);
        ZenmevelGridCell cellMilitaryColumn = row.AddCell(Language.Current.GetValue("StatMilitaryB"), true);
        // The leading newline drops these captions one line below the group caption beside them.
        ZenmevelGridCell cellMilitaryColumnKilled = row.AddCell('\n' + Language.Current.GetValue("StatKilled"), true);
        ZenmevelGridCell cellMilitaryColumnLost = row.AddCell('\n' + Language.Current.GetValue("StatLost"), true);
        row.AddCell(string.Empty, true);
        ZenmevelGridCell cellDefensiveColumn = row.AddCell(Language.Current.GetValue("StatDefensiveB"), true);
        ZenmevelGridCell cellDefensiveColumnKilled = row.AddCell('\n' + Language.Current.GetValue("StatKilled"), true);
        ZenmevelGridCell cellDefensiveColumnLost = row.AddCell('\n' + Language.Current.GetValue("StatLost"), true);
        row.AddCell(string.Empty, true);
        ZenmevelGridCell cellEconomicColumn = row.AddCell(Language.Current.GetValue("StatEconomicB"), true);
        ZenmevelGridCell cellEconomicColumnKilled = row.AddCell('\n' + Language.Current.GetValue("StatKilled"), true);
        ZenmevelGridCell cellEconomicColumnLost = row.AddCell('\n' + Language.Current.GetValue("StatLost"), true);
        #endregion

        #region stats economy tab
        // The economy grid has 17 columns: name, then metal and crystal groups of five and a
        // knowledge group of four, with blank separator columns between the groups.
        StartAddingControlsToTab(StatsWindowTab.StatsEconomy);

        //Basic Economy Statistics Graph
        AddControlToCurrentTab(statsEconomyGrid = this.AddZenmevelGrid(600, 450));

        //ID: 1
        //name
        //metal - totals
        //1 gathered
        //2 spent
        //3 net
        //metal - ops
        //4 best
        //5 harvesters
        //crystal - totals
        //6 gathered
        //7 spent
        //8 net
        //crystal - ops
        //9 best
        //10 harvesters
        //knowledge - totals
        //11 gathered
        //12 spent
        //13 net
        //knowledge - ops
        //14 best
        for (int i = 0; i < 17; i++)
        {
            // Each economy data row is given 17 cells to match these columns.
            ZenmevelGridColumnDefinition column;
            column = this.statsEconomyGrid.AddColumn();
            column.MinimumWidth = 20;
            column.MaximumWidth = 120;
        }
        row = this.statsEconomyGrid.AddRow();
        row.MinimumHeight = 20;
        row.MaximumHeight = 60;
        //name
        ZenmevelGridCell cellEconomyName = row.AddCell(Language.StatPlayer, true);
        //metal
        ZenmevelGridCell cellEconomyMetal = row.AddCell(Language.Current.GetValue("StatMetalI"), true);
        ZenmevelGridCell cellEconomyMetalOut = row.AddCell(Language.Current.GetValue("StatOut"), true);
        ZenmevelGridCell cellEconomyMetalNet = row.AddCell(Language.Current.GetValue("StatNet"), true);
        ZenmevelGridCell cellEconomyMetalBest = row.AddCell(Language.Current.GetValue("StatBest"), true);
        ZenmevelGridCell cellEconomyMetalHarv = row.AddCell(Language.Current.GetValue("StatProducers"), true);
        // Separator before the crystal group, matching the " " cells in data rows.
        row.AddCell(string.Empty, true);
        //crystal
        ZenmevelGridCell cellEconomyCrystal = row.AddCell(Language.Current.GetValue("StatCrystalI"), true);
        ZenmevelGridCell cellEconomyCrystalOut = row.AddCell(Language.Current.GetValue("StatOut"), true);
        ZenmevelGridCell cellEconomyCrystalNet = row.AddCell(Language.Current.GetValue("StatNet"), true);
        ZenmevelGridCell cellEconomyCrystalBest = row.AddCell(Language.Current.GetValue("StatBest"), true);
        ZenmevelGridCell cellEconomyCrystalHarv = row.AddCell(Language.Current.GetValue("StatProducers"), true);
        row.AddCell(string.Empty, true);
        //knowledge
        ZenmevelGridCell cellEconomyKnowledge = row.AddCell(Language.Current.GetValue("StatKnowledgeI"), true);
        ZenmevelGridCell cellEconomyKnowledgeOut = row.AddCell(Language.Current.GetValue("StatOut"), true);
        ZenmevelGridCell cellEconomyKnowledgeNet = row.AddCell(Language.Current.GetValue("StatNet"), true);
        ZenmevelGridCell cellEconomyKnowledgeBest = row.AddCell(Language.Current.GetValue("StatBest"), true);
        #endregion

        #region stats technology tab
        // The technology grid has the tech name plus eight player columns.
        StartAddingControlsToTab(StatsWindowTab.StatsTechnology);

        //Technology Unlock Timings Graph
        AddControlToCurrentTab(statsTechnologyGrid = this.AddZenmevelGrid(600, 450));

        //ID: 2
        //tech name
        //player - 1
        //player - 2
        //player - 3
        //player - 4
        //player - 5
        //player - 6
        //player - 7
        //player - 8
        for (int i = 0; i < 9; i++) //all based on known nr of players
        {
            ZenmevelGridColumnDefinition column;
            column = this.statsTechnologyGrid.AddColumn();
            column.MinimumWidth = 20;
            column.MaximumWidth = 120;
        }
        // Header row with the tech caption and eight blank cells. The prerender writes player
        // names into cells 1 to 8.
        row = this.statsTechnologyGrid.AddRow();
        row.MinimumHeight = 20;
        row.MaximumHeight = 60;
        ZenmevelGridCell cellTechName = row.AddCell(Language.Current.GetValue("StatTech"), true);
        for (int i = 0; i < 8; i++) //also based on nr of players
            row.AddCell(string.Empty, true);
        #endregion

        #region stats ships by player
        // Ships by player: type name, built, killed, lost and killed-by for the player picked in
        // the shared dropdown.
        StartAddingControlsToTab(StatsWindowTab.StatsShipsByPlayer);

        //Object Statistics (built, kills, losses)
        AddControlToCurrentTab(statsShipsByPlayerGrid = this.AddZenmevelGrid(600, 450));

        //ID: 3
        //ship name
        //prod - built
        //prod - kills
        //prod - losses
        for (int i = 0; i < 5; i++)
        {
            ZenmevelGridColumnDefinition column;
            column = this.statsShipsByPlayerGrid.AddColumn();
            column.MinimumWidth = 20;
            column.MaximumWidth = 120;
        }
        row = this.statsShipsByPlayerGrid.AddRow();
        row.MinimumHeight = 20;
        row.MaximumHeight = 60;
        ZenmevelGridCell cellShipsName = row.AddCell(Language.Current.GetValue("StatShip"), true);
        ZenmevelGridCell cellShipsBuilt = row.AddCell(Language.Current.GetValue("StatBuilt"), true);
        ZenmevelGridCell cellShipsKilled = row.AddCell(Language.Current.GetValue("StatKilled"), true);
        ZenmevelGridCell cellShipsLost = row.AddCell(Language.Current.GetValue("StatLost"), true);
        ZenmevelGridCell cellShipsKilledBy = row.AddCell(Language.Current.GetValue("StatKillsMadeBy"), true);
        #endregion

        #region stats types by player
        // Same five columns as ships by player, but grouped by ship type instead of individual
        // unit type.
        StartAddingControlsToTab(StatsWindowTab.StatsTypesByPlayer);

        //Type Statistics (built, kills, losses)
        AddControlToCurrentTab(statsTypesByPlayerGrid = this.AddZenmevelGrid(600, 450));

        //ID: 4
        //type name
        //prod - built
        //prod - kills
        //prod - losses
        for (int i = 0; i < 5; i++)
        {
            ZenmevelGridColumnDefinition column;
            column = this.statsTypesByPlayerGrid.AddColumn();
            column.MinimumWidth = 20;
            column.MaximumWidth = 120;
        }
        row = this.statsTypesByPlayerGrid.AddRow();
        row.MinimumHeight = 20;
        row.MaximumHeight = 60;
        ZenmevelGridCell cellTypesName = row.AddCell(Language.Current.GetValue("StatType"), true);
        ZenmevelGridCell cellTypessBuilt = row.AddCell(Language.Current.GetValue("StatBuilt"), true);
        ZenmevelGridCell cellTypesKilled = row.AddCell(Language.Current.GetValue("StatKilled"), true);
        ZenmevelGridCell cellTypesLost = row.AddCell(Language.Current.GetValue("StatLost"), true);
        ZenmevelGridCell cellTypesKilledBy = row.AddCell(Language.Current.GetValue("StatKillsMadeBy"), true);
        #endregion
        #endregion
        // Ends the unioned area. Controls added after this are visible on every tab unless toggled
        // explicitly.
        EndUnionedArea();

        #region overall controls
        // A shared bottom row: the player picker, the reference paging controls and the close
        // button.
        BeginRow();
        this.liveDataGridPlayerLabel = this.AddLabel(200, 20, Language.Current.GetValue("StatsWindow_liveDataGridPlayerLabel"));
        // Starts with no items. SubclassPreShow fills it each time the window opens.
        this.liveDataGridPlayerSelect = this.AddSingleSelect(250, 26, null, null, (Player Item) => { return Item.Name; } );
        #region mark III changes.
        this.AddLabel(20, 20, string.Empty);
        // Moves back one page but not below page 0, then refreshes the label and marks the display
        // dirty.
        this.previousReferencePageButton = this.AddButton(30, 26, "<",
            delegate
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                if(currentPageOfReferenceResults > 0)
                    currentPageOfReferenceResults--;
                UpdatePagingAfterPageChange();
            });
        this.pagingDescriptionLabel = this.AddLabel(100, 20, string.Empty);
        // Moves forward only while another page exists. With zero pages it stays on page 0.
        this.nextReferencePageButton = this.AddButton(30, 26, ">",
            delegate
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                if(currentPageOfReferenceResults + 1 < currentNumberOfReferencePages)
                    currentPageOfReferenceResults++;
                UpdatePagingAfterPageChange();
            });
        #endregion
        // Hides the window from the next GUI frame on.
        ZenmevelButton closeButton = this.AddButton(150, 26, Language.Current.GetValue("Close"),
            delegate
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                this.ShouldBeDrawnNextGUIFrame = false;
            });
        EndRow();
        #endregion

        // Computes the window bounds from the laid-out controls. The width is then capped at 1000,
        // and the sizes below use that final width.
        this.SetFromControls();

        if (this.Bounds.width > 1000)
            this.SetWidth(1000);

        //align the close button to the right edge
        closeButton.childBounds.x = this.Bounds.width - closeButton.childBounds.width - 2;

        //tweak the sizes for some of the things in our resize areas.
        resourceFlowBreakoutGrid.SetWidth((int)this.Bounds.width-10);

        // The list fills the width less a 10-pixel margin, and reaches down to 10 pixels above the
        // close button's row.
        this.objectivesTextlineSet.SetWidth((int)this.Bounds.width - 10);
        this.objectivesTextlineSet.SetHeight((int)(closeButton.childBounds.yMin - this.objectivesTextlineSet.childBounds.yMin) - 10);

        this.chatTextlineSet.SetWidth((int)this.Bounds.width - 10);
        // Sized with the same height measurement as the objectives list.
        this.chatTextlineSet.SetHeight((int)(closeButton.childBounds.yMin - this.objectivesTextlineSet.childBounds.yMin) - 10);
        // Moves the chat input onto the close button's row, below the enlarged log.
        this.chatTextbox.childBounds.y = closeButton.childBounds.y;
        this.chatSendButton.childBounds.y = closeButton.childBounds.y;
        
        // The grids are stretched to the window width less the same 10-pixel margin.
        referencePossibleOpponentsGrid.SetWidth((int)this.Bounds.width - 10);

        statsMilitaryGrid.SetWidth((int)this.Bounds.width - 10);

        statsEconomyGrid.SetWidth((int)this.Bounds.width - 10);

        statsTechnologyGrid.SetWidth((int)this.Bounds.width - 10);

        statsShipsByPlayerGrid.SetWidth((int)this.Bounds.width - 10);

        statsTypesByPlayerGrid.SetWidth((int)this.Bounds.width - 10);
    }
    #endregion

    #region Subclass PreShow
    /// <summary>
    /// Runs each time the window opens. It refills the player and unit-type dropdowns, forces fresh
    /// data on the live tabs, marks objectives and reference data dirty, then switches to the
    /// requested tab or the default one.
    /// </summary>
    protected override void SubclassPreShow()
    {
        #region standard controls.
        Player ourPlayerObj = Game.Instance.players[Game.Instance.LocalPlayerNumber];

        List<Player> playersToListInDropdowns = new List<Player>();
        // The picker lists human players, plus any other non-AI player whose score is above 1.
        foreach(Player playerLoopObj in Game.Instance.players)
            if (playerLoopObj.Type == PlayerType.Player || (playerLoopObj.Type != PlayerType.AI && playerLoopObj.Score > 1) )
                playersToListInDropdowns.Add(playerLoopObj);


        this.liveDataGridPlayerSelect.SetItems(playersToListInDropdowns);
        // The local player is selected by default.
        this.liveDataGridPlayerSelect.SetSelectedItem(ourPlayerObj);

        // Forces the live grid on the opening tab to rebuild on the next prerender.
        this.gameSecondOfLastLiveDataGridUpdate = -1;
        #endregion
        #region scores tab.
        // Updates the per-slot visibility on the Scores tab, which can change between openings.
        PrepareForShowingScoresTab();
        #endregion
        #region objectives tab.
        this.objectivesNeedsRefresh = true;
        #endregion
        #region reference tab.

        // Every database prototype not marked as omitted from reference comparison, sorted by type
        // name with culture-sensitive comparison.
        List<ForegroundUnitType> possibleUnitTypes = new List<ForegroundUnitType>();
        foreach (KeyValuePair<ForegroundObjectType, ForegroundObject> kvp in DatabaseContent.FgPrototypes)
        {
            ForegroundUnitType possibleUnit = kvp.Value.UnitData;
            if (possibleUnit.IsOmittedFromReferenceComparison)
                continue;
            possibleUnitTypes.Add(possibleUnit);
        }
        //sort alphabetically
        possibleUnitTypes.Sort((ForegroundUnitType Left, ForegroundUnitType Right) => { return Left.TypeName.CompareTo(Right.TypeName); } );
            
        this.referenceUnitTypeSelect.SetItems(possibleUnitTypes);

        //ReferenceTabShouldUseThisTypeOnNextOpen
        if (ReferenceTabShouldUseThisTypeOnNextOpen != ForegroundObjectType.None)
        {
            // The one-shot request is applied, then cleared so later openings keep whatever the
            // player chose.
            ForegroundObject newType = DatabaseContent.FgPrototypes[ReferenceTabShouldUseThisTypeOnNextOpen];
            referenceUnitTypeSelect.SetSelectedItem(newType.UnitData);
            ReferenceTabShouldUseThisTypeOnNextOpen = ForegroundObjectType.None;
        }

        // If nothing is selected, the Fighter prototype is selected. If that still leaves no
        // selection, the next call falls back to the first item.
        if(referenceUnitTypeSelect.GetSelectedItem() == null)
        {
            referenceUnitTypeSelect.SetSelectedItem(DatabaseContent.FgPrototypes[ForegroundObjectType.Fighter].UnitData);
        }

        referenceUnitTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
            
        // Marks the matchups for recompute, since the unit list or player state may have changed
        // since the last opening.
        referencePossibleOpponentsDataNeedsRefresh = true;
        #endregion

        // An external request is consumed once. The next opening returns to DEFAULT_TAB unless
        // Show asks for another tab.
        if (externallyRequestedTab != StatsWindowTab.Scores)
        {
            SwitchToTab(this.externallyRequestedTab, true);
            externallyRequestedTab = StatsWindowTab.Scores;
        }
        else
            SwitchToTab(DEFAULT_TAB, true);
    }
    #endregion

    #region Subclass Prerender
    /// <summary>
    /// Runs before each frame is drawn. It positions the window, updates only the current tab's
    /// content, and refreshes the score rows and performance labels whichever tab is current. It
    /// returns true in every case.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        // Centres the window, then moves it to 15 pixels below the resource window.
        this.CenterWindow();

        this.SetY((int)ResourceWindow.Instance.Bounds.yMax + 15);

        // Rebuilds at most once per game second. Setting the stored second to -1 (on a tab switch,
        // sort change or opening) forces a rebuild on the next frame.
        if (this.CurrentTab == StatsWindowTab.ResourceFlowBreakout && this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond)
        {
            this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;

            // Dereferenced without a null check. SubclassPreShow selects a player each time the
            // window opens.
            Player SelectedPlayer = this.liveDataGridPlayerSelect.GetSelectedItem();
                
            this.resourceFlowData.Clear();
            // A player with no resource event yet gets an empty grid.
            if (SelectedPlayer.HasHadResourceEvent)
            {
                // Self-builders count only if their buy queue is enabled and they are gathering
                // metal or crystal.
                foreach (ForegroundObject ToAdd in SelectedPlayer.SelfBuilders)
                {
                    if (!ToAdd.IsBuyQueueEnabled)
                        continue;
                    if (ToAdd.PerSecondMetalGathered.RawValue == 0 && ToAdd.PerSecondCrystalGathered.RawValue == 0)
                        continue;
                    this.resourceFlowData.Add(ResourceFlowBreakoutLineItem.Create(ToAdd.CurrentPlanet, ToAdd, ResourceFlowReason.SelfBuilding, ToAdd.PerSecondMetalGathered, ToAdd.PerSecondCrystalGathered));
                }
                // Self-building objects were listed in the loop above, so they are skipped here to
                // avoid a second row for the same object.
                foreach (ForegroundObject ToAdd in SelectedPlayer.BuildQueues)
                {
                    if (ToAdd.IsSelfBuilding)
                        continue;
                    if (!ToAdd.IsBuyQueueEnabled)
                        continue;
                    if (ToAdd.PerSecondMetalGathered.IntValue == 0 && ToAdd.PerSecondCrystalGathered.IntValue == 0)
                        continue;
                    this.resourceFlowData.Add(ResourceFlowBreakoutLineItem.Create(ToAdd.CurrentPlanet, ToAdd, ResourceFlowReason.BuyQueue, ToAdd.PerSecondMetalGathered, ToAdd.PerSecondCrystalGathered));
                }
                //Metal production
                foreach (ForegroundObject ToAdd in SelectedPlayer.MetalProducers)
                {
                    // Producers report LastMetalProduced and LastCrystalProduced instead of
                    // per-second gather rates. Rows with no metal are skipped here.
                    if (ToAdd.IsSelfBuilding)
                        continue;
                    if (!ToAdd.IsBuyQueueEnabled)
                        continue;
                    if (ToAdd.LastMetalProduced == 0)
                        continue;
                    this.resourceFlowData.Add(ResourceFlowBreakoutLineItem.Create(ToAdd.CurrentPlanet,
                                                                                  ToAdd,
                                                                                  ResourceFlowReason.NormalOperation,
                                                                                  (FInt)ToAdd.LastMetalProduced,
                                                                                  (FInt)ToAdd.LastCrystalProduced));
                }
                //Crystal production
                foreach (ForegroundObject ToAdd in SelectedPlayer.CrystalProducers)
                {
                    // Same enable and self-build checks as the metal loop.
                    if (ToAdd.IsSelfBuilding)
                        continue;
                    if (!ToAdd.IsBuyQueueEnabled)
                        continue;
                    if (ToAdd.LastCrystalProduced == 0)
                        continue;
                    // An object with both metal and crystal was already listed, with both rates,
                    // by the metal loop, so it is skipped here.
                    if (ToAdd.LastMetalProduced != 0)
                        continue;   //Metal prod accounted for this one
                    this.resourceFlowData.Add(ResourceFlowBreakoutLineItem.Create(ToAdd.CurrentPlanet,
                                                                                  ToAdd,
                                                                                  ResourceFlowReason.NormalOperation,
                                                                                  (FInt)ToAdd.LastMetalProduced,
                                                                                  (FInt)ToAdd.LastCrystalProduced));
                }
                // Engineers spend resources, so their rates are negated. Gathering 3.5 metal per
                // second shows as -3.5. They count as Repairing only when their target is neither
                // self-building nor has queued buys; every other case is Assisting.
                foreach (ForegroundObject ToAdd in SelectedPlayer.Engineers)
                {
                    if (ToAdd.IsSelfBuilding)
                        continue;
                    if (!ToAdd.IsBuyQueueEnabled)
                        continue;
                    if (ToAdd.PerSecondMetalGathered.IntValue <= 0 && ToAdd.PerSecondCrystalGathered.IntValue <= 0)
                        continue;

                    ResourceFlowReason whatYouAreDoing = ResourceFlowReason.Assisting;

                    if (ToAdd.ObjectToAssist == null)
                        whatYouAreDoing = ResourceFlowReason.Assisting;
                    else if (ToAdd.ObjectToAssist.IsSelfBuilding)
                        whatYouAreDoing = ResourceFlowReason.Assisting;
                    else if (ToAdd.ObjectToAssist.BuyQueue != null && ToAdd.ObjectToAssist.BuyQueue.Count > 0)
                        whatYouAreDoing = ResourceFlowReason.Assisting;
                    else
                        whatYouAreDoing = ResourceFlowReason.Repairing;

                    this.resourceFlowData.Add(ResourceFlowBreakoutLineItem.Create(ToAdd.CurrentPlanet, ToAdd, whatYouAreDoing, Mat.Zero - ToAdd.PerSecondMetalGathered, Mat.Zero - ToAdd.PerSecondCrystalGathered));
                }
            }

            // Chained comparison: the first comparer that returns non-zero decides. With no
            // comparers every pair is equal, and List.Sort does not keep the previous order of
            // equal items.
            this.resourceFlowData.Sort(
                delegate(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
                {
                    int compareValue;
                    for (int i = 0; i < this.resourceFlowDataSorters.Count; i++)
                    {
                        compareValue = this.resourceFlowDataSorters[i](Left, Right);
                        if (compareValue != 0)
                            return compareValue;
                    }
                    return 0;
                });

            //Get Metal and crystal production/rates, so must ALSO track anything that consumes! And how much it consumes, but show our gathered
            this.resourceFlowBreakoutGrid.ClearRowCellContents(1, false);

            // Rows only grow. For example, 12 items with 9 rows (8 data rows) adds 4 rows. A
            // negative value adds nothing, and the extra rows stay blank after the clear above.
            int amountToAdd = this.resourceFlowData.Count - (this.resourceFlowBreakoutGrid.Rows.Count - 1);
            for (int i = 0; i < amountToAdd; i++)
            {
                ZenmevelGridRow row = this.resourceFlowBreakoutGrid.AddRow();
                row.AddCell(string.Empty, false);
                row.AddCell(string.Empty, false);
                row.AddCell(string.Empty, false);
                row.AddCell(string.Empty, false);
                row.AddCell(string.Empty, false);
                row.AddCell(string.Empty, false);
            }

            for (int i = 0; i < this.resourceFlowData.Count; i++)
            {
                // i + 1 skips the header row.
                ZenmevelGridRow row = this.resourceFlowBreakoutGrid.Rows[i + 1];
                ResourceFlowBreakoutLineItem Entry = this.resourceFlowData[i];

                row.Cells[0].Text = Entry.PlanetName;

                row.Cells[1].Text = Entry.FGObjectShortName;

                // The reason name is translated through its "ResourceFlowReason_" language key.
                row.Cells[2].Text = Language.Current.GetValue("ResourceFlowReason_" + Entry.Reason.ToString());
                // "0.##" drops trailing zeros: 2.50 shows as "2.5" and 3.00 as "3".
                row.Cells[3].Text = Entry.MetalRate.DebuggingOnly_DoubleValue.ToString("0.##");
                row.Cells[4].Text = Entry.CrystalRate.DebuggingOnly_DoubleValue.ToString("0.##");
                row.Cells[5].Text = Entry.EnergyRate.ToString();
            }
        }

        // Rebuilt on every frame while the tab is current, since it is a single text label.
        if (CurrentTab == StatsWindowTab.GalaxyStats)
        {
            // Counts from the local player's point of view: planets held, allied and enemy, and
            // units in that player's rollups.
            int controlledPlanets = 0, alliedPlanets = 0, enemyPlanets = 0;
            int totalShips = 0, alliedShips = 0, enemyShips = 0;
            int ourPlayerNumber = Game.Instance.LocalPlayerNumber;

            foreach (Planet currPlanet in Game.Instance.planets)
            {
                // Ships are counted on every planet, including unowned ones, before the ownership
                // check below skips them.
                PlanetUnitRollup rollup = currPlanet.Units[ourPlayerNumber];
                totalShips += rollup.Units.Count;
                alliedShips += rollup.AlliedUnits.Count;
                enemyShips += rollup.EnemyUnits.Count;

                // A negative controller means no owner. Such planets are left out of all planet
                // counts.
                if (currPlanet.ControllingPlayer < 0)
                    continue;

                if (currPlanet.ControllingPlayer == ourPlayerNumber)
                    controlledPlanets++;

                // Every owned planet is counted as either allied or enemy, according to
                // Player.AreSameTeam with the local player.
                if (Player.AreSameTeam(currPlanet.ControllingPlayer, ourPlayerNumber))
                    alliedPlanets++;
                else
                    enemyPlanets++;
            }

            // The allied totals are reduced by the local player's own units and planets.
            alliedShips -= totalShips;
            alliedPlanets -= controlledPlanets;

            // "???" is shown for any ShipDifficulty value not listed below.
            string availableShipsDescription = "???";
            switch (Game.Instance.Options.AvailableShips)
            {
                case ShipDifficulty.Normal: availableShipsDescription = Language.Current.GetValue("TNormalShips"); break;
                case ShipDifficulty.Simple: availableShipsDescription = Language.Current.GetValue("TSimpleShips"); break;
                case ShipDifficulty.Complex: availableShipsDescription = Language.Current.GetValue("TComplexShips"); break;
            }

            string modifierDescription = string.Empty;
            // Builds a comma-separated list of the AI modifiers' translated names. An empty string
            // means none are active.
            foreach (AIModifier modifier in Game.Instance.Options.AIMods.Keys)
            {
                if (modifierDescription != string.Empty)
                    modifierDescription += ", ";
                modifierDescription += Language.CurrentAIMods.GetValue(modifier.ToString());
            }

            string minorFactionDescription = string.Empty;
            foreach (AIMinorFaction minorFaction in Game.Instance.Options.AIMinorFactions.Keys)
            {
                if (minorFactionDescription != string.Empty)
                    minorFactionDescription += ", ";
                minorFactionDescription += Language.CurrentMinorFactions.GetValue(minorFaction.ToString());
            }

            string plotDescription = string.Empty;
            // The first and second AI players' plots are listed separately, each comma-joined.
            foreach (AIPlot aiPlot in Game.Instance.Options.FirstAIPlayerPlots.Keys)
            {
                if (plotDescription != string.Empty)
                    plotDescription += ", ";
                plotDescription += Language.CurrentAIPlots.GetValue(aiPlot.ToString());
            }
            string plotDescription2 = string.Empty;
            foreach (AIPlot aiPlot in Game.Instance.Options.SecondAIPlayerPlots.Keys)
            {
                if (plotDescription2 != string.Empty)
                    plotDescription2 += ", ";
                plotDescription2 += Language.CurrentAIPlots.GetValue(aiPlot.ToString());
            }

            CombatStyleData CombatStyle = CombatStyleData.Dictionary[Game.Instance.Options.CurrentCombatStyle];
            UnitCapScaleData UnitCapScale = Game.Instance.Options.UnitCapScale;

            // One label holds the whole summary. The language pieces supply the captions between
            // the values.
            this.galaxyStatsLabel.SetText(Language.DTotals1 + controlledPlanets + Language.DTotals2 + alliedPlanets + Language.DTotals3 + enemyPlanets +
                                          Language.DTotals4 + totalShips.ToString("#,##0") + Language.DTotals5 + alliedShips.ToString("#,##0") + Language.DTotals6 + enemyShips.ToString("#,##0") +
                                          Language.DTotals7 + Game.Instance.MapRandomSeed + " / " + Language.CurrentMapStyles.GetValue(Game.Instance.Options.MapStyle.ToString()) + " / " + availableShipsDescription + Language.DTotals8 +
                                          Game.Instance.Options.EnableCheats + Language.DTotals8a + Game.Instance.Options.AutoAIProgressAmount + " / " + Game.Instance.Options.AutoAIProgressMinutes + Language.DTotals9 + modifierDescription +
                                          Language.DTotalsMF + minorFactionDescription + Language.DTotalsPlots1 + plotDescription + Language.DTotalsPlots2 + plotDescription2 + Language.DTotals10 + Game.Instance.Options.GetDisabledShipTypesString() 
                                          + Language.DTotals10a + CombatStyle.Text + Language.Current.GetValue("GalaxyStats_UnitCapScale") + UnitCapScale.Text + Language.DTotals11 + Game.Instance.Options.GetExpansionsString());
        }

        // If any player has a desync and debug output is on, every row's status also shows that
        // player's last full score string.
        bool foundDesync = false;
        foreach (Player player in Game.Instance.players)
            if (player.HasDesync)
                foundDesync = true;
            
        // The "waiting" count in a status line is shown only when Game.Instance.NextTurns is
        // empty.
        bool hasOutstandingTurnStarts = Game.Instance.NextTurns.Count == 0;
        // Refreshes the ten score rows. A slot is skipped when it is not a human player and its
        // score is 1 or less, the same rule PrepareForShowingScoresTab uses to hide it.
        for (int i = 0; i < 10; i++)
        {
            Player player = Game.Instance.players[i];
            if (player.Type != PlayerType.Player && player.Score <= 1)
                continue;
            // Adjusted and raw scores are shown side by side, both with thousands separators.
            this.scoresPlayerScoreLabels[i].SetText(player.AdjustedScore.ToString("#,##0"));
            this.scoresPlayerScoreRawLabels[i].SetText(player.Score.ToString("#,##0"));
            // Parts are added in a fixed order: connection or wait state, load percentage, last
            // started turn (host only), desync flag, debug score string, dead (no home command
            // ships), handicap with a sign, trial status, and disabled for slots that are neither
            // human nor AI.
            this.scoresPlayerStatusLabels[i].SetText((Game.Instance.IsGameHost && !player.IsConnected && player.Type == PlayerType.Player ? "(" + Language.Score_NotConn + ") " : (player.IsBeingWaitedOn && hasOutstandingTurnStarts ? "(" + Language.Score_Wait + ": " + player.OutstandingMessages + ") " : String.Empty))
                                                     + (player.LoadStatus != string.Empty ? "(" + player.LoadStatus + "%) " : String.Empty) 
                                                     + (this.WaitingForPlayersMessageIsShowing && Game.Instance.IsGameHost && player.Type == PlayerType.Player && player.IsLastStartedTurnSet ? "[" + Language.Score_LastTurn + ":" + player.LastStartedTurn + "] " : string.Empty)
                                                     + (player.HasDesync ? "(" + Language.Score_Desync + ")" : string.Empty)
                                                     + (foundDesync && Game.Instance.DebugOutputOn ? player.LastFullScoreString : string.Empty)
                                                     + (player.CommandShipsHome.Count == 0 ? "(" + Language.Score_Dead + ") " : string.Empty)
                                                     + (player.Handicap != 0 ? " (" + (player.Handicap > 0 ? "+" : string.Empty) + player.Handicap + "%)" : string.Empty)
                                                     + (((player.IsTrialPlayer || (Game.IsTrialMode && player.Number == Game.Instance.LocalPlayerNumber)) ? " (" + Language.Score_Trial + ")" : string.Empty))
                                                     + (((player.Type != PlayerType.Player && player.Type != PlayerType.AI) ? " (" + Language.Score_Disabled + ")" : string.Empty)));
            this.scoresPlayerFPSLabels[i].SetText(player.SyncedLocalData.AverageFramesPerSecond);
            string BottomRightText;
            // -10 means the player is in the galaxy view. Otherwise an in-range number gives that
            // planet's name, and anything else gives an empty button label.
            if (player.SyncedLocalData.PlanetNumber == -10)
            {
                BottomRightText = Language.Current.GetValue("Galaxy");
            }
            else
            {
                int PlanetNumber = player.SyncedLocalData.PlanetNumber;
                if (0 <= PlanetNumber && PlanetNumber < Game.Instance.planets.Count)
                    BottomRightText = Game.Instance.planets[PlanetNumber].Name;
                else
                    BottomRightText = string.Empty;
            }
            this.scoresPlayerCurrentlyViewingButtons[i].SetText(BottomRightText);
        }

        // Reads Options.Performance without a null check.
        this.performanceModeLabel.SetText(Language.Current.GetValue("CurrentPerformanceMode")
                                          + Game.Instance.Options.Performance.Text);

        string analysisString = string.Empty;
        Color analysisColor = ColorMath.LightGreen;
        // Run scale above 110 counts as fast: green if the game speed setting is above 0, else
        // yellow. Below 90 counts as slow: green if the speed setting is below 0, red below 60,
        // else yellow. For example, 75 at speed 0 gives "Slow" in yellow. From 90 to 110 is
        // normal, in green.
        if (Game.Instance.Options.Performance.currentRunScale > 110f)
        {
            if (Game.Instance.GameSpeed > 0)
                analysisString = Language.Current.GetValue("GameSpeedLabelFastNormal");
            else
            {
                analysisString = Language.Current.GetValue("GameSpeedLabelFast");
                analysisColor = ColorMath.LightYellow;
            }
        }
        else if (Game.Instance.Options.Performance.currentRunScale < 90f)
        {
            if (Game.Instance.GameSpeed < 0)
                analysisString = Language.Current.GetValue("GameSpeedLabelSlowNormal");
            else
                if (Game.Instance.Options.Performance.currentRunScale < 60f)
                {
                    analysisString = Language.Current.GetValue("GameSpeedLabelVerySlow");
                    analysisColor = ColorMath.LightRed;
                }
                else
                {
                    analysisString = Language.Current.GetValue("GameSpeedLabelSlow");
                    analysisColor = ColorMath.LightYellow;
                }
        }
        else
            analysisString = Language.Current.GetValue("GameSpeedLabelNormal");

        // The rounded run-scale percentage goes into the speed label in the same colour as the
        // analysis text.
        this.gameSpeedLabel.SetText(Language.Current.GetValue("GameSpeedLabel") + Game.Instance.Options.Performance.currentRunScale.ToString("0") + "%");
        this.gameSpeedLabel.InnerColor = analysisColor;
        this.gameSpeedAnalysisLabel.SetText(analysisString);
        this.gameSpeedAnalysisLabel.InnerColor = analysisColor;

        #region objectives tab.
        // Objectives are rebuilt once on entering the tab and then kept, while each frame on
        // another tab marks them dirty again. New objectives therefore appear on the next visit,
        // not while the tab stays open.
        if(CurrentTab==StatsWindowTab.Objectives)
        {
            this.HasViewedObjectives = true;
            if(this.objectivesNeedsRefresh)
            {
                this.objectivesNeedsRefresh = false;
                RefreshObjectivesContent();
            }
        }
        else
        this.objectivesNeedsRefresh = true;
        #endregion
        #region chat tab
        // The chat log is rebuilt only when a line has arrived, so an unchanged log keeps its
        // scroll position.
        if(CurrentTab==StatsWindowTab.Chat&&this.ChatLineHasComeInSinceLastLogDisplay)
        {
            this.ChatLineHasComeInSinceLastLogDisplay = false;
            RefreshChatContent();
        }
        #endregion
        #region reference tab.
        // A data refresh also redraws the display and clears both flags. A display-only refresh
        // re-sorts and redraws the current page.
        if(CurrentTab==StatsWindowTab.Reference)
        {
            if(this.referencePossibleOpponentsDataNeedsRefresh)
            {
                RefreshPossibleOpponentsData();
                RefreshPossibleOpponentsDisplay();

                this.referencePossibleOpponentsDataNeedsRefresh = false;
                this.referencePossibleOpponentsDisplayNeedsRefresh = false;
            }
            else if(this.referencePossibleOpponentsDisplayNeedsRefresh)
            {
                RefreshPossibleOpponentsDisplay();
                this.referencePossibleOpponentsDisplayNeedsRefresh = false;
            }
        }
        #endregion
        #region stats military tab.
        // Shares the once-per-game-second timestamp with the other live grids. Only the current
        // tab's block runs, so they do not compete for it.
        if (this.CurrentTab == StatsWindowTab.StatsMilitary && this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond)
        {
            this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;

            this.statsMilitaryData.Clear();
            //you never know, someone might leave the game and get from AI then.
            for (int playerIndex = 0; playerIndex < Game.Instance.players.Length; playerIndex++)
            {
                // A slot is left out only if it is neither human nor AI and its score is 1 or
                // less. AI players stay in even with a low score.
                Player player = Game.Instance.players[playerIndex];
                //ignore anyone that wasn't a player or became something else during the game (score check).
                if (player.Type != PlayerType.Player && player.Type != PlayerType.AI && player.Score <= 1)
                    continue;
                this.statsMilitaryData.Add(StatsMilitaryLineItem.Create(player));
            }

            this.statsMilitaryData.Sort(
                delegate (StatsMilitaryLineItem Left, StatsMilitaryLineItem Right)
                {
                    int compareValue;
                    for (int i = 0; i < this.statsMilitarySorters.Count; i++)
                    {
                        compareValue = this.statsMilitarySorters[i](Left, Right);
                        if (compareValue != 0)
                            return compareValue;
                    }
                    return 0;
                });

            // Clears data cells from row 1 down and keeps the header. Rows beyond the new data
            // stay blank.
            this.statsMilitaryGrid.ClearRowCellContents(1, false);

            int amountToAdd = this.statsMilitaryData.Count - (this.statsMilitaryGrid.Rows.Count - 1);
            for (int i = 0; i < amountToAdd; i++)
            {
                ZenmevelGridRow row = this.statsMilitaryGrid.AddRow();
                // 22 cells per new row, matching the columns and the cells written below.
                for (int ctr = 0; ctr < 22; ctr++)
                    row.AddCell(string.Empty, false);
            }

            for (int i = 0; i < this.statsMilitaryData.Count; i++)
            {
                ZenmevelGridRow row = this.statsMilitaryGrid.Rows[i + 1];
                StatsMilitaryLineItem dataPoint = this.statsMilitaryData[i];

                //fill row with data, one element per cell.
                int cellCounter = 0;

                //name
                row.Cells[cellCounter++].Text = dataPoint.PlayerName;
                //kill-to-loss ratio
                row.Cells[cellCounter++].Text = dataPoint.KillToLossRatio.ToString("#,##0") + "%";
                //ships killed
                row.Cells[cellCounter++].Text = dataPoint.TotalShipsKilled.ToString("#,##0");
                //ships lost
                row.Cells[cellCounter++].Text = dataPoint.TotalShipsLost.ToString("#,##0");
                // For AI players, the built, survival, sold, given and received cells show N/A.
                // Kills, losses and reclaimed counts are still shown.
                if (dataPoint.PlayerType == PlayerType.AI)
                {
                    //totalShipsBuilt
                    row.Cells[cellCounter++].Text = Language.NA;
                    //survived %
                    row.Cells[cellCounter++].Text = Language.NA;
                    //Ships sold
                    row.Cells[cellCounter++].Text = Language.NA;
                    //Ships given
                    row.Cells[cellCounter++].Text = Language.NA;
                    //Ships received
                    row.Cells[cellCounter++].Text = Language.NA;

                }
                else
                {
                    //totalShipsBuilt
                    row.Cells[cellCounter++].Text = dataPoint.TotalShipsBuilt.ToString("#,##0");
                    //survived %
                    row.Cells[cellCounter++].Text = dataPoint.PercentSurvivingShips.ToString("#,##0") + "%";
                    //Ships sold
                    row.Cells[cellCounter++].Text = dataPoint.TotalShipsSold.ToString("#,##0");
                    //Ships given
                    row.Cells[cellCounter++].Text = dataPoint.TotalShipsGiven.ToString("#,##0");
                    //Ships received
                    row.Cells[cellCounter++].Text = dataPoint.TotalShipsReceived.ToString("#,##0");
                }
                //Ships reclaimed
                row.Cells[cellCounter++].Text = dataPoint.TotalShipsReclaimed.ToString("#,##0");
                // '|',
                row.Cells[cellCounter++].Text = " ";
                //Military ships built
                if (dataPoint.PlayerType == PlayerType.AI)
                    row.Cells[cellCounter++].Text = Language.NA;
                else
                    row.Cells[cellCounter++].Text = dataPoint.MilitaryShipsBuilt.ToString("#,##0");
                //Military kills
                row.Cells[cellCounter++].Text = dataPoint.MilitaryShipsKilled.ToString("#,##0");
                //Military losses
                row.Cells[cellCounter++].Text = dataPoint.MilitaryShipsLost.ToString("#,##0");
                // '|',
                row.Cells[cellCounter++].Text = " ";
                //Defensive ships built
                if (dataPoint.PlayerType == PlayerType.AI)
                    row.Cells[cellCounter++].Text = Language.NA;
                else
                    row.Cells[cellCounter++].Text = dataPoint.DefensiveShipsBuilt.ToString("#,##0");
                //Defensive kills
                row.Cells[cellCounter++].Text = dataPoint.DefensiveShipsKilled.ToString("#,##0");
                //Defensive losses
                row.Cells[cellCounter++].Text = dataPoint.DefensiveShipsLost.ToString("#,##0");
                // '|',
                row.Cells[cellCounter++].Text = " ";
                //Economic ships built
                if (dataPoint.PlayerType == PlayerType.AI)
                    row.Cells[cellCounter++].Text = Language.NA;
                else
                    row.Cells[cellCounter++].Text = dataPoint.EconomicShipsBuilt.ToString("#,##0");
                //Economic kills
                row.Cells[cellCounter++].Text = dataPoint.EconomicShipsKilled.ToString("#,##0");
                //Economic losses
                row.Cells[cellCounter++].Text = dataPoint.EconomicShipsLost.ToString("#,##0");
            }
        }
        #endregion
        #region stats economy tab.
        // The economy grid refreshes on the same once-per-game-second schedule as the military
        // grid.
        if (this.CurrentTab == StatsWindowTab.StatsEconomy && this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond)
        {
            this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;
                
            this.statsEconomyData.Clear();

            //now add the one for all players.
            for (int i = 0; i < Game.Instance.players.Length; i++)
            {
                // Uses the same inclusion rule as the military grid.
                Player player = Game.Instance.players[i];
                //ignore anyone that wasn't a player or became something else during the game (score check).
                if (player.Type != PlayerType.Player && player.Type != PlayerType.AI && player.Score <= 1)
                    continue;
                this.statsEconomyData.Add(StatsEconomyLineItem.Create(player));
            }

            this.statsEconomyData.Sort(
                delegate (StatsEconomyLineItem Left, StatsEconomyLineItem Right)
                {
                    int compareValue;
                    for (int i = 0; i < this.statsEconomySorters.Count; i++)
                    {
                        compareValue = this.statsEconomySorters[i](Left, Right);
                        if (compareValue != 0)
                            return compareValue;
                    }
                    return 0;
                });

            this.statsEconomyGrid.ClearRowCellContents(1, false);

            int amountToAdd = this.statsEconomyData.Count - (this.statsEconomyGrid.Rows.Count - 1);
            for (int i = 0; i < amountToAdd; i++)
            {
                ZenmevelGridRow row = this.statsEconomyGrid.AddRow();
                for (int ctr = 0; ctr < 17; ctr++)
                    row.AddCell(string.Empty, false);
            }

            for (int i = 0; i < this.statsEconomyData.Count; i++)
            {
                ZenmevelGridRow row = this.statsEconomyGrid.Rows[i + 1];
                StatsEconomyLineItem dataPoint = this.statsEconomyData[i];

                //fill row with data, one element per cell.
                int cellCounter = 0;

                //name
                row.Cells[cellCounter++].Text = dataPoint.PlayerName;
                //ai replace as well
                if (dataPoint.PlayerType == PlayerType.AI)
                {
                    // AI rows show N/A for every economy figure, keeping the separator cells in
                    // place so the columns line up.
                    row.Cells[cellCounter++].Text = Language.NA;
                    row.Cells[cellCounter++].Text = Language.NA;
                    row.Cells[cellCounter++].Text = Language.NA;
                    row.Cells[cellCounter++].Text = Language.NA;
                    row.Cells[cellCounter++].Text = Language.NA;
                    //'|',
                    row.Cells[cellCounter++].Text = " ";
                    row.Cells[cellCounter++].Text = Language.NA;
                    row.Cells[cellCounter++].Text = Language.NA;
                    row.Cells[cellCounter++].Text = Language.NA;
                    row.Cells[cellCounter++].Text = Language.NA;
                    row.Cells[cellCounter++].Text = Language.NA;
                    //'|',
                    row.Cells[cellCounter++].Text = " ";
                    row.Cells[cellCounter++].Text = Language.NA;
                    row.Cells[cellCounter++].Text = Language.NA;
                    row.Cells[cellCounter++].Text = Language.NA;
                    row.Cells[cellCounter++].Text = Language.NA;
                }
                else
                {
                    //metalGatheredTotal
                    row.Cells[cellCounter++].Text = dataPoint.MetalGatheredTotal.ToString("#,##0");
                    //metalSpentTotal
                    row.Cells[cellCounter++].Text = dataPoint.MetalSpentTotal.ToString("#,##0");
                    //metalNet
                    row.Cells[cellCounter++].Text = dataPoint.MetalNet.ToString("#,##0");
                    //BestMetalRate
                    row.Cells[cellCounter++].Text = dataPoint.BestMetalRate.ToString("#,##0");
                    //lastMetalHarvesterCount
                    row.Cells[cellCounter++].Text = dataPoint.LastMetalHarvesterCount.ToString("#,##0");
                    //'|',
                    row.Cells[cellCounter++].Text = " ";
                    //crystalGatheredTotal
                    row.Cells[cellCounter++].Text = dataPoint.CrystalGatheredTotal.ToString("#,##0");
                    //crystalSpentTotal
                    row.Cells[cellCounter++].Text = dataPoint.CrystalSpentTotal.ToString("#,##0");
                    //crystalNet
                    row.Cells[cellCounter++].Text = dataPoint.CrystalNet.ToString("#,##0");
                    //BestCrystalRate
                    row.Cells[cellCounter++].Text = dataPoint.BestCrystalRate.ToString("#,##0");
                    //lastCrystalHarvesterCount
                    row.Cells[cellCounter++].Text = dataPoint.LastCrystalHarvesterCount.ToString("#,##0");
                    //'|',
                    row.Cells[cellCounter++].Text = " ";
                    //KnowledgeGathered
                    row.Cells[cellCounter++].Text = dataPoint.KnowledgeGathered.ToString("#,##0");
                    //KnowledgeSpent
                    row.Cells[cellCounter++].Text = dataPoint.KnowledgeSpent.ToString("#,##0");
                    //KnowledgeNet
                    row.Cells[cellCounter++].Text = dataPoint.KnowledgeNet.ToString("#,##0");
                    //BestKnowledgeRate
                    row.Cells[cellCounter++].Text = dataPoint.BestKnowledgeRate.ToString("#,##0");
                    //no "last" knowledge harvester count, no knowledge harvesters yet
                }
            }
        }
        #endregion
        #region stats technology tab.
        if (this.CurrentTab == StatsWindowTab.StatsTechnology && this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond)
        {
            this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;

            this.statsTechnologyData.Clear();

            //we first need to adapt the headers (player names), and build the data afterwards
            Player temp;
            // Writes the names of player slots 0 to 7 into header cells 1 to 8. Skipped slots keep
            // whatever their header cell held before.
            ZenmevelGridRow headerRow = this.statsTechnologyGrid.Rows[0];
            for (int i = 0; i < 8; i++)
            {
                temp = Game.Instance.players[i];
                //ignore anyone that wasn't a player or AI or became something else during the game (score check).
                if (temp.Type != PlayerType.Player && temp.Type != PlayerType.AI && temp.Score <= 1)
                    continue;
                headerRow.Cells[1 + i].Text = temp.Name;
            }

            // Walks every tech type, including None, and keeps those with a prototype.
            for (TechType techType = TechType.None; (int)techType < (int)TechType.Length; techType++)
            {
                if (DatabaseContent.TechPrototypes.ContainsKey(techType))
                {
                    // A tech gets a row once any of the first eight players has unlocked it. The
                    // break stops a second row for the same tech.
                    for (int i = 0; i < 8; i++)
                        if (Game.Instance.players[i].Stats.TechTimes.ContainsKey(techType))
                        {
                            this.statsTechnologyData.Add(StatsTechnologyLineItem.Create(DatabaseContent.TechPrototypes[techType], Game.Instance.players));
                            break;
                        }
                }
            }

            this.statsTechnologyData.Sort(
                delegate (StatsTechnologyLineItem Left, StatsTechnologyLineItem Right)
                {
                    int compareValue;
                    for (int i = 0; i < this.statsTechnologySorters.Count; i++)
                    {
                        compareValue = this.statsTechnologySorters[i](Left, Right);
                        if (compareValue != 0)
                            return compareValue;
                    }
                    return 0;
                });

            this.statsTechnologyGrid.ClearRowCellContents(1, false);

            int amountToAdd = this.statsTechnologyData.Count - (this.statsTechnologyGrid.Rows.Count - 1);
            for (int i = 0; i < amountToAdd; i++)
            {
                ZenmevelGridRow row = this.statsTechnologyGrid.AddRow();
                // Nine cells per new row: the tech name plus eight player times.
                for (int ctr = 0; ctr < 9; ctr++) //9 columns (tech name + nr of players)
                    row.AddCell(string.Empty, false);
            }

            for (int i = 0; i < this.statsTechnologyData.Count; i++)
            {
                ZenmevelGridRow row = this.statsTechnologyGrid.Rows[i + 1];
                StatsTechnologyLineItem dataPoint = this.statsTechnologyData[i];

                //fill row with data, one element per cell.
                //name
                row.Cells[0].Text = dataPoint.TechName;
                //player - 0
                int returnTime, currentCell;
                // A time of -1 (not unlocked) shows as a blank cell. Other times go through
                // Configuration.ToTimespanString.
                for (int plCtr = 0; plCtr < 8; plCtr++)
                {
                    returnTime = dataPoint.TechUnlockTimes[plCtr];
                    currentCell = 1 + plCtr;
                    if (returnTime == -1)
                        row.Cells[currentCell].Text = " "; //nothing, not even "0" or "N/A"
                    else
                        row.Cells[currentCell].Text = Configuration.ToTimespanString(returnTime).ToString();

                }
            }
        }
        #endregion
        #region stats ships by player tab.
        //for a specific player.
        if (this.CurrentTab == StatsWindowTab.StatsShipsByPlayer && this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond)
        {
            // Rebuilds the selected player's per-type counters once per game second.
            this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;

            // Dereferenced without a check. SubclassPreShow selects a player each time the window
            // opens.
            Player SelectedPlayer = this.liveDataGridPlayerSelect.GetSelectedItem();

            #region type iteration and data collection.
            this.statsShipsByPlayerData.Clear();
            // Visits every object type in enum order and keeps only those in the player's
            // UnitTypes.
            for (ForegroundObjectType type = ForegroundObjectType.None; type < ForegroundObjectType.Length; type++)
            {
                if (SelectedPlayer.UnitTypes.ContainsKey(type))
                {
                    ForegroundUnitType unitType = SelectedPlayer.UnitTypes[type];
                    // Types with all four counters at zero get no row, so the list shows only
                    // types with some history.
                    StatsShipsByPlayerLineItem dataPoint = StatsShipsByPlayerLineItem.Create(unitType, SelectedPlayer);
                    //only add it if it has actual data.
                    if (dataPoint.Built == 0 && dataPoint.Killed == 0 && dataPoint.KilledBy == 0 && dataPoint.Lost == 0)
                        continue;
                    this.statsShipsByPlayerData.Add(dataPoint);
                }
                    
            }
            #endregion

            this.statsShipsByPlayerData.Sort(
                delegate (StatsShipsByPlayerLineItem Left, StatsShipsByPlayerLineItem Right)
                {
                    int compareValue;
                    for (int i = 0; i < this.statsShipsByPlayerSorters.Count; i++)
                    {
                        compareValue = this.statsShipsByPlayerSorters[i](Left, Right);
                        if (compareValue != 0)
                            return compareValue;
                    }
                    return 0;
                });

            #region grid updating.
            // Same grow-only row handling as the other live grids.
            this.statsShipsByPlayerGrid.ClearRowCellContents(1, false);

            int amountToAdd = this.statsShipsByPlayerData.Count - (this.statsShipsByPlayerGrid.Rows.Count - 1);
            for (int i = 0; i < amountToAdd; i++)
            {
                ZenmevelGridRow row = this.statsShipsByPlayerGrid.AddRow();
                for (int ctr = 0; ctr < 5; ctr++) //5 data columns, see row.AddCell in grid creation in subclassinit
                    row.AddCell(string.Empty, false);
            }

            for (int i = 0; i < this.statsShipsByPlayerData.Count; i++)
            {
                ZenmevelGridRow row = this.statsShipsByPlayerGrid.Rows[i + 1];
                StatsShipsByPlayerLineItem dataPoint = this.statsShipsByPlayerData[i];

                //fill row with data, one element per cell.
                int cellCounter = 0;
                //name
                row.Cells[cellCounter++].Text = dataPoint.ObjectTypeName;
                //built, show N/A vs player's own max values if AI
                if (SelectedPlayer.Type == PlayerType.AI)
                    row.Cells[cellCounter++].Text = Language.NA;
                else
                    row.Cells[cellCounter++].Text = dataPoint.Built.ToString("#,##0");
                //killed
                row.Cells[cellCounter++].Text = dataPoint.Killed.ToString("#,##0");
                //lost
                row.Cells[cellCounter++].Text = dataPoint.Lost.ToString("#,##0");
                //killed by
                row.Cells[cellCounter++].Text = dataPoint.KilledBy.ToString("#,##0");
            }
            #endregion
        }
        #endregion
        #region stats types by player tab.
        //for a specific player
        if (this.CurrentTab == StatsWindowTab.StatsTypesByPlayer && this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond)
        {
            // Same throttle as the other live grids, but the rows group unit types by ShipType.
            this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;

            Player SelectedPlayer = this.liveDataGridPlayerSelect.GetSelectedItem();

            #region type iteration and data collection.
            this.statsTypesByPlayerData.Clear();
            // Each of the player's unit types is added into the row for its ShipType. The first
            // type of a ShipType creates the row.
            for (ForegroundObjectType type = ForegroundObjectType.None; type < ForegroundObjectType.Length; type++)
            {
                if (SelectedPlayer.UnitTypes.ContainsKey(type))
                {
                    ForegroundUnitType unitType = SelectedPlayer.UnitTypes[type];

                    bool addedDataToExistingType = false;
                    // A linear search for an existing row with the same ShipType. AddDataFrom
                    // changes that row in place, which works because the line item is a class.
                    for (int i = 0; i < this.statsTypesByPlayerData.Count; i++)
                    {
                        if (this.statsTypesByPlayerData[i].ShipType == unitType.ShipType)
                        {
                            addedDataToExistingType = true;
                            this.statsTypesByPlayerData[i].AddDataFrom(unitType, SelectedPlayer);
                            break;
                        }
                    }

                    if (!addedDataToExistingType)
                    {
                        // A new group starts at zero and then takes this unit type's counts.
                        StatsTypesByPlayerLineItem dataPoint = StatsTypesByPlayerLineItem.Create(unitType);
                        dataPoint.AddDataFrom(unitType, SelectedPlayer);
                        this.statsTypesByPlayerData.Add(dataPoint);
                    }
                }
            }
            
            //We really need to consolidate this to only ship types that we have actual statistics on.
            for (int i = this.statsTypesByPlayerData.Count - 1; i >= 0; i--)
            {
                // Walks backward so RemoveAt does not shift rows that have not been checked yet.
                // Only groups with all counters at zero are removed.
                StatsTypesByPlayerLineItem dataPoint = this.statsTypesByPlayerData[i];
                //only keep it if it has actual data.
                if (dataPoint.Built != 0 || dataPoint.Killed != 0 || dataPoint.KilledBy != 0 || dataPoint.Lost != 0)
                    continue;
                //ship type had no statistics: remove.
                this.statsTypesByPlayerData.RemoveAt(i);
            }
            #endregion

            // The same chained sort as the other live grids.
            this.statsTypesByPlayerData.Sort(
                delegate (StatsTypesByPlayerLineItem Left, StatsTypesByPlayerLineItem Right)
                {
                    int compareValue;
                    for (int i = 0; i < this.statsTypesByPlayerSorters.Count; i++)
                    {
                        compareValue = this.statsTypesByPlayerSorters[i](Left, Right);
                        if (compareValue != 0)
                            return compareValue;
                    }
                    return 0;
                });

            #region grid updating.
            this.statsTypesByPlayerGrid.ClearRowCellContents(1, false);

            int amountToAdd = this.statsTypesByPlayerData.Count - (this.statsTypesByPlayerGrid.Rows.Count - 1);
            for (int i = 0; i < amountToAdd; i++)
            {
                ZenmevelGridRow row = this.statsTypesByPlayerGrid.AddRow();
                for (int ctr = 0; ctr < 5; ctr++) //5 data columns, see row.AddCell in grid creation in subclassinit
                    row.AddCell(string.Empty, false);
            }

            for (int i = 0; i < this.statsTypesByPlayerData.Count; i++)
            {
                ZenmevelGridRow row = this.statsTypesByPlayerGrid.Rows[i + 1];
                StatsTypesByPlayerLineItem dataPoint = this.statsTypesByPlayerData[i];

                //fill row with data, one element per cell.
                int cellCounter = 0;
                //name
                row.Cells[cellCounter++].Text = dataPoint.ShipTypeName;
                //built, show N/A vs player's own max values if AI
                if (SelectedPlayer.Type == PlayerType.AI)
                    row.Cells[cellCounter++].Text = Language.NA;
                else
                    row.Cells[cellCounter++].Text = dataPoint.Built.ToString("#,##0");
                //killed
                row.Cells[cellCounter++].Text = dataPoint.Killed.ToString("#,##0");
                //lost
                row.Cells[cellCounter++].Text = dataPoint.Lost.ToString("#,##0");
                //killed by
                row.Cells[cellCounter++].Text = dataPoint.KilledBy.ToString("#,##0");
            }
            #endregion
        }
        #endregion
        // The window is drawn every frame; SubclassPreRender never asks to skip it.
        return true;
    }
    #endregion
    #region Subclass Prerender Helpers.
    #region Scores Tab
    /// <summary>
    /// Shows or hides each of the ten score rows. A slot that is not human and has a score of 1 or
    /// less shows only "disabled" in the name column. FPS and the viewing button appear only for
    /// human players.
    /// </summary>
    private void PrepareForShowingScoresTab()
    {
        for (int i = 0; i < 10; i++)
        {
            Player playerToShow = Game.Instance.players[i];
            if (playerToShow.Type != PlayerType.Player && playerToShow.Score <= 1)
            {
                this.scoresPlayerNameLabels[i].SetText(Language.Score_Disabled);
                this.scoresPlayerScoreLabels[i].IsVisible = false;
                this.scoresPlayerScoreRawLabels[i].IsVisible = false;
                this.scoresPlayerColorLabels[i].IsVisible = false;
                this.scoresPlayerStatusLabels[i].IsVisible = false;
                this.scoresPlayerFPSLabels[i].IsVisible = false;
                this.scoresPlayerCurrentlyViewingButtons[i].IsVisible = false;
            }
            else
            {
                this.scoresPlayerNameLabels[i].SetText(playerToShow.Name);
                this.scoresPlayerScoreLabels[i].IsVisible = true;
                this.scoresPlayerScoreRawLabels[i].IsVisible = true;
                this.scoresPlayerColorLabels[i].IsVisible = true;
                // The colour swatch is a 16-pixel solid texture in the player's colour.
                this.scoresPlayerColorLabels[i].SetTexture(ColorMath.GetSolidColorTexture_SideLength16_Alpha1(playerToShow.Color));
                this.scoresPlayerStatusLabels[i].IsVisible = true;
                this.scoresPlayerFPSLabels[i].IsVisible = playerToShow.Type == PlayerType.Player;
                this.scoresPlayerCurrentlyViewingButtons[i].IsVisible = playerToShow.Type == PlayerType.Player;
            }
        }

        // Selects the current performance mode, or the first item if it cannot be matched.
        this.performanceModeSelect.SetSelectedItem(Game.Instance.Options.Performance);
        this.performanceModeSelect.SetSelectionToFirstItemIfCurrentlyNull();
    }
    #endregion

    #region Comparer List Functions
    /// <summary>
    /// Clicking the current primary column flips its direction; any other column becomes primary,
    /// ascending. For example, [A↑] clicked on A gives [A↓], and clicked again gives [A↑]. [A↑]
    /// clicked on B gives [B↑, A↑], and clicking A then gives [A↑, B↑], leaving B as the
    /// tie-breaker.
    /// </summary>
    private void UpdateComparerList(ResourceFlowBreakoutLineItemComparer matchingAscendingComparer,
        ResourceFlowBreakoutLineItemComparer matchingDescendingComparer)
    {
        ResourceFlowBreakoutLineItemComparer existingComparer;
        bool insertAsAscending = true;
        if (this.resourceFlowDataSorters.Count > 0)
        {
            // Ascending unless the current primary comparer is this column's ascending one. A
            // descending primary therefore flips back to ascending.
            insertAsAscending = this.resourceFlowDataSorters[0] != matchingAscendingComparer;
            for (int i = 0; i < this.resourceFlowDataSorters.Count; i++)
            {
                existingComparer = this.resourceFlowDataSorters[i];
                // Removes the column's existing entry in either direction, so each column appears
                // at most once in the list.
                if (existingComparer == matchingAscendingComparer || existingComparer == matchingDescendingComparer)
                {
                    this.resourceFlowDataSorters.RemoveAt(i);
                    break;
                }
            }
        }

        if (insertAsAscending)
           this.resourceFlowDataSorters.Insert(0, matchingAscendingComparer);
        else
            this.resourceFlowDataSorters.Insert(0, matchingDescendingComparer);

        // The -1 makes the next prerender rebuild and re-sort the grid.
        this.gameSecondOfLastLiveDataGridUpdate = -1; //Force a sort
    }
    #endregion

    #region Objectives tab prerender helpers.
    /// <summary>
    /// Builds the objectives list from scratch: it gathers what the local side knows about AI
    /// facilities and planets, then writes nested sections of lines. Each line carries a tooltip
    /// and, where useful, a click that moves the view to the related planet.
    /// </summary>
    private void RefreshObjectivesContent()
    {
        this.objectivesTextlineSet.ClearItems();

        // Tutorials with InternalTutorialNumber below 2 get an empty objectives list.
        if (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.InternalTutorialNumber < 2)
            return; //nothing currently for tutorials

        Planet aiHome1Planet = null;
        Planet aiHome2Planet = null;

        int unexploredPlanetsCount = 0;
        int unexploredWormholeCount = 0;
        bool noScoutingRequired = false;
        List<Planet> claimTerritoryPlanets = new List<Planet>();
        List<Planet> gatherKnowledgePlanets = new List<Planet>();
        bool remainingPlanetsCanBeAllied = false;

        List<ForegroundObject> uncapturedARSes = new List<ForegroundObject>();
        int arsCount = 0;
        bool haveAdvancedFactory = false;
        List<ForegroundObject> uncapturedAdvancedFactories = new List<ForegroundObject>();
        int advancedFactoryCount = 0;
        List<ForegroundObject> uncapturedFabricators = new List<ForegroundObject>();

        List<ForegroundObject> uncapturedBrokenGolems = new List<ForegroundObject>();
        List<ForegroundObject> alienReserveCaches = new List<ForegroundObject>();
        List<ForegroundObject> distributionNodes = new List<ForegroundObject>();

        List<ForegroundObject> activeDataCenters = new List<ForegroundObject>();
        List<ForegroundObject> activeAICoProcessors = new List<ForegroundObject>();
        int aiCoProcessorCount = 0;
        List<ForegroundObject> activeAISuperTerminals = new List<ForegroundObject>();
        List<ForegroundObject> captiveHumanSettlements = new List<ForegroundObject>();

        // Used for the advanced-factory check, the fabricator types already owned, and knowledge
        // gathered per planet.
        Player ourPlayerObj = Game.Instance.players[Game.Instance.LocalPlayerNumber];
        haveAdvancedFactory = ourPlayerObj.AdvancedFactories.Count > 0;

        // Fabricator types the local player already owns. AI fabricators of those types are not
        // listed as capture targets.
        List<ForegroundObjectType> ourFabricatedTypes = new List<ForegroundObjectType>();
        foreach (ForegroundObject fabricator in ourPlayerObj.Fabricators)
        {
            if (!ourFabricatedTypes.Contains(fabricator.Type))
                ourFabricatedTypes.Add(fabricator.Type);
        }
        Planet currPlanet;
        // Only AI players' facilities are scanned. An object's planet is its current planet, else
        // its cold-storage planet. A facility is listed only if that planet is known to humans and
        // either fog of war is off or the planet has been scouted. The total counts include
        // facilities that are not listed.
        foreach (Player aiPlayer in Game.Instance.players)
        {
            if (aiPlayer.Type != PlayerType.AI)
                continue;
            foreach (ForegroundObject ars in aiPlayer.AdvancedResearchStations)
            {
                // Counts every research station, seen or not, so the objectives can tell that some
                // exist but none has been found.
                ++arsCount;
                currPlanet = ars.CurrentPlanet != null ? ars.CurrentPlanet : ars.ColdStoragePlanet;
                if (currPlanet != null && currPlanet.KnownToHumans())
                if (Game.Instance.Options.FowType == FogOfWarType.None
                    || currPlanet.LastScoutedGameSecond > 0)
                    uncapturedARSes.Add(ars);
            }
            foreach (ForegroundObject factory in aiPlayer.AdvancedFactories)
            {
                ++advancedFactoryCount;
                currPlanet = factory.CurrentPlanet != null ? factory.CurrentPlanet : factory.ColdStoragePlanet;
                if (currPlanet != null && currPlanet.KnownToHumans())
                if (Game.Instance.Options.FowType == FogOfWarType.None
                    || currPlanet.LastScoutedGameSecond > 0)
                    uncapturedAdvancedFactories.Add(factory);
            }
            foreach (ForegroundObject fabricator in aiPlayer.Fabricators)
            {
                currPlanet = fabricator.CurrentPlanet != null ? fabricator.CurrentPlanet : fabricator.ColdStoragePlanet;
                if (currPlanet != null && currPlanet.KnownToHumans())
                if (Game.Instance.Options.FowType == FogOfWarType.None
                    || currPlanet.LastScoutedGameSecond > 0)
                    if (!ourFabricatedTypes.Contains(fabricator.Type))
                        uncapturedFabricators.Add(fabricator);
            }
            foreach (ForegroundObject brokenGolem in aiPlayer.BrokenGolems)
            {
                currPlanet = brokenGolem.CurrentPlanet != null ? brokenGolem.CurrentPlanet : brokenGolem.ColdStoragePlanet;
                if (currPlanet != null && currPlanet.KnownToHumans())
                if (Game.Instance.Options.FowType == FogOfWarType.None
                    || currPlanet.LastScoutedGameSecond > 0)
                    uncapturedBrokenGolems.Add(brokenGolem);
            }
            foreach (ForegroundObject reserveCache in aiPlayer.ReserveCaches)
            {
                currPlanet = reserveCache.CurrentPlanet != null ? reserveCache.CurrentPlanet : reserveCache.ColdStoragePlanet;
                if (currPlanet != null && currPlanet.KnownToHumans())
                if (Game.Instance.Options.FowType == FogOfWarType.None
                    || currPlanet.LastScoutedGameSecond > 0)
                    alienReserveCaches.Add(reserveCache);
            }
            foreach (ForegroundObject node in aiPlayer.DistributionNodes)
            {
                currPlanet = node.CurrentPlanet != null ? node.CurrentPlanet : node.ColdStoragePlanet;
                if (currPlanet != null && currPlanet.KnownToHumans())
                if (Game.Instance.Options.FowType == FogOfWarType.None
                    || currPlanet.LastScoutedGameSecond > 0)
                    distributionNodes.Add(node);
            }
            foreach (ForegroundObject dataCenter in aiPlayer.DataCenters)
            {
                currPlanet = dataCenter.CurrentPlanet != null ? dataCenter.CurrentPlanet : dataCenter.ColdStoragePlanet;
                if (currPlanet != null && currPlanet.KnownToHumans())
                if (Game.Instance.Options.FowType == FogOfWarType.None
                    || currPlanet.LastScoutedGameSecond > 0)
                    activeDataCenters.Add(dataCenter);
            }
            foreach (ForegroundObject coProcessor in aiPlayer.AICoProcessors)
            {
                ++aiCoProcessorCount;
                currPlanet = coProcessor.CurrentPlanet != null ? coProcessor.CurrentPlanet : coProcessor.ColdStoragePlanet;
                if (currPlanet != null && currPlanet.KnownToHumans())
                if (Game.Instance.Options.FowType == FogOfWarType.None
                    || currPlanet.LastScoutedGameSecond > 0)
                    activeAICoProcessors.Add(coProcessor);
            }
            foreach (ForegroundObject node in aiPlayer.AISuperTerminals)
            {
                currPlanet = node.CurrentPlanet != null ? node.CurrentPlanet : node.ColdStoragePlanet;
                if (currPlanet != null && currPlanet.KnownToHumans())
                if (Game.Instance.Options.FowType == FogOfWarType.None
                    || currPlanet.LastScoutedGameSecond > 0)
                    activeAISuperTerminals.Add(node);
            }
            foreach (ForegroundObject captiveSettlement in aiPlayer.CaptiveSettlements)
            {
                currPlanet = captiveSettlement.CurrentPlanet != null ? captiveSettlement.CurrentPlanet : captiveSettlement.ColdStoragePlanet;
                if (currPlanet != null && currPlanet.KnownToHumans())
                if (Game.Instance.Options.FowType == FogOfWarType.None
                    || currPlanet.LastScoutedGameSecond > 0)
                    captiveHumanSettlements.Add(captiveSettlement);
            }
        }
        // Sorts each non-obstacle known planet into the claim, knowledge and scouting lists, and
        // finds the two AI home planets.
        foreach (Planet planet in Game.Instance.planets)
        {
            if (planet.IsObstacle) continue;

            // Planets unknown to humans add nothing, not even an unexplored count.
            if (planet.KnownToHumans())
            {
                //can colonize whatever is known, as a path is known
                if (planet.ControllingPlayer < 0)
                    claimTerritoryPlanets.Add(planet);
                // A controller of 8 or more counts as AI-held. Planets held by anyone else, or by
                // no one, are listed for knowledge until at least 3000 knowledge has come from
                // them.
                if (planet.ControllingPlayer >= 8) //AI-held
                    remainingPlanetsCanBeAllied = true;
                else if (!ourPlayerObj.KnowledgeFromPlanets.ContainsKey(planet.PlanetNumber) ||
                    ourPlayerObj.KnowledgeFromPlanets[planet.PlanetNumber] < 3000)
                    gatherKnowledgePlanets.Add(planet);

                // Under fog of war an unscouted planet counts as unexplored. Once scouted, its
                // wormholes to unknown planets count as unexplored if the game hides non-scouted
                // wormhole links, and it is checked for being home planet 8 or 9.
                if (planet.LastScoutedGameSecond <= 0 && Game.Instance.Options.FowType != FogOfWarType.None)
                    ++unexploredPlanetsCount;
                else
                {
                    //cannot see this otherwise via FG objects
                    if (!Game.Instance.Options.ShowsNonScoutedWormholeLinks)
                        foreach (OtherObject wormhole in planet.FgWormholes)
                            if (wormhole.WormholeEndpoint != null && !wormhole.WormholeEndpoint.KnownToHumans())
                                ++unexploredWormholeCount;

                    // Home planets 8 and 9 are the first and second AI homeworlds these objectives
                    // look for.
                    if (planet.PlayerHomePlanet == 8)
                        aiHome1Planet = planet;
                    if (planet.PlayerHomePlanet == 9)
                        aiHome2Planet = planet;
                }
            }
        }

        // True only when there are no unexplored planets and no unexplored wormholes. It
        // suppresses the "scout for …" lines below.
        noScoutingRequired = unexploredPlanetsCount == 0 && unexploredWormholeCount == 0;


        // All objective lines below use this smaller font in yellow. Headers set their own style,
        // and "category complete" lines pass their own.
        this.WorkingObjectiveFontType = FontType.MediumSmallerInfo;
        this.WorkingObjectiveColor = ColorMath.Yellow;

        // Every Begin increments the nesting level and needs a matching End. The SecondaryGoals
        // section stays open until the final End of the method.
        BeginNewObjectivesSection("Objective_PrimaryObjectives");

        #region AI HOMEWORLD OBJECTIVES
        if (aiHome1Planet == null)
        {
            AddObjectiveLine("Objective_FindFirstAIHomeCommandStation");
            this.SetMouseoverLocaKeyOfLastAddedObjectiveTextLine("Objective_FindAIHomeCommandStation_Tooltip");
        }
        else
        {
            // A found AI homeworld is listed for destruction only while its orbital station is
            // still an AIHomeCommandStation.
            if (aiHome1Planet.OrbitalCommandStation != null && aiHome1Planet.OrbitalCommandStation.Type == ForegroundObjectType.AIHomeCommandStation)
            {
                AddObjectiveLine("Objective_DestroyFirstAIHomeCommandStation");
                this.SetMouseoverLocaKeyOfLastAddedObjectiveTextLine("Objective_DestroyAIHomeCommandStation_Tooltip");
                this.SetClickPlanetOfLastAddedObjectiveTextLine(aiHome1Planet.OrbitalCommandStation);
            }
        }

        if (aiHome2Planet == null)
        {
            AddObjectiveLine("Objective_FindSecondAIHomeCommandStation");
            this.SetMouseoverLocaKeyOfLastAddedObjectiveTextLine("Objective_FindAIHomeCommandStation_Tooltip");
        }
        else
        {
            if (aiHome2Planet.OrbitalCommandStation != null && aiHome2Planet.OrbitalCommandStation.Type == ForegroundObjectType.AIHomeCommandStation)
            {
                AddObjectiveLine("Objective_DestroySecondAIHomeCommandStation");
                this.SetMouseoverLocaKeyOfLastAddedObjectiveTextLine("Objective_DestroyAIHomeCommandStation_Tooltip");
                this.SetClickPlanetOfLastAddedObjectiveTextLine(aiHome2Planet.OrbitalCommandStation);
            }
        }

        // "Survive" is added only while some other primary objective remains.
        if (this.haveAddedObjective)
        {
            AddObjectiveLineWithStandardTooltip("Objective_Survive");
        }

        if (!this.haveAddedObjective)
            AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);
        #endregion AI HOMEWORLD OBJECTIVES

        EndCurrentObjectivesSection(); //end Objective_Primary
        AddObjectiveSpacer();
        // From here on, sections are nested inside Secondary Goals.
        BeginNewObjectivesSection("Objective_SecondaryGoals");

        #region SCOUTING OBJECTIVES
        BeginNewObjectivesSection("Objective_Scouting");
        // The counts are appended to the translated text, for example " (3)".
        if (unexploredWormholeCount > 0)
            AddObjectiveLineWithStandardTooltip("Objective_ScoutUnexploredWormholes", " (" + unexploredWormholeCount + ")");
        if (unexploredPlanetsCount > 0)
            AddObjectiveLineWithStandardTooltip("Objective_ScoutUnscoutedPlanets", " (" + unexploredPlanetsCount + ")");

        if (!this.haveAddedObjective)
            AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);

        EndCurrentObjectivesSection(); //end Objective_Scouting
        #endregion SCOUTING OBJECTIVES

        BeginNewObjectivesSection("Objective_BuildUpForces");

        #region CLAIMING OBJECTIVES
        // The claim section is written only when an unowned known planet exists. Each line's click
        // moves the view to that planet.
        if (claimTerritoryPlanets.Count > 0)
        {
            BeginNewObjectivesSection("Objective_ClaimTerritory");
            foreach (Planet toColonize in claimTerritoryPlanets)
            {
                AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_ColonizePlanet",
                                                                    " " + toColonize.Name,
                                                                    toColonize);
            }
            EndCurrentObjectivesSection();
        }
            
        //can learn from planets
        BeginNewObjectivesSection("Objective_ResearchTechnolgy");

        #region research / productivity objectives
        // One line per planet still below the knowledge threshold.
        foreach (Planet toExplore in gatherKnowledgePlanets)
        {
            AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_GatherKnowledgeFromPlanet",
                                                                " " + toExplore.Name,
                                                                toExplore);
        }

        #endregion research / productivity objectives
        #region "Conquer many planets" objective
        // "Take more territory" appears only when nothing is left to claim or learn and some
        // AI-held planet is known.
        if (gatherKnowledgePlanets.Count == 0 && claimTerritoryPlanets.Count == 0 && remainingPlanetsCanBeAllied)
        {
            AddObjectiveLineWithStandardTooltip("Objective_TakeMoreTerritory");
        }
        #endregion

        if (!this.haveAddedObjective)
            AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);

        #endregion CLAIMING OBJECTIVES

        EndCurrentObjectivesSection(); //end Objective_ResearchTechnolgy

        BeginNewObjectivesSection("Objective_CaptureEnemyTechnology");
        #region CAPTURE TECHNOLOGY OBJECTIVES
        #region ARS
        // Research stations exist but none has been seen yet, so the objective is to find one.
        if (arsCount > 0 && uncapturedARSes.Count == 0)
        {
            AddObjectiveLineWithStandardTooltip("Objective_FindARS");
        }
        foreach (ForegroundObject ars in uncapturedARSes)
        {
            currPlanet = ars.CurrentPlanet != null ? ars.CurrentPlanet : ars.ColdStoragePlanet;
            if (currPlanet != null)
            {
                AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_CaptureARSOnPlanet",
                                                                    " " + currPlanet.Name,
                                                                    ars);
            }
        }
        #endregion
        if (!this.haveAddedObjective)
            AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);

        #endregion CAPTURE TECHNOLOGY OBJECTIVES
        EndCurrentObjectivesSection();

        BeginNewObjectivesSection("Objective_CaptureAdvancedProductionFacilities");

        #region CAPTURE ADVANCED UNIT PRODUCTION OBJECTIVES
        // Advanced factory objectives are skipped once the local player owns an advanced factory.
        if (!haveAdvancedFactory)
        {
            #region advanced factory
            if (advancedFactoryCount > 0 && uncapturedAdvancedFactories.Count == 0)
            {
                AddObjectiveLineWithStandardTooltip("Objective_FindAdvancedFactory");
            }
            foreach (ForegroundObject af in uncapturedAdvancedFactories)
            {
                currPlanet = af.CurrentPlanet != null ? af.CurrentPlanet : af.ColdStoragePlanet;
                if (currPlanet != null)
                {
                    AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_CaptureAdvancedFactoryOnPlanet",
                                                                        " " + currPlanet.Name,
                                                                        af);
                }
            }
            #endregion
        }
        #region plain fabricators
        foreach (ForegroundObject fabricator in uncapturedFabricators)
        {
            currPlanet = fabricator.CurrentPlanet != null ? fabricator.CurrentPlanet : fabricator.ColdStoragePlanet;
            if (currPlanet != null)
            {
                AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_CaptureFabricatorOnPlanet",
                                                                    " " + currPlanet.Name + " (" + fabricator.UnitData.ShortName + ")",
                                                                    fabricator);
            }
        }
        #endregion

        // Suggests scouting when nothing capturable is listed and scouting is still possible.
        if (!this.haveAddedObjective && !noScoutingRequired)
            AddObjectiveLineWithStandardTooltip("Objective_ScoutForProductionFacilities");

        if (!this.haveAddedObjective)
            AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);

        #endregion CAPTURE ADVANCED UNIT PRODUCTION OBJECTIVES

        EndCurrentObjectivesSection(); //end Objective_CaptureAdvanced

        // The alien technology section is written only when there are visible reserve caches or
        // broken golems.
        if (alienReserveCaches.Count > 0 || uncapturedBrokenGolems.Count > 0)
        {
            BeginNewObjectivesSection("Objective_AcquireAlienTechnology");

            #region ACQUIRE ALIEN TECHNOLOGY OBJECTIVES
            foreach (ForegroundObject brokenGolem in uncapturedBrokenGolems)
            {
                currPlanet = brokenGolem.CurrentPlanet != null ? brokenGolem.CurrentPlanet : brokenGolem.ColdStoragePlanet;
                if (currPlanet != null)
                {
                    // The action depends on who holds the planet: AI-held (8 or more) means
                    // capture, unowned means colonize, and any other holder means repair and
                    // activate.
                    if (currPlanet.ControllingPlayer >= 8)
                    {
                        AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_CaptureBrokenGolemOnPlanet",
                                                                            " " + currPlanet.Name,
                                                                            brokenGolem);
                    }
                    else if (currPlanet.ControllingPlayer < 0)
                    {
                        AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_ClaimBrokenGolemByColonizingPlanet",

                                                                            " " + currPlanet.Name,
                                                                            brokenGolem);
                    }
                    else
                    {
                        AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_RepairAndActivateBrokenGolemOnPlanet",

                                                                            " " + currPlanet.Name,
                                                                            brokenGolem);
                    }
                }
            }
            #endregion
            #region ZR RESERVE ALIEN
            foreach (ForegroundObject alienCache in alienReserveCaches)
            {
                currPlanet = alienCache.CurrentPlanet != null ? alienCache.CurrentPlanet : alienCache.ColdStoragePlanet;
                if (currPlanet != null)
                {
                    AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_OpenZenithReserveOnPlanet",
                                                                        " " + currPlanet.Name,
                                                                        alienCache);
                }
            }
            #endregion

            EndCurrentObjectivesSection();
        }

        EndCurrentObjectivesSection(); //end Objective_BuildUpForces

        BeginNewObjectivesSection("Objective_DisruptEnemyOperations");

        #region CAPTURE INFRASTRUCTURE OBJECTIVES
        foreach (ForegroundObject dataCenter in activeDataCenters)
        {
            currPlanet = dataCenter.CurrentPlanet != null ? dataCenter.CurrentPlanet : dataCenter.ColdStoragePlanet;
            if (currPlanet != null)
            {
                AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_DestroyDataCenterOnPlanet",
                                                                    " " + currPlanet.Name,
                                                                    dataCenter);
            }
        }
        #region AI super terminal
        foreach (ForegroundObject terminal in activeAISuperTerminals)
        {
            currPlanet = terminal.CurrentPlanet != null ? terminal.CurrentPlanet : terminal.ColdStoragePlanet;
            if (currPlanet != null)
            {
                AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_HackSuperTerminalOnPlanet",
                                                                    " " + currPlanet.Name,
                                                                    terminal);
            }
        }
        #endregion
        #region AI coprocessor
        // If only some coprocessors are visible, the objective is to find the rest instead of
        // listing the visible ones. When all are visible they are listed one by one.
        if (activeAICoProcessors.Count > 0 && activeAICoProcessors.Count < aiCoProcessorCount)
        {
            AddObjectiveLineWithStandardTooltip("Objective_FindOtherCoProcessors");
        }
        else
            foreach (ForegroundObject coProcessor in activeAICoProcessors)
            {
                currPlanet = coProcessor.CurrentPlanet != null ? coProcessor.CurrentPlanet : coProcessor.ColdStoragePlanet;
                if (currPlanet != null)
                {
                    AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_DestroyCoProcessorOnPlanet",
                                                                        " " + currPlanet.Name,
                                                                        coProcessor);
                }
            }
        #endregion
        // Scouting for vulnerabilities is suggested whenever unexplored planets or wormholes
        // remain, even if this section already has entries.
        if (!noScoutingRequired)
            AddObjectiveLineWithStandardTooltip("Objective_ScoutForPointsOfVulnerability");

        if (!this.haveAddedObjective)
            AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);

        #endregion CAPTURE INFRASTRUCTURE OBJECTIVES

        EndCurrentObjectivesSection(); //end Objective_DisruptEnemyOperations

        // The economic facilities section is written only when captive settlements or distribution
        // nodes are visible.
        if (captiveHumanSettlements.Count > 0 || distributionNodes.Count > 0)
        {
            BeginNewObjectivesSection("Objective_CaptureEnemyHeldEconomicFacilities");

            #region CAPTURE ECONOMY OBJECTIVES
            foreach (ForegroundObject captiveSettlement in captiveHumanSettlements)
            {
                currPlanet = captiveSettlement.CurrentPlanet != null ? captiveSettlement.CurrentPlanet : captiveSettlement.ColdStoragePlanet;
                if (currPlanet != null)
                {
                    AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_CaptureCaptiveHumanSettlementOnPlanet"
                                                                        , " " + currPlanet.Name,
                                                                        captiveSettlement);
                }
            }
            foreach (ForegroundObject node in distributionNodes)
            {
                currPlanet = node.CurrentPlanet != null ? node.CurrentPlanet : node.ColdStoragePlanet;
                if (currPlanet != null)
                {
                    AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_OpenDistributionNodeOnPlanet",
                                                                        " " + currPlanet.Name,
                                                                        node);
                }
            }
            #endregion
            EndCurrentObjectivesSection();
        }
        EndCurrentObjectivesSection(); //end Objective_SecondaryGoals
    }

    private void BeginNewObjectivesSection(string ObjectiveTextLocaKey)
    {
        string nestStr = string.Empty;
        for (int nestCtr = 0; nestCtr < this.objectiveNestingLevel; nestCtr++)
            nestStr += "    ";
            
        string content = nestStr + Language.Current.GetValue(ObjectiveTextLocaKey);
        this.lastAddedObjectiveTextLine = new TextLine("ObjectiveHeader", content, FontType.BlackSmall, ColorMath.YouBlue);
        this.objectivesTextlineSet.AddItem(this.lastAddedObjectiveTextLine);
        // Each header's tooltip comes from its key with "_Tooltip" appended.
        this.SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(ObjectiveTextLocaKey + "_Tooltip");

        this.haveAddedObjective = false;
        this.objectiveNestingLevel++;
    }

    /// <summary>
    /// Only lowers the nesting level; no text line is added.
    /// </summary>
    private void EndCurrentObjectivesSection()
    {
        this.objectiveNestingLevel--;
    }

    /// <summary>
    /// An empty transparent line used as vertical space between the primary and secondary sections.
    /// </summary>
    private void AddObjectiveSpacer()
    {
        this.objectivesTextlineSet.AddItem(new TextLine("ObjectiveSpacer", string.Empty, FontType.Normal, ColorMath.Transparent));
    }
    /// <summary>
    /// The common path for all objective lines. It indents by nesting level, adds the line, marks
    /// the current section as non-empty, and leaves the line in lastAddedObjectiveTextLine for the
    /// setters that follow.
    /// </summary>
    private void AddRawStringObjectiveLine(string RawString,
        FontType FontType,
        Color Color)
    {
        string nestStr = string.Empty;
        for (int nestCtr = 0; nestCtr < this.objectiveNestingLevel; nestCtr++)
            nestStr += "       ";

        string content = nestStr + RawString;
        this.lastAddedObjectiveTextLine = new TextLine("Objective", content, FontType, Color);
        this.objectivesTextlineSet.AddItem(this.lastAddedObjectiveTextLine);
        this.haveAddedObjective = true;
    }

    /// <summary>
    /// Translates the key and adds the line with an explicit font and colour.
    /// </summary>
    private void AddObjectiveLine(string ObjectiveTextLocaKey, 
        FontType FontType,
        Color Color)
    {
        AddRawStringObjectiveLine(Language.Current.GetValue(ObjectiveTextLocaKey),
                                  FontType,
                                  Color);
    }
    /// <summary>
    /// Uses the current working font and colour.
    /// </summary>
    private void AddObjectiveLine(string ObjectiveTextLocaKey)
    {
        AddObjectiveLine(ObjectiveTextLocaKey,
                         this.WorkingObjectiveFontType,
                         this.WorkingObjectiveColor);
    }

    /// <summary>
    /// Adds the line, then attaches the "_Tooltip" version of the same key.
    /// </summary>
    private void AddObjectiveLineWithStandardTooltip(string ObjectiveTextLocaKey)
    {
        AddObjectiveLine(ObjectiveTextLocaKey, this.WorkingObjectiveFontType, this.WorkingObjectiveColor);
        SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(ObjectiveTextLocaKey + "_Tooltip");
    }
    /// <summary>
    /// TitleSuffix is appended after translation, so counts and names are not part of the language
    /// lookup.
    /// </summary>
    private void AddObjectiveLineWithStandardTooltip(string ObjectiveTextLocaKey, string TitleSuffix)
    {
        AddRawStringObjectiveLine(Language.Current.GetValue(ObjectiveTextLocaKey) + TitleSuffix,
                               this.WorkingObjectiveFontType,
                               this.WorkingObjectiveColor);
           
        SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(ObjectiveTextLocaKey + "_Tooltip");
    }
    /// <summary>
    /// The click goes to the object's planet and centres on the object.
    /// </summary>
    private void AddObjectiveLineWithStandardTooltipAndClickDelegate(string ObjectiveTextLocaKey, string TitleSuffix, ForegroundObject ObjectToGoToWhenClicked)
    {
        AddRawStringObjectiveLine(Language.Current.GetValue(ObjectiveTextLocaKey) + TitleSuffix,
                               this.WorkingObjectiveFontType,
                               this.WorkingObjectiveColor);

        SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(ObjectiveTextLocaKey + "_Tooltip");
        SetClickPlanetOfLastAddedObjectiveTextLine(ObjectToGoToWhenClicked);
    }
    /// <summary>
    /// X and Y of 0 tell GoToObjectivePlanet not to move the viewport centre.
    /// </summary>
    private void AddObjectiveLineWithStandardTooltipAndClickDelegate(string ObjectiveTextLocaKey, string TitleSuffix, Planet PlanetToGoToWhenClicked)
    {
        AddRawStringObjectiveLine(Language.Current.GetValue(ObjectiveTextLocaKey) + TitleSuffix,
                               this.WorkingObjectiveFontType,
                               this.WorkingObjectiveColor);

        SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(ObjectiveTextLocaKey + "_Tooltip");
        SetClickPlanetOfLastAddedObjectiveTextLine(PlanetToGoToWhenClicked.PlanetNumber, 0, 0);
    }
    private void AddRawStringObjectiveLine(string RawString)
    {
        AddRawStringObjectiveLine(RawString, this.WorkingObjectiveFontType, this.WorkingObjectiveColor);
    }
    /// <summary>
    /// The key is captured and translated when hovered, so the text follows the language current at
    /// that time.
    /// </summary>
    private void SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(string LocaKey)
    {
        this.lastAddedObjectiveTextLine.MouseoverDelegate = delegate
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(LocaKey),
                                TooltipLinePriorityType.Normal);
        };
    }
    /// <summary>
    /// The captured coordinates are passed unchanged to GoToObjectivePlanet when clicked.
    /// </summary>
    private void SetClickPlanetOfLastAddedObjectiveTextLine(int PlanetNumber, int X, int Y)
    {
        this.lastAddedObjectiveTextLine.ClickDelegate = delegate
        {
            GoToObjectivePlanet(PlanetNumber, X, Y);
        };
    }
    /// <summary>
    /// An object with neither a current nor a cold-storage planet gets no click. The delegate reads
    /// the object's position when clicked, so the view goes to where the object is at that moment.
    /// </summary>
    private void SetClickPlanetOfLastAddedObjectiveTextLine(ForegroundObject Obj)
    {
        int PlanetNumber;
        if (Obj.CurrentPlanet != null)
            PlanetNumber = Obj.CurrentPlanet.PlanetNumber;
        else if (Obj.ColdStoragePlanet != null)
            PlanetNumber = Obj.ColdStoragePlanet.PlanetNumber;
        else return;

        this.lastAddedObjectiveTextLine.ClickDelegate = delegate
        {
            GoToObjectivePlanet(PlanetNumber, Obj.LocationCenter.X, Obj.LocationCenter.Y);
        };
    }
    /// <summary>
    /// Finds the planet by number, skipping obstacles, and shows it. The viewport is recentred
    /// unless both coordinates are 0. An unknown number does nothing.
    /// </summary>
    private void GoToObjectivePlanet(int PlanetNumber, int X, int Y)
    {
        foreach (Planet planetLoopObj in Game.Instance.planets)
        {
            if (planetLoopObj.IsObstacle) continue;

            if (planetLoopObj.PlanetNumber == PlanetNumber)
            {
                Game.Instance.SetPlanet(planetLoopObj, false, true);
                if (X != 0 || Y != 0) Game.Instance.SetViewportCenter(X, Y);
                return;
            }
        }
    }
    #endregion

    #region Chat tab prerender helpers
    /// <summary>
    /// Copies the GUI manager's local messages and scrolls to the newest one on the next draw.
    /// </summary>
    private void RefreshChatContent()
    {
        this.chatTextlineSet.ClearItems();
        foreach(TextLine chatLine in ZenmevelGUIManager.Instance.LocalMessages)
            this.chatTextlineSet.AddItem(chatLine);
        this.chatTextlineSet.ScrollToBottomOnNextDraw = true;
    }
    /// <summary>
    /// Public so other code can trigger a send. The textbox text is passed on as typed, then the
    /// box is cleared.
    /// </summary>
    public void SendChat()
    {
        Game.Instance.ComposeAndSendIngameChat(this.chatTextbox.GetText());
        this.chatTextbox.SetText(string.Empty);
    }
    #endregion

    #region Reference tab prerender helpers
    #region Comparer List Functions
    /// <summary>
    /// Same toggle-and-promote scheme as the resource-flow overload. It marks only the display
    /// dirty, because the matchup data does not need recomputing to re-sort.
    /// </summary>
    private void UpdateComparerList(ReferenceCombatMatchupLineItemComparer matchingAscendingComparer,
        ReferenceCombatMatchupLineItemComparer matchingDescendingComparer)
    {
        ReferenceCombatMatchupLineItemComparer existingComparer;
        bool insertAsAscending = true;
        if (this.referencePossibleOpponentsSorters.Count > 0)
        {
            insertAsAscending = this.referencePossibleOpponentsSorters[0] != matchingAscendingComparer;
            for (int i = 0; i < this.referencePossibleOpponentsSorters.Count; i++)
            {
                existingComparer = this.referencePossibleOpponentsSorters[i];
                if (existingComparer == matchingAscendingComparer || existingComparer == matchingDescendingComparer)
                {
                    this.referencePossibleOpponentsSorters.RemoveAt(i);
                    break;
                }
            }
        }

        if (insertAsAscending)
            this.referencePossibleOpponentsSorters.Insert(0, matchingAscendingComparer);
        else
            this.referencePossibleOpponentsSorters.Insert(0, matchingDescendingComparer);

        this.referencePossibleOpponentsDisplayNeedsRefresh = true; //Force a sort
    }
    #endregion
    #region Refresh Data Functions.
    /// <summary>
    /// Recomputes every matchup for the current dropdown choices and resets paging to page 1. A
    /// prototype is kept only if it is not omitted and passes the mark, scope and category filters
    /// in that order.
    /// </summary>
    private void RefreshPossibleOpponentsData()
    {
        //clear the old data and sorters.
        this.referencePossibleOpponentsData.Clear();

        #region get stats for all currently selected filters.
        // The selected unit is passed to every Create call, which dereferences it. SubclassPreShow
        // makes sure something is selected.
        ForegroundUnitType unitData = this.referenceUnitTypeSelect.GetSelectedItem();
        ReferenceMarkFilter currentMarkFilter = referenceMarkFilterSelect.GetSelectedItem();

        ReferenceScopeFilter currentScopeFilter = referenceScopeFilterSelect.GetSelectedItem();
        RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes.Clear();
        // The scope list is filled once per refresh and then checked for each prototype, instead
        // of scanning the game for each candidate.
        FillEligibleForegroundObjectTypes(RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes, currentScopeFilter);

        ReferenceCategoryFilter currentCategoryFilter = referenceCategoryFilterSelect.GetSelectedItem();

        ReferenceComparisonType currentComparisonType = referenceComparisonTypeSelect.GetSelectedItem();

        bool isEligibleUnit;

        foreach (KeyValuePair<ForegroundObjectType, ForegroundObject> kvp in DatabaseContent.FgPrototypes)
        {
            ForegroundUnitType possibleUnit = kvp.Value.UnitData;
            if (possibleUnit.IsOmittedFromReferenceComparison)
                continue;

            #region determine wether the entry is in the current mark filter.
            // The mark filter maps MarkI–MarkV to ShipLevel 1–5 and NoMarkShips to level 0.
            isEligibleUnit = false;
            switch (currentMarkFilter)
            {
                case ReferenceMarkFilter.MarkIShips:
                    isEligibleUnit = possibleUnit.ShipLevel == 1;
                    break;
                case ReferenceMarkFilter.MarkIIShips:
                    isEligibleUnit = possibleUnit.ShipLevel == 2;
                    break;
                case ReferenceMarkFilter.MarkIIIShips:
                    isEligibleUnit = possibleUnit.ShipLevel == 3;
                    break;
                case ReferenceMarkFilter.MarkIVShips:
                    isEligibleUnit = possibleUnit.ShipLevel == 4;
                    break;
                case ReferenceMarkFilter.MarkVShips:
                    isEligibleUnit = possibleUnit.ShipLevel == 5;
                    break;
                case ReferenceMarkFilter.NoMarkShips:
                    isEligibleUnit = possibleUnit.ShipLevel == 0;
                    break;
                case ReferenceMarkFilter.NoFilter:
                    isEligibleUnit = true;
                    break;
            }
            if (!isEligibleUnit)
                continue;
            #endregion

            #region determine wether the entry is in our current scopes.
            // NoFilter skips the scope check. Any other scope requires the type to be in the list
            // just filled.
            if (currentScopeFilter != ReferenceScopeFilter.NoFilter)
                if (!this.RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes.Contains(possibleUnit.Type))
                    continue;

            #endregion

            #region determine wether the entry is in our current category filters.
            // NonCombatants have an attack power of 0 or less. NonWarheadCombatants are armed and
            // not launched missiles. FleetShips are fighters, bombers, cruisers, or any bonus ship
            // type.
            isEligibleUnit = false;
            switch (currentCategoryFilter)
            {
                case ReferenceCategoryFilter.NoFilter:
                    isEligibleUnit = true;
                    break;
                case ReferenceCategoryFilter.NonCombatants:
                    isEligibleUnit = possibleUnit.AttackPower <= 0;
                    break;
                case ReferenceCategoryFilter.NonWarheadCombatants:
                    isEligibleUnit = possibleUnit.AttackPower > 0 && possibleUnit.ShipType != ShipType.Launched_Missile;
                    break;
                case ReferenceCategoryFilter.FleetShips:
                    isEligibleUnit = possibleUnit.ShipType == ShipType.Fighter || possibleUnit.ShipType == ShipType.Bomber || possibleUnit.ShipType == ShipType.Cruiser || DatabaseContent.BonusShipTypeDictionary.ContainsKey(possibleUnit.ShipType);
                    break;
                case ReferenceCategoryFilter.Starships:
                    isEligibleUnit = possibleUnit.IsStarship;
                    break;
                case ReferenceCategoryFilter.Turrets:
                    isEligibleUnit = possibleUnit.IsTurret;
                    break;
                case ReferenceCategoryFilter.Warheads:
                    isEligibleUnit = possibleUnit.ShipType == ShipType.Launched_Missile;
                    break;
            }
            if (!isEligibleUnit)
                continue;

            #endregion

            //add data, if we made it this far.
            this.referencePossibleOpponentsData.Add(ReferenceCombatMatchupLineItem.Create(unitData, possibleUnit, currentComparisonType));
        }
        #endregion

        // Goes back to the first page, since the item count may have changed.
        UpdateReferencePagingInfo();
    }

    /// <summary>
    /// Adds each eligible type to the list once. It does not clear the list, so the caller does.
    /// NoFilter adds nothing.
    /// </summary>
    private static void FillEligibleForegroundObjectTypes(List<ForegroundObjectType> List, ReferenceScopeFilter Scope)
    {
        if (Scope == ReferenceScopeFilter.NoFilter)
            return; //let's not waste any more time.

        #region part a: ships in own selection.
        // Uses the types of the currently selected objects. An empty or null selection leaves the
        // list empty.
        if (Scope == ReferenceScopeFilter.ShipsInMySelection)
        {
            List<ForegroundObject> SelectedObjs = Game.Instance.selectedObjs;
            if (SelectedObjs != null && SelectedObjs.Count > 0)
            {
                ForegroundObject ToAdd;
                for (int i = 0; i < SelectedObjs.Count; i++)
                {
                    ToAdd = SelectedObjs[i];
                    if (!List.Contains(ToAdd.Type))
                        List.Add(ToAdd.Type);
                }
            }
        }
        #endregion
        #region part b: ships on planet or galaxy.
        if (Scope == ReferenceScopeFilter.MyShipsOnThisPlanet ||
            Scope == ReferenceScopeFilter.MyShipsInTheGalaxy ||
            Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet ||
            Scope == ReferenceScopeFilter.FriendlyShipsInTheGalaxy ||
            Scope == ReferenceScopeFilter.HostileShipsOnThisPlanet ||
            Scope == ReferenceScopeFilter.HostileShipsInTheGalaxy
            )
        {

            // The "this planet" scopes fall back to the whole galaxy when there is no current
            // planet.
            bool thisPlanetOnly = Game.Instance.CurrentPlanet != null && (Scope == ReferenceScopeFilter.MyShipsOnThisPlanet || Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet || Scope == ReferenceScopeFilter.HostileShipsOnThisPlanet);
            bool showSelf = Scope == ReferenceScopeFilter.MyShipsOnThisPlanet || Scope == ReferenceScopeFilter.MyShipsInTheGalaxy;
            bool showFriendlies = Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet || Scope == ReferenceScopeFilter.FriendlyShipsInTheGalaxy;
            bool showHostiles = Scope == ReferenceScopeFilter.HostileShipsOnThisPlanet || Scope == ReferenceScopeFilter.HostileShipsInTheGalaxy;
            Planet planet;
            int ourPlayerNumber = Game.Instance.LocalPlayerNumber;
            {
                PlanetUnitRollup planetUnits;
                List<ForegroundObject> fgObjs;
                ForegroundObject fgObj;
                for (int j = 0; j < Game.Instance.planets.Count; j++)
                {
                    planet = Game.Instance.planets[j];
                    if (thisPlanetOnly && planet != Game.Instance.CurrentPlanet)
                        continue;

                    if (planet.IsObstacle)
                        continue;

                    if (!planet.KnownToHumans())
                        continue;
                    // Only planets scouted within the last ten game seconds count. A planet
                    // scouted at second 100 qualifies through second 110 and is skipped from 111
                    // on.
                    if (planet.LastScoutedGameSecond + 10 < Game.Instance.GameSecond)
                        continue;   //if you saw something on a planet 10 seconds ago, are you pretty sure it's still there? you need to go re-scout! 

                    // Rollups are read from the local player's point of view.
                    planetUnits = planet.Units[ourPlayerNumber];

                    // "My" and "friendly" scopes read allied units and "hostile" scopes read enemy
                    // units. The "my" scopes then keep only units owned by the local player that
                    // are not minor-faction units.
                    if (showSelf || showFriendlies)
                        fgObjs = planetUnits.AlliedUnits;
                    else
                        fgObjs = planetUnits.EnemyUnits;

                    for (int i = 0; i < fgObjs.Count; i++)
                    {
                        fgObj = fgObjs[i];
                        if (showSelf && (fgObj.Player == null || fgObj.Player.Number != ourPlayerNumber || fgObj.ActionStatus == ActionStatus.MinorFaction))
                            continue;

                        if (!List.Contains(fgObj.Type))
                            List.Add(fgObj.Type);
                    }

                }
            }
        }
        #endregion
        #region part c: ships I can build.
        // Buildable types come from the buy categories of a fixed set of builders.
        // ShipsICanBuildOrUnlock also includes types whose prerequisite tech is still locked.
        if (Scope == ReferenceScopeFilter.ShipsICanBuild ||
            Scope == ReferenceScopeFilter.ShipsICanBuildOrUnlock
            )
        {
            bool includeLocked = Scope == ReferenceScopeFilter.ShipsICanBuildOrUnlock;
            Player player = Game.Instance.players[Game.Instance.LocalPlayerNumber];

            //now build up a list of unit shipyards to check.
            List<ForegroundObject> UnitBuildObjectsToCheckBuys = new List<ForegroundObject>();
            // The home command station, the player's first real space dock if it has one, and the
            // prototypes of the starship constructor, mercenary dock and missile silo.
            UnitBuildObjectsToCheckBuys.Add(DatabaseContent.FgPrototypes[ForegroundObjectType.OrbitalCommandStationHome]); //should always have at least one of this.
            if (player.SpaceDocks.Count > 0) //we might be missing this, considering platform special units.
                UnitBuildObjectsToCheckBuys.Add(player.SpaceDocks[0]);
            UnitBuildObjectsToCheckBuys.Add(DatabaseContent.FgPrototypes[ForegroundObjectType.StarshipConstructor]);
            UnitBuildObjectsToCheckBuys.Add(DatabaseContent.FgPrototypes[ForegroundObjectType.MercenarySpaceDock]);
            UnitBuildObjectsToCheckBuys.Add(DatabaseContent.FgPrototypes[ForegroundObjectType.MissileSilo]);

            foreach (ForegroundObject tempShipyard in UnitBuildObjectsToCheckBuys)
            {
                foreach (BuyCategory cat in tempShipyard.UnitData.BuyCategories)
                {
                    #region various cancel outs of if there's literally no buys here, to save time and effort.
                    // The Omnipotent category is skipped, as are categories with no types and no
                    // subcategories.
                    if (cat == BuyCategory.Omnipotent)
                        continue; //ignore omnipotent
                    Buy catBuy = DatabaseContent.BuyCategories[cat];
                    if (catBuy.SubTypes.Count == 0 && catBuy.SubCategories.Length == 0)
                        continue;

                    // On first use, the resolved subcategory Buy objects are cached on this
                    // category in SubCategoryBuys, so later refreshes skip the lookups.
                    int subCategoryNumber = 0;
                    if (catBuy.SubCategories != null)
                    {
                        subCategoryNumber = catBuy.SubCategories.Length;
                        if (subCategoryNumber > 0 && catBuy.SubCategoryBuys == null)
                        {
                            catBuy.SubCategoryBuys = new Buy[catBuy.SubCategories.Length];
                            for (int i = 0; i < catBuy.SubCategoryBuys.Length; i++)
                                catBuy.SubCategoryBuys[i] = DatabaseContent.BuyCategories[catBuy.SubCategories[i]];
                        }
                    }
                    #endregion
                    List<ForegroundObjectType> subBuyList;
                    // ctr = -1 reads the category's own types; 0 and up read each subcategory. A
                    // missing list is skipped.
                    for (int ctr = -1; ctr < subCategoryNumber; ctr++)
                    {
                        //get the correct subbuy list to parse.
                        if (ctr == -1)
                            subBuyList = catBuy.SubTypes;
                        else
                        {
                            //if there's no subtype list, skip this one.
                            if (catBuy.SubCategoryBuys == null || catBuy.SubCategoryBuys[ctr] == null || catBuy.SubCategoryBuys[ctr].SubTypes == null)
                                continue;
                            subBuyList = catBuy.SubCategoryBuys[ctr].SubTypes;
                        }
                        if (subBuyList == null)
                            continue;
                        #region process subBuyList into groupsInThisSubtype.
                        ForegroundObjectType buyType;
                        for (int i = 0; i < subBuyList.Count; i++)
                        {
                            buyType = subBuyList[i];
                            ForegroundObject fg = DatabaseContent.FgPrototypes[buyType];
                            #region check to see survivability
                            // Types at ShipLevel 5 or higher are never listed as buildable.
                            if (fg.UnitData.ShipLevel >= 5)
                                continue;
                            #endregion
                            #region badship check
                            // A bonus ship type counts only if the player has it unlocked and the
                            // unlock is set to true.
                            if (DatabaseContent.BonusShipTypeDictionary.ContainsKey(fg.UnitData.ShipType)
                                && (!player.UnlockedBonusShipTypes.ContainsKey(fg.UnitData.ShipType) || !player.UnlockedBonusShipTypes[fg.UnitData.ShipType]))
                                continue;
                            #endregion

                            bool passesTechCheck = false;
                            #region check technology
                            // Passes if there is no prerequisite, or if the prerequisite is
                            // unlocked. The ...OrUnlock scope keeps types that fail this check.
                            passesTechCheck = fg.UnitData.Prerequisite == TechType.None ||
                                          (player.UnlockedTechTypes.ContainsKey(fg.UnitData.Prerequisite) && player.UnlockedTechTypes[fg.UnitData.Prerequisite]);
                            if (!passesTechCheck && !includeLocked)
                                continue;
                            #endregion

                            #region add if not in list yet
                            if (!List.Contains(fg.Type))
                                List.Add(fg.Type);
                            #endregion
                        }
                        #endregion
                    }
                }
            }

        }
        #endregion
    }

    /// <summary>
    /// Sorts the whole matchup list with the chained comparers, then writes the 23-row slice for
    /// the current page. Rows past the end of the data stay blank.
    /// </summary>
    private void RefreshPossibleOpponentsDisplay()
    {
        //reset sorted/eligible opponents.
        this.referencePossibleOpponentsDisplayNeedsRefresh = false;


        // Sorting the full list, rather than one page, keeps page boundaries consistent with the
        // chosen order.
        this.referencePossibleOpponentsData.Sort(
            delegate(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
                {
                    int compareValue;
                    for (int i = 0; i < this.referencePossibleOpponentsSorters.Count; i++)
                    {
                        compareValue = this.referencePossibleOpponentsSorters[i](Left, Right);
                        if (compareValue != 0)
                            return compareValue;
                    }
                    return 0;
                });

        this.referencePossibleOpponentsGrid.ClearRowCellContents(1, false);

        // Grows the grid to 23 data rows once. Later pages reuse the same rows.
        int amountToAdd = MAX_ROWS_PER_PAGE - (this.referencePossibleOpponentsGrid.Rows.Count - 1);
        for (int i = 0; i < amountToAdd; i++)
        {
            ZenmevelGridRow row = this.referencePossibleOpponentsGrid.AddRow();
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
        }

        ReferenceCombatMatchupLineItem dataPoint;
        // The first item on the page. Page 1 (the second page) starts at item 23 and shows items
        // 23 to 45.
        int arrayStart = currentPageOfReferenceResults * MAX_ROWS_PER_PAGE;
        for (int currentRow = 0; currentRow < MAX_ROWS_PER_PAGE && currentRow + arrayStart < this.referencePossibleOpponentsData.Count; currentRow++)
        {
            ZenmevelGridRow row = this.referencePossibleOpponentsGrid.Rows[currentRow + 1];
            dataPoint = this.referencePossibleOpponentsData[currentRow + arrayStart];

            row.Cells[0].Text = dataPoint.OpponentTypeShortName;
            // Opponent cells are drawn as buttons because clicking one makes that opponent the
            // selected unit.
            row.Cells[0].ShouldDrawAsButton = true;
            row.Cells[1].Text = dataPoint.MyToOpponent_Multiplier.ToDoubleNonSim().ToString("0.##");
            row.Cells[2].Text = dataPoint.MyToOpponent_ActualDamage.ToString();
                
            if (dataPoint.MyToOpponent_ShotsToKill != -1)
                row.Cells[3].Text = dataPoint.MyToOpponent_ShotsToKill.ToString();
            else
                row.Cells[3].Text = string.Empty;
            if (dataPoint.MyToOpponent_SecondsToKill != Mat.NegativeOne)
                row.Cells[4].Text = dataPoint.MyToOpponent_SecondsToKill.ToDoubleNonSim().ToString("0.##");
            else
                row.Cells[4].Text = string.Empty;

            // The result type's enum name builds the language key for the Win, Draw or Loss text.
            row.Cells[5].Text = Language.Current.GetValue("ReferenceComparisonResultType_" + dataPoint.ResultType);

            row.Cells[6].Text = dataPoint.OpponentToMy_Multiplier.ToDoubleNonSim().ToString("0.##");
            row.Cells[7].Text = dataPoint.OpponentToMy_ActualDamage.ToString();
                
            if (dataPoint.OpponentToMy_ShotsToKill != -1)
                row.Cells[8].Text = dataPoint.OpponentToMy_ShotsToKill.ToString();
            else
                row.Cells[8].Text = string.Empty;
            if (dataPoint.OpponentToMy_SecondsToKill != Mat.NegativeOne)
                row.Cells[9].Text = dataPoint.OpponentToMy_SecondsToKill.ToDoubleNonSim().ToString("0.##");
            else
                row.Cells[9].Text = string.Empty;
        }
    }
        
    /// <summary>
    /// Maps a clicked row to an item: 23 × page + row − 1. Row 5 on page 2 is item 50. Clicking an
    /// opponent name makes it the selected unit, so the table switches to that unit's matchups on
    /// the next prerender.
    /// </summary>
    private void ReferenceGridOverallClickHandler(int RowIndex, int ColumnIndex)
    {
        if(ColumnIndex != 0 || RowIndex == 0)
            return;

        int which = MAX_ROWS_PER_PAGE * currentPageOfReferenceResults + RowIndex - 1;

        // Rejects blank rows beyond the end of the data on the last page.
        if(which < 0 || which >= this.referencePossibleOpponentsData.Count)
            return;

        ReferenceCombatMatchupLineItem clickedItem = this.referencePossibleOpponentsData[which];

        if (ColumnIndex == 0 && DatabaseContent.FgPrototypes.ContainsKey(clickedItem.OpponentType))
        {
            this.referenceUnitTypeSelect.SetSelectedItem(DatabaseContent.FgPrototypes[clickedItem.OpponentType].UnitData);
            this.referencePossibleOpponentsDataNeedsRefresh = true;
        }
    }
        
    /// <summary>
    /// Hovering an opponent name shows the local player's own version of that unit type if it has
    /// one, otherwise the prototype.
    /// </summary>
    private void ReferenceGridOverallMouseoverHandler(int RowIndex, int ColumnIndex)
    {
        if(ColumnIndex != 0 || RowIndex == 0)
            return;

        int which = MAX_ROWS_PER_PAGE * currentPageOfReferenceResults + RowIndex - 1;

        if(which < 0 || which >= this.referencePossibleOpponentsData.Count)
            return;

        ReferenceCombatMatchupLineItem clickedItem = this.referencePossibleOpponentsData[which];

        if (ColumnIndex == 0)
        {
            Player ourPlayerObj = Game.Instance.players[Game.Instance.LocalPlayerNumber];
            if (ourPlayerObj.UnitTypes.ContainsKey(clickedItem.OpponentType))
                BuyTypeDetailWindow.Instance.Item = ourPlayerObj.UnitTypes[clickedItem.OpponentType];
            else if(DatabaseContent.FgPrototypes.ContainsKey(clickedItem.OpponentType))
                BuyTypeDetailWindow.Instance.Item = DatabaseContent.FgPrototypes[clickedItem.OpponentType].UnitData;
        }
    }

    /// <summary>
    /// The page count is the item count divided by 23, rounded up: 46 items give 2 pages and 47
    /// give 3. Paging returns to the first page.
    /// </summary>
    private void UpdateReferencePagingInfo()
    {
        currentPageOfReferenceResults = 0;
        currentNumberOfReferencePages = this.referencePossibleOpponentsData.Count / MAX_ROWS_PER_PAGE;
        if (this.referencePossibleOpponentsData.Count % MAX_ROWS_PER_PAGE > 0)
            currentNumberOfReferencePages++;
        UpdatePagingAfterPageChange();
    }

    /// <summary>
    /// Updates the "Page x of y" label, with x counted from 1, and marks the display dirty so the
    /// new slice is drawn.
    /// </summary>
    private void UpdatePagingAfterPageChange()
    {
        pagingDescriptionLabel.SetText(Language.Current.GetValue("Page") + " " + (currentPageOfReferenceResults + 1) + " " + Language.Current.GetValue("Of") + " " + currentNumberOfReferencePages);
        referencePossibleOpponentsDisplayNeedsRefresh = true;
    }
    #endregion
    #endregion

    #region Stats Military Prerender Helpers
    #region Comparer List Functions
    /// <summary>
    /// Same toggle-and-promote scheme for the military sorter list. Resetting the game second makes
    /// the next prerender re-sort.
    /// </summary>
    private void UpdateComparerList(StatsMilitaryLineItemComparer matchingAscendingComparer,
        StatsMilitaryLineItemComparer matchingDescendingComparer)
    {
        StatsMilitaryLineItemComparer existingComparer;
        bool insertAsAscending = true;
        if (this.statsMilitarySorters.Count > 0)
        {
            insertAsAscending = this.statsMilitarySorters[0] != matchingAscendingComparer;
            for (int i = 0; i < this.statsMilitarySorters.Count; i++)
            {
                existingComparer = this.statsMilitarySorters[i];
                if (existingComparer == matchingAscendingComparer || existingComparer == matchingDescendingComparer)
                {
                    this.statsMilitarySorters.RemoveAt(i);
                    break;
                }
            }
        }

        if (insertAsAscending)
            this.statsMilitarySorters.Insert(0, matchingAscendingComparer);
        else
            this.statsMilitarySorters.Insert(0, matchingDescendingComparer);

        this.gameSecondOfLastLiveDataGridUpdate = -1; //Force a sort
    }
    #endregion
    #endregion

    #region Stats Economy Tab Helpers
    #region Comparer List Functions
    /// <summary>
    /// Same scheme for the economy sorter list. The -1 triggers a rebuild on the next prerender.
    /// </summary>
    private void UpdateComparerList(StatsEconomyLineItemComparer matchingAscendingComparer,
        StatsEconomyLineItemComparer matchingDescendingComparer)
    {
        StatsEconomyLineItemComparer existingComparer;
        bool insertAsAscending = true;
        if (this.statsEconomySorters.Count > 0)
        {
            insertAsAscending = this.statsEconomySorters[0] != matchingAscendingComparer;
            for (int i = 0; i < this.statsEconomySorters.Count; i++)
            {
                existingComparer = this.statsEconomySorters[i];
                if (existingComparer == matchingAscendingComparer || existingComparer == matchingDescendingComparer)
                {
                    this.statsEconomySorters.RemoveAt(i);
                    break;
                }
            }
        }

        if (insertAsAscending)
            this.statsEconomySorters.Insert(0, matchingAscendingComparer);
        else
            this.statsEconomySorters.Insert(0, matchingDescendingComparer);

        this.gameSecondOfLastLiveDataGridUpdate = -1; //Force a sort
    }
    #endregion
    #endregion

    #region Stats Technology Tab Helpers
    #region Comparer List Functions
    /// <summary>
    /// Same scheme for the technology sorter list.
    /// </summary>
    private void UpdateComparerList(StatsTechnologyLineItemComparer matchingAscendingComparer,
        StatsTechnologyLineItemComparer matchingDescendingComparer)
    {
        StatsTechnologyLineItemComparer existingComparer;
        bool insertAsAscending = true;
        if (this.statsTechnologySorters.Count > 0)
        {
            insertAsAscending = this.statsTechnologySorters[0] != matchingAscendingComparer;
            for (int i = 0; i < this.statsTechnologySorters.Count; i++)
            {
                existingComparer = this.statsTechnologySorters[i];
                if (existingComparer == matchingAscendingComparer || existingComparer == matchingDescendingComparer)
                {
                    this.statsTechnologySorters.RemoveAt(i);
                    break;
                }
            }
        }

        if (insertAsAscending)
            this.statsTechnologySorters.Insert(0, matchingAscendingComparer);
        else
            this.statsTechnologySorters.Insert(0, matchingDescendingComparer);

        this.gameSecondOfLastLiveDataGridUpdate = -1; //Force a sort
    }
    #endregion
    #endregion

    #region Stats Ships By Player Tab Helpers
    #region Comparer List Functions
    /// <summary>
    /// Same scheme for the ships-by-player sorter list.
    /// </summary>
    private void UpdateComparerList(StatsShipsByPlayerLineItemComparer matchingAscendingComparer,
        StatsShipsByPlayerLineItemComparer matchingDescendingComparer)
    {
        StatsShipsByPlayerLineItemComparer existingComparer;
        bool insertAsAscending = true;
        if (this.statsShipsByPlayerSorters.Count > 0)
        {
            insertAsAscending = this.statsShipsByPlayerSorters[0] != matchingAscendingComparer;
            for (int i = 0; i < this.statsShipsByPlayerSorters.Count; i++)
            {
                existingComparer = this.statsShipsByPlayerSorters[i];
                if (existingComparer == matchingAscendingComparer || existingComparer == matchingDescendingComparer)
                {
                    this.statsShipsByPlayerSorters.RemoveAt(i);
                    break;
                }
            }
        }

        if (insertAsAscending)
            this.statsShipsByPlayerSorters.Insert(0, matchingAscendingComparer);
        else
            this.statsShipsByPlayerSorters.Insert(0, matchingDescendingComparer);

        this.gameSecondOfLastLiveDataGridUpdate = -1; //Force a sort
    }
    #endregion
    #endregion

    #region Stats Types By Player Tab Helpers
    #region Comparer List Functions
    /// <summary>
    /// Same scheme for the types-by-player sorter list. The list holds class instances, so only
    /// their order changes.
    /// </summary>
    private void UpdateComparerList(StatsTypesByPlayerLineItemComparer matchingAscendingComparer,
        StatsTypesByPlayerLineItemComparer matchingDescendingComparer)
    {
        StatsTypesByPlayerLineItemComparer existingComparer;
        bool insertAsAscending = true;
        if (this.statsTypesByPlayerSorters.Count > 0)
        {
            insertAsAscending = this.statsTypesByPlayerSorters[0] != matchingAscendingComparer;
            for (int i = 0; i < this.statsTypesByPlayerSorters.Count; i++)
            {
                existingComparer = this.statsTypesByPlayerSorters[i];
                if (existingComparer == matchingAscendingComparer || existingComparer == matchingDescendingComparer)
                {
                    this.statsTypesByPlayerSorters.RemoveAt(i);
                    break;
                }
            }
        }

        if (insertAsAscending)
            this.statsTypesByPlayerSorters.Insert(0, matchingAscendingComparer);
        else
            this.statsTypesByPlayerSorters.Insert(0, matchingDescendingComparer);

        this.gameSecondOfLastLiveDataGridUpdate = -1; //Force a sort
    }
    #endregion
    #endregion
    #endregion
}
