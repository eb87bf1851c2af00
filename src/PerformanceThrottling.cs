public static partial class PerformanceThrottling
{
    /// <summary>
    /// Serves as the stride of every flat array below, so a slot's index is player * 25 + category;
    /// for example, player 2 and category 7 give index 57. It also bounds the category loops, and
    /// it is used as a plain number in several turn budgets, so changing it changes those budgets
    /// as well.
    /// </summary>
    public const int THROTTLES_PER_PLAYER = 25;

    /// <summary>
    /// Splits the category range: categories whose value is below this one are budgeted per turn,
    /// while this one and every category above it, up to THROTTLES_PER_PLAYER, are zeroed each turn
    /// and refilled each cycle.
    /// </summary>
    private const ActionThrottlingCategory FIRST_PER_CYCLE_THROTTLE = ActionThrottlingCategory.CollisionChecks;

    // have to use 1D arrays rather than 2D arrays so it'll be recognized as static
    public static int[] RemainingThrottlingPointsByPlayerAndCategory = new int[MiscConsts.MAX_PLAYERS * PerformanceThrottling.THROTTLES_PER_PLAYER];   // public for debugging
    /// <summary>
    /// Together with the next array, this holds the planet and object position of the latest
    /// deduction for each player and category. A value of -1 in both arrays means no marker, which
    /// the debug text shows as "clr".
    /// </summary>
    public static int[] PlanetIDAtWhichToResumeByPlayerAndCategory = new int[MiscConsts.MAX_PLAYERS * PerformanceThrottling.THROTTLES_PER_PLAYER];   // public for debugging
    public static int[] FGObjectNumberAtWhichToResumeByPlayerAndCategory = new int[MiscConsts.MAX_PLAYERS * PerformanceThrottling.THROTTLES_PER_PLAYER];   // public for debugging

    /// <summary>
    /// GetThrottlePermits compares this position against the resume markers, and DeductFromThrottle
    /// copies it into them.
    /// </summary>
    public static int CurrentPlanetIndex = -1;      // these are set by FGObjectManager.DoOneProcessingCycle if CurrentPhase is processing phase, otherwise they are set to -1
    public static int CurrentFGObjectIndex = -1;

    /// <summary>
    /// Added to the next CollisionChecks deduction and then zeroed by DeductFromThrottle, so each
    /// accumulated cost is charged only once.
    /// </summary>
    public static int ApproximateCostOfLastCollisionCheck = 0;       // may be "retroactively" adjusted
    public static int ApproximateCostOfLastTryFindOther = 0;       // for those that can't be retroactively adjusted
    public static int ApproximateCostOfLastTryProtections = 0;

    // these "related" globals are used by WriteDebugThrottleTextToStringBuilder
    private static string LastDebugThrottleText = string.Empty;
    /// <summary>
    /// Cache keys for the debug text: the text is rebuilt only when the game second, turn or cycle
    /// differs from the stored values.
    /// </summary>
    private static int LastDebugThrottleTextGameSecond = -1;
    private static int LastDebugThrottleTextGameTurn = -1;
    private static int LastDebugThrottleTextGameCycle = -1;

    /// <summary>
    /// Clears every slot for all players, leaving no points and no markers, so no category grants
    /// permission until a budget is assigned.
    /// </summary>
    public static void Initialize()
    {
        for (int PlayerNumber = 0; PlayerNumber < MiscConsts.MAX_PLAYERS; PlayerNumber++)
        {
            for (int Throttle = 0; Throttle < THROTTLES_PER_PLAYER; Throttle++)
            {
                RemainingThrottlingPointsByPlayerAndCategory[(PlayerNumber * THROTTLES_PER_PLAYER) + Throttle] = 0;
                PlanetIDAtWhichToResumeByPlayerAndCategory[(PlayerNumber * THROTTLES_PER_PLAYER) + Throttle] = -1;
                FGObjectNumberAtWhichToResumeByPlayerAndCategory[(PlayerNumber * THROTTLES_PER_PLAYER) + Throttle] = -1;
            }
        }
    }

    public static void InitializeThrottlesForThisTurn()
    {
        for (int PlayerNumber = 0; PlayerNumber < MiscConsts.MAX_PLAYERS; PlayerNumber++)
        {
            int BaseIndex = PlayerNumber * THROTTLES_PER_PLAYER;

            // For per-turn categories, markers are cleared only where points are left. A category
            // that ran out keeps its marker, so once refilled it skips objects up to its last
            // consumer instead of starting over at the first planet. Points are not zeroed here,
            // so a turn category that is not reassigned below keeps its leftover or negative
            // balance.
            for (int TurnActionCategoryNumber = 0; TurnActionCategoryNumber < (int)FIRST_PER_CYCLE_THROTTLE; TurnActionCategoryNumber++)
            {
                if (RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + TurnActionCategoryNumber] > 0)
                {
                    PlanetIDAtWhichToResumeByPlayerAndCategory[BaseIndex + TurnActionCategoryNumber] = -1;
                    FGObjectNumberAtWhichToResumeByPlayerAndCategory[BaseIndex + TurnActionCategoryNumber] = -1;
                }
            }
            // Per-cycle categories follow the same marker rule, but their points are also zeroed,
            // so they grant nothing until UpdateThrottlesForNewCycle refills them.
            for (int PerCycleActionCategoryNumber = (int)FIRST_PER_CYCLE_THROTTLE; PerCycleActionCategoryNumber < THROTTLES_PER_PLAYER; PerCycleActionCategoryNumber++)
            {
                if (RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + PerCycleActionCategoryNumber] > 0)
                {
                    PlanetIDAtWhichToResumeByPlayerAndCategory[BaseIndex + PerCycleActionCategoryNumber] = -1;
                    FGObjectNumberAtWhichToResumeByPlayerAndCategory[BaseIndex + PerCycleActionCategoryNumber] = -1;
                }
                RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + PerCycleActionCategoryNumber] = 0;
            }

            // Scales each multiplied turn budget below; for example, a base of 50 becomes 100
            // points and a base of THROTTLES_PER_PLAYER becomes 50.
            int ExtraThrottlesForNumberOfTurnProcessingCycles = 2;

            // Refer to ActionThrottlingAnalyzerNotes.txt for possible rationales for this order
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_IN_RANGE_TARGET_LIST] = 50 * ExtraThrottlesForNumberOfTurnProcessingCycles;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST] = 100 * ExtraThrottlesForNumberOfTurnProcessingCycles;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_OLD_TARGET_LIST] = 50 * ExtraThrottlesForNumberOfTurnProcessingCycles;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_TARGET_LIST] = THROTTLES_PER_PLAYER * ExtraThrottlesForNumberOfTurnProcessingCycles;  // changed to PerformanceThrottling.THROTTLES_PER_PLAYER (only Targeting is 0 then and Targeting is only used in cycle 1)
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_IN_RANGE_TARGET_LIST] = 100 * ExtraThrottlesForNumberOfTurnProcessingCycles;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_OLD_TARGET_LIST] = THROTTLES_PER_PLAYER * ExtraThrottlesForNumberOfTurnProcessingCycles;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_CURRENT_TARGET_LIST] = 10 * ExtraThrottlesForNumberOfTurnProcessingCycles;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.GetTargets_NON_AGGREGATED_WITH_NO_TARGET_LIST] = 150 * ExtraThrottlesForNumberOfTurnProcessingCycles;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.GetTargets_NON_AGGREGATED_WITH_OLD_TARGET_LIST] = 50 * ExtraThrottlesForNumberOfTurnProcessingCycles;
            // get more throttle since we use it once, but also for the projected location in last logical position
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.GetTargets_MINOR_FACTION] = THROTTLES_PER_PLAYER * ExtraThrottlesForNumberOfTurnProcessingCycles; // 20 to 25 to provide more throttle for calculating intercepts based on the projected location 
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.FindAggregateDataSource_MINOR_FACTION] = 10 * ExtraThrottlesForNumberOfTurnProcessingCycles;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.UpdateFromAggregate_MINOR_FACTION] = 10 * ExtraThrottlesForNumberOfTurnProcessingCycles;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_ONLY_OVERKILL_TARGETS] = 20 * ExtraThrottlesForNumberOfTurnProcessingCycles;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.GetTargets_EVERYONE_ELSE] = 20 * ExtraThrottlesForNumberOfTurnProcessingCycles;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.FindAggregateDataSource] = 150 * ExtraThrottlesForNumberOfTurnProcessingCycles;
            // These five are assigned plain values, not scaled by the multiplier.
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.CheckChaseAndRetreatFromGuardPost] = 50;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.FireExplosion] = 10;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.TryFindAssistTarget] = 4000;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.TryAIEngineerRetreat] = 1;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.DoCommandStationLogic] = 4;
        }
    }

    /// <summary>
    /// Refills per-cycle budgets. As with turn categories, markers are cleared only where points
    /// remain, so a category that was exhausted in the previous cycle resumes after its last
    /// consumer. Only the five categories listed below receive new points here.
    /// </summary>
    public static void UpdateThrottlesForNewCycle()
    {
        for (int PlayerNumber = 0; PlayerNumber < MiscConsts.MAX_PLAYERS; PlayerNumber++)
        {
            int BaseIndex = PlayerNumber * THROTTLES_PER_PLAYER;

            for (int PerCycleActionCategoryNumber = (int)FIRST_PER_CYCLE_THROTTLE; PerCycleActionCategoryNumber < THROTTLES_PER_PLAYER; PerCycleActionCategoryNumber++)
            {
                if (RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + PerCycleActionCategoryNumber] > 0)
                {
                    PlanetIDAtWhichToResumeByPlayerAndCategory[BaseIndex + PerCycleActionCategoryNumber] = -1;
                    FGObjectNumberAtWhichToResumeByPlayerAndCategory[BaseIndex + PerCycleActionCategoryNumber] = -1;
                }
            }

            // Refer to ActionThrottlingAnalyzerNotes.txt for possible rationales for this order
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.CollisionChecks] = 50000;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.TryFindTachyonTargets] = 3;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.TryFindOther] = 10000;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.TryFindTractorTargets] = 5;
            RemainingThrottlingPointsByPlayerAndCategory[BaseIndex + (int)ActionThrottlingCategory.TryProtections] = 1000;
        }
    }

    /// <summary>
    /// Returns true only when the current position lies past this category's marker and points
    /// remain. Example: with a marker of (3,10), planet 2, or planet 3 with object 7 or 10, gives
    /// false. Planet 3 with object 11, or planet 4, then depends on points being above zero.
    /// </summary>
    public static bool GetThrottlePermits(int PlayerNumber, ActionThrottlingCategory Throttle)
    {
        int PlayerCategoryIndex = (PlayerNumber * THROTTLES_PER_PLAYER) + (int)Throttle;

        // With a cleared marker of -1, any planet index of 0 or more gives a non-negative
        // difference. At position (-1,-1) the difference is 0 and -1 <= -1, so the result is
        // false.
        int PlanetConsumptionModulus = PerformanceThrottling.CurrentPlanetIndex - PlanetIDAtWhichToResumeByPlayerAndCategory[PlayerCategoryIndex];
        
        // see if we're still in the consumed portion of the planets for this category
        if (PlanetConsumptionModulus < 0 || (PlanetConsumptionModulus == 0 && PerformanceThrottling.CurrentFGObjectIndex <= FGObjectNumberAtWhichToResumeByPlayerAndCategory[PlayerCategoryIndex]))
        {
            return false;
        }
        return (RemainingThrottlingPointsByPlayerAndCategory[PlayerCategoryIndex] > 0);
    }

    /// <summary>
    /// Moves the marker to the current position, so the same object asking again in this pass is
    /// refused. It then subtracts Amount with no floor; a balance below zero is treated by
    /// GetThrottlePermits like zero.
    /// </summary>
    public static void DeductFromThrottle(int PlayerNumber, ActionThrottlingCategory Throttle, int Amount)
    {
        int PlayerCategoryIndex = (PlayerNumber * THROTTLES_PER_PLAYER) + (int)Throttle;
        PlanetIDAtWhichToResumeByPlayerAndCategory[PlayerCategoryIndex] = PerformanceThrottling.CurrentPlanetIndex;
        FGObjectNumberAtWhichToResumeByPlayerAndCategory[PlayerCategoryIndex] = PerformanceThrottling.CurrentFGObjectIndex;

        // collision checks also deduct the approximate cost of the last collision check
        switch (Throttle)
        {
            case ActionThrottlingCategory.CollisionChecks:
                // Example: 50000 points, Amount 10 and an accumulated cost of 200 deduct 210,
                // leaving 49790, and the accumulator restarts at 0.
                Amount += PerformanceThrottling.ApproximateCostOfLastCollisionCheck;
                PerformanceThrottling.ApproximateCostOfLastCollisionCheck = 0;
                break;
        }
        RemainingThrottlingPointsByPlayerAndCategory[PlayerCategoryIndex] -= Amount;
    }

    public static void WriteDebugThrottleTextToStringBuilder(System.Text.StringBuilder Builder)
    {
        // When the game is not running, the cached text is returned without a rebuild, so the
        // display keeps the last running state.
        if (Game.Instance.RunStatus != RunStatus.Running)
        {
            Builder.Append(PerformanceThrottling.LastDebugThrottleText);
            return;
        }

        // see if we need to update the string
        if (Game.Instance.GameSecond == PerformanceThrottling.LastDebugThrottleTextGameSecond &&
            Game.Instance.ProcessingTurn == PerformanceThrottling.LastDebugThrottleTextGameTurn &&
            Game.Instance.ProcessCycle == PerformanceThrottling.LastDebugThrottleTextGameCycle)
        {
            Builder.Append(PerformanceThrottling.LastDebugThrottleText);
            return;
        }

        PerformanceThrottling.LastDebugThrottleTextGameSecond = Game.Instance.GameSecond;
        PerformanceThrottling.LastDebugThrottleTextGameTurn = Game.Instance.ProcessingTurn;
        PerformanceThrottling.LastDebugThrottleTextGameCycle = Game.Instance.ProcessCycle;

        System.Text.StringBuilder NewText = new System.Text.StringBuilder();

        // Walks categories from GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST up to
        // THROTTLES_PER_PLAYER cast to the enum, the same bound the arrays use.
        for (ActionThrottlingCategory Throttle = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST; Throttle < (ActionThrottlingCategory)THROTTLES_PER_PLAYER; Throttle++)
        {
            bool OutputLine = false;
            // A category gets a line only if at least one player has a marker set; categories
            // cleared for every player are left out.
            for (int PlayerNumber = 0; PlayerNumber < MiscConsts.MAX_PLAYERS; PlayerNumber++)
            {
                int Index = PlayerNumber * THROTTLES_PER_PLAYER;
                if (PlanetIDAtWhichToResumeByPlayerAndCategory[Index + (int)Throttle] != -1 || FGObjectNumberAtWhichToResumeByPlayerAndCategory[Index + (int)Throttle] != -1)
                {
                    OutputLine = true;
                    break;
                }
            }
            if (!OutputLine)
            {
                continue;
            }

            // Each line holds the category name, then for each player either " clr" or "
            // planet,object:points", for example " 3,10:-5", then a newline.
            NewText.Append(Throttle.ToString());
            for (int PlayerNumber = 0; PlayerNumber < MiscConsts.MAX_PLAYERS; PlayerNumber++)
            {
                int Index = PlayerNumber * THROTTLES_PER_PLAYER;
                if (PlanetIDAtWhichToResumeByPlayerAndCategory[Index + (int)Throttle] == -1 && FGObjectNumberAtWhichToResumeByPlayerAndCategory[Index + (int)Throttle] == -1)
                {
                    NewText.Append(" clr");
                    continue;
                }
                else
                {
                    NewText.Append(" ");
                    NewText.Append(PlanetIDAtWhichToResumeByPlayerAndCategory[Index + (int)Throttle]);
                    NewText.Append(",");
                    NewText.Append(FGObjectNumberAtWhichToResumeByPlayerAndCategory[Index + (int)Throttle]);
                    NewText.Append(":");
                    NewText.Append(RemainingThrottlingPointsByPlayerAndCategory[Index + (int)Throttle]);
                }
            }
            NewText.Append("\n");
        }
        // Stored as the cache that the early returns above append.
        PerformanceThrottling.LastDebugThrottleText = NewText.ToString();
        Builder.Append(PerformanceThrottling.LastDebugThrottleText);
    }

}
