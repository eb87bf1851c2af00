/*
 * Merges nearby foreground objects that share a far-zoom icon into icon groups, so each cluster is
 * drawn as one icon with a majority border color and one health bar. All state is static and
 * carried between frames. Groups are pooled and also listed per icon for distance lookups, and
 * each object remembers its WorkingIconGroup so it can stay put while it remains close to the
 * group leader. ResetIconGroupDataForNextCycle discards every group on a view change,
 * UpdateIconGroups assigns objects, GetSelectionCountsByAllegiance prunes groups and recomputes
 * their data, and the two render methods draw icons and health bars. The debug stopwatch is
 * started in the reset method and read in RenderIconGroupHealthBars.
 */
using System;
using System.Collections.Generic;

public static class
    FarZoomIconCombination
{
    /// <summary>
    /// Minimum spacing, in game seconds, between frames that also group objects which did not
    /// render. See the check at the end of ResetIconGroupDataForNextCycle.
    /// </summary>
    private const int SECONDS_THRESHOLD_FOR_INCLUSION_OF_ALL_ON_PLANET = 3;
    
    /// <summary>
    /// These fields hold the previous frame's planet, zoom, grouping distance, viewport center and
    /// visibility. Any difference at reset throws away all groups.
    /// </summary>
    private static int
        idOfPlanetLastRendered = -1;

    private static FInt
        zoomLevelAtLastCycle = Mat.Zero;

    private static int
        lastIconGroupingDistance = 0,
        lastViewPortCenterX = 0,
        lastViewPortCenterY = 0;

    private static FoWVisibilityType
        lastVisibility = FoWVisibilityType.WormholesOnly;

    /// <summary>
    /// ignoreWorkingIconGroupsForThisCycle starts true and is set again on every full reset. The
    /// first UpdateIconGroups after a reset therefore rebuilds groups from scratch instead of
    /// keeping old membership.
    /// </summary>
    private static bool
        ignoreWorkingIconGroupsForThisCycle = true,
        iconGroupLeaderHasDiedRecently = false,
        IncludeAllOnPlanetInGroupComputation = false;

    private static int
        gameSecondOfLastInclusionOfAllOnPlanet = 0;

    /// <summary>
    /// Every live group, in creation order. The counting and render methods walk this list.
    /// </summary>
    private static List<IconGroup>
        CurrentWorkingIconGroups = new List<IconGroup>();
    
    /// <summary>
    /// The same groups indexed by the leader's far-zoom icon, so an object is only compared with
    /// groups that draw its icon. A reset empties the lists but keeps the dictionary keys.
    /// </summary>
    private static Dictionary<FarZoomIcon, List<IconGroup>>
        WorkingIconGroupLists = new Dictionary<FarZoomIcon, List<IconGroup>>();

    private static IconGroupAllocationPool
        iconGroupPool = new IconGroupAllocationPool();

    private static BorderColorCounter
        BorderColorCounter = new BorderColorCounter();

    private static bool
        UseIconCombinationDebugMode = false;

    /// <summary>
    /// The counters and timers below change only while UseIconCombinationDebugMode is set. Their
    /// values are written to DebugText at the next reset.
    /// </summary>
    private static int
        SkippedIcons = 0,
        IconsForWhichNoGroupRecalculationWasNecessary = 0;

    private static System.Diagnostics.Stopwatch
        IconCombinationStopwatch = null;

    private static long
        IconCombinationLastTimeConsumed = 0,
        IconCombinationTotalTimeConsumed = 0,
        IconCombinationRecentTotalTimeConsumed = 0;

    /// <summary>
    /// The recent time total is cleared after this many further calls; see the end of
    /// RenderIconGroupHealthBars.
    /// </summary>
    private static int
        IconCombinationIterationsSinceRecentTotalLastCleared = 0,
        IconCombinationIterationsBetweenRecentTotalClears = 20;

    private static int
        IconCombinationTotalRefreshes = 0;

    /// <summary>
    /// Only empties the pool of released groups. Live groups and the per-icon lists are left as
    /// they are.
    /// </summary>
    public static void
        ClearAll()
    {
        iconGroupPool.ClearAll();
    }

    /// <summary>
    /// Debug listing with one string per per-icon list, made of the distinct object types of each
    /// group. Commas separate types both within and between groups, so a type shared by two groups
    /// appears twice.
    /// </summary>
    private static List<string> DebugOnly_WorkingIconGroupListTypes
    {
        get
        {
            List<string> result = new List<string>();
            foreach (List<IconGroup> lastGroup in WorkingIconGroupLists.Values)
            {
                string newString = string.Empty;
                foreach (IconGroup iconGroup in lastGroup)
                {
                    List<ForegroundObjectType> objTypes = new List<ForegroundObjectType>();
                    foreach (ForegroundObject fgObject in iconGroup.FGObjectCollection)
                    {
                        if (!objTypes.Contains(fgObject.Type))
                        {
                            objTypes.Add(fgObject.Type);
                        }
                    }
                    foreach (ForegroundObjectType objType in objTypes)
                    {
                        if (newString == string.Empty)
                        {
                            newString += objType.ToString();
                        }
                        else
                        {
                            newString += ("," + objType.ToString());
                        }
                    }
                }
                result.Add(newString);
            }
            return result;
        }
    }
    public static void
        ResetIconGroupDataForNextCycle(int currentPlanetNumber)
    {
        // The debug text reports the previous frame's counts and times before the counters are
        // zeroed and the stopwatch restarted.
        if (UseIconCombinationDebugMode)
        {
            Game.Instance.DebugText = "\n\n\nIconGrouping_SkippedIcons: " + FarZoomIconCombination.SkippedIcons.ToString()
            + "\nIconGrouping_IconsForWhichNoGroupRecalculationWasNecessary: " + FarZoomIconCombination.IconsForWhichNoGroupRecalculationWasNecessary.ToString()
            + "\nIconGrouping_ZoomLevelAtLastCycle: " + FarZoomIconCombination.zoomLevelAtLastCycle.ToDoubleNonSim().ToString()
            + "\nIconGrouping_Direct3DWrapper_Zoom: " + Game.Instance.Zoom.ToDoubleNonSim().ToString() + "\nIconGrouping_IconCombinationTotalRefreshes: "
            + FarZoomIconCombination.IconCombinationTotalRefreshes.ToString()
            + "\nIconGroups: " + CurrentWorkingIconGroups.Count + "\nIconGrouping_Last/RecentTotal Time: "
            + IconCombinationLastTimeConsumed + "/" + IconCombinationRecentTotalTimeConsumed + "\nIconGrouping_Total Time: " + IconCombinationTotalTimeConsumed;

            if (IconCombinationStopwatch == null)
            {
                IconCombinationStopwatch = new System.Diagnostics.Stopwatch();
            }
            IconCombinationStopwatch.Reset();
            IconCombinationStopwatch.Start();

            FarZoomIconCombination.SkippedIcons = 0;
            FarZoomIconCombination.IconsForWhichNoGroupRecalculationWasNecessary = 0;
        }

        // A full reset happens on any change of planet, zoom, viewport center, grouping distance
        // or visibility, or when the leader-died flag is set. Otherwise groups survive into this
        // frame.
        if (FarZoomIconCombination.idOfPlanetLastRendered != currentPlanetNumber || FarZoomIconCombination.zoomLevelAtLastCycle != Game.Instance.Zoom
            || FarZoomIconCombination.lastViewPortCenterX != Game.Instance.ViewportCenterX || FarZoomIconCombination.lastViewPortCenterY != Game.Instance.ViewportCenterY
            || FarZoomIconCombination.lastIconGroupingDistance != Game.Instance.GameSettings.IconGroupingDistance || FarZoomIconCombination.lastVisibility != Game.Instance.currentVis
            || FarZoomIconCombination.iconGroupLeaderHasDiedRecently)
        {
            foreach (List<IconGroup> wList in WorkingIconGroupLists.Values)
            {
                wList.Clear();
            }
            foreach (IconGroup iconGroup in FarZoomIconCombination.CurrentWorkingIconGroups)
            {
                // Groups that have members are released with their members' back-references
                // cleared. Release does not remove a group from CurrentWorkingIconGroups, so the
                // list is cleared afterwards.
                iconGroupPool.Release(iconGroup, (iconGroup.FGObjectCollection.Count != 0));
            }
            CurrentWorkingIconGroups.Clear();
            FarZoomIconCombination.ignoreWorkingIconGroupsForThisCycle = true;
            FarZoomIconCombination.idOfPlanetLastRendered = currentPlanetNumber;
            FarZoomIconCombination.IconCombinationTotalRefreshes++;
        }
        // The snapshot is taken on every call, whether or not a reset happened, so the next call
        // compares against this frame.
        FarZoomIconCombination.zoomLevelAtLastCycle = Game.Instance.Zoom;
        FarZoomIconCombination.lastIconGroupingDistance = Game.Instance.GameSettings.IconGroupingDistance;
        FarZoomIconCombination.lastViewPortCenterX = Game.Instance.ViewportCenterX;
        FarZoomIconCombination.lastViewPortCenterY = Game.Instance.ViewportCenterY;
        FarZoomIconCombination.lastVisibility = Game.Instance.currentVis;
        FarZoomIconCombination.iconGroupLeaderHasDiedRecently = false;

        FarZoomIconCombination.IncludeAllOnPlanetInGroupComputation = false;
        // The test is a strict less-than. With the last inclusion at second 10, second 13 gives 13
        // < 13 (false) and second 14 includes all, so this happens at most once every 4 game
        // seconds.
        if (FarZoomIconCombination.gameSecondOfLastInclusionOfAllOnPlanet + SECONDS_THRESHOLD_FOR_INCLUSION_OF_ALL_ON_PLANET < Game.Instance.GameSecond)
        {
            FarZoomIconCombination.gameSecondOfLastInclusionOfAllOnPlanet = Game.Instance.GameSecond;
            FarZoomIconCombination.IncludeAllOnPlanetInGroupComputation = true;
        }
    }

    public static void
        UpdateIconGroups(List<ForegroundObject>[] fgObjects)
    {
        //group ships which are similar together into groups - meaning, the same icon, approximate size, etc - and also similar to their last group this cycle
        List<IconGroup> workingIconGroupList = null;
        // fgObjects is an array of object lists. Every list is processed the same way, and all of
        // them share one set of groups.
        for (int loopized = 0; loopized < fgObjects.Length; loopized++)
        {
            List<ForegroundObject> fgObjectList = fgObjects[loopized];
            for(int index = 0; index < fgObjectList.Count; index++)
            {
                ForegroundObject fgObject = fgObjectList[index];
                // Removed or dead objects are skipped but keep whatever WorkingIconGroup they had.
                // GetSelectionCountsByAllegiance later drops any group whose leader is in this
                // state.
                if (fgObject.ToBeRemoved || fgObject.Health == 0)
                {
                    continue;
                }
                // Objects that did not render join groups only on the periodic frames where
                // IncludeAllOnPlanetInGroupComputation is set.
                if (!fgObject.DidRender && !IncludeAllOnPlanetInGroupComputation)
                {
                    continue;
                }

                // An object without an icon gets one assigned here. If it still has none, it stays
                // ungrouped and this code never draws it.
                if (fgObject.CurrentFarZoomIcon == null)
                {
                    fgObject.SetFarZoomIcon();
                    if (fgObject.CurrentFarZoomIcon == null)
                    {
                        continue;
                    }
                }
                if (ignoreWorkingIconGroupsForThisCycle)
                {
                    fgObject.WorkingIconGroup = null;
                }
                else
                {
                    if (fgObject.WorkingIconGroup != null)
                    {
                        // Manhattan screen distance to the group leader: a leader at (100,100) and
                        // an object at (103,96) give 3 + 4 = 7. Below
                        // IconGroupingLeaveGroupThreshold, the object keeps its group without any
                        // search.
                        int distance = Math.Abs(fgObject.WorkingIconGroup.FirstFGObject.WorkingScreenCenter.X - fgObject.WorkingScreenCenter.X)
                            + Math.Abs(fgObject.WorkingIconGroup.FirstFGObject.WorkingScreenCenter.Y - fgObject.WorkingScreenCenter.Y);
                        if (distance < Game.Instance.GameSettings.IconGroupingLeaveGroupThreshold)
                        {
                            bool HasGroupJustBeenRecalculated = false;
                            if (!HasGroupJustBeenRecalculated && FarZoomIconCombination.UseIconCombinationDebugMode)
                            {
                                FarZoomIconCombination.IconsForWhichNoGroupRecalculationWasNecessary++;
                            }
                            // The stay path only bumps the count, because the object is already in
                            // FGObjectCollection from an earlier frame.
                            fgObject.WorkingIconGroup.NumberOfShipsRepresented++;
                            continue;
                        }
                        else
                        {
                            // The object is too far from its leader, so it leaves the group and is
                            // placed again below, possibly founding a new group.
                            fgObject.WorkingIconGroup.FGObjectCollection.Remove(fgObject);
                            fgObject.WorkingIconGroup = null;
                        }
                    }
                }
                IconGroup assignedIconGroup = null;
                // Objects whose unit data forbids grouping skip the search and always found a
                // group of their own.
                if (!fgObject.UnitData.CannotBePlacedInIconGroup && FarZoomIconCombination.WorkingIconGroupLists.ContainsKey(fgObject.CurrentFarZoomIcon))
                {
                    workingIconGroupList = FarZoomIconCombination.WorkingIconGroupLists[fgObject.CurrentFarZoomIcon];
                    // The first match in list order wins, and IconGroupingDistance is measured to
                    // the leader, not to the group center. Membership therefore depends on the
                    // order in which objects are visited.
                    for (int subIndex = 0; subIndex < workingIconGroupList.Count; subIndex++)
                    {
                        IconGroup iconGroup = workingIconGroupList[subIndex];
                        int distance = Math.Abs(iconGroup.FirstFGObject.WorkingScreenCenter.X - fgObject.WorkingScreenCenter.X) + Math.Abs(iconGroup.FirstFGObject.WorkingScreenCenter.Y - fgObject.WorkingScreenCenter.Y);
                        if (distance < Game.Instance.GameSettings.IconGroupingDistance)
                        {
                            assignedIconGroup = iconGroup;
                            break;
                        }
                    }
                }
                if (assignedIconGroup == null)
                {
                    // With no match, a pooled group is taken and this object becomes its leader.
                    // The leader is the reference point for later distance checks.
                    assignedIconGroup = iconGroupPool.GetNextFreeItem();
                    assignedIconGroup.FirstFGObject = fgObject;
                    FarZoomIconCombination.CurrentWorkingIconGroups.Add(assignedIconGroup);
                    if (!FarZoomIconCombination.WorkingIconGroupLists.ContainsKey(fgObject.CurrentFarZoomIcon))
                    {
                        FarZoomIconCombination.WorkingIconGroupLists[fgObject.CurrentFarZoomIcon] = new List<IconGroup>();
                    }
                    FarZoomIconCombination.WorkingIconGroupLists[fgObject.CurrentFarZoomIcon].Add(assignedIconGroup);
                }
                else
                {
                    if (FarZoomIconCombination.UseIconCombinationDebugMode)
                    {
                        FarZoomIconCombination.SkippedIcons++;
                    }
                }
                // Both new and joined groups get the member, the back-reference and the count.
                // NumberOfShipsRepresented is zeroed each frame in GetSelectionCountsByAllegiance,
                // so it counts this frame's assignments.
                assignedIconGroup.FGObjectCollection.Add(fgObject);
                fgObject.WorkingIconGroup = assignedIconGroup;
                assignedIconGroup.NumberOfShipsRepresented++;
            }
        }
        // From here on, membership carries over between frames until the next full reset.
        FarZoomIconCombination.ignoreWorkingIconGroupsForThisCycle = false;
    }

    /// <summary>
    /// Besides the selection tallies, this prunes groups and recomputes each group's center,
    /// rendered count, detectability, majority border color, lowest-health member and cursor hover.
    /// The tallies are only added when selectionRectangleCheck is true.
    /// </summary>
    public static void
        GetSelectionCountsByAllegiance(bool selectionRectangleCheck)
    {
        for (int index = 0; index < CurrentWorkingIconGroups.Count; index++)
        {
            IconGroup iconGroup = CurrentWorkingIconGroups[index];
            // A group untouched by the last UpdateIconGroups has a zero count. That group, or any
            // group with a removed or dead leader or no members, is removed from both lists and
            // pooled. index steps back so the following group is not skipped.
            if (iconGroup.NumberOfShipsRepresented == 0 || iconGroup.FirstFGObject.ToBeRemoved || iconGroup.FirstFGObject.Health == 0 || iconGroup.FGObjectCollection.Count == 0)
            {
                CurrentWorkingIconGroups.RemoveAt(index);
                index--;
                WorkingIconGroupLists[iconGroup.FirstFGObject.CurrentFarZoomIcon].Remove(iconGroup);
                iconGroupPool.Release(iconGroup, (iconGroup.FGObjectCollection.Count != 0));
                continue;
            }
            // Reset so the next UpdateIconGroups counts afresh.
            iconGroup.NumberOfShipsRepresented = 0;
            ForegroundObject fgObject;

            int localWorkingGameCenterX = 0;
            int localWorkingGameCenterY = 0;
            int localScreenCenterX = 0;
            int localScreenCenterY = 0;


            iconGroup.NumberOfShipsRendered = 0;
            iconGroup.FGObjectWithLowestHealthPercent = null;
            BorderColorCounter.ResetCount();
            iconGroup.MajoritySerializedBorderColor = ColorMath.TransparentSerialized;
            iconGroup.IsDetectable = false;
            for (int subIndex = 0; subIndex < iconGroup.FGObjectCollection.Count; subIndex++)
            {
                fgObject = iconGroup.FGObjectCollection[subIndex];
                if (!fgObject.DidRender)
                {
                    continue;
                }
                // A member counts when the leader is on the local player's team or the member is
                // not fully cloaked. Fully cloaked members of other teams are left out of the
                // center, the count and the border color.
                if (Player.AreSameTeam(iconGroup.FirstFGObject.PlayerNumber, Game.Instance.LocalPlayerNumber) || fgObject.CloakingLevel != CloakingLevel.Full)
                {
                    iconGroup.IsDetectable = true;
                }
                else
                {
                    continue;
                }
                iconGroup.NumberOfShipsRendered++;


                // These are sums for the average center. With two counted members at screen X 100
                // and 103, the center X is 203 / 2 = 101 by integer division.
                localScreenCenterX += fgObject.WorkingScreenCenter.X;
                localScreenCenterY += fgObject.WorkingScreenCenter.Y;
                localWorkingGameCenterX += fgObject.LocationCenter.X;
                localWorkingGameCenterY += fgObject.LocationCenter.Y;


                BorderColorCounter.IncrementCountForColor(fgObject.CalculateBorderColor());
                // A member replaces the current lowest only when it is more than 5 points lower.
                // Against 50, a 44 replaces it (49 < 50), but a 45 does not (50 < 50 is false).
                if (fgObject.Health != 0 && (iconGroup.FGObjectWithLowestHealthPercent == null || fgObject.HealthPercentAsInteger + 5 < iconGroup.FGObjectWithLowestHealthPercent.HealthPercentAsInteger))
                {
                    iconGroup.FGObjectWithLowestHealthPercent = fgObject;
                }
            }
            iconGroup.MajoritySerializedBorderColor = BorderColorCounter.GetColorWithHighestCount();
            
            // With no counted members, the centers from the previous frame are kept.
            if (iconGroup.NumberOfShipsRendered > 0)
            {
                iconGroup.WorkingScreenCoordinatesCenter =  ZenmevelPoint.Create(localScreenCenterX / iconGroup.NumberOfShipsRendered, localScreenCenterY / iconGroup.NumberOfShipsRendered);
                iconGroup.WorkingGameCoordinatesCenter = ZenmevelPoint.Create(localWorkingGameCenterX / iconGroup.NumberOfShipsRendered, localWorkingGameCenterY / iconGroup.NumberOfShipsRendered);



            }
            // Selection rectangle
            if (selectionRectangleCheck && Mat.RectIntersectsCircle(Game.Instance.SelectionRectangle, iconGroup.WorkingGameCoordinatesCenter, iconGroup.FirstFGObject.UnitData.LoneUnitRadius))
            {
                // Each tally adds the group's rendered count to the Game.Instance totals. Minor
                // factions are sorted by stance; others by owner, in the order local player,
                // teammates, then other teams that are not fully cloaked. Units with AttackPower
                // above 0 also add to the matching military total.
                if (iconGroup.FirstFGObject.ActionStatus == ActionStatus.MinorFaction)
                {
                    switch (iconGroup.FirstFGObject.UnitData.MinorFactionStance)
                    {
                        case MinorFactionStance.EnemyToAll:
                        case MinorFactionStance.AIAlly:
                            Game.Instance.SelectionRectangleAllEnemy = Game.Instance.SelectionRectangleAllEnemy + iconGroup.NumberOfShipsRendered;
                            if (iconGroup.FirstFGObject.UnitData.AttackPower > 0)
                            {
                                Game.Instance.SelectionRectangleMilitaryEnemy = Game.Instance.SelectionRectangleMilitaryEnemy + iconGroup.NumberOfShipsRendered;
                            }
                            break;
                        case MinorFactionStance.PlayerAlly:
                        case MinorFactionStance.AllyToAll:
                            Game.Instance.SelectionRectangleAllAllied = Game.Instance.SelectionRectangleAllAllied + iconGroup.NumberOfShipsRendered;
                            if (iconGroup.FirstFGObject.UnitData.AttackPower > 0)
                            {
                                Game.Instance.SelectionRectangleMilitaryAllied = Game.Instance.SelectionRectangleMilitaryAllied + iconGroup.NumberOfShipsRendered;
                            }
                            break;
                    }
                }
                else if (iconGroup.FirstFGObject.PlayerNumber == Game.Instance.LocalPlayerNumber)
                {
                    Game.Instance.SelectionRectangleAllMy = Game.Instance.SelectionRectangleAllMy + iconGroup.NumberOfShipsRendered;
                    if (iconGroup.FirstFGObject.UnitData.AttackPower > 0)
                    {
                        Game.Instance.SelectionRectangleMilitaryMy = Game.Instance.SelectionRectangleMilitaryMy + iconGroup.NumberOfShipsRendered;
                    }
                }
                else if (Player.AreSameTeam(iconGroup.FirstFGObject.PlayerNumber, Game.Instance.LocalPlayerNumber))
                {
                    Game.Instance.SelectionRectangleAllAllied = Game.Instance.SelectionRectangleAllAllied + iconGroup.NumberOfShipsRendered;
                    if (iconGroup.FirstFGObject.UnitData.AttackPower > 0)
                    {
                        Game.Instance.SelectionRectangleMilitaryAllied = Game.Instance.SelectionRectangleMilitaryAllied + iconGroup.NumberOfShipsRendered;
                    }
                }
                else if (iconGroup.FirstFGObject.CloakingLevel != CloakingLevel.Full)
                {
                    Game.Instance.SelectionRectangleAllEnemy = Game.Instance.SelectionRectangleAllEnemy + iconGroup.NumberOfShipsRendered;
                    if (iconGroup.FirstFGObject.UnitData.AttackPower > 0)
                    {
                        Game.Instance.SelectionRectangleMilitaryEnemy = Game.Instance.SelectionRectangleMilitaryEnemy + iconGroup.NumberOfShipsRendered;
                    }
                }
            }
            if (iconGroup.IsDetectable)
            {
                // Hover uses the leader's far-zoom image half size as the radius around the
                // group's screen center. A later group under the cursor overwrites the
                // objectWithCursorOver set by an earlier one.
                int halfSize = iconGroup.FirstFGObject.Animator.FarZoomImage.ImageHalfSize;
                iconGroup.FirstFGObject.CursorIsOver = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.ScreenPoint, iconGroup.WorkingScreenCoordinatesCenter, halfSize) <= halfSize;
                if (iconGroup.FirstFGObject.CursorIsOver)
                {
                    Game.Instance.objectWithCursorOver = iconGroup.FirstFGObject;
                }
            }
        }
    }

    public static void
        RenderIconGroups(UnityRenderer R)
    {
        // Icons are drawn under the no-zoom transform, so the screen-coordinate centers are used
        // as they are.
        Game.Instance.ApplyNoZoomTransform();
        for (int index = 0; index < CurrentWorkingIconGroups.Count; index++)
        {
            IconGroup iconGroup = CurrentWorkingIconGroups[index];
            // Only groups with counted members and a leader that rendered are drawn.
            if (iconGroup.NumberOfShipsRendered <= 0 || !iconGroup.IsDetectable)
            {
                continue;
            }
            if (iconGroup.FirstFGObject == null || !iconGroup.FirstFGObject.DidRender)
            {
                continue;
            }
            if (iconGroup.FirstFGObject.CurrentFarZoomIcon != null)
            {
                bool isLocalPlayer = Player.AreSameTeam(iconGroup.FirstFGObject.PlayerNumber, Game.Instance.LocalPlayerNumber);
                CloakingLevel CLevel = iconGroup.FirstFGObject.CloakingLevel;
                // The circle is created lazily. On the call that creates it, the stealth and
                // force-field rings are not drawn yet.
                if (iconGroup.FirstFGObject.FarZoomCircle == null)
                {
                    iconGroup.FirstFGObject.CheckFarZoomCircle();
                }
                else
                {
                    if (CLevel != CloakingLevel.None)
                    {
                        if (iconGroup.IsDetectable)
                        {
                            iconGroup.FirstFGObject.FarZoomCircle.RenderStealth(R, iconGroup.WorkingScreenCoordinatesCenter, ColorMath.White, DrawFrom.CenterScreen);
                        }
                    }
                    if (iconGroup.FirstFGObject.ProtectingForceField != null && iconGroup.IsDetectable)
                    {
                        iconGroup.FirstFGObject.FarZoomCircle.RenderForce(R, iconGroup.WorkingScreenCoordinatesCenter, ColorMath.White, DrawFrom.CenterScreen);
                    }
                }
                if(iconGroup.FirstFGObject.IsSelected && Game.Instance.IsHUDEnabled && iconGroup.FirstFGObject.FarZoomCircle != null)
                {
                    iconGroup.FirstFGObject.FarZoomCircle.Render(R, iconGroup.WorkingScreenCoordinatesCenter, ColorMath.White, true, DrawFrom.CenterScreen);
                }
                // Cloaked groups of other teams get the stealth ring but no icon, while the local
                // team's cloaked groups still get their icon.
                if (CLevel == CloakingLevel.None || isLocalPlayer)
                {
                    // Rotation applies only when the animator marks the image as rotating, minus
                    // its configured offset. Objects with the buy queue disabled are tinted gray
                    // instead of white.
                    iconGroup.FirstFGObject.CurrentFarZoomIcon.Render(R,iconGroup.WorkingScreenCoordinatesCenter.X,
                        iconGroup.WorkingScreenCoordinatesCenter.Y, iconGroup.MajoritySerializedBorderColor,
                        iconGroup.FirstFGObject.FadeInAmount, (iconGroup.FirstFGObject.Animator.FarZoomImageRotates ? iconGroup.FirstFGObject.rotationDegreesNonSim - iconGroup.FirstFGObject.Animator.FarZoomImageRotationOffsetDegrees.ToFloatNonSim() : 0.0f),
                        (iconGroup.FirstFGObject.IsBuyQueueEnabled ? ColorMath.White : ColorMath.A100Gray));
                }
            }
        }
    }

    public static void
        RenderIconGroupHealthBars(UnityRenderer R)
    {
        // Health bars are shown only under normal visibility.
        if (Game.Instance.currentVis != FoWVisibilityType.Normal)
        {
            return;
        }
        Game.Instance.ApplyNoZoomTransform();
        // Two passes call RenderHealth with true and then false, so every group's first layer is
        // drawn before any group's second layer.
        for (int index = 0; index < CurrentWorkingIconGroups.Count; index++)
        {
            IconGroup iconGroup = CurrentWorkingIconGroups[index];
            if (iconGroup.NumberOfShipsRendered <= 0 || !iconGroup.IsDetectable)
            {
                continue;
            }
            if (iconGroup.FGObjectWithLowestHealthPercent != null && iconGroup.FGObjectWithLowestHealthPercent.CurrentFarZoomIcon != null)
            {
                iconGroup.FGObjectWithLowestHealthPercent.RenderHealth(R, true);
            }
        }
        Game.Instance.ApplyNoZoomTransform();
        for (int index = 0; index < CurrentWorkingIconGroups.Count; index++)
        {
            IconGroup iconGroup = CurrentWorkingIconGroups[index];
            if (iconGroup.NumberOfShipsRendered <= 0 || !iconGroup.IsDetectable)
            {
                continue;
            }
            if (iconGroup.FGObjectWithLowestHealthPercent != null && iconGroup.FGObjectWithLowestHealthPercent.CurrentFarZoomIcon != null)
            {
                iconGroup.FGObjectWithLowestHealthPercent.RenderHealth(R, false);
            }
        }
        if (UseIconCombinationDebugMode)
        {
            // The recent total is cleared once the counter reaches 20. It therefore sums at most
            // 21 calls, including the one that cleared it.
            if (IconCombinationIterationsSinceRecentTotalLastCleared >= IconCombinationIterationsBetweenRecentTotalClears)
            {
                IconCombinationRecentTotalTimeConsumed = 0;
                IconCombinationIterationsSinceRecentTotalLastCleared = 0;
            }
            else
            {
                IconCombinationIterationsSinceRecentTotalLastCleared++;
            }
            // ElapsedMilliseconds is read before Stop and covers the time since the reset method
            // started the stopwatch.
            IconCombinationLastTimeConsumed = IconCombinationStopwatch.ElapsedMilliseconds;
            IconCombinationTotalTimeConsumed += IconCombinationLastTimeConsumed;
            IconCombinationRecentTotalTimeConsumed += IconCombinationLastTimeConsumed;
            IconCombinationStopwatch.Stop();
        }
    }

    /// <summary>
    /// Removes the object's group from both lists and pools it, which also clears its members'
    /// back-references. The object must still hold its group, and its icon must have a per-icon
    /// list.
    /// </summary>
    public static void HandleRemovalOfGroupLeader(ForegroundObject fgObject)
    {
        if(FarZoomIconCombination.CurrentWorkingIconGroups.Contains(fgObject.WorkingIconGroup))
        {
            CurrentWorkingIconGroups.Remove(fgObject.WorkingIconGroup);
        }
        if (FarZoomIconCombination.WorkingIconGroupLists[fgObject.CurrentFarZoomIcon].Contains(fgObject.WorkingIconGroup))
        {
            WorkingIconGroupLists[fgObject.CurrentFarZoomIcon].Remove(fgObject.WorkingIconGroup);
        }
        iconGroupPool.Release(fgObject.WorkingIconGroup, (fgObject.WorkingIconGroup.FGObjectCollection.Count != 0));
    }

    /// <summary>
    /// Only the membership is removed. The object's WorkingIconGroup and the group's counts are
    /// left unchanged.
    /// </summary>
    public static void HandleRemovalOfGroupNonLeader(ForegroundObject fgObject)
    {
        if(fgObject.WorkingIconGroup.FGObjectCollection.Contains(fgObject))
        {
            fgObject.WorkingIconGroup.FGObjectCollection.Remove(fgObject);
        }
    }
}
