/*
 * Turns one key-bind press into a game action. The bind is first checked against the loading
 * window and its input context. Press times are then stored per bind in two static dictionaries
 * that are shared across calls, which is how double and triple presses within 350 ms are detected.
 * A switch then maps the bind to an action: toggling UI windows, sending requests to the server
 * through NetworkClientWrapper, changing selection flags on the current planet's FgPlayerUnits, or
 * queuing a GameCommand through RequestGameCommand. Modifier state is read from ActiveKeyBinds,
 * indexed by the KeyBind cast to int, so it must already hold the keys that are down when this
 * runs.
 */
using System;
using System.IO;
using System.Media;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;
using Lidgren.Network;
using UnityEngine;
using Ionic.Zlib;

public partial class Game
{
    /// <summary>
    /// Entry point for one press of Bind. Apart from the press-timing dictionaries, it keeps no
    /// state of its own between calls. Every effect goes through fields on this Game, singleton
    /// windows, the network client or queued game commands. Binds flagged
    /// TriesToAutoCloseContextMenu get a context-menu check once the switch finishes, but only when
    /// the method gets that far.
    /// </summary>
    public void OnKeyDownFirst(KeyBind Bind)
    {
        // While the loading window is up, every bind is ignored, AnyTime ones included. Because
        // this return comes before the timing bookkeeping, presses made during loading are not
        // counted toward a later double press.
        if (LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame)
        {
            return;
        }
        // Bindings is indexed directly by Bind, so every KeyBind that can reach here needs an
        // entry there. Binds that are not AnyTime act only when full input checks are allowed, no
        // menu is showing, and the game is running or paused. When they are blocked, they also
        // leave the press timing untouched.
        if (this.GameSettings.Bindings.Bindings[Bind].InputContext != InputContext.AnyTime)
        {
            // A pause must still get through this check, because the Running/Paused test is what
            // lets the pause-toggle bind unpause.
            if ((!this.CanDoFullInputCheck || this.IsMenuShowing) || (this.RunStatus != RunStatus.Running && this.RunStatus != RunStatus.Paused))
            {
                return;
            }
        }
        // IsGoodQuickKeyPress means this press came within 350 ms of the previous press of the
        // same bind. isTripleClick means the two gaps before it were both within 350 ms. The
        // control-group recall is the only case below that reads either flag.
        bool IsGoodQuickKeyPress = false;
        bool isTripleClick = false;
        // On the first press ever of a bind, only the time is recorded, so both flags stay false.
        if (!Game.lastButtonDownFirst.ContainsKey(Bind))
        {
            Game.lastButtonDownFirst[Bind] = DateTime.Now;
        }
        else
        {
            DateTime lastButtonDown = Game.lastButtonDownFirst[Bind];
            Game.lastButtonDownFirst[Bind] = DateTime.Now;
            // Worked example: the previous press was at 1000 ms and this one is at 1200 ms. The
            // gap is 200, which is at most 350, so this counts as a quick press. A gap of 351 ms
            // would not.
            IsGoodQuickKeyPress = (DateTime.Now - lastButtonDown).TotalMilliseconds <= 350.0;
            // The second press of a bind only seeds the next-to-last time, so a triple can first
            // be detected on the third press.
            if (!Game.nextToLastButtonDownFirst.ContainsKey(Bind))
            {
                Game.nextToLastButtonDownFirst[Bind] = lastButtonDown;
            }
            else
            {
                DateTime nextToLastButtonDown = Game.nextToLastButtonDownFirst[Bind];
                Game.nextToLastButtonDownFirst[Bind] = lastButtonDown;
                // Presses at 0, 300 and 600 ms give gaps of 300 and 300, so the third press is a
                // triple. A fourth press at 900 ms again has two short gaps before it, so steady
                // tapping keeps reporting triples, not alternating doubles.
                isTripleClick = IsGoodQuickKeyPress && (lastButtonDown - nextToLastButtonDown).TotalMilliseconds <= 350.0;
                if (isTripleClick)
                {
                    // A triple is not also reported as a double. As a result, the control-group
                    // recall skips its center-on-group shortcut and reaches the planet-change
                    // check, where isTripleClick lets it move away from units that are already
                    // selected.
                    IsGoodQuickKeyPress = false;
                }
            }
        }
        switch (Bind)
        {
            case KeyBind.Debug:
                // The first press while debug text is showing only clears that text. Otherwise
                // Shift toggles network output and the plain key toggles debug output, and each
                // path turns the other output off. This leaves at most one of the two on.
                if (this.DebugText != string.Empty)
                {
                    this.DebugText = string.Empty;
                }
                else if (ActiveKeyBinds[(int)KeyBind.Shift])
                {
                    this.DebugOutputOn = false;
                    this.NetworkOutputOn = !this.NetworkOutputOn;
                }
                else
                {
                    this.NetworkOutputOn = false;
                    this.DebugOutputOn = !this.DebugOutputOn;
                }
                break;
            case KeyBind.ShowInGameMenu:
                // Each press flips the in-game menu, so the same key both opens and closes it.
                InGameMenu.Instance.ShouldBeDrawnNextGUIFrame = !InGameMenu.Instance.ShouldBeDrawnNextGUIFrame;
                break;
            case KeyBind.TakeScreenshot:
                // Screenshots go into a Screenshots subfolder of the local application data
                // folder, which is created on first use. The file name carries a timestamp from
                // Configuration.
                string screenshotFolder = Configuration.GetLocalApplicationDataFolder() + "Screenshots/";
                if (!Directory.Exists(screenshotFolder))
                {
                    Directory.CreateDirectory(screenshotFolder);
                }
                string filepath = screenshotFolder + "Screenshot_" + Configuration.GetFormattedDateTimeStamp(DateTime.Now) + ".png";
                UnityEngine.Application.CaptureScreenshot(filepath);
                break;
            case KeyBind.OpenChatPopup:
                // The chat popup opens only when it is not already shown and no tutorial is
                // running.
                if (!ChatPopup.Instance.ShouldBeDrawnNextGUIFrame && this.CurrentTutorial == null)
                {
                    ChatPopup.Instance.Show();
                }
                break;
            case KeyBind.AdvanceTutorial:
                // Without a tutorial this bind does nothing.
                if (this.CurrentTutorial != null)
                {
                    this.CurrentTutorial.OnEnterKeyPressed();
                }
                break;
            case KeyBind.SimSpeedPlus:
            case KeyBind.AliasSimSpeedPlus:
                // With modifier KeyBind.Ctrl held, the same key asks the server for a network change
                // instead of a sim speed change. Either way the client only sends a request and
                // changes nothing locally.
                if (ActiveKeyBinds[(int)KeyBind.Ctrl])
                {
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_RequestNetworkChange, "1");
                }
                else
                {
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_RequestSpeedChange, "1");
                }
                break;
            case KeyBind.SimSpeedMinus:
            case KeyBind.AliasSimSpeedMinus:
                // Mirror of the plus case, sending "-1" instead of "1" for either the network or
                // the speed request.
                if (ActiveKeyBinds[(int)KeyBind.Ctrl])
                {
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_RequestNetworkChange, "-1");
                }
                else
                {
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_RequestSpeedChange, "-1");
                }
                break;
            case KeyBind.SwitchBetweenPlanetAndGalaxyView:
                // The view switch and its sound are skipped while Alt is held.
                if (!ActiveKeyBinds[(int)KeyBind.Alt])
                {
                    this.SwitchBetweenPlanetAndGalaxyView();
                    this.PlaySound("TabChange", SoundType.Interface);
                }
                break;
            case KeyBind.ZoomToPredefinedLevel1:
                // Each predefined zoom level acts through its own button object, as though it were
                // clicked. A level whose button is null does nothing. The four cases differ only
                // in which button they use.
                if (zoom0 != null)
                {
                    zoom0.DoTypeClicked(true, false);
                }
                break;
            case KeyBind.ZoomToPredefinedLevel2:
                if (zoom1 != null)
                {
                    zoom1.DoTypeClicked(true, false);
                }
                break;
            case KeyBind.ZoomToPredefinedLevel3:
                if (zoom2 != null)
                {
                    zoom2.DoTypeClicked(true, false);
                }
                break;
            case KeyBind.ZoomToPredefinedLevel4:
                if (zoom3 != null)
                {
                    zoom3.DoTypeClicked(true, false);
                }
                break;
            case KeyBind.InitiateTogglePauseGame:
            case KeyBind.InitiateTogglePauseGameAlias:
                // While IsPausing is set, further presses are ignored. Otherwise the client
                // reports "1" when running and "0" when paused. RunStatus is not changed here, so
                // any other status sends nothing.
                if(!this.IsPausing)
                {
                    if (this.RunStatus == RunStatus.Running)
                    {
                        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ReportPause, "1");
                    }
                    else if (this.RunStatus == RunStatus.Paused)
                    {
                        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ReportPause, "0");
                    }
                }
                break;
            case KeyBind.GoToMostRecentFlare:
                // The search covers flares on every planet but keeps only those from the local
                // player's team. It picks the one with the most TurnsRemaining. Because the
                // comparison is strict, a tie keeps the flare found first. Example: flares with 3
                // and 5 turns left give the 5-turn one.
                Flare flareToCenterOn = null;
                foreach (Planet p in this.planets)
                {
                    foreach (Flare f in p.Flares)
                    {
                        if (!Player.AreSameTeam(f.FromPlayer, this.LocalPlayerNumber))
                            continue;

                        if (flareToCenterOn == null || flareToCenterOn.TurnsRemaining < f.TurnsRemaining)
                            flareToCenterOn = f;
                    }
                }
                if (flareToCenterOn != null)
                {
                    // The flare's planet is made current first, so the centering or view switch
                    // that follows applies to that planet.
                    this.SetPlanet(flareToCenterOn.CurrentPlanet, false, false);
                    // When the flare's X is above 60000, the method does not center the viewport.
                    // Instead it turns on galaxy view if it is off, and closes the alerts window
                    // and the context menu. At 60000 or below, the viewport centers on the flare.
                    if (flareToCenterOn.LocationCenter.X > 60000)
                    {
                        if (ShowGalaxyView == false)
                        {
                            ShowGalaxyView = true;
                            AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                            ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                        }
                    }
                    else
                    {
                        this.SetViewportCenter(flareToCenterOn.LocationCenter.X, flareToCenterOn.LocationCenter.Y);
                    }
                }
                else
                {
                    // With no team flare anywhere, the only feedback is the buzz sound.
                    this.PlaySound("Buzz", SoundType.Interface);
                }
                break;
            case KeyBind.SelectFirstIdleShipInSelection:
                // Picks the first unit in selectedObjs order that is alive and not being removed,
                // has no destination, has no target the player set, and has no queued commands. A
                // target the game set itself does not stop a unit from counting as idle.
                ForegroundObject idleShipToSelect = null;
                foreach (ForegroundObject f in this.selectedObjs)
                {
                    if (f.Health > 0 && !f.ToBeRemoved && Mat.IsPointEmpty(f.DestinationPoint))
                    {
                        if (f.ObjectToKill == null || !f.ObjectToKillSetByPlayer)
                        {
                            if (f.CurrentCommands == null || f.CurrentCommands.Count == 0)
                            {
                                idleShipToSelect = f;
                                break;
                            }
                        }
                    }
                }
                if (idleShipToSelect != null)
                {
                    // Every other selected unit gets IsSelected cleared before the list is reduced
                    // to the idle unit. That keeps the unit flags in line with selectedObjs.
                    // SelectedChanged is raised only when an idle unit was found, so otherwise the
                    // selection stays as it was.
                    foreach (ForegroundObject f in this.selectedObjs)
                    {
                        if (f == idleShipToSelect)
                            continue;
                        f.IsSelected = false;
                    }
                    this.selectedObjs.Clear();
                    this.selectedObjs.Add(idleShipToSelect);
                    this.SelectedChanged = true;
                }
                break;
            case KeyBind.ControlGroup_0:
            case KeyBind.ControlGroup_1:
            case KeyBind.ControlGroup_2:
            case KeyBind.ControlGroup_3:
            case KeyBind.ControlGroup_4:
            case KeyBind.ControlGroup_5:
            case KeyBind.ControlGroup_6:
            case KeyBind.ControlGroup_7:
            case KeyBind.ControlGroup_8:
            case KeyBind.ControlGroup_9:
                // Control groups need a current planet and do nothing while loading. Modifier
                // KeyBind.ActivateSelectionFilter_UKB1 turns the whole bind off.
                if (this.CurrentPlanet == null || this.RunStatus == RunStatus.GameStart) { break; }
                if (ActiveKeyBinds[(int)KeyBind.ActivateSelectionFilter_UKB1]) { break; }
                // The group number comes from the enum name itself: "ControlGroup_3" becomes 3.
                // Renaming these KeyBind members would make Convert.ToInt32 throw a
                // FormatException.
                int controlGroupNumber = Convert.ToInt32(Bind.ToString().Replace("ControlGroup_", string.Empty));
                // The local player's ControlGroups list is indexed by the parsed number from 0 to
                // 9. Assign, remove and recall all compare against this list.
                List<ForegroundObject> myControlGroup = this.players[this.LocalPlayerNumber].ControlGroups[controlGroupNumber];
                // KeyBind.AssignToControlGroup_UKB1 and KeyBind.AliasAssignToControlGroup are the assign modifiers. Without them the press recalls the
                // group.
                if (ActiveKeyBinds[(int)KeyBind.AssignToControlGroup_UKB1] || ActiveKeyBinds[(int)KeyBind.AliasAssignToControlGroup])
                {
                    // The selection is keyed by FGObjectNumber so the unset pass can check
                    // membership with ContainsKey. Only living selected units that are not being
                    // removed, on the current planet, count.
                    Dictionary<int, ForegroundObject> currentSelection = new Dictionary<int, ForegroundObject>();
                    List<ForegroundObject> all = this.CurrentPlanet.FgPlayerUnits;
                    foreach (ForegroundObject f in all)
                    {
                        if (f.IsSelected && f.Health > 0 && !f.ToBeRemoved)
                        {
                            try
                            {
                                // Two units with the same FGObjectNumber make Add throw. The catch
                                // keeps the first unit. It then appends the number and the list
                                // count to DebugText, followed by each same-numbered pair's
                                // identity, types and existence times, so the duplicate can be
                                // inspected on screen.
                                currentSelection.Add(f.FGObjectNumber, f);
                            }
                            catch
                            {
                                this.DebugText += f.FGObjectNumber + "," + all.Count + "|";
                                foreach (ForegroundObject one in all)
                                {
                                    if (f.FGObjectNumber == one.FGObjectNumber)
                                    {
                                        this.DebugText += (f == one) + "," + f.Type + "," + one.Type + "," + f.ExistedSinceGameSecond + "," + one.ExistedSinceGameSecond;
                                    }
                                }
                            }
                        }
                    }

                    // KeyBind.RemoveFromControlGroup chooses the remove-only path. Otherwise the group is rebuilt to
                    // match the selection.
                    if (!ActiveKeyBinds[(int)KeyBind.RemoveFromControlGroup])
                    {
                        //If not set exclusively, I have to remove the objects from the existing bin where they are
                        bool omittedCheck = ActiveKeyBinds[(int)KeyBind.MakeControlGroupAssignmentAdditive];
                        // Unless KeyBind.MakeControlGroupAssignmentAdditive is held, group members that are not currently selected
                        // are unset first, so the group ends up holding only the selection.
                        if (!omittedCheck)
                        {
                            // Example without the additive modifier: the group holds 4, 7 and 9,
                            // and the selection is 7 and 12. Members 4 and 9 are not selected, so
                            // "4,9" is sent as UnsetControlGroup.
                            StringBuilder unset = new StringBuilder();
                            foreach (ForegroundObject f in myControlGroup)
                            {
                                if (currentSelection.ContainsKey(f.FGObjectNumber))
                                    continue;

                                if (unset.Length > 0)
                                    unset.Append(",");
                                unset.Append(f.FGObjectNumber);
                            }

                            // Nothing is sent when every group member is also selected.
                            if (unset.Length > 0)
                            {
                                GameCommand gameCommand = GameCommand.Create(GameCommandType.UnsetControlGroup, false);
                                gameCommand.Fill(controlGroupNumber, unset.ToString());
                                this.RequestGameCommand(gameCommand);
                            }
                        }
                        //now put them into the other bin
                        StringBuilder setExcluded = new StringBuilder();
                        bool addingOverrides = ActiveKeyBinds[(int)KeyBind.MakeControlGroupAssignmentExclusive];
                        // The group membership test reads the unit's own ControlGroup flags, not
                        // myControlGroup, so the two are expected to agree.
                        foreach (ForegroundObject f in currentSelection.Values)
                        {
                            // Units already in this group are skipped unless KeyBind.MakeControlGroupAssignmentExclusive (adding
                            // overrides) is held. The same flag goes with the command, so the
                            // receiving side knows overrides are intended.
                            if (f.ControlGroup != null && f.ControlGroup[controlGroupNumber]== true && !addingOverrides)
                                continue;

                            if (setExcluded.Length > 0)
                                setExcluded.Append(",");
                            setExcluded.Append(f.FGObjectNumber);
                        }
                        // Unset is requested before set, so with exclusive assignment the group
                        // first drops unselected members and then gains the selection.
                        if (setExcluded.Length > 0)
                        {
                            GameCommand gameCommand = GameCommand.Create(GameCommandType.SetControlGroup, false);
                            gameCommand.Fill(controlGroupNumber, setExcluded.ToString(), addingOverrides);
                            this.RequestGameCommand(gameCommand);
                        }
                    }
                    else
                    {
                        // The remove path checks IsSelected on the group's own members directly,
                        // not currentSelection. Units that the health and removal filter left out
                        // of currentSelection can therefore still be unset.
                        StringBuilder unset = new StringBuilder();
                        foreach (ForegroundObject one in myControlGroup)
                        {
                            if (one.IsSelected)
                            {
                                if (unset.Length > 0)
                                    unset.Append(",");
                                unset.Append(one.FGObjectNumber);
                            }
                        }

                        if (unset.Length > 0)
                        {
                            GameCommand gameCommand = GameCommand.Create(GameCommandType.UnsetControlGroup, false);
                            gameCommand.Fill(controlGroupNumber, unset.ToString());
                            this.RequestGameCommand(gameCommand);
                        }
                    }
                }
                else if (myControlGroup.Count > 0 && !ActiveKeyBinds[(int)KeyBind.MakeControlGroupSelectionSubtractive])
                {
                    // KeyBind.MakeControlGroupSelectionSubtractive turns recall into deselecting this group's units on the current
                    // planet. That branch is reached whether or not the group has members.
                    if (!ActiveKeyBinds[(int)KeyBind.MakeControlGroupSelectionSubtractive])
                    {
                        // omittedCheck picks which members count. Normally only units not marked
                        // as omitted from group selection, with KeyBind.MakeControlGroupSelectionUseOmittedUnitsInstead only the omitted ones.
                        bool omittedCheck = ActiveKeyBinds[(int)KeyBind.MakeControlGroupSelectionUseOmittedUnitsInstead];
                        // This flag reads the additive-selection modifier. Setting it to true
                        // skips the deselection pass below.
                        bool unselectedOmitted = ActiveKeyBinds[(int)KeyBind.MakeControlGroupSelectionAdditive];
                        // Unless KeyBind.MakeControlGroupSelectionAdditive is held, any selected unit not in this group, or on the
                        // wrong side of the omitted filter, is deselected so the result is just
                        // the group.
                        if (unselectedOmitted == false)
                        {
                            //deselect units not in the right group
                            List<ForegroundObject> all = this.CurrentPlanet.FgPlayerUnits;
                            foreach (ForegroundObject f in all)
                            {
                                if (!f.IsSelected)
                                    continue;

                                // A null ControlGroup means the unit is in no group, so it is
                                // deselected like a member of another group.
                                if (f.ControlGroup == null || f.ControlGroup[controlGroupNumber] == false || f.UnitData.IsOmittedFromControlGroupSelection != omittedCheck)
                                {
                                    f.IsSelected = false;
                                    continue;
                                }
                            }
                        }

                        // A quick second press centers on the selection if at least one living
                        // group member of the right omitted kind is on this planet. It then
                        // returns without changing the selection further. Any deselection done
                        // above has already happened by this point.
                        if (IsGoodQuickKeyPress)
                        {
                            bool isinview = false;
                            foreach (ForegroundObject f in myControlGroup)
                            {
                                if (f.CurrentPlanet != this.CurrentPlanet | f.Health <= 0 | f.ToBeRemoved)
                                {
                                    continue;
                                }
                                if (f.UnitData.IsOmittedFromControlGroupSelection != omittedCheck)
                                {
                                    continue;
                                }
                                isinview = true;
                                break;
                            }

                            if (isinview)
                            {
                                this.SetViewportCenteredOnSelectedUnits();
                                return;
                            }
                        }

                        // planetToSelectGroupToOn ends up either the current planet or the next
                        // planet holding group members.
                        Planet planetToSelectGroupToOn = null;

                        List<Planet> all_planets_relevant_to_group = new List<Planet>();
                        bool hasUnitAlreadySelected = false;
                        // This pass gathers the planets that hold members to select. Selected
                        // members on the current planet set hasUnitAlreadySelected, and their
                        // planet is not added to the list for them. Selected members on other
                        // planets are deselected and their planet is added.
                        foreach (ForegroundObject f in myControlGroup)
                        {
                            if (f.CurrentPlanet == null || f.Health <= 0 || f.ToBeRemoved)
                                continue;

                            if (f.UnitData.IsOmittedFromControlGroupSelection != omittedCheck)
                                continue;

                            if (f.IsSelected)
                            {
                                if (f.CurrentPlanet == this.CurrentPlanet)
                                {
                                    hasUnitAlreadySelected = true;
                                    continue;
                                }

                                //either we're wanting to select the given control group across all planets,
                                //or this one control group doesn't have a unit on our current planet
                                f.IsSelected = false;
                            }

                            if (!all_planets_relevant_to_group.Contains(f.CurrentPlanet))
                                all_planets_relevant_to_group.Add(f.CurrentPlanet);
                        }
                        // Sorting by PlanetNumber makes the search below step through planets in
                        // number order.
                        all_planets_relevant_to_group.Sort(delegate(Planet s1, Planet s2)
                        {
                            return s1.PlanetNumber.CompareTo(s2.PlanetNumber);
                        });
                        Planet nextRelevantPlanet = null;
                        if (all_planets_relevant_to_group.Count > 0)
                        {
                            // The first planet numbered at or above the current one wins. If there
                            // is none, the search wraps to the lowest. Example: current 5 with
                            // candidates [2, 8] gives 8; current 9 gives 2. Because of the "at or
                            // above", an unselected member here keeps the group on this planet.
                            foreach (Planet p in all_planets_relevant_to_group)
                            {
                                if (p.PlanetNumber >= this.CurrentPlanet.PlanetNumber)
                                {
                                    nextRelevantPlanet = p;
                                    break;
                                }
                            }
                            if (nextRelevantPlanet == null)
                                nextRelevantPlanet = all_planets_relevant_to_group[0];
                        }

                        // No planet holds a suitable member, so the method returns after any
                        // deselection above.
                        if (nextRelevantPlanet == null)
                        {
                            return;
                        }
                        else
                        {
                            planetToSelectGroupToOn = nextRelevantPlanet;
                        }

                        bool changePlanet = (this.CurrentPlanet != planetToSelectGroupToOn);
                        // Example: every member on planet 5 is already selected and more members
                        // are on planet 8. Planet 5 was never added, so 8 is chosen. A single
                        // press stops here, and only a triple press moves to planet 8.
                        if (changePlanet && hasUnitAlreadySelected && !isTripleClick)
                        {
                            return;
                        }
                        else
                        {
                            if (changePlanet)
                            {
                                // Selection on the planet being left is cleared before the switch,
                                // so units there do not stay selected while the view is on another
                                // planet. The RestoreZoomWhenActivatingControlGroup setting is
                                // passed through to the planet change.
                                foreach (ForegroundObject f in this.CurrentPlanet.FgPlayerUnits)
                                {
                                    if (f.IsSelected)
                                        f.IsSelected = false;
                                }
                                this.SetCurrentPlanet(planetToSelectGroupToOn, this.GameSettings.RestoreZoomWhenActivatingControlGroup);
                                // Unless KeyBind.Shift is held, any selection left on the destination
                                // planet is also cleared, so only the group ends up selected
                                // there.
                                if (!ActiveKeyBinds[(int)KeyBind.Shift])
                                {
                                    foreach (ForegroundObject f in this.CurrentPlanet.FgPlayerUnits)
                                    {
                                        if (f.IsSelected)
                                            f.IsSelected = false;
                                    }
                                }
                            }
                        }

                        // Members are selected on whichever planet is current now. Unlike the
                        // gathering pass, this one does not recheck health or removal.
                        foreach (ForegroundObject f in myControlGroup)
                        {
                            if (f.CurrentPlanet == this.CurrentPlanet && f.UnitData.IsOmittedFromControlGroupSelection == omittedCheck)
                            {
                                f.IsSelected = true;
                            }
                        }

                        // The view is centered only after a planet change. Staying on the same
                        // planet keeps the camera where it is.
                        if (changePlanet)
                            this.SetViewportCenteredOnSelectedUnits();
                    }
                }
                else if (ActiveKeyBinds[(int)KeyBind.MakeControlGroupSelectionSubtractive])
                {
                    // This deselects units on the current planet whose own ControlGroup flag for
                    // this number is set, whatever myControlGroup holds.
                    List<ForegroundObject> all = this.CurrentPlanet.FgPlayerUnits;
                    foreach (ForegroundObject f in all)
                    {
                        if (f.ControlGroup == null || !f.ControlGroup[controlGroupNumber])
                            continue;

                        f.IsSelected = false;
                    }
                }
                break;
            // Each SetPriorityTo case from 0 to 9 follows this pattern with its own priority
            // button. A missing button makes the bind do nothing.
            case KeyBind.SetPriorityTo_0:
                if (priority0 != null)
                {
                    // Priority keys act only with KeyBind.Alt held and KeyBind.Shift and KeyBind.Ctrl released, so they
                    // can share keys with other binds.
                    if (ActiveKeyBinds[(int)KeyBind.Alt] && !ActiveKeyBinds[(int)KeyBind.Shift] && !ActiveKeyBinds[(int)KeyBind.Ctrl])
                    {
                        priority0.DoTypeClicked(true, false);
                    }
                }
                break;
            case KeyBind.SetPriorityTo_1:
                if (priority1 != null)
                {
                    if (ActiveKeyBinds[(int)KeyBind.Alt] && !ActiveKeyBinds[(int)KeyBind.Shift] && !ActiveKeyBinds[(int)KeyBind.Ctrl])
                    {
                        priority1.DoTypeClicked(true, false);
                    }
                }
                break;
            case KeyBind.SetPriorityTo_2:
                if (priority2 != null)
                {
                    if (ActiveKeyBinds[(int)KeyBind.Alt] && !ActiveKeyBinds[(int)KeyBind.Shift] && !ActiveKeyBinds[(int)KeyBind.Ctrl])
                    {
                        priority2.DoTypeClicked(true, false);
                    }
                }
                break;
            case KeyBind.SetPriorityTo_3:
                if (priority3 != null)
                {
                    if (ActiveKeyBinds[(int)KeyBind.Alt] && !ActiveKeyBinds[(int)KeyBind.Shift] && !ActiveKeyBinds[(int)KeyBind.Ctrl])
                    {
                        priority3.DoTypeClicked(true, false);
                    }
                }
                break;
            case KeyBind.SetPriorityTo_4:
                if (priority4 != null)
                {
                    if (ActiveKeyBinds[(int)KeyBind.Alt] && !ActiveKeyBinds[(int)KeyBind.Shift] && !ActiveKeyBinds[(int)KeyBind.Ctrl])
                    {
                        priority4.DoTypeClicked(true, false);
                    }
                }
                break;
            case KeyBind.SetPriorityTo_5:
                if (priority5 != null)
                {
                    if (ActiveKeyBinds[(int)KeyBind.Alt] && !ActiveKeyBinds[(int)KeyBind.Shift] && !ActiveKeyBinds[(int)KeyBind.Ctrl])
                    {
                        priority5.DoTypeClicked(true, false);
                    }
                }
                break;
            case KeyBind.SetPriorityTo_6:
                if (priority6 != null)
                {
                    if (ActiveKeyBinds[(int)KeyBind.Alt] && !ActiveKeyBinds[(int)KeyBind.Shift] && !ActiveKeyBinds[(int)KeyBind.Ctrl])
                    {
                        priority6.DoTypeClicked(true, false);
                    }
                }
                break;
            case KeyBind.SetPriorityTo_7:
                if (priority7 != null)
                {
                    if (ActiveKeyBinds[(int)KeyBind.Alt] && !ActiveKeyBinds[(int)KeyBind.Shift] && !ActiveKeyBinds[(int)KeyBind.Ctrl])
                    {
                        priority7.DoTypeClicked(true, false);
                    }
                }
                break;
            case KeyBind.SetPriorityTo_8:
                if (priority8 != null)
                {
                    if (ActiveKeyBinds[(int)KeyBind.Alt] && !ActiveKeyBinds[(int)KeyBind.Shift] && !ActiveKeyBinds[(int)KeyBind.Ctrl])
                    {
                        priority8.DoTypeClicked(true, false);
                    }
                }
                break;
            case KeyBind.SetPriorityTo_9:
                if (priority9 != null)
                {
                    if (ActiveKeyBinds[(int)KeyBind.Alt] && !ActiveKeyBinds[(int)KeyBind.Shift] && !ActiveKeyBinds[(int)KeyBind.Ctrl])
                    {
                        priority9.DoTypeClicked(true, false);
                    }
                }
                break;
            case KeyBind.OpenPlanetNotes:
                // Planet notes open through their button as though clicked, and only when that
                // button exists.
                if (notes != null)
                {
                    notes.DoTypeClicked(true, false);
                }
                break;
            case KeyBind.StartFlare:
                // The galaxy-view flare button is used while galaxy view shows, otherwise the
                // planet one. Either may be null, and then nothing happens.
                if (this.ShowGalaxyView)
                {
                    if (flareGalaxy != null)
                        flareGalaxy.DoTypeClicked(true, false);
                }
                else
                {
                    if (flare != null)
                        flare.DoTypeClicked(true, false);
                }
                break;
            case KeyBind.SetGalaxyFilterTo_All:
                // Each galaxy filter case sets the filter, copies it into GameSettings and saves
                // to disk straight away, so the choice survives a restart. Every press writes the
                // settings file.
                this.GalaxyFilter = GalaxyDisplayFilter.All;
                this.GameSettings.LastGalaxyFilter = this.GalaxyFilter;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_Normal:
                // The display mode cases work the same way as the filter ones, saving
                // LastGalaxyDisplay. Note that the HybridHives bind maps to Detected_Hybrids.
                this.GalaxyDisplay = GalaxyDisplayMode.Normal;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyFilterTo_Allied:
                this.GalaxyFilter = GalaxyDisplayFilter.Allied;
                this.GameSettings.LastGalaxyFilter = this.GalaxyFilter;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_AlliedShips:
                this.GalaxyDisplay = GalaxyDisplayMode.Allied_Ships;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_KnowledgeFound:
                this.GalaxyDisplay = GalaxyDisplayMode.Knowledge_Found;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyFilterTo_MyAndAllied:
                this.GalaxyFilter = GalaxyDisplayFilter.MyAndAllied;
                this.GameSettings.LastGalaxyFilter = this.GalaxyFilter;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_MyAndAlliedShips:
                this.GalaxyDisplay = GalaxyDisplayMode.My_And_Allied_Ships;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyFilterTo_MobileMilitary:
                this.GalaxyFilter = GalaxyDisplayFilter.MobileMilitary;
                this.GameSettings.LastGalaxyFilter = this.GalaxyFilter;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyFilterTo_My:
                this.GalaxyFilter = GalaxyDisplayFilter.My;
                this.GameSettings.LastGalaxyFilter = this.GalaxyFilter;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_MyShips:
                this.GalaxyDisplay = GalaxyDisplayMode.My_Ships;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_ResourcesUsed:
                this.GalaxyDisplay = GalaxyDisplayMode.Resources_Used;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_MetalUsed:
                this.GalaxyDisplay = GalaxyDisplayMode.Metal_Used;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_CrystalUsed:
                this.GalaxyDisplay = GalaxyDisplayMode.Crystal_Used;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_MyScienceLabs:
                this.GalaxyDisplay = GalaxyDisplayMode.My_Science_Labs;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_ScoutsAndMissiles:
                this.GalaxyDisplay = GalaxyDisplayMode.Scouts_And_Missiles;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_LastScouted:
                this.GalaxyDisplay = GalaxyDisplayMode.Last_Scouted;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_Starships:
                this.GalaxyDisplay = GalaxyDisplayMode.Starships;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_IncomingWaves:
                this.GalaxyDisplay = GalaxyDisplayMode.Incoming_Waves;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_HostileWormholes:
                this.GalaxyDisplay = GalaxyDisplayMode.Hostile_Wormholes;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_UnexploredWormholes:
                this.GalaxyDisplay = GalaxyDisplayMode.Unexplored_Wormholes;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_AllConstructors:
                this.GalaxyDisplay = GalaxyDisplayMode.All_Constructors;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_HybridHives:
                this.GalaxyDisplay = GalaxyDisplayMode.Detected_Hybrids;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.SetGalaxyDisplayModeTo_HybridFacilities:
                this.GalaxyDisplay = GalaxyDisplayMode.Detected_HybridFacilities;
                this.GameSettings.LastGalaxyDisplay = this.GalaxyDisplay;
                this.GameSettings.SaveToDisk();
                break;
            case KeyBind.CenterOnFriendlyUnits:
                this.SetViewportCenteredOnFriendlyUnits();
                break;
            case KeyBind.SelectCommandStationOrMobileBuilder:
                if (this.CurrentPlanet != null)
                {
                    // Local mobile builders, command stations and command station cores are the
                    // first choice. Colony ships are gathered separately and used only when none
                    // of those exist on this planet.
                    List<ForegroundObject> onlyBuilders = new List<ForegroundObject>();
                    List<ForegroundObject> builders = new List<ForegroundObject>();
                    List<ForegroundObject> list = this.CurrentPlanet.FgPlayerUnits;
                    foreach (ForegroundObject f in list)
                    {
                        if (f.PlayerNumber != this.LocalPlayerNumber)
                            continue;

                        if (f.Type == ForegroundObjectType.MobileBuilder || f.UnitData.ShipType == ShipType.Command_Station || f.UnitData.ShipType == ShipType.Command_Station_Core)
                            onlyBuilders.Add(f);
                        if (f.Type == ForegroundObjectType.ColonyShip)
                            builders.Add(f);
                    }

                    // Example: a planet with one colony ship and no command station cycles through
                    // that colony ship.
                    if (onlyBuilders.Count == 0)
                        onlyBuilders = builders;
                    // KeyBind.SelectionModifier_SelectAll and KeyBind.SelectionModifier_AddToSelection are passed as the two cycling flags for all of the
                    // select-by-type binds.
                    GotoNextSelectedFromGroup(onlyBuilders, list, ActiveKeyBinds[(int)KeyBind.SelectionModifier_SelectAll], ActiveKeyBinds[(int)KeyBind.SelectionModifier_AddToSelection], false, false);
                }
                break;

            case KeyBind.SelectScienceLab:
                if (this.CurrentPlanet != null)
                {
                    // Only the local player's labs of the four listed types are candidates for
                    // cycling. The full planet list is passed along with them.
                    List<ForegroundObject> scienceLabs = new List<ForegroundObject>();
                    List<ForegroundObject> list = this.CurrentPlanet.FgPlayerUnits;
                    foreach (ForegroundObject f in list)
                    {
                        if (
                            f.Type == ForegroundObjectType.ScienceLab
                            || f.Type == ForegroundObjectType.ScienceLabII
                            || f.Type == ForegroundObjectType.ScienceLabIII
                            || f.Type == ForegroundObjectType.AdvancedResearchStation
                            )
                        {
                            if (f.PlayerNumber == this.LocalPlayerNumber)
                                scienceLabs.Add(f);
                        }
                    }
                    GotoNextSelectedFromGroup(scienceLabs, list, ActiveKeyBinds[(int)KeyBind.SelectionModifier_SelectAll], ActiveKeyBinds[(int)KeyBind.SelectionModifier_AddToSelection], false, false);
                }
                break;

            case KeyBind.SelectSpaceDockOrOtherQueueBuilder:
                if (this.CurrentPlanet != null)
                {
                    // Queue-building units count here: docks, factories, starship constructors,
                    // silos and the three fabricator ship types. Only the local player's units are
                    // kept.
                    List<ForegroundObject> spaceDocks = new List<ForegroundObject>();
                    List<ForegroundObject> list = this.CurrentPlanet.FgPlayerUnits;
                    foreach (ForegroundObject f in list)
                    {
                        if (
                            f.Type == ForegroundObjectType.SpaceDock || f.Type == ForegroundObjectType.MercenarySpaceDock
                            || f.Type == ForegroundObjectType.AdvancedFactory || f.Type == ForegroundObjectType.StarshipConstructor
                            || f.Type == ForegroundObjectType.MissileSilo || f.UnitData.ShipType == ShipType.FabricatorCore
                            || f.UnitData.ShipType == ShipType.FabricatorExperimental || f.UnitData.ShipType == ShipType.FabricatorExperimentalStarship
                            )
                        {
                            if (f.PlayerNumber == this.LocalPlayerNumber)
                                spaceDocks.Add(f);
                        }
                    }
                    GotoNextSelectedFromGroup(spaceDocks, list, ActiveKeyBinds[(int)KeyBind.SelectionModifier_SelectAll], ActiveKeyBinds[(int)KeyBind.SelectionModifier_AddToSelection], false, false);
                }
                break;
            case KeyBind.SelectStarship:
                if (this.CurrentPlanet != null)
                {
                    // Any local starship counts, judged by UnitData.IsStarship.
                    List<ForegroundObject> starships = new List<ForegroundObject>();
                    List<ForegroundObject> list = this.CurrentPlanet.FgPlayerUnits;
                    foreach (ForegroundObject f in list)
                    {
                        if (f.UnitData.IsStarship && f.PlayerNumber == this.LocalPlayerNumber)
                            starships.Add(f);
                    }
                    GotoNextSelectedFromGroup(starships, list, ActiveKeyBinds[(int)KeyBind.SelectionModifier_SelectAll], ActiveKeyBinds[(int)KeyBind.SelectionModifier_AddToSelection], false, false);
                }
                break;
            case KeyBind.SelectScout:
                if (this.CurrentPlanet != null)
                {
                    // Scouts are the local units flagged IsScoutForListings.
                    List<ForegroundObject> scouts = new List<ForegroundObject>();
                    List<ForegroundObject> list = this.CurrentPlanet.FgPlayerUnits;
                    foreach (ForegroundObject f in list)
                    {
                        if (f.UnitData.IsScoutForListings && f.PlayerNumber == this.LocalPlayerNumber)
                            scouts.Add(f);
                    }
                    GotoNextSelectedFromGroup(scouts, list, ActiveKeyBinds[(int)KeyBind.SelectionModifier_SelectAll], ActiveKeyBinds[(int)KeyBind.SelectionModifier_AddToSelection], false, false);
                }
                break;
            case KeyBind.SelectEngineer:
                if (this.CurrentPlanet != null)
                {
                    // Engineers are matched by ShipType alone, limited to the local player.
                    List<ForegroundObject> engs = new List<ForegroundObject>();
                    List<ForegroundObject> list = this.CurrentPlanet.FgPlayerUnits;
                    foreach (ForegroundObject f in list)
                    {
                        if (f.UnitData.ShipType == ShipType.Engineer && f.PlayerNumber == this.LocalPlayerNumber)
                            engs.Add(f);
                    }
                    GotoNextSelectedFromGroup(engs, list, ActiveKeyBinds[(int)KeyBind.SelectionModifier_SelectAll], ActiveKeyBinds[(int)KeyBind.SelectionModifier_AddToSelection], false, false);
                }
                break;
            case KeyBind.CenterOnWormhole:
                if (this.CurrentPlanet != null)
                {
                    // Each Center bind cycles the viewport through one object list on the current
                    // planet. Nothing is selected.
                    GotoNextOnScreenFromGroup(this.CurrentPlanet.FgWormholes);
                }
                break;
            case KeyBind.CenterOnCrystalDeposit:
                if (this.CurrentPlanet != null)
                {
                    GotoNextOnScreenFromGroup(this.CurrentPlanet.FgCrystalDeposits);
                }
                break;
            case KeyBind.CenterOnMetalDeposit:
                if (this.CurrentPlanet != null)
                {
                    // The metal-deposit bind cycles through FgEnergyCapsules.
                    GotoNextOnScreenFromGroup(this.CurrentPlanet.FgEnergyCapsules);
                }
                break;
            case KeyBind.SelectHalfOfSelection:
            case KeyBind.SelectThirdOfSelection:
                if (this.CurrentPlanet != null)
                {
                    // Selection is thinned per unit type, counted over the current planet's
                    // selected units. Units earlier in FgPlayerUnits are the ones deselected.
                    if (Bind == KeyBind.SelectThirdOfSelection)
                    {
                        List<ForegroundObject> mySelection = new List<ForegroundObject>();
                        List<ForegroundObject> list = this.CurrentPlanet.FgPlayerUnits;
                        Dictionary<ForegroundObjectType, int> totals = new Dictionary<ForegroundObjectType, int>();
                        foreach (ForegroundObject f in list)
                        {
                            if (f.IsSelected)
                            {
                                mySelection.Add(f);
                                if (totals.ContainsKey(f.Type))
                                    totals[f.Type]++;
                                else
                                    totals[f.Type] = 1;
                            }
                        }

                        Dictionary<ForegroundObjectType, int> leftAlone = new Dictionary<ForegroundObjectType, int>();
                        foreach (KeyValuePair<ForegroundObjectType, int> kvp in totals)
                        {
                            // To keep a third, floor(2n/3) of each type are deselected. Example: 7
                            // fighters give floor(14/3) = 4 deselected and 3 kept. A lone unit
                            // gives floor(2/3) = 0, so it stays selected.
                            leftAlone[kvp.Key] = (int)Math.Floor((double)kvp.Value * 2.0 / 3.0);
                        }

                        // leftAlone counts down how many more of each type to deselect. Once it
                        // reaches 0, the remaining units of that type keep their selection.
                        foreach (ForegroundObject f in mySelection)
                        {
                            if (!leftAlone.ContainsKey(f.Type))
                                continue;

                            if (leftAlone[f.Type] <= 0)
                                continue;

                            f.IsSelected = false;
                            leftAlone[f.Type]--;
                        }
                    }
                    else
                    {
                        List<ForegroundObject> mySelection = new List<ForegroundObject>();
                        List<ForegroundObject> list = this.CurrentPlanet.FgPlayerUnits;
                        Dictionary<ForegroundObjectType, int> totals = new Dictionary<ForegroundObjectType, int>();
                        foreach (ForegroundObject f in list)
                        {
                            if (f.IsSelected)
                            {
                                mySelection.Add(f);
                                if (totals.ContainsKey(f.Type))
                                    totals[f.Type]++;
                                else
                                    totals[f.Type] = 1;
                            }
                        }

                        Dictionary<ForegroundObjectType, int> leftAlone = new Dictionary<ForegroundObjectType, int>();
                        foreach (KeyValuePair<ForegroundObjectType, int> kvp in totals)
                        {
                            // To keep half, floor(n/2) are deselected. Example: 5 units of a type
                            // give 2 deselected and 3 kept, so odd counts round toward keeping
                            // more.
                            leftAlone[kvp.Key] = (int)Math.Floor((double)kvp.Value / 2.0);
                        }

                        foreach (ForegroundObject f in mySelection)
                        {
                            if (!leftAlone.ContainsKey(f.Type))
                                continue;

                            if (leftAlone[f.Type] <= 0)
                                continue;

                            f.IsSelected = false;
                            leftAlone[f.Type]--;
                        }
                    }
                }
                break;
            case KeyBind.ToggleLowPowerMode:
                if (this.CurrentPlanet != null)
                {
                    List<ForegroundObject> list = this.CurrentPlanet.FgPlayerUnits;

                    // Only selected, selectable units that can pause production or are
                    // self-building count. If any of them has its buy queue disabled, newMode
                    // becomes false.
                    bool newMode = true;
                    foreach (ForegroundObject f in list)
                    {
                        if (!f.IsSelected || !f.CanBeSelected)
                            continue;

                        if (!f.UnitData.CanPauseProduction && !f.IsSelfBuilding)
                            continue;

                        //if there's a unit that ISN'T buy queue enabled on this (a valid unit), then this should enable buy queue
                        //otherwise, we should disable it
                        if (f.IsBuyQueueEnabled == false)
                        {
                            newMode = false;
                            break;
                        }
                    }

                    // Trace: if all eligible units are enabled, newMode is true and each of them
                    // gets a command with 0. If any is disabled, newMode is false and only the
                    // disabled ones get 1. With none eligible, no command is sent, but
                    // SelectedChanged is still raised.
                    foreach (ForegroundObject f in list)
                    {
                        if (!f.IsSelected || !f.CanBeSelected)
                            continue;

                        if (!f.UnitData.CanPauseProduction && !f.IsSelfBuilding)
                            continue;

                        if (newMode != f.IsBuyQueueEnabled)
                            continue;

                        GameCommand gameCommand = GameCommand.Create(GameCommandType.SetBuyQueueEnabled, false);
                        gameCommand.Fill(f.FGObjectNumber, newMode ? 0 : 1);
                        this.RequestGameCommand(gameCommand);
                    }

                    this.SelectedChanged = true;
                }
                break;

            case KeyBind.SelectNextIdleMilitaryUnit:
            case KeyBind.SelectAllMilitaryUnits:
            case KeyBind.SelectAllIdleMilitaryUnits:
                if (this.CurrentPlanet != null)
                {
                    // Next idle sets idle-only and not select-all. All military sets select-all
                    // but not idle-only. All idle sets both.
                    bool isIdleMilitaryOnly = (Bind != KeyBind.SelectAllMilitaryUnits);
                    bool isGoingToSelectAll = (Bind != KeyBind.SelectNextIdleMilitaryUnit);
                    List<ForegroundObject> list = this.CurrentPlanet.FgPlayerUnits;

                    //first thing to do is deselect everything, since we're going to be changing the selection regardless
                    ForegroundObject lastSelectedIdle = null;
                    // This pass deselects every unit in the planet list. In next-idle mode it also
                    // remembers the last selected ready military unit in list order, which marks
                    // where cycling resumes.
                    foreach (ForegroundObject f in list)
                    {
                        // A ready mobile armed unit that is not a scout or missile and can use
                        // wormholes counts as military here. The later passes use the same test
                        // without the readiness check.
                        if (f.PlayerNumber == this.LocalPlayerNumber
                            && f.ActionStatus == ActionStatus.Normal
                            && f.UnitData.AttackPower > 0
                            && f.UnitData.MoveSpeed > 0
                            && !f.UnitData.IsScoutForListings
                            && f.UnitData.ShipType != ShipType.Launched_Missile
                            && f.UnitData.CanGoThroughWormholes
                            && !isGoingToSelectAll
                            && f.IsSelected
                            )
                            lastSelectedIdle = f;
                        f.IsSelected = false;
                    }

                    ForegroundObject lastSelectedAbs = null;
                    //Then pick the first object that is idle
                    foreach (ForegroundObject f in list)
                    {
                        //skip everything up to and including the last selected
                        if (lastSelectedIdle != null)
                        {
                            if (f == lastSelectedIdle)
                            {
                                lastSelectedIdle = null;
                            }
                            continue;
                        }

                        if (f.PlayerNumber != this.LocalPlayerNumber
                            || f.UnitData.AttackPower <= 0
                            || f.UnitData.MoveSpeed <= 0
                            || f.UnitData.IsScoutForListings
                            || f.UnitData.ShipType == ShipType.Launched_Missile
                            || !f.UnitData.CanGoThroughWormholes
                                )
                            continue;

                        if (isIdleMilitaryOnly)
                        {
                            // Idle here means no destination point and no target. This is looser
                            // than the idle test for the selection bind, because queued commands
                            // are not checked.
                            if (!Mat.IsPointEmpty(f.DestinationPoint) || f.ObjectToKill != null)
                                continue;
                        }

                        lastSelectedAbs = f;
                        f.IsSelected = true;

                        // In next-idle mode the first match is selected and centered on, and the
                        // loop ends. In the select-all modes every match is selected and the
                        // camera does not move.
                        if (!isGoingToSelectAll)
                        {
                            this.SetViewportCenter(f.LocationCenter.X, f.LocationCenter.Y);
                            break;
                        }
                    }

                    //if nothing was found, wrap back around
                    if (lastSelectedAbs == null)
                    {
                        foreach (ForegroundObject f in list)
                        {
                            if (f.PlayerNumber != this.LocalPlayerNumber
                                || f.UnitData.AttackPower <= 0
                                || f.UnitData.MoveSpeed <= 0
                                || f.UnitData.IsScoutForListings
                                || f.UnitData.ShipType == ShipType.Launched_Missile
                                || !f.UnitData.CanGoThroughWormholes
                                    )
                                continue;

                            if (isIdleMilitaryOnly)
                            {
                                if (!Mat.IsPointEmpty(f.DestinationPoint) || f.ObjectToKill != null)
                                    continue;
                            }

                            lastSelectedAbs = f;
                            f.IsSelected = true;

                            if (!isGoingToSelectAll)
                            {
                                this.SetViewportCenter(f.LocationCenter.X, f.LocationCenter.Y);
                                break;
                            }
                        }
                    }
                }
                break;
            case KeyBind.Stop:
            case KeyBind.SelectionContextMenuTop_Stop:
                this.IssueOrderToSelection_Stop();
                break;
            case KeyBind.SelectionContextMenuTop_OpenReferenceForShip:
                // The reference tab opens for the type of the first unit in selectedObjs.
                if (this.selectedObjs.Count > 0)
                {
                    InGameStatsWindow.Instance.Show(InGameStatsWindow.StatsWindowTab.Reference);
                    InGameStatsWindow.Instance.ReferenceTabShouldUseThisTypeOnNextOpen = this.selectedObjs[0].Type;
                }
                break;
            case KeyBind.SelectionContextMenuTop_OpenReferenceForTarget:
                // The target type is taken from the first selected unit, in list order, that has a
                // target with a real type. If no selected unit has one, nothing opens.
                ForegroundObjectType targetType = ForegroundObjectType.None;
                for (int i = 0; i < this.selectedObjs.Count; i++)
                {
                    ForegroundObject f = this.selectedObjs[i];
                    if (f.ObjectToKill != null && f.ObjectToKill.Type != ForegroundObjectType.None)
                    {
                        targetType = f.ObjectToKill.Type;
                        break;
                    }
                }
                if (targetType != ForegroundObjectType.None)
                {
                    InGameStatsWindow.Instance.Show(InGameStatsWindow.StatsWindowTab.Reference);
                    InGameStatsWindow.Instance.ReferenceTabShouldUseThisTypeOnNextOpen = targetType;
                }
                break;
            case KeyBind.ShowUnitGuidesInsteadOfPlanetarySummary:
                // KeyBind.ShowPlanetarySummaryInsteadOfUnitGuides resets the guide mark to -1. Otherwise each press steps it up, wrapping
                // from past 5 back to -1, so it cycles through -1 to 5.
                if (ActiveKeyBinds[(int)KeyBind.ShowPlanetarySummaryInsteadOfUnitGuides])
                    this.ShowGuideForMark = -1;
                else
                    this.ShowGuideForMark++;

                if (this.ShowGuideForMark > 5)
                    this.ShowGuideForMark = -1;

                // Resetting the planetary summary makes it redraw for the new guide mark.
                if (planetarySummary != null)
                    planetarySummary.Reset(true);
                break;
            case KeyBind.DebugOnlyExportUnitRelativeChart:
                // The three debug-only binds do nothing unless debug output is on.
                if (this.DebugOutputOn)
                {
                    this.StartExportUnitRelativeChart(false);
                }
                break;
            case KeyBind.DebugOnlyFreezeGameLoop:
                if (this.DebugOutputOn)
                {
                    this.FreezeGameLoop = !this.FreezeGameLoop;
                }
                break;
            case KeyBind.DebugOnlyExportExcelSecondaries:
                if (this.DebugOutputOn)
                {
                    this.DebugText = "Exporting excel secondaries...";
                    DatabaseContent.ExportExcelSecondaries(true);
                }
                break;

            case KeyBind.Scrap:
            case KeyBind.AliasScrap:
                // The scrap list is built inside the confirm callback. It reflects the selection
                // and current planet at the moment of confirming, not at the moment of the key
                // press.
                ConfirmPopup.Instance.Show(Language.Input_ScrapUnits, delegate
                {
                        List<ForegroundObject> list = this.CurrentPlanet.FgPlayerUnits;
                        StringBuilder buffer = new StringBuilder();
                        foreach (ForegroundObject f in list)
                        {
                            if (!f.IsSelected || !f.UnitData.CanScrap || !f.CanBeSelected || f.ActionStatus != ActionStatus.Normal)
                                continue;

                            // Units flagged CannotScrapOnEnemyPlanet are skipped when their planet
                            // is controlled by a player numbered above 0 who is not on their team.
                            // A planet whose ControllingPlayer is 0 or below is not treated as
                            // enemy.
                            if (f.UnitData.CannotScrapOnEnemyPlanet && f.CurrentPlanet != null && f.Player != null
                                    && f.CurrentPlanet.ControllingPlayer > 0
                                    && !Player.AreSameTeam(f.PlayerNumber, f.CurrentPlanet.ControllingPlayer))
                                continue;

                            if (f.IsSelected && f.UnitData.CanScrap && f.CanBeSelected && f.ActionStatus == ActionStatus.Normal)
                            {
                                // All scrappable units go in one comma-separated ScrapUnits
                                // command, so a single request covers the whole selection.
                                if (buffer.Length > 0)
                                    buffer.Append(",");
                                buffer.Append(f.FGObjectNumber);
                            }
                        }

                        if (buffer.Length > 0)
                        {
                            GameCommand gameCommand = GameCommand.Create(GameCommandType.ScrapUnits, false);
                            gameCommand.Fill(buffer.ToString());
                            this.RequestGameCommand(gameCommand);
                        }
                }, null);
                break;
            case KeyBind.OpenInGameStatsWindow:
                // This only opens the stats window, unlike the in-game menu bind, which toggles.
                InGameStatsWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                break;
            case KeyBind.UnloadAll:
                {
                    // Each selected unit that carries cargo gets its own UnloadTransport command.
                    // Units with a null or empty TransportObjects list are skipped.
                    foreach (ForegroundObject f in Game.Instance.selectedObjs)
                    {
                        if (f.TransportObjects != null
                            && f.TransportObjects.Count > 0)
                        {
                            GameCommand gameCommand = GameCommand.Create(GameCommandType.UnloadTransport, false);

                            gameCommand.Fill(f.FGObjectNumber);
                            Game.Instance.RequestGameCommand(gameCommand);
                        }
                    }
                }
                break;
            case KeyBind.SpecialUnload_CancelUnload:
                {
                    // Every selected unit with transport capacity adds its own number, then one
                    // entry per module slot, with -1 for an empty slot. Example: transport 10 with
                    // modules [22, null] adds "10,22,-1". All of them go in one flat CancelUnload
                    // list.
                    StringBuilder sb = new StringBuilder();
                    foreach (ForegroundObject f in this.selectedObjs)
                    {
                        if (f.UnitData.TransportCapacity <= 0)
                            continue;

                        if (sb.Length > 0)
                            sb.Append(",");
                        sb.Append(f.FGObjectNumber);
                        if (f.Modules != null)
                        {
                            foreach (ForegroundObject attachment in f.Modules)
                            {
                                sb.Append(",").Append(attachment == null ? -1 : attachment.FGObjectNumber);
                            }
                        }
                    }

                    if (sb.Length > 0)
                    {
                        GameCommand gameCommand = GameCommand.Create(GameCommandType.CancelUnload, false);
                        gameCommand.Fill(sb.ToString());
                        this.RequestGameCommand(gameCommand);
                    }
                }
                break;
            case KeyBind.OpenSpecialUnload:
                // The special-unload menu opens at the top of the global game button window.
                ContextMenuWindow.Instance.Show(5, GameButtonWindow.GetTopYOfGlobalGameButtonWindow(), SpecialUnloadContextMenuItemSet.Instance, true);
                break;
            case KeyBind.CloseContextMenu:
                ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                break;
            case KeyBind.ToggleMinimap:
                // This clears the forced-open flag and does nothing else.
                MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen = false;
                break;
            case KeyBind.OpenDefaultContextMenu:
                // The default context menu, if there is one, opens at the current non-GUI mouse
                // screen point.
                ContextMenuWindow.Instance.ShowDefaultIfAny(ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y, false);
                break;
            case KeyBind.OpenMoveContextMenu:
            case KeyBind.SelectionContextMenuTop_OpenMoveContextMenu:
                ContextMenuWindow.Instance.SwitchTo(SpecialMoveContextMenuItemSet.Instance);
                break;
            case KeyBind.SetAutoExplore:
            case KeyBind.SelectionContextMenuTop_SetAutoExplore:
                this.IssueOrderToSelection_SetAutoExplore();
                break;
            case KeyBind.SetAutoGatherKnowledge:
            case KeyBind.SelectionContextMenuTop_SetAutoGatherKnowledge:
                this.IssueOrderToSelection_SetAutoGatherKnowledge();
                break;
            case KeyBind.ContextMenu_Move_SetDestination:
                ContextMenuWindow.Instance.SettingDestination = true;
                break;
            case KeyBind.ContextMenu_Move_ToggleGroupMove:
                SpecialMoveContextMenuItemSet.Instance.IsGroupMove = !SpecialMoveContextMenuItemSet.Instance.IsGroupMove;
                break;
            case KeyBind.ContextMenu_Move_ToggleFormationMove:
                SpecialMoveContextMenuItemSet.Instance.IsFormationMove = !SpecialMoveContextMenuItemSet.Instance.IsFormationMove;
                break;
            case KeyBind.ContextMenu_Move_ToggleMoveStance:
                // Each press steps through three stances. With neither flag set, the stance
                // becomes attack. Attack becomes free-roaming defender. Free-roaming defender,
                // without attack, clears both flags.
                if (SpecialMoveContextMenuItemSet.Instance.IsAttackMove == false)
                {
                    if (SpecialMoveContextMenuItemSet.Instance.IsFreeRoamingDefenderMove == false)
                    {
                        SpecialMoveContextMenuItemSet.Instance.IsAttackMove = true;
                    }
                    else
                    {
                        SpecialMoveContextMenuItemSet.Instance.IsFreeRoamingDefenderMove = false;
                    }
                }
                else
                {
                    SpecialMoveContextMenuItemSet.Instance.IsAttackMove = false;
                    SpecialMoveContextMenuItemSet.Instance.IsFreeRoamingDefenderMove = true;
                }
                break;
            case KeyBind.ContextMenu_Move_ToggleQueuedMove:
                SpecialMoveContextMenuItemSet.Instance.IsQueuedMove = !SpecialMoveContextMenuItemSet.Instance.IsQueuedMove;
                break;
            case KeyBind.ContextMenu_Move_Execute:
                SpecialMoveContextMenuItemSet.Instance.IssueSpecialMoveOrder();
                break;
            case KeyBind.ContextMenu_Move_ToggleTreatRightClickAsShiftExecute:
                SpecialMoveContextMenuItemSet.Instance.IsCatchingRightClicks = !SpecialMoveContextMenuItemSet.Instance.IsCatchingRightClicks;
                break;
            case KeyBind.ContextMenu_Move_ToggleRememberModes:
                SpecialMoveContextMenuItemSet.Instance.IsRememberingModes = !SpecialMoveContextMenuItemSet.Instance.IsRememberingModes;
                break;
            case KeyBind.AnswerConfirmPopupAffirmative:
                if (ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame)
                    ConfirmPopup.Instance.HandleConfirmClick();
                break;
            case KeyBind.AnswerConfirmPopupNegative:
                if (ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame)
                    ConfirmPopup.Instance.HandleCancelClick();
                break;

        }
        // This check runs only when the switch falls through. The early returns in the
        // control-group recall skip it.
        if (this.GameSettings.Bindings.Bindings[Bind].TriesToAutoCloseContextMenu)
        {
            this.CheckForContextMenuAutoClose();
        }
    }
}
