/*
 * Turns mouse, wheel and keyboard input on the main game form into selection filtering, hover
 * state for on-screen controls, drag-selection rectangles, panning and zoom. Screen positions are
 * turned into world positions through PointFromCursor, which uses the viewport offset, zoom and
 * game scale held by Direct3DWrapper. AddPointScale applies only the game scale, for hit-tests
 * against interface elements. The selection rectangle and its origin are shared by the mouse-move
 * handler and the Start, Set and Clear methods. An X of -1 in the rectangle means no drag is in
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using System.Collections.Concurrent;

namespace AIWar
{
    public partial class Game : System.Windows.Forms.Form
    {
        /// <summary>
        /// Deselects entries of a fresh selection using modifier keys held with N. N plus digits 0
        /// to 5 keeps only those ship levels, N plus 7 filters on engine damage, and N plus 8 or 9
        /// keeps only units at or below a health fraction. Finally it may narrow a mixed selection
        /// to mobile combat ships.
        /// </summary>
        public void FilterNewSelection(List<ForegroundObject> NewlySelected, bool TryFilterToMilitary)
        {
            // Indexed by ShipLevel. A true entry means units of that level are removed from the
            // selection.
            bool[] levelsDesired = new bool[6];
            bool anyDesired = false;
            if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.N))
            {
                if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D0) ||
                    DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D1) ||
                    DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D2) ||
                    DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D3) ||
                    DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D4) ||
                    DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D5))
                {
                    // All levels start marked for removal, and each held digit then spares its own
                    // level. For example, N+1+3 leaves only levels 1 and 3 selected.
                    anyDesired = true;
                    for (int i = 0; i < levelsDesired.Length; i++)
                        levelsDesired[i] = true;
                    if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D0))
                        levelsDesired[0] = false;
                    if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D1))
                        levelsDesired[1] = false;
                    if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D2))
                        levelsDesired[2] = false;
                    if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D3))
                        levelsDesired[3] = false;
                    if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D4))
                        levelsDesired[4] = false;
                    if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D5))
                        levelsDesired[5] = false;
                }
            }
            if (anyDesired)
            {
                foreach (ForegroundObject o in NewlySelected)
                {
                    if (levelsDesired[o.UnitData.ShipLevel])
                        o.IsSelected = false;
                }
            }
            if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.N) &&
                    DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D7))
            {
                foreach (ForegroundObject o in NewlySelected)
                {
                        // With Space held the filter keeps units whose engines are undamaged.
                        // Without Space it keeps only units with engine damage above zero.
                        if (DirectInputWrapper.KeyDownSpace)
                        {
                            if (o.EngineDamage > 0)
                                o.IsSelected = false;
                        }
                        else
                        {
                            if (o.EngineDamage <= 0)
                                o.IsSelected = false;
                        }
                }
            }
            // Zero means no health filter. The 8 key gives the lower threshold and wins over 9
            // when both are held.
            FInt HealthRequired = Mat.Zero;
            if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.N))
            {
                if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D8))
                    HealthRequired = FInt.FromParts(0, 333);
                else if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.D9))
                    HealthRequired = FInt.FromParts(0, 666);
            }
            if (HealthRequired > 0)
            {
                foreach (ForegroundObject o in NewlySelected)
                {
                    // Fraction of maximum health. Units above the threshold are dropped, so only
                    // damaged enough units stay selected.
                    FInt percent = (FInt)o.Health / (FInt)o.UnitData.MaxHealth;
                    if (percent > HealthRequired)
                        o.IsSelected = false;
                }
            }
            // Holding Control, or using a health filter, keeps non-combat units in the selection.
            if (DirectInputWrapper.KeyDownControl)
                TryFilterToMilitary = false;
            if (HealthRequired > 0)
                TryFilterToMilitary = false;

            // Narrowing happens only if at least one new unit qualifies as military. A selection
            // made only of non-military units is therefore left as it is.
            bool actuallyDoFilter = false;
            if (TryFilterToMilitary)
            {
                foreach (ForegroundObject o in NewlySelected)
                {
                    // A unit counts as military when it can attack, can move, is not a scout for
                    // listings, is not a launched missile and can pass through wormholes. The loop
                    // below drops every unit that fails any of these.
                    if (o.UnitData.AttackPower > 0 && o.UnitData.MoveSpeed > 0 && !o.UnitData.IsScoutForListings
                        && o.UnitData.ShipType != ShipType.Launched_Missile && o.UnitData.CanGoThroughWormholes)
                    {
                        actuallyDoFilter = true;
                        break;
                    }
                }
            }
            if (actuallyDoFilter)
            {
                foreach (ForegroundObject o in NewlySelected)
                {
                    if (o.UnitData.AttackPower == 0 || o.UnitData.MoveSpeed == 0 || o.UnitData.IsScoutForListings
                        || o.UnitData.ShipType == ShipType.Launched_Missile || !o.UnitData.CanGoThroughWormholes)
                        o.IsSelected = false;
                }
            }
        }
        /// <summary>
        /// Updates hover state, the drag rectangle, minimap dragging and middle-button panning as
        /// the cursor moves. Each stage can end the handler early, so later stages only run when
        /// earlier ones did not claim the event.
        /// </summary>
        private void GameForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (Windows.Lobby.Instance.Visible)
            {
                // While the lobby is open, the only effect of moving is scheduling the lobby
                // tooltip.
                TipWindow.Instance.SetScheduledDisplay(new ScheduledTipData(lobbyTip, false, null, -1, this, this));
                return;
            }
            if (this.RunStatus == RunStatus.Nothing)
                return;
            if (Game.IsUILess)
                return;
            Point absPoint = this.PointToClient(Cursor.Position);
            ZenmevelPoint absZenmevelPoint = ZenmevelPoint.Create(absPoint.X, absPoint.Y);
            ZenmevelPoint cursorPosition = ZenmevelPoint.Create(absPoint.X, absPoint.Y);
            // Screen position mapped through scale, zoom and viewport, for the floating display,
            // which may consume the move.
            ZenmevelPoint scaleTranslatedCursorPosition = PointFromCursor(cursorPosition.X, cursorPosition.Y);

            if (FloatingInGameDisplay.OnMouseMove(cursorPosition, scaleTranslatedCursorPosition))
                return;

            ZenmevelPoint altRelativeCursorPosition = absZenmevelPoint;

            if (this.ShowGalaxyView)
            {
                // Shift-drag of a planet repositions it in the alternate galaxy layout, but only
                // when the local player owns the layout view in use.
                if (Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer == Instance.LocalPlayerNumber &&
                    Instance.PlanetCurrentlyBeingDragged != null && DirectInputWrapper.KeyDownShift)
                {
                    Instance.PlanetCurrentlyBeingDragged.DisplayOnly_MoveAlternateLayoutPositionTo(Instance.CursorPosition);
                }
                bool foundOne = false;
                ZenmevelPoint scaleRelativeGalaxyCursorPosition = this.AddPointScale(ZenmevelPoint.Create(absZenmevelPoint.X, absZenmevelPoint.Y));

                // The first control reporting a hover sets foundOne, and every control after it
                // has its hover cleared. At most one button across both lists stays highlighted.
                foreach (GameSmallButton button in GalaxySmallButtons)
                {
                    if (foundOne)
                    {
                        button.ClearMouseOver();
                        continue;
                    }
                    if (button.HasMouseOver(scaleRelativeGalaxyCursorPosition))
                        foundOne = true;
                }
                foreach (GameButton button in ButtonRow0)
                {
                    if (foundOne)
                    {
                        button.ClearMouseOver();
                        continue;
                    }
                    if (button.HasMouseOver(scaleRelativeGalaxyCursorPosition))
                        foundOne = true;
                }
                if (resourceDisplay != null)
                {
                    if (resourceDisplay.HasMouseOver(scaleRelativeGalaxyCursorPosition))
                        foundOne = true;
                }
                // The galaxy view never reaches the planet-view handling below.
                return;
            }

            ZenmevelPoint scaleRelativeCursorPosition = this.AddPointScale(altRelativeCursorPosition);
            if (this.CurrentPlanet == null)
                return;

            // Hover tests run only when no drag rectangle is being drawn, so dragging does not
            // light up controls.
            if (SelectionRectangle.X == -1)
            {
                switch (this.InputMode)
                {
                    case InputMode.Normal:
                    case InputMode.ShipPlacement:
                        bool foundOne = false;
                        // Panels are tested before the buttons, so a hover over any panel clears
                        // the hover on every button row and small button.
                        if (PopupListbox.HasMouseOver(scaleRelativeCursorPosition))
                            foundOne = true;
                        if (planetarySummary != null)
                        {
                            if (planetarySummary.HasMouseOver(scaleRelativeCursorPosition))
                                foundOne = true;
                        }
                        if (missionSummary != null)
                        {
                            if (missionSummary.HasMouseOver(scaleRelativeCursorPosition))
                                foundOne = true;
                        }
                        if (resourceDisplay != null)
                        {
                            if (resourceDisplay.HasMouseOver(scaleRelativeCursorPosition))
                                foundOne = true;
                        }
                        if (scoreDisplay != null)
                        {
                            if (scoreDisplay.HasMouseOver(scaleRelativeCursorPosition))
                                foundOne = true;
                        }
                        foreach (GameButton[] buttonRow in ButtonRows)
                        {
                            foreach (GameButton button in buttonRow)
                            {
                                if (foundOne)
                                {
                                    button.ClearMouseOver();
                                    continue;
                                }
                                if (button.HasMouseOver(scaleRelativeCursorPosition))
                                    foundOne = true;
                            }
                        }
                        foreach (GameSmallButton button in SmallButtons)
                        {
                            if (foundOne)
                            {
                                button.ClearMouseOver();
                                continue;
                            }
                            if (button.HasMouseOver(scaleRelativeCursorPosition))
                                foundOne = true;
                        }
                        // Recorded so other handlers can tell the cursor is over a control.
                        // Finding a control ends the move here, without rectangle or minimap
                        // handling.
                        this.HadButtonMouseOver = foundOne;
                        if (foundOne)
                            return;
                        break;
                }
            }
            switch (this.InputMode)
            {
                case AIWar.InputMode.Normal:
                    // During a drag the rectangle follows the cursor. Otherwise a left-button drag
                    // over the minimap is passed to it.
                    if (SelectionRectangle.X != -1)
                    {
                        SetSelectionRectangleFromPoint(altRelativeCursorPosition);
                    }
                    else
                    {
                        if (miniMap != null &&
                            e.Button == MouseButtons.Left && 
                            miniMap.OnClick(this.AddPointScale(ZenmevelPoint.Create(absZenmevelPoint.X, absZenmevelPoint.Y)), true, false, false))
                        {
                            // The minimap took the drag. The next mouse-up is skipped and the
                            // press no longer counts as starting on empty space, so releasing does
                            // not act as a normal click.
                            SkipNextMouseUp = true;
                            this.IsMouseDownLeftOnEmpty = false;
                            return;
                        }
                    }
                    break;
            }


            if (IsMouseDownMiddle == true)
            {
                if (DirectInputWrapper.KeyDownShift == false)
                {
                    // Both the press anchor and the cursor are converted to world coordinates so
                    // the pan distance matches what is on screen at the current zoom.
                    ZenmevelPoint A = Instance.PointFromCursor(MiddleMouseDownOnPoint);
                    ZenmevelPoint B = Instance.PointFromCursor(absZenmevelPoint);
                    int xShift = checked(B.X - A.X);
                    int yShift = checked(B.Y - A.Y);
                    // The anchor moves only when the world shift is nonzero. Small cursor moves
                    // that round to zero keep the old anchor and add up until they register.
                    if ((xShift != 0) || (yShift != 0))
                    {
                        MiddleMouseDownOnPoint = absZenmevelPoint;
                        checked
                        {
                            // The view center moves opposite to the cursor so the content stays
                            // under it. A world shift of +10 in X lowers the center X by 10.
                            Direct3DWrapper.SetViewportCenter(Direct3DWrapper.ViewportCenterX - xShift,
                                Direct3DWrapper.ViewportCenterY - yShift);
                        }
                    }
                }
                else
                {
                    // With Shift held, the drag is replayed as a minimap click between the
                    // previous and current screen points.
                    miniMap.SimulateMinimapClickFromScreenClick(absZenmevelPoint, MiddleMouseDownOnPoint);
                    MiddleMouseDownOnPoint = absZenmevelPoint;
                }
            }
        }

        /// <summary>
        /// Rebuilds the rectangle from the fixed origin and the cursor's world position, normalised
        /// so Width and Height are never negative. Origin (100,50) with cursor (40,80) gives X=40,
        /// Y=50, Width=60, Height=30.
        /// </summary>
        public void SetSelectionRectangleFromPoint(ZenmevelPoint P)
        {
            ZenmevelPoint P_Relative = PointFromCursor(P);
            ZenmevelPoint Origin = this.SelectionOrigin;
            int minX = Math.Min(P_Relative.X, Origin.X);
            int maxX = Math.Max(P_Relative.X, Origin.X);
            int minY = Math.Min(P_Relative.Y, Origin.Y);
            int maxY = Math.Max(P_Relative.Y, Origin.Y);
            SelectionRectangle.X = minX;
            SelectionRectangle.Y = minY;
            SelectionRectangle.Width = checked(maxX - minX);
            SelectionRectangle.Height = checked(maxY - minY);
        }
        public void StartSelectionRectangle(ZenmevelPoint OriginWorldPoint)
        {
            // A 1 by 1 rectangle at the origin marks a drag as active until the first move resizes
            // it.
            SelectionRectangle = ZenmevelRectangle.Create(OriginWorldPoint.X, OriginWorldPoint.Y, 1, 1);
            SelectionOrigin = OriginWorldPoint;
        }
        public bool SelectionRectangleIsActive()
        {
            // Active means non-negative size. The cleared state uses -1 for both dimensions.
            return !(SelectionRectangle.Width < 0 || SelectionRectangle.Height < 0);
        }
        public void ClearSelectionRectangle()
        {
            // An X of -1 is what the mouse-move handler checks to tell that no drag is in
            // progress.
            SelectionRectangle = ZenmevelRectangle.Create(-1, -1, -1, -1);
            SelectionOrigin = ZenmevelPoint.Create(0, 0);
        }
        /// <summary>
        /// Zooms the planet view by whole wheel notches. It ignores the event when not running or
        /// paused, when unfocused, or while the galaxy view is shown.
        /// </summary>
        private void GameForm_MouseWheel(object sender, MouseEventArgs e)
        {
            if (this.RunStatus != RunStatus.Running && this.RunStatus != RunStatus.Paused)
                return;
            if (this.Focused == false)
                return;
            if (ShowGalaxyView)
                return;

            // One tick per 120 units of wheel delta, rounded up. A delta of 240 gives 2, and 60
            // gives 1. A negative delta zooms out.
            int zoomTicks = (int)Math.Ceiling(Math.Abs(e.Delta) / 120.0);
            this.DoZoom((FInt)zoomTicks, e.Delta < 0);
        }
        /// <summary>
        /// Moves the zoom by a number of steps, slowed when zoomed far out and doubled by Shift.
        /// The result is clamped to the allowed range before it is applied.
        /// </summary>
        private void DoZoom(FInt Ticks, bool ZoomOut)
        {
            // A change of direction within 250 ms of the last zoom is dropped. Wheel bounce cannot
            // undo a zoom just made.
            if (lastZoomOut != ZoomOut)
            {
                if ((DateTime.Now - lastZoomTime).TotalMilliseconds < 250)
                    return;
            }
            Point absPoint = this.PointToClient(Cursor.Position);
            ZenmevelPoint absZenmevelPoint = ZenmevelPoint.Create(absPoint.X, absPoint.Y);
            bool forceInstant = false;
            ZenmevelPoint scaleTranslatedCursorPosition = AddPointScale(absZenmevelPoint);
            // With the cursor over the minimap, the new zoom is applied instantly.
            if (miniMap != null && miniMap.OnClick(scaleTranslatedCursorPosition, true, false, false))
                forceInstant = true;
            lastZoomOut = ZoomOut;
            lastZoomTime = DateTime.Now;
            // The current zoom in the requested direction is the starting value that the steps are
            // added to or taken from.
            FInt zoom = Direct3DWrapper.GetEffectiveAdditiveZoom(!ZoomOut);
            FInt zoomSpeed = Game.Instance.GameSettings.BaseZoomSpeed;
            FInt minimumBeforeSlowdown = FInt.FromParts(0, 500);
            // Below the slowdown point the step shrinks in proportion to the zoom. At half the
            // slowdown point, the speed is halved.
            if (zoom < minimumBeforeSlowdown)
                zoomSpeed *= zoom / minimumBeforeSlowdown;
            // ReverseZoomSpeed swaps the meaning of Shift: it then doubles the speed when Shift is
            // up.
            if (this.GameSettings.ReverseZoomSpeed)
            {
                if (!DirectInputWrapper.KeyDownShift)
                    zoomSpeed *= 2;
            }
            else
            {
                if (DirectInputWrapper.KeyDownShift)
                    zoomSpeed *= 2;
            }
            if (ZoomOut)
                zoom -= (zoomSpeed * Ticks);
            else
                zoom += (zoomSpeed * Ticks);
            // MaxZoom is the lower bound and 1 is the upper bound. SetZoom is called only when the
            // clamped value differs from the current zoom.
            if (zoom < Direct3DWrapper.MaxZoom) zoom = Direct3DWrapper.MaxZoom;
            if (zoom > 1) zoom = Mat.One;
            if (zoom != Direct3DWrapper.Zoom)
                Direct3DWrapper.SetZoom(zoom, false, forceInstant, Game.Instance.GameSettings.BaseZoomSpeed);
        }
        public ZenmevelPoint PointFromCursor(ZenmevelPoint P)
        {
            return this.PointFromCursor(P.X, P.Y);
        }
        /// <summary>
        /// Screen to world: each coordinate is multiplied by GameScale, divided by Zoom, truncated
        /// to an integer and offset by the viewport origin. Checked arithmetic throws on overflow.
        /// </summary>
        public ZenmevelPoint PointFromCursor(int X, int Y)
        {
            return ZenmevelPoint.Create(checked((((FInt)X * Direct3DWrapper.GameScale) / Direct3DWrapper.Zoom).IntValue + Direct3DWrapper.ViewportX), checked((((FInt)Y * Direct3DWrapper.GameScale) / Direct3DWrapper.Zoom).IntValue + Direct3DWrapper.ViewportY));
        }
        public ZenmevelPoint PointToCursor(ZenmevelPoint P)
        {
            ZenmevelPoint cursorP = PointToCursor(P.X, P.Y);
            return ZenmevelPoint.Create(cursorP.X, cursorP.Y);
        }
        public ZenmevelPoint PointToCursor(Point P)
        {
            return PointToCursor(P.X, P.Y);
        }
        /// <summary>
        /// World to screen: the viewport origin is subtracted, then the result is multiplied by
        /// Zoom and truncated. GameScale is not applied here.
        /// </summary>
        public ZenmevelPoint PointToCursor(int X, int Y)
        {
            X = checked(X - Direct3DWrapper.ViewportX);
            Y = checked(Y - Direct3DWrapper.ViewportY);
            FInt x = (FInt)X * Direct3DWrapper.Zoom;
            X = x.IntValue;
            Y = ((FInt)Y * Direct3DWrapper.Zoom).IntValue;
            return ZenmevelPoint.Create(X, Y);
        }
        public ZenmevelPoint AddPointScale(ZenmevelPoint P)
        {
            return AddPointScale(P.X, P.Y);
        }
        /// <summary>
        /// Multiplies by GameScale only, with no zoom or viewport. Controls drawn in scaled screen
        /// space use this for hit-tests.
        /// </summary>
        public ZenmevelPoint AddPointScale(int X, int Y)
        {
            FInt x = (FInt)X * Direct3DWrapper.GameScale;
            X = x.IntValue;
            Y = ((FInt)Y * Direct3DWrapper.GameScale).IntValue;
            return ZenmevelPoint.Create(X, Y);
        }

        /// <summary>
        /// Returns early while a message, notes, settings or player-edit window is open, or while
        /// the form lacks focus.
        /// </summary>
        public void ButtonDown(Keys Key)
        {

            if (Windows.SendInGameMessage.Instance.Visible ||
                Windows.EditPlanetNotes.Instance.Visible ||
                Windows.Settings.Instance.Visible ||
                Windows.GameEditPlayers.Instance.Visible)
                return;

            if (this.Focused == false)
                return;
        }
        /// <summary>
        /// Pans the view one step per call in the direction given by the signs of the multipliers;
        /// only the sign matters, not the size. It does nothing outside a running or paused game or
        /// while one of the listed dialogs is open.
        /// </summary>
        public void KeyScroll(int XMultiplier, int YMultiplier)
        {
            if (this.RunStatus != RunStatus.Running && this.RunStatus != RunStatus.Paused)
                return;
            if (Windows.SendInGameMessage.Instance.Visible ||
                    Windows.EditPlanetNotes.Instance.Visible ||
                    Windows.Settings.Instance.Visible ||
                    Windows.GameEditPlayers.Instance.Visible)
                return;

            // The step is 20 world units divided by zoom and truncated. At zoom 0.5 it is 40, and
            // Shift doubles it to 80 unless ReversePanSpeed swaps the meaning of Shift.
            int scroll = (20 / Direct3DWrapper.Zoom).IntValue;
            if (this.GameSettings.ReversePanSpeed)
            {
                if (!DirectInputWrapper.KeyDownShift)
                    scroll = checked(scroll * 2);
            }
            else
            {
                if (DirectInputWrapper.KeyDownShift)
                    scroll = checked(scroll * 2);
            }


            int xShift = Direct3DWrapper.ViewportCenterX;
            int yShift = Direct3DWrapper.ViewportCenterY;
            if (XMultiplier < 0)
                xShift = checked(xShift - scroll);
            if (XMultiplier > 0)
                xShift = checked(xShift + scroll);
            if (YMultiplier < 0)
                yShift = checked(yShift - scroll);
            if (YMultiplier > 0)
                yShift = checked(yShift + scroll);

            // The viewport is updated only when a direction was pressed. Opposite signs on
            // different axes move diagonally.
            if (xShift != Direct3DWrapper.ViewportCenterX ||
                yShift != Direct3DWrapper.ViewportCenterY)
                Direct3DWrapper.SetViewportCenter(xShift, yShift);
            return;
        }
    }
}
