/*
 * Turns mouse presses and releases on the game form into selection changes, view changes and
 * queued game commands. On press, a click is offered in turn to floating displays, on-screen
 * widgets and alerts, and then to the planet under the cursor (galaxy view) or the units on the
 * current planet (planet view). How the click is read there depends on the current InputMode.
 * State is shared with the release handler through the IsMouseDown flags, SkipNextMouseUp,
 * HadDoubleClick, IsMouseDownGalaxyView and the selection rectangle. A press that a widget
 * consumes sets SkipNextMouseUp so that its release is ignored, and a left press in planet view
 * starts the rectangle that the release turns into a box selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar
{
    public partial class Game
    {
        /// <summary>
        /// Press handler for the game form. Every early return leaves the IsMouseDown flags already
        /// set, so a later release can clear them again.
        /// </summary>
        private void GameForm_MouseDown(object sender, MouseEventArgs e)//MouseEventArgs
        {
            // Without a UI nothing is tracked, and even the button-down flags stay untouched.
            if (IsUILess)
                return;

            // The position is read from Cursor.Position rather than from e.Location and converted
            // to client pixels. Both handlers derive their points the same way.
            PointF cursorPosition = this.PointToClient(Cursor.Position);

            // point holds raw client pixels, which are handed to floating displays and wormhole
            // tests. adjustedMouseLocation is the same point after PointFromCursor, and it is used
            // for the selection rectangle and flares.
            ZenmevelPoint point = ZenmevelPoint.Create((int)cursorPosition.X, (int)cursorPosition.Y);

            ZenmevelPoint adjustedMouseLocation = this.PointFromCursor(point.X, point.Y);

            // Records which view the press began in. The release handler ignores a release if the
            // view changed in between.
            this.IsMouseDownGalaxyView = this.ShowGalaxyView;
            if (e.Button == MouseButtons.Left)
            {
                IsMouseDownLeft = true;
                // Set on every left press and cleared by each branch below that consumes the
                // click, so it stays true only when the press reached open space in planet view.
                this.IsMouseDownLeftOnEmpty = true;
            }
            if (e.Button == MouseButtons.Right)
                IsMouseDownRight = true;
            if (e.Button == MouseButtons.Middle)
            {
                IsMouseDownMiddle = true;
                // Keeps the middle-button press position for as long as the button is held. The
                // release resets it to (0,0).
                this.MiddleMouseDownOnPoint = ZenmevelPoint.Create(point.X, point.Y);
            }

            if (!this.Focused)
                this.Focus();
            // Any press clears the pending yes/no prompt text, even while the game is not running.
            this.YesNoText = "";

            // The button flags, focus and prompt text are updated first, so they stay correct even
            // when the game is not running.
            if (this.RunStatus == RunStatus.NotRunning)
                return;
            // Cleared on each press so that a skip left over from an earlier click cannot swallow
            // this press's release.
            SkipNextMouseUp = false;

            // Floating displays get the click first. If one consumes it, the release is skipped
            // too.
            if (FloatingInGameDisplay.OnMouseDown(point, adjustedMouseLocation, e.Button))
            {
                Game.Instance.SkipNextMouseUp = true;
                return;
            }
            // Any click that no floating display took closes all open context menus.
            FloatingInGameDisplay.HideAllContextMenus();

            // Right-click while X is held, and Z was not already down, opens the context menu at
            // the click instead of issuing orders. Holding Z as well lets the right-click fall
            // through to normal handling.
            if (DirectInputWrapper.KeyDownX && e.Button == MouseButtons.Right && !DirectInputWrapper.keysDownPrior.ContainsKey(Keys.Z))
            {
                FloatingInGameDisplay.ShowDisplay(ContextMenuDisplay.Instance, point);
                return;
            }

            if (this.ShowGalaxyView)
            {
                // In galaxy view a left press is never treated as a press on empty space.
                IsMouseDownLeftOnEmpty = false;
                // UI widgets are hit-tested in scaled coordinates from AddPointScale, not in raw
                // client pixels.
                ZenmevelPoint boundSensitiveMouseLocation = AddPointScale(point.X, point.Y);
                foreach (GameSmallButton galaxyButton in GalaxySmallButtons)
                {
                    if (galaxyButton.IsClicked(boundSensitiveMouseLocation, e.Button == MouseButtons.Left, true))
                    {
                        SkipNextMouseUp = true;
                        return;
                    }
                }
                if (PopupListbox.IsClicked(boundSensitiveMouseLocation, e.Button == MouseButtons.Left))
                {
                    SkipNextMouseUp = true;
                    return;
                }
                // A click that missed the visible popup list dismisses it before the other widgets
                // are checked.
                if (PopupListbox.IsVisible)
                    PopupListbox.ClearItems();
                foreach (GameButton gameButton in ButtonRow0)
                {
                    if (gameButton.IsClicked(boundSensitiveMouseLocation, e.Button == MouseButtons.Left, true))
                    {
                        SkipNextMouseUp = true;
                        IsMouseDownLeftOnEmpty = false;
                        return;
                    }
                }
                if (resourceDisplay != null &&
                    resourceDisplay.OnClick(boundSensitiveMouseLocation, e.Button == MouseButtons.Left, e.Button == MouseButtons.Right))
                {
                    SkipNextMouseUp = true;
                    IsMouseDownLeftOnEmpty = false;
                    return;
                }
                // In galaxy view the alert list only takes clicks while both A and Alt are held.
                // In planet view it takes them without any keys.
                if (DirectInputWrapper.KeyDownA && DirectInputWrapper.KeyDownAlt && AlertBoxBounds.ContainsPoint(boundSensitiveMouseLocation))
                {
                    // Alert rows are 16 pixels tall, so a click 40 pixels below the top of the box
                    // gives index 2. The index must be below both the number of valid alerts and
                    // MAX_ONSCREEN_ALERTS.
                    int index = (boundSensitiveMouseLocation.Y - AlertBoxBounds.Y) / 16;
                    if (index < this.CurrentlyValidAlerts && index < Game.MAX_ONSCREEN_ALERTS)
                    {
                        SkipNextMouseUp = true;
                        IsMouseDownLeftOnEmpty = false;
                        if (this.AlertFocalPoints[index] != null)
                        {
                            // Left and right both jump to the alert's planet and differ only in
                            // the last SetPlanet argument.
                            if (e.Button == MouseButtons.Left)
                                this.SetPlanet(AlertFocalPoints[index], false, true);
                            else if (e.Button == MouseButtons.Right)
                                this.SetPlanet(AlertFocalPoints[index], false, false);
                        }
                        return;
                    }
                }
                // The planet hit test uses the game's stored CursorPosition rather than the client
                // point used for the widgets.
                ZenmevelPoint cursorPos = Game.Instance.CursorPosition;
                bool foundAPlanetNearby = false;
                // Walks the planets from the end of the list. Only planets known to humans and not
                // obstacles qualify, within GalaxyRadius of their displayed center, and the break
                // at the end of the body means only the first hit is handled.
                for (int i = planets.Count - 1; i >= 0; i--)
                {
                    Planet planet = planets[i];
                    if (planet.KnownToHumans() &&
                        Mat.ApproxDistanceBetweenPointsFast(cursorPos, planet.DisplayOnly_EffectiveGalaxyLocationCenter, Planet.GalaxyRadius) <= Planet.GalaxyRadius &&
                        !planet.IsObstacle)
                    {
                        foundAPlanetNearby = true;

                        // The alternate-layout editing gestures apply only when the alternate
                        // galaxy layout in use belongs to the local player.
                        if (Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer == Game.Instance.LocalPlayerNumber)//it's all about you
                        {
                            // Alt+left pulls in chains, Shift+left starts dragging the planet (the
                            // left release clears it), and with both keys held both happen. This
                            // break leaves the planet loop and skips the InputMode switch.
                            if (DirectInputWrapper.KeyDownAlt || DirectInputWrapper.KeyDownShift)
                                if (e.Button == MouseButtons.Left)
                                {
                                    if (DirectInputWrapper.KeyDownAlt)
                                        planet.DisplayOnly_AlternateLayoutOperation_PullInChains();
                                    if (DirectInputWrapper.KeyDownShift)
                                        Game.Instance.PlanetCurrentlyBeingDragged = planet;
                                    // Ends the planet loop, so an editing click never also acts as
                                    // a normal click on the planet.
                                    break;
                                }
                        }
                        switch (this.InputMode)
                        {
                            // Left selects the planet as the view target. Right sends the selected
                            // ships toward it through wormholes.
                            case InputMode.Normal:
                                if (e.Button == MouseButtons.Left)
                                    this.SetPlanet(planet, false, true);
                                else if (e.Button == MouseButtons.Right)
                                    this.SendWormholeCommand(planet, true);
                                break;
                            // Left assigns the chosen PlanetPriorityLevel. Any other button sends
                            // -1 in its place.
                            case InputMode.PlanetPriority:
                                int newLevel = -1;
                                if (e.Button == MouseButtons.Left)
                                    newLevel = this.PlanetPriorityLevel;
                                GameCommand command = GameCommand.Create(GameCommandType.SetPlanetPriority, false);
                                command.Fill(this.LocalPlayerNumber, newLevel, planet.PlanetNumber);
                                this.RequestGameCommand(command);
                                // Holding Shift keeps the mode active so several planets can be
                                // set in a row.
                                if (!DirectInputWrapper.KeyDownShift)
                                    this.InputMode = InputMode.Normal;
                                break;
                            case InputMode.PlanetNotes:
                                if (e.Button == MouseButtons.Left)
                                    Windows.EditPlanetNotes.Instance.StartDisplay(planet);
                                else this.InputMode = InputMode.Normal;
                                break;
                            case InputMode.Flare:
                                if (e.Button == MouseButtons.Left)
                                {
                                    // In galaxy view the flare gets MAX_SIZE in both coordinate
                                    // slots, which the planet-view flare fills with the click
                                    // position.
                                    const int MAX_SIZE = 600000;

                                    GameCommand flare = GameCommand.Create(GameCommandType.CreateFlare, false);
                                    flare.Fill(Game.Instance.LocalPlayerNumber, MAX_SIZE, MAX_SIZE, planet.PlanetNumber);
                                    this.RequestGameCommand(flare);
                                    if (!DirectInputWrapper.KeyDownShift)
                                        this.InputMode = InputMode.Normal;
                                }
                                else this.InputMode = InputMode.Normal;
                                break;
                            // FindShips has two variants: by ShipType when IsFindByShipShipType is
                            // set, otherwise by the FindShipType object. In both, left toggles the
                            // planet's find selection and right sends the found ships to the
                            // clicked planet.
                            case InputMode.FindShips:
                                if (this.IsFindByShipShipType)
                                    if (e.Button == MouseButtons.Left)
                                        planet.IsFindSelected = !planet.IsFindSelected;
                                    else if (e.Button == MouseButtons.Right)
                                    {
                                        string path = "";
                                        // Order kind passed with the path: 2 when V is held,
                                        // otherwise 1 when Alt is held, otherwise 0, so V wins
                                        // when both are down.
                                        int type = DirectInputWrapper.KeyDownV ? 2 : DirectInputWrapper.KeyDownAlt ? 1 : 0;

                                        // Only source planets that are find-selected and have a
                                        // positive FindCount contribute ships.
                                        foreach (Planet src in planets)
                                            if (src.FindCount > 0 && src.IsFindSelected)
                                            {
                                                path = "";
                                                List<ForegroundObject> shipsOfThatClass = src.Units[Game.Instance.LocalPlayerNumber].Units;
                                                foreach (ForegroundObject ship in shipsOfThatClass)
                                                    if (ship.UnitData.ShipType == this.FindShipShipType)
                                                    {
                                                        // The path is built once per source planet and
                                                        // reused for each matching ship there. A ship
                                                        // already on the clicked planet gets just that
                                                        // planet's number.
                                                        if (path == "")
                                                            if (src == planet)
                                                                path = planet.PlanetNumber.ToString();
                                                            else
                                                            {
                                                                // The path is a colon-joined list of planet numbers
                                                                // in route order, for example "3:7:12".
                                                                List<Planet> orderedList = Game.Instance.FindShortestPathBetweenPlanetsNonSim(src, planet, true, true);
                                                                foreach (Planet newDest in orderedList)
                                                                {
                                                                    if (path != "")
                                                                        path += ":";
                                                                    path += newDest.PlanetNumber;
                                                                }
                                                            }

                                                        GameCommand command1 = GameCommand.Create(GameCommandType.SetWormholePath, false);
                                                        // Each matching ship gets its own SetWormholePath
                                                        // command carrying the shared path and the order
                                                        // kind.
                                                        command1.Fill(ship.FGObjectNumber, path, type, 0, -1);
                                                        this.RequestGameCommand(command1);
                                                    }
                                            }
                                        // Issuing the order ends the search: the mode goes back to
                                        // Normal and both find criteria are cleared.
                                        this.InputMode = InputMode.Normal;
                                        this.FindShipType = null;
                                        this.IsFindByShipShipType = false;
                                        this.FindShipShipType = ShipType.None;
                                    }
                                    else { }
                                else if (this.FindShipType != null)
                                    if (e.Button == MouseButtons.Left)
                                        planet.IsFindSelected = !planet.IsFindSelected;
                                    else if (e.Button == MouseButtons.Right)
                                    {
                                        string path = "";
                                        int type = DirectInputWrapper.KeyDownV ? 2 : DirectInputWrapper.KeyDownAlt ? 1 : 0;

                                        foreach (Planet src in planets)
                                            if (src.FindCount > 0 && src.IsFindSelected)
                                            {
                                                path = "";
                                                List<ForegroundObject> shipsOfThatClass = src.Units[Game.Instance.LocalPlayerNumber].Units;
                                                foreach (ForegroundObject ship in shipsOfThatClass)
                                                {
                                                    bool ship_can_path = true;

                                                    // In this variant ships are matched by Type against
                                                    // the chosen FindShipType rather than by their
                                                    // UnitData ShipType.
                                                    if (ship.Type == this.FindShipType.Type)
                                                    {
                                                        if (path == "")
                                                            if (src == planet)
                                                                path = planet.PlanetNumber.ToString();
                                                            else
                                                            {
                                                                List<Planet> orderedList = Game.Instance.FindShortestPathBetweenPlanetsNonSim(src, planet, true, true);
                                                                Planet prev = null;
                                                                foreach (Planet newDest in orderedList)
                                                                {
                                                                    // Each hop after the first must be a link the humans
                                                                    // can see.
                                                                    if (prev != null && !(prev.HumansCanSeeLinkTo(newDest)))
                                                                    {
                                                                        // The path is cleared and not sent, so later ships
                                                                        // at the same source rebuild it and are skipped
                                                                        // the same way.
                                                                        ship_can_path = false;
                                                                        path = "";
                                                                        break;
                                                                    }
                                                                    if (path != "")
                                                                        path += ":";
                                                                    path += newDest.PlanetNumber;
                                                                    prev = newDest;
                                                                }
                                                            }

                                                        // Ships whose route hit a hidden link get no
                                                        // command.
                                                        if (ship_can_path)
                                                        {
                                                            GameCommand command1 = GameCommand.Create(GameCommandType.SetWormholePath, false);
                                                            command1.Fill(ship.FGObjectNumber, path, type, 0, -1);
                                                            this.RequestGameCommand(command1);
                                                        }
                                                    }
                                                }
                                            }
                                        // Unlike the ShipType variant, IsFindByShipShipType and
                                        // FindShipShipType are left unchanged here.
                                        this.InputMode = InputMode.Normal;
                                        this.FindShipType = null;
                                    }
                                break;

                        }
                        // Only the first planet under the cursor is handled.
                        break;
                    }
                }
                // A non-left click on empty galaxy space cancels any special input mode.
                if (e.Button != MouseButtons.Left
                    && !foundAPlanetNearby)
                    this.InputMode = InputMode.Normal;
            }
            else
            {
                // Planet-view clicks need a current planet. Without one the press is ignored after
                // the floating-display checks.
                if (this.CurrentPlanet == null)
                    return;
                ZenmevelPoint boundSensitiveMouseLocation = AddPointScale(ZenmevelPoint.Create((int)cursorPosition.X, (int)cursorPosition.Y));
                // spriteCloseUp comes from GetIsFarZoom and is passed to every cursor-over test
                // below.
                bool spriteCloseUp = Direct3DWrapper.GetIsFarZoom();
                // The cursor position is refreshed before the unit and wormhole hover tests.
                this.SetCursorPosition();
                // Widgets are tried in a fixed order: minimap, planetary summary, popup list,
                // button rows, small buttons, resources, alerts and score. The first one that
                // takes the click ends the handler and marks its release to be skipped.
                if (miniMap != null &&
                    miniMap.OnClick(boundSensitiveMouseLocation, e.Button == MouseButtons.Left, e.Button == MouseButtons.Right, e.Button == MouseButtons.Middle))
                {
                    SkipNextMouseUp = true;
                    IsMouseDownLeftOnEmpty = false;
                    return;
                }
                if (planetarySummary != null &&
                    planetarySummary.OnClick(boundSensitiveMouseLocation, e.Button == MouseButtons.Left, e.Button == MouseButtons.Right))
                {
                    SkipNextMouseUp = true;
                    IsMouseDownLeftOnEmpty = false;
                    return;
                }
                if (PopupListbox.IsClicked(boundSensitiveMouseLocation, e.Button == MouseButtons.Left))
                {
                    SkipNextMouseUp = true;
                    IsMouseDownLeftOnEmpty = false;
                    return;
                }

                foreach (GameButton[] gameButtons in ButtonRows)
                    foreach (GameButton gameButton in gameButtons)
                    {
                        if (gameButton.IsClicked(boundSensitiveMouseLocation, e.Button == MouseButtons.Left, true))
                        {
                            SkipNextMouseUp = true;
                            IsMouseDownLeftOnEmpty = false;
                            return;
                        }
                    }
                foreach (GameSmallButton gameButton in SmallButtons)
                {
                    if (gameButton.IsClicked(boundSensitiveMouseLocation, e.Button == MouseButtons.Left, true))
                    {
                        SkipNextMouseUp = true;
                        IsMouseDownLeftOnEmpty = false;
                        return;
                    }
                }
                // Reached only when the popup list and every button missed, so the click dismisses
                // the popup.
                if (this.PopupListbox.IsVisible)
                    this.PopupListbox.ClearItems();
                if (resourceDisplay != null &&
                    resourceDisplay.OnClick(boundSensitiveMouseLocation, e.Button == MouseButtons.Left, e.Button == MouseButtons.Right))
                {
                    SkipNextMouseUp = true;
                    IsMouseDownLeftOnEmpty = false;
                    return;
                }
                if (this.AlertBoxBounds.ContainsPoint(boundSensitiveMouseLocation))
                {
                    int index = (boundSensitiveMouseLocation.Y - AlertBoxBounds.Y) / 16;
                    if (index < this.CurrentlyValidAlerts && index < Game.MAX_ONSCREEN_ALERTS)
                    {
                        SkipNextMouseUp = true;
                        IsMouseDownLeftOnEmpty = false;
                        if (this.AlertFocalPoints[index] != null)
                        {
                            if (e.Button == MouseButtons.Left)
                                this.SetPlanet(AlertFocalPoints[index], false, true);
                            else if (e.Button == MouseButtons.Right)
                                this.SetPlanet(AlertFocalPoints[index], false, false);
                        }
                        return;
                    }
                }
                if (scoreDisplay != null &&
                    scoreDisplay.OnClick(boundSensitiveMouseLocation, e.Button == MouseButtons.Left, e.Button == MouseButtons.Right))
                {
                    SkipNextMouseUp = true;
                    IsMouseDownLeftOnEmpty = false;
                    return;
                }

                // Only Normal and Flare modes react to presses in planet view. Other modes fall
                // through to SetSelectedCenter.
                switch (this.InputMode)
                {
                    case InputMode.Normal:
                        Planet planet_to_go_to = null;
                        // Ctrl+click tests the wormholes on the current planet that have an
                        // endpoint.
                        if (DirectInputWrapper.KeyDownControl)
                            foreach (OtherObject ob in CurrentPlanet.FgWormholes)
                                if (ob.WormholeEndpoint != null)
                                {
                                    // The over-cursor state of each tested wormhole is recomputed
                                    // here as a side effect.
                                    ob.SetCursorIsOver(spriteCloseUp, true);
                                    if (ob.CursorIsOver)
                                    {
                                        // Ctrl+left over a wormhole moves the view to the linked
                                        // planet when humans can see that link. It returns either
                                        // way, so selection is not changed.
                                        if (e.Button == MouseButtons.Left)
                                        {
                                            if (CurrentPlanet.HumansCanSeeLinkTo(ob.WormholeEndpoint))
                                                this.SetPlanet(ob.WormholeEndpoint, true, false);
                                            return;
                                        }
                                        else if (e.Button == MouseButtons.Right)
                                            planet_to_go_to = ob.WormholeEndpoint;
                                        // Ctrl+right over a wormhole only records the destination
                                        // and stops looking. The move order is decided below.
                                        break;
                                    }
                                }
                        List<ForegroundObject> playerUnits = CurrentPlanet.FgPlayerUnits;
                        if (e.Button == MouseButtons.Right)
                        {
                            bool anyEnemiesUnderCursor = false, anySelected = false;
                            ForegroundObject friendlyOrMinorAllyOverCursor = null;
                            // Right-click scans the units from the end of the list and skips any
                            // that are dead, flagged for removal or invincible, so such units
                            // neither count as selected nor as targets.
                            for (int i = playerUnits.Count - 1; i >= 0; i--)
                            {
                                ForegroundObject fg = playerUnits[i];
                                if (fg.Health > 0 && !fg.ToBeRemoved && !fg.UnitData.IsInvincible)
                                {
                                    if (fg.IsSelected)
                                        anySelected = true;
                                    fg.SetCursorIsOver(spriteCloseUp, true);
                                    if (fg.CursorIsOver)
                                    {
                                        // Allied minor factions count as friendly. Hostile or
                                        // AI-allied ones count as enemies unless fully cloaked.
                                        if (fg.ActionStatus == ActionStatus.MinorFaction)
                                        {
                                            switch (fg.UnitData.MinorFactionStance)
                                            {
                                                case MinorFactionStance.PlayerAlly:
                                                case MinorFactionStance.AllyToAll:
                                                    friendlyOrMinorAllyOverCursor = fg;
                                                    break;
                                                case MinorFactionStance.EnemyToAll:
                                                case MinorFactionStance.AIAlly:
                                                    if (fg.CloakingLevel != CloakingLevel.Full)
                                                        anyEnemiesUnderCursor = true;
                                                    break;
                                            }
                                        }
                                        else if (Player.AreSameTeam(fg.PlayerNumber, Game.Instance.LocalPlayerNumber))
                                            friendlyOrMinorAllyOverCursor = fg;
                                        else if (fg.CloakingLevel != CloakingLevel.Full &&
                                                 fg.UnitData.PlayerAutoTargetLevel != PlayerAutoTargetLevel.None)
                                            anyEnemiesUnderCursor = true;
                                    }
                                    // Once something is selected and a wormhole or an enemy is
                                    // known, the order is settled and the scan stops early. It may
                                    // then stop before a friendly unit under the cursor is found.
                                    if (anySelected &&
                                        (planet_to_go_to != null || anyEnemiesUnderCursor))
                                        break;
                                }
                            }
                            // With nothing selected a right-click gives no orders. Otherwise a
                            // wormhole order wins over an attack, and an attack wins over a move.
                            if (anySelected)
                            {
                                if (planet_to_go_to != null)
                                {
                                    this.SendWormholeCommand(planet_to_go_to, false);
                                    // This break leaves the InputMode switch, skipping the
                                    // left-button code and going straight to SetSelectedCenter.
                                    break;//we're done with this
                                }
                                else if (anyEnemiesUnderCursor)
                                {
                                    this.SendAttackCommand(this.PointFromCursor(point.X, point.Y));
                                    break;//done with this
                                }
                                ZenmevelPoint movePoint = this.PointFromCursor(point.X, point.Y);
                                // The move is sent unless X is held without Z, the same key test
                                // that opens the context menu at the top.
                                if (!DirectInputWrapper.KeyDownX ||
                                    DirectInputWrapper.keysDownPrior.ContainsKey(Keys.Z)
                                    )
                                    this.SendMoveCommand(movePoint, friendlyOrMinorAllyOverCursor);
                            }
                        }
                        if (e.Button == MouseButtons.Left)
                        {
                            // Two or more clicks form a double click. It selects every unit of the
                            // hovered unit's type whose display bounds overlap the viewport.
                            if (e.Clicks >= 2)//double click
                            {
                                // Makes the release of this press return early, so the release
                                // does not rebuild the selection from a rectangle.
                                HadDoubleClick = true;
                                // Right and bottom edges of the viewport. Checked arithmetic makes
                                // an overflowing sum throw instead of wrapping.
                                int maxXInNeedOfSelection = checked(Direct3DWrapper.ViewportX + Direct3DWrapper.ViewportWidth);
                                int maxYInNeedOfSelection = checked(Direct3DWrapper.ViewportY + Direct3DWrapper.ViewportHeight);

                                for (int i = playerUnits.Count - 1; i >= 0; i--)
                                {
                                    ForegroundObject fg = playerUnits[i];
                                    if (fg.IsSelected)
                                        fg.IsSelected = true;
                                }
                                if (this.objectWithCursorOver != null)
                                {
                                    bool wasSelected = false;
                                    foreach (ForegroundObject fg in playerUnits)
                                        if (fg.Type == this.objectWithCursorOver.Type)
                                        {
                                            ZenmevelRectangle displayRect = fg.CalculateDisplayBounds();
                                            // Inclusive overlap test. A unit only partly on screen
                                            // is still included.
                                            if (displayRect.Right >= Direct3DWrapper.ViewportX &&
                                                displayRect.Bottom >= Direct3DWrapper.ViewportY &&
                                                displayRect.X <= maxXInNeedOfSelection &&
                                                displayRect.Y <= maxYInNeedOfSelection)
                                            {
                                                wasSelected = fg.IsSelected;
                                                // Alt+double-click deselects the matching units
                                                // instead of selecting them.
                                                fg.IsSelected = !DirectInputWrapper.KeyDownAlt;
                                                if (wasSelected != fg.IsSelected)
                                                    PlaySoundIfNotPlaying("SelectUnits", SoundType.Interface);
                                            }
                                        }
                                }
                            }
                            else
                            {
                                // A single left click clears all selections unless Shift or Alt is
                                // held. Units that cannot be selected are always cleared.
                                for (int i = playerUnits.Count - 1; i >= 0; i--)
                                {
                                    ForegroundObject fg = playerUnits[i];
                                    if (!fg.CanBeSelected)
                                        fg.IsSelected = false;
                                    else if (!DirectInputWrapper.KeyDownShift &&
                                             !DirectInputWrapper.KeyDownAlt)
                                        fg.IsSelected = false;
                                }
                                if (this.objectWithCursorOver != null)
                                {
                                    // The hovered object is then selected, or deselected with Alt.
                                    // An object that cannot be selected is forced to unselected.
                                    if (!objectWithCursorOver.CanBeSelected)
                                        objectWithCursorOver.IsSelected = false;
                                    else
                                    {
                                        bool wasSelected = this.objectWithCursorOver.IsSelected;
                                        this.objectWithCursorOver.IsSelected = !DirectInputWrapper.KeyDownAlt;
                                        if (wasSelected != this.objectWithCursorOver.IsSelected)
                                            PlaySound("SelectUnits", SoundType.Interface);
                                    }
                                }
                                // A single click ends any double-click state from before.
                                this.HadDoubleClick = false;
                                // Starts a 1x1 selection rectangle at the press. SelectionOrigin
                                // anchors it for the drag that the release completes.
                                this.SelectionRectangle = ZenmevelRectangle.Create(adjustedMouseLocation.X, adjustedMouseLocation.Y, 1, 1);
                                this.SelectionOrigin = adjustedMouseLocation;
                            }
                        }
                        break;
                    // In planet view the flare is placed at the adjusted click position on the
                    // current planet. Shift keeps flare mode active, and a non-left click cancels
                    // it.
                    case InputMode.Flare:
                        if (e.Button == MouseButtons.Left)
                        {
                            if (this.CurrentPlanet != null)
                            {
                                GameCommand command = GameCommand.Create(GameCommandType.CreateFlare, false);
                                command.Fill(Game.Instance.LocalPlayerNumber,
                                    adjustedMouseLocation.X,
                                    adjustedMouseLocation.Y,
                                    this.CurrentPlanet.PlanetNumber);
                                this.RequestGameCommand(command);
                                if (!DirectInputWrapper.KeyDownShift)
                                    this.InputMode = InputMode.Normal;
                            }
                        }
                        else
                            this.InputMode = InputMode.Normal;
                        break;
                }

                // Reached on every path through the switch, including the breaks after wormhole
                // and attack orders.
                this.SetSelectedCenter();
            }
        }

        /// <summary>
        /// Release handler. It clears the button flags, then lets floating displays and the
        /// skip/double-click markers stop the release before finishing box selection or ship
        /// placement in planet view.
        /// </summary>
        private void GameForm_MouseUp(object sender, MouseEventArgs e)
        {
            // While the lobby is shown, releases go only to its map, and the button flags here
            // stay unchanged.
            if (AIWar.Windows.Lobby.Instance.Visible)
                AIWar.Windows.Lobby.Instance.lobbyMap1_MouseUp(sender,e);
            else
            {
                PointF cursorPosition = this.PointToClient(Cursor.Position);

                ZenmevelPoint point = ZenmevelPoint.Create((int)cursorPosition.X, (int)cursorPosition.Y);

                ZenmevelPoint adjustedMouseLocation = this.PointFromCursor(point.X, point.Y);

                // The flags are cleared before any early return so they cannot stay set after the
                // button is released. A left release also ends any planet drag.
                if (e.Button == MouseButtons.Left)
                {
                    IsMouseDownLeft = false;
                    IsMouseDownLeftOnEmpty = false;
                    this.PlanetCurrentlyBeingDragged = null;
                }
                if (e.Button == MouseButtons.Right)
                    IsMouseDownRight = false;
                if (e.Button == MouseButtons.Middle)
                {
                    IsMouseDownMiddle = false;
                    // Resets the middle-press point to (0,0) when the middle button is released.
                    this.MiddleMouseDownOnPoint = ZenmevelPoint.Create(0, 0);
                }

                if (this.RunStatus == RunStatus.NotRunning || IsUILess)
                    return;
                // A floating display that handles the release stops it here, before
                // SkipNextMouseUp is checked, so a pending skip stays set.
                if (FloatingInGameDisplay.OnMouseUp(point, adjustedMouseLocation, e.Button))
                    return;
                // Consumes the one skip set by a press that a widget handled.
                if (SkipNextMouseUp)
                {
                    SkipNextMouseUp = false;
                    return;
                }

                // A release in a different view from the press is ignored. Galaxy view gets no
                // release handling past this point.
                if (IsMouseDownGalaxyView != this.ShowGalaxyView)
                    return;
                if (!this.ShowGalaxyView)
                {
                    if (this.CurrentPlanet == null)
                        return;
                    // The release that follows a double click is dropped and clears the marker.
                    if (HadDoubleClick)
                    {
                        HadDoubleClick = false;
                        return;
                    }
                    List<ForegroundObject> playerUnits = this.CurrentPlanet.FgPlayerUnits;
                    switch (this.InputMode)
                    {
                        case InputMode.Normal:
                            if (e.Button == MouseButtons.Left)
                            {
                                // Completes the rectangle begun on the press. A rectangle with
                                // zero width or height selects nothing.
                                this.SetSelectionRectangleFromPoint(point);
                                if (SelectionRectangle.Width > 0 && SelectionRectangle.Height > 0)
                                {
                                    ForegroundObject unit;
                                    bool intersects = false, wasSelected = false;
                                    List<ForegroundObject> selectedLastFrame = new List<ForegroundObject>();
                                    List<ForegroundObject> currentlySelected = new List<ForegroundObject>();
                                    for (int i = playerUnits.Count - 1; i >= 0; i--)
                                    {
                                        unit = playerUnits[i];
                                        // A unit is inside the box when its LoneUnitRadius circle
                                        // around LocationCenter touches the rectangle.
                                        intersects = Mat.RectIntersectsCircle(SelectionRectangle, unit.LocationCenter, unit.UnitData.LoneUnitRadius);
                                        wasSelected = unit.IsSelected;

                                        // Alt removes intersecting units from the selection, Shift
                                        // adds them, and with neither key the selection becomes
                                        // exactly the intersecting units.
                                        if (DirectInputWrapper.KeyDownAlt)
                                        {
                                            if (unit.IsSelected)
                                                unit.IsSelected = !intersects;
                                        }
                                        else if (DirectInputWrapper.KeyDownShift)
                                        {
                                            if (intersects)
                                                unit.IsSelected = true;
                                        }
                                        else
                                        {
                                            unit.IsSelected = intersects;
                                        }
                                        // Only units that became selected by this box count as
                                        // new. They decide whether the sound plays and are passed
                                        // to FilterNewSelection.
                                        if (!wasSelected && unit.IsSelected)
                                            selectedLastFrame.Add(unit);
                                        if (unit.IsSelected)
                                            currentlySelected.Add(unit);
                                    }
                                    if (selectedLastFrame.Count > 0)
                                        PlaySound("SelectUnits", SoundType.Interface);
                                    FilterNewSelection(selectedLastFrame, true);
                                }
                            }
                            // The rectangle is reset to -1 on every Normal-mode release, whichever
                            // button was released.
                            SelectionRectangle = ZenmevelRectangle.Create(-1, -1, -1, -1);
                            break;
                        case InputMode.ShipPlacement:
                            if (e.Button == MouseButtons.Left)
                            {
                                // A left release within 300 ms of LastShipPlacementModeTime places
                                // nothing. With the 300 ms passed, a red placement buzzes and
                                // returns, which also skips SetSelectedCenter.
                                if ((DateTime.Now - this.LastShipPlacementModeTime).TotalMilliseconds > 300)
                                {
                                    if (this.LastShipPlacementModeRed)
                                    {
                                        Game.Instance.PlaySound("Buzz", SoundType.Interface);
                                        return;
                                    }
                                    else
                                        this.LastShipPlacementModeTime = DateTime.Now;

                                    // The first selected unit with a non-negative player number
                                    // and Normal status is copied, and its owner becomes the owner
                                    // of the new ships. Without one, the local player is the owner
                                    // and -1 is sent.
                                    ForegroundObject playerUnitToCopy = null;
                                    int actualPlayerNumber = Game.Instance.LocalPlayerNumber;
                                    foreach (ForegroundObject fg in this.selectedObjs)
                                        if (fg.PlayerNumber >= 0 &&
                                            fg.ActionStatus == ActionStatus.Normal)
                                        {
                                            playerUnitToCopy = fg;
                                            actualPlayerNumber = fg.PlayerNumber;
                                            break;
                                        }
                                    // A custom template places each of its entries at its offset
                                    // from SnappedCursorPosition. The default template places one
                                    // ship type at AdjustedCursorPosition.
                                    if (this.ShipPlacementConstructionTemplate != this.DefaultSinglePlacementConstructionTemplate)
                                    {
                                        if (Game.Instance.ShipPlacementConstructionTemplate != null)
                                        {
                                            foreach (RefPair<ZenmevelPoint, ForegroundObjectType> pair in Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements)
                                            {
                                                // Checked arithmetic makes an overflowing offset sum
                                                // throw instead of wrapping.
                                                checked
                                                {
                                                    GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                                                    command.Fill(-1, playerUnitToCopy == null ? -1 : playerUnitToCopy.FGObjectNumber, (int)pair.RightItem,
                                                        actualPlayerNumber,
                                                        this.CurrentPlanet.PlanetNumber,
                                                        this.SnappedCursorPosition.X + pair.LeftItem.X,
                                                        this.SnappedCursorPosition.Y + pair.LeftItem.Y,
                                                        0, Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count>1?1:0, 0, 1);
                                                    Game.Instance.RequestGameCommand(command);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Alt places 10 ships, Ctrl places 5 and plain clicks
                                        // place 1. Alt wins when both are held.
                                        int quantity = DirectInputWrapper.KeyDownAlt ? 10 :
                                                    DirectInputWrapper.KeyDownControl ? 5 : 1;
                                        for (int i = 0; i < quantity; i++)
                                        {
                                            GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                                            command.Fill(-1,
                                                playerUnitToCopy == null ? -1 : playerUnitToCopy.FGObjectNumber,
                                                (int)(Game.Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem),
                                                actualPlayerNumber,
                                                this.CurrentPlanet.PlanetNumber,
                                                this.AdjustedCursorPosition.X,
                                                this.AdjustedCursorPosition.Y,
                                                0, quantity > 1 ? 1 : 0);
                                            Game.Instance.RequestGameCommand(command);
                                        }
                                    }
                                    // Backdating by five minutes lets the next click pass the 300
                                    // ms gate right away.
                                    this.LastShipPlacementModeTime = DateTime.Now.AddMinutes(-5);
                                    // Without Shift, placement ends: the mode returns to Normal
                                    // and the default template's ship type is reset to None and
                                    // made current again.
                                    if (!DirectInputWrapper.KeyDownShift)
                                    {
                                        this.InputMode = InputMode.Normal;
                                        Game.Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = ForegroundObjectType.None;
                                        Game.Instance.ShipPlacementConstructionTemplate = Game.Instance.DefaultSinglePlacementConstructionTemplate;
                                    }
                                    break;
                                }
                            }
                            // Right release cancels placement and resets the templates the same
                            // way.
                            if (e.Button == MouseButtons.Right)
                            {
                                this.InputMode = InputMode.Normal;
                                Game.Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = ForegroundObjectType.None;
                                Game.Instance.ShipPlacementConstructionTemplate = Game.Instance.DefaultSinglePlacementConstructionTemplate;
                            }
                            break;
                    }
                    this.SetSelectedCenter();
                }
            }
        }
    }
}
