using System;
using System.Collections.Generic;

namespace AIWar
{
    /// <summary>
    /// Shares one target search among planetmates: a unit that finds a matching leader copies that
    /// leader's lists instead of searching itself. All state is static, so calls must not run
    /// concurrently.
    /// </summary>
    public static class AggregateTargetting
    {
        //This is basically a setup to allow planetmates to share their target choosing
        //        by having one unit in that role find a target for everyone who is eligible, and not recalculate
        //        on any others.

        public const int GAME_SECONDS_BETWEEN_RECOPY_OF_AGGREGATE_LIST = 1;
        public const int GAME_SECONDS_BETWEEN_AGGREGATE_TARGET_CHECKS = 4;
        private const int MAX_PLAYER_COUNT = 10;
        private const int MAX_PLANET_COUNT = 200;
        private const int STARTING_LIST_SIZE = 25;
        private const int MAX_ITEMS_TO_COPY = 100;
        /// <summary>
        /// Indexed by player number, planet number and unit type; player must be below 10 and
        /// planet below 200 or the lookup throws. Lists are created lazily on first use.
        /// </summary>
        private static readonly FastDump<ForegroundObject>[,,] targettingLeaderListsByPlayerPlanetAndType =
            new FastDump<ForegroundObject>[MAX_PLAYER_COUNT, MAX_PLANET_COUNT, 858];
        //Single global version of the FastDump<ForegroundObject> list of objects that can be the source of the targetting aggregation
        //      for another unit.
        private static FastDump<ForegroundObject> TargettingLeaderList;
        /// <summary>
        /// Kept as static fields rather than locals; every call overwrites them, so their values
        /// mean nothing between calls.
        /// </summary>
        private static int TargettingLeaderListIndex;

        //Temporary placeholders.
        private static ForegroundObject TargettingLeader;
        private static bool FoundTargettingLeader;
        private static bool HadTargettingLeader;

        public static bool UseAbsolutelyNoAutoTargetting = false;
        public static bool UseAggregateTargetting = true;
        private static int ListCopyingIndex;
        private static int NumberOfCopiesMadeForList;

        #region Debug Stuff
        public static int Debug_TargetListRequests = 0;
        public static int Debug_TargetListRequestsAnsweredByAggregateDataSource = 0;
        public static int Debug_TargetListRequestsAnsweredByNormalCalculation = 0;
        public static long Debug_TotalOfAvgProcessTimes = 0;
        public static int Debug_CountOfAvgProcessTimes = 0;
        public static int Debug_FastDumpsAllocated = 0;
        public static int Debug_FastDumpResizes = 0;
        #endregion Debug Stuff

