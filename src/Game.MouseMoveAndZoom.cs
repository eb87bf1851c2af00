using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;

using UnityEngine;
using Math = System.Math;
using Convert = System.Convert;
using Type = System.Type;
using Env = System.Environment;

public partial class Game
{
    /// <summary>
    /// In the lobby this hit-tests planets under the cursor before any other check, so the bonus
    /// window updates even during GameStart. After that it returns on GameStart or UI-less runs. In
    /// galaxy view it only drags a planet. Otherwise, on a planet, it updates the selection
    /// rectangle or lets the minimap consume the event, then handles middle-button panning.
    /// </summary>
    private void MouseMove()
    {
        if (InLobby)
        {
            Planet pl = null;

            // Scans from the last planet backwards and stops at the first hit, so where hit
            // circles overlap the highest-index planet wins.
            for (int i = Instance.planets.Count - 1; i >= 0; i--)
            {
                Planet p = Instance.planets[i];
                // A planet counts as hovered when the approximate distance from the cursor to its
                // display center is at most GalaxyRadius.
                if (Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.ScreenPoint, p.DisplayOnly_EffectiveGalaxyLocationCenter, Planet.GalaxyRadius) <= Planet.GalaxyRadius)
                {
                    pl = p;
                    break;
                }
            }
            // Only a valid starting position shows its bonus ship prototype; any other hover, or
            // no hover, clears the window so a previous planet's ship is not left showing.
            if (pl != null && pl.IsValidStartingPosition)
            {
                BonusShipTypeDetailWindow.Instance.BonusShipPrototype = DatabaseContent.FgBonusPrototypes[pl.StartingBonusShipType];
            }
            else
                BonusShipTypeDetailWindow.Instance.BonusShipPrototype = null;
        }

        if (RunStatus == RunStatus.GameStart || IsUILess)
            return;

