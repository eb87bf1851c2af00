using System;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zip;

/// <summary>
/// Units of one type, owned by one player and sitting on one planet, can borrow a leader's target
/// lists so the lists are not recomputed for every unit. The state lives in static fields and the
/// per-slot leader lists, so calls must not interleave.
/// </summary>
public static class AggregateTargetting {

    public const int GAME_SECONDS_BETWEEN_RECOPY_OF_AGGREGATE_LIST = 1;
    public const int GAME_SECONDS_BETWEEN_AGGREGATE_TARGET_CHECKS = 4;


    private const int MAX_PLAYER_COUNT = 10;
    private const int MAX_PLANET_COUNT = 200;


    private const int STARTING_LIST_SIZE = 25;
    private const int MAX_ITEMS_TO_COPY = 100;

    static int TargettingLeaderListIndex=0;
    static bool FoundTargettingLeader=false;
    static bool HadTargettingLeader=false;
    static int ListCopyingIndex=0;
    static int NumberOfCopiesMadeForList=0;
    public static bool UseAbsolutelyNoAutoTargetting=false;
    public static bool UseAggregateTargetting=true;

    /// <summary>
    /// Indexed by player number, planet number and object type. Player numbers of 10 or more and
    /// planet numbers of 200 or more fall outside the array and throw.
    /// </summary>
    private static readonly FastForegroundObjectDump[,,] targettingLeaderListsByPlayerPlanetAndType = new FastForegroundObjectDump[MAX_PLAYER_COUNT, MAX_PLANET_COUNT, (int)ForegroundObjectType.Length];


    public static int Debug_TargetListRequests = 0;
    public static int Debug_TargetListRequestsAnsweredByAggregateDataSource = 0;
    public static int Debug_TargetListRequestsAnsweredByNormalCalculation = 0;
    public static long Debug_TotalOfAvgProcessTimes = 0;
    public static int Debug_CountOfAvgProcessTimes = 0;

    public static int Debug_FastDumpsAllocated=0;
    public static int Debug_FastDumpResizes=0;