        /// <summary>
        /// Returns true when fgObject got its target lists by copying from a leader (or copied
        /// recently enough to keep them), false when it must search for itself.
        /// </summary>
        public static bool SetAggregateTargeting( ForegroundObject fgObject, bool eligibleForNormalTargetSearch )
        //return value tells the caller whether the fgObject already has its target data from an aggregate source.
        {
            // A unit that others copy from is a leader and never follows another; its roll offsets
            // are reset so its subscribers start copying from the list head again.
            if ( fgObject.AggregateTargettingDataSubscriberCount > 0 )
            {
                if ( fgObject.UnitData.AggregateTargettingRollsCopiedLists )
                {
                    fgObject.AggregateTargettingRollAmount_All = 0;
                    fgObject.AggregateTargettingRollAmount_InRange = 0;
                }
                return false;
            }

            HadTargettingLeader = fgObject.AggregateTargettingDataSource != null;
            FoundTargettingLeader = false;
            TargettingLeader = null;
            if ( HadTargettingLeader )
            {
                // Throttles re-copying: with a 1 second interval, a copy made at second 10 is
                // reused until second 11.
                if ( fgObject.LastAggregateTargetCopyGameSecond + GAME_SECONDS_BETWEEN_RECOPY_OF_AGGREGATE_LIST > Game.Instance.GameSecond )
                    return true;

                // Any of these breaks the link to the current leader: leader removed, planets
                // differ, buy queue off, mobility differs, or out of radius.
                if ( fgObject.AggregateTargettingDataSource.ToBeRemoved
                     || fgObject.AggregateTargettingDataSource.CurrentPlanet != fgObject.CurrentPlanet
                     || !fgObject.IsBuyQueueEnabled
                     || ( fgObject.IsFreeRoaming && fgObject.EffectiveMoveSpeed > 0 ) != ( fgObject.AggregateTargettingDataSource.IsFreeRoaming && fgObject.AggregateTargettingDataSource.EffectiveMoveSpeed > 0 )
                     //tests whether they all have to be within the radius or whether they are supposed to be a member of the aggregate regardless.
                     //      If the unit type includes everyone on the planet, this check is not run.
                     || ( !fgObject.UnitData.AggregateTargettingIncludesAllOnPlanet && Mat.VeryBasicWrongRange( fgObject.LocationCenter, fgObject.AggregateTargettingDataSource.LocationCenter ) > fgObject.UnitData.AggregateTargettingInclusionRadius ) )
                {
                    // Keeps the leader's subscriber count in step with the links that point at it.
                    fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount -= 1;
                    fgObject.AggregateTargettingDataSource = null;
                    //else, we drop to the code to look for a (new) targetting leader
                }
                else
                {
                    FoundTargettingLeader = true;
                    TargettingLeader = fgObject.AggregateTargettingDataSource;
                }
            }
            //else null, drop to finding the first targetting leader

            if ( !FoundTargettingLeader )
            {
                TargettingLeaderList = targettingLeaderListsByPlayerPlanetAndType[fgObject.PlayerNumber, fgObject.CurrentPlanet.PlanetNumber, (int)fgObject.Type];
                if ( TargettingLeaderList == null )
                {
                    targettingLeaderListsByPlayerPlanetAndType[fgObject.PlayerNumber, fgObject.CurrentPlanet.PlanetNumber, (int)fgObject.Type] = new FastDump<ForegroundObject>( STARTING_LIST_SIZE );
                    TargettingLeaderList = targettingLeaderListsByPlayerPlanetAndType[fgObject.PlayerNumber, fgObject.CurrentPlanet.PlanetNumber, (int)fgObject.Type];
                }

                // Removing an entry shifts later ones down, so the index is stepped back to avoid
                // skipping the next entry.
                for ( TargettingLeaderListIndex = 0; TargettingLeaderListIndex < TargettingLeaderList.NumberOfValidElements; TargettingLeaderListIndex++ )
                {
                    TargettingLeader = TargettingLeaderList.InternalArray[TargettingLeaderListIndex];
                    // These tests look at the candidate, so only candidates that are no longer
                    // valid are removed from the list.
                    if ( TargettingLeader.ToBeRemoved
                      || fgObject.CurrentPlanet != TargettingLeader.CurrentPlanet
                      || TargettingLeader.IsBuyQueueEnabled == false )
                    {
                        TargettingLeaderList.RemoveAt( TargettingLeaderListIndex );
                        TargettingLeaderListIndex--;

                        // Clears the membership marker so the removed unit can be added to a list
                        // again later.
                        TargettingLeader.IsPotentialLeaderInThisAggregateTargettingList = null;
                        continue;
                    }
                    else if ( TargettingLeader == fgObject )
                        continue;

                    if ( !fgObject.IsBuyQueueEnabled )
                        continue;


                    // Moving free-roamers and stationary units are never grouped, even on the same
                    // planet.
                    if ( ( fgObject.IsFreeRoaming && fgObject.EffectiveMoveSpeed > 0 ) != ( TargettingLeader.IsFreeRoaming && TargettingLeader.EffectiveMoveSpeed > 0 ) )
                        continue;
                    if ( fgObject.ActionStatus != TargettingLeader.ActionStatus )
                        continue;

                    //tests whether they all have to be within the radius or whether they are supposed to be a member of the aggregate regardless.
                    //      If the unit type includes everyone on the planet, this check is not run.
                    if ( !fgObject.UnitData.AggregateTargettingIncludesAllOnPlanet
                      && Mat.VeryBasicWrongRange( fgObject.LocationCenter, TargettingLeader.LocationCenter ) >= fgObject.UnitData.AggregateTargettingInclusionRadius )
                        continue;

                    FoundTargettingLeader = true;
                    break;
                }
            }

            if ( !FoundTargettingLeader )
            {
                // The marker stops duplicate adds: a unit already listed here is not appended
                // twice.
                if ( eligibleForNormalTargetSearch
                  && fgObject.IsPotentialLeaderInThisAggregateTargettingList != TargettingLeaderList )
                {
                     TargettingLeaderList.AddItem( fgObject );
                    fgObject.IsPotentialLeaderInThisAggregateTargettingList = TargettingLeaderList;
                }
            } 

            #region Do the work on the copy
            if ( FoundTargettingLeader
              && TargettingLeader != fgObject ) //if TargettingLeader == fgObject, we just want the general stuff to run below
            {
                fgObject.useAggressiveFocusFiringAlgorithm = TargettingLeader.useAggressiveFocusFiringAlgorithm;
                // Each copy advances the leader's offsets by one and wraps at the list count, so
                // successive subscribers start at different entries. Example: with 5 targets,
                // offsets go 1,2,3,4,0.
                if ( TargettingLeader.UnitData.AggregateTargettingRollsCopiedLists )
                {
                    TargettingLeader.AggregateTargettingRollAmount_All++;
                    if ( TargettingLeader.BestObjectsToKillAll == null || TargettingLeader.AggregateTargettingRollAmount_All >= TargettingLeader.BestObjectsToKillAll.Count )
                        TargettingLeader.AggregateTargettingRollAmount_All = 0;
                    TargettingLeader.AggregateTargettingRollAmount_InRange++;
                    if ( TargettingLeader.BestObjectsToKillInRange == null || TargettingLeader.AggregateTargettingRollAmount_InRange >= TargettingLeader.BestObjectsToKillInRange.Count )
                        TargettingLeader.AggregateTargettingRollAmount_InRange = 0;
                }

                #region Copy all list
                if ( fgObject.BestObjectsToKillAll == null )
                    fgObject.BestObjectsToKillAll = new List<ForegroundObject>();
                else
                    fgObject.BestObjectsToKillAll.Clear();

                if ( TargettingLeader.BestObjectsToKillAll != null )
                {
                    NumberOfCopiesMadeForList = 0;
                    // Copies from the offset to the end, then from the start up to the offset,
                    // giving a rotated copy capped at 100 entries. Example: 5 items, offset 2
                    // gives 2,3,4,0,1.
                    for ( ListCopyingIndex = TargettingLeader.AggregateTargettingRollAmount_All; //this is the rolling part, only to the end of the list
                          ListCopyingIndex < TargettingLeader.BestObjectsToKillAll.Count && NumberOfCopiesMadeForList < MAX_ITEMS_TO_COPY; ListCopyingIndex++ )
                    {
                        fgObject.BestObjectsToKillAll.Add( TargettingLeader.BestObjectsToKillAll[ListCopyingIndex] );
                        NumberOfCopiesMadeForList++;
                    }
                    for ( ListCopyingIndex = 0; //then we pickup at the beginning of the list
                          ListCopyingIndex < TargettingLeader.AggregateTargettingRollAmount_All && NumberOfCopiesMadeForList < MAX_ITEMS_TO_COPY; ListCopyingIndex++ )
                    {
                        fgObject.BestObjectsToKillAll.Add( TargettingLeader.BestObjectsToKillAll[ListCopyingIndex] );
                        NumberOfCopiesMadeForList++;
                    }
                }
                #endregion Copy all list
                #region copy In Range list
                if ( fgObject.BestObjectsToKillInRange == null )
                    fgObject.BestObjectsToKillInRange = new List<ForegroundObject>();
                else
                    fgObject.BestObjectsToKillInRange.Clear();

                if ( TargettingLeader.BestObjectsToKillInRange != null )
                {
                    NumberOfCopiesMadeForList = 0;
                    for ( ListCopyingIndex = TargettingLeader.AggregateTargettingRollAmount_InRange; //this is the rolling part, only to the end of the list
                          ListCopyingIndex < TargettingLeader.BestObjectsToKillInRange.Count && NumberOfCopiesMadeForList < MAX_ITEMS_TO_COPY; ListCopyingIndex++ )
                    {
                        fgObject.BestObjectsToKillInRange.Add( TargettingLeader.BestObjectsToKillInRange[ListCopyingIndex] );
                        NumberOfCopiesMadeForList++;
                    }
                    for ( ListCopyingIndex = 0; //then we pickup at the beginning of the list
                          ListCopyingIndex < TargettingLeader.AggregateTargettingRollAmount_InRange && NumberOfCopiesMadeForList < MAX_ITEMS_TO_COPY; ListCopyingIndex++ )
                    {
                        fgObject.BestObjectsToKillInRange.Add( TargettingLeader.BestObjectsToKillInRange[ListCopyingIndex] );
                        NumberOfCopiesMadeForList++;
                    }
                }
                #endregion copy In Range list

                //We only want to use the in range list when it holds enough members, else they could end up idle when
                //     in range was short and all was not. In that case, use the full list.
                if ( fgObject.BestObjectsToKillInRange.Count < 50 &&
                     fgObject.BestObjectsToKillAll.Count > fgObject.BestObjectsToKillInRange.Count )
                    fgObject.BestObjectsToKillWorking = fgObject.BestObjectsToKillAll;
                else
                    fgObject.BestObjectsToKillWorking = fgObject.BestObjectsToKillInRange;

                fgObject.LastAggregateTargetCopyGameSecond = Game.Instance.GameSecond;

                // Moves the subscription: the old leader's count drops before the new one's rises,
                // so switching leaders leaves both counts correct.
                if ( fgObject.AggregateTargettingDataSource != null )
                    fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
                fgObject.AggregateTargettingDataSource = TargettingLeader;
                fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount++;

                return true;
                #endregion Do the work on the copy
            }
            else
            {
                // No leader found, or fgObject is its own leader; any old link is dropped and the
                // caller searches normally.
                if ( fgObject.AggregateTargettingDataSource != null )
                    fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
                fgObject.AggregateTargettingDataSource = null;

                return false;
            }
        }

    }
}