        if (ShowGalaxyView)
        {
            // All three conditions must hold: the alternate layout in use belongs to the local
            // player, a planet is being dragged, and the bind is held. The planet then follows the
            // cursor.
            if (Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer == Instance.LocalPlayerNumber)
                if (Instance.PlanetCurrentlyBeingDragged != null)
                    if (ActiveKeyBinds[(int)KeyBind.MakeMiddleMouseScrollingUseMiniMapScale])
                        Instance.PlanetCurrentlyBeingDragged.DisplayOnly_MoveAlternateLayoutPositionTo(ZenmevelMouseInput.NonGUIInstance.ScreenPoint);
        }
        else
        {
            // Without a current planet there is nothing to select or pan, so minimap and
            // middle-drag handling are skipped too.
            if (CurrentPlanet == null)
                return;

            switch (InputMode)
            {
                case InputMode.Normal:
                    // X of -1 is the cleared state set by ClearSelectionRectangle, so any other
                    // value means a drag-select is in progress and the rectangle follows the
                    // cursor.
                    if (SelectionRectangle.X != -1)
                        SetSelectionRectangleFromPoint(ZenmevelMouseInput.NonGUIInstance.ScreenPoint);
                    else if (miniMap != null)
                        if (miniMap.CheckForMouseEvent())
                        {
                            // When the minimap consumed the move, the next mouse-up is marked to
                            // be skipped and the empty-space left press is cancelled. Returning
                            // here also skips the middle-drag bookkeeping below for this call.
                            SkipNextMouseUp = true;
                            IsMouseDownLeftOnEmpty = false;
                            return;
                        }
                    break;
                default:
                    break;
            }


            //scroll if holding down middle
            if (ZenmevelMouseInput.NonGUIInstance.MiddleBeingHeldDown)
            {
                // The -1000 X marks "no previous point", so the first frame of a middle drag only
                // records the position. A drag that stays on the same pixel does nothing.
                if (lastMiddleDragPoint != ZenmevelMouseInput.NonGUIInstance.ScreenPoint
                    && lastMiddleDragPoint.X != -1000)
                {
                    if (!ActiveKeyBinds[(int)KeyBind.MakeMiddleMouseScrollingUseMiniMapScale])   //we only scroll if the galaxy view mode is not down... otherwise we scroll over on the minimap
                    {
                        // The screen delta is converted to world units and subtracted, so the map
                        // follows the mouse. Example: at Zoom 0.5, moving 10 pixels right gives 20
                        // world units, and the center X drops by 20.
                        int moveX = ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X - lastMiddleDragPoint.X;
                        int moveY = ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y - lastMiddleDragPoint.Y;
                        if (moveX != 0 || moveY != 0)
                        {
                            int toSetX = ViewportCenterX - GetWorldDistanceFromScreenDistance(moveX);
                            int toSetY = ViewportCenterY - GetWorldDistanceFromScreenDistance(moveY);
                            SetViewportCenter(toSetX, toSetY);
                        }
                    }
                    else
                        miniMap.SimulateMinimapClickFromScreenClick(ZenmevelMouseInput.NonGUIInstance.ScreenPoint, lastMiddleDragPoint);

                }
                // Recorded on every held frame so each delta is measured from the previous frame,
                // not from where the drag began.
                lastMiddleDragPoint = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;
            }
            else
                lastMiddleDragPoint = ZenmevelPoint.Create(-1000, -1000);
        }
    }
    /// <summary>
    /// Converts the cursor to world coordinates and spans it against SelectionOrigin, ordering the
    /// corners so width and height are never negative in any drag direction. Example: origin
    /// (100,50) and cursor world point (40,80) give X 40, Y 50, width 60, height 30.
    /// </summary>
    public void SetSelectionRectangleFromPoint(ZenmevelPoint P)
    {
        ZenmevelPoint end = PointFromCursor(P);
        ZenmevelPoint start = SelectionOrigin;

        int left = Math.Min(end.X, start.X);
        int right = Math.Max(end.X, start.X);
        int top = Math.Min(end.Y, start.Y);
        int bottom = Math.Max(end.Y, start.Y);

        SelectionRectangle.X = left;
        SelectionRectangle.Y = top;
        SelectionRectangle.Width = right - left;
        SelectionRectangle.Height = bottom - top;
    }
    /// <summary>
    /// A zero-size rectangle still counts as active; only the cleared state, with width and height
    /// of -1, returns false.
    /// </summary>
    public bool SelectionRectangleIsActive()
    {
        return (SelectionRectangle.Width >= 0 && SelectionRectangle.Height >= 0);
    }
    public void ClearSelectionRectangle()
    {
        // The -1 values make SelectionRectangleIsActive false and tell MouseMove that no
        // drag-select is running.
        SelectionRectangle = ZenmevelRectangle.Create(-1, -1, -1, -1);
        SelectionOrigin = ZenmevelPoint.Create(0, 0);
    }
    /// <summary>
    /// Works only while running or paused and outside galaxy view. A negative wheel delta zooms out
    /// one tick, and any other delta zooms in one tick, at the configured wheel speed.
    /// </summary>
    public void MouseWheel(float MouseWheelDelta)
    {
        if (RunStatus != RunStatus.Running && RunStatus != RunStatus.Paused)
            return;

        if (ShowGalaxyView)
            return;

        DoZoom(1, (MouseWheelDelta < 0), false, GameSettings.WheelZoomSpeed);
    }
    /// <summary>
    /// Moves Zoom by Ticks steps through zoomTable. A larger index holds a smaller Zoom value, and
    /// since world distance is screen distance divided by Zoom, a higher index shows more of the
    /// world. The table is rebuilt whenever ZoomIncrements differs from the value it was built for.
    /// </summary>
    private void DoZoom(int Ticks, bool ZoomOut, bool CenterZoom, FInt Speed)
    {
        if (zoomTable == null || lastZoomTableIncrements != Instance.GameSettings.ZoomIncrements)
        {
            //firstly, make the table
            zoomTable = new FInt[Instance.GameSettings.ZoomIncrements + 1];
            lastZoomTableIncrements = Instance.GameSettings.ZoomIncrements;
            // The table has ZoomIncrements + 1 entries split into three step sizes. Example: 29
            // increments gives a length of 30 and breakpoints 5, 10 and 15. Indices 0 to 4 use the
            // slow step, 5 to 14 the fast step, and 15 onward the fastest step.
            int breakpointsAt25PercentMark = ((zoomTable.Length) / 6);
            int breakpointsAt50PercentMark = breakpointsAt25PercentMark + breakpointsAt25PercentMark;
            int breakpointsAt75PercentMark = breakpointsAt25PercentMark + breakpointsAt25PercentMark + breakpointsAt25PercentMark;
            FInt slowZoomDivisor = (FInt.FromParts(1,0) - FInt.FromParts(0, 400)) / breakpointsAt25PercentMark;
            FInt fastZoomDivisor = (FInt.FromParts(0, 400) - FInt.FromParts(0, 150)) / (breakpointsAt50PercentMark);
            FInt faasterestZoomDivisor = (FInt.FromParts(0, 150) - FInt.FromParts(0, 8)) / (breakpointsAt75PercentMark);
            // Clamping to FInt.Smallest keeps these steps above zero when a large increment count
            // makes the division come out tiny, so the table keeps decreasing until it reaches
            // MaxZoom.
            if (fastZoomDivisor < FInt.Smallest)
                fastZoomDivisor = FInt.Smallest;
            if (faasterestZoomDivisor < FInt.Smallest)
                faasterestZoomDivisor = FInt.Smallest;
            // Each entry is stored before the step is taken, so entry 0 is exactly One. Values
            // that fall below MaxZoom, and the last two entries, are forced to MaxZoom, so the
            // table ends on a plateau.
            FInt cursor = Mat.One;
            for (int i = 0, length = zoomTable.Length; i < length; i++)
            {
                zoomTable[i] = cursor;
                if (i < breakpointsAt25PercentMark)
                    cursor -= slowZoomDivisor;
                else if (i < breakpointsAt75PercentMark)
                    cursor -= fastZoomDivisor;
                else
                    cursor -= faasterestZoomDivisor;

                //as an optimization, collapse all the very near-0 values into MaxZoom
                if (cursor < MaxZoom || i >= zoomTable.Length - 2)
                    cursor = MaxZoom;
            }
        }

        lastZoomOut = ZoomOut;
        lastZoomTime = DateTime.Now;

        #region calculate current table increment
        // Because the table descends, the first entry at or below the current effective zoom is
        // the current step. If no entry qualifies, the index stays 0.
        FInt closestTo = GetEffectiveAdditiveZoom(!ZoomOut);
        int currentTableIncrement = 0;
        for (int i = 0, length = zoomTable.Length; i < length; i++)
        {
            if (zoomTable[i] == closestTo)
            {
                currentTableIncrement = i;
                break;
            }
            else if (zoomTable[i] < closestTo)
            {
                currentTableIncrement = i;
                break;
            }
        }
        #endregion calculate current table increment

        // The minimap-scale bind doubles the tick count, and ReverseZoomSpeed flips this so the
        // doubling applies when the bind is not held. Example: one wheel tick becomes two steps.
        if (GameSettings.ReverseZoomSpeed)
        {
            if (!ActiveKeyBinds[(int)KeyBind.MakeMiddleMouseScrollingUseMiniMapScale])
                Ticks = Ticks * 2;
        }
        else
        {
            if (ActiveKeyBinds[(int)KeyBind.MakeMiddleMouseScrollingUseMiniMapScale])
                Ticks = Ticks * 2;
        }
        // Zooming out moves to a higher index, which holds a smaller zoom value. The clamp that
        // follows pins overshoots to the first or last entry.
        if (ZoomOut)
            currentTableIncrement += Ticks;
        else
            currentTableIncrement -= Ticks;

        //never overstep
        if (currentTableIncrement < 0)
            currentTableIncrement = 0;
        else if (currentTableIncrement >= zoomTable.Length)
            currentTableIncrement = zoomTable.Length - 1;

        FInt toZoom = zoomTable[currentTableIncrement];

        // At either end of the table a repeated wheel tick picks the current value again, so no
        // zoom call is made.
        if (toZoom != Zoom)
            SetZoomWithSpeed(toZoom, false, CenterZoom, Speed);
    }
    /// <summary>
    /// Screen to world conversion: divides by Zoom, truncates and adds the viewport origin.
    /// Example: Zoom 0.5, ViewportX 1000 and screen X 200 give 400 + 1000 = 1400.
    /// </summary>
    public ZenmevelPoint PointFromCursor(ZenmevelPoint P)
    {
        return PointFromCursor(P.X, P.Y);
    }
    public ZenmevelPoint PointFromCursor(int X, int Y)
    {
        return ZenmevelPoint.Create(GetWorldDistanceFromScreenDistance(X) + ViewportX,
                                 GetWorldDistanceFromScreenDistance(Y) + ViewportY);
    }
    /// <summary>
    /// Truncates through IntValue, so small screen distances at high Zoom can round to 0 world
    /// units.
    /// </summary>
    public int GetWorldDistanceFromScreenDistance(int Distance)
    {
        return ((FInt)Distance / Zoom).IntValue;
    }
    /// <summary>
    /// Inverse of PointFromCursor: subtracts the viewport origin, then multiplies by Zoom. World X
    /// 1400 with the same viewport gives (400 × 0.5) = 200. Because both directions truncate, a
    /// round trip can be off by a unit.
    /// </summary>
    public ZenmevelPoint PointToCursor(ZenmevelPoint P)
    {
        ZenmevelPoint pt = PointToCursor(P.X, P.Y);
        return ZenmevelPoint.Create(pt.X, pt.Y);
    }
    public ZenmevelPoint PointToCursor(int X, int Y)
    {
        X -= ViewportX;
        Y -= ViewportY;

        X = ((FInt)X * Zoom).IntValue;
        Y = ((FInt)Y * Zoom).IntValue;
        return ZenmevelPoint.Create(X, Y);
    }
    /// <summary>
    /// Pans at 400 screen units per second of real time, converted to world units by dividing by
    /// Zoom. Only the sign of each multiplier matters. Example: RealDeltaTime 0.05 at Zoom 0.5
    /// gives 20 / 0.5 = 40 world units per call, or 80 with the doubling bind.
    /// </summary>
    public void KeyScroll(int XMultiplier, int YMultiplier)
    {
        if (RunStatus != RunStatus.Running && RunStatus != RunStatus.Paused)
            return;

        int Speed = (FInt.CreateFromDoubleNonSim(400f * Instance.RealDeltaTime) / Zoom).IntValue;
        if (GameSettings.ReversePanSpeed)
        {
            if (!ActiveKeyBinds[(int)KeyBind.MakeMiddleMouseScrollingUseMiniMapScale])
                Speed = Speed * 2;
        }
        else
        {
            if (ActiveKeyBinds[(int)KeyBind.MakeMiddleMouseScrollingUseMiniMapScale])
                Speed = Speed * 2;
        }
        int newCenterX = ViewportCenterX;
        int newCenterY = ViewportCenterY;

        if (XMultiplier < 0)
            newCenterX = newCenterX - Speed;
        else if (XMultiplier > 0)
            newCenterX = newCenterX + Speed;

        if (YMultiplier < 0)
            newCenterY = newCenterY - Speed;
        else if (YMultiplier > 0)
            newCenterY = newCenterY + Speed;

        // Skips the viewport update when both multipliers are 0 or the speed truncated to 0.
        if (newCenterX != ViewportCenterX || newCenterY != ViewportCenterY)
            SetViewportCenter(newCenterX, newCenterY);
    }
    public void ButtonDownFirst(KeyBind Key)
    {
    }
	/// <summary>
	/// Maps 0 to 9 onto the priority button fields; any other numeral yields null.
	/// </summary>
	public GameSmallButton GetPriorityButtonByNumeral(int Numeral)
	{
		switch(Numeral)
		{
			case 0: return priority0;
			case 1: return priority1;
			case 2: return priority2;
			case 3: return priority3;
			case 4: return priority4;
			case 5: return priority5;
			case 6: return priority6;
			case 7: return priority7;
			case 8: return priority8;
			case 9: return priority9;
            default: return null;
		}
	}
    
    /// <summary>
    /// The anchor is the first selected object in Objects, found before any clearing or sorting.
    /// The method then either selects the whole group or advances to the next object after the
    /// anchor by FGObjectNumber, optionally centering on the result. Objects is sorted in place, so
    /// the caller's list order changes.
    /// </summary>
    public void GotoNextSelectedFromGroup(List<ForegroundObject> Objects, List<ForegroundObject> AllObjects, bool SelectAll, bool AddToSelection, bool CenterViewPort, bool FilterSelection)
    {
        ForegroundObject mostRecentlySelected = null;
        foreach (ForegroundObject go in Objects)
        {
            if (go.IsSelected)
            {
                mostRecentlySelected = go;
                break;
            }
        }

        // Clearing runs over AllObjects after the anchor was found, so the anchor still marks the
        // position even though it is no longer selected.
        if (!AddToSelection)
        {
            //firstly, reset all
            foreach (ForegroundObject go in AllObjects)
            {
                if (go.IsSelected)
                    go.IsSelected = false;
            }
        }

        // Selecting all skips the cycling. Filtering and centering then use the whole group.
        if (SelectAll)
        {
            foreach (ForegroundObject go in Objects)
            {
                go.IsSelected = true;
            }
            if (FilterSelection)
                FilterNewSelection(Objects, false);
            if (CenterViewPort)
                SetViewportCenteredOnSelectedUnits();
            return;
        }

        Objects.Sort(delegate(ForegroundObject s1, ForegroundObject s2)
        {
            return s1.FGObjectNumber.CompareTo(s2.FGObjectNumber);
        });
        //start on a new unit?

        ForegroundObject toSelect = null;
        // With numbers 3, 7 and 9 and anchor 7, this picks 9. With anchor 9 nothing follows, so
        // the code wraps to 3. With no anchor, havePassed never turns true and the first object is
        // chosen.
        bool havePassed = false;
        foreach (ForegroundObject go in Objects)
        {
            if (go == mostRecentlySelected)
                havePassed = true;
            else if (havePassed)
            {
                toSelect = go;
                break;
            }
        }
        if (toSelect == null && Objects.Count > 0)
            toSelect = Objects[0];
        if (toSelect != null)
        {
            toSelect.IsSelected = true;
            if (CenterViewPort)
                SetViewportCenter(toSelect.LocationCenter.X, toSelect.LocationCenter.Y);
        }
    }

    /// <summary>
    /// Cycles the camera, not the selection. The anchor is the on-screen object nearest the
    /// viewport center, and the viewport is centered on the next object after it in a number, X, Y
    /// order, wrapping to the first. With nothing on screen the anchor is null and the first object
    /// is used.
    /// </summary>
    public void GotoNextOnScreenFromGroup(List<ForegroundObject> Objects)
    {
        int x2 = ViewportX + ViewportWidth;
        int y2 = ViewportY + ViewportHeight;
        // The reused list is cleared each call, so it holds only the objects found visible this
        // time.
        oldOnScreenFGList.Clear();
        ZenmevelRectangle r;
        foreach (ForegroundObject go in Objects)
        {
            r = go.CalculateDisplayBounds();

            // An inclusive overlap test against the viewport, so bounds that only touch an edge
            // still count as on screen.
            if (r.Right >= ViewportX &&
                r.Bottom >= ViewportY &&
                r.X <= x2 &&
                r.Y <= y2)
            {
                oldOnScreenFGList.Add(go);
            }
        }
        ForegroundObject mostRecentlySelected = null;

        // A lone on-screen object is the anchor directly, without any distance computation.
        if (oldOnScreenFGList.Count == 1)
            mostRecentlySelected = oldOnScreenFGList[0];
        else
            foreach (ForegroundObject go in oldOnScreenFGList)
            {
                // The distance is cached on the object. Because the comparison is strict, ties
                // keep the earlier object in list order.
                go.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(go.LocationCenter,
                                                                         ZenmevelPoint.Create(ViewportCenterX, ViewportCenterY),
                                                                         -1); //do not use the galaxy radius opt here, we want to get exact!
                if (mostRecentlySelected == null)
                    mostRecentlySelected = go;
                else
                    if (go.WorkingDistance < mostRecentlySelected.WorkingDistance)
                        mostRecentlySelected = go;
            }

        // The X and Y tie-breaks give objects with the same number a stable, repeatable cycling
        // order.
        Objects.Sort(delegate(ForegroundObject s1, ForegroundObject s2)
        {
            int retVal = s1.FGObjectNumber.CompareTo(s2.FGObjectNumber);
            if (retVal == 0)
            {
                retVal = s1.LocationCenter.X.CompareTo(s2.LocationCenter.X);
                if (retVal == 0)
                    retVal = s1.LocationCenter.Y.CompareTo(s2.LocationCenter.Y);
            }
            return retVal;
        });
        //start on a new unit?
        ForegroundObject toSelect = null;
        bool havePassed = false;
        foreach (ForegroundObject go in Objects)
        {
            if (go == mostRecentlySelected)
                havePassed = true;
            else if (havePassed)
            {
                toSelect = go;
                break;
            }
        }
        if (toSelect == null && Objects.Count > 0)
            toSelect = Objects[0];
        if (toSelect != null)
            SetViewportCenter(toSelect.LocationCenter.X, toSelect.LocationCenter.Y);
    }
    /// <summary>
    /// Same cycling as the ForegroundObject overload, using its own reused list. Here the order is
    /// by X, then Y only.
    /// </summary>
    public void GotoNextOnScreenFromGroup(List<OtherObject> Objects)
    {
        int x2 = ViewportX + ViewportWidth;
        int y2 = ViewportY + ViewportHeight;
        oldOnScreenOtherList.Clear();
        ZenmevelRectangle r;
        foreach (OtherObject go in Objects)
        {
            r = go.CalculateDisplayBounds();

            if (r.Right >= ViewportX &&
                r.Bottom >= ViewportY &&
                r.X <= x2 &&
                r.Y <= y2)
            {
                oldOnScreenOtherList.Add(go);
            }
        }
        OtherObject mostRecentlySelected = null;

        if (oldOnScreenOtherList.Count == 1)
            mostRecentlySelected = oldOnScreenOtherList[0];
        else
            foreach (OtherObject go in oldOnScreenOtherList)
            {
                go.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(go.LocationCenter,
                                                                         ZenmevelPoint.Create(ViewportCenterX, ViewportCenterY),
                                                                         -1); //do not use the galaxy radius opt here, we want to get exact!
                if (mostRecentlySelected == null)
                    mostRecentlySelected = go;
                else
                    if (go.WorkingDistance < mostRecentlySelected.WorkingDistance)
                        mostRecentlySelected = go;
            }

        Objects.Sort(delegate(OtherObject s1, OtherObject s2)
        {
            int retVal = s1.LocationCenter.X.CompareTo(s2.LocationCenter.X);
            if (retVal == 0)
                retVal = s1.LocationCenter.Y.CompareTo(s2.LocationCenter.Y);
            return retVal;
        });
        //start on a new unit?
        OtherObject toSelect = null;
        bool havePassed = false;
        foreach (OtherObject go in Objects)
        {
            if (go == mostRecentlySelected)
                havePassed = true;
            else if (havePassed)
            {
                toSelect = go;
                break;
            }
        }
        if (toSelect == null && Objects.Count > 0)
            toSelect = Objects[0];
        if (toSelect != null)
            SetViewportCenter(toSelect.LocationCenter.X, toSelect.LocationCenter.Y);
    }
    private void StartExportUnitRelativeChart(bool ForceFullExport)
    {
        RelativeStrengthsSameLevel = !ForceFullExport;

        UnitRelativeStrengthResults.Clear();
        UnitTypesForExportCount = 0;
        this.OverallShipCap = 100;
        IsExportingUnitRelativeChart = true;
        foreach (Player player in players)
			player.ResetUnitTypes();

        UnitTypesNumberOfCores = Env.ProcessorCount;
        if (UnitTypesNumberOfCores < 1)
            UnitTypesNumberOfCores = 0;
        if (!IsUILess)
            UnitTypesNumberOfCores = 0;

        if (UnitTypesCoreIndex <= 0)
        {
            // Admissible types are not omitted from the export, are their own simulation type,
            // have positive attack power and are never a minor faction.
            List<ForegroundUnitType> admissable = new List<ForegroundUnitType>();
            foreach (ForegroundUnitType unitType in players[0].UnitTypes.Values)
            {
                if (unitType.IsOmittedFromAttackStrengthExport)
                    continue;
                if (unitType.SimulationType != unitType.Type)
                    continue;
                if (unitType.AttackPower <= 0)
                    continue;
                if (unitType.MinorFactionStance != MinorFactionStance.NeverAMinorFaction)
                    continue;
                admissable.Add(unitType);
            }
            // Sorting by short name, then by type name, makes the pair order, and so the file
            // split, deterministic.
            admissable.Sort(
                delegate(ForegroundUnitType r1, ForegroundUnitType r2)
                {
                    int retVal = r1.ShortName.CompareTo(r2.ShortName);
                    if (retVal == 0)
                        retVal = r1.Type.ToString().CompareTo(r2.Type.ToString());
                    return retVal;
                }
            );

            if (IsUILess && UnitTypesNumberOfCores > 1 && admissable.Count > 0)
            {
                List<string> units = new List<string>();
                foreach (ForegroundUnitType unit1 in admissable)
                    foreach (ForegroundUnitType unit2 in admissable)
                    {
                        // Keeping only pairs where unit2's type number is at most unit1's lists
                        // each unordered pair once, plus self-pairs.
                        if ((int)unit2.Type > (int)unit1.Type)
                            continue;
                        if ((unit1.MoveSpeed <= 0 && unit2.MoveSpeed <= 0)
                            || (unit1.AttackPower <= 0 && unit2.AttackPower <= 0)
                            || (unit1.Type == unit2.Type && !unit1.IncludeSelfInStrongAgainst)
                            || (RelativeStrengthsSameLevel && unit1.RelativeShipLevel != unit2.RelativeShipLevel))
                        {
                            continue;
                        }
                        // Pairs are stored as "type1,type2" integers; the reader below splits on
                        // the comma and casts them back.
                        units.Add((int)unit1.Type + "," + (int)unit2.Type);
                    }
                UnitTypesForExportCount = units.Count;
                // The loop below puts unitTypesPerThread pairs in each file, one more in the first
                // files while a remainder is left, and the last file takes the rest. Example: 10
                // pairs on 4 cores gives 3, 3, 2 and 2; a core left without pairs gets an empty file.
                int unitTypesPerThread = UnitTypesForExportCount / UnitTypesNumberOfCores;
                int unitTypesIndex = 0;
                int currentUnitTypesIndex = 0;

                for (int j = 0; j < UnitTypesNumberOfCores; j++)
                {
                    StringBuilder unitTypesTodo = new StringBuilder();
                    string filename = Configuration.GetLocalApplicationDataFolder() + "Data/UnitRelativeTodo" + (j + 1) + ".dat";
                    string filenameData = Configuration.GetLocalApplicationDataFolder() + "Data/UnitRelativeDataPart" + (j + 1) + ".dat";
                    while (unitTypesIndex < units.Count)
                    {
                        unitTypesTodo.AppendLine(units[unitTypesIndex]);
                        unitTypesIndex++;
                        currentUnitTypesIndex++;
                        if (currentUnitTypesIndex >= unitTypesPerThread + (j < UnitTypesForExportCount % UnitTypesNumberOfCores ? 1 : 0) && j < UnitTypesNumberOfCores - 1)
                            break;
                    }
                    currentUnitTypesIndex = 0;

                    //output
                    if (File.Exists(UnitTypesCoreFilename))
                        File.Delete(UnitTypesCoreFilename);
                    if (File.Exists(filename))
                        File.Delete(filename);
                    if (File.Exists(filenameData))
                        File.Delete(filenameData);
                    File.AppendAllText(filename, unitTypesTodo.ToString());
                }
                // This process takes core 1, so the reader region below loads file 1 here. Cores 2
                // to N are new processes, each given its core number in the argument.
                UnitTypesCoreIndex = 1;
                for (int renderIndex = 2; renderIndex <= UnitTypesNumberOfCores; renderIndex++)
                {
                    Process.Start(Configuration.CurrentBaseDirectory + "AIWar.exe", "runsim core" + renderIndex);
                }
            }
            else
            {
                // The single-process path queues pairs directly in memory, using the same filters
                // as the file path.
                foreach (ForegroundUnitType unit1 in admissable)
                    foreach (ForegroundUnitType unit2 in admissable)
                    {
                        if ((int)unit2.Type > (int)unit1.Type)
                            continue;
                        if( (unit1.MoveSpeed <= 0 && unit2.MoveSpeed <= 0)
                            || (unit1.AttackPower <= 0 && unit2.AttackPower <= 0)
                            || (unit1.Type == unit2.Type && !unit1.IncludeSelfInStrongAgainst)
                            || (RelativeStrengthsSameLevel && unit1.RelativeShipLevel != unit2.RelativeShipLevel))
                        {
                            continue;
                        }
                        UnitTypesToExport.Add(new ForegroundUnitType[] { unit1, unit2 });
                        UnitTypesForExportCount++;
                    }
                
            }
        }

        #region core export reader
        if (UnitTypesCoreIndex > 0)
        {
            UnitTypesForExportCount = 0;
            string todoFileName = Configuration.GetLocalApplicationDataFolder() + "Data/UnitRelativeTodo" + UnitTypesCoreIndex + ".dat";
            UnitTypesCoreFilename = Configuration.GetLocalApplicationDataFolder() + "Data/UnitRelativeDataPart" + UnitTypesCoreIndex + ".dat";
            //check if the output already exists to avoid duplicates
            if (File.Exists(UnitTypesCoreFilename))
                File.Delete(UnitTypesCoreFilename);
            string[] todolist = File.ReadAllLines(todoFileName);
            foreach (string todo in todolist)
            {
                if (todo == String.Empty)
                    continue;
                string[] parse = todo.Split(',');
                ForegroundObjectType unit1 = (ForegroundObjectType)Convert.ToInt32(parse[0]);
                ForegroundObjectType unit2 = (ForegroundObjectType)Convert.ToInt32(parse[1]);
                // Prototypes come from player 0's unit-type dictionary, keyed by the parsed type
                // numbers.
                UnitTypesToExport.Add(new ForegroundUnitType[] { players[0].UnitTypes[unit1], players[0].UnitTypes[unit2] });
                UnitTypesForExportCount++;
            }
        }
        #endregion

		// Players 4 and 5 are the two combatants for every matchup.
		relativeExportPlayers = new Player[2] { players[4], players[5] };

		relativeExportPlayers[0].ResetUnitTypes();
		relativeExportPlayers[1].ResetUnitTypes();

		// Passing true also stops the AI loop and shuts down client and server networking; later
		// per-match resets pass false.
		ClearForExportUnitRelativeChart(true);

		// The game-second counters are zeroed so battle timing starts fresh before the run status
		// is set to Running.
		GameSecond = 0;
        LastGameSecondCheckedPerGameSecondEvents = 0;
        IsSimulatingFirstCycleOfThisGameSecond = false;
        NextServerGameSecond = 0;
		SetIsGameOver(false);
		Instance.SetRunStatus(RunStatus.Running, false);
		SetViewportCenter(1000, 1000);
    }
    
    /// <summary>
    /// Rebuilds a fixed battlefield: Blitz combat, default unit-cap scale, a cleared game and a
    /// single planet set as current. It also sets local player 0 and a new MersenneTwister. The two
    /// combatants go on teams 2 and 1, so they fight each other, with fixed colors and GameSpeed
    /// 10. Called once at start and again before each spawned matchup.
    /// </summary>
    private void ClearForExportUnitRelativeChart(bool IsFirst)
    {
        if( IsFirst )
        {
			AILoop.Instance.IsAIRunning = false;
			NetworkClientWrapper.Instance.ShutDown(false);
            NetworkServerWrapper.Instance.ShutDown(false);
        }
        Options.CurrentCombatStyle = CombatStyle.Blitz;
        if (combat != null)
            combat.InitializeType(renderer);
        Options.UnitCapScale = UnitCapScaleData.DefaultData;
		ClearEntireGame(false, false);
		IsExportingUnitRelativeChart = true;
		foreach (Player player in players)
			player.ResetUnitTypes();

		IsGameHost = true;
		RunStatus = RunStatus.Running;
		
		AddPlanet(0, 50, 50, PlanetType.IKP_RockyIcy, 1);
		
		// AddFgObject in CheckExportUnitRelative spawns onto CurrentPlanet, so this planet hosts
		// every battle.
		SetCurrentPlanet(planets[0], false);
		LocalPlayerNumber = 0;
		
		relativeExportPlayers[0].Type = PlayerType.Player;
        relativeExportPlayers[0].Team = 2;
		relativeExportPlayers[0].IsConnected = true;
		
		relativeExportPlayers[1].Type = PlayerType.Player;
        relativeExportPlayers[1].Team = 1;
		relativeExportPlayers[1].IsConnected = true;
		
		GameRandom = new MersenneTwister();
		
		relativeExportPlayers[0].Color = Player.AvailableColors[3];
		relativeExportPlayers[1].Color = Player.AvailableColors[4];
		GameSpeed = 10;
	}
    
    /// <summary>
    /// Called repeatedly, with a guard flag against re-entry that the finally block always clears.
    /// Each call counts one cycle, and seconds equals cycles divided by CyclesPerSecond. Example:
    /// at 10 cycles per second, 250 calls give 25 seconds. A battle continues until one side has no
    /// ships or MAX_RELATIVE_TIME is reached. The results are then logged, the field cleared, and
    /// the next pair started.
    /// </summary>
    private void CheckExportUnitRelative()
    {
        if (!IsExportingUnitRelativeChart)
            return;
        if (isCheckingUnitRelativeExport)
            return;
        if (UnitRelativeHasFinished)
            return;
        isCheckingUnitRelativeExport = true;
        unitTypesForExportTimer++;
        int seconds = unitTypesForExportTimer / Instance.Options.Performance.CyclesPerSecond;
        try
        {
            // Both sides alive and time remaining means the battle keeps running; the return still
            // passes through finally.
            if (relativeExportPlayers[0].AllMyShips.Count > 0 && relativeExportPlayers[1].AllMyShips.Count > 0)
            {
                if (seconds < MAX_RELATIVE_TIME)
                    return;
            }
            
            // isUnitRelativeExportActive is set only after a battle was spawned and is cleared
            // here, so each battle is logged once. The self-pair shortcut leaves it false, so
            // nothing is logged for it.
            if (unitTypesForExportIndex >= 0 && isUnitRelativeExportActive && unitTypesForExportIndex < UnitTypesToExport.Count)
            {
                ForegroundUnitType[] prototypes = UnitTypesToExport[unitTypesForExportIndex];
                isUnitRelativeExportActive = false;
                ForegroundUnitType playerType = prototypes[0];
                ForegroundUnitType playerType2 = prototypes[1];

                //output
                LogExportUnitRelative(seconds, playerType, playerType2, relativeExportPlayers[0].AllMyShips, ShipsAdded1);
                // Both directions are logged, each side with its own survivors and its starting
                // count.
                LogExportUnitRelative(seconds, playerType2, playerType, relativeExportPlayers[1].AllMyShips, ShipsAdded2);
            }

            // Objects are copied to a separate list first, so removal does not change the
            // collection being enumerated.
            UnitRelativeObjectsToRemove.Clear();
            foreach (ForegroundObject fgObject in globalFgObjectsInternal.Values)
                UnitRelativeObjectsToRemove.Add(fgObject);
            foreach (ForegroundObject go in UnitRelativeObjectsToRemove)
                RemoveFgObject(go, false);
            unitTypesForExportTimer = 0;
            
            // Moving past the last pair finishes the export instead of spawning.
            unitTypesForExportIndex++;
            if (unitTypesForExportIndex < 0 || unitTypesForExportIndex >= UnitTypesToExport.Count)
            {
                FinishExportUnitRelativeChart();
                return;
            }
            //start
            ForegroundUnitType[] activePrototypes = UnitTypesToExport[unitTypesForExportIndex];
            ForegroundUnitType AIPlayer = activePrototypes[0];
            ForegroundUnitType HumanPlayer = activePrototypes[1];
            // A self-pair that includes itself is computed, not fought: hits to kill multiplied by
            // recharge time. Example: MaxHealth 1000, attack 250 against itself and recharge 2
            // give 4 × 2 = 8. The next call then finds no ships and moves on at once.
            if (AIPlayer.Type == HumanPlayer.Type && AIPlayer.IncludeSelfInStrongAgainst)
            {
                UnitRelativeStrengthResult result = new UnitRelativeStrengthResult(AIPlayer.Type, HumanPlayer.Type);
                result.HealthPercentRemaining = 1;
                result.ShipsRemaining = 1;
                result.TimeTaken = ((AIPlayer.MaxHealth / AIPlayer.GetAttackPowerAgainstThisInner(AIPlayer, 0)) * AIPlayer.AttackRechargeSeconds);
                UnitRelativeStrengthResults.Add(result);
                isCheckingUnitRelativeExport = false;
                return;
            }

            ClearForExportUnitRelativeChart(false);

            isUnitRelativeExportActive = true;
            unitTypesForExportTimer = 0;
            // Counts use BaseShipCap when the type uses a ship cap, and NumberShipsInExport
            // otherwise. Equal counts above 10 become 10 each. Any other counts are divided by 10,
            // truncated and raised to at least 1. Example: 196 vs 98 gives 19 and 9, and 5 vs 30
            // gives 1 and 3.
            int NumberOfAI = AIPlayer.UsesShipCap ? AIPlayer.BaseShipCap : AIPlayer.NumberShipsInExport;
            int NumberOfHuman = HumanPlayer.UsesShipCap ? HumanPlayer.BaseShipCap : HumanPlayer.NumberShipsInExport;
			if( NumberOfAI ==  NumberOfHuman && NumberOfAI > 10 )
			{
				NumberOfAI = 10;
				NumberOfHuman = 10;
			}
			else
			{
	            NumberOfAI = ((FInt)NumberOfAI / (FInt)(10)).IntValue;
	            NumberOfHuman = ((FInt)NumberOfHuman / (FInt)(10)).IntValue;
				if( NumberOfAI < 1 )
					NumberOfAI = 1;
				if( NumberOfHuman < 1 )
					NumberOfHuman = 1;
			}
            // Large counts on both sides are cut by 70. Example: 900 vs 1000 becomes 90 and 100
            // after division, then 20 and 30.
            if (NumberOfAI >= 85 && NumberOfHuman >= 85)
            {
                NumberOfAI -= 70;
                NumberOfHuman -= 70;
            }
            
            // Starships, heavy defenses, force fields, golems and broken golems always spawn as a
            // single unit.
            if (AIPlayer.IsStarship || AIPlayer.ShipType == ShipType.Heavy_Defense || AIPlayer.ShipType == ShipType.Force_Field || AIPlayer.ShipType == ShipType.Golem || AIPlayer.ShipType == ShipType.BrokenGolem)
                NumberOfAI = 1;
            if (HumanPlayer.IsStarship || HumanPlayer.ShipType == ShipType.Heavy_Defense || HumanPlayer.ShipType == ShipType.Force_Field || HumanPlayer.ShipType == ShipType.Golem || HumanPlayer.ShipType == ShipType.BrokenGolem)
                NumberOfHuman = 1;
            // These starting counts are what LogExportUnitRelative later uses as StartingShips.
            ShipsAdded1 = NumberOfAI;
            ShipsAdded2 = NumberOfHuman;
            DebugText = AIPlayer.ShortName + " vs " + HumanPlayer.ShortName + " (" + NumberOfAI + "/" + NumberOfHuman + ")";
            UnitTypesExportedCount++;
            // Progress text has the form "#core: done / total (percent%) A vs. B", built from the
            // per-process counts.
            Instance.DebugText = "#" + UnitTypesCoreIndex + ":  " + UnitTypesExportedCount + " / " + UnitTypesForExportCount + " (" + ((double)((double)UnitTypesExportedCount / (double)UnitTypesForExportCount) * 100).ToString("##0.00") + "%) " + AIPlayer.ShortName + " vs. " + HumanPlayer.ShortName;
            while (NumberOfAI > 0)
            {
                NumberOfAI--;
                // The two sides spawn at opposite corners, (8000,8000) and (-8000,-8000). Cloaked
                // attackers get a very large CloakingRechargeSeconds and are set free-roaming.
                ForegroundObject FG = AddFgObject(GetNextFGObjectNumber(), 8000, 8000, CurrentPlanet, AIPlayer.Type, relativeExportPlayers[0].Number, false, false, false, false, false, false, false, ActionStatus.Normal, null, -1, false);
                if (FG != null && FG.UnitData.HasCloaking && FG.UnitData.AttackPower > 0)
                {
                    FG.CloakingRechargeSeconds = 1000000;
                    FG.IsFreeRoaming = true;
                }
            }

            while (NumberOfHuman > 0)
            {
                NumberOfHuman--;
                ForegroundObject FG = AddFgObject(GetNextFGObjectNumber(), -8000, -8000, CurrentPlanet, HumanPlayer.Type, relativeExportPlayers[1].Number, false, false, false, false, false, false, false, ActionStatus.Normal, null, -1, false);
                if (FG != null && FG.UnitData.HasCloaking && FG.UnitData.AttackPower > 0)
                {
                    FG.CloakingRechargeSeconds = 1000000;
                    FG.IsFreeRoaming = true;
                }
            }

        }
        finally
        {
            isCheckingUnitRelativeExport = false;
        }
    }

    /// <summary>
    /// An attacker with exactly zero attack power is logged with 0 health percent and 0 ships,
    /// whatever survived.
    /// </summary>
    private void LogExportUnitRelative(int TimeTaken, ForegroundUnitType AttackingType, ForegroundUnitType DefendingType, List<ForegroundObject> RemainingShips, int StartingShips)
    {
        UnitRelativeStrengthResult result = GetExportUnitRelativeRemaining(AttackingType.Type, DefendingType.Type, TimeTaken, RemainingShips, StartingShips);
        if (AttackingType.AttackPower == 0)
        {
            result.HealthPercentRemaining = 0;
            result.ShipsRemaining = 0;
        }
        UnitRelativeStrengthResults.Add(result);
    }
    /// <summary>
    /// Counts ships with positive health and sums their health. Starting health is StartingShips
    /// times the MaxHealth of the first survivor. With no survivors it is 0, giving 0 percent.
    /// Example: 10 starting ships with MaxHealth 500 and 900 health left give 900 / 5000 × 100 =
    /// 18.
    /// </summary>
    private UnitRelativeStrengthResult GetExportUnitRelativeRemaining(ForegroundObjectType AttackingType, ForegroundObjectType DefendingType, int TimeTaken, List<ForegroundObject> RemainingShips, int StartingShips)
    {
        int ShipsRemaining = 0;
        int CurrentHealth = 0;
        ForegroundObject AnyFGOPrototype = null;
        foreach (ForegroundObject go in RemainingShips)
        {
            if (go.Health <= 0)
                continue;

            if (AnyFGOPrototype == null)
                AnyFGOPrototype = go;

            ShipsRemaining++;
            CurrentHealth += go.Health;
        }

        // Computed as a long; the product is 0 when nothing survived, which selects the 0 percent
        // branch below.
        long StartingHealth = StartingShips * (AnyFGOPrototype == null ? 0 : AnyFGOPrototype.UnitData.MaxHealth);
        UnitRelativeStrengthResult result = new UnitRelativeStrengthResult(AttackingType, DefendingType);
        if (StartingHealth == 0)
            result.HealthPercentRemaining = 0;
        else
            result.HealthPercentRemaining = ((FInt)CurrentHealth / (FInt)StartingHealth * 100).IntValue;

        result.ShipsRemaining = ShipsRemaining;
        
        result.TimeTaken = TimeTaken;
        
        return result;
    }
}