    //returns true if there is an aggregate target that was set during this method call
    public static bool SetAggregateTargeting(ForegroundObject fgObject, bool eligibleForNormalTargetSearch) {

        // A unit that others are copying from is a leader and keeps computing its own lists.
        // Resetting its roll offsets here means copies taken from it after this recompute start
        // again at index 0.
        if (fgObject.AggregateTargettingDataSubscriberCount > 0) {
            if (fgObject.UnitData.AggregateTargettingRollsCopiedLists) { //also if we are a rolling unit
                fgObject.AggregateTargettingRollAmount_All = 0;
                fgObject.AggregateTargettingRollAmount_InRange = 0;
            }
            return false;
        }
        #region step 1: see if we already have a leader
        HadTargettingLeader = (fgObject.AggregateTargettingDataSource != null);
        FoundTargettingLeader = false;
        ForegroundObject candidate = null;

        if (HadTargettingLeader) {
            // A follower refreshes its copy at most once per
            // GAME_SECONDS_BETWEEN_RECOPY_OF_AGGREGATE_LIST seconds. Returning true lets the
            // caller keep using the previous copy instead of searching normally.
            if (fgObject.LastAggregateTargetCopyGameSecond + GAME_SECONDS_BETWEEN_RECOPY_OF_AGGREGATE_LIST>Game.Instance.GameSecond)
                return true; //don't!

            //do not use this method if we are not free roaming! Then the stuff is too dependent on each unit's position relative to the enemy
            if (fgObject.AggregateTargettingDataSource.ToBeRemoved ||
                fgObject.AggregateTargettingDataSource.CurrentPlanet != fgObject.CurrentPlanet ||
                //the next line is here to prevent old cruisers that are still moving, into harvesting mode JUST as they get right next to
                //a harvester, thus smoothly getting into range, from also getting into the same state as the harvester. If the harvester was out of range of the planet,
                //the other unit will be out of range of the planet too (because it is getting info from the harvester), and thus will 
                //get into the matading list of the harvester... but before that kicks in, the cruiser will be evaluated for harvesting, will be in harvest
                //range, and then will hover near the planet being indistinguishable from the harvesters
                fgObject.IsBuyQueueEnabled==false ||
                !(fgObject.IsFreeRoaming && fgObject.EffectiveMoveSpeed>0 && fgObject.AggregateTargettingDataSource.IsFreeRoaming && fgObject.AggregateTargettingDataSource.EffectiveMoveSpeed>0) ||
                //if both of us are near the planet
                (!fgObject.UnitData.AggregateTargettingIncludesAllOnPlanet && Mat.VeryBasicWrongRange(fgObject.LocationCenter, fgObject.AggregateTargettingDataSource.LocationCenter)>fgObject.UnitData.AggregateTargettingInclusionRadius)) { //if we are not
                    // The subscriber count must drop whenever a follower lets go of a leader.
                    // Otherwise the leader keeps treating itself as a data source and skips this
                    // method.
                    fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
                    fgObject.AggregateTargettingDataSource = null;

            } else {
                FoundTargettingLeader = true;
                candidate = fgObject.AggregateTargettingDataSource;
            }

        }

        #endregion
        
        #region step 2: see if this should become the new leader
        if (!FoundTargettingLeader) {

            // Each player, planet and type slot has its own list, created lazily on first use, so
            // the number of leaders stays small per slot.
            FastForegroundObjectDump list = targettingLeaderListsByPlayerPlanetAndType[fgObject.PlayerNumber,fgObject.CurrentPlanet.PlanetNumber,(int)fgObject.Type];
    
            if (list == null) {

                targettingLeaderListsByPlayerPlanetAndType[fgObject.PlayerNumber,fgObject.CurrentPlanet.PlanetNumber,(int)fgObject.Type] = new FastForegroundObjectDump(STARTING_LIST_SIZE);
                list = targettingLeaderListsByPlayerPlanetAndType[fgObject.PlayerNumber,fgObject.CurrentPlanet.PlanetNumber,(int)fgObject.Type];
            }
    
            for (TargettingLeaderListIndex=0; TargettingLeaderListIndex<list.NumberOfValidElements; TargettingLeaderListIndex++) {

                candidate = list.InternalArray[TargettingLeaderListIndex];




                // These checks look at the candidate. When one of them fails, that candidate is
                // removed from the list.
                if (candidate.ToBeRemoved ||
                fgObject.CurrentPlanet != candidate.CurrentPlanet ||
                //the next line is here to prevent old cruisers that are still moving, into harvesting mode JUST as they get right next to
                //a harvester, thus smoothly getting into range, from also getting into the same state as the harvester. If the harvester was out of range of the planet,
                //the other unit will be out of range of the planet too (because it is getting info from the harvester), and thus will 
                //get into the matading list of the harvester... but before that kicks in, the cruiser will be evaluated for harvesting, will be in harvest
                //range, and then will hover near the planet being indistinguishable from the harvesters
                candidate.IsBuyQueueEnabled==false) {
                    #region candidate is now invalid
                    // RemoveAt shifts later items down one place, so the index is stepped back to
                    // look at the shifted item next.
                    list.RemoveAt(TargettingLeaderListIndex);
                    //reverse the for loop so that we don't skip the and-now-shifted item.
                    //(This is such a fast loop that we are feeling fine about potentially extending it
                    //by an extra iteration in a weird case.
                    TargettingLeaderListIndex--;
                    //the following line is for future debug purposes
                    candidate.IsPotentialLeaderInThisAggregateTargettingList = null;
                    continue;
                    #endregion
                } else if (candidate == fgObject) {
                    //skip, we don't want to match ourself
                    continue;
                } else if (fgObject.IsBuyQueueEnabled) { //stuff that isn't bought is not available to be matched
                    // A match needs both to be moving free roamers (a staying unit's lists hold only
                    // what it reaches from its place) and the same ActionStatus. The distance must be
                    // within the inclusion radius, unless the unit type takes in everything on the
                    // planet.
                    if (fgObject.IsFreeRoaming && fgObject.EffectiveMoveSpeed>0 && candidate.IsFreeRoaming && candidate.EffectiveMoveSpeed>0 &&
                        fgObject.ActionStatus == candidate.ActionStatus &&
                        //if both of us are out somewhere somewhere, OR if both of us are near the planet
                        (fgObject.UnitData.AggregateTargettingIncludesAllOnPlanet || Mat.VeryBasicWrongRange(fgObject.LocationCenter, candidate.LocationCenter) < fgObject.UnitData.AggregateTargettingInclusionRadius)) {
                        //we have a potential match
                        FoundTargettingLeader = true;
                        break;
                    }
                }
            }

            if (!FoundTargettingLeader) {
                // A unit only adds itself as a leader once per list, and only if it will compute
                // its own targets. Otherwise no follower could get data from it.
                if (eligibleForNormalTargetSearch &&
                    fgObject.IsPotentialLeaderInThisAggregateTargettingList != list) {
                    //no candidate found, and we are eligible: make us the candidate for this type and planet
                    list.AddItem(fgObject);
	                fgObject.IsPotentialLeaderInThisAggregateTargettingList = list;
                }
            }
        }
        #endregion

        #region step 3: if someone WAS set, setup the line to use them
        // When the loop ends without a match, candidate still holds the last list item.
        // FoundTargettingLeader being false keeps that stale value from being used.
        if (FoundTargettingLeader && candidate != fgObject) {
            //candidate is our buddy, the new aggregate data source. Use THEIR data!
            fgObject.useAggressiveFocusFiringAlgorithm = candidate.useAggressiveFocusFiringAlgorithm;
            // Each follower moves the leader's rotation forward by one, wrapping at the list
            // length. This way followers start their copies at different entries and spread their
            // fire. For example, with 5 targets the offsets go 1, 2, 3, 4, 0.
            if (candidate.UnitData.AggregateTargettingRollsCopiedLists) {
                candidate.AggregateTargettingRollAmount_All++;
                if (candidate.BestObjectsToKillAll == null || candidate.AggregateTargettingRollAmount_All>=candidate.BestObjectsToKillAll.Count)
                    candidate.AggregateTargettingRollAmount_All=0;
                candidate.AggregateTargettingRollAmount_InRange++;
                if (candidate.BestObjectsToKillInRange == null || candidate.AggregateTargettingRollAmount_InRange>=candidate.BestObjectsToKillInRange.Count)
                    candidate.AggregateTargettingRollAmount_InRange=0;
            }
            if (fgObject.BestObjectsToKillAll == null)
                fgObject.BestObjectsToKillAll = new List<ForegroundObject>();
            else
                fgObject.BestObjectsToKillAll.Clear();

            if (candidate.BestObjectsToKillAll != null) {

                NumberOfCopiesMadeForList = 0;
                ListCopyingIndex = candidate.AggregateTargettingRollAmount_All;
                NumberOfCopiesMadeForList=0;
                // The copy is a rotation: it starts at the roll offset and goes to the end, then
                // wraps to the front. For example, 5 items with offset 2 give 2,3,4,0,1. The
                // result is capped at MAX_ITEMS_TO_COPY items in total.
                while (ListCopyingIndex<candidate.BestObjectsToKillAll.Count && NumberOfCopiesMadeForList<MAX_ITEMS_TO_COPY) {
                    fgObject.BestObjectsToKillAll.Add(candidate.BestObjectsToKillAll[ListCopyingIndex]);
                    ListCopyingIndex++;
                    NumberOfCopiesMadeForList++;
                }
                ListCopyingIndex=0;
                while (ListCopyingIndex<candidate.AggregateTargettingRollAmount_All && NumberOfCopiesMadeForList<MAX_ITEMS_TO_COPY) {
                    fgObject.BestObjectsToKillAll.Add(candidate.BestObjectsToKillAll[ListCopyingIndex]);
                    ListCopyingIndex++;
                    NumberOfCopiesMadeForList++;
                }
            }



            if (fgObject.BestObjectsToKillInRange == null)
                fgObject.BestObjectsToKillInRange = new List<ForegroundObject>();
            else
                fgObject.BestObjectsToKillInRange.Clear();

            if (candidate.BestObjectsToKillInRange != null) {


                NumberOfCopiesMadeForList = 0;
                ListCopyingIndex = candidate.AggregateTargettingRollAmount_InRange;
                NumberOfCopiesMadeForList=0;
                while (ListCopyingIndex<candidate.BestObjectsToKillInRange.Count && NumberOfCopiesMadeForList<MAX_ITEMS_TO_COPY) {
                    fgObject.BestObjectsToKillInRange.Add(candidate.BestObjectsToKillInRange[ListCopyingIndex]);
                    ListCopyingIndex++;
                    NumberOfCopiesMadeForList++;
                }
                ListCopyingIndex=0;
                while (ListCopyingIndex<candidate.AggregateTargettingRollAmount_InRange && NumberOfCopiesMadeForList<MAX_ITEMS_TO_COPY) {
                    fgObject.BestObjectsToKillInRange.Add(candidate.BestObjectsToKillInRange[ListCopyingIndex]);
                    ListCopyingIndex++;
                    NumberOfCopiesMadeForList++;
                }
            }
            // The working list is the all-targets list only when fewer than 50 are in range and
            // the all list is longer. In every other case it is the in-range list.
            if (fgObject.BestObjectsToKillInRange.Count < 50 &&
                                   fgObject.BestObjectsToKillAll.Count > fgObject.BestObjectsToKillInRange.Count)
                                fgObject.BestObjectsToKillWorking = fgObject.BestObjectsToKillAll;
            else //assign like this to make sure we remove the working list
                fgObject.BestObjectsToKillWorking = fgObject.BestObjectsToKillInRange;
            fgObject.LastAggregateTargetCopyGameSecond = Game.Instance.GameSecond;
            // The follower releases any previous leader before subscribing, so each follower is
            // counted by exactly one leader at a time.
            if (fgObject.AggregateTargettingDataSource != null)
                fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
            fgObject.AggregateTargettingDataSource = candidate;
            fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount++;
            return true; //we did, in fact, set it
        }
        #endregion

        #region step 4: my god, we have NO targets at all. Someone screwed in this computation

        // This path is reached when no leader was found or the match was the unit itself. Any old
        // subscription is dropped, and false sends the caller to the normal target search.
        if (fgObject.AggregateTargettingDataSource != null)
            fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
        fgObject.AggregateTargettingDataSource = null;
        return false;

        #endregion
    }

    /// <summary>
    /// This empties every allocated per-slot list but keeps the arrays, so a new game does not
    /// carry leaders over from the last one.
    /// </summary>
    public static void PerformCleanupForClearEntireGame() {
        for (int p = 0; p < MAX_PLAYER_COUNT; p++) {
            for (int i = 0; i < MAX_PLANET_COUNT; i++) {
                for (int t = 0; t < (int)ForegroundObjectType.Length; t++) {
                    FastForegroundObjectDump list=targettingLeaderListsByPlayerPlanetAndType[p,i,t];
                    if (list!=null) {
                        list.SlowClear();
                    }
                }
            }
        }
    }

}
