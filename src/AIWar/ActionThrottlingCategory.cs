/*
 * Twenty-five throttling categories are numbered implicitly from 0 to 24, with Length = 25. The
 * blank lines group them but do not affect numbering, so inserting a member shifts every later
 * value.
 */
namespace AIWar
{
    public enum ActionThrottlingCategory : int
    {
        /// <summary>
        /// Leader cases take values 0 to 2, subscriber cases 3 to 6, non-aggregated cases 7 to 8
        /// and minor-faction cases 9 to 11.
        /// </summary>
        GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST = 0,
        GetTargets_AGGREGATE_LEADER_WITH_NO_IN_RANGE_TARGET_LIST,
        GetTargets_AGGREGATE_LEADER_WITH_OLD_TARGET_LIST,

        UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_TARGET_LIST,
        UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_IN_RANGE_TARGET_LIST,
        UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_OLD_TARGET_LIST,
        UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_CURRENT_TARGET_LIST,

        GetTargets_NON_AGGREGATED_WITH_NO_TARGET_LIST,
        GetTargets_NON_AGGREGATED_WITH_OLD_TARGET_LIST,

        GetTargets_MINOR_FACTION,
        FindAggregateDataSource_MINOR_FACTION,
        UpdateFromAggregate_MINOR_FACTION,

        GetTargets_AGGREGATE_LEADER_WITH_ONLY_OVERKILL_TARGETS,
        GetTargets_EVERYONE_ELSE,


        /// <summary>
        /// From value 14 onward, categories name single actions rather than target-list situations.
        /// </summary>
        FindAggregateDataSource,
        CheckChaseAndRetreatFromGuardPost,
        FireExplosion,
        TryFindAssistTarget,
        TryAIEngineerRetreat,
        DoCommandStationLogic,
        CollisionChecks,
        TryFindOther,
        TryProtections,
        TryFindTachyonTargets,
        TryFindTractorTargets,

        Length, //leave this at the end
    }
}
